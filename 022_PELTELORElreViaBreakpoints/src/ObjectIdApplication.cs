/*
 * Extension methods on application ids that answer online and target questions. Login state and
 * flow control come from the online manager. Data breakpoint limits and runtime version are read
 * from the target settings of the application's owning device object. Display names come from
 * device and application stubs, and memory areas from the compile context's data manager.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
	using System;
	using System.Linq;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
	using PELTELOR.ElreVia.ObjectManagerUtilities;

	static class ObjectIdApplication
	{
		/// <summary>
		/// Requires an online application that is logged in. A null id returns false.
		/// </summary>
		public static bool IsOnline(this ObjectId<IApplicationObject> self)
		{
			if (self != null)
			{
				var onlineApplication = APEnvironment.OnlineMgr.GetApplication(self.ObjectGuid);
				return onlineApplication != null && onlineApplication.IsLoggedIn == true;
			}

			return false;
		}

		/// <summary>
		/// True only if the online device supports IOnlineDevice5 and reports the Monitor target
		/// property. With no online application or an older device interface, the result is false.
		/// </summary>
		public static bool CmpMonitor2Available(this ObjectId<IApplicationObject> self)
		{
			var onlineApplication = APEnvironment.OnlineMgr.GetApplication(self.ObjectGuid);
			var onlineDevice = onlineApplication?.OnlineDevice as IOnlineDevice5;
			if (onlineDevice == null)
				return false;
			return onlineDevice.HasProperty(TargetProperties.Monitor);
		}

		/// <summary>
		/// Read from the device's target settings. The result is 0 when no owning device or
		/// identification is found.
		/// </summary>
		public static int GetDataBreakpointCount(this ObjectId<IApplicationObject> self)
		{
			IDeviceIdentification devIdent = self.GetDeviceIdentification();
			if (devIdent != null)
			{
				var settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
				return LocalTargetSettings.DataBreakpointNumber.GetIntValue(settings);
			}

			return 0;
		}

		public static int GetDataBreakpointSize(this ObjectId<IApplicationObject> self)
		{
			IDeviceIdentification devIdent = self.GetDeviceIdentification();
			if (devIdent != null)
			{
				var settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
				return LocalTargetSettings.DataBreakpointSize.GetIntValue(settings);
			}

			return 0;
		}

		public static Version GetDeviceVersion(this ObjectId<IApplicationObject> self)
		{
			IDeviceIdentification devIdent = self.GetDeviceIdentification();
			if (devIdent != null)
			{
				var settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
				string stRuntimeVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(settings);
				try
				{
					return new Version(stRuntimeVersion);
				}
				catch
				{
					// ignored
				}
			}

			return new Version(0, 0, 0, 0);
		}

		public static IMetaObjectStub GetDeviceObjectGuid(this ObjectId<IApplicationObject> self)
		{
			return APEnvironment.ObjectMgrUtilities.FindOwningObject(self.ProjectHandle, self.ObjectGuid, typeof(IDeviceObject));
		}

		/// <summary>
		/// Null when there is no owning device object or it cannot be read as IDeviceObject.
		/// </summary>
		private static IDeviceIdentification GetDeviceIdentification(this ObjectId<IApplicationObject> self)
		{
			IMetaObjectStub mosDevice = self.GetDeviceObjectGuid();
			if (mosDevice != null)
			{
				if (APEnvironment.ObjectMgr.GetObjectToRead(mosDevice.ProjectHandle, mosDevice.ObjectGuid)?.Object is IDeviceObject deviceObject)
					return deviceObject.DeviceIdentification;
			}

			return null;
		}

		/// <summary>
		/// A negative project handle yields an empty string. Otherwise the result is device name,
		/// dot, application name, e.g. device "PLC" and application "App" give "PLC.App".
		/// </summary>
		public static string GetApplicationName(this ObjectId<IApplicationObject> self)
		{
			if (self.ProjectHandle < 0)
				return string.Empty;

			IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(self.ProjectHandle, self.ObjectGuid);
			var fi = typeof(IApplicationObject);
			System.Diagnostics.Debug.Assert(mosApp != null);
			System.Diagnostics.Debug.Assert(fi.IsAssignableFrom(mosApp.ObjectType));

			IMetaObjectStub mos = self.GetDeviceObjectGuid();
			System.Diagnostics.Debug.Assert(mos != null);

			IMetaObjectStub mosDev = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ObjectGuid);
			System.Diagnostics.Debug.Assert(mosDev != null);

			return mosDev.Name + '.' + mosApp.Name;
		}

		internal static IArea[] GetAreaList(this ObjectId<IApplicationObject> self)
		{
			// Keeps areas that are flagged Flat or have size int.MaxValue. Without an
			// ICompileContext12, the result is empty.
			if (APEnvironment.LanguageModelMgr.GetCompileContext(self.ObjectGuid) is ICompileContext12 compileContext)
				return compileContext.GetDataManager().Areas.Where(area => area.Flags == DataSegmentFlags.Flat || area.Size == int.MaxValue).ToArray();

			return Array.Empty<IArea>();
		}

		/// <summary>
		/// The guid check runs first. The IOnlineApplication extension then returns false for a
		/// missing online application.
		/// </summary>
		internal static bool FlowControlActive(this ObjectId<IApplicationObject> self)
		{
			if (self == null || self.ObjectGuid == Guid.Empty)
				return false;

			return APEnvironment.OnlineMgr.GetApplication(self.ObjectGuid).FlowControlActive();
		}

		/// <summary>
		/// Returns the online application only while it is logged in, otherwise null.
		/// </summary>
		internal static IOnlineApplication TryGetOnlineApplication(this ObjectId<IApplicationObject> self)
		{
			if (self != null && self.ObjectGuid != Guid.Empty)
			{
				var onlineApplication = APEnvironment.OnlineMgr.GetApplication(self.ObjectGuid);
				if (onlineApplication?.IsLoggedIn == true)
					return onlineApplication;
			}

			return null;
		}
	}
}
