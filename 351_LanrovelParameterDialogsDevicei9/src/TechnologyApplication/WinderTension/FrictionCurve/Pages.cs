// Written for the build: pages that the dialog tree (Defines.SettingsOverview) registers under these
// names. No part holds their controls, so they are plain pages: the container shows each under its
// title, and the base class runs its (empty) parameter monitoring. The friction curve page shows the part's friction
// curve grid.
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.FrictionCurve
{
    public class FrictionCurveControl : ParameterDialogBase
    {
        private readonly GridControl grid = new GridControl { Dock = System.Windows.Forms.DockStyle.Fill };

        public FrictionCurveControl()
        {
            this.Controls.Add(this.grid);
        }

        /// <summary>The page shows the friction curve grid, initialised for the page's device.</summary>
        public override void Initialize(Lanrovel.Model.Device.IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            base.Initialize(device, description, container);
            this.grid.Initialize(device);
        }
    }
}
