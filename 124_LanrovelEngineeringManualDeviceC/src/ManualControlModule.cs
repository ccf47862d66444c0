/*
 * Registers ManualRemoteControl as the IRemoteControl implementation in the engineering services
 * container; Initialize does nothing more.
 */
using JetBrains.Annotations;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Implementations.Engine
{
    [PublicAPI]
    public class ManualControlModule: IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<IRemoteControl, ManualRemoteControl>();
        }

        public void Initialize()
        {
        }
    }
}
