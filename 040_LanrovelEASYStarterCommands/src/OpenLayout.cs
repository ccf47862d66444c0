using Lanrovel.EASYStarter.Commands.Properties;
using Lanrovel.Gui.DeviceInsertionControls;

namespace Lanrovel.EASYStarter.Commands
{
    /// <summary>
    /// The layout of the insertion dialog that the Open command shows (in no part, written from
    /// the command): device files only, under the command's own text.
    /// </summary>
    public class OpenLayout : IDevicesInsertionLayout
    {
        public string Title => Resources.Open;

        public string InsertButtonText => Resources.Open;

        public bool ShowOfflineFromPackages => false;

        public bool ShowOfflineFromFiles => true;

        public bool ShowOnline => false;

        public string OptionWidthName => "OpenDialog.Width";

        public string OptionHeightName => "OpenDialog.Height";

        public int DefaultWidth => 600;

        public bool StayOpenedEnabled => false;
    }
}
