using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lanrovel.Common.Tools.Contracts.Timing;
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Config;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices.FileAccess;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Requests;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Shared.Contracts;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Core.Driver
{
    /// <summary>
    ///     Nutzen Sie diesen Service um die Kommunikation von LD2 mit den Devices (Antrieben) laufen zu lassen.
    /// </summary>
    public class DeviceCommunication : IDeviceCommunication
    {
        private readonly IClock clock;
        private readonly ConcurrentDictionary<IConnectionAddress, IDeviceFileAccess> deviceFileAccessDictionary;
        private readonly IDriver driver;
        private readonly ILog log;
        private readonly ISettingsFactory settingsFactory;
        private readonly List<double> times;

        /// <summary>
        ///     Create a new instance of device communication
        /// </summary>
        /// <param name="settingsFactory"></param>
        /// <param name="driver"></param>
        /// <param name="log"></param>
        /// <param name="handleFactory"></param>
        /// <param name="clock"></param>
        public DeviceCommunication(ISettingsFactory settingsFactory, IDriver driver, ILog log, IHandleFactory handleFactory, IClock clock)
        {
            this.settingsFactory = settingsFactory;
            this.driver = driver;
            // Driver-level connection events are forwarded as ConnectionChanged. The handler is
            // removed in Dispose.
            this.driver.ConnectionChanged += OnDriverConnectionChanged;
            this.log = log;
            this.clock = clock;
            times = new List<double>();
            Info = new ChannelInfo(new ChannelHandle(handleFactory.GetNext()))
            {
                Id = driver.Id,
                DisplayName = driver.Name
            };

            deviceFileAccessDictionary = new ConcurrentDictionary<IConnectionAddress, IDeviceFileAccess>();
        }

        /// <summary>
        ///     Konfiguriert den Treiber mit allgemeinen Einstellungen.
        /// </summary>
        /// <param name="config">Einstellungen für das Driver Device wie zum Beispiel : Timings,Baudrate,RetryCount</param>
        public bool Configure(IDriverCommonConfiguration config)
        {
            return driver.ConfigureDriver(config);
        }

        /// <summary>
        ///     Erstellt ein neues Device mit verschiedenen Einstellungen. Kann auch verwendet werden um Devices wieder zu scannen.
        /// </summary>
        /// <param name="data">Einstellungen für das Driver Device wie zum Beispiel : Timings,Baudrate,RetryCount</param>
        public async Task ConfigureAsync(IReadOnlyDictionary<string, object> data)
        {
            // The read-only input is copied into a mutable Dictionary, which is the form TryCreate
            // takes.
            var config = data.ToDictionary(p => p.Key, p => p.Value);

            // If the settings cannot be built, the device is not configured and the call completes
            // without error.
            if (!settingsFactory.TryCreate(config, out var settings))
                return;

            await driver.ConfigureDeviceAsync(settings).ConfigureAwait(false);
        }

        /// <summary>
        ///     Versucht eine Verbindung zu einem Gerät auf eine bestimmte Addresse herzustellen.
        /// </summary>
        /// <param name="address">Verbindungsaddresse, hergestellt aus Device Werten</param>
        /// <returns></returns>
        public async Task<bool> ConnectAsync(IConnectionAddress address)
        {
            // The trace span is opened before connecting, so the written entry covers the whole
            // connect attempt together with its result.
            var log = this.log.Create(nameof(ConnectAsync)).Level(LogLevel.Trace).Text(ToString).Text(TextData.MessageConnect, address).StartSpan();
            var isConnected = await driver.ConnectAsync(address).ConfigureAwait(false);

            log.Set("IsConnected", isConnected).Write();

            return isConnected;
        }

        /// <summary>
        ///     Trennt die Verbindung zu einem Gerät auf einer bestimmten Addresse.
        /// </summary>
        /// <param name="address"></param>
        public void Disconnect(IConnectionAddress address)
        {
            var log = this.log.Create(nameof(Disconnect)).Level(LogLevel.Trace).Text(ToString).Text(TextData.MessageDisconnect, address).StartSpan();
            driver.Disconnect(address);
            log.Write();
        }

        /// <summary>
        ///     Dispose all resources that were used
        /// </summary>
        public void Dispose()
        {
            // Keys are snapshotted first so removal during iteration is allowed. TryRemove ensures
            // each entry is disposed at most once even if Dispose races.
            deviceFileAccessDictionary.Keys.ToList().ForEach(k =>
            {
                if (deviceFileAccessDictionary.TryRemove(k, out var entity))
                    entity.Dispose();
            });

            // Unsubscribe before disposing the driver, so no driver event reaches this object
            // during or after teardown.
            driver.ConnectionChanged -= OnDriverConnectionChanged;
            driver.Dispose();
        }

        /// <summary>
        ///     Diese Klasse hilft um Dateikommunikation mit den Devices auf drive ebene.
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public IDeviceFileAccess GetFileAccess(IConnectionAddress address)
        {
            // The file-access wrapper is created once per address and reused. With concurrent
            // first calls, GetOrAdd may run the factory more than once, but only one instance is
            // stored.
            return deviceFileAccessDictionary.GetOrAdd(address, adr =>
            {
                return new DeviceFileAccess(driver.GetFileHandling(adr), log);
            });
        }

        /// <summary>
        ///     Erstellt anhand eines Pfades die Connection Address
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public IConnectionAddress ParseConnectionAddress(string address)
        {
            return driver.ParseConnectionAddress(address);
        }

        /// <summary>
        ///     Lesen von den Devices auf einer bestimmten Addresse
        /// </summary>
        /// <param name="connectionAddress"></param>
        /// <param name="dataType"></param>
        /// <param name="adr"></param>
        /// <param name="byteLength"></param>
        /// <returns></returns>
        public async Task<ItemValue> ReadAsync(IConnectionAddress connectionAddress, ItemDataType dataType, ItemAddress adr, int byteLength)
        {
            // A missing link and a closed link are treated alike. Both return LostConnection
            // without touching the driver.
            if (!driver.TryGetLink(connectionAddress, out var link) || !link.IsConnected)
                return new ItemValue(null, dataType, ErrorCodes.LostConnection);

            var parameter = Convert(new ItemAddressWithDataType(adr, dataType, byteLength));

            try
            {
                var t = clock.Generation;
                var result = await link.ReadParameterAsync(parameter).ConfigureAwait(false);
                SaveTime(clock.Generation - t, 1);
                var code = ErrorCodes.ToErrorCode(result.Result.ErrorCode);

                return new ItemValue(result.Value, dataType, code);
            }
            catch (SoltanoException e)
            {
                log.Create(nameof(ReadAsync)).Text(ToString).Error(e).Text(TextData.ErrorInfoReadAsync, connectionAddress, adr, dataType).Write();

                // Only connection errors raise ConnectionChanged, always with isOpen false. Other
                // driver errors are just logged and returned as codes.
                if (e.Result.IsConnectionError)
                    FireConnectionChange(connectionAddress);

                var code = ErrorCodes.ToErrorCode(e.Result.ErrorCode);

                return new ItemValue(null, dataType, code);
            }
        }

        /// <summary>
        ///     Lesen von den Devices auf mehreren Adressen
        /// </summary>
        /// <param name="connectionAddress"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public async Task<ItemValue[]> ReadAsync(IConnectionAddress connectionAddress, ItemAddressWithDataType[] adr)
        {
            var isConnected = driver.TryGetLink(connectionAddress, out var link) && link.IsConnected;
            // Every slot is pre-filled. This is LostConnection when the link is missing or down,
            // otherwise MissingValue. A parameter the driver returns no result for keeps
            // MissingValue.
            var ret = adr.Select(t => new ItemValue(null, t.DataType, isConnected ? ErrorCodes.MissingValue : ErrorCodes.LostConnection)).ToArray();

            if (!isConnected)
                return ret;

            // The connection check runs first. An empty request on a dead link therefore returns
            // an empty array rather than an error, because ret is already empty.
            if (!adr.Any())
                return Array.Empty<ItemValue>();

            if (adr.Length == 1)
            {
                var t = clock.Generation;
                var val = await ReadAsync(connectionAddress, adr[0].DataType, adr[0].Address, adr[0].ByteLength).ConfigureAwait(false);
                // The inner single ReadAsync already records its own sample. This records a second
                // one for the same read, so single-item bulk reads count twice in the moving
                // average.
                SaveTime(clock.Generation - t, 1);

                return new[] { val };
            }

            // Keyed by the converted DrvParameter so driver results can be mapped back to their
            // request indexes. Items that convert to equal parameters share one key and all
            // receive the same result.
            var indexes = adr.Select((a, i) => new { parameter = Convert(a), datatype = a.DataType, index = i }).GroupBy(i => i.parameter).ToDictionary(g => g.Key, g => g.ToArray());

            try
            {
                var t = clock.Generation;
                var result = await link.ReadParametersAsync(indexes.Keys.ToArray()).ConfigureAwait(false);
                SaveTime(clock.Generation - t, indexes.Keys.Count);

                foreach (var r in result.ReadResults)
                {
                    // The indexer throws KeyNotFoundException if the driver returns a parameter
                    // that was not requested.
                    var idxs = indexes[r.Parameter];
                    var code = ErrorCodes.ToErrorCode(r.Result.ErrorCode);

                    // A success code with a null value is reported as NullValue. This way callers
                    // never see a successful item without data.
                    if (!code.IsError)
                        if (r.Value is null)
                            code = ErrorCodes.NullValue;

                    foreach (var idx in idxs)
                        ret[idx.index] = new ItemValue(code.IsError ? null : r.Value, idx.datatype, code);
                }
            }
            catch (SoltanoException e)
            {
                log.Create(nameof(ReadAsync)).Text(ToString).Error(e).Text(TextData.ErrorInfoReadBulkAsync, connectionAddress, "").Write();
                if (e.Result.IsConnectionError)
                    FireConnectionChange(connectionAddress);

                // A driver exception fails the whole batch. Every slot gets the same error code,
                // including slots already filled from a partial result.
                for (var i = 0; i < ret.Length; i++) ret[i] = new ItemValue(null, ret[i].DataType, ErrorCodes.ToErrorCode(e.Result.ErrorCode));
            }

            return ret;
        }

        /// <summary>
        ///     Scant nach Devices mit der erweiterten Funktion
        /// </summary>
        /// <returns></returns>
        public async Task<ISettings[]> ScanExtendedAsync()
        {
            var log = this.log.Create(nameof(ScanExtendedAsync)).Level(LogLevel.Trace).Text(ToString).Text(TextData.MessageScanExtended).StartSpan();

            var result = await driver.ScanExtendedAsync().ConfigureAwait(false);

            log.Text(TextData.MessageScanExtendedInfo, result.ScanResultsPerDevice.Length).Write();

            return result.ScanResultsPerDevice;
        }

        /// <summary>
        ///     Scannt einen bestimmten Adresspfad oder den Standard der in der Konfiguration gesetzt wurde nach neuen Devices.
        /// </summary>
        /// <param name="scanPath"></param>
        /// <returns></returns>
        public async Task<IConnectionAddress[]> ScanForAddresses(string scanPath = null)
        {
            var res = await driver.ScanAsync(scanPath).ConfigureAwait(false);

            return res.Connections;
        }

        public override string ToString()
        {
            return string.Format(TextData.ToStringDeviceCommunication, driver);
        }

        /// <summary>
        ///     Schreibt auf eine Addresse von den Devices.
        /// </summary>
        /// <param name="connectionAddress"></param>
        /// <param name="adr"></param>
        /// <param name="value"></param>
        /// <param name="byteLength"></param>
        /// <returns></returns>
        public async Task<ErrorCode> WriteAsync(IConnectionAddress connectionAddress, ItemAddress adr, ItemValue value, int byteLength)
        {
            if (!driver.TryGetLink(connectionAddress, out var link) || !link.IsConnected)
                return ErrorCodes.LostConnection;


            // Checked after the connection, so a null value on a dead link reports LostConnection,
            // not MissingValue.
            if (value.Value is null)
                return ErrorCodes.MissingValue;

            var parameter = Convert(new ItemAddressWithDataType(adr, value.DataType, byteLength));
            var param = new WriteSingleRequest(parameter, value.Value);

            try
            {
                var result = await link.WriteParameterAsync(param).ConfigureAwait(false);

                return ErrorCodes.ToErrorCode(result.Result.ErrorCode);
            }
            catch (SoltanoException e)
            {
                log.Create(nameof(WriteAsync)).Text(ToString).Error(e).Text(TextData.ErrorInfoWriteAsync, connectionAddress, adr, value.Value)
                    .Write();

                if (e.Result.IsConnectionError)
                {
                    FireConnectionChange(connectionAddress);
                }

                return ErrorCodes.ToErrorCode(e.Result.ErrorCode);
            }
        }

        /// <summary>
        ///     Schreibt auf mehrere Adressen von den Devices.
        /// </summary>
        /// <param name="connectionAddress"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public async Task<ErrorCode> WriteAsync(IConnectionAddress connectionAddress, ItemAddressWithValue[] items)
        {
            if (!driver.TryGetLink(connectionAddress, out var link) || !link.IsConnected)
                return ErrorCodes.LostConnection;

            // Unlike the bulk read, an empty or null item array is an error (MissingValue) rather
            // than an empty success.
            if (items is null || !items.Any())
                return ErrorCodes.MissingValue;

            if (items.Length == 1)
            {
                var item = items[0];
                // A single item goes through the single-write path so the null-value check
                // applies.
                return await WriteAsync(connectionAddress, item.Address, item.Value, item.ByteLength).ConfigureAwait(false);
            }

            // Items are not checked for null values here, unlike the single write path. One
            // aggregate error code is returned for the whole batch.
            var indexes = items.Select(v => new WriteSingleRequest(Convert(new ItemAddressWithDataType(v.Address, v.Value.DataType, v.ByteLength)), v.Value.Value)).ToArray();

            try
            {
                var result = await link.WriteParametersAsync(indexes).ConfigureAwait(false);

                return ErrorCodes.ToErrorCode(result.Result.ErrorCode);
            }
            catch (SoltanoException e)
            {
                var s = string.Join(", ", items.Select(v => string.Format(TextData.ToStringAddressAndValue, v.Address, v.Value)));
                log.Create(nameof(WriteAsync)).Text(ToString).Error(e).Text(TextData.ErrorInfoWriteBulkAsync, connectionAddress, s).Write();

                if (e.Result.IsConnectionError)
                    FireConnectionChange(connectionAddress);

                return ErrorCodes.ToErrorCode(e.Result.ErrorCode);
            }
        }

        private DrvParameter Convert(ItemAddressWithDataType a)
        {
            // Major is cast to ushort and Minor to byte. Larger values are truncated silently,
            // since the default context is unchecked.
            return new DrvParameter((ushort) a.Address.Major, (byte) a.Address.Minor, Converters.Convert(a.DataType), a.ByteLength);
        }

        private void FireConnectionChange(IConnectionAddress connection, bool isOpen = false, bool isNewDevice = false)
        {
            log.Create(nameof(FireConnectionChange))
                .Level(LogLevel.Debug)
                .Text(ToString)
                .Text(TextData.DeviceCommunicationConnectionChanged, connection, isOpen, isNewDevice)
                .Write();

            // Info.Handle identifies this channel to subscribers. The event is raised on the
            // caller's thread, which may be a driver callback.
            ConnectionChanged?.Invoke(this, new DeviceConnectionChangedEventArgs(Info.Handle, connection, isOpen, isNewDevice));
        }

        private void OnDriverConnectionChanged(object sender, DriverConnectionChangedEventArgs e)
        {
            // IsExchangedDevice is forwarded as isNewDevice.
            FireConnectionChange(e.Connection, e.IsOpen, e.IsExchangedDevice);
        }

        private void SaveTime(long span, int itemCount)
        {
            // SaveTime can be called from concurrent reads, and List<double> is not thread-safe.
            // The add, the trim and the average must stay under one lock so that Count and Sum
            // agree.
            lock (times)
            {
                // Each sample is normalised to milliseconds per item: ticks times clock.IntervalMs
                // divided by the item count, with the count floored at 1. For example, 40 ticks at
                // 0.5 ms over 4 items gives 5 ms.
                times.Add((double) span * clock.IntervalMs / Math.Max(1, itemCount));
                while (times.Count > 10) times.RemoveAt(0);
                // The list is never empty here because an entry was added just above. The division
                // therefore cannot be by zero.
                AverageReadDurationMs = System.Convert.ToInt32(Math.Round(times.Sum(d => d) / times.Count));
            }
        }

        /// <summary>
        ///     Fired wenn sich die Verbindung mit dem Device geändert hat
        /// </summary>
        public event EventHandler<DeviceConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        ///     Durchschnittliche Lesedauer pro Item in Millisekunden
        /// </summary>
        public int AverageReadDurationMs { get; private set; }

        /// <summary>
        ///     Die Addresse des Channels
        /// </summary>
        public ChannelInfo Info { get; }
    }
}
