/*
 * Runs a set of transfers in parallel, one worker thread per transfer, and reports to a message
 * handler. transferWorkers keeps every added transfer, while activeWorkers holds only those still
 * running. Transfers must be added before Start, which suspends data change on the communication
 * service; data change is resumed when the last worker reports back, or on Abort or Terminate.
 * Workers call NotifyError and NotifyFinished from their own threads, so activeWorkers is guarded
 * by its own lock.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;

namespace Lanrovel.Implementations.DataTransferManager {
  internal class TransferProcess : ITransferProcess {
    private readonly List<TransferWorker> activeWorkers = new List<TransferWorker>();
    private readonly List<TransferWorker> transferWorkers = new List<TransferWorker>();
    private ICommunication communication;

    [Dependency]
    public ICommunication Communication {
      get {
        // If nothing has set the service, it is injected on first read, so a process created with
        // new still reaches the communication service.
        if (this.communication == null) {
          SystemManager.InjectServices(this);
        }

        return this.communication;
      }

      set => this.communication = value;
    }

    public ReadOnlyCollection<ITransfer> Transfers {
      get {
        var transfersList = new List<ITransfer>(this.transferWorkers.Count);
        foreach (var transfer in this.transferWorkers) {
          transfersList.Add(transfer.Transfer);
        }

        return new ReadOnlyCollection<ITransfer>(transfersList);
      }
    }

    /// <summary>
    /// Becomes true when Start fills activeWorkers, and false again once every worker has reported
    /// finished or Terminate clears the list.
    /// </summary>
    public bool IsRunning => this.activeWorkers.Count > 0;

    /// <summary>
    /// An empty process counts as successful, and so does one whose transfers all reached Successful.
    /// </summary>
    public bool Successful {
      get {
        lock (this.transferWorkers) {
          foreach (var transfer in this.transferWorkers) {
            if (transfer.Transfer.State != TransferState.Successful) {
              return false;
            }
          }
        }

        return true;
      }
    }

    public ITransferMessageHandler MessageHandler { get; private set; }

    public void Add(ITransfer transfer) {
      if (this.IsRunning) {
        throw new System.InvalidOperationException("Transfer already running!");
      }

      lock (this.transferWorkers) {
        this.transferWorkers.Add(new TransferWorker(transfer, this));
      }
    }

    /// <summary>
    /// Every worker is added to activeWorkers before the first thread starts, so a fast transfer cannot
    /// finish and remove itself before it is added, nor empty the list while others are still to come.
    /// </summary>
    public void Start(ITransferMessageHandler messageHandler) {
      if (this.IsRunning) {
        throw new System.InvalidOperationException("Transfer already running!");
      }

      // Starting an empty process stores no handler, does not suspend data change and leads to no
      // finished notification.
      if (this.transferWorkers.Count == 0) {
        return;
      }

      this.MessageHandler = messageHandler;
      this.Communication.SuspendDataChange();

      lock (this.transferWorkers) {
        foreach (var worker in this.transferWorkers) {
          lock (this.activeWorkers) {
            this.activeWorkers.Add(worker);
          }
        }

        foreach (var worker in this.transferWorkers) {
          worker.Start();
        }
      }
    }

    public void Abort() {
      this.MessageHandler.NotifyAborting(this);
      // Ten seconds is one budget shared by the waits on all workers, not a timeout per worker.
      var timeout = new TimeSpan(0, 0, 0, 10);
      var time = DateTime.Now;

      // The copy lets the waits below run outside the lock, because finishing workers take the
      // same lock in NotifyFinished to remove themselves.
      var copiedWorkers = new List<TransferWorker>();

      lock (this.activeWorkers) {
        copiedWorkers.AddRange(this.activeWorkers);

        foreach (var worker in this.activeWorkers) {
          worker.Abort();
        }
      }

      while (copiedWorkers.Count > 0) {
        var span = timeout - (DateTime.Now - time);
        // Once the budget is spent, each wait still gets one second; for example, after 9.5
        // seconds the remaining 0.5 seconds has a Seconds value of 0, so the Join waits one
        // second.
        if (span.Seconds < 1) {
          span = new TimeSpan(0, 0, 0, 1);
        }

        copiedWorkers[0].Wait(span);
        copiedWorkers.RemoveAt(0);
      }

      this.Communication.ResumeDataChange();
    }

    public void Terminate() {
      lock (this.activeWorkers) {
        foreach (var worker in this.activeWorkers) {
          worker.Terminate();
        }

        this.activeWorkers.Clear();
      }

      this.Communication.ResumeDataChange();
    }

    public void NotifyError(TransferWorker worker, string message) {
      if (this.MessageHandler != null) {
        this.MessageHandler.NotifyError(worker.Transfer, message);
      }
    }

    public void NotifyFinished(TransferWorker worker) {
      bool processFinished;
      lock (this.activeWorkers) {
        // The count is read under the same lock as the removal, so the worker whose removal
        // empties the list is the one that resumes data change and reports the process finished.
        this.activeWorkers.Remove(worker);
        processFinished = this.activeWorkers.Count == 0;
      }

      if (this.MessageHandler != null) {
        this.MessageHandler.NotifyFinished(worker.Transfer);
      }

      if (!processFinished) {
        return;
      }

      this.Communication.ResumeDataChange();
      if (this.MessageHandler != null) {
        this.MessageHandler.NotifyProcessFinished(this);
      }
    }
  }
}
