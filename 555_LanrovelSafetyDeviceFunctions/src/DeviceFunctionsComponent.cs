namespace Lanrovel.Safety.DeviceFunctions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using DeviceFunctions.Verification;
    using Events;
    using Integration.Adapters;
    using Model;
    using NLog;
    using Prism.Events;
    using Services;

    /// <summary>
    /// Implementation of the <see cref="DeviceFunctionsComponent"/> component.
    /// </summary> 
    public class DeviceFunctionsComponent : IDeviceFunctions
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger("DeviceFunctions");

        /// <summary>
        /// The name of the verification strategy used for address verification (<seealso cref="P:AddressVerificationStrategies"/>).
        /// </summary>
        private const string AddressVerificationStrategyName = "AddressVerification";

        /// <summary>
        /// The name of the verification strategy used for parameterset release (<seealso cref="P:ParametersetReleaseStrategies"/>).
        /// </summary>
        private const string ParametersetReleaseStrategyName = "ParametersetRelease";

        /// <summary>
        /// The name of the verification strategy used for safety encoder confirmation (<seealso cref="P:SafetyEncoderVerificationStrategies"/>).
        /// </summary>
        private const string SafetyEncoderVerificationStrategyName = "SafetyEncoderVerification";

        /// <summary>
        /// The name of the verification strategy used for restart acknowledge (<seealso cref="P:RestartAcknowledgeStrategies"/>).
        /// </summary>
        private const string RestartAcknowledgeStrategyName = "RestartAcknowledge";

        /// <summary>
        /// The name of the verification strategy used for reset error acknowledge (<seealso cref="P:ResetErrorAcknowledgeStrategies"/>).
        /// </summary>
        private const string ResetErrorAcknowledgeStrategyName = "ResetErrorAcknowledge";

        /// <summary>
        /// The device transfer strategy which is used as default strategy in this component.
        /// </summary>
        internal IDeviceTransfer deviceTransfer;

        /// <summary>
        /// The event aggregator which provides different events to inform about for example transfer operations.
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>Initializes a new instance of the <see cref="DeviceFunctionsComponent"/> class.</summary>
        /// <param name="eventAggregator">The event aggregator service.</param>
        /// <param name="transfermanager">The transfer manager service.</param>
        /// <param name="parametersetmanager">The parameterset serializer service.</param>
        /// <param name="devicecommunication">The device communication service.</param>
        /// <param name="descriptionmanager">The description manager service.</param>
        /// <param name="commonsettings">The common settings service.</param>
        /// <param name="parametermanager">The safety parameter manager service.</param>
        /// <param name="addressverificationstrategies">List of address verification strategies.</param>
        /// <param name="parametersetreleasestrategies">List of parameterset release strategies.</param>
        /// <param name="safetyencoderverificationstrategies">List of safety encoder verification strategies.</param>
        /// <param name="restartacknowledgestrategies">List of restart acknowledge strategies.</param>
        /// <param name="reseterroracknowledgestrategies">List of reset error acknowledge strategies.</param>
        public DeviceFunctionsComponent(
            IEventAggregator eventAggregator,
            ITransferManager transfermanager,
            IParametersetManager parametersetmanager,
            IDeviceCommunication devicecommunication,
            IDescriptionManager descriptionmanager,
            ICommonSettings commonsettings,
            ISafetyParameterManager parametermanager,
            IEnumerable<IAddressConfirmationStrategy> addressverificationstrategies,
            IEnumerable<IParametersetReleaseStrategy> parametersetreleasestrategies,
            IEnumerable<ISafetyEncoderConfirmationStrategy> safetyencoderverificationstrategies,
            IEnumerable<IRestartAcknowledgeStrategy> restartacknowledgestrategies,
            IEnumerable<IResetErrorAcknowledgeStrategy> reseterroracknowledgestrategies)
        {
            // Arguments are stored without null checks. A null strategy collection only fails
            // later, when a lookup enumerates it.
            this.ResetErrorAcknowledgeStrategies = reseterroracknowledgestrategies;
            this.RestartAcknowledgeStrategies = restartacknowledgestrategies;
            this.SafetyEncoderVerificationStrategies = safetyencoderverificationstrategies;
            this.ParametersetReleaseStrategies = parametersetreleasestrategies;
            this.AddressVerificationStrategies = addressverificationstrategies;
            this.ParameterManager = parametermanager;
            this.CommonSettings = commonsettings;
            this.DescriptionManager = descriptionmanager;
            this.DeviceCommunication = devicecommunication;
            this.ParametersetManager = parametersetmanager;
            this.TransferManager = transfermanager;
            this.eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Gets or sets the transfer manager.
        /// </summary>
        /// <value>
        /// The transfer manager.
        /// </value>
        internal ITransferManager TransferManager { get; set; }

        /// <summary>
        /// Gets or sets the parameterset manager.
        /// </summary>
        /// <value>
        /// The parameterset manager.
        /// </value>
        internal IParametersetManager ParametersetManager { get; set; }

        /// <summary>
        /// Gets or sets the device communication.
        /// </summary>
        /// <value>
        /// The device communication.
        /// </value>
        internal IDeviceCommunication DeviceCommunication { get; set; }

        /// <summary>
        /// Gets or sets the description manager.
        /// </summary>
        /// <value>
        /// The description manager.
        /// </value>
        internal IDescriptionManager DescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the common settings.
        /// </summary>
        /// <value>
        /// The common settings.
        /// </value>
        internal ICommonSettings CommonSettings { get; set; }

        /// <summary>
        /// Gets or sets the safety parameter manager.
        /// </summary>
        /// <value>
        /// The safety parameter manager.
        /// </value>
        internal ISafetyParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Gets or sets the address verification strategies.
        /// </summary>
        /// <value>
        /// The address verification strategies.
        /// </value>
        internal IEnumerable<IAddressConfirmationStrategy> AddressVerificationStrategies { get; set; }

        /// <summary>
        /// Gets or sets the parameterset release strategies.
        /// </summary>
        /// <value>
        /// The parameterset release strategies.
        /// </value>
        internal IEnumerable<IParametersetReleaseStrategy> ParametersetReleaseStrategies { get; set; }

        /// <summary>
        /// Gets or sets the safety encoder verification strategies.
        /// </summary>
        /// <value>
        /// The safety encoder verification strategies.
        /// </value>
        internal IEnumerable<ISafetyEncoderConfirmationStrategy> SafetyEncoderVerificationStrategies { get; set; }

        /// <summary>
        /// Gets or sets the restart acknowledge strategies.
        /// </summary>
        /// <value>
        /// The restart acknowledge strategies.
        /// </value>
        internal IEnumerable<IRestartAcknowledgeStrategy> RestartAcknowledgeStrategies { get; set; }

        /// <summary>
        /// Gets or sets the reset error acknowledge strategies.
        /// </summary>
        /// <value>
        /// The reset error acknowledge strategies.
        /// </value>
        internal IEnumerable<IResetErrorAcknowledgeStrategy> ResetErrorAcknowledgeStrategies { get; set; }

        /// <summary>
        /// Gets the current device transfer strategy, if exists.
        /// </summary>
        private IDeviceTransfer DeviceTransfer
        {
            // The transfer strategy is created lazily on first access and cached in the field. If
            // the transfer manager returns null, the next access tries again. Once a strategy is
            // cached, it is never replaced, even if the safety option description changes later.
            get
            {
                // Check whether the transfer manager is initialized and the strategy has not been created yet
                if (this.TransferManager != null && this.DescriptionManager != null && this.deviceTransfer == null)
                {
                    // The strategy is chosen from the description manager's current safety option
                    // description. Both services must be set before the first access, otherwise
                    // this property returns null and every public operation that checks it fails
                    // with InvalidInput.
                    this.deviceTransfer = this.TransferManager.GetTransferStrategy(this.DescriptionManager.SafetyOptionDescription);
                }

                // Return the transfer strategy if existing
                return this.deviceTransfer;
            }
        }

        /// <summary>
        /// Gets or sets the password manager.
        /// </summary>
        /// <value>
        /// The password manager.
        /// </value>
        public IPasswordManager PasswordManager { get; set; }

        /// <summary>
        /// Gets or sets the dialog factory.
        /// </summary>
        /// <value>
        /// The dialog factory.
        /// </value>
        public IDialogFactory DialogFactory { get; set; }

        /// <summary>
        /// Gets or sets the adapter controller.
        /// </summary>
        /// <value>
        /// The adapter controller.
        /// </value>
        public IAdapterController AdapterController { get; set; }

        /// <summary>Transfers the parameterset to the device.</summary>
        /// <returns>The result of the operation.</returns>
        /// <param name="parameterset">The parameterset dump.</param>
        public OperationResult<Checksum> TransferParametersetToDevice(ReadOnlyCollection<IParameterValue> parameterset)
        {
            // Validates the whether the crucial services are available and given arguments are valid
            if (this.ParametersetManager == null || this.DeviceTransfer == null || parameterset == null || parameterset.Count == 0)
            {
                return new OperationResult<Checksum>(false, null, Resource.InvalidInput);
            }

            OperationResult<Checksum> result = null;
            var isParametersetError = false;
            try
            {
                using (var stream = new MemoryStream())
                {
                    // saving the parameterset first to a memory stream
                    var saveResult = this.ParametersetManager.Save(stream, parameterset);
                    if (saveResult.Success == false)
                    {
                        result = new OperationResult<Checksum>(false, null, saveResult.Message);
                        // Returning here still runs the finally block, so subscribers see a failed
                        // download even though nothing was sent to the device.
                        return result;
                    }

                    // init transferstart result
                    result = this.DeviceTransfer.DownloadParameterset(stream);
                    // This starts as success so that devices without a release strategy still
                    // reach EnableParameterset after a successful download.
                    var verificationResult = new OperationResult(true);
                    if (result.Success)
                    {
                        var engineeringObject = this.CommonSettings.DeviceInformation.EngineeringDevice;

                        // check whether parameterset release should and can be performed after downloading the parameterset
                        if (this.IsParametersetReleaseSupported(engineeringObject))
                        {
                            // get valid verification parameters
                            var verificationParameters = this.GetParametersetReleaseParameters(engineeringObject);

                            // start parameterset release
                            this.StartReleaseParameterset(engineeringObject, null);

                            // release the parameterset using the verification parameters
                            verificationResult = this.ReleaseParameterset(engineeringObject, verificationParameters);
                        }
                    }

                    // finalize parameterset download against slave
                    if (result.Success && verificationResult.Success)
                    {
                        // The enable call's return value is not inspected. The method result stays
                        // the one from DownloadParameterset.
                        this.DeviceTransfer.EnableParameterset();
                    }
                }
            }
            catch (OnlineCommunicationException ex)
            {
                // Only OnlineCommunicationException is converted into a failed result here. Any
                // other exception propagates to the caller after the event is published.
                Logger.Trace(ex.ToString());
                if (ex.ExceptionType == OnlineExceptionType.ParametersetError)
                {
                    // The flag lets event subscribers tell a rejected parameterset apart from
                    // other communication failures. Both cases still produce a failed result.
                    isParametersetError = true;
                }

                // logging is done in called layer
                result = new OperationResult<Checksum>(false, null, ex.Message) { InnerException = ex };
            }
            finally 
            {
                // This runs on every exit from the try block, including the early return after a
                // failed save. So a TransferCompletedEvent for Download is always published. When
                // an exception other than OnlineCommunicationException escapes, result may still
                // be null, and the null-conditional chain then reports failure instead of throwing
                // inside finally.
                this.eventAggregator.GetEvent<TransferCompletedEvent>().Publish(new TransferEventArgs(result?.Success ?? false, TransferOperation.Download, isParametersetError));
            }

            return result;
        }

        /// <summary>Transfers the parameterset from the device.</summary>
        /// <returns>The result of the operation.</returns>
        /// <param name="parameterset">The parameterset dump.</param>
        public OperationResult TransferParametersetFromDevice(IList<IParameterValue> parameterset)
        {
            if (this.ParametersetManager == null || this.DeviceTransfer == null || parameterset == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            // The default is a failed result, so a load that never runs still reports failure in
            // the Upload event.
            OperationResult<IParametersetDump> result = new OperationResult<IParametersetDump>(false, null);
            using (var memoryStream = new MemoryStream())
            {
                var uploadresult = this.DeviceTransfer.UploadParameterset(memoryStream);
                if (uploadresult.Success)
                {
                    result = this.ParametersetManager.Load(memoryStream);
                    if (result.Success && result.ResultObject != null)
                    {
                        foreach (var parameterValue in result.ResultObject.ParameterValues)
                        {
                            // Values are appended to the caller's list, which is not cleared
                            // first. A list that already holds values ends up with both the old
                            // and the new entries.
                            parameterset.Add(parameterValue);
                        }
                    }
                    else if (result.ResultObject == null)
                    {
                        // A missing dump is always reported as a failure. The loader's message is
                        // kept when one exists; otherwise InvalidInput is used. A failed load that
                        // still returns a dump keeps the loader's own failed result, and nothing
                        // is appended.
                        result = new OperationResult<IParametersetDump>(false, null, string.IsNullOrEmpty(result.Message) ? Resource.InvalidInput : result.Message);
                    }
                }
                else
                {
                    // An upload failure returns the transfer's own result directly. This path
                    // skips the Upload TransferCompletedEvent, unlike the load paths below.
                    return uploadresult;
                }
            }

            // inform about the completed parameterset upload
            this.eventAggregator.GetEvent<TransferCompletedEvent>().Publish(new TransferEventArgs(result.Success, TransferOperation.Upload));
            return result;
        }

        /// <summary>
        /// This method verifies whether currently connected device is supporting the parameter set's version.
        /// currently for S300V3 and above devices.
        /// </summary>
        /// <param name="parameterSet">parameter set</param>
        /// <returns>true if device supports the version.</returns>
        public OperationResult<bool> VerifyParameterSetVersion(ReadOnlyCollection<IParameterValue> parameterSet)
        {
            if (this.ParametersetManager == null || this.DeviceTransfer == null || parameterSet == null || parameterSet.Count == 0)
            {
                return new OperationResult<bool>(false, false, Resource.InvalidInput);
            }

            OperationResult<bool> result = null;

            var downloadresult = this.DeviceTransfer.VerifyParameterSetVersion(parameterSet);
            // A null or failed check means the version could not be determined at all. The result
            // is unsuccessful, and the transfer's message, if any, is passed on.
            if (downloadresult == null || !downloadresult.Success)
            {
                result = new OperationResult<bool>(false, false, downloadresult?.Message);
                return result;
            }

            // A completed check with a false answer is reported as a successful operation with the
            // value false and a VersionMismatch message. Callers must read ResultObject, not only
            // Success, to detect an unsupported version.
            if (!downloadresult.ResultObject)
            {
                result = new OperationResult<bool>(true, false, Resource.VersionMismatch);
            }
            else
            {
                result = new OperationResult<bool>(true, true);
            }

            return result;
        }

        /// <summary>Sets the download password.</summary>
        /// <param name="password">The password.</param>
        /// <returns>Indicates whether the operation was perfomed correcly.</returns>
        public OperationResult SetDownloadPassword(string password)
        {
            if (this.DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            return this.DeviceTransfer.SetDownloadPassword(password);
        }

        /// <summary>Verifies the download password.</summary>
        /// <param name="password">The password.</param>
        /// <param name="verifyDefaultPassword">Indicates whether the upload mask password is checked.</param>
        /// <returns>Indicates whether the operation was perfomed correcly.</returns>
        public OperationResult VerifyDownloadPassword(string password, bool verifyDefaultPassword)
        {
            if (this.DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            return this.DeviceTransfer.VerifyDownloadPassword(password, verifyDefaultPassword);
        }

        /// <summary>Verifies the download password.</summary>
        /// <param name="passwordHash">The password hash.</param>
        /// <returns>Indicates whether the operation was perfomed correcly.</returns>
        public OperationResult VerifyDownloadPassword(byte[] passwordHash)
        {
            if (this.DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            return this.DeviceTransfer.VerifyDownloadPassword(passwordHash);
        }

        /// <summary>
        /// Validates whether the connected module matches the required supported module.
        /// </summary>
        /// <param name="parametersetModuleId">The parameter set module id.</param>
        /// <returns>true if validation success</returns>
        public OperationResult<ushort> ValidateModuleId(ushort parametersetModuleId)
        {
            if (this.DeviceTransfer == null)
            {
                // Zero is only a placeholder module id on failure and must not be read when
                // Success is false.
                return new OperationResult<ushort>(false, 0, Resource.InvalidInput);
            }

            OperationResult<ushort> moduleResult;

            try
            {
                // verify device modeule and project module id
                moduleResult = this.DeviceTransfer.ValidateSafetyOptionModuleId(parametersetModuleId);
            }
            catch (OnlineCommunicationException ex)
            {
                Logger.Trace(ex.ToString());
                return new OperationResult<ushort>(false, 0, ex.Message) { InnerException = ex };
            }

            return moduleResult;
        }

        /// <summary>
        /// Queries whether a download password is required.
        /// </summary>
        public bool IsDownloadPasswordRequired => this.DeviceTransfer != null && this.DeviceTransfer.IsParametersetPersistent;

        /// <summary>
        /// Queries whether the I-Series device supports safety address checks.
        /// </summary>
        public bool HasSafetyAddressValidation => this.DeviceTransfer != null && this.DeviceTransfer.HasSafetyAddressValidation;

        /// <summary>
        /// Activates the I-Series optical tracking.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult ActivateOpticalTracking(object engineeringDevice)
        {
            // DeviceCommunication and its adapter controller must be set. Only a missing
            // communication adapter is turned into a failed result.
            var communicationAdapter = this.DeviceCommunication.AdapterController.GetAdapter<ICommunicationAdapter>();
            if (communicationAdapter == null)
            {
                return new OperationResult(false, Resource.CommunicationAdapterNotAvailable);
            }

            var communicationResult = communicationAdapter.ActivateOpticalTracking(engineeringDevice);
            // The adapter's result is copied into an OperationResult, keeping only its success
            // flag and error message.
            return new OperationResult(communicationResult.Success, communicationResult.ErrorMessage);
        }

        /// <summary>
        /// Deactivates the I-Series optical tracking.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>The operation result object.</returns>
        public OperationResult DeactivateOpticalTracking(object engineeringDevice)
        {
            var communicationAdapter = this.DeviceCommunication.AdapterController.GetAdapter<ICommunicationAdapter>();
            if (communicationAdapter == null)
            {
                return new OperationResult(false, Resource.CommunicationAdapterNotAvailable);
            }

            var communicationResult = communicationAdapter.DeactivateOpticalTracking(engineeringDevice);
            return new OperationResult(communicationResult.Success, communicationResult.ErrorMessage);
        }

        /// <summary>
        /// Determines whether the address confirmation is supported for the specified engineering device.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>
        ///   <c>true</c> if the address confirmation is supported for the specified engineering device; otherwise, <c>false</c>.
        /// </returns>
        public bool IsAddressConfirmationSupported(object engineeringDevice)
        {
            return this.GetAddressConfirmationStrategy(engineeringDevice) != null;
        }

        /// <summary>
        /// Starts the address confirmation.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <param name="cancelCallback">The cancel callback.</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">engineeringDevice</exception>
        public OperationResult StartSafetyAddressConfirmation(object engineeringDevice, Action cancelCallback)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetAddressConfirmationStrategy(engineeringDevice);
            return strategy == null ? new OperationResult(false, Resource.AddressVerificationNotSupported) : strategy.StartSafetyAddressConfirmation(engineeringDevice, cancelCallback);
        }

        /// <summary>
        /// Cancels the address confirmation.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">engineeringDevice</exception>
        public OperationResult CancelSafetyAddressConfirmation(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetAddressConfirmationStrategy(engineeringDevice);
            return strategy == null ? new OperationResult(false, Resource.AddressVerificationNotSupported) : strategy.CancelSafetyAddressConfirmation(engineeringDevice);
        }

        /// <summary>
        /// Confirms the address of the safety component specified by serial number and safety address.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <param name="parameters">parameters used to confirm the safety address</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if engineeringDevice is null.</exception>
        public OperationResult ConfirmSafetyAddress(object engineeringDevice, IVerificationParameters parameters)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            // Argument checks run before the connection check. A missing serial number or safety
            // address is reported as an argument failure even when the device is offline.
            if (string.IsNullOrWhiteSpace(parameters.SerialNumber) || parameters.SafetyAddress.HasValue == false)
            {
                return new OperationResult(false, Resource.AddressVerificationArgumentFailure);
            }

            // Offline devices are rejected before the strategy lookup, so an offline device
            // without a strategy reports the connection error, not the unsupported one.
            if (this.DeviceCommunication.GetConnectionState(engineeringDevice) != ConnectionState.Online)
            {
                return new OperationResult(false, Resource.ErrorConnectionStateOffline);
            }

            var strategy = this.GetAddressConfirmationStrategy(engineeringDevice);
            // Reading SafetyAddress.Value here cannot throw, because HasValue was checked above.
            return strategy == null ? new OperationResult(false, Resource.AddressVerificationNotSupported) : strategy.ConfirmSafetyAddress(engineeringDevice, parameters.SerialNumber, parameters.SafetyAddress.Value, parameters.AxisType);
        }

        /// <summary>
        /// Verify safety componenet address in I-Series.
        /// </summary>
        /// <returns>The safety address pair from the connected I-Series component device.</returns>
        public OperationResult<SafetyAddressPair> VerifySafetyAddressISeries()
        {
            if (this.DeviceTransfer == null)
            {
                // The (0, 0) pair only fills the result on failure and is not a real address pair.
                return new OperationResult<SafetyAddressPair>(false, new SafetyAddressPair(0, 0), Resource.InvalidInput);
            }

            try
            {
                // Validate the safety address using device transfer strategy
                return this.DeviceTransfer.ValidateSafetyAddress();
            }
            catch (Exception ex)
            {
                Logger.Trace(ex.ToString());
                return new OperationResult<SafetyAddressPair>(false, new SafetyAddressPair(0, 0), ex.Message) { InnerException = ex };
            }
        }

        /// <summary>
        /// Gets the user inputs needed to confirm the address of the safety component.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>Parameters that hold the actual values needed and the validation rules.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if engineeringDevice is null.</exception>
        public IVerificationParameters GetAddressVerificationParameters(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetAddressConfirmationStrategy(engineeringDevice);

            // By convention, the current safety address shall be the initial value if supported by the strategy
            return strategy == null ? new VerificationParameters(string.Empty, this.GetProjectSafetyAddress()) : strategy.GetAddressConfirmationParameters(engineeringDevice);
        }

        /// <summary>
        /// Determines whether is parameterset release supported for the specified engineering device.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>
        ///   <c>true</c> if the parameterset release is supported for the specified engineering device; otherwise, <c>false</c>.
        /// </returns>
        public bool IsParametersetReleaseSupported(object engineeringDevice)
        {
            return this.GetParametersetReleaseStrategy(engineeringDevice) != null;
        }

        /// <summary>
        /// Starts the parameterset release.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <param name="cancelCallback">The cancel callback.</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">engineeringDevice</exception>
        public OperationResult StartReleaseParameterset(object engineeringDevice, Action cancelCallback)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetParametersetReleaseStrategy(engineeringDevice);
            return strategy == null ? new OperationResult(false, Resource.AddressVerificationNotSupported) : strategy.StartReleaseParameterset(engineeringDevice, cancelCallback);
        }

        /// <summary>
        /// Cancels the parameterset release.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">engineeringDevice</exception>
        public OperationResult CancelReleaseParameterset(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetParametersetReleaseStrategy(engineeringDevice);
            return strategy == null ? new OperationResult(false, Resource.AddressVerificationNotSupported) : strategy.CancelReleaseParameterset(engineeringDevice);
        }

        /// <summary>
        /// Releases a parameterset at the safety component specified by serial number and parameterset checksum.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <param name="parameters">parameters used to confirm the parameterset release</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if engineeringDevice is null.</exception>
        public OperationResult ReleaseParameterset(object engineeringDevice, IVerificationParameters parameters)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            // Release requires both a serial number and a checksum. A safety address is not needed
            // for this operation.
            if (string.IsNullOrWhiteSpace(parameters.SerialNumber) || parameters.ParametersetChecksum == null)
            {
                return new OperationResult(false, Resource.ParametersetReleaseArgumentFailure);
            }

            if (this.DeviceCommunication.GetConnectionState(engineeringDevice) != ConnectionState.Online)
            {
                return new OperationResult(false, Resource.ErrorConnectionStateOffline);
            }

            var strategy = this.GetParametersetReleaseStrategy(engineeringDevice);
            // A missing strategy at this point reports ParametersetReleaseArgumentFailure, the
            // same message used for missing arguments.
            return strategy == null ? new OperationResult(false, Resource.ParametersetReleaseArgumentFailure) : strategy.ReleaseParameterset(engineeringDevice, parameters.SerialNumber, parameters.ParametersetChecksum, parameters.AxisType);
        }

        /// <summary>
        /// Gets the user inputs needed to release a parameterset on the I-Series device.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>Parameters that hold the actual values needed and the validation rules.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if engineeringDevice is null.</exception>
        public IVerificationParameters GetParametersetReleaseParameters(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetParametersetReleaseStrategy(engineeringDevice);

            if (strategy == null)
            {
                // Null here means the device has no release strategy. Callers must check for null
                // or call IsParametersetReleaseSupported first.
                return null;
            }
            else
            {
                var verificationParameters = strategy.GetParametersetReleaseParameters(engineeringDevice);
                // The strategy's parameters are copied into a new VerificationParameters holding
                // only the serial number, checksum and axis type. Any other members of the
                // strategy's object are not carried over.
                verificationParameters = new VerificationParameters(verificationParameters.SerialNumber, verificationParameters.ParametersetChecksum, verificationParameters.AxisType);
                return verificationParameters;
            }
        }

        /// <summary>
        /// Reads the dynamic error file from the connected safety component.
        /// </summary>
        /// <returns>
        /// A list of safety errors.
        /// </returns>
        public OperationResult<IEnumerable<SafetyError>> ReadErrorFile()
        {
            if (this.DeviceTransfer == null)
            {
                // An empty list is returned on failure, so callers can enumerate the result
                // without a null check.
                return new OperationResult<IEnumerable<SafetyError>>(false, new List<SafetyError>(), Resource.InvalidInput);
            }

            // The stream is disposed when this method returns, so it only serves as a buffer for
            // the transfer call.
            using (var stream = new MemoryStream())
            {
                return this.deviceTransfer.ReadErrorFile(stream);
            }
        }

        /// <summary>
        /// Decode the safety checksum.
        /// </summary>
        /// <param name="checksum">safety checksum value.</param>
        /// <returns>Returns the decoded safety checksum string. (like switch-off-pathes S1-<![CDATA[>]]>S2-<![CDATA[>]]>S3-<![CDATA[>]]>S4, etc.).</returns>
        public Checksum DecodeChecksum(Checksum checksum)
        {
            return this.DeviceTransfer.DecodeChecksum(checksum);
        }

        /// <summary>
        /// Finalizes device transfer.
        /// </summary>
        /// <param name="confirmDownload">flag to indicate transfer confirmation.</param>
        /// <param name="retryRequestRejected">flag to indicate whether total transfer timeout should be extended (TAmax = ∞).</param>
        /// <returns>OperationResult with information of the operation status.</returns>
        public OperationResult FinalizeTransferToDevice(bool confirmDownload, bool retryRequestRejected)
        {
            if (this.DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            try
            {
                // FinalizeDownload returns nothing, so success means only that no exception was
                // thrown.
                this.DeviceTransfer.FinalizeDownload(confirmDownload, retryRequestRejected);
            }
            catch (OnlineCommunicationException onlineException)
            {
                // The log line appends the exception's Code, SubCode and Value after its text.
                Logger.Trace($"{onlineException.ToString()}{onlineException.Code} {onlineException.SubCode} {onlineException.Value}");
                return new OperationResult(false, onlineException.Message) { InnerException = onlineException };
            }
            catch (NotSupportedException notSupportedException)
            {
                // Only the stack trace is logged for NotSupportedException, so the message reaches
                // the caller only through the result.
                Logger.Trace(notSupportedException.StackTrace);
                return new OperationResult(false, notSupportedException.Message);
            }

            return new OperationResult(true);
        }

        /// <summary>
        /// Verifies the safety component device service state.
        /// </summary>
        /// <param name="isDoubleAxis">if set to <c>true</c> a double axis.</param>
        /// <returns>OperationResult with information of the operation status.</returns>
        public OperationResult VerifyDeviceServiceState(bool isDoubleAxis)
        {
            if (this.DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            bool deviceReachable = false;

            try
            {
                // The result's Success mirrors whether the device is reachable in service state. A
                // plain false is returned with no message.
                deviceReachable = this.DeviceTransfer.VerifyDeviceServiceState(isDoubleAxis);
            }
            catch (OnlineCommunicationException onlineException)
            {
                Logger.Trace($"{onlineException.ToString()}{onlineException.Code} {onlineException.SubCode} {onlineException.Value}");
                return new OperationResult(false, onlineException.Message) { InnerException = onlineException };
            }
            catch (NotSupportedException notSupportedException)
            {
                Logger.Trace(notSupportedException.StackTrace);
                return new OperationResult(false, notSupportedException.Message) { InnerException = notSupportedException };
            }

            return new OperationResult(deviceReachable);
        }

        /// <summary>
        /// Sets the safety component device into Service state.
        /// </summary>
        /// <returns>OperationResult with information of the operation status.</returns>
        public OperationResult SetDeviceIntoServiceState()
        {
            if (this.DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            OperationResult result;

            try
            {
                // Only communication exceptions are converted. Whatever the transfer returns is
                // passed through unchanged.
                result = this.DeviceTransfer.SetDeviceIntoServiceState();
            }
            catch (OnlineCommunicationException ex)
            {
                Logger.Trace(ex.ToString());

                // logging is done in called layer
                return new OperationResult(false, ex.Message) { InnerException = ex };
            }

            return result;
        }

        /// <summary>
        /// Sets the safety component device state (Operate, Service).
        /// This is done by writing to Parameter 1002h (Residual safe current time).
        /// </summary>
        /// <param name="state">Operation State</param>
        /// <returns>OperationResult with information of the operation status.</returns>
        public OperationResult SetDeviceState(bool state)
        {
            if (this.DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            OperationResult result;

            try
            {
                // The meaning of the flag is defined by the transfer strategy. This method only
                // forwards it and turns communication exceptions into failed results.
                result = this.DeviceTransfer.SetDeviceState(state);
            }
            catch (OnlineCommunicationException ex)
            {
                Logger.Trace(ex.ToString());

                // logging is done in called layer
                return new OperationResult(false, ex.Message) { InnerException = ex };
            }

            return result;
        }

        /// <summary>
        /// Reset the parameterset on the connected safety component.
        /// </summary>
        /// <returns>OperationResult with information of the operation status.</returns>
        public OperationResult ResetParameterset()
        {
            if (this.DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            OperationResult result;

            try
            {
                // This is a plain pass-through to the transfer strategy, with communication
                // exceptions turned into failed results.
                result = this.DeviceTransfer.ResetParameterset();
            }
            catch (OnlineCommunicationException ex)
            {
                Logger.Trace(ex.ToString());

                // logging is done in called layer
                return new OperationResult(false, ex.Message) { InnerException = ex };
            }

            return result;
        }

        /// <summary>
        /// Stops the background communication and prevents any further communication.
        /// </summary>
        /// <returns>OperationResult with information of the operation status.</returns>
        public OperationResult StopBackgroundCommunication()
        {
            // Passes this component to the communication service. A missing service and a failed
            // stop both collapse into OperationFailed, and the underlying message is discarded.
            return (this.DeviceCommunication != null && this.DeviceCommunication.StopBackgroundCommunication(this).Success) ? new OperationResult(true) : new OperationResult(false, Resource.OperationFailed);
        }

        /// <summary>
        /// Restarts the background communication and allows any further communication.
        /// </summary>
        /// <returns>OperationResult with information of the operation status.</returns>
        public OperationResult RestartBackgroundCommunication()
        {
            // Uses the same failure mapping as StopBackgroundCommunication. The underlying message
            // is not kept.
            return (this.DeviceCommunication != null && this.DeviceCommunication.RestartBackgroundCommunication(this).Success) ? new OperationResult(true) : new OperationResult(false, Resource.OperationFailed);
        }

        /// <summary>
        /// Determines whether safety encoder confirmation is supported for the specified engineering device.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>
        ///   <c>true</c> if the safety encoder confirmation is supported for the specified engineering device; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSafetyEncoderConfirmationSupported(object engineeringDevice)
        {
            return this.GetSafetyEncoderConfirmationStrategy(engineeringDevice) != null;
        }

        /// <summary>
        /// Starts the safety encoder confirmation.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <param name="cancelCallback">The cancel callback.</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">engineeringDevice</exception>
        public OperationResult StartSafetyEncoderConfirmation(object engineeringDevice, Action cancelCallback)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetSafetyEncoderConfirmationStrategy(engineeringDevice);
            return strategy == null ? new OperationResult(false, Resource.AddressVerificationNotSupported) : strategy.StartSafetyEncoderConfirmation(engineeringDevice, cancelCallback);
        }

        /// <summary>
        /// Cancels the safety encoder confirmation.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">engineeringDevice</exception>
        public OperationResult CancelSafetyEncoderConfirmation(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetSafetyEncoderConfirmationStrategy(engineeringDevice);
            return strategy == null ? new OperationResult(false, Resource.AddressVerificationNotSupported) : strategy.CancelSafetyEncoderConfirmation(engineeringDevice);
        }

        /// <summary>
        /// Confirms the safety encoder on the safety component specified by serial number and safety address.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <param name="parameters">parameters used to confirm the safety encoder</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if engineeringDevice is null.</exception>
        public OperationResult ConfirmSafetyEncoder(object engineeringDevice, IVerificationParameters parameters)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            // Encoder confirmation uses the same argument rules as address confirmation, so it
            // reports the address argument failure message.
            if (string.IsNullOrWhiteSpace(parameters.SerialNumber) || parameters.SafetyAddress.HasValue == false)
            {
                return new OperationResult(false, Resource.AddressVerificationArgumentFailure);
            }

            if (this.DeviceCommunication.GetConnectionState(engineeringDevice) != ConnectionState.Online)
            {
                return new OperationResult(false, Resource.ErrorConnectionStateOffline);
            }

            var strategy = this.GetSafetyEncoderConfirmationStrategy(engineeringDevice);
            // The safety address is passed as the encoder target. Its presence was already checked
            // above.
            return strategy == null ? new OperationResult(false, Resource.SafetyEncoderVerificationNotSupported) : strategy.ConfirmSafetyEncoder(engineeringDevice, parameters.SerialNumber, parameters.SafetyAddress.Value, parameters.AxisType);
        }

        /// <summary>
        /// Gets the user inputs needed to confirm the safety encoder on the safety component.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>Parameters that hold the actual values needed and the validation rules.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if engineeringDevice is null.</exception>
        public IVerificationParameters GetEncoderVerificationParameters(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetSafetyEncoderConfirmationStrategy(engineeringDevice);

            // By convention, the current safety address shall be the initial value if supported by the strategy
            return strategy == null ? new VerificationParameters(string.Empty, this.GetProjectSafetyAddress()) : strategy.GetEncoderConfirmationParameters(engineeringDevice);
        }

        /// <summary>
        /// Determines whether restart acknowledge is supported for the specified engineering device.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>
        ///   <c>true</c> if the restart acknowledge is supported for the specified engineering device; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRestartAcknowledgeSupported(object engineeringDevice)
        {
            return this.GetRestartAcknowledgeStrategy(engineeringDevice) != null;
        }

        /// <summary>
        /// Starts the restart acknowledge.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <param name="cancelCallback">The cancel callback.</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">engineeringDevice</exception>
        public OperationResult StartRestartAcknowledge(object engineeringDevice, Action cancelCallback)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetRestartAcknowledgeStrategy(engineeringDevice);
            return strategy == null ? new OperationResult(false, Resource.AddressVerificationNotSupported) : strategy.StartRestartAcknowledge(engineeringDevice, cancelCallback);
        }

        /// <summary>
        /// Cancels the restart acknowledge.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">engineeringDevice</exception>
        public OperationResult CancelRestartAcknowledge(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetRestartAcknowledgeStrategy(engineeringDevice);
            return strategy == null ? new OperationResult(false, Resource.AddressVerificationNotSupported) : strategy.CancelRestartAcknowledge(engineeringDevice);
        }

        /// <summary>
        /// Confirms the restart acknowledge on the safety component specified by serial number and safety address.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <param name="parameters">parameters used to confirm restart acknowledge</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if engineeringDevice is null.</exception>
        public OperationResult ConfirmRestartAcknowledge(object engineeringDevice, IVerificationParameters parameters)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            // Restart acknowledge also needs a serial number and a safety address, even though no
            // address is being changed.
            if (string.IsNullOrWhiteSpace(parameters.SerialNumber) || parameters.SafetyAddress.HasValue == false)
            {
                return new OperationResult(false, Resource.AddressVerificationArgumentFailure);
            }

            if (this.DeviceCommunication.GetConnectionState(engineeringDevice) != ConnectionState.Online)
            {
                return new OperationResult(false, Resource.ErrorConnectionStateOffline);
            }

            var strategy = this.GetRestartAcknowledgeStrategy(engineeringDevice);
            return strategy == null ? new OperationResult(false, Resource.RestartAcknowledgeNotSupported) : strategy.ConfirmRestartAcknowledge(engineeringDevice, parameters.SerialNumber, parameters.SafetyAddress.Value, parameters.AxisType);
        }

        /// <summary>
        /// Gets the user inputs needed to confirm the restart acknowledge on the safety component.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>Parameters that hold the actual values needed and the validation rules.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if engineeringDevice is null.</exception>
        public IVerificationParameters GetRestartAcknowledgeVerificationParameters(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetRestartAcknowledgeStrategy(engineeringDevice);

            // By convention, the current safety address shall be the initial value if supported by the strategy
            return strategy == null ? new VerificationParameters(string.Empty, this.GetProjectSafetyAddress()) : strategy.GetRestartAcknowledgeParameters(engineeringDevice);
        }

        /// <summary>
        /// Determines whether reset error acknowledge is supported for the specified engineering device.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>
        ///   <c>true</c> if the reset error acknowledge is supported for the specified engineering device; otherwise, <c>false</c>.
        /// </returns>
        public bool IsResetErrorAcknowledgeSupported(object engineeringDevice)
        {
            return this.GetResetErrorAcknowledgeStrategy(engineeringDevice) != null;
        }

        /// <summary>
        /// Starts the reset error acknowledge.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <param name="cancelCallback">The cancel callback.</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">engineeringDevice</exception>
        public OperationResult StartResetErrorAcknowledge(object engineeringDevice, Action cancelCallback)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetResetErrorAcknowledgeStrategy(engineeringDevice);
            return strategy == null ? new OperationResult(false, Resource.AddressVerificationNotSupported) : strategy.StartResetErrorAcknowledge(engineeringDevice, cancelCallback);
        }

        /// <summary>
        /// Cancels the reset error acknowledge.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">engineeringDevice</exception>
        public OperationResult CancelResetErrorAcknowledge(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetResetErrorAcknowledgeStrategy(engineeringDevice);
            return strategy == null ? new OperationResult(false, Resource.AddressVerificationNotSupported) : strategy.CancelResetErrorAcknowledge(engineeringDevice);
        }

        /// <summary>
        /// Confirms the reset error acknowledge on the safety component specified by serial number and safety address.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <param name="parameters">parameters used to confirm reset error acknowledge</param>
        /// <returns>The operation result object.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if engineeringDevice is null.</exception>
        public OperationResult ConfirmResetErrorAcknowledge(object engineeringDevice, IVerificationParameters parameters)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            // Uses the same argument and connection checks as restart acknowledge, in the same
            // order.
            if (string.IsNullOrWhiteSpace(parameters.SerialNumber) || parameters.SafetyAddress.HasValue == false)
            {
                return new OperationResult(false, Resource.AddressVerificationArgumentFailure);
            }

            if (this.DeviceCommunication.GetConnectionState(engineeringDevice) != ConnectionState.Online)
            {
                return new OperationResult(false, Resource.ErrorConnectionStateOffline);
            }

            var strategy = this.GetResetErrorAcknowledgeStrategy(engineeringDevice);
            return strategy == null ? new OperationResult(false, Resource.ResetErrorAcknowledgeNotSupported) : strategy.ConfirmResetErrorAcknowledge(engineeringDevice, parameters.SerialNumber, parameters.SafetyAddress.Value, parameters.AxisType);
        }

        /// <summary>
        /// Gets the user inputs needed to confirm the reset error acknowledge on the safety component.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>Parameters that hold the actual values needed and the validation rules.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if engineeringDevice is null.</exception>
        public IVerificationParameters GetResetErrorAcknowledgeVerificationParameters(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException(nameof(engineeringDevice));
            }

            var strategy = this.GetResetErrorAcknowledgeStrategy(engineeringDevice);

            // By convention, the current safety address shall be the initial value if supported by the strategy
            return strategy == null ? new VerificationParameters(string.Empty, this.GetProjectSafetyAddress()) : strategy.GetResetErrorAcknowledgeParameters(engineeringDevice);
        }

        /// <summary>
        /// Gets the safety encoder confirmation strategy.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>
        /// The component function implementation used to handle the safety encoder confirmation.
        /// </returns>
        private ISafetyEncoderConfirmationStrategy GetSafetyEncoderConfirmationStrategy(object engineeringDevice)
        {
            ISafetyEncoderConfirmationStrategy result = null;
            // Lookup is two-stage. The device's safety option description names an implementation
            // for this strategy key, and the injected strategy with that exact Name is used.
            var safetyOptionDescription = this.DescriptionManager.GetSafetyOptionDescription(engineeringDevice);
            if (safetyOptionDescription != null)
            {
                var strategyDescription = safetyOptionDescription.GetStrategy(SafetyEncoderVerificationStrategyName);
                if (strategyDescription != null)
                {
                    // Names are compared ordinally and case-sensitively. With duplicate names, the
                    // first injected strategy wins. Null is returned when the description, the
                    // strategy entry or a matching implementation is missing.
                    result = this.SafetyEncoderVerificationStrategies.FirstOrDefault(ts => strategyDescription.Implementation.Equals(ts.Name, StringComparison.Ordinal));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the address confirmation strategy.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>
        /// The component function implementation used to handle the address confirmation.
        /// </returns>
        private IAddressConfirmationStrategy GetAddressConfirmationStrategy(object engineeringDevice)
        {
            IAddressConfirmationStrategy result = null;
            var safetyOptionDescription = this.DescriptionManager.GetSafetyOptionDescription(engineeringDevice);
            if (safetyOptionDescription != null)
            {
                var strategyDescription = safetyOptionDescription.GetStrategy(AddressVerificationStrategyName);
                if (strategyDescription != null)
                {
                    // Uses the same lookup rules as the encoder strategy: an ordinal,
                    // case-sensitive name match, where the first match wins and null means
                    // unsupported.
                    result = this.AddressVerificationStrategies.FirstOrDefault(ts => strategyDescription.Implementation.Equals(ts.Name, StringComparison.Ordinal));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the restart acknowledge strategy.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>
        /// The component function implementation used to handle the restart acknowledge.
        /// </returns>
        private IRestartAcknowledgeStrategy GetRestartAcknowledgeStrategy(object engineeringDevice)
        {
            IRestartAcknowledgeStrategy result = null;
            var safetyOptionDescription = this.DescriptionManager.GetSafetyOptionDescription(engineeringDevice);
            if (safetyOptionDescription != null)
            {
                var strategyDescription = safetyOptionDescription.GetStrategy(RestartAcknowledgeStrategyName);
                if (strategyDescription != null)
                {
                    // Uses the same lookup rules. A null Implementation in the description would
                    // throw here rather than yield null.
                    result = this.RestartAcknowledgeStrategies.FirstOrDefault(ts => strategyDescription.Implementation.Equals(ts.Name, StringComparison.Ordinal));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the reset error acknowledge strategy.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>
        /// The component function implementation used to handle the reset error acknowledge.
        /// </returns>
        private IResetErrorAcknowledgeStrategy GetResetErrorAcknowledgeStrategy(object engineeringDevice)
        {
            IResetErrorAcknowledgeStrategy result = null;
            var safetyOptionDescription = this.DescriptionManager.GetSafetyOptionDescription(engineeringDevice);
            if (safetyOptionDescription != null)
            {
                var strategyDescription = safetyOptionDescription.GetStrategy(ResetErrorAcknowledgeStrategyName);
                if (strategyDescription != null)
                {
                    // Uses the same lookup rules as the other strategy getters.
                    result = this.ResetErrorAcknowledgeStrategies.FirstOrDefault(ts => strategyDescription.Implementation.Equals(ts.Name, StringComparison.Ordinal));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the parameterset release strategy.
        /// </summary>
        /// <param name="engineeringDevice">Interface element for all controls/elements in the UI tree.</param>
        /// <returns>
        /// The component function implementation used to handle the parameterset release.
        /// </returns>
        private IParametersetReleaseStrategy GetParametersetReleaseStrategy(object engineeringDevice)
        {
            IParametersetReleaseStrategy result = null;
            var safetyOptionDescription = this.DescriptionManager.GetSafetyOptionDescription(engineeringDevice);
            if (safetyOptionDescription != null)
            {
                var strategyDescription = safetyOptionDescription.GetStrategy(ParametersetReleaseStrategyName);
                if (strategyDescription != null)
                {
                    // Uses the same lookup rules. A null result makes the transfer skip the
                    // release step.
                    result = this.ParametersetReleaseStrategies.FirstOrDefault(ts => strategyDescription.Implementation.Equals(ts.Name, StringComparison.Ordinal));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the project safety address.
        /// </summary>
        /// <returns>The project's safety address.</returns>
        private ushort? GetProjectSafetyAddress()
        {
            // A null value list means no project is loaded, so there is no initial address to
            // offer.
            if (this.ParameterManager.ParameterValues == null)
            {
                return null;
            }

            IParameterValue safetyAddress = null;
            foreach (var paramValue in this.ParameterManager.ParameterValues)
            {
                // The id is formatted with the invariant culture as "C15111" and compared
                // case-insensitively, so "c15111" also matches.
                string safetyAddressId = string.Format(CultureInfo.InvariantCulture, "C{0}", 15111);
                if (paramValue.Parameter.Id.Equals(safetyAddressId, StringComparison.OrdinalIgnoreCase))
                {
                    // The loop does not stop at a match, so if several values share the id, the
                    // last one wins.
                    safetyAddress = paramValue;
                }
            }

            if (safetyAddress != null)
            {
                try
                {
                    // The conversion is culture-independent. An out-of-range value such as 70000,
                    // or a non-numeric one, throws and is caught below, yielding null. A null
                    // value converts to 0.
                    return Convert.ToUInt16(safetyAddress.Value, CultureInfo.InvariantCulture);
                }
                catch
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
    }
}
