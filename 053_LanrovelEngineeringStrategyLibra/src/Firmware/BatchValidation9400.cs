using System.Collections.Generic;
using System.Collections.ObjectModel;

using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Strategies;

namespace Lanrovel.Engineering.StrategyLibrary.EASYStarter.Firmware
{
    /// <summary>
    /// Performs a parameter validation
    /// </summary>
    [StrategyComponent("Validate9400CommandLine")]
    public class BatchValidation9400 : ICommandLineParser
    {
        #region Implement of ICommandLineParser

        /// <summary>
        /// Data login
        /// </summary>
        public Credentials Credentials
        {
            get { return null; }
        }

        /// <summary>
        /// Collect all data from the command line
        /// </summary>
        /// <param name="args">command line arguments</param>
        /// <returns>Return code, 0 on Success and otherwise an error code</returns>
        public int RunValidation(string[] args)
        {
            if (args == null)
            {
                return (int)ReturnState.CommandlineError;
            }

            // Positions 0 and 1 are not read here. Fewer than three arguments is an error, and
            // exactly three are handled as a special command.
            var rawArguments = BatchValidationCommon.CommandLineRaw(args);
            NonDefaultArguments = BatchValidationCommon.NonDefaultArguments;

            if (rawArguments.Count < 3)
            {
                return (int)ReturnState.CommandlineError;
            }

            if (rawArguments.Count == 3)
            {
                return BatchValidationCommon.HandleSpecialComands(rawArguments);
            }

            // Only ResultFile is cleared. Properties for positions that are absent keep values
            // from an earlier run on the same instance.
            ResultFile = null;
            // Positional layout: 2 is the LFW file, 3 the adapter id, 4 the bootstrap baud rate, 5
            // the transfer baud rate, and 6 the log file. Later positions are ignored.
            for (var i = 2; i < rawArguments.Count; i++)
            {
                switch(i)
                {
                    case 2:
                        LfwFile = rawArguments[2];
                        break;
                    case 3:
                        CommunicationDefine = rawArguments[3];
                        if (string.IsNullOrEmpty(CommunicationDefine))
                        {
                            return (int)ReturnState.CommandlineError;
                        }
                        break;
                    case 4:
                        try
                        {
                            // Only a FormatException is mapped to CommandlineError. A number
                            // outside the Int32 range throws an OverflowException out of this
                            // method.
                            BaudRateBootstrap = System.Convert.ToInt32(rawArguments[4],
                                System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch(System.FormatException)
                        {
                            return (int)ReturnState.CommandlineError;
                        }
                        break;
                    case 5:
                        try
                        {
                            BaudRateTransfer = System.Convert.ToInt32(rawArguments[5],
                                System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (System.FormatException)
                        {
                            return (int)ReturnState.CommandlineError;
                        }
                        break;
                    case 6:
                        LogFile = rawArguments[6];
                        break;
                }
            }

            // Position 3 must parse as an unsigned integer, or the result is CommunicationError.
            // This runs after the loop, so argument format errors are reported first.
            uint temp;
            if (!uint.TryParse(CommunicationDefine, out temp))
            {
                return (int)ReturnState.CommunicationError;
            }

            return (int)ReturnState.Success;
        }

        /// <summary>
        /// Determine the used communication type
        /// </summary>
        public string CommunicationType
        {
            // Fixed, because this parser supports no other transport.
            get { return "DiagnosisAdapter"; }
        }

        /// <summary>
        /// Path with name of the LFW file
        /// </summary>
        public string LfwFile { get; set; }

        /// <summary>
        /// FTP IP address or USB vendor ID
        /// </summary>
        public string CommunicationDefine { get; set; }

        /// <summary>
        /// Baud rate for bootstrap
        /// </summary>
        public int BaudRateBootstrap { get; set; }

        /// <summary>
        /// Not used for FTP or USB baud rate
        /// </summary>
        public int BaudRateTransfer { get; set; }

        /// <summary>
        /// FTP user name
        /// </summary>
        public string FtpUser { get; set; }

        /// <summary>
        /// FTP password
        /// </summary>
        public string FtpPassword { get; set; }

        /// <summary>
        /// Path for the log files
        /// </summary>
        public string LogFile { get; set; }

        /// <summary>
        /// File name for the signal that operation is completed successfully
        /// </summary>
        public string ResultFile { get; set; }

        /// <summary>
        /// All non-default arguments
        /// </summary>
        public IDictionary<string, bool> NonDefaultArguments { get; set; }

        /// <summary>
        /// No reset timeout needed
        /// </summary>
        public int ResetTimeout
        {
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// do not use
        /// </summary>
        public ReadOnlyCollection<int> AdditionalIntData
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// do not use
        /// </summary>
        public ReadOnlyCollection<string> AdditionalStringData
        {
            get
            {
                return null;
            }
        }
        #endregion Implement of ICommandLineParser
    }
}
