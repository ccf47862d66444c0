/*
 * Describes a firmware package configured from an XML file. ReadConfigXml first reads the config
 * type, accepting only i500 or i500Boot, which sets IsBootLoader. It then validates against
 * LfwConfigi500.xsd and fills identification strings, timeouts, block sizes, download capabilities
 * and supported controllers, using a default wherever a tag is empty. The other parts build the
 * list of contained binaries, pass through fields of ExCommentData, which must be set before those
 * properties are read, and derive a format number from ModelName.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Lanrovel.Implementations.Firmware
{
    using Engineering;
    using Engineering.Firmware.Contracts.Model;

    internal partial class Firmwarei300 : FirmwareBase, IFirmwarei300, IDownloadToController
    {
        /// <summary>
        /// Zero means no user selection, so UserSelectionContent falls back to Content.
        /// </summary>
        private ushort _userSelectionContent;
        public sealed override string VariantName { get; set; }

        public IFirmware Firmware => this;

        public uint ClearFlashTimeout { get; set; }

        public uint BootLoaderTimeoutBaseUnit { get; set; }

        public uint BootLoaderTimeoutSecondControlUnit { get; set; }

        public uint BootLoaderTimeoutMci1 { get; set; }

        public uint FlashWriteEndTimeout { get; set; }

        /// <summary>
        /// ReadConfigXml never changes this default, nor WriteTimeout or BaudRate below.
        /// </summary>
        public uint ReadTimeout { get; set; } = 2500;

        public uint WriteTimeout { get; set; } = 2500;

        public uint BaudRate { get; set; } = 750000;

        public uint BytesPerBlock { get; set; }

        public uint BytesPerBlockMci1 { get; set; }
        
        public uint BytesPerBlockFpga { get; set; }

        public bool IsBootLoader { get; set; }

        /// <summary>
        /// ReadConfigXml can only set this to false, never back to true.
        /// </summary>
        public bool DoFirmwareDeviceCheck { get; set; } = true;

        public bool DownloadToControllerSupported { get; private set; }
        
        public IReadOnlyCollection<string> SupportedController { get; private set; }

        #region FirmwareConfigXml
        public override string ReadConfigXml(string fullFileNameXmlConfig, string xmlSchema)
        {
            // Any other config type returns null before the schema is loaded, so Errors keeps its
            // earlier value.
            var configType = FirmwareConfigReader.GetConfigType(fullFileNameXmlConfig);
            switch (configType)
            {
                case "i500":
                    IsBootLoader = false;
                    break;
                case "i500Boot":
                    IsBootLoader = true;
                    break;
                default:
                    return null;
            }
            var xmlReader = new FirmwareConfigReader(fullFileNameXmlConfig, Path.Combine(xmlSchema, "LfwConfigi500.xsd"));
            this.Errors = new ReadOnlyCollection<string>(xmlReader.Errors);
            if (xmlReader.Count > 0)
            {
                try
                {
                    // A freshly constructed NumberFormatInfo is culture-independent, so numbers
                    // parse the same on every machine locale.
                    IFormatProvider format = new NumberFormatInfo();

                    DeviceFamily = xmlReader.GetFirmwareConfigElement("DeviceFamily").Value;
                    ProductFamily = xmlReader.GetFirmwareConfigElement("ProductFamily").Value;
                    ProductName = xmlReader.GetFirmwareConfigElement("ProductName").Value;
                    DisplayText = xmlReader.GetFirmwareConfigElement("Displaytext").Value;
                    FirmwareType = xmlReader.GetFirmwareConfigElement("FirmwareType").Value;

                    var firmwareDeviceCheck = xmlReader.GetFirmwareConfigElement("DoFirmwareDeviceCheck").Value;
                    if (!String.IsNullOrEmpty(firmwareDeviceCheck) &&
                        string.Compare(firmwareDeviceCheck, "FALSE", System.StringComparison.OrdinalIgnoreCase) == 0)
                        DoFirmwareDeviceCheck = false;

                    BootLoaderOptionUnitIdentMinVersion = xmlReader.GetFirmwareConfigElement("BootloaderOptionUnitIdentMinVersion").Value;

                    // Each numeric tag follows the same pattern: assign the default, then override
                    // it when the tag is non-empty. An empty ClearFlashTimeout gives 50000, while
                    // 60000 gives 60000. Non-numeric text throws FormatException, which skips all
                    // later assignments in this call.
                    ClearFlashTimeout = 50000;
                    var tmpTagValue = xmlReader.GetFirmwareConfigElement("ClearFlashTimeout").Value;
                    if (!String.IsNullOrEmpty(tmpTagValue))
                        ClearFlashTimeout = Convert.ToUInt32(tmpTagValue, format);

                    BootLoaderTimeoutBaseUnit = 4500;
                    tmpTagValue = xmlReader.GetFirmwareConfigElement("BootloaderTimeout_BU").Value;
                    if (!String.IsNullOrEmpty(tmpTagValue))
                        BootLoaderTimeoutBaseUnit = Convert.ToUInt32(tmpTagValue, format);

                    BootLoaderTimeoutSecondControlUnit = 4500;
                    tmpTagValue = xmlReader.GetFirmwareConfigElement("BootloaderTimeout_CU2").Value;
                    if (!String.IsNullOrEmpty(tmpTagValue))
                        BootLoaderTimeoutSecondControlUnit = Convert.ToUInt32(tmpTagValue, format);

                    BootLoaderTimeoutMci1 = 4500;
                    tmpTagValue = xmlReader.GetFirmwareConfigElement("BootloaderTimeout_MCI").Value;
                    if (!String.IsNullOrEmpty(tmpTagValue))
                        BootLoaderTimeoutMci1 = Convert.ToUInt32(tmpTagValue, format);

                    FlashWriteEndTimeout = 5000;
                    tmpTagValue = xmlReader.GetFirmwareConfigElement("FlashWriteEndTimeout").Value;
                    if (!String.IsNullOrEmpty(tmpTagValue))
                        FlashWriteEndTimeout = System.Convert.ToUInt32(tmpTagValue, format);

                    BytesPerBlock = 2048;
                    tmpTagValue = xmlReader.GetFirmwareConfigElement("BytesPerBlock").Value;
                    if (!String.IsNullOrEmpty(tmpTagValue))
                        BytesPerBlock = System.Convert.ToUInt32(tmpTagValue, format);

                    // Unlike the other numeric settings, the MCI1 and FPGA block sizes default to
                    // zero.
                    BytesPerBlockMci1 = 0;
                    tmpTagValue = xmlReader.GetFirmwareConfigElement("BytesPerBlock_MCI1").Value;
                    if (!String.IsNullOrEmpty(tmpTagValue))
                        BytesPerBlockMci1 = System.Convert.ToUInt32(tmpTagValue, format);

                    BytesPerBlockFpga = 0;
                    tmpTagValue = xmlReader.GetFirmwareConfigElement("BytesPerBlock_FPGA").Value;
                    if (!String.IsNullOrEmpty(tmpTagValue))
                        BytesPerBlockFpga = System.Convert.ToUInt32(tmpTagValue, format);
                    
                    SupportsEthernetDownload = false;
                    tmpTagValue = xmlReader.GetFirmwareConfigElement("SupportsEthernetDownload").Value;
                    // Only a value parsing to exactly 1 enables the feature; 0 or 2 leave it
                    // false.
                    if (!String.IsNullOrEmpty(tmpTagValue) && System.Convert.ToUInt32(tmpTagValue, format) == 1)
                        SupportsEthernetDownload = true;

                    SupportsOnboardUsbDownload = false;
                    tmpTagValue = xmlReader.GetFirmwareConfigElement("SupportsOnboardUsbDownload").Value;
                    if (!String.IsNullOrEmpty(tmpTagValue) && System.Convert.ToUInt32(tmpTagValue, format) == 1)
                        SupportsOnboardUsbDownload = true;

                    this.DownloadToControllerSupported = false;
                    var supportedDataController = new List<string>();
                    var tmpElementValue = xmlReader.GetFirmwareConfigElement("SupportedController").Value;
                    // Split on commas without trimming, so "A, B" gives "A" and " B". Any
                    // non-empty text, even a lone comma, yields at least one item and so enables
                    // DownloadToControllerSupported.
                    if (!string.IsNullOrEmpty(tmpElementValue))
                        supportedDataController.AddRange(tmpElementValue.Split(','));

                    if (supportedDataController.Count > 0)
                        this.DownloadToControllerSupported = true;

                    this.SupportedController = new ReadOnlyCollection<string>(supportedDataController);
                }
                catch (FormatException)
                {
                }
            }
            else
                return null;
            // Also returned after a caught FormatException, with properties set before the failing
            // tag kept and later ones holding their earlier values.
            return DisplayText;
        }
        #endregion FirmwareConfigXml
    }

    internal partial class Firmwarei300 : IMultipleControllerHandling
    {
        public ExtendedCommentData ExCommentData { get; set; }
        public ushort Content { get; set; }
        public ushort UserSelectionContent
        {
            get => _userSelectionContent == 0 ? Content : _userSelectionContent;
            set => _userSelectionContent = value;
        }

        /// <summary>
        /// Builds the bin list from FullFileName, SizeBin and ExCommentData through a new
        /// LfwExtended each call.
        /// </summary>
        public ReadOnlyCollection<ILfwFileSingle> GenerateBinList()
        {
            var lfwExtended =  new LfwExtended();
            lfwExtended.GenerateBinList(this.FullFileName, this.SizeBin, this.ExCommentData);
            return lfwExtended.ListOfBin;
        }

        public ReadOnlyCollection<byte> ConvertLfwHeader()
        {
            // Always returns null.
            return null;
        }
    }

    internal partial class Firmwarei300 : IBootProtocol8400
    {
        public uint TypeOfExtendedFormat
        {
            get
            {
                uint result = 0;

                if (!String.IsNullOrEmpty(ModelName))
                {
                    // Compares the three characters at positions 2 to 4 of ModelName. Example:
                    // AB_EX1 gives 1, AB_EY1 gives 2, and anything else gives 0.
                    if (string.Compare(ModelName.Substring(2, 3), "_EX", StringComparison.OrdinalIgnoreCase) == 0)
                        result = 1;
                    if (string.Compare(ModelName.Substring(2, 3), "_EY", StringComparison.OrdinalIgnoreCase) == 0)
                        result = 2;
                }
                return result;
            }
        }

        public string ExIdentifier => this.ExCommentData.Identifier;

        public byte InfoVersion => this.ExCommentData.InfoVersion;

        public ushort InfoSectionLength => this.ExCommentData.InfoSectionLength;

        public uint NumberOfFiles => this.ExCommentData.NumberOfFiles;

        public string FirmwareType { get; set; }

        public bool EraseExternalFlash { get; set; }

        public string StoreEepromFile { get; set; }

        /// <summary>
        /// True only for non-bootloader firmware whose config supplied a minimum option-unit
        /// bootloader version.
        /// </summary>
        public bool CheckOptionUnitBootLoaderVersion => !String.IsNullOrEmpty(BootLoaderOptionUnitIdentMinVersion) && !IsBootLoader;

        public string BootLoaderOptionUnitIdentMinVersion { get; set; }

        public bool SupportsEthernetDownload { get; internal set; }

        public bool SupportsOnboardUsbDownload { get; set; }
    }
}
