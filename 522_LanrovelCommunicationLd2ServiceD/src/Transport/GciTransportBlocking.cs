using System;
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Transport
{
    /// <summary>
    ///     The transport channel which accesses the interface exclusively. So no other thread could concurrently access the
    ///     communication. This is the right implementation for the sequential manner of the communication device.
    /// </summary>
    public class GciTransportBlocking : GciTransport
    {
        private readonly SemaphoreSlim semaphore;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GciTransportBlocking" /> class.
        /// </summary>
        /// <param name="log">The log.</param>
        /// <param name="transport">The data transport provider</param>
        /// <param name="infoContainer">The information container of getting the current device information</param>
        /// <param name="config">The communication configuration</param>
        public GciTransportBlocking(ILog log, IDataTransport transport, IGciInfoContainer infoContainer, ICommunicationConfiguration config)
            : base(transport, infoContainer, config, log)
        {
            // A single slot makes every roundtrip exclusive, so only one request is on the link at
            // a time.
            semaphore = new SemaphoreSlim(1, 1);
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            IsDisposed = true;
            // Waits with no timeout until any running roundtrip finishes, so the transport is
            // never disposed under an active request.
            semaphore.Wait();
            Transport.Dispose();
            semaphore.Release();
            semaphore.Dispose();
        }

        /// <inheritdoc />
        /// <exception cref="OverloadException">
        ///     The communication is overloaded or there were more tasks waiting for the semaphore and the queued
        ///     tasks exceeded the timeout period.
        /// </exception>
        /// <exception cref="GciRoundtripException">
        ///     The communication with the device ends with an aborted manner. This could be caused by the device
        ///     internally, or if the communication is not responding
        /// </exception>
        /// <exception cref="InvalidOperationException">The transport has already been disposed</exception>
        public override async Task<RoundtripResult<TResponse>> RoundtripAsync<TRequest, TResponse>(TRequest request, int timeoutWaitMs, int timeoutRunMs)
        {
            if (IsDisposed)
            {
                throw new InvalidOperationException(TextData.ErrorGciTransportDisposed);
            }

            // Only the wait for the slot is bounded; timeoutRunMs is not used, and the roundtrip
            // itself runs without cancellation.
            var isAquired = await semaphore.WaitAsync(timeoutWaitMs).ConfigureAwait(false);
            if (!isAquired)
                throw new OverloadException(TextData.ErrorRoundtripOverload);
            try
            {
                return await RoundtripInnerAsync<TRequest, TResponse>(request, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Every failure from the inner roundtrip, including cancellation, reaches the
                // caller wrapped together with its request.
                throw new GciRoundtripException(request, ex);
            }
            finally
            {
                // Runs on success and on failure, so one failed request cannot block all later
                // callers.
                semaphore.Release();
            }
        }

        /// <summary>
        ///     Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        ///     A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format(TextData.ToStringGciTransportBlocking, Transport);
        }
    }
}
