namespace Lanrovel.Model.Safety
{
    /// <summary>
    /// A safe(r) way to abort an operation. It allows all methods to operate on the data normally
    /// without having to check any flags, except for points where they may want to abort, i.e. after an
    /// expensive operation or looping.
    /// </summary>
    public class CancelationToken
    {
        private bool abort = false;
        private readonly object lockObject = new object();

        /// <summary>Aborts operations that support it.</summary>
        public void Abort()
        {
            // The lock pairs with the one in IsAborted, so a reader on another thread sees the
            // flag once Abort has returned.
            lock(lockObject)
            {
                this.abort = true;
            }
        }

        /// <summary>Query to see if the current operation should be aborted.</summary>
        public bool IsAborted
        {
            get
            {
                lock(lockObject)
                {
                    // Once set, the flag is never cleared, so a token stays aborted for good.
                    return abort;
                }
            }
        }
    }
}
