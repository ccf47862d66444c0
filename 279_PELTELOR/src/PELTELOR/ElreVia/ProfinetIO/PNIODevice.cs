/*
 * Base class for the nodes of the configuration tree. It holds the GUID, name, index and the
 * modified and reload flags shared by controller, slave, module and submodule configurations.
 * Derived classes supply their identification through the abstract PNIODeviceID.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;

namespace PELTELOR.ElreVia.ProfinetIO
{
    abstract class PNIODevice : IPNIODevice
    {
        internal int projectHandle;
        internal Guid guid;
        internal string deviceName;

        internal bool isPNIO2;
 
        /// <summary>
        /// When set, CalcIOLenght in PNIOConfig leaves this node out of the IO data length.
        /// </summary>
        internal bool exclude;
        internal int deviceIndex;
        internal IDeviceIdentification deviceID;

        internal bool modified;
        internal bool reload;
        internal bool checkModified; // apply in progress
        internal bool checkReload; // apply in progress
        internal bool mappingPossible;

        internal List<Guid> mappedDevices = new List<Guid>();
        
        protected PNIODevice()
        { 
        }

        #region IPNIODeviceDiagnosis Members

        public Guid Guid
        {
            get { return guid; }
        }

        #endregion

        #region IPNIODevice Members

        public abstract PELTELOR.ElreVia.ProfinetIO.Data.IPNIODeviceIdentificationBase PNIODeviceID
        {
            get;
        }
        #endregion
    }
}
