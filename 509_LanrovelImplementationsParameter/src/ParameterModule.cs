using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.Parameter.Components;

namespace Lanrovel.Implementations.Parameter
{
    /// <summary>
    /// The parameter module provides the parameter services.
    /// </summary>
    public class ParameterModule : IEngineeringModule
    {
        /// <summary>
        /// The registration of the parameter services.
        /// </summary>
        public void AddServices(EngineeringServicesContainer services)
        {
            // ParameterManager is registered under several interfaces. Whether they share one
            // instance depends on how EngineeringServicesContainer.Add registers them.
            services
                .Add<IParameterManager, ParameterManager>()
                .Add<ICodeParameterManager, ParameterManager>()
                .Add<IDependencyManager, ParameterManager>()
                .Add<IIndexParameterManager, ParameterManager>()
                .Add<IParameterFormater, ParameterFormater>()
                .Add<IParameterCommunication, ParameterCommunicationComponent>()
                .Add<IParameterManagerEvents, ParameterManager>()
                .Add<IParameterModel, ParameterManager>();
        }

        /// <summary>
        /// There are no additional initializations beyond the services registration
        /// </summary>
        public void Initialize()
        {
        }
    }
}
