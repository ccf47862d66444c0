/*
 * Tree node for a project device: it passes the device, display info and link flag to the Device
 * base and adds a settable double-axes flag.
 */
namespace Lanrovel.Gui.DeviceToolbox.DeviceViewModel
{
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Tree node of a project (offline) device.
    /// </summary>
    public class OfflineDevice : Device
    {
        public OfflineDevice(IDevice device, DeviceDisplayInfo deviceDisplayInfo, bool showLinks)
            : base(device, deviceDisplayInfo, showLinks)
        {
        }

        public bool IsNotDoubleAxesSuitable { get; set; }
    }
}
