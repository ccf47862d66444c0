// Written for the build: pages that the dialog tree (Defines.SettingsOverview) registers under these
// names. No part holds their controls, so they are plain pages: the container shows each under its
// title, and the base class runs its (empty) parameter monitoring.
// The profiles page shows the part's speed profiles grid.
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed
{
    public class FlexibleControl : ParameterDialogBase
    {
    }

    public class InterfaceControl : ParameterDialogBase
    {
    }

    public class ProfilesControl : ParameterDialogBase
    {
        private readonly ProfilesGridControl grid = new ProfilesGridControl { Dock = System.Windows.Forms.DockStyle.Fill };

        public ProfilesControl()
        {
            this.Controls.Add(this.grid);
        }

        /// <summary>The page shows the speed profiles grid, initialised for the page's device.</summary>
        public override void Initialize(Lanrovel.Model.Device.IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            base.Initialize(device, description, container);
            this.grid.Initialize(device);
        }
    }

    public class SignalFlow : ParameterDialogBase
    {
    }

    public class SpeedControl : ParameterDialogBase
    {
    }
}
