/*
 * Carries a PROFINET status change to listeners in one of two forms: an application going online
 * or offline, with project handle -1 and an empty device GUID, or a status result for one device,
 * identified by project handle and device GUID.
 */
using System;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.IOLink;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    public class DeviceStatusEventArgs : EventArgs
    {
        internal DeviceStatusEventArgs(Guid appGuid, bool online)
        {
            this.ApplicationGuid = appGuid;
            this.Online = online;
            this.ProjectHandle = -1;
            this.DeviceGuid = Guid.Empty;

        }
        /// <summary>
        /// The device form starts with Online false; the sender sets Online and DeviceStatus
        /// afterwards, as GetDeviceStatusFinished does.
        /// </summary>
        internal DeviceStatusEventArgs(int projectHandle, Guid guid)
        {
            this.ApplicationGuid = Guid.Empty;
            this.Online = false;
            this.ProjectHandle = projectHandle;
            this.DeviceGuid = guid;
        }

        internal Guid ApplicationGuid {get; set;}

        internal bool Online {get; set;}

        internal int ProjectHandle { get; set; }

        internal Guid DeviceGuid { get; set; }

        internal DeviceStatusData DeviceStatus { get; set; }
    }
}
