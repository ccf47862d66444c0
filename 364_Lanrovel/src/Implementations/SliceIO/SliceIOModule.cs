/*
 * Registers SliceIOModuleConfigurator as the ISliceIOModuleConfigurationService implementation in
 * the engineering services container; Initialize has no work to do.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.SliceIO.Contracts.Implementations;
using Lanrovel.Engineering.SliceIO.Contracts.Services;

namespace Lanrovel.Implementations.SliceIO
{
    public class SliceIOModule: IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<ISliceIOModuleConfigurationService, SliceIOModuleConfigurator>();
        }

        public void Initialize()
        {
        }
    }
}
