/*
 * Records and detects that a meta object has been initialized, using the presence of a
 * ProfiNetMarkInitializedProperty as the flag.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject.PropertyPageUI;
using System.Reflection;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO
{
    internal static class DeviceInitStatus
    {
        internal static void MarkInitialized(IMetaObject meta)
        {
            meta.AddProperty(new ProfiNetMarkInitializedProperty());
        }

        internal static bool CheckInitialized(IMetaObject meta)
        {
            // Only presence is tested, so the stored property's contents never affect the answer.
            var prop = meta.GetProperty(ProfiNetMarkInitializedProperty.TypeGuid);
            return prop != null;
        }
    }
}
