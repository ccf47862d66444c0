/*
 * Holds a precondition change for the PreconditionChanged event of IManualMovementBase; all five
 * fields are readonly and are set once by the constructor.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts
{
    using System;
    public class PreconditionChangedEventArgs : EventArgs
    {
        public readonly IPrecondition ChangedPrecondition;
        public readonly Exception Error;
        public readonly Guid Identifier;
        public readonly bool Result;
        /// <summary>
        /// Several PreconditionType names share one value, so Optional here equals Warning.
        /// </summary>
        public readonly PreconditionType Type;

        public PreconditionChangedEventArgs(Guid id, PreconditionType type, IPrecondition changedPrecondition, bool result, Exception error)
        {
            this.Type = type;
            this.Identifier = id;
            this.Result = result;
            this.ChangedPrecondition = changedPrecondition;
            this.Error = error;
        }
    }
}
