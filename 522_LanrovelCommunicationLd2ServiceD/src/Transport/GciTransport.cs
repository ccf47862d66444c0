using System.Threading.Tasks;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Transport
{
    /// <summary>
    ///     The transport layer for a GCI communication which can be reused in different gci services
    /// </summary>
    public abstract partial class GciTransport : IGciTransport
    {
        private readonly ICommunicationConfiguration config;
        private readonly IGciInfoContainer infoContainer;
        protected readonly ILog Log;
        protected readonly IDataTransport Transport;

        /// <summary>
        /// Set before the subclass waits on its resources, so new roundtrips are refused while
        /// disposal is still in progress.
        /// </summary>
        protected bool IsDisposed;
        private byte transactionNumber;

        protected GciTransport(IDataTransport transport, IGciInfoContainer infoContainer, ICommunicationConfiguration config, ILog log)
        {
            Transport = transport;
            this.infoContainer = infoContainer;
            this.config = config;
            Log = log;
        }

        /// <inheritdoc />
        public abstract void Dispose();

        /// <summary>
        ///     Default implementation for the establishing of a connection.
        /// </summary>
        /// <returns>Task true if the connection has established</returns>
        public Task<bool> ConnectAsync()
        {
            // Reports failure through the returned bool rather than an exception.
            return Transport.TryConnectAsync();
        }

        /// <inheritdoc />
        public abstract Task<RoundtripResult<TResponse>> RoundtripAsync<TRequest, TResponse>(TRequest request, int timeoutWaitMs, int timeoutRunMs)
            where TRequest : IMessageRequest<TResponse>
            where TResponse : IMessageResponse;

        private TransactionId NextTransactionId()
        {
            // Wraps from 255 to 0 instead of overflowing. The first id handed out is 1, and 0
            // appears only after a wrap.
            if (transactionNumber == byte.MaxValue)
                transactionNumber = 0;
            else
                ++transactionNumber;
            return new TransactionId(transactionNumber);
        }
    }
}
