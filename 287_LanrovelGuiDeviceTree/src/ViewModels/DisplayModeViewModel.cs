using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;

namespace Lanrovel.Gui.DeviceTree.ViewModels
{
    /// <summary>
    ///     Provides interaction between the <see cref="DeviceListViewModel"/> and the model that is used to 
    ///     set the <see cref="DeviceDisplayMode"/>.
    /// </summary>
    internal class DisplayModeViewModel
    {
        /// <summary>
        /// The text is fetched once at construction and is not refreshed later.
        /// </summary>
        public DisplayModeViewModel(DeviceDisplayMode deviceDisplayMode)
        {
            this.DeviceDisplayMode = deviceDisplayMode;

            var deviceDisplayInfoProvider = SystemManager.GetService<IDeviceDisplayInfoProvider>();
            this.Text = deviceDisplayInfoProvider.GetDeviceDisplayModeText(deviceDisplayMode);
        }

        public DeviceDisplayMode DeviceDisplayMode { get; }
        public string Text { get; }
    }
}
