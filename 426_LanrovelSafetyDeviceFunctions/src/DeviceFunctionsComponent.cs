using NLog;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.Model;

using Lanrovel.Safety.Events;

namespace Lanrovel.Safety.DeviceFunctions
{
    /// <summary>
    /// The device functions component class
    /// </summary>
    public class DeviceFunctionsComponent : IDeviceFunctions
    {

        #region private members
        private static readonly Logger Logger = LogManager.GetLogger("DeviceFunctions");        
        internal IDeviceTransfer deviceTransfer;        
        private readonly IEventAggregator eventAggregator;
        #endregion

        #region internal properties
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
        /// Gets or sets the parameter manager.
        /// </summary>
        /// <value>
        /// The parameter manager.
        /// </value>
        internal ISafetyParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Gets the confirmation function manager.
        /// </summary>
        /// <value>
        /// The confirmation function manager.
        /// </value>
        internal IConfirmationFunctions ConfirmationFunctions { get; }

        #endregion

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceFunctionsComponent" /> class.
        /// </summary>
        /// <param name="parametermanager">The parameter manager.</param>
        /// <param name="confirmationFunctions">The confirmation function manager.</param>
        /// <param name="commonsettings">The common settings.</param>
        /// <param name="descriptionmanager">The description manager.</param>
        /// <param name="devicecommunication">The device communication.</param>
        /// <param name="parametersetmanager">The parameterset manager.</param>
        /// <param name="transfermanager">The transfer manager.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        public DeviceFunctionsComponent(IEventAggregator eventAggregator, ITransferManager transfermanager, IParametersetManager parametersetmanager, IDeviceCommunication devicecommunication, IDescriptionManager descriptionmanager, ICommonSettings commonsettings, ISafetyParameterManager parametermanager, IConfirmationFunctions confirmationFunctions)
        {
            this.ParameterManager = parametermanager;
            this.ConfirmationFunctions = confirmationFunctions;
            this.CommonSettings = commonsettings;
            this.DescriptionManager = descriptionmanager;
            this.DeviceCommunication = devicecommunication;
            this.ParametersetManager = parametersetmanager;
            this.TransferManager = transfermanager;
            
            this.eventAggregator = eventAggregator;
        }
        #endregion

        /// <summary>
        /// Gets the device transfer.
        /// </summary>
        /// <value>
        /// The device transfer.
        /// </value>
        private IDeviceTransfer DeviceTransfer
        {
            get
            {
                // The transfer strategy is resolved lazily on first use and then cached. While
                // either manager is null, this returns null and every public member falls back to
                // its InvalidInput result; the lookup is tried again on the next access.
                if (TransferManager != null && DescriptionManager != null && deviceTransfer == null)
                {
                    // The strategy is picked from the safety option description current at first
                    // access. A later change to the description does not replace the cached
                    // strategy.
                    deviceTransfer = TransferManager.GetTransferStrategy(DescriptionManager.SafetyOptionDescription);
                }

                return deviceTransfer;
            }
        }

        #region IDeviceFunction

        #region IParameterset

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

        /// <summary>
        /// Transfers a parameterset to the device.
        /// Scope: IParameterset
        /// </summary>
        /// <param name="parameterset">the parameterset in a readonly collection.</param>
        /// <returns>the check sum of the parameterset</returns>
        public OperationResult<Checksum> TransferParametersetToDevice(ReadOnlyCollection<IParameterValue> parameterset)
        {
            // An empty set is rejected the same way as a null one. This return comes before the
            // try block, so no TransferCompletedEvent is published for invalid input.
            if (ParametersetManager == null || DeviceTransfer == null || parameterset == null || parameterset.Count == 0)
            {
                return new OperationResult<Checksum>(false, null, Resource.InvalidInput);
            }

            // The result may still be null when the finally block runs, for example if Save throws
            // an exception other than OnlineCommunicationException. The null-conditional in the
            // event arguments then reports failure.
            var result = default(OperationResult<Checksum>);
            bool paramsetError = false;
            try
            {
                using (var stream = new MemoryStream())
                {
                    // Save serializes the values into this in-memory stream. The same stream
                    // instance is then handed to DownloadParameterset.
                    var saveResult = ParametersetManager.Save(stream, parameterset);

                    if (saveResult.Success)
                    {
                        result = DeviceTransfer.DownloadParameterset(stream);
                        // This starts as success so that devices without parameter set
                        // confirmation go straight on to enabling a downloaded set.
                        OperationResult confirmResult = new OperationResult(true);

                        if (result.Success)
                        {
                            var engineeringDevice = CommonSettings.DeviceInformation.EngineeringDevice;
                            if (ConfirmationFunctions.IsParameterSetConfirmationSupported(engineeringDevice))
                            {
                                // The release parameters are fetched before the release is
                                // started. They are passed unchanged to ReleaseParameterset.
                                var confirmationParameterValues = ConfirmationFunctions.GetParametersetReleaseParameters(engineeringDevice);

                                // StartReleaseParameterset must be called before
                                // ReleaseParameterset. Its return value is not checked; only the
                                // outcome of ReleaseParameterset decides whether the set is
                                // enabled.
                                ConfirmationFunctions.StartReleaseParameterset(engineeringDevice, null);
                                confirmResult = ConfirmationFunctions.ReleaseParameterset(engineeringDevice, confirmationParameterValues);
                            }
                        }

                        if (result.Success && confirmResult.Success)
                        {
                            DeviceTransfer.EnableParameterset();
                        }
                    }
                    else
                    {
                        // A failed save keeps the save message and never touches the device. The
                        // completion event is still published from the finally block.
                        result = new OperationResult<Checksum>(false, null, saveResult.Message);
                    }
                }
            }
            catch (OnlineCommunicationException ex)
            {
                Logger.Trace(ex.ToString());

                // The flag lets event listeners tell a rejected parameter set apart from other
                // communication failures. It is set only for
                // OnlineExceptionType.ParametersetError.
                if (ex.ExceptionType == OnlineExceptionType.ParametersetError)
                {
                    paramsetError = true;
                }

                result = new OperationResult<Checksum>(false, null, ex.Message) { InnerException = ex };
            }
            finally {
                // The completion event is published on every path after the input check, including
                // the exception path. On that path it reports Success false and the parameter set
                // error flag.
                eventAggregator.GetEvent<TransferCompletedEvent>().Publish(new TransferEventArgs(result?.Success?? false, TransferOperation.Save, paramsetError));
            }
            
            return result;
        }

        /// <summary>
        /// Transfers a parameterset from the device.
        /// Scope: IParameterset
        /// </summary>
        /// <param name="parameterset">the parameterset.</param>        
        /// <returns>the operation result with the check sum of the parameters</returns>
        public OperationResult TransferParametersetFromDevice(IList<IParameterValue> parameterset)
        {
            if (ParametersetManager == null || DeviceTransfer == null || parameterset == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            // This starts as a failure so the event below reports failure unless Load succeeds. A
            // failed upload returns early, so no completion event is published for it.
            var loadResult = new OperationResult<IParametersetDump>(false, null);
            using (var stream = new MemoryStream())
            {
                var uploadResult = DeviceTransfer.UploadParameterset(stream);

                if (uploadResult.Success)
                {
                    loadResult = ParametersetManager.Load(stream);

                    // Loaded values are appended to the caller's list. The list is not cleared
                    // first, so any entries it already holds are kept.
                    if (loadResult.Success && loadResult.ResultObject != null)
                    {
                        foreach (IParameterValue item in loadResult.ResultObject.ParameterValues)
                        {
                            parameterset.Add(item);
                        }
                    }
                    else
                    {
                        if (loadResult.ResultObject == null)
                        {
                            // A load that returns no dump is turned into a failure. InvalidInput
                            // is used as the message when Load gave none.
                            loadResult = new OperationResult<IParametersetDump>(false, null, string.IsNullOrEmpty(loadResult.Message) ? Resource.InvalidInput : loadResult.Message);
                        }
                        
                    }
                }
                else
                {
                    return uploadResult;
                }
            }
            //  Notify Complete            
            eventAggregator.GetEvent<TransferCompletedEvent>().Publish(new TransferEventArgs(loadResult.Success, TransferOperation.Load));

            return loadResult;
        }

        /// <summary>
        /// Verifies if the parameterset version is compatible with the device.
        /// Scope: IParameterset
        /// </summary>
        /// <param name="parameterSet">the parameterset in a readonly collection.</param>
        /// <returns>whether the parameterset version is compatible</returns>
        public OperationResult<bool> VerifyParameterSetVersion(ReadOnlyCollection<IParameterValue> parameterSet)
        {
            if (ParametersetManager == null || DeviceTransfer == null || parameterSet == null || parameterSet.Count == 0)
            {
                return new OperationResult<bool>(false, false, Resource.InvalidInput);
            }

            var result = default(OperationResult<bool>);
            // There are three outcomes. No answer or a failed check gives Success false. A check
            // that ran but found the versions incompatible gives Success true with result false
            // and VersionMismatch. A compatible version gives true with true.
            var verifyResult = DeviceTransfer.VerifyParameterSetVersion(parameterSet);
            if (verifyResult == null || !verifyResult.Success)
            {
                result = new OperationResult<bool>(false, false, verifyResult?.Message);
            }
            else if (!verifyResult.ResultObject)
            {
                result = new OperationResult<bool>(true, false, Resource.VersionMismatch);
            }
            else
            {
                result = new OperationResult<bool>(true, true);
            }

            return result;
        }

        #endregion

        #region IDownload

        /// <summary>
        /// Sets the download password.
        /// Scope: IDownload
        /// </summary>
        /// <param name="password">The password.</param>        
        /// <returns></returns>
        public OperationResult SetDownloadPassword(string password)
        {
            if (DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            return DeviceTransfer.SetDownloadPassword(password);
        }

        /// <summary>
        /// Verifies the download password.
        /// Scope: IDownload
        /// </summary>
        /// <param name="password">The password.</param>
        /// <param name="verifyDefaultPassword">if set to <c>true</c> [verify default password].</param>
        /// <returns></returns>
        public OperationResult VerifyDownloadPassword(string password, bool verifyDefaultPassword)
        {
            if (DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            return DeviceTransfer.VerifyDownloadPassword(password, verifyDefaultPassword);
        }

        /// <summary>
        /// Verifies the download password.
        /// Scope: IDownload
        /// </summary>
        /// <param name="passwordHash">The password hash.</param>
        /// <returns></returns>
        public OperationResult VerifyDownloadPassword(byte[] passwordHash)
        {
            if (DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            return DeviceTransfer.VerifyDownloadPassword(passwordHash);
        }

        /// <summary>
        /// Validates the module identifier.
        /// Scope: IDownload
        /// </summary>
        /// <param name="parametersetModuleId">The parameterset module identifier.</param>        
        /// <returns></returns>
        public OperationResult<ushort> ValidateModuleId(ushort parametersetModuleId)
        {
            if (DeviceTransfer == null)
            {
                // Module ID 0 is returned together with Success false whenever validation could
                // not run.
                return new OperationResult<ushort>(false, 0, Resource.InvalidInput);
            }

            OperationResult<ushort> result;
            try
            {
                result = DeviceTransfer.ValidateSafetyOptionModuleId(parametersetModuleId);
            }
            catch (OnlineCommunicationException ex)
            {
                Logger.Trace(ex.ToString());
                return new OperationResult<ushort>(false, 0, ex.Message) { InnerException = ex };
            }

            return result;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is download password required.
        /// Scope: IDownload
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is download password required; otherwise, <c>false</c>.
        /// </value>
        public bool IsDownloadPasswordRequired
        {
            get
            {
                // A password is required only when the device keeps the parameter set
                // persistently. Without a transfer strategy this reports false.
                return DeviceTransfer != null && DeviceTransfer.IsParametersetPersistent;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [has safety address validation].
        /// Scope: IDownload
        /// </summary>
        /// <value>
        /// <c>true</c> if [has safety address validation]; otherwise, <c>false</c>.
        /// </value>
        public bool HasSafetyAddressValidation
        {
            get
            {
                return DeviceTransfer != null && DeviceTransfer.HasSafetyAddressValidation;
            }
        }

        /// <summary>
        /// Activates the optical tracking.
        /// Scope: IDownload
        /// </summary>
        /// <param name="engineeringDevice">The device.</param>        
        /// <returns></returns>
        public OperationResult ActivateOpticalTracking(object engineeringDevice)
        {
            // DeviceCommunication must implement IAdapterService and must not be null; neither is
            // checked here. A missing communication adapter is reported as a result, not thrown.
            var communication = ((IAdapterService)DeviceCommunication).AdapterController.GetAdapter<ICommunicationAdapter>();
            if (communication == null)
            {
                return new OperationResult(false, Resource.CommunicationAdapterNotAvailable);
            }

            // The device object is passed through to the adapter without any check here.
            CommunicationResult result = communication.ActivateOpticalTracking(engineeringDevice);
            return new OperationResult(result.Success, result.ErrorMessage);
        }

        /// <summary>
        /// Deactivates the optical tracking.
        /// Scope: IDownload
        /// </summary>
        /// <param name="engineeringDevice">The device.</param>        
        /// <returns></returns>
        public OperationResult DeactivateOpticalTracking(object engineeringDevice)
        {
            var communication = ((IAdapterService)DeviceCommunication).AdapterController.GetAdapter<ICommunicationAdapter>();
            if (communication == null)
            {
                return new OperationResult(false, Resource.CommunicationAdapterNotAvailable);
            }

            CommunicationResult result = communication.DeactivateOpticalTracking(engineeringDevice);
            return new OperationResult(result.Success, result.ErrorMessage);
        }

        /// <summary>
        /// Verifies the device safety address for the ISeries.
        /// Scope: IDownload
        /// </summary>
        /// <returns>OperationResult which contains the device safety address.</returns>
        public OperationResult<SafetyAddressPair> VerifySafetyAddressISeries()
        {
            if (DeviceTransfer == null)
            {
                // Every failure path reports the address pair (0, 0) together with Success false.
                return new OperationResult<SafetyAddressPair>(false, new SafetyAddressPair(0, 0), Resource.InvalidInput);
            }

            try
            {
                return DeviceTransfer.ValidateSafetyAddress();
            }
            catch (Exception ex)
            {
                Logger.Trace(ex.ToString());

                return new OperationResult<SafetyAddressPair>(false, new SafetyAddressPair(0, 0), ex.Message) { InnerException = ex };
            }
        }
        #endregion

        #region IDiagnosis


        /// <summary>
        /// Reads the error file.
        /// Scope: IDiagnosis
        /// </summary>
        /// <returns></returns>
        public OperationResult<IEnumerable<SafetyError>> ReadErrorFile()
        {
            if (DeviceTransfer == null)
            {
                return new OperationResult<IEnumerable<SafetyError>>(false, new List<SafetyError>(), Resource.InvalidInput);
            }

            // The stream is disposed as soon as the call returns. ReadErrorFile must therefore
            // finish all reads from it before returning.
            using (var stream = new MemoryStream())
            {
                return deviceTransfer.ReadErrorFile(stream);
            }
        }

        /// <summary>
        /// Decodes the checksum.
        /// Scope: IDiagnosis
        /// </summary>
        /// <param name="checksum">The checksum.</param>
        /// <returns></returns>
        public Checksum DecodeChecksum(Checksum checksum)
        {
            return DeviceTransfer.DecodeChecksum(checksum);
        }

        /// <summary>
        /// Finalizes the transfer to device.
        /// Scope: IDiagnosis
        /// </summary>
        /// <param name="confirmDownload">if set to <c>true</c> [confirm download].</param>
        /// <param name="retryRequestRejected">if set to <c>true</c> [retry request rejected].</param>
        /// <returns></returns>
        public OperationResult FinalizeTransferToDevice(bool confirmDownload, bool retryRequestRejected)
        {
            if (DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            try
            {
                DeviceTransfer.FinalizeDownload(confirmDownload, retryRequestRejected);
            }
            catch (OnlineCommunicationException ex)
            {
                // The device code, sub code and value are added to the trace so the device-side
                // failure can be identified.
                Logger.Trace(ex.ToString() + ex.Code + " " + ex.SubCode + " " + ex.Value);
                return new OperationResult(false, ex.Message) { InnerException = ex };
            }
            catch (NotSupportedException ex)
            {
                Logger.Trace(ex.StackTrace);
                return new OperationResult(false, ex.Message);
            }

            return new OperationResult(true);
        }
        #endregion

        #region Ids

        /// <summary>
        /// Verifies the device current service state.
        /// Scope: IIds
        /// </summary>
        /// <param name="isDoubleAxis">if set to <c>true</c> [is double axis].</param>        
        /// <returns>OperationResult.</returns>
        public OperationResult VerifyDeviceServiceState(bool isDoubleAxis)
        {
            if (DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            // The boolean returned by the device is used directly as the result's Success, with no
            // message. False therefore means the device is not in the expected service state, not
            // that communication failed.
            bool isFastLicht = false;
            try
            {
                isFastLicht = DeviceTransfer.VerifyDeviceServiceState(isDoubleAxis);
            }
            catch (OnlineCommunicationException ex)
            {
                Logger.Trace(ex.ToString() + ex.Code + " " + ex.SubCode + " " + ex.Value);
                return new OperationResult(false, ex.Message) { InnerException = ex };
            }
            catch (NotSupportedException ex)
            {
                Logger.Trace(ex.StackTrace);
                return new OperationResult(false, ex.Message) { InnerException = ex };
            }

            return new OperationResult(isFastLicht);
        }

        /// <summary>
        /// Sets the device into service state.
        /// Scope: IIds
        /// </summary>
        /// <returns>OperationResult.</returns>
        public OperationResult SetDeviceIntoServiceState()
        {
            if (DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            OperationResult result;
            try
            {
                result = DeviceTransfer.SetDeviceIntoServiceState();
            }
            catch (OnlineCommunicationException ex)
            {
                Logger.Trace(ex.ToString());
                return new OperationResult(false, ex.Message) { InnerException = ex };
            }

            return result;
        }

        /// <summary>
        /// Sets the state of the device.
        /// Scope: IIds
        /// </summary>
        /// <param name="state">if set to <c>true</c> set the device [to config] online; otherwise [to offline].</param>
        /// <returns>OperationResult.</returns>
        public OperationResult SetDeviceState(bool state)
        {
            if (DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            OperationResult result;
            try
            {
                result = DeviceTransfer.SetDeviceState(state);
            }
            catch (OnlineCommunicationException ex)
            {
                Logger.Trace(ex.ToString());
                return new OperationResult(false, ex.Message) { InnerException = ex };
            }

            return result;
        }

        /// <summary>
        /// Resets the parameterset.
        /// Scope: IIds
        /// </summary>
        /// <returns>OperationResult.</returns>
        public OperationResult ResetParameterset()
        {
            if (DeviceTransfer == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            OperationResult result;
            try
            {
                result = DeviceTransfer.ResetParameterset();
            }
            catch (OnlineCommunicationException ex)
            {
                Logger.Trace(ex.ToString());
                return new OperationResult(false, ex.Message) { InnerException = ex };
            }

            return result;
        }

        /// <summary>
        /// Stops the background communication.
        /// Scope: IIds
        /// </summary>
        /// <returns>OperationResult.</returns>
        public OperationResult StopBackgroundCommunication()
        {
            // This instance is passed as the owner. RestartBackgroundCommunication passes the same
            // instance, so stop and restart refer to the same caller.
            if (DeviceCommunication != null && DeviceCommunication.StopBackgroundCommunication(this).Success)
            {
                return new OperationResult(true);
            }

            return new OperationResult(false, Resource.OperationFailed);
        }

        /// <summary>
        /// Restarts the background communication.
        /// Scope: IIds
        /// </summary>
        /// <returns>OperationResult.</returns>
        public OperationResult RestartBackgroundCommunication()
        {
            if (DeviceCommunication != null && DeviceCommunication.RestartBackgroundCommunication(this).Success)
            {
                return new OperationResult(true);
            }

            return new OperationResult(false, Resource.OperationFailed);
        }
        #endregion

        /// <summary>
        /// Gets the project safety address from the parameters.
        /// </summary>
        /// <returns></returns>
        private ushort? GetProjectSafetyAddress()
        {
            if (ParameterManager.ParameterValues == null)
            {
                return null;
            }

            IParameterValue safetyAddressParam = null;
            foreach (IParameterValue safetyParameter in ParameterManager.ParameterValues)
            {
                // The ID formats to "C15111" and is compared without regard to case.
                string safetyAddressId = string.Format(CultureInfo.InvariantCulture, "C{0}", 15111);
                if (safetyParameter.Parameter.Id.Equals(safetyAddressId, StringComparison.OrdinalIgnoreCase))
                {
                    // The loop does not stop at the first match, so if several parameters share
                    // the ID the last one wins.
                    safetyAddressParam = safetyParameter;
                }
            }

            if (safetyAddressParam != null)
            {
                try
                {
                    // If the value cannot be converted, including anything outside 0 to 65535, the
                    // exception is swallowed and null is returned.
                    return Convert.ToUInt16(safetyAddressParam.Value, CultureInfo.InvariantCulture);
                }
                catch { }
            }
            else
            {
                return null;
            }
            return null;
        }
        #endregion
        
    }
}
