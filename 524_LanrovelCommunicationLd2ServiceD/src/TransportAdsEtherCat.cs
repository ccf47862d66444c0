/*
 * Wraps an AdsEtherCatClient behind IDataTransport, turning driver frames into ADS parameter
 * reads, parameter writes and raw frame writes, and reading reply frames back. TryConnectAsync
 * pings the configured IP address before connecting the client, and DisconnectAsync and Dispose
 * tear the connection down. A single-slot semaphore serializes connect, disconnect and receive,
 * while TransmitFrameAsync runs without it. Connection state lives in State, which is fed by the
 * client's router and client events and by the outcome of each connect, receive and disconnect.
 * ADS errors raised during receive or transmit are logged and rethrown as SoltanoException with
 * the Transport category.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat;

using System;
using System.Collections.Generic;
using System.Text;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Logging.Contracts;
using TwinCAT.Ads;

/// <summary>
/// TransportAdsEtherCat
/// </summary>
internal class TransportAdsEtherCat : IDataTransport
{
    private readonly IAdsEtherCatConfiguration config;
    private readonly ILog log;
    /// <summary>
    /// Count 1 of 1, so at most one of TryConnectAsync, DisconnectAsync and ReceiveFrameAsync holds
    /// it at a time; Dispose disposes it only after a successful disconnect.
    /// </summary>
    private readonly SemaphoreSlim semaphore1;
    private bool isDisposed = false;
    private ConnectionState state;
    /// <summary>
    /// Cancelled at the start of each disconnect and by Dispose, and replaced after a successful
    /// connect or a failed disconnect; a successful disconnect leaves the cancelled source in
    /// place.
    /// </summary>
    private CancellationTokenSource disconnectCancelSource;
    /// <summary>
    /// Target of the reachability ping in TryConnectAsync.
    /// </summary>
    private string PrivalixIPAddress = null;
    /// <summary>
    /// Result of the latest DisconnectClient call; Dispose reads it to decide whether to finish
    /// disposal.
    /// </summary>
    private bool isAdsEtherCatClientDisconnected = false;
    private readonly AdsEtherCatClient adsEtherCatClient;

    /// <summary>
    /// Matched against the first byte of an outgoing frame, e.g. a frame starting with 0x52 ('R')
    /// is a parameter read.
    /// </summary>
    private const char ReadParameter = 'R';
    private const char WriteParameter = 'W';
    private const char FileOperation = 'F';

    /// <summary>
    /// Initializes a new instance of the <see cref="TransportAdsEtherCat" /> class.
    /// </summary>
    /// <param name="config">The configuration.</param>
    /// <param name="log">The log.</param>
    /// <param name="connectionAddress">ADS connection address.</param>
    public TransportAdsEtherCat(IAdsEtherCatConfiguration config, ILog log, AdsConnectionAddress connectionAddress)
    {
        this.semaphore1 = new SemaphoreSlim(1, 1);
        this.adsEtherCatClient = new AdsEtherCatClient(log,
                        connectionAddress.IpAddress,
                        connectionAddress.AmsNetId,
                        connectionAddress.Port,
                        connectionAddress.UserName,
                        connectionAddress.Password);
        this.PrivalixIPAddress = connectionAddress.IpAddress;
        this.config = config;
        this.log = log;
        // A successful DisconnectAsync removes these subscriptions and TryConnectAsync restores
        // them.
        this.adsEtherCatClient.RouterConnectionChanged += this.Client_RouterConnectionChanged;
        this.adsEtherCatClient.ClientConnectionChanged += this.Client_ClientConnectionChanged;

        log.Create()
            .Level(LogLevel.Verbose)
            .Text(this.ToString)
            .Text(Resources.TextData.LogInstanceCreated)
            .Write();
    }

    /// <summary>
    /// Returns true only when the reply status is Success; a timeout gives false, while errors
    /// thrown by Ping propagate, where TryConnectAsync's catch turns them into false.
    /// </summary>
    private static async Task<bool> CheckByPingAsync(string ip, int timeout)
    {
        using var ping = new Ping();
        var reply = await ping.SendPingAsync(ip, timeout).ConfigureAwait(false);
        var pingOk = reply.Status == IPStatus.Success;
        return pingOk;
    }

    /// <inheritdoc />
    public event EventHandler<ConnectionStateChangedEventArgs> ConnectionChanged;

    /// <summary>
    /// Gets ADS client connection state change event.
    /// </summary>
    /// <param name="sender">sender.</param>
    /// <param name="e">Event arguments.</param>
    private void Client_ClientConnectionChanged(object sender, TwinCAT.ConnectionStateChangedEventArgs e)
    {
        // Setting State raises ConnectionChanged from a pool thread only when the value changes;
        // the direct invoke below fires on every event with the client as sender, so subscribers
        // can be notified from both places.
        var systemState = AdsConnectionStateConverter.ClientConnectionStateConversation(e.NewState);
        var connectionChangedEventArgs = new ConnectionStateChangedEventArgs(this, systemState);
        State = systemState;
        this.ConnectionChanged?.Invoke(sender, connectionChangedEventArgs);
        log.Create()
            .Level(LogLevel.Verbose)
            .Text(this.ToString)
            .Text(Resources.TextData.ClientConnectionChanged)
            .Write();
    }

    /// <summary>
    /// Gets the Ads client router connection state change event.
    /// </summary>
    /// <param name="sender">sender.</param>
    /// <param name="e">Event arguments.</param>
    private void Client_RouterConnectionChanged(object sender, AmsRouterNotificationEventArgs e)
    {
        var systemState = AdsConnectionStateConverter.RouterConnectionStateConversation(e.State);
        var connectionChangedEventArgs = new ConnectionStateChangedEventArgs(this, systemState);
        State = systemState;
        this.ConnectionChanged?.Invoke(sender, connectionChangedEventArgs);
        log.Create()
            .Level(LogLevel.Verbose)
            .Text(this.ToString)
            .Text(Resources.TextData.RouterConnectionChanged)
            .Write();
    }

    /// <inheritdoc />
    public bool Parameter8585NotPresent { get => adsEtherCatClient.Parameter8585NotPresent; }

    /// <inheritdoc />
    public async void Dispose()
    {
        // Being async void, callers cannot await this or see its exceptions, so all are caught and
        // logged. Disposal completes only when the client reports a successful disconnect;
        // otherwise isDisposed stays false and a later call retries.
        if (this.isDisposed)
        {
            return;
        }

        var log1 = this.log.Create()
                    .Level(LogLevel.Verbose)
                    .Text(this.ToString)
                    .Text(Resources.TextData.LogDisposing)
                    .StartSpan();

        this.disconnectCancelSource?.Cancel();

        try
        {
            await this.DisconnectAsync().ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            this.log.Create()
                      .Level(LogLevel.Error)
                      .Text(this.ToString)
                      .Text(Resources.TextData.ExceptionOccured)
                      .Error(exception)
                      .Write();
        }
        finally
        {
            log1.Write();
            if (this.isAdsEtherCatClientDisconnected == true)
            {
                this.log.Create()
                          .Level(LogLevel.Verbose)
                          .Text(this.ToString)
                          .Text(Resources.TextData.AdsClientDisconnected)
                          .Write();

                this.isDisposed = true;
                // From here, SemaphoreSlim throws ObjectDisposedException to any connect or
                // receive, and DisconnectAsync throws its own through isDisposed.
                this.semaphore1.Dispose();
            }
            else
            {
                this.log.Create()
                          .Level(LogLevel.Verbose)
                          .Text(this.ToString)
                          .Text(Resources.TextData.AdsClientDisconnectedFailed)
                          .Write();

                // Gives later receive and transmit calls an uncancelled token to link to after the
                // failed attempt.
                this.disconnectCancelSource = new CancellationTokenSource();
            }
        }
    }

    /// <inheritdoc />
    public ConnectionState State
    {
        get
        {
            return this.state;
        }
        set
        {
            if (value == this.state)
            {
                return;
            }

            this.state = value;
            // Raised on an unawaited thread-pool task; the lambda reads this.state when it runs,
            // so after two quick changes both notifications can carry the later value.
            _ = Task.Run(() =>
                {
                    this.ConnectionChanged?.Invoke(this, new ConnectionStateChangedEventArgs(this, this.state));
                });
        }
    }

    /// <inheritdoc />
    public async Task DisconnectAsync()
    {
        if (this.isDisposed)
        {
            throw new ObjectDisposedException(nameof(DisconnectAsync));
        }

        // Cancelled before waiting on the semaphore, so this happens even while a receive or
        // connect still holds the lock.
        if (this.disconnectCancelSource != null && !this.disconnectCancelSource.IsCancellationRequested)
        {
            this.disconnectCancelSource.Cancel();
        }

        var log1 = this.log.Create()
                   .Level(LogLevel.Information)
                   .Text(this.ToString)
                   .Text(Resources.TextData.LogDisconnect)
                   .StartSpan();
        // No timeout: a disconnect queues behind any connect or receive in progress.
        await this.semaphore1.WaitAsync().ConfigureAwait(false);
        try
        {
            // Reset first so that if DisconnectClient throws, the flag reads false and the finally
            // block creates a new cancellation source before the exception reaches the caller.
            this.isAdsEtherCatClientDisconnected = false;
            this.isAdsEtherCatClientDisconnected = this.adsEtherCatClient.DisconnectClient();
            if (this.isAdsEtherCatClientDisconnected == true)
            {
                // Handlers are detached before State is set, so later client state events no
                // longer reach this instance.
                this.adsEtherCatClient.ClientConnectionChanged -= new EventHandler<TwinCAT.ConnectionStateChangedEventArgs>(this.Client_ClientConnectionChanged);
                this.adsEtherCatClient.RouterConnectionChanged -= new EventHandler<TwinCAT.Ads.AmsRouterNotificationEventArgs>(this.Client_RouterConnectionChanged);
                this.State = ConnectionState.Unconnected;
            }
        }
        finally
        {
            log1.Write();
            if (!this.isAdsEtherCatClientDisconnected)
            {
                this.disconnectCancelSource = new CancellationTokenSource();
            }

            this.semaphore1.Release();
        }
    }

    /// <inheritdoc />
    public async Task<ReadFrameResult> ReceiveFrameAsync(int bufferSize, int timeout)
    {
        // Allocated before the wait; a negative bufferSize throws OverflowException here.
        byte[] buffer = new byte[bufferSize];
        var isObtained = await this.semaphore1.WaitAsync(timeout).ConfigureAwait(false);
        if (!isObtained)
        {
            // Three result shapes: lock not obtained sets the first flag, an unconnected transport
            // sets the second, and a completed read clears both.
            return new ReadFrameResult(Array.Empty<byte>(), true, false);
        }
        try
        {
            if (this.State == ConnectionState.Unconnected)
            {
                return new ReadFrameResult(Array.Empty<byte>(), false, true);
            }

            using var timeoutSource = new CancellationTokenSource(timeout);
            // disconnectCancelSource is created only by TryConnectAsync or by a failed disconnect.
            // Reaching this point before either has run throws NullReferenceException.
            using var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(this.disconnectCancelSource.Token, timeoutSource.Token);
            FrameResult result;
            try
            {
                result = await this.adsEtherCatClient.ReadFrameAsync(buffer, timeout).ConfigureAwait(false);
                // On a connection error the data is still returned below with both flags clear;
                // the caller sees the error only through State turning Unconnected.
                if (result.Result.IsConnectionError == true)
                {
                    this.log.Create()
                    .Level(LogLevel.Error)
                    .Text(this.ToString)
                    .Text(Resources.TextData.ErrorOccuredWhileReadParameterTransmit)
                    .Write();
                    this.State = ConnectionState.Unconnected;
                }
                else
                {
                    this.State = ConnectionState.Connected;
                }
            }
            catch (AdsErrorException exc)
            {
                var adsExc = exc;
                var processlog = ADSToSoltanoErrorCodeConverter.AdsErrorCodeToSoltanoErrorConversion(adsExc.ErrorCode.ToString());
                this.log.Create()
                      .Level(LogLevel.Error)
                      .Text(this.ToString)
                      .Text(processlog.ToString(), timeout)
                      .Write();
                this.State = ConnectionState.Unconnected;
                // The inner handler logs the converted code and then rethrows the original
                // exception, which the outer catch passes to the caller as a SoltanoException.
                throw;
            }
            // A Data value that is not a byte[] throws InvalidCastException, which the
            // AdsErrorException catch does not handle.
            return new ReadFrameResult((byte[])result.Data, false, false);

        }
        catch (AdsErrorException exc)
        {
            // Only AdsErrorException is converted; other exceptions pass through unchanged, and
            // finally still releases the semaphore.
            this.State = ConnectionState.Unconnected;
            var adsExc = exc;
            var processlog = ADSToSoltanoErrorCodeConverter.AdsErrorCodeToSoltanoErrorConversion(adsExc.ErrorCode.ToString());
            this.log.Create()
                  .Level(LogLevel.Error)
                  .Text(this.ToString)
                  .Text(Resources.TextData.ErrorWhileReceving)
                  .Error(adsExc)
                  .Write();
            throw new SoltanoException(processlog, SoltanoErrorCategory.Transport, adsExc.Message, adsExc);

        }
        finally
        {
            this.semaphore1.Release();
        }

    }

    /// <inheritdoc />
    public async Task<WriteFrameResult> TransmitFrameAsync(byte[] data, int timeout)
    {
        // Does not take the semaphore, so a transmit can overlap a connect, disconnect or receive.
        try
        {
            if (this.State == ConnectionState.Unconnected)
            {
                return new FrameResult(null, false, true);
            }

            using var timeoutSource = new CancellationTokenSource(timeout);
            // As in ReceiveFrameAsync, this needs disconnectCancelSource to exist.
            using var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(this.disconnectCancelSource.Token, timeoutSource.Token);
            // An empty data array throws IndexOutOfRangeException here, outside the catch below.
            // Bytes above 127 are logged as an invalid operation and get the same result as an
            // unmatched code.
            if (data[0] > 127)
            {
                this.log
                      .Create()
                      .Level(LogLevel.Error)
                      .Text(this.ToString)
                      .Text(Resources.TextData.InvalidOperation)
                      .Write();

                return new FrameResult(null, true, false);
            }
            // The byte is read as a character, e.g. 0x57 is 'W' and routes to the write path; any
            // other code breaks out to the final return.
            char operation = (char)data[0];
            switch (operation)
            {
                case ReadParameter:
                    return await this.TransmitReadParameterRequest(data, timeout, linkedTokenSource).ConfigureAwait(false);
                case WriteParameter:
                    return await this.TransmitWriteParameterRequest(data, timeout, linkedTokenSource).ConfigureAwait(false);
                case FileOperation:
                    return await this.TransmitRequest(data, timeout, linkedTokenSource).ConfigureAwait(false);
                default:
                    break;
            }
        }
        catch (AdsErrorException exc)
        {
            var adsExc = exc;
            var processlog = ADSToSoltanoErrorCodeConverter.AdsErrorCodeToSoltanoErrorConversion(adsExc.ErrorCode.ToString());
            this.log.Create()
                  .Level(LogLevel.Error)
                  .Text(this.ToString)
                  .Text(Resources.TextData.ErrorWhileTransmit)
                  .Error(exc)
                  .Write();
            throw new SoltanoException(processlog, SoltanoErrorCategory.Transport, exc.Message, exc);
        }

        return new FrameResult(null, true, false);
    }

    private async Task<FrameResult> TransmitReadParameterRequest(byte[] data, int timeout, CancellationTokenSource tt1)
    {
        ushort index = BitConverter.ToUInt16(data, 1);
        SoltanoDataType type = GetSoltanoDataType(BitConverter.ToUInt16(data, 3));
        uint length = BitConverter.ToUInt32(data, 5);
        uint block = BitConverter.ToUInt32(data, 9);
        // The client call decodes its arguments from the frame in machine byte order: 32-bit
        // values at bytes 3–6 and 7–10, the type code at 1–2 and a signed 32-bit value at 11–14,
        // so a read frame shorter than 15 bytes makes BitConverter throw an ArgumentException.
        var result = await this.adsEtherCatClient.ReadParameterAsync(BitConverter.ToUInt32(data, 3), BitConverter.ToUInt32(data, 7), GetSoltanoDataType(BitConverter.ToUInt16(data, 1)), BitConverter.ToInt32(data, 11)).ConfigureAwait(false);
        return result;
    }

    private async Task<FrameResult> TransmitWriteParameterRequest(byte[] data, int timeout, CancellationTokenSource tt1)
    {
        ushort index = BitConverter.ToUInt16(data, 1);
        SoltanoDataType type = GetSoltanoDataType(BitConverter.ToUInt16(data, 3));
        uint length = BitConverter.ToUInt32(data, 5);
        uint block = BitConverter.ToUInt32(data, 9);
        // Value bytes start at offset 13; a 13-byte frame gives an empty value, and a shorter one
        // throws from BitConverter above before the copy.
        int dataIndex = 13;
        byte[] arrayData = new byte[data.Length - dataIndex];
        // taking value bytes alone in the array
        for (int i = dataIndex; i < data.Length; i++)
        {
            arrayData[i - dataIndex] = data[i];
        }
        // Text and Binary keep the raw bytes; every other type is sent as BitConverter's dashed
        // hex text, e.g. {0x01, 0xFF} becomes "01-FF".
        object value = type == SoltanoDataType.Text || type == SoltanoDataType.Binary ? arrayData : BitConverter.ToString(arrayData);
        var result = await this.adsEtherCatClient.WriteParameterAsync(BitConverter.ToUInt32(data, 3), BitConverter.ToUInt32(data, 7), GetSoltanoDataType(BitConverter.ToUInt16(data, 1)), value).ConfigureAwait(false);
        return  result;
    }

    /// <summary>
    /// Any type code not defined in SoltanoDataType maps to Unknown, so an unexpected wire value never
    /// becomes an undefined enum member.
    /// </summary>
    private SoltanoDataType GetSoltanoDataType(ushort val)
    {
        if (Enum.IsDefined(typeof(SoltanoDataType), val))
        {
            return (SoltanoDataType)val;
        }
        return SoltanoDataType.Unknown;
    }

    private object BytesToObject(byte[] bytes, SoltanoDataType targetType)
    {

        // Types without a mapper, such as Unknown, throw ArgumentOutOfRangeException.
        if (byteToTypeMappers.TryGetValue(targetType, out var toObject))
        {
            return toObject(bytes);
        }
        throw new ArgumentOutOfRangeException(nameof(targetType), targetType, null);
    }

    /// <summary>
    /// Each converter reads from offset 0 in machine byte order and ignores trailing bytes; too few
    /// bytes throw. E.g. UnsignedInteger16 on {0x34, 0x12} gives 4660 on a little-endian machine,
    /// SignedInteger8 on {0xFF} gives -1, and Boolean is true for any nonzero first byte.
    /// </summary>
    private readonly Dictionary<SoltanoDataType, Func<byte[], object>> byteToTypeMappers =
        new()
    {
        {SoltanoDataType.Boolean, (byte[] bytes) => BitConverter.ToBoolean(bytes, 0)},
        {SoltanoDataType.Binary, (byte[] bytes) => bytes},
        {SoltanoDataType.Text, (byte[] bytes) => Encoding.UTF8.GetString(bytes)},
        {SoltanoDataType.SignedInteger8, (byte[] bytes) => (sbyte)bytes[0]},
        {SoltanoDataType.SignedInteger16, (byte[] bytes) => BitConverter.ToInt16(bytes, 0)},
        {SoltanoDataType.SignedInteger32, (byte[] bytes) => BitConverter.ToInt32(bytes, 0)},
        {SoltanoDataType.SignedInteger64, (byte[] bytes) => BitConverter.ToInt64(bytes, 0)},
        {SoltanoDataType.UnsignedInteger8, (byte[] bytes) => bytes[0]},
        {SoltanoDataType.UnsignedInteger16, (byte[] bytes) => BitConverter.ToUInt16(bytes, 0)},
        {SoltanoDataType.UnsignedInteger32, (byte[] bytes) => BitConverter.ToUInt32(bytes, 0)},
        {SoltanoDataType.UnsignedInteger64, (byte[] bytes) => BitConverter.ToUInt64(bytes, 0)},
        {SoltanoDataType.Float, (byte[] bytes) => BitConverter.ToSingle(bytes, 0)},
        {SoltanoDataType.Double, (byte[] bytes) => BitConverter.ToDouble(bytes, 0)},
    };

    private async Task<FrameResult> TransmitRequest(byte[] data, int timeout, CancellationTokenSource tt1)
    {
        // Drops the leading 'F' code and sends the rest as a new array, e.g. {0x46, 0x01, 0x02}
        // sends {0x01, 0x02}.
        var result = await this.adsEtherCatClient.WriteFrameAsync(data.AsSpan(1).ToArray(), timeout).ConfigureAwait(false);
        return result;
    }

    /// <inheritdoc />
    public async Task<bool> TryConnectAsync()
    {
        this.log.Create()
                      .DeferredLevel(LogLevel.Information)
                      .Text(this.ToString)
                      .Text(Resources.TextData.LogConnect)
                      .StartSpan()
                      .Write();

        // If another connect, disconnect or receive holds the lock for ConnectTimeout, the current
        // State answers instead, and nothing is released since the lock was never taken.
        if (!await this.semaphore1.WaitAsync(this.config.ConnectTimeout).ConfigureAwait(false))
        {
            this.log.Create()
                      .DeferredLevel(LogLevel.Information)
                      .Text(this.ToString)
                      .Text(Resources.TextData.AlreadyConnected)
                      .StartSpan()
                      .Write();
            return this.State == ConnectionState.Connected;
        }

        try
        {
            if (this.State == ConnectionState.Connected)
            {
                return true;
            }

            // DisconnectTimeout serves as the ping timeout in milliseconds.
            if (!await CheckByPingAsync(this.PrivalixIPAddress, this.config.DisconnectTimeout).ConfigureAwait(false))
            {
                this.State = ConnectionState.Unconnected;
                return false;
            }

            // Removing before adding keeps one subscription of each handler whether or not a
            // disconnect detached them.
            this.adsEtherCatClient.RouterConnectionChanged -= this.Client_RouterConnectionChanged;
            this.adsEtherCatClient.ClientConnectionChanged -= this.Client_ClientConnectionChanged;
            this.adsEtherCatClient.RouterConnectionChanged += this.Client_RouterConnectionChanged;
            this.adsEtherCatClient.ClientConnectionChanged += this.Client_ClientConnectionChanged;
            bool isClientConnected = await this.adsEtherCatClient.ConnectClient().ConfigureAwait(false);
            // A false result from ConnectClient still reaches the success log and the new
            // cancellation source below; only the return value reports it.
            this.State = isClientConnected ? ConnectionState.Connected : ConnectionState.Unconnected;

            this.log.Create()
                          .DeferredLevel(LogLevel.Information)
                          .Text(this.ToString)
                          .Text(Resources.TextData.ConnectedToAdsClient)
                          .StartSpan()
                          .Write();

            this.disconnectCancelSource = new CancellationTokenSource();
            return isClientConnected;
        }
        catch (Exception exception)
        {
            // Any exception, including one from the ping, ends as Unconnected with false instead
            // of propagating.
            this.log.Create()
                          .DeferredLevel(LogLevel.Information)
                          .Text(this.ToString)
                          .Text(Resources.TextData.ExceptionOccured)
                          .Error(exception)
                          .StartSpan()
                          .Write();
            this.State = ConnectionState.Unconnected;
            return false;
        }
        finally
        {
            this.semaphore1.Release();
        }
    }

}
