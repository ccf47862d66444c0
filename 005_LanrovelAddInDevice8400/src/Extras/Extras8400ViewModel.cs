/*
 * A WPF view model for one device's extra settings: four passwords, whether all parameters or only
 * some parameter groups are saved, and a connection picker for setting parameters online. The
 * constructor injects the services first and then builds the password objects from values read
 * through them. Properties keep no local copy: each get and set goes straight through the offline
 * device facade or the safety manager for the stored device. Password edits come back through
 * callbacks handed to each password object.
 */
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Common.Controls.Password;
using Lanrovel.Gui.DeviceInsertionControls.Online;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;

namespace Lanrovel.AddIn.Device8400.Extras
{
    /// <summary>
    ///     Viewmodel for the additional settings like passwords and parameter download.
    /// </summary>
    public class Extras8400ViewModel : BindableObject
    {
        private readonly IDevice device;

        public Extras8400ViewModel(IDevice device)
        {
            this.device = device;
            // Injection must run before InitializePasswords, which reads through
            // OfflineDeviceFacade and SafetyManager. When the system manager is not initialized,
            // these services are left unset here.
            if (Engineering.SystemManager.IsInitialized)
            {
                Engineering.SystemManager.InjectServices(this);
            }
            this.SelectConnectionViewModel = new SelectConnectionViewModel(device);
            InitializePasswords();
        }

        #region Injected services

        [Dependency]
        public ISafetyManager SafetyManager { get; set; }

        [Dependency]
        public IOfflineDeviceFacade OfflineDeviceFacade { get; set; }

        [Dependency]
        public IAddInManager AddInManager { get; set; }

        [Dependency]
        public IDeviceApplicationManager DeviceApplicationManager { get; set; }
        #endregion


        /// <summary>
        /// This indictate that a device has sfg/tr or stopandsecure
        /// </summary>
        public bool HasSafety
        {
            get
            {
                // This is recomputed on every read and passes the default HostApplication value.
                return SafetyManager.HasParameterisedSafetyOption(device, default(HostApplication));
            }
        }

        #region Passwords
        public Password DevicePassword { get; private set; }
        public HashValuePassword LoaderPassword { get; private set; }
        public HashValuePassword DownloadPassword { get; private set; }
        public Password EditPassword { get; private set; }
        #endregion

        #region Parameter selection

        /// <summary>
        /// No field backs this value, so the facade's stored flag for the device is the only source
        /// of truth.
        /// </summary>
        public bool AllParameters
        {
            get
            {
                return OfflineDeviceFacade.GetSaveAllParameter(device);
            }
            set
            {
                OfflineDeviceFacade.SetSaveAllParameter(device, value);
                OnPropertyChanged("AllParameters");
            }
        }

        /// <summary>
        /// This is the inverse view of AllParameters. Setting it to true calls the AllParameters
        /// setter with false, which stores false and raises AllParameters changed; this setter then
        /// raises its own name, so bindings to both update.
        /// </summary>
        public bool ParameterExclusion
        {
            get
            {
                return !AllParameters;
            }
            set
            {
                AllParameters = !value;
                OnPropertyChanged("ParameterExclusion");
            }
        }

        /// <summary>
        /// Excluded groups are bit flags, and the setter changes only the PcCommunication bit of
        /// the current mask. For example, with Motor excluded, setting true stores Motor |
        /// PcCommunication, and setting false again stores Motor.
        /// </summary>
        public bool ExcludePcCommunicationParameter
        {
            get
            {
                return OfflineDeviceFacade.GetExcludedParameterGroups(device).HasFlag(ParameterGroups.PcCommunication);
            }

            set
            {
                if (value)
                {
                    OfflineDeviceFacade.SetExcludedParameterGroups(device, OfflineDeviceFacade.GetExcludedParameterGroups(device) | ParameterGroups.PcCommunication);
                }
                else
                {
                    OfflineDeviceFacade.SetExcludedParameterGroups(device, OfflineDeviceFacade.GetExcludedParameterGroups(device) & ~ParameterGroups.PcCommunication);
                }

                OnPropertyChanged("ExcludePcCommunicationParameter");
            }
        }

        /// <summary>
        /// This works like ExcludePcCommunicationParameter but on the Motor bit, so any other
        /// excluded groups stay as they are.
        /// </summary>
        public bool ExcludeMotorParameter
        {
            get
            {
                return OfflineDeviceFacade.GetExcludedParameterGroups(device).HasFlag(ParameterGroups.Motor);
            }

            set
            {
                if (value)
                {
                    OfflineDeviceFacade.SetExcludedParameterGroups(device, OfflineDeviceFacade.GetExcludedParameterGroups(device) | ParameterGroups.Motor);
                }
                else
                {
                    OfflineDeviceFacade.SetExcludedParameterGroups(device, OfflineDeviceFacade.GetExcludedParameterGroups(device) & ~ParameterGroups.Motor);
                }

                OnPropertyChanged("ExcludeMotorParameter");
            }
        }

        #endregion

        #region Set parameters online

        public SelectConnectionViewModel SelectConnectionViewModel { get; }

        #endregion

        /// <summary>
        /// Device and edit passwords are held as text, while loader and download passwords are held
        /// as hash values built by CalculateHashValue. Each object gets the callback that writes
        /// its value back when it changes.
        /// </summary>
        private void InitializePasswords()
        {
            DevicePassword = new Password(DevicePasswordChanged) { Text = OfflineDeviceFacade.GetDevicePassword(device) };
            LoaderPassword = new HashValuePassword(LoaderPasswordChanged, CalculateHashValue) { HashValue = SafetyManager.GetLoaderPassword(device) };
            DownloadPassword = new HashValuePassword(DownloadPasswordChanged, CalculateHashValue) { HashValue = SafetyManager.GetDownloadPassword(device) };
            EditPassword = new Password(EditPasswordChanged) { Text = SafetyManager.GetEditPassword(device) };
        }

        /// <summary>
        /// The safety manager is resolved from the system manager on each call rather than taken
        /// from the injected SafetyManager property.
        /// </summary>
        private byte[] CalculateHashValue(string text)
        {
            return Engineering.SystemManager.GetService<ISafetyManager>().CalculateSafetyPassword(text);
        }

        /// <summary>
        /// Only this callback also marks the device as modified; the three safety password
        /// callbacks just store the new value.
        /// </summary>
        private void DevicePasswordChanged()
        {
            OfflineDeviceFacade.SetDevicePassword(device, DevicePassword.Text);
            DeviceApplicationManager.SetIsModified(device);
        }

        /// <summary>
        /// Only the hash value is stored for the loader password, not the entered text.
        /// </summary>
        private void LoaderPasswordChanged()
        {
            SafetyManager.SetLoaderPassword(device, LoaderPassword.HashValue);
        }

        private void DownloadPasswordChanged()
        {
            SafetyManager.SetDownloadPassword(device, DownloadPassword.HashValue);
        }

        private void EditPasswordChanged()
        {
            SafetyManager.SetEditPassword(device, EditPassword.Text);
        }
    }
}
