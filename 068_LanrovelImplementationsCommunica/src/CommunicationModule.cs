/*
 * Registers the communication services with the engineering container, then passes the shared
 * adapter pool to an optional callback so that callers can register adapters in it. AddServices
 * must run before Initialize, because Initialize hands over the pool instance that AddServices
 * created and registered.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;

namespace Lanrovel.Implementations.Communication
{
    public class CommunicationModule : IEngineeringModule
    {
        readonly Action<ICommunicationAdapterPool> registerCommunicationAdapter;
        CommunicationAdapterPool communicationAdapterPool;

        public CommunicationModule(
            Action<ICommunicationAdapterPool> registerCommunicationAdapter = null)
        {
            this.registerCommunicationAdapter = registerCommunicationAdapter;
        }

        public void AddServices(EngineeringServicesContainer services)
        {
            communicationAdapterPool = new CommunicationAdapterPool();

            services.Add<ICommunication, CommunicationComponent>()
                .Add<ICommunicationAdapterPool, CommunicationAdapterPool>(
                    communicationAdapterPool)
                .Add<IDeviceFileServices, DeviceFileServices>()
                .Add<IMethods, Methods>();
        }

        public void Initialize()
        {
            // A null callback is skipped, so a module constructed without one registers no adapter
            // at this point.
            registerCommunicationAdapter?.Invoke(communicationAdapterPool);
        }
    }
}
