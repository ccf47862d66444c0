/*
 * Hosts module grids for a whole station by reusing ModuleConfiguration.CreateModuleGrid as the
 * base class's factory. Initialize asks the device module manager for the device's modules and
 * passes all of them to the base.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.SliceIO.Contracts.Services;
using Lanrovel.Implementations.SliceIO.Controls.Common;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT
{
    /// <summary>
    /// The station's module configuration page: a module grid for each of its SliceIO modules.
    /// </summary>
    public class ModulesConfiguration : ModuleTabsControl, ISliceIOAddInControl
    {
        public ModulesConfiguration()
            : base(ModuleConfiguration.CreateModuleGrid)
        {
        }

        public void Initialize(IAddInControlDescription controlDescription, IDevice device)
        {
            this.AddInControlDescription = controlDescription;
            // The modules are fetched from the manager service here, after the description is set.
            this.AddModules(SystemManager.GetService<IDeviceModuleManager>().GetDeviceModules(device));
        }
    }
}
