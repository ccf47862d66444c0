using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.DeviceFamilyi7xx.Plugin.DoubleAxis
{
    /// <summary>
    /// Watches the device tree: when an axis of a double axis is removed, its mate below the same
    /// master is set back to a single axis.
    /// </summary>
    internal class DoubleAxisDeviceTree
    {
        private readonly CommandDoubleAxisHandler _handler = new CommandDoubleAxisHandler();

        public DoubleAxisDeviceTree()
        {
            APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
        }

        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if(!(e.MetaObject?.Object is IDeviceObject))
                return;

            int projectHandle = e.MetaObject.ProjectHandle;
            if(!APEnvironment.ObjectMgr.ExistsObject(projectHandle, e.MetaObject.ParentObjectGuid))
                return;

            var devices = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, e.MetaObject.ParentObjectGuid).SubObjectGuids
                .Select(guid => APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid).Object as IDeviceObject)
                .Where(device => device != null)
                .Select(device => new { Device = device, Grouping = _handler.ReturnGroupingParameterValuesOrNull(device) })
                .Where(entry => entry.Grouping != null)
                .ToList();

            // An axis whose participant ID no other axis shares has lost its mate.
            foreach(var entry in devices.Where(entry => devices.Count(other => other.Grouping.Split(';')[0] == entry.Grouping.Split(';')[0]) == 1))
                _handler.ResetGroupingParameterForSingleDevice(entry.Device);
        }
    }
}
