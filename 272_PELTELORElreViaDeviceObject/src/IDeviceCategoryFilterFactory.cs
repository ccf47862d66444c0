using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface defines a category filter that is used while creating the device catalog.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceCategoryFilterFactory
    {
        /// <summary>
        /// Category counterpart of the device catalogue factory: the out flag hides the category,
        /// and the context gives the add-device situation.
        /// </summary>
        bool Match(IMetaObjectStub mos, Guid CategoryGuid, out bool bDoNotShowCategory, AddDeviceContext context);
    }
}
