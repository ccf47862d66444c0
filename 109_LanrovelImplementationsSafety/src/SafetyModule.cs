using Lanrovel.Engineering;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;

namespace Lanrovel.Implementations.Safety
{
	/// <summary>
	/// Engineering module for services of type <see cref="ISafetyManager"/> in safety assembly.
	/// </summary>
    public class SafetyModule : IEngineeringModule
    {
        /// <summary>
        /// Adds the services.
        /// </summary>
        /// <param name="services">The services.</param>
        public void AddServices(EngineeringServicesContainer services)
        {
			// Registers the description provider and the safety manager for the engineering
			// service container.
			services.Add<ISafetyDescriptionProvider, SafetyDescriptionProvider>()
				.Add<ISafetyManager, SafetyDataComponent>();
        }

        /// <summary>
        /// Initializes this module.
        /// </summary>
        public void Initialize()
        {
        }
    }
}
