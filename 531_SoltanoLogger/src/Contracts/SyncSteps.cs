namespace Soltano.Logger.Contracts
{
    /// <summary>
    /// Steps of a lock or event that ISoltanoLog.Sync writes to the log.
    /// </summary>
    public enum SyncSteps
    {
        Trying,
        AttemptingToEnter,
        Entered,
        Leaving,
        Left,
        Set,
        Waiting,
        WaitEnded,
        WaitStart,
        WaitStop,
        WaitResStart,
        WaitResStop,
        TimeoutWaitingRes,
        TimeoutResAccepted,
        ManagedNeopRetry,
        ManagedNeopEnter,
        ManagedNeopLeave,
        GciKeepAlive,
    }

    /// <summary>
    /// Short names of the lock steps: waiting for, holding and releasing a lock.
    /// </summary>
    public static class Step
    {
        public const SyncSteps Wai = SyncSteps.AttemptingToEnter;
        public const SyncSteps Loc = SyncSteps.Entered;
        public const SyncSteps Rel = SyncSteps.Left;
    }
}
