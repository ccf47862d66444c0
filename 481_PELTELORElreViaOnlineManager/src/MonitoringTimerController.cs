/*
 * Shares two Windows Forms timers, one for application monitoring and one for device monitoring,
 * both with a 10 ms interval and created lazily on first use. Each timer keeps a list of its
 * users, and stopping for one user halts the timer only once that list is empty. Application users
 * are distinct owner objects. Device users are guids kept in a list that can hold duplicates. The
 * Timer properties hand out the shared instances themselves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{

    /// <summary>
    /// Provides access to a start/stop-enabled monitoring timer that can
    /// be shared by multiple clients.
    /// </summary>
    internal static class MonitoringTimerController
    {
        private const int DEVICE_MONITORING_INTERVAL = 10;
        private const int APP_MONITORING_INTERVAL = 10;

        private static Timer s_timerApplication = null;
        private static readonly List<object> s_listAppOwners = new List<object>();

        private static Timer s_timerDevice = null;
        private static readonly List<Guid> s_listDeviceGuids = new List<Guid>();

        private static void Init()
        {
            // Both timers are created together, but only the application timer is tested. After
            // any Init call the device timer is therefore also non-null.
            if (s_timerApplication == null)
            {
                s_timerApplication = new Timer();
                s_timerApplication.Interval = APP_MONITORING_INTERVAL;
                s_timerDevice = new Timer();
                s_timerDevice.Interval = DEVICE_MONITORING_INTERVAL;
            }
        }

        internal static Timer ApplicationMonitoringTimer
        {
            get
            {
                Init();
                return s_timerApplication;
            }
        }

        internal static void StartApplicationTimer(object owner)
        {
            Init();
            // An owner is counted at most once, so two starts followed by one stop with the same
            // owner release it completely.
            if (!s_listAppOwners.Contains(owner))
                s_listAppOwners.Add(owner);
            if (!s_timerApplication.Enabled)
                s_timerApplication.Start();
        }

        internal static void StopApplicationTimer(object owner)
        {
            Init();
            if (s_listAppOwners.Contains(owner))
                s_listAppOwners.Remove(owner);
            // don't stop the timer when somone else needs it
            if (s_listAppOwners.Count == 0)
                s_timerApplication.Stop();
        }

        internal static Timer DeviceMonitoringTimer
        {
            get
            {
                Init();
                return s_timerDevice;
            }
        }

        internal static void StartDeviceTimer(Guid objectGuid)
        {
            // An empty guid is neither counted nor able to start the timer, and StopDeviceTimer
            // ignores it as well.
            if (objectGuid == Guid.Empty)
                return;

            Init();
            // No duplicate check is made. Because Remove drops only one occurrence, a guid started
            // twice must be stopped twice before the count reaches zero and the timer stops.
            s_listDeviceGuids.Add(objectGuid);
            if (!s_timerDevice.Enabled)
                s_timerDevice.Start();
        }

        internal static void StopDeviceTimer(Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
                return;

            Init();
            s_listDeviceGuids.Remove(objectGuid);
            // don't stop the timer when someone else needs it
            if (s_listDeviceGuids.Count == 0)
                s_timerDevice.Stop();
        }

    }

}
