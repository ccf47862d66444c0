/*
 * Exposes a COM-visible object through which browser script, hosted in WebView2, reports page
 * errors, its extern id, the visualization name and key events, and forwards each to the context
 * given at construction. Errors are handed to the primary thread and then decided in order. A
 * stopped application reloads the page. A closed context ignores the error. During simulation a
 * waiter defers the decision until the application state changes or a timer elapses. Otherwise an
 * error message is logged and the editor switches to webbrowser offline mode. RemoteObject and
 * LogData are plain property bags pairing a type string with values.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
    public class RemoteObject
    {
        public string type { get; set; }
        public object value { get; set; }
    }

    public class LogData
    {
        public string type { get; set; }
        public RemoteObject[] args { get; set; }
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class BoundObjectProgrammingSystemAccessWebView2
    {
        readonly IBrowserOnlineContextWebView2 _context;
        /// <summary>
        /// Holds uint.MaxValue until notifyValidExternId stores the value reported by the page, and
        /// ExternId returns it unchanged.
        /// </summary>
        uint _extId = uint.MaxValue;

        internal BoundObjectProgrammingSystemAccessWebView2(IBrowserOnlineContextWebView2 context)
        {
            Debug.Assert(null != context, "context != null");
            this._context = context;
        }

        /// <summary>
        /// The ID that identifies this object for its consumer, e.g. a browser.
        /// </summary>
        internal uint ExternId
        {
            get { return this._extId; }
        }

        /// <summary>
        /// Only the error text is used; splash is ignored. The first pass always runs with
        /// handleImmediately false, so simulation may still defer it.
        /// </summary>
        public void errorOccurred(string splash, string error)
        {
            Utilities.InvokeInPrimaryAsync((Action)delegate() { this.HandleBrowserError(error, false); });
        }

        private void HandleBrowserError(string error, bool handleImmediately)
        {
            // This check comes before the Closed check, so a stopped application reloads the page
            // even when the context is already closed.
            if (this.IsApplicationStopped)
            {
                // After a PLC reset, always reset the current page 
                _context.Browser.Reload();
                return;
            }

            if (_context.Closed)
                return;

            // The waiter's Done callback re-enters with handleImmediately true. That second pass
            // still reloads on stop and ignores a closed context, but otherwise goes offline
            // instead of waiting again.
            if (this.IsSimulationActive && !handleImmediately)
            {
                // don't switch offline immediately but wait for a change in application state
                var waiter = new ApplicationStateChangedWaiter(this);
                waiter.Done += (s, e) => HandleBrowserError(error, true);
                return;
            }

            LogMsgAndSwitchOffline(error);
        }

        private void LogMsgAndSwitchOffline(string error)
        {
            APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton,
                new VisualMessage(Severity.Error, error, _context.HostEd.ObjectGuid, _context.HostEd.ProjectHandle));
            _context.HostEd.SwitchToWebbrowserOfflineMode();
        }

        private bool IsSimulationActive
        {
            get { return this.GetDeviceObject().SimulationMode; }
        }

        private IDeviceObject4 GetDeviceObject()
        {
            // Finds the device as the parent of the application's object in the primary project. A
            // failed cast to IDeviceObject4 is only asserted, so callers then dereference null.
            var devObj = Utilities.GetParentDevice(APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, _context.ApplicationGuid)) as IDeviceObject4;
            Debug.Assert(null != devObj, "devObj != null");
            return devObj;
        }

        private bool IsApplicationStopped
        {
            get
            {
                // Starts at none so that, if IsApplicationOnline leaves the state untouched, the
                // property reports not stopped; the call's return value is not used.
                ApplicationState state = ApplicationState.none;
                Common.IsApplicationOnline(_context.ApplicationGuid, ref state);
                return state == ApplicationState.stop;
            }
        }

        /// <remarks>
        /// <param name="externId">Numbers in JavaScript are usually double</param>
        /// </remarks>
        public void notifyValidExternId(double externId)
        {
            // The cast drops any fraction, so 7.9 becomes 7.
            _extId = (uint)externId;
        }

        public void setVisualizationName(string visu)
        {
            Utilities.InvokeInPrimaryAsync((Action)delegate
            {
                VisualEditor visualEd = _context.HostEd.VisualEditor as VisualEditor;
                Debug.Assert(null != visualEd, "visualEd != null");
                visualEd.SetOnlineVisualizationName(visu, _context.ApplicationGuid);
            });
        }

        public bool onKeyUp(int keyCode, int keyFlags)
        {
            // The first argument tells the handler whether the key went down (true) or up (false),
            // and its result is returned to the script.
            return _context.KeyboardHandling.HandleKey(false, keyCode, keyFlags);
        }

        public bool onKeyDown(int keyCode, int keyFlags)
        {
            return _context.KeyboardHandling.HandleKey(true, keyCode, keyFlags);
        }

        /// <summary>
        /// Ends on whichever comes first: a state change of this application, or one timer tick.
        /// Either path calls Cleanup before raising Done, so the other trigger cannot raise it a
        /// second time.
        /// </summary>
        class ApplicationStateChangedWaiter
        {
            readonly BoundObjectProgrammingSystemAccessWebView2 _parent;
            readonly Timer _timerMaxWait;

            const int DefaultMonitoringInterval = 200;

            internal EventHandler Done;

            internal ApplicationStateChangedWaiter(BoundObjectProgrammingSystemAccessWebView2 parent)
            {
                Guard.NotNull(parent, "parent");

                this._parent = parent;

                this._timerMaxWait = new Timer();
                // Waits one monitoring interval taken from the device's communication settings, or
                // 200 ms when those settings are not ICommunicationSettings4.
                this._timerMaxWait.Interval = DeriveMonitoringInterval(parent);
                this._timerMaxWait.Tick += _timerMaxWait_Tick;
                this._timerMaxWait.Start();

                APEnvironment.OnlineMgr.ApplicationStateChanged += OnlineMgr_ApplicationStateChanged;
            }

            void _timerMaxWait_Tick(object sender, EventArgs e)
            {
                this.Cleanup();
                if (null != this.Done)
                    this.Done(this, EventArgs.Empty);
            }

            private static int DeriveMonitoringInterval(BoundObjectProgrammingSystemAccessWebView2 parent)
            {
                var settings = parent.GetDeviceObject().CommunicationSettings as ICommunicationSettings4;
                return null != settings ? settings.MonitoringIntervalMsec : DefaultMonitoringInterval;
            }

            void OnlineMgr_ApplicationStateChanged(object sender, OnlineEventArgs e)
            {
                // State changes of other applications are ignored and the waiter keeps running
                // until the timer ticks.
                if (e.GuidObject != this._parent._context.ApplicationGuid)
                    return;

                this.Cleanup();

                if (null != this.Done)
                    this.Done(this, EventArgs.Empty);
            }

            private void Cleanup()
            {
                APEnvironment.OnlineMgr.ApplicationStateChanged -= OnlineMgr_ApplicationStateChanged;
                this._timerMaxWait.Stop();
            }
        }
    }
}
