/*
 * Parses the batch-mode command lines of three firmware transfer tools into ICommandLineParser
 * results. Each RunValidation first rejects a null array, then passes the arguments through
 * BatchValidationCommon.CommandLineRaw. That call moves known flag words into a static dictionary
 * shared by all parsers and returns the remaining positional arguments. The parser then checks how
 * many positional arguments are left and reads fields by position from index 2 on. The result is 0
 * for success, 1 for a help request, 2 for an error, or 3 or 6 for particular I300 and I500
 * connection types. The parsed values stay in the parser's properties for the caller to read.
 */
namespace Lanrovel.Engineering.StrategyLibrary.EASYStarter.Firmware
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;
    using Lanrovel.Engineering.ConnectionManager.Contracts;
    using Lanrovel.Engineering.Device.Contracts;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
    using Lanrovel.Engineering.Firmware.Contracts;

    using Lanrovel.Engineering.Firmware.Contracts.Model;
    using Lanrovel.Engineering.Firmware.Contracts.Strategies;
    using Lanrovel.Engineering.Firmware.Interfaces.TransferToDevice;
    using Lanrovel.Engineering.ApplicationData.Contracts;
    using Lanrovel.Engineering.StrategyLibrary;
    using Lanrovel.Engineering.Infrastructure.ProgressNotification;
    using Lanrovel.Engineering.Strings;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Communication.Contracts.Services;

    /// <summary>
    /// Holds the flag filtering, help detection and IP check that all three parsers share. Its flag
    /// dictionary is static, so every parser instance sees the same one.
    /// </summary>
    internal static class BatchValidationCommon
    {
        /// <summary>
        /// The flag words are compared ignoring case. Only Controller and
        /// SkipParameterCommunication are public, so other classes can use them as keys.
        /// </summary>
        public const string Controller = "Controller";
        private const string DisableTypeCheck = "DisableTypeCheck";
        private const string EraseExternalFlash = "EraseExternalFlash";
        private const string AllowBootloaderUpdate = "AllowBootloaderUpdate";
        public const string SkipParameterCommunication = "SkipParameterCommunication";

        /// <summary>
        /// Validates the command line of the Batch.
        /// Prepares the dictionary NonDefaultArguments.
        /// </summary>
        public static IList<string> CommandLineRaw(string[] cmdLine)
        {
            // Collects every argument that is not one of the five flag words, keeping the original
            // order. The parsers depend on this, because they read fields by their position in
            // this list.
            List<string> filteredCmdLine = new List<string>();

            // Flags can appear anywhere on the line. For "GDFirmware T DisableTypeCheck fw.lfw
            // COM3" the flag is removed, so fw.lfw lands at index 2 of the result.
            foreach (var argument in cmdLine)
            {
                if (string.Compare(argument, DisableTypeCheck, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // The key is the argument as the caller typed it, not the constant. The
                    // dictionary uses the default case-sensitive comparer, so "disabletypecheck"
                    // and "DisableTypeCheck" become different keys. If the same spelling is
                    // already a key, from this call or an earlier one on the static dictionary,
                    // Dictionary.Add throws ArgumentException.
                    NonDefaultArguments.Add(argument, true);
                    continue;
                }

                if (string.Compare(argument, EraseExternalFlash, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    NonDefaultArguments.Add(argument, true);
                    continue;
                }

                if (string.Compare(argument, Controller, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    NonDefaultArguments.Add(argument, true);
                    continue;
                }

                if (string.Compare(argument, AllowBootloaderUpdate, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    NonDefaultArguments.Add(argument, true);
                    continue;
                }

                if (string.Compare(argument, SkipParameterCommunication, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    NonDefaultArguments.Add(argument, true);
                    continue;
                }

                // Anything that is not a flag passes through unchanged, including null or empty
                // strings. Each parser checks those later at its own positions.
                filteredCmdLine.Add(argument);
            }

            return filteredCmdLine;
        }

        /// <summary>
        /// Static and shared, so every parser's NonDefaultArguments property points at this same
        /// instance. Any entry added here is seen by all of them.
        /// </summary>
        public static Dictionary<string, bool> NonDefaultArguments = new Dictionary<string, bool>();

        // If CmdLine are: GDFirmware /trans USB LogPath.txt

        public static int HandleSpecialComands(IList<string> args)
        {
            // Each parser calls this only when exactly three positional arguments remain. The
            // guard still handles null or shorter lists by reporting an argument error.
            if (args == null || args.Count < 3)
            {
                return 2; // Argument Error
            }

            // Trim removes every leading and trailing '/' and '-'. So "/?", "-help" and "--HELP/"
            // all reduce to a help word and return 1. Any other third argument returns 2.
            string cmd = args[2].Trim(new char[] { '/', '-' });
            if (string.Compare(cmd, "?", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(cmd, "help", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return 1; // Print Syntax
            }

            return 2; // Argument Error
        }

        public static bool IsValidIp(string ipAddressToCheck)
        {
            Regex regEx = new Regex("^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$");
            // A null or empty string returns false before the regex is run.
            return !string.IsNullOrEmpty(ipAddressToCheck) && regEx.IsMatch(ipAddressToCheck);
        }
    }

    /// <summary>
    /// Parser registered under a strategy name. It reads a fixed layout: file, port, two baud rates
    /// and a log file. The connection type is always reported as a COM port.
    /// </summary>
    [StrategyComponent("ValidateGdCommandLine")]
    public class BatchValidationGlobalDrive : ICommandLineParser
    {
        /// <summary>
        /// Gets the credentials used for the ftp connection.
        /// </summary>
        public Communication.Contracts.Model.Credentials Credentials
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Constant for this parser. RunValidation never changes it, unlike the I300 and I500
        /// parsers, which work out the type from the connection argument.
        /// </summary>
        public string CommunicationType
        {
            get
            {
                return "ComPort";
            }
        }

        // If CmdLine is GDFirmware LFWFILE GD-COM, 65318, 115200, user, password, c:\tmp\log.txt, c:\tmp\result.xml, DisableTypeCheck
        // Returns 0 for successful validation, 1 for successful command line, 2 - errors.
        public int RunValidation(string[] args)
        {
            // Only a null array is rejected here. An empty or short array goes on to the count
            // checks after filtering.
            if (args == null)
            {
                System.Diagnostics.Debug.WriteLine("GDFirmware cmd: Missing command line parameters.");
                return 2; // Argument Error
            }

            // args list is as follows: 0: GDFirmware 1: B/T/E 2: LFW file path 3: Comm def 4: BaudRateBootstrap 5:BaudRateTransfer

            IList<string> filteredCmdLine = BatchValidationCommon.CommandLineRaw(args);
            // Copies the reference, not the contents. Flags added by later calls from any parser
            // will also appear here.
            this.NonDefaultArguments = BatchValidationCommon.NonDefaultArguments;

            // Positions 0 and 1 are never read. A line needs at least three positional arguments
            // to name anything at all.
            if (filteredCmdLine.Count < 3)
            {
                return 2; // Argument Error
            }

            // Exactly three positional arguments is treated as a help request, or otherwise an
            // error. A file path alone is therefore never accepted.
            if (filteredCmdLine.Count == 3)
            {
                return BatchValidationCommon.HandleSpecialComands(filteredCmdLine);
            }

            // Reset on every call. The other properties are only written when their position is
            // present, so they keep earlier values when the line is shorter.
            this.ResultFile = null; // no result file for Global Drive. Hitachi MCU does not need this.

            // Loop through and determine parameters
            for (int index = 2; index < filteredCmdLine.Count; index++)
            {
                // Fields are assigned in index order. An error at a later position returns 2 but
                // leaves the earlier fields already set. Positions from 7 upward are ignored.
                switch (index)
                {
                    case 2:
                        this.LfwFile = filteredCmdLine[2];
                        break;
                    case 3:
                        this.CommunicationDefine = filteredCmdLine[3];
                        // An empty string at position 3 is an error. The text is otherwise not
                        // checked against any port format.
                        if (string.IsNullOrEmpty(this.CommunicationDefine))
                        {
                            return 2; // Argument Error
                        }
                       
                        break;
                    case 4:
                        try
                        {
                            // A non-numeric value returns 2. A number too large for Int32 raises
                            // OverflowException, which this catch does not handle, so it reaches
                            // the caller. Example: "115200" gives 115200.
                            this.BaudRateBootstrap = Convert.ToInt32(filteredCmdLine[4], CultureInfo.InvariantCulture);
                        }
                        catch (FormatException)
                        {
                            return 2; // Argument Error
                        }

                        break;
                    case 5:
                        try
                        {
                            this.BaudRateTransfer = Convert.ToInt32(filteredCmdLine[5], CultureInfo.InvariantCulture);
                        }
                        catch (FormatException)
                        {
                            return 2; // Argument Error
                        }

                        break;
                    case 6:
                        // The log path is optional. With five positional arguments LogFile keeps
                        // whatever it held before.
                        this.LogFile = filteredCmdLine[6];
                        break;
                    default:
                        break;
                }
            }

            // Success only means the positions were read. The file path and log path are not
            // checked for existence.
            return 0;
        }

        /// <summary>
        /// Plain auto-properties that the caller reads after RunValidation. FtpUser and FtpPassword
        /// are never set by this parser.
        /// </summary>
        public string LfwFile
        {
            get;
            set;
        }

        public string CommunicationDefine
        {
            get;
            set;
        }

        public int BaudRateBootstrap
        {
            get;
            set;
        }

        public int BaudRateTransfer
        {
            get;
            set;
        }

        public string FtpUser
        {
            get;
            set;
        }

        public string FtpPassword
        {
            get;
            set;
        }

        public string LogFile
        {
            get;
            set;
        }

        public string ResultFile
        {
            get;
            set;
        }

        public IDictionary<string, bool> NonDefaultArguments { get; set; }

        /// <summary>
        /// A fixed -1 here and in the other two parsers.
        /// </summary>
        public int ResetTimeout
        {
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// This parser provides no extra integer or string data.
        /// </summary>
        public ReadOnlyCollection<int> AdditionalIntData
        {
            get
            {
                return null;
            }
        }

        public ReadOnlyCollection<string> AdditionalStringData
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Parser registered under a strategy name. It decides between an FTP connection and a
    /// diagnosis adapter by whether position 3 is a valid IPv4 address. Positions 4 and 5 mean user
    /// and password, or two baud rates, depending on that choice.
    /// </summary>
    [StrategyComponent("ValidateI300CommandLine")]
    public class BatchValidationI300 : ICommandLineParser
    {
        /// <summary>
        /// Gets the credentials used for the ftp or diagnosis connection.
        /// </summary>
        public Communication.Contracts.Model.Credentials Credentials
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Set by RunValidation to "FTP" or "DiagnosisAdapter". It is cleared to empty at the start
        /// of each parse that gets past the count checks.
        /// </summary>
        public string CommunicationType
        {
            get;
            set;
        }

        // If CmdLine is I300Firmware LFWFILE FTP, 115200, user, password, c:\tmp\log.txt, c:\tmp\result.xml, DisableTypeCheck
        // Returns 0 for successful validation, 1 for successful command line, 2 - errors.
        public int RunValidation(string[] args)
        {
            if (args == null)
            {
                System.Diagnostics.Debug.WriteLine("I300Firmware cmd: Missing command line parameters.");
                return 2; // Argument Error
            }

            // args list is as follows: 0: I300Firmware 1: B/T/E 2: LFW file path 3: Comm def 4: BaudRateBootstrap 5:BaudRateTransfer

            IList<string> filteredCmdLine = BatchValidationCommon.CommandLineRaw(args);
            // Same shared dictionary reference as in the other parsers.
            this.NonDefaultArguments = BatchValidationCommon.NonDefaultArguments;

            if (filteredCmdLine.Count < 3)
            {
                return 2; // Argument Error
            }

            if (filteredCmdLine.Count == 3)
            {
                return BatchValidationCommon.HandleSpecialComands(filteredCmdLine);
            }

            this.ResultFile = null; // no result file for I300
            this.CommunicationType = string.Empty;
            // A fresh list on every parse, so the extra integers never build up across calls.
            this.additionalIntData = new List<int>();

            // Exactly seven positional arguments, which ends at the log file, adds the
            // ReadSerialnumbers option as the only extra entry. With eight or more, that option is
            // not added. The list then holds the integers from positions 7 to 9 instead, for
            // example [5] for an eighth argument "5".
            if (filteredCmdLine.Count == 7)
            {
                this.additionalIntData.Add((int)ConnectOptions.ReadSerialnumbers);
            }

            // Loop through and determine parameters
            for (int index = 2; index < filteredCmdLine.Count; index++)
            {
                switch (index)
                {
                    case 2:
                        this.LfwFile = filteredCmdLine[2];
                        break;
                    case 3:
                        this.CommunicationDefine = filteredCmdLine[3];
                        if (string.IsNullOrEmpty(this.CommunicationDefine))
                        {
                            return 2; // Argument Error
                        }

                        this.CommunicationType = BatchValidationCommon.IsValidIp(this.CommunicationDefine) ? "FTP" : "DiagnosisAdapter";
                        break;
                    case 4:
                        // This only works because position 3 is always handled before position 4
                        // in the same loop, which sets CommunicationType to one of the two values.
                        switch (this.CommunicationType)
                        {
                            case "FTP":
                                try
                                {
                                    // With FTP, position 4 must be a non-empty user name. An empty
                                    // one returns 2.
                                    this.FtpUser = filteredCmdLine[4];
                                    if (string.IsNullOrEmpty(this.FtpUser))
                                    {
                                        return 2; // Argument Error
                                    }
                                }
                                catch (FormatException)
                                {
                                    return 2; // Argument Error
                                }

                                break;
                            case "DiagnosisAdapter":
                                try
                                {
                                    // With a diagnosis adapter, position 4 is the bootstrap baud
                                    // rate. Non-numeric text returns 2, and an overflow propagates
                                    // as in the other parser.
                                    this.BaudRateBootstrap = Convert.ToInt32(filteredCmdLine[4], CultureInfo.InvariantCulture);
                                }
                                catch (FormatException)
                                {
                                    return 2; // Argument Error
                                }

                                break;
                            default:
                                return 2; // Unexpected Error
                        }

                        break;
                    case 5:
                        switch (this.CommunicationType)
                        {
                            case "FTP":
                                try
                                {
                                    this.FtpPassword = filteredCmdLine[5];
                                    if (string.IsNullOrEmpty(this.FtpPassword))
                                    {
                                        return 2; // Argument Error
                                    }
                                }
                                catch (FormatException)
                                {
                                    return 2; // Argument Error
                                }

                                break;
                            case "DiagnosisAdapter":
                                try
                                {
                                    this.BaudRateTransfer = Convert.ToInt32(filteredCmdLine[5], CultureInfo.InvariantCulture);
                                }
                                catch (FormatException)
                                {
                                    return 2; // Argument Error
                                }

                                break;
                            default:
                                return 2; // Unexpected Error
                        }

                        break;

                    case 6:
                        this.LogFile = filteredCmdLine[6];
                        break;

                    // Positions 7 to 9 are optional integers appended in order. Anything beyond
                    // position 9 is ignored.
                    case 7:
                        try
                        {
                            this.additionalIntData.Add(Convert.ToInt32(filteredCmdLine[7], CultureInfo.InvariantCulture));
                        }
                        catch (FormatException)
                        {
                            return 2; // Argument Error
                        }

                        break;

                    case 8:
                        try
                        {
                            this.additionalIntData.Add(Convert.ToInt32(filteredCmdLine[8], CultureInfo.InvariantCulture));
                        }
                        catch (FormatException)
                        {
                            return 2; // Argument Error
                        }

                        break;
                    case 9:
                        try
                        {
                            this.additionalIntData.Add(Convert.ToInt32(filteredCmdLine[9], CultureInfo.InvariantCulture));
                        }
                        catch (FormatException)
                        {
                            return 2; // Argument Error
                        }

                        break;
                    default:
                        break;
                }
            }

            // Result 3 is returned only for the three adapter names, compared ignoring case. Any
            // other non-IP text, such as "COM4", returns 0. With "USB" and only four positional
            // arguments, the result is still 3.
            if (this.CommunicationType == "DiagnosisAdapter" && (string.Compare(this.CommunicationDefine, "USB", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(this.CommunicationDefine, "Diagnosis", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(this.CommunicationDefine, "Diag", StringComparison.OrdinalIgnoreCase) == 0))
            {
                return 3;
            }

            return 0;
        }

        public string LfwFile
        {
            get;
            set;
        }

        public string CommunicationDefine
        {
            get;
            set;
        }

        public int BaudRateBootstrap
        {
            get;
            set;
        }

        public int BaudRateTransfer
        {
            get;
            set;
        }

        public string FtpUser
        {
            get;
            set;
        }

        public string FtpPassword
        {
            get;
            set;
        }

        public string LogFile
        {
            get;
            set;
        }

        public string ResultFile
        {
            get;
            set;
        }

        public IDictionary<string, bool> NonDefaultArguments { get; set; }
        /// <summary>
        /// Stays null until a RunValidation call gets past the count checks. Until then
        /// AdditionalIntData returns null.
        /// </summary>
        List<int> additionalIntData;

        public int ResetTimeout
        {
            get
            {
                return -1;
            }
        }

        public ReadOnlyCollection<int> AdditionalIntData
        {
            get
            {
                // Each read makes a new ReadOnlyCollection that wraps the live list. It reflects
                // the list's current contents rather than a copy taken at read time.
                return this.additionalIntData != null ? new ReadOnlyCollection<int>(this.additionalIntData) : null;
            }
        }

        public ReadOnlyCollection<string> AdditionalStringData
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// This Class is used to validate the Batch mode command line for I500Firmware.exe.
    /// </summary>
    [StrategyComponent("ValidateI500MotecCommandLine")]
    public class BatchValidationI500Motec : ICommandLineParser
    {
        /// <summary>
        /// Gets the credentials used for the ftp or diagnosis connection.
        /// </summary>
        public Communication.Contracts.Model.Credentials Credentials
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Set to "OnboardUsb" or "SoltanoEthernet" from position 3. It stays empty when the line
        /// has no position 3.
        /// </summary>
        public string CommunicationType
        {
            get;
            set;
        }

        // If CmdLine is I500Firmware /lfwFile:d:\System700.lfw /ci /ip:192.168.120.155 /logfile:d:\System700.log /ERROR0
        // Returns 0 for successful validation, 1 for successful command line, 2 - errors.
        public int RunValidation(string[] args)
        {
            // Only a null array is rejected here. Counting and help handling work the same as in
            // the other parsers.
            if (args == null)
            {
                System.Diagnostics.Debug.WriteLine("I500Firmware cmd: Missing command line parameters.");
                return 2; // Argument Error
            }

            // args list is as follows: 0: I500Firmware 1: LFW file path 2: SOLTANO/MOTEC.USB COM NUMBER 3: LogFile 

            IList<string> filteredCmdLine = BatchValidationCommon.CommandLineRaw(args);
            this.NonDefaultArguments = BatchValidationCommon.NonDefaultArguments;

            if (filteredCmdLine.Count < 3)
            {
                return 2; // Argument Error
            }

            if (filteredCmdLine.Count == 3)
            {
                return BatchValidationCommon.HandleSpecialComands(filteredCmdLine);
            }

            this.ResultFile = null; // no result file for I500 PN.
            this.CommunicationType = string.Empty;
            // Records the USB choice so the method can return 6 after the loop instead of 0.
            bool isUsbOnboard = false;

            // Loop through and determine parameters
            for (int index = 2; index < filteredCmdLine.Count; index++)
            {
                switch (index)
                {
                    case 2:
                        this.LfwFile = filteredCmdLine[2];
                        break;
                    case 3:
                        this.CommunicationDefine = filteredCmdLine[3];
                        if (string.IsNullOrEmpty(this.CommunicationDefine))
                        {
                            return 2; // Argument Error
                        }

                        // Only the exact word "UsbOnboard" is accepted, ignoring case. Every other
                        // value must be a valid IPv4 address, or the parse fails with 2.
                        if (string.Compare(this.CommunicationDefine, "UsbOnboard", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            this.CommunicationType = "OnboardUsb";
                            isUsbOnboard = true;
                        }
                        else if (BatchValidationCommon.IsValidIp(this.CommunicationDefine))
                        {
                            this.CommunicationType = "SoltanoEthernet";
                        }
                        else
                        {
                            return 2; // Argument Error
                        }

                        break;
                    case 4:
                        // Position 4 is the log file. Positions 5 and up are ignored, and the baud
                        // rates and FTP fields are never set by this parser.
                        this.LogFile = filteredCmdLine[4];
                        break;
                    default:
                        break;
                }
            }

            // Checked only after the whole loop, so an error at a later position still returns 2
            // first.
            if (isUsbOnboard)
            {
                return 6; // Progress Notification Not Important
            }

            return 0;
        }

        /// <summary>
        /// Auto-properties read by the caller. As in the other parsers, fields whose positions are
        /// missing keep their previous values.
        /// </summary>
        public string LfwFile
        {
            get;
            set;
        }

        public string CommunicationDefine
        {
            get;
            set;
        }

        public int BaudRateBootstrap
        {
            get;
            set;
        }

        public int BaudRateTransfer
        {
            get;
            set;
        }

        public string FtpUser
        {
            get;
            set;
        }

        public string FtpPassword
        {
            get;
            set;
        }

        public string LogFile
        {
            get;
            set;
        }

        public string ResultFile
        {
            get;
            set;
        }

        public IDictionary<string, bool> NonDefaultArguments { get; set; }

        public int ResetTimeout
        {
            get
            {
                return -1;
            }
        }

        public ReadOnlyCollection<int> AdditionalIntData
        {
            get
            {
                return null;
            }
        }

        public ReadOnlyCollection<string> AdditionalStringData
        {
            get
            {
                return null;
            }
        }
    }
}
