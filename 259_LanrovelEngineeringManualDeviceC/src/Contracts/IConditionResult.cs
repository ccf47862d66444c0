/*
 * Read-only contract for a check outcome: a title, an optional exception and a pass flag,
 * implemented by ConditionResult.
 */
using System;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts
{
    public interface IConditionResult
    {
        #region  Properties and Indexers

        string DisplayTitle { get; }
        Exception Error { get; }
        bool IsOk { get; }

        #endregion
    }
}
