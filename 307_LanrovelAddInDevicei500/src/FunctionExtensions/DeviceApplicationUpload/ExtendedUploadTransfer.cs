/*
 * Reads a device's application data back from the device in a fixed order and checks that its
 * parts are consistent with each other. Execute first reads the user data file. It then reads the
 * parameter set through a device strategy that calls back into the notification methods, and
 * compares the two. IO-Link masters also get the IO-Link data file and the per-port IO-Link
 * parameters. Default settings follow, then PLC and safety files when the device has them. Each
 * step stores its result in a property and reports failures by setting HasUploadErrors, which
 * Execute checks after the step. The static ExtendedUploadIsSupported decides beforehand whether
 * the device, its connection and its version allow a run.
 */
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.DeviceI500.Strategies;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.Menu;
using Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using System;
using System.Collections.Generic;
using System.Linq;
using Iodd.Abstractions;
using IoLinkPortDataDictionary = System.Collections.Generic.Dictionary<int, Lanrovel.AddIn.Devicei500.FunctionExtensions.DeviceApplicationUpload.IoLinkPortData>;
using IoLinkDeviceDescriptionDictionary = System.Collections.Generic.Dictionary<int, Iodd.Abstractions.IoLinkDeviceDescription>;
using ReadBlockResultDictionary = System.Collections.Generic.Dictionary<int, Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors.ReadBlockResult>;
using DorsaVo;
using Lanrovel.Engineering.Customization.Contracts.Services;
using System.IO;
using Lanrovel.Engineering;

namespace Lanrovel.AddIn.Devicei500.FunctionExtensions.DeviceApplicationUpload
{
    /// <summary>
    /// Transferobject that controls the execution "ExtendedUpload"
    /// </summary>
    public class ExtendedUploadTransfer : ITransfer, Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade.IParameterSetTransferNotification
    {
        /// <summary>
        /// Only stores the device; services, the connection and all upload results are resolved
        /// afresh in each Execute call.
        /// </summary>
        public ExtendedUploadTransfer(IDevice device)
        {
            Device = device;
        }

        /// <summary>
        /// Set in Execute; true only when the IO-Link strategy returns capabilities and reports the
        /// device as IO-Link master, and it decides whether the IO-Link steps run.
        /// </summary>
        internal bool IsIoLinkMaster { get; private set; } = false;
        /// <summary>
        /// Port settings keyed by terminal number, rebuilt by EvaluatePortConfiguration from the
        /// uploaded parameter values; stays null until the first IO-Link run.
        /// </summary>
        internal IDictionary<int, IoLinkPortData> IoLinkPortDataList { get; private set; }
        /// <summary>
        /// Device descriptions keyed by terminal number, filled only for ports whose connected
        /// device matched the assigned description; cleared at the start of every Execute.
        /// </summary>
        internal IDictionary<int, IoLinkDeviceDescription> AssignedIoLinkDeviceDescriptions { get; private set; } = new Dictionary<int, IoLinkDeviceDescription>();
        /// <summary>
        /// Block read results keyed by terminal number, filled only for ports whose read counted as
        /// successful; cleared at the start of every Execute.
        /// </summary>
        internal IDictionary<int, ReadBlockResult> IoLinkParameterReadBlockResults { get; private set; } = new Dictionary<int, ReadBlockResult>();

        public IDevice Device { get; }
        public TransferState State { get; private set; }
        /// <summary>
        /// Always false for this transfer.
        /// </summary>
        public bool IsSequential => false;
        /// <summary>
        /// Values returned by the parameter set strategy; the consistency checks and the port
        /// evaluation search this sequence, so it must be set before they run.
        /// </summary>
        public IEnumerable<IParameterValue> ParameterValues { get; private set; }

        /// <summary>
        /// Set at the start of Execute and cleared at its end, so progress or error callbacks
        /// arriving outside a run are dropped by the null-conditional calls.
        /// </summary>
        private ITransferMessageHandler MessageHandler { get; set; }
        /// <summary>
        /// Set by Abort and tested by Execute only between steps, so a file read already in
        /// progress runs to completion first.
        /// </summary>
        private bool IsAborted { get; set; }
        /// <summary>
        /// Set by NotifyErrorPrivate whenever an error is registered; Execute tests it after each
        /// step and turns it into a failed run.
        /// </summary>
        bool HasUploadErrors { get; set; }
        private IParameterSetUpload ParameterSetUploadStrategy { get; set; }
        /// <summary>
        /// Fallback text that NotifyProgress uses when a report carries no message; it is set only
        /// around the parameter set read and the IO-Link block reads.
        /// </summary>
        private string ProgressMessage { get; set; }
        /// <summary>
        /// Raw file contents and parsed models read from the device; Execute does not reset them,
        /// so each keeps its value from an earlier run unless its step runs again.
        /// </summary>
        internal IResult<byte[]> UserDataFile { get; private set; }
        internal IParameterSetFile UserDataFileModel { get; private set; }
        internal IResult<byte[]> UserDefaultSettingsFile { get; private set; }
        internal IResult<byte[]> IoLinkDataFile { get; private set; }
        internal IIoLinkDataFile IoLinkDataFileModel { get; private set; }
        internal IResult<byte[]> PlcBootApp { get; private set; }
        internal IResult<byte[]> PlcParamConfig { get; private set; }
        internal IResult<byte[]> ParSafetyI7psf { get; private set; }
        internal IResult<byte[]> SafePwdPwd { get; private set; }

        /// <summary>
        /// Connection channel ids, compared as exact strings, for which
        /// ExtendedUploadIsSupportedForGivenConnection allows the upload.
        /// </summary>
        private static readonly List<string> ChannelsWithFileTransferSupport = new List<string>
        {
            "{BEFE7F49-8639-4348-9156-5BD41CA3ED25}",
            "{4E5C5AE5-363F-48A2-8EBB-C0B12BE286BA}"
        };

        /// <summary>
        /// Executes the upload of all files (userdata, parameter, optional: ioLinkData and plc)
        /// with check for consistency
        /// </summary>
        /// <param name="messageHandler"></param>
        public void Execute(ITransferMessageHandler messageHandler)
        {
            // Run state is reset first so the same object can execute again; the two result
            // dictionaries are cleared because later steps fill them with Add, which throws on a
            // terminal number already present.
            MessageHandler = messageHandler;
            State = TransferState.Executing;            
            IsAborted = false;
            HasUploadErrors = false;
            ParameterValues = null;
            AssignedIoLinkDeviceDescriptions.Clear();
            IoLinkParameterReadBlockResults.Clear();

            try
            {
                // Every required service and the connection are resolved before any file is read;
                // one that cannot be resolved throws a plain Exception whose message the general
                // catch reports.
                var deviceFileServices = SystemManager.GetService<IDeviceFileServices>();
                if (deviceFileServices == null) throw new Exception("Missing implementation of IDeviceFileServices");

                var iSeriesMotecDeviceApplicationDataService = SystemManager.GetService<IISeriesMotecDeviceApplicationDataService>();
                if (iSeriesMotecDeviceApplicationDataService == null) throw new Exception("Missing implementation of IISeriesMotecDeviceApplicationDataService");

                var connectionManager = SystemManager.GetService<IConnectionManager>();
                if (connectionManager == null) throw new Exception("Missing implementation of IConnectionManager");
                var connection = connectionManager.GetConnection(Device);
                if (connection == null) throw new Exception("Connection instance missing for given device");
                
                var safetyManager = SystemManager.GetService<ISafetyManager>();
                if (safetyManager == null) throw new Exception("Missing implementation of ISafetyManager");

                // The strategy may be null; then the capabilities are null too, and the
                // short-circuit keeps IsIoLinkMaster false without calling the strategy.
                var ioLinkFunctionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(Device);
                var deviceCapabilities = ioLinkFunctionStrategy?.GetDeviceCapabilities(Device);
                IsIoLinkMaster = null != deviceCapabilities && ioLinkFunctionStrategy.IsIoLinkMaster(Device);

                // Step order matters: the user data model must exist before the consistency check,
                // and the parameter values must exist before the IO-Link port evaluation reads its
                // settings from them.
                UploadUserDataFile(deviceFileServices, connection);
                if (HasUploadErrors)
                {
                    throw new Exception(Strings.UploadFailed);
                }

                // Besides reported errors, the file must be present, non-empty and free of an
                // error flag; otherwise the run fails before any comparison.
                if (UserDataFile?.ResultObject == null ||
                    0 == UserDataFile.ResultObject.Length ||
                    UserDataFile.HasError)
                {
                    throw new Exception(Strings.UserDataCouldNotBeLoaded);
                }

                if (IsAborted) { throw new TransferAbortedException(); }

                // Throws directly when no usable strategy exists; that exception reaches the
                // general catch and is reported with its message.
                UploadParameterValues();
                if (HasUploadErrors)
                {
                    throw new Exception(Strings.ParameterSetUploadFailed);
                }
                if (IsAborted) { throw new TransferAbortedException(); }

                // Queried once and used twice: it adds the safety pass to the consistency check
                // and decides whether the safety files are read at the end.
                var hasParameterisedSafetyOption = safetyManager.HasParameterisedSafetyOption(
                    Device,
                    HostApplication.Easystarter);
                // The check has already told the handler what differs through NotifyMessage, so
                // DoNotReportException ends the run with errors without sending a second error
                // text.
                if (!CheckConsistencyOfUserData(hasParameterisedSafetyOption))
                {
                    throw new DoNotReportException();
                }

                if (IsIoLinkMaster)
                { 
                    UploadIoLinkDataFile(deviceFileServices, connection);
                    if (HasUploadErrors)
                    {
                        throw new Exception(Strings.UploadFailed);
                    }

                    // The same presence, length and error checks as for the user data file apply
                    // to the IO-Link data file.
                    if (IoLinkDataFile?.ResultObject == null ||
                        0 == IoLinkDataFile.ResultObject.Length ||
                        IoLinkDataFile.HasError)
                    {
                        throw new Exception(Strings.IoLinkDataCouldNotBeLoaded);
                    }

                    if (IsAborted) { throw new TransferAbortedException(); }

                    // The service decides from the two parsed models whether the IO-Link data file
                    // and the user data file belong together.
                    if (!iSeriesMotecDeviceApplicationDataService.IoLinkDataFileIsConsistentWithUserDataFile(
                        Device, IoLinkDataFileModel, UserDataFileModel))
                    {
                        throw new Exception(Strings.ApplicationDataElementsInconsistent);
                    }

                    // False means a port's block read failed; that failure was already sent
                    // through NotifyError, so no further message is added.
                    if (!UploadIoLinkParameterValues(ioLinkFunctionStrategy, deviceCapabilities))
                    {
                        throw new DoNotReportException();
                    }
                    if (HasUploadErrors)
                    {
                        throw new Exception(Strings.UploadFailed);
                    }
                    if (IsAborted) { throw new TransferAbortedException(); }
                }

                // Default settings are read and stored but compared with nothing.
                UploadUserDefaultSettingsFile(deviceFileServices, connection);
                if (HasUploadErrors)
                {
                    throw new Exception(Strings.UploadFailed);
                }
                if (IsAborted) { throw new TransferAbortedException(); }

                // PLC files are read only for devices for which PlcAvailable returns true.
                if (I500EncodedTypeEquator.PlcAvailable(Device))
                {
                    UploadPlcFiles(deviceFileServices, connection);
                    if (HasUploadErrors)
                    {
                        throw new Exception(Strings.UploadFailed);
                    }
                    if (IsAborted) { throw new TransferAbortedException(); }
                }

                // Failures while reading the safety files are reported and set HasUploadErrors,
                // which is checked here so the run ends with an error.
                if (hasParameterisedSafetyOption)
                {
                    // Safety files are read only when the safety option query returned true; no
                    // abort check follows because this is the last step.
                    UploadSafetyFiles(deviceFileServices, connection);
                    if (HasUploadErrors)
                    {
                        throw new Exception(Strings.UploadFailed);
                    }
                }

                // A final 100 of 100 report marks completion before the state becomes successful.
                MessageHandler.NotifyProgress(this, 100, 100, "");
                State = TransferState.WasSuccessful;
            }
            catch (TransferAbortedException)
            {
                // Abort ends the run without any error message.
                State = TransferState.WasAborted;
            }
            catch (DoNotReportException)
            {
                State = TransferState.HadErrors;
            }
            catch (Exception exc)
            {
                // Any other exception, including those thrown by the result checks between steps,
                // is reported once with its message text.
                State = TransferState.HadErrors;
                messageHandler.NotifyError(this, exc.Message);
            }
            
            // NotifyFinished is sent on every path; the handler is released afterwards so stray
            // callbacks no longer reach it.
            messageHandler.NotifyFinished(this);
            MessageHandler = null;
        }

        /// <summary>
        /// Stops the upload.
        /// </summary>
        public void Abort()
        {
            // The flag alone cannot stop a running file read. Forwarding to the parameter set
            // strategy lets a parameter upload in progress stop, and the strategy exists only once
            // UploadParameterValues has run.
            IsAborted = true;
            ParameterSetUploadStrategy?.Abort();
        }

        /// <summary>
        /// Notifies the progress of the upload.
        /// </summary>
        public void NotifyProgress(int current, int max, string message)
        {
            // Reports without text inherit ProgressMessage, so strategy callbacks show which phase
            // is running; a message passed in always takes precedence.
            var usedMessage = message;
            if (string.IsNullOrEmpty(usedMessage) && !string.IsNullOrEmpty(ProgressMessage))
            {
                usedMessage = ProgressMessage;
            }
            MessageHandler?.NotifyProgress(this, current, max, usedMessage);
        }

        /// <summary>
        /// Notifies an error with an object as message
        /// </summary>
        /// <param name="transferError"></param>
        public void NotifyError(object transferError)
        {
            // Every error reported here is registered, so it fails the run at Execute's next
            // HasUploadErrors check.
            NotifyErrorPrivate(transferError, true);
        }

        /// <summary>
        /// Notifies an error and adds the parameter to the message
        /// </summary>
        /// <param name="parameterResult"></param>
        public void NotifyError(IParameterResult parameterResult)
        {
            // With a known parameter the text becomes its IdString, a colon and the error text;
            // without one, the bare error object is passed on.
            object transferError = parameterResult?.Error;
            if (null != parameterResult?.Parameter)
            {
                transferError = parameterResult.Parameter.Id.IdString + ": " + parameterResult.Error?.ToString();
            }
            NotifyErrorPrivate(transferError, true);
        }

        /// <summary>
        /// Notifies an error with parameter for error counting
        /// </summary>
        /// <param name="transferError"></param>
        /// <param name="registerError"></param>
        private void NotifyErrorPrivate(object transferError, bool registerError)
        {
            if (registerError)
            {
                HasUploadErrors = true;
            }
            // A null error still reaches the handler, as an empty string.
            MessageHandler?.NotifyError(this, transferError?.ToString() ?? "");
        }

        /// <summary>
        /// Returns whether the ExtendedUpload is supported for a given device and online connection.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="specificInfo">Can hold a specific info text for a special situation</param>
        /// <returns></returns>
        internal static bool ExtendedUploadIsSupported(IDevice device, out string specificInfo)
        {
            // specificInfo stays null in every false case except a version mismatch in which both
            // versions are known.
            specificInfo = null;
            if (null == device) return false;

            var deviceApplicationManager = SystemManager.GetService<IDeviceApplicationManager>();
            if (null == deviceApplicationManager) return false;
            // Checks go from the device's support to the connection channel and only then to the
            // version comparison, which queries both the description and the online
            // identification.
            if (!deviceApplicationManager.ExtendedUploadOfDeviceApplicationIsSupported(device))
            {
                return false;
            }

            var connectionManager = SystemManager.GetService<IConnectionManager>();                
            if (!ExtendedUploadIsSupportedForGivenConnection(device, connectionManager)) return false;

            if (!DeviceDescriptionMatchesOnlineVersion(device, connectionManager, out var versionAsGivenInDeviceDescription, out var versionReadFromOnlineDevice))
            {               
                if ((null != versionAsGivenInDeviceDescription) && (null != versionReadFromOnlineDevice))
                {
                    specificInfo = string.Format(Strings.ExtendedUploadNotPossibleBecauseNotExactMatchingDeviceDescription,
                        versionAsGivenInDeviceDescription.ToString(3),
                        versionReadFromOnlineDevice.ToString(3));
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns whether the configured device description matches that of the online device
        /// </summary>
        /// <param name="device"></param>
        /// <param name="connectionManager"></param>
        /// <param name="versionAsGivenInDeviceDescription">Is null if the version is not in the device description</param>
        /// <param name="versionReadFromOnlineDevice">Is null if device could not be accessed</param>
        /// <returns></returns>
        private static bool DeviceDescriptionMatchesOnlineVersion(IDevice device, IConnectionManager connectionManager,
            out System.Version versionAsGivenInDeviceDescription, out System.Version versionReadFromOnlineDevice)
        {
            versionAsGivenInDeviceDescription = null;
            versionReadFromOnlineDevice = null;

            try
            {
                // Any exception while resolving the description or its version, for example from
                // an unavailable description manager, becomes false with both versions null.
                var descriptionManager = SystemManager.GetService<IDescriptionManager>();
                var deviceDescription = descriptionManager.GetDescription(device);
                versionAsGivenInDeviceDescription = GetNormalizedVersion(deviceDescription.Identity.Version);

                // Without an identification result the method falls through to the end and clears
                // both outputs, including the description version already read, so the caller
                // gives no specific info.
                var identificationResult = connectionManager?.GetIdentificationResult(device);
                if (null != identificationResult)
                {
                    versionReadFromOnlineDevice = GetNormalizedVersion(identificationResult.OnlineSoftwareVersion);
                    // Version's equality operator compares component values, so 1.1 and 1.1.0
                    // match once both are normalized to 1.1.0.0.
                    return (versionAsGivenInDeviceDescription == versionReadFromOnlineDevice);
                }
            }
            catch
            {
                versionAsGivenInDeviceDescription = null;
                versionReadFromOnlineDevice = null;
                return false;
            }
            
            versionAsGivenInDeviceDescription = null;
            versionReadFromOnlineDevice = null;
            return false;
        }

        /// <summary>
        /// Converts a version info like 1.0, 1.1 into 1.0.0.0, 1.1.0.0,
        /// better suitable for comparision.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static Version GetNormalizedVersion(Version input)
        {
            int major = 0;
            int minor = 0;
            int fix = 0;
            if (input.Major > 0) { major = input.Major; }
            if (input.Minor > 0) { minor = input.Minor; }
            if (input.Build > 0) { fix = input.Build; }
            return new Version(major, minor, fix, 0);
        }

        private static bool ExtendedUploadIsSupportedForGivenConnection(IDevice device, IConnectionManager connectionManager)
        {
            // No connection, channel or id yields null and therefore false.
            string connectionChannelId = connectionManager?.GetConnection(device)?.Channel?.Id;
            if (null != connectionChannelId)
            {
                return ChannelsWithFileTransferSupport.Contains(connectionChannelId);
            }
            return false;
        }
        
        private void UploadSafetyFiles(IDeviceFileServices deviceFileServices, IConnection connection)
        {
            try
            {
                // The handler reads reportUploadFileProgressMessage when it runs, so the field is
                // set before each ReadFile to name the file being read.
                var progress = new Progress<Percentage>();
                progress.ProgressChanged += ReportUploadFileProgress;

                this.reportUploadFileProgressMessage = "parSafety.i7psf";
                ParSafetyI7psf = deviceFileServices.ReadFile(connection, "parSafety.i7psf", progress);
                
                this.reportUploadFileProgressMessage = "SafePWD.pwd";
                SafePwdPwd = deviceFileServices.ReadFile(connection, "SafePWD.pwd", progress);

            }
            catch (Exception ex)
            {
                // A string selects the object overload, so the failure sets HasUploadErrors; once
                // the first read throws, the second file is not read.
                NotifyError(ex.Message);
            }
        }

        private void UploadPlcFiles(IDeviceFileServices deviceFileServices, IConnection connection)
        {
            try
            {
                var progress = new Progress<Percentage>();
                progress.ProgressChanged += ReportUploadFileProgress;

                this.reportUploadFileProgressMessage = "PLC_BOOT_APP";
                PlcBootApp = deviceFileServices.ReadFile(connection, "PLC_BOOT_APP", progress);
                
                this.reportUploadFileProgressMessage = "PLC_PARAM_CONFIG";
                PlcParamConfig = deviceFileServices.ReadFile(connection, "PLC_PARAM_CONFIG", progress);
            }
            catch (Exception ex)
            {
                // As with the safety files, a failed first read skips the second, and the failure
                // counts as an upload error.
                NotifyError(ex.Message);
            }
        }

        private void UploadUserDataFile(IDeviceFileServices deviceFileServices, IConnection connection)
        {
            try
            {
                var progress = new Progress<Percentage>();
                progress.ProgressChanged += ReportUploadFileProgress;

                this.reportUploadFileProgressMessage = "USER_DATA";
                // A null ResultObject makes the MemoryStream constructor throw, which lands in the
                // catch below and is reported like a failed read.
                UserDataFile = deviceFileServices.ReadFile(connection, "USER_DATA", progress);
                using (var memStream = new MemoryStream(UserDataFile.ResultObject))
                {
                    IISeriesMotecDeviceApplicationDataService deviceApplicationDataService = SystemManager.GetService<IISeriesMotecDeviceApplicationDataService>();
                    // The parsed model is what the consistency checks compare against; the stream
                    // is needed only while parsing.
                    UserDataFileModel = deviceApplicationDataService.ReadParameterSetFile(memStream);
                }
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
        }

        private void UploadIoLinkDataFile(IDeviceFileServices deviceFileServices, IConnection connection)
        {
            try
            {
                var progress = new Progress<Percentage>();
                progress.ProgressChanged += ReportUploadFileProgress;

                this.reportUploadFileProgressMessage = "IO_LINK_DATA";
                // The parsed IO-Link model is later checked against the user data model in
                // Execute; a null result throws in the stream constructor and is reported below.
                IoLinkDataFile = deviceFileServices.ReadFile(connection, "IO_LINK_DATA", progress);
                using (var memStream = new MemoryStream(IoLinkDataFile.ResultObject))
                {
                    IISeriesMotecDeviceApplicationDataService deviceApplicationDataService = SystemManager.GetService<IISeriesMotecDeviceApplicationDataService>();
                    IoLinkDataFileModel = deviceApplicationDataService.ReadIoLinkDataFile(memStream);
                }
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
        }

        private void UploadUserDefaultSettingsFile(IDeviceFileServices deviceFileServices, IConnection connection)
        {
            try
            {
                var progress = new Progress<Percentage>();
                progress.ProgressChanged += ReportUploadFileProgress;

                this.reportUploadFileProgressMessage = "USER_DEFAULT_SETTINGS";
                UserDefaultSettingsFile = deviceFileServices.ReadFile(connection, "USER_DEFAULT_SETTINGS", progress);

                // defaultSettings are not checked during plausibility
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
        }

        /// <summary>
        /// Name of the file currently being read, shared by all file read steps and inserted into
        /// the progress text.
        /// </summary>
        private string reportUploadFileProgressMessage;

        private void ReportUploadFileProgress(object sender, Percentage e)
        {
            // File progress is a percentage, so max is always 100.
            NotifyProgress(e.Value, 100, string.Format(Strings.UploadingFile, reportUploadFileProgressMessage ?? string.Empty));
        }

        private void UploadParameterValues()
        {

            // The strategy is kept in a property so Abort can reach it during the upload.
            IDeviceStrategyManager deviceStrategyManager = SystemManager.GetService<IDeviceStrategyManager>();
            ParameterSetUploadStrategy = deviceStrategyManager.GetStrategy<IParameterSetUpload>(Device);
            if (ParameterSetUploadStrategy == null || !ParameterSetUploadStrategy.HasParameterSetUpload)
            {
                throw new Exception(Strings.UploadErrorNoStrategy);
            }

            // Set only for the duration of the upload; the finally clears it even if the strategy
            // throws, so later reports do not carry this text.
            ProgressMessage = Strings.ReadingParameterValues;
            try
            {
                // While running, the strategy calls NotifyProgress and NotifyError on this object.
                ParameterValues = ParameterSetUploadStrategy.UploadParameterSet(this);
            }
            finally
            {
                ProgressMessage = null;
            }
        }

        private bool CheckConsistencyOfUserData(bool hasParameterisedSafetyOption)
        {
            var parameterManager = SystemManager.GetService<IIndexParameterManager>();
            var iSeriesMotecDeviceApplicationDataService = SystemManager.GetService<IISeriesMotecDeviceApplicationDataService>();

            // The first pass returns the ids it compared, so the safety pass does not compare the
            // same parameter twice.
            if (!ForEachDownloadableParameterValueSameEntryExistsInUserData(
                parameterManager, iSeriesMotecDeviceApplicationDataService,
                out var alreadyComparedParameters))
            {
                return false;
            }

            // in the current list of userdata are also all parameters included
            // but we are only interested in the safety parameters here

            if (hasParameterisedSafetyOption)
            {
                if (!ForEachSafetyEntryInUserDataSameValueWasReadFromParameter(
                    parameterManager, iSeriesMotecDeviceApplicationDataService,
                    alreadyComparedParameters))
                {
                    return false;
                }
            }

            return true;
        }

        private bool ForEachDownloadableParameterValueSameEntryExistsInUserData(IIndexParameterManager parameterManager, IISeriesMotecDeviceApplicationDataService iSeriesMotecDeviceApplicationDataService, out List<IndexId> alreadyComparedParameters)
        {
            alreadyComparedParameters = new List<IndexId>();
            // Stops at the first failing parameter, so this pass sends the handler at most one
            // message; parameters without an IndexId and non-downloadable ones are skipped.
            foreach (var singleReadParameterValue in ParameterValues)
            {
                var singleReadParameterId = singleReadParameterValue?.Parameter?.Id as IndexId;
                if (null != singleReadParameterId && singleReadParameterValue.Parameter.Attributes.IsDownloadable())
                {
                    // Checks if the entry exists in the userdata file and returns a byte-array
                    byte[] userDataEntryByteArray = UserDataFileModel.GetParameterDataBytes(singleReadParameterId);
                    // The message is best effort: a failure while formatting or sending it is
                    // ignored, and the result is still false.
                    if (null == userDataEntryByteArray)
                    {
                        try
                        {
                            var msg = string.Format(Strings.NoValueHasBeenSavedYetForThisParameter,
                                singleReadParameterValue.Parameter.FullName);
                            MessageHandler?.NotifyMessage(this, msg, false);
                        }
                        catch
                        { }

                        // An empty entry is a sign, that the application cannot work properly due to parameter entry is missing.
                        return false;
                    }

                    // Now some sanity-checks. The read parameter value (which is read from the device by our function) is compared
                    // against the value in the userdata file generated by the strategy
                    if (!ParameterEntriesAreIdentical(
                        parameterManager, iSeriesMotecDeviceApplicationDataService,
                        singleReadParameterValue, userDataEntryByteArray))
                    {
                        return false;
                    }
                    // Only parameters that passed are recorded, which is every checked one when
                    // the method returns true.
                    alreadyComparedParameters.Add(singleReadParameterId);
                }
            }
            return true;
        }

        private bool ForEachSafetyEntryInUserDataSameValueWasReadFromParameter(IIndexParameterManager parameterManager, IISeriesMotecDeviceApplicationDataService iSeriesMotecDeviceApplicationDataService, List<IndexId> alreadyComparedParameters)
        {
            // Works in the opposite direction from the first pass: it starts from the entries
            // stored in the user data file and looks for matching uploaded values.
            var safetyParameterIndices = GetSafetyParameterIndexList();
            foreach (var entry in UserDataFileModel.ParamDataEntries)
            {
                // Entries whose id is not in a safety menu, or that the first pass already
                // compared, are skipped.
                var id = new IndexId((int)entry.Index, (int)entry.SubIndex);
                if (safetyParameterIndices.Contains(id) && !alreadyComparedParameters.Contains(id))
                {
                    byte[] userDataEntryByteArray = UserDataFileModel.GetParameterDataBytes(id);
                    if (null != userDataEntryByteArray)
                    {
                        // here we are only interested in a safety parameter

                        // first look if exists
                        var parameter = parameterManager.GetIndexParameter(Device, id.Index, id.SubIndex);
                        if (null == parameter)
                        {
                            // The index is shown as four hex digits and the subindex as two
                            // decimal digits; index 0x2A0 with subindex 3 prints 02A0 and 03.
                            MessageHandler?.NotifyMessage(this, string.Format(Strings.SavedParameterSetContainsEntryForUnknownParameter,
                               id.Index.ToString("X4"), id.SubIndex.ToString("D2")), false);
                            return false;
                        }

                        // and if it was readed
                        var parameterValue = GetParameterValue(id);
                        if (null == parameterValue)
                        {
                            MessageHandler?.NotifyMessage(this, string.Format(Strings.SavedParameterSetContainsEntryForParameterWhichCouldNotBeRead,
                                id.Index.ToString("X4"), id.SubIndex.ToString("D2")), false);
                            return false;
                        }

                        // now check the entry in the userdata file with the read parameter value
                        if (!ParameterEntriesAreIdentical(
                            parameterManager, iSeriesMotecDeviceApplicationDataService,
                            parameterValue, userDataEntryByteArray))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private IList<IndexId> GetSafetyParameterIndexList()
        {
            var emptyResult = new List<IndexId>();

            // Every unavailable piece returns an empty list, in which case the safety pass
            // compares nothing.
            if (null == Device) return emptyResult;

            var device = Device;
            var lxdManager = SystemManager.GetService<ILxdDescriptionManager>();
            if (null == lxdManager) return emptyResult;

            var lxd = lxdManager.GetLxd(device);
            var subMenus = lxd?.Menu?.SubMenus;
            if (null == subMenus) return emptyResult;

            var parameterManager = SystemManager.GetService<IIndexParameterManager>();
            if (null == parameterManager) return emptyResult;

            var allParameters = parameterManager.GetIndexParameters(device);
            if (null == allParameters || 0 == allParameters.Count) return emptyResult;

            // Keyed by IndexId for fast lookup; SortedList.Add throws if two parameters share the
            // same IndexId.
            var allParametersByIndex = new SortedList<IndexId, IIndexParameter>();
            foreach (var parameter in allParameters)
            {
                if (parameter.Id is IndexId indexId)
                {
                    allParametersByIndex.Add(indexId, parameter);
                }
            }

            var indexList = new List<IndexId>();
            foreach (var lxdSubMenu in subMenus)
            {
                // Top-level menus match by name, case-insensitively through ToUpperInvariant; a
                // menu named Safety settings qualifies, and all of its submenus are then walked.
                if (lxdSubMenu?.Name != null &&
                    lxdSubMenu.Name.ToUpperInvariant().Contains("SAFETY"))
                {
                    GetReferencedParameters(allParametersByIndex, lxdSubMenu, indexList);
                }
            }
            return indexList;
        }

        /// <summary>
        /// Collects ids recursively into indexList, keeping each id once through the Contains
        /// check, which scans the list linearly.
        /// </summary>
        private static void GetReferencedParameters(SortedList<IndexId, IIndexParameter> allParametersByIndex, LXDSubMenu lxdSubMenu, IList<IndexId> indexList)
        {
            // add the objects of the enumeration, if a parameter exists with that index
            if (lxdSubMenu.Objects != null)
            {
                foreach (var lxdObject in lxdSubMenu.Objects)
                {
                    var indexId = new IndexId(lxdObject.Index, lxdObject.SubIndex);
                    if (allParametersByIndex.ContainsKey(indexId) &&
                        !indexList.Contains(indexId))
                    {
                        indexList.Add(indexId);
                    }
                }
            }
            if(lxdSubMenu.ObjectRanges != null)
            {
                foreach (var lxdObjectRange in lxdSubMenu.ObjectRanges)
                {
                    // A range covers every index from MinIndex to MaxIndex inclusive with
                    // subindexes 1 to 255, so a range of two indexes probes 510 ids; subindex 0 is
                    // never taken from a range.
                    for (int i = lxdObjectRange.MinIndex; i <= lxdObjectRange.MaxIndex; i++)
                    {
                        for (int j = 1; j<=255; j++)
                        {
                            var indexId = new IndexId(i, j);
                            if (allParametersByIndex.ContainsKey(indexId) &&
                                    !indexList.Contains(indexId))
                            {
                                indexList.Add(indexId);
                            }
                        }
                    }
                }
            }


            // and all its subMenus
            if (lxdSubMenu.SubMenus != null)
            {
                foreach (var subMenu in lxdSubMenu.SubMenus)
                {
                    // Submenus are walked whatever their names, because they already sit under a
                    // safety menu.
                    GetReferencedParameters(allParametersByIndex, subMenu, indexList);
                }
            }
        }

        private bool ParameterEntriesAreIdentical(IIndexParameterManager parameterManager, 
            IISeriesMotecDeviceApplicationDataService iSeriesMotecDeviceApplicationDataService, 
            IParameterValue singleReadParameterValue, byte[] userDataEntryByteArray)
        {
            if (null == singleReadParameterValue?.Parameter) return false;

            // The stored bytes are decoded with the parameter's own definition and wrapped in a
            // parameter value, so both sides are compared as device values rather than raw bytes.
            var userDataValue = iSeriesMotecDeviceApplicationDataService.GetValueObject(
                singleReadParameterValue.Parameter, userDataEntryByteArray);

            var userDataParameterValue = parameterManager.CreateParameterValue(
                singleReadParameterValue.Parameter, null, userDataValue);
            // Zero from CompareDeviceValue means equal; any other result counts as a difference.
            if (0 == userDataParameterValue.CompareDeviceValue(singleReadParameterValue))
            {
                return true;
            }


            try
            {
                // The unit gets a leading space and is used for both values; without a unit, both
                // values stay bare.
                var unitSuffix = string.Empty;
                if (singleReadParameterValue.Parameter.Unit != null)
                {
                    unitSuffix = " " + singleReadParameterValue.Parameter.Unit;
                }

                // Each side is shown as a decimal value with unit and as a hex device value;
                // formatting failures are ignored, and the result stays false.
                var msg = string.Format(Strings.SavedRawValueDiffersFromCurrentOne,
                    singleReadParameterValue.Parameter.FullName,
                    userDataParameterValue.GetFormattedValueText(NumberFormat.DecimalWithDefaultDecimalSeparator),
                    unitSuffix,
                    userDataParameterValue.GetFormattedDeviceValueText(NumberFormat.HexadecimalWithPrefix),
                    singleReadParameterValue.GetFormattedValueText(NumberFormat.DecimalWithDefaultDecimalSeparator),
                    unitSuffix,
                    singleReadParameterValue.GetFormattedDeviceValueText(NumberFormat.HexadecimalWithPrefix));
                MessageHandler?.NotifyMessage(this, msg, false);
            }
            catch
            { }
            return false;
        }

        private void EvaluatePortConfiguration(IIoLinkFunctionStrategy ioLinkFunctionStrategy, IDeviceCapabilities deviceCapabilities)
        {
            // Created on first use and then emptied, so entries from an earlier run never remain.
            if (null == IoLinkPortDataList)
            {
                IoLinkPortDataList = new IoLinkPortDataDictionary();
            }
            IoLinkPortDataList.Clear();

            // Terminals are numbered 1 to CountOfTerminals; a terminal without capabilities gets
            // no entry and is skipped later.
            for (int terminal = 1; terminal <= deviceCapabilities.CountOfTerminals; terminal++)
            {
                var terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(terminal);
                if (null != terminalCapabilities)
                {
                    // All port settings come from the parameter values uploaded earlier, looked up
                    // at the addresses named by the terminal capabilities; nothing is read from
                    // the device here.
                    var functionSelectionValue = Convert.ToInt32(GetParameterValue(terminalCapabilities.TerminalFunctionSelectionAddress).DeviceValue);
                    bool ioLinkIsActivated = ioLinkFunctionStrategy.FunctionSelectionUsesIoLink(null, terminal, functionSelectionValue);
                    uint configuredVendorId = Convert.ToUInt32(GetParameterValue(terminalCapabilities.ConfiguredVendorIdAddress).DeviceValue);
                    uint configuredDeviceId = Convert.ToUInt32(GetParameterValue(terminalCapabilities.ConfiguredDeviceIdAddress).DeviceValue);
                    uint currentVendorId = Convert.ToUInt32(GetParameterValue(terminalCapabilities.CurrentVendorIdAddress).DeviceValue);
                    uint currentDeviceId = Convert.ToUInt32(GetParameterValue(terminalCapabilities.CurrentDeviceIdAddress).DeviceValue);

                    uint validationMethodValue = Convert.ToUInt32(GetParameterValue(terminalCapabilities.ValidationMethodAddress).DeviceValue);
                    // Switching on a constant with when guards acts as an if-else chain over the
                    // raw value: 0 gives NoCheck, 1 gives TypeCompatible, and any other value
                    // gives Unknown.
                    IoLinkPortData.ValidationMethodSetting validationMethod = 0 switch
                    {
                        _ when validationMethodValue == 0 => IoLinkPortData.ValidationMethodSetting.NoCheck,
                        _ when validationMethodValue == 1 => IoLinkPortData.ValidationMethodSetting.TypeCompatible,
                        _ => IoLinkPortData.ValidationMethodSetting.Unknown
                    };

                    uint backupMethodValue = Convert.ToUInt32(GetParameterValue(terminalCapabilities.BackupMethodAddress).DeviceValue);
                    // Raw values 0, 1 and 2 map to NoDataStorage, BackupAndRestore and Restore;
                    // anything else is Unknown.
                    IoLinkPortData.BackupMethodSetting backupMethod = 0 switch
                    {
                        _ when backupMethodValue == 0 => IoLinkPortData.BackupMethodSetting.NoDataStorage,
                        _ when backupMethodValue == 1 => IoLinkPortData.BackupMethodSetting.BackupAndRestore,
                        _ when backupMethodValue == 2 => IoLinkPortData.BackupMethodSetting.Restore,
                        _ => IoLinkPortData.BackupMethodSetting.Unknown
                    };

                    uint revisionIdCheckValue = Convert.ToUInt32(GetParameterValue(terminalCapabilities.RevisionIdCheckAddress).DeviceValue);
                    // Only 0, 16 and 17 are recognized; for example, 17 gives Revision_1_1 and 18
                    // gives Unknown.
                    IoLinkPortData.RevisionIdSetting revisionIdSetting = 0 switch
                    {
                        _ when revisionIdCheckValue == 0 => IoLinkPortData.RevisionIdSetting.NoCheck,
                        _ when revisionIdCheckValue == 16 => IoLinkPortData.RevisionIdSetting.Revision_1_0,
                        _ when revisionIdCheckValue == 17 => IoLinkPortData.RevisionIdSetting.Revision_1_1,
                        _ => IoLinkPortData.RevisionIdSetting.Unknown
                    };

                    var portData = new IoLinkPortData(ioLinkIsActivated, configuredVendorId, configuredDeviceId,
                                                      currentVendorId, currentDeviceId,
                                                      validationMethod,
                                                      backupMethod, revisionIdSetting);

                    // Add cannot meet a duplicate, because the dictionary was cleared above and
                    // each terminal number occurs once in the loop.
                    IoLinkPortDataList.Add(terminal, portData);
                }
            }
        }

        private IParameterValue GetParameterValue(IndexId indexId)
        {
            // Linear search that returns the first value whose IndexId compares equal; null when
            // nothing was uploaded or no value matches.
            if (ParameterValues == null || ParameterValues.Count() == 0) return null;
            
            foreach (var singleReadParameterValue in ParameterValues)
            {
                if ((singleReadParameterValue?.Parameter?.Id as IndexId)?.CompareTo(indexId) == 0) return singleReadParameterValue;
            }
            return null;
        }

        private bool UploadIoLinkParameterValues(IIoLinkFunctionStrategy ioLinkFunctionStrategy, IDeviceCapabilities deviceCapabilities)
        {
            // Port settings must be evaluated first, since the loop below acts only on terminals
            // present in IoLinkPortDataList.
            EvaluatePortConfiguration(ioLinkFunctionStrategy, deviceCapabilities);

            var ioddManager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>();
            var ioLinkParameterCommunication = SystemManager.GetService<IIoLinkParameterCommunication2>();

            for (int terminalNumber = 1; terminalNumber <= deviceCapabilities.CountOfTerminals; terminalNumber++)
            {
                // Evaluates information from the device
                if (IoLinkPortDataList.TryGetValue(terminalNumber, out var portData))
                {
                    // must be active ioLinkchannel, 
                    // next must be connected device with same vendorId/deviceId as required by deviceApplication
                    
                    // Note:
                    // IO-link parameters can only be uploaded correctly,
                    // if exactly the presupposed IO-Link-Device is connected.
                    
                    if (portData.IolIsActivated)
                    {
                        // A vendor or device id of 0 is treated as no device connected; the port
                        // is reported and skipped without failing the run.
                        if (portData.CurrentVendorId == 0 || portData.CurrentDeviceId == 0)
                        {
                            MessageHandler?.NotifyMessage(this, string.Format(Strings.X30IoLinkActivatedButNoIoLinkDeviceConnected,
                                terminalNumber), true);
                        }
                        else
                        {
                            // The three message branches below only inform; the run continues with
                            // the next terminal.
                            var desc = ioddManager?.GetAssignedIodd(Device, terminalNumber);
                            if (null == desc?.Identifier)
                            {
                                var customization = SystemManager.GetService<ICustomization>();
                                var msg = string.Format(Strings.X30NoIoddForConnectedDevice,
                                    terminalNumber,
                                    customization.EasyStarter.Title,
                                    customization.PackageManager.Title);                               
                                MessageHandler?.NotifyMessage(this, msg, true);
                            }
                            else if (portData.CurrentVendorId != desc.Identifier.VendorId ||
                                     portData.CurrentDeviceId != desc.Identifier.DeviceId)
                            {
                                // Make sure that the connected device has the required vendorId/deviceId
                                MessageHandler?.NotifyMessage(this, string.Format(Strings.X30ConnectedIoLinkDeviceDoesNotMatchConfiguredOne,
                                    terminalNumber), true);
                            }
                            else if (portData.ValidationMethod == IoLinkPortData.ValidationMethodSetting.NoCheck ||
                                     (portData.ValidationMethod == IoLinkPortData.ValidationMethodSetting.TypeCompatible &&
                                      portData.ConfiguredVendorId == portData.CurrentVendorId &&
                                      portData.ConfiguredDeviceId == portData.CurrentDeviceId))
                            {
                                // Reached only when validation is off, or type-compatible with the
                                // configured ids equal to the connected ones; a port with an
                                // Unknown validation method is skipped silently. The description
                                // is recorded before the read, so it stays even if the read fails.
                                if (null == AssignedIoLinkDeviceDescriptions)
                                {
                                    AssignedIoLinkDeviceDescriptions = new IoLinkDeviceDescriptionDictionary();
                                }
                                AssignedIoLinkDeviceDescriptions.Add(terminalNumber, desc);

                                // only if assigned iodd found and matching the device
                                if (!UploadIoLinkParameterValues(terminalNumber, desc, ioLinkParameterCommunication))
                                {
                                    // A failed read on one port ends the loop; its error was
                                    // already registered by the inner method.
                                    return false;
                                }
                            }
                        }
                    }
                }

            }
            return true;
        }

        private bool UploadIoLinkParameterValues(int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, IIoLinkParameterCommunication2 ioLinkParameterCommunication)
        {
            // Parameters come from the description's menu at service level, so only parameters
            // that menu references are read.
            var ioLinkMenuManager = SystemManager.GetService<IIoLinkMenuManager>();
            var menu = ioLinkMenuManager.GetMenu(ioLinkDeviceDescription.FileInfo, Iodd.UserRole.ServiceLevel);
            var referencedIoLinkParameters = ioLinkMenuManager.GetReferencedParameters(menu, ioLinkDeviceDescription);
            var referencedIoLinkParameterList = referencedIoLinkParameters?.ToList();
            var smiParameter = ioLinkParameterCommunication?.GetSmiAccessParameter(Device);
            // With no referenced parameters or no SMI access parameter nothing is read, and the
            // port counts as done with true.
            if (null != referencedIoLinkParameters && referencedIoLinkParameterList.Any() && null != smiParameter)
            {
                ProgressMessage = string.Format(Strings.ReadingIoLinkParameterValues, terminalNumber);
                try
                {
                    // Progress goes to ReportIoLinkUploadProgress, which labels it with the
                    // per-terminal ProgressMessage set above.
                    var readBlockResult = ioLinkParameterCommunication.ReadBlock(referencedIoLinkParameterList,
                       smiParameter, terminalNumber, ioLinkDeviceDescription,
                       null, new Progress<Engineering.Infrastructure.ProgressNotification.Percentage>(ReportIoLinkUploadProgress),
                       responseWaitTime: 10);

                    bool uploadSucceeded = false;
                    if (null != readBlockResult)
                    {
                        // A NoResult condensed result counts as success. Otherwise one value read
                        // without SMI error is enough, and failed values add one message per
                        // terminal; for example, five results with one error succeed and send one
                        // message.
                        if (readBlockResult.CondensedResult == ReadBlockResult.CondensedResultValues.NoResult)
                        {
                            uploadSucceeded = true;
                        }
                        else if ((null != readBlockResult.ReadResultList) &&
                                 (0 < readBlockResult.ReadResultCount))
                        {
                            bool messageNotified = false;
                            foreach (var readResult in readBlockResult.ReadResultList)
                            {
                                if (null == readResult?.SmiAccessResult?.Error &&
                                    null != readResult?.ParameterValue)
                                {
                                    uploadSucceeded = true;
                                }
                                else if (!messageNotified)
                                {
                                    MessageHandler?.NotifyMessage(this, string.Format(
                                        Strings.SomeParameterValuesCouldNotBeReadFromIoLinkDevice, terminalNumber), false);
                                    messageNotified = true;
                                }
                            }
                        }
                    }

                    if (uploadSucceeded)
                    {
                        // The return information is assigned to terminalNumber
                        // and later on transferred to the deviceApplicationFile.

                       if (null == IoLinkParameterReadBlockResults)
                        {
                            IoLinkParameterReadBlockResults = new ReadBlockResultDictionary();
                        }
                        // Stored under the terminal number; the dictionary was cleared in Execute
                        // and each terminal is read once, so Add meets no duplicate.
                        IoLinkParameterReadBlockResults.Add(terminalNumber, readBlockResult);
                    }
                    else
                    {
                        // Registered as an error, so HasUploadErrors is set even though Execute
                        // ends this run through DoNotReportException.
                        NotifyError(string.Format(Strings.UploadingParameterValuesFromIoLinkDeviceFailed, terminalNumber));
                        return false;
                    }
                }
                finally
                {
                    // Cleared even when ReadBlock throws, so the terminal text does not leak into
                    // later progress reports.
                    ProgressMessage = null;
                }
            }

            return true;
        }

        private void ReportIoLinkUploadProgress(Percentage percentage)
        {
            // Percent of 100 with the current terminal text, or empty text once ProgressMessage
            // has been cleared.
            NotifyProgress(percentage.Value, 100, ProgressMessage ?? string.Empty);
        }
    }
}
