/*
 * Holds the configuration of one module inside a slave device: its module data, internal
 * submodules, subslot numbers and the submodule configurations placed in it.
 */
using PELTELOR.ElreVia.ProfinetIO.Data;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO
{
    class ModuleConfig : PNIODevice
    {
        internal Module module;
        internal List<Submodule> internalSubmodules;
        internal ushort[] subslots;

        internal List<SubmoduleConfig> submoduleDevices = new List<SubmoduleConfig>();

        public ModuleConfig()
        {
        }

        // IPNIODevice
        public override PELTELOR.ElreVia.ProfinetIO.Data.IPNIODeviceIdentificationBase PNIODeviceID
        {
            get
            {
                // Returns null, since a module carries no device identification of its own here.
                return null;
            }
        }
    }
}
