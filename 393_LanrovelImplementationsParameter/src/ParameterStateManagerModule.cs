namespace Lanrovel.Implementations.ParameterStateManager
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ParameterStateManager.Contracts.Services;

    /// <summary>
    /// Engineering module for the parameter state manager
    /// </summary>
    public class ParameterStateManagerModule : IEngineeringModule
    {
        /// <summary>
        /// Method to add the Services
        /// </summary>
        /// <param name="services">The services container.</param>
        public void AddServices(EngineeringServicesContainer services)
        {
            // Registers the component as the IParameterStateManager service, which lets other
            // parts of the tool read and query the saved state through that interface.
            services.Add<IParameterStateManager, ParameterStateComponent>();
        }

        /// <summary>
        /// Method to initialize the Module.
        /// </summary>
        public void Initialize() { }
    }
}
