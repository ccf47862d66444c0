using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using System;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Class that listenes for device updates (on a project)
	/// </summary>
	public class DeviceUpdateListener
	{
		/// <summary>
		/// Current main device of the project
		/// </summary>
		public System.Guid? CurrentMainDevice { get; set; } = null;

		/// <summary>
		/// List of placeholders that were contained in the current project before change of device
		/// </summary>
		public IList<Tuple<string, string>>? DevicePlaceholdersBeforeDeviceChange { get; set; } = null;

		/// <summary>
		/// To be called whenever the assemblies with the main utility commands are loaded.
		/// As the device manager is not loaded at the time the LibMan assembly is loaded register here.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.DeviceMgr.DeviceUpdating += OnDeviceUpdating;
		}

		/// <summary>
		/// Walks the parent chain upward from objectGuidToSearchFrom. An object counts as its own
		/// parent, so the device itself is included. The walk ends at the root, whose parent is
		/// Guid.Empty.
		/// </summary>
		private static bool IsParentDevice(int nProjectHandle, Guid potentialParentGuid, Guid objectGuidToSearchFrom)
		{
			Guid nextParent = objectGuidToSearchFrom;

			while(Guid.Empty != nextParent)
			{
				if (potentialParentGuid == nextParent)
					return true;
				var nextParentMo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, nextParent);
				Debug.Assert(nextParentMo != null);
				nextParent = nextParentMo.ParentObjectGuid;
			}
			return false;
		}

		internal static LList<Tuple<string, string>> GetAllPlaceholdersBelowDevice(int nProjectHandle, Guid guidMainPlcObject)
		{ // determine what placeholders are currently out there, some may be become obsolete when PLC device changes
			// The parent test is repeated for every device in the project, so the cost grows with
			// the number of devices times the tree depth.
			var allDeviceObjects = MetaObjectSearchingService.GetAllObjectGuids<IDeviceObject>(nProjectHandle).Where(p => IsParentDevice(nProjectHandle, guidMainPlcObject, p));
			var allPlaceholders = new LList<Tuple<string, string>>();

			foreach (var deviceObject in allDeviceObjects)
			{
				var moStubDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, deviceObject);
				if (moStubDevice is null)
					continue;

				allPlaceholders.AddRange(GetAllDevicePlaceholders(Common.GetDeviceIdentification(moStubDevice)));
			}

			return allPlaceholders;
		}

		/// <summary>
		/// Takes a snapshot of the placeholders only on the first update event of a change; later
		/// events leave it alone until HandleChangeInDeviceObject clears CurrentMainDevice.
		/// </summary>
		private void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
		{
			var project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project is null)
				return;

			if (!CurrentMainDevice.HasValue)
			{
				var deviceMo = ((IDeviceManager10)APEnvironment.DeviceMgr).GetPlcDevice(project.Handle, e.ObjectGuid);
				if(deviceMo is not null)
				{
					DevicePlaceholdersBeforeDeviceChange = GetAllPlaceholdersBelowDevice(project.Handle, deviceMo.ObjectGuid);
					CurrentMainDevice = deviceMo.ObjectGuid;
				}
			}
		}

		private static IEnumerable<Tuple<string, string>> GetAllDevicePlaceholders(IDeviceIdentification devIdent)
		{
			if (devIdent is null)
				return System.Linq.Enumerable.Empty<Tuple<string, string>>();
			// Any missing target settings, section or subsection gives an empty result rather than
			// an exception.
			var plcDevicePlaceholderSection = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent)?.Sections?["library-management"]?.SubSections?["placeholder-libraries"];
			if (plcDevicePlaceholderSection?.Settings is null)
				return System.Linq.Enumerable.Empty<Tuple<string, string>>();

			var result = new LList<Tuple<string, string>>();
			foreach (ITargetSetting ph in plcDevicePlaceholderSection.Settings)
			{ // get names of pot. placeholders
				string name = ph.Name;
				if (string.IsNullOrEmpty(name))
					continue;
				result.Add(Tuple.Create(name, ph.Value));
			}
			return result;
		}

		/// <summary>
		/// Handles change in device object - Updating placeholders below the device that may have changed
		/// This method should be called after the change has been executed.
		/// </summary>
		/// <param name="change">Change which was executed, can also be an object change, but only changes on the device will be handled!</param>
		/// <param name="libraryLoader">The library loader that is used to unload libraries which are no longer used (after updating placeholders)</param>
		public void HandleChangeInDeviceObject(IPSChange change, LibraryLoader libraryLoader)
		{
			// Acts only when the recorded main device is changed without being deleted, which is
			// the step of the device update that this code treats as the change. Any other change
			// leaves the snapshot in place.
			if (CurrentMainDevice.HasValue && 
				change.Action != PSChangeAction.Delete && 
				typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType) && 
				change.AffectedNode.ObjectGuid == CurrentMainDevice.Value)
			{
				var projectHandle = change.AffectedNode.ProjectHandle;
				// Only placeholders the new device brings in are resolved. Ones that already
				// existed before keep their resolution.
				var newPlaceholders = GetAllPlaceholdersBelowDevice(projectHandle, CurrentMainDevice.Value).Except(DevicePlaceholdersBeforeDeviceChange).Select(placeholder => placeholder.Item1).ToLList();
				APEnvironment.UnboundPlaceholderService.FindAndResolveUnboundPlaceholders(projectHandle, CurrentMainDevice.Value, newPlaceholders);
				libraryLoader.CloseUnusedLibraryProjects(projectHandle);
				// Clearing the state lets the next device update take a new snapshot.
				CurrentMainDevice = null;
				DevicePlaceholdersBeforeDeviceChange = null;
			}
		}
	}
}
