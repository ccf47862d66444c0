/*
 * Handles the device objects that belong to a safety application. It reads a device's SDD
 * parameter data into an aux object, writes communication and mapping aux objects back and then
 * reads them again, and sets the change colors. Nested static helpers deal with renames in two
 * steps. Before a device is renamed, they record it on its safety application and close its open
 * device editors. After the rename, they let the application process the renamed device.
 * Project-structure helpers decide whether an added device is logical IO under a safety
 * application or is marked as a standard device. They also renumber safety NVL senders and
 * receivers whose module ids clash with logical identifications, and collect the affected parent
 * applications in a list the caller supplies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.LogicalIO;
using PELTELOR.ElreVia.Safety.NetVar;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyVersion;
using ParameterInfo = PELTELOR.ElreVia.Safety.LogicalIO.ParameterInfo;

namespace PELTELOR.ElreVia.Safety.Application
{
		#region SafetyApplicationObject


	public partial class
	SafetyApplicationObject
		: AbstractSafetyCodeObject
		, ISafetyApplicationObject
		, ISafetyLogicalIOCodeManager
		, ISafetyAppearanceManager
	, ISafetyApplicationObject2
	, ISafetyApplicationObject3
	, ISafetyApplicationObject4
	{

		/// <summary>
		/// Get Safety parameter object
		/// </summary>
		/// <param name="guidDevObject">Guid of SDD</param>
		/// <returns>Object that contains Safety parameters</returns>
		public SafetySPTAuxObject GetSafetyDeviceParameterObject(Guid guidDevObject)
		{
			// Returns null unless the guid resolves to a device object that carries both the SDD
			// file bytes and the SDD CRC custom item. If either item is missing, no aux object is
			// built.
			IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, guidDevObject).Object;
			if (obj is IDeviceObject)
			{
				IDeviceObject devObject = (IDeviceObject)obj;
				object tmp = IOHelpers.GetCustomItemFromDeviceObject(
					devObject,
					typeof(byte[]), IOHelpers.TAGNAME_IPAR_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);
				if (tmp != null)
				{
					byte[] arrSddFile = (byte[])tmp;

					tmp = IOHelpers.GetCustomItemFromDeviceObject(
						devObject,
						typeof(uint), IOHelpers.TAGNAME_IPAR_SDDCRC, IOHelpers.FORMATTER_TAGNAME_UINT);
					if (tmp != null)
					{
						uint sddcrc = (uint)tmp;

						// Only the iPar parameter list goes into the aux object, together with the
						// SDD file path, the CRC and the raw SDD bytes. The last constructor
						// argument is passed as null.
						IOHelpers.ReadParameterInfoFromDeviceObject(devObject, out ParameterInfo uactParamInfo, out List<ParameterInfo> iparParamInfoList);
						string iParamFileName = IOHelpers.GetIParamSddFilePathFromDeviceObject(devObject);

						SafetySPTAuxObject sptAuxObject =
							new SafetySPTAuxObject
								(iParamFileName, sddcrc, devObject, arrSddFile, iparParamInfoList, null);
						return sptAuxObject;
					}
				}
			}
			return null;
		}
		
		public ISafetyCommunicationParametersObject SetSafetyCommParameterObject(ISafetyCommunicationParametersObject paramObj, Guid guidDevObject)
		{
			// paramObj must be a SafetyProtParamAuxObject, or this cast throws. After saving, the
			// method returns a fresh result of GetSafetyCommParameterObject for guidDevObject, not
			// the instance that was passed in. guidDevObject is used only for that read-back.
			SafetyProtParamAuxObject paramAuxObj = (SafetyProtParamAuxObject)paramObj;
			paramAuxObj.SaveToDeviceObject();
			ISafetyCommunicationParametersObject returnVal = GetSafetyCommParameterObject(guidDevObject);
			return returnVal;
		}

		public ISafetyMappingObject SetSafetyMappingObject(ISafetyMappingObject mappingObj, Guid guidDevObject)
		{
			// Same pattern as SetSafetyCommParameterObject: the object must be a
			// SafetyMappingAuxObject. The return value is read again through
			// GetSafetyMappingObject after the save.
			SafetyMappingAuxObject mapObj = (SafetyMappingAuxObject)mappingObj;
			mapObj.SaveToDeviceObject();
			ISafetyMappingObject returnVal = GetSafetyMappingObject(guidDevObject);
			return returnVal;
		}
		
		public void SetGlobalSafetyChangeColors (System.Drawing.Color inserted, System.Drawing.Color deleted, System.Drawing.Color changed)
		{
			// The three colors are stored as given, with no checks.
			NWLOptions.Inserted = inserted;
			NWLOptions.Deleted = deleted;
			NWLOptions.Changed = changed;
		}

		#region plugin installation related checks

		private static class PInstallationCheck
		{
			internal static void CheckInstallation(Int32 iProjectHandle)
			{
				// The version service is created only when at least one safety code object exists.
				// The version string it returns is not kept.
				if (ExistsAnySafetyObjectInProject(iProjectHandle))
				{
					ISafetyVersionService svn = APEnvironment.CreateSafetyVersionService();
					svn.GetFullVersionString();
				}
			}

			private static bool ExistsAnySafetyObjectInProject(Int32 iProjectHandle)
			{
				// Decides from each metadata stub's object type, without loading the objects.
				// Guids whose objects no longer exist are skipped. It returns true at the first
				// match and false for an empty project.
				Guid[] arrGuid = APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle);

				foreach (Guid guid in arrGuid)
				{
					if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, guid))
					{
						IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guid);
						if (typeof(ISafetyCodeObject).IsAssignableFrom(metaStub.ObjectType))
						{
							return true;
						}
					}
				}
				return false;
			}

		}

		#endregion
		
		#region IO Rename Event Handling

		private static class PIoRenameHandling
		{
			internal static void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
			{
				// metaObject is non-null only between GetObjectToModify and a successful
				// SetObject. The finally block relies on this to call SetObject with false when a
				// step in between throws.
				IMetaObject metaObject = null;
				try
				{
					DeviceObject.IDeviceObject affectedDevObj;
					SafetyApplicationObject appObj;

					// Both out values stay null unless the object is a device whose parent is a
					// logical object and whose grandparent is a safety application.
					IoHelper.CheckIfDevObjUnderSafetyApplication(e.ObjectGuid, e.ProjectHandle, out affectedDevObj, out appObj);
					if (affectedDevObj != null)
					{
						// The application returned by the check is the read instance, so it is
						// opened again for modification before DevObjectRenaming is set and
						// committed.
						metaObject = APEnvironment.ObjectMgr.GetObjectToModify(appObj.MetaObject);
						appObj = (SafetyApplicationObject)(metaObject.Object);

						appObj.DevObjectRenaming = affectedDevObj.MetaObject;
						APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
						metaObject = null;
					}

					// Every open device editor frame whose device object equals the affected
					// device is closed as a view, saved and then closed in the editor manager.
					// This runs even when the device is not under a safety application.
					foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
						if (editor is IDeviceEditorFrame)
						{
							IDeviceObject tmp = ((IDeviceEditorFrame)editor).GetDeviceObject(false);
							if (affectedDevObj == tmp)
								if (editor is IEditorView)
								{
									APEnvironment.Engine.Frame.CloseView((IEditorView)editor);
									editor.Save(false);
									APEnvironment.Engine.EditorManager.CloseEditor(editor);
								}
						}
				}
				catch (Exception ex)
				{
					IMessageService msgService = APEnvironment.Engine.MessageService;
					msgService.Error(ex.Message);
				}
				finally
				{
					//roll back in error case
					if (metaObject != null) APEnvironment.ObjectMgr.SetObject(metaObject, false, null);
				}
			}

			internal static void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
			{
				IMetaObject metaObject = null;
				try
				{
					DeviceObject.IDeviceObject affectedDevObj;
					SafetyApplicationObject appObj;

					IoHelper.CheckIfDevObjUnderSafetyApplication(e.ObjectGuid, e.ProjectHandle, out affectedDevObj, out appObj);
					if (affectedDevObj != null)
					{
						// Only the device is opened for modification and committed. The
						// application instance stays the read instance from the check. The project
						// tree update runs after the device commit.
						metaObject = APEnvironment.ObjectMgr.GetObjectToModify(affectedDevObj.MetaObject);
						DeviceObject.IDeviceObject tmp = (DeviceObject.IDeviceObject)(metaObject.Object);

						appObj.ProcessIOObjectRenamed(tmp);
						APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
						metaObject = null;
						EditorsCommon.TriggerParentApplicationProjectTreeUpdate(appObj);
					}
				}
				catch (Exception ex)
				{
					IMessageService msgService = APEnvironment.Engine.MessageService;
					msgService.Error(ex.Message);
				}
				finally
				{
					//roll back in error case
					if (metaObject != null) APEnvironment.ObjectMgr.SetObject(metaObject, false, null);
				}
			}
		}


		internal static class IoHelper
		{
			internal static void CheckIfDevObjUnderSafetyApplication(Guid objGuid, Int32 nProjectHandle, out DeviceObject.IDeviceObject devObj, out SafetyApplicationObject appObj)
			{
				devObj = null;
				appObj = null;
				IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objGuid).Object;
				// A device with an empty parent guid is rejected before any parent lookup.
				if (obj is DeviceObject.IDeviceObject && obj.MetaObject.ParentObjectGuid != Guid.Empty)
				{
					IObject obj2 = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, obj.MetaObject.ParentObjectGuid).Object;
					if (obj2 is ILogicalObject)
					{
						IObject obj3 = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, obj2.MetaObject.ParentObjectGuid).Object;
						if (obj3 is SafetyApplicationObject)
						{
							devObj = (DeviceObject.IDeviceObject)obj;
							appObj = (SafetyApplicationObject)obj3;
						}
					}
				}
			}

		}

		#endregion

		#region Project Structure handling

		private static partial class PProjStructHandling
		{

			private static bool CheckForAddingLogicalIOObject(IPSNode affectedNode, List<SafetyApplicationObject> appObjList)
			{
				// A non-device node returns false and is neither processed nor marked.
				DeviceObject.IDeviceObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(affectedNode.ProjectHandle, affectedNode.ObjectGuid).Object as DeviceObject.IDeviceObject;
				if (devObj == null)
				{
					return false;
				}

				if (ObjectsCommon.IsDeviceObjectUnderSafetyApplication(affectedNode.ProjectHandle, affectedNode.ObjectGuid))
				{
					// The application returned by ProcessIOObjectAdded is added to appObjList at
					// most once, so several added devices under one application yield a single
					// entry.
					SafetyApplicationObject appObj = ProcessIOObjectAdded(devObj);
					if (!appObjList.Contains(appObj))
					{
						appObjList.Add(appObj);
					}
					return true;
				}

				// A device that is not under a safety application loses its safety custom items
				// and is flagged as unsafe.
				MarkAsStandardDevice(devObj);
				return false;
			}

			private static void MarkAsStandardDevice(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj)
			{
				// Devices that implement ILogicalDevice with IsLogical false are left unchanged.
				// All others get the unsafe-device flag set to true.
				if (devObj is ILogicalDevice && ((ILogicalDevice)devObj).IsLogical == false)
					return;

				IOHelpers.RemoveAllSafetyCustomItemsFromDevice(devObj);
				IOHelpers.AttachCustomItemToDeviceObject(
					devObj, true, typeof(bool), IOHelpers.TAGNAME_UNSAFE_DEVICE, IOHelpers.FORMATTER_TAGNAME_BOOL);
			}

			private static bool IsMarkedAsStandardDevice(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj)
			{
				// Counts as standard when the device is an ILogicalDevice with IsLogical false, or
				// when the unsafe-device item is present at all, whatever its stored value.
				if (devObj is ILogicalDevice && ((ILogicalDevice)devObj).IsLogical == false)
					return true;
				object tmp = IOHelpers.GetCustomItemFromDeviceObject(devObj,
					typeof(bool), IOHelpers.TAGNAME_UNSAFE_DEVICE, IOHelpers.FORMATTER_TAGNAME_BOOL);
				return (tmp != null);
			}


			/// <summary>
			/// Depth-first walk. Folder nodes are not added but are still descended into, so
			/// devices inside folders are found. A null list is created on the first call.
			/// </summary>
			private static void CollectAllNonFolderChildNodes(IPSNode parentNode, ref List<IPSNode> nodeList)
			{
				if (nodeList == null)
				{
					nodeList = new List<IPSNode>();
				}

				if (parentNode != null)
				{
					foreach (IPSNode childNode in parentNode.GetNodes())
					{
						if (childNode != null && !childNode.IsFolder)
						{
							nodeList.Add(childNode);
						}
						CollectAllNonFolderChildNodes(childNode, ref nodeList);
					}
				}
			}

			private static void CheckForAddingNetVarObject(IPSNode affectedNode, List<SafetyApplicationObject> appObjList)
			{
				// Identifications are read with the primary project's handle, while the objects
				// below are read with the node's own handle.
				Int32 iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				System.Collections.Generic.ICollection<uint> logohwIdlist =
					APEnvironment.DeviceManager.GetLogicalIdentifications(iProjectHandle, affectedNode.ObjectGuid);

				SafetyApplicationObject parentAppObj = FindSafetyApplicationParentNode(affectedNode);

				if (typeof(SafetyNVLSenderObject).IsAssignableFrom(affectedNode.ObjectType))
				{
					SafetyNVLSenderObject sendObj = APEnvironment.ObjectMgr.GetObjectToRead(affectedNode.ProjectHandle, affectedNode.ObjectGuid).Object as SafetyNVLSenderObject;
					if (sendObj != null)
					{
						bool needToRenumber = false;
						// Checks the receiver ids the sender would occupy. For example, with
						// FirstLogicalModuleId 100 and MaxNumberOfReceivers 3, ids 100, 101 and
						// 102 are tested. Any hit triggers a renumber.
						for (UInt32 nCounter = 0; nCounter < sendObj.MaxNumberOfReceivers; nCounter++)
						{
							UInt32 nExpectedModuleId = sendObj.FirstLogicalModuleId + (UInt32)nCounter;
							if (logohwIdlist.Contains(nExpectedModuleId))
							{
								needToRenumber = true;
								break;
							}
						}
						if (needToRenumber)
						{
							sendObj = APEnvironment.ObjectMgr.GetObjectToModify(affectedNode.ProjectHandle, affectedNode.ObjectGuid).Object as SafetyNVLSenderObject;
							if (sendObj != null)
							{
								// The clone keeps the state before CreateModuleDataWithReinit, so
								// DoCommitObjectChange gets both the old and the new object before
								// the change is saved.
								SafetyNVLSenderObject oldSendObj = (SafetyNVLSenderObject)sendObj.Clone();
								sendObj.CreateModuleDataWithReinit();
								SafetyNVLSenderEditor.DoCommitObjectChange(sendObj, oldSendObj);
								APEnvironment.ObjectMgr.SetObject(sendObj.MetaObject, true, null);
								if (parentAppObj != null && !appObjList.Contains(parentAppObj))
								{
									appObjList.Add(parentAppObj);
								}
							}
						}
					}
				}
				else if (typeof(SafetyNVLReceiverObject).IsAssignableFrom(affectedNode.ObjectType))
				{
					SafetyNVLReceiverObject recvObj = APEnvironment.ObjectMgr.GetObjectToRead(affectedNode.ProjectHandle, affectedNode.ObjectGuid).Object as SafetyNVLReceiverObject;
					if (recvObj != null)
					{
						// A receiver is always opened for modification. If its id clashes, its
						// module data is reinitialized and committed through the editor. Otherwise
						// only its net variable list identifiers are updated and saved. In both
						// cases its parent application is collected.
						bool is_in_logoHwIdList = logohwIdlist.Contains((UInt32)recvObj.LogicalModuleId);


						if (is_in_logoHwIdList)
						{
							recvObj = APEnvironment.ObjectMgr.GetObjectToModify(affectedNode.ProjectHandle, affectedNode.ObjectGuid).Object as SafetyNVLReceiverObject;
							if (recvObj != null)
							{
								SafetyNVLReceiverObject oldRecvObj = (SafetyNVLReceiverObject)recvObj.Clone();
								recvObj.CreateModuleDataWithReinit();
								recvObj.UpdateNetVarListIdentifiers(false);
								SafetyNVLReceiverEditor.DoCommitObjectChange(recvObj, oldRecvObj);
								APEnvironment.ObjectMgr.SetObject(recvObj.MetaObject, true, null);
								if (parentAppObj != null && !appObjList.Contains(parentAppObj))
								{
									appObjList.Add(parentAppObj);
								}
							}
						}
						else
						{
							recvObj = APEnvironment.ObjectMgr.GetObjectToModify(affectedNode.ProjectHandle, affectedNode.ObjectGuid).Object as SafetyNVLReceiverObject;
							if (recvObj != null)
							{
								recvObj.UpdateNetVarListIdentifiers(false);
								APEnvironment.ObjectMgr.SetObject(recvObj.MetaObject, true, null);
								if (parentAppObj != null && !appObjList.Contains(parentAppObj))
								{
									appObjList.Add(parentAppObj);
								}
							}
						}
					}
				}

			}

			/// <summary>
			/// Walks up the parent nodes and returns the first node whose type is a
			/// SafetyApplicationObject, which may be the node itself. If that node's object does
			/// not exist, the method returns null and does not search further up.
			/// </summary>
			private static SafetyApplicationObject FindSafetyApplicationParentNode(IPSNode currentNode)
			{
				if (currentNode != null)
				{
					if (typeof(SafetyApplicationObject).IsAssignableFrom(currentNode.ObjectType))
					{
						if (APEnvironment.ObjectMgr.ExistsObject(currentNode.ProjectHandle, currentNode.ObjectGuid))
						{
							SafetyApplicationObject tmp = (SafetyApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(currentNode.ProjectHandle, currentNode.ObjectGuid).Object;
							return tmp;
						}
					}
					else
					{
						if (currentNode.ParentNode != null)
						{
							return FindSafetyApplicationParentNode(currentNode.ParentNode);
						}
					}
				}
				return null;
			}
		}

		#endregion
	}

		#endregion
}
