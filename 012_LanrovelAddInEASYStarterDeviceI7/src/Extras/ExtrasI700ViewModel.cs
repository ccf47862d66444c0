/*
 * Backs the Extras tab for one device. It exposes the device's connection selection and whether a
 * parameterised safety option exists. It also exposes an edit password that is written back to the
 * safety manager whenever the password reports a change.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Gui.DeviceInsertionControls.Online;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Common.Controls.Password;

namespace Lanrovel.AddIn.EASYStarter.DeviceI700.Extras
{
    public class ExtrasI700ViewModel : BindableObject
    {
        private readonly IDevice device;

        public ExtrasI700ViewModel(IDevice device)
        {
            this.device = device;
            // Injection has to happen before InitializePasswords, which reads the edit password
            // through SafetyManager.
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }

            this.InitializePasswords();
            this.SelectConnectionViewModel = new SelectConnectionViewModel(device);
        }

        [Dependency]
        public ISafetyManager SafetyManager { get; set; }

        public SelectConnectionViewModel SelectConnectionViewModel { get; }

        /// <summary>
        /// Evaluated on every read, so it reflects the device's current safety parameterisation.
        /// </summary>
        public bool HasSafety => this.SafetyManager.HasParameterisedSafetyOption(this.device, HostApplication.Any);

        public Password EditPassword { get; private set; }

        private void InitializePasswords()
        {
            // The change callback is registered before Text is filled, so later edits reach
            // SetEditPassword for this device.
            this.EditPassword = new Password(this.EditPasswordChanged);
            this.EditPassword.Text = this.SafetyManager.GetEditPassword(this.device);
        }

        private byte[] CalculateHashValue(string text)
        {
            return SystemManager.GetService<ISafetyManager>().CalculateSafetyPassword(text);
        }

        private void EditPasswordChanged()
        {
            this.SafetyManager.SetEditPassword(this.device, this.EditPassword.Text);
        }
    }
}
