/*
 * Holds IEC type names and OPC UA data type id strings as constants, and a
 * TypeCompatibilitySetting that builds two lookup tables of IEC-to-UA pairs when it is
 * constructed. The standard table gives one UA id per IEC name, and the extended table lists
 * further UA ids accepted for time types. CheckCompatibility tries the standard id, then the
 * extended ids, then the STRING(n)/WSTRING(n) length patterns, while GetCompatibleUaTypes returns
 * only the standard id. All name and id comparisons ignore case and culture, and the tables use
 * string literals equal to the constant values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lanrovel.OpcUaModel.Mapping.Contracts.Project
{
    /// <summary>
    /// The static class to hold the standard OPCUA types and the IEC types.
    /// Here we have selected the <see href="https://infosys.privalix.com/content/1033/tcplclib_tc2_standard/25847307.html">TwinCAT IEC data type standard</see>.
    /// See <see cref="OpcUaDataTypes"/> for OPCUA data type ids.
    /// </summary>
    public static class IecDataTypes
    {
        // Bit string types
        public const string IecBit = "BIT";
        public const string IecBool = "BOOL";
        /// <summary>
        /// Mixed case, unlike the others; lookups ignore case, so BYTE and byte match this entry
        /// too.
        /// </summary>
        public const string IecByte = "Byte";
        public const string IecWord = "WORD";
        public const string IecDWord = "DWORD";
        public const string IecLWord = "LWORD";

        // Signed integer types
        public const string IecSInt = "SINT";
        public const string IecInt = "INT";
        public const string IecDInt = "DINT";
        public const string IecLInt = "LINT";

        // Unsigned integer types
        public const string IecUSInt = "USINT";
        public const string IecUInt = "UINT";
        public const string IecUDInt = "UDINT";
        public const string IecULInt = "ULINT";

        // Floating-point data types
        public const string IecReal = "REAL";
        public const string IecLReal = "LREAL";

        // Character strings types
        public const string IecString = "STRING";
        public const string IecWString = "WSTRING";

        // Times and dates
        public const string IecDate = "DATE";
        public const string IecTime = "TIME";
        public const string IecLTime = "LTIME";
        public const string IecDateAndTime = "DATE_AND_TIME";
        public const string IecDT = "DT";
        public const string IecTimeOfDay = "TIME_OF_DAY";
        public const string IecTOD = "TOD";

        //Other types
        public const string IecEnum = "ENUM";
        public const string IecStruct = "STRUCT";
        /// <summary>
        /// STRUCT and UNION have no table entry, so CheckCompatibility returns false for them and
        /// GetCompatibleUaTypes returns null.
        /// </summary>
        public const string IecUnion = "UNION";
    }

    /// <summary>
    /// The static class to hold the standard OPCUA type id strings.
    /// See <see cref="IecDataTypes"/> for Iec types.
    /// </summary>
    public static class OpcUaDataTypes
    {
        public const string UaBoolean = "i=1";
        public const string UaSByte = "i=2";
        public const string UaByte = "i=3";
        public const string UaInt16 = "i=4";
        public const string UaUInt16 = "i=5";
        public const string UaInt32 = "i=6";
        public const string UaUInt32 = "i=7";
        public const string UaInt64 = "i=8";
        public const string UaUInt64 = "i=9";
        public const string UaFloat = "i=10";
        public const string UaDouble = "i=11";
        public const string UaString = "i=12";
        public const string UaDateTime = "i=13";
        public const string UaByteString = "i=15";
        public const string UaEnum = "i=29";
        public const string UaStruct = "i=22";
        public const string UaUtcTime = "i=294";
        public const string UaUnion = "i=12756";
    }

    public class TypeCompatibilitySetting
    {
        /// <summary>
        /// Matches STRING with a positive length that has no leading zero, e.g. STRING(80) but not
        /// STRING(0) or STRING(08); the pattern is not anchored, so WSTRING(10) matches it as well.
        /// </summary>
        private const string IecStringRegex = @"STRING\([1-9]+[0-9]*\)";
        private const string IecWStringRegex = @"WSTRING\([1-9]+[0-9]*\)";

        /// <summary>
        /// One UA id per IEC name; the names here are unique, so the first match is the only one.
        /// </summary>
        private List<TypeCompatibleSettingItem> _standardTypeCompatibleSetting;
        /// <summary>
        /// Extra UA ids accepted for an IEC name; one name may have several entries.
        /// </summary>
        private List<TypeCompatibleSettingItem> _extendedTypeCompatibleSetting;

        public TypeCompatibilitySetting()
        {
            Initialize();
        }


        /// <summary>
        /// Throws ArgumentException on a blank argument, then accepts the UA id if it equals,
        /// ignoring case, the standard id for the IEC name or any of its extended ids. Example:
        /// ("tod", "I=294") misses the standard "i=13" but matches the TOD extended entry, so the
        /// result is true.
        /// </summary>
        public bool CheckCompatibility(string iecType, string uaType)
        {
            if (string.IsNullOrWhiteSpace(iecType))
            {
                throw new ArgumentException($"The argument '{nameof(iecType)}' can't be null, empty or whitespaces.");
            }

            if (string.IsNullOrWhiteSpace(uaType))
            {
                throw new ArgumentException($"The argument '{nameof(uaType)}' can't be null, empty or whitespaces.");
            }

            // When the IEC name has no standard id, the left side is null, which string.Compare
            // orders before any string, so this check fails and the extended list is tried.
            if (string.Compare(GetStandardCompatibleUaTypes(iecType), uaType, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return true;
            }

            if (GetExtendCompatibleUaTypes(iecType).Any(
                compatibleUaType => string.Compare(uaType, compatibleUaType, StringComparison.InvariantCultureIgnoreCase) == 0))
            {
                return true;
            }


            // Reached only after both table lookups have failed.
            if (Regex.IsMatch(iecType, IecStringRegex, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase))
            {
                return string.Compare(uaType, "i=12", StringComparison.InvariantCultureIgnoreCase) == 0;
            }

            if (Regex.IsMatch(iecType, IecWStringRegex, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase))
            {
                return string.Compare(uaType, "i=12", StringComparison.InvariantCultureIgnoreCase) == 0;
            }

            return false; //no compatible UA type
        }

        /// <summary>
        /// Returns only the standard id: "TIME" gives "i=8" even though CheckCompatibility also
        /// accepts "i=294" and "i=7". Names without an entry, such as "STRUCT", give null.
        /// </summary>
        public string GetCompatibleUaTypes(string iecType)
        {
            if (string.IsNullOrWhiteSpace(iecType))
            {
                throw new ArgumentException("The argument 'iecType' can't be null, empty or whitespace.");
            }

            return this.GetStandardCompatibleUaTypes(iecType);
        }

        /// <summary>
        /// Called from the constructor, so both tables exist before any lookup.
        /// </summary>
        private void Initialize()
        {
            this.InitializeStandardSetting();
            this.InitializeExtendedSetting();
        }

        private void InitializeStandardSetting()
        {
            // Several IEC names share a UA id (BIT and BOOL both i=1, Byte and USINT i=3, WORD and
            // UINT i=5), so an id cannot be mapped back to a single IEC name.
            _standardTypeCompatibleSetting = new List<TypeCompatibleSettingItem>();
            // Bit string types
            TypeCompatibleSettingItem item = new TypeCompatibleSettingItem("BIT", "i=1");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("BOOL", "i=1");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("Byte", "i=3");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("WORD", "i=5");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("DWORD", "i=7");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("LWORD", "i=9");
            _standardTypeCompatibleSetting.Add(item);

            // Integer types
            item = new TypeCompatibleSettingItem("SINT", "i=2");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("USINT", "i=3");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("INT", "i=4");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("UINT", "i=5");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("DINT", "i=6");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("UDINT", "i=7");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("LINT", "i=8");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("ULINT", "i=9");
            _standardTypeCompatibleSetting.Add(item);

            // Floating-point data types
            item = new TypeCompatibleSettingItem("REAL", "i=10");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("LREAL", "i=11");
            _standardTypeCompatibleSetting.Add(item);

            // Character strings types
            item = new TypeCompatibleSettingItem("STRING", "i=12");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("WSTRING", "i=12");
            _standardTypeCompatibleSetting.Add(item);

            item = new TypeCompatibleSettingItem("ENUM", "i=29");
            _standardTypeCompatibleSetting.Add(item);

            //Time/date/dat+time definition
            item = new TypeCompatibleSettingItem("TIME", "i=8");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("LTIME", "i=8");
            _standardTypeCompatibleSetting.Add(item);
            // Time-of-day, date and date-time names, together with their short aliases TOD and DT,
            // all share i=13.
            item = new TypeCompatibleSettingItem("TIME_OF_DAY", "i=13");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("TOD", "i=13");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("DATE", "i=13");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("DATE_AND_TIME", "i=13");
            _standardTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("DT", "i=13");
            _standardTypeCompatibleSetting.Add(item);
        }

        private void InitializeExtendedSetting()
        {
            // Adds alternatives on top of the standard ids: TIME also accepts i=294 and i=7, LTIME
            // accepts i=294 and i=9, and TIME_OF_DAY and TOD accept i=294. DATE and DT get none.
            _extendedTypeCompatibleSetting = new List<TypeCompatibleSettingItem>();

            // Time types
            TypeCompatibleSettingItem item = new TypeCompatibleSettingItem("TIME_OF_DAY", "i=294");
            _extendedTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("TOD", "i=294");
            _extendedTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("TIME", "i=294");
            _extendedTypeCompatibleSetting.Add(item);
            item = new TypeCompatibleSettingItem("LTIME", "i=294");
            _extendedTypeCompatibleSetting.Add(item);

            item = new TypeCompatibleSettingItem("TIME", "i=7");
            _extendedTypeCompatibleSetting.Add(item);

            item = new TypeCompatibleSettingItem("LTIME", "i=9");
            _extendedTypeCompatibleSetting.Add(item);
        }

        /// <summary>
        /// Looks up the table first and falls back to the length patterns. "string" hits the table
        /// entry. "STRING(80)" misses it and matches the pattern, giving "i=12". "STRING(0)"
        /// matches neither and gives null.
        /// </summary>
        private string GetStandardCompatibleUaTypes(string iecType)
        {
            TypeCompatibleSettingItem item = this._standardTypeCompatibleSetting.FirstOrDefault(
                setting => String.Compare(iecType, setting.IECType, StringComparison.InvariantCultureIgnoreCase) == 0);

            if (item != null)
            {
                return item.OpcUaDataType;
            }

            if (Regex.IsMatch(iecType, IecStringRegex, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase))
            {
                return "i=12";
            }

            if (Regex.IsMatch(iecType, IecWStringRegex, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase))
            {
                return "i=12";
            }

            return null;
        }

        /// <summary>
        /// Lazy filter over the extended table; names with no entry give an empty sequence, so the
        /// Any() call in CheckCompatibility returns false.
        /// </summary>
        private IEnumerable<string> GetExtendCompatibleUaTypes(string iecType)
        {
            return this._extendedTypeCompatibleSetting
                .Where(
                    setting => String.Compare(iecType, setting.IECType, StringComparison.InvariantCultureIgnoreCase) == 0)
                .Select(setting => setting.OpcUaDataType);
        }
    }

    /// <summary>
    /// Immutable pair of an IEC name and a UA data type id compatible with it; both values are set
    /// only by the constructor.
    /// </summary>
    public class TypeCompatibleSettingItem
    {
        public TypeCompatibleSettingItem(string iecType, string opcUaDataType)
        {
            OpcUaDataType = opcUaDataType;
            IECType = iecType;
        }

        public string OpcUaDataType { get; }
        public string IECType { get; }
    }
}
