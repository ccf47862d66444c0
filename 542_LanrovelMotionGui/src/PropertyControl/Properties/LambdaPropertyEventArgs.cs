/*
 * Event data carrying a lambda value as text, set after construction.
 */
namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    using System;

    public class LambdaPropertyEventArgs : EventArgs
    {
        private string value;

        public string Value { get => this.value; set => this.value = value; }
    }
}
