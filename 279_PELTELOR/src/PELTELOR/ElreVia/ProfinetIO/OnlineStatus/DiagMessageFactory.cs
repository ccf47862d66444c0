/*
 * Builds readable diagnosis messages from PROFINET diagnosis records, looking texts up in a
 * device's GSDML profile and falling back step by step. GetDiagMessage resolves a channel error
 * type through the profile's channel diagnosis list (a profile item for the caller's API first),
 * then the built-in standard table, then a hex text. It does the same for the extended error type,
 * using the extended list of the matched item. GetManufacturerSpecificDiag finds the unit
 * diagnosis type by user structure identifier and appends each referenced value decoded from the
 * big endian data, named through the GSDML texts and value assignments. GetSeverity is static and
 * needs no profile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Turns the channel and manufacturer specific diagnosis of a device into messages for the diagnosis view: the
    /// texts of the device's GSDML description (its channel and unit diagnosis lists) where it names the error type,
    /// else the standard PROFINET channel error texts, else the bare numbers.
    /// </summary>
    internal class DiagMessageFactory
    {
        /// <summary>
        /// May be null; then Process, GetText and GetValueText all return null, and every message
        /// falls back to the standard table or to hex numbers.
        /// </summary>
        private readonly ISO15745Profile gsdml;

        /// <summary>The standard channel error types (0x0001-0x00FF and 0x8000-0x8FFF are defined by PROFINET).</summary>
        private static readonly Dictionary<ushort, string> s_standardErrorTypes = new Dictionary<ushort, string>
        {
            { 0x0001, "Short circuit" }, { 0x0002, "Undervoltage" }, { 0x0003, "Overvoltage" }, { 0x0004, "Overload" },
            { 0x0005, "Overtemperature" }, { 0x0006, "Line break" }, { 0x0007, "Upper limit value exceeded" },
            { 0x0008, "Lower limit value exceeded" }, { 0x0009, "Error" }, { 0x000A, "Simulation active" },
            { 0x000F, "Parameter missing" }, { 0x0010, "Parameterization fault" }, { 0x0011, "Power supply fault" },
            { 0x0012, "Fuse blown / open" }, { 0x0013, "Communication fault" }, { 0x0014, "Ground fault" },
            { 0x0015, "Reference point lost" }, { 0x0016, "Process event lost / sampling error" },
            { 0x0017, "Threshold warning" }, { 0x0018, "Output disabled" }, { 0x0019, "Functional safety event" },
            { 0x001A, "External fault" }, { 0x001F, "Temporary fault" },
            { 0x8000, "Data transmission impossible" }, { 0x8001, "Remote mismatch" },
            { 0x8002, "Media redundancy mismatch" }, { 0x8003, "Sync mismatch" }, { 0x8004, "Isochronous mode mismatch" },
            { 0x8005, "Multicast CR mismatch" }, { 0x8007, "Fiber optic mismatch" },
            { 0x8008, "Network component function mismatch" }, { 0x8009, "Time mismatch" },
            { 0x800A, "Dynamic frame packing function mismatch" }, { 0x800B, "Media redundancy with planned duplication mismatch" },
            { 0x800C, "System redundancy mismatch" }, { 0x800D, "Multiple interface mismatch" },
        };

        /// <summary>The standard channel error types and their texts, by error type.</summary>
        internal static IEnumerable<KeyValuePair<ushort, string>> StandardErrorTypes
        {
            get { return s_standardErrorTypes; }
        }

        internal DiagMessageFactory(ISO15745Profile gsdml)
        {
            this.gsdml = gsdml;
        }

        /// <summary>The message of a channel diagnosis of a submodule of that API.</summary>
        internal DiagMessage GetDiagMessage(uint api, ExtChannelDiagnosisData diag)
        {
            DiagMessage message = new DiagMessage();
            message.channelDiag = diag;
            // Severity comes from the channel properties of the record passed in; a caller holding
            // a different original record may set it again.
            message.severity = GetSeverity(diag);

            // Example with API 5 and error type 0x0100: a profile item for API 5 wins over the
            // device's own item of that type, while with API 0 the device item is used.
            ChannelDiagItemT item = FindChannelDiagItem(api, diag.channelErrorType);
            if (item != null)
            {
                message.message = GetText(item.Name);
                message.help = GetText(item.Help);
            }
            // Also reached when an item was found but its Name has no text id or the profile has
            // no text for it. Example: 0x0006 gives "Line break", and 0x0100, which is not in the
            // table, gives "Channel error type 0x0100".
            if (message.message == null)
            {
                string standard;
                message.message = s_standardErrorTypes.TryGetValue(diag.channelErrorType, out standard)
                    ? standard
                    : string.Format(CultureInfo.InvariantCulture, "Channel error type 0x{0:X4}", diag.channelErrorType);
            }

            // Extended error type 0 means none.
            if (diag.extChannelErrorType != 0)
            {
                message.hasExtDiag = true;
                ExtChannelDiagItemT extItem = null;
                // Extended texts are looked up only in the list of the channel item matched above,
                // so an error type without a GSDML item always gets the hex text below.
                if (item != null && item.ExtChannelDiagList != null)
                    extItem = Array.Find(item.ExtChannelDiagList, x => x.ErrorType == diag.extChannelErrorType);
                if (extItem != null)
                {
                    message.extMessage = GetText(extItem.Name);
                    message.extHelp = GetText(extItem.Help);
                }
                if (message.extMessage == null)
                {
                    // Example: extended type 0x0002 with add value 0x10 gives "Extended error type
                    // 0x0002, value 0x00000010".
                    message.extMessage = string.Format(CultureInfo.InvariantCulture, "Extended error type 0x{0:X4}, value 0x{1:X8}",
                        diag.extChannelErrorType, diag.extChannelAddValue);
                }
            }
            // help and extHelp stay null where no text was found.
            return message;
        }

        /// <summary>
        /// The text of a manufacturer specific diagnosis: the name of its unit diagnosis type, followed by the values
        /// it refers to in the manufacturer data; the identifier and the data in hex where the description has none.
        /// </summary>
        internal string GetManufacturerSpecificDiag(uint api, ushort usi, byte[] data)
        {
            UnitDiagTypeItemT item = null;
            ApplicationProcessT process = Process;
            // Without a profile or a unit diagnosis list, every identifier takes the hex fallback
            // below.
            if (process != null && process.UnitDiagTypeList != null)
                item = Array.Find(process.UnitDiagTypeList, x => x.UserStructureIdentifier == usi);
            if (item == null)
            {
                // Example: usi 0x1234 with data {0x01, 0x02} gives "Manufacturer specific
                // diagnosis 0x1234: 01-02"; null data leaves the part after the colon empty.
                return string.Format(CultureInfo.InvariantCulture, "Manufacturer specific diagnosis 0x{0:X4}: {1}", usi,
                    data != null ? BitConverter.ToString(data) : string.Empty);
            }

            StringBuilder text = new StringBuilder(GetText(item.Name) ?? string.Format(CultureInfo.InvariantCulture, "0x{0:X4}", usi));
            // Values are appended in the order of the type's Ref list; with null data only the
            // name is returned.
            if (item.Ref != null && data != null)
            {
                foreach (UnitDiagTypeItemTRef valueRef in item.Ref)
                {
                    ulong value;
                    // A reference whose bytes lie outside the data, or whose type is not handled,
                    // is skipped, so the text may show fewer values than the type lists.
                    if (!ReadValue(data, valueRef, out value))
                        continue;
                    // The value's assigned text from the referenced value item, else the number in
                    // decimal.
                    string valueText = GetValueText(valueRef.ValueItemTarget, value) ?? value.ToString(CultureInfo.InvariantCulture);
                    string name = GetText(valueRef.TextId);
                    // Example: name "Sensor" and a ref named "Channel" with value 2 and no
                    // assignment give "Sensor, Channel: 2"; a ref without a text gives just ", 2".
                    text.Append(", ");
                    if (name != null)
                        text.Append(name).Append(": ");
                    text.Append(valueText);
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// The severity of a channel diagnosis from the maintenance bits (9 and 10) of its channel properties: fault,
        /// maintenance required or demanded; a qualified diagnosis (both bits) takes it from the highest bit of its
        /// qualifier (advice 3-6, maintenance required 7-16, maintenance demanded 17-26, fault 27-31).
        /// </summary>
        internal static DiagnosisSeverity GetSeverity(ChannelDiagnosisData channelDiag)
        {
            // Bits 9-10 are picked by shift and mask. Example: properties 0x0400 give 2,
            // MaintenanceDemanded, while 0x0600 give 3, which falls through to the qualifier.
            switch ((channelDiag.channelProperties >> 9) & 0x03)
            {
                case 0:
                    return DiagnosisSeverity.Fault;
                case 1:
                    return DiagnosisSeverity.MaintenanceRequired;
                case 2:
                    return DiagnosisSeverity.MaintenanceDemanded;
            }
            QualifiedChannelDiagnosisData qualified = channelDiag as QualifiedChannelDiagnosisData;
            // A value of 3 on a record that is not qualified, or whose qualifier is 0, is
            // Undefined.
            if (qualified == null || qualified.qualifiedChannelQualifier == 0)
                return DiagnosisSeverity.Undefined;
            // Scans down from bit 31 to the highest set bit; the loop ends because the qualifier
            // is non-zero here. Example: 0x00100000 stops at bit 20, giving MaintenanceDemanded.
            int bit = 31;
            while ((qualified.qualifiedChannelQualifier & (1u << bit)) == 0)
                bit--;
            if (bit >= 27)
                return DiagnosisSeverity.Fault;
            if (bit >= 17)
                return DiagnosisSeverity.MaintenanceDemanded;
            if (bit >= 7)
                return DiagnosisSeverity.MaintenanceRequired;
            if (bit >= 3)
                return DiagnosisSeverity.Advice;
            // A qualifier with only bits 0-2 set, such as 0x4, ends here as Normal.
            return DiagnosisSeverity.Normal;
        }

        private ApplicationProcessT Process
        {
            // Null when there is no profile or it has no body.
            get { return gsdml != null && gsdml.ProfileBody != null ? gsdml.ProfileBody.ApplicationProcess : null; }
        }

        /// <summary>A profile's item of the submodule's API comes before the device's own item of that error type.</summary>
        private ChannelDiagItemT FindChannelDiagItem(uint api, ushort errorType)
        {
            ApplicationProcessT process = Process;
            if (process == null || process.ChannelDiagList == null)
                return null;
            // The first plain item of this error type, kept as the fallback while the scan goes on
            // looking for a profile item of the API.
            ChannelDiagItemT found = null;
            foreach (ChannelDiagItemT item in process.ChannelDiagList)
            {
                if (item.ErrorType != errorType)
                    continue;
                ProfileChannelDiagItemT profileItem = item as ProfileChannelDiagItemT;
                // Profile items of another API are ignored; the first matching profile item
                // returns at once, even if a plain item came earlier.
                if (profileItem == null)
                    found = found ?? item;
                else if (profileItem.API == api)
                    return profileItem;
            }
            return found;
        }

        private string GetText(ExternalTextRefT textRef)
        {
            return textRef != null ? GetText(textRef.TextId) : null;
        }

        private string GetText(string textId)
        {
            // Resolves the id through the profile's external texts; null for a missing profile or
            // id.
            return gsdml != null && textId != null ? gsdml.GetExternalText(textId) : null;
        }

        private string GetValueText(string valueItemTarget, ulong value)
        {
            ValueItemT valueItem = gsdml != null ? gsdml.GetValueItem(valueItemTarget) : null;
            if (valueItem == null || valueItem.Assignments == null)
                return null;
            // Assignments are matched by comparing Content as text with the decimal form of the
            // value, so a Content written as "03" or "0x3" does not match 3.
            string content = value.ToString(CultureInfo.InvariantCulture);
            ValueItemTAssign assign = Array.Find(valueItem.Assignments, a => a.Content == content);
            return assign != null ? GetText(assign.TextId) : null;
        }

        /// <summary>An unsigned value or bit field of the manufacturer data, big endian as PROFINET sends it.</summary>
        private static bool ReadValue(byte[] data, UnitDiagTypeItemTRef valueRef, out ulong value)
        {
            // value is 0 whenever false is returned.
            value = 0;
            int length;
            switch (valueRef.DataType)
            {
                case UnitDiagRefTypeEnumT.Bit:
                case UnitDiagRefTypeEnumT.BitArea:
                    int bitLength = 1;
                    // TryParse writes 0 on failure, so a missing or non-numeric BitLength is set
                    // back to one bit.
                    if (valueRef.DataType == UnitDiagRefTypeEnumT.BitArea && !int.TryParse(valueRef.BitLength, out bitLength))
                        bitLength = 1;
                    // A bit field must lie inside one byte: BitOffset 6 with length 3 ends at bit
                    // 9 and is refused.
                    if (valueRef.ByteOffset >= data.Length || bitLength < 1 || valueRef.BitOffset + bitLength > 8)
                        return false;
                    // Example: byte 0xB0 with BitOffset 4 and BitLength 3 gives 0xB0 >> 4 = 0x0B,
                    // masked with 0x7 to 3.
                    value = (ulong)((data[valueRef.ByteOffset] >> valueRef.BitOffset) & ((1 << bitLength) - 1));
                    return true;
                case UnitDiagRefTypeEnumT.Unsigned8:
                case UnitDiagRefTypeEnumT.Integer8:
                    length = 1;
                    break;
                case UnitDiagRefTypeEnumT.Unsigned16:
                case UnitDiagRefTypeEnumT.Integer16:
                    length = 2;
                    break;
                case UnitDiagRefTypeEnumT.Unsigned32:
                case UnitDiagRefTypeEnumT.Integer32:
                    length = 4;
                    break;
                // Any other data type yields no value, and the caller skips the reference.
                default:
                    return false;
            }
            // Example: Unsigned16 at ByteOffset 2 needs at least four bytes of data; bytes 0x12
            // 0x34 there give 0x1234 = 4660.
            if (valueRef.ByteOffset + length > data.Length)
                return false;
            for (int i = 0; i < length; i++)
                value = (value << 8) | data[valueRef.ByteOffset + i];
            return true;
        }
    }
}
