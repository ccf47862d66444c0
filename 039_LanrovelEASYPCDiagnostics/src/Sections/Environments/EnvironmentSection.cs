/*
 * Collects a snapshot of the local machine's environment for a diagnostics report, and can read
 * that snapshot back from a stored report. RetrieveSectionData runs the readers in a fixed order:
 * operating system details; fixed logical disks and installed .NET Framework entries; USB devices
 * and the TEMP, TMP and TMPDIR variables; then local date and time. GenerateSectionReportData then
 * turns the results into one XML element and hands it to DiagnosticsReport. LoadSectionData does
 * the reverse, rebuilding the same objects from the stored report by element path. Both paths fill
 * the same private backing lists, which the read-only public collections expose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Globalization;
using System.IO;
using System.Management;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Lanrovel.EASYPCDiagnostics.HelperClasses;

using Microsoft.Win32;

namespace Lanrovel.EASYPCDiagnostics.Sections.Environments
{
    /// <summary>
    /// Exported under the SectionBase contract, so any MEF composition that imports SectionBase
    /// parts picks this section up without a direct reference to the class.
    /// </summary>
    [Export(typeof(SectionBase))]
    public class EnvironmentSection : SectionBase
    {
        #region Constants

        /// <summary>
        /// Used three ways: as the root element written to the report, as the first segment of
        /// every path the Load methods query, and as ReportSectionName. Changing it stops the
        /// loaders from finding data written under the old name.
        /// </summary>
        private const string SectionName = "EnvironmentPCDiagnostics";

        /// <summary>
        /// Element names shared by GenerateSectionReportData and the Load methods. Loading finds
        /// values only by these names, so each name must stay identical in both directions.
        /// </summary>
        private const string OsElementName = "OperatingSystem";
        private const string OsVersionElementName = "OSVersion";
        private const string OsLastInstalledServicePackElementName = "LastInstalledServicePack";
        private const string OsMachineNameElementName = "MachineName";
        private const string OsRAMSizeElementName = "RAMSize";
        private const string OsMemoryBankElementName = "MemoryBank";
        private const string OsPAGEMemorySizeElementName = "PAGEMemorySize";
        private const string OsPAGEMemoryElementName = "PAGEMemory";
        private const string OsProcessorMaxSpeedElementName = "ProcessorMaxSpeed";
        private const string OsPrimaryMonitorSizeElementName = "PrimaryMonitorSize";
        private const string OsSystemDirectoryElementName = "SystemDirectory";
        private const string OsCoreLanguageElementName = "OSCoreLanguage";
        private const string OsLanguageElementName = "Language";
        private const string OsActiveLanguagePackElementName = "OSActiveLanguagePack";
        private const string OsManufacturerElementName = "Manufacturer";
        private const string OsModelElementName = "Model";
        private const string OsUserNameElementName = "UserName";
        private const string OsDpiElementName = "Dpi";

        private const string StorageDevicesElementName = "StorageDevices";
        private const string StorageDriveElementName = "StorageDrive";
        /// <summary>
        /// Name is reused under Directory as well. This causes no clash, because every lookup is
        /// made relative to its own StorageDrive or Directory parent.
        /// </summary>
        private const string StorageDriveNameElementName = "Name";
        private const string StorageDevicesTotalSizeElementName = "TotalSize";
        /// <summary>
        /// Also used as the WMI property name in ReadStoragDevices, so renaming this element would
        /// also change which Win32_LogicalDisk property is read there.
        /// </summary>
        private const string StorageDevicesFreeSpaceElementName = "FreeSpace";

        private const string TemporaryDirectoriesElementName = "TemporaryDirectories";
        private const string DirectoryElementName = "Directory";
        private const string DirectoryNameElementName = "Name";
        private const string DirectoryPathElementName = "Path";
        private const string DirectoryStatusElementName = "Status";
        private const string DirectoryAccessStatusElementName = "AccessStatus";

        private const string DotNetFrameworksElementName = "DotNetFrameworks";

        /// <summary>
        /// Lower-case, unlike the other names. XML names are case-sensitive, so
        /// LoadDotNetFrameworksData finds entries only because it selects this same constant.
        /// </summary>
        private const string DotNetFrameworksversionElementName = "version";

        private const string USBDevicesElementName = "USBDevices";
        private const string USBDeviceElementName = "USBDevice";
        /// <summary>
        /// Also the WMI property read from each device in ReadConnctedUSBDevices, so the report
        /// element and the queried property share this one spelling.
        /// </summary>
        private const string USBDeviceCaptionElementName = "Caption";
        private const string USBDeviceStatusElementName = "Status";

        private const string DateTimeElementName = "DateTime";
        private const string DateElementName = "Date"; 
        private const string TimeElementName = "Time";
        #endregion

        #region Properties


        /// <summary>
        /// Working lists that the Read methods build before publishing them to the matching Dummy
        /// property. After a successful read, the field and the property refer to the same list
        /// instance. LoadSectionData sets only the properties.
        /// </summary>
        private List<EnvironmentStorageDrive> listStorageDevices;

        private List<string> listDotNetFrameworks;

        private List<EnvironmentUSBDevice> listUSBDevices;

        private List<EnvironmentDirectory> listTtemporaryDirectories;

        /// <summary>
        /// OperatingSystem object to contain Operating system information
        /// </summary>          
        public EnvironmentOperatingSystem OperatingSystem { get; set; }

        /// <summary>
        /// StorageDevices object to contain Storage Devices information
        /// </summary>    
        private List<EnvironmentStorageDrive> StorageDevicesDummy { get; set; }
        /// <summary>
        /// Wraps the backing list again on each get. StorageDevicesDummy is assigned only by
        /// ReadStoragDevices or LoadSectionData, so one of them must have run first; otherwise
        /// AsReadOnly is called on null and throws.
        /// </summary>
        public ReadOnlyCollection<EnvironmentStorageDrive> StorageDevices
        {
            get
            {
                return StorageDevicesDummy.AsReadOnly();
            }
        }

        private List<EnvironmentDirectory> TemporaryDirectoriesDummy { get; set; }
        /// <summary>
        /// Same rule as StorageDevices: this is valid only after ReadTemporaryDirectories or
        /// LoadSectionData has assigned TemporaryDirectoriesDummy.
        /// </summary>
        public ReadOnlyCollection<EnvironmentDirectory> TemporaryDirectories
        {
            get
            {
                return TemporaryDirectoriesDummy.AsReadOnly();
            }
        }

        private List<string> DotNetFrameworksDummy { get; set; }
        /// <summary>
        /// Valid only after ReadDotNetFrameworks or LoadSectionData has assigned
        /// DotNetFrameworksDummy. The entries keep the order in which they were read.
        /// </summary>
        public ReadOnlyCollection<string> DotNetFrameworks
        {
            get
            {
                return DotNetFrameworksDummy.AsReadOnly();
            }
        }

        private List<EnvironmentUSBDevice> USBDevicesDummy { get; set; }
        /// <summary>
        /// Valid only after ReadConnctedUSBDevices or LoadSectionData has assigned USBDevicesDummy.
        /// </summary>
        public ReadOnlyCollection<EnvironmentUSBDevice> USBDevices
        {
            get
            {
                return USBDevicesDummy.AsReadOnly();
            }
        }

        /// <summary>
        /// This property shares its name with System.DateTime, so inside this class the simple name
        /// DateTime resolves to the property. Code here that needs the framework type must write
        /// System.DateTime.
        /// </summary>
        public EnvironmentDateTime DateTime { get; set; }

        #endregion

        #region Read Storage Devices

        /// <summary>
        /// To get Logical Hard Disk information
        /// </summary> 
        private void ReadStoragDevices()
        {
            try
            {
                // DriveType=3 limits the query to local fixed disks, so removable, network and
                // optical drives never appear in the list.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM WIN32_LogicalDisk Where DriveType=3");

                ManagementObjectCollection RAMCollection = searcher.Get();

                // A fresh list is built on each run. It replaces StorageDevicesDummy only after
                // every disk has been read, so an exception part-way leaves the previous list (or
                // null on a first run) in place, and the exception is only logged.
                listStorageDevices = new List<EnvironmentStorageDrive>();
                string totalSize, freeSpace;
                foreach (ManagementObject partitionInfo in RAMCollection)
                {
                    EnvironmentStorageDrive storageDrive = new EnvironmentStorageDrive();
                    string name = Convert.ToString(partitionInfo["Name"], CultureInfo.InvariantCulture);
                    // Byte counts are parsed as float, which keeps about seven significant digits.
                    // For example, a FreeSpace of 123456789012 becomes roughly 1.2345679E+11
                    // before FormatNumberEnvironment turns it into text and a B is appended. A
                    // disk with no FreeSpace value makes ToString throw, which ends the whole
                    // read.
                    freeSpace = EasyPCDiagnosticUtility.FormatNumberEnvironment((float.Parse(partitionInfo[StorageDevicesFreeSpaceElementName].ToString(), CultureInfo.InvariantCulture))) + "B";
                    totalSize = EasyPCDiagnosticUtility.FormatNumberEnvironment((float.Parse(partitionInfo["Size"].ToString(), CultureInfo.InvariantCulture))) + "B";
                    storageDrive.Name = name;
                    storageDrive.FreeSpace = freeSpace;
                    storageDrive.TotalSize = totalSize;
                    listStorageDevices.Add(storageDrive);
                }
                StorageDevicesDummy = listStorageDevices;
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        #endregion

        #region Read .Net FrameWorks

        /// <summary>
        /// Joins the entries from the per-key scan with those from the Full-subkey scan, in that
        /// order, and publishes both together. A registry error in either scan leaves
        /// DotNetFrameworksDummy unchanged and is only logged.
        /// </summary>
        private void ReadDotNetFrameworks()
        {
            try
            {
                listDotNetFrameworks = new List<string>();
                listDotNetFrameworks.AddRange(GetVersionFromRegistryV4());
                listDotNetFrameworks.AddRange(GetVersionFromRegistryV45());
                DotNetFrameworksDummy = listDotNetFrameworks;
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }

        }

        /// <summary>
        /// Returns one text per NDP subkey whose name starts with a lower-case v. It prefers that
        /// key's Full child, then its Client child, then the key itself, and skips keys with no
        /// Version. For example, v9 with a Full child holding Version 9.1 and SP 2 gives v9-Full
        /// (9.1 SP2). An empty Install gives [not installed] instead, which takes precedence over
        /// the SP text.
        /// </summary>
        private static IEnumerable<string> GetVersionFromRegistryV4()
        {
            List<string> listDotNetFrameworksFromRegistryV4 = new List<string>();

            RegistryKey baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "");
            RegistryKey ndpKey = baseKey.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\");
            // A missing NDP key yields an empty list rather than an error, so the caller still
            // gets the second scan's results.
            if (ndpKey == null)
            {
                return listDotNetFrameworksFromRegistryV4;
            }

            using (ndpKey)
            {
                // Loop through all services
                foreach (string versionKeyName in ndpKey.GetSubKeyNames())
                {
                    string versionFromRegistry = null;

                    // if it is a service version
                    if (versionKeyName.StartsWith("v", StringComparison.Ordinal))
                    {
                        RegistryKey versionKey = ndpKey.OpenSubKey(versionKeyName);

                        if (versionKey == null)
                        {
                            continue;
                        }

                        string p1 = string.Empty;

                        // Try to get the Full variant first
                        RegistryKey subVersionKey = versionKey.OpenSubKey("Full");

                        if (subVersionKey != null)
                        {
                            // versionKey is redirected to the child key, so the Version, SP and
                            // Install reads below come from Full or Client rather than from the
                            // version key itself.
                            versionKey = subVersionKey;
                            p1 = "-Full";
                        }
                        else
                        {
                            // Full variant not present try again with the Client variant
                            subVersionKey = versionKey.OpenSubKey("Client");

                            if (subVersionKey != null)
                            {
                                versionKey = subVersionKey;
                                p1 = "-Client";
                            }
                        }

                        // The cast requires Version to be stored as a string. A value of another
                        // registry type throws InvalidCastException, which ends this scan and is
                        // logged by ReadDotNetFrameworks.
                        string p2 = (string)versionKey.GetValue("Version", "");

                        if (string.IsNullOrEmpty(p2))
                        {
                            continue;
                        }

                        // SP and Install are read through ToString, so numeric registry values
                        // work here. A stored 0 still counts as non-empty: SP 0 prints SP0, and an
                        // Install of 0 counts as installed.
                        string p3 = versionKey.GetValue("SP", "").ToString();

                        if (string.IsNullOrEmpty(versionKey.GetValue("Install", "").ToString()))
                        {
                            versionFromRegistry = String.Format(Engineering.CultureSettings.InvariantSettings, "{0}{1} ({2}) [not installed]", versionKeyName, p1, p2);
                        }
                        else if (!string.IsNullOrEmpty(p3))
                        {
                            versionFromRegistry = String.Format(Engineering.CultureSettings.InvariantSettings, "{0}{1} ({2} SP{3})", versionKeyName, p1, p2, p3);
                        }
                        else
                        {
                            versionFromRegistry = String.Format(Engineering.CultureSettings.InvariantSettings, "{0}{1} ({2})", versionKeyName, p1, p2, p3);
                        }
                    }

                    if (versionFromRegistry != null)
                    {
                        listDotNetFrameworksFromRegistryV4.Add(versionFromRegistry);
                    }
                }
            }

            return listDotNetFrameworksFromRegistryV4;
        }

        /// <summary>
        /// Maps the Release number read in GetVersionFromRegistryV45 to a display label. A release
        /// not listed here is still reported, but under a generic unknown label, so adding an entry
        /// only changes the text shown.
        /// </summary>
        private Dictionary<int, string> netFrameworkReleases = new Dictionary<int, string>()
                {
                    { 378389, "NET Framework 4.5" },
                    { 378675, ".NET Framework 4.5.1 installed with Windows 8.1" },
                    { 378758, ".NET Framework 4.5.1 installed on Windows 8, Windows 7 SP1, or Windows Vista SP2" },
                    { 379893, ".NET Framework 4.5.2" },
                    { 393295, ".NET Framework 4.6 installed with Windows 10" },
                    { 393297, ".NET Framework 4.6 installed on all other Windows OS versions" },
                    { 394254, ".NET Framework 4.6.1 installed on Windows 10" },
                    { 394271, ".NET Framework 4.6.1 installed on all other Windows OS versions" }
                };
        /// <summary>
        /// Scans HKLM through the 32-bit registry view and looks under the Full child of each
        /// lower-case v key. Only subkeys whose Release parses as an integer produce a line: the
        /// label, the release number in parentheses, then " - V" and Version when present, then
        /// [not installed] when Install is empty. For example, Release 500000 with Version 9.1
        /// gives Unknown newer .Net Framework Release 500000 - V9.1.
        /// </summary>
        private IEnumerable<string> GetVersionFromRegistryV45()
        {
            List<string> listDotNetFrameworksFromRegistryV45 = new List<string>();
            // The explicit Registry32 view may differ from the default view that
            // GetVersionFromRegistryV4 uses, which in a 64-bit process is the 64-bit view.
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP"))
            {

                if (ndpKey == null)
                {
                    return listDotNetFrameworksFromRegistryV45;
                }

                // Loop through all services
                foreach (string versionKeyName in ndpKey.GetSubKeyNames())
                {
                    // if it is a service version
                    if (versionKeyName.StartsWith("v", StringComparison.Ordinal))
                    {
                        using (RegistryKey versionKey = ndpKey.OpenSubKey(versionKeyName))
                        {
                            if (versionKey == null)
                            {
                                continue;
                            }

                            using (RegistryKey subVersionKey = versionKey.OpenSubKey("Full"))
                            {
                                // Versions without a Full child are skipped entirely. Using
                                // continue inside these using blocks still disposes the keys that
                                // were opened.
                                if (subVersionKey == null)
                                {
                                    continue;
                                }
                                // Each child of Full is treated as its own entry; values stored on
                                // Full itself are not read by this method.
                                foreach (string subVersionKeyName in subVersionKey.GetSubKeyNames())
                                {
                                    using (RegistryKey subVersionKeyName0 = subVersionKey.OpenSubKey(subVersionKeyName))
                                    {
                                        if (subVersionKeyName0 == null)
                                        {
                                            continue;
                                        }

                                        string installUsingTheSdk = subVersionKeyName0.GetValue("Install", string.Empty).ToString();
                                        string release = subVersionKeyName0.GetValue("Release", string.Empty).ToString();
                                        string version = subVersionKeyName0.GetValue("Version", string.Empty).ToString();
                                        int releaseVersion;

                                        // An empty or non-numeric Release fails TryParse, so that
                                        // subkey adds nothing, even when Version and Install are
                                        // present.
                                        if (int.TryParse(release, NumberStyles.Integer, Engineering.CultureSettings.InvariantSettings, out releaseVersion))
                                        {
                                            StringBuilder sb = new StringBuilder();
                                            if (netFrameworkReleases.ContainsKey(releaseVersion))
                                            {
                                                sb.AppendFormat(Engineering.CultureSettings.InvariantSettings, "{0} ({1})", netFrameworkReleases[releaseVersion], releaseVersion);
                                            }
                                            else
                                            {
                                                sb.AppendFormat(Engineering.CultureSettings.InvariantSettings, "Unknown newer .Net Framework Release {0}", releaseVersion);
                                            }

                                            if (!string.IsNullOrEmpty(version))
                                            {
                                                sb.AppendFormat(Engineering.CultureSettings.InvariantSettings, " - V{0}", version);
                                            }
                                            if (string.IsNullOrEmpty(installUsingTheSdk))
                                            {
                                                sb.Append(" [not installed]");
                                            }

                                            listDotNetFrameworksFromRegistryV45.Add(sb.ToString());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return listDotNetFrameworksFromRegistryV45;
        }

        #endregion

        #region Read Connected USB Devices

        /// <summary>
        /// To get connected devices that uses USB Port
        /// </summary> 
        private void ReadConnctedUSBDevices()
        {
            try
            {
                listUSBDevices = new List<EnvironmentUSBDevice>();
                // Each Win32_USBControllerDevice instance links a USB controller (Antecedent) to a
                // device (Dependent) as WMI object paths, so one device is looked up per link.
                ManagementObjectSearcher connectedUsbSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_USBControllerDevice");
                foreach (ManagementObject info in connectedUsbSearcher.Get())
                {
                    string deviceId = info["Dependent"].ToString();
                    // Keeps everything after the 10-character marker .DeviceID=, which is the
                    // quoted, backslash-escaped key value. That lets it go straight into the WQL
                    // WHERE clause below without adding quotes.
                    deviceId = deviceId.Substring(deviceId.IndexOf(".DeviceID=", StringComparison.Ordinal) + 10);
                    // CIM_LogicalDevice is a base class, so the match can be an instance of any
                    // derived device class.
                    ManagementObjectSearcher deviceSearcher = new ManagementObjectSearcher("SELECT * FROM CIM_LogicalDevice WHERE DeviceID = " + deviceId);
                    foreach (ManagementObject device in deviceSearcher.Get())
                    {
                        EnvironmentUSBDevice usbDnitInfo = new EnvironmentUSBDevice();

                        string cap = device[USBDeviceCaptionElementName].ToString();
                        // The null-conditional calls turn a missing value into empty text inside
                        // the brackets. For example, error code 0 and status OK give [CM
                        // ErrorCode: 0] [OK], and two nulls give [CM ErrorCode: ] [].
                        string status = "[CM ErrorCode: " + device["ConfigManagerErrorCode"]?.ToString() + "] [" + device["Status"]?.ToString() + "]";
                        usbDnitInfo.Caption = cap;
                        usbDnitInfo.Status = status;
                        listUSBDevices.Add(usbDnitInfo);
                        // Only the first matching device is kept, so each link contributes at most
                        // one entry.
                        break;
                    }
                }
                // Assigned only after every link has been processed. A device without a Caption
                // makes ToString throw, and then, as with a WMI error, the whole new list is
                // discarded and the previous one is kept.
                USBDevicesDummy = listUSBDevices;
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        #endregion

        #region Read Temporary directories

        /// <summary>
        /// To get environment variables TEMP, TMP and TMPDIR
        /// </summary> 
        private void ReadTemporaryDirectories()
        {
            try
            {
                listTtemporaryDirectories = new List<EnvironmentDirectory>();
                // Always yields exactly three entries in this order, one per variable, whether or
                // not each variable is set.
                string[] tempDirectoryNames = new string[3] { "TEMP", "TMP", "TMPDIR" };
                foreach (string name in tempDirectoryNames)
                {
                    EnvironmentDirectory tempDirectory = new EnvironmentDirectory();
                    tempDirectory.Name = name;
                    // These defaults describe an unset or empty variable: the undefined text as
                    // Path, an empty Status and AccessStatus true.
                    tempDirectory.Path = Properties.Resources.UndefinedStatusTempDIR;
                    tempDirectory.Status = "";
                    tempDirectory.AccessStatus = true;

                    // An empty value is treated like an unset variable and keeps the defaults set
                    // above.
                    if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name)))
                    {
                        string path = Environment.GetEnvironmentVariable(name);

                        string status = path;
                        bool accessStatus = true;

                        if (string.IsNullOrEmpty(path))
                        {
                            status = Properties.Resources.UndefinedStatusTempDIR;
                        }
                        else
                        {
                            if (Directory.Exists(path))
                            {
                                // Status becomes the path followed by the access report in
                                // brackets, e.g. D:\T [report]. AccessStatus turns false unless
                                // the combined text contains the DirectoryAccessOK resource
                                // string.
                                status = status + " [" + EasyPCDiagnosticUtility.GetDirectoryAccessTestReport(path) + "]";

                                if (!status.Contains(Properties.Resources.DirectoryAccessOK))
                                {
                                    accessStatus = false;
                                }
                            }
                            else
                            {
                                // The not-existing text is appended directly to the path with no
                                // separator, and the entry is marked as not accessible.
                                status += Properties.Resources.NotExistingTempDIR;
                                accessStatus = false;
                            }
                        }

                        tempDirectory.Path = path;
                        tempDirectory.Status = status;
                        tempDirectory.AccessStatus = accessStatus;
                    }

                    listTtemporaryDirectories.Add(tempDirectory);
                }
                TemporaryDirectoriesDummy = listTtemporaryDirectories;
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        #endregion

        #region Read DateTime

        /// <summary>
        /// To get the connected date and time stamp
        /// </summary> 
        private void ReadDateTime()
        {
            try
            {
                // Win32_LocalTime exposes the local clock as separate integer fields. Only the
                // first instance is used, because of the break below.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM WIN32_LocalTime");
                DateTime = new EnvironmentDateTime();
                foreach (ManagementObject info in searcher.Get())
                {
                    // Month and Day each pass through FormatNumber, and then the joined
                    // Year-Month-Day text passes through it again; Year gets no call of its own. A
                    // missing Year leaves empty text before the first dash.
                    DateTime.Date = EasyPCDiagnosticUtility.FormatNumber(info["Year"]?.ToString() + "-" + EasyPCDiagnosticUtility.FormatNumber(info["Month"]) + "-" + EasyPCDiagnosticUtility.FormatNumber(info["Day"]));
                    DateTime.Time = EasyPCDiagnosticUtility.FormatNumber(info["Hour"]) + ":" + EasyPCDiagnosticUtility.FormatNumber(info["Minute"]) + ":" + EasyPCDiagnosticUtility.FormatNumber(info["Second"]);
                    break;
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        #endregion

        #region Generate section report data and write into report xml file

        /// <summary>
        /// Builds the section as an XmlElement from a new XmlDocument and passes it to
        /// DiagnosticsReport.AddSectionData. The layout must match the paths the Load methods
        /// query. OperatingSystem, DateTime and every backing list must be non-null; a null one
        /// throws into RetrieveSectionData's catch, and then no section data is added.
        /// </summary>
        private void GenerateSectionReportData()
        {
            #region Create Root Section Node
            XmlDocument xmlDocument = new XmlDocument();
            XmlElement sectionElement = xmlDocument.CreateElement(SectionName);
            #endregion

            #region Create and append Operating System Section
            XmlElement osElement = xmlDocument.CreateElement(OsElementName);
            sectionElement.AppendChild(osElement);
            AppendElement(osElement, OsVersionElementName, OperatingSystem.OSVersion);
            AppendElement(osElement, OsLastInstalledServicePackElementName, OperatingSystem.LastInstalledServicePack);
            AppendElement(osElement, OsMachineNameElementName, OperatingSystem.MachineName);
            // Container elements are created with empty text and then get one child per item. For
            // example, two memory banks give one RAMSize element with two MemoryBank children.
            XmlElement ramSizeElements = AppendElement(osElement, OsRAMSizeElementName, "");
            foreach (string item in OperatingSystem.RAMSize)
            {
                AppendElement(ramSizeElements, OsMemoryBankElementName, item);
            }
            XmlElement pAGEMemorySizeElements = AppendElement(osElement, OsPAGEMemorySizeElementName, "");
            foreach (string item in OperatingSystem.PAGEMemorySize)
            {
                AppendElement(pAGEMemorySizeElements, OsPAGEMemoryElementName, item);
            }
            AppendElement(osElement, OsProcessorMaxSpeedElementName, OperatingSystem.ProcessorMaxSpeed);
            AppendElement(osElement, OsPrimaryMonitorSizeElementName, OperatingSystem.PrimaryMonitorSize);
            AppendElement(osElement, OsSystemDirectoryElementName, OperatingSystem.SystemDirectory);
            XmlElement osCoreLanguageElements = AppendElement(osElement, OsCoreLanguageElementName, "");
            foreach (string item in OperatingSystem.OSCoreLanguage)
            {
                AppendElement(osCoreLanguageElements, OsLanguageElementName, item);
            }
            AppendElement(osElement, OsActiveLanguagePackElementName, OperatingSystem.OSActiveLanguagePack);
            // Manufacturer and Model reuse their own name for the child elements, giving the paths
            // Manufacturer/Manufacturer and Model/Model, which are exactly what
            // LoadOperatingSystemData selects.
            XmlElement manufacturerElements = AppendElement(osElement, OsManufacturerElementName, "");
            foreach (string item in OperatingSystem.Manufacturer)
            {
                AppendElement(manufacturerElements, OsManufacturerElementName, item);
            }
            XmlElement modelElements = AppendElement(osElement, OsModelElementName, "");
            foreach (string item in OperatingSystem.Model)
            {                
                AppendElement(modelElements, OsModelElementName, item);
            }
            AppendElement(osElement, OsUserNameElementName, OperatingSystem.UserName);
            AppendElement(osElement, OsDpiElementName, OperatingSystem.Dpi);
            #endregion

            #region Create and append Storage Devices Section
            XmlElement storageDevicesElements = xmlDocument.CreateElement(StorageDevicesElementName);
            sectionElement.AppendChild(storageDevicesElements);
            foreach (EnvironmentStorageDrive item in StorageDevicesDummy)
            {
                XmlElement storageDriveElements = AppendElement(storageDevicesElements, StorageDriveElementName, "");
                AppendElement(storageDriveElements, StorageDriveNameElementName, item.Name);
                AppendElement(storageDriveElements, StorageDevicesTotalSizeElementName, item.TotalSize);
                AppendElement(storageDriveElements, StorageDevicesFreeSpaceElementName, item.FreeSpace);
            }
            #endregion
            #region Create and append Temporary Directories Section
            XmlElement temporaryDirectoriesElements = xmlDocument.CreateElement(TemporaryDirectoriesElementName);
            sectionElement.AppendChild(temporaryDirectoriesElements);
            foreach (EnvironmentDirectory item in TemporaryDirectoriesDummy)
            {
                XmlElement directoryElements = AppendElement(temporaryDirectoriesElements, DirectoryElementName, "");
                AppendElement(directoryElements, DirectoryNameElementName, item.Name);
                AppendElement(directoryElements, DirectoryPathElementName, item.Path);
                AppendElement(directoryElements, DirectoryStatusElementName, item.Status);
                // bool.ToString ignores the format provider and writes True or False.
                // LoadTemporaryDirectoriesData reads that text back through GetBooleanValue.
                AppendElement(directoryElements, DirectoryAccessStatusElementName, item.AccessStatus.ToString(CultureInfo.CurrentCulture));
            }
            #endregion

            #region Create and append DotNetFramworks Section
            XmlElement dotNetFramworksElements = xmlDocument.CreateElement(DotNetFrameworksElementName);
            sectionElement.AppendChild(dotNetFramworksElements);
            foreach (string item in DotNetFrameworksDummy)
            {
                AppendElement(dotNetFramworksElements, DotNetFrameworksversionElementName, item);
            }
            #endregion

            #region Create and append USBDevices Section
            XmlElement usbDevicesElements = xmlDocument.CreateElement(USBDevicesElementName);
            sectionElement.AppendChild(usbDevicesElements);
            foreach (EnvironmentUSBDevice item in USBDevicesDummy)
            {
                XmlElement usbDeviceElements = AppendElement(usbDevicesElements, USBDeviceElementName, "");
                AppendElement(usbDeviceElements, USBDeviceCaptionElementName, item.Caption);
                AppendElement(usbDeviceElements, USBDeviceStatusElementName, item.Status);
            }
            #endregion

            #region Create and append DateTime Section
            XmlElement dateTimeElements = xmlDocument.CreateElement(DateTimeElementName);
            sectionElement.AppendChild(dateTimeElements);
            AppendElement(dateTimeElements, DateElementName, DateTime.Date);
            AppendElement(dateTimeElements, TimeElementName, DateTime.Time);
            #endregion

            #region write into report xml file
            // This call is where the collected data reaches the report; the Read methods before it
            // only fill this object's properties.
            DiagnosticsReport.AddSectionData(sectionElement);
            #endregion
        }
        #endregion

        #region Overrides SectionBase Abstract memebers

        public override string DisplayName
        {
            get { return Properties.Resources.Environment; }
        }

        public override int Index
        {
            get { return 30; }
        }
        
        /// <summary>
        /// Returns the same SectionName that GenerateSectionReportData uses as the root element, so
        /// the report name and the XML root always agree.
        /// </summary>
        public override string ReportSectionName
        {
            get { return SectionName; }
        }

        /// <summary>
        /// Reports 0, 25, 50, 75 and 100 percent, each with an empty message. Report generation
        /// must come last, because it reads every property the earlier steps set. An exception
        /// escaping any step is logged and stops the sequence, so the final 100 report is not sent.
        /// </summary>
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            try
            {
                setProgressAction(0, "");
                OperatingSystem = new EnvironmentOperatingSystem();
                OperatingSystem.ReadOperatingSystemInformation();

                setProgressAction(25, "");
                this.ReadStoragDevices();
                this.ReadDotNetFrameworks();

                setProgressAction(50, "");
                this.ReadConnctedUSBDevices();
                this.ReadTemporaryDirectories();

                setProgressAction(75, "");
                this.ReadDateTime();
                this.GenerateSectionReportData();

                setProgressAction(100, "");
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Loads every part into locals before assigning any property. If a loader without its own
        /// try block throws, the exception leaves this method and the section's current values stay
        /// untouched.
        /// </summary>
        public override void LoadSectionData()
        {
            EnvironmentOperatingSystem operatingSystem = this.LoadOperatingSystemData();
            List<EnvironmentStorageDrive> storageDevices = this.LoadStorageDevicesData();
            List<EnvironmentDirectory> temporaryDirectories = this.LoadTemporaryDirectoriesData();
            List<string> dotnetFrameworks = this.LoadDotNetFrameworksData();
            List<EnvironmentUSBDevice> usbDevices = this.LoadUSBDevicesData();
            EnvironmentDateTime dateTimeDatum = this.LoadDateTimeData();
            OperatingSystem = operatingSystem;
            StorageDevicesDummy = storageDevices;
            TemporaryDirectoriesDummy = temporaryDirectories;
            DotNetFrameworksDummy = dotnetFrameworks;
            USBDevicesDummy = usbDevices;
            DateTime = dateTimeDatum;
        }

        /// <summary>
        /// Each get builds a new EnvironmentControl bound to this section instance, so repeated
        /// reads return different control objects.
        /// </summary>
        public override Control SectionControl
        {
            get
            {
                EnvironmentControl environmentControl = new EnvironmentControl(this);
                return environmentControl;
            }
        }

        /// <summary>
        /// Starts from an empty EnvironmentOperatingSystem and fills it only when the
        /// OperatingSystem element exists. List-valued parts are rebuilt through the Add methods
        /// from the same container/child paths the writer uses.
        /// </summary>
        private EnvironmentOperatingSystem LoadOperatingSystemData()
        {
            EnvironmentOperatingSystem operatingSystem = new EnvironmentOperatingSystem();
            // The path is EnvironmentPCDiagnostics/OperatingSystem, and a null result simply
            // returns the empty object built above.
            XmlElement operatingSystemElement = DiagnosticsReport.GetSectionData(SectionName + @"/" + OsElementName);
            if (operatingSystemElement != null)
            {
                operatingSystem.OSVersion = GetValue(operatingSystemElement, OsVersionElementName);
                operatingSystem.LastInstalledServicePack = GetValue(operatingSystemElement, OsLastInstalledServicePackElementName);
                operatingSystem.MachineName = GetValue(operatingSystemElement, OsMachineNameElementName);
                XmlNodeList rAMSize = operatingSystemElement.SelectNodes(OsRAMSizeElementName + @"/" + OsMemoryBankElementName);
                if (rAMSize != null)
                {
                    foreach (XmlElement rAMSizeElement in rAMSize)
                    {
                        operatingSystem.AddRAMSize(rAMSizeElement.InnerText);
                    }
                }
                XmlNodeList pAGEMemorySize = operatingSystemElement.SelectNodes(OsPAGEMemorySizeElementName + @"/" + OsPAGEMemoryElementName);
                if (pAGEMemorySize != null)
                {
                    foreach (XmlElement pAGEMemorySizeElement in pAGEMemorySize)
                    {
                        operatingSystem.AddPAGEMemorySize(pAGEMemorySizeElement.InnerText);
                    }
                }
                operatingSystem.ProcessorMaxSpeed = GetValue(operatingSystemElement, OsProcessorMaxSpeedElementName);
                operatingSystem.PrimaryMonitorSize = GetValue(operatingSystemElement, OsPrimaryMonitorSizeElementName);
                operatingSystem.SystemDirectory = GetValue(operatingSystemElement, OsSystemDirectoryElementName);
                XmlNodeList oSCoreLanguage = operatingSystemElement.SelectNodes(OsCoreLanguageElementName + @"/" + OsLanguageElementName);
                if (oSCoreLanguage != null)
                {
                    foreach (XmlElement oSCoreLanguageElement in oSCoreLanguage)
                    {
                        operatingSystem.AddOSCoreLanguage(oSCoreLanguageElement.InnerText);
                    }
                }
                operatingSystem.OSActiveLanguagePack = GetValue(operatingSystemElement, OsActiveLanguagePackElementName);
                XmlNodeList manufacturer = operatingSystemElement.SelectNodes(OsManufacturerElementName + @"/" + OsManufacturerElementName);
                if (manufacturer != null)
                {
                    foreach (XmlElement manufacturerElement in manufacturer)
                    {
                        operatingSystem.AddManufacturer(manufacturerElement.InnerText);
                    }
                }
                XmlNodeList model = operatingSystemElement.SelectNodes(OsModelElementName + @"/" + OsModelElementName);
                if (model != null)
                {
                    foreach (XmlElement modelElement in model)
                    {
                        operatingSystem.AddModel(modelElement.InnerText);
                    }
                }
                operatingSystem.UserName = GetValue(operatingSystemElement, OsUserNameElementName);
                operatingSystem.Dpi = GetValue(operatingSystemElement, OsDpiElementName);
            }
            return operatingSystem;
        }

        /// <summary>
        /// Rebuilds one drive per StorageDrive child. The sizes come back as the formatted text
        /// that was written, not as numbers. There is no try block, so an error here propagates to
        /// LoadSectionData.
        /// </summary>
        private List<EnvironmentStorageDrive> LoadStorageDevicesData()
        {
            List<EnvironmentStorageDrive> storageDevicesDummy = new List<EnvironmentStorageDrive>();
            XmlElement storageDevicesElement = DiagnosticsReport.GetSectionData(SectionName + @"/" + StorageDevicesElementName);
            if (storageDevicesElement != null)
            {
                XmlNodeList storageDrive = storageDevicesElement.SelectNodes(StorageDriveElementName);
                if (storageDrive != null)
                {
                    foreach (XmlElement storageDriveDevicesElement in storageDrive)
                    {
                        storageDevicesDummy.Add(new EnvironmentStorageDrive()
                        {
                            Name = GetValue(storageDriveDevicesElement, StorageDriveNameElementName),
                            FreeSpace = GetValue(storageDriveDevicesElement, StorageDevicesFreeSpaceElementName),
                            TotalSize = GetValue(storageDriveDevicesElement, StorageDevicesTotalSizeElementName),
                        });
                    }
                }
            }
            return storageDevicesDummy;
        }

        /// <summary>
        /// Errors are logged, and the entries added before the failure are still returned, because
        /// the list is filled one item at a time.
        /// </summary>
        private List<EnvironmentDirectory> LoadTemporaryDirectoriesData()
        {
            List<EnvironmentDirectory> storageDevicesDummy = new List<EnvironmentDirectory>();
            try
            {
                XmlElement temporaryDirectoriesElement = DiagnosticsReport.GetSectionData(SectionName + @"/" + TemporaryDirectoriesElementName);
                if (temporaryDirectoriesElement != null)
                {
                    XmlNodeList directory = temporaryDirectoriesElement.SelectNodes(DirectoryElementName);
                    if (directory != null)
                    {
                        foreach (XmlElement directoryElement in directory)
                        {
                            storageDevicesDummy.Add(new EnvironmentDirectory()
                            {
                                Name = GetValue(directoryElement, DirectoryNameElementName),
                                Path = GetValue(directoryElement, DirectoryPathElementName),
                                Status = GetValue(directoryElement, DirectoryStatusElementName),
                                AccessStatus = GetBooleanValue(directoryElement, DirectoryAccessStatusElementName)
                            });
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
            return storageDevicesDummy;
        }

        /// <summary>
        /// Returns the text of each version child in document order, which keeps the order the two
        /// registry scans produced. A missing element gives an empty list.
        /// </summary>
        private List<string> LoadDotNetFrameworksData()
        {
            List<string> dotnetFrameworksdummy = new List<string>();
            XmlElement dotnetFrameworksElement = DiagnosticsReport.GetSectionData(SectionName + @"/" + DotNetFrameworksElementName);
            if (dotnetFrameworksElement != null)
            {
                XmlNodeList dotFrameWorks = dotnetFrameworksElement.SelectNodes(DotNetFrameworksversionElementName);
                if (dotFrameWorks != null)
                {
                    foreach (XmlElement dotFrameWorkElement in dotFrameWorks)
                    {
                        dotnetFrameworksdummy.Add(dotFrameWorkElement.InnerText);
                    }
                }
            }
            return dotnetFrameworksdummy;
        }

        /// <summary>
        /// Like LoadTemporaryDirectoriesData, this logs an error and returns the devices read
        /// before it.
        /// </summary>
        private List<EnvironmentUSBDevice> LoadUSBDevicesData()
        {
            List<EnvironmentUSBDevice> usbDevicesDummy = new List<EnvironmentUSBDevice>();
            try
            {
                XmlElement uSBDevicesElement = DiagnosticsReport.GetSectionData(SectionName + @"/" + USBDevicesElementName);
                if (uSBDevicesElement != null)
                {
                    XmlNodeList uSBDeviceElements = uSBDevicesElement.SelectNodes(USBDeviceElementName);
                    if (uSBDeviceElements != null)
                    {
                        foreach (XmlElement uSBDeviceElement in uSBDeviceElements)
                        {
                            usbDevicesDummy.Add(new EnvironmentUSBDevice()
                            {
                                Caption = GetValue(uSBDeviceElement, USBDeviceCaptionElementName),
                                Status = GetValue(uSBDeviceElement, USBDeviceStatusElementName),
                            });
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
            return usbDevicesDummy;
        }

        /// <summary>
        /// A missing DateTime element yields an object with Date and Time unset. There is no try
        /// block, so errors propagate to LoadSectionData.
        /// </summary>
        private EnvironmentDateTime LoadDateTimeData()
        {
            EnvironmentDateTime dateTimeDatum = new EnvironmentDateTime();
            XmlElement dateTimeElement = DiagnosticsReport.GetSectionData(SectionName + @"/" + DateTimeElementName);
            if (dateTimeElement != null)
            {
                dateTimeDatum.Date = GetValue(dateTimeElement, DateElementName);
                dateTimeDatum.Time = GetValue(dateTimeElement, TimeElementName);                
            }
            return dateTimeDatum;
        }
        #endregion
    }

    /// <summary>
    /// Holds one fixed disk as display text. TotalSize and FreeSpace are the formatted strings with
    /// a B suffix from ReadStoragDevices, or the stored text when loaded from a report.
    /// </summary>
    public class EnvironmentStorageDrive
    {
        public string Name { get; set; }
        public string TotalSize { get; set; }
        public string FreeSpace { get; set; }
    }


    /// <summary>
    /// One USB device entry. Status is the combined text built in ReadConnctedUSBDevices, such as
    /// [CM ErrorCode: 0] [OK].
    /// </summary>
    public class EnvironmentUSBDevice
    {
        public string Caption { get; set; }
        public string Status { get; set; }
    }
}
