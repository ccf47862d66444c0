using Lanrovel.Safety.Events;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Prism.Events;
using System;
using System.Diagnostics;
using System.Timers;

namespace Lanrovel.Safety.PasswordManager
{
    /// <summary>
    /// Component for managing of passwords.
    /// </summary>
    public class PasswordManagerComponent : IPasswordManager, IDisposable
    {
        private readonly System.Timers.Timer passwordTimer = new System.Timers.Timer();
        private PasswordHash activePassword;
        private readonly TimeSpan passwordTimeoutInterval = new TimeSpan(0, 30, 0);

        /// <summary>
        /// Occurs when the active password is changed.
        /// </summary>
        public event EventHandler<LogOnEventArgs> LogOnStatusChanged;

        public PasswordHash CalculatePasswordHash(string password)
        {
            return new PasswordHash(password);
        }

        #region IPasswordManager Members

        /// <summary>
        /// Gets or sets the active password if set, otherwise null.
        /// </summary>
        /// <remarks>
        /// Immediately after startup of SafetyAssist is no password active.
        /// If a password is successfully verified ActivePassword is set until
        /// the lease timeout expires with no valid password verification.
        /// Every time a password verification succeeds the lease is restarted.
        /// </remarks>
        public PasswordHash ActivePassword
        {
            get
            {
                if (PasswordExpired)
                {
                    return null;
                }
                return activePassword;
            }
            private set
            {
                activePassword = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the password has timed out.
        /// </summary>
        public bool PasswordExpired { get; private set; } = true;

        /// <summary>
        /// Gets or sets the password set time.
        /// </summary>
        public Stopwatch PasswordSetStopwatch { get; private set; } = new Stopwatch();

        #endregion

        public PasswordManagerComponent(IEventAggregator eventAggregator)
        {
            passwordTimer.Interval = passwordTimeoutInterval.TotalMilliseconds;
            passwordTimer.Elapsed += passwordTimer_Elapsed;

            eventAggregator?.GetEvent<ConnectionStateChangedEvent>()?.Subscribe(ConnectionStateChanged);
        }

        /// <summary>
        /// Start the timer with the given password.
        /// </summary>
        /// <param name="password">passord to be activated.</param>
        public void StartTimer(PasswordHash password)
        {
            passwordTimer.Stop();
            passwordTimer.Start();
            ActivePassword = password;

            if (PasswordSetStopwatch is not null && !PasswordSetStopwatch.IsRunning)
            {
                PasswordSetStopwatch.Start();
            }
            PasswordExpired = false;
            FireLoginStatusChanged();
        }

        private void FireLoginStatusChanged()
        {
            LogOnStatusChanged?.Invoke(this, new LogOnEventArgs() { UserLoggedIn = !PasswordExpired });
        }

        /// <summary>
        /// Stop and initialize the timer.
        /// </summary>
        public void StopTimer()
        {
            passwordTimer.Stop();

            if (PasswordSetStopwatch is not null)
            {
                PasswordSetStopwatch.Reset();
            }

            PasswordExpired = true;
            activePassword = null;
            FireLoginStatusChanged();
        }

        /// <summary>
        /// resume the time with given start time and password
        /// </summary>
        /// <param name="passwordSetStopwatch">start time.</param>
        /// <param name="password">password to be activated.</param>
        public void ResumeTimer(Stopwatch passwordSetStopwatch, PasswordHash password)
        {
            if (passwordSetStopwatch is not null)
            {
                PasswordSetStopwatch = passwordSetStopwatch;

                var timeSpan = passwordSetStopwatch.Elapsed;
                if (timeSpan > new TimeSpan(0, 0, 0))
                {
                    if (timeSpan >= passwordTimeoutInterval)
                    {
                        PasswordExpired = true;
                        activePassword = null;
                        ResetTimerToDefault();
                        return;
                    }

                    var remainingTimeSpan = passwordTimeoutInterval - timeSpan;
                    passwordTimer.Interval = remainingTimeSpan.TotalMilliseconds;
                    StartTimer(password);
                }   
            }
        }

        /// <summary>
        /// Resets the password timer interval to default value.
        /// </summary>
        public void ResetTimerToDefault()
        {
            passwordTimer.Interval = passwordTimeoutInterval.TotalMilliseconds;
            if (PasswordSetStopwatch is not null)
            {
                PasswordSetStopwatch.Reset();
            }
        }

        private void passwordTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            StopTimer();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose managed resources...
                passwordTimer.Close();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void ConnectionStateChanged(ConnectionState connectionState)
        {
            StopTimer();
        }
    }
}
