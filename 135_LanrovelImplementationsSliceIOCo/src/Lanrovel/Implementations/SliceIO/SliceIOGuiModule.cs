/*
 * Registers SliceIOGuiFactory as the ISliceIOGuiFactory service with the engineering container;
 * Initialize does nothing.
 */
namespace Lanrovel.Implementations.SliceIO
{
    using Engineering.SliceIO.Contracts.Services;

    public class SliceIOGuiModule : Engineering.IEngineeringModule
    {
    
        public void AddServices(Engineering.EngineeringServicesContainer services)
        {
            services.Add<ISliceIOGuiFactory, SliceIOGuiFactory>(null);
        }

        public void Initialize()
        {
        }   
    }
}
