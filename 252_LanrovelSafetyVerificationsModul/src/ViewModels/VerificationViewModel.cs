namespace Lanrovel.Safety.VerificationsModule.ViewModels
{
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Windows;

    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;
    using Lanrovel.Safety.VerificationsModule.Properties;
    using Lanrovel.Safety.View;

    using VerificationType = Lanrovel.Safety.View.VerificationType;

    /// <summary>
    /// NonShared gives each import its own instance, so sets added in one window do not show in
    /// another.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VerificationViewModel : Observable<VerificationViewModel>
    {
        /// <summary>
        /// Observable, so the grid adds a row as each device is added. This class only ever adds to
        /// it.
        /// </summary>
        private readonly ObservableCollection<VerificationSetViewModel> addressVerificationSets =
            new ObservableCollection<VerificationSetViewModel>();

        private VerificationType verificationType;

        public VerificationViewModel(IDeviceFunctions devicefunctions, IDeviceCommunication devicecommunication, ICipSafety cipSafety)
        {
            this.DeviceFunctions = devicefunctions;
            this.DeviceCommunication = devicecommunication;
            this.CipSafety = cipSafety;
        }

        internal ICipSafety CipSafety { get; set; }

        internal IDeviceFunctions DeviceFunctions { get; set; }

        internal IDeviceCommunication DeviceCommunication { get; set; }

        /// <summary>
        /// Gets the address verification sets.
        /// </summary>
        public ObservableCollection<VerificationSetViewModel> AddressVerificationSets
        {
            get
            {
                return this.addressVerificationSets;
            }
        }

        /// <summary>
        /// Adds the specified address verification set.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="parameters">The set parameters.</param>
        /// <returns>the verification set view model or null if the device does not support the current verification type</returns>
        public VerificationSetViewModel AddAddressVerificationSet(
            object engineeringDevice,
            string deviceType,
            string deviceName,
            IVerificationParameters parameters)
        {
            // A type without a case, including None, leaves isSupported false, so no set is added.
            bool isSupported = false;

            switch (this.VerificationType)
            {
                case VerificationType.Confirmation:
                    isSupported = this.DeviceFunctions.IsAddressConfirmationSupported(engineeringDevice);
                    break;
                case VerificationType.Release:
                    isSupported = this.DeviceFunctions.IsParametersetReleaseSupported(engineeringDevice);
                    break;
                case VerificationType.Encoder:
                    isSupported = this.DeviceFunctions.IsSafetyEncoderConfirmationSupported(engineeringDevice);
                    break;
                case VerificationType.Restart:
                    isSupported = this.DeviceFunctions.IsRestartAcknowledgeSupported(engineeringDevice);
                    break;
                case VerificationType.ResetError:
                    isSupported = this.DeviceFunctions.IsResetErrorAcknowledgeSupported(engineeringDevice);
                    break;
            }

            if (isSupported)
            {
                // The set copies the current type. Later changes to this view model's type do not
                // reach existing sets.
                VerificationSet verificationSet = new VerificationSet(this.VerificationType) { EngineeringDevice = engineeringDevice, DeviceType = deviceType, DeviceName = deviceName, Parameters = parameters };
                // The new set shares this view model's device services.
                VerificationSetViewModel verificationSetViewModel = new VerificationSetViewModel(DeviceFunctions, DeviceCommunication, verificationSet);
                this.addressVerificationSets.Add(verificationSetViewModel);
                return verificationSetViewModel;
            }

            // Null tells the caller the device does not support the current type.
            return null;
        }

        /// <summary>
        /// Gets or sets the type of the verification.
        /// </summary>
        /// <value>
        /// The type of the verification.
        /// </value>
        public VerificationType VerificationType
        {
            get
            {
                return verificationType;
            }

            set
            {
                // Only VerificationType is announced here. Title and the column visibilities
                // depend on it but get no notification from this setter.
                verificationType = value;
                OnPropertyChanged(nameof(VerificationType));
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            get
            {
                // Every type other than Confirmation, including None, gets the
                // release-parameter-set title.
                if (VerificationType != VerificationType.Confirmation)
                {
                    return Resources.TitleReleaseParameterset;
                }

                return Resources.TitleSafetyAddressConfirmation;
            }
        }

        /// <summary>
        /// Determines whether [is column safety address is visible].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is column safety address is visible]; otherwise, <c>false</c>.
        /// </returns>
        public Visibility ColumnSafetyAddressVisibility
        {
            get
            {
                // The safety address column is shown only for Confirmation.
                if (VerificationType == VerificationType.Confirmation)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Determines whether [is column checksum is visible].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is column checksum is visible]; otherwise, <c>false</c>.
        /// </returns>
        public Visibility ColumnChecksumVisibility
        {
            get
            {
                // The checksum column is shown only for Release.
                if (VerificationType == VerificationType.Release)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }
    }
}
