/*
 * Holds one edit from the vertical scaling control: which bound changed and its new text, sent
 * inside the property-changed event when a bound text box validates.
 */
namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    using System;

    /// <summary>
    /// Arguments of the value setting event
    /// </summary>
    public class VerticalScalingEventArgs : EventArgs
    {
        private VerticalScalingParameter parameter;
        private string value;

        public VerticalScalingParameter Parameter
        {
            get
            {
                return this.parameter;
            }

            set
            {
                this.parameter = value;
            }
        }

        /// <summary>
        /// Raw text box text, not parsed or checked here.
        /// </summary>
        public string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
            }
        }
    }
}
