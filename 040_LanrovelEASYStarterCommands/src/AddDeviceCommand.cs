using Lanrovel.EASYStarter.Commands.Properties;
using Lanrovel.Gui.DeviceInsertionControls;
using Lanrovel.Gui.DeviceInsertionControls.DeviceInsertion;

namespace Lanrovel.EASYStarter.Commands
{
    /// <summary>
    /// Adds devices to the project: shows the insertion dialog with the online page and the
    /// device files and packages (in no part; written from the device tree's toolbar, which
    /// creates it as its Add button, and from the Open command).
    /// </summary>
    public class AddDeviceCommand : CommandBase
    {
        public override string Text => Resources.AddDevice;

        public override string Tooltip => Resources.AddDeviceTooltip;

        public override void Execute(object parameter)
        {
            if (!this.CanExecute(parameter))
            {
                return;
            }

            using (var dialog = new DevicesInsertionForm(new AddDeviceLayout()))
            {
                dialog.ShowDialog(MainForm);
            }
        }

        /// <summary>The insertion dialog's layout for adding devices: every source is offered.</summary>
        public class AddDeviceLayout : IDevicesInsertionLayout
        {
            public string Title => Resources.AddDevice;

            public string InsertButtonText => Resources.AddDevice;

            public bool ShowOfflineFromPackages => true;

            public bool ShowOfflineFromFiles => true;

            public bool ShowOnline => true;

            public string OptionWidthName => "AddDeviceDialog.Width";

            public string OptionHeightName => "AddDeviceDialog.Height";

            public int DefaultWidth => 800;

            public bool StayOpenedEnabled => true;
        }
    }
}
