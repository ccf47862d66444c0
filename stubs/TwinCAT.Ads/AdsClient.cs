// Stand-in for the TwinCAT ADS library's client (a device protocol; no registry serves it). A client
// connects through the router that runs in this process (AmsTcpIpRouter.StartAsync); with none it throws
// LoopbackNotRegisteredException. No device is behind that router, so every request answers with an error
// code and no data: ClientPortNotOpen while not connected, TargetPortNotFound when the router has no route
// to the target's net id, else ClientSyncTimeOut (no answer came), given at once without waiting.
namespace TwinCAT.Ads
{
    using System;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using TwinCAT.Ads.Server;
    using TwinCAT.Ads.TcpRouter;

    /// <summary>
    /// The members are numbered 0 upward here, whereas the library gives each one its ADS error
    /// number (TargetPortNotFound is 6 there), so a code cast to or from an int, or logged as a
    /// number, does not match the library's.
    /// </summary>
    public enum AdsErrorCode
    {
        NoError = 0,
        DeviceSyntax,
        DeviceInvalidState,
        DeviceInvalidOffset,
        ClientSyncTimeOut,
        ClientPortNotOpen,
        TargetPortNotFound,
    }

    public enum AmsRouterState
    {
        None = 0,
        Start = 1,
        Removed = 2,
        Stop = 3,
    }

    public class AmsRouterNotificationEventArgs : EventArgs
    {
        public AmsRouterNotificationEventArgs(AmsRouterState state) => this.State = state;

        public AmsRouterState State { get; }
    }

    public class AdsErrorException : Exception
    {
        public AdsErrorException(string message, AdsErrorCode errorCode)
            : base(message) => this.ErrorCode = errorCode;

        public AdsErrorCode ErrorCode { get; }
    }

    public class ResultAnyValue
    {
        public ResultAnyValue(AdsErrorCode errorCode, object value)
        {
            this.ErrorCode = errorCode;
            this.Value = value;
        }

        public AdsErrorCode ErrorCode { get; }

        public object Value { get; }
    }

    public class ResultRead
    {
        public ResultRead(AdsErrorCode errorCode, int readBytes)
        {
            this.ErrorCode = errorCode;
            this.ReadBytes = readBytes;
        }

        public AdsErrorCode ErrorCode { get; }

        public int ReadBytes { get; }
    }

    public class ResultWrite
    {
        public ResultWrite(AdsErrorCode errorCode) => this.ErrorCode = errorCode;

        public static ResultWrite Empty { get; } = new ResultWrite(AdsErrorCode.NoError);

        public AdsErrorCode ErrorCode { get; }
    }

    public class AdsClientSettings
    {
        public AdsClientSettings(int timeout) => this.Timeout = timeout;

        public int Timeout { get; }
    }

    public class AdsClient : IDisposable
    {
        private AmsTcpIpRouter router;

        public AdsClient()
            : this(new AdsClientSettings(5000))
        {
        }

        public AdsClient(AdsClientSettings settings) => this.Timeout = settings.Timeout;

        public event EventHandler<AmsRouterNotificationEventArgs> RouterStateChanged;

        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        /// This value is only stored and no request waits on it, whereas the library's calls give
        /// up with ClientSyncTimeOut after this many milliseconds.
        /// </summary>
        public int Timeout { get; set; }

        public bool IsConnected { get; private set; }

        public AmsAddress Address { get; private set; }

        public void Connect(AmsAddress address)
        {
            var loopback = AmsTcpIpRouter.Loopback
                ?? throw new LoopbackNotRegisteredException("No router runs in this process to carry the connection.");
            this.Address = address;
            this.router = loopback;
            this.router.RouterStatusChanged += this.Router_RouterStatusChanged;
            this.IsConnected = true;
            this.ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(ConnectionState.Connected, ConnectionState.None));
        }

        public bool Disconnect()
        {
            if (!this.IsConnected)
                return false;
            this.IsConnected = false;
            this.router.RouterStatusChanged -= this.Router_RouterStatusChanged;
            this.ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(ConnectionState.Disconnected, ConnectionState.Connected));
            return true;
        }

        public void Close() => this.Disconnect();

        public void Dispose() => this.Close();

        public Task<ResultAnyValue> ReadAnyAsync(uint indexGroup, uint indexOffset, Type type, CancellationToken cancel)
            => this.Answer(cancel, code => new ResultAnyValue(code, null));

        public Task<ResultAnyValue> ReadAnyAsync(uint indexGroup, uint indexOffset, Type type, int[] args, CancellationToken cancel)
            => this.Answer(cancel, code => new ResultAnyValue(code, null));

        public Task<ResultAnyValue> ReadAnyStringAsync(uint indexGroup, uint indexOffset, int byteLength, Encoding encoding, CancellationToken cancel)
            => this.Answer(cancel, code => new ResultAnyValue(code, null));

        public Task<ResultRead> ReadAsync(uint indexGroup, uint indexOffset, Memory<byte> readBuffer, CancellationToken cancel)
            => this.Answer(cancel, code => new ResultRead(code, 0));

        public Task<ResultWrite> WriteAsync(uint indexGroup, uint indexOffset, ReadOnlyMemory<byte> writeBuffer, CancellationToken cancel)
            => this.Answer(cancel, code => new ResultWrite(code));

        public Task<ResultWrite> WriteAnyAsync(uint indexGroup, uint indexOffset, object value, CancellationToken cancel)
            => this.Answer(cancel, code => new ResultWrite(code));

        public object ReadAny(uint indexGroup, uint indexOffset, Type type, int[] args)
            => throw new AdsErrorException($"Reading {indexGroup:X}/{indexOffset:X} from {this.Address} failed.", this.ErrorCode());

        private Task<T> Answer<T>(CancellationToken cancel, Func<AdsErrorCode, T> result)
        {
            cancel.ThrowIfCancellationRequested();
            return Task.FromResult(result(this.ErrorCode()));
        }

        private AdsErrorCode ErrorCode()
        {
            if (!this.IsConnected)
                return AdsErrorCode.ClientPortNotOpen;
            if (AmsTcpIpRouter.Loopback != this.router || !this.router.HasRouteTo(this.Address.NetId))
                return AdsErrorCode.TargetPortNotFound;
            return AdsErrorCode.ClientSyncTimeOut;
        }

        private void Router_RouterStatusChanged(object sender, RouterStatusChangedEventArgs e)
        {
            if (e.RouterStatus == RouterStatus.Initialized)
                this.RouterStateChanged?.Invoke(this, new AmsRouterNotificationEventArgs(AmsRouterState.Stop));
        }
    }
}
