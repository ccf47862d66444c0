/*
 * Drives the verification of one device from a dialog row. The Check command starts the
 * device-side step on a worker thread. Confirm then reads the matching verification parameters and
 * confirms them, and Cancel aborts the thread and cancels the step on the device. Each of the five
 * verification types maps to its own start, cancel, get-parameters and confirm call on
 * IDeviceFunctions, chosen by a switch on the VerificationSet's current type, which
 * ChangeVerificationType can switch later. Button visibility and Status are raised through
 * PropertyChanged so a bound view can swap Check for Cancel/Confirm and back, and display
 * properties fall back to a read-error text when data is missing.
 */
namespace Lanrovel.Safety.VerificationsModule.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;

    using Lanrovel.Safety.Integration.Adapters;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;
    using Lanrovel.Safety.VerificationsModule.Annotations;
    using Lanrovel.Safety.VerificationsModule.Properties;

    using Prism.Commands;

    using VerificationType = Lanrovel.Safety.View.VerificationType;

    public class VerificationSetViewModel : INotifyPropertyChanged
    {
        private readonly IDeviceFunctions deviceFunctions;

        private readonly IDeviceCommunication deviceCommunication;

        /// <summary>
        /// Never null, because the constructor checks it. ChangeVerificationType changes its
        /// VerificationType in place, so each switch below uses the type current at the time of the
        /// call.
        /// </summary>
        private readonly VerificationSet verificationSet;

        private string status;

        private bool isCheckButtonVisible;

        private bool isCancelButtonVisible;

        private bool isConfirmButtonVisible;

        /// <summary>
        /// Worker that runs StartVerification. It is replaced on each Check and kept so
        /// CancelVerification can abort it while it is still alive.
        /// </summary>
        private Thread checkDeviceThread;

        /// <summary>
        /// Backing field for ParametersetChecksum. It stays null until GetChecksum finds a
        /// checksum.
        /// </summary>
        private string checksum;

        public VerificationSetViewModel(IDeviceFunctions deviceFunctions, IDeviceCommunication deviceCommunication, VerificationSet verificationSet)
        {
            this.deviceFunctions = deviceFunctions;
            this.deviceCommunication = deviceCommunication;
            // Only verificationSet is null-checked. Every member dereferences it without a check,
            // so null is rejected here, while the two services are stored as given.
            this.verificationSet = verificationSet ?? throw new ArgumentNullException("verificationSet");

            // CanCheck gates Check on the device being online. Cancel and Confirm have no
            // CanExecute predicate; the visibility flags below decide which of them the view
            // shows.
            this.CheckCommand = new DelegateCommand(this.Check, this.CanCheck);
            this.CancelCommand = new DelegateCommand(this.CancelVerification);
            this.ConfirmCommand = new DelegateCommand(this.Confirm);

            // Initial state shows only Check. The Cancel and Confirm flags stay false until Check
            // runs.
            this.IsCheckButtonVisible = true;
        }

        public bool IsSafetyBusCipSafety
        {
            get
            {
                // Treats the device as CIP Safety when its parameters carry a target unique
                // identifier. It reads Parameters without a null check, so Parameters must be set.
                return this.verificationSet.Parameters.TargetUniqueIdentifier != null;
            }
        }

        public string CipSafetyNodeId
        {
            get
            {
                // Empty string when there is no identifier or its NodeId is null, so a binding
                // never receives null. CipSafetyNetworkNumber follows the same rule.
                return this.verificationSet.Parameters.TargetUniqueIdentifier?.NodeId ?? string.Empty;
            }
        }

        public string CipSafetyNetworkNumber
        {
            get
            {
                return this.verificationSet.Parameters.TargetUniqueIdentifier?.SafetyNetworkNumber ?? string.Empty;
            }
        }

        public ICommand CheckCommand { get; }

        public ICommand CancelCommand { get; }

        public ICommand ConfirmCommand { get; }

        public IVerificationParameters Parameters
        {
            get { return this.verificationSet.Parameters; }
        }

        public string DeviceType
        {
            get { return this.verificationSet.DeviceType; }
        }

        public string DeviceName
        {
            get { return this.verificationSet.DeviceName; }
        }

        public string SafetyAddress
        {
            get
            {
                // A missing parameter object and an unread (null) address both show the ReadError
                // text instead of a number. The number is formatted with the current culture.
                if (Parameters != null && Parameters.SafetyAddress.HasValue)
                {
                    return Parameters.SafetyAddress.Value.ToString(CultureInfo.CurrentCulture);
                }

                return Resources.ReadError;
            }
        }

        public string SerialNumber
        {
            get
            {
                // Uses the same fallback as SafetyAddress: null parameters or a null serial number
                // show ReadError.
                if (Parameters != null && Parameters.SerialNumber != null)
                {
                    return Parameters.SerialNumber;
                }

                return Resources.ReadError;
            }
        }

        public string AxisType
        {
            get
            {
                // Needs parameters, an adapter controller and a host adapter. If any of them is
                // missing, the text is ReadError.
                if (Parameters != null && this.deviceFunctions.AdapterController != null)
                {
                    var hostAdapter = this.deviceFunctions.AdapterController.GetAdapter<IHostAdapter>();
                    if (hostAdapter != null)
                    {
                        // Asks the host adapter for the text it maps to the numeric
                        // Parameters.AxisType under the parameter key 0x2004, 0x0.
                        // IsAxisTypeParamPresent checks the same key.
                        return hostAdapter.GetSelectText(0x2004, 0x0, Parameters.AxisType);
                    }
                }

                return Resources.ReadError;
            }
        }

        public string ParametersetChecksum
        {
            get
            {
                return this.checksum;
            }

            set
            {
                this.checksum = value;
                // Raises the change even when the value is unchanged. ConfirmationWindow also
                // copies this value into its Checksum text box directly.
                OnPropertyChanged(nameof(ParametersetChecksum));
            }
        }

        public string Status
        {
            get { return this.status; }
            set
            {
                this.status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        public bool IsCheckButtonVisible
        {
            get { return this.isCheckButtonVisible; }
            set
            {
                this.isCheckButtonVisible = value;
                OnPropertyChanged(nameof(IsCheckButtonVisible));
            }
        }

        public bool IsCancelButtonVisible
        {
            get { return this.isCancelButtonVisible; }
            set
            {
                this.isCancelButtonVisible = value;
                OnPropertyChanged(nameof(IsCancelButtonVisible));
            }
        }

        public bool IsConfirmButtonVisible
        {
            get { return this.isConfirmButtonVisible; }
            set
            {
                this.isConfirmButtonVisible = value;
                OnPropertyChanged(nameof(IsConfirmButtonVisible));
            }
        }

        /// <summary>
        /// Support flags are not cached: every read calls IDeviceFunctions with the set's device
        /// object.
        /// </summary>
        public bool IsSafetyEncoderConfirmationSupported
        {
            get
            {
                return deviceFunctions.IsSafetyEncoderConfirmationSupported(this.verificationSet.EngineeringDevice);
            }
        }

        public bool IsSafetyAddressConfirmationSupported
        {
            get
            {
                return deviceFunctions.IsAddressConfirmationSupported(this.verificationSet.EngineeringDevice);
            }
        }

        public bool IsResetErrorAcknowledgeSupported
        {
            get
            {
                return deviceFunctions.IsResetErrorAcknowledgeSupported(this.verificationSet.EngineeringDevice);
            }
        }

        public bool IsRestartAcknowledgeSupported
        {
            get
            {
                return deviceFunctions.IsRestartAcknowledgeSupported(this.verificationSet.EngineeringDevice);
            }
        }

        public bool IsParametersetReleaseSupported
        {
            get
            {
                return deviceFunctions.IsParametersetReleaseSupported(this.verificationSet.EngineeringDevice);
            }
        }

        public bool IsAxisTypeParamPresent
        {
            get
            {
                // With no adapter controller or no host adapter, the parameter counts as absent.
                if (this.deviceFunctions.AdapterController == null)
                {
                    return false;
                }

                var hostAdapter = this.deviceFunctions.AdapterController.GetAdapter<IHostAdapter>();
                return hostAdapter != null && hostAdapter.ExistsParameter(0x2004, 0x0);
            }
        }

        private void Check()
        {
            // The password check runs only for Release verifications on devices whose type does
            // not start with "i750". A failed or refused password prompt returns here and leaves
            // buttons and Status unchanged.
            if (!this.verificationSet.DeviceType.StartsWith("i750") && this.verificationSet.VerificationType == VerificationType.Release && !this.ValidatePassword())
            {
                return;
            }

            // Switches to the running state before the thread starts, so Cancel and Confirm are
            // available while the device step is pending.
            this.IsCheckButtonVisible = false;
            this.IsCancelButtonVisible = true;
            this.IsConfirmButtonVisible = true;

            this.Status = Resources.Blinking;

            // Runs StartVerification off the calling thread so the device call does not block it.
            // The reference is kept so CancelVerification can abort the thread.
            this.checkDeviceThread = new Thread(this.StartVerification);
            this.checkDeviceThread.Start();
        }

        private bool CanCheck()
        {
            // Check is enabled only when the connection state is Online; any other state disables
            // it.
            return this.deviceCommunication.GetConnectionState(this.verificationSet.EngineeringDevice) == ConnectionState.Online;
        }

        /// <summary>
        /// Runs on checkDeviceThread. Each type calls its own Start method and passes
        /// AbortedByDevice as the callback. A type outside the five cases leaves result null.
        /// </summary>
        private void StartVerification()
        {
            OperationResult result = null;

            switch (this.verificationSet.VerificationType)
            {
                case VerificationType.Confirmation:
                    result = deviceFunctions.StartSafetyAddressConfirmation(this.verificationSet.EngineeringDevice, AbortedByDevice);
                    break;
                case VerificationType.Release:
                    result = deviceFunctions.StartReleaseParameterset(this.verificationSet.EngineeringDevice, AbortedByDevice);
                    break;
                case VerificationType.Encoder:
                    result = deviceFunctions.StartSafetyEncoderConfirmation(this.verificationSet.EngineeringDevice, AbortedByDevice);
                    break;
                case VerificationType.Restart:
                    result = deviceFunctions.StartRestartAcknowledge(this.verificationSet.EngineeringDevice, AbortedByDevice);
                    break;
                case VerificationType.ResetError:
                    result = deviceFunctions.StartResetErrorAcknowledge(this.verificationSet.EngineeringDevice, AbortedByDevice);
                    break;
            }

            // A null result and an unsuccessful result both return to the Check-only state with
            // the Failure text. On success, the Cancel/Confirm state set by Check stays in place.
            if (result == null || !result.Success)
            {
                this.IsCheckButtonVisible = true;
                this.IsCancelButtonVisible = false;
                this.IsConfirmButtonVisible = false;

                this.Status = Resources.Failure;
            }
        }

        /// <summary>
        /// Callback passed to every Start call. It resets to the Check-only state and clears
        /// Status, whereas the failure path in StartVerification shows Failure.
        /// </summary>
        private void AbortedByDevice()
        {
            this.IsCheckButtonVisible = true;
            this.IsCancelButtonVisible = false;
            this.IsConfirmButtonVisible = false;

            this.Status = string.Empty;
        }

        /// <summary>
        /// First aborts a worker that is still running, then tells the device to cancel the step
        /// for the current type. It ends in the Check-only state with an empty Status.
        /// </summary>
        private void CancelVerification()
        {
            if (this.checkDeviceThread != null && this.checkDeviceThread.IsAlive)
            {
                this.checkDeviceThread.Abort();
            }

            switch (this.verificationSet.VerificationType)
            {
                case VerificationType.Confirmation:
                    deviceFunctions.CancelSafetyAddressConfirmation(this.verificationSet.EngineeringDevice);
                    break;
                case VerificationType.Release:
                    deviceFunctions.CancelReleaseParameterset(this.verificationSet.EngineeringDevice);
                    break;
                case VerificationType.Encoder:
                    deviceFunctions.CancelSafetyEncoderConfirmation(this.verificationSet.EngineeringDevice);
                    break;
                case VerificationType.Restart:
                    deviceFunctions.CancelRestartAcknowledge(this.verificationSet.EngineeringDevice);
                    break;
                case VerificationType.ResetError:
                    deviceFunctions.CancelResetErrorAcknowledge(this.verificationSet.EngineeringDevice);
                    break;
            }

            this.IsCheckButtonVisible = true;
            this.IsCancelButtonVisible = false;
            this.IsConfirmButtonVisible = false;

            this.Status = string.Empty;
        }

        /// <summary>
        /// Runs on the calling thread. For the current type it reads fresh verification parameters
        /// from the device and passes them to the matching confirm call; the Parameters given at
        /// construction are not used here.
        /// </summary>
        private void Confirm()
        {
            OperationResult result = null;

            IVerificationParameters parameters;
            switch (this.verificationSet.VerificationType)
            {
                case VerificationType.Confirmation:
                    parameters = deviceFunctions.GetAddressVerificationParameters(this.verificationSet.EngineeringDevice);
                    result = deviceFunctions.ConfirmSafetyAddress(this.verificationSet.EngineeringDevice, parameters);
                    break;
                case VerificationType.Release:
                    parameters = deviceFunctions.GetParametersetReleaseParameters(this.verificationSet.EngineeringDevice);
                    result = deviceFunctions.ReleaseParameterset(this.verificationSet.EngineeringDevice, parameters);
                    break;
                case VerificationType.Encoder:
                    parameters = deviceFunctions.GetEncoderVerificationParameters(this.verificationSet.EngineeringDevice);
                    result = deviceFunctions.ConfirmSafetyEncoder(this.verificationSet.EngineeringDevice, parameters);
                    break;
                case VerificationType.Restart:
                    parameters = deviceFunctions.GetRestartAcknowledgeVerificationParameters(this.verificationSet.EngineeringDevice);
                    result = deviceFunctions.ConfirmRestartAcknowledge(this.verificationSet.EngineeringDevice, parameters);
                    break;
                case VerificationType.ResetError:
                    parameters = deviceFunctions.GetResetErrorAcknowledgeVerificationParameters(this.verificationSet.EngineeringDevice);
                    result = deviceFunctions.ConfirmResetErrorAcknowledge(this.verificationSet.EngineeringDevice, parameters);
                    break;
            }

            // Restores the Check-only state whatever the outcome.
            this.IsCheckButtonVisible = true;
            this.IsCancelButtonVisible = false;
            this.IsConfirmButtonVisible = false;

            if (result != null && result.Success)
            {
                this.Status = Resources.Confirmed;
            }
            else
            {
                // A failed result shows its own Message. Only a null result, from a type outside
                // the five cases, shows the generic Failure text.
                this.Status = result != null ? result.Message : Resources.Failure;
            }
        }

        #region INotifyPropertyChanged Member

        /// <summary>
        /// Occurs when the value of a property is changed.
        /// </summary>
        /// <seealso cref="INotifyPropertyChanged.PropertyChanged" />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invokes the <see cref="PropertyChanged"/> event for the specified property name.
        /// </summary>
        /// <param name="propertyName">The name of the property, whose value has changed.</param>
        [NotifyPropertyChangedInvocator]
        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is read once by ?., so it runs on whichever thread sets the property,
            // including checkDeviceThread.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Changes the verification type.
        /// </summary>
        /// <param name="index">the index to change verification type to.</param>
        public void ChangeVerificationType(int index)
        {
            // Status is cleared first, even for an index outside 0–4, which leaves the type
            // unchanged. The index order (Confirmation, Encoder, Release, ResetError, Restart)
            // matches ConfirmationWindow's tab mapping; for example, index 2 selects Release.
            Status = string.Empty;

            switch (index)
            {
                case 0:
                    verificationSet.VerificationType = VerificationType.Confirmation;
                    break;
                case 1:
                    verificationSet.VerificationType = VerificationType.Encoder;
                    break;
                case 2:
                    verificationSet.VerificationType = VerificationType.Release;
                    break;
                case 3:
                    verificationSet.VerificationType = VerificationType.ResetError;
                    break;
                case 4:
                    verificationSet.VerificationType = VerificationType.Restart;
                    break;
            }
        }

        /// <summary>
        /// Reads the checksum of the release parameters of the verification set into <see cref="ParametersetChecksum"/>.
        /// </summary>
        public void GetChecksum()
        {
            // Reads the release parameters from the device. If they or their checksum are null,
            // ParametersetChecksum keeps its previous value and no change is raised.
            var myParameters = deviceFunctions.GetParametersetReleaseParameters(this.verificationSet.EngineeringDevice);

            if (myParameters != null && myParameters.ParametersetChecksum != null)
            {
                ParametersetChecksum = myParameters.ParametersetChecksum.ToString();
            }
        }

        /// <summary>
        /// Validates password
        /// </summary>
        /// <returns>true if either a valid password is set or if the user has successfully entered a password that is verified.</returns>
        public bool ValidatePassword()
        {
            // Defaults to true. With no device functions, no password requirement or no password
            // manager, the check passes without a prompt.
            var result = true;
            if (this.deviceFunctions != null && this.deviceFunctions.IsDownloadPasswordRequired && this.deviceFunctions.PasswordManager != null)
            {
                var passwordFailed = false;

                // A stored, unexpired password is first verified against the device. The user is
                // asked only if that fails, none is stored, or the password has expired.
                if (!this.deviceFunctions.PasswordManager.PasswordExpired && (this.deviceFunctions.PasswordManager.ActivePassword == null
                    || !this.deviceFunctions.VerifyDownloadPassword(this.deviceFunctions.PasswordManager.ActivePassword.Data).Success))
                {
                    passwordFailed = true;
                }

                // An expired password skips the device verification above and goes straight to the
                // dialog. An unexpired stored password that the device accepts leaves result true,
                // and no dialog is shown.
                if (this.deviceFunctions.PasswordManager.PasswordExpired || passwordFailed)
                {
                    IDialogControl dialogControl = this.deviceFunctions.DialogFactory.GetDialogControl(DialogType.Password);
                    dialogControl.ShowControl();

                    // A null dialog result counts as failure, the same as false.
                    if (dialogControl.ControlResult != null)
                    {
                        result = (bool)dialogControl.ControlResult;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }

            return result;
        }
    }
}
