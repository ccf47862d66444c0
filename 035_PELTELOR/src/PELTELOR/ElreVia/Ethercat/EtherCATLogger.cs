/*
 * Filters and annotates controller log entries that carry component ID 4101. EtherCATLoggerPage
 * decides from connector parameters whether a connector's logger page gets an
 * EtherCATLoggerFilter. That filter keeps the module address read at construction and uses it to
 * match each entry's ErrorID. LoggerEntryHandler handles 4101 entries on their own: it parses
 * codes out of the entry text and appends readable descriptions to the same Info string. The two
 * helpers run one after the other, so one entry can receive both an emergency line and an
 * abort-code line.
 */
using System;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{90FE9ADD-6CBF-41B6-A1F7-CD71A8F20380}")]
    public class EtherCATLoggerPage : ILoggerPageFilterFactory
    {
        /// <summary>
        /// Returns a filter only when the ETC_MASTER_SHOWLOGGERPAGE host parameter parses as true.
        /// For module type 64 that parameter is read on the connector itself. For a module type 65
        /// child connector it is read on the connector returned by ETCHelper.GetConnectorMaster.
        /// Every other case returns null.
        /// </summary>
        public ILoggerPageFilter CreateLoggerPageFilter(IConnector connector)
        {
            // Each check short-circuits, so a missing parameter or a value that bool.TryParse
            // rejects (for example "yes") leaves the page unfiltered instead of throwing.
            if (connector.ModuleType == 64 && connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SHOWLOGGERPAGE) &&
                bool.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SHOWLOGGERPAGE).Value, out bool flag) && flag)
            {
                return new EtherCATLoggerFilter(connector);
            }

            if (connector.ModuleType == 65 && connector.ConnectorRole == ConnectorRole.Child)
            {
                // The device object or its meta object may be absent, and the master lookup needs
                // both its object GUID and its project handle.
                IMetaObject meta = connector.GetDeviceObject()?.MetaObject;
                if (meta == null)
                    return null;
                IConnector conMaster = ETCHelper.GetConnectorMaster(meta.ObjectGuid, meta.ProjectHandle);
                if (conMaster == null || !conMaster.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SHOWLOGGERPAGE))
                    return null;
                // The child is passed in together with the master connector so the filter can
                // combine both module addresses.
                if (bool.TryParse(conMaster.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SHOWLOGGERPAGE).Value, out bool flagMaster) && flagMaster)
                    return new EtherCATLoggerFilter(connector, conMaster);
            }

            return null;
        }
    }

    /// <summary>
    /// Holds a module address taken once in the constructor and tests log entries against it; no
    /// connector is kept after construction.
    /// </summary>
    class EtherCATLoggerFilter : ILoggerPageFilter
    {
        /// <summary>
        /// Set by GetModuleAddress, not copied from con.ModuleType; if the IIoProvider cast fails
        /// it stays 0 and ShowLoggerEntry rejects every entry.
        /// </summary>
        private readonly uint _uiModuleType;
        /// <summary>
        /// 0xFFFFFFFF stays in place when no address is read; it cannot equal a low byte, so a type
        /// 64 filter then matches nothing.
        /// </summary>
        private readonly uint _uiMasterInstance = 0xFFFFFFFF;
        private readonly uint _uiSlaveInstance = 0xFFFFFFFF;

        public EtherCATLoggerFilter(IConnector con, IConnector conmaster = null)
        {
            if (con.ModuleType == 64)
            {
                (con as IIoProvider)?.GetModuleAddress(out _uiModuleType, out _uiMasterInstance);
            }
            // For type 65, the master's instance is read first and the type reported by the master
            // is discarded; the child supplies the module type and the slave instance.
            if (con.ModuleType == 65 && conmaster != null)
            {
                (conmaster as IIoProvider)?.GetModuleAddress(out uint uiType, out _uiMasterInstance);
                (con as IIoProvider)?.GetModuleAddress(out _uiModuleType, out _uiSlaveInstance);
            }
        }

        /// <summary>
        /// The switch uses the module type from the constructor. Type 64 matches any 4101 entry
        /// whose ErrorID low byte equals the master instance. Type 65 needs an exact packed value:
        /// type 0x41, slave 2, master 1 gives 0x41 &lt;&lt; 24 | 2 &lt;&lt; 8 | 1 = 0x41000201.
        /// That same ErrorID also passes a type 64 filter for master instance 1, because 0x41000201
        /// &amp; 0xFF = 1.
        /// </summary>
        public bool ShowLoggerEntry(ILoggerEntries loggerEntry)
        {
            switch (_uiModuleType)
            {
                case 64:
                    if (loggerEntry.CmpID == 4101 && ((loggerEntry.ErrorID & 0xFF) == _uiMasterInstance))
                        return true;
                    break;
                case 65:
                    if (loggerEntry.CmpID == 4101 && loggerEntry.ErrorID == (_uiModuleType << 24 | _uiSlaveInstance << 8 | _uiMasterInstance))
                        return true;
                    break;
            }
            return false;
        }
    }

    [TypeGuid("{B1C7EC54-4DC3-4522-9209-ECE98653BC31}")]
    public class LoggerEntryHandler : ILoggerEntriesHandler
    {
        /// <summary>
        /// Claims every entry with component ID 4101 by returning true, even when neither helper
        /// finds a known code. Other components return false.
        /// </summary>
        public bool HandleLoggerEntry(ILoggerEntries2 loggerEntry)
        {
            if (loggerEntry.CmpID != 4101)
                return false; // cmp id not able to handle
            // The lower-cased copy is used only for keyword and token matching; any text appended
            // goes onto the original Info, so its casing is kept.
            string stLower = loggerEntry.Info.ToLowerInvariant();

            CreateEmergencyMessage(loggerEntry, stLower);
            CreateEmergencyWriteError(loggerEntry, stLower);

            return true;
        }

        /// <summary>
        /// Acts only on entries containing "emergency from device". The word after the token
        /// "code:" is converted with the IEC converter and looked up in a fixed table of code
        /// texts.
        /// </summary>
        private void CreateEmergencyMessage(ILoggerEntries2 loggerEntry, string stLower)
        {
            if (!stLower.Contains("emergency from device"))
                return;

            string stMessage = string.Empty;
            string[] arWords = stLower.Split(' ');
            UInt32 uiValue = 0;
            // The loop does not stop at the first match, so the last "code:" token wins. If no
            // token is present, uiValue stays 0 and the 0x0000 text is still appended.
            for (int k = 0; k < arWords.Length; k++)
            {
                if (arWords[k] == "code:")
                {
                    ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), arWords[k + 1], out uiValue);
                }
            }

            switch (uiValue)
            {
                case 0x0000: stMessage = "Error reset or no error"; break;
                case 0x1000: stMessage = "Generic error"; break;
                case 0x2000: stMessage = "Current – generic error"; break;
                case 0x2100: stMessage = "Current, device input side – generic"; break;
                case 0x2200: stMessage = "Current inside the device – generic"; break;
                case 0x2300: stMessage = "Current, device output side – generic"; break;
                case 0x3000: stMessage = "Voltage – generic error"; break;
                case 0x3100: stMessage = "Mains voltage – generic"; break;
                case 0x3200: stMessage = "Voltage inside the device – generic"; break;
                case 0x3300: stMessage = "Output voltage – generic"; break;
                case 0x4000: stMessage = "Temperature – generic error"; break;
                case 0x4100: stMessage = "Ambient temperature – generic"; break;
                case 0x4200: stMessage = "Device temperature – generic"; break;
                case 0x5000: stMessage = "Device hardware – generic error"; break;
                case 0x6000: stMessage = "Device software – generic error"; break;
                case 0x6100: stMessage = "Internal software – generic"; break;
                case 0x6200: stMessage = "User software – generic"; break;
                case 0x6300: stMessage = "Data set – generic"; break;
                case 0x7000: stMessage = "Additional modules – generic error"; break;
                case 0x8000: stMessage = "Monitoring – generic error"; break;
                case 0x8100: stMessage = "Communication – generic"; break;
            }
            // The two switches have no shared case values, so at most one of them sets stMessage;
            // a code found in neither table leaves it empty and nothing is appended.
            switch (uiValue)
            {
                case 0x8110: stMessage = "Overrun(objects lost)"; break;
                case 0x8120: stMessage = "Error passive mode"; break;
                case 0x8130: stMessage = "Life guard error or heartbeat error"; break;
                case 0x8140: stMessage = "Recovered from bus off"; break;
                case 0x8150: stMessage = "CAN-ID collision"; break;
                case 0x8200: stMessage = "Protocol error - generic"; break;
                case 0x8210: stMessage = "PDO not processed due to length error"; break;
                case 0x8220: stMessage = "PDO length exceeded"; break;
                case 0x8230: stMessage = "DAM MPDO not processed, destination object not available"; break;
                case 0x8240: stMessage = "Unexpected SYNC data length"; break;
                case 0x8250: stMessage = "RPDO timeout"; break;
                case 0x9000: stMessage = "External error – generic error"; break;
                case 0xF000: stMessage = "Additional functions – generic error"; break;
                case 0xFF00: stMessage = "Device specific – generic error"; break;
            }

            if (!string.IsNullOrEmpty(stMessage))
            {
                // The hex code is padded to four digits: 0x8130 gives "16#8130" and 0 gives
                // "16#0000".
                loggerEntry.Info = loggerEntry.Info + "\nError code: 16#" + uiValue.ToString("X").PadLeft(4, '0') + " = " + stMessage;
            }
        }

        /// <summary>
        /// Acts only on entries containing "sdo write error". It reads the word after "result:" the
        /// same way as the emergency parser and maps that value to a fixed abort-code text.
        /// </summary>
        private void CreateEmergencyWriteError(ILoggerEntries2 loggerEntry, string stLower)
        {
            if (!stLower.Contains("sdo write error"))
                return;

            string stMessage = string.Empty;
            string[] arWords = stLower.Split(' ');
            UInt32 uiValue = 0;
            // The last "result:" token wins. Without one, uiValue stays 0, which no case below
            // matches, so Info is left unchanged.
            for (int k = 0; k < arWords.Length; k++)
            {
                if (arWords[k] == "result:")
                {
                    ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), arWords[k + 1], out uiValue);
                }
            }

            switch (uiValue)
            {
                case 0x05030000: stMessage = "Toggle bit not alternated"; break;
                case 0x05040000: stMessage = "SDO protocol timed out"; break;
                case 0x05040001: stMessage = "Client/server command specifier not valid or unknown"; break;
                case 0x05040002: stMessage = "Invalid block size (block mode only)"; break;
                case 0x05040003: stMessage = "Invalid sequence number (block mode only)"; break;
                case 0x05040004: stMessage = "CRC error (block mode only)"; break;
                case 0x05040005: stMessage = "Out of memory"; break;
                case 0x06010000: stMessage = "Unsupported access to an object"; break;
                case 0x06010001: stMessage = "Attempt to read a write only object"; break;
                case 0x06010002: stMessage = "Attempt to write a read only object"; break;
                case 0x06020000: stMessage = "Object does not exist in the object dictionary"; break;
                case 0x06040041: stMessage = "Object cannot be mapped to the PDO"; break;
                case 0x06040042: stMessage = "The number and length of the objects to be mapped would exceed PDO length"; break;
                case 0x06040043: stMessage = "General parameter incompatibility reason"; break;
                case 0x06040047: stMessage = "General internal incompatibility in the device"; break;
                case 0x06060000: stMessage = "Access failed due to an hardware error"; break;
                case 0x06070010: stMessage = "Data type does not match, length of service parameter does not match"; break;
                case 0x06070012: stMessage = "Data type does not match, length of service parameter too high"; break;
                case 0x06070013: stMessage = "Data type does not match, length of service parameter too low"; break;
                case 0x06090011: stMessage = "Sub-index does not exist"; break;
                case 0x06090030: stMessage = "Invalid value for parameter (download only)"; break;
                case 0x06090031: stMessage = "Value of parameter written too high (download only)"; break;
                case 0x06090032: stMessage = "Value of parameter written too low (download only)"; break;
                case 0x06090036: stMessage = "Maximum value is less than minimum value"; break;
                case 0x060A0023: stMessage = "Resource not available: SDO connection"; break;
                case 0x08000000: stMessage = "General error"; break;
                case 0x08000020: stMessage = "Data cannot be transferred or stored to the application"; break;
                case 0x08000021: stMessage = "Data cannot be transferred or stored to the application because of local control"; break;
                case 0x08000022: stMessage = "Data cannot be transferred or stored to the application because of the present device state"; break;
                case 0x08000023: stMessage = "Object dictionary dynamic generation fails or no object dictionary is present\n(e.g. object dictionary is generated from file and generation fails because of an file error)"; break;
                case 0x08000024: stMessage = "No data available"; break;
            }

            if (!string.IsNullOrEmpty(stMessage))
            {
                // The hex value is padded to eight digits, so 0x06090011 appears as "16#06090011".
                loggerEntry.Info = loggerEntry.Info + "\nAbort code: 16#" + uiValue.ToString("X").PadLeft(8, '0') + " = " + stMessage;
            }
        }
    }
}
