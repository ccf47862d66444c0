/*
 * Device-creation dialog contract: a switchable target, the chosen description, the created
 * device's Guid and a DeviceCreated event.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.DeviceObject
{
    [ReleasedInterfaceAttribute]
    public interface ICreateDeviceDialog
    {
        void ChangeTarget(IMetaObject target);
        IDeviceDescription SelectedDeviceDescription { get; }
        Guid CreatedDevice { get; }
        event EventHandler DeviceCreated;
    }
}
