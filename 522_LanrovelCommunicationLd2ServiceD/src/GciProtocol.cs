/*
 * Reads and writes device parameters over a GCI transport, and negotiates device capabilities once
 * per fingerprint. InitializeAsync must run first: it connects, identifies the device through the
 * dynamic detector and fills the shared info container with segment size, supported services and
 * per-block item limits. The read and write paths check the container's IsInitialized flag.
 * Collection calls run either as concurrent single roundtrips or as a mix of chunked block
 * transfers and single transfers. Index 0x3E76 is routed aside: writing a byte array to it sends a
 * raw message, and reading it returns the stored reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Requests;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities.Raw;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci
{
    /// <summary>
    ///     Methods to access a device via GCI protocol.
    /// </summary>
    public partial class GciProtocol : IProtocol, ISupportedServices
    {
        /// <summary>
        /// Used only during InitializeAsync, where it receives the fingerprint and
        /// ReadIdentificationParameterAsync as its way to read parameters from the device.
        /// </summary>
        private readonly Polyfill.Contracts.IDynamicDetector dynamicDetector;
        private readonly IGciConfiguration config;
        /// <summary>
        /// Supplied from outside and holds the negotiated segment size, services and block limits
        /// that every read and write consults.
        /// </summary>
        private readonly GciInfoContainer infoContainer;
        /// <summary>
        /// Built once in the constructor and read by SendKeepAliveAsync as the keep-alive request.
        /// </summary>
        private readonly DrvParameter keepAliveParameter;
        private readonly IGciTransport gciTransport;
        /// <summary>
        /// Set only at the end of a fully successful InitializeAsync. A failed initialization
        /// therefore does not count as done for that fingerprint.
        /// </summary>
        private string lastFingerprint;
        /// <summary>
        /// Reply of the latest raw write to index 0x3E76, returned when that index is read. It is
        /// cleared at the start of every raw write, so a rejected value leaves it null.
        /// </summary>
        private ReadSingleResult lastRawResponse;

        /// <summary>
        ///     Creates an instance of <see cref="GciProtocol" />.
        /// </summary>
        /// <param name="transport">Specialized transport for GCI that is able to handle all its characteristics.</param>
        /// <param name="fileAccess">File protocol.</param>
        /// <param name="config">Configuration of implementation B of LD2.</param>
        /// <param name="c">Object to store values between usages of this instance.</param>
        /// <param name="dynamicDetector">Dynamic detector helper.</param>
        public GciProtocol(IGciTransport transport, IFileProtocol fileAccess, IGciConfiguration config, GciInfoContainer c,
            Polyfill.Contracts.IDynamicDetector dynamicDetector)
        {
            this.config = config;
            keepAliveParameter = new DrvParameter(0x1000, 0x00, SoltanoDataType.I4);
            infoContainer = c;
            this.dynamicDetector = dynamicDetector;

            gciTransport = transport;
            FileAccess = fileAccess;
        }

        /// <summary>
        ///     Contains the file protocol.
        /// </summary>
        /// <inheritdoc />
        public IFileProtocol FileAccess { get; }

        /// <summary>
        ///     Contains if the device supports read block.
        /// </summary>
        /// <inheritdoc />
        public bool IsReadBlockSupported { get; set; }

        /// <summary>
        ///     Contains if the device supports write block.
        /// </summary>
        /// <inheritdoc />
        public bool IsWriteBlockSupported { get; set; }

        /// <inheritdoc />
        public bool IsDeviceIndexType { get; set; }

        /// <summary>
        ///     Contains if the device supports a fingerprint, which is known by the system.
        /// </summary>
        /// <inheritdoc />
        public bool IsKnownDevice { get; set; }

        /// <inheritdoc />
        public void Dispose()
        {
            // The injected transport is disposed here, so this instance owns it from construction
            // on.
            gciTransport.Dispose();
        }

        /// <summary>
        ///     Identifies the device through the dynamic detector and reads segment size and
        ///     supported services into the shared info container.
        /// </summary>
        /// <inheritdoc />
        public async Task<ProtocolInitResult> InitializeAsync(string fingerprint)
        {
            // The container is shared between usages, so the same device needs no second negotiation.
            if (infoContainer.IsInitialized && fingerprint == lastFingerprint)
            {
                // Both conditions are needed. A new instance has no lastFingerprint and negotiates
                // again even with an initialized container. On this path the capability properties
                // keep their earlier values.
                return ProtocolInitResult.AlreadyInitialized;
            }

            if (!await gciTransport.ConnectAsync().ConfigureAwait(false))
            {
                // A failed connect throws instead of returning a result, so callers cannot treat
                // it as an initialized state.
                throw new InvalidOperationException(TextData.ErrorGciNoConnectionDuringInitialize);
            }

            // The callback uses the identification timeouts and turns failures into error results.
            // Detection can therefore go on past parameters that do not answer.
            var device = await dynamicDetector.IdentifyAsync(fingerprint, ReadIdentificationParameterAsync).ConfigureAwait(false);
            // The return value is ignored, so options stays null when the device carries no GCI
            // options. The null-conditional fallbacks below then apply: no granted services,
            // BytesFromStart, and reading of supported services stays on.
            device.TryGet(out AdvancedDeviceOptionsGci options);
            var granted = options?.Services?.ToArray() ?? new GciServiceId[0];

            // CheckResponse throws on cancel, offline or a device error. That aborts
            // initialization before the container's segment size is changed.
            var segment = CheckResponse(await gciTransport.RoundtripAsync<GetSegmentSizeRequest, GetSegmentSizeResponse>(
                    new GetSegmentSizeRequest(), config.GciIdentificationWaitTimeout, config.GciIdentificationReadTimeout)
                .ConfigureAwait(false), TextData.ErrorGetSegmentSize);
            // The container holds the size counted from the start of the message.
            switch (options?.SegmentSizeKind ?? SegmentSizeMode.BytesFromStart)
            {
                case SegmentSizeMode.BytesAfterP4:
                    // For example, a device reporting 100 bytes after P4 is stored as 100 plus
                    // AfterP4Offset, so the container keeps one counting convention.
                    infoContainer.SegmentSize = segment.SegmentSize + Messages.Constants.AfterP4Offset;
                    break;
                case SegmentSizeMode.BytesAfterHeader:
                    infoContainer.SegmentSize = segment.SegmentSize + Messages.Constants.HeaderSize;
                    break;
                default:
                    infoContainer.SegmentSize = segment.SegmentSize;
                    break;
            }

            var servicesData = default(SupportedServicesData);
            // The comparison with false skips the query only when the option is explicitly false.
            // A null option or a null value still reads the services, and servicesData keeps its
            // default otherwise.
            if (options?.SupportsReadingOfSupportedServices != false)
            {
                var r = await gciTransport.RoundtripAsync<GetSupportedServicesRequest, GetSupportedServicesResponse>(
                        new GetSupportedServicesRequest(), config.GciIdentificationWaitTimeout, config.GciIdentificationReadTimeout)
                    .ConfigureAwait(false);
                // The error text is formatted with the roundtrip state before CheckResponse
                // decides whether to throw.
                servicesData = CheckResponse(r, string.Format(TextData.ErrorGetSupportedServices, r.State)).ServicesInfo;
            }

            // The services granted by the device options are combined with the services data read
            // from the device, or with the default data when it was not read.
            infoContainer.SupportedServices = new ServicesProvider(granted).GetSupportedServices(servicesData);
            // An unknown device still gets single transfers.
            infoContainer.MaxReadItemsPerBlock = Math.Max(1, device.MaxReadItemsPerBlock);
            infoContainer.MaxWriteItemsPerBlock = Math.Max(1, device.MaxWriteItemsPerBlock);

            // An empty detection result means the fingerprint matched no known device.
            IsKnownDevice = !device.IsEmpty;
            // The public flags are copied from the container, so they show the state negotiated
            // for this fingerprint.
            IsReadBlockSupported = infoContainer.IsReadBlockSupported;
            IsWriteBlockSupported = infoContainer.IsWriteBlockSupported;
            IsDeviceIndexType = infoContainer.IsIdxDevice;
            // Stored last, after every step above succeeded.
            lastFingerprint = fingerprint;
            return ProtocolInitResult.Initialized;
        }

        /// <inheritdoc />
        public async Task<ReadSingleResult> ReadParameterAsync(DrvParameter parameter)
        {
            // The initialization check and the special index 0x3E76 are handled inside
            // ReadParameter.
            var r = await ReadParameter(parameter).ConfigureAwait(false);
            return r;
        }

        /// <inheritdoc />
        public Task<ReadBlockResult> ReadParametersAsync(ICollection<DrvParameter> paramList)
        {
            // The block path is taken only when block reads are supported and more than one item
            // is given. A single item or an empty collection goes through the single path.
            return infoContainer.IsReadBlockSupported && paramList.Count > 1
                ? ReadParametersMixed(paramList)
                : ReadParametersSingle(paramList);
        }

        /// <inheritdoc />
        public async Task SendKeepAliveAsync(TimeSpan duration)
        {
            if (!infoContainer.IsInitialized)
            {
                // Unlike reads and writes, a keep-alive before initialization is silently skipped.
                return;
            }

            var request = new ReadRequest(keepAliveParameter);
            // The requested duration in milliseconds becomes the read timeout. Convert.ToInt32
            // rounds the fraction and throws OverflowException above the int range.
            int kato = Convert.ToInt32(duration.TotalMilliseconds);
            // The response is not inspected. Only the roundtrip itself matters here.
            var res = await gciTransport.RoundtripAsync<ReadRequest, ReadResponse>(request, config.GciQueueWaitTimeout, kato)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public Task<WriteSingleResult> WriteParameterAsync(WriteSingleRequest valuePerParameter)
        {
            return WriteParameter(valuePerParameter);
        }

        /// <inheritdoc />
        public Task<WriteBlockResult> WriteParametersAsync(ICollection<WriteSingleRequest> valuesPerParameters)
        {
            // Same routing rule as ReadParametersAsync, based on write-block support.
            return infoContainer.IsWriteBlockSupported && valuesPerParameters.Count > 1
                ? WriteParametersMixed(valuesPerParameters)
                : WriteParametersSingle(valuesPerParameters);
        }


        /// <summary>
        /// Checks run in a fixed order: Cancelled becomes a TimeoutException, Offline becomes
        /// LostConnection, and a missing response or a device error throws with that error. Only a
        /// response without error is returned.
        /// </summary>
        private T CheckResponse<T>(RoundtripResult<T> r, string errorMessage) where T : IMessageResponse
        {
            if (r.State.HasFlag(ResponseState.Cancelled))
            {
                throw new TimeoutException(errorMessage);
            }

            if (r.State.HasFlag(ResponseState.Offline))
            {
                throw new SoltanoException(SoltanoError.LostConnection, SoltanoErrorCategory.Gci, errorMessage);
            }

            if (!r.HasValue || r.Response.Error != SoltanoError.None)
            {
                throw new SoltanoException(r.Response.Error, SoltanoErrorCategory.Gci, errorMessage);
            }

            return r.Response;
        }

        /// <summary>
        ///     Takes a collection of elements and classifies them for blockwise or single transfer.
        /// </summary>
        /// <typeparam name="T">Type of the element.</typeparam>
        /// <param name="paramList">List of objects.</param>
        /// <param name="isBlock">Lambda function to identify if an object is block capable.</param>
        /// <param name="parametersForBlock">The parameters for block usage.</param>
        /// <param name="parametersForSingle">The parameters for single usage.</param>
        public void GroupByBlockTransfer<T>(IEnumerable<T> paramList, Predicate<T> isBlock,
            out List<T> parametersForBlock, out List<T> parametersForSingle)
        {
            // Items are keyed by the predicate result, so the dictionary holds at most the keys
            // true and false. GroupBy keeps the input order inside each group.
            var groups = paramList.GroupBy(i => isBlock(i))
                .Select(g => new { useBlock = g.Key, parameterList = g.ToList() })
                .ToDictionary(i => i.useBlock, i => i.parameterList);

            // A missing group yields an empty list, so callers can loop over both lists without
            // null checks.
            parametersForBlock = groups.ContainsKey(true) ? groups[true] : new List<T>();
            parametersForSingle = groups.ContainsKey(false) ? groups[false] : new List<T>();

            // Optimize - if there is any left item in parametersForBlock it makes no sense to block transfer it!
            if (parametersForBlock.Count != 1)
            {
                return;
            }

            // Example: three items with one block-capable item end as zero block items and three
            // singles. The moved item is appended after the other singles.
            parametersForSingle.Add(parametersForBlock.Single());
            parametersForBlock.Clear();
        }

        /// <summary>
        /// Used only as the detector's callback, with identification timeouts. Failures come back
        /// as error results rather than exceptions.
        /// </summary>
        private async Task<ReadSingleResult> ReadIdentificationParameterAsync(DrvParameter parameter)
        {
            var ans = await gciTransport.RoundtripAsync<ReadRequest, ReadResponse>(new ReadRequest(parameter),
                    config.GciIdentificationWaitTimeout, config.GciIdentificationReadTimeout)
                .ConfigureAwait(false);
            // Only an exact Ok state counts as answered here, unlike the flag tests used
            // elsewhere.
            if (ans.State == ResponseState.Ok)
            {
                return ans.Response.Error == SoltanoError.None
                    ? new ReadSingleResult(parameter, ans.Response.Value, true)
                    : new ReadSingleResult(parameter, ans.Response.Error, SoltanoErrorCategory.Gci, true);
            }

            // Only an exact Offline state maps to LostConnection. Any other non-Ok state,
            // including combined flags, is reported as Timeout.
            return new ReadSingleResult(parameter,
                ans.State == ResponseState.Offline ? SoltanoError.LostConnection : SoltanoError.Timeout,
                SoltanoErrorCategory.Gci);
        }

        private async Task<ReadSingleResult> ReadParameter(DrvParameter parameter)
        {
            if (!infoContainer.IsInitialized)
            {
                throw new InvalidOperationException(TextData.ErrorGciNotInitialized);
            }

            // Index 0x3E76 (15990) returns the response of the last raw message
            if (parameter.Index == 0x3E76)
            {
                // Before any successful raw write this field is null, so the read reports
                // FunctionNotAvailable.
                return lastRawResponse ?? new ReadSingleResult(parameter, SoltanoError.FunctionNotAvailable, SoltanoErrorCategory.Gci);
            }

            var ans = await gciTransport.RoundtripAsync<ReadRequest, ReadResponse>(new ReadRequest(parameter),
                    config.GciQueueWaitTimeout, config.ReceiveTimeoutGci)
                .ConfigureAwait(false);

            if (ans.State == ResponseState.Ok)
            {
                // The result carries the parameter echoed in the response, not the requested one.
                return ans.Response.Error == SoltanoError.None
                    ? new ReadSingleResult(ans.Response.Parameter, ans.Response.Value, true)
                    : new ReadSingleResult(ans.Response.Parameter, ans.Response.Error, SoltanoErrorCategory.Gci, true);
            }

            // Any non-Ok state without the Offline flag, such as a cancelled roundtrip, is
            // reported as Timeout.
            bool offline = ans.State.HasFlag(ResponseState.Offline);
            return new ReadSingleResult(parameter, offline ? SoltanoError.LostConnection : SoltanoError.Timeout,
                SoltanoErrorCategory.Gci);
        }

        /// <summary>
        /// Results come back with the singles first and then the block items in chunk order, not in
        /// input order.
        /// </summary>
        private async Task<ReadBlockResult> ReadParametersMixed(
            IEnumerable<DrvParameter> paramList)
        {
            if (!infoContainer.IsInitialized)
            {
                throw new InvalidOperationException(TextData.ErrorGciNotInitialized);
            }

            // Split by capability
            GroupByBlockTransfer(paramList, p => (p.DataType).FitsIntoBlock() && p.Index != 0x3E76, out var blocks, out var singles);

            // Handle singles
            var resultTasks = singles.Select(ReadParameter).ToList();

            await Task.WhenAll(resultTasks).ConfigureAwait(false);

            // Every single task has completed at this point, so reading Result does not block.
            var results = resultTasks.Select(t => t.Result).ToList();
            // Handle the items capable for block read
            while (blocks.Any())
            {
                // Example: 25 block items with MaxReadItemsPerBlock 10 give chunks of 10, 10 and
                // 5, so three roundtrips.
                var range = blocks.Take(infoContainer.MaxReadItemsPerBlock).ToArray();
                var ans = await gciTransport
                    .RoundtripAsync<ReadBlockRequest, ReadBlockResponse>(new ReadBlockRequest(range),
                        config.GciQueueWaitTimeout, config.ReceiveTimeoutGci)
                    .ConfigureAwait(false);
                // The chunk is removed before the outcome is checked, so a failed chunk is
                // reported and not retried.
                blocks.RemoveRange(0, range.Length);
                if (ans.State == ResponseState.Ok)
                {
                    // The device's results are appended as returned, with no check against the
                    // chunk size.
                    results.AddRange(ans.Response.Results);
                    continue;
                }

                var error = ans.State.HasFlag(ResponseState.Offline) ? SoltanoError.LostConnection : SoltanoError.Timeout;
                // A failed chunk produces one error result per item, so every requested item is
                // represented.
                results.AddRange(range.Select(p => new ReadSingleResult(p, error, SoltanoErrorCategory.Gci)));
            }

            return new ReadBlockResult(results);
        }

        private async Task<ReadBlockResult> ReadParametersSingle(IEnumerable<DrvParameter> paramList)
        {
            // No initialization check here: each ReadParameter call throws, and WhenAll rethrows.
            // An empty collection returns an empty result without that check.
            var l = paramList.Select(ReadParameter).ToArray();
            await Task.WhenAll(l).ConfigureAwait(false);
            return new ReadBlockResult(l.Select(t => t.Result));
        }

        private async Task<WriteSingleResult> WriteParameter(WriteSingleRequest valuePerParameter)
        {
            if (!infoContainer.IsInitialized)
            {
                throw new InvalidOperationException(TextData.ErrorGciNotInitialized);
            }

            // Use raw for 0x3E76 const
            if (valuePerParameter.Parameter.Index == 0x3E76)
            {
                // Writes to this index carry a raw message instead of a parameter value.
                return await WriteRawParameter(valuePerParameter).ConfigureAwait(false);
            }

            var r = await gciTransport.RoundtripAsync<WriteRequest, WriteResponse>(
                new WriteRequest(valuePerParameter.Parameter, valuePerParameter.Value),
                config.GciQueueWaitTimeout,
                config.ReceiveTimeoutGci).ConfigureAwait(false);
            // The device's error is taken first. The transport states below then override it.
            var rawError = r.HasValue ? r.Response.Error : SoltanoError.None;
            if (r.State.HasFlag(ResponseState.Cancelled))
            {
                rawError = SoltanoError.Timeout;
            }
            else if (r.State.HasFlag(ResponseState.Offline))
            {
                rawError = SoltanoError.LostConnection;
            }

            // One result is returned per request, carrying only the error code decided above.
            return new WriteSingleResult(valuePerParameter.Parameter, rawError, SoltanoErrorCategory.Gci, true);
        }

        private async Task<WriteBlockResult> WriteParametersMixed(
            IEnumerable<WriteSingleRequest> paramList)
        {
            if (!infoContainer.IsInitialized)
            {
                throw new InvalidOperationException(TextData.ErrorGciNotInitialized);
            }

            // Split by capability
            GroupByBlockTransfer(paramList, p => (p.Parameter.DataType).FitsIntoBlock() && p.Parameter.Index != 0x3E76,
                out var blocks, out var singles);

            // Handle singles
            var resultTasks = singles.Select(WriteParameter).ToList();
            await Task.WhenAll(resultTasks).ConfigureAwait(false);
            var results = resultTasks.Select(t => t.Result).ToList();
            // Handle the items capable for block write
            while (blocks.Any())
            {
                // Chunks are bounded by MaxWriteItemsPerBlock, which initialization keeps at 1 or
                // more.
                var range = blocks.Take(infoContainer.MaxWriteItemsPerBlock).ToArray();
                var ans = await gciTransport.RoundtripAsync<WriteBlockRequest, WriteBlockResponse>(
                        new WriteBlockRequest(range),
                        config.GciQueueWaitTimeout,
                        config.ReceiveTimeoutGci)
                    .ConfigureAwait(false);
                blocks.RemoveRange(0, range.Length);
                if (ans.State != ResponseState.Ok)
                {
                    var error = ans.State.HasFlag(ResponseState.Offline) ? SoltanoError.LostConnection : SoltanoError.Timeout;
                    // A failed chunk yields one error result per item in it.
                    results.AddRange(range.Select(r => new WriteSingleResult(r.Parameter, error, SoltanoErrorCategory.Gci)));
                }
                else
                {
                    // A missing response or result list adds nothing for that chunk.
                    if (ans.Response?.Results != null)
                        results.AddRange(ans.Response.Results);
                }
            }

            return new WriteBlockResult(results);
        }

        private async Task<WriteBlockResult> WriteParametersSingle(IEnumerable<WriteSingleRequest> paramList)
        {
            // All writes start at once and complete in any order. The results follow input order
            // because they are read from the task array.
            var l = paramList.Select(WriteParameter).ToArray();
            await Task.WhenAll(l).ConfigureAwait(false);
            return new WriteBlockResult(l.Select(t => t.Result));
        }

        private async Task<WriteSingleResult> WriteRawParameter(WriteSingleRequest valuePerParameter)
        {
            // Cleared first, so a read of 0x3E76 cannot return the reply of an earlier raw write.
            lastRawResponse = null;
            if (!(valuePerParameter.Value is byte[] raw))
            {
                // Only a byte array can be sent as a raw message. Other values are rejected
                // without a roundtrip, and the stored reply stays null.
                return new WriteSingleResult(valuePerParameter.Parameter, SoltanoError.PcInvalidType, SoltanoErrorCategory.Gci);
            }

            var r = await gciTransport.RoundtripAsync<RawMessageRequest, RawMessageResponse>(new RawMessageRequest((raw)),
                    config.GciQueueWaitTimeout,
                    config.ReceiveTimeoutGci)
                .ConfigureAwait(false);
            // The error is chosen as in WriteParameter: the device error first, then Cancelled as
            // Timeout and Offline as LostConnection.
            var rawError = r.HasValue ? r.Response.Error : SoltanoError.None;
            if (r.State.HasFlag(ResponseState.Cancelled))
            {
                rawError = SoltanoError.Timeout;
            }
            else if (r.State.HasFlag(ResponseState.Offline))
            {
                rawError = SoltanoError.LostConnection;
            }

            // On success the raw reply bytes become the value later returned by reading index
            // 0x3E76. On failure the error is stored instead.
            lastRawResponse = rawError == SoltanoError.None
                ? new ReadSingleResult(valuePerParameter.Parameter, r.Response.RawData, false)
                : new ReadSingleResult(valuePerParameter.Parameter, rawError, SoltanoErrorCategory.Gci);
            return new WriteSingleResult(valuePerParameter.Parameter, rawError, SoltanoErrorCategory.Gci, true);
        }
    }
}
