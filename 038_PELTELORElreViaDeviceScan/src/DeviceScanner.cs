/*
 * Scans the devices below one selected device or explicit connector and merges the result into the
 * project's object tree. ExecuteBatch works out the module type to scan from the selection and
 * lets the scanner factories configure a scan dialog, or hand the whole scan to a custom scanner.
 * It then runs the dialog, interactively or not, and on OK calls AddDevices inside one undo
 * compound action, which is undone if any step reports failure. AddDevices recurses through the
 * scanned devices and their subDevices. At each level it matches them against the existing
 * children listed by FillChildrenList, then keeps, renames, removes, replugs or creates objects,
 * and finally unplugs or removes leftovers when erasing. ExecuteBatch sets _ProjectHandle and
 * _RootGuid before AddDevices runs, and SaveAdditionalDeviceParameters reads them back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceScan;



namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// Command for scanning a device tree.
    /// </summary>
    [TypeGuid("{73B2CA6F-8B4E-45cb-9533-EAA108AAF7F7}")]  
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_scan_for_devices.htm")]
    [AssociatedOnlineHelpTopic("core.DeviceScan.Devices.chm::/Scan_devices.htm")]
    public class DeviceScanner : IStandardCommand
    {
        /// <summary>
        /// The command line IDs of the command.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[]
        {
            "device",
            "scan"
        };

        /// <summary>
        /// Category GUID that the Category property returns for this command.
        /// </summary>
        public static readonly Guid GUID_DEVICECMDCATEGORY = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");
        public static readonly Guid GUID_ADDEVICECOMMAND = new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}");

        /// <summary>
        /// Project handle of the node the scan was started on. ExecuteBatch assigns it before
        /// AddDevices runs, and SaveAdditionalDeviceParameters uses it together with _RootGuid to
        /// read the root object.
        /// </summary>
        private int _ProjectHandle;
        /// <summary>
        /// Object GUID of the selected root node; stays Guid.Empty until ExecuteBatch starts a
        /// scan.
        /// </summary>
        private Guid _RootGuid = Guid.Empty;
        /// <summary>
        /// Scanner factories created once when the command object is constructed. Enabled and
        /// ExecuteBatch iterate them to find the factory that claims a module type.
        /// </summary>
        private readonly IEnumerable<IDeviceScannerFactory> _factories = APEnvironment.CreateDeviceScannerFactories();

		/// <summary>
		/// Converts an arbitrary scanned name into an identifier made only of ASCII letters, digits
		/// and underscores. Each run of other characters becomes a single underscore, and a leading
		/// digit gets an underscore in front. Example: "1 Axis-X" gives "_" then "_1", the blank
		/// adds "_", then "Axis", the dash adds "_", then "X", so the result is "_1_Axis_X". stBase
		/// must not be empty, because stBase[0] is read before any length check.
		/// </summary>
		public static string BuildIecIdentifier(string stBase)
		{
			// True while the last character appended was an underscore inserted here, so
			// consecutive invalid characters produce only one underscore. Example: "a  - b"
			// becomes "a_b".
			bool bNewChar = false;
			LStringBuilder sb = new LStringBuilder();

			// A leading digit is detected before the loop, and an underscore is prepended;
			// bNewChar is set so that a following invalid character does not add a second
			// underscore.
			if ("0123456789".IndexOf(stBase[0]) >= 0)
			{
				// leading digit not allowed in Iec Identifer
				sb.Append('_');
				bNewChar=true;
			}

			// Characters are tested one by one. An underscore in the input is itself treated as an
			// invalid character, so "a__b" collapses to "a_b".
			for (int i=0; i<stBase.Length; i++)
			{
				char ch = stBase[i];
				// Only ASCII ranges pass; letters outside a-z and A-Z, such as accented ones,
				// count as separators and turn into an underscore.
				if ((ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
				{
					sb.Append(ch);
					bNewChar=false;
				}
				else if (!bNewChar)
				{
					sb.Append('_');
					bNewChar=true;
				}
			}
			string s = sb.ToString();
			
			IToken token;
			// The language model's scanner tokenizes the cleaned string, and only the first token
			// is checked. If it does not come out as an identifier, for example because it matches
			// a reserved word, a trailing underscore is appended so the name no longer collides
			// with that token.
			IScanner scanner= APEnvironment.LanguageModelMgr.CreateScanner(s, 
				false, false, false, false);
			
			scanner.GetNext(out token);
			if (token.Type != TokenType.Ident)
				return s + "_";
			return s;
		}


		/// <summary>
		/// Decides whether a name can be given to a device. Only device objects with that name
		/// count as conflicts; other objects with the same name never block it. Without a host
		/// stub, any device with the name conflicts. With a host stub, a device conflicts when its
		/// topmost ancestor is the same host or when its host cannot be resolved. The method
		/// returns true when no conflicting device is found, including when no object has the name
		/// at all.
		/// </summary>
		public static bool CheckUniqueIdentifier(int nProjectHandle, string stIdentifier, IMetaObjectStub hostStub)
		{
			// An empty name is never accepted, so CreateUniqueIdentifier moves on to the numbered
			// variants ("_1", "_2", …).
			if (stIdentifier == "")
			{
				return false;
			}
			// All objects that the object manager returns for this name in the project; each one
			// is inspected in turn below.
			Guid[] allObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, stIdentifier);
			foreach (Guid objectGuid in allObjectGuids)
			{
				IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				// Objects that are not devices are skipped, so a non-device object with the same
				// name does not make the name unavailable.
				if (typeof(IDeviceObject).IsAssignableFrom(objectStub.ObjectType))
				{
					if(hostStub == null) 
					{
						return false;
					}
					else
					{
						// The stub variable is reused to hold the topmost ancestor of the
						// conflicting device, so that it can be compared with the caller's host.
						objectStub = GetHostStub(nProjectHandle, objectGuid);
						if(objectStub == null) 
						{
							return false;
						}
						if(hostStub.ObjectGuid == objectStub.ObjectGuid)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		#region Methods
		/// <summary>
		/// Returns stBaseName if it is free, otherwise appends a counter that starts at 1 until
		/// CheckUniqueIdentifier accepts the result. The counter is always appended to the original
		/// base, not to the previous attempt. Example: with "Drive" and "Drive_1" already used
		/// under the same host, "Drive", then "Drive_1", then "Drive_2" are tried, and "Drive_2" is
		/// returned. A base that already ends in "_" gets the number without another underscore,
		/// e.g. "Drive_" becomes "Drive_1".
		/// </summary>
		public static string CreateUniqueIdentifier(int nProjectHandle, string stBaseName, IMetaObjectStub hostStub)
		{
			int counter = 1;
			string identifier = stBaseName;
			while(!CheckUniqueIdentifier(nProjectHandle, identifier, hostStub))
			{
				if(stBaseName.EndsWith("_"))
				{
					identifier = stBaseName + counter.ToString();
				}
				else
				{
					identifier = stBaseName + "_" + counter.ToString();
				}
				++counter;
			}
			return identifier;
		}

		/// <summary>
		/// Walks ParentObjectGuid links up from the given object and returns the stub of the
		/// topmost ancestor, which has an empty parent GUID. It returns null for Guid.Empty or for
		/// an object that does not exist in the project. The identifier helpers use this topmost
		/// stub as the host that scopes name uniqueness.
		/// </summary>
		internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
		{
			if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
				while (stub.ParentObjectGuid != Guid.Empty)
				{
					stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);
				}
				return stub;
			}
			return null;
		}
        #endregion Methods

		#region Update old devices
        /// <summary>
        /// Clears listSubGuids and refills it with pairs of module GUID and adapter for everything
        /// plugged below the object. The list order defines the positions that MoveExistingDevices,
        /// CalcSlotIndex and the erase passes of AddDevices compare against scanned indices and
        /// slot numbers. Empty module entries are skipped, so unoccupied adapter positions leave no
        /// gap in the list.
        /// </summary>
        private void FillChildrenList(IMetaObject metaobject, LList<GuidList> listSubGuids)
        {
            listSubGuids.Clear();

            //childrens of explicit connectors
            if (metaobject.Object is IExplicitConnector)
            {
                // For an explicit connector, the modules of all its adapters are listed in adapter
                // order.
                IExplicitConnector explCon = metaobject.Object as IExplicitConnector;
                if (explCon != null)
                {
                    foreach (IAdapter adapter in explCon.Adapters)
                    {
                        for (int i = 0; i < adapter.Modules.Length; i++)
                        {
                            if (adapter.Modules[i] != Guid.Empty)
                            {
                                GuidList liGuids = new GuidList(adapter.Modules[i], adapter);
                                listSubGuids.Add(liGuids);
                            }
                        }
                    }
                }
            }

            //childrens of deviceobjects
            if (metaobject.Object is IDeviceObject)
            {
                // For a device, only connectors with the Parent role can hold children, and each
                // of them contributes entries in order.
                IDeviceObject explCon = metaobject.Object as IDeviceObject;
                if (explCon != null)
                {
                    foreach (IConnector7 connector in explCon.Connectors)
                    {
                        if (connector.ConnectorRole == ConnectorRole.Parent) //only connectors of type master
                        {
                            // Sub-objects that are explicit connectors with this connector's ID go
                            // in front of the modules plugged on the connector's adapters.
                            if (connector.IsExplicit) //first add the childrens of the explicit connectors
                            {
                                foreach (Guid subObjectId in metaobject.SubObjectGuids)
                                {
                                    IMetaObject subObject = APEnvironment.ObjectMgr.GetObjectToRead(metaobject.ProjectHandle, subObjectId);
                                    if (subObject.Object is IExplicitConnector && ((IExplicitConnector)subObject.Object).ConnectorId == connector.ConnectorId)
                                    {
                                        
                                        // The explicit connector's entry is paired with the
                                        // connector's first adapter, so a connector marked
                                        // explicit must have at least one adapter, or this index
                                        // access throws.
                                        GuidList liGuids = new GuidList(subObjectId, connector.Adapters[0]);
                                        listSubGuids.Add(liGuids);
                                    }
                                }
                            }
                            //next add childrens of connectors
                            foreach (IAdapter adapter in connector.Adapters)
                            {
                                // Every non-empty module GUID of each adapter is appended in
                                // order, whether or not the explicit connector entries were added
                                // before.
                                for (int i = 0; i < adapter.Modules.Length; i++)
                                {
                                    if (adapter.Modules[i] != Guid.Empty)
                                    {
                                        GuidList liGuids = new GuidList(adapter.Modules[i], adapter);
                                        listSubGuids.Add(liGuids);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the existing object that the scan assigned to a device (guidConfig) to the scanned
        /// index when its position in listSubGuids differs. This happens only when indices were
        /// recalculated and the scan is not bus position independent. At most one entry is moved
        /// per call. A failed move is ignored, and because the exception comes before the list is
        /// changed, the list keeps its old order in that case.
        /// </summary>
        private void MoveExistingDevices(int nProjectHandle, ScannedDevice subdevice, LList<GuidList> listSubGuids, bool bIndexReCalculated, bool bBusPositionIndependent)
        {
            if (!bIndexReCalculated || bBusPositionIndependent)
            {
                return;
            }

            foreach (GuidList liGuids in listSubGuids)
            {
                // listSubGuids.IndexOf gives the current position, which is compared with the
                // scanned iIndex. Example: an entry found at position 2 while iIndex is 0 is moved
                // to position 0.
                if (subdevice.guidConfig == liGuids.ObjectGuid && subdevice.iIndex != listSubGuids.IndexOf(liGuids))
                {
                    try
                    {
                        // The stub read here belongs to the device itself. Passing its
                        // ParentObjectGuid as the target keeps the object under the same parent
                        // and only changes its position.
                        IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subdevice.guidConfig);
                        APEnvironment.ObjectMgr.MoveObject(nProjectHandle, subdevice.guidConfig, parentStub.ParentObjectGuid, subdevice.iIndex);
                        // The list is updated to mirror the move, so later index comparisons in
                        // AddDevices see the new order. The loop ends right after this change, so
                        // the enumeration does not continue over the changed list.
                        listSubGuids.Remove(liGuids);
                        listSubGuids.Insert(subdevice.iIndex, liGuids);
                        break;
                    }
                    catch
                    {
                    }
                }
            }
        }
        
        /// <summary>
        /// Merges one level of scanned devices into the children of parentGuid and then recurses
        /// into each device's subDevices. For every scanned device it finds the effective parent
        /// and looks for an existing object at the matching index, slot or adapter, or with the
        /// matching configured GUID. It then keeps, renames, removes, replugs or creates an object,
        /// stores additional parameters and handles children. Afterwards, when bWithErase is set,
        /// it unplugs or removes children that the scan did not report. Returns false if any
        /// guarded step threw or a recursive call failed; ExecuteBatch then undoes the whole
        /// operation.
        /// </summary>
        private bool AddDevices(int nProjectHandle, Guid parentGuid, IDeviceScannerFactory2 deviceScanFactory, LList<ScannedDevice> devices, 
            IProgressCallback callback, bool bWithErase, bool bBusPositionIndependent, bool bCopyAsLast, bool bIndexReCalculated)
        {
            bool bOk = true;
            // If the parent cannot be read or no device object factory is available, the method
            // returns false before changing anything.
            IObjectFactory factory = APEnvironment.CreateDeviceObjectFactory();
            IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, parentGuid);
            if (parent == null || factory == null)
            {
                return false;
            }

            //determine identifier (no identical identifiers allowed)
            LList<GuidList> listSubGuids = new LList<GuidList>();

            // Each scanned device is handled in order. The child list is rebuilt for every device,
            // because earlier iterations may have moved, added or removed children of the same
            // parent.
            for(int idev=0; idev < devices.Count; idev++)
            {
                ScannedDevice subdevice = (ScannedDevice)devices[idev];
                // The target parent starts as the given parent and may be redirected to one of its
                // explicit connectors. guidSubDevice collects the object that ends up representing
                // the scanned device and stays empty if there is none.
                Guid subParentGuid = parentGuid;
                IMetaObject subParent = parent;
                Guid guidSubDevice = Guid.Empty;

                if (callback != null)
                {
                    callback.TaskProgress(subdevice.DeviceName);
                }
                // bOldDeviceFound means an existing matching device is kept, so nothing new is
                // created. bDeviceConfigFound means an existing object at the scanned position is
                // to be removed when erasing. bNameChanged means the kept object gets renamed.
                bool bOldDeviceFound = false;
                bool bDeviceConfigFound = false;
                bool bNameChanged = false;

                LDictionary<IExplicitConnector, Guid> exPlugs = new LDictionary<IExplicitConnector, Guid>();

                //get children listguids
                FillChildrenList(subParent, listSubGuids);
                
                // A scanned device that belongs to an explicit connector (ID greater than 0) is
                // matched against the children of the connector with that ID, and the connector
                // becomes subParent. If that connector has no plugged children, listSubGuids2
                // stays empty and the parent's list is kept, although subParent already refers to
                // the connector.
                if (subdevice.iExplicitConnectorID > 0)
                {
                    LList<GuidList> listSubGuids2 = new LList<GuidList>();
                    foreach (GuidList liGuids in listSubGuids)
                    {
                        Guid guid = liGuids.ObjectGuid;
                        IMetaObject metaobject = null;
                        if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
                        {
                            metaobject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                        }

                        if (metaobject != null && metaobject.Object is IExplicitConnector)
                        {
                            IExplicitConnector connector = (IExplicitConnector)metaobject.Object;
                            exPlugs.Add(connector, metaobject.ObjectGuid);
                            if (connector.ConnectorId == subdevice.iExplicitConnectorID)
                            {
                                subParent = metaobject;
                                subParentGuid = guid;
                                FillChildrenList(metaobject, listSubGuids2);
                            }
                        }
                    }

                    if (listSubGuids2.Count > 0)
                    {
                        listSubGuids = listSubGuids2;
                    }
                }

				// Counts the top parent's children that are not devices, explicit connectors or
				// slot devices. The scanned index is offset by this count before it is compared
				// with an object's Index among all sub-objects. Example: with two such children in
				// front, scanned iIndex 0 matches the object whose Index is 2.
				int GlobalStart = GetNumberOfFunctionalChildren(parent);

                // Existing devices are moved before matching, so the Index comparisons below see
                // the new positions.
                MoveExistingDevices(nProjectHandle, subdevice, listSubGuids, bIndexReCalculated, bBusPositionIndependent);
                // Search for an existing object that corresponds to the scanned device; the first
                // entry that qualifies as the same device ends the search with break.
                foreach (GuidList liGuids in listSubGuids)
                {
                    Guid guid = liGuids.ObjectGuid;

                    IMetaObject metaobject = null;
                    if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
                    {
                        metaobject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                    }

                    if (metaobject != null)
                    {
                        IAdapter adap = null;
                        // For a scanned module with a module type, an entry qualifies only if it
                        // sits in a slot adapter of a non-child connector of that module type, at
                        // the scanned slot number. Slot counting starts at 1. Example: iSlotnumber
                        // 3 selects the third module entry of the adapter. If no such adapter is
                        // found, the entry is skipped.
                        if (subdevice.uiModuleType != 0)
                        {
                            // The connectors searched come from the explicit connector's owning
                            // device when subParent is an explicit connector, otherwise from
                            // subParent's own device object.
                            foreach (IConnector conn in ((subParent.Object is IExplicitConnector ? ((IExplicitConnector)subParent.Object).GetDeviceObject() : subParent.Object as IDeviceObject).Connectors))
                            {
                                if (conn.ConnectorRole != ConnectorRole.Child && conn.ModuleType == subdevice.uiModuleType)
                                {
                                    foreach (IAdapter iadap in conn.Adapters)
                                    {
                                        if (iadap is ISlotAdapter)
                                        {
                                            int ct = 1;
                                            foreach (Guid gd in iadap.Modules)
                                            {
                                                // The loop does not stop at a hit, so when several
                                                // adapters match, the last one is kept in adap.
                                                if (gd == guid && ct == subdevice.iSlotnumber)
                                                {
                                                    adap = iadap;
                                                }
                                                ct++;
                                            }
                                        }
                                    }
                                }
                            }
                            if (adap == null)
                            {
                                continue;
                            }
                        }
                        //in case of a bus position independent device we only need the device guid
                        if(bBusPositionIndependent) 
                        {
                            // In bus position independent mode, a scanned device without a
                            // configured GUID ends the search without a match. Otherwise only the
                            // object whose GUID equals guidConfig is considered.
                            if (subdevice.guidConfig == Guid.Empty) 
                            {
                                break;
                            } 
                            else if(subdevice.guidConfig != metaobject.ObjectGuid)
                            {
                                continue;
                            }
                        }

                        // nSlotPosition is the zero-based slot that CalcSlotIndex derives from the
                        // object's Index; it stays -1 when the scanned device has no slot number.
                        int nSlotPosition = -1;
                        if (subdevice.iSlotnumber > 0)
                        {
                            nSlotPosition = CalcSlotIndex(nProjectHandle, listSubGuids, metaobject.Index);
                        }

                        // With recalculated indices, an explicit connector entry is not a
                        // candidate but raises GlobalStart, so the following devices' indices are
                        // compared one position further on. Example: after one connector, iIndex 0
                        // matches Index GlobalStart+1.
                        if (metaobject.Object is IExplicitConnector && bIndexReCalculated)
                        {
                            GlobalStart++;
                            continue;
                        }

                        // bDevIdent is true when the existing device's identification equals the
                        // scanned one.
                        IDeviceObject deviceObj = metaobject.Object as IDeviceObject;
                        bool bDevIdent = deviceObj != null 
                            && subdevice.devIdent != null 
                            && subdevice.devIdent.Equals(deviceObj.DeviceIdentification);

						// When the scanned device carries several candidate descriptions, a match
						// with any one of them also counts as the same identification.
						if (!bDevIdent &&  deviceObj!=null && subdevice.MultiDevDesc.DeviceDescriptions.Count > 1) 
						{
							foreach (IDeviceDescription sdd in subdevice.MultiDevDesc.DeviceDescriptions) 
							{
								if (sdd.DeviceIdentification.Equals(deviceObj.DeviceIdentification)) 
								{
									bDevIdent = true;
									break;
								}
							}
						}
                        // The position matches when the mode is bus position independent, or when
                        // index plus offset equals the object's Index and either no slot is used
                        // or the identification agrees. It also matches when the computed slot
                        // equals the scanned slot minus one, or when a slot adapter was found
                        // above.
                        if (bBusPositionIndependent || //for bus position independent devices just check the guids
                            ((subdevice.iIndex + GlobalStart == metaobject.Index && (subdevice.iSlotnumber == -1 || bDevIdent)) ||
                            (nSlotPosition == subdevice.iSlotnumber - 1 && subdevice.iSlotnumber > 0) || (adap != null)))
                        {
                            // The object at this position is marked for removal, unless the
                            // scanned entry is flagged as copied. Without a scanned identification
                            // it is never marked.
                            bDeviceConfigFound = (!subdevice.bIsCopied);
                            guidSubDevice = guid;
                            if (subdevice == null ||subdevice.devIdent == null)
                            {
                                bDeviceConfigFound = false;
                            }

                            // The existing object counts as the same device when the
                            // identification matches, or when the device name, type and ID all
                            // agree with the scanned values.
                            if (bDevIdent ||
                                (deviceObj != null &&
                                 subdevice.DeviceType == deviceObj.DeviceInfo.Name &&
                                 subdevice.iDeviceType == deviceObj.DeviceIdentification.Type &&
                                 subdevice.DeviceID == deviceObj.DeviceIdentification.Id))
                            {
                                // A rename is scheduled only when the scanned name differs and the
                                // device should be inserted. It is also skipped when the existing
                                // name contains the scanned name followed by "_", so "Drive_1",
                                // which unique numbering produces for "Drive", is left alone.
                                if (subdevice.DeviceName != metaobject.Name && subdevice.bShouldInserted && !metaobject.Name.Contains(subdevice.DeviceName + "_"))
                                {
                                    bNameChanged = true;
                                }

                                bool bFound = false;
                                // bFound is set if any scanned device on this level has this
                                // object as its configured GUID, or if the current scanned device
                                // already refers to this object.
                                foreach (ScannedDevice subdev in devices)
                                {
                                    if (subdev.guidConfig == guid || subdevice.GuidDevice == guid)
                                    {
                                        bFound = true;
                                    }
                                }
                                // Outside bus position independent mode the matched device is
                                // always kept. In that mode it is kept only when bFound is set.
                                if (bFound || !bBusPositionIndependent)
                                {
                                    // Keeping the device clears the removal mark, records the
                                    // object in GuidDevice and ends the search. The rename and the
                                    // children are then applied to this existing object.
                                    bOldDeviceFound = true;
                                    //no need to delete the device so far,
                                    //previous ID was saved=>the device will be replaced later with the new device
                                    bDeviceConfigFound = false;

                                    //we have found the new device
                                    //devicescan of this device has not to be performed 
                                    if (bBusPositionIndependent && subdevice.guidConfig != Guid.Empty)
                                    {
                                        // In this branch guidConfig equals guid, because every
                                        // other entry was skipped above, so both branches store
                                        // the same object.
                                        subdevice.GuidDevice = subdevice.guidConfig;
                                        break;
                                    }
                                    else
                                    {
                                        subdevice.GuidDevice = guid;
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }
                
                //in the previous step the old device was not removed if enough information was available to add the new device
                string[] possibleInterfacesFB = null;
                // possibleInterfacesFB receives the interfaces that the target parent accepts for
                // insertion at the scanned index. useDeviceIdentification filters the device
                // repository lookup below.
                IDeviceIdentification useDeviceIdentification = null;
                if (subParent.Object is IDeviceObject)
                {
                    // Indices are probed from iIndex upward until the parent returns a non-null
                    // array, stopping at 1000. iIndex is advanced in place, so a later insertion
                    // uses the first index that answered. Example: index 2 returns null and index
                    // 3 returns an array, so iIndex becomes 3. An empty array also ends the probe.
                    while(possibleInterfacesFB == null && subdevice.iIndex < 1000)
                    {
                        possibleInterfacesFB = ((IDeviceObject)subParent.Object).GetPossibleInterfacesForInsert(subdevice.iIndex);
                        if (possibleInterfacesFB == null)
                        {
                            subdevice.iIndex++;
                        }
                    }
                    useDeviceIdentification = ((IDeviceObject)subParent.Object).DeviceIdentification;
                }
                if (subParent.Object is IExplicitConnector)
                {
                    while (possibleInterfacesFB == null && subdevice.iIndex < 1000)
                    {
                        possibleInterfacesFB = ((IExplicitConnector)subParent.Object).GetPossibleInterfacesForInsert(subdevice.iIndex);
                        if (possibleInterfacesFB == null)
                        {
                            subdevice.iIndex++;
                        }
                    }
                    // For an explicit connector, the identification of the device that owns the
                    // connector is used.
                    useDeviceIdentification = ((IExplicitConnector)subParent.Object).GetDeviceObject().DeviceIdentification;
                }

                // When the parent offers interfaces, the scanned device's connectors, including
                // their additional interfaces, must offer at least one of them. Otherwise
                // possibleInterfacesFB is set to null, and the device is treated as not insertable
                // at this parent. Without a device description that has connectors, the list is
                // left unchanged.
                if (possibleInterfacesFB != null && possibleInterfacesFB.Length > 0)
                {
                    if (subdevice != null && subdevice.devsdesc != null && subdevice.devsdesc.Connectors != null)
                    {
                        bool bFound = false;
                        LList<string> interfaces = new LList<string>();
                        foreach (IConnector7 nextCon in subdevice.devsdesc.Connectors)
                        {
                            interfaces.Add(nextCon.Interface);
                            interfaces.AddRange((string[])nextCon.AdditionalInterfaces.ToArray(typeof(string)));
                        }

                        foreach (string sinterface in possibleInterfacesFB)
                        {
                            if (interfaces.Contains(sinterface))
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            possibleInterfacesFB = null;
                        }
                    }
                }

                // The rename uses the factory's import name when one is returned, otherwise the
                // scanned name. The name is then made a valid identifier and unique within the
                // host of the target parent. An exception makes the overall result false, which
                // leads ExecuteBatch to undo everything.
                if (bNameChanged)
                {
                    try
                    {
                        string stname = subdevice.DeviceName;
                        if (deviceScanFactory != null)
                        {
                            ScannerDeviceItem item = subdevice.ToScannerItem();
                            string stNewName = deviceScanFactory.GetImportName(item);
                            if (!string.IsNullOrEmpty(stNewName))
                            {
                                stname = stNewName;
                            }
                        }
                        string stIdentifier = BuildIecIdentifier(stname);
                        string stUnique = CreateUniqueIdentifier(nProjectHandle, stIdentifier, GetHostStub(nProjectHandle, subParentGuid));
                        APEnvironment.ObjectMgr.RenameObject(nProjectHandle, guidSubDevice, stUnique);
                    }
                    catch
                    {
                        bOk = false;
                    }
                }

                //remove the old device, because no new device is inserted (old device newer than ElreVia version)
				if (bDeviceConfigFound && bWithErase)
				{
					// The existing object is removed only when erasing and only if the scanned
					// device should be inserted. With no insertable interfaces it is removed
					// without a parent check, and slot device objects are left in place. Otherwise
					// the regular removal is used.
					if(possibleInterfacesFB == null || possibleInterfacesFB.Length == 0) 
					{
						try 
						{
							if(subdevice.bShouldInserted) 
							{
								IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidSubDevice);
								//module of a multi module device?=>dont remove!
								if(!typeof(ISlotDeviceObject).IsAssignableFrom(mostub.ObjectType)) 
								{
									APEnvironment.ObjectMgr.RemoveObjectWithoutParentCheck(nProjectHandle, guidSubDevice);
								}
							}
						} 
						catch
						{
							bOk = false;
						}
					}
					else 
					{
						try 
						{
							if(subdevice.bShouldInserted) 
							{
								APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, guidSubDevice);
							}
						} 
						catch
						{
							bOk = false;
						}
					}
				}

                // No existing device was kept, so an identification is needed to replug a slot
                // module or to create a new device.
                if (!bOldDeviceFound)
                {
                    IDeviceIdentification deviceId = null;

                    // Without insertable interfaces, a scanned entry with device type 0 is skipped
                    // entirely, including its additional parameters and its children.
                    if (possibleInterfacesFB == null || possibleInterfacesFB.Length == 0)
                    {
                        if(subdevice.iDeviceType == 0)
                            continue; //module of a multi module device has not same devicetype as possible interfaces
                    }

                    // Candidate descriptions come from the repository, filtered by the
                    // identification of the target parent's device.
                    IDeviceCollection collId = APEnvironment.DeviceRepository.GetAllDevices(useDeviceIdentification);
                    // Without a scanned identification, the first non-module description whose
                    // name and ID both match is used.
                    if (subdevice.devIdent == null)
                    {
                        foreach (IDeviceDescription devdesc in collId)
                        {
                            if ((!(devdesc.DeviceIdentification is IModuleIdentification)) &&
                                (subdevice.DeviceType == devdesc.DeviceInfo.Name) &&
                                (subdevice.DeviceID == devdesc.DeviceIdentification.Id))
                            {
                                deviceId = devdesc.DeviceIdentification;
                                break;
                            }
                        }
                    }
                    else
                    {
                        deviceId = subdevice.devIdent;
                    }

                    // Fallback: for every description with the scanned ID, its module descriptions
                    // are searched for one whose name and module ID match the scanned values.
                    if (deviceId == null)
                    {
                        foreach (IDeviceDescription devdesc in collId)
                        {
                            if (subdevice.DeviceID == devdesc.DeviceIdentification.Id) //IEC or file id seems to be otherwise on ARM and PC
                            {
                                IDeviceCollection collIdent = APEnvironment.DeviceRepository.GetAllDevices(devdesc.DeviceIdentification);
                                foreach (IDeviceDescription subdevdesc in collIdent)
                                {
                                    IDeviceIdentification ident = null;
                                    if (subdevdesc.DeviceIdentification is IModuleIdentification)
                                    {
                                        ident = subdevdesc.DeviceIdentification;
                                        IModuleIdentification modIdent = (IModuleIdentification)ident;
                                        if (subdevdesc.DeviceInfo.Name == subdevice.DeviceType &&
                                            modIdent.Id == subdevice.DeviceID)
                                        {
                                            deviceId = subdevdesc.DeviceIdentification;
                                            break;
                                        }
                                    }


                                }
                            }
                        }
                        // If still nothing is found, the scanned device is skipped: nothing is
                        // created and its children are not processed.
                        if (deviceId == null)
                        {
                            continue;
                        }
                    }


                    // The name for the replugged or new object follows the same path as the rename
                    // above: import name, identifier conversion, then uniqueness within the host.
                    string sdevname = subdevice.DeviceName;
                    if (deviceScanFactory != null)
                    {
                        ScannerDeviceItem item = subdevice.ToScannerItem();
                        string stNewName = deviceScanFactory.GetImportName(item);
                        if (!string.IsNullOrEmpty(stNewName))
                        {
                            sdevname = stNewName;
                        }
                    }
                    
                    string stIdentifier = BuildIecIdentifier(sdevname);
                    string stUniqueIdentifier = CreateUniqueIdentifier(nProjectHandle, stIdentifier, GetHostStub(nProjectHandle, subParentGuid));
                    bool isInsertedOk = false;

                    //no new device available => if module of a multi module device was deleted before,
                    //plug it again!
                    if (possibleInterfacesFB == null || (possibleInterfacesFB.Length == 0 && subdevice.bShouldInserted))
                    {
                        // Replug path: runs when no interfaces are available, or when the list is
                        // empty and the device should be inserted. The position search is
                        // repeated, this time without the GlobalStart offset. A slot device object
                        // found there receives the identification and name through the plug-device
                        // command.
                        foreach (GuidList liGuids in listSubGuids)
                        {
                            Guid guid = liGuids.ObjectGuid;

                            IMetaObject metaobject = null;
                            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
                            {
                                metaobject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                            }

                            if (metaobject != null)
                            {
                                IAdapter adap = null;
                                if (subdevice.uiModuleType != 0)
                                {
                                    foreach (IConnector conn in ((subParent.Object is IExplicitConnector ? ((IExplicitConnector)subParent.Object).GetDeviceObject() : subParent.Object as IDeviceObject).Connectors))
                                    {
                                        if (conn.ConnectorRole != ConnectorRole.Child && conn.ModuleType == subdevice.uiModuleType)
                                        {
                                            foreach (IAdapter iadap in conn.Adapters)
                                            {
                                                // Module positions are counted from 1 as in the
                                                // search above; the last matching adapter wins.
                                                int ct = 1;
                                                foreach (Guid gd in iadap.Modules)
                                                {
                                                    if (gd == guid && ct == subdevice.iSlotnumber)
                                                    {
                                                        adap = iadap;
                                                    }
                                                    ct++;
                                                }
                                            }
                                        }
                                    }
                                    if (adap == null)
                                    {
                                        continue;
                                    }
                                }

                                int nSlotPosition = -1;
                                if (subdevice.iSlotnumber > 0)
                                {
                                    nSlotPosition = CalcSlotIndex(nProjectHandle, listSubGuids, metaobject.Index);
                                }

                                // Because && binds tighter than ||, the first alternative requires
                                // both an Index equal to iIndex and no slot number (-1).
                                if (metaobject.Index == subdevice.iIndex && subdevice.iSlotnumber == -1 || (nSlotPosition == subdevice.iSlotnumber - 1 && subdevice.iSlotnumber > 0) || (adap != null))
                                {
                                    // Only slot device objects are replugged; other objects at the
                                    // matching position are ignored here.
                                    if (typeof(ISlotDeviceObject2).IsAssignableFrom(metaobject.Object.GetType()))
                                    {
                                        IStandardCommand cmdPlugDevice;
                                        cmdPlugDevice = (IStandardCommand)APEnvironment.CreatePlugDeviceCmd();

                                        string strModule = string.Empty;
                                        string[] arguments;

                                        // The plug arguments are project handle, target object,
                                        // type, ID and version. Module identifications add their
                                        // module ID before the name, so that list has seven
                                        // entries instead of six.
                                        if (deviceId is IModuleIdentification)
                                        {
                                            strModule = ((IModuleIdentification)deviceId).ModuleId;

                                            arguments = new string[]
                                        {
                                            nProjectHandle.ToString(),
                                            guid.ToString(),
                                            deviceId.Type.ToString(),
                                            deviceId.Id,
                                            deviceId.Version,
                                            strModule,
                                            stUniqueIdentifier
                                        };
                                        }
                                        else
                                        {
                                            arguments = new string[]
                                        {
                                            nProjectHandle.ToString(),
                                            guid.ToString(),
                                            deviceId.Type.ToString(),
                                            deviceId.Id,
                                            deviceId.Version,
                                            stUniqueIdentifier
                                        };
                                        }

                                        try
                                        {
                                            // When the command manager implements
                                            // ICommandManager2, the plug command runs through it
                                            // by its type GUID. Otherwise the locally created
                                            // command instance runs the arguments directly.
                                            if (APEnvironment.Engine.CommandManager is ICommandManager2)
                                            {
                                                ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(APEnvironment.PlugDeviceCmdTypeGuid, arguments);
                                            }
                                            else
                                            {
                                                cmdPlugDevice.ExecuteBatch(arguments);
                                            }
                                            // After a successful plug, the slot object represents
                                            // the scanned device for the parameter and children
                                            // steps below.
                                            subdevice.GuidDevice = guid;
                                            guidSubDevice = guid;
                                            isInsertedOk = true;
                                        }
                                        catch
                                        {
                                            bOk = false;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // New objects are created only when nothing was replugged and the scanned
                    // device should be inserted.
                    if (!isInsertedOk && subdevice.bShouldInserted)
                    {
                        // In bus position independent mode, a device with a configured GUID is not
                        // created; the configured object is used instead.
                        if (subdevice.guidConfig == Guid.Empty || !bBusPositionIndependent)
                        {
                            //new device: create and add
                            IDeviceObject newDevice;
                            if (deviceId is IModuleIdentification)
                            {
                                string strModule = ((IModuleIdentification)deviceId).ModuleId;

                                // Arguments for the device factory: type, ID, version, module ID,
                                // a fifth value of "1" for module identifications and "0"
                                // otherwise, the project handle and the top parent GUID.
                                newDevice = (IDeviceObject)factory.Create(new string[]
                                {
                                    deviceId.Type.ToString(),
                                    deviceId.Id,
                                    deviceId.Version,
                                    strModule,
                                    "1",
                                    nProjectHandle.ToString(),
                                    parentGuid.ToString()
                                });
                            }
                            else
                            {
                                newDevice = (IDeviceObject)factory.Create(new string[]
                                {
                                    deviceId.Type.ToString(),
                                    deviceId.Id,
                                    deviceId.Version,
                                    "",
                                    "0",
                                    nProjectHandle.ToString(),
                                    parentGuid.ToString()
                                });
                            }

                            try
                            {
                                // The object is added under subParentGuid with a new GUID at the
                                // scanned index. When bCopyAsLast is set, -1 is passed instead.
                                // The factory is told about the object only after the add
                                // succeeded.
                                int insertindex = subdevice.iIndex;
                                if (bCopyAsLast)
                                {
                                    insertindex = -1;
                                }
                                guidSubDevice = APEnvironment.ObjectMgr.AddObject(nProjectHandle, subParentGuid, Guid.NewGuid(), newDevice, stUniqueIdentifier, insertindex);
                                factory.ObjectCreated(nProjectHandle, guidSubDevice);
                                subdevice.GuidDevice = guidSubDevice;
                            }
                            catch
                            {
                                bOk = false;
                            }
                        }
                        else
                        {
                            guidSubDevice = subdevice.guidConfig;
                        }

                        // If no object could be recorded for the scanned device, an error naming
                        // it is reported through the message service, and processing continues
                        // with the next device.
                        if (subdevice.GuidDevice == Guid.Empty)
                        {
                            APEnvironment.MessageService.Error(string.Format(strings.ErrorAddDevice, subdevice.DeviceName), "ErrorAddDevice");
                        }
                    }
                }

                // Additional parameters are written only to an existing object that represents an
                // inserted device. The finally block stores the object back whenever it is still
                // open for modification, even when saving threw, and such exceptions are ignored.
                if (subdevice.bShouldInserted && subdevice.AdditionalParams != null && subdevice.AdditionalParams.Count > 0 && guidSubDevice != Guid.Empty)
                {
                    IMetaObject metaSubDevice = null;
                    try
                    {
                        if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidSubDevice))
                        {
                            metaSubDevice = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidSubDevice);
                        }
                        if (metaSubDevice != null)
                        {
                            SaveAdditionalDeviceParameters(metaSubDevice, subdevice);
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (metaSubDevice != null && metaSubDevice.IsToModify)
                        {
                            APEnvironment.ObjectMgr.SetObject(metaSubDevice, true);
                        }
                    }
                }

                //childs of the device are treated here
                if (subdevice.bShouldInserted && subdevice.GuidDevice == guidSubDevice && subdevice.subDevices != null && subdevice.subDevices.Count > 0 && guidSubDevice != Guid.Empty)
                {
                    // Children are processed only when the object recorded in GuidDevice is the
                    // one handled here. Their indices are first shifted past non-device
                    // sub-objects. The recursion turns off bus position independence and
                    // copy-as-last for children, while erase mode and index recalculation are
                    // passed on.
                    ChangeIndexForAdditionalNodes(nProjectHandle, subdevice, guidSubDevice);
                    //the device was added by the rest of the existing devices
                    //so now add the childs of it since old or new device may look different
                    //now childs of the new device could be added
                    if (!AddDevices(nProjectHandle, guidSubDevice, deviceScanFactory, subdevice.subDevices, callback,
                        bWithErase, false, false, bIndexReCalculated))
                    {
                        bOk = false;
                    }
                }

            } //children


            // First erase pass: the list is rebuilt from the top parent, and modules in slot
            // adapters that no scanned device with a nonzero type claims are unplugged. A scanned
            // device claims list position i by a slot number minus one equal to i, by index i
            // without a slot, or by GuidDevice. Example: position 2 stays when some scanned device
            // has slot number 3. Unplugging requires IDeviceObject8, and errors are ignored.
            if (bWithErase)
            {
                //also erase devices which were not existing in the new device configuration
                FillChildrenList(parent, listSubGuids);

                for (int i = 0; i < listSubGuids.Count; i++)
                {
                    try
                    {
                        if (listSubGuids[i].Adapter is ISlotAdapter)
                        {
                            bool bFoundScanDevice = false;
                            for (int j = 0; j < devices.Count; j++)
                            {
                                if (((ScannedDevice)devices[j]).iDeviceType != 0)
                                {
                                    if (((ScannedDevice)devices[j]).iSlotnumber != -1 && ((ScannedDevice)devices[j]).iSlotnumber - 1 == i)
                                    {
                                        bFoundScanDevice = true;
                                    }
                                    if (((ScannedDevice)devices[j]).iSlotnumber == -1 && ((ScannedDevice)devices[j]).iIndex == i)
                                    {
                                        bFoundScanDevice = true;
                                    }
                                    if (listSubGuids[i].ObjectGuid == ((ScannedDevice)devices[j]).GuidDevice)
                                    {
                                        bFoundScanDevice = true;
                                    }
                                }
                            }
                            if (bFoundScanDevice)
                            {
                                continue;
                            }
                            if (parent.Object is IDeviceObject8)
                            {
                                try
                                {
                                    ((IDeviceObject8)(parent.Object)).UnplugDeviceFromSlot(listSubGuids[i].ObjectGuid);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // Second erase pass: list positions from the count of scanned devices onward that sit
            // in variable adapters are removed, except explicit connectors. Example: with 3
            // scanned devices and 5 entries, positions 3 and 4 are checked. The first failing
            // removal sets the result to false and ends the pass.
            if (bWithErase)
            {
                for (int i = devices.Count; i < listSubGuids.Count; i++)
                {
                    try
                    {
                        if (listSubGuids[i].Adapter is IVarAdapter)
                        {
                            IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, listSubGuids[i].ObjectGuid);
                            //no removal of plugd explicit connectors
                            if (typeof(IExplicitConnector).IsAssignableFrom(mostub.ObjectType))
                            {
                                continue;
                            }
                            APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, listSubGuids[i].ObjectGuid);
                        }
                    }
                    catch
                    {
                        bOk = false;
                        break;
                    }
                }
            }
            return bOk;
        }

        /// <summary>
        /// Counts the device's sub-objects that are neither devices, slot devices nor explicit
        /// connectors, and adds that count to the iIndex of each direct scanned child. Example: two
        /// such sub-objects shift scanned children 0 and 1 to 2 and 3. Deeper subDevices are not
        /// changed here; the recursion in AddDevices reaches them with their own parent.
        /// </summary>
        private static void ChangeIndexForAdditionalNodes(int nProjectHandle, ScannedDevice device, Guid guidDevice)
        {
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidDevice);
            if (metaObjectStub.SubObjectGuids.Length == 0)
            {
                return;
            }
            int iOffset = 0;
            foreach (Guid guid in metaObjectStub.SubObjectGuids)
            {
                IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (!(
                    typeof(IDeviceObject).IsAssignableFrom(mostub.ObjectType) ||
                    typeof(ISlotDeviceObject).IsAssignableFrom(mostub.ObjectType) ||
                    typeof(IExplicitConnector).IsAssignableFrom(mostub.ObjectType))) // basic infrastructure for ExplicitConnectorModules
                {
                    iOffset++;
                }
            }
            if (iOffset > 0)
            {
                foreach (ScannedDevice subs in device.subDevices)
                {
                    subs.iIndex += iOffset;
                }
            }
        }

		/// <summary>
		/// Number of direct children whose type IsFunctionalType accepts; AddDevices uses it as the
		/// index offset GlobalStart. The assertion only runs in debug builds.
		/// </summary>
		internal int GetNumberOfFunctionalChildren(IMetaObject metaObject)
		{
            Debug.Assert(metaObject != null);
            int ret = 0;

            foreach (Guid g in metaObject.SubObjectGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, g);
                if (IsFunctionalType(stub.ObjectType))
                {
                    ret++;
                }
            }
            return ret;
        }

        /// <summary>
        /// True for any type that is not a device, an explicit connector or a slot device. This is
        /// the same set of types that ChangeIndexForAdditionalNodes counts as offset.
        /// </summary>
        protected bool IsFunctionalType(Type type)
        {
            return !(
                  typeof(IDeviceObject).IsAssignableFrom(type) ||
                  typeof(IExplicitConnector).IsAssignableFrom(type) ||
                  typeof(ISlotDeviceObject).IsAssignableFrom(type));
		}

		/// <summary>
		/// Applies scanned additional parameters to a device object in two steps. If the first
		/// parameter carries a factory, that factory saves the whole list, given the device and the
		/// root device of the scan. Then each parameter without a factory but with a value is
		/// written into every connector host parameter that has the same ID. Parameters without a
		/// base type, or not exposed as IDataElement2, are not written.
		/// </summary>
		private void SaveAdditionalDeviceParameters(IMetaObject metaobj, ScannedDevice subdevice)
		{
			if (metaobj.Object is IDeviceObject)
			{
				IDeviceObject obj = (IDeviceObject)metaobj.Object;

				if (subdevice.AdditionalParams.Count > 0)
				{
					if (subdevice.AdditionalParams[0].factory != null)
					{
                        IDeviceObject rootDevice = null;
                        // The root device is read with the fields set by ExecuteBatch. It is the
                        // selected device itself, or the owning device of a selected explicit
                        // connector, and stays null if the object cannot be read.
                        IMetaObject hostDevice = APEnvironment.ObjectMgr.GetObjectToRead(_ProjectHandle, _RootGuid);
                        if(hostDevice != null) 
                        {
                            if (hostDevice.Object is IDeviceObject)
                            {
                                rootDevice = (IDeviceObject)hostDevice.Object;
                            }

                            if (hostDevice.Object is IExplicitConnector)
                            {
                                rootDevice = ((IExplicitConnector)hostDevice.Object).GetDeviceObject();
                            }
                        }

						subdevice.AdditionalParams[0].factory.SaveData(subdevice.AdditionalParams, obj, rootDevice);
					}
				}

				foreach (DeviceScanAdditionalParameters para in subdevice.AdditionalParams)
				{
					IParameter connParam = null;

					if (para.factory == null && para.stValue != null)
					{
						// The loop does not stop at the first connector, so every connector whose
						// host parameter set has the ID receives the value.
						foreach (IConnector conn in obj.Connectors)
						{
							if (conn.HostParameterSet.Contains(para.lParameterID))
							{
								connParam = conn.HostParameterSet.GetParameter(para.lParameterID);
								if (connParam is IDataElement2)
								{
									if (((IDataElement2)(connParam)).HasBaseType)
									{
										/* Call the compiler and check if the line can be compiled.*/
										try
										{
											// The parameter's base type text is parsed as a type
											// declaration to get its type class. A parse exception
											// leaves this parameter unchanged.
											IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(((IDataElement)(connParam)).BaseType, false, false, false, false);
											ICompiledType compType = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
											if (compType != null)
											{
												switch (compType.Class)
												{
													// STRING values get single quotes after any quotes
													// at either end are trimmed, so both abc and 'abc'
													// become 'abc'. WSTRING values are handled the same
													// way with double quotes. All other types, and types
													// that do not parse to a compiled type, take the raw
													// value.
													case TypeClass.T_STRING:
														((IDataElement)(connParam)).Value = "'" + para.stValue.Trim('\'') + "'";
														break;
													case TypeClass.T_WSTRING:
														((IDataElement)(connParam)).Value = "\"" + para.stValue.Trim('\"') + "\"";
														break;
													default:
														((IDataElement)(connParam)).Value = para.stValue;
														break;
												}
											}
											else
											{
												((IDataElement)(connParam)).Value = para.stValue;
											}
										}
										catch
										{
										}
									}
								}
							}
						}
					}
				}
			}
		}
        /// <summary>
        /// Converts an object's Index among its parent's sub-objects into a zero-based slot
        /// position. If the list contains at least one slot device, the number of non-slot entries
        /// among the first nMetaIndex list entries is subtracted. Example: entries [device, slot A,
        /// slot B] and Index 2 give 2 - 1 = 1. Without slot devices the Index is returned
        /// unchanged. nMetaIndex must not exceed the list length, or the loop indexes past the end.
        /// </summary>
        internal int CalcSlotIndex(int nProjectHandle, IList<GuidList> listSubGuids, int nMetaIndex)
        {
			bool bMultiDevice = false;
			for(int i=0; i<listSubGuids.Count; i++) 
			{
				if(APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, listSubGuids[i].ObjectGuid)) 
				{
					IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, listSubGuids[i].ObjectGuid);
					if(typeof(ISlotDeviceObject).IsAssignableFrom(mostub.ObjectType)) 
					{
						bMultiDevice = true;
						break;
					}
				}
			}

			int nParentSlotNumber = nMetaIndex;
			if (bMultiDevice)
			{
				for (int i = 0; i < nMetaIndex; i++)
				{
					if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, listSubGuids[i].ObjectGuid))
					{
						IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, listSubGuids[i].ObjectGuid);
						if (!typeof(ISlotDeviceObject).IsAssignableFrom(mostub.ObjectType))
						{
							nParentSlotNumber--;
						}
					}
				}
			}
            return nParentSlotNumber;
		}

		#endregion Update old devices


		#region IStandardCommand Members

		/// <summary>
		/// The single argument "&lt;interactive&gt;" is what ExecuteBatch recognises as a request
		/// to show the scan dialog.
		/// </summary>
		public string[] CreateBatchArguments()
        {
            return new string[] {"<interactive>"};
        }

        /// <summary>
        /// Only checks in debug builds that a main frame exists; nothing is registered.
        /// </summary>
        public void AddedToUI()
        {
            Debug.Assert(APEnvironment.Engine.Frame != null);
        }

        public void RemovedFromUI()
        {
            Debug.Assert(APEnvironment.Engine.Frame != null);
        }

        public Guid Category
        {
            get { return GUID_DEVICECMDCATEGORY; }
        }

        public string Name
        {
            get { return strings.DeviceScanCommandName; }
        }

        public string Description
        {
            get { return strings.DeviceScanCommandDescription; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// No icon is provided; LargeIcon returns the same null value.
        /// </summary>
        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Enabled requires a primary project, exactly one selected node, and an object that is not
        /// excluded from build. For an explicit connector, the command is enabled when its driver
        /// supports scanning; otherwise the first factory that reports a match decides. Devices
        /// implementing IDeviceObject2 are checked the same way via their own driver or any
        /// non-explicit connector's driver. All other objects return false.
        /// </summary>
        public bool Enabled
        {
            get
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project == null)
                {
                    return false;
                }
                ISVNode[] selectedNodes = project.SelectedSVNodes;
                if (selectedNodes == null || selectedNodes.Length == 0)
                {
                    return false;
                }
                if (selectedNodes.Length > 1)
                {
                    return false;
                }
                IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);
                Debug.Assert(mostub != null);

                if (APEnvironment.LanguageModelMgr.IsExcludedFromBuild(mostub.ProjectHandle, mostub.ObjectGuid))
                {
                    return false;
                }

                if (typeof(IExplicitConnector).IsAssignableFrom(mostub.ObjectType))
                {
                    IMetaObject metaobject = APEnvironment.ObjectMgr.GetObjectToRead(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);
                    if(metaobject != null)
                    {
                        // The connector is cast to IConnector2, and its driver info to
                        // IDriverInfo3, without a type check; an object lacking either interface
                        // throws here instead of returning false.
                        IExplicitConnector connCaller = (IExplicitConnector)metaobject.Object;

                        //access plugin
                        if (((IDriverInfo3)((IConnector2)connCaller).DriverInfo).DeviceScanSupported)
                        {
                            return true;
                        }

                        // A factory that sets match decides with its return value, even when that
                        // value is false. Factories that throw are skipped.
                        foreach (IDeviceScannerFactory fac in _factories)
                        {
                            try
                            {
                                bool match;
                                bool ret = fac.Enabled(connCaller.ModuleType, out match);
                                if (match)
                                {
                                    return ret;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                if (typeof(IDeviceObject2).IsAssignableFrom(mostub.ObjectType))
                {
                    IMetaObject metaobject = APEnvironment.ObjectMgr.GetObjectToRead(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);
                    if(metaobject != null)
                    {
                        IDeviceObject2 dev = (IDeviceObject2)metaobject.Object;

                        if (dev.DriverInfo is IDriverInfo3)
                        {
                            if (((IDriverInfo3)(dev.DriverInfo)).DeviceScanSupported)
                            {
                                return true;
                            }

                            foreach (IConnector2 conn in dev.Connectors)
                            {
                                // Each connector's driver info is cast to IDriverInfo3 without a
                                // check. Explicit connectors are ignored here, because they are
                                // evaluated when they are selected themselves.
                                if (((IDriverInfo3)(conn.DriverInfo)).DeviceScanSupported && !conn.IsExplicit)
                                {
                                    return true;
                                }
                            }
                        }
                        foreach (IDeviceScannerFactory fac in _factories)
                        {
                            try
                            {
                                bool match;
                                bool ret = fac.Enabled(dev.DeviceIdentification.Type, out match);
                                if (match)
                                {
                                    return ret;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// In a context menu the command appears only in the navigator view and only when Enabled;
        /// everywhere else it is always visible.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu)
            {
                return (APEnvironment.Engine.Frame.ActiveView is INavigatorControl) && Enabled;
            }
            return true;
        }

        #endregion

        #region IBatchCommand Members

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// Runs the scan for the single selected node. Exactly one argument equal to
        /// "&lt;interactive&gt;" shows the dialog; any other argument list runs the scan without
        /// user interaction. Nothing happens without a primary project, without exactly one
        /// selected node, or when the node is neither a device nor an explicit connector.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            bool bShowDialog = false;
            if (arguments != null && arguments.Length == 1 && arguments[0] == "<interactive>")
            {
                bShowDialog = true;
            }
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }
            ISVNode[] selectedNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
            if (selectedNodes == null || selectedNodes.Length != 1)
            {
                return;
            }
            IMetaObjectStub mostub = selectedNodes[0].GetMetaObjectStub();

            IDeviceObject clientObject = null;
            IExplicitConnector connCaller = null;

            // type is the module type handed to the dialog and the factories. For an explicit
            // connector it is the connector's module type. For a device it is the first connector
            // whose driver supports scanning or that a factory matches. It stays 0 when nothing
            // qualifies.
            int type = 0;
            if (typeof(IExplicitConnector).IsAssignableFrom(mostub.ObjectType))
            {
                IMetaObject metaobject = APEnvironment.ObjectMgr.GetObjectToRead(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);
                if (metaobject != null)
                {
                    connCaller = (IExplicitConnector)metaobject.Object;

                    clientObject = connCaller.GetDeviceObject();
                    type = connCaller.ModuleType;
                }
            }
            if (typeof(IDeviceObject).IsAssignableFrom(mostub.ObjectType))
            {
                IMetaObject metaobject = APEnvironment.ObjectMgr.GetObjectToRead(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);
                if (metaobject != null)
                {
                    clientObject = (IDeviceObject)metaobject.Object;

                    foreach (IConnector2 conn in clientObject.Connectors)
                    {
                        IDriverInfo3 driverInfo = conn.DriverInfo as IDriverInfo3;

                        if (driverInfo != null && driverInfo.DeviceScanSupported)
                        {
                            type = conn.ModuleType;
                            break;
                        }
                        else
                        {
                            foreach (IDeviceScannerFactory fac in _factories)
                            {
                                try
                                {
                                    bool match;
                                    fac.Enabled(conn.ModuleType, out match);
                                    if (match)
                                    {
                                        type = conn.ModuleType;
                                        break;
                                    }
                                }
                                catch
                                {
                                }
                                // Leaves the factory loop once a type was found.
                                if (type != 0)
                                    break;
                            }
                            // The connector loop also ends at the first found type.
                            if (type != 0)
                                break;
                        }
                    }
                }
            }
            if (clientObject != null)
            {
                DeviceScanForm dlg = new DeviceScanForm();
                // The fields are set before AddDevices runs, because
                // SaveAdditionalDeviceParameters reads them to find the root device.
                _ProjectHandle = selectedNodes[0].ProjectHandle;
                _RootGuid = selectedNodes[0].ObjectGuid;
                dlg.RootDevice = clientObject;
                dlg.ExplicitCon = connCaller;
                dlg.Type = type;

                DialogResult res;

                // Every factory matching the type is assigned to the dialog, replaced first by a
                // per-call instance when it implements IDeviceScannerFactory4 (which also receives
                // the dialog) or IDeviceScannerFactory3. Later matches overwrite earlier ones, so
                // the last matching factory is the one used. A non-matching custom factory may
                // instead return a scanner that performs the whole scan, after which the method
                // returns without the dialog.
                foreach (IDeviceScannerFactory fact in _factories)
                {
                    try
                    {
                        IDeviceScannerFactory factory = fact;
                        if (factory.GetMatch(type))
                        {
                            if (factory is IDeviceScannerFactory4)
                            {
                                factory = ((IDeviceScannerFactory4)factory).GetInstance(_ProjectHandle, _RootGuid, dlg);
                            }
                            else if (factory is IDeviceScannerFactory3)
                            {
                                factory = ((IDeviceScannerFactory3)factory).GetInstance(_ProjectHandle, _RootGuid);
                            }
                            dlg.ScanFactory = factory;
                        }
                        else if (factory is ICustomDeviceScannerFactory)
                        {
                            try
                            {
                                ICustomDeviceScanner custFac = ((ICustomDeviceScannerFactory)factory).CreateDeviceScanner(clientObject);
                                if (custFac != null)
                                {
                                    custFac.ScanDevice(clientObject);
                                    return; //no default device scan dialog will be executed!
                                }
                            }
                            catch
                            {
                                return;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                if (bShowDialog)
                {
                    res = dlg.ShowDialog();
                }
                else
                {
                    res = dlg.ExecuteScanNonInteractive();
                }

                // Any result other than OK leaves the project unchanged and only disposes the
                // dialog.
                if (res == DialogResult.OK)
                {
                    // bOk starts as false, so an exception before AddDevices returns leads to the
                    // undo in the finally block.
                    bool bOk = false;

                    IUndoManager objUndo = APEnvironment.ObjectMgr.GetUndoManager(mostub.ProjectHandle);
                    IProgressCallback hostLengthyOp = null;
                    
                    try
                    {
						bool bWithErase = false;
						bool bCopyAsLast = false;
						// Index recalculation is on when the dialog shows differences, and it is
						// switched on below when only selected devices are applied.
						bool bIndexReCalculated = dlg.ShowDifferencesActive;

						if (APEnvironment.Engine.Frame != null)
						{
							APEnvironment.FrameForm.Cursor = Cursors.WaitCursor;
						}

                        hostLengthyOp = APEnvironment.Engine.StartLengthyOperation();
                        //Undo begin
                        objUndo.BeginCompoundAction(this.Name);
						// With no selection, or in differences mode, all scanned devices are
						// applied and leftovers are erased. Otherwise only the selected devices
						// are applied, after UpdateSubdeviceIndex has renumbered them.
						LList<ScannedDevice> devices = dlg.SelectedDevices;
						if (devices == null || dlg.ShowDifferencesActive)
						{
							bWithErase = true;
							devices = dlg.Devices;
						}
						else
						{
							UpdateSubdeviceIndex(devices);
							bIndexReCalculated = true;
						}
						
						// The operation is made non-abortable, and its task count is the number of
						// devices plus their direct subDevices; AddDevices reports each device by
						// name as it goes.
						if(hostLengthyOp != null)
						{
							hostLengthyOp.Abortable = false;
							int taskCount = devices.Count;
							foreach(ScannedDevice dev in devices)
							{
								taskCount += dev.subDevices.Count;
							}
							hostLengthyOp.NextTask(string.Empty, taskCount, string.Empty);
						}

						// A bus position independent scanner turns off erasing. When a selection
						// is applied outside differences mode, new devices are also added with -1
						// as index.
						bool bBusPositionIndependent = false;
                        if (dlg.ScanFactory is IScannerBusPositionIndependent)
                        {
                            bBusPositionIndependent = ((IScannerBusPositionIndependent)dlg.ScanFactory).BusPositionIndependent;
                            if (bBusPositionIndependent)
                            {
                                bWithErase = false;
                                if (dlg.SelectedDevices != null && !dlg.ShowDifferencesActive)
                                {
									bCopyAsLast = true;
                                }
                            }
                        }
                        // Online modification is allowed only while AddDevices and DeleteDevices
                        // run; the finally block ends it even if they throw.
                        APEnvironment.OnlineUIMgr.BeginAllowOnlineModification();
                        try
                        {
                            bOk = AddDevices(mostub.ProjectHandle, mostub.ObjectGuid, dlg.ScanFactory as IDeviceScannerFactory2, devices, hostLengthyOp,
                                bWithErase, bBusPositionIndependent, bCopyAsLast, bIndexReCalculated);
                            // Deleting unlisted devices happens only when all devices were applied
                            // outside differences mode and the dialog's DeleteDevices option is
                            // set.
                            if (!dlg.ShowDifferencesActive && dlg.SelectedDevices == null && dlg.DeleteDevices)
                            {
                                DeleteDevices(mostub, devices);
                            }
                        }
                        finally
                        {
                            APEnvironment.OnlineUIMgr.EndAllowOnlineModification();
                        }
                    }
                    finally
                    {
                        // The compound action is closed first, so that a failure undoes every
                        // change of the scan in one step. The cursor and progress operation are
                        // then reset whatever the outcome.
                        objUndo.EndCompoundAction();
                        if (!bOk)
                        {
                            objUndo.Undo();
                        }
						if (APEnvironment.Engine.Frame != null)
						{
							APEnvironment.FrameForm.Cursor = Cursors.Default;
						}
                        if (hostLengthyOp != null)
						{
                            hostLengthyOp.Finish();
						}
                    }
                }
                // The dialog is disposed after both OK and cancelled runs.
                dlg.Dispose();
            }
        }

		/// <summary>
		/// Depth-first walk that adds every descendant device except slot devices to liDeviceGuids.
		/// The recursion still descends into all children, including slot devices and non-device
		/// objects, so devices nested below them are found too.
		/// </summary>
		internal static void CollectDevices(IMetaObjectStub mos, LList<Guid> liDeviceGuids)
        {
            foreach (Guid sub in mos.SubObjectGuids)
            {
                IMetaObjectStub submos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, sub);
                if (typeof(IDeviceObject).IsAssignableFrom(submos.ObjectType) &&
                    !typeof(ISlotDeviceObject).IsAssignableFrom(submos.ObjectType))
                {
                    liDeviceGuids.Add(sub);
                }
                CollectDevices(submos, liDeviceGuids);
            }
        }

		/// <summary>
		/// Removes from liDeviceGuids the GuidDevice of every scanned device at every depth.
		/// Children are handled before their parent, and GUIDs that are not in the list are
		/// ignored.
		/// </summary>
		internal static void FilterDevices(LList<ScannedDevice> devices, LList<Guid> liDeviceGuids)
		{
			foreach (ScannedDevice device in devices)
            {
                FilterDevices(device.subDevices, liDeviceGuids);
                if (liDeviceGuids.Contains(device.GuidDevice))
                {
                    liDeviceGuids.Remove(device.GuidDevice);
                }
            }
        }

        /// <summary>
        /// Removes every device below the root that no scanned device refers to. GUIDs whose
        /// objects no longer exist are skipped, and failed removals are ignored, so the method
        /// never reports an error.
        /// </summary>
        internal static void DeleteDevices(IMetaObjectStub mosRoot, LList<ScannedDevice> devices)
        {
            LList<Guid> liDeviceGuids = new LList<Guid>();
            //delete all childs except those in device list
            CollectDevices(mosRoot, liDeviceGuids);

            FilterDevices(devices, liDeviceGuids);

            foreach(Guid guid in liDeviceGuids)
            {
                try
                {
                    if (APEnvironment.ObjectMgr.ExistsObject(mosRoot.ProjectHandle, guid))
                    {
                        APEnvironment.ObjectMgr.RemoveObject(mosRoot.ProjectHandle, guid);
                    }
                }
                catch
                {
                }
            }
        }

		/// <summary>
		/// Set device index so that explicit connector devices are scanned correctly
		/// </summary>
		/// <param name="devices"></param>
		internal static void UpdateSubdeviceIndex(LList<ScannedDevice> devices)
		{
			// Devices on explicit connectors are numbered from 0 per connector ID, and all others
			// share one counter starting at 0. Each nested subDevices list is numbered
			// independently by the recursion. Example: [A, B on connector 5, C on connector 5, D]
			// gives A 0, B 0, C 1, D 1.
			int iIndex = 0;
			LDictionary<int, int> dict = new LDictionary<int, int>();
			
			foreach (ScannedDevice device in devices)
			{
				if(device.iExplicitConnectorID > 0)
				{
					if(!dict.ContainsKey(device.iExplicitConnectorID))
						dict[device.iExplicitConnectorID]=0;
					else
						dict[device.iExplicitConnectorID]++;
					device.iIndex = dict[device.iExplicitConnectorID];
				}
				else
				{
					device.iIndex = iIndex++;
				}
				UpdateSubdeviceIndex(device.subDevices);
			}
		}

        #endregion

    }

}
