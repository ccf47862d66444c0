using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
    /// <summary>
    /// Wraps a Windows Forms timer that calls the keep-alive handler repeatedly while it is
    /// started.
    /// </summary>
    class SessionKeepAliveTimer
    {
        /// <summary>
        /// keep-alive time of a session in milliseconds
        /// </summary>
        internal const int KEEPALIVE_TIME_MS = 2000;

        private Timer _keepalivetimer = null;

        internal SessionKeepAliveTimer()
        {
        }

        internal void Initialize(EventHandler handler)
        {
            // Initialize is meant to run only once. A second call would create another timer and
            // leave the first one still holding the handler.
            Debug.Assert(_keepalivetimer == null, "repeated initialization of SafetyOnlineApplication.Timer");

            // A Windows Forms timer raises Tick on the UI thread. The handler therefore needs a
            // running message loop, and it must not block or the UI stalls.
            _keepalivetimer = new Timer();
            //timer interval is 20ms this is the pause between 2 calls
            _keepalivetimer.Interval = 20;
            _keepalivetimer.Tick += handler;
        }

        internal void StartKeepAliveTimer()
        {
            // Initialize must be called first, otherwise _keepalivetimer is still null.
            _keepalivetimer.Start();
        }
        internal void StopKeepAliveTimer()
        {
            _keepalivetimer.Stop();
        }

    }
}
