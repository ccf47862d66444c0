/*
 * Caches the latest value and error of one device item and keeps them in step with the device.
 * ReadValueAsync and WriteValueAsync call the device and then pass the resulting ItemValue to
 * SetChangedValueAsync. SetChangedValueAsync validates the value, stores it under a lock, stamps
 * it with the clock generation and counts the update in a per-connection frequency metric. After
 * the lock is released, it awaits the value-changed callback if the value or error differs from
 * the cached one, or if the caller forces the event.
 */
using System;
using System.Threading.Tasks;
using Lanrovel.Common.Tools.Contracts.Performance;
using Lanrovel.Common.Tools.Contracts.Timing;
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy
{
    /// <summary>
    /// Cached item status and value.
    /// </summary>
    /// <seealso cref="IItemCacheDefinitionEntry" />
    public class ItemCacheDefinitionEntry : IItemCacheDefinitionEntry
    {
        #region Fields

        /// <summary>
        /// Window length handed to the frequency counter that measures updates per second.
        /// </summary>
        private static readonly TimeSpan FrequencyTimeRange = TimeSpan.FromSeconds(20);

        private readonly IClock clock;

        private readonly IDeviceCommunication deviceCommunication;

        private readonly Lazy<IFrequencyMetric> kpi;

        private readonly Func<ItemValueChangedData, Task> valueChangedCallback;

        /// <summary>
        /// Guards Value, Error, ValueStamp and HasValue so that they change together as one update.
        /// </summary>
        private readonly object valueLock;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemCacheDefinitionEntry" /> class.
        /// </summary>
        /// <param name="config">The item configuration data.</param>
        /// <param name="handle">The item cache definition <paramref name="handle" />.</param>
        /// <param name="deviceCommunication">The communication.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="metrics">The KPI <paramref name="metrics" />.</param>
        /// <param name="valueChangedCallback">The value changed <paramref name="valueChangedCallback" />.</param>
        /// <param name="clock">The clock the cache generation is taken from.</param>
        public ItemCacheDefinitionEntry(
            ItemDefinitionConfiguration config,
            ItemDefinitionHandle handle,
            IDeviceCommunication deviceCommunication,
            IConnectionCacheEntry connection,
            IMetrics metrics,
            Func<ItemValueChangedData, Task> valueChangedCallback,
            IClock clock)
        {
            this.valueLock = new object();
            this.Handle = handle;
            this.deviceCommunication = deviceCommunication;
            this.Connection = connection;
            this.valueChangedCallback = valueChangedCallback;
            this.clock = clock;
            // Only address, data type, byte length and the handle are kept from the configuration;
            // every device read and write uses these.
            this.Info = new ItemDefinitionInfo(config.Address, config.DataType, handle, config.ByteLength);
            // The metric is resolved on first use, in SetChangedValueAsync, and is keyed first by
            // the channel display name and then by the connection string of this entry's
            // connection.
            this.kpi = new Lazy<IFrequencyMetric>(
                () => metrics.FrequencyCounter(
                    TextData.KpiValuesPerSecond,
                    FrequencyTimeRange)[this.Connection.Channel.Info.DisplayName][this.Connection.Address
                                                                                      .ConnectionString]);
        }

        #endregion

        #region Public Properties

        /// <inheritdoc />
        public int AverageReadDuration => this.deviceCommunication.AverageReadDurationMs;

        /// <inheritdoc />
        public IConnectionCacheEntry Connection { get; }

        /// <inheritdoc />
        public ErrorCode Error { get; private set; }

        /// <inheritdoc />
        public ItemDefinitionHandle Handle { get; }

        /// <inheritdoc />
        public bool HasValue { get; private set; }

        /// <inheritdoc />
        public ItemDefinitionInfo Info { get; }

        /// <inheritdoc />
        public object Value { get; private set; }

        /// <inheritdoc />
        public long ValueStamp { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <inheritdoc />
        public async Task<ItemValue> ReadValueAsync()
        {
            var address = this.Connection.Address;
            // The device value is cached before it is returned, so a data type that does not match
            // Info.DataType throws only after the read has completed.
            var val = await this.deviceCommunication
                          .ReadAsync(address, this.Info.DataType, this.Info.Address, this.Info.ByteLength)
                          .ConfigureAwait(false);

            await this.SetChangedValueAsync(val).ConfigureAwait(false);
            return val;
        }

        /// <inheritdoc />
        public async Task SetChangedValueAsync(ItemValue nv, bool forceEvent = false)
        {
            bool change;
            object value;
            ErrorCode error;
            lock (this.valueLock)
            {
                // The data type is checked before anything is stored, so a mismatch leaves the
                // cache untouched.
                if (nv.DataType != this.Info.DataType)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            TextData.ErrorDatatypeMismatch,
                            this,
                            this.Info.DataType,
                            nv.DataType));
                }

                // Error with no value => okay
                // Value with Error => okay
                // ---------------- => error
                if (nv == null || (nv.Value == null && !nv.Error.IsError))
                {
                    // A null value is stored only together with an error flag.
                    throw new InvalidOperationException(string.Format(TextData.ErrorNoValueToSet, this));
                }

                // Example: cached 5 with no error and new value 5 with no error gives false, while
                // a new null value with an error set gives true because the errors differ; a null
                // value never counts as a change by itself.
                change = (nv.Value != null && !nv.Value.Equals(this.Value)) || !nv.Error.Equals(this.Error);
                // The stamp and the other fields are overwritten even when nothing changed, so
                // they record the latest update rather than the latest change.
                this.ValueStamp = this.clock.Generation;
                // Error and value are copied to locals so the callback, which runs after the lock
                // is released, reports this update even if another one follows.
                error = nv.Error;
                this.Error = nv.Error;
                this.Value = nv.Value;
                value = nv.Value;
                // Also true after an update that carries only an error.
                this.HasValue = true;

                // Counts every update, changed or not.
                this.kpi.Value.Add(1);
            }

            // The callback runs outside the lock because await is not allowed inside a lock
            // statement.
            if (change | forceEvent)
            {
                await this.valueChangedCallback.Invoke(
                        new ItemValueChangedData(
                            this.Connection.Channel.Info.Handle,
                            this.Info.Handle,
                            this.Info.DataType,
                            value,
                            error))
                    .ConfigureAwait(false);
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return string.Format(TextData.ToStringItemCacheDefinitionEntry, this.Handle, this.Info.Address.ToAddressString());
        }

        /// <inheritdoc />
        public async Task WriteValueAsync(ItemDataType dataType, object val)
        {
            var address = this.Connection.Address;
            // The written value is always tagged ErrorCode.None and carries the caller's data
            // type, so a type other than Info.DataType makes SetChangedValueAsync throw after the
            // write has already reached the device.
            var value = new ItemValue(val, dataType, ErrorCode.None);
            await this.deviceCommunication.WriteAsync(address, this.Info.Address, value, this.Info.ByteLength)
                .ConfigureAwait(false);
            // The cache takes the written value without reading it back; if WriteAsync throws,
            // this line is not reached and the cache keeps its old value.
            await this.SetChangedValueAsync(value).ConfigureAwait(false);
        }

        #endregion
    }
}
