/*
 * Immutable outcome of one named condition check: a display title, a pass/fail flag and an
 * optional exception, which stays null unless the caller passes one.
 */
using System;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts
{
    public class ConditionResult : IConditionResult
    {
        #region Constructors

        public ConditionResult(string title, bool ok, Exception error = null)
        {
            DisplayTitle = title;
            IsOk = ok;
            Error = error;
        }

        #endregion


        #region  Properties and Indexers

        public string DisplayTitle { get; }

        public Exception Error { get; }

        public bool IsOk { get; }

        #endregion
    }
}
