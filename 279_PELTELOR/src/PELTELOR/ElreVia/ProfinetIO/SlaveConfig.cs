/*
 * Configuration of one IO device under the controller: its identification, parameters and own slot
 * data, plus the submodules and modules placed in it. PNIOConfig walks these to build its GUID
 * index and its IO lengths.
 */
using PELTELOR.ElreVia.ProfinetIO.Data;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO
{
    class SlaveConfig : PNDevice
    {
        internal SlaveIdentification slaveCom;
        internal SlaveParamters slaveParams;
        internal Module module; //module = slot
        internal List<Submodule> internalSubmodules;
        internal ushort[] subslots;
        internal bool hasExplicitCon;
        internal Guid explicictCon = Guid.Empty;

        internal ushort[] slots;

        internal List<SubmoduleConfig> submoduleDevices = new List<SubmoduleConfig>();

        internal List<ModuleConfig> moduleDevices = new List<ModuleConfig>();

        internal bool isInitialized;

        public SlaveConfig()
        {
        }

        // IPNDevice
        public override PELTELOR.ElreVia.ProfinetIO.Data.IPNIODeviceIdentificationBase PNIODeviceID
        {
            get
            {
                return slaveCom;
            }
        }

        internal override string StationName
        {
            get
            {
                // Requires slaveCom to be set, because reading this while slaveCom is null throws
                // NullReferenceException.
                return slaveCom.StationName;
            }
        }

        internal override bool IsIRT
        {
            get
            {
                // RT class 3 marks isochronous real-time. A slave without parameters counts as not
                // IRT.
                return slaveParams != null && slaveParams.RTClass == 3;
            }
        }
    }
}
