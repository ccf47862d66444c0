/*
 * Collects a snapshot of the local machine's operating system and hardware details into string
 * properties, mostly through WMI queries made with System.Management, and partly from WinForms
 * SystemInformation, the environment and the current UI culture. ReadOperatingSystemInformation
 * runs its reads one after another in a fixed order. Most reads sit in their own try block, so a
 * failing query is logged and leaves only its own properties unset while the later reads still
 * run. Multi-valued results (RAM sizes, paging size, core language, manufacturer, model) are kept
 * in private lists and exposed as read-only views. The internal and public Add methods append to
 * those same lists, and GetLanguageName turns numeric Windows language identifiers into display
 * names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Management;
using System.Windows.Forms;
using Lanrovel.Engineering.Environment;
using Lanrovel.EASYPCDiagnostics.HelperClasses;

namespace Lanrovel.EASYPCDiagnostics.Sections.Environments
{
    /// <summary>
    /// Environments operating system Class
    /// </summary>
    public class EnvironmentOperatingSystem
    {
        /// <summary>
        /// Each list field is rebuilt by its matching query block in ReadOperatingSystemInformation
        /// and then assigned to the matching private backing property. After a successful read, the
        /// field and the property refer to the same list instance.
        /// </summary>
        List<string> listRAMSize;
        List<string> listPAGESize;
        List<string> listOSCoreLanguage;
        List<string> listManufacturer;
        List<string> listModel;

        /// <summary>
        /// OSVersion
        /// </summary>
        public string OSVersion { get; set; }

        /// <summary>
        /// Property for LastInstalledServicePack
        /// </summary>
        public string LastInstalledServicePack { get; set; }

        /// <summary>
        /// Property For machineName
        /// </summary>
        public string MachineName { get; set; }

        /// <summary>
        /// Property for RAM size dummy
        /// </summary>
        List<string> RAMSizeDummy { get; set; }

        /// <summary>
        /// Getting the RAM size
        /// </summary>
        public ReadOnlyCollection<string> RAMSize
        {
            // Read-only view over RAMSizeDummy, with one formatted entry per Win32_PhysicalMemory
            // row.
            get
            {
                // AsReadOnly wraps the live list rather than copying it, so a wrapper already
                // handed out still shows entries added later through AddRAMSize. The getter needs
                // RAMSizeDummy to have been set by a successful read or an Add call first, because
                // it dereferences the backing list directly.
                return RAMSizeDummy.AsReadOnly();
            }
        }

        /// <summary>
        /// Property for PAGE Memory Size dummy
        /// </summary>
        List<string> PAGEMemorySizeDummy { get; set; }

        /// <summary>
        /// Getting PAGE Memory Size
        /// </summary>
        public ReadOnlyCollection<string> PAGEMemorySize
        {
            // Read-only view over PAGEMemorySizeDummy, filled from the paging-file query.
            get
            {
                // Like the other list getters, this wraps the current backing list and depends on
                // ReadOperatingSystemInformation or AddPAGEMemorySize having created it
                // beforehand.
                return PAGEMemorySizeDummy.AsReadOnly();
            }
        }

        /// <summary>
        /// Property for Processor maximum Speed
        /// </summary>
        public string ProcessorMaxSpeed { get; set; }

        /// <summary>
        /// Property for Primary Monitor Size
        /// </summary>
        public string PrimaryMonitorSize { get; set; }

        /// <summary>
        /// Property for System Directory
        /// </summary>
        public string SystemDirectory { get; set; }

        /// <summary>
        /// Property for OSCoreLanguage dummy
        /// </summary>
        List<string> OSCoreLanguageDummy { get; set; }

        /// <summary>
        /// Getting OS Core Language
        /// </summary>
        public ReadOnlyCollection<string> OSCoreLanguage
        {
            // Read-only view over the core-language entries, each formatted as a name followed by
            // the numeric code in brackets.
            get
            {
                // The wrapper reflects later AddOSCoreLanguage calls on the same list. A read that
                // replaces the list is not seen by wrappers returned before it.
                return OSCoreLanguageDummy.AsReadOnly();
            }
        }

        /// <summary>
        /// Property for OSActive Language Pack
        /// </summary>
        public string OSActiveLanguagePack { get; set; }

        /// <summary>
        /// Property for Manufacturer dummy
        /// </summary>
        List<string> ManufacturerDummy { get; set; }

        /// <summary>
        /// Getting the Manufacturer
        /// </summary>
        public ReadOnlyCollection<string> Manufacturer
        {
            // Read-only view over the manufacturer strings, one per Win32_ComputerSystem row or
            // per AddManufacturer call.
            get
            {
                // This returns a view of ManufacturerDummy as it currently is, so it requires that
                // list to exist.
                return ManufacturerDummy.AsReadOnly();
            }
        }

        /// <summary>
        /// Property for model dummy
        /// </summary>
        List<string> ModelDummy { get; set; }

        /// <summary>
        /// Getting the model
        /// </summary>
        public ReadOnlyCollection<string> Model
        {
            // Read-only view over the model strings gathered by the model query or by AddModel.
            get
            {
                // The view is created per call around whichever list ModelDummy holds at that
                // moment.
                return ModelDummy.AsReadOnly();
            }
        }

        /// <summary>
        /// Property for User Name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Property for Dpi
        /// </summary>
        public string Dpi { get; set; }

        /// <summary>
        /// Getting operating info
        /// </summary>
        public void ReadOperatingSystemInformation()
        {
            // ReadOperatingSystemVersion handles its own exceptions and returns an empty string on
            // failure, so this first step needs no surrounding try block.
            OSVersion = ReadOperatingSystemVersion();

            try
            {
                // The machine name shares this try block with the service pack query, so an
                // exception while reading it also skips that query.
                MachineName = SystemInformation.ComputerName;
                // A "-" placeholder is set before querying, so the property shows "-" when the
                // query returns no rows or throws before the loop assigns a value.
                LastInstalledServicePack = "-";
                // A default ManagementScope targets the local machine's default WMI namespace.
                // Each block below builds its own scope, query and searcher, so the blocks do not
                // depend on each other's objects.
                ManagementScope mgmtScope = new ManagementScope();
                ObjectQuery query = new ObjectQuery("SELECT CSDVersion FROM Win32_OperatingSystem");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(mgmtScope, query);
                ManagementObjectCollection queryCollection = searcher.Get();
                LastInstalledServicePack = "-";
                // The break keeps only the first row the query returns.
                foreach (ManagementObject mo in queryCollection)
                {
                    // If the CSDVersion value comes back null, ToString throws, the catch below
                    // logs the message and the "-" placeholder remains.
                    LastInstalledServicePack = mo["CSDVersion"].ToString();
                    break;
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message,
                    EasyPCDiagnosticsLogType.Error);
            }

            try
            {
                ManagementScope mgmtscope = new ManagementScope();
                ObjectQuery query = new ObjectQuery("SELECT Capacity FROM Win32_PhysicalMemory");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(mgmtscope, query);
                ManagementObjectCollection query_collection = searcher.Get();
                // The list is created only after the query has run, so an exception from Get
                // leaves both this field and RAMSizeDummy as they were.
                listRAMSize = new List<string>();

                foreach (ManagementObject mo in query_collection)
                {
                    // Capacity is parsed as a float with the invariant culture, so the user's
                    // locale decimal and group separators cannot change how the number is read.
                    // The formatted text then receives a "B" suffix, giving one entry per memory
                    // row.
                    string ram = EasyPCDiagnosticUtility.FormatNumberEnvironment(
                        float.Parse(mo["Capacity"].ToString(), CultureInfo.InvariantCulture));
                    ram += "B";
                    listRAMSize.Add(ram);
                }
                // RAMSizeDummy is assigned only after the whole loop has finished. A failure
                // mid-loop therefore leaves it at its earlier value (null on a fresh instance),
                // while a successful read replaces any list built earlier by AddRAMSize.
                RAMSizeDummy = listRAMSize;
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message,
                    EasyPCDiagnosticsLogType.Error);
            }

            try
            {
                ManagementScope mgmtScope = new ManagementScope();
                ObjectQuery query = new ObjectQuery("SELECT SizeStoredInPagingFiles FROM Win32_OperatingSystem");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(mgmtScope, query);
                ManagementObjectCollection queryCollection = searcher.Get();
                // The list is created after Get returns, matching the RAM block. Any exception
                // before the end leaves PAGEMemorySizeDummy unchanged.
                listPAGESize = new List<string>();

                foreach (ManagementObject mo in queryCollection)
                {
                    // SizeStoredInPagingFiles is a kilobyte count, so multiplying by 1024 turns it
                    // into bytes to match the "B" suffix. For example, 4194304 becomes 4294967296
                    // before formatting.
                    string pageMemory = EasyPCDiagnosticUtility.FormatNumberEnvironment((
                        float.Parse(mo["SizeStoredInPagingFiles"].ToString(), CultureInfo.InvariantCulture) * 1024.0f));
                    pageMemory += "B";
                    listPAGESize.Add(pageMemory);
                }
                // The paging list is handed over only after every row has been formatted.
                PAGEMemorySizeDummy = listPAGESize;
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message,
                    EasyPCDiagnosticsLogType.Error);
            }

            try
            {
                ManagementScope mgmtScope = new ManagementScope();
                ObjectQuery query = new ObjectQuery("SELECT MaxClockSpeed FROM Win32_Processor");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(mgmtScope, query);
                ManagementObjectCollection queryCollection = searcher.Get();

                // Only the first processor row is used because of the break, so machines reporting
                // several processors show the first one's speed.
                foreach (ManagementObject mo in queryCollection)
                {
                    // Convert.ToString with the invariant culture turns the raw value into plain
                    // digits; for example, 3600 becomes "3600 MHz". A null value converts to an
                    // empty string, so the text would be just " MHz".
                    ProcessorMaxSpeed = Convert.ToString(mo["MaxClockSpeed"], CultureInfo.InvariantCulture) + " MHz";
                    break;
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message,
                    EasyPCDiagnosticsLogType.Error);
            }

            // This line and the next sit outside any try block, so an exception here propagates to
            // the caller and skips every read after it. A typical result is "1920 x 1080".
            PrimaryMonitorSize = SystemInformation.PrimaryMonitorSize.Width.ToString() + " x " + SystemInformation.PrimaryMonitorSize.Height.ToString();
            SystemDirectory = Environment.SystemDirectory;

            try
            {
                // Here the list is created before the query runs. A failure still leaves
                // OSCoreLanguageDummy unassigned, because the assignment comes after the loop.
                listOSCoreLanguage = new List<string>();
                ManagementScope mgmtScope = new ManagementScope();
                ObjectQuery query = new ObjectQuery("SELECT OSLanguage FROM Win32_OperatingSystem");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(mgmtScope, query);
                ManagementObjectCollection queryCollection = searcher.Get();

                foreach (ManagementObject mo in queryCollection)
                {
                    // The (uint) cast unboxes the WMI value directly, so OSLanguage must arrive as
                    // an unsigned 32-bit value, or the cast throws and the block only logs. For
                    // example, 1033 is 0x0409, which yields "English – United States [1033]".
                    string name = GetLanguageName((uint)mo["OSLanguage"]) + " [" + mo["OSLanguage"]?.ToString() + "]";
                    listOSCoreLanguage.Add(name);
                }
                OSCoreLanguageDummy = listOSCoreLanguage;
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message,
                    EasyPCDiagnosticsLogType.Error);
            }

            try
            {
                // This value comes from the current thread's UI culture rather than from WMI, so
                // it can differ from the core language read above. A UI culture with LCID 1031
                // gives "German – Germany [1031]", while an unmatched code such as 1234 gives
                // "1234 [1234]".
                uint japmLanguage = Convert.ToUInt32(CultureInfo.CurrentUICulture.LCID,
                    CultureInfo.CurrentCulture.NumberFormat);
                string value =
                    GetLanguageName(japmLanguage) + " [" + japmLanguage.ToString() + "]";
                OSActiveLanguagePack = value;
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message,
                    EasyPCDiagnosticsLogType.Error);
            }

            try
            {
                // Manufacturer rows are collected in full, with no break, so every returned row
                // becomes an entry.
                listManufacturer = new List<string>();
                ManagementScope mgmtScope = new ManagementScope();
                ObjectQuery query = new ObjectQuery("SELECT Manufacturer FROM Win32_ComputerSystem");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(mgmtScope, query);
                ManagementObjectCollection queryCollection = searcher.Get();

                foreach (ManagementObject mo in queryCollection)
                {
                    // Each value is converted with ToString, so a null Manufacturer value throws,
                    // the block logs, and ManufacturerDummy is left unassigned.
                    listManufacturer.Add(mo["Manufacturer"].ToString());
                }
                ManufacturerDummy = listManufacturer;
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message,
                    EasyPCDiagnosticsLogType.Error);
            }

            try
            {
                // This block does more than the model query. UserName and Dpi are also set inside
                // it, so a failing model query leaves those two properties unset as well.
                listModel = new List<string>();
                ManagementScope mgmtScope = new ManagementScope();
                ObjectQuery query = new ObjectQuery("SELECT Model FROM Win32_ComputerSystem");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(mgmtScope, query);
                ManagementObjectCollection queryCollection = searcher.Get();

                foreach (ManagementObject mo in queryCollection)
                {
                    listModel.Add(mo["Model"].ToString());
                }
                // ModelDummy takes the freshly built list only after all rows have been read.
                ModelDummy = listModel;

                // Produces text in the user@domain form from the WinForms SystemInformation
                // values.
                UserName = SystemInformation.UserName + "@" + SystemInformation.UserDomainName;

                // The zero starting values only matter if ReadDpiSettings does not write through
                // the ref arguments. It returns the scaling percentage and reports the horizontal
                // and vertical DPI through them.
                float dpiX = 0;
                float dpiY = 0;
                var percentage = EasyPCDiagnosticUtility.ReadDpiSettings(ref dpiX, ref dpiY);

                string text = "";
                // The standard label is attached only when both DPI values round to 96 and the
                // percentage is exactly 100. Convert.ToInt32 rounds the float to the nearest
                // integer, so 96.0 passes.
                if (Convert.ToInt32(dpiX) == 96 && Convert.ToInt32(dpiY) == 96 && percentage == 100)
                {
                    text = Properties.Resources.DPIStandard;
                }
                // At 125 percent, the result is "125 % " with a trailing space, because text stays
                // empty. At 96 by 96 DPI and 100 percent, the DPIStandard resource string follows
                // "100 % ".
                Dpi = percentage.ToString(CultureInfo.InvariantCulture) + " % " + text;
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message,
                    EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Gets the OS Version string
        /// </summary>
        /// <returns></returns>
        static string ReadOperatingSystemVersion()
        {
            try
            {
                // The formatted version string comes from OperatingSystemInfo. Any exception is
                // logged, and the method then falls through to return an empty string.
                return OperatingSystemInfo.FormattedOperatingSystemInfo;
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message,
                    EasyPCDiagnosticsLogType.Error);
            }
            // Reached only after a caught exception, so callers see an empty OSVersion rather than
            // an error.
            return string.Empty;
        }

        /// <summary>
        /// Getting the language name
        /// </summary>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        static string GetLanguageName(uint languageCode)
        {
            // Matches a Windows language identifier whose low 10 bits hold the primary language
            // and whose upper bits hold the sublanguage shifted left by 10, as the case comments
            // show. For example, 0x0c0a is 0x0a | 3 << 10, since 3 << 10 is 0x0c00, and maps to
            // "Spanish – International Sort". The three bare primary values 0x0001, 0x0004 and
            // 0x0009 are matched as well.
            switch (languageCode)
            {
                // 1
                case 0x0001: // LANG_ARABIC
                    return "Arabic";
                // 4
                case 0x0004: // LANG_CHINESE
                    return "Chinese (simplified) - China";
                // 9
                case 0x0009: // LANG_ENGLISH
                    return "English";
                // LANG_ARABIC - 0x01
                case 0x0401: // LANG_ARABIC | SUBLANG_ARABIC_SAUDI_ARABIA << 10
                    // Within one primary language, each further sublanguage adds 0x0400. For
                    // example, 0x0801 is 0x01 | 2 << 10, which gives "Arabic – Iraq".
                    return "Arabic – Saudi Arabia";
                case 0x0801: // LANG_ARABIC | SUBLANG_ARABIC_IRAQ << 10
                    return "Arabic – Iraq";
                case 0x0c01: // LANG_ARABIC | SUBLANG_ARABIC_EGYPT << 10
                    return "Arabic – Egypt";
                case 0x1001: // LANG_ARABIC | SUBLANG_ARABIC_LIBYA << 10
                    return "Arabic – Libya";
                case 0x1401: // LANG_ARABIC | SUBLANG_ARABIC_ALGERIA << 10
                    return "Arabic – Algeria";
                case 0x1801: // LANG_ARABIC | SUBLANG_ARABIC_MOROCCO << 10
                    return "Arabic – Morocco";
                case 0x1c01: // LANG_ARABIC | SUBLANG_ARABIC_TUNISIA << 10
                    return "Arabic – Tunisia";
                case 0x2001: // LANG_ARABIC | SUBLANG_ARABIC_OMAN << 10
                    return "Arabic – Oman";
                case 0x2401: // LANG_ARABIC | SUBLANG_ARABIC_YEMEN << 10
                    return "Arabic – Yemen";
                case 0x2801: // LANG_ARABIC | SUBLANG_ARABIC_SYRIA << 10
                    return "Arabic – Syria";
                case 0x2c01: // LANG_ARABIC | SUBLANG_ARABIC_JORDAN << 10
                    return "Arabic – Jordan";
                case 0x3001: // LANG_ARABIC | SUBLANG_ARABIC_LEBANON << 10
                    return "Arabic – Lebanon";
                case 0x3401: // LANG_ARABIC | SUBLANG_ARABIC_KUWAIT << 10
                    return "Arabic – Kuwait";
                case 0x3801: // LANG_ARABIC | SUBLANG_ARABIC_UAE << 10
                    return "Arabic – U.A.E.";
                case 0x3c01: // LANG_ARABIC | SUBLANG_ARABIC_BAHRAIN << 10
                    return "Arabic – Bahrain";
                case 0x4001: // LANG_ARABIC | SUBLANG_ARABIC_QATAR << 10
                    return "Arabic – Qatar";
                // LANG_BULGARIAN - 0x02
                case 0x0402: // LANG_BULGARIAN | SUBLANG_DEFAULT << 10
                    return "Bulgarian";
                // LANG_CATALAN - 0x03
                case 0x0403: // LANG_CATALAN | SUBLANG_DEFAULT << 10
                    return "Catalan";
                // LANG_CHINESE - 0x04
                case 0x0404: // LANG_CHINESE | SUBLANG_CHINESE_TRADITIONAL << 10
                    return "Chinese (traditional) – Taiwan";
                case 0x0804: // LANG_CHINESE | SUBLANG_CHINESE_SIMPLIFIED << 10
                    return "Chinese (simplified) – PRC";
                case 0x0c04: // LANG_CHINESE | SUBLANG_CHINESE_HONGKONG << 10
                    return "Chinese (traditional) – Hong Kong SAR";
                case 0x1004: // LANG_CHINESE | SUBLANG_CHINESE_SINGAPORE << 10
                    return "Chinese (simplified) – Singapore";
                // LANG_CZECH - 0x05
                case 0x0405: // LANG_CZECH | SUBLANG_DEFAULT << 10
                    return "Czech";
                // LANG_DANISH - 0x06
                case 0x0406: // LANG_DANISH | SUBLANG_DEFAULT << 10
                    return "Danish";
                // LANG_GERMAN - 0x07
                case 0x0407: // LANG_GERMAN | SUBLANG_GERMAN << 10
                    // German variants keep the low byte 0x07 and differ only in the upper bits,
                    // from 0x0407 to 0x1407.
                    return "German – Germany";
                case 0x0807: // LANG_GERMAN | SUBLANG_GERMAN_SWISS
                    return "German – Switzerland";
                case 0x0c07: // LANG_GERMAN | SUBLANG_GERMAN_AUSTRIAN << 10
                    return "German – Austria";
                case 0x1007: // LANG_GERMAN | SUBLANG_GERMAN_LUXEMBOURG << 10
                    return "German – Luxembourg";
                case 0x1407: // LANG_GERMAN | SUBLANG_GERMAN_LIECHTENSTEIN << 10
                    return "German – Liechtenstein";
                // LANG_GREEK - 0x08
                case 0x0408: // LANG_GREEK | SUBLANG_DEFAULT << 10
                    return "Greek";
                // LANG_ENGLISH - 0x09
                case 0x0409: // LANG_ENGLISH | SUBLANG_ENGLISH_US << 10
                    // The value 1033 (0x0409) matched here is the one produced for a common US
                    // English installation by the OSLanguage and LCID conversions above.
                    return "English – United States";
                case 0x0809: // LANG_ENGLISH | SUBLANG_ENGLISH_UK << 10
                    return "English – United Kingdom";
                case 0x0c09: // LANG_ENGLISH | SUBLANG_ENGLISH_AUS << 10
                    return "English – Australia";
                case 0x1009: // LANG_ENGLISH | SUBLANG_ENGLISH_CAN << 10
                    return "English – Canada";
                case 0x1409: // LANG_ENGLISH | SUBLANG_ENGLISH_NZ << 10
                    return "English – New Zealand";
                case 0x1809: // LANG_ENGLISH | SUBLANG_ENGLISH_EIRE << 10
                    return "English – Ireland";
                case 0x1c09: // LANG_ENGLISH | SUBLANG_ENGLISH_SOUTH_AFRICA << 10
                    return "English – South Africa";
                case 0x2009: // LANG_ENGLISH | SUBLANG_ENGLISH_JAMAICA << 10
                    return "English – Jamaica";
                case 0x2c09: // LANG_ENGLISH | SUBLANG_ENGLISH_TRINIDAD << 10
                    return "English – Trinidad";
                case 0x2809: // LANG_ENGLISH | SUBLANG_ENGLISH_BELIZE << 10
                    return "English – Belize";
                // LANG_SPANISH - 0x0a
                case 0x040a: // LANG_SPANISH | SUBLANG_SPANISH_MODERN << 10
                    // The Spanish cases run from 0x040a to 0x500a in steps of 0x0400, each a
                    // separate sublanguage of primary language 0x0a.
                    return "Spanish – Traditional Sort";
                case 0x080a: // LANG_SPANISH | SUBLANG_SPANISH_MEXICAN << 10
                    return "Spanish – Mexico";
                case 0x0c0a: // LANG_SPANISH | SUBLANG_SPANISH << 10
                    return "Spanish – International Sort";
                case 0x100a: // LANG_SPANISH | SUBLANG_SPANISH_GUATEMALA << 10
                    return "Spanish – Guatemala";
                case 0x140a: // LANG_SPANISH | SUBLANG_SPANISH_COSTA_RICA << 10
                    return "Spanish – Costa Rica";
                case 0x180a: // LANG_SPANISH | SUBLANG_SPANISH_PANAMA << 10
                    return "Spanish – Panama";
                case 0x1c0a: // LANG_SPANISH | SUBLANG_SPANISH_DOMINICAN_REPUBLIC << 10
                    return "Spanish – Dominican Republic";
                case 0x200a: // LANG_SPANISH | SUBLANG_SPANISH_VENEZUELA << 10
                    return "Spanish – Venezuela";
                case 0x240a: // LANG_SPANISH | SUBLANG_SPANISH_COLOMBIA << 10
                    return "Spanish – Colombia";
                case 0x280a: // LANG_SPANISH | SUBLANG_SPANISH_PERU << 10
                    return "Spanish – Peru";
                case 0x2c0a: // LANG_SPANISH | SUBLANG_SPANISH_ARGENTINA << 10
                    return "Spanish – Argentina";
                case 0x300a: // LANG_SPANISH | SUBLANG_SPANISH_ECUADOR << 10
                    return "Spanish – Ecuador";
                case 0x340a: // LANG_SPANISH | SUBLANG_SPANISH_CHILE << 10
                    return "Spanish – Chile";
                case 0x380a: // LANG_SPANISH | SUBLANG_SPANISH_URUGUAY << 10
                    return "Spanish – Uruguay";
                case 0x3c0a: // LANG_SPANISH | SUBLANG_SPANISH_PARAGUAY << 10
                    return "Spanish – Paraguay";
                case 0x400a: // LANG_SPANISH | SUBLANG_SPANISH_BOLIVIA << 10
                    return "Spanish – Bolivia";
                case 0x440a: // LANG_SPANISH | SUBLANG_SPANISH_EL_SALVADOR << 10
                    return "Spanish – El Salvador";
                case 0x480a: // LANG_SPANISH | SUBLANG_SPANISH_HONDURAS << 10
                    return "Spanish – Honduras";
                case 0x4c0a: // LANG_SPANISH | SUBLANG_SPANISH_NICARAGUA << 10
                    return "Spanish – Nicaragua";
                case 0x500a: // LANG_SPANISH | SUBLANG_SPANISH_PUERTO_RICO << 10
                    return "Spanish – Puerto Rico";
                // LANG_FINNISH - 0x0b
                case 0x040b: // LANG_FINNISH | SUBLANG_DEFAULT << 10
                    return "Finnish";
                // LANG_FRENCH - 0x0c
                case 0x040c: // LANG_FRENCH | SUBLANG_FRENCH << 10
                    return "French – France";
                case 0x080c: // LANG_FRENCH | SUBLANG_FRENCH_BELGIAN << 10
                    return "French – Belgium";
                case 0x0c0c: // LANG_FRENCH | SUBLANG_FRENCH_CANADIAN << 10
                    return "French – Canada";
                case 0x100c: // LANG_FRENCH | SUBLANG_FRENCH_SWISS << 10
                    return "French – Switzerland";
                case 0x140c: // LANG_FRENCH | SUBLANG_FRENCH_LUXEMBOURG << 10
                    return "French – Luxembourg";
                // LANG_HEBREW - 0x0d
                case 0x040d: // LANG_HEBREW | SUBLANG_DEFAULT << 10
                    return "Hebrew";
                // LANG_HUNGARIAN - 0x0e
                case 0x040e: // LANG_HUNGARIAN | SUBLANG_DEFAULT << 10
                    return "Hungarian";
                // LANG_ICELANDIC - 0x0f
                case 0x040f: // LANG_ICELANDIC | SUBLANG_DEFAULT << 10
                    return "Icelandic";
                // LANG_ITALIAN - 0x10
                case 0x0410: // LANG_ITALIAN | SUBLANG_ITALIAN << 10
                    return "Italian – Italy";
                case 0x0810: // LANG_ITALIAN | SUBLANG_ITALIAN_SWISS << 10
                    return "Italian – Switzerland";
                // LANG_JAPANESE - 0x11
                case 0x0411: // LANG_JAPANESE | SUBLANG_DEFAULT << 10
                    return "Japanese";
                // LANG_KOREAN - 0x12
                case 0x0412: // LANG_KOREAN | SUBLANG_DEFAULT << 10
                    return "Korean";
                // LANG_DUTCH - 0x13
                case 0x0413: // LANG_DUTCH | SUBLANG_DUTCH << 10
                    return "Dutch – Netherlands";
                case 0x0813: // LANG_DUTCH | SUBLANG_DUTCH_BELGIAN << 10
                    return "Dutch – Belgium";
                // LANG_NORWEGIAN - 0x14
                case 0x0414: // LANG_NORWEGIAN | SUBLANG_NORWEGIAN_BOKMAL << 10
                    return "Norwegian – Bokmal";
                case 0x0814: // LANG_NORWEGIAN | SUBLANG_NORWEGIAN_NYNORSK << 10
                    return "Norwegian – Nynorsk";
                // LANG_POLISH - 0x15
                case 0x0415: // LANG_POLISH | SUBLANG_DEFAULT << 10
                    return "Polish";
                // LANG_PORTUGUESE - 0x16
                case 0x0416: // LANG_PORTUGUESE | SUBLANG_PORTUGUESE_BRAZILIAN << 10
                    return "Portuguese – Brazil";
                case 0x0816: // LANG_PORTUGUESE | SUBLANG_PORTUGUESE << 10
                    return "Portuguese – Portugal";
                // LANG_RHAETO_ROMANCE - 0x17
                case 0x0417: // LANG_RHAETO_ROMANCE | SUBLANG_DEFAULT << 10
                    return "Rhaeto-Romanic";
                // LANG_ROMANIAN - 0x18
                case 0x0418: // LANG_ROMANIAN | SUBLANG_ROMANIAN_ROMANIA << 10
                    return "Romanian";
                case 0x0818: // LANG_ROMANIAN | SUBLANG_ROMANIAN_MOLDOVA << 10
                    return "Romanian – Moldova";
                // LANG_RUSSIAN - 0x19
                case 0x0419: // LANG_RUSSIAN | SUBLANG_DEFAULT << 10
                    return "Russian";
                case 0x0819: // LANG_RUSSIAN | SUBLANG_RUSSIAN_MOLDOVA << 10
                    return "Russian – Moldova";
                // LANG_CROATIAN - 0x1a
                // LANG_SERBIAN - 0x1a
                case 0x041a: // LANG_CROATIAN | SUBLANG_DEFAULT << 10
                    // Croatian and Serbian share the primary value 0x1a and are told apart only by
                    // the sublanguage bits.
                    return "Croatian";
                case 0x081a: // LANG_SERBIAN | SUBLANG_SERBIAN_LATIN << 10
                    return "Serbian – Latin";
                case 0x0c1a: // LANG_SERBIAN | SUBLANG_SERBIAN_CYRILLIC << 10
                    return "Serbian – Cyrillic";
                // LANG_SLOVAK - 0x1b
                case 0x041b: // LANG_SLOVAK | SUBLANG_DEFAULT << 10
                    return "Slovak";
                // LANG_ALBANIAN - 0x1c
                case 0x041c: // LANG_ALBANIAN | SUBLANG_DEFAULT << 10
                    return "Albanian";
                // LANG_SWEDISH - 0x1d
                case 0x041d: // LANG_SWEDISH | SUBLANG_DEFAULT << 10
                    return "Swedish";
                case 0x081d: // LANG_SWEDISH | SUBLANG_SWEDISH_FINLAND << 10
                    return "Swedish – Finland";
                // LANG_THAI - 0x1e
                case 0x041e: // LANG_THAI | SUBLANG_DEFAULT << 10
                    return "Thai";
                // LANG_TURKISH - 0x1f
                case 0x041f: // LANG_TURKISH | SUBLANG_DEFAULT << 10
                    return "Turkish";
                // LANG_URDU - 0x20
                case 0x0420: // LANG_URDU | SUBLANG_DEFAULT << 10
                    return "Urdu";
                // LANG_INDONESIAN - 0x21
                case 0x0421: // LANG_INDONESIAN | SUBLANG_DEFAULT << 10
                    return "Indonesian";
                // LANG_UKRAINIAN - 0x22
                case 0x0422: // LANG_UKRAINIAN | SUBLANG_DEFAULT << 10
                    return "Ukrainian";
                // LANG_BELARUSIAN - 0x23
                case 0x0423: // LANG_BELARUSIAN | SUBLANG_DEFAULT << 10
                    return "Belarusian";
                // LANG_SLOVENIAN - 0x24
                case 0x0424: // LANG_SLOVENIAN | SUBLANG_DEFAULT << 10
                    return "Slovenian";
                // LANG_ESTONIAN - 0x25
                case 0x0425: // LANG_ESTONIAN | SUBLANG_DEFAULT << 10
                    return "Estonian";
                // LANG_LATVIAN - 0x26
                case 0x0426: // LANG_LATVIAN | SUBLANG_DEFAULT << 10
                    return "Latvian";
                // LANG_LITHUANIAN - 0x27
                case 0x0427: // LANG_LITHUANIAN | SUBLANG_DEFAULT << 10
                    return "Lithuanian";
                // LANG_FARSI - 0x29
                case 0x0429: // LANG_FARSI | SUBLANG_DEFAULT << 10
                    return "Persian";
                // LANG_VIETNAMESE - 0x2a
                case 0x042a: // LANG_VIETNAMESE | SUBLANG_DEFAULT << 10
                    return "Vietnamese";
                // LANG_BASQUE - 0x2d
                case 0x042d: // LANG_BASQUE | SUBLANG_DEFAULT << 10
                    return "Basque";
                case 0x042e:
                    return "Serbian";
                case 0x042f:
                    return "Macedonian (FYROM)";
                // LANG_MALAY - 0x3e
                case 0x043e: // LANG_MALAY | SUBLANG_DEFAULT << 10
                    return "Malay – Malaysia";
                // LANG_TSONGA - 0x31
                case 0x0431: // LANG_TSONGA | SUBLANG_DEFAULT << 10
                    return "Tsonga";
                // LANG_TSWANA - 0x32
                case 0x0432: // LANG_TSWANA | SUBLANG_DEFAULT << 10
                    return "Tswana";
                // LANG_XHOSA - 0x34
                case 0x0434: // LANG_XHOSA | SUBLANG_DEFAULT << 10
                    return "Xhosa";
                // LANG_ZULU - 0x35
                case 0x0435: // LANG_ZULU | SUBLANG_DEFAULT << 10
                    return "Zulu";
                // LANG_AFRIKAANS - 0x36
                case 0x0436: // LANG_AFRIKAANS | SUBLANG_DEFAULT << 10
                    return "Afrikaans";
                // LANG_FAEROESE - 0x38
                case 0x0438: // LANG_FAEROESE | SUBLANG_DEFAULT << 10
                    return "Faeroese";
                // LANG_HINDI - 0x39
                case 0x0439: // LANG_HINDI | SUBLANG_DEFAULT << 10
                    return "Hindi";
                // LANG_MALTESE - 0x3a
                case 0x043a: // LANG_MALTESE | SUBLANG_DEFAULT << 10
                    return "Maltese";
                case 0x043c:
                    return "Gaelic";
                // LANG_SUTU - 0x30
                case 0x0430: // LANG_SUTU | SUBLANG_DEFAULT << 10
                    return "Sutu";
                // LANG_YIDDISH - 0x3d
                case 0x043d: // LANG_YIDDISH | SUBLANG_DEFAULT << 10
                    return "Yiddish";
            }

            // Any identifier without a case falls back to its decimal text with the invariant
            // culture. For example, 0x0c03 returns "3075", and callers then append the same number
            // again in brackets.
            return languageCode.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Add Manufacturer to Lis
        /// </summary>
        /// <param name="innerText"></param>
        public void AddManufacturer(string innerText)
        {
            // The list is created lazily, so AddManufacturer works on an instance whose read
            // method has never run or whose manufacturer query failed.
            if (ManufacturerDummy == null)
            {
                ManufacturerDummy = new List<string>();
            }
            // Appending to ManufacturerDummy also changes what the Manufacturer view returns. A
            // later successful ReadOperatingSystemInformation replaces this list and drops the
            // added entries.
            ManufacturerDummy.Add(innerText);
        }

        /// <summary>
        /// Add RAM Size to list
        /// </summary>
        /// <param name="p"></param>
        internal void AddRAMSize(string p)
        {
            // Lazily creates the RAM list so that entries can be supplied without running the WMI
            // query.
            if (RAMSizeDummy == null)
            {
                RAMSizeDummy = new List<string>();
            }
            // The string is stored exactly as given, with no parsing or "B" suffix added, unlike
            // the entries built by the query.
            RAMSizeDummy.Add(p);
        }

        /// <summary>
        /// Add page memory size to the list
        /// </summary>
        /// <param name="p"></param>
        internal void AddPAGEMemorySize(string p)
        {
            // Creates the paging-size list on first use, matching the pattern of the other Add
            // methods.
            if (PAGEMemorySizeDummy == null)
            {
                PAGEMemorySizeDummy = new List<string>();
            }
            // Stored as passed, so callers must supply text already formatted the same way as the
            // query results if both are to look alike.
            PAGEMemorySizeDummy.Add(p);
        }

        /// <summary>
        /// Add OS core language to the list
        /// </summary>
        /// <param name="p"></param>
        internal void AddOSCoreLanguage(string p)
        {
            // Creates the core-language list on first use when no read has filled it.
            if (OSCoreLanguageDummy == null)
            {
                OSCoreLanguageDummy = new List<string>();
            }
            // No name lookup or bracketed code is added here, unlike the entries the query builds
            // through GetLanguageName.
            OSCoreLanguageDummy.Add(p);
        }

        /// <summary>
        /// Add model to the list
        /// </summary>
        /// <param name="p"></param>
        internal void AddModel(string p)
        {
            // Creates the model list lazily, so AddModel can be the only source of model entries.
            if (ModelDummy == null)
            {
                ModelDummy = new List<string>();
            }
            // Appended entries appear through the Model view until a later successful read
            // replaces ModelDummy.
            ModelDummy.Add(p);
        }
    }
}
