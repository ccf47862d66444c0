/*
 * Exposes a PNDevice whose identity fields are copied from a PNIOConfig, whose pdevs list is the
 * config's pdevsR, and whose PNIODeviceID and StationName come from a separate identification
 * object filled with the master config's R-suffixed station name, IP address, subnet mask and
 * gateway.
 */
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO
{
    class PNControllerR : PNDevice
    {

        PNIOConfig pnConfig;
        // Vorsicht nicht automatisch zurueckkopieren, sonst bleiben die IP_Einstellungen vom Redundancy-Master noch offen und kommen ins Archive
        PNIODeviceIdentificationBase ipSuite = new PNIODeviceIdentificationBase();

        /// <summary>
        /// pnConfig and its masterConfig must be non-null, since both are dereferenced here.
        /// </summary>
        internal PNControllerR(PNIOConfig pnConfig)
        {
            projectHandle = pnConfig.projectHandle;
            guid = pnConfig.guid;
            deviceName = pnConfig.deviceName;
            isPNIO2 = pnConfig.isPNIO2;
            exclude = pnConfig.exclude;
            deviceIndex = pnConfig.deviceIndex;
            this.pnConfig = pnConfig;

            // Shares the list object from pnConfig and replaces the base class's empty list, so
            // changes made through either reference are visible to both.
            pdevs = pnConfig.pdevsR;
            ipSuite.StationName = pnConfig.masterConfig.StationNameR;
            ipSuite.IPAddress = pnConfig.masterConfig.IPAddressR;
            ipSuite.SubnetMask = pnConfig.masterConfig.SubnetMaskR;
            ipSuite.DefaultGateway = pnConfig.masterConfig.DefaultGatewayR;                  
        }

        public override IPNIODeviceIdentificationBase PNIODeviceID
        {
            get
            {
                return ipSuite;
            }
        }

        internal override string StationName
        {
            get
            {
                return ipSuite.StationName;
            }
        }
        /// <summary>
        /// Fixed to false regardless of what the configuration contains.
        /// </summary>
        internal override bool IsIRT { get { return false; } }
    }
}
