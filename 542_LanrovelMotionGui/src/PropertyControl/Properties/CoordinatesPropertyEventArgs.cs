/*
 * Event data pairing a PositionParameter with its new value as text; both properties are settable
 * and neither is checked.
 */
namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    using System;

    public class CoordinatesPropertyEventArgs : EventArgs
    {
        private PositionParameter parameter;

        private string value;

        public PositionParameter Parameter { get => parameter; set => parameter = value; }

        public string Value { get => this.value; set => this.value = value; }
    }
}
