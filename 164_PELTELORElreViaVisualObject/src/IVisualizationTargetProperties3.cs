using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface to the available target properties required for visualization expression typification
    /// </summary>
    [ReleasedInterface()]
    public interface IVisualizationTargetProperties3 : IVisualizationTargetProperties2
    {
        /// <summary>
        /// Method to receive available hotkeys for specific device ID in the queues of this object
        /// </summary>
        /// <param name="deviceId">ID of the device (usually the visualization client)</param>
        /// <returns>Available hotkeys</returns>
        IAvailableHotkeysProvider AvailableHotkeysByDeviceId(IDeviceIdentification deviceId);
    }
}
