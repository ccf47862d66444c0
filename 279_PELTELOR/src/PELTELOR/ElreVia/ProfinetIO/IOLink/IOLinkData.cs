/*
 * Plain data holders for IO-Link records. They cover the port configuration and port status
 * records, each with header bytes plus a nested list, the PROFINET port control flags, the
 * editor's two-flag config, and device data from an IODD. The classes have no behavior. Their
 * fields are internal, so only this assembly fills and reads them. The record classes create their
 * nested objects in field initializers, so a newly constructed record never holds null there.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DevMan;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    // record for IO-Port config
    class IOLinkPortConfigRecord
    {
        internal byte BlockType;
        internal byte BlockVersion;
        /// <summary>
        /// Byte-sized lengths limit each value to 0–255.
        /// </summary>
        internal byte InputLength;
        internal byte OutputLength;

        internal IOLinkPNPortControl PNPortControl = new IOLinkPNPortControl();
        internal IOLinkPortConfigList PortConfig = new IOLinkPortConfigList();
    }

    // record for IO-Port Status
    class IOLinkPortStatusRecord
    {
        internal byte BlockType;
        internal byte BlockVersion;
        internal byte FieldbusStatus;
        internal byte PQI;

        internal IOLinkPortStatusList PortStatus = new IOLinkPortStatusList();
    }

    // list for IO-Port Status
    class IOLinkPortStatusList
    {
        internal byte PortStatusInfo;
        internal byte PortQualityInfo;
        internal byte RevisionID;
        internal byte TransmissionRate;
        internal byte MasterCycleTime;
        internal byte InputDataLength;
        internal byte OutputDataLength;
        /// <summary>
        /// Port status and port config use ushort for VendorID and uint for DeviceID, while
        /// IODD_DeviceData stores both as uint.
        /// </summary>
        internal ushort VendorID;
        internal uint DeviceID;
        internal byte NumberOfDiags;
    }

    // list for IO-Port config
    class IOLinkPortConfigList
    {
        internal IOLinkPortMode PortMode;
        internal IOLinkValidationBackup ValidationBackup;
        internal IOLinkIQBehavior IQ_Behavior;
        internal byte PortCycleTime;
        internal ushort VendorID;
        internal uint DeviceID;
    }

    class IOLinkPNPortControl
    {
        internal bool EnablePortDiagnosis;
        internal bool EnableProcessAlarm;
        internal bool PortConfigurationSource;
        internal bool EnableInputFraction;
        internal bool EnablePullPlug;
    }

    class IOLinkConfig
    {
        internal bool DownloadIO;
        /// <summary>
        /// A new IOLinkConfig starts with AdjustID true and DownloadIO false.
        /// </summary>
        internal bool AdjustID = true;  // default=true
    }

    class IODD_DeviceData
    {
        internal uint VendorID;
        internal uint DeviceID;
        internal uint CycleTime;
        internal uint Physics;
        internal bool SioSupported;
        internal ushort ProcessDataInLength;
        internal ushort ProcessDataOutLength;
    }
}
