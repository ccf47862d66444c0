/*
 * Hosts the grid page for a single module. The base tab control receives CreateModuleGrid as its
 * factory, and Initialize hands the base a one-element array holding the given module.
 */
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.SliceIO.Contracts.Services;
using Lanrovel.Implementations.SliceIO.Controls.Common;
using Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can
{
    /// <summary>
    /// The configuration page of one SliceIO module: its module grid.
    /// </summary>
    public class ModuleConfiguration : ModuleTabsControl, ISliceIOModuleAddInControl
    {
        public ModuleConfiguration()
            : base(CreateModuleGrid)
        {
        }

        public void Initialize(IAddInControlDescription controlDescription, IDeviceModule module)
        {
            this.AddInControlDescription = controlDescription;
            this.AddModules(new[] { module });
        }

        /// <summary>
        /// Also used as the factory of ModulesConfiguration in this namespace; the grid is set up
        /// from the module before it is returned.
        /// </summary>
        internal static IAddInControl CreateModuleGrid(IDeviceModule module)
        {
            var grid = new ModuleGridControl();
            grid.InitTabControl(module);
            return grid;
        }
    }
}
