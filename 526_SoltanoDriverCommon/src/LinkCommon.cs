/*
 * Serves as the abstract base for links and holds the state that concrete links share: logger and
 * mask, configuration, parent driver, device info, connection flags and a reference count that
 * starts at 1. Subclasses supply parameter access, connect, disconnect and framing. The base
 * implements only ReconnectBus, which runs the subclass's DisconnectBus and then ConnectBus(false)
 * under a per-link lock, so two reconnects on one link never interleave.
 */
using Soltano.ErrorCodes;

namespace Soltano.Driver.Common
{
    using System.Collections.Generic;
    using Contracts;
    using Logger.Contracts;

    public abstract class LinkCommon : ILinkCommon
    {
        protected ISoltanoLog Log { get; set; }

        protected LogCat LogMask { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// Dictionary for generic key-valuepairs
        /// </summary>
        protected Dictionary<string, string> ConfigData { get; }

        /// <summary>
        /// Current link state
        /// </summary>
        public bool Connected { get; set; }

        /// <summary>
        /// Starts true, before any connection has been made.
        /// </summary>
        protected bool LostConnection { get; set; } = true;

        protected DriverCommon DriverParent { get; }

        protected readonly Dictionary<string, DrvReadParameterResult> IdParameters = new Dictionary<string, DrvReadParameterResult>();

        public uint ReferenceCnt { get; set; }

        protected const ushort LanrovelVendorId = 59;
        public DeviceInfo DeviceInfo;
        protected bool DisconnectPending { get; set; }

        /// <summary>
        /// Starts as a default DriverResult rather than null.
        /// </summary>
        protected DriverResult PendingError { get; set; } = new DriverResult();

        /// <summary>
        /// Labels the synchronisation log lines of one ReconnectBus call. It is incremented outside
        /// the lock and, being a byte, wraps after 255, so it serves only as a label in the log.
        /// </summary>
        private byte _reconnectLockCnt = 0;
        private readonly object _reconnectLock = new object();
        protected LinkCommon(DriverCommon driverParent, Dictionary<string, string> configData, ISoltanoLog log, LogCat logMask)
        {
            DriverParent = driverParent;
            ConfigData = configData;
            ReferenceCnt = 1;
            Log = log;
            LogMask = logMask;
            DeviceInfo = new DeviceInfo();
        }

        public abstract DrvReadParameterResult ReadParameter(DrvParameter parameter, bool force = false);

        public abstract DrvWriteParameterResult WriteParameter(DrvWriteParameterRequest valuePerParameter);

        public abstract DrvReadParametersResult ReadParameters(IEnumerable<DrvParameter> parameters);

        public abstract DrvWriteParametersResult WriteParameters(ICollection<DrvWriteParameterRequest> valuesPerParameter);

        public abstract DriverResult Connect(bool extendSetup);

        public abstract DriverResult Disconnect();

        protected abstract DriverResult ConnectBus(bool extendSetup);

        protected abstract DriverResult DisconnectBus();

        public DriverResult ReconnectBus()
        {
            Log.RStd?.Std("enter", Id, LogMask);
            var lckCnt = ++_reconnectLockCnt;
            Log.RSync?.Sync(Step.Wai, nameof(_reconnectLock), _reconnectLock.GetHashCode(), lckCnt);
            DriverResult result;
            lock (_reconnectLock)
            {
                Log.RSync?.Sync(Step.Loc, nameof(_reconnectLock), _reconnectLock.GetHashCode(), lckCnt);
                // Disconnect comes first; if it fails, ConnectBus is not tried and the disconnect
                // error is returned.
                result = DisconnectBus();
                if (result.Failed)
                {
                    Log.ROn?.Abort("Disconnect failed", Id, result.ErrorCode, LogMask);
                    // Each early return logs the release itself, because it skips the shared
                    // release line after the lock.
                    Log.RSync?.Sync(Step.Rel, nameof(_reconnectLock), _reconnectLock.GetHashCode(), lckCnt);
                    return result;
                }
                // A reconnect always passes false for extendSetup, whatever value the original
                // Connect used.
                result = ConnectBus(false);
                if (result.Failed)
                {
                    Log.ROn?.Abort("Connect failed", Id, result.ErrorCode, LogMask);
                    Log.RSync?.Sync(Step.Rel, nameof(_reconnectLock), _reconnectLock.GetHashCode(), lckCnt);
                    return result;
                }
            }
            Log.RSync?.Sync(Step.Rel, nameof(_reconnectLock), _reconnectLock.GetHashCode(), lckCnt);
            Log.RStd?.Std("leave", Id, LogMask);
            return result;
        }
        public abstract bool IsConnectionError(uint errCode);

        public abstract TxFrameRes TransmitRqstFrame(byte[] data, int timeout);

        public abstract RxFrameRes ReceiveRespFrame(uint bufferSize, int timeout);

        /// <summary>
        /// Does nothing here; subclasses may override it.
        /// </summary>
        public virtual void Dispose() { }
    }
}
