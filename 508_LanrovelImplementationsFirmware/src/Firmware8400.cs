/*
 * Loads the download settings of one 8400 firmware variant and builds the binary extended header
 * for it. Settings come either from an INI section named by VariantName (ReadConfig) or from an
 * XML configuration checked against LfwConfig8400.xsd (ReadConfigXml). Both readers fill the same
 * properties, using a default for each absent key, and return DisplayText on success or null on a
 * format error. Values read from XML later feed GetHwIdentString and GetBootlaoderVersions, which
 * fill in hardware ident keys and bootloader version ranges for file entries that carry none of
 * their own. ConvertLfwHeader joins the 340-byte block from SetBasicHeader with the size-prefixed
 * block from SetExtendedComment, so ExCommentData must be assigned first; ReadConfigXml also reads
 * it through IsMotec. The INI handler and the tracer are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Firmware.Contracts.Model;

namespace Lanrovel.Implementations.Firmware
{
    /// <summary>
    /// Represents the 8400 firmware file.
    /// </summary>
    internal class Firmware8400 : FirmwareBase, IFirmware8400
    {
        #region Private fields
        /// <summary>
        /// Instance of INI handler
        /// </summary>
        private static InIFile _iniFile;

        /// <summary>
        /// variable for the file connected with the variant.
        /// </summary>
        private string variantName;

        /// <summary>
        /// Store if 2. Cu exist
        /// </summary>
        private uint has2NdCu;

        /// <summary>
        /// Store if MCI1 exist
        /// </summary>
        private uint hasMci1;

        /// <summary>
        /// Store if MCI exist
        /// </summary>
        private uint isMci;

        /// <summary>
        /// Default of 2500 ms for ReadTimeout. Neither ReadConfig nor ReadConfigXml touches this
        /// field, so only the property setter changes it.
        /// </summary>
        private uint readTimeout = 2500;
        /// <summary>
        /// Default of 2500 ms for WriteTimeout. As with the read timeout, only its property setter
        /// changes it.
        /// </summary>
        private uint writeTimeout = 2500;

        /// <summary>
        /// Static, so all instances share it. Each constructor call replaces it with the tracer
        /// obtained for the newest instance, and ReadConfigXml logs format errors through it.
        /// </summary>
        private static ITracing _tracing;
        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Firmware8400"/> class.
        /// </summary>
        public Firmware8400()
        {
            // Overwrites the shared static tracer, so messages from any instance go through the
            // tracer of the most recently constructed one.
            _tracing = SystemManager.GetTracing(this);
        }

        #endregion

        #region IFirmware8400 Implementation


        /// <summary>
        /// Gets or sets the variant name.
        /// </summary>
        public override string VariantName
        {
            get { return variantName; }
            // When the base class holds section-to-file assignments, the name is normalised
            // through CheckForPlaceholderInExtendedFormat before it is stored; with an empty map
            // the value is kept as given. The stored name is both the INI section that ReadConfig
            // reads and the text that IsMotec inspects, so set it before either is used.
            set { variantName = AssignSectionToFile.Count > 0 ? CheckForPlaceholderInExtendedFormat(value) : value; }
        }

        /// <summary>
        /// Reads every setting from the INI section named by variantName in the given file, falling
        /// back to the literal default of each key when the key is absent. Returns DisplayText, or
        /// null when a value cannot be parsed as a number.
        /// </summary>
        public override string ReadConfig(string path, string fileName)
        {
            // Replaces the static handler shared by all instances, so a later ReadConfig on any
            // instance changes which file the handler points to for this one too.
            _iniFile = new InIFile(path, fileName);
            if (_iniFile != null)
            {
                try
                {
                    // A missing Displaytext key yields the literal "unknown", which is then also
                    // what the method returns.
                    DisplayText = _iniFile.InIReadValueTrimmed(variantName, "Displaytext", "unknown");
                    // Each numeric key is parsed with the invariant culture. A non-numeric value
                    // throws FormatException, which is caught below. A number beyond the uint
                    // range throws OverflowException, which this method does not catch, so it
                    // reaches the caller.
                    ClearFlashTimeout = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "ClearFlashTimeout", "50000"), CultureInfo.InvariantCulture);
                    BootLoaderTimeoutBaseUnit = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "BootloaderTimeout_BU", "4500"), CultureInfo.InvariantCulture);
                    BootLoaderTimeoutSecondControlUnit = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "BootloaderTimeout_CU2", "4500"), CultureInfo.InvariantCulture);
                    BootLoaderTimeoutMci1 = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "BootloaderTimeout_MCI", "4500"), CultureInfo.InvariantCulture);
                    FlashWriteEndTimeout = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "FlashWriteEndTimeout", "5000"), CultureInfo.InvariantCulture);
                    // Convert.ToUInt32 accepts the leading space in this default, because integer
                    // parsing allows surrounding white space.
                    FlashSize = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "Flash_Size", " 4325376"), CultureInfo.InvariantCulture);
                    // The default 4294967295 equals UInt32.MaxValue, the same default that
                    // ReadConfigXml uses for these flash sizes.
                    InternalFlashSizeControlUnit = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "IntFlashSizeCU", "4294967295"), CultureInfo.InvariantCulture);
                    ExternalFlashSizeControlUnit = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "ExtFlashSizeCU", "4294967295"), CultureInfo.InvariantCulture);
                    InternalFlashSizeSecondControlUnit = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "IntFlashSizeCU2", "4294967295"), CultureInfo.InvariantCulture);
                    InternalFlashSizeBaseUnit = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "IntFlashSizeBU", "4294967295"), CultureInfo.InvariantCulture);
                    // MCI1 flash size defaults to 0, unlike the other flash sizes, which default
                    // to the maximum value.
                    InternalFlashSizeMci1 = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "FlashSizeMCI1", "0"), CultureInfo.InvariantCulture);
                    HardwareInterfaceIdControlUnit = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "HW_Interface_Id_CU", "0"), CultureInfo.InvariantCulture);
                    HardwareInterfaceIdBaseUnit = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "HW_Interface_Id_BU", "0"), CultureInfo.InvariantCulture);
                    HardwareInterfaceIdSecondControlUnit = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "HW_Interface_Id_CU2", "0"), CultureInfo.InvariantCulture);
                    HardwareInterfaceIdMci1 = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "HW_Interface_Id_MCI1", "0"), CultureInfo.InvariantCulture);
                    SelectDownloadComponents = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "SelectDownloadComponents", "0"), CultureInfo.InvariantCulture);
                    MarriageLimitVersion = _iniFile.InIReadValueTrimmed(variantName, "MarriageLimitVersion", "00.00.00.00");
                    ResetRetainControlSingleLimitVersion = _iniFile.InIReadValueTrimmed(variantName, "ResetRetainCULimitVersion", "00.00.00.00");
                    // Has2ndCU is taken as given here; only ReadConfigXml clears it for an MCI
                    // variant.
                    has2NdCu = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "Has2ndCU", "0"), CultureInfo.InvariantCulture);
                    // IsMCI is read before BU_Restart and HasMCI1 because its value picks their
                    // defaults. For example, IsMCI=1 with neither key present gives
                    // BaseUnitRestart 0 and HasMCI1 1, while IsMCI=0 gives 2 and 0. An explicit
                    // key still wins here, unlike in ReadConfigXml, where an MCI variant forces
                    // these values.
                    isMci = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "IsMCI", "0"), CultureInfo.InvariantCulture);
                    // Restrict FW8400_E84Axx_E84AO008 and FW8400_E84Axx_E84AO100 from restart.
                    BaseUnitRestart = Convert.ToUInt32((isMci>0) ? _iniFile.InIReadValueTrimmed(variantName, "BU_Restart", "0") : _iniFile.InIReadValueTrimmed(variantName, "BU_Restart", "2"), CultureInfo.InvariantCulture);
                    // HasMCI1 defaults to 1 only for an MCI variant; the key itself, when present,
                    // replaces that default.
                    hasMci1 = Convert.ToUInt32((isMci > 0) ? _iniFile.InIReadValueTrimmed(variantName, "HasMCI1", "1") : _iniFile.InIReadValueTrimmed(variantName, "HasMCI1", "0"),CultureInfo.InvariantCulture);
                    // Block sizes default to 1024 bytes for the main image and to 0 for MCI1 and
                    // FPGA.
                    BytesPerBlock = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "BytesPerBlock", "1024"), CultureInfo.InvariantCulture);
                    BytesPerBlockMci1 = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "BytesPerBlock_MCI1", "0"), CultureInfo.InvariantCulture);
                    // This reader ends here. SecondControlUnitRestart, BaudRate, the DoSomething
                    // values, the bootloader version checks, SupportsEthernetDownload and
                    // IsBootLoader are not set by it and keep whatever values they had.
                    // BytesPerBlockFpga, in turn, is set only by this reader.
                    BytesPerBlockFpga = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(variantName, "BytesPerBlock_FPGA", "0"), CultureInfo.InvariantCulture);
                }
                catch (FormatException e)
                {
                    // Properties assigned before the failing key keep their new values and later
                    // ones keep their old ones; the null return is the only failure signal.
                    Console.WriteLine(e.Data);
                    return null;
                }
            }

            return DisplayText;
        }

        /// <summary>
        /// Reads settings from an XML configuration file, validated against LfwConfig8400.xsd in
        /// the xmlSchema folder. Returns DisplayText on success. Returns null for an unrecognised
        /// config type, for a file that yields no elements, or for a number that cannot be parsed.
        /// </summary>
        public override string ReadConfigXml(string fullFileNameXmlConfig, string xmlSchema)
        {
            // The config type decides between application firmware and bootloader; IsBootLoader
            // later sets bit 0x8000 in the hardware ident keys that GetHwIdentString generates.
            string configType = FirmwareConfigReader.GetConfigType(fullFileNameXmlConfig);

            switch (configType)
            {
                case "8400": IsBootLoader = false;
                    break;
                case "8400Boot": IsBootLoader = true;
                    break;
                // Any other type returns null before any property, Errors or the shared INI
                // handler is touched.
                default: return null;
            }

            // After an XML read, the static INI handler is null for every instance until
            // ReadConfig runs again.
            _iniFile = null;
            FirmwareConfigReader fw = new FirmwareConfigReader(fullFileNameXmlConfig, Path.Combine(xmlSchema, "LfwConfig8400.xsd"));
            // Errors is replaced on every call that passes the type check, even when no elements
            // were read, so callers can inspect why a read returned null.
            Errors = new ReadOnlyCollection<String>(fw.Errors);
            // A reader with no elements returns null without assigning any of the settings below.
            if ( fw.Count > 0)
            {
                try
                {
                    // A newly constructed NumberFormatInfo is culture-independent, so numbers
                    // parse the same way whatever the machine's locale.
                    IFormatProvider formatter = new NumberFormatInfo();

                    // These four strings are copied as they are, with no default for an empty
                    // element.
                    DeviceFamily = fw.GetFirmwareConfigElement("DeviceFamily").Value;
                    ProductFamily = fw.GetFirmwareConfigElement("ProductFamily").Value;
                    ProductName = fw.GetFirmwareConfigElement("ProductName").Value;
                    DisplayText = fw.GetFirmwareConfigElement("Displaytext").Value;

                    // Each numeric setting follows the same pattern: assign the default, then
                    // replace it only when the element text is non-empty. Text that is present but
                    // not numeric throws FormatException, which aborts the rest of the read.
                    ClearFlashTimeout = 50000;
                    string tempString = fw.GetFirmwareConfigElement("ClearFlashTimeout").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        ClearFlashTimeout = Convert.ToUInt32(tempString, formatter);
                    }

                    BootLoaderTimeoutBaseUnit = 4500; // 4.5 Sekunden
                    tempString = fw.GetFirmwareConfigElement("BootloaderTimeout_BU").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BootLoaderTimeoutBaseUnit = Convert.ToUInt32(tempString, formatter);
                    }

                    BootLoaderTimeoutSecondControlUnit = 4500; // 4.5 Sekunden
                    tempString = fw.GetFirmwareConfigElement("BootloaderTimeout_CU2").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BootLoaderTimeoutSecondControlUnit = Convert.ToUInt32(tempString, formatter);
                    }

                    BootLoaderTimeoutMci1 = 4500; // 4.5 Sekunden
                    tempString = fw.GetFirmwareConfigElement("BootloaderTimeout_MCI").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BootLoaderTimeoutMci1 = Convert.ToUInt32(tempString, formatter);
                    }

                    FlashWriteEndTimeout = 5000; // 5 Sekunden
                    tempString = fw.GetFirmwareConfigElement("FlashWriteEndTimeout").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        FlashWriteEndTimeout = Convert.ToUInt32(tempString, formatter);
                    }

                    // Default flash size is 4325376 bytes, the same as the INI default.
                    FlashSize = 4325376;
                    tempString = fw.GetFirmwareConfigElement("Flash_Size").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        FlashSize = Convert.ToUInt32(tempString, formatter);
                    }

                    // UInt32.MaxValue is the default for the control, base and second control unit
                    // flash sizes, whereas MCI1 defaults to 0 below.
                    InternalFlashSizeControlUnit = UInt32.MaxValue;
                    tempString = fw.GetFirmwareConfigElement("IntFlashSizeCU").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        InternalFlashSizeControlUnit = Convert.ToUInt32(tempString, formatter);
                    }

                    ExternalFlashSizeControlUnit = UInt32.MaxValue;
                    tempString = fw.GetFirmwareConfigElement("ExtFlashSizeCU").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        ExternalFlashSizeControlUnit = Convert.ToUInt32(tempString, formatter);
                    }

                    InternalFlashSizeSecondControlUnit = UInt32.MaxValue;
                    tempString = fw.GetFirmwareConfigElement("IntFlashSizeCU2").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        InternalFlashSizeSecondControlUnit = Convert.ToUInt32(tempString, formatter);
                    }

                    InternalFlashSizeBaseUnit = UInt32.MaxValue;
                    tempString = fw.GetFirmwareConfigElement("IntFlashSizeBU").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        InternalFlashSizeBaseUnit = Convert.ToUInt32(tempString, formatter);
                    }

                    InternalFlashSizeMci1 = 0;
                    tempString = fw.GetFirmwareConfigElement("FlashSizeMCI1").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        InternalFlashSizeMci1 = Convert.ToUInt32(tempString, formatter);
                    }

                    // Interface ids default to 0. GetHwIdentString treats an id of 0 in a file
                    // entry as unset and substitutes these configured ids.
                    HardwareInterfaceIdControlUnit = 0;
                    tempString = fw.GetFirmwareConfigElement("HW_Interface_Id_CU").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        HardwareInterfaceIdControlUnit = Convert.ToUInt32(tempString, formatter);
                    }

                    HardwareInterfaceIdBaseUnit = 0;
                    tempString = fw.GetFirmwareConfigElement("HW_Interface_Id_BU").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        HardwareInterfaceIdBaseUnit = Convert.ToUInt32(tempString, formatter);
                    }

                    HardwareInterfaceIdSecondControlUnit = 0;
                    tempString = fw.GetFirmwareConfigElement("HW_Interface_Id_CU2").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        HardwareInterfaceIdSecondControlUnit = Convert.ToUInt32(tempString, formatter);
                    }

                    HardwareInterfaceIdMci1 = 0;
                    tempString = fw.GetFirmwareConfigElement("HW_Interface_Id_MCI1").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        HardwareInterfaceIdMci1 = Convert.ToUInt32(tempString, formatter);
                    }

                    SelectDownloadComponents = 0;
                    tempString = fw.GetFirmwareConfigElement("SelectDownloadComponents").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        SelectDownloadComponents = Convert.ToUInt32(tempString, formatter);
                    }

                    MarriageLimitVersion = fw.GetFirmwareConfigElement("MarriageLimitVersion").Value;
                    if (string.IsNullOrEmpty(MarriageLimitVersion))
                    {
                        MarriageLimitVersion = "00.00.00.00";
                    }

                    ResetRetainControlSingleLimitVersion = fw.GetFirmwareConfigElement("ResetRetainCULimitVersion").Value;
                    if (string.IsNullOrEmpty(ResetRetainControlSingleLimitVersion))
                    {
                        ResetRetainControlSingleLimitVersion = "00.00.00.00";
                    }

                    // has2NdCu may be overwritten again with 0 further down if the variant is an
                    // MCI.
                    has2NdCu = 0;
                    tempString = fw.GetFirmwareConfigElement("Has2ndCU").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        has2NdCu = Convert.ToUInt32(tempString, formatter);
                    }

                    // The BaseUnitRestart default depends on IsMotec, which reads ExCommentData
                    // and VariantName. ExCommentData must therefore be set before this method
                    // runs, or reading ExIdentifier throws NullReferenceException, which the
                    // FormatException handler does not catch.
                    BaseUnitRestart = 2;
                    if (IsMotec)
                    {
                        BaseUnitRestart = 0;
                    }

                    // An explicit BU_Restart element replaces both defaults, but the IsMCI block
                    // below can still force it back to 0.
                    tempString = fw.GetFirmwareConfigElement("BU_Restart").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BaseUnitRestart = Convert.ToUInt32(tempString, formatter);
                    }

                    // Only the XML reader sets SecondControlUnitRestart; it defaults to 2.
                    SecondControlUnitRestart = 2;
                    tempString = fw.GetFirmwareConfigElement("CU2_Restart").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        SecondControlUnitRestart = Convert.ToUInt32(tempString, formatter);
                    }

                    hasMci1 = 0;
                    tempString = fw.GetFirmwareConfigElement("HasMCI1").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        hasMci1 = Convert.ToUInt32(tempString, formatter);
                    }

                    // IsMCI is read after the restart and HasMCI1 elements, and the block below
                    // runs after them, so an MCI variant overrides whatever those elements said.
                    isMci = 0;
                    tempString = fw.GetFirmwareConfigElement("IsMCI").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        isMci = Convert.ToUInt32(tempString, formatter);
                    }

                    // For an MCI variant the XML values are replaced. For example, BU_Restart=1,
                    // CU2_Restart=2, Has2ndCU=1 and HasMCI1=0 become 0, 0, 0 and 1.
                    if (isMci > 0)
                    {
                        // Restrict FW8400_E84Axx_E84AO008 and FW8400_E84Axx_E84AO100 from restart.
                        BaseUnitRestart = 0;
                        SecondControlUnitRestart = 0;
                        has2NdCu = 0;
                        hasMci1 = 1;
                    }

                    // Default of 1024 bytes per block, with MCI1 defaulting to 0;
                    // BytesPerBlockFpga is not read from XML.
                    BytesPerBlock = 1024;
                    tempString = fw.GetFirmwareConfigElement("BytesPerBlock").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BytesPerBlock = Convert.ToUInt32(tempString, formatter);
                    }

                    BytesPerBlockMci1 = 0;
                    tempString = fw.GetFirmwareConfigElement("BytesPerBlock_MCI1").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BytesPerBlockMci1 = Convert.ToUInt32(tempString, formatter);
                    }

                    // Default rate is 750000 bit/s, or 57600 bit/s when IsMotec is true; a
                    // DownloadBaudrate element replaces either.
                    BaudRate = 750000;
                    if (IsMotec)
                    {
                        BaudRate = 57600;
                    }

                    tempString = fw.GetFirmwareConfigElement("DownloadBaudrate").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BaudRate = Convert.ToUInt32(tempString, formatter);
                    }

                    // These values are parsed as signed int, so negative numbers are accepted,
                    // unlike the uint settings above.
                    DoSomethingInternalCU = 0;
                    tempString = fw.GetFirmwareConfigElement("DoDownloadCUInt").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        DoSomethingInternalCU = Convert.ToInt32(tempString, formatter);
                    }

                    DoSomethingExternalCU = 0;
                    tempString = fw.GetFirmwareConfigElement("DoDownloadCUExt").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        DoSomethingExternalCU = Convert.ToInt32(tempString, formatter);
                    }

                    DoSomethingBU = 0;
                    tempString = fw.GetFirmwareConfigElement("DoDownloadBU").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        DoSomethingBU = Convert.ToInt32(tempString, formatter);
                    }

                    DoSomethingSecondCU = 0;
                    tempString = fw.GetFirmwareConfigElement("DoDownloadCU2").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        DoSomethingSecondCU = Convert.ToInt32(tempString, formatter);
                    }

                    DoSomethingMci1 = 0;
                    tempString = fw.GetFirmwareConfigElement("DoDownloadMCI1").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        DoSomethingMci1 = Convert.ToInt32(tempString, formatter);
                    }

                    // A check flag becomes true for any value of 1 or more; 0 leaves it false.
                    CheckCUBootLoaderVersion = false;
                    tempString = fw.GetFirmwareConfigElement("CheckCUBootloaderVersion").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        CheckCUBootLoaderVersion = Convert.ToUInt32(tempString, formatter) >= 1;
                    }

                    // Minimum versions default to 100. GetBootlaoderVersions uses them only when
                    // the matching check flag is true; otherwise it uses 0.
                    BootLoaderCUMinVersion = 100;
                    tempString = fw.GetFirmwareConfigElement("BootloaderCUMinVersion").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BootLoaderCUMinVersion = Convert.ToInt32(tempString, formatter);
                    }

                    CheckBUBootLoaderVersion = false;
                    tempString = fw.GetFirmwareConfigElement("CheckBUBootloaderVersion").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        CheckBUBootLoaderVersion = Convert.ToUInt32(tempString, formatter) >= 1;
                    }

                    BootLoaderBUMinVersion = 100;
                    tempString = fw.GetFirmwareConfigElement("BootloaderBUMinVersion").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BootLoaderBUMinVersion = Convert.ToInt32(tempString, formatter);
                    }

                    CheckMciBootLoaderVersion = false;
                    tempString = fw.GetFirmwareConfigElement("CheckMCIBootloaderVersion").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        CheckMciBootLoaderVersion = Convert.ToUInt32(tempString, formatter) >= 1;
                    }

                    BootLoaderMciMinVersion = 100;
                    tempString = fw.GetFirmwareConfigElement("BootloaderMCIMinVersion").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BootLoaderMciMinVersion = Convert.ToInt32(tempString, formatter);
                    }

                    CheckCuBootLoaderMaxVersion = false;
                    tempString = fw.GetFirmwareConfigElement("CheckCUBootloaderMaxVersion").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        CheckCuBootLoaderMaxVersion = Convert.ToUInt32(tempString, formatter) >= 1;
                    }

                    // Maximum versions default to 0. When the matching check flag is false,
                    // GetBootlaoderVersions uses 99 instead.
                    BootLoaderCuMaxVersion = 0;
                    tempString = fw.GetFirmwareConfigElement("BootloaderCUMaxVersion").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BootLoaderCuMaxVersion = Convert.ToInt32(tempString, formatter);
                    }

                    CheckBuBootLoaderMaxVersion = false;
                    tempString = fw.GetFirmwareConfigElement("CheckBUBootloaderMaxVersion").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        CheckBuBootLoaderMaxVersion = Convert.ToUInt32(tempString, formatter) >= 1;
                    }

                    BootLoaderBuMaxVersion = 0;
                    tempString = fw.GetFirmwareConfigElement("BootloaderBUMaxVersion").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BootLoaderBuMaxVersion = Convert.ToInt32(tempString, formatter);
                    }
                    CheckMciBootLoaderMaxVersion = false;
                    tempString = fw.GetFirmwareConfigElement("CheckMCIBootloaderMaxVersion").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        CheckMciBootLoaderMaxVersion = Convert.ToUInt32(tempString, formatter) >= 1;
                    }

                    BootLoaderMciMaxVersion = 0;
                    tempString = fw.GetFirmwareConfigElement("BootloaderMCIMaxVersion").Value;
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        BootLoaderMciMaxVersion = Convert.ToInt32(tempString, formatter);
                    }

                    // Unlike the check flags, only the exact value 1 enables Ethernet download; a
                    // value of 2 leaves it false.
                    SupportsEthernetDownload = false;
                    tempString = fw.GetFirmwareConfigElement("SupportsEthernetDownload").Value;
                    if (!string.IsNullOrEmpty(tempString) && Convert.ToUInt32(tempString, formatter) == 1)
                    {
                        SupportsEthernetDownload = true;
                    }
                }
                catch (FormatException e)
                {
                    // The failure is traced together with the file name. As in ReadConfig,
                    // properties set before the bad element keep their new values.
                    _tracing.Debug("Format exception- xml file: {0} ('{1}')",
                        fullFileNameXmlConfig, e.ToString());
                    return null;
                }
           }
           else
           {
               return null;
           }
           return DisplayText;
        }
        
        #region Properties

        /// <summary>
        /// Gets or sets the flash size.
        /// </summary>
        /// <value>The size of the flash.</value>
        public uint FlashSize { get; set; }

        /// <summary>
        /// Gets or sets the internal flash size control unit.
        /// </summary>
        /// <value>The size of the internal flash control unit.</value>
        public uint InternalFlashSizeControlUnit { get; set; }

        /// <summary>
        /// Gets or sets the external flash size control unit.
        /// </summary>
        /// <value>The size of the external flash control unit.</value>
        public uint ExternalFlashSizeControlUnit { get; set; }

        /// <summary>
        /// Gets or sets the internal flash size second control unit.
        /// </summary>
        /// <value>The size of the internal flash second control unit.</value>
        public uint InternalFlashSizeSecondControlUnit { get; set; }

        /// <summary>
        /// Gets or sets the internal flash size base unit.
        /// </summary>
        /// <value>The size of the internal flash base unit.</value>
        public uint InternalFlashSizeBaseUnit { get; set; }

        /// <summary>
        /// Gets or sets the internal flash size mci1
        /// </summary>
        /// <value>The size of the internal flash mci</value>
        public uint InternalFlashSizeMci1 { get; set; }

        /// <summary>
        /// Gets or sets the hardware interface id control unit.
        /// </summary>
        /// <value>The hardware interface id control unit.</value>
        public uint HardwareInterfaceIdControlUnit { get; set; }

        /// <summary>
        /// Gets or sets the hardware interface id base unit.
        /// </summary>
        /// <value>The hardware interface id base unit.</value>
        public uint HardwareInterfaceIdBaseUnit { get; set; }

        /// <summary>
        /// Gets or sets the hardware interface id second control unit.
        /// </summary>
        /// <value>The hardware interface id second control unit.</value>
        public uint HardwareInterfaceIdSecondControlUnit { get; set; }

        /// <summary>
        /// Gets or sets the hardware interface id mci1.
        /// </summary>
        /// <value>The hardware interface id mci 1.</value>
        public uint HardwareInterfaceIdMci1 { get; set; }

        /// <summary>
        /// Gets or sets the select download components
        /// </summary>
        /// <value>The select download components.</value>
        public uint SelectDownloadComponents { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating whether a restart of the Base Unit is needed after a firmware download via Gateway.
        /// </summary>
        public uint BaseUnitRestart { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating whether a restart of the 2. Control Unit is needed after a firmware download via Gateway.
        /// </summary>
        public uint SecondControlUnitRestart { get; set; }

        /// <summary>
        /// Gets or sets the marriage limit version.
        /// </summary>
        /// <value>The marriage limit version.</value>
        public string MarriageLimitVersion { get; set; }


        /// <summary>
        /// Gets or sets the firmware version for reset retain limit version.
        /// </summary>
        /// <value>The reset retain limit version.</value>
        public string ResetRetainControlSingleLimitVersion { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has second control unit.
        /// </summary>
        public bool HasSecondControlUnit
        {
            // Any nonzero Has2ndCU value counts as present. After ReadConfigXml, an MCI variant
            // reports false here.
            get { return has2NdCu != 0; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has mci1
        /// </summary>
        public bool HasMci1
        {
            // Nonzero counts as present. ReadConfigXml sets it to 1 for an MCI variant, and
            // ReadConfig defaults it to 1 for one.
            get { return hasMci1 != 0; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is MCI
        /// </summary>
        public bool IsMci
        {
            // Nonzero IsMCI value. It changes the restart and MCI1 defaults in both readers and
            // selects which character pattern IsMotec accepts.
            get { return isMci != 0; }
        }

        /// <summary>
        /// Special Do something for CU.
        /// </summary>
        public int DoSomethingInternalCU { get; set; }

        /// <summary>
        /// Special Do something for CU2.
        /// </summary>
        public int DoSomethingExternalCU { get; set; }

        /// <summary>
        /// Special Do something for BU.
        /// </summary>
        public int DoSomethingBU { get; set; }

        /// <summary>
        /// Special Do something for second CU.
        /// </summary>
        public int DoSomethingSecondCU { get; set; }

        /// <summary>
        /// Special Do something for MCI1.
        /// </summary>
        public int DoSomethingMci1 { get; set; }

        /// <summary>
        /// Set by the XML config type: true for "8400Boot", false for "8400". GetHwIdentString adds
        /// 0x8000 to the ident type when it is true.
        /// </summary>
        public bool IsBootLoader { get; set; }
        public IFirmware8400 BootLoader { get; set;} 

        /// <summary>
        /// Minimum checks per unit. Each flag decides whether GetBootlaoderVersions uses the
        /// configured minimum or its default of 0, and only for content 0x0001, 0x0004 or 0x0010.
        /// </summary>
        public bool CheckCUBootLoaderVersion { get; set; }
        public int BootLoaderCUMinVersion { get; set; }
        public bool CheckBUBootLoaderVersion { get; set; }
        public int BootLoaderBUMinVersion { get; set; }
        public bool CheckMciBootLoaderVersion { get; set; }
        public int BootLoaderMciMinVersion { get; set; }

        /// <summary>
        /// Maximum checks work the same way with a default of 99; second control unit entries
        /// (0x0008) always keep 99 because GetBootlaoderVersions has no case for them.
        /// </summary>
        public bool CheckCuBootLoaderMaxVersion { get; set; }
        public int BootLoaderCuMaxVersion { get; set; }
        public bool CheckBuBootLoaderMaxVersion { get; set; }
        public int BootLoaderBuMaxVersion { get; set; }
        public bool CheckMciBootLoaderMaxVersion { get; set; }
        public int BootLoaderMciMaxVersion { get; set; }

        public IFirmware Firmware
        {
            // Returns this instance, exposing the same object through the IFirmware interface.
            get { return this; }
        }

        

        #region TCP handler Parameter
        /// <summary>
        /// Gets or sets the flash clear timeout in ms.
        /// </summary>
        /// <value>The flash clear timeut in ms.</value>
        public uint ClearFlashTimeout
        {
            // Filled by both readers, with a default of 50000 ms.
            get;   set;
        }

        /// <summary>
        /// Gets or sets the time base unit bootloader timeout in ms.
        /// </summary>
        /// <value>The time base unit bootloader timeout in ms.</value>
        public uint BootLoaderTimeoutBaseUnit
        {
            // Both readers default this to 4500 ms.
            get;  set;
        }

        /// <summary>
        /// Gets or sets the timeout of the second control unit bootloader in ms.
        /// </summary>
        /// <value>The time base unit bootloader timeout in ms.</value>
        public uint BootLoaderTimeoutSecondControlUnit
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the timeout of the Mci 1 bootloader in ms.
        /// </summary>
        public uint BootLoaderTimeoutMci1
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the flash write end timeout in ms.
        /// </summary>
        public uint FlashWriteEndTimeout
        {
            // Both readers default this to 5000 ms.
            get; set;
        }

        /// <summary>
        /// Gets or sets the bytes per block.
        /// </summary>
        public uint BytesPerBlock
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the bytes per block mci1.
        /// </summary>
        public uint BytesPerBlockMci1
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the bytes per block Fpga.
        /// </summary>
        public uint BytesPerBlockFpga
        {
            // Only ReadConfig sets this value, with a default of 0.
            get; set;
        }

        /// <summary>
        /// Gets or sets the read timeout in ms.
        /// </summary>
        public uint ReadTimeout
        {
            get { return readTimeout; }
            set { readTimeout = value; }
        }

        /// <summary>
        /// Gets or sets the write timeout in ms.
        /// </summary>
        public uint WriteTimeout
        {
            get { return writeTimeout; }
            set { writeTimeout = value; }
        }

        /// <summary>
        /// Gets or sets the RS232/485 baudrate for firmware data download in bits per second (Bps or bit/s).
        /// </summary>
        public UInt32 BaudRate
        {
            // Set only by ReadConfigXml, where the default depends on IsMotec.
            get;
            set;
        }

        #endregion

        #endregion

        #endregion

        #region Extended Formats

        /// <summary>
        /// Checks for placeholder in extended format.
        /// </summary>
        /// <param name="variant">The variant.</param>
        /// <returns></returns>
        private string CheckForPlaceholderInExtendedFormat(string variant)
        {
            // Resolves the INI section name for a variant. When the last six characters have '_'
            // at their first and fourth positions and the name has no entry in
            // AssignSectionToFile, the last two characters are replaced with "xx". That
            // placeholder name is used if it is mapped; otherwise the original name is kept.
            // Example: "ABC_12_34" without an entry becomes "ABC_12_xx" when that key exists.
            string isAvlblty;
            string variantNewName = variant;

            // The variant must have at least six characters; a shorter string makes Substring
            // throw ArgumentOutOfRangeException, which reaches whoever set VariantName.
            if ((variant.Substring(variant.Length - 6, 6)[0] == '_') &&
                (variant.Substring(variant.Length - 6, 6)[3] == '_'))
            {
                // Unknown or unsupported extended format
                if (!AssignSectionToFile.TryGetValue(variant, out isAvlblty))
                {
                    // Keeps everything except the final two characters, so only the end of the
                    // last segment is generalised.
                    variantNewName = variant.Substring(0, variant.Length - 2);
                    variantNewName += @"xx";
                    // There's no placeholder available use the original one
                    if (!AssignSectionToFile.TryGetValue(variantNewName, out isAvlblty))
                    {
                        // When neither the exact name nor the placeholder name is mapped, the
                        // original name is returned unchanged.
                        variantNewName = variant;
                    }
                }
            }

            return variantNewName;
        }

        /// <summary>
        /// Gets or sets the exteneded comment data.
        /// </summary>
        public ExtendedCommentData ExCommentData
        {
            // Holds the identifier, version, file entries and comment text for the extended
            // header. The pass-through properties below and IsMotec dereference it, so it must be
            // set before they are read.
            get;
            set;
        }

        public UInt16 Content
        {
            get;
            set;
        }

        public UInt16 UserSelectionContent
        {
            get;
            set;
        }

        public ReadOnlyCollection<ILfwFileSingle> GenerateBinList()
        {
            var individualFile = new LfwExtended();
            // Splits the firmware file into its individual binaries using FullFileName, SizeBin
            // and ExCommentData; a new LfwExtended is created on each call, so nothing is cached
            // between calls.
            individualFile.GenerateBinList(FullFileName, SizeBin, ExCommentData);
            return individualFile.ListOfBin;
        }

        /// <summary>
        /// Converts the lfw header.
        /// </summary>
        public ReadOnlyCollection<byte> ConvertLfwHeader()
        {
            // A header is produced only for an extended format (type 1 or 2) with InfoVersion 0;
            // every other case returns null.
            if (TypeOfExtendedFormat > 0)
            {
                if (ExCommentData.InfoVersion == 0)
                {
                    ReadOnlyCollection<byte> header = SetBasicHeader();
                    ReadOnlyCollection<byte> comment = SetExtendedComment();
                    // Both parts are built before anything is combined; if either one failed,
                    // nothing is returned.
                    if (header == null || comment == null)
                    {
                        return null;
                    }
                    // fill the data into the array
                    byte[] pExtendedLfwHeader = new byte[header.Count + comment.Count];
                    // The result is the 340-byte basic header followed directly by the extended
                    // comment, including that comment's 4-byte size prefix.
                    header.CopyTo(pExtendedLfwHeader, 0);
                    comment.CopyTo(pExtendedLfwHeader, header.Count);
                    return new ReadOnlyCollection<byte>(pExtendedLfwHeader);
                }
            }
            return null;
        }
        /// <summary>
        /// Gets or sets a value indicating whether supports ethernet download.
        /// </summary>
        public bool SupportsEthernetDownload { get; internal set; }

        /// <summary>
        /// Derived from characters 2 to 4 of ModelName, compared without regard to case: "_EX"
        /// gives 1 and "_EY" gives 2. Anything else, or an empty name, gives 0.
        /// </summary>
        public uint TypeOfExtendedFormat
        {
            get
            {
                uint type = 0;
                if (!string.IsNullOrEmpty(ModelName))
                {
                    // ModelName must have at least five characters here, or Substring throws.
                    if (string.Compare(ModelName.Substring(2, 3), @"_EX", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        type = 1;
                    }
                    if (string.Compare(ModelName.Substring(2, 3), @"_EY", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        type = 2;
                    }
                }
                return type;
            }
        }

        public string ExIdentifier
        {
            get
            {
                // These pass-throughs read ExCommentData directly, so they throw
                // NullReferenceException while it is unset.
                return ExCommentData.Identifier;
            }
        }

        public byte InfoVersion
        {
            get
            {
                return ExCommentData.InfoVersion;
            }
        }

        public UInt16 InfoSectionLength
        {
            get
            {
                return ExCommentData.InfoSectionLength;
            }
        }

        public UInt32 NumberOfFiles
        {
            get
            {
                return ExCommentData.NumberOfFiles;
            }
        }

        /// <summary>
        /// True only when ExIdentifier has 'D' at index 3 and VariantName, also with 'D' at index
        /// 3, matches one of three patterns: 'V' at index 6 for any variant, 'F' at index 5 for an
        /// MCI variant, or 'E' at 6 and 'M' at 7 for a non-MCI variant.
        /// </summary>
        public bool IsMotec
        {
            get
            {
                // The length guards here and below make index 3 of ExIdentifier and indexes up to
                // 6 of VariantName valid for the checks that follow.
                if (string.IsNullOrEmpty(ExIdentifier) || ExIdentifier.Length < 6)
                {
                    return false;
                }

                // Without 'D' at index 3 of the identifier, no VariantName pattern is checked at
                // all.
                if (string.Compare(ExIdentifier.Substring(3, 1), "D", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(VariantName) || VariantName.Length < 7)
                {
                    return false;
                }

                // Example: any VariantName of seven or more characters with 'D' at index 3 and 'V'
                // at index 6 returns true, whatever IsMci is.
                if (string.Compare(VariantName.Substring(3, 1), "D", StringComparison.OrdinalIgnoreCase) == 0 &&
                    string.Compare(VariantName.Substring(6, 1), "V", StringComparison.OrdinalIgnoreCase) == 0) return true;

                // For an MCI variant, 'F' at index 5 also qualifies; index 5 lies within the
                // seven-character guard.
                if (IsMci && (string.Compare(VariantName.Substring(3, 1), "D", StringComparison.OrdinalIgnoreCase) == 0 &&
                            string.Compare(VariantName.Substring(5, 1), "F", StringComparison.OrdinalIgnoreCase) == 0))
                    return true;

                // Index 7 needs eight characters, which the guard above does not ensure, so a
                // seven-character name lands in the catch and returns false.
                try
                {
                    if (!IsMci && (string.Compare(VariantName.Substring(3, 1), "D", StringComparison.OrdinalIgnoreCase) == 0 &&
                                   string.Compare(VariantName.Substring(6, 1), "E", StringComparison.OrdinalIgnoreCase) == 0 &&
                                   string.Compare(VariantName.Substring(7, 1), "M", StringComparison.OrdinalIgnoreCase) == 0))
                        return true;
                }
                catch (ArgumentOutOfRangeException)
                {
                    return false;                   
                }
                return false;
            }
        }

        /// <summary>
        /// Sets the basic header.
        /// </summary>
        private ReadOnlyCollection<byte> SetBasicHeader()
        {
            // Builds the fixed 340-byte basic LFW header. The buffer starts zeroed, so any bytes
            // that are not written stay 0. Returns null if a write fails.
            var binaryHeader = new byte[340];
            var binWriter = new BinaryWriter(new MemoryStream(binaryHeader));
            // No need to save Identifier as its always fe ff ff fe
            try
            {
                // Write major version
                binWriter.Write(MainVersionFromLfwHeader);

                // Write build number
                binWriter.Write(BuildNumber);

                // Write binary length
                binWriter.Write((UInt32)0);

                // ekz code
                var ekz = RawEkz;
                // The EKZ field is 16 bytes: longer codes are cut to 16 characters, shorter ones
                // are padded with NUL, and "_EX_" is rewritten as "_EY_".
                if (RawEkz.Length > 16)
                {
                    ekz = RawEkz.Substring(0, 16);
                }
                if (ekz.Contains("_EX_"))
                {
                    ekz = ekz.Replace("_EX_", "_EY_");
                }
                // ASCII encoding turns any non-ASCII character into '?'.
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(ekz.PadRight(16, '\0')));

                // Write index for Opmode Start address
                binWriter.Write(UInt32.MaxValue);

                // Write index to MT script Opmode Firmware
                binWriter.Write(UInt32.MaxValue);
            }
            catch (IOException)
            {
                binWriter.Close();
                return null;
            }

            // The author name, author surname and build date are written as NUL-padded ASCII
            // fields of at least 100 bytes each.
            try
            {
                // Write author name
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(AuthorName.PadRight(100, '\0')));

                // Write author surname
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(AuthorSurName.PadRight(100, '\0')));

                // Write build Date
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(BuildDate.PadRight(100, '\0')));
            }
            catch (ArgumentNullException)
            {
                binWriter.Close();
                return null;
            }
            catch (IOException)
            {
                binWriter.Close();
                return null;
            }

            try
            {
                // Write index to the binary file begining with Extended
                binWriter.Write((uint)0);
            }
            catch (IOException)
            {
                binWriter.Close();
                return null;
            }
            // Closing the writer also closes the MemoryStream; the bytes remain in binaryHeader,
            // which is returned.
            binWriter.Close();
            return new ReadOnlyCollection<byte>(binaryHeader);
        }
        /// <summary>
        /// Sets the extended comment.
        /// </summary>
        private ReadOnlyCollection<byte> SetExtendedComment()
        {
            // Builds the size-prefixed extended comment. Returns null when there are no files,
            // when a file entry yields no hardware ident key or bootloader string, or when any
            // exception occurs while writing.
            if (NumberOfFiles == 0)
            {
                return null;
            }

            string varShort = ExCommentData.VariantName;

            // Split always returns at least one element, so varShort becomes the text before the
            // first '_'; for example, "ABC_12" gives "ABC".
            string[] varShortNameOut = ExCommentData.VariantName.Split(new[] { '_' });
            if (varShortNameOut.Length != 0)
            {
                varShort = varShortNameOut[0];
            }

            // The fixed fields add up to 51 bytes. Example: varShort "ABC", two files and a
            // 10-character comment give 51 + 3 + 120 + 10 = 184.
            var nSize = (UInt32)(6 +    // identifier
                                 11 +   // full version
                                 2 +    // variant name length
                                 varShort.Length + // variant name
                                 18 +   // Ext. Bin-File-Info
                                 1 +    // ;
                                 1 +    // info version
                                 2 +    // info size
                                 4 +    // content flag
                                 1 +    // ;
                                 4 +    // number of files
                                 1 +    // ;
                 (60 * NumberOfFiles) + // number of files * size of file info id 60
                                 ExCommentData.Comment.Length);
            // Four extra bytes hold nSize itself, so the example above needs 188 bytes.
            var extendedComment = new byte[nSize + 4];
            var binWriter = new BinaryWriter(new MemoryStream(extendedComment));

            try
            {
                // Write comment size
                binWriter.Write(nSize);

                // Write comment identifier
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(ExCommentData.Identifier.PadRight(6, '\0')));

                // Write FullVersion
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(ExCommentData.FullVersion.PadRight(11, '\0')));

                // The variant name length is written as two decimal ASCII digits, for example "03"
                // for "ABC".
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "{0:D2}", varShort.Length)));

                // Write VariantName
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(varShort));
                // Write Ext. Bin-File-Info
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes("Ext. Bin-File-Info"));
                // Write ;
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(";"));
                // Write Info version
                binWriter.Write((byte)1);
                // Write Info size
                byte[] bytesize = System.BitConverter.GetBytes((UInt16)60);
                // The info size 60 is written high byte first on a little-endian host (00 3C),
                // whereas nSize at the start was written little-endian by BinaryWriter.
                binWriter.Write(bytesize[1]);
                binWriter.Write(bytesize[0]);
                // Write content flag
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "{0:D4}", ExCommentData.Content)));
                // Write ;
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(";"));
                // Write number of files
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "{0:D4}", ExCommentData.NumberOfFiles)));
                // Write ;
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(";"));

                // Write file information
                foreach (var item in ExCommentData.FileEntries)
                {
                    // Write variant number
                    binWriter.Write(System.Text.Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "{0:D3}", item.VariantNo)));
                    // Write ;
                    binWriter.Write(System.Text.Encoding.ASCII.GetBytes(";"));
                    // Write binary sector size
                    binWriter.Write(System.Text.Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "{0:X8}", item.FirmwareSize)));
                    // Write ;
                    binWriter.Write(System.Text.Encoding.ASCII.GetBytes(";"));
                    // Write checksum
                    binWriter.Write(System.Text.Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "{0:X8}", item.FirmwareChecksum)));
                    // Write ;
                    binWriter.Write(System.Text.Encoding.ASCII.GetBytes(";"));
                    // Write hardware identification key
                    var hwIdentKey = GetHwIdentString(item);
                    // An empty key aborts the whole comment. A generated key is 18 characters for
                    // ids of up to eight digits. Together with the 3+1+8+1+8+1 bytes of number,
                    // size, checksum and separators, the ';' after the key, the 18-character
                    // bootloader string and the last ';', that makes the 60 bytes per entry
                    // counted in nSize.
                    if (string.IsNullOrEmpty(hwIdentKey))
                    {
                        binWriter.Close();
                        return null;
                    }
                    binWriter.Write(System.Text.Encoding.ASCII.GetBytes(hwIdentKey));
                    // Write ;
                    binWriter.Write(System.Text.Encoding.ASCII.GetBytes(";"));
                    // Write minimum bootloader version
                    var bootVersion = GetBootlaoderVersions(item);
                    // An empty bootloader string also aborts; generated strings are NUL-padded to
                    // at least 18 characters.
                    if (string.IsNullOrEmpty(bootVersion))
                    {
                        binWriter.Close();
                        return null;
                    }
                    binWriter.Write(System.Text.Encoding.ASCII.GetBytes(bootVersion));
                    // Write ;
                    binWriter.Write(System.Text.Encoding.ASCII.GetBytes(";"));
                }
                // Write extended comment
                binWriter.Write(System.Text.Encoding.ASCII.GetBytes(ExCommentData.Comment));
            }
            catch (Exception)
            {
                // Any exception from formatting or writing yields null rather than a partial
                // comment.
                binWriter.Close();
                return null;
            }
            binWriter.Close();
            return new ReadOnlyCollection<byte>(extendedComment);
        }
        /// <summary>
        /// Gets the hw ident string.
        /// </summary>
        /// <param name="fileEntry">The file entry.</param>
        /// <returns></returns>
        private string GetHwIdentString(ILfwFileSingle fileEntry)
        {
            // A key stored in the file entry is used as it is; otherwise one is built from the
            // content bits and the interface id.
            if (!string.IsNullOrEmpty(fileEntry.HardwareIdentString))
            {
                return fileEntry.HardwareIdentString;
            }

            string ident;
            uint hwId = fileEntry.HardwareInterfaceId;
            ushort identType = 0;
            if (IsBootLoader)
            {
                // Bit 15 of the ident type marks a bootloader image.
                identType = 0x8000;
            }
            // Only the low 13 bits of Content are compared, and they must equal exactly one of
            // 0x0001, 0x0002, 0x0004, 0x0008 or 0x0010. A combination such as 0x0003 returns an
            // empty string, which makes SetExtendedComment give up.
            switch (fileEntry.Content & 0x1FFF /*0001111111111111*/ )
            {
                case 0x0001:
                    identType |= 0x0001;
                    // An entry id of 0 means unset and is replaced by the configured control unit
                    // id; contents 0x0001 and 0x0002 both use that id.
                    if (hwId == 0)
                    {
                        hwId = HardwareInterfaceIdControlUnit;
                    }
                    break;
                case 0x0002:
                    identType |= 0x0002;
                    if (hwId == 0)
                    {
                        hwId = HardwareInterfaceIdControlUnit;
                    }
                    break;
                case 0x0004:
                    identType |= 0x0004;
                    if (hwId == 0)
                    {
                        hwId = HardwareInterfaceIdBaseUnit;
                    }
                    break;
                case 0x0008:
                    identType |= 0x0008;
                    if (hwId == 0)
                    {
                        hwId = HardwareInterfaceIdSecondControlUnit;
                    }
                    break;
                case 0x0010:
                    identType |= 0x0010;
                    if (hwId == 0)
                    {
                        hwId = HardwareInterfaceIdMci1;
                    }
                    break;
                default:
                    return string.Empty;
            }

            // Example: a bootloader with content 0x0004, entry id 0 and
            // HardwareInterfaceIdBaseUnit 123 gives identType 0x8004 and the key
            // "E84x-8004-00000123".
            ident = string.Format(CultureInfo.InvariantCulture,
                "{0}{1:X04}-{2:D08}", "E84x-", identType, hwId);

            return ident;
        }
        /// <summary>
        /// Gets the minimum bootlaoder version.
        /// </summary>
        /// <param name="fileEntry">The file entry.</param>
        /// <returns></returns>
        private string GetBootlaoderVersions(ILfwFileSingle fileEntry)
        {
            // Check if the new hw int min boot loader version as saved in the lfw.
            if (!string.IsNullOrEmpty(fileEntry.MinBootLoaderVersion))
            {
                // A version string stored in the entry takes precedence and is returned as stored,
                // without the NUL padding applied below.
                return fileEntry.MinBootLoaderVersion;
            }
            // The defaults of 0 and 99 remain for contents 0x0002, 0x0008 and any other value, and
            // for any unit whose check flag is false.
            int minVersion = 0;
            int maxVersion = 99;
            // Check if the hw int min boot loader version is configured.
            switch (fileEntry.Content & 0x1FFF )
            {
                case 0x0001:
                    if (CheckCUBootLoaderVersion)
                    {
                        minVersion = BootLoaderCUMinVersion;
                    }
                    if (CheckCuBootLoaderMaxVersion)
                    {
                        maxVersion = BootLoaderCuMaxVersion;
                    }
                    break;
                case 0x0004:
                    if (CheckBUBootLoaderVersion)
                    {
                        minVersion = BootLoaderBUMinVersion;
                    }
                    if (CheckBuBootLoaderMaxVersion)
                    {
                        maxVersion = BootLoaderBuMaxVersion;
                    }
                    break;
                case 0x0010:
                    if (CheckMciBootLoaderVersion)
                    {
                        minVersion = BootLoaderMciMinVersion;
                    }
                    if (CheckMciBootLoaderMaxVersion)
                    {
                        maxVersion = BootLoaderMciMaxVersion;
                    }
                    break;
            }

            // Each version is followed by a fixed "00", and the result is padded with NUL to 18
            // characters. Example: with no checks the result is "Boot-0000-9900" plus four NULs; a
            // CU minimum of 100 gives "Boot-10000-9900" plus three NULs, since D02 sets only a
            // minimum width.
            return string.Format(CultureInfo.InvariantCulture,
             "{0}{1:D02}{2:D02}-{3:D02}{4:D02}", "Boot-", minVersion, 0, maxVersion, 0).PadRight(18, '\0');
        }

        #endregion
    }
}
