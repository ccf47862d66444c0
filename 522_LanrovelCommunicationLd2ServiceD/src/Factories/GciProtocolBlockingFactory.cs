using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Transport;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Factories
{
    /// <summary>
    ///     Factory instance to create a <see cref="GciProtocol" /> with blocking transport
    /// </summary>
    public class GciProtocolBlockingFactory : IGciProtocolFactory
    {
        private readonly IDynamicDetector dynamicDetector;
        private readonly ILog log;


        /// <param name="log">The <see cref="ILog" /> instance for recording any events</param>
        /// <param name="dynamicDetector">The <see cref="IDynamicDetector" /> instance for providing an type instance</param>
        public GciProtocolBlockingFactory(ILog log, IDynamicDetector dynamicDetector)
        {
            this.log = log;
            this.dynamicDetector = dynamicDetector;
        }


        /// <inheritdoc />
        public IProtocol Create(IGciConfiguration config, IDataTransport transport, GciInfoContainer storage)
        {
            // The same transport object is given to both the file protocol and the main protocol,
            // so file and other messages share one channel.
            var transportNot = new GciTransportBlocking(log, transport, storage, config);
            // The file protocol and the main protocol share one info container, so initialization
            // done by the main protocol makes the file services usable.
            var file = new GciFileProtocol(transportNot, storage, config);
            return new GciProtocol(transportNot, file, config, storage, dynamicDetector);
        }

        /// <inheritdoc />
        public IProtocol Create(IGciConfiguration config, IDataTransport transport)
            => Create(config, transport, new GciInfoContainer());
    }
}
