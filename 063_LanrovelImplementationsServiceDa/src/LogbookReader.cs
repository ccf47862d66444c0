#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;

#endregion

namespace Lanrovel.Implementations.ServiceDataUpload {
    /// <summary>
    /// Reads the logbook of a device through the logbook strategy that its description names, and
    /// passes the strategy's state, progress and items on to every subscribed observer.
    /// </summary>
    public class LogbookReader : ILogbookReader, ILogbookReaderObserver {
        private readonly List<ILogbookReaderObserver> observers = new List<ILogbookReaderObserver>();

        private ILogbookStrategy strategy;

        private Timer monitorTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogbookReader" /> class with the logbook
        /// strategy of the device.
        /// </summary>
        public LogbookReader(IDevice device) {
            Device = device;
            MonitorPeriod = 5000;
            var strategyManager = SystemManager.GetService<IDeviceStrategyManager>();
            strategy = strategyManager == null ? null : strategyManager.GetStrategy<ILogbookStrategy>(device);
        }

        public bool HasStrategy {
            get { return strategy != null; }
        }

        public IDevice Device { get; private set; }

        /// <summary>
        /// The period of <see cref="StartMonitor" /> in milliseconds.
        /// </summary>
        public int MonitorPeriod { get; set; }

        public ReadOnlyCollection<LogbookColumn> LogbookColumns {
            get { return HasStrategy ? strategy.LogbookColumns : new ReadOnlyCollection<LogbookColumn>(new LogbookColumn[0]); }
        }

        public bool CanDeleteLogbook {
            get { return HasStrategy && strategy.CanDeleteLogbook; }
        }

        public ILogbook Read() {
            return GetStrategy().Read(this);
        }

        /// <summary>
        /// Reads on a background thread; a failure is reported to the observers as Failed.
        /// </summary>
        public void ReadAsync() {
            ThreadPool.QueueUserWorkItem(state => ReadReportingFailure());
        }

        public void Abort() {
            if (HasStrategy) {
                strategy.Abort();
            }
        }

        public void StartMonitor() {
            StopMonitor();
            monitorTimer = new Timer(state => ReadReportingFailure(), null, 0, MonitorPeriod);
        }

        public void StopMonitor() {
            if (monitorTimer != null) {
                monitorTimer.Dispose();
                monitorTimer = null;
            }
        }

        public void Subscribe(ILogbookReaderObserver client) {
            lock (observers) {
                if (!observers.Contains(client)) {
                    observers.Add(client);
                }
            }
        }

        public void Unsubscribe(ILogbookReaderObserver client) {
            lock (observers) {
                observers.Remove(client);
            }
        }

        /// <summary>
        /// Uses the logbook strategy registered under the implementation name instead of the one
        /// the device description names; a name that none is registered under leaves no strategy.
        /// </summary>
        public void SearchStrategy(string strategyName) {
            strategy = SystemManager.GetStrategy<ILogbookStrategy>(strategyName);
            var deviceProperty = strategy == null ? null : strategy.GetType().GetProperty("Device", typeof(IDevice));
            if (deviceProperty != null && deviceProperty.CanWrite) {
                deviceProperty.SetValue(strategy, Device, null);
            }
        }

        public IResult<bool> DeleteLogbook() {
            return GetStrategy().DeleteLogbook();
        }

        private ILogbookStrategy GetStrategy() {
            if (strategy == null) {
                throw new InvalidOperationException("The device has no logbook strategy.");
            }

            return strategy;
        }

        private void ReadReportingFailure() {
            try {
                Read();
            }
            catch (Exception e) {
                ((ILogbookReaderObserver)this).OnStateChanged(LogbookReaderState.Failed, e.Message, null);
            }
        }

        private ILogbookReaderObserver[] Observers {
            get {
                lock (observers) {
                    return observers.ToArray();
                }
            }
        }

        void ILogbookReaderObserver.OnStateChanged(LogbookReaderState state, string text, Image stateImage) {
            foreach (ILogbookReaderObserver observer in Observers) {
                observer.OnStateChanged(state, text, stateImage);
            }
        }

        void ILogbookReaderObserver.OnProgressChanged(int maximum, int progressValue) {
            foreach (ILogbookReaderObserver observer in Observers) {
                observer.OnProgressChanged(maximum, progressValue);
            }
        }

        void ILogbookReaderObserver.OnItemRead(ILogbookItem logbookItem) {
            foreach (ILogbookReaderObserver observer in Observers) {
                observer.OnItemRead(logbookItem);
            }
        }
    }
}
