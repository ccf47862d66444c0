/*
 * Runs the loader's batch mode. It parses the command line, starts the service container and the
 * communication adapters, then works through each device entry of a command file. For each entry
 * it finds a channel whose name contains the server name, opens a connection and identifies one
 * device. It then checks the device against the selected data files and downloads them through
 * Helper, one file collection at a time. The class is also the ITransferMessageHandler that
 * transfers call back. NotifyFinished sets the done flag that Run polls, and NotifyError sets
 * ErrorDuringDownload, which replaces the final return code. The progress and message callbacks
 * write to the log file and to the optional progress window. InitEnvironment must run before any
 * injected service property is read, and Dispose releases the progress window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.ApplicationLoader.Properties;
using Lanrovel.ApplicationLoader.Resources;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.ApplicationData.Contracts.Services;
using Lanrovel.Engineering.Certificates.Contracts;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;

using Unity;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// Class for handling of batch calls.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "issue CT1FLSW-5483")]
    internal class BatchHandler : ITransferMessageHandler, IDisposable
    {
        /// <summary>
        /// The log file object.
        /// </summary>
        private OldStyleLogFile logFile = new OldStyleLogFile();

        /// <summary>
        /// The list of devices.
        /// </summary>
        private readonly List<IDevice> devices = new List<IDevice>();

        /// <summary>
        /// The prg configuration.
        /// </summary>
        private Engineering.Configuration.Contracts.Services.IConfiguration prgConfig;

        /// <summary>
        /// The application data provider.
        /// </summary>
        private IApplicationDataProvider appDataProvider;

        /// <summary>
        /// The parameter file manager.
        /// </summary>
        private IParameterFileManager parameterFileManager;

        /// <summary>
        /// The identification.
        /// </summary>
        private IIdentification identification;

        /// <summary>
        /// The connection manager.
        /// </summary>
        private IConnectionManager connectionManager;

        /// <summary>
        /// Indicates that the batch progress window shows inforamtion.
        /// </summary>
        private bool showDialogIsDisplay;

        /// <summary>
        /// The batch progress window object.
        /// </summary>
        private BatchProgressWindow batchProgressWindow;

        /// <summary>
        /// Indicates that the backup function is activated.
        /// </summary>
        private bool backup;

        /// <summary>
        /// Matched case-insensitively against the found channel's name. For this channel, Run takes
        /// a connection from the adapter's own search instead of creating one from the command
        /// file's server address.
        /// </summary>
        private const string EasyUsb = "EASY USB";

        /// <summary>
        /// Indicates that the download is ready.
        /// </summary>
        private bool done;

        /// <summary>
        /// Indicates that parameters are saved after the download.
        /// </summary>
        private bool saveParameter;

        /// <summary>
        /// Read only enumeration with error codes.
        /// </summary>
        private enum ValidationResult
        {
            Ok = 0,
            /// <summary>
            /// Holds the value 1, the same number Run compares ResultValue against before it shows
            /// the syntax help dialog.
            /// </summary>
            BatchHelp = 1,
            Error = 2,
        }

        /// <summary>
        /// Gets the application logic.
        /// </summary>
        [Dependency]
        public IApplicationLogic ApplicationLogic { get; set; }

        /// <summary>
        /// Gets or sets the transfer process.
        /// </summary>
        public ITransferProcess TransferProcess { get; set; }

        /// <summary>
        /// Gets the prg configuration.
        /// </summary>
        [Dependency]
        public IConfiguration PrgConfig
        {
            // Lazy getter. While the backing field is null it asks the service container to inject
            // this whole instance. A Unity resolution failure turns into a null result instead of
            // an exception, so callers must cope with a missing configuration.
            get
            {
                if (this.prgConfig == null)
                {
                    try
                    {
                        // InjectServices fills every [Dependency] property of this instance
                        // through its setter, so the field checked above is written as a side
                        // effect of this call.
                        SystemManager.InjectServices(this);
                    }
                    catch (global::Unity.ResolutionFailedException)
                    {
                        // Returns null without retrying. A later read tries injection again
                        // because the field is still null.
                        return null;
                    }
                }

                // If injection returned without assigning this property, the field is still null
                // and null is returned.
                return this.prgConfig;
            }

            // Unity property injection writes through this setter. That is how the getter's
            // InjectServices call ends up filling prgConfig.
            set { this.prgConfig = value; }
        }

        /// <summary>
        /// Gets the prg configuration.
        /// </summary>
        [Dependency]
        public IConfiguration Configuration { get; set; }

        /// <summary>
        /// Gets the communication.
        /// </summary>
        [Dependency]
        public Engineering.Communication.Contracts.Services.ICommunication Communication { get; set; }

        /// <summary>
        /// Gets the communication adapter pool.
        /// </summary>
        [Dependency]
        public Engineering.Communication.Contracts.Services.ICommunicationAdapterPool CommunicationAdapterPool { get; set; }

        /// <summary>
        /// Gets the application data provider.
        /// </summary>
        [Dependency]
        public IApplicationDataProvider AppDataProvider
        {
            // Same lazy pattern as PrgConfig: inject on first use while the field is null, and
            // return null if Unity cannot resolve a dependency.
            get
            {
                if (this.appDataProvider == null)
                {
                    try
                    {
                        // Injection sets all [Dependency] properties at once, so this call may
                        // also replace the other service fields on the instance.
                        SystemManager.InjectServices(this);
                    }
                    catch (global::Unity.ResolutionFailedException)
                    {
                        // A resolution failure yields null here. Callers such as the data-set
                        // creation in Run would then dereference null.
                        return null;
                    }
                }

                return this.appDataProvider;
            }

            set { this.appDataProvider = value; }
        }

        /// <summary>
        /// Gets the parameter file manager.
        /// </summary>
        [Dependency]
        public IParameterFileManager ParameterFileManager
        {
            // Unlike PrgConfig and AppDataProvider, this getter has no catch. A Unity
            // ResolutionFailedException from the injection propagates to the caller.
            get
            {
                if (this.parameterFileManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                // Returns the field as left by injection. It can still be null if the container
                // did not set it.
                return this.parameterFileManager;
            }

            set { this.parameterFileManager = value; }
        }

        /// <summary>
        /// Gets the identification.
        /// </summary>
        [Dependency]
        public IIdentification Identification
        {
            get
            {
                if (this.identification == null)
                {
                    // Injection failures propagate here too. Run reads Identification once per
                    // matching channel while identifying the device.
                    SystemManager.InjectServices(this);
                }

                return this.identification;
            }

            set { this.identification = value; }
        }

        /// <summary>
        /// Gets the connection manager.
        /// </summary>
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            get
            {
                if (this.connectionManager == null)
                {
                    // Same propagating lazy injection. Run uses ConnectionManager both to bind the
                    // identified device and to format the address for the "in use" log line.
                    SystemManager.InjectServices(this);
                }

                return this.connectionManager;
            }

            set { this.connectionManager = value; }
        }

        /// <summary>
        /// Sets the type of the operation in progress.
        /// </summary>
        private NotifyIcon NotifyIcon { get; set; }

        /// <summary>
        /// Executes the Batch call.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns>
        /// Returns the value for the process loader.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "For compatibility with exe parameter")]
        public int Run(string[] args)
        {
            // Built with the invariant culture from the title text and the executing assembly
            // version. The same caption is used for the help dialog, the tray icon tooltip and the
            // first log line.
            string caption = string.Format(CultureInfo.InvariantCulture, "{0} V{1}", Texts.Main_Title, Assembly.GetExecutingAssembly().GetName().Version);

            // Syntax help lines shown only when argument parsing asks for help. The
            // Environment.NewLine element produces an empty line in the joined text.
            string[] htxtBatchSyntax =
            {
                "Syntax:\t[-batch <command-file> <log-file>]",
                Environment.NewLine,
                "Options:",
                "\tcommand-file\tpath and name of the command file (*.cmd)",
                "\tlog-file\t\tpath and name of the log file"
            };

            // Each element is followed by a newline. The NewLine element therefore adds two line
            // breaks, which leaves a blank line between the syntax line and the options block.
            string message = string.Empty;
            foreach (var str in htxtBatchSyntax)
            {
                message += str;
                message += Environment.NewLine;
            }

            // Parsing starts at args[1]; args[0] is never read. Nothing has been initialized yet,
            // so an argument error returns before any service is started.
            BatchLineParserResult result = EvaluateBatchLine(args);
            if (!result.Result)
            {
                if (result.ResultValue == 1)
                {
                    MessageBox.Show(message, caption);
                    return CommandReturnValues.ToDoReturnHelpInvalidArgument;
                }

                // Any other parse failure becomes the process return value unchanged, for example
                // IPAddressInvalid for a malformed -ethernet address.
                return result.ResultValue;
            }

            // Must precede everything below. It starts the service container, injects
            // Configuration and the other services, and registers the communication adapters that
            // GetAvailableChannels later returns.
            InitEnvironment();

            // These locals hold the systembus configuration as found before the run, so both the
            // end of the loop and the finally block can write it back. -1 means the channel or
            // hardware index was never read.
            int currentBaudrate = 0;
            int currentChannel = -1;
            // Becomes true as soon as the baud rate or a parameter channel is changed. It is
            // cleared after the normal restore so that the finally block does not write the values
            // a second time.
            bool restoreParameters = false;
            SystembusConfigFileAccess sbrConfigAccess = null;
            int hwIndex = -1;
            // Running return code. It starts at 0 and is only ever set to an error code, never
            // back to 0. An error from one device therefore remains the result even if later
            // devices succeed.
            int returnvalue = 0;

            // The finally block below hides the tray icon and restores the systembus settings,
            // also when an exception such as the missing-adapter InvalidOperationException leaves
            // Run.
            try
            {
                // Tray icon shown for the whole run. NotifyProgress later rewrites its Text with
                // the transfer counts.
                this.NotifyIcon = new NotifyIcon
                {
                    Icon = Lanrovel.ApplicationLoader.Resources.Texts.L_force_Loader,
                    Text = caption,
                    Visible = true
                };

                // if a logfile is given display information in the log file
                if (!string.IsNullOrEmpty(result.LogFile))
                {
                    // An explicit log file argument is opened on the field's default-constructed
                    // instance.
                    this.logFile.OpenLogFile(result.LogFile);
                }
                else
                {
                    // Without a log file argument, a rotating log is placed under the user's
                    // Personal folder. If that folder path is empty, the default-constructed
                    // logFile stays in use without being opened here.
                    string path2 = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    if (!string.IsNullOrEmpty(path2))
                    {
                        // Configuration keys for the log rotation: at most 500 files unless
                        // configured, and full logs are not kept unless the KeepFullLogFiles
                        // setting is true.
                        int logFileQuantity = this.Configuration.GetValue("ApplicationLoader.LogFileMax", 500);
                        bool keepFullLogfile = this.Configuration.GetValue("ApplicationLoader.KeepFullLogFiles", false);
                        var customization = SystemManager.GetService<Lanrovel.Engineering.Customization.Contracts.Services.ICustomization>();
                        // Relative path built from the customization's company-name key, for
                        // example "<key>\Logs\ApplicationLoader", and combined with the Personal
                        // folder below.
                        var path = string.Format(CultureInfo.InvariantCulture, @"{0}\Logs\ApplicationLoader", customization.CompanyNameKey);

                        // Replaces the logFile field. Every later log call, including those made
                        // from the transfer callbacks, uses this new instance.
                        this.logFile = new OldStyleLogFile(Path.Combine(path2, path), logFileQuantity, keepFullLogfile)
                        {
                            DebugMessages = (this.Configuration != null) && this.Configuration.GetValue("ApplicationLoader.DisplayInfo.Debug", false)
                        };
                    }
                }

                // The returned string is not needed for this first line. For later calls, the
                // returned text is what the progress window shows.
                this.logFile.WriteLogLineInternalInfo(16, caption, 0, string.Empty);

                // The command file comes either from a script path (the -batch form) or is built
                // from the -ethernet arguments (data file plus IP). If neither applies, it stays
                // null.
                CmdFile cmdFile = null;
                string id = string.Empty;

                if (!string.IsNullOrEmpty(result.CmdFile))
                {
                    var cmdFileInfo = new FileInfo(result.CmdFile);

                    // WriteLogLineInternalInfo returns a display string. It is stored in id and
                    // shown in the progress window once that window exists.
                    id = this.logFile.WriteLogLineInternalInfo(16, "Load script: " + cmdFileInfo.FullName, 1, cmdFileInfo.FullName);

                    // create the cmd object
                    cmdFile = new CmdFile(cmdFileInfo);
                }
                else if (!string.IsNullOrEmpty(result.DataFile) && !string.IsNullOrEmpty(result.Connection))
                {
                    // Ethernet form: the log records data file and address, and CmdFile is
                    // constructed from the whole parse result instead of from a script file.
                    id = this.logFile.WriteLogLineInternalInfo(16, string.Format(CultureInfo.InvariantCulture, "Batch call: {0} {1}", result.DataFile, result.Connection), 1, "-");
                    cmdFile = new CmdFile(result);
                }

                // Reached when the parse result carries neither a script path nor both data file
                // and connection. The run ends with InvalidArguments after one error line with a
                // fixed numeric code.
                if (cmdFile == null)
                {
                    this.logFile.WriteLogLineInternalError(16, "Error during  parsing the script file: " + 8001.ToString(CultureInfo.InvariantCulture), LogFile.Error_InvalidWk5File);
                    return CommandReturnValues.InvalidArguments;
                }

                // CmdFile reports its own validation. On failure its Error value is both logged
                // and returned as the process exit code.
                if (!cmdFile.Check)
                {
                    this.logFile.WriteLogLineInternalError(16, "Error during  parsing the script file: " + cmdFile.Error, LogFile.Error_InvalidWk5File);
                    return cmdFile.Error;
                }

                // check if a progress form should be displayed
                if (cmdFile.ShowProcessing == 1)
                {
                    this.batchProgressWindow = new BatchProgressWindow();
                    this.batchProgressWindow.Show();
                    this.batchProgressWindow.FormClosed += this.FormClosed;
                    this.showDialogIsDisplay = true;
                }

                // The systembus configuration is only touched when at least one device entry names
                // the systembus server exactly (see CanCommunicationIsUsed).
                if (CanCommunicationIsUsed(cmdFile))
                {
                    sbrConfigAccess = new SystembusConfigFileAccess();
                    bool open = sbrConfigAccess.OpenConfig();
                    if (open)
                    {
                        // A negative index means no active hardware. Neither the baud rate nor the
                        // per-device parameter channel is then changed, because the loop also
                        // requires hwIndex >= 0.
                        hwIndex = sbrConfigAccess.GetIndexOfActiveHardware();
                        if (hwIndex >= 0)
                        {
                            currentBaudrate = sbrConfigAccess.GetBaudrateByIndex(hwIndex);
                            // The current parameter channel is captured even if the baud rate
                            // matches, because the loop may change the channel per device and the
                            // restore writes both values.
                            currentChannel = sbrConfigAccess.GetParameterChannelByIndex(hwIndex);

                            // Example: configured 500 and command file 250 gives a write of 250
                            // and restoreParameters true, so 500 is written back after the run or
                            // in finally.
                            if (currentBaudrate != cmdFile.BaudRate)
                            {
                                sbrConfigAccess.SetBaudrateByHardwareIndex(hwIndex, cmdFile.BaudRate);
                                restoreParameters = true;
                            }
                        }
                    }
                }

                if (this.batchProgressWindow != null)
                {
                    // Shows the script or batch-call line logged earlier, now that the window may
                    // exist.
                    this.batchProgressWindow.UpdateWindow(id);
                }

                // get the channel
                id = this.logFile.WriteLogLineInternalInfo(16, "Number of devices: " + cmdFile.NumberOfDevices, 2, cmdFile.NumberOfDevices.ToString(CultureInfo.InvariantCulture));

                if (this.batchProgressWindow != null)
                {
                    this.batchProgressWindow.UpdateWindow(id);
                }

                // Both services are fetched once. The channel list is taken a single time before
                // the device loop and reused for every device entry.
                var serverComm = SystemManager.GetService<Lanrovel.Engineering.Communication.Contracts.Services.ICommunication>();
                var channels = SystemManager.GetService<Lanrovel.Engineering.Communication.Contracts.Services.ICommunicationAdapterPool>().GetAvailableChannels();

                // do for all given devices
                for (int loop = 0; loop < cmdFile.NumberOfDevices; loop++)
                {
                    // logout current user, reset old lock
                    this.LockKey = 0;

                    // sdo channel can be set per device in the command file per device
                    if (CanCommunicationIsUsed(cmdFile, loop) && (sbrConfigAccess != null) && (hwIndex >= 0) && (sbrConfigAccess.GetParameterChannelByIndex(hwIndex) != cmdFile.Sdo[loop]))
                    {
                        // Per-device parameter channel: written only for entries that use the
                        // systembus server, when hardware was found, and when the configured
                        // channel differs from the entry's Sdo value.
                        sbrConfigAccess.SetParameterChannelByHardwareIndex(hwIndex, cmdFile.Sdo[loop]);
                        restoreParameters = true;
                    }

                    // display this in a log file and in the progress window
                    if (this.batchProgressWindow != null)
                    {
                        // The separator line is written only when a progress window exists, so
                        // window-less runs have no separator between devices in the log.
                        id = this.logFile.InternalSeparator();
                        this.batchProgressWindow.UpdateWindow(id);
                    }

                    // Devices are numbered from 1 in the log, so loop 0 is shown as device 1.
                    id = this.logFile.WriteLogLineInternalInfo(17, string.Empty, 3, (loop + 1).ToString(CultureInfo.InvariantCulture));
                    if (this.batchProgressWindow != null)
                    {
                        this.batchProgressWindow.UpdateWindow(id);
                    }

                    // Cleared for every entry. After the channel search, its count (0 or 1 here,
                    // since the Add is followed by break) selects the switch branch below.
                    this.devices.Clear();

                    // Both stay null when no channel name contains the entry's server name. The
                    // switch then takes the "connection == null" warning branch.
                    IChannel findChannel = null;
                    IConnection connection = null;

                    // first check if a server with the given name is published or configured
                    foreach (IChannel channel in channels)
                    {
                        // Substring match, not equality. Any channel whose name contains the
                        // server name qualifies, and channels are tried in list order until one of
                        // the break statements ends the search.
                        if (channel.Name.Contains(cmdFile.ServerName[loop]))
                        {
                            id = this.logFile.WriteLogLineInternalInfo(17, string.Empty, 4, channel.Name);
                            if (this.batchProgressWindow != null)
                            {
                                this.batchProgressWindow.UpdateWindow(id);
                            }

                            // Remembered so that it can be closed together with the connection
                            // after the device has been handled.
                            findChannel = channel;

                            // simple openning because no communication is expected now
                            if (serverComm.Open(findChannel).HasError)
                            {
                                id = this.logFile.WriteLogLineInternalWarning(3, Texts.NoDeviceFound + ": " + cmdFile.ServerAddressData[loop], 0);
                                if (this.batchProgressWindow != null)
                                {
                                    this.batchProgressWindow.UpdateWindow(id);
                                }

                                break;
                            }

                            // The USB channel is compared by name, ignoring case, and uses the
                            // adapter's connection search instead of an address from the command
                            // file.
                            if (string.Compare(findChannel.Name, EasyUsb, System.StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                if (findChannel.CommunicationAdapter == null)
                                {
                                    // Thrown inside the try block with no catch, so it leaves Run
                                    // after the finally block has run.
                                    throw new InvalidOperationException("No CommunicationAdapter set.");
                                }

                                // The search result is materialized so it can be counted. The
                                // first found connection is used, and the count and id are written
                                // as a debug-level log line.
                                List<IConnection> availableConnectionsoToUsbAdapter = findChannel.CommunicationAdapter.SearchAvailableConnections(findChannel).ToList();
                                if (availableConnectionsoToUsbAdapter.Count > 0)
                                {
                                    connection = availableConnectionsoToUsbAdapter[0];
                                    this.logFile.WriteLogLineInternalInfo(0, "available connections = " + availableConnectionsoToUsbAdapter.Count + " connection id=" + connection.Id, 0, string.Empty);
                                }
                                else
                                {
                                    // No USB connection found: the channel search ends, connection
                                    // stays null, and the switch reports no device for this entry.
                                    break;
                                }
                            }
                            else
                            {
                                // publish a connection
                                var resultconnection = serverComm.CreateConnection(findChannel, cmdFile.ServerAddressData[loop]);
                                string user = cmdFile.AuthenticateUser[loop];
                                string pwd = cmdFile.AuthenticatePassword[loop];

                                // The creation result's object is used directly as the connection.
                                // Credentials are attached before the connection is opened below.
                                connection = resultconnection.ResultObject;

                                // Explicit credentials are used only when both user and password
                                // in the command file are non-empty. Otherwise the channel's
                                // default credentials apply.
                                if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(pwd))
                                {
                                    connection.Credentials = new Credentials(user, pwd);
                                }
                                else
                                {
                                    // for LKS compatibility it is possible to set credentials in command file
                                    // if not in LGS this value is ignored
                                    connection.Credentials = connection.Channel.DefaultCredentials;
                                }
                            }

                            // connect to a server
                            var openResult = serverComm.Open(connection);
                            // A failed open maps four known adapter error strings to specific log
                            // texts. Any other non-null error object writes no line, and a null
                            // error object is logged as "no device found".
                            if (openResult.HasError)
                            {
                                if (openResult.ErrorObject != null)
                                {
                                    if (openResult.ErrorObject.ToString() == "CommunicationAdapterError_0001")
                                    {
                                        id = this.logFile.WriteLogLineInternalError(3, Lanrovel.ApplicationLoader.Resources.Texts.Error_No_Server_Connection + ": " + connection.Id, 0);
                                    }
                                    else if (openResult.ErrorObject.ToString() == "CommunicationAdapterError_0003")
                                    {
                                        id = this.logFile.WriteLogLineInternalError(3, Lanrovel.ApplicationLoader.Resources.Texts.Error_Server_Occupied + ": " + connection.Id, 0);
                                    }
                                    else if (openResult.ErrorObject.ToString() == "CommunicationAdapterError_0004")
                                    {
                                        id = this.logFile.WriteLogLineInternalError(3, Lanrovel.ApplicationLoader.Resources.Texts.Error_Unknown + ": " + connection.Id, 0);
                                    }
                                    else if (openResult.ErrorObject.ToString() == "CommunicationAdapterError_0005")
                                    {
                                        id = this.logFile.WriteLogLineInternalError(3, Lanrovel.ApplicationLoader.Resources.Texts.AuthenticationFailed + ": " + connection.Id, 0);
                                    }
                                }
                                else
                                {
                                    id = this.logFile.WriteLogLineInternalWarning(3, Lanrovel.ApplicationLoader.Resources.Texts.NoDeviceFound + ": " + connection.Id, 0);
                                }

                                if (this.batchProgressWindow != null)
                                {
                                    this.batchProgressWindow.UpdateWindow(id);
                                }

                                // Ends the channel search with a non-null connection and no
                                // device, so the no-device branch below closes the connection and
                                // the channel.
                                break;
                            }

                            // Authenticate check if the selected channel is OPC UA because the channel newly generated with a connection.Id
                            // so it only contains the node information and no authentication information at all
                            if (string.Compare(findChannel.Id, "0ef0d0bc-c999-47ea-9173-fa1f080f166b", System.StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // For this one channel id, user and password from the command file
                                // are written as items under the connection's access path (see
                                // Authenticate) before identification.
                                Authenticate(findChannel, connection.Id, cmdFile.AuthenticateUser[loop], cmdFile.AuthenticatePassword[loop]);
                            }

                            // verify type of connection
                            if (connection != null)
                            {
                                // check if the selected server address is free (not used)
                                if (!this.ApplicationLogic.IsConnectionInUse(connection))
                                {
                                    // identify device
                                    var idresult = this.Identification.Identify(connection, null);

                                    // Identification with no response falls through to the "in
                                    // use" log line below, and the search moves on to the next
                                    // channel whose name matches.
                                    if (idresult.ResponseReceived)
                                    {
                                        // A selected description means the device type is known.
                                        // The device object is created from the identification
                                        // result and bound to this connection in the connection
                                        // manager.
                                        if (idresult.SelectedDescription != null)
                                        {
                                            this.devices.Add(this.ApplicationLogic.CreateDevice(idresult));
                                            this.ConnectionManager.Connect(this.devices[0], connection);
                                            // Leaves the channel search after the first identified
                                            // device, so at most one device is ever added per
                                            // entry.
                                            break;
                                        }

                                        // A response without a selected description ends the
                                        // search with no device. An extra error line is written
                                        // only when the channel's runtime type name is
                                        // OpcUaChannel.
                                        if (connection.Channel.GetType().Name.Equals("OpcUaChannel"))
                                        {
                                            id = this.logFile.WriteLogLineInternalError(3, Lanrovel.ApplicationLoader.Resources.Texts.Error_Server_Not_Identified + ": " + connection.Id, 0);
                                            if (this.batchProgressWindow != null)
                                            {
                                                this.batchProgressWindow.UpdateWindow(id);
                                            }
                                        }

                                        // Break regardless of channel type, so one unidentifiable
                                        // response stops the search for this entry.
                                        break;
                                    }
                                }

                                // something is wrong, address is in use
                                this.logFile.WriteLogLineInternalInfo(0, "Connection in use: " + this.ConnectionManager.GetDisplayAddressPath(connection), 0, string.Empty);
                            }
                        }
                    }

                    // The count selects the outcome. 0 reports no device and continues with the
                    // next entry, 1 logs location and name and proceeds to the download, and more
                    // than one reports a duplicate.
                    switch (this.devices.Count)
                    {
                        // No device: the warning names the USB target, the entry's node address,
                        // or the connection id, depending on what was reached.
                        case 0:
                            // for easy connections we check if an easy is connected
                            // an exported data can be downloaded to any easy
                            if (string.Compare(cmdFile.NodeAddress[loop], "EASY USB.1", System.StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // For the USB node address, only a warning is written. Nothing is
                                // closed in this branch.
                                id = this.logFile.WriteLogLineInternalWarning(3, Texts.NoDeviceFound + ": EASY USB", 0);
                            }
                            else if (connection == null)
                            {
                                // no published channel names the server of the command file
                                id = this.logFile.WriteLogLineInternalWarning(3, Texts.NoDeviceFound + ": " + cmdFile.NodeAddress[loop], 0);
                            }
                            else
                            {
                                // A connection was created but no device identified. Connection
                                // and channel are closed before the next entry.
                                id = this.logFile.WriteLogLineInternalWarning(3, Texts.NoDeviceFound + ": " + connection.Id, 0);

                                // we have to close the connection if we break because we are using a single pc.exe
                                serverComm.Close(connection);
                                serverComm.Close(findChannel);
                            }

                            if (this.batchProgressWindow != null)
                            {
                                this.batchProgressWindow.UpdateWindow(id);
                            }

                            id = this.logFile.WriteLogLineInternalInfo(4, "Connection to target system closed", LogFile.IdLcloseServerConnection, string.Empty);
                            if (this.batchProgressWindow != null)
                            {
                                this.batchProgressWindow.UpdateWindow(id);
                            }

                            // Overwrites any earlier code with DeviceDoesnotExist and continues
                            // with the next device entry. Later successful entries do not clear
                            // it.
                            returnvalue = CommandReturnValues.DeviceDoesnotExist;
                            continue;
                        case 1:
                            // The location line is only written when the command file has server
                            // address data. It is indexed by loop, so that list is expected to
                            // have an entry per device.
                            if (cmdFile.ServerAddressData.Count > 0)
                            {
                                id = this.logFile.WriteLogLineInternalInfo(3, string.Empty, LogFile.IdLdeviceLocation, cmdFile.ServerAddressData[loop]);
                                if (this.batchProgressWindow != null)
                                {
                                    this.batchProgressWindow.UpdateWindow(id);
                                }
                            }

                            // The identified device's display name goes to the log and the window.
                            id = this.logFile.WriteLogLineInternalInfo(3, string.Empty, LogFile.IdLdeviceName, this.devices[0].DisplayName);
                            if (this.batchProgressWindow != null)
                            {
                                this.batchProgressWindow.UpdateWindow(id);
                            }

                            break;
                        default:
                            // Multiple devices: the connection and channel are closed and
                            // DuplicateDeviceIndex is recorded before moving on.
                            id = this.logFile.WriteLogLineInternalWarning(3, Texts.MoreThanOneDeviceFound, 0);
                            if (this.batchProgressWindow != null)
                            {
                                this.batchProgressWindow.UpdateWindow(id);
                            }

                            // we have to close the connection if we break because we are using a single pc.exe
                            serverComm.Close(connection);
                            serverComm.Close(findChannel);
                            id = this.logFile.WriteLogLineInternalInfo(4, "Connection to target system closed", LogFile.IdLcloseServerConnection, string.Empty);
                            if (this.batchProgressWindow != null)
                            {
                                this.batchProgressWindow.UpdateWindow(id);
                            }

                            returnvalue = CommandReturnValues.DuplicateDeviceIndex;
                            continue;
                    }

                    // Command-file flags are stored as integers, and any non-zero value counts as
                    // true.
                    bool startIt = cmdFile.StartAfterDownload[loop] != 0;
                    bool transferControllerEnable = cmdFile.ControllerEnableAfterDownload[loop] != 0;
                    bool reboot = cmdFile.RebootAfterDownload[loop] != 0;
                    // Reboot overrides start. With Start=1 and Reboot=1, startIt becomes false and
                    // the device is restarted after the downloads instead.
                    startIt = reboot ? false : startIt;

                    // get all necessary files
                    IDictionary<int, Engineering.ReadOnlyCollection<IApplicationDataFile>> files = this.GetFilesForDevice(cmdFile, loop);

                    // at this point all necessary information are they do however
                    // they can not be checked because of the missing connection to deice
                    IApplicationDataSet appDataSet = this.AppDataProvider.CreateDataSet();

                    // enter all file to a file object
                    foreach (var d in files)
                    {
                        // Files from all collections are gathered into one data set for the checks
                        // below, while the downloads later go collection by collection.
                        foreach (IApplicationDataFile fi in d.Value)
                        {
                            // Null entries are skipped, and once the data set reports it is no
                            // longer extendable, further files are not added to it.
                            if ((fi != null) && appDataSet.Extendable)
                            {
                                // Added before the display loop, so the data set is complete even
                                // when no progress window exists.
                                appDataSet.AddDataFile(fi);

                                // for all files in add data file we can ony display a message as the following command display new message
                                // a bootproject.zip is displayed as <<Target application>>
                                if (this.batchProgressWindow != null)
                                {
                                    // Each display entry's index is turned into a resource key.
                                    // Only entries with a resource text are shown, followed by the
                                    // entry's own text.
                                    foreach (IApplicationFileDisplayData dt in fi.FileInfo)
                                    {
                                        string d3 = GetTextFromResource(dt.DataIndex);
                                        if (!string.IsNullOrEmpty(d3))
                                        {
                                            d3 += dt.DataText;

                                            id = this.logFile.WriteLogLineInternalInfo(17, d3, 0, string.Empty);
                                            this.batchProgressWindow.UpdateWindow(id);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    bool validData = true;
                    // Safety content requires a loader password. Missing password data in the
                    // export gives NoPasswordForDownload, and a password that does not match gives
                    // InvalidPasswordForDownload. Both block the download via validData.
                    if (DeviceDataChecks.DataContainsSafety(appDataSet))
                    {
                        if (DeviceDataChecks.CheckSafetyInData(appDataSet))
                        {
                            if (!DeviceDataChecks.CheckLoaderPswd(appDataSet, cmdFile.LoaderPassword[loop]))
                            {
                                validData = false;
                                id = this.logFile.WriteLogLineInternalError(17, "Loader password invalid", LogFile.Error_WrongPassword);
                                returnvalue = CommandReturnValues.InvalidPasswordForDownload;
                                // Null-conditional call: nothing is shown when there is no
                                // progress window, but the error line is still logged.
                                this.batchProgressWindow?.UpdateWindow(id);
                            }
                        }
                        else
                        {
                            validData = false;
                            id = this.logFile.WriteLogLineInternalError(17, "Missing Loader password in export file", LogFile.Error_NoPassword);
                            returnvalue = CommandReturnValues.NoPasswordForDownload;
                            this.batchProgressWindow?.UpdateWindow(id);
                        }
                    }

                    // The download communication type is chosen from the device and the data. For
                    // application and program data it decides which extra values (FTP or IP) are
                    // handed to Helper.
                    NonBusServerCommunication schouldUseCommunication = DeviceDataChecks.GetDownloadCommunicationType(this.devices[0], appDataSet);

                    bool evaluateSelectionResult;

                    // EasyUSB target selection has no connection address
                    if (string.Compare(cmdFile.NodeAddress[loop], "EASY USB.1", System.StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // The USB target has no address, so null is passed and EvaluateSelection
                        // skips its communication check for this entry.
                        evaluateSelectionResult = this.EvaluateSelection(this.devices[0], appDataSet, null, cmdFile.DisablePdbIdCheck[loop] == 1);
                    }
                    else
                    {
                        // The last argument is true only when the entry's DisablePdbIdCheck equals
                        // 1. It disables the device/application compatibility check.
                        evaluateSelectionResult = this.EvaluateSelection(this.devices[0], appDataSet, cmdFile.ServerAddressData[loop], cmdFile.DisablePdbIdCheck[loop] == 1);
                    }

                    // devicelock check
                    // if a devicelock is used, a connection is only established when the device lock allows it
                    bool lockerror = false;
                    // When the device reports a lock, a result carrying
                    // DeviceLockedByAnotherMaster is built here and classified with the same rule
                    // as EvaluateSelection: codes above PhaseError are only warnings, and codes at
                    // or below it are errors that block the download.
                    if (DeviceDataChecks.CheckDeviceLock(this.devices[0]))
                    {
                        // pass in a device lock error code so that the text from this code is taken for the display of the text in the batch window
                        // device lock can be change by using the command client (LanrovelCommandLineClient.exe)
                        // after change a new server needs to be used in the cmd file
                        var deviceLockEx = new Result<int>(Code.DeviceLockedByAnotherMaster, false);
                        // Turns the code into display text. The log call then returns the final
                        // string shown in the window.
                        string s = DeviceDataChecks.SetCheckResultText(deviceLockEx.ResultObject, deviceLockEx.ErrorObject);
                        string displayString = s;
                        if (deviceLockEx.ResultObject > Code.PhaseError)
                        {
                            displayString = this.logFile.WriteLogLineInternalWarning(6, s, 0);
                        }

                        if (deviceLockEx.ResultObject <= Code.PhaseError)
                        {
                            // Marks the entry as blocked and records ErrorDeviceLock as the return
                            // code.
                            lockerror = true;
                            returnvalue = CommandReturnValues.ErrorDeviceLock;
                            displayString = this.logFile.WriteLogLineInternalError(6, s, CommandReturnValues.ErrorDeviceLock);
                        }

                        if (this.batchProgressWindow != null)
                        {
                            this.batchProgressWindow.UpdateWindow(displayString);
                        }
                    }

                    // Any of four conditions skips the download: empty data set, failed selection
                    // checks, failed password check, or device-lock error. The connection is
                    // closed in every case.
                    if ((appDataSet.Content.Count == 0) ||
                        !evaluateSelectionResult ||
                        !validData ||
                        lockerror)
                    {
                        // close connections
                        if (appDataSet.Content.Count == 0)
                        {
                            id = this.logFile.WriteLogLineInternalError(17, "No data to download", LogFile.Error_NoDataToDownload);
                            this.batchProgressWindow?.UpdateWindow(id);
                        }

                        serverComm.Close(connection);
                        serverComm.Close(findChannel);
                        id = this.logFile.WriteLogLineInternalInfo(4, "Connection to target system closed", LogFile.IdLcloseServerConnection, string.Empty);
                        this.batchProgressWindow?.UpdateWindow(id);
                        // A specific code set earlier (also by a previous device) is kept. Only a
                        // still-zero code becomes MismatchInDeviceAndData.
                        if (returnvalue == 0)
                        {
                            returnvalue = CommandReturnValues.MismatchInDeviceAndData;
                        }
                    }
                    else
                    {
                        // set the logon used
                        using (var rng = RandomNumberGenerator.Create())
                        {
                            // Four random bytes give a 32-bit value whose top bit is masked off,
                            // leaving 0 to 0x7FFFFFFF.
                            var buffer = new byte[4];
                            uint key;
                            do
                            {
                                rng.GetBytes(buffer);
                                // Example: bytes FF FF FF FF read as 0xFFFFFFFF and mask to
                                // 0x7FFFFFFF, which equals int.MaxValue and is redrawn. A value
                                // masking to 0 is redrawn too, because 0 means "no key" for
                                // LockKey.
                                key = BitConverter.ToUInt32(buffer, 0) & 0x7FFFFFFFu;
                            }
                            while (key == 0 || key == int.MaxValue);

                            // The key is kept on the instance, because SetLock and the release at
                            // the end of this entry both read it.
                            this.LockKey = key;
                        }

                        // reset lock of old login
                        if (this.UseLock(this.devices[0]) && !this.SetLock(this.devices[0], false))
                        {
                            id = this.logFile.WriteLogLineInternalError(7, Resources.Texts.DeviceToData_Check4000, CommandReturnValues.ErrorDeviceLock);
                            if (this.batchProgressWindow != null)
                            {
                                this.batchProgressWindow.UpdateWindow(id);
                            }

                            serverComm.Close(connection);
                            serverComm.Close(findChannel);
                            id = this.logFile.WriteLogLineInternalInfo(4, "Connection to target system closed", LogFile.IdLcloseServerConnection, string.Empty);
                            if (this.batchProgressWindow != null)
                            {
                                this.batchProgressWindow.UpdateWindow(id);
                            }

                            returnvalue = CommandReturnValues.ErrorDeviceLock;
                        }
                        else
                        {
                            // if there are different files for a request, download will be done separately
                            for (int idx = 0; idx < files.Count; idx++)
                            {
                                // Written once per collection. The text and value carry the total
                                // number of collections, not the current index.
                                id = this.logFile.WriteLogLineInternalInfo(6, "Start download of files " + files.Count, LogFile.IdLstartOfDownload, files.Count.ToString(CultureInfo.InvariantCulture));
                                if (this.batchProgressWindow != null)
                                {
                                    this.batchProgressWindow.UpdateWindow(id);
                                }

                                // Reset before each download, because NotifyFinished sets it and
                                // the wait loop below polls it.
                                this.done = false;
                                // Extra values for Helper.DoDownload, keyed by AdditionalDataKey.
                                // Dictionary.Add throws on a duplicate key, so each branch adds
                                // each key at most once.
                                var additionalDataDictionary = new Dictionary<Helper.AdditionalDataKey, string>();

                                // GetFilesForDevice numbers its collections from 0 without gaps,
                                // so every index in this loop finds its entry.
                                if (files.TryGetValue(idx, out Engineering.ReadOnlyCollection<IApplicationDataFile> val))
                                {
                                    // helper for download functions of all different data types
                                    var helper = new Helper();
                                    try
                                    {
                                        // Helper messages are forwarded to the progress window
                                        // while this helper works, and the handler is removed on
                                        // both the normal and the exception path.
                                        helper.Message += this.HelperMessage;

                                        // for TXT files are always one file, no addDataFile or anything else
                                        if (val.Count > 0)
                                        {
                                            // Only the first file's data type selects the download
                                            // branch. A second file is only used for a program
                                            // binary followed by an LC text file.
                                            IApplicationDataFile aFile = val[0];
                                            id = this.logFile.WriteLogLineInternalInfo(6, "Start download of files " + files.Count, LogFile.IdLstartOfDataDownload, val[0].FullFileName);

                                            if (this.batchProgressWindow != null)
                                            {
                                                this.batchProgressWindow.UpdateWindow(id);
                                            }

                                            ITransfer reference = null;
                                            // Data types without a case leave reference null,
                                            // which sets ErrorInDataTransfer below.
                                            switch (aFile.DataType.Index)
                                            {
                                                case ApplicationIndexes.BinProgram:
                                                    // The text data file that accompanies a program
                                                    // binary is passed as additional data under the
                                                    // Lc9File key instead of as a separate download.
                                                    if (val.Count > 1 && val[1].DataType.Index == ApplicationIndexes.LcdaTXTDataFile)
                                                    {
                                                        additionalDataDictionary.Add(Helper.AdditionalDataKey.Lc9File, val[1].FullFileName);
                                                        reference = helper.DoDownload(val[0].FullFileName, startIt, transferControllerEnable, this.devices[0], additionalDataDictionary, schouldUseCommunication, this, this.logFile);
                                                    }
                                                    else
                                                    {
                                                        reference = helper.DoDownload(val[0].FullFileName, startIt, transferControllerEnable, this.devices[0], null, schouldUseCommunication, this, this.logFile);
                                                    }

                                                    break;
                                                case ApplicationIndexes.LcdaTXTDataFile:
                                                    // lcda data has no additional data
                                                    reference = helper.DoDownload(val[0].FullFileName, startIt, transferControllerEnable, this.devices[0], null, schouldUseCommunication, this, this.logFile);
                                                    break;
                                                case ApplicationIndexes.CurveData:
                                                    // Curve data sets saveParameter, so the device's
                                                    // parameter sets are saved after this transfer
                                                    // finishes.
                                                    this.saveParameter = true;
                                                    reference = helper.DoDownload(val[0].FullFileName, startIt, transferControllerEnable, this.devices[0], null, schouldUseCommunication, this, this.logFile);
                                                    break;
                                                case ApplicationIndexes.GdcParameter:
                                                    this.saveParameter = true;
                                                    // The target parameter set number comes from the
                                                    // entry's DuplicateParameterSet value.
                                                    additionalDataDictionary.Add(Helper.AdditionalDataKey.ParameterSetNumber, cmdFile.DuplicateParameterSet[loop].ToString(CultureInfo.InvariantCulture));
                                                    reference = helper.DoDownload(val[0].FullFileName, startIt, transferControllerEnable, this.devices[0], additionalDataDictionary, schouldUseCommunication, this, this.logFile);
                                                    break;
                                                case ApplicationIndexes.LflApplication:
                                                case ApplicationIndexes.ProgramData:
                                                    // For application and program data, the internal
                                                    // data type decides whether parameters are saved
                                                    // afterwards: only parameter data and parameter-set
                                                    // data set the flag.
                                                    var idt = aFile.DataType.InternalIndex;
                                                    if (idt == ApplicationIndexes.ParameterData || idt == ApplicationIndexes.ParameterSetData)
                                                    {
                                                        this.saveParameter = true;
                                                    }

                                                    // The entry's Ap value is passed as the application
                                                    // number.
                                                    additionalDataDictionary.Add(Helper.AdditionalDataKey.ApplicationNumber, cmdFile.Ap[loop].ToString(CultureInfo.InvariantCulture));

                                                    // communication parameter needed if LorlaTix download is used
                                                    switch (schouldUseCommunication)
                                                    {
                                                        case NonBusServerCommunication.Ftp:
                                                            // The IP is taken from the server address. If none
                                                            // can be extracted, no FTP values are added at all.
                                                            string ip = DeviceDataChecks.GetFtpIpFromConnectionString(cmdFile.ServerAddressData[loop]);

                                                            // if ip not set ftp access is not possible because of missing device settings access
                                                            if (!string.IsNullOrEmpty(ip))
                                                            {
                                                                additionalDataDictionary.Add(Helper.AdditionalDataKey.FtpUser, cmdFile.FtpUser[loop]);
                                                                additionalDataDictionary.Add(Helper.AdditionalDataKey.FtpPassword, cmdFile.FtpPassword[loop]);
                                                                additionalDataDictionary.Add(Helper.AdditionalDataKey.Ip, ip);
                                                                // backup is read from configuration in
                                                                // InitEnvironment. It only takes effect on this FTP
                                                                // path, where it adds BackupData with value "1".
                                                                if (backup)
                                                                {
                                                                    additionalDataDictionary.Add(Helper.AdditionalDataKey.BackupData, "1");
                                                                }
                                                            }

                                                            break;
                                                        case NonBusServerCommunication.None:
                                                            if (!string.IsNullOrEmpty(cmdFile.Ip[loop]))
                                                            {
                                                                additionalDataDictionary.Add(Helper.AdditionalDataKey.Ip, cmdFile.Ip[loop].Replace('_', '.'));
                                                            }

                                                            break;
                                                    }

                                                    // Added after the communication switch, so
                                                    // application and program downloads always carry a
                                                    // parameter set number.
                                                    additionalDataDictionary.Add(Helper.AdditionalDataKey.ParameterSetNumber, cmdFile.DuplicateParameterSet[loop].ToString(CultureInfo.InvariantCulture));
                                                    reference = helper.DoDownload(val[0].FullFileName, startIt, transferControllerEnable, this.devices[0], additionalDataDictionary, schouldUseCommunication, this, this.logFile);
                                                    break;
                                            }

                                            // A null reference means no transfer was started by
                                            // Helper, so the entry is marked ErrorInDataTransfer.
                                            if (reference == null)
                                            {
                                                returnvalue = CommandReturnValues.ErrorInDataTransfer;
                                            }
                                        }

                                        helper.Message -= this.HelperMessage;
                                    }
                                    catch (Exception ex)
                                    {
                                        // On an exception the helper handler is removed, the error
                                        // is logged, and connection and channel are closed.
                                        // ExceptionInDataTransfer is recorded.
                                        helper.Message -= this.HelperMessage;
                                        this.logFile.WriteLogLineInternalError(0, "Error during download: " + ex.Message, 0);
                                        serverComm.Close(connection);
                                        serverComm.Close(findChannel);
                                        id = this.logFile.WriteLogLineInternalInfo(4, "Connection to target system closed", LogFile.IdLcloseServerConnection, string.Empty);
                                        if (this.batchProgressWindow != null)
                                        {
                                            this.batchProgressWindow.UpdateWindow(id);
                                        }

                                        returnvalue = CommandReturnValues.ExceptionInDataTransfer;
                                        // Continues with the next file collection of the same
                                        // device, skipping the wait and the post-download steps
                                        // for this one.
                                        continue;
                                    }

                                    // do until download is ready
                                    do
                                    {
                                        // Polls every 100 ms until NotifyFinished sets done.
                                        // Application.DoEvents keeps the progress window and tray
                                        // icon processing window messages during the wait.
                                        Application.DoEvents();

                                        // delay processing until transfer is finished
                                        Thread.Sleep(100);
                                    }
                                    while (!this.done);

                                    // Runs a second transfer that saves parameter sets on the
                                    // device. done is reset first, so the following wait ends on
                                    // this transfer's NotifyFinished.
                                    if (this.saveParameter)
                                    {
                                        this.done = false;

                                        this.saveParameter = false;

                                        // parameters can be saved in an oem or application data files
                                        // check value is available only in command client, otherwise this is done by default
                                        if (cmdFile.SaveParameterSetFile.Count > 0)
                                        {
                                            // SaveParameterSetFile 2 selects OEM data, and 1
                                            // selects application data. Any other value leaves the
                                            // static Helper.IsOEMDataSave unchanged, so a setting
                                            // from an earlier entry carries over.
                                            if (cmdFile.SaveParameterSetFile[loop] == 2)
                                            {
                                                Helper.IsOEMDataSave = true;
                                            }
                                            else if (cmdFile.SaveParameterSetFile[loop] == 1)
                                            {
                                                Helper.IsOEMDataSave = false;
                                            }
                                        }

                                        // Waiting is only done when Helper reports that the save
                                        // transfer was started. Otherwise
                                        // ErrorInParameterSafeOperation is recorded without
                                        // waiting.
                                        bool save = helper.SaveParameterSets(this.devices[0], this);
                                        if (save)
                                        {
                                            do
                                            {
                                                Application.DoEvents();

                                                // delay processing until transfer is finished
                                                Thread.Sleep(100);
                                            }
                                            while (!this.done);
                                        }
                                        else
                                        {
                                            returnvalue = CommandReturnValues.ErrorInParameterSafeOperation;
                                        }
                                    }

                                    // When the helper holds safety data after the download, it is
                                    // loaded to the device. Success logs a success line plus a
                                    // warning that the safety data still has to be activated.
                                    if (helper.SafetyDataStore != null)
                                    {
                                        bool ls = helper.LoadSafetyData(this.devices[0]);

                                        if (ls)
                                        {
                                            id = this.logFile.WriteLogLineInternalInfo(7, Texts.SafeDataTransferSuccess, 0, string.Empty);

                                            if (this.batchProgressWindow != null)
                                            {
                                                this.batchProgressWindow.UpdateWindow(id);
                                            }

                                            id = this.logFile.WriteLogLineInternalWarning(7, Texts.SafeDataNeedsToBeActivated, 0);

                                            if (this.batchProgressWindow != null)
                                            {
                                                this.batchProgressWindow.UpdateWindow(id);
                                            }
                                        }
                                        else
                                        {
                                            id = this.logFile.WriteLogLineInternalError(7, Texts.SafeDataTransferFailed, 0);
                                            if (this.batchProgressWindow != null)
                                            {
                                                this.batchProgressWindow.UpdateWindow(id);
                                            }

                                            // A failed safety load records ErrorInSafeDownload,
                                            // but the remaining collections and steps for this
                                            // device still run.
                                            returnvalue = CommandReturnValues.ErrorInSafeDownload;
                                        }
                                    }

                                    // Only adds a warning; it does not change the return code.
                                    if (helper.CheckForProfinetWarning(this.devices[0]))
                                    {
                                        id = this.logFile.WriteLogLineInternalWarning(7, Texts.CheckProfinetName, 0);

                                        if (this.batchProgressWindow != null)
                                        {
                                            this.batchProgressWindow.UpdateWindow(id);
                                        }
                                    }
                                }
                            }

                            // The restart only happens while returnvalue is still 0. An error from
                            // any earlier device or collection in this run therefore suppresses
                            // the reboot.
                            if (reboot && (returnvalue == 0))
                            {
                                IDevice device = this.devices[0];
                                if (device == null)
                                {
                                    this.logFile.WriteLogLineInternalError(0, $"device is null", 0);
                                }
                                else
                                {
                                    var deviceMgr = SystemManager.GetService<IDeviceManager>();

                                    // If no device manager service is available, the reboot is
                                    // skipped without a log line.
                                    if (deviceMgr != null)
                                    {
                                        this.batchProgressWindow?.UpdateWindow(Texts.DeviceRebootStartedText);
                                        this.logFile.WriteLogLineInternalInfo(0, Texts.DeviceRebootStartedText, 0, null);
                                        deviceMgr.RestartDevice(device);
                                    }
                                }
                            }

                            // end of case the connection is used currently
                            // at that point of time a device lock can be occupied after login
                            // the device lock is released the device is not responding
                            if (this.LockKey != 0)
                            {
                                if (this.UseLock(this.devices[0]))
                                {
                                    this.SetLock(this.devices[0], true);
                                }
                            }

                            // close connections
                            serverComm.Close(connection);
                            // The connection is closed before its channel, the same order used on
                            // every other exit path of this loop.
                            serverComm.Close(findChannel);

                            id = this.logFile.WriteLogLineInternalInfo(4, "Connection to target system closed", LogFile.IdLcloseServerConnection, string.Empty);
                            if (this.batchProgressWindow != null)
                            {
                                this.batchProgressWindow.UpdateWindow(id);
                            }
                        }
                    }
                } // for all devices

                // Normal restore after all entries. Clearing the flag keeps the finally block from
                // writing the same values again.
                if (restoreParameters)
                {
                    sbrConfigAccess.SetBaudrateByHardwareIndex(hwIndex, currentBaudrate);
                    sbrConfigAccess.SetParameterChannelByHardwareIndex(hwIndex, currentChannel);
                    restoreParameters = false;
                }

                // exit batch
                if (cmdFile.ExitAfterDownload == 0 && this.batchProgressWindow != null && this.showDialogIsDisplay)
                {
                    // With ExitAfterDownload 0 and the window still open, Run keeps pumping
                    // messages until the user closes the window and FormClosed clears
                    // showDialogIsDisplay.
                    do
                    {
                        if (!this.batchProgressWindow.IsBusy)
                        {
                            // Sleeps only while the window is not busy, so window updates are
                            // processed without delay when it is.
                            Thread.Sleep(10);
                        }

                        Application.DoEvents();
                    }
                    while (this.showDialogIsDisplay);
                }
            }

            // remove system tray icon
            finally
            {
                // Restores the original baud rate and parameter channel when the run left the try
                // block before the normal restore, for example through an exception.
                if (restoreParameters)
                {
                    sbrConfigAccess.SetBaudrateByHardwareIndex(hwIndex, currentBaudrate);
                    sbrConfigAccess.SetParameterChannelByHardwareIndex(hwIndex, currentChannel);
                }

                // Hides the tray icon. It is not disposed here.
                this.NotifyIcon.Visible = false;
            }

            // NotifyError sets ErrorDuringDownload and nothing clears it, so one transfer error
            // makes the whole run return ErrorInDownload regardless of the other codes.
            return this.ErrorDuringDownload ? CommandReturnValues.ErrorInDownload : returnvalue;
        }

        /// <summary>
        /// Zero means no lock key for the current entry. Run sets it to 0 at the start of each
        /// entry and to a random non-zero value before downloading.
        /// </summary>
        private uint LockKey { get; set; }

        /// <summary>
        /// True only when the device has a lock-transfer strategy and that strategy reports
        /// HasLock.
        /// </summary>
        private bool UseLock(IDevice device)
        {
            var strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<ILockApplicationFilesTransferExtension>(device);

            if (strategy == null)
            {
                return false;
            }

            if (!strategy.HasLock)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Repeats UseLock's checks, returning false without a strategy or lock. reset true
        /// releases the lock with ReSetLock, and false takes it with SetLock, both using the
        /// current LockKey.
        /// </summary>
        private bool SetLock(IDevice device, bool reset)
        {
            var strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<ILockApplicationFilesTransferExtension>(device);

            if (strategy == null)
            {
                return false;
            }

            if (!strategy.HasLock)
            {
                return false;
            }

            if (reset)
            {
                return strategy.ReSetLock(this.LockKey);
            }

            return strategy.SetLock(this.LockKey);
        }

        /// <summary>
        /// Writes user name and password as two string items under the root of the access path,
        /// then removes the items again.
        /// </summary>
        private static void Authenticate(IChannel channel, string accessPath, string userName, string password)
        {
            // path for UA is / (Channelname) -> path
            var splittedAccessPath = accessPath.Split('/');
            // A path without any '/' has a single segment and is left untouched.
            if (splittedAccessPath.Length < 2)
            {
                return;
            }

            // Only an OpcChannel instance supports the item calls below. Other channel types
            // return without writing.
            var opcChannel = channel as Lanrovel.Adapters.Communication.Opc.OpcChannel;
            if (opcChannel == null)
            {
                return;
            }

            // send user name and password
            // accessPath Beispiele:
            // LC3 - //AUT/0620_LDP_v04.01.14_OpcUA-0x5410a112.1/MappingTable/DevArea:89_Sub:16_Type:UINT8
            // LFAC10 - //AUT/1070_LDP_V04.02.00_OpcUA-0x5410a112.1/Device/DevArea:88_Sub:16_Type:UINT8
            var accessPathRoot = string.Join("/", splittedAccessPath, 0, 2);
            var attributeUser = string.Format(CultureInfo.InvariantCulture, "{0}/{1}", accessPathRoot, "User");
            var attributePassword = string.Format(CultureInfo.InvariantCulture, "{0}/{1}", accessPathRoot, "Password");

            var addedItemDefinitions = new Collection<Lanrovel.Adapters.Communication.Opc.OpcItemDefinition>()
            {
                new Lanrovel.Adapters.Communication.Opc.OpcItemDefinition(1, attributeUser, Engineering.Communication.Contracts.Model.ItemDataType.String, false),
                new Lanrovel.Adapters.Communication.Opc.OpcItemDefinition(2, attributePassword, Engineering.Communication.Contracts.Model.ItemDataType.String, false)
            };

            // The results are read by position: index 0 is the user item and index 1 the password
            // item, following the order of the definitions.
            var result = opcChannel.AddItems(addedItemDefinitions);
            var attributes = new Dictionary<Lanrovel.Adapters.Communication.Opc.OpcItem, object>
            {
                { (Adapters.Communication.Opc.OpcItem)result[0].ResultObject, userName },
                { (Adapters.Communication.Opc.OpcItem)result[1].ResultObject, password }
            };

            var writeResult = opcChannel.WriteItems(attributes);

            // The items are removed after the write whatever the write result is, so no User or
            // Password item stays registered on the channel.
            opcChannel.RemoveItems(attributes.Keys);
        }

        /// <summary>
        /// This function displays progress informations to the batch progress display.
        /// </summary>
        /// <remarks>
        /// The type and text of the progress display have to be setup in the .cmd file.
        /// </remarks>
        /// <param name="messageType">The type of the message.</param>
        /// <param name="message">The message to be displayed.</param>
        /// <param name="error">The error code.</param>
        private void HelperMessage(int messageType, string message, int error)
        {
            // Only the message text is used; type and error code are ignored. Nothing is written
            // to the log, and once the window has been closed messages are dropped.
            if (this.batchProgressWindow != null && this.showDialogIsDisplay)
            {
                this.batchProgressWindow.UpdateWindow(message);
            }
        }

        /// <summary>
        /// This function handles messages on closing of the window.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FormClosedEventArgs"/> instance containing the event data.</param>
        private void FormClosed(object sender, FormClosedEventArgs e)
        {
            // Called when the progress window closes. Clearing the flag ends Run's final wait loop
            // and stops HelperMessage output.
            this.showDialogIsDisplay = false;
        }

        /// <summary>
        /// Return true if one of the servers uses the communication.
        /// </summary>
        /// <param name="cmdFile">File with all given arguments.</param>
        /// <returns>
        /// Returns <c>true</c> if communication is used; otherwise <c>false</c>.
        /// </returns>
        private static bool CanCommunicationIsUsed(CmdFile cmdFile)
        {
            // True when any device entry's server name equals the systembus server name, ignoring
            // case. This is an exact comparison, unlike the substring match used to find channels.
            for (int i = 0; i < cmdFile.NumberOfDevices; i++)
            {
                const string lanrovelOpcSystembusServer = "Lanrovel OPC Systembus Server";

                if (string.Compare(lanrovelOpcSystembusServer, cmdFile.ServerName[i], System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Return true if the server uses the communication.
        /// </summary>
        /// <param name="cmdFile">File with all given arguments.</param>
        /// <param name="index">File with all given arguments.</param>
        /// <returns>
        /// Returns <c>true</c> if communication is used; otherwise <c>false</c>.
        /// </returns>
        private static bool CanCommunicationIsUsed(CmdFile cmdFile, int index)
        {
            // Same exact, case-insensitive name test for a single entry. Run uses it to decide
            // whether that entry's Sdo value changes the parameter channel.
            const string lanrovelOpcSystembusServer = "Lanrovel OPC Systembus Server";

            if (string.Compare(lanrovelOpcSystembusServer, cmdFile.ServerName[index], System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the files for device.
        /// </summary>
        /// <param name="cmdFile">File with all given arguments</param>
        /// <param name="current">The current index in batch command.</param>
        /// <returns>The list of all file names.</returns>
        private IDictionary<int, Engineering.ReadOnlyCollection<IApplicationDataFile>> GetFilesForDevice(CmdFile cmdFile, int current)
        {
            // Builds numbered file collections in download order: program binary (with an optional
            // LC text file) or the LC text file alone, then curve data, then a parameter set file.
            // An application set is used only if none of these exist.
            var files = new Dictionary<int, Engineering.ReadOnlyCollection<IApplicationDataFile>>();

            // under the assumption that the files are correct, the data types are set as follows
            bool transferFirmware = !string.IsNullOrEmpty(cmdFile.BinFile[current]);
            bool transferParameters = false;
            bool transferLC9 = false;

            // adddata file can be parameters or txt data files
            if (!string.IsNullOrEmpty(cmdFile.AddDataFile[current]))
            {
                // Reads the field, not the AppDataProvider property, so no lazy injection happens
                // here. It relies on InitEnvironment having injected the services.
                var addDataFile = this.appDataProvider.DetermineApplicationDataType(cmdFile.AddDataFile[current]);

                // The additional data file is classified once. An LC text file joins the program
                // binary collection, and curve data becomes its own parameter collection.
                if (ApplicationIndexes.LcdaTXTDataFile == addDataFile.DataType.Index)
                {
                    transferLC9 = true;
                }

                if (ApplicationIndexes.CurveData == addDataFile.DataType.Index)
                {
                    transferParameters = true;
                }
            }

            bool transferParameterSets = !string.IsNullOrEmpty(cmdFile.ParameterSetFile[current]);
            bool transferApplicationSet = !string.IsNullOrEmpty(cmdFile.ApplicationFileSet[current]);

            // Next free key. Keys therefore always run 0, 1, 2 without gaps, which Run's
            // TryGetValue loop depends on.
            int fileCollectionsConunter = 0;

            // bin file has the highest priority
            // all other files are ignored
            if (transferFirmware)
            {
                // The binary comes first. When an LC text file is also given, it is placed in the
                // same collection as the second element.
                var firmwareFiles = new List<IApplicationDataFile>()
                {
                    this.appDataProvider.DetermineApplicationDataType(cmdFile.BinFile[current])
                };

                if (transferLC9)
                {
                    firmwareFiles.Add(this.appDataProvider.DetermineApplicationDataType(cmdFile.AddDataFile[current]));
                }

                // first the bin file will be downloaded
                files.Add(fileCollectionsConunter, new Engineering.ReadOnlyCollection<IApplicationDataFile>(firmwareFiles));
                fileCollectionsConunter++;
            }
            else if (transferLC9)
            {
                // Without a binary, the LC text file becomes collection 0 by itself.
                var lc9 = new List<IApplicationDataFile>()
                {
                    this.appDataProvider.DetermineApplicationDataType(cmdFile.AddDataFile[current])
                };

                // first the lc9 file will be downloaded
                files.Add(fileCollectionsConunter, new Engineering.ReadOnlyCollection<IApplicationDataFile>(lc9));
                fileCollectionsConunter++;
            }

            if (transferParameters)
            {
                var parametersFiles = new List<IApplicationDataFile>()
                {
                    this.appDataProvider.DetermineApplicationDataType(cmdFile.AddDataFile[current])
                };

                // second the parameter file will be downloaded
                files.Add(fileCollectionsConunter, new Engineering.ReadOnlyCollection<IApplicationDataFile>(parametersFiles));
                fileCollectionsConunter++;
            }

            if (transferParameterSets)
            {
                // Example: a binary, curve data and a parameter set file give {0: [binary], 1:
                // [curve data], 2: [parameter set]}. An application set from the same entry is
                // then ignored.
                var parametersFiles = new List<IApplicationDataFile>()
                {
                    this.appDataProvider.DetermineApplicationDataType(cmdFile.ParameterSetFile[current])
                };

                // third parameter sets will be downloaded
                files.Add(fileCollectionsConunter, new Engineering.ReadOnlyCollection<IApplicationDataFile>(parametersFiles));
                fileCollectionsConunter++;
            }

            // if any previously files are not found but an application set exist, the set will be downloaded as the last one
            if (fileCollectionsConunter == 0 & transferApplicationSet)
            {
                // Example: an entry with only ApplicationFileSet gives {0: [application set]}. An
                // entry with no file names gives an empty dictionary, and Run then reports "No
                // data to download".
                var applicationSetFiles = new List<IApplicationDataFile>()
                {
                    this.appDataProvider.DetermineApplicationDataType(cmdFile.ApplicationFileSet[current]),
                };
                files.Add(fileCollectionsConunter, new Engineering.ReadOnlyCollection<IApplicationDataFile>(applicationSetFiles));
            }

            return files;
        }

        /// <summary>
        /// Checks the device and files.
        /// </summary>
        /// <remarks>
        /// This function has been executed independently of the connection
        /// and whether it was done during connection establishment or not is relatively unimportant here.
        /// </remarks>
        /// <param name="device">The device.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="connectionAddress">The connection address.</param>
        /// <param name="noDeviceAppCheck">If true, compatibility of the application is not checked.</param>
        /// <returns>
        /// Returns <c>true</c> if inputs are valid; otherwise <c>false</c>.
        /// </returns>
        private bool EvaluateSelection(IDevice device, IApplicationDataSet dataSet, string connectionAddress, bool noDeviceAppCheck)
        {
            // function checks only for general download capabilities
            // device lock is checked by syntax in the batch handler function because in case of a lock a device is not selected at this point
            bool result = true;
            // A null device skips all checks and returns true. Otherwise the checks run in order:
            // download support, data validity (unless disabled), communication (only with an
            // address), and online version.
            if (device != null)
            {
                // A download-support error ends the checks. Codes above PhaseError only log a
                // warning while result stays true, and codes at or below it make the selection
                // fail.
                var downloadEx = DeviceDataChecks.CheckIfDeviceSupportsDownload(device, dataSet);
                if (downloadEx.HasError)
                {
                    string s = DeviceDataChecks.SetCheckResultText(downloadEx.ResultObject, downloadEx.ErrorObject);
                    string displayString = s;
                    if (downloadEx.ResultObject > Code.PhaseError)
                    {
                        displayString = this.logFile.WriteLogLineInternalWarning(6, s, 0);
                    }

                    if (downloadEx.ResultObject <= Code.PhaseError)
                    {
                        result = false;
                        displayString = this.logFile.WriteLogLineInternalError(6, s, downloadEx.ResultObject);
                    }

                    // The window shows the text returned by the log call, which is the warning or
                    // error line, not the raw result text.
                    this.batchProgressWindow?.UpdateWindow(displayString);
                }
                else
                {
                    if (noDeviceAppCheck)
                    {
                        // With the compatibility check disabled, only a warning is logged, and the
                        // communication and version checks still run.
                        string displayString = this.logFile.WriteLogLineInternalWarning(6, Texts.DeviceApplicationCheckIsDisabled, 0);
                        this.batchProgressWindow?.UpdateWindow(displayString);
                    }
                    else
                    {
                        // A null result means there are no checks to report. Each error result is
                        // classified with the same PhaseError rule as above.
                        var checkDataIsValidForDeviceResult = DeviceDataChecks.CheckIfDataIsValidForDevice(device, dataSet);

                        // device can be loaded parameters are switched on if possible
                        if (checkDataIsValidForDeviceResult != null)
                        {
                            foreach (IResult<int> commandResult in checkDataIsValidForDeviceResult)
                            {
                                if (commandResult.HasError)
                                {
                                    string s = DeviceDataChecks.SetCheckResultText(commandResult.ResultObject, commandResult.ErrorObject);
                                    string displayString = s;
                                    if (commandResult.ResultObject > Code.PhaseError)
                                    {
                                        displayString = this.logFile.WriteLogLineInternalWarning(6, s, 0);
                                    }

                                    if (commandResult.ResultObject <= Code.PhaseError)
                                    {
                                        result = false;
                                        displayString = this.logFile.WriteLogLineInternalError(6, s, commandResult.ResultObject);
                                    }

                                    this.batchProgressWindow?.UpdateWindow(displayString);
                                }
                            }
                        }
                    }

                    // The communication check runs only while result is still true and an address
                    // was passed. The USB target passes null and skips it.
                    if (result && !string.IsNullOrEmpty(connectionAddress))
                    {
                        var devicesThatCanBeUsed = DeviceDataChecks.CheckIfDataIsValidForCommunication(dataSet, connectionAddress);
                        foreach (IResult<int> commandResult in devicesThatCanBeUsed)
                        {
                            if (commandResult.HasError)
                            {
                                string s = DeviceDataChecks.SetCheckResultText(commandResult.ResultObject, commandResult.ErrorObject);
                                string displayString = s;
                                if (commandResult.ResultObject > Code.PhaseError)
                                {
                                    displayString = this.logFile.WriteLogLineInternalWarning(6, s, 0);
                                }

                                if (commandResult.ResultObject <= Code.PhaseError)
                                {
                                    result = false;
                                    displayString = this.logFile.WriteLogLineInternalError(6, s, commandResult.ResultObject);
                                }

                                this.batchProgressWindow?.UpdateWindow(displayString);
                            }
                        }
                    }

                    if (result)
                    {
                        // The online version comparison runs only when every previous check
                        // passed. A null result is treated as nothing to report.
                        var deviceVersionCheck = DeviceDataChecks.CheckOnlineVersionAgainstDataVersion(device, dataSet);
                        if (deviceVersionCheck != null)
                        {
                            foreach (var commandResult in deviceVersionCheck)
                            {
                                if (commandResult.HasError)
                                {
                                    string s = DeviceDataChecks.SetCheckResultText(commandResult.ResultObject, commandResult.ErrorObject);
                                    string displayString = s;
                                    if (commandResult.ResultObject > Code.PhaseError)
                                    {
                                        displayString = this.logFile.WriteLogLineInternalWarning(6, s, 0);
                                    }

                                    if (commandResult.ResultObject <= Code.PhaseError)
                                    {
                                        result = false;
                                        displayString = this.logFile.WriteLogLineInternalError(6, s, commandResult.ResultObject);
                                    }

                                    this.batchProgressWindow?.UpdateWindow(displayString);
                                }
                            }
                        }
                    }
                }
            }

            // True unless at least one check produced a code at or below PhaseError.
            return result;
        }

        /// <summary>
        /// Evaluate the batch line arguments.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns>Result of checks.</returns>
        private static BatchLineParserResult EvaluateBatchLine(string[] args)
        {
            // Starts as success, and each failing path sets Result false plus a ResultValue before
            // returning.
            var parseResult = new BatchLineParserResult
            {
                Result = true
            };

            // args[1] is read outside any try block, so the caller must pass at least two
            // arguments. An empty mode tag gives InvalidArguments.
            if (string.IsNullOrEmpty(args[1]))
            {
                parseResult.Result = false;
                parseResult.ResultValue = CommandReturnValues.InvalidArguments;
                return parseResult;
            }

            // Leading '/' and '-' characters are stripped and the tag is upper-cased invariantly,
            // so "/batch", "-Batch" and "BATCH" all select the batch form.
            string tag = args[1];

            // is a minus or a slash as a start character of the transfer type
            tag = tag.TrimStart('/', '-');

            // one of the two transmit types has to be used.
            parseResult.Tag = tag.ToUpperInvariant();
            // Only two modes are known: BATCH with a command file and log file, and ETHERNET with
            // an IP address, data file and optional loader password.
            switch (parseResult.Tag)
            {
                case "BATCH":
                    try
                    {
                        // A missing args[2] raises IndexOutOfRangeException, which is caught
                        // below, and an empty one is rejected directly. Both give
                        // InvalidArguments.
                        if (string.IsNullOrEmpty(args[2]))
                        {
                            parseResult.Result = false;
                            parseResult.ResultValue = CommandReturnValues.InvalidArguments;
                            return parseResult;
                        }

                        parseResult.CmdFile = args[2];
                    }
                    catch (IndexOutOfRangeException)
                    {
                        parseResult.Result = false;
                        parseResult.ResultValue = CommandReturnValues.InvalidArguments;
                        return parseResult;
                    }

                    // The log file argument is required in batch form. Without args[3], the help
                    // check below runs.
                    try
                    {
                        // com port not used
                        // LogFile
                        parseResult.LogFile = args[3];
                    }
                    catch (IndexOutOfRangeException)
                    {
                        // @? or @help support only HELP cpp file
                        if (string.Compare(args[2].Trim(new char[] { '/', '-' }), "?", System.StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(args[2].Trim(new char[] { '/', '-' }), "help", System.StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // "-batch ?", "-batch /help" and similar forms without a log file
                            // request help. Run shows the syntax dialog only when this code equals
                            // 1.
                            parseResult.Result = false;
                            parseResult.ResultValue = CommandReturnValues.ToDoHelpInvalidArgument;
                            return parseResult;
                        }
                        else
                        {
                            // Any other batch call without a log file argument is invalid.
                            parseResult.Result = false;
                            parseResult.ResultValue = CommandReturnValues.InvalidArguments;
                        }

                        return parseResult;
                    }

                    break;
                case "ETHERNET":
                    try
                    {
                        // The address must pass IsValidIp, otherwise IPAddressInvalid is returned.
                        parseResult.Connection = args[2];
                        if (!IsValidIp(parseResult.Connection))
                        {
                            parseResult.Result = false;
                            parseResult.ResultValue = CommandReturnValues.IPAddressInvalid;
                            return parseResult;
                        }
                    }
                    catch (IndexOutOfRangeException)
                    {
                        parseResult.Result = false;
                        parseResult.ResultValue = CommandReturnValues.InvalidArguments;
                        return parseResult;
                    }

                    // The data file argument is mandatory for the ethernet form.
                    try
                    {
                        // dateFile or lcdaData
                        parseResult.DataFile = args[3];
                    }
                    catch (IndexOutOfRangeException)
                    {
                        parseResult.Result = false;
                        parseResult.ResultValue = CommandReturnValues.InvalidArguments;
                        return parseResult;
                    }

                    // The loader password is optional. A missing args[4] leaves an empty password
                    // instead of failing.
                    try
                    {
                        // loader password
                        parseResult.LoaderPassword = args[4];
                    }
                    catch (IndexOutOfRangeException)
                    {
                        parseResult.LoaderPassword = string.Empty;
                    }

                    break;
                default:
                    // Any other tag is rejected with InvalidArguments.
                    parseResult.Result = false;
                    parseResult.ResultValue = CommandReturnValues.InvalidArguments;
                    return parseResult;
            }

            return parseResult;
        }

        /// <summary>
        /// Determines whether the specified ip address to check is valid.
        /// </summary>
        /// <param name="ipAddressToCheck">The IP address to check.</param>
        /// <returns>
        ///   <c>true</c> if the specified ip is a valid IP address; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsValidIp(string ipAddressToCheck)
        {
            Regex ip = new Regex(@"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$");
            // Null or empty input returns false before the regex is evaluated.
            return !string.IsNullOrEmpty(ipAddressToCheck) && ip.IsMatch(ipAddressToCheck);
        }

        /// <summary>
        /// Initializes the application environment.
        /// </summary>
        internal void InitEnvironment()
        {
            // The executable's folder is the root for implementations, add-ins, strategy libraries
            // and the description folder.
            var executable = new FileInfo(Application.ExecutablePath);
            DirectoryInfo path = executable.Directory;

            // The service system is initialized only once. This instance is passed cast to
            // ISynchronizeInvoke, which yields null when the class does not implement that
            // interface.
            if (!SystemManager.IsInitialized)
            {
                SystemManager.Initialize(this as System.ComponentModel.ISynchronizeInvoke);
            }

            if (path != null && !string.IsNullOrEmpty(path.FullName))
            {
                // Loads implementation assemblies from the folder with an empty error callback, so
                // load errors are not reported here.
                SystemManager.LoadImplementations(path.FullName, ex => { });
                SystemManager.Startup();
                // Injection after Startup fills the [Dependency] properties, including
                // Configuration and CommunicationAdapterPool used directly below.
                SystemManager.InjectServices(this);

                // The adapters are registered explicitly. Only channels of these five adapters can
                // appear in the list Run searches.
                this.CommunicationAdapterPool.Register(new Adapters.Communication.Opc.CommunicationAdapterOpc());
                this.CommunicationAdapterPool.Register(new Adapters.Communication.OpcUa.CommunicationAdapterOpcUa(SystemManager.GetService<ICertificatesManager>()));
                this.CommunicationAdapterPool.Register(new Lanrovel.Adapters.Communication.SOLTANO.CommunicationAdapterSoltano());
                this.CommunicationAdapterPool.Register(new Lanrovel.Adapters.Communication.Ld2.CommunicationAdapterLd2());
                this.CommunicationAdapterPool.Register(new Lanrovel.Adapters.Communication.Simulation.CommunicationAdapterSimulation());

                IAddInManager adnMgr = SystemManager.GetService<IAddInManager>();
                var addInFolderInfo = new DirectoryInfo(Path.Combine(path.FullName, "AddIns"));
                // Add-ins are registered from the AddIns subfolder of the executable's folder.
                adnMgr.RegisterAddInFiles(addInFolderInfo.FullName);

                // because different versions are around and some configurations do not store this value, we overwrite it here temporarely
                // the value is stored in PC.EXE.Config as well
                if (this.Configuration != null)
                {
                    // The application directory is stored volatile, so it lasts only for this
                    // process.
                    this.Configuration.SetValue(Engineering.Configuration.Contracts.Model.StorageOption.Volatile, "ApplicationDirectory", path.FullName);
                    // The description folder is written permanently and saved only while it still
                    // has the "default" value, so a configured path is never overwritten.
                    if (this.Configuration.GetValue("DescriptionFileFolderPath", "default") == "default")
                    {
                        this.Configuration.SetValue(Engineering.Configuration.Contracts.Model.StorageOption.Permanent, "DescriptionFileFolderPath", Path.Combine(path.FullName, "LXD"));
                        this.Configuration.Save();
                    }

                    // The backup flag is read once per initialization. Run uses it only when
                    // adding FTP values for application or program downloads.
                    this.backup = this.Configuration.GetValue("ApplicationLoader_EnableBackup", false);
                }

                IDescriptionManager dcMgr = SystemManager.GetService<IDescriptionManager>();
                if (dcMgr != null)
                {
                    // Loads the description index when the service exists. The identification in
                    // Run needs device descriptions to select one.
                    dcMgr.LoadDescriptionIndex();
                }

                // load all known device types
                var factory = Directory.GetFiles(path.FullName)
                    .Select(filePath => new FileInfo(filePath))
                    .Where(fi => fi.Name.IndexOf("StrategyLibrary", StringComparison.OrdinalIgnoreCase) >= 0 && fi.Name.EndsWith(".DLL", StringComparison.OrdinalIgnoreCase));
                // Every DLL in the folder whose name contains StrategyLibrary is loaded and
                // registered. An assembly that cannot be loaded or registered is skipped without a
                // log line.
                foreach (FileInfo f in factory)
                {
                    try
                    {
                        SystemManager.RegisterStrategyComponents(Assembly.LoadFile(f.FullName));
                    }
                    catch (Exception)
                    {
                        // do nothing for exceptions if dll is not accessible or no strategy file inside
                    }
                }

                // initialize a project object to be used in LGS.
                var projectManager = SystemManager.GetService<IProjectManager>();
                var objectFactory = SystemManager.GetService<IObjectFactory>();
                // A project named ApplicationLoader is set as current, so services that expect an
                // open project have one during the batch run.
                projectManager.CurrentProject = objectFactory.CreateProject(string.Format(CultureInfo.InvariantCulture, "ApplicationLoader"));
            }
        }

        /// <summary>
        /// Notify Progress.
        /// </summary>
        /// <param name="transfer">The transfer.</param>
        /// <param name="current">The current.</param>
        /// <param name="max">The maximum.</param>
        /// <param name="message">The message.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "For compatibility with core loader.")]
        public void NotifyProgress(ITransfer transfer, int current, int max, string message)
        {
            // Percent by integer division when max is non-zero and current does not exceed it,
            // otherwise 0. For example, 30 of 120 gives 25 and 1 of 3 gives 33.
            long process = 0;
            if (max != 0 && current <= max)
            {
                process = (current * 100) / max;
            }

            string process_label = Convert.ToString(process, CultureInfo.InvariantCulture) + Properties.Resources.DownloadControl_LabelPercent;

            // The tray tooltip shows "current of max loaded (percent)". It is rewritten on every
            // progress callback.
            this.NotifyIcon.Text = string.Format(CultureInfo.InvariantCulture, "{0} of {1} loaded ({2})", current, max, process_label);

            // A fixed marker string instead of a progress text means the safety data transfer
            // succeeded. It logs the success line plus the activation warning.
            if (message == "22C932F8-F222-47BB-B7F4-E0F5416BFFBD")
            {
                string id2 = this.logFile.WriteLogLineInternalInfo(7, Texts.SafeDataTransferSuccess, 0, string.Empty);

                if (this.batchProgressWindow != null)
                {
                    this.batchProgressWindow.UpdateWindow(id2);
                }

                string id3 = this.logFile.WriteLogLineInternalWarning(7, Texts.SafeDataNeedsToBeActivated, 0);

                if (this.batchProgressWindow != null)
                {
                    this.batchProgressWindow.UpdateWindow(id3);
                }
            }
            else
            {
                // Other messages are looked up in the resources. An empty text shows nothing, and
                // texts flagged as debug are shown only when Main.LogFile has DebugMessages set,
                // not this handler's own logFile.
                Helper.NotifyProgressTextResult data = Helper.GetNotifyProgressTextFromResource(message);
                if (!string.IsNullOrEmpty(data.Text))
                {
                    if (!data.Debug)
                    {
                        if (this.batchProgressWindow != null)
                        {
                            this.batchProgressWindow.UpdateWindow(data.Text);
                        }

                        this.logFile.WriteLogLineInternalInfo(7, data.Text, 0, string.Empty);
                    }
                    else
                    {
                        if (Main.LogFile != null && Main.LogFile.DebugMessages)
                        {
                            if (this.batchProgressWindow != null)
                            {
                                this.batchProgressWindow.UpdateWindow(data.Text);
                            }

                            this.logFile.WriteLogLineInternalInfo(7, data.Text, 0, string.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether error during download is occured.
        /// </summary>
        private bool ErrorDuringDownload { get; set; }

        /// <summary>
        /// Notify Error.
        /// </summary>
        /// <param name="transfer">The transfer.</param>
        /// <param name="message">The message.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "For compatibility with core loader.")]
        public void NotifyError(ITransfer transfer, string message)
        {
            // The error message is translated via the resources, logged and shown. The flag below
            // makes Run return ErrorInDownload at the end; done is not set here, so the wait still
            // ends through NotifyFinished.
            Helper.NotifyProgressTextResult notifyResult = Helper.GetErrorObejectTextFromResource(message);

            string id = this.logFile.WriteLogLineInternalError(0, notifyResult.Text, 0);
            if (this.batchProgressWindow != null)
            {
                this.batchProgressWindow.UpdateWindow(id);
            }

            // error => close batch
            this.ErrorDuringDownload = true;
        }

        /// <summary>
        /// Notify Finished.
        /// </summary>
        /// <param name="transfer">The transfer.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "For compatibility with core loader.")]
        public void NotifyFinished(ITransfer transfer)
        {
            // Releases Run's wait loops, both after a download and after a parameter-set save.
            this.done = true;
        }

        /// <summary>
        /// Notify Process Finished.
        /// </summary>
        /// <param name="transferProcess">The transfer process.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "For compatibility with core loader.")]
        public void NotifyProcessFinished(ITransferProcess transferProcess)
        {
            // Only a process with exactly one transfer is inspected. With more or none, last stays
            // null and no success text is written.
            ITransfer last = null;
            if (transferProcess.Transfers.Count == 1)
            {
                last = transferProcess.Transfers[0];
            }

            // Success texts appear only while no error has been reported during the run. A
            // save-parameter-set transfer excludes the download texts.
            if (!this.ErrorDuringDownload)
            {
                if (last is ISaveParameterSetTransfer)
                {
                    string id = this.logFile.WriteLogLineInternalInfo(0, Texts.Info_ParameterSet_Saved, 0, string.Empty);
                    if (this.batchProgressWindow != null)
                    {
                        this.batchProgressWindow.UpdateWindow(id);
                    }
                }
                else
                {
                    // The type tests are independent, so a transfer implementing several of these
                    // interfaces would write several success lines.
                    if (last is IParameterSetDownloadTransfer)
                    {
                        string id2 = this.logFile.WriteLogLineInternalInfo(0, Texts.Info_ParameterDownload_Success, 0, string.Empty);
                        if (this.batchProgressWindow != null)
                        {
                            this.batchProgressWindow.UpdateWindow(id2);
                        }
                    }

                    if (last is ILorlatixProjectsFilesDownloadTransfer)
                    {
                        string id3 = this.logFile.WriteLogLineInternalInfo(0, Texts.Info_ApplicationDownload_Success, 0, string.Empty);
                        if (this.batchProgressWindow != null)
                        {
                            this.batchProgressWindow.UpdateWindow(id3);
                        }
                    }

                    if (last is IProgramBinFileDownloadTransfer)
                    {
                        string id3 = this.logFile.WriteLogLineInternalInfo(0, Texts.Info_ProgramDownload_Success, 0, string.Empty);
                        if (this.batchProgressWindow != null)
                        {
                            this.batchProgressWindow.UpdateWindow(id3);
                        }
                    }

                    if (last is ICurveLC7FileDownloadTransfer)
                    {
                        string id3 = this.logFile.WriteLogLineInternalInfo(0, Texts.Info_CurveDataDownload_Success, 0, string.Empty);
                        if (this.batchProgressWindow != null)
                        {
                            this.batchProgressWindow.UpdateWindow(id3);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Notifies a message.
        /// </summary>
        /// <param name="transfer">The transfer.</param>
        /// <param name="message">The message.</param>
        /// <param name="preventAutoClose">if set to <c>true</c> display will be closed.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "For compatibility with core loader.")]
        public void NotifyMessage(ITransfer transfer, string message, bool preventAutoClose = false)
        {
            // The same fixed marker string as in NotifyProgress. Here it only writes the
            // activation warning, without the success line.
            if (message == "22C932F8-F222-47BB-B7F4-E0F5416BFFBD")
            {
                // IsOnlineSafeDataExisting and CompareSafeData are no longer supported by firmware
                // safety always needs to be activated -> show message
                string id3 = this.logFile.WriteLogLineInternalWarning(7, Texts.SafeDataNeedsToBeActivated, 0);
                if (this.batchProgressWindow != null)
                {
                    this.batchProgressWindow.UpdateWindow(id3);
                }
            }
            else
            {
                // Any other text is logged unchanged and shown. preventAutoClose has no effect in
                // this handler.
                string id = this.logFile.WriteLogLineInternalInfo(14, message, 0, string.Empty);
                if (this.batchProgressWindow != null)
                {
                    this.batchProgressWindow.UpdateWindow(id);
                }
            }
        }

        /// <summary>
        /// Notifies aborting.
        /// </summary>
        /// <param name="transferProcess">The transfer process.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "For compatibility with core loader.")]
        public void NotifyAborting(ITransferProcess transferProcess)
        {
        }

        /// <summary>
        /// Dumps the command file to file.
        /// </summary>
        /// <param name="cmdFile">The command file.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "For compatibility with core ApplicationLoader.")]
        private void DumpCmdFile(CmdFile cmdFile)
        {
            // Writes the raw command-file values without labels: the baud rate, then ten fields
            // per device, then the exit flag.
            this.logFile.WriteLogLineInternalInfo(0, cmdFile.BaudRate.ToString(CultureInfo.InvariantCulture), 0, string.Empty);
            for (int i = 0; i < cmdFile.NumberOfDevices; i++)
            {
                this.logFile.WriteLogLineInternalInfo(0, cmdFile.NodeAddress[i], 0, string.Empty);
                this.logFile.WriteLogLineInternalInfo(0, cmdFile.ServerAddressData[i], 0, string.Empty);
                this.logFile.WriteLogLineInternalInfo(0, cmdFile.ApplicationFileSet[i], 0, string.Empty);
                this.logFile.WriteLogLineInternalInfo(0, cmdFile.BinFile[i], 0, string.Empty);
                this.logFile.WriteLogLineInternalInfo(0, cmdFile.AddDataFile[i], 0, string.Empty);
                this.logFile.WriteLogLineInternalInfo(0, cmdFile.ParameterSetFile[i], 0, string.Empty);
                this.logFile.WriteLogLineInternalInfo(0, cmdFile.Sdo[i].ToString(CultureInfo.InvariantCulture), 0, string.Empty);
                this.logFile.WriteLogLineInternalInfo(0, cmdFile.Ip[i], 0, string.Empty);
                this.logFile.WriteLogLineInternalInfo(0, cmdFile.DuplicateParameterSet[i].ToString(CultureInfo.InvariantCulture), 0, string.Empty);
                this.logFile.WriteLogLineInternalInfo(0, cmdFile.ControllerEnableAfterDownload[i].ToString(CultureInfo.InvariantCulture), 0, string.Empty);
            }

            this.logFile.WriteLogLineInternalInfo(0, cmdFile.ExitAfterDownload.ToString(CultureInfo.InvariantCulture), 0, string.Empty);
        }

        /// <summary>
        /// Gets the text from the resource file using indices as ID's.
        /// </summary>
        /// <param name="index">The index to be used.</param>
        /// <returns>The string corresponding to the index.</returns>
        private static string GetTextFromResource(int index)
        {
            // Resource key with the index padded to five digits. For example, index 42 gives
            // "TextFor_DisplayData00042".
            string encodedvalue = string.Format(CultureInfo.InvariantCulture, "TextFor_DisplayData{0:D5}", index);

            // ResourceManager.GetString returns null for an unknown key. Run's display loop treats
            // null or empty as "show nothing".
            return Texts.ResourceManager.GetString(encodedvalue);
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Any kind of exceptions indicates failure. Not relevant here.")]
        public void Dispose()
        {
            // Disposes only the progress window, if one was created.
            this.batchProgressWindow?.Dispose();
        }
    }
}
