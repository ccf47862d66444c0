using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// One report of the muting watch: whether the state could be read, the state and the time left.
    /// </summary>
    public class MutingAliveEventArgs : EventArgs
    {
        public MutingAliveEventArgs(OperationResult result, MutingState currentMutingState, TimeSpan remainingTime)
        {
            Result = result;
            CurrentMutingState = currentMutingState;
            RemainingTime = remainingTime;
        }

        public OperationResult Result { get; private set; }

        public MutingState CurrentMutingState { get; private set; }

        public TimeSpan RemainingTime { get; private set; }
    }
}
