/*
 * Exposes the transfer-manager service: it hands out new transfer processes and forwards Add,
 * Start, Abort and Terminate calls to them after checking arguments, wrapping each call in enter
 * and leave tracing. The component keeps no transfer state of its own; all state lives in the
 * process instance the caller passes back.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;

namespace Lanrovel.Implementations.DataTransferManager {
  [Component]
  public class DataTransferManagerComponent : IDataTransferManager {
    private readonly ITracing tracing;

    public DataTransferManagerComponent() {
      // One tracing object is fetched per component and shared by all its service calls.
      this.tracing = SystemManager.GetTracing(this);
    }

    /// <summary>
    /// Each call returns a new, empty process, and every other method casts its argument back to
    /// the concrete TransferProcess, so only processes created here are accepted.
    /// </summary>
    public ITransferProcess CreateTransferProcess() {
      this.tracing.EnterService();
      var transferProcess = new TransferProcess();
      this.tracing.LeaveService(transferProcess);
      return transferProcess;
    }

    public void Add(ITransferProcess transferProcess, ITransfer transfer) {
      this.tracing.EnterService(transferProcess, transfer);
      // The checks run after EnterService, so a rejected call is traced on entry but throws before
      // LeaveService is reached.
      if (transferProcess == null) {
        throw new System.ArgumentNullException("transferProcess");
      }

      if (transfer == null) {
        throw new System.ArgumentNullException("transfer");
      }

      ((TransferProcess)transferProcess).Add(transfer);
      this.tracing.LeaveService();
    }

    public void Start(ITransferProcess transferProcess, ITransferMessageHandler messageHandler) {
      this.tracing.EnterService(transferProcess, messageHandler);
      if (transferProcess == null) {
        throw new System.ArgumentNullException("transferProcess");
      }

      if (messageHandler == null) {
        throw new System.ArgumentNullException("messageHandler");
      }

      ((TransferProcess)transferProcess).Start(messageHandler);
      this.tracing.LeaveService();
    }

    public void Abort(ITransferProcess transferProcess) {
      this.tracing.EnterService(transferProcess);
      if (transferProcess == null) {
        throw new System.ArgumentNullException("transferProcess");
      }

      ((TransferProcess)transferProcess).Abort();
      this.tracing.LeaveService();
    }

    public void Terminate(ITransferProcess transferProcess) {
      this.tracing.EnterService(transferProcess);
      if (transferProcess == null) {
        throw new System.ArgumentNullException("transferProcess");
      }

      ((TransferProcess)transferProcess).Terminate();
      this.tracing.LeaveService();
    }
  }
}
