/*
 * Adapts a Windows Forms timer to the ITimer contract by forwarding the interval, enabled flag,
 * Tick subscriptions and start/stop calls to one private instance.
 */
using System;
using System.Windows.Forms;

using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    internal class TimerWrapper : ITimer
    {
        private readonly Timer _timer = new Timer();

        public int Interval
        {
            get => _timer.Interval;
            set => _timer.Interval = value;
        }

        public bool Enabled
        {
            get => _timer.Enabled;
            set => _timer.Enabled = value;
        }

        /// <summary>
        /// Handlers are attached to the inner timer directly, so the sender they receive is that
        /// Timer, not this wrapper.
        /// </summary>
        public event EventHandler Tick
        {
            add
            {
                _timer.Tick += value;
            }
            remove
            {
                _timer.Tick -= value;
            }
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }
    }
}
