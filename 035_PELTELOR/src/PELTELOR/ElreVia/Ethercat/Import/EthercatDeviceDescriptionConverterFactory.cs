namespace PELTELOR.ElreVia.Ethercat.Import
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// EthernetDeviceDescriptionConverterFactory Factory interface
    /// </summary>
    [TypeGuid("{3992C588-7BDB-4A7C-908D-F444808D8CD2}")]
    public class EthercatDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
    {
        /// <summary>
        /// Gets the Name of company converter
        /// </summary>
        public string Name
        {
            get
            {
                // Name and filter are looked up in the resources on every read, not cached.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"EthercatDeviceDescriptionConverter_Name");
            }
        }

        /// <summary>
        /// Create device converter
        /// </summary>
        /// <returns>created device converter</returns>
        public IDeviceDescriptionConverter Create()
        {
            // Each call returns a fresh converter, which creates its own set of additional
            // converters.
            return new ETCDeviceDescriptionConverter();
        }

        /// <summary>
        /// Gets the FileFilter
        /// </summary>
        public string FileFilter
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"EthercatDeviceDescriptionConverter_Filter");
            }
        }
    }
}
