/*
 * Turns a DeviceApplicationPreview into a project device. It creates the device from the preview's
 * description, inserts a module for each used slot and the strategy's application description,
 * then attaches the opened LDA file to the device's data element. When the archive holds safety
 * files, the safety parameter set, its checksum, version, drive mode and passwords are read from
 * them and handed to the safety manager. The device strategy is notified last, after all of this
 * data is in place. Services are injected when the SystemManager is initialized.
 */
using System;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Implementations.DeviceApplication.DeviceStrategies;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.DeviceApplication
{
    internal class DeviceBuildup
    {
        public DeviceBuildup()
        {
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }
        }

        [Dependency]
        public IProjectManager ProjectManager { get; set; }

        [Dependency]
        public IDeviceApplicationBuilder DeviceApplicationBuilder { get; set; }

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        [Dependency]
        public ISafetyManager SafetyManager { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        [Dependency]
        public IDeviceManager DeviceManager { get; set; }

        [Dependency]
        public IDeviceModuleManager DeviceModuleManager { get; set; }

        [Dependency]
        public IApplicationManager ApplicationManager { get; set; }

        public IDevice CreateDevice(IDeviceApplicationPreview deviceApplicationPreview)
        {
            // Only the concrete DeviceApplicationPreview is accepted; any other implementation
            // causes an ArgumentException.
            DeviceApplicationPreview ldaPreivew = deviceApplicationPreview as DeviceApplicationPreview;

            if (ldaPreivew == null)
            {
                throw new ArgumentException("LDA preview object has wrong type.");
            }

            IDeviceDescription deviceDescription = ldaPreivew.DeviceDescription;
            IDevice device = null;
            // Without a device description nothing is created and null is returned.
            if (deviceDescription != null)
            {
                device = DeviceManager.CreateDevice(deviceDescription);

                // Insert device modules used and saved in LDA archive
                foreach (string slotName in ldaPreivew.UsedSlots)
                {
                    // InsertDeviceModule skips slots whose module was not resolved and slots the
                    // device does not have.
                    InsertDeviceModule(device, ldaPreivew.GetDeviceModuleDescription(slotName), slotName);
                }

                IApplicationDescription applicationDescription = GetApplicationDescription(ldaPreivew);
                if (applicationDescription != null)
                {
                    ApplicationManager.InsertApplication(applicationDescription, device);
                }

                DeviceApplicationDataElement deviceApplicationDataElement = ProjectManager.GetDataElement<DeviceApplicationDataElement>(device);
                IDeviceApplication deviceApplication = DeviceApplicationBuilder.Open(ldaPreivew.File);
                // If the builder cannot open the file, the device is returned with its modules and
                // application but without LDA data or safety settings.
                if (deviceApplication != null)
                {
                    // set LDA file

                    deviceApplicationDataElement.DeviceApplication = deviceApplication;

                    // load safety parameters, if exist

                    if (DeviceApplicationBuilder.ContainsFiles(deviceApplication, FileType.SafetyFile))
                    {
                        // ReadSafetyFile returns null when the entry cannot be opened, and that
                        // null is passed on unchanged.
                        byte[] contents = ReadSafetyFile(deviceApplication, "SafetyParameters.bin");

                        string stringValue = DeviceApplicationBuilder.GetSupplement(deviceApplication, "SafetyParameters.bin", "SafetyParameterCrc");
                        ulong longValue = 0;

                        // A missing supplement leaves 0, and a value that is not hex is reset to
                        // 0. HexNumber also allows surrounding white space, so " 1A2B" parses to
                        // 6699.
                        if(!string.IsNullOrEmpty(stringValue) && !ulong.TryParse(stringValue, NumberStyles.HexNumber, CultureSettings.InvariantSettings, out longValue))
                        {
                            longValue = 0;
                        }

                        SafetyManager.SetSafetyParameterset(device, contents, longValue);

                        Version version;
                        // An unparsable version leaves the parameter set version untouched.
                        if (Version.TryParse(DeviceApplicationBuilder.GetSupplement(deviceApplication, "SafetyParameters.bin", "ParametersetVersion"), out version))
                        {
                            SafetyManager.SetParametersetVersion(device, version);
                        }

                        string driveModeSupplement = DeviceApplicationBuilder.GetSupplement(deviceApplication, "SafetyParameters.bin", "DriveMode");
                        DriveMode driveMode;

                        // The drive mode is matched case-insensitively against DriveMode; an empty
                        // or unparsable value sets nothing.
                        if (!string.IsNullOrEmpty(driveModeSupplement) && Enum.TryParse(driveModeSupplement, true, out driveMode))
                        {
                            SafetyManager.SetDriveMode(device, driveMode);
                        }

                        // load password

                        contents = ReadSafetyFile(deviceApplication, "SafePWD.pwd");
                        SafetyManager.SetDownloadPassword(device, contents);

                        contents = ReadSafetyFile(deviceApplication, "Loader.pwd");
                        SafetyManager.SetLoaderPassword(device, contents);

                        string editPassword = DeviceApplicationBuilder.GetSupplement(deviceApplication, "SafetyParameters.bin", "EditPassword");
                        // An empty edit password is not applied.
                        if (!string.IsNullOrEmpty(editPassword))
                        {
                            SafetyManager.SetEditPassword(device, editPassword);
                        }
                    }

                    // if the device is added to a MC-PLmotion-device the device needs additional information
                    // from the application file / safetys 'ApplicationDevice' or 'AdditionalGroupParameter1'
                    LdaDeviceStrategyFactory.GetStrategy(ldaPreivew)?.DeviceCreated(device, deviceApplication);
                }
            }

            return device;
        }

        /// <summary>
        /// Does nothing when the description is null or the device has no slot of that name.
        /// </summary>
        private void InsertDeviceModule(IDevice device, IDeviceModuleDescription deviceModuleDescription, string slotName)
        {
            ISlot slot = DeviceModuleManager.GetSlot(device, slotName);
            if (deviceModuleDescription != null && slot != null)
            {
                DeviceModuleManager.InsertDeviceModule(deviceModuleDescription, slot);
            }
        }

        private IApplicationDescription GetApplicationDescription(DeviceApplicationPreview deviceApplicationPreview)
        {
            LdaDeviceStrategyBase deviceStrategy = LdaDeviceStrategyFactory.GetStrategy(deviceApplicationPreview);
            return deviceStrategy?.GetApplicationDescription(deviceApplicationPreview);
        }

        /// <summary>
        /// Reads the stream fully, then closes it; returns null when the builder returns no stream.
        /// </summary>
        private byte[] ReadSafetyFile(IDeviceApplication deviceApplication, string fileName)
        {
            Stream inputStream = DeviceApplicationBuilder.OpenFile(deviceApplication, fileName, FileType.SafetyFile);

            if (inputStream != null)
            {
                byte[] contents = ReadToEnd(inputStream);
                inputStream.Close();
                return contents;
            }

            return null;
        }

        /// <summary>
        /// Copies the bytes from the stream's current position to its end into a new array.
        /// </summary>
        private static byte[] ReadToEnd(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
