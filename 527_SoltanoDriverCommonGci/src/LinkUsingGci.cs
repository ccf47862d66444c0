/*
 * Drives a GCI protocol session for a link: it connects, runs an optional background keep-alive,
 * and serves single and batched parameter reads and writes, with device-specific limits. Every
 * call into the ProtocolGci instance is serialized by one monitor, so user calls and keep-alive
 * frames never interleave. Each read or write that hits a connection error reconnects the bus
 * while still holding that monitor and retries once. GetDeviceType must run before the batched
 * calls and SetGciPropertiesByDeviceInfo can use DeviceInfo, and it also fills the IdParameters
 * cache that ReadParameter serves first.
 */
namespace Soltano.Driver.Common.Gci
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading;
  using Soltano.Logger.Contracts;
  using Soltano.Driver.Contracts;
  using Soltano.Protocol.Gci;

  /// <summary>
  /// Base for links that speak GCI; derived classes call ConnectGci and DisconnectGci around a
  /// session and inherit the overridden parameter access methods.
  /// </summary>
  public abstract class LinkUsingGci : LinkCommon
  {
    /// <summary>
    /// Created once per link in the constructor and never replaced, so reconnects reuse the same
    /// protocol object.
    /// </summary>
    private readonly ProtocolGci _protocolGci;

    // GCI KeepAlive
    protected bool StopKeepAliveThread;
    /// <summary>
    /// Set only from configuration in StartGciKeepAlive; DisconnectGci reads it to decide whether a
    /// keep-alive thread exists to stop.
    /// </summary>
    protected bool UseGciKeepAlive;
    /// <summary>
    /// Keep-alive period in milliseconds, used both as the wait timeout and, doubled, as the join
    /// timeout on disconnect.
    /// </summary>
    protected int KeepAliveInterval;
    /// <summary>
    /// Used when the "GciKeepAliveCycle" setting is absent: one keep-alive every 5 seconds.
    /// </summary>
    private const int KeepAliveIntervalDefault = 5000; // ms
    /// <summary>
    /// Keep-alive is enabled only when the "UseGciKeepAlive" setting equals 1, so this default of 0
    /// leaves it off.
    /// </summary>
    private const int UseGciKeepAliveDefault = 0;
    /// <summary>
    /// Holds the thread started by StartGciKeepAlive; it is null until keep-alive has been enabled
    /// once.
    /// </summary>
    private Thread KeepAliveThread { get; set; }
    // ReSharper disable once InconsistentNaming
    protected GciProperties GciProperties { get; set; } = new GciProperties();
    // GCI access synchronization
    protected AutoResetEvent TxEvent = new AutoResetEvent (true);
    /// <summary>
    /// Guards every call into _protocolGci; Monitor is reentrant, so a call made on the same thread
    /// while it is held does not block.
    /// </summary>
    private readonly object _gciAccLock = new object ();
    /// <summary>
    /// Wrapping byte counter (255 + 1 gives 0) used only as a tag so the attempt, entered and left
    /// sync log entries of one lock use can be paired.
    /// </summary>
    private byte _gciAccLockCnt;

    /// <summary>
    /// Adds the GCI log category to the caller's mask before the base stores it, so the protocol
    /// object gets the widened this.LogMask.
    /// </summary>
    protected LinkUsingGci (DriverCommon driverParent, Dictionary<string, string> configData, ISoltanoLog log,
      LogCat logMask) : base (driverParent, configData, log, logMask | LogCat.Gci)
    {
      // Shares this link, its configuration and its log with the protocol layer; LinkId is set
      // again on each connect.
      this._protocolGci = new ProtocolGci (this, configData, log, this.LogMask);
    }

    /// <summary>
    /// Connects with argument 0 instead of an explicit segment size and service set, and otherwise
    /// follows the same sequence as the public overload.
    /// </summary>
    protected DriverResult ConnectGci ()
    {
      this.Log.RNeop?.Neop ("enter", this.Id, LogMask);
      this.DisconnectPending = false;
      this._protocolGci.LinkId = this.Id;
      DriverResult connResult;
      // Taken before the lock so the same tag marks the attempt, entry and exit log lines of this
      // call.
      byte gciAccLockCnt = (byte) (++this._gciAccLockCnt);
      this.Log.RSync?.Sync (SyncSteps.AttemptingToEnter, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
      lock (this._gciAccLock)
      {
        this.Log.RSync?.Sync (SyncSteps.Entered, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
        // Runs under _gciAccLock so a keep-alive from an earlier session cannot interleave with
        // the connect exchange.
        connResult = this._protocolGci.Connect (0);
      }
      this.Log.RSync?.Sync (SyncSteps.Left, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
      // On failure GciProperties falls back to a default instance, so stale values from an earlier
      // session are not kept, and keep-alive is not started.
      if (connResult.Failed)
      {
        this.GciProperties = new GciProperties ();
        this.Log.ROn?.Abort ("GCI connect failed", this.Id, connResult.ErrorCode, LogMask);
        return connResult;
      }
      // Copies the segment size and service set the protocol holds after connecting;
      // SetGciPropertiesByDeviceInfo changes them afterwards, so it has to run after this line.
      this.GciProperties = new GciProperties (this._protocolGci.SegmSize, this._protocolGci.SuppSvc);
      // Keep-alive starts only after a successful connect, and the setting is read again on each
      // connect.
      this.StartGciKeepAlive ();
      this.Log.RNeop?.Neop ("leave", this.Id, connResult.ErrorCode, LogMask);
      return connResult;
    }

    /// <summary>
    /// Virtual so derived links can release their own resources; the base only disposes the current
    /// TxEvent.
    /// </summary>
    protected virtual void DisposeGci()
    {
      this.TxEvent.Dispose();
    }

    /// <summary>
    /// Public connect that passes the link id, requested segment size and supported services to the
    /// protocol; success or failure handling matches the parameterless overload.
    /// </summary>
    public DriverResult ConnectGci(uint segmSize, SupportedServices suppSvc)
    {
      this.Log.RStd?.Std("enter", this.Id, segmSize, suppSvc.ToString(), this.LogMask);
      this.DisconnectPending = false;
      this._protocolGci.LinkId = this.Id;
      DriverResult connResult;
      byte gciAccLockCnt = (byte)(++this._gciAccLockCnt);
      this.Log.RSync?.Sync(SyncSteps.AttemptingToEnter, "_gciAccLock", this._gciAccLock.GetHashCode(), gciAccLockCnt);
      lock (this._gciAccLock)
      {
        this.Log.RSync?.Sync(SyncSteps.Entered, "_gciAccLock", this._gciAccLock.GetHashCode(), gciAccLockCnt);
        connResult = this._protocolGci.Connect(this.Id, segmSize, suppSvc);
      }
      this.Log.RSync?.Sync(SyncSteps.Left, "_gciAccLock", this._gciAccLock.GetHashCode(), gciAccLockCnt);
      if (connResult.Failed)
      {
        this.GciProperties = new GciProperties();
        this.Log.ROn?.Abort("GCI connect failed", this.Id, connResult.ErrorCode, LogMask);
        return connResult;
      }
      this.GciProperties = new GciProperties(this._protocolGci.SegmSize, this._protocolGci.SuppSvc);
      this.StartGciKeepAlive();
      this.Log.RStd?.Std("leave", this.Id, connResult.ErrorCode, LogMask);
      return connResult;
    }

    /// <summary>
    /// Stops only the keep-alive thread and returns a new DriverResult; it makes no call into
    /// _protocolGci.
    /// </summary>
    protected DriverResult DisconnectGci ()
    {
      this.Log.RNeop?.Neop ("enter", this.Id, LogMask);
      if (this.UseGciKeepAlive)
      {
        // Set before signalling so that the woken thread sees the flag and leaves its loop instead
        // of waiting another cycle.
        this.StopKeepAliveThread = true;
        this.Log.RSync?.Sync (SyncSteps.Set, "_txEvent", this.TxEvent.GetHashCode (), null);
        // Wakes the keep-alive thread from WaitOne at once instead of letting it sleep out the
        // interval.
        this.TxEvent.Set ();
        // Waits up to twice the interval, e.g. 10000 ms with the 5000 ms default, before falling
        // back to Thread.Abort.
        if (!this.KeepAliveThread.Join (this.KeepAliveInterval * 2))
        {
          this.KeepAliveThread.Abort ();
        }
      }
      this.Log.RNeop?.Neop ("leave", this.Id, LogMask, LogCat.Connect);
      return new DriverResult ();
    }

    /// <summary>
    /// Adjusts the negotiated service flags and segment size by device type. A type may match more
    /// than one block: 132 gets block reads enabled and block writes disabled, and 85 gets block
    /// writes disabled plus a segment size reset when connected over on-board USB.
    /// </summary>
    protected void SetGciPropertiesByDeviceInfo (DeviceInfo deviceInfo, ConnectionType connectionType)
    {
      // The variable-length block services are cleared for every device type, whatever the connect
      // reported.
      this.GciProperties.SuppSvc.ParReadBlkVarSupported = false;
      this.GciProperties.SuppSvc.ParWriteBlkVarSupported = false;

      // PAR_ReadBlk supported ...
      if (deviceInfo.DeviceType == 148 ||
          deviceInfo.DeviceType == 132)
      {
        this.Log.RStd?.Std ("RB by type", deviceInfo.DeviceType, this.Id, LogMask);
        this.GciProperties.SuppSvc.ParReadBlkSupported = true;
      }

      // PAR_WriteBlk not supported ...
      if (deviceInfo.DeviceType == 149 ||
          deviceInfo.DeviceType == 132 ||
          deviceInfo.DeviceType == 85)
      {
        this.Log.RStd?.Std ("WB disabled by type", deviceInfo.DeviceType, this.Id, LogMask);
        this.GciProperties.SuppSvc.ParWriteBlkSupported = false;
      }

      // In case of on-board USB, reset the segment size.
      if (deviceInfo.DeviceType == 85 ||
          deviceInfo.DeviceType == 101)
      {
        // Only the on-board USB connection resets the segment size; other connection types keep
        // the connect-time value.
        if (connectionType == ConnectionType.OnBoardUsb)
        {
          this.Log.RStd?.Std("Reset segment size", deviceInfo.DeviceType, this.Id, LogMask);
          // The reset changes protocol state, so it takes the same lock as all other protocol
          // calls.
          lock (this._gciAccLock)
          {
            this._protocolGci.ReSetSegmentSize();
          }
        }
      }
    }

    /// <summary>
    /// Reads the keep-alive settings, then starts a background thread at below-normal priority so
    /// it cannot keep the process alive on its own.
    /// </summary>
    private void StartGciKeepAlive ()
    {
      // Any configured value other than exactly 1 disables keep-alive.
      this.UseGciKeepAlive =
        (int) DriverHelper.GetConfigValue (this.ConfigData, "UseGciKeepAlive", UseGciKeepAliveDefault, typeof(int),
          this.Log, LogMask) == 1;
      if (this.UseGciKeepAlive)
      {
        // Replaces the initially signalled event with an unsignalled one so the first WaitOne
        // actually waits a full interval.
        this.TxEvent = new AutoResetEvent (false);
        this.KeepAliveInterval = (int) DriverHelper.GetConfigValue (this.ConfigData, "GciKeepAliveCycle",
          KeepAliveIntervalDefault, typeof(int), this.Log, LogMask);
        this.StopKeepAliveThread = false;
        // Created anew on each connect because a thread that has finished cannot be restarted.
        this.KeepAliveThread = new Thread (this.KeepAliveThreadProcedure)
        {
          Priority = ThreadPriority.BelowNormal,
          IsBackground = true
        };
        this.KeepAliveThread.Start ();
      }
      else
      {
        this.Log.RNeop?.Neop ("no GciKeepAlive", this.Id, LogMask, LogCat.Connect);
      }
    }

    /// <summary>
    /// Loops until StopKeepAliveThread is set; each timed-out wait sends one keep-alive frame
    /// unless a disconnect is pending or a pending error exists, in which case only the error is
    /// logged.
    /// </summary>
    private void KeepAliveThreadProcedure ()
    {
      this.Log.RNeop?.Neop ("enter", this.Id, LogMask);
      while (!this.StopKeepAliveThread)
      {
        this.Log.RSync?.Sync (SyncSteps.Waiting, "_txEvent", this.TxEvent.GetHashCode (), null);
        // True when the event was set before the timeout; then this cycle sends nothing and the
        // loop re-checks the stop flag.
        bool isSet = this.TxEvent.WaitOne (this.KeepAliveInterval);
        this.Log.RSync?.Sync (SyncSteps.WaitEnded, "_txEvent", this.TxEvent.GetHashCode (), isSet);
        // A disconnect in progress suppresses the frame so the link is not touched while it is
        // being torn down.
        if (!isSet && !this.DisconnectPending)
        {
          // A stored pending error blocks keep-alives the same way it blocks reads and writes.
          if (!this.PendingError.Failed)
          {
            // Counted under the same counter as user calls, so the log shows keep-alives
            // contending for the lock.
            byte gciAccLockCnt = (byte) (++this._gciAccLockCnt);
            this.Log.RSync?.Sync (SyncSteps.AttemptingToEnter, "_gciAccLock", this._gciAccLock.GetHashCode (),
              gciAccLockCnt);
            lock (this._gciAccLock)
            {
              this.Log.RSync?.Sync (SyncSteps.Entered, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
              this.Log.RStd?.Std ("KeepAlive", this.Id, LogMask);
              this._protocolGci.SendKeepAlive ();
            }
            this.Log.RSync?.Sync (SyncSteps.Left, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
          }
          else
          {
            this.Log.Error ("pending", this.PendingError.ErrorCode, LogMask, LogCat.GCI);
          }
        }
      }
      this.Log.RNeop?.Neop ("leave", this.Id, LogMask);
    }

    #region Specific read/write parameter methods

    /// <summary>
    /// Answers from the IdParameters cache when the parameter id is there; otherwise reads through
    /// the protocol under the lock, with one reconnect and retry on a connection error. force
    /// bypasses the pending-error check, which GetDeviceType relies on.
    /// </summary>
    public override DrvReadParameterResult ReadParameter (DrvParameter parameter, bool force = false)
    {
      this.Log.RNeop?.Neop ("enter", parameter.Id, LogMask, LogCat.GCI);
      // Without force, a stored pending error is returned as the result without contacting the
      // device.
      if (this.PendingError.Failed && !force)
      {
        this.Log.Abort ("pending", this.PendingError.ErrorCode, LogMask, LogCat.GCI);
        return new DrvReadParameterResult (parameter, this.PendingError);
      }
      DrvReadParameterResult readResult;
      // IdParameters holds results pre-read by GetDeviceType, including failed ones, and those are
      // returned as stored.
      if (!this.IdParameters.ContainsKey (parameter.ParamId))
      {
        byte gciAccLockCnt = (byte) (++this._gciAccLockCnt);
        this.Log.RSync?.Sync (SyncSteps.AttemptingToEnter, "_gciAccLock", this._gciAccLock.GetHashCode (),
          gciAccLockCnt);
        lock (this._gciAccLock)
        {
          this.Log.RSync?.Sync (SyncSteps.Entered, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
          readResult = this._protocolGci.ReadParameter (parameter);
          // Retries only when no disconnect is pending, and only once; the second read's result is
          // returned as is, even if it fails again.
          if (!this.DisconnectPending && IsConnectionError (readResult.ErrorCode))
          {
            this.Log.ROn?.Error ("conn err: reconnect and repeat", this.Id, readResult.ErrorCode, LogMask, LogCat.GCI);
            // Called while _gciAccLock is held, so no keep-alive or other caller reaches the
            // protocol during the reconnect.
            var reconnectionResult = this.ReconnectBus ();
            if (reconnectionResult.Failed)
            {
              this.Log.ROn?.Abort ("reconnect failed", this.Id, reconnectionResult.ErrorCode, LogMask, LogCat.GCI);
              // The return leaves the lock block, which releases the monitor, so the left entry is
              // logged here by hand.
              this.Log.RSync?.Sync (SyncSteps.Left, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
              return new DrvReadParameterResult (parameter, reconnectionResult);
            }
            // Same request repeated once after the reconnect succeeded.
            readResult = this._protocolGci.ReadParameter (parameter);
          }
        }
        this.Log.RSync?.Sync (SyncSteps.Left, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
        if (readResult.Failed)
          this.Log.ROn?.Abort (parameter.Id, readResult.ErrorCode, LogMask, LogCat.GCI);
        else
          this.Log.RNeop?.Neop ("leave", parameter.Id, readResult.Value, readResult.ErrorCode, LogMask, LogCat.GCI);
      }
      else
      {
        // A cached failure is returned and logged as an error, not retried.
        readResult = this.IdParameters[parameter.ParamId];
        if (readResult.Failed)
          this.Log.ROn?.Error ("pre-read", parameter.Id, readResult.ErrorCode, LogMask, LogCat.GCI);
        else
          this.Log.RNeop?.Neop ("leave, pre-read", parameter.Id, readResult.Value, readResult.ErrorCode, LogMask, LogCat.GCI);
      }
      return readResult;
    }

    /// <summary>
    /// Writes one value under the lock with the same pending-error gate and single
    /// reconnect-and-retry as ReadParameter, but there is no force flag and no cache.
    /// </summary>
    public override DrvWriteParameterResult WriteParameter (DrvWriteParameterRequest valuePerParameter)
    {
      var drvParameter = valuePerParameter.Parameter;
      var value = valuePerParameter.Value;
      this.Log.RNeop?.Neop ("enter", drvParameter.Id, value, LogMask, LogCat.GCI);
      // Writes never bypass a pending error.
      if (this.PendingError.Failed)
      {
        this.Log.Abort ("pending", this.PendingError.ErrorCode, LogMask, LogCat.GCI);
        return new DrvWriteParameterResult (drvParameter, this.PendingError);
      }
      DrvWriteParameterResult writeResult;
      byte gciAccLockCnt = (byte) (++this._gciAccLockCnt);
      this.Log.RSync?.Sync (SyncSteps.AttemptingToEnter, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
      lock (this._gciAccLock)
      {
        this.Log.RSync?.Sync (SyncSteps.Entered, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
        writeResult = this._protocolGci.WriteParameter (valuePerParameter);
        // The second write after a successful reconnect is returned as is, whatever its outcome.
        if (!this.DisconnectPending && IsConnectionError (writeResult.ErrorCode))
        {
          this.Log.ROn?.Error ("conn err: reconnect and repeat", this.Id, writeResult.ErrorCode, LogMask, LogCat.GCI);
          var reconnectionResult = this.ReconnectBus ();
          if (reconnectionResult.Failed)
          {
            this.Log.ROn?.Abort ("reconnect failed", this.Id, reconnectionResult.ErrorCode, LogMask, LogCat.GCI);
            this.Log.RSync?.Sync (SyncSteps.Left, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
            return new DrvWriteParameterResult (drvParameter, reconnectionResult);
          }
          // Repeats the identical request, so the value is sent again after the reconnect.
          writeResult = this._protocolGci.WriteParameter (valuePerParameter);
        }
      }
      this.Log.RSync?.Sync (SyncSteps.Left, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
      if (writeResult.Failed)
        this.Log.ROn?.Error (drvParameter.Id, writeResult.ErrorCode, LogMask, LogCat.GCI);
      else
        this.Log.RStd?.Std ("leave", drvParameter.Id, value, writeResult.ErrorCode, LogMask, LogCat.GCI);
      return writeResult;
    }

    /// <summary>
    /// Batched read that limits how many result groups the protocol may use per request by device
    /// type and version, then uses the locked reconnect-and-retry pattern.
    /// </summary>
    public override DrvReadParametersResult ReadParameters (IEnumerable<DrvParameter> parameters)
    {
      // Reuses the caller's list when the sequence already implements IList, so it is not
      // enumerated twice for the count and the protocol call.
      var paramList = parameters as IList<DrvParameter> ?? parameters.ToList ();
      this.Log.RStd?.Std ("enter", this.Id, paramList.Count, LogMask, LogCat.GCI);

      if (this.PendingError.Failed)
      {
        this.Log.Abort ("pending", this.PendingError.ErrorCode, LogMask, LogCat.GCI);
        return new DrvReadParametersResult (this.PendingError.ErrorCode);
      }
      uint maxResGroupsCnt;
      // Depends on DeviceInfo set by GetDeviceType. For example, type 149 at version 0x01020000 is
      // below 0x01030000 and gets 59, type 148 gets 20, and any other type is unlimited at
      // uint.MaxValue.
      if (this.DeviceInfo.DeviceType == 149 && this.DeviceInfo.Version < 0x01030000)
      {
        maxResGroupsCnt = 59;
      }
      else if (this.DeviceInfo.DeviceType == 148 ||
               this.DeviceInfo.DeviceType == 132)
      {
        maxResGroupsCnt = 20;
      }
      else
      {
        maxResGroupsCnt = uint.MaxValue;
      }
      DrvReadParametersResult readResult;
      byte gciAccLockCnt = (byte) (++this._gciAccLockCnt);
      this.Log.RSync?.Sync (SyncSteps.AttemptingToEnter, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
      lock (this._gciAccLock)
      {
        this.Log.RSync?.Sync (SyncSteps.Entered, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
        // The limit is passed through; splitting the batch to respect it is done inside
        // ProtocolGci.
        readResult = this._protocolGci.ReadParameters (paramList, maxResGroupsCnt);
        if (!this.DisconnectPending && IsConnectionError (readResult.ErrorCode))
        {
          this.Log.ROn?.Error ("conn err: reconnect and repeat", this.Id, readResult.ErrorCode, LogMask, LogCat.GCI);
          var reconnectionResult = this.ReconnectBus ();
          if (reconnectionResult.Failed)
          {
            this.Log.ROn?.Abort ("reconnect failed", this.Id, paramList.Count, reconnectionResult.ErrorCode, LogMask, LogCat.GCI);
            this.Log.RSync?.Sync (SyncSteps.Left, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
            return new DrvReadParametersResult (paramList, reconnectionResult.ErrorCode);
          }
          readResult = this._protocolGci.ReadParameters (paramList, maxResGroupsCnt);
        }
      }
      this.Log.RSync?.Sync (SyncSteps.Left, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
      if (readResult.Failed)
        this.Log.ROn?.Abort (this.Id, paramList.Count, readResult.ErrorCode, LogMask, LogCat.GCI);
      else
        this.Log.RStd?.Std ("leave", this.Id, paramList.Count, readResult.ErrorCode, LogMask, LogCat.GCI);
      return readResult;
    }

    /// <summary>
    /// Batched write mirroring ReadParameters: the same type and version limits, pending-error gate
    /// and single reconnect-and-retry.
    /// </summary>
    public override DrvWriteParametersResult WriteParameters (ICollection<DrvWriteParameterRequest> valuesPerParameter)
    {
      this.Log.RStd?.Std ("enter", this.Id, valuesPerParameter.Count, LogMask, LogCat.GCI);
      if (this.PendingError.Failed)
      {
        this.Log.Abort ("pending", this.PendingError.ErrorCode, LogMask, LogCat.GCI);
        return new DrvWriteParametersResult (this.PendingError.ErrorCode);
      }
      uint maxResGroupsCnt;
      // Same device-dependent group limits as ReadParameters; the two blocks have to stay in step
      // if either changes.
      if (this.DeviceInfo.DeviceType == 149 && this.DeviceInfo.Version < 0x01030000)
      {
        maxResGroupsCnt = 59;
      }
      else if (this.DeviceInfo.DeviceType == 148 ||
               this.DeviceInfo.DeviceType == 132)
      {
        maxResGroupsCnt = 20;
      }
      else
      {
        maxResGroupsCnt = uint.MaxValue;
      }
      DrvWriteParametersResult writeResult;
      byte gciAccLockCnt = (byte) (++this._gciAccLockCnt);
      this.Log.RSync?.Sync (SyncSteps.AttemptingToEnter, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
      lock (this._gciAccLock)
      {
        this.Log.RSync?.Sync (SyncSteps.Entered, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
        writeResult = this._protocolGci.WriteParameters (valuesPerParameter, maxResGroupsCnt);
        if (!this.DisconnectPending && IsConnectionError (writeResult.ErrorCode))
        {
          this.Log.ROn?.Error ("conn err: reconnect and repeat", this.Id, writeResult.ErrorCode, LogMask, LogCat.GCI);
          var reconnectionResult = this.ReconnectBus ();
          if (reconnectionResult.Failed)
          {
            this.Log.ROn?.Abort ("reconnect failed", this.Id, valuesPerParameter.Count, reconnectionResult.ErrorCode, LogMask, LogCat.GCI);
            this.Log.RSync?.Sync (SyncSteps.Left, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
            // Unlike the read path, the reconnect failure result is built from the error code
            // alone, without the request list.
            return new DrvWriteParametersResult (reconnectionResult.ErrorCode);
          }
          writeResult = this._protocolGci.WriteParameters (valuesPerParameter, maxResGroupsCnt);
        }
      }
      this.Log.RSync?.Sync (SyncSteps.Left, "_gciAccLock", this._gciAccLock.GetHashCode (), gciAccLockCnt);
      if (writeResult.Failed)
        this.Log.ROn?.Abort (this.Id, valuesPerParameter.Count, writeResult.ErrorCode, LogMask, LogCat.GCI);
      else
        this.Log.RStd?.Std ("leave", this.Id, valuesPerParameter.Count, writeResult.NoErrCnt, writeResult.ErrorCode, LogMask,
          LogCat.GCI);
      return writeResult;
    }
    #endregion

    #region Private helper methods
    private static uint GetVersionFromString (string versionStr)
    {
      var splitArr = versionStr.Split (new[] {'.'});
      uint vers = 0;
      // Walks the parts from last to first; since the parts are only added, the order does not
      // change the sum.
      for (var i = splitArr.Length -1;  i >= 0;  i--)
      {
        var str = splitArr[i];
        // Convert.ToByte throws on a part that is not numeric or lies outside 0 to 255, and
        // nothing here catches it.
        var versByte = (uint) Convert.ToByte (str) << ((3 - i) * 8);
        vers += versByte;
      }
      return vers;
    }

    /// <summary>
    /// Reads a version parameter with force, caches the result, and sets DeviceInfo with the parsed
    /// version, or the class alone when the read fails.
    /// </summary>
    private void ReadVersionAndFillDeviceType (uint deviceClass, ushort versionIndex, byte versionSubIndex)
    {
      var versionParameter = new DrvParameter(this.Id, uint.MaxValue, versionIndex, versionSubIndex, 8);
      // DrvParameter is built with uint.MaxValue and a length of 8 as its other arguments, and
      // force lets the read run despite a pending error.
      var versionResult = this.ReadParameter (versionParameter, true);
      // Caching the result means a later ReadParameter for the same id returns it without another
      // device access.
      this.IdParameters.Add(versionParameter.ParamId, versionResult);
      if (versionResult.Success)
      {
        var vers = GetVersionFromString (versionResult.Value.ToString ());
        this.DeviceInfo = new DeviceInfo (deviceClass, vers);
      }
      else
      {
        this.DeviceInfo = new DeviceInfo (deviceClass);
      }
    }

    /// <summary>
    /// Identifies the device by probing parameters in a fixed order: code 200, then index 8192
    /// subindex 5, then index 4120 subindex 2. The first successful read decides the class, and an
    /// unknown answer leaves a default DeviceInfo and returns early.
    /// </summary>
    public void GetDeviceType ()
    {
      // Clears earlier results so the probes below go to the device and their new results fill the
      // cache.
      this.IdParameters.Clear();

      uint deviceClass;
      var p200Param = new DrvParameter(this.Id, uint.MaxValue, DriverHelper.Code2Index (200), 0, 8);
      // The failed result is cached too, so ReadParameter later returns that failure instead of
      // trying again.
      var p200Result = this.ReadParameter(p200Param, true);
      this.IdParameters.Add(p200Param.ParamId, p200Result);
      if (p200Result.Success)
      {
        // Prefix match ignoring case, so "e94..." and "E94..." both give class 148.
        if (p200Result.Value.ToString().StartsWith("E94", StringComparison.OrdinalIgnoreCase))
        {
          deviceClass = 148;
        }
        else if (p200Result.Value.ToString().StartsWith("E84", StringComparison.OrdinalIgnoreCase))
        {
          deviceClass = 132;
        }
        else
        {
          this.Log.ROn?.Abort("unexpected device class", this.Id, p200Result.Value.ToString(), LogMask);
          this.DeviceInfo = new DeviceInfo();
          return;
        }
        // For these two classes the version comes from code 99 as a dotted string.
        this.ReadVersionAndFillDeviceType(deviceClass, DriverHelper.Code2Index(99), 0);
      }
      else
      {
        // Second probe, tried only when code 200 could not be read; "IOFW5" and "IOFW6" prefixes
        // map to 85 and 101, with the version at subindex 4.
        var devClassParam = new DrvParameter(this.Id, uint.MaxValue, 8192, 5, 8);
        var devClassResult = this.ReadParameter(devClassParam, true);
        this.IdParameters.Add(devClassParam.ParamId, devClassResult);
        if (devClassResult.Success)
        {
          if (devClassResult.Value.ToString().StartsWith("IOFW5", StringComparison.OrdinalIgnoreCase))
          {
            deviceClass = 85;
          }
          else if (devClassResult.Value.ToString().StartsWith("IOFW6", StringComparison.OrdinalIgnoreCase))
          {
            deviceClass = 101;
          }
          else
          {
            this.Log.ROn?.Abort("unexpected device class", this.Id, devClassResult.Value.ToString(), LogMask);
            this.DeviceInfo = new DeviceInfo();
            return;
          }
          this.ReadVersionAndFillDeviceType(deviceClass, 8192, 4);
        }
        else
        {
          // Last probe; unlike the others, its results are not added to IdParameters.
          var p4120sc3Param = new DrvParameter(this.Id, uint.MaxValue, 4120, 2, 19);
          var p4120sc3Result = this.ReadParameter(p4120sc3Param, true);
          if (p4120sc3Result.Success)
          {
            // Only the upper 16 bits are compared, so for example 0x1900ABCD matches and gives
            // class 149.
            if (((uint)p4120sc3Result.Value & 0xFFFF0000) == 0x19000000)
            {
              deviceClass = 149;
            }
            else
            {
              this.Log.ROn?.Abort("unexpected device class", this.Id, (uint)p4120sc3Result.Value, LogMask);
              this.DeviceInfo = new DeviceInfo();
              return;
            }

            // Version source for class 149, read right after the class check.
            var p4120sc3Param1 = new DrvParameter(this.Id, uint.MaxValue, 4120, 3, 19);
            var p4120sc3Result1 = this.ReadParameter(p4120sc3Param1, true);
            if (p4120sc3Result1.Success)
            {
              // Shifted one byte left to line up with the dotted layout: 0x010300 becomes
              // 0x01030000, the threshold used in ReadParameters.
              var vers = (uint)p4120sc3Result1.Value << 8;
              this.DeviceInfo = new DeviceInfo(deviceClass, vers);
            }
            else
            {
              this.DeviceInfo = new DeviceInfo(deviceClass);
            }
          }
          else
          {
            this.Log.ROn?.Abort("no valid response from device", this.Id, p4120sc3Result.ErrorCode, LogMask);
            this.DeviceInfo = new DeviceInfo();
            return;
          }
        }
      }
      // Logged only on paths that reach the end; the early returns log their own abort instead.
      this.Log.RStd?.Std(this.Id, this.DeviceInfo.DeviceType, this.DeviceInfo.Version, LogMask);
    }
    #endregion
  }
}
