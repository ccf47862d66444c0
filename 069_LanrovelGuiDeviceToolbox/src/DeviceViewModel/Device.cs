/*
 * Base tree node for a device. Its Text and ProductName come from a DeviceDisplayInfo, and
 * IsLinked comes from the device link and double axis services. The constructor sets both, and
 * UpdateDisplayMode and UpdateDeviceLinkState can be called again later to refresh them; their
 * setters raise property change so bound views follow.
 */
namespace Lanrovel.Gui.DeviceToolbox.DeviceViewModel
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Tree node of a device; its text follows the display mode, and it shows whether it is linked.
    /// </summary>
    public abstract class Device : Element
    {
        /// <summary>
        /// Fixed at construction; when false, IsLinked stays false whatever the services report.
        /// </summary>
        private readonly bool showLinks;
        private bool isLinked;
        private bool isLinkedDeviceSelected;

        protected Device(IDevice device, DeviceDisplayInfo deviceDisplayInfo, bool showLinks)
            : base(device)
        {
            this.showLinks = showLinks;
            this.UpdateDisplayMode(deviceDisplayInfo);
            this.UpdateDeviceLinkState();
        }

        public string ProductName { get; private set; }

        public bool IsLinked
        {
            get => this.isLinked;
            private set { this.isLinked = value; this.OnPropertyChanged(); }
        }

        public bool IsLinkedDeviceSelected
        {
            get => this.isLinkedDeviceSelected;
            set { this.isLinkedDeviceSelected = value; this.OnPropertyChanged(); }
        }

        public void UpdateDisplayMode(DeviceDisplayInfo deviceDisplayInfo)
        {
            // A null info leaves the previous text and product name in place instead of clearing
            // them.
            if (deviceDisplayInfo == null)
            {
                return;
            }

            this.Text = deviceDisplayInfo.DeviceDisplayText;
            this.ProductName = deviceDisplayInfo.DeviceProductName;
            this.OnPropertyChanged(nameof(this.ProductName));
        }

        /// <summary>
        /// Marks the device as linked when it has a linked device or belongs to a double axis.
        /// </summary>
        public void UpdateDeviceLinkState()
        {
            var device = this.ProjectElement as IDevice;
            // Before SystemManager is initialized, no service is queried and the node shows as
            // unlinked.
            if (!this.showLinks || device == null || !SystemManager.IsInitialized)
            {
                this.IsLinked = false;
                return;
            }

            var doubleAxes = SystemManager.GetService<IDoubleAxes>();
            // Either service may be absent; an absent service counts as giving no link.
            this.IsLinked = SystemManager.GetService<IDeviceLinks>()?.GetLinkedDevice(device) != null
                || (doubleAxes != null && doubleAxes.IsPartOfDoubleAxis(device));
        }
    }
}
