using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace CommissioningSequence
{
    /// <summary>
    /// Reads a step's monitored parameters of the device over and over while the step is shown and
    /// hands each reading to the handlers registered for it (in no part; written from the steps'
    /// calls).
    /// </summary>
    public class ParameterMonitorComponent
    {
        private readonly Dictionary<IndexId, EventHandler<ParameterResultEventArgs>> handlers = new Dictionary<IndexId, EventHandler<ParameterResultEventArgs>>();
        private readonly Step step;
        private Timer timer;
        private IDevice device;

        public ParameterMonitorComponent(Step step)
        {
            this.step = step;
        }

        /// <summary>Gets or sets the time between two readings.</summary>
        public TimeSpan Interval { get; set; } = TimeSpan.FromMilliseconds(500);

        public void Initialize(IDevice device)
        {
            this.device = device;
        }

        internal void Register(IndexId indexId, EventHandler<ParameterResultEventArgs> handler)
        {
            handlers.TryGetValue(indexId, out var existing);
            handlers[indexId] = existing + handler;
        }

        internal void Start()
        {
            if (device == null || handlers.Count == 0) return;
            Stop();
            timer = new Timer(state => ReadAll(), null, TimeSpan.Zero, Interval);
        }

        internal void Stop()
        {
            timer?.Dispose();
            timer = null;
        }

        /// <summary>One reading of every monitored parameter, handed to its handlers.</summary>
        internal void ReadAll()
        {
            var manager = SystemManager.GetService<IParameterManager>();
            if (manager == null || device == null) return;
            foreach (var entry in handlers.ToList())
            {
                var parameter = manager.GetParameter(device, entry.Key);
                if (parameter == null) continue;
                entry.Value?.Invoke(step, new ParameterResultEventArgs(manager.Read(parameter)));
            }
        }
    }
}
