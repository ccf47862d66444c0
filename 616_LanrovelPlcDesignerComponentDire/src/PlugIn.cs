using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineUI;

using Lanrovel.PlcDesigner.ComponentDirectory.Plugin.Generator;
using Lanrovel.PlcDesigner.ComponentDirectory.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

using System.Diagnostics;

namespace Lanrovel.PlcDesigner.ComponentDirectory.Plugin
{
	/// <summary>
	/// Implements a plugin the code file for each asset object.
	/// </summary>
	[SystemInterface("Lanrovel.PlcDesigner.ComponentDirectory.Contracts.IAssetManagementPlugin")]
	[TypeGuid("{B0150DB9-0F3F-4C7E-A12E-9D629DBB50E5}")]
	internal partial class PlugIn : IAssetManagementPlugin, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Set and read by the other part of this partial class.
		/// </summary>
		private bool isInitialized;
		/// <summary>
		/// Maps a device being removed to the device hosting its first connector, recorded before
		/// removal while the object can still be read.
		/// </summary>
		private readonly Dictionary<Guid, Guid> removingList = new Dictionary<Guid, Guid>();

		#region Event handling

		/// <summary>
		/// Have a look on a primary project switch
		/// </summary>
		/// <param name="oldProject">Old project</param>
		/// <param name="newProject">New project</param>
		private void Projects_AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// Only the new primary project gets the handler; a null project means there is nothing
			// to listen to.
			if (newProject == null)
				return;

			// listen on project structure changes
			if (APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle) is IProjectStructure2 projectStructure)
				projectStructure.TransactionCompleted += Ps_TransactionCompleted;
		}

		/// <summary>
		/// Have a look to the ObjectMgr project closing
		/// </summary>
		/// <param name="sender">Sender details</param>
		/// <param name="e">Event Arguments</param>
		private void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			IProject projectSender = APEnvironment.Engine.Projects.GetProjectByHandle(e.ProjectHandle);
			// Unsubscribes only for the primary project, matching the subscription made on a
			// primary switch.
			if (projectSender != null && projectSender.Primary)
			{
				// unregister transaction completed
				if (PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetProjectStructure(projectSender.Handle) is IProjectStructure2 projectStructure)
					projectStructure.TransactionCompleted -= Ps_TransactionCompleted;
			}
		}

		/// <summary>
		/// Project is closed
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Arguments</param>
		private void ObjectMgr_ProjectClosed(object sender, ProjectClosedEventArgs e)
		{
			// Entries are keyed by object GUID only, so they are dropped with the project to keep
			// none over into the next one.
			this.removingList.Clear();
		}

		/// <summary>
		/// Object is deleted.
		/// </summary>
		/// <param name="sender">Sender properties</param>
		/// <param name="e">Additional event parameter properties</param>
		private void ObjectMgr_ObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			// take care there is a meta object available for this project
			// projects may not be registered anymore for standard reasons in such cases
			if (typeof(IDeviceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid)?.ObjectType))
			{
				// Reads the device now because after removal its connectors and host can no longer
				// be resolved.
				IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid)?.Object as IDeviceObject;
				if (device != null)
				{
					// The master type is also tracked so that removing it regenerates the code of
					// its host.
					if (AssetObjectHelper.IsComponentHw(device.DeviceIdentification.Type) || device.DeviceIdentification.Type == Helper.DeviceTypeEtcMaster)
					{
						// A stale entry is dropped first so that Add below cannot throw on a
						// duplicate key.
						if (this.removingList.ContainsKey(e.ObjectGuid))
							this.removingList.Remove(e.ObjectGuid);

						// Workaround because the "connectors" are part of the plc object.
						// When the connectors are moved to the asset components it's not necessary anymore (e.g. slaves)
						IDeviceObject hostObject = null;
						if (device.Connectors != null && device.Connectors.Count > 0)
							hostObject = ((IConnector3)device.Connectors[0]).GetHost();

						// Devices without connectors or without a host get no entry and so trigger
						// no regeneration when removed.
						if (hostObject != null)
							this.removingList.Add(e.ObjectGuid, hostObject.MetaObject.ObjectGuid);
					}
				}
			}
		}

		/// <summary>
		/// Something happens at the project structure
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Arguments</param>
		private void Ps_TransactionCompleted(object sender, PSChangedEventArgs e)
		{
			// One transaction can hold several changes; each is handled in order.
			foreach (IPSChange change in e.Changes)
			{
				switch (change.Action)
				{
					case PSChangeAction.Add:
					case PSChangeAction.Move:
						// create code of object
						if (typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType))
						{
							int projectHandle = change.AffectedNode.ProjectHandle;
							Guid objectGuid = change.AffectedNode.ObjectGuid;

							// read
							IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid)?.Object as IDeviceObject;
							// Only hardware component types lead to regeneration; other devices
							// that are added or moved are ignored.
							if (device != null && AssetObjectHelper.IsComponentHw(device.DeviceIdentification.Type))
							{
								// we have an asset component assigned to a plc
								IDeviceObject plcObject = AssetObjectHelper.GetPlc(projectHandle, objectGuid);
								if (plcObject != null)
								{
									IOnlineUIServices5 onlineUIServices = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IOnlineUIServices5>();

									// Generation changes the project, so while the object is used
									// online those changes must be allowed for the span of the
									// call.
									Boolean isOnline = onlineUIServices.IsUsedOnline(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid));
									if (isOnline)
										onlineUIServices.BeginAllowOnlineModification();

									// If Create throws, EndAllowOnlineModification is skipped and
									// online changes stay allowed.
									CodeGenerator.Create(plcObject);

									if (isOnline)
										onlineUIServices.EndAllowOnlineModification();
								}
							}
						}
						break;

					case PSChangeAction.Remove:
						// create code of object
						if (typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType))
						{
							int projectHandle = change.AffectedNode.ProjectHandle;
							Guid objectGuid = change.AffectedNode.ObjectGuid;

							// An unknown removal is skipped; the remaining changes in the same
							// transaction are still processed.
							if (!this.removingList.TryGetValue(objectGuid, out Guid hostObjectGuid))
								break;

							// Each recorded removal is used once.
							this.removingList.Remove(objectGuid);

							// A device that is its own host is skipped, since it no longer exists
							// to regenerate.
							if (hostObjectGuid != objectGuid)
							{
								try
								{
									// read
									IDeviceObject hostDevice = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, hostObjectGuid)?.Object as IDeviceObject;
									// The host may itself be gone in the same transaction, in
									// which case nothing is generated.
									if (hostDevice != null)
									{
										CodeGenerator.Create(hostDevice);
									}
								}
								catch
								{
								}
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Have a look on device changes.
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Arguments</param>
		private void DeviceManager_DeviceUpdated(object sender, DeviceEventArgs e)
		{
			// Only updates of the soft PLC device type are handled.
			if (e.DeviceIdentification.Type != APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic)
				return;

			// read
			IDeviceObject plcObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid)?.Object as IDeviceObject;

			// read
			IDevDescCustomItemsPlc customItemsPlc = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(plcObject);
			// Without custom items from the device description the existing code is left as is.
			if (customItemsPlc == null)
				return;

			// The device description setting decides whether the list is removed or rebuilt.
			if (customItemsPlc.CreateHwComponentList == false)
			{
				CodeGenerator.RemoveAll(plcObject);
			}
			else
			{
				CodeGenerator.Create(plcObject);
			}
		}
		#endregion

		#region Plugin Init

		/// <summary>
		/// Have a look to application changes
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Arguments</param>
		private void LanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
		{
			// Runs on every compile so the generated list matches the devices of the application
			// being built.
			CodeGenerator.OnBeforeCompile(e.ApplicationGuid);
		}

		/// <summary>
		/// After the plugin is loaded, it needs to be initialised. Do not use the constructor for this.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			// Initialize only if used in PlcDesigner
			string fileName = Process.GetCurrentProcess().ProcessName;
			// Matched case-insensitively on a substring of the process name; in any other host
			// process the plug-in stays uninitialised.
			if (fileName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 || fileName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
				Init();
		}
		#endregion
	}
}
