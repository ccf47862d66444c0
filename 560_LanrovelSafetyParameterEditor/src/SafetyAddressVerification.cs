/*
 * Wraps an address-verification bootstrapper so a host can register safety adapters and show a
 * modal verification window for a set of devices. The constructor builds the bootstrapper on the
 * editor's base safety directory and runs it at once, so every service later fetched through
 * GetExportedValue comes from that run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.View;

namespace Lanrovel.SafetyParameterEditor
{
    public class SafetyAddressVerification : IDisposable
    {
        private readonly BootstrapperAddressVerification bootstrapper;

        internal SafetyAddressVerification()
        {
            this.bootstrapper = new BootstrapperAddressVerification(SafetyEditor.BaseSafetyDirectory);
            this.bootstrapper.Run();
        }

        /// <summary>
        /// Unlike Dispose, Close also resets the bootstrapper's main control, and does so after
        /// disposing it.
        /// </summary>
        public void Close()
        {
            this.bootstrapper.Dispose();
            this.bootstrapper.ResetMainControl();
        }

        public void RegisterAdapter<TAdapter>(TAdapter adapter) where TAdapter : class, ISafetyAdapter
        {
            var adapterController = this.bootstrapper.GetExportedValue<IAdapterController>();
            adapterController.Register(adapter);
        }

        public void ShowAddressVerificationWindow(IEnumerable<ISafetyDeviceInformation> deviceInformation)
        {
            // A null sequence returns without opening anything, while an empty one still opens the
            // window with no sets.
            if (deviceInformation == null)
            {
                return;
            }

            var dialogService = this.bootstrapper.GetExportedValue<IDialogService>();
            var deviceFunctions = this.bootstrapper.GetExportedValue<IDeviceFunctions>();
            var descriptionManager = this.bootstrapper.GetExportedValue<IDescriptionManager>();

            var verificationWindow = dialogService.GetWindow<IVerificationWindow>();
            verificationWindow.VerificationType = VerificationType.SafetyAddressVerification;
            foreach (var safetyDeviceInformation in deviceInformation)
            {
                // Each device's option description is loaded in the current UI culture before its
                // parameters are read and its set is added.
                descriptionManager.LoadSafetyOptionDescription(safetyDeviceInformation.EngineeringDevice, safetyDeviceInformation.DescriptionFile, CultureInfo.CurrentUICulture);
                var verificationParameters = deviceFunctions.GetAddressVerificationParameters(safetyDeviceInformation.EngineeringDevice);
                verificationWindow.AddAddressVerificationSet(safetyDeviceInformation.EngineeringDevice, safetyDeviceInformation.DeviceType, safetyDeviceInformation.DeviceName, verificationParameters);
            }

            // The window is shown only after every device has been added, so it opens with the
            // full list.
            verificationWindow.ShowDialog();
        }

        #region IDisposable
        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the bootstrapper is released, and only when disposing is true, so a call with false
        /// does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (this.bootstrapper != null)
            {
                this.bootstrapper.Dispose();
            }
        }
        #endregion
    }
}
