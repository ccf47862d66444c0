/*
 * Runs one transfer on its own named thread, which copies the caller's culture, and reports errors
 * and completion back to the owning process. Transfers marked sequential share one static
 * semaphore with a count of one. Across all processes, only one of them executes at a time, while
 * other transfers run alongside.
 */
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;

namespace Lanrovel.Implementations.DataTransferManager {
  internal class TransferWorker {
    private static string semaphoreLock = "semaphoreLock";
    private static Semaphore sequentialSemaphore;

    private readonly ITracing tracing;
    private readonly TransferProcess transferProcess;
    private Thread thread;

    public TransferWorker(ITransfer transfer, TransferProcess transferProcess) {
      this.Transfer = transfer;
      this.transferProcess = transferProcess;
      this.tracing = SystemManager.GetTracing(this);
    }

    public ITransfer Transfer { get; private set; }

    public void Start() {
      this.thread = new Thread(new ThreadStart(this.DoTransfer)) {
        Name = "Transfer", CurrentCulture = Thread.CurrentThread.CurrentCulture, CurrentUICulture = Thread.CurrentThread.CurrentUICulture
      };
      this.thread.Start();
    }

    public static Semaphore SequentialSemaphore {
      get {
        lock (semaphoreLock) {
          if (sequentialSemaphore == null) {
            // The semaphore is created lazily under a static lock, so concurrent first calls all
            // get the same instance.
            sequentialSemaphore = new Semaphore(1, 1);
          }

          return sequentialSemaphore;
        }
      }
    }

    private void DoTransfer() {
      if (this.Transfer == null) {
        return;
      }

      var isSeuential = this.Transfer.IsSequential;
      if (isSeuential) {
        SequentialSemaphore.WaitOne();
      }

      try {
        this.tracing.Info("Executing tranfer: {0}", this.Transfer);
        this.Transfer.Execute(this.transferProcess.MessageHandler);
      }
      catch (System.Exception ex) {
        this.tracing.Exception("Error in transfer!", ex);
        this.transferProcess.NotifyError(this, ex.Message);
      }
      finally {
        // The release sits in finally so that a sequential transfer which throws does not block
        // the next one.
        if (isSeuential) {
          SequentialSemaphore.Release();
        }
      }

      this.tracing.Debug("Transfer finished!");

      this.transferProcess.NotifyFinished(this);
    }

    public void Abort() {
      // Abort only forwards to the transfer and does not touch the thread; the process then joins
      // the thread through Wait.
      this.Transfer.Abort();
    }

    public void Wait(System.TimeSpan time) {
      // A worker whose thread was never started has nothing to wait for or stop.
      if (this.thread == null) {
        return;
      }

      if (!this.thread.IsAlive) {
        return;
      }

      this.thread.Join(time);
    }

    public void Terminate() {
      if (this.thread == null) {
        return;
      }

      if (this.thread.IsAlive) {
        this.thread.Abort();
      }
    }
  }
}
