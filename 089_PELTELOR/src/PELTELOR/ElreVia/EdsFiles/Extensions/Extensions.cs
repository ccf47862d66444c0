/*
 * Holds the types used to read EDS/DCF device files: enums for object access, type classes,
 * supported functions and data type codes, a reader over an IniFile that returns a default when an
 * entry is missing or not a number, and the number parser it relies on. IniFileHelper reads text
 * through the IniFile and hands numbers to ValueConverter, which picks hex, octal or decimal from
 * the text's prefix. A list extension finds a key across several tool sections.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.IniFiles;

namespace PELTELOR.ElreVia.EdsFiles.Extensions
{
    /// <summary>
    /// Zugriffstyp eines Objektes der EDS/DCF-Datei.
    /// </summary>
    public enum AccessType
    {
        /// <summary>
        /// Unknown is 0, so an unset AccessType reads as unknown.
        /// </summary>
        ACCESS_UNKNOWN,
        ACCESS_RO,
        ACCESS_WO,
        ACCESS_RW,
        ACCESS_RWR,
        ACCESS_RWW,
        ACCESS_CONST
    }

    /// <summary>
    /// Die Typklasse eines Objektes der EDS/DCF-Datei.
    /// </summary>
    public enum CanTypeclass
    {
        /// <summary>
        /// TYPE_UNKNOWN is 0, so an unset type class reads as unknown.
        /// </summary>
        TYPE_UNKNOWN,
        TYPE_BOOL,
        TYPE_SINT,
        TYPE_INT,
        TYPE_DINT,
        TYPE_LINT,
        TYPE_USINT,
        TYPE_UINT,
        TYPE_UDINT,
        TYPE_ULINT,
        TYPE_REAL,
        TYPE_LREAL,
        TYPE_STRING,
        TYPE_OCTET_STRING,
        TYPE_UNICODE_STRING,
        TYPE_TOD,
        TYPE_TIME,
        TYPE_DOMAIN,
        TYPE_ARRAY
    }

    /// <summary>
    /// Die Funktionen, die ein Gerät laut EDS/DCF-Datei unterstützt.
    /// </summary>
    [Flags]
    public enum EnumSupportedFunctions
    {
        /// <summary>
        /// Each member is a single bit, so several functions combine with |; None (0) means none is
        /// supported.
        /// </summary>
        None = 0,
        Nodeguarding_Supported = 0x1,
        HeartbeatConsuming_Supported = 0x2,
        HeartbeatProducing_Supported = 0x4,
        TimeStamp_Supported = 0x8,
        Time29BitCOBID = 0x10,
        TimeHighResolution = 0x20,
        Sync_Supported = 0x40,
        Sync29BitCOBID = 0x80,
        EMCY_Supported = 0x100,
        EMCY29BitCOBID = 0x200,
        InhibitTimeAvailable = 0x400,
        SyncWindowLengthAvailable = 0x800,
        SimpleBootupMaster = 0x1000,
        SimpleBootupSlave = 0x2000,
        MultipleSDOChannelsSupported = 0x4000,
        RXPDO = 0x8000,
        TXPDO = 0x10000,
        RXPDOMapping = 0x20000,
        TXPDOMapping = 0x40000,
        DynamicChannelsSupported = 0x80000,
        GroupMessagingSupported = 0x100000
    }

    /// <summary>
    /// Helperklasse zur Rückgabe von Defaultwerten bei Zugriff auf nicht vorhandene
    /// EDS/DCF-Dateieinträge. Zahlen stehen dezimal oder mit "0x" hexadezimal in der Datei.
    /// </summary>
    public class IniFileHelper
    {
        public IniFileHelper(IniFile iniFile)
        {
            this.iniFile = iniFile;
        }

        /// <summary>
        /// Every reading method calls through this IniFile, so it must not be null.
        /// </summary>
        public IniFile iniFile { get; }

        public static string TrimString(string st)
        {
            // Whitespace, then quotes, then whitespace inside them are removed: '  " x "  '
            // becomes "x"; null stays null.
            return st == null ? null : st.Trim().Trim('"').Trim();
        }

        public IniSection Find(string stSection)
        {
            return iniFile.Find(stSection);
        }

        public string ReadFileName(bool bWithPath)
        {
            return iniFile.ReadFileName(bWithPath);
        }

        public string ReadString(string stSection, string stKey)
        {
            return iniFile.ReadString(stSection, stKey, null);
        }

        public string ReadString(string stSection, string stKey, string stDefault)
        {
            return iniFile.ReadString(stSection, stKey, stDefault);
        }

        public bool ReadBool(string stSection, string stKey, bool bDefault)
        {
            ulong ulValue;
            // Any non-zero number counts as true; text that is no number, such as "true", gives
            // bDefault.
            return TryReadNumber(stSection, stKey, out ulValue) ? ulValue != 0 : bDefault;
        }

        public int ReadInt(string stSection, string stKey, int nDefault)
        {
            ulong ulValue;
            // The unchecked cast keeps the low 32 bits: "0xFFFFFFFF" gives -1 and "0x100000000"
            // gives 0.
            return TryReadNumber(stSection, stKey, out ulValue) ? unchecked((int)ulValue) : nDefault;
        }

        public uint ReadUInt(string stSection, string stKey, uint uiDefault)
        {
            ulong ulValue;
            // The same cut applies: "0x1FFFFFFFF" gives 0xFFFFFFFF.
            return TryReadNumber(stSection, stKey, out ulValue) ? unchecked((uint)ulValue) : uiDefault;
        }

        private bool TryReadNumber(string stSection, string stKey, out ulong ulValue)
        {
            ulValue = 0;
            // A null read and an unparsable text both return false, which sends the callers to
            // their default.
            string st = iniFile.ReadString(stSection, stKey, null);
            if (st == null)
                return false;
            return ValueConverter.TryParseULong(st, out ulValue);
        }
    }

    /// <summary>
    /// Die Datentypen der Objekte (Index 0x0001 bis 0x001B des Objektverzeichnisses). RESERVEDnn
    /// ist der Code nn dezimal: die 24- bis 64-Bit-Typen, die als Byte-Array abgebildet werden.
    /// </summary>
    public enum CanDataType
    {
        /// <summary>
        /// Members are the data type codes; INTEGER64 (0x15) shares 21 with RESERVED21 and
        /// UNSIGNED64 (0x1B) shares 27 with RESERVED27, so a code cast to this enum cannot tell
        /// those names apart.
        /// </summary>
        BOOLEAN = 0x01,
        INTEGER8 = 0x02,
        INTEGER16 = 0x03,
        INTEGER32 = 0x04,
        UNSIGNED8 = 0x05,
        UNSIGNED16 = 0x06,
        UNSIGNED32 = 0x07,
        REAL32 = 0x08,
        VISIBLE_STRING = 0x09,
        OCTET_STRING = 0x0A,
        UNICODE_STRING = 0x0B,
        TIME_OF_DAY = 0x0C,
        TIME_DIFFERNCE = 0x0D,
        BIT_STRING = 0x0E,
        DOMAIN = 0x0F,
        RESERVED16 = 16,
        REAL64 = 0x11,
        RESERVED18 = 18,
        RESERVED19 = 19,
        RESERVED20 = 20,
        RESERVED21 = 21,
        INTEGER64 = 0x15,
        RESERVED22 = 22,
        RESERVED24 = 24,
        RESERVED25 = 25,
        RESERVED26 = 26,
        RESERVED27 = 27,
        UNSIGNED64 = 0x1B
    }

    /// <summary>
    /// Liest die Zahlen der EDS/DCF-Datei: "0x" hexadezimal, führende "0" oktal, sonst dezimal.
    /// </summary>
    public static class ValueConverter
    {
        public static int GetBase(string str)
        {
            // The string must not be null. Examples: "0x1A" gives 16, "017" gives 8, a lone "0" or
            // "7" gives 10.
            str = str.Trim();
            if (str.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return 16;
            return str.Length > 1 && str[0] == '0' ? 8 : 10;
        }

        public static bool TryParseULong(string str, out ulong ulValue)
        {
            ulValue = 0;
            // Null, empty or blank text fails with 0.
            if (string.IsNullOrEmpty(str) || str.Trim().Length == 0)
                return false;
            str = str.Trim();
            int nBase = GetBase(str);
            if (nBase == 16)
                return ulong.TryParse(str.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ulValue);
            if (nBase == 10)
                return ulong.TryParse(str, NumberStyles.None, CultureInfo.InvariantCulture, out ulValue);
            try
            {
                // Convert.ToUInt64 in base 8 reads "017" as 15; a digit 8 or 9, as in "08", throws
                // FormatException and fails here.
                ulValue = Convert.ToUInt64(str, 8);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }

        public static bool TryParseUInt(string str, out uint uiValue)
        {
            ulong ulValue;
            // Values above uint.MaxValue fail here rather than being cut as ReadUInt does:
            // "0x100000000" is rejected.
            bool bOk = TryParseULong(str, out ulValue) && ulValue <= uint.MaxValue;
            uiValue = bOk ? (uint)ulValue : 0;
            return bOk;
        }

        public static bool TryParseInt(string str, out int iValue)
        {
            ulong ulValue;
            // The sign is stripped first because TryParseULong rejects it; a negative magnitude
            // may reach 0x80000000, so "-2147483648" gives int.MinValue through long, while
            // "2147483648" fails.
            bool bNegative = str != null && str.Trim().StartsWith("-");
            bool bOk = TryParseULong(bNegative ? str.Trim().Substring(1) : str, out ulValue) && ulValue <= (bNegative ? 0x80000000UL : int.MaxValue);
            iValue = bOk ? (int)(bNegative ? -(long)ulValue : (long)ulValue) : 0;
            return bOk;
        }

        public static bool TryParseBool(string str, out bool bValue)
        {
            ulong ulValue;
            bool bOk = TryParseULong(str, out ulValue);
            // bValue is false whenever parsing fails, whatever the text.
            bValue = bOk && ulValue != 0;
            return bOk;
        }
    }

    public static class IniSectionListExtensions
    {
        /// <summary>
        /// The value of the entry in the first tool section that holds it, else null.
        /// </summary>
        public static string GetToolEntryValue(this List<IniSection> toolSections, string stKey)
        {
            // Sections are searched in list order and the first one holding the key wins;
            // toolSections must not be null.
            foreach (IniSection section in toolSections)
            {
                IniSectionEntry entry = section.GetSectionEntry(stKey);
                if (entry != null)
                    return entry.GetValue();
            }
            // No section, or no section holding the key, gives null.
            return null;
        }
    }
}
