using System;
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.Common.Tools.Contracts.Timing;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.MessageQueue;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Transport
{
    /// <summary>
    ///     The transport channel which does not blocks the task during the device communicates its response, in fact that the
    ///     request is put in a queue and is executed later as soon the communication driver could serve data. This interface
    ///     will be used when more than one clients should communicate parallel to the same device.
    /// </summary>
    /// <seealso cref="GciTransport" />
    public class GciTransportQueued : GciTransport
    {
        private readonly IClockTimer clock;
        private readonly Lazy<GciMessageQueue> messageQueue;
        private readonly ManualResetEventSlim stopEvent;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GciTransportQueued" /> class.
        /// </summary>
        /// <param name="log">The log.</param>
        /// <param name="transport">The transport.</param>
        /// <param name="infoContainer">The information container.</param>
        /// <param name="config">The configuration.</param>
        /// <param name="clock">Clock for sending messages, so that device do not election devices</param>
        public GciTransportQueued(ILog log, IDataTransport transport, IGciInfoContainer infoContainer, ICommunicationConfiguration config, IClockTimer clock)
            : base(transport, infoContainer, config, log)
        {
            this.clock = clock;
            stopEvent = new ManualResetEventSlim(false);
            // Created on first use, so the dequeue loop starts only when a request or a connection
            // change first needs it.
            messageQueue = new Lazy<GciMessageQueue>(StartQueue);
            Transport.ConnectionChanged += Transport_ConnectionChanged;
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            IsDisposed = true;
            // Checked so that disposal does not start a queue that was never used.
            if (messageQueue.IsValueCreated)
            {
                messageQueue.Value.Dispose();
            }

            Transport.ConnectionChanged -= Transport_ConnectionChanged;
            // Waits at most one second for the dequeue loop to end. The event is set only by that
            // loop, so if the queue was never started the full second passes.
            stopEvent.Wait(1000);
            Transport.Dispose();
        }

        /// <inheritdoc />
        /// <exception cref="GciRoundtripException">
        ///     The communication with the device ends with an aborted manner. This could be
        ///     caused by the device internally, or if the communication is not responding in time.
        ///     In this case, teh <see cref="GciRoundtripException" /> provides the request.
        /// </exception>
        /// <exception cref="TimeoutException">The messages could pass to the driver as long as the waiting time</exception>
        /// <exception cref="InvalidOperationException">The transport has already been disposed</exception>
        public override async Task<RoundtripResult<TResponse>> RoundtripAsync<TRequest, TResponse>(TRequest request, int timeoutWaitMs, int timeoutRunMs)
        {
            if (IsDisposed)
            {
                throw new InvalidOperationException(TextData.ErrorGciTransportDisposed);
            }

            try
            {
                // Queued requests run later on the dequeue loop; both timeouts are left to the
                // queue to enforce.
                return await messageQueue.Value.Enqueue(request, timeoutWaitMs, timeoutRunMs, RoundtripInnerAsync<TRequest, TResponse>);
            }
            catch (Exception e)
            {
                throw new GciRoundtripException(request, e);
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
            return string.Format(TextData.ToStringGciTransportQueued, Transport);
        }

        private GciMessageQueue StartQueue()
        {
            var result = new GciMessageQueue(clock);
            // The event is set however the loop ends, including by a fault, so disposal is not
            // held up longer than its bounded wait.
            result.DequeueAllAndRunAsync().ContinueWith(t =>
            {
                stopEvent.Set();
            }).ConfigureAwait(false);
            return result;
        }

        private void Transport_ConnectionChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // Accessing the queue here starts it if it was not running yet; the count is taken
            // before Enable changes, for the log.
            var items = messageQueue.Value.Count;
            // Requests are served only while the connection is established; in every other state
            // the queue is switched off.
            messageQueue.Value.Enable = e.StateOfConnection == ConnectionState.Connected;
            Log.Create()
                .Level(LogLevel.Verbose)
                .Text(ToString)
                .Text(TextData.GciTransportQueuedEnableQueue, messageQueue.Value.Enable, e.StateOfConnection, items)
                .Write();
        }
    }
}
