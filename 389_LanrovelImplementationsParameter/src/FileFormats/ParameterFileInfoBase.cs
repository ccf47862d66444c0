namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    using Engineering.ParameterFileManager.Contracts.Model;
    using Model.Device;
    using System.IO;

    /// <summary>
    /// Base class for parameter file information.
    /// </summary>
    internal abstract class ParameterFileInfoBase : IParameterFileInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterFileInfoBase"/> class.
        /// </summary>
        protected ParameterFileInfoBase()
        {
            // Null means the file did not state the flag, which is distinct from false.
            this.LoadLanrovelDefaultSetting = null;
            this.SaveUserSetting = null;
        }

        /// <summary>
        /// Gets the name and path of the parameter set.
        /// </summary>
        public FileInfo File { get; internal set; }

        /// <summary>
        /// Gets the parameter set file format.
        /// </summary>
        public ParameterSetFileFormat ParameterSetFileFormat { get; set; }

        /// <summary>
        /// Gets the ID of product description (PDB).
        /// </summary>
        public string PdbId { get; internal set; }

        /// <summary>
        /// Gets the EncodedType of product description (PDB).
        /// </summary>
        public string EncodedType { get; internal set; }

        /// <summary>
        /// Gets the name and version of the product type (PDB) <c>e.g. "ECSxA 3.x"</c>.
        /// </summary>
        public IDeviceDescription DeviceDescription { get; internal set; }

        /// <summary>
        /// Gets the custom name of the parameter set.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the name of the PDB file on which the systemblock is based on.
        /// </summary>
        public string PdbName { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the device contains one or more axes.
        /// </summary>
        public AxesDeviceType AxesDeviceType { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the factory setting will be loaded.
        /// </summary>
        public bool? LoadLanrovelDefaultSetting { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the user setting will be saved.
        /// </summary>
        public bool? SaveUserSetting { get; internal set; }

        /// <summary>
        /// Gets the count of available parameter values (in total).
        /// </summary>
        public abstract int ParameterValueCount { get; }
    }
}
