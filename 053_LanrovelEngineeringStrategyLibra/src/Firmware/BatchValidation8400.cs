/*
 * Validates a command line and exposes its parts as properties for the caller. RunValidation
 * splits args through BatchValidationCommon and passes exactly three raw arguments to its
 * special-command handler. Otherwise it reads positions 2 upward: file, connection target, two
 * values whose meaning depends on the mode, log file and up to three extra integers. A target
 * accepted by IsValidIp selects FTP, with user and password at positions 4 and 5. Any other target
 * selects DiagnosisAdapter, with two baud rates there and a target that must parse as an unsigned
 * integer. The properties are filled in by RunValidation, so read them after it returns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Strategies;

namespace Lanrovel.Engineering.StrategyLibrary.EASYStarter.Firmware
{
    /// <summary>
    /// Performs a parameter validation
    /// </summary>
    [StrategyComponent("Validate8400CommandLine")]
    public class BatchValidation8400 : ICommandLineParser
    {
        /// <summary>
        /// Created only when there are more than seven raw arguments. It holds the integers parsed
        /// from positions 7 to 9 and backs AdditionalIntData.
        /// </summary>
        private List<int> additionalIntData;

        #region Implement of ICommandLineParser

        /// <summary>
        /// Data login
        /// </summary>
        public Credentials Credentials
        {
            // Always null: this parser takes no login data from the command line.
            get { return null; }
        }

        /// <summary>
        /// Collect all data from the command line
        /// </summary>
        /// <param name="args">command line arguments</param>
        /// <returns>Return code, 0 on Success and otherwise an error code</returns>
        public int RunValidation(string[] args)
        {
            // A null array is rejected before BatchValidationCommon is called.
            if (args == null)
            {
                return (int)ReturnState.CommandlineError;
            }

            var rawArguments = BatchValidationCommon.CommandLineRaw(args);
            // Taken right after CommandLineRaw on every non-null call, so it is set even when
            // validation fails later on.
            NonDefaultArguments = BatchValidationCommon.NonDefaultArguments;

            // Positions 0 and 1 are never read here, so at least one argument at position 2 is
            // needed to go on.
            if (rawArguments.Count < 3)
            {
                return (int)ReturnState.CommandlineError;
            }

            // Three raw arguments are not validated here. The result of HandleSpecialComands is
            // returned as is, and no property other than NonDefaultArguments is set.
            if (rawArguments.Count == 3)
            {
                return BatchValidationCommon.HandleSpecialComands(rawArguments);
            }

            // ResultFile is cleared and never filled by this parser. CommunicationType is emptied
            // so that case 3 decides it afresh.
            ResultFile = null;
            CommunicationType = string.Empty;
            // Eight raw arguments give the list one entry and ten or more give it three. Positions
            // from 10 on have no case in the switch and are ignored.
            if (rawArguments.Count > 7)
            {
                additionalIntData = new List<int>();
            }

            // Positions are handled in ascending order, so case 3 always runs before cases 4 and 5
            // read CommunicationType. With four raw arguments, only LfwFile and
            // CommunicationDefine are set.
            for (var i = 2; i < rawArguments.Count; i++)
            {
                switch(i)
                {
                    case 2:
                        LfwFile = rawArguments[2];
                        break;
                    case 3:
                        CommunicationDefine = rawArguments[3];
                        // An empty target fails at once with CommandlineError.
                        if (string.IsNullOrEmpty(CommunicationDefine))
                        {
                            return (int)ReturnState.CommandlineError;
                        }
                        // Example: a target accepted by IsValidIp selects FTP. A target such as 5
                        // is not accepted, so DiagnosisAdapter is chosen and the target is checked
                        // as unsigned after the loop.
                        CommunicationType = BatchValidationCommon.IsValidIp(CommunicationDefine) ? "FTP" : "DiagnosisAdapter";
                        break;
                    case 4:
                        switch (CommunicationType)
                        {
                            case "FTP":
                                try
                                {
                                    // The user name is taken as text, and only a null or empty
                                    // value fails.
                                    FtpUser = rawArguments[4];
                                    if (string.IsNullOrEmpty(FtpUser))
                                    {
                                        return (int)ReturnState.CommandlineError;
                                    }
                                }
                                catch (System.FormatException)
                                {
                                    return (int)ReturnState.CommandlineError;
                                }
                                break;
                            case "DiagnosisAdapter":
                                try
                                {
                                    // Parsed with the invariant culture: "115200" gives 115200,
                                    // while "fast" throws FormatException, which is reported as
                                    // CommandlineError.
                                    BaudRateBootstrap = System.Convert.ToInt32(rawArguments[4],
                                        System.Globalization.CultureInfo.InvariantCulture);
                                }
                                catch(System.FormatException)
                                {
                                    return (int)ReturnState.CommandlineError;
                                }
                                break;
                            // Reached only if case 3 did not set a type.
                            default:
                                return (int)ReturnState.CommandlineError;
                        }
                        break;
                    case 5:
                        switch (CommunicationType)
                        {
                            case "FTP":
                                try
                                {
                                    // Same rule as the user name: empty fails and any other text
                                    // is accepted.
                                    FtpPassword = rawArguments[5];
                                    if (string.IsNullOrEmpty(FtpPassword))
                                    {
                                        return (int)ReturnState.CommandlineError;
                                    }
                                }
                                catch (System.FormatException)
                                {
                                    return (int)ReturnState.CommandlineError;
                                }
                                break;
                            case "DiagnosisAdapter":
                                try
                                {
                                    // Parsed like the bootstrap rate at position 4.
                                    BaudRateTransfer = System.Convert.ToInt32(rawArguments[5],
                                        System.Globalization.CultureInfo.InvariantCulture);
                                }
                                catch (System.FormatException)
                                {
                                    return (int)ReturnState.CommandlineError;
                                }
                                break;
                            default:
                                return (int)ReturnState.CommandlineError;
                        }
                        break;
                    case 6:
                        // Stored as given, with no check.
                        LogFile = rawArguments[6];
                        break;
                    case 7:
                        try
                        {
                            // Positions 7 to 9 append in order, so AdditionalIntData[0] holds
                            // position 7. A non-integer at any of these positions returns
                            // CommandlineError, even if earlier entries were already added.
                            additionalIntData.Add(System.Convert.ToInt32(rawArguments[7],
                                System.Globalization.CultureInfo.InvariantCulture));
                        }
                        catch (System.FormatException)
                        {
                            return (int)ReturnState.CommandlineError;
                        }
                        break;
                    case 8:
                        try
                        {
                            additionalIntData.Add(System.Convert.ToInt32(rawArguments[8],
                                System.Globalization.CultureInfo.InvariantCulture));
                        }
                        catch (System.FormatException)
                        {
                            return (int)ReturnState.CommandlineError;
                        }
                        break;
                    case 9:
                        try
                        {
                            additionalIntData.Add(System.Convert.ToInt32(rawArguments[9],
                                System.Globalization.CultureInfo.InvariantCulture));
                        }
                        catch (System.FormatException)
                        {
                            return (int)ReturnState.CommandlineError;
                        }
                        break;
                }
            }

            // Checked only after all positions are read. A DiagnosisAdapter target must parse as
            // uint, so 5 passes, but -5 or abc gives CommunicationError rather than
            // CommandlineError.
            if (CommunicationType == "DiagnosisAdapter")
            {
                uint temp;
                if (!uint.TryParse(CommunicationDefine, out temp))
                {
                    return (int)ReturnState.CommunicationError;
                }
            }

            // In FTP mode with fewer than six raw arguments, Success can be returned while FtpUser
            // or FtpPassword was never set by this run.
            return (int)ReturnState.Success;
        }

        /// <summary>
        /// Determine the used communication type
        /// </summary>
        public string CommunicationType { get; private set; }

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
                // Returns -1 whatever the arguments were.
                return -1;
            }
        }

        /// <summary>
        /// holds additional integer arguments
        /// </summary>
        public ReadOnlyCollection<int> AdditionalIntData
        {
            get
            {
                // Each read wraps the current list in a new read-only view. It is null when no run
                // has created the list.
                if (additionalIntData != null)
                    return new ReadOnlyCollection<int>(additionalIntData);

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
