using System;

namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    /// <summary>
    ///     Parameters property arguments. This class combines all
    ///     neccessary data.
    /// </summary>
    public class ParametersPropertyEventArgs : EventArgs
    {
        /// <summary>
        ///     The parameter.
        /// </summary>
        private ParametersField parameter;

        /// <summary>
        ///     Parameter value.
        /// </summary>
        private string value;

        #region public properties

        /// <summary>
        ///     The parameter field.
        /// </summary>
        public ParametersField Parameter
        {
            // Tells the host which of the two values the event concerns.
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
        ///     The parameter value.
        /// </summary>
        public string Value
        {
            // Holds the raw text as typed, or a slider value formatted in the current culture, so
            // the host parses and checks it.
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        #endregion
    }
}
