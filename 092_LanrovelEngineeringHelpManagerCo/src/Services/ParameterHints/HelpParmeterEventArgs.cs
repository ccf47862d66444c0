using System;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using HelpParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;
namespace Lanrovel.Engineering.HelpManager.Contracts.Services.ParameterHints
{
    /// <summary>
    /// EventArguments for Event ShowParameterHelp and/or UpdateParameterHelp
    /// </summary>
    public class HelpParmeterEventArgs : EventArgs
    {
        /// <summary>
        /// Parameter with key property
        /// </summary>
        public HelpParameter Parameter{ get; private set;}
        /// <summary>
        /// RTF-formatted form of the same hint as StringHelpText; either may be null, since the
        /// constructors store whatever is passed.
        /// </summary>
        public string RtfHelpText { get; private set; }
        public string StringHelpText { get; private set; }
        /// <summary>
        /// Set only by the five-argument constructor; stays null when the four-argument constructor
        /// is used.
        /// </summary>
        public IDevice Device { get; private set; }
        /// <summary>
        /// Passed in by the raiser rather than derived from the texts, so a handler should check it
        /// before showing either text.
        /// </summary>
        public bool HelpExists { get; private set; }
        
        /// <summary>
        /// contructor of Class
        /// </summary>
        /// <param name="parameter">HelpParameter (kind of dummy) with key property only</param>
        /// <param name="rtfHelpText">Rtfformated String</param>
        /// <param name="helpTextValue">Stringformated String</param>
        public HelpParmeterEventArgs(bool helpExists, HelpParameter parameter, string rtfHelpText, string helpTextValue)
        {
            // The parameter may be a stand-alone object carrying only its key, so handlers should
            // not expect other members to be filled.
            this.Parameter = parameter;
            this.RtfHelpText = rtfHelpText;
            this.StringHelpText = helpTextValue;
            this.HelpExists = helpExists;
        }

        /// <summary>
        /// contructor of Class
        /// </summary>
        /// <param name="parameter">HelpParameter (kind of dummy) with key property only</param>
        /// <param name="rtfHelpText">Rtfformated String</param>
        /// <param name="helpTextValue">Stringformated String</param>
        public HelpParmeterEventArgs(bool helpExists, HelpParameter parameter, string rtfHelpText, string helpTextValue, IDevice device)
        {
            // Same assignments as the shorter constructor, plus the device the hint belongs to.
            this.Parameter = parameter;
            this.RtfHelpText = rtfHelpText;
            this.StringHelpText = helpTextValue;
            this.Device = device;
            this.HelpExists = helpExists;
        }
    }
}
