/*
 * Performs one request-response exchange. The request is numbered and sent with the transmit
 * timeout, then frames are received with the receive timeout and appended to the response the
 * request created, until that response reports it is complete. A failed send or a receive without
 * data ends the exchange with a default response and the state Offline or Cancelled. Only a
 * complete response is returned with Ok.
 */
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Transport
{
    public abstract partial class GciTransport
    {
        /// <summary>
        ///     Numbers the request, sends it and appends received frames to its response until the
        ///     response is complete.
        /// </summary>
        protected async Task<RoundtripResult<TResponse>> RoundtripInnerAsync<TRequest, TResponse>(TRequest request, CancellationToken token)
            where TRequest : IMessageRequest<TResponse>
            where TResponse : IMessageResponse
        {
            // The id must be set before ToArray below serializes the request.
            request.SetId(NextTransactionId());
            var response = request.ToResponse();
            var sent = await Transport.TransmitFrameAsync(request.ToArray(), config.TransmitTimeout).ConfigureAwait(false);
            if (!sent.IsOk)
            {
                return new RoundtripResult<TResponse>(default, sent.IsOffline ? ResponseState.Offline : ResponseState.Cancelled);
            }

            while (!response.IsComplete)
            {
                // Throws OperationCanceledException. The token isn't passed to the transport
                // calls, so cancellation is noticed only between frames.
                token.ThrowIfCancellationRequested();
                // A segment size of 0 falls back to the largest ushort, 65535, as the receive
                // limit.
                var frame = await Transport.ReceiveFrameAsync(infoContainer.SegmentSize > 0 ? infoContainer.SegmentSize : ushort.MaxValue,
                    config.ReceiveTimeout).ConfigureAwait(false);
                if (!frame.HasData)
                {
                    return new RoundtripResult<TResponse>(default, frame.IsOffline ? ResponseState.Offline : ResponseState.Cancelled);
                }

                response.Append(frame.Data);
            }

            // Called only after the loop has seen IsComplete, before the response is handed to the
            // caller.
            response.Complete();
            return new RoundtripResult<TResponse>(response, ResponseState.Ok);
        }
    }
}
