/*
 * Project-tree node for a device, adding a settable SystemName.
 */
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ProjectManager.ProjectElements
{
    internal class Device : ProjectElement, IDevice
    {
        public string SystemName { get; set; }
    }
}
