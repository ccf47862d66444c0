/*
 * Carries the full current result set for one precondition type: IsRunCondition is true for
 * running conditions and false for control conditions.
 */
using System;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments
{
    /// <summary>
    /// Gesamtupdate aller HMI-Conditions.
    /// </summary>
    public class PreconditionsChangedEventArguments : EventArgs
    {
        public readonly bool IsRunCondition;
        public readonly IConditionResult[] Results;

        public PreconditionsChangedEventArguments(bool isRunCondition, IConditionResult[] results)
        {
            this.IsRunCondition = isRunCondition;
            // A null array becomes empty, so handlers can enumerate Results without a null check.
            this.Results = results ?? Array.Empty<IConditionResult>();
        }
    }
}
