using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.SliceIO.Controls.Common
{
    /// <summary>
    /// The module configuration pages of a SliceIO station: one tab per SliceIO module, each holding
    /// the station type's module grid. Showing and hiding the page is handed on to the grid shown.
    /// </summary>
    public abstract class ModuleTabsControl : UserControl, IAddInControl
    {
        private readonly Func<IDeviceModule, IAddInControl> createModuleGrid;
        private readonly TabControl tabControl;

        protected ModuleTabsControl(Func<IDeviceModule, IAddInControl> createModuleGrid)
        {
            this.createModuleGrid = createModuleGrid;
            this.tabControl = new TabControl { Dock = DockStyle.Fill };
            this.tabControl.Deselecting += (sender, e) => this.SelectedGrid?.OnHideAddInControl();
            this.tabControl.SelectedIndexChanged += (sender, e) => this.SelectedGrid?.OnShowAddInControl();
            this.Controls.Add(this.tabControl);
        }

        public Control AddInControl
        {
            get { return this; }
        }

        public IAddInControlDescription AddInControlDescription { get; protected set; }

        /// <summary>The tabs, one per module, in the order the modules were added.</summary>
        public TabControl.TabPageCollection ModulePages
        {
            get { return this.tabControl.TabPages; }
        }

        private IAddInControl SelectedGrid
        {
            get { return this.tabControl.SelectedTab?.Tag as IAddInControl; }
        }

        public void OnShowAddInControl()
        {
            this.SelectedGrid?.OnShowAddInControl();
        }

        public void OnHideAddInControl()
        {
            this.SelectedGrid?.OnHideAddInControl();
        }

        /// <summary>
        /// Adds a tab for each module that sits in a SliceIO slot; the head station's other modules
        /// have no module grid.
        /// </summary>
        protected void AddModules(IEnumerable<IDeviceModule> modules)
        {
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
            foreach (var module in modules.Where(m => IsSliceIOModule(descriptionManager, m)))
            {
                var grid = this.createModuleGrid(module);
                grid.AddInControl.Dock = DockStyle.Fill;
                var page = new TabPage(module.DisplayName) { Tag = grid };
                page.Controls.Add(grid.AddInControl);
                this.tabControl.TabPages.Add(page);
            }
        }

        private static bool IsSliceIOModule(IDescriptionManager descriptionManager, IDeviceModule module)
        {
            var description = descriptionManager?.GetDescription(module);
            return description != null && "SliceIO".Equals(description.SlotType, StringComparison.OrdinalIgnoreCase);
        }
    }
}
