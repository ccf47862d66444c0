/*
 * Registers ParameterFileManagerComponent as the implementation of IParameterFileManager when the
 * module's services are added; Initialize has no work to do.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;

namespace Lanrovel.Implementations.ParameterFileManager
{
    public class ParameterFileManagerModule : IEngineeringModule
    {
        #region Methods (2)

        // Public Methods (2) 


        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<IParameterFileManager, ParameterFileManagerComponent>();
        }

        public void Initialize()
        {
        }

        #endregion Methods
    }
}
