using System;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Tells the status pages, the device page and the diagnosis manager when monitoring of a device tree entry can
    /// start and when it ends: while the application of the PLC the entry belongs to is logged in. Start raises
    /// StartMonitoring at once where the application is logged in already; Stop detaches from the online manager.
    /// Written from its callers.
    /// </summary>
    internal class WatchpointMonitor
    {
        internal delegate void MonitoringEventHandler(object sender, EventArgs e);

        private readonly int projectHandle;
        private readonly Guid objectGuid;
        private bool started;

        internal event MonitoringEventHandler StartMonitoring;
        internal event MonitoringEventHandler StopMonitoring;

        internal WatchpointMonitor(int projectHandle, Guid objectGuid)
        {
            this.projectHandle = projectHandle;
            this.objectGuid = objectGuid;
        }

        /// <summary>The application whose login the monitoring follows (the one of the entry's PLC).</summary>
        internal Guid ApplicationGuid
        {
            get { return ConfigManager.GetAppGuid(projectHandle, ConfigManager.GetPLCGuid(projectHandle, objectGuid)); }
        }

        internal bool IsMonitoring { get; private set; }

        internal void Start()
        {
            if (started)
                return;
            started = true;
            IOnlineManager online = APEnvironment.OnlineMgr;
            online.AfterApplicationLogin += OnAfterApplicationLogin;
            online.AfterApplicationLogout += OnAfterApplicationLogout;
            IOnlineApplication application = ApplicationGuid != Guid.Empty ? online.GetApplication(ApplicationGuid) : null;
            if (application != null && application.IsLoggedIn)
                OnStart();
        }

        internal void Stop()
        {
            if (!started)
                return;
            started = false;
            IOnlineManager online = APEnvironment.OnlineMgr;
            online.AfterApplicationLogin -= OnAfterApplicationLogin;
            online.AfterApplicationLogout -= OnAfterApplicationLogout;
            if (IsMonitoring)
                OnStop();
        }

        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            if (e.GuidObject == ApplicationGuid && !IsMonitoring)
                OnStart();
        }

        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            if (e.GuidObject == ApplicationGuid && IsMonitoring)
                OnStop();
        }

        private void OnStart()
        {
            IsMonitoring = true;
            StartMonitoring?.Invoke(this, EventArgs.Empty);
        }

        private void OnStop()
        {
            IsMonitoring = false;
            StopMonitoring?.Invoke(this, EventArgs.Empty);
        }
    }
}
