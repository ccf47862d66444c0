/*
 * Registers GuiSupport as the implementation of IGuiSupport in the engineering services container.
 * Initialization does nothing.
 */
namespace Lanrovel.Engineering.GuiSupport.Implementations
{
    using Lanrovel.Engineering.GuiSupport.Contracts.Services;

    public class GuiSupportModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<IGuiSupport, GuiSupport>();
        }

        public void Initialize()
        {
        }
    }
}
