/*
 * Drives the periodic work of a safety online application through a Windows Forms timer whose Tick
 * event calls the handler passed to Initialize. A small mode machine tracks whether the
 * application is logged out, cycling normally, inside a cycle, or suspended during a download, and
 * the login, logout and suspend calls also reset the state of the monitored expressions they are
 * given. Callers record the times of the latest monitoring sequence, ping and flow sequence
 * through properties. TriggerShortCycle temporarily drops the timer to the base interval, and
 * EndCycle restores the normal interval once all three recorded times have moved on. Initialize
 * must run before the first login.
 */
namespace PELTELOR.ElreVia.SafetyOnline.OnlineApplication
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Forms;


    /// <summary>
    /// class used for starting the cycle of a safety application for monitoring and safety-status
    /// </summary>
    internal class LocalTimer
    {
        internal LocalTimer()
        {
        }


        /// <summary>
        /// The TimeSpan constructor takes days, hours, minutes and seconds, so this is three
        /// seconds; the next line is one second.
        /// </summary>
        internal static readonly TimeSpan MAXIMUM_MONITORING_SEQUENCE = new TimeSpan(0, 0, 0, 3);
        internal static readonly TimeSpan PING_TIMEOUT = new TimeSpan(0, 0, 0, 1);

        /// <summary>
        /// Base interval in milliseconds; the preferred interval is reset to it at each login, and
        /// it is the interval used while a short cycle is active.
        /// </summary>
        internal const int CYCLE_TIME_MS = 100;

        private System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Preferred interval in milliseconds; at login it may be replaced by an OEM customization
        /// value, and TriggerShortCycle acts only when it is longer than the base.
        /// </summary>
        private int _interval = CYCLE_TIME_MS;

        /// <summary>
        /// NotLoggedIn is the first member, so a new instance starts in that mode, and IsLoggedIn
        /// is false until JustLoggedIn runs.
        /// </summary>
        private enum TimerMode
        {
            NotLoggedIn,            // no timer
            CyclicStatusAndMonitoring,    // between remote engine commands
            SuspendDuringDownload,  // between remote engine commands: suspended during download
            BeginCycle               // during remote engine commands, at beginning
        }

        private TimerMode _mode;
        private DateTime _dtTimeBeginMonitoringSeq;
        private DateTime _dtTimeLatestPing;
        private DateTime _dtTimeBeginFlowSeq;

        /// <summary>
        /// Snapshot taken by TriggerShortCycle of the three times below; EndCycle compares the
        /// current times against it to decide when the short cycle may end.
        /// </summary>
        private bool _bShortCycleTriggered = false;
        private DateTime _dtLatestTimeBeginMonitoringSeq;
        private DateTime _dtLatestTimeLatestPing;
        private DateTime _dtLatestTimeBeginFlowSeq;


        /// <summary>
        /// Creates the timer but does not start it, since only JustLoggedIn starts it; the
        /// assertion, which only checks in debug builds, guards against creating a second timer.
        /// </summary>
        public void Initialize(EventHandler handler)
        {
            Debug.Assert(_timer == null, "repeated initialization of SafetyOnlineApplication.Timer");
            _timer = new Timer();
            _timer.Interval = _interval;
            _timer.Tick += handler;
            _dtTimeBeginMonitoringSeq = DateTime.Now;
            _dtTimeLatestPing = DateTime.Now;
            _dtTimeBeginFlowSeq = DateTime.Now;
        }

        public bool IsLoggedIn
        {
            get
            {
                return _mode != TimerMode.NotLoggedIn;
            }
        }

        public bool IsSuspended
        {
            get
            {
                // BeginCycle counts as suspended too, so a short cycle cannot be triggered while a
                // cycle is in progress.
                return _mode == TimerMode.BeginCycle || _mode == TimerMode.SuspendDuringDownload;
            }
        }

        /// <summary>
        /// Acts only on a real transition; expressions that are monitoring-suspended or Faulty keep
        /// their state, while the forced flag is cleared on every expression.
        /// </summary>
        public void NotLoggedIn(List<MonSVar> lmonsUptodateList)
        {
            if (_mode != TimerMode.NotLoggedIn)
            {
                _timer.Stop();
                _mode = TimerMode.NotLoggedIn;
                foreach (var item in lmonsUptodateList)
                {                    
                    if (!(item.MonitoringExpression.MonitoringSuspended) && !(item.MonitoringExpression.State == ElreVia.Core.Online.VarRefState.Faulty))
                    {
                        item.MonitoringExpression.State = ElreVia.Core.Online.VarRefState.NotLoggedIn;
                    }
                    item.MonitoringExpression.Forced = false;
                }
            }
        }

        /// <summary>
        /// Runs unconditionally, even if already logged in, so it always resets the expression
        /// states and restarts the timer.
        /// </summary>
        public void JustLoggedIn(List<MonSVar> lmonsUptodateList)
        {
            _mode = TimerMode.CyclicStatusAndMonitoring;
            foreach (var item in lmonsUptodateList)
            {
                if (!(item.MonitoringExpression.MonitoringSuspended) && !(item.MonitoringExpression.State == ElreVia.Core.Online.VarRefState.Faulty))
                {
                    item.MonitoringExpression.State = ElreVia.Core.Online.VarRefState.NoInformations;
                }
                item.MonitoringExpression.Forced = false;
            }
            _interval = CYCLE_TIME_MS; // back to preferred inverval in case of earlier trigger
            // If the customization lookup throws, the exception is swallowed and the base interval
            // stays. For example, a configured value of 500 gives a 500 ms interval, which
            // TriggerShortCycle may later cut to 100 ms.
            try
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue("SafetyOnline", "MonitoringInterval"))
                {
                    _interval = APEnvironment.Engine.OEMCustomization.GetIntValue("SafetyOnline", "MonitoringInterval");
                }
            }
            catch
            {

            }
            // Stopping before setting the interval and starting again makes the new interval count
            // from now.
            _timer.Stop();
            _timer.Interval = _interval;
            _timer.Start();
        }

        /// <summary>
        /// Only the mode and the states change; the timer keeps ticking and the forced flags are
        /// left as they were.
        /// </summary>
        public void SuspendDuringDownload(List<MonSVar> lmonsUptodateList)
        {
            if (_mode != TimerMode.SuspendDuringDownload)
            {
                _mode = TimerMode.SuspendDuringDownload;
                foreach (var item in lmonsUptodateList)
                {
                    if (!(item.MonitoringExpression.MonitoringSuspended) && !(item.MonitoringExpression.State == ElreVia.Core.Online.VarRefState.Faulty))
                    {
                        item.MonitoringExpression.State = ElreVia.Core.Online.VarRefState.NoInformations;
                    }
                }
            }
        }

        /// <summary>
        /// Restores cyclic mode only when coming from a download; expression states set during the
        /// suspension are not changed here.
        /// </summary>
        public void ContinueAfterDownload()
        {
            if (_mode == TimerMode.SuspendDuringDownload)
            {
                _mode = TimerMode.CyclicStatusAndMonitoring;
            }
        }

        public DateTime MonitoringSequenceBeginTime
        {
            get
            {
                return _dtTimeBeginMonitoringSeq;
            }
            set
            {
                _dtTimeBeginMonitoringSeq = value;
            }
        }

        /// <summary>
        /// Has an effect only in cyclic mode; EndCycle in turn only acts in BeginCycle mode, so a
        /// pair of calls made during a download leaves the mode unchanged.
        /// </summary>
        public void BeginCycle()
        {
            if (_mode == TimerMode.CyclicStatusAndMonitoring)
            {
                _mode = TimerMode.BeginCycle;
            }
        }

        public void EndCycle()
        {
            if (_mode == TimerMode.BeginCycle)
            {
                _mode = TimerMode.CyclicStatusAndMonitoring;
                if (_bShortCycleTriggered)
                {
                    // All three times must differ from the snapshot. If, say, only the ping time
                    // has been updated since the trigger, the timer keeps the short interval until
                    // a later EndCycle sees all three changed.
                    if ((_dtLatestTimeBeginMonitoringSeq != _dtTimeBeginMonitoringSeq) && (_dtLatestTimeLatestPing != _dtTimeLatestPing) && (_dtLatestTimeBeginFlowSeq != _dtTimeBeginFlowSeq))
                    {
                        // new timing for counting or blinking (or network connection) has been detected
                        // -> normal interval again
                        _timer.Stop();
                        _timer.Interval = _interval;
                        _timer.Start();
                        _bShortCycleTriggered = false;
                    }
                }
            }
        }

        public DateTime LatestPingTime
        {
            get
            {
                return _dtTimeLatestPing;
            }
            set
            {
                _dtTimeLatestPing = value;
            }
        }

        public DateTime FlowSequenceBeginTime
        {
            get
            {
                return _dtTimeBeginFlowSeq;
            }
            set
            {
                _dtTimeBeginFlowSeq = value;
            }
        }

        /// <summary>
        /// A repeated call while already short overwrites the snapshot with the current times,
        /// which moves the point at which EndCycle will restore the normal interval.
        /// </summary>
        public void TriggerShortCycle()
        {
            if ((_interval > CYCLE_TIME_MS) && IsLoggedIn && !(IsSuspended))
            {
                _bShortCycleTriggered = true;
                _dtLatestTimeBeginMonitoringSeq = _dtTimeBeginMonitoringSeq;
                _dtLatestTimeLatestPing = _dtTimeLatestPing;
                _dtLatestTimeBeginFlowSeq = _dtTimeBeginFlowSeq;
                _timer.Stop();
                _timer.Interval = CYCLE_TIME_MS;
                _timer.Start();
            }
        }

    }

}
