using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.TraceObject
{
	/// <summary>simple data struct holding target dependent trace information; used to read a more concise code in quaite some cases</summary>
	public struct TargetInfo
	{
		/// <summary>true iff the target supports tracemanagers; if not, the other datafields are 'n/a'</summary>
		public bool bTraceManager;
		/// <summary>Maximum number of assigned trace managers; -1 is unlimited</summary>
		public int iMaxNumberOfApps;
        /// <summary>
        /// Private, so instances only come from Get, which reads both values from the target
        /// settings.
        /// </summary>
        private TargetInfo(bool bTraceM, int iMaxApps)
		{
            bTraceManager = bTraceM;
            iMaxNumberOfApps = iMaxApps;
		}

		/// <summary>
		/// Reads the trace manager flag and the maximum application count from the target settings
		/// that match the device's identification.
		/// </summary>
		public static TargetInfo Get(IDeviceObject dev)
		{
			System.Diagnostics.Debug.Assert(dev != null);

			ITargetSettings identifiedTargetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);

			return new TargetInfo (
				LocalTargetSettings.Tracemanager.GetBoolValue(identifiedTargetSettings),
				LocalTargetSettings.MaxNumberOfApps.GetIntValue(identifiedTargetSettings));
		}

		#region helper function
		/// <summary>For an object of mo.ObjectoType or below in the tree (logical or physical), return the first ancestor device object</summary>
		/// <param name="mo">query object</param>
		/// <param name="bForDeviceTrace">If false, the topmost ancestor is returned if it is a device; if true, the object itself or its first ancestor that is a device is returned</param>
		/// <returns>first ancestor device object of mo.ObjectType or null if there is no device above mo</returns>
		public static IDeviceObject FindRootDevice(IMetaObject mo, bool bForDeviceTrace)
		{
			System.Diagnostics.Debug.Assert(mo != null);
            return FindRootDevice(mo.ProjectHandle, mo.ObjectGuid, bForDeviceTrace);
		}

        /// <summary>
        /// Returns null if the object does not exist. Otherwise the walk climbs toward the root,
        /// stopping early at the first device only for device traces, and the object where it
        /// stopped is returned if it is a device.
        /// </summary>
        public static IDeviceObject FindRootDevice(int  nProj, Guid gdObj, bool bForDeviceTrace)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(nProj, gdObj))
                return null;
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
            // An object with no parent ends the walk at once, so a root object is checked as
            // itself.
            while (mos.ParentObjectGuid != Guid.Empty)
            {
                if (bForDeviceTrace)
                {
                    if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                    {
                        break;
                    }
                }
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
            }
            return APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IDeviceObject;
        }
		#endregion
	}
}
