namespace Lanrovel.Implementations.Motor
{
    using System;
    using System.Threading;

    /// <summary>
    /// Serialises access to the motor description index files across threads and processes: the
    /// constructor waits up to the given time for one machine-wide mutex, Dispose releases it.
    /// When the wait times out the caller goes on without holding it.
    /// </summary>
    internal sealed class SingleGlobalInstance : IDisposable
    {
        private const string MutexName = @"Global\Lanrovel.Implementations.Motor.MotorDescriptionIndex";
        private readonly Mutex mutex;
        private bool hasHandle;

        public SingleGlobalInstance(int timeoutMilliseconds)
        {
            mutex = new Mutex(false, MutexName);
            try
            {
                hasHandle = mutex.WaitOne(timeoutMilliseconds < 0 ? Timeout.Infinite : timeoutMilliseconds, false);
            }
            catch (AbandonedMutexException)
            {
                // The previous owner ended without releasing it; the mutex is now held here.
                hasHandle = true;
            }
        }

        public void Dispose()
        {
            if (hasHandle)
            {
                mutex.ReleaseMutex();
                hasHandle = false;
            }
            mutex.Dispose();
        }
    }
}
