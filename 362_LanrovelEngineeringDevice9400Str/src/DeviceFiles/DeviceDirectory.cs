namespace Lanrovel.Engineering.Device9400.Strategies.DeviceFiles
{
    using System.Collections.Generic;
    using GciManager.Contracts.Services;
    using Model.Device;

    /// <summary>
    /// Directory on a device containing <see cref="DeviceFile"/>s.
    /// </summary>
    public class DeviceDirectory
    {
        private readonly List<DeviceFile> files = new List<DeviceFile>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDirectory"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="devicePath">The device path.</param>
        public DeviceDirectory(IDevice device, string devicePath)
        {
            this.Device = device;
            this.DevicePath = devicePath;
        }

        /// <summary>
        /// The device.
        /// </summary>
        public IDevice Device { get; }

        /// <summary>
        /// The path of the <see cref="Device"/>.
        /// </summary>
        public string DevicePath { get; }

        /// <summary>
        /// The files.
        /// </summary>
        public IEnumerable<DeviceFile> Files => this.files;

        /// <summary>
        /// Adds <paramref name="file"/>.
        /// </summary>
        /// <param name="file">The file.</param>
        public void Add(DeviceFile file)
        {
            this.files.Add(file);
        }

        /// <summary>
        /// Test whether the <see cref="DeviceDirectory"/> contains a file with <paramref name="filename"/> (case-insensitive).
        /// </summary>
        /// <param name="filename">Name to test.</param>
        /// <returns><c langword="true"/> when a file with <paramref name="filename"/> was found.</returns>
        public bool Contains(string filename)
        {
            foreach (var deviceFile in this.files)
            {
                // Names are compared without regard to case, using the invariant culture.
                if (string.Compare(deviceFile.Name, filename, System.StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
