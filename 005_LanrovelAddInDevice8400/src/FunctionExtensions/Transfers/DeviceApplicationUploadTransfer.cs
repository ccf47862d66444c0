namespace Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers
{
  using System;
  using System.Collections.Generic;
  using Lanrovel.Engineering;
  using Engineering.DataTransferManager.Contracts.Model;
  using Engineering.Device.Contracts.Services;
  using Engineering.GciManager.Contracts.Model;
  using Engineering.GciManager.Contracts.Services;
  using Engineering.Parameter.Contracts.Model;
  using Engineering.ParameterSetTransfer.Contracts.Strategies;
  using Engineering.ParameterSetTransfer.Contracts.SystemFacade;
  using Engineering.Password.Contracts.Services;
  using Engineering.SafetyEditor.Contracts.Model;
  using Engineering.SafetyEditor.Contracts.Services;
  using Model.Device;

  /// <summary>
  /// Transfer the parameter set and safety data from a connected device.
  /// </summary>
  public class DeviceApplicationUploadTransfer : ITransfer, IParameterSetTransferNotification
  {
    #region Members

    // Local members
    private CancelationToken safetyCancelationToken;

    #endregion

    #region Constructor / Destructor

    /// <summary>
    /// Initialize a new instance of the class <see cref="DeviceApplicationUploadTransfer"/>.
    /// </summary>
    /// <param name="device">The device.</param>
    public DeviceApplicationUploadTransfer(IDevice device)
    {
      this.Device = device;
    }

    #endregion
    #region ITransfer Members

    /// <summary>
    /// Gets the device associated with the transfer.
    /// </summary>
    public IDevice Device { get; }

    /// <summary>
    /// Gets the state of the transfer execution.
    /// </summary>
    public TransferState State { get; private set; }

    /// <summary>
    /// Gets whether the transfer must be executed sequentially or not.
    /// </summary>
    public bool IsSequential { get; }

    /// <summary>
    /// Gets the uploaded parameter values.
    /// </summary>
    public IEnumerable<IParameterValue> ParameterValues { get; private set; }

    /// <summary>
    /// Gets or Sets the safety data of the device.
    /// </summary>
    public ISafetyData SafetyData { get; private set; }

    /// <summary>
    /// Gets or Sets the export options which includes the selected items to be exported.
    /// </summary>
    public Export.WriteDeviceApplicationFileOptions ExportOptions { get; set; }

    /// <summary>
    /// Gets or Sets the message handler.
    /// </summary>
    private ITransferMessageHandler MessageHandler { get; set; }

    /// <summary>
    /// Gets or Sets if the operation is aborted.
    /// </summary>
    private bool IsAborted { get; set; }

    /// <summary>
    /// Gets or Sets parameter upload status.
    /// </summary>
    private bool HasUploadErrors { get; set; }

    /// <summary>
    /// Gets or Sets the uploader to read back all active params from the device.
    /// </summary>
    private IParameterSetUpload ParameterSetUploadStrategy { get; set; }

    /// <summary>
    /// Executes the transfer.
    /// </summary>
    /// <param name="messageHandler">The message handler.</param>
    public void Execute(ITransferMessageHandler messageHandler)
    {
      // Every run resets state, results and the abort flag, so one instance can run more than
      // once.
      this.MessageHandler = messageHandler;
      this.State = TransferState.Running;
      this.IsAborted = false;
      this.HasUploadErrors = false;
      this.ParameterValues = null;
      this.SafetyData = null;

      try
      {
        IPasswordManager passwordManager = SystemManager.GetService<IPasswordManager>();
        // A password protected device is refused before any progress is reported.
        if (passwordManager.HasPasswordFunctionality(this.Device) && passwordManager.IsProtected(this.Device))
        {
          throw new Exception(Strings.UploadErrorDeviceProtected);
        }

        messageHandler.NotifyProgress(this, 5, 100, null);
        if (this.IsAborted)
        {
          throw new TransferAbortedException();
        }

        // Get the parameter set upload strategy
        var deviceStrategyManager = SystemManager.GetService<IDeviceStrategyManager>();
        this.ParameterSetUploadStrategy = deviceStrategyManager.GetStrategy<IParameterSetUpload>(this.Device);

        if (this.ParameterSetUploadStrategy == null || !this.ParameterSetUploadStrategy.HasParameterSetUpload)
        {
          throw new Exception(Strings.UploadErrorNoStrategy);
        }

        this.ParameterValues = this.ParameterSetUploadStrategy.UploadParameterSet(this);
        // The reference is dropped right after the upload so a later Abort cannot reach a finished
        // strategy.
        this.ParameterSetUploadStrategy = null;

        // Errors reported during the upload through NotifyError are only acted on here, after the
        // upload returns.
        if (this.HasUploadErrors)
        {
          throw new Exception(Strings.ParameterSetUploadFailed);
        }

        if (this.IsAborted)
        {
          throw new TransferAbortedException();
        }

        messageHandler.NotifyProgress(this, 70, 100, null);
        if (this.IsAborted)
        {
          throw new TransferAbortedException();
        }

        // Safety data is read only when its files exist on the device and a safety option is
        // parameterized; its absence does not fail the transfer.
        if (this.CheckIfSafetyDataExists(messageHandler))
        {
          ISafetyManager safetyManager = SystemManager.GetService<ISafetyManager>();
          if (safetyManager.HasParameterisedSafetyOption(this.Device, Engineering.PackageManagement.Contracts.Model.HostApplication.EngSW))
          {
            // A fresh token for each run lets Abort cancel the safety upload, and the finally
            // block drops it again.
            this.safetyCancelationToken = new Engineering.SafetyEditor.Contracts.Model.CancelationToken();
            this.SafetyData = safetyManager.UploadSafetyData(this.Device, this.safetyCancelationToken);
            if (this.SafetyData == null)
            {
              messageHandler.NotifyError(this, Strings.SafetyDataNotPresent);
            }
          }
        }

        messageHandler.NotifyProgress(this, 100, 100, null);
        if (this.IsAborted)
        {
          throw new TransferAbortedException();
        }

        this.State = TransferState.Successful;
      }
      catch (TransferAbortedException)
      {
        this.State = TransferState.Aborted;
      }
      catch (Exception ex)
      {
        this.State = TransferState.Failed;
        messageHandler.NotifyError(this, ex.Message);
      }
      finally
      {
        this.safetyCancelationToken = null;
      }

      // The finish notice is always sent, whatever the final state.
      messageHandler.NotifyFinished(this);
      this.MessageHandler = null;
    }

    private bool CheckIfSafetyDataExists(ITransferMessageHandler messageHandler)
    {
      IGciManager gciManager = SystemManager.GetService<IGciManager>();
      IGciConnection gciConnection = gciManager.GetGciConnection(this.Device);

      if (gciConnection == null)
      {
        return false;
      }

      try
      {
        // Both the password file and the parameter file must be present, or the device is treated
        // as having no safety data.
        if (gciManager.GetFileSize(gciConnection, "Device:\\NVM\\safety\\SafePWD.pwd") == null)
        {
          messageHandler.NotifyMessage(this, Strings.NoSafetyDataPresent, false);
          return false;
        }

        if (gciManager.GetFileSize(gciConnection, "Device:\\NVM\\safety\\SafePar.ssf") == null)
        {
          messageHandler.NotifyMessage(this, Strings.NoSafetyDataPresent, false);
          return false;
        }
      }
      catch (Exception)
      {
        return false;
      }
      finally
      {
        // The connection is closed in every case, including when a check fails or throws.
        gciManager.CloseConnection(gciConnection);
      }

      return true;
    }

    /// <summary>
    /// Aborts the transfer.
    /// </summary>
    public void Abort()
    {
      this.IsAborted = true;
      this.safetyCancelationToken?.Abort();
      this.ParameterSetUploadStrategy?.Abort();
    }

    #endregion
    #region IParameterSetTransferNotification Members

    /// <summary>
    /// Notification from the parameter set transfer strategy that progress has been made.
    /// </summary>
    /// <param name="current">The current progress value.</param>
    /// <param name="max">The max progress value.</param>
    /// <param name="message">The current progress message.</param>
    public void NotifyProgress(int current, int max, string message)
    {
      // Maps the strategy's progress into the 5–70 band between the fixed steps, for example 50 of
      // 100 gives 37; a max of 0 throws.
      int max2 = ((current * 65) / max) + 5;
      this.MessageHandler?.NotifyProgress(this, max2, 100, message);
    }

    /// <summary>
    /// Notification from the parameter set transfer strategy that an error has occurred.
    /// </summary>
    /// <param name="transferError">The error object.</param>
    public void NotifyError(object transferError)
    {
      this.NotifyErrorPrivate(transferError, true);
    }

    /// <summary>
    /// Notification from the parameter set transfer strategy that a parameter has a specific error.
    /// </summary>
    /// <param name="parameterResult">The result object.</param>
    public void NotifyError(IParameterResult parameterResult)
    {
      bool registerError = true;

      // On read parameter errors, communication status meaningless codes which are not setting codes, must not mark the upload as failed
      if (parameterResult?.Parameter != null)
      {
        var cp = parameterResult.Parameter as ICodeParameter;
        // Codes 15000–15999 that are not settings are reported without marking the upload failed.
        if (cp != null && cp.Code >= 15000 && cp.Code <= 15999 && !cp.Attributes.IsSetting())
        {
          registerError = false;
        }
      }

      object transferError = parameterResult?.Error;
      if (parameterResult?.Parameter != null)
      {
        // The parameter id goes in front of the message so the error can be traced to its
        // parameter.
        transferError = $"{parameterResult.Parameter.Id.IdString}: {parameterResult.Error}";
      }

      this.NotifyErrorPrivate(transferError, registerError);
    }

    private void NotifyErrorPrivate(object transferError, bool registerError)
    {
      if (registerError)
      {
        this.HasUploadErrors = true;
      }

      if (transferError != null)
      {
        this.MessageHandler?.NotifyError(this, transferError.ToString());
      }
      else
      {
        // A null error still sends a notice, with an empty text.
        this.MessageHandler?.NotifyError(this, string.Empty);
      }
    }

    #endregion
  }
}
