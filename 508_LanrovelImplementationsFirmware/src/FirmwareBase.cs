namespace Lanrovel.Implementations.Firmware
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Engineering;
    using Engineering.Firmware.Contracts.Model;

    /// <summary>
    /// Class representation of a firmware file (.lfw)
    /// </summary>
    public class FirmwareBase : IFirmware, ILfwFile, ILfwHeader, ILfwConfigCommon, IPackageInfo
    {
        /// <summary>Holds Errors occured during initial check firmware.</summary>
        internal ReadOnlyCollection<string> Errors;

        /// <summary>Holds AssignSection based on backend name</summary>
        private readonly Dictionary<string, string> assignSectionToFile = new Dictionary<string, string>();

        /// <summary>Variable holding the DisplayText value of a LFW file. Used in the Config folder tree.</summary>
        private string displayText = string.Empty;

        /// <summary>Initializes a new instance of the <see cref="FirmwareBase"/> class.</summary>
        public FirmwareBase()
        {
            this.HasDeviceLock = false;
        }

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        /// <value>
        /// The file name.
        /// </value>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the full name of the file.
        /// </summary>
        /// <value>
        /// The full name of the file.
        /// </value>
        public string FullFileName { get; set; }

        /// <summary>
        /// Gets or sets the full name of the config file.
        /// </summary>
        /// <value>
        /// The full name of the config file.
        /// </value>
        public string FullConfigFileName { get; set; }

        /// <summary>
        /// Gets or sets the raw ekz.
        /// </summary>
        /// <value>
        /// The raw ekz.
        /// </value>
        public string RawEkz { get; set; }

        /// <summary>
        /// Gets or sets the name of the model.
        /// </summary>
        /// <value>
        /// The name of the model.
        /// </value>
        public string ModelName { get; set; }

        /// <summary>
        /// Gets or sets the name of the variant.
        /// Accessor just for the reason to support upper layers to overwrite this string (Module C25 using).
        /// </summary>
        public virtual string VariantName { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the full version.
        /// </summary>
        /// <value>
        /// The full version.
        /// </value>
        public string FullVersion { get; set; }

        /// <summary>
        /// Gets or sets the size header.
        /// </summary>
        /// <value>
        /// The size header.
        /// </value>
        public UInt32 SizeHeader { get; set; }

        /// <summary>
        /// Gets or sets the size bin.
        /// </summary>
        /// <value>
        /// The size bin.
        /// </value>
        public UInt32 SizeBin { get; set; }

        /// <summary>
        /// Gets or sets the main version from LFW header.
        /// </summary>
        /// <value>
        /// The main version from LFW header.
        /// </value>
        public int MainVersionFromLfwHeader { get; set; }

        /// <summary>
        /// Gets or sets the build number.
        /// </summary>
        /// <value>
        /// The build number.
        /// </value>
        public int BuildNumber { get; set; }

        /// <summary>
        /// Gets or sets the name of the author.
        /// </summary>
        /// <value>
        /// The name of the author.
        /// </value>
        public string AuthorName { get; set; }

        /// <summary>
        /// Gets or sets the name of the author sur.
        /// </summary>
        /// <value>
        /// The name of the author sur.
        /// </value>
        public string AuthorSurName { get; set; }

        /// <summary>
        /// Gets or sets the build date.
        /// </summary>
        /// <value>
        /// The build date.
        /// </value>
        public string BuildDate { get; set; }

        /// <summary>
        /// Gets or sets the target system.
        /// </summary>
        /// <value>
        /// The target system.
        /// </value>
        public UInt32 TargetSystem { get; set; }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        public string Comment { get; set; }

        /// <summary>
        /// Gets AssignSectionToFile.
        /// </summary>
        public IDictionary<string, string> AssignSectionToFile
        {
            get { return this.assignSectionToFile; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the description override is done in config read.
        /// </summary>
        public bool DescriptionOverride { get; set; }

        /// <summary>
        /// Gets a value indicating whether  to use the build number for release information.
        /// Build number is not to take as slave information (be aware of LECOM_DEVICE_IDENT)
        /// </summary>
        public virtual bool UseBuildNumberForReleaseInformation
        {
            // Derived types can return false to keep the build number out of the release
            // information.
            get { return true; }
        }

        /// <summary>
        /// Is called at runtime, immediatly before creating the files for transfer.
        /// Can be used to overload in derived classes.
        /// </summary>
        /// <param name="guidKey">The key to be used</param>
        /// <returns>true to indicate that the file may be used, else false.</returns>
        public virtual bool ProvideStrategy(string guidKey)
        {
            // The base class accepts every key; derived types can override this to veto a file
            // right before the transfer files are created.
            return true;
        }

        /// <summary>
        /// Property for the displaytext value of a firmware file.
        /// </summary>
        public string DisplayText
        {
            get { return this.displayText; }
            set { this.displayText = value; }
        }

        /// <summary>
        /// Gets or sets the device family info from xml.
        /// </summary>
        public string DeviceFamily { get; set; }

        /// <summary>
        /// Gets or sets the product family info from xml.
        /// </summary>
        public string ProductFamily { get; set; }

        /// <summary>
        /// Gets or sets the product name family info from xml.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>Read Configuration for DC171 and DC172</summary>
        /// <param name="path">Path of the file</param>
        /// <param name="fileName">Filename of the config file (depending on DLT file)</param>
        /// <returns>modelname</returns>
        public virtual string ReadConfig(string path, string fileName)
        {
            return string.Empty;
        }

        /// <summary>Read Configuration for DC175</summary>
        /// <param name="fullFileNameXmlConfig">XmlConfigFile</param>
        /// <param name="xmlSchema">XML Schema</param>
        /// <returns>displaytext</returns>
        public virtual string ReadConfigXml(string fullFileNameXmlConfig, string xmlSchema)
        {
            // The schema file name is fixed, and the xmlSchema argument is used as the folder that
            // holds it.
            var reader = new FirmwareConfigReader(fullFileNameXmlConfig, Path.Combine(xmlSchema, @"LfwConfigBase.xsd"));

            // A reader with no collected elements makes this method return null rather than the
            // display text, so callers must separate null from an empty string.
            if (reader.Count > 0)
            {
                // Read additional options to get device informations
                try
                {
                    // Missing elements come back with an empty Value, not an exception, so each
                    // missing one overwrites its property with an empty string.
                    this.DeviceFamily = reader.GetFirmwareConfigElement("DeviceFamily").Value;
                    this.ProductFamily = reader.GetFirmwareConfigElement("ProductFamily").Value;
                    this.ProductName = reader.GetFirmwareConfigElement("ProductName").Value;
                    this.DisplayText = reader.GetFirmwareConfigElement("Displaytext").Value;
                }
                catch (FormatException)
                {
                }
            }
            else
            {
                return null;
            }

            return this.DisplayText;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has device lock.
        /// </summary>
        public bool HasDeviceLock { get; set; }

        /// <summary>
        /// Gets or sets the name of the package. Please be aware of the naming convention.
        /// </summary>
        public string PackageName { get; set; }

        /// <summary>
        /// Gets or sets the version name of the package. Please be aware of the naming convention.
        /// </summary>
        public string PackageVersion { get; set; }
    }
}
