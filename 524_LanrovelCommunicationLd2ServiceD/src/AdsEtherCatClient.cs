/*
 * Wraps a TwinCAT AdsClient for one device: it connects and checks the link with a probe read,
 * reads and writes typed parameters by index group and offset, exchanges raw frames at one fixed
 * group and offset, and scans an EtherCAT network for matching slaves. The static constructor
 * checks once whether a local TwinCAT router answers. If none does, ConnectClient and
 * StartScanDevices first start route listening on the process-wide AdsRouter. Instance state
 * shared by all operations is the client field and its cancellation token. ConnectClient must
 * succeed before reads and writes work; until then they return a Connection FrameResult. A timeout
 * or invalid-state error drops the client again.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
    using Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat.Resources;
    using Lanrovel.Logging.Contracts;
    using TwinCAT;
    using TwinCAT.Ads;

    /// <summary>
    /// AdsEtherCat Client
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AdsEtherCatClient
    {

        /// <summary>
        /// Null until ConnectClient creates it. It is set back to null when the connect throws,
        /// when the probe read fails while connected, and by DisconnectClient. Every read and write
        /// checks it for null and returns a Connection FrameResult instead of calling into it.
        /// </summary>
        private AdsClient client;

        /// <summary>
        /// The ads client settings
        /// </summary>
        private readonly AdsClientSettings adsClientSettings;

        /// <summary>
        /// Together with amsNetId and port, this is used both to build the AmsAddress and to add or
        /// remove the AdsRouter route for this device.
        /// </summary>
        private readonly string ipAddress;

        private readonly string amsNetId;

        /// <summary>
        /// Router port to bind.
        /// </summary>
        private readonly int port;

        /// <summary>
        /// user name
        /// </summary>
        private readonly string userName;

        /// <summary>
        /// password
        /// </summary>
        private readonly string password;

        /// <summary>
        /// Set by the first successful ReadFrameAsync when it attaches the state-change handlers.
        /// Both disconnect paths reset it, so a later connection attaches them again.
        /// </summary>
        private bool isEventsSubscribed = false;

        /// <summary>
        /// The semaphore slim
        /// </summary>
        private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 500);

        /// <summary>
        /// Each operation kind has its own gate: parameter reads use semaphoreSlim, and parameter
        /// writes, frame writes and frame reads use these three. Each kind runs one call at a time,
        /// but a read and a write of different kinds can be in flight on the same client together.
        /// </summary>
        private readonly SemaphoreSlim writeParameterSemaphoreSlim = new SemaphoreSlim(1, 1);

        private readonly SemaphoreSlim writeFrameSemaphoreSlim = new SemaphoreSlim(1, 1);

        private readonly SemaphoreSlim readFrameSemaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The cancellation token source
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// The cancellation token
        /// </summary>
        private CancellationToken cancellationToken;

        /// <summary>
        /// The semaphore
        /// </summary>
        private static SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The is twin cat present
        /// </summary>
        private static bool isTwinCatPresent = true;

        /// <summary>
        /// The chained connection check task
        /// </summary>
        private static Task<Task<ResultAnyValue>> resultTask = null;

        /// <summary>
        /// Logger
        /// </summary>
        private readonly ILog log;

        /// <summary>
        /// ReadParameterAsync uses this to pick the type passed to the ADS read. Its indexer throws
        /// KeyNotFoundException for a data type that is not listed here.
        /// </summary>
        private readonly Dictionary<SoltanoDataType, Type> soltanoDataTypeToSystemTypeMap = new Dictionary<SoltanoDataType, Type>
        {
            { SoltanoDataType.String, typeof(string) },
            { SoltanoDataType.SInt8, typeof(sbyte) },
            { SoltanoDataType.SInt16, typeof(short) },
            { SoltanoDataType.SInt32, typeof(int) },
            { SoltanoDataType.SInt64, typeof(long) },
            { SoltanoDataType.UInt8, typeof(byte) },
            { SoltanoDataType.UInt16, typeof(ushort) },
            { SoltanoDataType.UInt32, typeof(uint) },
            { SoltanoDataType.UInt64, typeof(ulong) },
            { SoltanoDataType.Single, typeof(float) },
            { SoltanoDataType.Double, typeof(double) },
            { SoltanoDataType.Boolean, typeof(bool) },
            { SoltanoDataType.ByteArray16, typeof(byte[]) },
        };

        /// <summary>
        /// WriteParameterAsync uses these to coerce the caller's value before WriteAnyAsync. For
        /// example, a boxed int 5 for UInt16 becomes ushort 5, while 70000 throws
        /// OverflowException. String is a plain cast, so a non-string value throws
        /// InvalidCastException. ByteArray16 passes the object through unchanged.
        /// </summary>
        private readonly Dictionary<SoltanoDataType, Func<object, object>> soltanoDataTypeToSystemTypeConversation = new Dictionary<SoltanoDataType, Func<object, object>>
        {
            { SoltanoDataType.String, val => (string)val },
            { SoltanoDataType.SInt8, val => System.Convert.ToSByte(val) },
            { SoltanoDataType.SInt16, val => System.Convert.ToInt16(val) },
            { SoltanoDataType.SInt32, val => System.Convert.ToInt32(val) },
            { SoltanoDataType.SInt64, val => System.Convert.ToInt64(val) },
            { SoltanoDataType.UInt8, val => System.Convert.ToByte(val) },
            { SoltanoDataType.UInt16, val => System.Convert.ToUInt16(val) },
            { SoltanoDataType.UInt32, val => System.Convert.ToUInt32(val) },
            { SoltanoDataType.UInt64, val => System.Convert.ToUInt64(val) },
            { SoltanoDataType.Single, val => System.Convert.ToSingle(val) },
            { SoltanoDataType.Double, val => System.Convert.ToDouble(val) },
            { SoltanoDataType.Boolean, val => System.Convert.ToBoolean(val) },
            { SoltanoDataType.ByteArray16, val => val },
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="AdsEtherCatClient"/> class.
        /// </summary>
        /// <param name="log">the log</param>
        /// <param name="ipAddress">ip address</param>
        /// <param name="amsNetId">ams net identifier</param>
        /// <param name="port">port</param>
        /// <param name="userName">user name</param>
        /// <param name="password">password</param>
        public AdsEtherCatClient(ILog log, string ipAddress, string amsNetId, int port, string userName, string password)
        {
            // Only stores the connection data; no connection or route is made until ConnectClient.
            this.ipAddress = ipAddress;
            this.amsNetId = amsNetId;
            this.port = port;
            this.userName = userName;
            this.password = password;
            this.log = log;

            // NOTE: Timeout setup. This is timeout for connection build up.
            this.adsClientSettings = new AdsClientSettings(ConnectionTimeout);

            // ToString is passed as a delegate, so the log text is produced only when the entry is
            // written.
            log.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.LogInstanceCreated).Write();
        }

        /// <summary>
        /// Detects whether a local TwinCAT router is available.
        /// </summary>
        static AdsEtherCatClient()
        {
            // Runs once per process, before the type is first used. If the connect to the loopback
            // address throws LoopbackNotRegisteredException, isTwinCatPresent becomes false. Every
            // later ConnectClient and StartScanDevices then starts AdsRouter route listening
            // before connecting.
            AdsClient probeClient = null;
            try
            {
                probeClient = new AdsClient();
                AmsAddress probeAddress = new AmsAddress(new AmsNetId("0.0.0.0.0.0"), 15990);
                probeClient.Connect(probeAddress);
                probeClient.Disconnect();
            }
            catch (TwinCAT.Ads.Server.LoopbackNotRegisteredException)
            {
                isTwinCatPresent = false;
                probeClient?.Dispose();
            }
        }

        /// <summary>
        /// parameter 8585 not supported.
        /// </summary>
        internal bool Parameter8585NotPresent { get; set; }

        /// <summary>
        /// Occurs when [router connection changed].
        /// </summary>
        public event EventHandler<AmsRouterNotificationEventArgs> RouterConnectionChanged;

        /// <summary>
        /// Occurs when [client connection changed].
        /// </summary>
        public event EventHandler<TwinCAT.ConnectionStateChangedEventArgs> ClientConnectionChanged;

        /// <summary>
        /// Forwards to the process-wide AdsRouter. The constructor reads it once into
        /// adsClientSettings, so a change affects only instances created afterwards.
        /// </summary>
        public static int ConnectionTimeout { get => AdsRouter.ConnectionTimeout; set => AdsRouter.ConnectionTimeout = value; }

        /// <summary>
        /// This and the next three setters forward to the process-wide AdsRouter, so they change
        /// behaviour for every instance, not just one.
        /// </summary>
        public static void SetLog(ILog log)
        {
            AdsRouter.SetLog(log);
        }

        public static void SetUdpPort(int port)
        {
            AdsRouter.SetUdpPort(port);
        }

        public static void SetLoopbackPort(int port)
        {
            AdsRouter.SetLoopbackPort(port);
        }

        public static void SetExternalPort(uint port)
        {
            AdsRouter.SetExternalPort(port);
        }

        /// <summary>
        /// Only one router state value is logged and forwarded to RouterConnectionChanged. Every
        /// other router state change is ignored.
        /// </summary>
        private void Client_RouterStateChanged(object sender, AmsRouterNotificationEventArgs e)
        {
            if (e.State == (AmsRouterState)3)
            {
                this.log.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.RouterStateChanged).Write();
                RouterConnectionChanged?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Every connection state change is logged and forwarded with the original sender and
        /// arguments.
        /// </summary>
        private void Client_ConnectionStateChanged(object sender, TwinCAT.ConnectionStateChangedEventArgs e)
        {
            this.log.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.ConnectionStateChanged).Write();
            ClientConnectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Connect client asynchronous.
        /// </summary>
        internal async Task<bool> ConnectClient()
        {
            this.log.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.ConnectClientCalled, this.amsNetId, this.ipAddress, this.port).Write();
            // Route listening is started on every call when no local TwinCAT router was detected,
            // including reconnects.
            if (!isTwinCatPresent)
            {
                this.log.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.TwincatNotInstalledStartCustomRouter).Write();
                await AdsRouter.Instance.StartRouteListening(this.amsNetId, this.ipAddress, this.userName, this.password, this.port);
            }

            AmsAddress amsAddress = new AmsAddress(new AmsNetId(this.amsNetId), this.port);
            // The AdsClient is reused across calls and only built when the field is null. Connect
            // and DisconnectClient null it on failure, so the next call starts from a fresh
            // client.
            if (this.client == null)
            {
                this.client = new AdsClient(this.adsClientSettings);
                // Handlers are attached at creation only after HandleAdsErrorCodes has set
                // Parameter8585NotPresent. Otherwise they are attached by the first successful
                // ReadFrameAsync.
                if (this.Parameter8585NotPresent)
                {
                    this.client.RouterStateChanged += this.Client_RouterStateChanged;
                    this.client.ConnectionStateChanged += this.Client_ConnectionStateChanged;
                }
            }

            // Connect is static so it can serialize across instances; this instance is passed so
            // Connect can reset its client and token fields.
            var result = await Connect(this.client, amsAddress, this);
            return result;
        }

        /// <summary>
        /// Connects, then confirms the link with a probe read; a NoError probe is the only way to
        /// get true. On a failed probe while connected, it tears down the client the way
        /// DisconnectClient does, but leaves the AdsRouter route in place.
        /// </summary>
        private static async Task<bool> Connect(AdsClient adsClient, AmsAddress amsAddress, AdsEtherCatClient adsEtherCatClient)
        {
            try
            {
                // The static semaphore lets only one connect run in the whole process at a time.
                // The finally block below releases it on every path, including the early returns.
                await semaphore.WaitAsync().ConfigureAwait(false);
                try
                {
                    adsClient.Connect(amsAddress);
                }
                catch (Exception)
                {
                    // A throwing Connect closes and discards the client, so the next ConnectClient
                    // creates a new AdsClient.
                    adsEtherCatClient.client.Close();
                    adsEtherCatClient.client = null;
                    return false;
                }

                // Each successful connect gets a fresh token source. All reads and writes of this
                // instance use its token, and both teardown paths cancel it.
                adsEtherCatClient.cancellationTokenSource = new CancellationTokenSource();
                adsEtherCatClient.cancellationToken = adsEtherCatClient.cancellationTokenSource.Token;
                // resultTask is static and chains the probes. The first probe starts a read
                // directly, and each later one is attached with ContinueWith to the previous
                // chain. This makes probes from all instances run one after another rather than
                // overlapping.
                if (resultTask == null)
                {
                    resultTask = Task.Run<Task<ResultAnyValue>>(async () => await adsClient.ReadAnyAsync(0xF302u, 0x10000000u, typeof(int), adsEtherCatClient.cancellationToken));
                }
                else
                {
                    Func<Task<Task<ResultAnyValue>>, Task<ResultAnyValue>> continouationTask = t => Task.Run(async () => await adsClient.ReadAnyAsync(0xF302u, 0x10000000u, typeof(int), adsEtherCatClient.cancellationToken));
                    resultTask = resultTask.ContinueWith(t => continouationTask(t));
                }

                // Result blocks until the outer task finishes and yields the inner read task.
                // Awaiting that inner task gives this probe's ResultAnyValue.
                ResultAnyValue result = await resultTask.Result;

                if (result.ErrorCode == AdsErrorCode.NoError)
                {
                    return true;
                }
                else
                {
                    if (adsClient.IsConnected)
                    {
                        // If Disconnect reports failure, the client and its subscriptions are left
                        // as they are and false is returned.
                        if (!adsClient.Disconnect())
                        {
                            return false;
                        }

                        adsEtherCatClient.isEventsSubscribed = false;
                        adsClient.ConnectionStateChanged -= adsEtherCatClient.Client_ConnectionStateChanged;
                        adsClient.RouterStateChanged -= adsEtherCatClient.Client_RouterStateChanged;
                        adsClient.Close();
                        adsEtherCatClient.cancellationTokenSource.Cancel();
                        adsClient = null;
                        adsEtherCatClient.client = null;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                semaphore.Release();
            }

            // Reached when an exception was swallowed or the probe failed.
            return false;
        }

        /// <summary>
        /// Disconnect client.
        /// </summary>
        internal bool DisconnectClient()
        {
            // With no client, or one that is not connected, there is nothing to do and the result
            // is true. False is returned only when Disconnect itself reports failure.
            if (this.client?.IsConnected ?? false)
            {
                this.log.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.Disconnect).Write();
                if (!this.client.Disconnect())
                {
                    return false;
                }

                // The route is removed before local state is cleared, using the same address data
                // that ConnectClient used to start listening.
                AdsRouter.Instance.RemoveRoute(this.amsNetId, this.ipAddress, this.port);
                this.isEventsSubscribed = false;
                this.client.ConnectionStateChanged -= this.Client_ConnectionStateChanged;
                this.client.RouterStateChanged -= this.Client_RouterStateChanged;
                this.client.Close();
                // Cancelling the token cancels any read or write still pending on this connection.
                this.cancellationTokenSource.Cancel();
                this.client = null;
            }

            return true;
        }

        /// <summary>
        /// Reads the ether cat master server state.
        /// </summary>
        /// <param name="scanClient">The scan client.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        private static async Task<string> ReadEtherCatMasterServerState(
            AdsClient scanClient,
            CancellationToken cancellationToken)
        {
            // Read the current server state.
            ResultAnyValue serverState = await scanClient.ReadAnyAsync(
                                                  3u,
                                                  256u,
                                                  typeof(uint),
                                                  cancellationToken).ConfigureAwait(false);
            // The value is formatted as uppercase hex without padding. For example, 8 gives "8"
            // and 0x208 gives "208".
            string serverStateHexValue = Convert.ToUInt32(serverState.Value).ToString("X");
            return serverStateHexValue;
        }

        /// <summary>
        /// Return the number of ethercat slaves are in the network.
        /// </summary>
        /// <param name="scanClient">The scan client.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        private static async Task<uint> EtherCatSlaveCount(
            AdsClient scanClient,
            CancellationToken cancellationToken)
        {
            // Returns the actual number of EtherCAT slaves.
            ResultAnyValue slaveCount = await scanClient.ReadAnyAsync(
                                                 6u,
                                                 0u,
                                                 typeof(uint),
                                                 cancellationToken).ConfigureAwait(false);

            // Convert.ToUInt32 unboxes the ReadAnyAsync result; the count is later used to size
            // the ID read.
            return Convert.ToUInt32(slaveCount.Value);
        }

        /// <summary>
        /// Return the list of distinct device address in the network.
        /// </summary>
        /// <param name="slaveCount">The slave count.</param>
        /// <param name="scanClient">The scan client.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        private static async Task<List<string>> EtherCatSlaveIds(
            uint slaveCount,
            AdsClient scanClient,
            CancellationToken cancellationToken)
        {
            // Returns the actual IDs of all EtherCAT slaves in the system. 1 uint16 = 2 bytes.
            List<string> slaveIds = new List<string>();
            // Two bytes are requested per slave; for example, three slaves give a six-byte read.
            ResultAnyValue slaveDeviceIdResult = await scanClient.ReadAnyAsync(
                                                          7u,
                                                          0u,
                                                          typeof(byte[]),
                                                          new[] { (int)slaveCount * 2 },
                                                          cancellationToken).ConfigureAwait(false);

            // Convert the ID in a readable list of Ids. From 00050002 to 0002 and 0005.
            byte[] slaveDeviceId = (byte[])slaveDeviceIdResult.Value;
            // The bytes are walked in pairs. For example, bytes 02 00 05 00 give the pairs {02,00}
            // and {05,00}, which become "0002" and "0005" after the reverse below.
            for (int i = 0; i < slaveDeviceId.Length; i += 2)
            {
                byte[] slaveId = new byte[2];
                slaveId[0] = slaveDeviceId[i];

                // For an odd-length array, the last lone byte keeps 0 as its partner. So 07
                // becomes {07,00}, then "0007" after the reverse.
                if (i + 1 < slaveDeviceId.Length)
                {
                    slaveId[1] = slaveDeviceId[i + 1];
                }

                // The reverse puts the high byte first, so the hex string reads as the 16-bit
                // address.
                Array.Reverse(slaveId);
                string slaveIdHexString = BitConverter.ToString(slaveId).Replace("-", "");
                if (!string.IsNullOrEmpty(slaveIdHexString))
                    slaveIds.Add(slaveIdHexString);
            }

            return slaveIds;
        }

        /// <summary>
        /// Reads 16 bytes for the slave at indexOffset and keeps the first four, reversed to put
        /// the high byte first. For example, bytes 3B 00 00 00 become "0000003B", the value
        /// StartScanDevices filters on.
        /// </summary>
        private static async Task<string> VendorId(uint indexOffset, AdsClient scanClient, CancellationToken cancellationToken)
        {
            // Take first four from the vendorId assume that it is Lanrovel.
            ResultAnyValue vendorIdArrayResult =
                await scanClient.ReadAnyAsync(
                    17u,
                    indexOffset,
                    typeof(byte[]),
                    new[] { 16 },
                    cancellationToken).ConfigureAwait(false);
            byte[] vendorIdArray = (byte[])vendorIdArrayResult.Value;
            byte[] firstFour = vendorIdArray.Take(4).ToArray();
            Array.Reverse(firstFour);
            string vendorId = BitConverter.ToString(firstFour).Replace("-", "");
            return vendorId;
        }

        /// <summary>
        /// Reads the state of an ether cat slave device.
        /// </summary>
        /// <returns>state.</returns>
        private static async Task<string> EtherCatSlaveDeviceState(uint indexOffset, AdsClient scanClient, CancellationToken cancellationToken)
        {
            // The slave address is the index offset. The state comes back as unpadded uppercase
            // hex, the same format as the master state.
            var slaveDeviceState = await scanClient.ReadAnyAsync(
                                                     9u,
                                                     indexOffset,
                                                     typeof(uint),
                                                     cancellationToken).ConfigureAwait(false);
            return Convert.ToUInt32(slaveDeviceState.Value).ToString("X");
        }

        /// <summary>
        /// Scans the network through a temporary client: it checks the master state, counts the
        /// slaves and reads their addresses. It then keeps slaves whose state ends in "02" or "08"
        /// and returns those whose vendor string matches. It returns null when the connect fails,
        /// the master state is not accepted, or there are no slaves. It returns an empty list when
        /// slaves exist but none pass both filters.
        /// </summary>
        public static async Task<List<string>> StartScanDevices(string amsNetId, string ipAddress, string userName, string password)
        {
            // This token source is local to the scan and separate from any instance token.
            var cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = cancellationTokenSource.Token;
            AdsClient scanClient = new AdsClient();
            try
            {
                // Port -1 is used both here and in the RemoveRoute call of the finally block.
                if (!isTwinCatPresent)
                    await AdsRouter.Instance.StartRouteListening(amsNetId, ipAddress, userName, password, -1);

                List<string> deviceAddress = new List<string>();
                // The scan uses fixed port 65535 rather than an instance port.
                AmsAddress amsAddress = new AmsAddress(new AmsNetId(amsNetId), 65535);
                scanClient.Connect(amsAddress);

                // Early returns still pass through the finally block, which removes the route and
                // closes the client.
                if (!scanClient.IsConnected)
                    return null;

                // Read the current server state.
                var etherCatServerState = await ReadEtherCatMasterServerState(scanClient, cancellationToken).ConfigureAwait(false);
                // The master state is kept as uppercase hex with no leading zeros. Only its last
                // two characters are compared, so a state value below 0x10 is first padded to two
                // characters.
                string lastTwoChar = etherCatServerState.PadLeft(2, '0');
                // For example, "208" keeps "08" and passes, while "1" becomes "01" and fails.
                lastTwoChar = lastTwoChar.Substring(lastTwoChar.Length - 2, 2);
                if (lastTwoChar != "02" && lastTwoChar != "08")
                {
                    return null;
                }

                // Returns the actual number of EtherCAT slaves.
                var slaveCount = await EtherCatSlaveCount(scanClient, cancellationToken).ConfigureAwait(false);

                // Zero slaves gives null rather than an empty list, so callers can tell this case
                // from "none matched".
                if (slaveCount == 0)
                {
                    return null;
                }

                // Returns the actual IDs of all EtherCAT slaves in the system. 1 uint16 = 2 bytes.
                var slaveIds = await EtherCatSlaveIds(slaveCount, scanClient, cancellationToken).ConfigureAwait(false);

                // Now read the state of each ether cat device.
                var tasks = slaveIds.Select(async t =>
                {
                    // Each hex ID is parsed back to a number to use as the index offset. For
                    // example, "0002" becomes offset 2.
                    var state = await EtherCatSlaveDeviceState(Convert.ToUInt32(t, 16), scanClient, cancellationToken).ConfigureAwait(false);
                    return new
                    {
                        Id = t,
                        State = state
                    };
                });

                // All state reads run concurrently on the one scanClient. If any read throws,
                // WhenAll rethrows and the scan fails after its cleanup runs.
                var results = await Task.WhenAll(tasks);
                // The state is padded to two characters and its last two are compared. For
                // example, "8" becomes "08", "108" gives "08", and "12" gives "12", which is
                // dropped.
                var slaveStates = results
                    .Where(r => (new[] { "02", "08" }).Contains(r.State.PadLeft(2, '0').Substring(Math.Max(r.State.Length, 2) - 2, 2)))
                    .Select(r => r.Id)
                    .ToList();
                var vendortasks = slaveStates.Select(async t =>
                {
                    var vendorId = await VendorId(Convert.ToUInt32(t, 16), scanClient, cancellationToken).ConfigureAwait(false);
                    return new
                    {
                        Id = t,
                        VendorId = vendorId
                    };
                });

                // Vendor reads run concurrently, but only for slaves that passed the state filter.
                var vendorResults = await Task.WhenAll(vendortasks);

                // Final check for devcies where vendorid is Lanrovel
                deviceAddress.AddRange(
                    vendorResults.Where(r => r.VendorId.Equals("0000003B"))
                        .Select(r => Convert.ToInt32(r.Id, 16).ToString()));

                // Addresses are returned as decimal strings; for example, ID "03E9" becomes
                // "1001".
                return deviceAddress;
            }
            finally
            {
                // Runs on every exit, including exceptions and null returns. It removes the -1
                // route even when no custom router was started.
                AdsRouter.Instance.RemoveRoute(amsNetId, ipAddress, -1);
                scanClient.Disconnect();
                scanClient.Close();
            }
        }

        /// <summary>
        /// Reads the parameter.
        /// </summary>
        /// <param name="indexGroup">The index group.</param>
        /// <param name="indexOffset">The index offset.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="byteLength">if having byte array parameter length.</param>
        internal async Task<FrameResult> ReadParameterAsync(uint indexGroup, uint indexOffset, SoltanoDataType dataType, int byteLength)
        {
            // Reads one parameter: it fills in a default length, maps the data type to a .NET
            // type, and sends the call to the string, byte-array or plain reader.
            this.log.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.ReadParameterAsyncInvoke, indexGroup, indexOffset, dataType, byteLength).Write();

            // Parameter reads are serialized; the finally block releases the gate on every path,
            // including exceptions.
            await this.semaphoreSlim.WaitAsync().ConfigureAwait(false);

            try
            {
                // Check whether byte length is passed or not (in the case of string and byte array parameter).
                // If not then decide constant length 255 for string & 10240 for byte[].
                if (byteLength == 0)
                {
                    // Defaults apply only when the length is 0. A caller's nonzero length is kept,
                    // and plain typed reads ignore the length entirely.
                    if (dataType == SoltanoDataType.String)
                        byteLength = 255;
                    else if (dataType == SoltanoDataType.ByteArray16)
                        byteLength = 10240;
                }

                // The lookup happens before the client check, so an unmapped data type throws even
                // when disconnected.
                var systemDataType = this.soltanoDataTypeToSystemTypeMap[dataType];

                if (this.client == null)
                {
                    return new FrameResult(SoltanoError.Connection, SoltanoErrorCategory.Connection);
                }

                FrameResult parameterResult = dataType switch
                {
                    SoltanoDataType.ByteArray16 => await this.ReadByteArrayParameterAsync(indexGroup, indexOffset, systemDataType, byteLength),
                    SoltanoDataType.String => await this.ReadStringParameterAsync(indexGroup, indexOffset, systemDataType, byteLength),
                    _ => await this.ReadUnspecifiedParameterAsync(indexGroup, indexOffset, systemDataType, byteLength),
                };

                return parameterResult;
            }
            finally
            {
                this.semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// This method is for regular reading, using read api for read memory.
        /// The System Type of the parameter is passed as type for TwinCAT`s read method.
        /// </summary>
        /// <param name="indexGroup">Index group for ADS read write request.</param>
        /// <param name="indexOffset">Index offset for ADS read write request.</param>
        /// <param name="type">System.Type of the Parameter data type.</param>
        /// <param name="byteLength">if having byte array parameter length.</param>
        private async Task<FrameResult> ReadUnspecifiedParameterAsync(uint indexGroup, uint indexOffset, Type type, int byteLength)
        {
            // The .NET type alone sets the read size here; byteLength is not used.
            ResultAnyValue result = await this.client.ReadAnyAsync(indexGroup, indexOffset, type, this.cancellationToken).ConfigureAwait(false);

            if (result.ErrorCode != AdsErrorCode.NoError)
            {
                this.log.Create().Level(LogLevel.Error).Text(this.ToString).Text(TextData.ErrorWhileReading, indexOffset, type, result.ErrorCode).Write();
                // ADS errors go through HandleAdsErrorCodes, which may disconnect the client.
                return this.HandleAdsErrorCodes(result?.ErrorCode, indexOffset);
            }

            this.log.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.ReadParameterAsyncReadResult, indexGroup, indexOffset, type, result.Value).Write();
            return new FrameResult(result?.Value);
        }

        /// <summary>
        /// If SoltanoDataType is string then run this. also using same read api, but here we will mention DataType as string. and take first 255 symbols as string for safe side as per
        /// legacy SOLTANO implementation.
        /// </summary>
        /// <param name="indexGroup">Index group for ADS read write request.</param>
        /// <param name="indexOffset">Index offset for ADS read write request.</param>
        /// <param name="type">System.Type of the Parameter data type.</param>
        /// <param name="byteLength">if having byte array parameter length.</param>
        private async Task<FrameResult> ReadStringParameterAsync(uint indexGroup, uint indexOffset, Type type, int byteLength)
        {
            // Up to two attempts are made, and a retry happens only after DeviceSyntax. A null
            // result, NoError or any other error code ends the loop.
            ResultAnyValue result = null;
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    // The typed read uses byteLength as the string length. If that call throws
                    // ArgumentOutOfRangeException, the same attempt falls back to an ASCII string
                    // read of byteLength bytes.
                    result = await this.client.ReadAnyAsync(indexGroup, indexOffset, type, new[] { byteLength }, this.cancellationToken).ConfigureAwait(false);
                }
                catch (ArgumentOutOfRangeException)
                {
                    result = await this.client.ReadAnyStringAsync(indexGroup, indexOffset, byteLength, Encoding.ASCII, this.cancellationToken).ConfigureAwait(false);
                }

                if (result == null || result.ErrorCode == AdsErrorCode.NoError || result.ErrorCode != AdsErrorCode.DeviceSyntax)
                {
                    break;
                }
            }

            // DeviceSyntax after both attempts escalates to one more synchronous read in
            // HandleDeviceSyntaxError.
            if (result != null && result.ErrorCode == AdsErrorCode.DeviceSyntax)
            {
                this.log.Create().Level(LogLevel.Error).Text(this.ToString).Text(TextData.ErrorWhileReading, indexOffset, type, result.ErrorCode).Write();
                return await this.HandleDeviceSyntaxError(indexGroup, indexOffset, type, byteLength);
            }

            // Any other error, or no result at all, is mapped by HandleAdsErrorCodes.
            if (result == null || result.ErrorCode != AdsErrorCode.NoError)
            {
                return this.HandleAdsErrorCodes(result?.ErrorCode, indexOffset);
            }

            this.log.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.ReadParameterAsyncReadResult, indexGroup, indexOffset, type, result.Value).Write();
            return new FrameResult(result?.Value);
        }

        /// <summary>
        /// If SoltanoDataType is byte Array then run this, here byte[] as type then read bytes of memory. for ethercat profile parameters breadcap, firmware upgrade...
        /// </summary>
        /// <param name="indexGroup">Index group for ADS read write request.</param>
        /// <param name="indexOffset">Index offset for ADS read write request.</param>
        /// <param name="dataType">System.Type of the Parameter data type.</param>
        /// <param name="byteLength">if having byte array parameter length.</param>
        private async Task<FrameResult> ReadByteArrayParameterAsync(uint indexGroup, uint indexOffset, Type dataType, int byteLength)
        {
            // The buffer is sized by byteLength, which defaults to 10240 when the caller passed 0.
            byte[] buffer = new byte[byteLength];
            Memory<byte> readBuffer = new Memory<byte>(buffer);

            ResultRead result = await this.client.ReadAsync(indexGroup, indexOffset, readBuffer, this.cancellationToken).ConfigureAwait(false);

            if (result.ErrorCode != AdsErrorCode.NoError)
            {
                this.log.Create().Level(LogLevel.Error).Text(this.ToString).Text(TextData.ErrorWhileReading, indexOffset, dataType, result.ErrorCode).Write();

                return this.HandleAdsErrorCodes(result?.ErrorCode, indexOffset);
            }

            // The log joins the whole buffer, including any trailing bytes the device did not
            // fill.
            this.log.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.ReadParameterAsyncReadResult, indexGroup, indexOffset, dataType, string.Join(", ", buffer)).Write();
            // Only the bytes actually read are returned. For example, 300 bytes read into the
            // 10240-byte buffer give a 300-element array.
            byte[] rawBytes = new byte[result.ReadBytes];
            Array.Copy(buffer, rawBytes, result.ReadBytes);

            return new FrameResult(rawBytes);
        }

        /// <summary>
        /// Makes a final attempt with the synchronous ReadAny on a thread-pool task. If that throws
        /// AdsErrorException, the exception's own error code is mapped through HandleAdsErrorCodes.
        /// </summary>
        private async Task<FrameResult> HandleDeviceSyntaxError(uint indexGroup, uint indexOffset, Type type, int byteLength)
        {
            try
            {
                this.log.Create().Level(LogLevel.Error).Text(this.ToString).Text("Still getting DeviceSyntax error trying reading using ReadAny method").Write();
                Func<FrameResult> dummyNeededForTask = () =>
                {
                    object result = this.client.ReadAny(indexGroup, indexOffset, type, new int[] { byteLength });
                    return new FrameResult(result);
                };

                await Task.Run(() => dummyNeededForTask());
                return this.HandleAdsErrorCodes(AdsErrorCode.DeviceSyntax, indexOffset);
            }
            catch (AdsErrorException e)
            {
                this.log.Create().Level(LogLevel.Error).Text(this.ToString).Text(TextData.ErrorWhileReading + e.ErrorCode.ToString()).Write();
                return this.HandleAdsErrorCodes(e?.ErrorCode, indexOffset);
            }
        }

        /// <summary>
        /// Turns an ADS error code into a failed FrameResult, with a side effect for two cases. A
        /// timeout or invalid state disconnects the client. An invalid offset at one particular
        /// offset sets Parameter8585NotPresent.
        /// </summary>
        private FrameResult HandleAdsErrorCodes(AdsErrorCode? errorCode, uint? indexOffset = null)
        {
            switch (errorCode)
            {
                case AdsErrorCode.ClientSyncTimeOut:
                case AdsErrorCode.DeviceInvalidState:
                    // DisconnectClient nulls the client, so every later read or write returns a
                    // Connection result until ConnectClient runs again.
                    bool result = this.DisconnectClient();

                    if (!result)
                    {
                        this.log.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.AdsClientDisconnectedFailed).Write();
                    }

                    return new FrameResult(SoltanoError.Connection, SoltanoErrorCategory.Connection);
                case AdsErrorCode.DeviceInvalidOffset:
                    // Only parameter reads and writes pass an offset. WriteFrameAsync and
                    // ReadFrameAsync pass none, so their errors never set this flag, even though
                    // they use this offset. The flag only matters the next time ConnectClient
                    // builds a new AdsClient.
                    if (indexOffset == 0x21890000)
                        this.Parameter8585NotPresent = true;
                    return new FrameResult(SoltanoError.DeviceSyntax, SoltanoErrorCategory.Connection);
                default:
                    // Any other code, including null, maps to an Internal error.
                    return new FrameResult(SoltanoError.Internal, SoltanoErrorCategory.Connection);
            }
        }

        /// <summary>
        /// Writes the parameter.
        /// </summary>
        /// <param name="indexGroup">Index group for ADS read write request.</param>
        /// <param name="indexOffset">Index offset for ADS read write request.</param>
        /// <param name="dataType">Data type of the parameter to be written.</param>
        /// <param name="value">Value to be written.</param>
        /// <returns>FrameResult.</returns>
        internal async Task<FrameResult> WriteParameterAsync(uint indexGroup, uint indexOffset, SoltanoDataType dataType, object value)
        {
            // Writes one parameter: it converts the value for the data type, makes up to two
            // attempts, and maps the final error code.
            this.log.Create().Level(LogLevel.Info).Text(this.ToString).Text(TextData.WriteParameterAsyncInvoke, indexGroup, indexOffset, dataType, value).Write();

            await this.writeParameterSemaphoreSlim.WaitAsync().ConfigureAwait(false);

            try
            {
                if (this.client == null)
                {
                    return new FrameResult(SoltanoError.Connection, SoltanoErrorCategory.Connection);
                }

                // A data type without a conversion skips the write and reaches the
                // FrameResult(null, true) return after the gate is released.
                if (this.soltanoDataTypeToSystemTypeConversation.TryGetValue(dataType, out Func<object, object> conversionFunc))
                {
                    // Empty is only a starting value; the loop always runs at least once and
                    // overwrites it.
                    ResultWrite result = ResultWrite.Empty;
                    for (int i = 0; i < 2; i++)
                    {
                        // The value is converted again on each attempt. A conversion exception
                        // propagates to the caller, and the finally block still releases the gate.
                        result = await this.client.WriteAnyAsync(indexGroup, indexOffset, conversionFunc(value), this.cancellationToken).ConfigureAwait(false);
                        // Only DeviceSyntax triggers the second attempt, and it is logged as a
                        // warning plus an error. Any other outcome ends the loop at once.
                        if (result.ErrorCode == AdsErrorCode.DeviceSyntax)
                        {
                            this.log.Create().Level(LogLevel.Warning).Text(this.ToString).Text($"WriteAttept: {i + 1}").Write();
                            this.log.Create().Level(LogLevel.Error).Text(this.ToString).Text(TextData.ErrorWhileWriting + result.ErrorCode.ToString()).Write();
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (result.ErrorCode != AdsErrorCode.NoError)
                    {
                        this.log.Create().Level(LogLevel.Error).Text(this.ToString).Text(TextData.ErrorWhileWriting + result.ErrorCode.ToString() + indexOffset.ToString() + dataType.ToString()).Write();

                        return this.HandleAdsErrorCodes(result?.ErrorCode, indexOffset);
                    }
                    else
                    {
                        return new FrameResult();
                    }
                }
            }
            finally
            {
                this.writeParameterSemaphoreSlim.Release();
            }

            // Reached only when the data type has no entry in the conversion map.
            return new FrameResult(null, true);
        }

        /// <summary>
        /// Writes the frame.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns>Frame result.</returns>
        internal async Task<FrameResult> WriteFrameAsync(byte[] buffer, int timeout)
        {
            await this.writeFrameSemaphoreSlim.WaitAsync().ConfigureAwait(false);

            try
            {
                if (this.client == null)
                {
                    return new FrameResult(SoltanoError.Connection, SoltanoErrorCategory.Connection);
                }

                // The timeout stays set on the shared client, so later reads and writes of any
                // kind use it until another frame write changes it.
                this.client.Timeout = timeout;
                ReadOnlyMemory<byte> readOnlyBuffer = new ReadOnlyMemory<byte>(buffer);
                // Frames always go to this fixed group and offset; ReadFrameAsync reads from the
                // same place.
                var result = await this.client.WriteAsync(0xF302u, 0x21890000u, readOnlyBuffer, this.cancellationToken).ConfigureAwait(false);

                if (result.ErrorCode != AdsErrorCode.NoError)
                {
                    this.log.Create().Level(LogLevel.Error).Text(this.ToString).Text(TextData.ErrorWhileWriteFrameAsync, result.ErrorCode).Write();
                    // No offset is passed, so only the disconnect and Internal mappings can apply
                    // here.
                    return this.HandleAdsErrorCodes(result?.ErrorCode);
                }

                return new FrameResult();
            }
            finally
            {
                this.writeFrameSemaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Reads the frame.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="timeout">The timeout.</param>
        internal async Task<FrameResult> ReadFrameAsync(byte[] buffer, int timeout)
        {
            await this.readFrameSemaphoreSlim.WaitAsync().ConfigureAwait(false);
            try
            {
                // The read goes into a fresh 1024-byte buffer. The received bytes reach the caller
                // only through the returned FrameResult.
                buffer = new byte[1024];
                Memory<byte> readBuffer = new Memory<byte>(buffer);

                if (this.client == null)
                {
                    return new FrameResult(SoltanoError.Connection, SoltanoErrorCategory.Connection);
                }

                var result = await this.client.ReadAsync(0xF302u, 0x21890000u, readBuffer, this.cancellationToken).ConfigureAwait(false);

                if (result.ErrorCode != AdsErrorCode.NoError)
                {
                    this.log.Create().Level(LogLevel.Error).Text(this.ToString).Text(TextData.ErrorWhileReadFrameAsync, result.ErrorCode).Write();
                    return this.HandleAdsErrorCodes(result?.ErrorCode);
                }

                // Only the bytes actually read are copied out. For example, a 40-byte frame yields
                // a 40-element array.
                var rawBytes = new byte[result.ReadBytes];
                Array.Copy(buffer, rawBytes, result.ReadBytes);

                // The first successful frame read attaches the state-change handlers once per
                // connection; both teardown paths clear the flag.
                if (!this.isEventsSubscribed)
                {
                    this.isEventsSubscribed = true;
                    if (this.client != null)
                    {
                        this.client.ConnectionStateChanged += this.Client_ConnectionStateChanged;
                        this.client.RouterStateChanged += this.Client_RouterStateChanged;
                    }
                }

                return new FrameResult(rawBytes);
            }
            finally
            {
                this.readFrameSemaphoreSlim.Release();
            }
        }
    }
}
