/*
 * Factory for the classic trace object placed under an application. A parent qualifies when it is
 * an application object and the root device above it supports trace managers or allows more than
 * one application, with -1 meaning unlimited. The wizard is built in non-device mode.
 */
using PELTELOR.ElreVia.TraceObject.Resources;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.TraceObject
{
    [TypeGuid("{8AAB342B-2B2B-47c1-8735-10E4CF3C6D8E}")]
    public class TraceObjectFactory : TraceFactoryBase, IObjectFactory // classic non-device tracemanager
    {
        #region IObjectFactory Members

        public string Name   { get { return Strings.TraceFactoryName; } }
        public string Description { get { return Strings.TraceFactoryDescription; } }

        public string ObjectBaseName { get { return Strings.TraceObjectBaseName; } }

        public bool AcceptsParentObject(IObject objPar)
        {
            return AcceptsParent(objPar);
        }

        public static bool AcceptsParent(IObject objPar)
        {
            if (objPar == null || objPar.MetaObject == null)
                return false;

            // Passing false walks to the top of the tree, so dev is non-null only when the root
            // object is a device.
            IDeviceObject dev = TargetInfo.FindRootDevice(objPar.MetaObject, false);
            if (dev == null)
                return false;

            TargetInfo ti = TargetInfo.Get(dev);

            // For example, without trace manager support and iMaxNumberOfApps 1 the parent is
            // refused; with 2 or -1 it is accepted.
            return (ti.bTraceManager || ti.iMaxNumberOfApps == -1 || ti.iMaxNumberOfApps > 1)
                && typeof(IApplicationObject).IsAssignableFrom(objPar.GetType());	// ...but not in device trace managers!
        }

        #endregion

        protected override TraceObjectWizard CreateTraceObjectWizard() { return new TraceObjectWizard(false); }
    }
}
