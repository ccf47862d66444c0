/*
 * Creates and runs an address-verification bootstrapper rooted at the editor's base safety
 * directory, then uses the services it exports. Callers register safety adapters with its adapter
 * controller and pass device information to open the confirmation window modally. Close and
 * Dispose release the bootstrapper.
 */
using Lanrovel.Safety.Services;
using Lanrovel.Safety.View;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.DeviceFunctions;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.SafetyParameterEditor
{
    public class SafetyAddressVerification : IDisposable
    {
        private readonly BootstrapperAddressVerification bootstrapper;

        internal SafetyAddressVerification()
        {
            // Run is called in the constructor, so the other members can request exported services
            // immediately after construction.
            this.bootstrapper = new BootstrapperAddressVerification(SafetyEditor.BaseSafetyDirectory);

            bootstrapper.Run();
        }

        public void Close()
        {
            this.bootstrapper.Dispose();
            // Close disposes the bootstrapper before resetting its main control.
            this.bootstrapper.ResetMainControl();
        }

        public void RegisterAdapter<TAdapter>(TAdapter adapter) where TAdapter : class, ISafetyAdapter
        {
            IAdapterController controller = this.bootstrapper.GetExportedValue<IAdapterController>();
            controller.Register<TAdapter>(adapter);
        }

        public void ShowAddressVerificationWindow(IEnumerable<ISafetyDeviceInformation> deviceInformation)
        {
            // A null collection returns without resolving services or opening the window, but an
            // empty collection still shows the window.
            if (deviceInformation == null)
            {
                return;
            }

            IDialogService dialogService = this.bootstrapper.GetExportedValue<IDialogService>();

            IDeviceFunctions deviceFunctions = bootstrapper.GetExportedValue<IDeviceFunctions>();
            IConfirmationFunctions confirmationFunctions = bootstrapper.GetExportedValue<IConfirmationFunctions>();
            IDescriptionManager descriptionManager = bootstrapper.GetExportedValue<IDescriptionManager>();

            // The window is fetched before the loop, and it is shown only after every device has
            // been processed.
            var confirmationWindow = dialogService.GetWindow<IConfirmationWindow>();

            foreach (var info in deviceInformation)
            {
                // Descriptions load in the current UI culture before the device's verification
                // parameters are requested; that call's return value is not used here.
                descriptionManager.LoadSafetyOptionDescription(info.EngineeringDevice, info.DescriptionFile, CultureInfo.CurrentUICulture);
                confirmationFunctions.GetAddressVerificationParameters(info.EngineeringDevice);
            }

            confirmationWindow.ShowDialog();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // With disposing false, nothing is released.
            if (!disposing) return;

            this.bootstrapper?.Dispose();
        }
    }
}
