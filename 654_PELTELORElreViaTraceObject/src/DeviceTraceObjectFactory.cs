/*
 * Creates trace objects placed directly under a device and decides where they may go. A parent is
 * accepted only when it is itself the first device found walking up from it and that device's
 * target settings report trace manager support. Create picks one of four trace object classes from
 * the two creation flags, and the base class builds the wizard page in device mode.
 */
using System;

using PELTELOR.ElreVia.TraceObject.Resources;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TargetSettings;

namespace PELTELOR.ElreVia.TraceObject
{
	[TypeGuid("{91215326-F394-4a3a-86FA-9F56013E45B8}")]
	public class DeviceTraceObjectFactory: TraceFactoryBase, IObjectFactory, IDeviceTraceObjectFactory
	{
		#region IObjectFactory Members

        public string Name { get { return Strings.DeviceTraceFactoryName; } }
        public string Description { get { return Strings.DeviceTraceFactoryDescription; } }

		public string ObjectBaseName { get { return Strings.DeviceTraceObjectBaseName; } }

		public bool AcceptsParentObject(IObject objPar)
		{
			return AcceptsParent(objPar);
		}

		public static bool AcceptsParent(IObject objPar)
		{
			if (objPar == null || objPar.MetaObject == null)
				return false;
            IDeviceObject dev = TargetInfo.FindRootDevice(objPar.MetaObject, true);
            if (dev == null)
                return false;

            TargetInfo ti = TargetInfo.Get(dev);
            // Passing true to FindRootDevice stops at the object itself when it is a device, so
            // the GUID comparison rejects any parent that only sits below a device.
            return objPar.MetaObject.ObjectGuid == dev.MetaObject.ObjectGuid && ti.bTraceManager;
		}

		#endregion

        protected override TraceObjectWizard CreateTraceObjectWizard() { return new TraceObjectWizard(true); }

        public IObject Create(EDeviceTraceCreationFlags eCreationFlags)
        {
            Boolean bIsHidden   = (eCreationFlags & EDeviceTraceCreationFlags.IsHidden)    != 0;
            Boolean bIsTransient= (eCreationFlags & EDeviceTraceCreationFlags.IsTransient) != 0;
            // The combined case is checked first because either single-flag check would otherwise
            // match IsHidden|IsTransient.
            if (bIsHidden && bIsTransient)
                return (IObject) new HiddenAndTransientDeviceTraceObject();
            if (bIsHidden)
                return (IObject)new HiddenDeviceTraceObject();
            if (bIsTransient)
                return (IObject)new TransientDeviceTraceObject();
            return (IObject)new TraceObject();
        }
	}
}
