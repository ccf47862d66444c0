namespace Lanrovel.Engineering
{
    /// <summary>
    /// Engineering module interface.
    /// </summary>
    public interface IEngineeringModule
    {
        /// <summary>
        /// Adds services to services container.
        /// </summary>
        /// <param name="services">Services container</param>
        void AddServices(EngineeringServicesContainer services);

        /// <summary>
        /// Makes a final initialization of engineering module.
        /// </summary>
        void Initialize();
    }
}
