using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;

namespace Lanrovel.Implementations.Action
{
    /// <summary>
    /// Registers the action manager; one instance serves both the manager and the factory, so
    /// actions created through either know the manager whose execution level they obey.
    /// </summary>
    public class ActionModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services
                .Add<IActionManager, ActionManager>()
                .Add<IActionFactory, ActionManager>();
        }

        public void Initialize()
        {
        }
    }
}
