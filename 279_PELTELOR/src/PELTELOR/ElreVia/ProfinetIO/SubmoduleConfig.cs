/*
 * Configuration of one submodule, placed directly in a slave or inside a module, with an enabled
 * flag and optional IO-Link data. PNIODeviceID returns null because it has no identification.
 */
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.IOLink;
using System;

namespace PELTELOR.ElreVia.ProfinetIO
{
    class SubmoduleConfig : PNIODevice
    {
        internal Submodule submodule;
        internal bool enabled;

        internal Guid IoLinkGuid;

        //IOLink
        internal IODD_DeviceData IoLinkIODD;

        public SubmoduleConfig()
        {
        }

        // IPNIODevice
        public override PELTELOR.ElreVia.ProfinetIO.Data.IPNIODeviceIdentificationBase PNIODeviceID
        {
            get
            {
                return null;
            }
        }
    }
}
