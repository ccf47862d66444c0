using Lanrovel.Common.Tools.Contracts.Timing;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Transport;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Factories
{
    /// <summary>
    ///     Factory instance to create a <see cref="GciProtocol" /> with queued transport
    /// </summary>
    public class GciProtocolQueuedFactory : IGciProtocolFactory
    {
        private readonly IClockTimer clock;
        private readonly IDynamicDetector dynamicDetector;
        private readonly ILog log;


        /// <inheritdoc cref="GciProtocolQueuedFactory" />
        /// <param name="log">The <see cref="ILog" /> instance for recording any events</param>
        /// <param name="clockFactory">The <see cref="IClockFactory" /> instance for receiving a <see cref="IClockTimer" /></param>
        /// <param name="dynamicDetector">The <see cref="IDynamicDetector" /> instance for providing an type instance</param>
        public GciProtocolQueuedFactory(ILog log, IClockFactory clockFactory, IDynamicDetector dynamicDetector)
        {
            // One clock is taken here and shared by every protocol this factory creates; the value
            // 100 is passed to the clock factory as given.
            clock = clockFactory.GetClock(100);
            this.log = log;
            this.dynamicDetector = dynamicDetector;
        }


        /// <inheritdoc />
        public IProtocol Create(IGciConfiguration config, IDataTransport transport, GciInfoContainer storage)
        {
            // The shared clock is enabled on each Create, before the queued transport starts using
            // it; it is never disabled here.
            clock.Enabled = true;
            // The same queued transport is used by both the file protocol and the main protocol,
            // so their messages go through one queue.
            var transportNot = new GciTransportQueued(log, transport, storage, config, clock);
            var file = new GciFileProtocol(transportNot, storage, config);
            return new GciProtocol(transportNot, file, config, storage, dynamicDetector);
        }

        /// <inheritdoc />
        public IProtocol Create(IGciConfiguration config, IDataTransport transport)
            => Create(config, transport, new GciInfoContainer());
    }
}
