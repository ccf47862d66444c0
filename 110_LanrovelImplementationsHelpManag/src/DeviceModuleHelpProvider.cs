/*
 * Finds the help files for a device module: the module's own file from its encoded type, and the
 * owning device's file through the module manager. IsValid reflects only the device lookup, so
 * ModuleFileUrl can be set on an invalid provider. The topic-id constructor stores its id without
 * checks, even 0 or when the device is not found.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Implementations.HelpManager.FileReading;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.HelpManager.Utilities
{
    internal class DeviceModuleHelpProvider : IHelpProvider
    {
        private ICustomization customization;
        public DeviceModuleHelpProvider(IDeviceModule devMod)
        {
            if (devMod == null)
            {
                return;
            }

            GetHelpCaller = HelpCaller.Module;

            IsValid = FindDeviceModule(devMod);
        }

        public DeviceModuleHelpProvider(IDeviceModule devMod, int topicId)
        {
            if (devMod == null)
            {
                return;
            }

            GetHelpCaller = HelpCaller.Module;

            IsValid = FindDeviceModule(devMod);
            TopicId = topicId;
        }

        /// <summary>
        /// Unity fills this property when SystemManager.InjectServices runs on the first read; the
        /// getter then returns whatever the field holds.
        /// </summary>
        [Dependency]
        public ICustomization Customization
        {
            get
            {
                if (customization == null)
                {
                    SystemManager.InjectServices(this);
                }

                return customization;
            }

            set
            {
                customization = value;
            }
        }

        public int TopicId { get; private set; }

        public string ModuleFileUrl { get; private set; }

        public string DeviceFileUrl { get; private set; }

        public string ApplicationFileUrl { get; private set; }

        public string LibFileUrl { get; private set; }

        public HelpCaller GetHelpCaller { get; private set; }

        public bool IsValid { get; private set; }

        private bool FindDeviceModule(IDeviceModule deviceModule)
        {
            var encodedTypeModul = HelpUtilities.GetEncodedType(deviceModule);
            // The module file is looked up before the device is resolved, so it is set even when
            // FindDevice later returns false.
            ModuleFileUrl = Customization.EasyStarter.HelpAsPdf ? PdfFileReader.Instance.GetPDFFileByEncodedType(encodedTypeModul) : ChmFileReader.Instance.GetHelpFileByEncodedType(encodedTypeModul);

            // The module manager result is used without a null check; a null device from GetDevice
            // makes FindDevice return false.
            var dev = SystemManager.GetService<IDeviceModuleManager>().GetDevice(deviceModule);
            return FindDevice(dev);
        }

        private bool FindDevice(IDevice device)
        {
            if (device == null)
            {
                return false;
            }

            var encodedType = HelpUtilities.GetEncodedType(device);
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            DeviceFileUrl = Customization.EasyStarter.HelpAsPdf ? PdfFileReader.Instance.GetPDFFileByEncodedType(encodedType) : ChmFileReader.Instance.GetHelpFileByEncodedType(encodedType);

            return true;
        }
    }
}
