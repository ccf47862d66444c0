namespace Lanrovel.Implementations.GciManager
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.GciManager.Contracts.Services;

    /// <summary>
    /// The gci manager module.
    /// </summary>
    public class GciModule : IEngineeringModule
    {
        #region public members

        /// <summary>
        /// Adds the global services that are provided by this module.
        /// </summary>
        /// <param name="services">
        /// The services Container,  also use this container to request dependencies.
        /// </param>
        public void AddServices(EngineeringServicesContainer services)
        {
            // Registers GciManagerComponent as the implementation that is handed out for
            // IGciManager.
            services.Add<IGciManager, GciManagerComponent>();
        }

        /// <summary>
        /// Initializes the project specific services of this module.
        /// </summary>
        public void Initialize()
        {
            // nothing to do here
        }
        #endregion
    }
}
