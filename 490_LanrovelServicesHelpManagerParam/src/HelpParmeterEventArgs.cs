/*
 * Carries a parameter help lookup result to event handlers: whether help exists, the parameter,
 * its help text as RTF and as a plain string, and optionally a device. Every setter is private, so
 * the values stay fixed after construction.
 */
using System;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Services.HelpManager.ParameterHints
{
    public partial class HelpParmeterEventArgs : EventArgs
    {
        /// <summary>
        /// Set only in the constructors, Parameter and Device as well.
        /// </summary>
        public string RtfHelpText { get; private set; }                           
        public string StringHelpText { get; private set; }
        /// <summary>
        /// Taken as given from the caller and never checked against the two text values.
        /// </summary>
        public bool HelpExists { get; private set; }
        public IParameter Parameter { get; private set; }
        public IDevice Device { get; private set; }

        /// <summary>
        /// Leaves Device null, so handlers must allow for a missing device when this overload was
        /// used.
        /// </summary>
        public HelpParmeterEventArgs(bool helpExists, IParameter parameter, 
            string rtfHelpText, string helpTextValue)
        {
            this.Parameter = parameter;
            this.RtfHelpText = rtfHelpText;
            this.StringHelpText = helpTextValue;
            this.HelpExists = helpExists;
        }

        public HelpParmeterEventArgs(bool helpExists, IParameter parameter,
            string rtfHelpText, string helpTextValue, IDevice device)
        {
            this.Parameter = parameter;
            this.RtfHelpText = rtfHelpText;
            this.StringHelpText = helpTextValue;
            this.Device = device;
            this.HelpExists = helpExists;
        }

    }

}
