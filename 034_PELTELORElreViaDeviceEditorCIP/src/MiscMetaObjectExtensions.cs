using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// The device of a meta object, as the EtherNet/IP adapter notification reads it.
    /// </summary>
    internal static class MiscMetaObjectExtensions
    {
        /// <summary>The meta object's object as a device; null for any other object.</summary>
        internal static IDeviceObject GetDeviceObject(this IMetaObject metaObject)
        {
            return metaObject?.Object as IDeviceObject;
        }
    }
}
