/*
 * Bundles a safety device's identity (encoded type, version, type, name, engineering object,
 * description file) into an object whose values are fixed at construction, and gives engineering
 * device objects sequential integer ids.
 */
using Lanrovel.Safety.Integration.Adapters;
using System;
using System.IO;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor {
    class DeviceInformation : ISafetyDeviceInformation {

        /// <summary>
        /// Arguments are stored as given, with no null or format checks; the private setters keep
        /// them unchanged afterwards.
        /// </summary>
        public DeviceInformation(string encodedType, Version version, string deviceType, string deviceName, object engineeringDevice, FileInfo descriptionFile) {
            EncodedType = encodedType;
            Version = version;
            EngineeringDevice = engineeringDevice;
            DeviceType = deviceType;
            DeviceName = deviceName;
            DescriptionFile = descriptionFile;
        }

        public string EncodedType {
            get;
            private set;
        }
        public Version Version {
            get;
            private set;
        }
        public object EngineeringDevice {
            get;
            private set;
        }
        public string DeviceType {
            get;
            private set;
        }
        public string DeviceName {
            get;
            private set;
        }
        public FileInfo DescriptionFile {
            get;
            private set;
        }
    }

    public class EngineeringDeviceObject {
        public EngineeringDeviceObject() {
            // Post-increment gives the first instance Id 0, the next Id 1, and so on.
            Id = idCounter++;
        }
        
        /// <summary>
        /// Shared by every instance and only ever incremented here.
        /// </summary>
        private static int idCounter;

        public int Id {
            get;
        }
    }
}
