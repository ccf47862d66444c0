/*
 * Tree node for an online device: its base always gets true for showing links, and it adds error
 * and parameter-set-changed flags that notify bindings.
 */
namespace Lanrovel.Gui.DeviceToolbox.DeviceViewModel
{
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Tree node of a device that is online.
    /// </summary>
    public class OnlineDevice : Device
    {
        private bool hasError;
        private bool isParametersetChanged;

        public OnlineDevice(IDevice device, DeviceDisplayInfo deviceDisplayInfo)
            : base(device, deviceDisplayInfo, true)
        {
        }

        public bool HasError
        {
            get => this.hasError;
            // Notification is raised on every set, even when the value stays the same.
            set { this.hasError = value; this.OnPropertyChanged(); }
        }

        public bool IsParametersetChanged
        {
            get => this.isParametersetChanged;
            set { this.isParametersetChanged = value; this.OnPropertyChanged(); }
        }
    }
}
