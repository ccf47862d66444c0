namespace Lanrovel.Engineering.Device9400.Strategies.DeviceFiles
{
    using System.IO;

    /// <summary>
    /// File on a <see cref="DeviceDirectory"/>.
    /// </summary>
    public class DeviceFile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceFile"/> class.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="name">The name.</param>
        /// <param name="size">The size.</param>
        public DeviceFile(DeviceDirectory directory, string name, int size)
        {
            // A name ending in ".xm" gets an "l" added so it ends in ".xml"; the path on the
            // device then uses the extended name.
            if (name.EndsWith(".xm", System.StringComparison.InvariantCultureIgnoreCase))
            {
                name += "l";
            }

            this.Directory = directory;
            this.Name = name;
            this.Size = size;
        }

        /// <summary>
        /// The directory.
        /// </summary>
        public DeviceDirectory Directory { get; }

        /// <summary>
        /// The name of the file.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The size of the file.
        /// </summary>
        public int Size { get; }

        /// <summary>
        /// Path of the Xml file on a device.
        /// </summary>
        public string DeviceFilePath => Path.Combine(this.Directory.DevicePath, this.Name);
    }
}
