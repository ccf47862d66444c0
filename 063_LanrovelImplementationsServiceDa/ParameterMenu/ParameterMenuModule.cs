using Lanrovel.Engineering;
using Lanrovel.Engineering.ParameterMenu.Contracts.Services;

namespace Lanrovel.Implementations.ParameterMenu
{
    /// <summary>
    /// Registers ParameterMenu as the IParameterMenu implementation; nothing needs setting up in
    /// Initialize.
    /// </summary>
    public class ParameterMenuModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<IParameterMenu, ParameterMenu>();
        }

        public void Initialize()
        {
        }
    }
}
