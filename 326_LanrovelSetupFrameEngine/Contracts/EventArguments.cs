/*
 * Holds the event argument types that the setup controller's events carry to its front ends. Each
 * type takes its data in the constructor and exposes it read-only, except the extra progress
 * fields, which stay settable.
 */
using System;

namespace Lanrovel.Setup.Frame.Contracts.EventArguments
{
    public class InitializedEventArgs : EventArgs
    {
    }

    public class LicenceChangedEventArgs : EventArgs
    {
        public LicenceChangedEventArgs(License.ILicenseInfo license)
        {
            this.License = license;
        }

        public License.ILicenseInfo License { get; }
    }

    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(LogEntry entry)
        {
            this.Entry = entry;
        }

        public LogEntry Entry { get; }
    }

    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int progressValue, string progressInfo)
        {
            this.ProgressValue = progressValue;
            this.ProgressInfo = progressInfo;
        }

        /// <summary>
        /// Only ProgressValue and ProgressInfo come from the constructor; these four start at
        /// false, 0 or null until a caller sets them.
        /// </summary>
        public bool AllDone { get; set; }

        public bool IsSuccess { get; set; }

        public int PackageProgress { get; set; }

        public string CurrentPackageName { get; set; }

        /// <summary>
        /// TotalProgress here and Error in ControllerErrorEventArgs are second names that read the
        /// constructor's value, so they always match ProgressValue and Exception.
        /// </summary>
        public int TotalProgress => this.ProgressValue;

        public string ProgressInfo { get; }

        public int ProgressValue { get; }
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(ControllerState state)
        {
            this.State = state;
        }

        public ControllerState State { get; }
    }

    public class ControllerErrorEventArgs : EventArgs
    {
        public ControllerErrorEventArgs(Exception exception)
        {
            this.Exception = exception;
        }

        public Exception Exception { get; }

        public Exception Error => this.Exception;
    }
}
