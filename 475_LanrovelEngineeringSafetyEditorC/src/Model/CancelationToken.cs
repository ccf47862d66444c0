/*
 * Thread-safe abort flag: one thread calls Abort, others poll IsAborted, both under the same lock,
 * and nothing ever clears the flag again.
 */
using System;

namespace Lanrovel.Engineering.SafetyEditor.Contracts.Model
{
  public class CancelationToken
  {
    private readonly object lockObject = new Object();
    private Boolean abort;

    public void Abort()
    {
      lock (this.lockObject)
      {
        this.abort = true;
      }
    }

    public Boolean IsAborted
    {
      get
      {
        lock (this.lockObject)
        {
          return this.abort;
        }
      }
    }
  }
}
