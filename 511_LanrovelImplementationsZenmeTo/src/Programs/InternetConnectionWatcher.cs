/*
 * Polls the Windows internet connection state through a native WinINet call every five seconds. It
 * raises an event whenever any field of the new snapshot differs from the last one. Enabling the
 * watcher captures a baseline snapshot before starting the timer, so the first tick compares
 * against it. The Elapsed handler serializes ticks with a lock on the timer, and the static
 * snapshot method can also be called on its own for a one-off check.
 */
using System;
using System.Text;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    internal class InternetConnectionWatcher : IDisposable
    {
        private InternetConnectionState currentState;
        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so subscribers to the change event run off
        /// the creating thread.
        /// </summary>
        private readonly Timer timer = new Timer();

        public InternetConnectionWatcher()
        {
            // The interval is in milliseconds, so 5000 means one poll every five seconds,
            // repeating because AutoReset is true.
            this.timer.Interval = 5000;
            this.timer.AutoReset = true;
            this.timer.Elapsed += this.timer_Tick;
        }

        public InternetConnectionWatcher(bool enabled) : this()
        {
            this.Enabled = enabled;
        }

        public bool Enabled
        {
            get { return this.timer.Enabled; }
            // Setting true refreshes the baseline before the timer starts, while setting false
            // keeps the last snapshot.
            set
            {
                if (value)
                {
                    this.currentState = InternetConnectionWatcher.GetInternetConnectionState();
                }
                this.timer.Enabled = value;
            }
        }

        /// <summary>
        /// Value snapshot of the connection flags; equality and hash code cover all eight
        /// properties so two polls can be compared field by field.
        /// </summary>
        public class InternetConnectionState
        {
            /// <summary>
            /// The character capacity used both for the StringBuilder and as the buffer length
            /// passed to the native call.
            /// </summary>
            internal const int DestinationBufferLength = 1024;

            public string Name { get; internal set; }
            public bool Online { get; internal set; }
            public bool Configured { get; internal set; }
            public bool ModemConnection { get; internal set; }
            public bool Lan { get; internal set; }
            public bool ProxyConnection { get; internal set; }
            public bool RasInstalled { get; internal set; }
            public bool Offline { get; internal set; }

            public bool Equals(InternetConnectionState other)
            {
                if (other == null) return false;
                if (ReferenceEquals(this, other)) return true;
                return Equals(other.Name, this.Name) && other.Online.Equals(this.Online) && other.Configured.Equals(this.Configured) && other.ModemConnection.Equals(this.ModemConnection) && other.Lan.Equals(this.Lan) && other.ProxyConnection.Equals(this.ProxyConnection) && other.RasInstalled.Equals(this.RasInstalled) && other.Offline.Equals(this.Offline);
            }

            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                if (ReferenceEquals(this, obj)) return true;
                // Requires an exact type match, so an instance of a derived type never equals a
                // base instance.
                if (obj.GetType() != typeof(InternetConnectionState)) return false;
                return Equals((InternetConnectionState)obj);
            }

            public override int GetHashCode()
            {
                // Combines the fields with the multiply-by-397-and-XOR pattern; unchecked lets the
                // multiplication wrap on overflow instead of throwing.
                unchecked
                {
                    var result = (this.Name != null ? this.Name.GetHashCode() : 0);
                    result = (result * 397) ^ this.Online.GetHashCode();
                    result = (result * 397) ^ this.Configured.GetHashCode();
                    result = (result * 397) ^ this.ModemConnection.GetHashCode();
                    result = (result * 397) ^ this.Lan.GetHashCode();
                    result = (result * 397) ^ this.ProxyConnection.GetHashCode();
                    result = (result * 397) ^ this.RasInstalled.GetHashCode();
                    result = (result * 397) ^ this.Offline.GetHashCode();
                    return result;
                }
            }
        }

        public static InternetConnectionState GetInternetConnectionState()
        {
            InternetConnectionState state = new InternetConnectionState();
            StringBuilder destinationBuffer = new StringBuilder(InternetConnectionState.DestinationBufferLength);
            int connectionDescription;
            // A nonzero return means online; the name buffer is filled by the same call.
            state.Online = NativeMethods.InternetGetConnectedStateEx(out connectionDescription,
                                                                     destinationBuffer,
                                                                     InternetConnectionState.DestinationBufferLength, 0) != 0;
            state.Name = destinationBuffer.ToString();
            // Each flag is true when its mask bit is set in the returned description word.
            state.Configured = (connectionDescription & NativeMethods.InternetConnectionConfigured) > 0;
            state.Lan = (connectionDescription & NativeMethods.InternetConnectionLan) > 0;
            state.ModemConnection = (connectionDescription & NativeMethods.InternetConnectionModem) > 0;
            state.Offline = (connectionDescription & NativeMethods.InternetConnectionOffline) > 0;
            state.ProxyConnection = (connectionDescription & NativeMethods.InternetConnectionProxy) > 0;
            state.RasInstalled = (connectionDescription & NativeMethods.InternetRasInstalled) > 0;

            return state;
        }

        public event EventHandler<StateChangedEventArgs> InternetConnectionStateChanged;

        private void timer_Tick(object sender, EventArgs e)
        {
            // The lock stops two overlapping ticks from both seeing the old state and raising the
            // same change twice.
            lock(this.timer)
            {
                InternetConnectionState newState = GetInternetConnectionState();
                // currentState is the baseline captured when the watcher was enabled, or the last
                // changed snapshot.
                if (!this.currentState.Equals(newState))
                {
                    this.currentState = newState;
                    if (InternetConnectionStateChanged != null)
                    {
                        this.InternetConnectionStateChanged(this, new StateChangedEventArgs(this.currentState));
                    }
                }
            }
        }

        /// <summary>
        /// Stops and disposes the timer; event subscribers are not removed.
        /// </summary>
        public void Dispose()
        {
            if (this.timer != null)
            {
                this.timer.Enabled = false;
                this.timer.Dispose();
            }
        }
    }

    /// <summary>
    /// Carries the new snapshot, which is also the watcher's current state at the moment the event
    /// is raised.
    /// </summary>
    internal class StateChangedEventArgs : EventArgs
    {
        public InternetConnectionWatcher.InternetConnectionState State { get; private set; }

        public StateChangedEventArgs(InternetConnectionWatcher.InternetConnectionState state)
        {
            this.State = state;
        }
    }
}
