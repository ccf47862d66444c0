/*
 * Mutable holder for the values read from the command line; when ConfigurationFile is set, the
 * extractor leaves the other properties at their defaults.
 */
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.Parameters;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common
{
    public class CommandParameters : ICommandParameters
    {
        public string Company { get; set; }

        public string ConfigurationFile { get; set; }

        public bool NoRestart { get; set; }

        public string User { get; set; }

        public string LicenseCode { get; set; }
    } // class
}
