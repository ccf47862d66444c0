/*
 * Loads the settings for a serial firmware download of one controller variant, and splits a packed
 * firmware file into per-controller images. GdFirmware gets its variant settings from an INI file
 * through ReadConfig or from XML through ReadConfigXml. ReadCfgFile then adds loader file paths,
 * protocol bytes and accepted flash identifiers from a second INI file, and the byte properties
 * parse the hex strings it stores. InIFile wraps the Windows private profile functions and strips
 * inline comments from values. LfwExtended walks the entries of an extended comment block, creates
 * one LfwFileExtended per entry and lets each read its own slice of the file, advancing a shared
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Firmware.Contracts.Model;

namespace Lanrovel.Implementations.Firmware
{
    /// <summary>
    /// Holds one variant's download parameters. ReadConfig or ReadConfigXml fills the variant
    /// values, and ReadCfgFile fills the loader and protocol details.
    /// </summary>
    internal class GdFirmware : FirmwareBase, IFirmwareGlobalDrive
    {
        /// <summary>
        /// Both statics are shared by every GdFirmware instance: each constructor replaces
        /// _tracing, and each ReadConfig or ReadConfigXml call replaces _iniFile, so the last
        /// instance to run wins.
        /// </summary>
        private static InIFile _iniFile;
        private static ITracing _tracing;

        /// <summary>
        /// Any nonzero value makes SetBootStrapByDtr true. The initializer of 1 holds only until
        /// ReadConfig or ReadConfigXml runs, and both fall back to 0 when the key is missing.
        /// </summary>
        private uint setBootstrapByDtr = 1;
        /// <summary>
        /// Values used before any config is read. ReadConfig and ReadConfigXml use the same
        /// fallbacks, except for ClearFlashTimeout, which they set to 60000 rather than 20000 when
        /// the key is absent.
        /// </summary>
        private uint maxBaudrateTransfer = 57600;
        private int preloaderTimeout = 1000;
        private int exloaderTimeout = 500;
        private int clearFlashTimeout = 20000;

        /// <summary>
        /// Raw hex text from the COMMUNICATION section of the cfg file, filled by ReadCfgFile and
        /// parsed again on every read of the matching byte property.
        /// </summary>
        private string cpuId;

        private string flashAck;

        private string flashNak;

        private string flashIdBlk;

        private string baudrateAck;

        private string manufacturerIdAck;

        private string deviceIdAck;

        /// <summary>
        /// Read by ReadCfgFile as plain numbers; any nonzero value turns the matching
        /// first-byte-only flag on.
        /// </summary>
        private uint check1ByteOfManufacturerId;

        private uint check1ByteOfDeviceId;

        /// <summary>
        /// Sets the values that hold until a config is read: controller card version 1, bootstrap
        /// limit 19200 and serial port 1.
        /// </summary>
        public GdFirmware()
        {
            SupportedCtrlCardVersion = 1;
            MaxBaudRateBootStrap = 19200;
            SerialCom = 1;
            _tracing = SystemManager.GetTracing(this);
        }

        [SuppressMessage(
            "StyleCop.CSharp.ReadabilityRules",
            "SA1640:HandleDisabledWarningsCorrectly",
            Justification = "StyleCop does not know, that a ternary operator could hand over a default value")]
        public string CpuType { get; set; }

        public string DescriptionFile { get; set; }

        public uint SerialCom { get; set; }

        public bool SetBootStrapByDtr => setBootstrapByDtr != 0;

        public uint LastBaudRateBootStrap { get; set; }

        public uint LastBaudRateTransfer { get; set; }

        public uint MaxBaudRateBootStrap { get; set; }

        public uint MaxBaudRateTransfer
        {
            get
            {
                return maxBaudrateTransfer;
            }

            set
            {
                maxBaudrateTransfer = value;
            }
        }

        public int PreLoaderTimeout
        {
            get
            {
                return preloaderTimeout;
            }

            set
            {
                preloaderTimeout = value;
            }
        }

        public int ExLoaderTimeout
        {
            get
            {
                return exloaderTimeout;
            }

            set
            {
                exloaderTimeout = value;
            }
        }

        public int ClearFlashTimeout
        {
            get
            {
                return clearFlashTimeout;
            }

            set
            {
                clearFlashTimeout = value;
            }
        }

        public int CheckCtrlCardTimeout { get; set; }

        public int CheckFlashTimeout { get; set; }

        public uint SupportedCtrlCardVersion { get; set; }

        public uint DownloadInfoOffset { get; set; }

        public string PreLoader { get; set; }

        public string ExLoader { get; set; }

        public int CheckCtrlCardVersion { get; set; }

        /// <summary>
        /// Parses the stored text as base 16 and narrows it to a byte, so "7F" gives 127.
        /// </summary>
        public byte CpuId
        {
            get { return (byte)Convert.ToUInt32(cpuId, 16); }
        }

        public byte FlashAcknowledge
        {
            get { return (byte)Convert.ToUInt32(flashAck, 16); }
        }

        public byte FlashNak
        {
            get { return (byte)Convert.ToUInt32(flashNak, 16); }
        }

        public byte FlashIdBlock
        {
            get { return (byte)Convert.ToUInt32(flashIdBlk, 16); }
        }

        public uint FlashBlockSize { get; set; }

        public uint FlashPromSizeFactor { get; set; }

        public byte BaudRateAcknowledge
        {
            get { return (byte)Convert.ToUInt32(baudrateAck, 16); }
        }

        public byte ManufacturerIdAcknowledge
        {
            get { return (byte)Convert.ToUInt32(manufacturerIdAck, 16); }
        }


        public byte DeviceIdAcknowledge
        {
            get { return (byte)Convert.ToUInt32(deviceIdAck, 16); }
        }

        public bool Check1ByteOfManufacturerId => check1ByteOfManufacturerId != 0;

        /// <summary>
        /// Stays null unless ReadCfgFile finds a positive NumManufacturerId; a later read with a
        /// count of 0 leaves the earlier collection in place.
        /// </summary>
        public ReadOnlyCollection<uint> ManufacturerId { get; set; }

        public bool Check1ByteOfDeviceId => check1ByteOfDeviceId != 0;

        public ReadOnlyCollection<uint> DeviceId { get; set; }

        /// <summary>
        /// Returns false when the file is missing or a number fails to parse. Values assigned
        /// before a FormatException keep their new content, so the object can be left partly
        /// updated. Only FormatException is turned into false; an OverflowException from a negative
        /// or too-large number passes to the caller.
        /// </summary>
        [SuppressMessage(
            "StyleCop.CSharp.ReadabilityRules",
            "SA1116:SplitParametersMustStartOnLineAfterDeclaration",
            Justification = "Can be ignored for debug messages")]
        public bool ReadCfgFile(string cfgPath, string cfgFile)
        {
            // Loader binaries are looked up in a sibling folder: every "CfgFiles" in cfgPath
            // becomes "LoaderBin", so "x\CfgFiles" turns into "x\LoaderBin\" once the separator is
            // added.
            string loaderPath = cfgPath.Replace("CfgFiles", "LoaderBin");
            var cfgIni = new InIFile(cfgPath, cfgFile);
            // Checks the combined path built by InIFile, so a missing file returns false before
            // any property changes.
            if (!File.Exists(cfgIni.Path))
            {
                _tracing.Debug("File does not exist: {0}", cfgIni.Path);
                return false;
            }

            try
            {
                // Adds a backslash only when neither separator already ends the path, so the
                // loader file names can be appended directly.
                if (!loaderPath.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) && !loaderPath.EndsWith("/", StringComparison.OrdinalIgnoreCase))
                {
                    loaderPath += @"\";
                }

                // A missing key yields just the folder path, because the empty default is appended
                // to it.
                PreLoader = loaderPath + cfgIni.InIReadValueTrimmed("BINFILES", "Preloader", string.Empty);

                ExLoader = loaderPath + cfgIni.InIReadValueTrimmed("BINFILES", "Exloader", string.Empty);

                CheckCtrlCardVersion = Convert.ToInt32(cfgIni.InIReadValueTrimmed("BINFILES", "CheckCtrlCardVersion", "0"), CultureInfo.InvariantCulture);

                cpuId = cfgIni.InIReadValueTrimmed("COMMUNICATION", "CPUId", string.Empty);

                flashAck = cfgIni.InIReadValueTrimmed("COMMUNICATION", "FlashAck", string.Empty);

                flashNak = cfgIni.InIReadValueTrimmed("COMMUNICATION", "FlashNak", string.Empty);

                flashIdBlk = cfgIni.InIReadValueTrimmed("COMMUNICATION", "FlashIdBlk", string.Empty);

                FlashBlockSize = Convert.ToUInt32(cfgIni.InIReadValueTrimmed("COMMUNICATION", "FlashBlockSize", "0"), CultureInfo.InvariantCulture);

                FlashPromSizeFactor = Convert.ToUInt32(cfgIni.InIReadValueTrimmed("COMMUNICATION", "FlashPromSizeFactor", "0"), CultureInfo.InvariantCulture);

                baudrateAck = cfgIni.InIReadValueTrimmed("COMMUNICATION", "BaudrateAck", string.Empty);

                manufacturerIdAck = cfgIni.InIReadValueTrimmed("COMMUNICATION", "ManufacturerIdAck", string.Empty);

                deviceIdAck = cfgIni.InIReadValueTrimmed("COMMUNICATION", "DeviceIdAck", string.Empty);

                check1ByteOfManufacturerId = Convert.ToUInt32(cfgIni.InIReadValueTrimmed("MANUFACTURER", "FirstByteOnly", "0"), CultureInfo.InvariantCulture);

                uint num = Convert.ToUInt32(cfgIni.InIReadValueTrimmed("MANUFACTURER", "NumManufacturerId", "0"), CultureInfo.InvariantCulture);
                // Identifiers come from keys numbered from 1, Manufacturer_Id_1 to
                // Manufacturer_Id_N, and go into slots 0 to N-1. With NumManufacturerId 2, exactly
                // two keys are read, and a missing numbered key becomes 0.
                if (num > 0)
                {
                    uint[] elements = new uint[num];
                    for (int i = 1; i <= num; i++)
                    {
                        string value = string.Format(CultureInfo.InvariantCulture, "Manufacturer_Id_{0}", i);
                        elements[i - 1] = Convert.ToUInt32(cfgIni.InIReadValueTrimmed("MANUFACTURER", value, "0"), CultureInfo.InvariantCulture);
                    }

                    ManufacturerId = new ReadOnlyCollection<uint>(elements);
                }

                // Same scheme as the manufacturer list, using the DEVICE section, NumDeviceId and
                // the Device_Id_ keys.
                check1ByteOfDeviceId = Convert.ToUInt32(cfgIni.InIReadValueTrimmed("DEVICE", "FirstByteOnly", "0"), CultureInfo.InvariantCulture);

                num = Convert.ToUInt32(cfgIni.InIReadValueTrimmed("DEVICE", "NumDeviceId", "0"), CultureInfo.InvariantCulture);
                if (num > 0)
                {
                    uint[] elements = new uint[num];
                    for (int i = 1; i <= num; i++)
                    {
                        string value = string.Format(CultureInfo.InvariantCulture, "Device_Id_{0}", i);
                        elements[i - 1] = Convert.ToUInt32(cfgIni.InIReadValueTrimmed("DEVICE", value, "0"), CultureInfo.InvariantCulture);
                    }

                    DeviceId = new ReadOnlyCollection<uint>(elements);
                }
            }
            catch (FormatException ex)
            {
                _tracing.Debug("Format exception- cfg file: {0} ('{1}')", cfgPath, ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the position of baud in the fixed table, so 9600 gives 3 and 57600 gives 6. Any
        /// rate that is not listed, such as 115200, gives 0xFF.
        /// </summary>
        public byte GetBaudRateIndex(int baud)
        {
            var baudTable = new List<int> { 1200, 2400, 4800, 9600, 19200, 38400, 57600 };
            for (byte i = 0; i < baudTable.Count; i++)
            {
                if (baudTable[i] == baud)
                {
                    return i;
                }
            }

            return 0xFF; // baudrate index invalid
        }

        /// <summary>
        /// Reads the variant settings from the section named by VariantName. DescriptionFile comes
        /// from a second section named by the CPUType value just read, so that order must stay. On
        /// a FormatException the trace is written and the remaining values keep what they had, but
        /// DisplayText is still returned.
        /// </summary>
        [SuppressMessage(
            "StyleCop.CSharp.ReadabilityRules",
            "SA1116:SplitParametersMustStartOnLineAfterDeclaration",
            Justification = "Can be ignored for debug messages")]
        public override string ReadConfig(string path, string fileName)
        {
            _iniFile = new InIFile(path, fileName);
            if (_iniFile != null)
            {
                try
                {
                    DisplayText = _iniFile.InIReadValueTrimmed(VariantName, "Displaytext", "unknown");

                    CpuType = _iniFile.InIReadValueTrimmed(VariantName, "CPUType", string.Empty);

                    DescriptionFile = _iniFile.InIReadValueTrimmed(CpuType, "DescriptionFile", string.Empty);

                    SerialCom = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(VariantName, "SerialCom", "0"), CultureInfo.InvariantCulture);

                    // The complete value is interpreted as 0 == false.
                    // For robustness, only compare with 0 instead of 1.
                    setBootstrapByDtr = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(VariantName, "SetBootstrapByDTR", "0"), CultureInfo.InvariantCulture);

                    LastBaudRateBootStrap = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(VariantName, "LastBaudrateBootStrap", "19200"), CultureInfo.InvariantCulture);

                    LastBaudRateTransfer = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(VariantName, "LastBaudrateTransfer", "57600"), CultureInfo.InvariantCulture);

                    MaxBaudRateBootStrap = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(VariantName, "MaxBaudrateBootStrap", "19200"), CultureInfo.InvariantCulture);

                    MaxBaudRateTransfer = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(VariantName, "MaxBaudrateTransfer", "57600"), CultureInfo.InvariantCulture);

                    PreLoaderTimeout = Convert.ToInt32(_iniFile.InIReadValueTrimmed(VariantName, "PreloaderTimeout", "1000"), CultureInfo.InvariantCulture);

                    ExLoaderTimeout = Convert.ToInt32(_iniFile.InIReadValueTrimmed(VariantName, "ExloaderTimeout", "500"), CultureInfo.InvariantCulture);

                    ClearFlashTimeout = Convert.ToInt32(_iniFile.InIReadValueTrimmed(VariantName, "ClearFlashTimeout", "60000"), CultureInfo.InvariantCulture);

                    CheckCtrlCardTimeout = Convert.ToInt32(_iniFile.InIReadValueTrimmed(VariantName, "CheckCtrlCardTimeout", "500"), CultureInfo.InvariantCulture);

                    CheckFlashTimeout = Convert.ToInt32(_iniFile.InIReadValueTrimmed(VariantName, "CheckFlashTimeout", "500"), CultureInfo.InvariantCulture);

                    DownloadInfoOffset = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(VariantName, "DownloadInfoOffset", "0"), CultureInfo.InvariantCulture);

                    SupportedCtrlCardVersion = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(VariantName, "SupportedCtrlCardVersion", "0"), CultureInfo.InvariantCulture);
                }
                catch (FormatException ex)
                {
                    _tracing.Debug("Format exception- ini file: {0} ('{1}')", _iniFile.Path, ex.ToString());
                }
            }

            return DisplayText;
        }

        /// <summary>
        /// Clears the shared INI reference, then reads the XML against the GD schema. Returns null
        /// when the reader yields no elements; Errors already holds the reader's messages by then.
        /// Each numeric value is first reset to its default and is replaced only when the element
        /// text is non-empty, so an empty element counts as missing.
        /// </summary>
        public override string ReadConfigXml(string fullFileNameXmlConfig, string xmlSchema)
        {
            _iniFile = null;

            // fix parameters
            LastBaudRateBootStrap = 19200;
            LastBaudRateTransfer = 57600;

            // The schema file name is joined to xmlSchema, so that argument must be a folder, not
            // a file.
            var xmlConfig = new FirmwareConfigReader(fullFileNameXmlConfig, System.IO.Path.Combine(xmlSchema, "LfwConfigGd.xsd"));

            Errors = new ReadOnlyCollection<string>(xmlConfig.Errors);

            if (xmlConfig.Count > 0)
            {
                try
                {
                    CultureInfo invariantCulture = CultureInfo.InvariantCulture;

                    DeviceFamily = xmlConfig.GetFirmwareConfigElement("DeviceFamily").Value;

                    ProductFamily = xmlConfig.GetFirmwareConfigElement("ProductFamily").Value;

                    ProductName = xmlConfig.GetFirmwareConfigElement("ProductName").Value;

                    DisplayText = xmlConfig.GetFirmwareConfigElement("Displaytext").Value;

                    CpuType = xmlConfig.GetFirmwareConfigElement("CPUType").Value;

                    DescriptionFile = xmlConfig.GetFirmwareConfigElement("DescriptionFile").Value;

                    SerialCom = 0;
                    var serialCom = xmlConfig.GetFirmwareConfigElement("SerialCom").Value;
                    if (!string.IsNullOrEmpty(serialCom))
                    {
                        SerialCom = Convert.ToUInt32(serialCom, invariantCulture);
                    }

                    // The complete value is interpreted as 0 == false.
                    // For robustness, only compare with 0 instead of 1.
                    setBootstrapByDtr = 0;
                    var setBootstrapByDtrValue = xmlConfig.GetFirmwareConfigElement("SetBootstrapByDTR").Value;
                    if (!string.IsNullOrEmpty(setBootstrapByDtrValue))
                    {
                        setBootstrapByDtr = Convert.ToUInt32(setBootstrapByDtrValue, invariantCulture);
                    }

                    MaxBaudRateBootStrap = 19200;
                    var maxBaudRateBootstrap = xmlConfig.GetFirmwareConfigElement("MaxBaudrateBootStrap").Value;
                    if (!string.IsNullOrEmpty(maxBaudRateBootstrap))
                    {
                        MaxBaudRateBootStrap = Convert.ToUInt32(maxBaudRateBootstrap, invariantCulture);
                    }

                    MaxBaudRateTransfer = 57600;
                    var maxBaudRateTransfer = xmlConfig.GetFirmwareConfigElement("MaxBaudrateTransfer").Value;
                    if (!string.IsNullOrEmpty(maxBaudRateTransfer))
                    {
                        MaxBaudRateTransfer = Convert.ToUInt32(maxBaudRateTransfer, invariantCulture);
                    }

                    PreLoaderTimeout = 1000;
                    var preLoaderTimeout = xmlConfig.GetFirmwareConfigElement("PreloaderTimeout").Value;
                    if (!string.IsNullOrEmpty(preLoaderTimeout))
                    {
                        PreLoaderTimeout = Convert.ToInt32(preLoaderTimeout, invariantCulture);
                    }

                    ExLoaderTimeout = 500;
                    var exLoaderTimeout = xmlConfig.GetFirmwareConfigElement("ExloaderTimeout").Value;
                    if (!string.IsNullOrEmpty(exLoaderTimeout))
                    {
                        ExLoaderTimeout = Convert.ToInt32(exLoaderTimeout, invariantCulture);
                    }

                    ClearFlashTimeout = 60000;
                    var clearFlashTimeout = xmlConfig.GetFirmwareConfigElement("ClearFlashTimeout").Value;
                    if (!string.IsNullOrEmpty(clearFlashTimeout))
                    {
                        ClearFlashTimeout = Convert.ToInt32(clearFlashTimeout, invariantCulture);
                    }

                    CheckCtrlCardTimeout = 500;
                    var checkCtrlCardTimeout = xmlConfig.GetFirmwareConfigElement("CheckCtrlCardTimeout").Value;
                    if (!string.IsNullOrEmpty(checkCtrlCardTimeout))
                    {
                        CheckCtrlCardTimeout = Convert.ToInt32(checkCtrlCardTimeout, invariantCulture);
                    }

                    CheckFlashTimeout = 500;
                    var checkFlashTimeout = xmlConfig.GetFirmwareConfigElement("CheckFlashTimeout").Value;
                    if (!string.IsNullOrEmpty(checkFlashTimeout))
                    {
                        CheckFlashTimeout = Convert.ToInt32(checkFlashTimeout, invariantCulture);
                    }

                    DownloadInfoOffset = 0;
                    var downloadInfoOffset = xmlConfig.GetFirmwareConfigElement("DownloadInfoOffset").Value;
                    if (!string.IsNullOrEmpty(downloadInfoOffset))
                    {
                        DownloadInfoOffset = Convert.ToUInt32(downloadInfoOffset, invariantCulture);
                    }

                    SupportedCtrlCardVersion = 0;
                    var supportedCtrlCardVersion = xmlConfig.GetFirmwareConfigElement("SupportedCtrlCardVersion").Value;
                    if (!string.IsNullOrEmpty(supportedCtrlCardVersion))
                    {
                        SupportedCtrlCardVersion = Convert.ToUInt32(supportedCtrlCardVersion, invariantCulture);
                    }
                }
                catch (FormatException ex)
                {
                    // A bad number stops the sequence. Later values keep the default just set or
                    // their earlier content, and DisplayText is still returned.
                    _tracing.Debug("Format exception- xml file: {0} ('{1}')", fullFileNameXmlConfig, ex.ToString());
                }
            }
            else
            {
                return null;
            }

            return DisplayText;
        }
    }

    /// <summary>
    /// Path is fixed at construction as folder plus file name, and every read and write goes to
    /// that file.
    /// </summary>
    [SuppressMessage(
        "StyleCop.CSharp.NamingRules",
        "SA1300:ElementMustBeginWithUpperCaseLetter",
        Justification = "Can only be 'InIFile' due to other developers.")]
    public class InIFile
    {
        public string Path { get; set; }

        /// <summary>
        /// Uses the entry assembly's folder when no folder is given. It then adds a backslash
        /// unless either separator already ends the folder, and appends the file name, so ("cfg",
        /// "a.ini") gives "cfg\a.ini".
        /// </summary>
        public InIFile(string inIPath, string inIFile)
        {
            Path = string.IsNullOrEmpty(inIPath) ? GetApplicationsPath() : inIPath;
            if (!Path.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) && !Path.EndsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                Path += @"\";
            }

            Path += inIFile;
        }

        public bool InIWriteValue(string section, string key, string value)
        {
            return (NativeMethods.WritePrivateProfileString(section, key, value, Path) == 0) ? true : false;
        }

        public string InIReadValue(string section, string key)
        {
            var sb = new System.Text.StringBuilder(255);
            // A zero length means the key is missing or its value is empty, and both give null.
            // Values longer than the 255-character buffer are cut short by the native call.
            int valueLength = NativeMethods.GetPrivateProfileString(section, key, string.Empty, sb, 255, Path);
            return valueLength == 0 ? null : sb.ToString();
        }

        public string InIReadValueWithDefault(string section, string key, string defaultValue)
        {
            var sb = new System.Text.StringBuilder(255);
            // The native default is the empty string, so an empty value in the file falls back to
            // defaultValue, just like a missing key.
            int valueLength = NativeMethods.GetPrivateProfileString(section, key, string.Empty, sb, 255, Path);
            return valueLength > 0 ? sb.ToString() : defaultValue;
        }

        public string InIReadValueTrimmed(string section, string key, string defaultValue)
        {
            // The default value also goes through trimming and the comment cutting below.
            string value = InIReadValueWithDefault(section, key, defaultValue).Trim();
            // Text from the first ';' onward is treated as an inline comment. A ';' at position 0
            // is kept, because only an index above 0 cuts. After cutting, trailing whitespace is
            // removed, so "5 ;x" yields "5".
            int index = value.IndexOf(";", StringComparison.OrdinalIgnoreCase);
            if (index > 0)
            {
                value = value.Substring(0, index).TrimEnd();
            }

            return value;
        }

        /// <summary>
        /// Folder of the program's entry assembly, used when the caller passes no folder.
        /// </summary>
        private static string GetApplicationsPath()
        {
            var fi = new FileInfo(Assembly.GetEntryAssembly().Location);
            return fi.DirectoryName;
        }
    }

    /// <summary>
    /// Pairs a file with its checksum flag and, for archives, the list of contained files and their
    /// unpacked size.
    /// </summary>
    internal class IxFirmwareExternalFile : IExternalFile
    {
        public FileInfo File { get; private set; }

        public bool ChecksumCheck { get; private set; }

        public bool IsArchive { get; internal set; }

        public Lanrovel.Engineering.IReadOnlyCollection<ExternalArchiveFile> ArchiveFiles { get; private set; }

        public long UnpackedArchiveSize { get; private set; }

        public IxFirmwareExternalFile(FileInfo file, bool crcCheck)
        {
            File = file;
            ChecksumCheck = crcCheck;
        }

        /// <summary>
        /// Marks the file as an archive only when a non-empty list of contained files is given.
        /// With null or an empty list, ArchiveFiles stays null and UnpackedArchiveSize stays 0,
        /// whatever unpackedSize holds.
        /// </summary>
        public IxFirmwareExternalFile(FileInfo file, bool crcCheck, Lanrovel.Engineering.IReadOnlyCollection<ExternalArchiveFile> files, long unpackedSize)
        {
            File = file;
            ChecksumCheck = crcCheck;
            if (files != null && files.Any())
            {
                IsArchive = true;
                ArchiveFiles = files;
                UnpackedArchiveSize = unpackedSize;
            }
        }
    }

    public class LfwFileExtended : ILfwFileSingle
    {
        private byte[] firmwareBuffer;

        /// <summary>
        /// content carries the single controller bit chosen by LfwExtended.GenerateBinList. The
        /// other identity fields start empty until the caller copies them from a file entry.
        /// </summary>
        [SuppressMessage(
            "StyleCop.CSharp.ReadabilityRules",
            "SA1126:PrefixCallsCorrectly",
            Justification = "Reviewed. Suppression is OK here.")]
        public LfwFileExtended(uint content)
        {
            Chosen = false;
            VariantNo = 0;
            HardwareIdentString = string.Empty;
            HardwareInterfaceId = 0;
            Content = content;
        }

        /// <summary>
        /// Creates a new read-only wrapper on every read; it is null until SetFirmwareBuffer has
        /// loaded a nonzero size.
        /// </summary>
        public ReadOnlyCollection<byte> FirmwareBuffer
        {
            get
            {
                if (firmwareBuffer == null)
                {
                    return null;
                }

                return new ReadOnlyCollection<byte>(firmwareBuffer);
            }
        }

        public uint FirmwareSize { get; set; }

        public uint FirmwareChecksum { get; set; }

        public uint HardwareInterfaceId { get; set; }

        public string HardwareIdentString { get; set; }

        public uint VariantNo { get; set; }

        public uint Content { get; private set; }

        public bool Chosen { get; set; }

        /// <summary>
        /// Reads FirmwareSize bytes starting at headerSize plus offsetInLfw and returns the offset
        /// just past them, which the caller passes on to the next image. With a null stream or a
        /// size of 0, the offset comes back unchanged.
        /// </summary>
        public uint SetFirmwareBuffer(uint headerSize, uint offsetInLfw, Stream fsFile)
        {
            if (fsFile == null)
            {
                return offsetInLfw;
            }

            if (FirmwareSize > 0)
            {
                firmwareBuffer = new byte[FirmwareSize];
                fsFile.Seek(headerSize + offsetInLfw, SeekOrigin.Begin);
            }

            if (FirmwareBuffer != null)
            {
                fsFile.Read(firmwareBuffer, 0, (int)FirmwareSize);
            }

            offsetInLfw += FirmwareSize;
            return offsetInLfw;
        }

        public string MinBootLoaderVersion { get; internal set; }
    }

    public class LfwExtended
    {
        /// <summary>
        /// Rebuilt by each GenerateBinList call; ListOfBin exposes it only when it has entries and
        /// returns null otherwise.
        /// </summary>
        private List<ILfwFileSingle> listOfBin;

        public ReadOnlyCollection<ILfwFileSingle> ListOfBin
        {
            get
            {
                if (listOfBin != null && listOfBin.Count > 0)
                {
                    return new ReadOnlyCollection<ILfwFileSingle>(listOfBin);
                }

                return null;
            }
        }

        /// <summary>
        /// Splits the packed file into one LfwFileExtended per file entry, in list order. The
        /// images lie back to back after the first lengthNoFes bytes. With a 1100-byte file and a
        /// binLength of 1000, the first image starts at byte 100, and a 400-byte first image puts
        /// the second at byte 500.
        /// </summary>
        public void GenerateBinList(string fileName, uint binLength, ExtendedCommentData extendedData)
        {
            var fs = File.Open(fileName, FileMode.Open, FileAccess.Read);
            uint lengthNoFes = (uint)fs.Length - binLength;

            // The list is cleared before the empty-entries check, so a call with no entries leaves
            // an empty list and ListOfBin returns null.
            if (listOfBin != null)
            {
                listOfBin.Clear();
            }
            else
            {
                listOfBin = new List<ILfwFileSingle>();
            }

            var deselect = new BitField();
            deselect.FillField();
            // Only controllers whose bit is set in extendedData.Content are picked by
            // GetNextUsedController.
            deselect.Mask = extendedData.Content;
            bool startOfList = true;
            uint ctrlCardNum = 0;
            uint offsetInLfw = 0;

            if (extendedData.FileEntries == null || extendedData.FileEntries.Count == 0)
            {
                fs.Close();
                return;
            }

            foreach (ILfwFileSingle entry in extendedData.FileEntries)
            {
                // At the start, and after a controller's last variant, moves to the next set bit
                // above the current controller. The first pass starts from 0, so it picks the
                // lowest set bit.
                if (startOfList)
                {
                    ctrlCardNum = GetNextUsedController(deselect, ctrlCardNum);
                    startOfList = false;
                }

                uint maxNumberOfVariants = extendedData.GetMaxNumberOfVariantsForController(ctrlCardNum);
                var ctrlCard = new LfwFileExtended(ctrlCardNum);
                listOfBin.Add(ctrlCard);
                ctrlCard.FirmwareSize = entry.FirmwareSize;
                ctrlCard.FirmwareChecksum = entry.FirmwareChecksum;
                ctrlCard.VariantNo = entry.VariantNo;
                ctrlCard.HardwareInterfaceId = entry.HardwareInterfaceId;
                ctrlCard.HardwareIdentString = entry.HardwareIdentString;
                ctrlCard.MinBootLoaderVersion = entry.MinBootLoaderVersion;
                // The returned offset carries over to the next entry, so the entries must appear
                // in the same order as their images in the file.
                offsetInLfw = ctrlCard.SetFirmwareBuffer(lengthNoFes, offsetInLfw, fs);

                // if variant no. of the last processed file = 0
                // or bigger than the current controller maximal variant
                // the next controller is choosen.
                if ((ctrlCard.VariantNo == 0) || (ctrlCard.VariantNo >= maxNumberOfVariants))
                {
                    // Example: with Content 0b101 and a maximum of 2 variants for controller 1,
                    // entries with variants 1 and 2 go to controller 1, and the next entry goes to
                    // controller 4.
                    startOfList = true;
                }
            }

            fs.Close();
        }

        /// <summary>
        /// Scans bits 0 to 10 for the lowest power of two that is greater than currentController
        /// and set in deselect.Mask. With Mask 0b1010 and a current controller of 2, bit 1 fails
        /// the greater-than test, bit 2 is not set, and bit 3 gives 8. If no bit qualifies, the
        /// loop ends at i = 11 and 2048 is returned, a value outside the scanned range.
        /// </summary>
        public static uint GetNextUsedController(BitField deselect, uint currentController)
        {
            uint nextController;
            int i;

            // Calculation of the NextController
            for (i = 0; i < 11; i++)
            {
                nextController = (uint)1 << i;

                // Only controllers available in prg and with the bigger number as the current are treated
                if ((nextController > currentController) && ((deselect.Mask & nextController) > 0))
                {
                    break;
                }
            }

            return (uint)1 << i;
        }
    }
}
