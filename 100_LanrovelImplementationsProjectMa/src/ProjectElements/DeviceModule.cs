/*
 * Device module node; Device is its parent when that parent is a Device, otherwise null.
 */
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ProjectManager.ProjectElements
{
    internal class DeviceModule : ProjectElement, IDeviceModule
    {
        public Device Device
        {
            get { return (Parent as Device); }
        }
    }
}
