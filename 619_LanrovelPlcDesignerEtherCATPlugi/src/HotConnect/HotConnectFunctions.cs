/*
 * Manages hot connect groups among the EtherCAT slaves below one master. A slave becomes a group
 * head when its child slave connector carries the hot connect host parameters, which CreateHead
 * writes and RemoveHead deletes; IsHcHead only checks whether the optional flag exists and is not
 * "0". AddHotConnectGroup and RemoveHotConnectGroup resolve the slave, its connector, its field
 * bus master and the master's slave list, reorder slaves with MoveObject, change the head
 * parameters and call CreateOrUpdateGvl on the master last. The Can methods decide whether those
 * actions are offered, and CheckHcModified drops the head parameters from a head whose parent is
 * no longer an EtherCAT master.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.HotConnect
{
	// Helper functions (not member of anything)
	internal abstract partial class HotConnectFunctions
	{
		#region HOTCONNECT CONSTANTS

		/// <summary>
		/// Parameter ids shared by CreateHead, RemoveHead and IsHcHead; a head is recognised only
		/// by FENVAVEL_PAR_HC_OPTIONAL being present and not "0".
		/// </summary>
		public const uint FENVAVEL_PAR_HC_INDENT_VALUE = 0x40110002;
		public const uint FENVAVEL_PAR_HC_OPTIONAL = 0x40110003;
		public const uint FENVAVEL_PAR_HC_INDENT_ADO = 0x40110005;
		public const uint FENVAVEL_PAR_HC_INDENT_MODE = 0x40110006;
		public const uint FENVAVEL_PAR_HC_NAME = 0x80009000;
		public const uint FENVAVEL_PAR_HC_AUTOOPERATIONAL = 0x80009004;

		/// <summary>
		/// Values written to FENVAVEL_PAR_HC_INDENT_MODE; CreateHead only ever picks EDI or SSA, never
		/// DW.
		/// </summary>
		public const uint FENVAVEL_PAR_HC_INDENT_MODE_SSA = 0x0001;
		public const uint FENVAVEL_PAR_HC_INDENT_MODE_EDI = 0x0002;
		public const uint FENVAVEL_PAR_HC_INDENT_MODE_DW = 0x0003;
		#endregion

		// Add hot connect group (Option SlaveGuid), using the editor if available
		public static bool AddHotConnectGroup(Guid deviceObjectEtcSlaveGuid, IConnectorEditor editor)
		{
			// Each lookup below returns false as soon as something does not resolve, so nothing in
			// the project is changed before the move.
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IDeviceObject deviceObject = (APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, deviceObjectEtcSlaveGuid)?.Object as IDeviceObject);
			if (deviceObject == null)
				return false;

			IConnector connector = GetConnector(deviceObject.MetaObject);
			if (connector == null)
				return false;

			IConnector masterConnector = APEnvironment.LanrovelUtilities.FieldBus.GetFieldBusMaster(connector);  // get connected EtherCAT Master
			if (masterConnector == null)
				return false;

			IDeviceObject deviceObjectEtcMast = masterConnector.GetDeviceObject();

			List<Utilities.Contracts.IDeviceListEntry> deviceList = APEnvironment.LanrovelUtilities.DeviceObjects.GetDeviceListTree(deviceObjectEtcMast, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);
			if (deviceList == null)
				return false;

			// Move next after previous sibling
			int neworderidentifier = deviceList[deviceList.Count - 1].DeviceObject.MetaObject.Index + 1;

			// The target slot is one past the Index of the last entry in the master's slave list.
			// For example, a last entry at Index 7 gives 8. The slave is moved under the master's
			// object only if it is not already at that slot.
			IMetaObjectStub moSlave = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, deviceObjectEtcSlaveGuid);
			if (moSlave.Index != neworderidentifier)
				APEnvironment.ObjectMgr.MoveObject(moSlave.ProjectHandle, moSlave.ObjectGuid, deviceObjectEtcMast.MetaObject.ObjectGuid, neworderidentifier);

			// The head parameters are written after the move, on the slave looked up again by its
			// Guid, with the slave's own name as the group name.
			CreateHead(editor, moSlave.ObjectGuid, moSlave.Name);
						
			// Create GVL after adding head, to avoid saving too many GVLs
			CreateOrUpdateGvl(deviceObjectEtcMast);            

			return true;
		}


		// Remove hot connect group (Option SlaveGuid), using the editor if available
		public static bool RemoveHotConnectGroup(Guid deviceObjectEtcSlaveGuid, IConnectorEditor editor)
		{
			IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceObjectEtcSlaveGuid)?.Object as IDeviceObject;
			if (deviceObject == null)
				return false;
			
			IConnector connector = GetConnector(deviceObject.MetaObject);
			if (connector == null)
				return false;
			
			IConnector masterConnector = APEnvironment.LanrovelUtilities.FieldBus.GetFieldBusMaster(connector);  // get connected EtherCAT Master
			if (masterConnector == null)
				return false;

			IDeviceObject deviceObjectEtcMast = masterConnector.GetDeviceObject();

			List<Utilities.Contracts.IDeviceListEntry> deviceList = APEnvironment.LanrovelUtilities.DeviceObjects.GetDeviceListTree(deviceObjectEtcMast, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);
			if (deviceList == null)
				return false;

			// A device that is not a head is moved next to the first head in the list and true is
			// returned. A head is dissolved instead: its entries move up and its parameters are
			// cleared.
			if (!IsHcHead(deviceObject))
			{
				//Move after head as first member
				for (int i = 0; i < deviceList.Count; i++)
				{
					if (IsHcHead(deviceList[i].DeviceObject))
					{
						// Takes the node just before the first head found; if that head is at list
						// position 0, the head's own slot is used.
						int newIndex = i > 0 ? deviceList[i - 1].DeviceObject.MetaObject.Index + 1 : deviceList[i].DeviceObject.MetaObject.Index;
						
						// Move next after Head sibling
						if (deviceObject.MetaObject.Index != newIndex)
							APEnvironment.ObjectMgr.MoveObject(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid, deviceObjectEtcMast.MetaObject.ObjectGuid, newIndex);
							
						return true;
					}
				}
			}
			else
			{
				//Remove Head setting and move members up
				for (int i = 0; i < deviceList.Count; i++)
				{
                    // Finds the head's own position i in the list; the entries from i onward are
                    // the ones that get moved.
                    if (deviceList[i].DeviceObject.MetaObject.ObjectGuid == deviceObject.MetaObject.ObjectGuid)
                    {
                        // Move next after previous sibling
                        for (int j = 0; j < deviceList.Count; j++)
                        {
                            if (IsHcHead(deviceList[j].DeviceObject))
                            {
                                // Uses the same slot rule as for a plain member. For example, with
                                // the first head at position j = 2 and the entry at position 1 at
                                // Index 4, newIndex is 5.
                                int newIndex = j > 0 ? deviceList[j - 1].DeviceObject.MetaObject.Index + 1 : deviceList[j].DeviceObject.MetaObject.Index;

                                // Entries from position i are moved to consecutive slots newIndex,
                                // newIndex + 1 and so on, stopping as soon as the following entry
                                // is a head; if no head follows, every remaining entry is moved.
                                for (int k = i; k < deviceList.Count; k++)
                                {
                                    // Take new index
                                    if (deviceObject.MetaObject.Index != newIndex)
                                        APEnvironment.ObjectMgr.MoveObject(deviceObject.MetaObject.ProjectHandle, deviceList[k].DeviceObject.MetaObject.ObjectGuid, deviceObjectEtcMast.MetaObject.ObjectGuid, newIndex);
                                    newIndex++;

                                    // Next Sibling is Head, so Group is left, close for loop
                                    if (((k + 1) < deviceList.Count) && IsHcHead(deviceList[k + 1].DeviceObject))
                                    {
                                        RemoveHead(editor, deviceObject.MetaObject.ObjectGuid); //Move occured, so call this
                                                                                                // Create GVL after removing head, to avoid saving too many GVLs
                                        CreateOrUpdateGvl(deviceObjectEtcMast);            
                                        return true;
                                    }
                                }

                                // End of list, after last option, break down whole loop
                                RemoveHead(editor, deviceObject.MetaObject.ObjectGuid); //Move occured, so call this
                                                                                        // Create GVL after removing head, to avoid saving too many GVLs
                                CreateOrUpdateGvl(deviceObjectEtcMast);            
                                return true;
                            }
                        }
                    }
                }
			}

			// Reached when the device is not a head and the list holds no head, or when the device
			// is a head but does not appear in the master's slave list.
			return false;
		}


		// Allow to make it head (first option)
		public static bool CanChangedToHcHead(IDeviceObject deviceObject)
		{
			// Only an EtherCAT slave that is not yet a head, has a slave child connector, is
			// connected to a master and is not already first in the master's slave list may be
			// made a head.
			if (deviceObject.DeviceIdentification.Type != APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
				return false;

			if (IsHcHead(deviceObject))
				return false;

			IConnector connector = GetConnector(deviceObject.MetaObject);
			if (connector == null)
				return false;

			IConnector masterConnector = APEnvironment.LanrovelUtilities.FieldBus.GetFieldBusMaster(connector);  // get connected EtherCAT Master
			if (masterConnector == null)
				return false;

			List<Utilities.Contracts.IDeviceListEntry> list = APEnvironment.LanrovelUtilities.DeviceObjects.GetDeviceListTree(masterConnector.GetDeviceObject(), APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);
			if (list.Count > 0 && list[0].DeviceObject == deviceObject) // already first member, no need to change
				return false;

			if (IsHcHead(deviceObject))
				return false;

			return true;
		}
		
		// Allow to remove device as HC Option
		public static bool CanRemoveHcSlave(IDeviceObject deviceObject)
		{
			// A head can always be removed. A plain slave can be removed only when it is not first
			// in its master's slave list and the backward scan below finds a head before it.
			if (IsHcHead(deviceObject))
				return true;

			IConnector connector = GetConnector(deviceObject.MetaObject);
			if (connector == null)
				return false;

			IConnector masterConnector = APEnvironment.LanrovelUtilities.FieldBus.GetFieldBusMaster(connector);  // get connected EtherCAT Master
			if (masterConnector == null)
				return false;

			List<Utilities.Contracts.IDeviceListEntry> list = APEnvironment.LanrovelUtilities.DeviceObjects.GetDeviceListTree(masterConnector.GetDeviceObject(), APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);

			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].DeviceObject == deviceObject)
				{
					// A slave at position 0 has nothing before it, so it cannot be a removable
					// member.
					if (i == 0)
						return false;

					//Check if Predecessor is a Hc-Head
					for (int j = i - 1; j > 0; j--)
					{
						if (IsHcHead(list[j].DeviceObject))
							return true;
					}
				}
			}

			return false;
		}

		public static bool IsHcHead(IDeviceObject deviceObject)
		{
			// A device counts as a head when its slave child connector has the optional parameter
			// with any value other than "0", and CreateHead writes "TRUE". A device with no such
			// connector or no such parameter is not a head.
			IConnector connector = GetConnector(deviceObject.MetaObject);
			if (connector == null)
				return false;

			else
			{
				IParameter param = connector.HostParameterSet.GetParameter((int)FENVAVEL_PAR_HC_OPTIONAL);
				return param == null ? false : param.Value != "0";
			}
		}

		public static void CheckHcModified(Guid objectGuid, int projectHandle)
		{
            // Clears the head parameters, with no editor, from an EtherCAT slave head whose parent
            // module cannot be read as a device object or is not an EtherCAT master. Non-slaves,
            // non-heads, devices without a slave connector and modules with no parent are left
            // alone.
            IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid)?.Object as IDeviceObject;
            if (deviceObject == null || deviceObject.DeviceIdentification.Type != APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
				return;
			
			if (!IsHcHead(deviceObject))
				return;
						
			IConnector connector = GetConnector(deviceObject.MetaObject);
			if (connector == null)
				return;

			var iterator = ((IConnector5)connector).CreateModuleIterator();
			if (!iterator.MoveToParent())
				return;
			
			IDeviceObject parent = (APEnvironment.ObjectMgr.GetObjectToRead(iterator.Current.ProjectHandle, iterator.Current.ObjectGuid)?.Object as IDeviceObject);
			if (parent == null || parent.DeviceIdentification.Type != APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster) //No master, not possible... remove flag
				RemoveHead(null, objectGuid);
		}

		public static bool IsEtcExpertOn()
		{
			// Reads the EtcExpert command-line option. Only the value "on", in any letter case,
			// turns it on, and any exception while reading counts as off.
			try
			{
				PELTELOR.ElreVia.Utilities.CommandLine cmdLine = new PELTELOR.ElreVia.Utilities.CommandLine();
				string value = cmdLine.GetOptionValue("EtcExpert");
				return (value != null && value.ToLower() == "on");
			}
			catch
			{
			}

			return false;
		}

		#region Create/Remove

		/// <summary>
		/// Initialize and create default parameters with FENVAVEL_PAR_HC_METADATA identifier
		/// After adding or updating those parameters they need to be saved
		/// </summary>
		/// <param name="editor"> editor used when saving the object, may be null </param>
		/// <param name="deviceObjectGuid"> device whose connector is used as target for adding parameters </param>
		/// <param name="name"> group name </param>
		private static void CreateHead(IConnectorEditor editor, Guid deviceObjectGuid, string name)
		{
			// GET and MODIFY
			IMetaObject moAdd = null;
			bool isModified = false;

			// The object is fetched for modification inside the try block, so the finally block
			// can hand it back through SetObject even if a later step throws.
			try
			{
				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				moAdd = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, deviceObjectGuid);

				IConnector connector = GetConnector(moAdd);

				// PARAM
				IParameter optionalOption = connector.HostParameterSet.GetParameter((int)FENVAVEL_PAR_HC_OPTIONAL);
				// Each of the six parameters is added only when missing. Calling CreateHead again
				// on an existing head therefore keeps its parameters and only corrects their
				// values below.
				if (optionalOption == null)
				{
					optionalOption = connector.HostParameterSet.AddParameter((long)FENVAVEL_PAR_HC_OPTIONAL, "Optional", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:BOOL");
					isModified = true;
				}

				// PARAM
				IParameter devIdModeOption = connector.HostParameterSet.GetParameter((int)FENVAVEL_PAR_HC_INDENT_MODE);
				if (devIdModeOption == null)
				{
					devIdModeOption = connector.HostParameterSet.AddParameter((long)FENVAVEL_PAR_HC_INDENT_MODE, "DeviceIdenticationMode", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:USINT");
					isModified = true;
				}

				// PARAM
				IParameter devIdAdoOption = connector.HostParameterSet.GetParameter((int)FENVAVEL_PAR_HC_INDENT_ADO);
				if (devIdAdoOption == null)
				{
					devIdAdoOption = connector.HostParameterSet.AddParameter((long)FENVAVEL_PAR_HC_INDENT_ADO, "DeviceIdenticationADO", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:UINT");
					isModified = true;
				}

				// PARAM
				IParameter aliasAddressOption = connector.HostParameterSet.GetParameter((int)FENVAVEL_PAR_HC_INDENT_VALUE);
				if (aliasAddressOption == null)
				{
					aliasAddressOption = connector.HostParameterSet.AddParameter((long)FENVAVEL_PAR_HC_INDENT_VALUE, "StationAlias", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:WORD");
					isModified = true;
				}

				// PARAM
				IParameter nameOption = connector.HostParameterSet.GetParameter((long)FENVAVEL_PAR_HC_NAME);
				if (nameOption == null)
				{
					nameOption = connector.HostParameterSet.AddParameter((long)FENVAVEL_PAR_HC_NAME, "GroupName", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:STRING");
					isModified = true;
				}

				// PARAM
				IParameter autoOpOption = connector.HostParameterSet.GetParameter((long)FENVAVEL_PAR_HC_AUTOOPERATIONAL);
				if (autoOpOption == null)
				{
					autoOpOption = connector.HostParameterSet.AddParameter((long)FENVAVEL_PAR_HC_AUTOOPERATIONAL, "AutoOperational", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:BOOL");
					isModified = true;
				}

				// CHECK VALUES
				if (optionalOption.Value != "TRUE")
				{
					optionalOption.Value = "TRUE";
					isModified = true;
				}

				// The identification mode is EDI when the device's ESI file sets
				// IdentificationReg134 to true, and SSA otherwise. Values are compared and stored
				// as text, so for EDI the value "2" is written.
				uint devIdMode = (uint)(GetFromEsiFileExplicitDeviceIdentification(moAdd.Object as IDeviceObject) ? FENVAVEL_PAR_HC_INDENT_MODE_EDI : FENVAVEL_PAR_HC_INDENT_MODE_SSA);
				if (devIdModeOption.Value != devIdMode.ToString())
				{
					devIdModeOption.Value = devIdMode.ToString(); // SSA (Station Alias) / EDI (Explicit Device Identification) / DW (Device Write)
					isModified = true;
				}

				if (devIdAdoOption.Value != "18")
				{
					devIdAdoOption.Value = "18";
					isModified = true;
				}

				if (aliasAddressOption.Value != "0")// Automatic setting
				{
					aliasAddressOption.Value = "0";
					isModified = true;
				}

				// The group name is stored in quotes; for example, a slave named Drive1 gets the
				// value 'Drive1'.
				if (nameOption.Value != "'" + name + "'")
				{
					nameOption.Value = "'" + name + "'";
					isModified = true;
				}

				if (autoOpOption.Value != "TRUE")
				{
					autoOpOption.Value = "TRUE";
					isModified = true;
				}
			}
			finally
			{
				// Runs only when the object was obtained for modification. isModified tells
				// SetObject whether any parameter was added or changed above.
				if (moAdd != null && moAdd.IsToModify)
					APEnvironment.ObjectMgr.SetObject(moAdd, isModified, editor);
			}
		}

		private static void RemoveHead(IConnectorEditor editor, Guid deviceObjectGuid)
		{
			// GET and MODIFY
			IMetaObject moAdd = null;

			try
			{
				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				moAdd = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, deviceObjectGuid);

				// Each of the six parameters is removed only when present. The object is then
				// handed back with the modified flag set to true, whether or not anything was
				// removed.
				IConnector connector = GetConnector(moAdd);

				// PARAM
				if (connector.HostParameterSet.Contains((long)FENVAVEL_PAR_HC_OPTIONAL))
					connector.HostParameterSet.RemoveParameter((long)FENVAVEL_PAR_HC_OPTIONAL);

				// PARAM
				if (connector.HostParameterSet.Contains((long)FENVAVEL_PAR_HC_INDENT_MODE))
					connector.HostParameterSet.RemoveParameter((long)FENVAVEL_PAR_HC_INDENT_MODE);

				// PARAM
				if (connector.HostParameterSet.Contains((long)FENVAVEL_PAR_HC_INDENT_ADO))
					connector.HostParameterSet.RemoveParameter((long)FENVAVEL_PAR_HC_INDENT_ADO);

				// PARAM
				if (connector.HostParameterSet.Contains((long)FENVAVEL_PAR_HC_INDENT_VALUE))
					connector.HostParameterSet.RemoveParameter((long)FENVAVEL_PAR_HC_INDENT_VALUE);

				// PARAM
				if (connector.HostParameterSet.Contains((long)FENVAVEL_PAR_HC_NAME))
					connector.HostParameterSet.RemoveParameter((long)FENVAVEL_PAR_HC_NAME);

				// PARAM
				if (connector.HostParameterSet.Contains((long)FENVAVEL_PAR_HC_AUTOOPERATIONAL))
					connector.HostParameterSet.RemoveParameter((long)FENVAVEL_PAR_HC_AUTOOPERATIONAL);
			}
			finally
			{
				if (moAdd != null && moAdd.IsToModify)
					APEnvironment.ObjectMgr.SetObject(moAdd, true, editor);
			}
		}

		// Provides me the information, if the ESI file has Explicit Device Identification enabled or not
		private static bool GetFromEsiFileExplicitDeviceIdentification(IDeviceObject deviceObject)
		{
			try
			{
				// Reads the native description file registered for the device. A missing or
				// differently typed reference, a file that does not exist, a missing node or any
				// exception all give false.
				var c = deviceObject.DeviceInfo.AdditionalFiles["Common.File.XML.NativeDescription"];

				IRepositoryFileReference2 nativeDescriptionFile = c as IRepositoryFileReference2;
				if (nativeDescriptionFile == null)
					return false;
				string myTerminalEsiFile = nativeDescriptionFile.GetFilePath;
				FileInfo terminalEsiFileInfo = new FileInfo(myTerminalEsiFile);
				if (!terminalEsiFileInfo.Exists)
					return false;

				XmlDocument esiDoc = new XmlDocument();
				esiDoc.Load(terminalEsiFileInfo.FullName);
				bool etComGroupSupported = false; // Default is deactived
				// SelectSingleNode returns only the first matching Device in the file, and its
				// IdentificationReg134 text counts only when it equals "true", ignoring case.
				XmlNode node = esiDoc.SelectSingleNode("EtherCATInfo/Descriptions/Devices/Device/Info/IdentificationReg134");
				if (node != null)
				{
					// Should be used, if available
					var str = node.InnerText.ToLower();
					if (str == "true")
						etComGroupSupported = true;
				}

				return etComGroupSupported;
			}
			catch
			{
			}
			return false;
		}

		#endregion

		#region GetConnector

		/// <summary>
		/// Reads the object by Guid from the primary project and delegates to the IMetaObject
		/// overload.
		/// </summary>
		private static IConnector GetConnector(Guid deviceObjectGuid)
		{
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			return GetConnector(APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, deviceObjectGuid));
		}

		private static IConnector GetConnector(IMetaObject mo)
		{
			// Returns the first connector whose module type is EtherCAT slave and whose role is
			// Child, or null when the device has none.
			foreach (IConnector connector in (mo.Object as IDeviceObject).Connectors)
			{
				if (connector.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave && connector.ConnectorRole == ConnectorRole.Child)
					return connector;
			}
			return null;
		}
		#endregion
	}
}
