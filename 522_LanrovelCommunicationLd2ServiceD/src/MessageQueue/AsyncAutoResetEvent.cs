/*
 * Async signal that wakes one waiter; a one-slot semaphore holds at most one pending signal, so
 * repeated Set calls before a wait count once.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.MessageQueue {
  public class AsyncAutoResetEvent {
    private readonly SemaphoreSlim semaphore;

    #region Constructors

    public AsyncAutoResetEvent () {
      semaphore = new (0, 1);
    }

    #endregion Constructors

    #region Methods

    public void Set () {
      // Release can still throw SemaphoreFullException if another caller releases between the
      // check and the call; the empty catch drops that.
      try {
        if (semaphore.CurrentCount == 0)
          semaphore.Release ();
      }
      catch {
      }
    }

    public Task<bool> Wait (int timeout) => semaphore.WaitAsync (timeout);

    #endregion Methods
  }
}
