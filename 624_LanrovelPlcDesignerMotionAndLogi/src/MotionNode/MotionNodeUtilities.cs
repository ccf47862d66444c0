/*
 * Manages soft-motion axis nodes in a PLC device tree. It checks whether a dropped slot module may
 * receive a soft-motion device and plugs it in, and it creates axis reference devices under the
 * controller's "Lanrovel.LanrovelMotion.General" connector and fills in their connection
 * parameters. It keeps those parameters in step when a slave is renamed or placed in slot 2, and
 * it rebuilds an axis-count and address parameter list when a compile event fires. Objects are
 * read through the object manager, and a change is opened with GetObjectToModify and committed
 * with SetObject. GetPlc climbs the tree to the controller device, which anchors every search for
 * the general motion connector. Other code learns of changed axis links through the static
 * OnAxisConnectionChanged event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.AddMotionConnector;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.DevDescCustomItems;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode
{
    internal partial class MotionNodeUtilities
    {
        /// <summary>
        /// Component ID of the object factory that ComponentManager.CreateInstance returns when
        /// InsertAdditionalMotionNode and AddSoftMotionNodeReference build new device objects.
        /// </summary>
        private static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}");

        /// <summary>
        /// Static, so one subscriber list is shared by the whole application; in this code it is
        /// raised only through FireConnectionChangedEvent, which AddSoftMotionNodeReference calls
        /// after it wires up a new axis.
        /// </summary>
        public static event EventHandler<AxisConnectionChangedArgs> OnAxisConnectionChanged;

        /// <summary>
        /// Packs the object GUID, axis name and slave entry into a new AxisConnectionChangedArgs;
        /// the null-conditional invoke makes the call do nothing when no handler is attached.
        /// </summary>
        public static void FireConnectionChangedEvent(object sender, Guid ObjectGuid, string axisName,
                                                      AxisConnectionHelper.SlaveEntry connection)
        {
            // Fire the event for all other plugins or parts of the application
            OnAxisConnectionChanged?.Invoke(sender, new AxisConnectionChangedArgs(ObjectGuid, axisName, connection));
        }

        /// <summary>
        /// Initializes the object, can be called during IProject.Created or IProject.Opened
        /// </summary>
        internal void Init()
        {
        }

#region announce checking of interface needs

        /// <summary>
        /// Classifies all device objects of the primary project into two groups. The two universal
        /// and the two connector axis types count as standard, and the ETC axis type and the two
        /// old motion-drive types count as ETC. The result is 1 when only standard devices exist
        /// and 0 when only ETC devices exist. It is -1 when both or neither are present, and also
        /// when no primary project is open.
        /// </summary>
        public static int CheckForUsedHALComponents()
        {
            var isStandard = false;
            var isEtc = false;
            var prim = APEnvironment.Engine.Projects.PrimaryProject;
            if (prim != null)
            {
                // Works on meta stubs only, so no full device object is loaded just to read its
                // identification.
                Guid[] allObject = SystemInstances.ObjectMgr.GetAllObjects(prim.Handle);
                foreach (var objGuid in allObject)
                {
                    IMetaObjectStub metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(prim.Handle, objGuid);
                    if (typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                    {
                        IDeviceIdentification devIdent = null;
                        // The loop does not break, so if a stub carries several IDeviceProperty
                        // entries, the last one decides the type.
                        foreach (IObjectProperty prop in metaObject.Properties)
                        {
                            if (prop is IDeviceProperty)
                            {
                                devIdent = ((IDeviceProperty)prop).DeviceIdentification;
                            }
                        }
                        if (devIdent != null)
                        {
                            if (devIdent.Type == Common.DEVICE_TYPE_AXIS_UNI ||
                                devIdent.Type == Common.DEVICE_TYPE_AXIS_CONN)
                            {
                                isStandard = true;
                            }
                            else if (devIdent.Type == Common.DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ETC ||
                                     devIdent.Type == Common.DEVICE_TYPE_AXIS_ETC)
                            {
                                isEtc = true;
                            }
                            else if (devIdent.Type == Common.DEVICE_TYPE_AXISENC_UNI ||
                                     devIdent.Type == Common.DEVICE_TYPE_AXISENC_CONN)
                            {
                                isStandard = true;
                            }
                            else if (devIdent.Type == Common.DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ENC)
                            {
                                isEtc = true;
                            }
                        }
                    }
                }
            }
            // Example: one DEVICE_TYPE_AXIS_UNI plus one DEVICE_TYPE_AXIS_ETC sets both flags, so
            // neither branch matches and the result is -1.
            if (isStandard && !isEtc)
            {
                return 1;
            }
            else if (!isStandard & isEtc)
            {
                return 0;
            }

            return -1;
        }

#endregion

        /// <summary>
        /// Rebuilds the parent's motion connector in place. It takes the first connector of the
        /// slot's parent that carries Lanrovel motion custom items, captures its id, host path,
        /// interface, module type and custom data, then removes it through the provider and adds it
        /// again from the captured XML. Nothing happens unless the object is a slot device and that
        /// connector has at least one adapter. Errors are shown through the message service, not
        /// thrown.
        /// </summary>
        public static void RemoveSlot(Guid objectGuidAddiedObject, int nProjectHandle, bool insertWhenPossible,
                                      bool insertMotionReference, string defaultName, out bool MotionReferenceAvailable,
                                      out string MotionReferenceDefaultName)
        {
            // These out values are set before any early return, and the method never assigns them
            // again.
            MotionReferenceAvailable = false;
            MotionReferenceDefaultName = "";

            try
            {
                var aktObject = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuidAddiedObject);

                if (!(aktObject.Object is ISlotDeviceObject))
                    return;

                var parentObj = aktObject.ParentObjectGuid;
                var devObj =
                    SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, parentObj).Object as IDeviceObject;

                // Look for ETC connector since this is where the module was added
                IConnector connectorWhereModuleWasInserted = null;
                // Only the first connector that HasLanrovelMotion accepts is used; any later
                // matching connectors are ignored.
                foreach (IConnector connWhereToMove in devObj.Connectors)
                {
                    if (DevDescCustomItemsLanrovelMotion.HasLanrovelMotion(connWhereToMove))
                    {
                        connectorWhereModuleWasInserted = connWhereToMove;
                        break;
                    }
                }
                // A connector without adapters has nothing plugged into it, so there is nothing to
                // rebuild.
                if (connectorWhereModuleWasInserted == null || connectorWhereModuleWasInserted.Adapters.Count == 0)
                {
                    return;
                }

                var conn = (IConnector13)connectorWhereModuleWasInserted;

                //read, store
                var CustomEntry = "";

                // Every custom item's raw Data is concatenated in order, with no separator, and
                // becomes the body of the Custom element in the rebuilt XML.
                foreach (ICustomItem item in conn.CustomItems)
                {
                    CustomEntry += item.Data;
                }

                // XmlConvert.ToString renders the integer id without culture formatting; the id is
                // wrapped in a doc/value element, which is the form handed to RemoveConnector
                // below.
                string doc = string.Format("<doc><value>{0}</value></doc>", XmlConvert.ToString(connectorWhereModuleWasInserted.ConnectorId));

                XmlDocument elem = new XmlDocument();
                elem.LoadXml(doc);
                IGenericInterfaceExtensionProvider provider = devObj as IGenericInterfaceExtensionProvider;

                // The XML is built before the removal call because every value comes from the
                // connector that is about to disappear.
                string sAddConnectorXML  = CreateConnector(conn.ConnectorId, conn.HostPath, conn.Interface, conn.ModuleType, CustomEntry);


                // Removal must come first; re-adding while the old connector still exists would
                // put two connectors with the same id side by side.
                provider.CallFunction("RemoveConnector", elem);//entfernen

                IGenericInterfaceExtensionProvider provider2 = devObj as IGenericInterfaceExtensionProvider;
                // AddConnector is attempted only when the provider offers it and XML exists. The
                // error message appears only when that attempt returns false, so an unavailable
                // function fails silently. Helper.CONNECTORSTARTID is the id from which the add
                // looks for a free slot.
                if (devObj != null && provider2 != null &&
                    provider2.IsFunctionAvailable("AddConnector") &&
                    sAddConnectorXML != null && !Helper.AddConnector(devObj, sAddConnectorXML, Helper.CONNECTORSTARTID)) //the insert happen at the next possible insert.
                {

                    APEnvironment.MessageService.Error("AddingConnectorFailed", "AddingConnectorFailed");
                }
            }
            catch (Exception ex)
            {
                // Any exception in the sequence, including a failure between removal and
                // re-adding, ends up here as a user message and is not rethrown.
                SystemInstances.Engine.MessageService.Error(
                    $"An error occurs in methode {nameof(MotionNodeUtilities)}.{nameof(RemoveSlot)}\n\nError Message:\n{ex.Message}");
            }
        }

        /// <summary>
        /// Builds the connector XML by plain string concatenation. Values are not escaped, so
        /// sCustomEntry must already be a well-formed XML fragment and stInterface must not contain
        /// quotes. Example: (5, 3, "X", 7, "") yields a Connector element with connectorId="5",
        /// hostpath="3", interface="X", moduleType="7", role="parent", initialStatusFlag="241" and
        /// an empty Custom child padded with spaces.
        /// </summary>
        public static string CreateConnector (int iConnectorId, int iHostPath, string stInterface,
                                              int iModuleType, string sCustomEntry) {

            return  "<Connector connectorId=\"" + iConnectorId + "\" explicit=\"false\" hostpath=\"" + iHostPath + "\" interface=\"" + stInterface
                    + "\" moduleType=\"" + iModuleType + "\" role=\"parent\" initialStatusFlag=\"" + 241 + "\" >\r\n  <Custom> " + sCustomEntry + " </Custom> </Connector>\r\n"; //241=MCM_CONNECTORCAPS_TYPE_PARENT | MCM_CONNECTORCAPS_ROLE_CLASS | MCM_CONNECTORCAPS_FLAG_DISABLE_ALLOWED | MCM_CONNECTORCAPS_FLAG_OBSOLETE
        }

        /// <summary>
        /// set all parameter for mapping with offset (8048 to 8050)
        /// the "reference to param" is not changed (16#8048:00 -> 2:00) in this case response 16#9048:00 
        /// </summary>
        /// <param name="tmpConnector"></param>
        /// <param name="Slot"></param>
        private static void AddOffsetForMappingParameter(IConnector13 tmpConnector, int Slot)
        {
            // Visits i = 8010, 8020, up to 8990, and touches parameter ID i+1 (8011 up to 8991),
            // skipping IDs the connector does not have. A value is changed only when it has
            // exactly one colon, a "16#" prefix and a hex part that parses; anything else is left
            // as it is.
            for (int i=8010; i<9000; i+=10)    
            {
                // The lookup uses i+1, not i, so each group of ten IDs contributes exactly one
                // candidate parameter.
                IParameter parInGuiMapping =  tmpConnector.HostParameterSet.GetParameter(i+1);//Z.B. bei Slot 2 ip 8018
                if (parInGuiMapping != null)
                {
                    var sGuiValue = parInGuiMapping.Value;//16#8048:00
                    var aGuiValue = sGuiValue.Split(':');
                    int iGuiValue;
                    if (aGuiValue.Length == 2 && aGuiValue[0].StartsWith("16#") && Int32.TryParse(aGuiValue[0].Replace("16#", ""), System.Globalization.NumberStyles.HexNumber,CultureInfo.InvariantCulture, out iGuiValue))
                    {
                        // Slot 1 adds 0 and slot 2 adds 0x800. Example for slot 2: "16#6040:00"
                        // gives 0x6040 + 0x800 = 0x6840. Each call adds the offset to the current
                        // value, so calling twice on the same connector shifts it twice.
                        iGuiValue += 0x800 * (Slot - 1);//offset für Slot 1 = 0x800(2048) Slot2 = 0x1000 (4096)
                       
                        // Convert.ToString with base 16 emits no leading zeros and lower-case
                        // digits, so ToUpper restores the upper-case form; the part after the
                        // colon is copied unchanged.
                        parInGuiMapping.Value = "16#" + Convert.ToString(iGuiValue, 16).ToUpper() + ":" + aGuiValue[1];
                    }
                }
            }
        }

        /// <summary>
        /// Runs after a motion device is plugged into a slot numbered above 1. It writes the slot
        /// number into the new axis's connector with module type 65000 and shifts that connector's
        /// mapping parameters, then commits. For slot 2, it also moves a sibling connector axis
        /// whose slot is still "0" to "1". It then updates the first universal axis that points at
        /// the parent with slot "0" and refreshes AxisConnectionHelper.
        /// </summary>
        private static void HandleGenericSubDevices(int nProjectHandle, Guid objectGuidAddiedObject, Guid objectGuidParentObject, int SlotNbr)
        {
            bool ParamsChanged = false;
            // Opened for modification; the SetObject call further down commits it, and
            // ParamsChanged tells the object manager whether anything actually changed.
            var objAddedObject = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuidAddiedObject);
            if (objAddedObject.Object is IDeviceObject && ((IDeviceObject)objAddedObject.Object).DeviceIdentification.Type == Common.DEVICE_TYPE_AXIS_CONN || ((IDeviceObject)objAddedObject.Object).DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_CONN)
            {
                IDeviceObject objDevice = (IDeviceObject)objAddedObject.Object;
                if (objDevice.Connectors.Count >= 1)
                {
                    foreach (IConnector13 tmpConnector in objDevice.Connectors)
                    {
                        // Only the first connector with module type 65000 is handled; the break
                        // stops the search after it.
                        if (tmpConnector.ModuleType == 65000)
                        {
                            if (tmpConnector.HostParameterSet.Contains(Common.PAR_ID_SLAVE_SLOT))
                            {
                                tmpConnector.HostParameterSet.GetParameter(Common.PAR_ID_SLAVE_SLOT).Value = SlotNbr.ToString();
                                ParamsChanged = true;
                            }
                            // The mapping offset is applied even when the slave-slot parameter is
                            // missing, because this call sits outside the Contains check.
                            AddOffsetForMappingParameter(tmpConnector,SlotNbr);//set Offset
                            break;
                        }
                    }
                }
            }
            // Commits the added axis before any sibling is opened, so only one object is held for
            // modification at a time.
            SystemInstances.ObjectMgr.SetObject(objAddedObject, ParamsChanged, null);//set slot-num on (ETC Slot) Axis

            if (SlotNbr == 2) // ggf in Slot1->2 konvertieren !!!
            {
                // Siblings are found through the parent's meta stub, which lists sub-object GUIDs
                // without loading them.
                var plcObj = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuidParentObject); // Parent object
                //search first axis in Slot 1
                foreach (Guid actGuid in plcObj.SubObjectGuids)
                {
                    // The axis just handled above is skipped so that its new slot value is not
                    // touched again.
                    if (objectGuidAddiedObject != actGuid)
                    {
                        var device2 = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, actGuid);
                        if (device2 != null)
                        {
                            if (typeof(IDeviceObject).IsAssignableFrom(device2.ObjectType))
                            {
                                IDeviceIdentification ident = null;
                                // Unlike CheckForUsedHALComponents, this takes the first
                                // IDeviceProperty and breaks.
                                foreach (IObjectProperty prop in device2.Properties)
                                {
                                    if (prop is IDeviceProperty)
                                    {
                                        ident = ((IDeviceProperty)prop).DeviceIdentification;
                                        break;
                                    }
                                }
                                if (ident != null)
                                {
                                    if (ident.Type == Common.DEVICE_TYPE_AXIS_CONN)
                                    {
                                        objAddedObject =
                                            SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, actGuid);
                                        if (objAddedObject.Object is IDeviceObject && ((IDeviceObject)objAddedObject.Object).DeviceIdentification.Type == Common.DEVICE_TYPE_AXIS_CONN || ((IDeviceObject)objAddedObject.Object).DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_CONN)
                                        {
                                            IDeviceObject objDevice = (IDeviceObject)objAddedObject.Object;
                                            if (objDevice.Connectors.Count >= 1)
                                            {
                                                foreach (IConnector13 tmpConnector in objDevice.Connectors)
                                                {
                                                    if (tmpConnector.ModuleType == 65000)
                                                    {
                                                        // Only a sibling whose slot parameter exists and
                                                        // still reads "0" is renumbered; any other value
                                                        // ends the search on that connector without a
                                                        // change.
                                                        if (!tmpConnector.HostParameterSet.Contains(Common.PAR_ID_SLAVE_SLOT))
                                                            break;
                                                        var parSlave = tmpConnector.HostParameterSet.GetParameter(Common.PAR_ID_SLAVE_SLOT);
                                                        if (parSlave.Value != "0")
                                                            break;

                                                        //already tested, the value has to change, visible update
                                                        parSlave.Value = "1";
                                                        ParamsChanged = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        // Committed for every sibling of type AXIS_CONN that was
                                        // opened, changed or not, so none stays open for
                                        // modification.
                                        SystemInstances.ObjectMgr.SetObject(objAddedObject, ParamsChanged, null);
                                        if (ParamsChanged)
                                        {
                                            // The controller is searched from the parent object,
                                            // because universal axes hang under the controller's
                                            // general motion connector, not under the slot's
                                            // parent.
                                            var tmpPLC = GetPlc(nProjectHandle, objectGuidParentObject);
                                            foreach (Guid tmpSub in tmpPLC.MetaObject.SubObjectGuids)
                                            {
                                                var tmpObj = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, tmpSub);
                                                // Both sides are lower-cased, so the interface name
                                                // matches regardless of case.
                                                if (tmpObj.Object is IConnector && ((IConnector)tmpObj.Object).Interface.ToLower() == "Lanrovel.LanrovelMotion.General".ToLower())
                                                {
                                                    foreach (Guid tmpDev in tmpObj.SubObjectGuids)
                                                    {
                                                        var tmpObj2 = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, tmpDev);
                                                        if (tmpObj2.Object is IDeviceObject && ((IDeviceObject)tmpObj2.Object).DeviceIdentification.Type == Common.DEVICE_TYPE_AXIS_UNI)
                                                        {
                                                            foreach (IConnector tmpConn in ((IDeviceObject)tmpObj2.Object).Connectors)
                                                            {
                                                                if (tmpConn.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                                                                {
                                                                    var parMappingSlave = tmpConn.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                                                                    var parMappingSlaveNbr = tmpConn.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                                                                    // The connected-slave value is stored in quotes (for
                                                                    // example 'Drive1'), so the quotes are stripped
                                                                    // before comparing with the parent's name. Only
                                                                    // links still pointing at slot "0" qualify.
                                                                    if (parMappingSlave != null && parMappingSlaveNbr != null && parMappingSlave.Value.Replace("'", "") == plcObj.Name && parMappingSlaveNbr.Value == "0") //z.B. '_plc_1000_Axis1'
                                                                    {
                                                                        // The universal axis is reopened for modification
                                                                        // through its own device object, since tmpConn came
                                                                        // from a read-only copy.
                                                                        objAddedObject = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, ((IObject)tmpConn.GetDeviceObject()).MetaObject.ObjectGuid);
                                                                        foreach (IConnector tmpConn2 in ((IDeviceObject)objAddedObject.Object).Connectors)
                                                                        {
                                                                            if (tmpConn2.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                                                                            {
                                                                                parMappingSlaveNbr = tmpConn2.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                                                                                // Sets the link to slot 1, matching the sibling axis
                                                                                // renumbered from "0" to "1" above.
                                                                                parMappingSlaveNbr.Value = "1";
                                                                                SystemInstances.ObjectMgr.SetObject(objAddedObject, true, null);
                                                                                AxisConnectionHelper.Refresh();
                                                                                // Returns after the first universal axis is updated
                                                                                // and refreshed, so any further axes that match keep
                                                                                // their old slot value.
                                                                                return;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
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
        /// Checks the objects dropped onto the device tree inside the current project. If it contains a ISlotDeviceObject
        /// this function will also add a possible ENC node of this device without showing any user message
        /// </summary>
        /// <param name="objectGuidAddiedObject">Object GUID that should be checked for ENC node inserting</param>
        /// <param name="nProjectHandle">Current project handle</param>
        /// <param name="insertWhenPossible">if true, the SLOT module will be inserted when supported if not only check</param>
        /// <returns>the possible/alllowed possibility to insert a SLOT module or notPossible when not possible</returns>
        public static MotionNodeUtilities.CheckAddSoftMotionNodeResult CheckAndAddSoftMotionNode(Guid objectGuidAddiedObject,
            int nProjectHandle, bool insertWhenPossible, bool insertMotionReference, string defaultName, out bool MotionReferenceAvailable,
            out string MotionReferenceDefaultName)
        {
            // Convenience overload for callers that do not need the list of extra devices; the
            // list is computed and then discarded.
            SoftMotionConnectorToInsert[] AdditionalInsertion = null;
            return CheckAndAddSoftMotionNode(objectGuidAddiedObject, nProjectHandle, insertWhenPossible, insertMotionReference, defaultName, out MotionReferenceAvailable,
                out MotionReferenceDefaultName, out AdditionalInsertion);
        }

        /// <summary>
        /// Checks the objects dropped onto the device tree inside the current project. If it contains a ISlotDeviceObject
        /// this function will also add a possible ENC node of this device without showing any user message
        /// </summary>
        /// <param name="objectGuidAddiedObject">Object GUID that should be checked for ENC node inserting</param>
        /// <param name="nProjectHandle">Current project handle</param>
        /// <param name="insertWhenPossible">if true, the SLOT module will be inserted when supported if not only check</param>
        /// <returns>the possible/alllowed possibility to insert a SLOT module or notPossible when not possible</returns>
        public static MotionNodeUtilities.CheckAddSoftMotionNodeResult CheckAndAddSoftMotionNode(Guid objectGuidAddiedObject,
            int nProjectHandle, bool insertWhenPossible, bool insertMotionReference, string defaultName, out bool MotionReferenceAvailable,
            out string MotionReferenceDefaultName, out SoftMotionConnectorToInsert[] AdditionalInsertion)
        {
            // Decides whether a soft-motion device may go into a freshly dropped slot module and
            // plugs it in when insertWhenPossible is set. The module must be empty, sit in the
            // first adapter of a Lanrovel motion connector, and offer the motion interface as its
            // first possible interface. The module's position in that adapter selects the default
            // slave or reference device. Any exception is reported and leaves the result reached
            // so far.
            CheckAddSoftMotionNodeResult res = CheckAddSoftMotionNodeResult.notPossible;
            MotionReferenceAvailable = false;
            MotionReferenceDefaultName = "";
            // An empty array rather than null, so callers can iterate the out value even after an
            // early return.
            AdditionalInsertion = new SoftMotionConnectorToInsert[0];
            try
            {
                var addedNode = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuidAddiedObject);
                var slotDevice = addedNode.Object as ISlotDeviceObject; // Is the dropped object Slot capable?
                if (slotDevice == null)
                    return res;
                // A slot that already holds a device is not filled a second time.
                if (slotDevice.GetDeviceObject() != null) // Is there a device object assigned already?
                    return res;

                var parentObj = addedNode.ParentObjectGuid;
                var devObj =
                    SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, parentObj).Object as IDeviceObject;
                // Get the parent of our dropped object

                // Look for ETC connector since this is where the module can be added
                IConnector connectorWhereModuleCanbeInserted = null;
                foreach (IConnector13 connWhereToMove in devObj.Connectors)
                {
                    if (DevDescCustomItemsLanrovelMotion.HasLanrovelMotion(connWhereToMove))
                    {
                        // Check connectors child objects, if child == dropped, than we found the correct connector to insert a module
                        if (connWhereToMove.Adapters.Count > 0)
                        {
                            // Only the first adapter is searched; the dropped GUID must appear
                            // among its modules for the connector to qualify.
                            foreach (var connectorItem in connWhereToMove.Adapters[0].Modules)
                            {
                                if (connectorItem == objectGuidAddiedObject)
                                {
                                    connectorWhereModuleCanbeInserted = connWhereToMove;
                                    break;
                                }
                            }

                            // Stops at the first connector that holds the dropped module.
                            if (connectorWhereModuleCanbeInserted != null)
                            {
                                break;
                            }
                        }
                    }
                }
                if (connectorWhereModuleCanbeInserted == null || connectorWhereModuleCanbeInserted.Adapters.Count == 0)
                {
                    return res;
                }

                var lanrovelMotionDataItems = new DevDescCustomItemsLanrovelMotion(connectorWhereModuleCanbeInserted);
                lanrovelMotionDataItems.ReadLanrovelMotionDataItem();
                // ReadLanrovelMotionDataItem is called before the interface name is checked; a
                // null name means the connector defines no motion data, and the result stays
                // notPossible.
                if (lanrovelMotionDataItems.MotionConnectorInterfaceName == null)
                {
                    return res;
                }
                lanrovelMotionDataItems.HandleMotionReferenceForCompatibility();
                var combinedInterfaces = slotDevice.GetPossibleInterfacesForPlug();  // Check supported interface of the modul
                // Only the first entry of the module's plug interfaces is compared; a mismatch
                // returns notPossible. An empty list would throw and be reported by the catch
                // block.
                if (combinedInterfaces[0].CompareTo(lanrovelMotionDataItems.MotionConnectorInterfaceName) != 0)
                    return res;

                // Get device of ETC plugged if any
                IDeviceObject12 host = ((IConnector3)connectorWhereModuleCanbeInserted).GetHost() as IDeviceObject12;

                IDevDescCustomItemsPlc devDesc;
                var supportFAST = false;
                // The host stub of the dropped node leads to the PLC device whose description
                // tells whether FAST motion is supported; with no stub, supportFAST stays false.
                var stub = APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(nProjectHandle, addedNode.ObjectGuid);
                if (stub != null)
                {
                    var dev = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, stub.ObjectGuid).Object as IDeviceObject;
                    devDesc = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(dev);
                    supportFAST = devDesc.SupportFASTMotion;
                }
                // forbidden survives only if no module position matches in the loop below; a match
                // overwrites it with allowed or inserted.
                if (!supportFAST)
                    res = CheckAddSoftMotionNodeResult.forbidden;


                //if there is more then 1 option 
                AdditionalInsertion = lanrovelMotionDataItems.AdditionalDevicesToAdd(host.DeviceIdentificationNoSimulation.Type);

                //read type depending on device
                var Slave = lanrovelMotionDataItems.GetDefaultSoftMotionDevices(host.DeviceIdentificationNoSimulation.Type);
                // Both default lists depend on the host device type, with simulation ignored.
                var MotionReference = lanrovelMotionDataItems.GetDefaultRefSoftMotionDevices(host.DeviceIdentificationNoSimulation.Type);
                // The first reference entry's default name is reported even when this call inserts
                // a slave rather than a reference.
                if (MotionReference.GetLength(0) != 0)
                {
                    MotionReferenceAvailable = true;
                    MotionReferenceDefaultName = MotionReference[0].DefaultInstanceName;
                }
                // i is the position of each module in the first adapter. Example: modules [A, B,
                // dropped] give i = 2 for the dropped one, which then needs Slave.Length of at
                // least 3; otherwise the result stays as it was.
                var i = 0;
                foreach (var addedItem in connectorWhereModuleCanbeInserted.Adapters[0].Modules)
                {
                    if (addedItem == objectGuidAddiedObject && i < Slave.Length)
                    {
                        if (insertWhenPossible)
                        {
                            // The connector's host serves as the naming scope for
                            // CreateUniqueObjectName.
                            var parent = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle,
                                ((IObject)((IConnector3)connectorWhereModuleCanbeInserted).GetHost()).MetaObject.ObjectGuid);
                            SoftMotionDeviceIdentification toInsert = null;
                            if (insertMotionReference)
                            {
                                toInsert = MotionReference[i];
                            }
                            else
                            {
                                toInsert = Slave[i];
                            }
                            var defaultNameGiven = defaultName;
                            // A null or empty caller name falls back to the device's default
                            // instance name, and a null default falls back to "unknown".
                            if ((defaultName == null) || (defaultName == ""))
                            {
                                defaultNameGiven = toInsert.DefaultInstanceName;
                            }
                            if (defaultNameGiven == null)
                            {
                                defaultNameGiven = "unknown";
                            }

                            var instanceName = APEnvironment.LanrovelUtilities.CreateUniqueObjectName(nProjectHandle, defaultNameGiven, parent);

                            ((IDeviceObject8)devObj).PlugDevice(addedNode.ObjectGuid, toInsert, instanceName);

                            // Slots above 1 need the slot number and mapping offsets written into
                            // the new axis, which HandleGenericSubDevices does after the device is
                            // plugged in.
                            if (lanrovelMotionDataItems.SlotNbr > 1)
                            {
                                HandleGenericSubDevices(nProjectHandle, objectGuidAddiedObject, addedNode.ParentObjectGuid, lanrovelMotionDataItems.SlotNbr);

                            }
                            res = CheckAddSoftMotionNodeResult.inserted;
                        }
                        else
                        {
                            res = CheckAddSoftMotionNodeResult.allowed;
                        }
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(
                    $"An error occurs in methode {nameof(MotionNodeUtilities)}.{nameof(CheckAndAddSoftMotionNode)}\n\nError Message:\n{ex.Message}");
            }

            return res;
        }

        /// <summary>
        /// notPossible means the drop does not qualify, allowed means it qualifies but nothing was
        /// inserted, forbidden means the host lacks FAST motion support, and inserted means a
        /// device was plugged in.
        /// </summary>
        public enum CheckAddSoftMotionNodeResult { notPossible, allowed, forbidden, inserted };

        /// <summary>
        /// Immutable payload of OnAxisConnectionChanged; all three values are fixed in the
        /// constructor and exposed through get-only properties.
        /// </summary>
        internal class AxisConnectionChangedArgs : EventArgs
        {
            public AxisConnectionChangedArgs(Guid objectGuid, string axisName,
                                             AxisConnectionHelper.SlaveEntry connection)
            {
                ObjectGuid = objectGuid;
                AxisName = axisName;
                Connection = connection;
            }

            public Guid ObjectGuid { get; }

            public string AxisName { get; }

            public AxisConnectionHelper.SlaveEntry Connection { get; }
        }

        /// <summary>
        /// Returns the application guid for given object guid.
        /// </summary>
        /// <param name="guidObject"></param>
        /// <returns></returns>
        public static Guid GetApplicationGuid(int nProjectHandle, Guid guidObject)
        {
            // Finds the nearest object at or above guidObject that implements IApplicationObject,
            // or Guid.Empty when none exists.
            return GetParentObjectOfType(nProjectHandle, guidObject, typeof(IApplicationObject));
        }

        /// <summary>
        /// Returns the guid for given type top to bottom of in the device tree
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="guidObject"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Guid GetParentObjectOfType(int nProjectHandle, Guid guidObject, Type t)
        {
            // The start object is tested first, so an object that already has type t returns its
            // own GUID. Each step moves to the parent stub until the type matches or the root (an
            // empty parent GUID) is reached, which returns Guid.Empty.
            if (guidObject == Guid.Empty)
                return Guid.Empty;

            var meta = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
            while (!t.IsAssignableFrom(meta.ObjectType))
            {
                if (meta.ParentObjectGuid == Guid.Empty)
                    return Guid.Empty;

                // Uses the stub's own project handle for each step up.
                meta = APEnvironment.ObjectMgr.GetMetaObjectStub(meta.ProjectHandle, meta.ParentObjectGuid);
            }

            return meta.ObjectGuid;
        }

        /// <summary>
        /// Compile checker and event handling to update on compilation process
        /// </summary>
        /// <param name="e"></param>
        public static void GenerateReferenceParameter(CompileEventArgs e)
        {
            // On a compile event for an application, this finds the device that owns the
            // application and collects its universal drive names. For each
            // "Lanrovel.LanrovelMotion.General" connector under that device, it rewrites the axis
            // list parameters when they differ. Events without an application GUID are ignored.
            if (e.ApplicationGuid != Guid.Empty)
            {
                // The handle always comes from the primary project, not from the event.
                var prjHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                var appObj = SystemInstances.ObjectMgr.GetObjectToRead(prjHandle, e.ApplicationGuid);
                if (appObj == null)
                    return;
                if (!(appObj.Object is IApplicationObject4 apoImp))
                    return;
                var devObj = SystemInstances.ObjectMgr.GetObjectToRead(prjHandle, apoImp.DeviceGuid);
                if (devObj == null)
                    return;

                // The expected list holds the names CollectUniversalDrives returns for the two
                // universal axis types.
                var AxisNameArray = CollectUniversalDrives(devObj.Object as IDeviceObject, new List<int>() { Common.DEVICE_TYPE_AXIS_UNI, Common.DEVICE_TYPE_AXISENC_UNI });

                foreach (var subGuid in devObj.SubObjectGuids)
                {
                    var metaObj = SystemInstances.ObjectMgr.GetObjectToRead(prjHandle, subGuid);
                    if (metaObj.Object is IConnector && ((IConnector)metaObj.Object).Interface.ToLower() == "Lanrovel.LanrovelMotion.General".ToLower())
                    {
                        // First a read-only check; only when it reports a difference is the
                        // connector opened for modification and rewritten. This avoids committing
                        // objects on every compile.
                        if (CheckParameterChanges(metaObj.Object as IConnector, AxisNameArray, true) == true)
                        {
                            var tmpObj = SystemInstances.ObjectMgr.GetObjectToModify(prjHandle, subGuid);
                            CheckParameterChanges(tmpObj.Object as IConnector, AxisNameArray, false);
                            SystemInstances.ObjectMgr.SetObject(tmpObj, true, null);
                            // After the connector, the owning device is also opened and committed
                            // with the changed flag set.
                            tmpObj = SystemInstances.ObjectMgr.GetObjectToModify(prjHandle, apoImp.DeviceGuid);
                            SystemInstances.ObjectMgr.SetObject(tmpObj, true, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The parameter with ID 2147483696 holds the axis count, and the IDs after it (+1 up to
        /// +count) hold "ADR(name)" entries. With onlyCheck the method reports a mismatch and
        /// changes nothing; otherwise it rewrites the whole list. In write mode the return value
        /// reflects only whether the count differed.
        /// </summary>
        private static bool CheckParameterChanges(IConnector connector, List<string> AxisNames, bool onlyCheck)
        {
            var existingCount = 0;
            var blnReturn = false;
            if (connector.HostParameterSet.Contains(2147483696))
                existingCount = Convert.ToInt16(connector.HostParameterSet.GetParameter(2147483696).Value);

            // A count mismatch alone is enough to report a change, so the check mode returns right
            // away in that case.
            if (existingCount != AxisNames.Count)
                blnReturn = true;

            if (onlyCheck)
            {
                if (blnReturn)
                    return blnReturn;

                // Works on a copy so that matched names can be removed without touching the
                // caller's list.
                var cmp = new List<string>(AxisNames);
                for (var i = 1; i <= existingCount; i++)
                {
                    var val = connector.HostParameterSet.GetParameter(2147483696 + i).Value;
                    // Entries not in ADR(...) form are skipped and neither match nor reject.
                    if (val.StartsWith("ADR(") && val.EndsWith(")"))
                    {
                        // Strips the "ADR(" prefix and the ")" suffix: "ADR(Axis1)" has length 10,
                        // so Substring(4, 5) gives "Axis1". A name absent from the copy means the
                        // list differs.
                        val = val.Substring(4, val.Length - 5);
                        if (cmp.Contains(val))
                            cmp.Remove(val);
                        else
                            return true;
                    }
                }
                // With matching counts, one leftover expected name is tolerated; two or more
                // report a change.
                if (cmp.Count > 1) // 1 if Target eingehaengt
                    return true;
            }
            else
            {
                // All old entries are removed by the old count first, so a shrinking list leaves
                // nothing stale. Example: old count 3 and two new names remove three entries and
                // add back two.
                for (var i = 1; i <= existingCount; i++)
                {
                    connector.HostParameterSet.RemoveParameter(2147483696 + i);
                }
                for (var i = 1; i <= AxisNames.Count; i++)
                {
                    var SlaveInterfaceGuid = 2147483696 + i;
                    // Also removes an entry beyond the old count that may still exist, so
                    // AddParameter does not meet an existing ID.
                    if (connector.HostParameterSet.Contains(SlaveInterfaceGuid))
                    {
                        connector.HostParameterSet.RemoveParameter(SlaveInterfaceGuid);
                    }
                    // Each entry is named after its axis, read-only in both directions, typed as a
                    // pointer to byte, and holds the axis address expression.
                    connector.HostParameterSet.AddParameter(2147483696 + i, AxisNames[i - 1], AccessRight.Read,
                        AccessRight.Read, ChannelType.None, "std:POINTER TO BYTE");
                    connector.HostParameterSet.GetParameter(2147483696 + i).Value = "ADR(" + AxisNames[i - 1] + ")";
                }
                // The count parameter is created on first use; its value is written afterwards in
                // every case.
                if (!connector.HostParameterSet.Contains(2147483696))
                {
                    connector.HostParameterSet.AddParameter(2147483696, "AxisCount", AccessRight.Read, AccessRight.Read,
                        ChannelType.None, "std:INT");

                }
                connector.HostParameterSet.GetParameter(2147483696).Value = AxisNames.Count.ToString();
            }
            return blnReturn;
        }

        /// <summary>
        /// Climbs from guidObject through its parents to the first device whose identification type
        /// is 0x1000 or 0x1001 and returns that device read-only. Non-device objects and other
        /// device types are passed over. The root's empty parent GUID ends the climb with null, and
        /// any exception also yields null.
        /// </summary>
        public static IDeviceObject GetPlc(int projectHandle, Guid guidObject)
        {
            if (guidObject == Guid.Empty)
                return null;
            try
            {
                var currentMeta = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, guidObject);
                if (!typeof(IDeviceObject).IsAssignableFrom(currentMeta.ObjectType))
                    return GetPlc(projectHandle, currentMeta.ParentObjectGuid);
                var ident = default(IDeviceIdentification);
                // The last IDeviceProperty in the stub decides the identification, since the loop
                // does not break.
                foreach (var prop in currentMeta.Properties)
                {
                    if (prop is IDeviceProperty)
                        ident = ((IDeviceProperty)prop).DeviceIdentification;
                }
                if (ident != null)
                {
                    if (ident.Type == 0x1000 || ident.Type == 0x1001)
                        return
                            SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guidObject).Object as
                                IDeviceObject;
                }
                return GetPlc(projectHandle, currentMeta.ParentObjectGuid);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the extra devices that CheckAndAddSoftMotionNode reports through
        /// AdditionalInsertion. A slot node is replaced by its parent device. Each entry is created
        /// once, for the first parent-role connector whose id and module type match. Entries with
        /// no such connector are skipped without notice.
        /// </summary>
        public static void InsertAdditionalMotionNode(Guid objectGuidAddiedObject,
                                          int nProjectHandle, SoftMotionConnectorToInsert[] AdditionalInsertion)
        {
            var addedNode = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuidAddiedObject);
            var deviceToModify = addedNode;
            if (addedNode.Object is ISlotDeviceObject)
            {
                deviceToModify = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, addedNode.ParentObjectGuid);
            }
            var dev = deviceToModify.Object as IDeviceObject;

            foreach (var toInsert in AdditionalInsertion)
            {
                foreach (IConnector13 tmpConn in dev.Connectors)
                {
                    if (tmpConn.ConnectorId == toInsert.ConnectorId && tmpConn.ModuleType == toInsert.Moduletype && tmpConn.ConnectorRole == ConnectorRole.Parent)
                    {
                        string name = toInsert.DefaultInstanceName;
                        // Connector axis types are named after the owning device. Example: a
                        // device named "Drive1" gives "Drive1_Enc_Conn" for
                        // DEVICE_TYPE_AXISENC_CONN and "Drive1_Conn" for DEVICE_TYPE_AXIS_CONN;
                        // other types keep their default name.
                        if (toInsert.DevIdent.Type == Common.DEVICE_TYPE_AXISENC_CONN)
                        {
                            name = deviceToModify.Name + "_Enc_Conn";
                        }
                        else if (toInsert.DevIdent.Type == Common.DEVICE_TYPE_AXIS_CONN)
                        {
                            name = deviceToModify.Name + "_Conn";
                        }
                        var Fact = ComponentManager.Singleton.CreateInstance<IObjectFactory>(GUID_DEVICEOBJECTFACTORY);
                        // The factory receives the device type as text, then the id and the
                        // version, in that order.
                        var newDevice = (IDeviceObject)Fact.Create(new[] { toInsert.Type.ToString(), toInsert.Id, toInsert.Version });
                        // The connector's host serves as the naming scope for
                        // CreateUniqueObjectName, while the new object itself is added under dev.
                        var parent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle,
                            ((IObject)tmpConn.GetHost()).MetaObject.ObjectGuid);
                        var instanceName = APEnvironment.LanrovelUtilities.CreateUniqueObjectName(nProjectHandle, name, parent);
                        // Added with a fresh GUID and index -1; the returned GUID is what the
                        // factory's ObjectCreated call needs next.
                        var newDeviceGuid = APEnvironment.ObjectMgr.AddObject(dev.MetaObject.ProjectHandle,
                            dev.MetaObject.ObjectGuid, Guid.NewGuid(), newDevice, instanceName, -1);
                        Fact.ObjectCreated(dev.MetaObject.ProjectHandle, newDeviceGuid);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks the objects dropped onto the device tree inside the current project. If it contains a ISlotDeviceObject
        /// this function will also add a possible ENC node of this device without showing any user message
        /// </summary>
        /// <param name="objectGuidAddiedObject">Object GUID that should be checked for ENC node inserting</param>
        /// <param name="nProjectHandle">Current project handle</param>
        /// <param name="insertWhenPossible">if true, the SLOT module will be inserted when supported if not only check</param>
        /// <returns>the possible/alllowed possibility to insert a SLOT module or notPossible when not possible</returns>
        public static MotionNodeUtilities.CheckAddSoftMotionNodeResult AddSoftMotionNodeReference(Guid objectGuidAddiedObject,
            int nProjectHandle, bool insertWhenPossible, string defaultName)
        {
            // Creates a universal axis reference for a dropped connector axis and links it to the
            // slave. The owning slave, its matching motion connector and the new axis's host
            // connector with module type 65000 are located first, followed by the PLC and its
            // parent-role general motion connector. Defaults for the new axis come from InsertAxis
            // in the MotionAdapter custom items. With insertWhenPossible the axis is created, its
            // connection parameters are filled, and the change event fires. The result stays
            // notPossible if any of these objects is missing.
            CheckAddSoftMotionNodeResult res = CheckAddSoftMotionNodeResult.notPossible;

            try
            {
                var addedNode = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuidAddiedObject);
                var aktObject = addedNode;
                // A dropped slot node is replaced by its parent device, whose connectors are
                // searched next.
                if (addedNode.Object is ISlotDeviceObject)
                {
                    aktObject = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, addedNode.ParentObjectGuid);
                }
                var devObj = aktObject.Object as IDeviceObject;
                // Get the parent of our dropped object

                // Look for ETC connector since this is where the module can be added
                IConnector connectorWhereModuleCanbeInserted = null;
                foreach (IConnector connWhereToMove in devObj.Connectors)
                {
                    // Only connectors of these three module types can host the reference.
                    if (connWhereToMove.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_SLAVE_NEW || connWhereToMove.ModuleType == Common.CONNECTOR_ID_MOTION_SLICE_ENC || connWhereToMove.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_SLAVE_OLD)
                    {
                        // Check connectors child objects, if child == dropped, than we found the correct connector to insert a module
                        if (connWhereToMove.ConnectorRole == ConnectorRole.Parent && connWhereToMove.Adapters.Count > 0)
                        {
                            foreach (var connectorItem in connWhereToMove.Adapters[0].Modules)
                            {
                                if (connectorItem == objectGuidAddiedObject)
                                {
                                    connectorWhereModuleCanbeInserted = connWhereToMove;
                                    break;
                                }
                            }

                            if (connectorWhereModuleCanbeInserted != null)
                            {
                                break;
                            }
                        }
                    }
                }
                if (connectorWhereModuleCanbeInserted == null)
                {
                    return res;
                }

                IConnector hostConnector = null;
                // The host connector must belong to the dropped object itself, found among the
                // device's children.
                foreach (var childObject in aktObject.SubObjectGuids)
                {
                    if (childObject == objectGuidAddiedObject)
                    {
                        var tmpObj = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, childObject);
                        if (tmpObj.Object is IDeviceObject && ((IDeviceObject)tmpObj.Object).DeviceIdentification.Type == Common.DEVICE_TYPE_AXIS_CONN || ((IDeviceObject)tmpObj.Object).DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_CONN)
                        {
                            IDeviceObject objDevice = (IDeviceObject)tmpObj.Object;
                            if (objDevice.Connectors.Count >= 1)
                            {
                                foreach (IConnector13 tmpConnector in objDevice.Connectors)
                                {
                                    if (tmpConnector.ModuleType == 65000)
                                    {
                                        hostConnector = tmpConnector;
                                        break;
                                    }
                                }
                            }
                        }
                        if (hostConnector != null)
                            break;
                    }
                }
                if (hostConnector == null)
                {
                    return res;
                }

                // The PLC is searched from the dropped node's parent; without a PLC no axis can be
                // added.
                var plc = GetPlc(nProjectHandle, addedNode.ParentObjectGuid);
                if (plc == null)
                    return res;

                var plcMeta = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, plc.MetaObject.ObjectGuid);
                if (plcMeta == null)
                    return res;

                IExplicitConnector connectorGeneral = null;
                foreach (var subIt in plcMeta.SubObjectGuids)
                {
                    var tmpObj = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, subIt);
                    if (tmpObj.Object is IExplicitConnector)
                    {
                        var tmpConn = tmpObj.Object as IExplicitConnector;
                        // The new axis goes under the first parent-role general motion connector
                        // of the PLC.
                        if (tmpConn.Interface.ToLower() == "Lanrovel.LanrovelMotion.General".ToLower() && tmpConn.ConnectorRole == ConnectorRole.Parent) //General-Connector 16.0.0.0
                        {
                            connectorGeneral = tmpObj.Object as IExplicitConnector;
                            break;
                        }
                    }
                }
                if (connectorGeneral == null)
                {
                    return res;
                }

                //read, store
                var SlaveNbr = 0;
                // A missing slot parameter leaves the slave number at 0, which is then written
                // into the new axis link.
                var Slot = hostConnector.HostParameterSet.GetParameter(Common.PAR_ID_SLAVE_SLOT);
                if (Slot != null)
                    SlaveNbr = Convert.ToInt16(Slot.Value);

                // Fallback device identity and name, used when no InsertAxis element supplies the
                // attribute.
                var SliceID = "1028 0100";
                var SliceType = "33601";
                var SliceVersion = "4.0.0.0";
                var SliceName = "RealAxis";

                // Every MotionAdapter item is read, and InsertAxis attributes found later
                // overwrite earlier ones.
                foreach (ICustomItem Node in (hostConnector as IConnector13).CustomItems)
                {
                    if (Node.Name == "MotionAdapter")
                    {
                        XmlTextReader Reader = new XmlTextReader(new StringReader(Node.Data));

                        var Fertig = false;
                        string Wert = "";
                        // Reading stops at the closing MotionAdapter element or at the end of the
                        // data, whichever comes first.
                        while (!Fertig && Reader.Read())
                        {
                            switch (Reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    if (Reader.Name == "InsertAxis")
                                    {
                                        Wert = Reader.GetAttribute("name");
                                        if (Wert != null)
                                            SliceName = Wert;

                                        Wert = Reader.GetAttribute("deviceType");
                                        if (Wert != null)
                                            SliceType = Wert;

                                        Wert = Reader.GetAttribute("deviceId");
                                        if (Wert != null)
                                            SliceID = Wert;

                                        Wert = Reader.GetAttribute("version");
                                        if (Wert != null)
                                            SliceVersion = Wert;
                                    }
                                    break;

                                case XmlNodeType.EndElement:
                                    if (Reader.Name == "MotionAdapter")
                                    {
                                        Fertig = true;
                                    }
                                    break;
                            }
                        }
                        Reader.Close();
                    }
                }

                // A non-empty caller name overrides both the fallback and the InsertAxis name.
                if (defaultName != null && defaultName != "")
                    SliceName = defaultName;

                // allowed is the result whenever all objects were found, even if nothing is
                // inserted.
                res = CheckAddSoftMotionNodeResult.allowed;
                if (insertWhenPossible)
                { // Name with unique numbering
                    var Fact = ComponentManager.Singleton.CreateInstance<IObjectFactory>(GUID_DEVICEOBJECTFACTORY);
                    var newAxis = (IDeviceObject)Fact.Create(new[] { SliceType, SliceID, SliceVersion });
                    var parent = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, plc.MetaObject.ObjectGuid);
                    var instanceName =
                        APEnvironment.LanrovelUtilities.CreateUniqueObjectName(nProjectHandle, SliceName, parent);
                    // Added under the general connector with a fresh GUID and index -1, and named
                    // uniquely within the PLC.
                    var newAxisGuid = SystemInstances.ObjectMgr.AddObject(plc.MetaObject.ProjectHandle,
                        connectorGeneral.MetaObject.ObjectGuid, Guid.NewGuid(), newAxis, instanceName, -1);
                    Fact.ObjectCreated(plc.MetaObject.ProjectHandle, newAxisGuid);

                    var parameterSet = false;

                    // The new axis is reopened for modification so that its connection parameters
                    // can be filled in.
                    var tmpObj = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, newAxisGuid);
                    var axisEssName = "";
                    foreach (IConnector tmpConn in (tmpObj.Object as IDeviceObject).Connectors)
                    {
                        // Only the first child-role general connector with the universal
                        // connection module type receives the link values.
                        if (tmpConn.Interface.ToLower() == "Lanrovel.LanrovelMotion.General".ToLower() && tmpConn.ConnectorRole == ConnectorRole.Child && tmpConn.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                        {
                            //get slice ess name
                            foreach (ICustomItem Node in (hostConnector as IConnector13).CustomItems)
                            {
                                if (Node.Name == "MotionAdapter")
                                {
                                    XmlTextReader Reader = new XmlTextReader(new StringReader(Node.Data));

                                    var Fertig = false;
                                    string Wert = "";
                                    while (!Fertig && Reader.Read())
                                    {
                                        switch (Reader.NodeType)
                                        {
                                            case XmlNodeType.Element:
                                                if (Reader.Name == "ExtModuleConnector")
                                                {
                                                    Wert = Reader.GetAttribute("name");
                                                    if (Wert != null)
                                                        axisEssName = Wert.ToLower();
                                                }
                                                break;

                                            case XmlNodeType.EndElement:
                                                if (Reader.Name == "MotionAdapter")
                                                {
                                                    Fertig = true;
                                                }
                                                break;
                                        }
                                    }
                                    Reader.Close();
                                }
                            }

                            IParameter tmpPar = null;
                            tmpPar = tmpConn.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                            if (tmpPar != null)
                            {
                                // The slave name is stored in single quotes, which is why the
                                // rename and slot-2 code strips quotes before comparing.
                                tmpPar.Value = "'" + aktObject.Name + "'";
                            }
                            tmpPar = tmpConn.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT);
                            if (tmpPar != null)
                            {
                                tmpPar.Value = SlaveNbr.ToString();
                            }
                            tmpPar = tmpConn.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_ADRESS);
                            if (tmpPar != null)
                            {
                                var reference = "";
                                // Example: slave "Drive1" with member "ess" gives
                                // "ADR(Drive1.ess)"; with no member name the address is set to an
                                // empty string.
                                if (axisEssName != "")
                                {
                                    reference = "ADR(" + aktObject.Name + "." + axisEssName + ")"; // value to set is "ADR(17301508.Generic_Motion_Adapter_Ess)"
                                }
                                tmpPar.Value = reference;
                            }

                            tmpPar = tmpConn.HostParameterSet.GetParameter
                                (Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME);
                            // The interface name is written as 'Drive1.ess'. When the parameter
                            // does not exist, it is added as a read-only STRING named
                            // "ConnectionType" and then filled.
                            if (tmpPar != null)
                            {
                                tmpPar.Value = "'" + aktObject.Name + "." + axisEssName + "'";
                            }
                            else
                            {
                                tmpConn.HostParameterSet.AddParameter(
                                    Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME, "ConnectionType", AccessRight.Read,
                                    AccessRight.Read, ChannelType.None, "std:STRING");
                                tmpConn.HostParameterSet.GetParameter(
                                    Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME).Value = "'" + aktObject.Name + "." +
                                                                                          axisEssName + "'";
                            }
                            parameterSet = true;
                            break;
                        }
                    }
                    // Commits the new axis; parameterSet stays false when no matching connector
                    // was found.
                    SystemInstances.ObjectMgr.SetObject(tmpObj, parameterSet, null);
                    // The event is raised whether or not a connector was filled, with the new
                    // axis's GUID and name and the slave name and slot.
                    FireConnectionChangedEvent(null, tmpObj.ObjectGuid, tmpObj.Name,
                        new AxisConnectionHelper.SlaveEntry(aktObject.Name, SlaveNbr));
                    res = CheckAddSoftMotionNodeResult.inserted;
                }
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(
                    $"An error occurs in methode {nameof(MotionNodeUtilities)}.{nameof(CheckAndAddSoftMotionNode)}\n\nError Message:\n{ex.Message}");
            }

            return res;
        }

        /// <summary>
        /// Handles the changing of connectors by EtcXAxis or UniversalAxis
        /// </summary>
        /// <param name="connector">AXIS hosting connecotr</param>
        /// <param name="OldName">old ess name</param>
        /// <param name="NewName">new ess name to change</param>
        public static void EtcSlaveRenamed(IConnector connector, string OldName, string NewName)
        {
            // Updates universal axis links after a slave's name changes from OldName to NewName.
            // It searches all general motion connectors of the PLC found from the connector's
            // device. Every universal axis whose slave parameter, without quotes, equals OldName
            // gets its slave name, address and interface name rewritten. All matching axes are
            // updated, not only the first one.
            var parent = connector.GetDeviceObject();
            var children = ((IObject)connector.GetDeviceObject()).MetaObject.SubObjectGuids;
            var prjHandle = ((IObject)connector.GetDeviceObject()).MetaObject.ProjectHandle;

            var plc = GetPlc(((IObject)connector.GetDeviceObject()).MetaObject.ProjectHandle,
                ((IObject)connector.GetDeviceObject()).MetaObject.ObjectGuid);
            if (plc == null)
                return;
            foreach (var subIt in plc.MetaObject.SubObjectGuids)
            {
                var tmpObj = SystemInstances.ObjectMgr.GetObjectToRead(prjHandle, subIt);
                if (tmpObj.Object is IConnector && ((IConnector)tmpObj.Object).Interface.ToLower() == "Lanrovel.LanrovelMotion.General".ToLower()) //Lanrovel.LanrovelMotion.General 01.00.0000 16
                {
                    foreach (var tmpSub in tmpObj.SubObjectGuids)
                    {
                        var tmpObj2 = SystemInstances.ObjectMgr.GetObjectToRead(prjHandle, tmpSub);
                        if (tmpObj2.Object is IDeviceObject)
                        {
                            if (((IDeviceObject)tmpObj2.Object).DeviceIdentification.Type == Common.DEVICE_TYPE_AXIS_UNI || ((IDeviceObject)tmpObj2.Object).DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_UNI)
                            {
                                foreach (IConnector tmpConn in ((IDeviceObject)tmpObj2.Object).Connectors)
                                {
                                    if (tmpConn.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                                    {
                                        var parMappingSlave = tmpConn.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                                        // Only the first universal connection connector of each
                                        // axis is checked, because the inner loop breaks after it.
                                        if (parMappingSlave != null && parMappingSlave.Value.Replace("'", "") == OldName) //z.B. 'T_AXIS1'
                                        {
                                            var parameterSet = false;
                                            var tmpObj3 = SystemInstances.ObjectMgr.GetObjectToModify(((IObject)tmpConn.GetDeviceObject()).MetaObject.ProjectHandle,
                                                ((IObject)tmpConn.GetDeviceObject()).MetaObject.ObjectGuid);
                                            foreach (IConnector tmpConn2 in (tmpObj3.Object as IDeviceObject).Connectors)
                                            {
                                                if (tmpConn2.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                                                {
                                                    var parameter = tmpConn2.HostParameterSet.GetParameter(Common.PAR_ID_CONNECTED_SLAVE);
                                                    if (parameter != null)
                                                    {
                                                        // The new name is stored quoted, in the same form
                                                        // that AddSoftMotionNodeReference writes.
                                                        parameter.Value = "'" + NewName + "'";
                                                        parameterSet = true;
                                                    }
                                                    parameter = tmpConn2.HostParameterSet.GetParameter
                                                        (Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_ADRESS);
                                                    if (parameter != null)
                                                    {
                                                        // The pattern includes the trailing dot, so renaming
                                                        // T_AXIS1 to T_AXIS2 turns "ADR(T_AXIS1.ess)" into
                                                        // "ADR(T_AXIS2.ess)" but leaves "ADR(T_AXIS10.ess)"
                                                        // alone.
                                                        parameter.Value = parameter.Value.Replace("ADR(" + OldName + ".", "ADR(" + NewName + ".");
                                                        parameterSet = true;
                                                    }

                                                    parameter = tmpConn2.HostParameterSet.GetParameter
                                                        (Common.PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME);
                                                    if (parameter != null)
                                                    {
                                                        // The same prefix replacement as for the address,
                                                        // applied to the quoted interface name.
                                                        parameter.Value = parameter.Value.Replace("'" + OldName + ".", "'" + NewName + ".");
                                                        parameterSet = true;
                                                    }
                                                    break;
                                                }
                                            }
                                            // Committed once per axis, with the flag true if any
                                            // of the three parameters existed.
                                            SystemInstances.ObjectMgr.SetObject(tmpObj3, parameterSet, null);
                                            break;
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
        /// Looks up a device by name below the PLC's EtherCAT connector. An empty name or "---"
        /// means no device. The PLC must yield exactly one connector from FindConnector with 64,
        /// otherwise null is returned. Devices from GetDevicesAsFlatList with 65 are searched first
        /// and then those with 68, comparing names case-insensitively; the first match wins.
        /// </summary>
        public static IDeviceObject FindECatDeviceByName(IConnector connector, string DevName)
        {
            if (DevName == "" || DevName == "---")
                return null;
            var prjHandle = ((IObject)connector.GetDeviceObject()).MetaObject.ProjectHandle;
            var host = GetPlc(((IObject)connector.GetDeviceObject()).MetaObject.ProjectHandle,
                ((IObject)connector.GetDeviceObject()).MetaObject.ObjectGuid);
            if (host == null)
                return null;

            var ECatConnectors = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(host, 64);
            if (ECatConnectors == null || ECatConnectors.Count != 1)
                return null;
            var tmpDevices = APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(ECatConnectors[0].GetDeviceObject(), 65);
            foreach (var dev in tmpDevices)
            {
                if (dev.DeviceObject != null)
                {
                    // Both names are lower-cased, so "Drive1" matches "drive1".
                    if (dev.DeviceObject.MetaObject.Name.ToLower() == DevName.ToLower())
                        return dev.DeviceObject;
                }
            }
            tmpDevices = APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(ECatConnectors[0].GetDeviceObject(), 68);
            foreach (var dev in tmpDevices)
            {
                if (dev.DeviceObject != null)
                {
                    if (dev.DeviceObject.MetaObject.Name.ToLower() == DevName.ToLower())
                        return dev.DeviceObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Performs the same lookup as FindECatDeviceByName, with the same connector and
        /// device-list codes, so both return the same device for the same input.
        /// </summary>
        public static IDeviceObject FindUniversalAxisDeviceByName(IConnector connector, string DevName)
        {
            if (DevName == "" || DevName == "---")
                return null;
            var prjHandle = ((IObject)connector.GetDeviceObject()).MetaObject.ProjectHandle;
            var host = GetPlc(((IObject)connector.GetDeviceObject()).MetaObject.ProjectHandle,
                ((IObject)connector.GetDeviceObject()).MetaObject.ObjectGuid);
            if (host == null)
                return null;

            var ECatConnectors = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(host, 64);
            if (ECatConnectors == null || ECatConnectors.Count != 1)
                return null;
            var tmpDevices = APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(ECatConnectors[0].GetDeviceObject(), 65);
            foreach (var dev in tmpDevices)
            {
                if (dev.DeviceObject != null)
                {
                    if (dev.DeviceObject.MetaObject.Name.ToLower() == DevName.ToLower())
                        return dev.DeviceObject;
                }
            }
            tmpDevices = APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(ECatConnectors[0].GetDeviceObject(), 68);
            foreach (var dev in tmpDevices)
            {
                if (dev.DeviceObject != null)
                {
                    if (dev.DeviceObject.MetaObject.Name.ToLower() == DevName.ToLower())
                        return dev.DeviceObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the devices under each general motion connector of the PLC for one named
        /// DevName whose identification type equals DevType, or any type when DevType is 0. An
        /// empty name or "---" means no device.
        /// </summary>
        public static IDeviceObject FindUniversalDriveByName(IConnector3 connector, string DevName, int DevType)
        {
            if (DevName == "" || DevName == "---")
                return null;
            var prjHandle = ((IObject)connector.GetDeviceObject()).MetaObject.ProjectHandle;
            var host = GetPlc(((IObject)connector.GetDeviceObject()).MetaObject.ProjectHandle,
                ((IObject)connector.GetDeviceObject()).MetaObject.ObjectGuid);
            if (host == null)
                return null;

            var prjHost = ((IObject)host).MetaObject.ProjectHandle;

            foreach (var subIt in ((IObject)host).MetaObject.SubObjectGuids)
            {
                var tmpObj = SystemInstances.ObjectMgr.GetObjectToRead(prjHost, subIt);
                if (tmpObj.Object is IConnector && ((IConnector)tmpObj.Object).Interface.ToLower() == "Lanrovel.LanrovelMotion.General".ToLower()) //Lanrovel.LanrovelMotion.General 01.00.0000 16
                {
                    foreach (var tmpSub in tmpObj.SubObjectGuids)
                    {
                        var tmpObj2 = SystemInstances.ObjectMgr.GetObjectToRead(prjHost, tmpSub);
                        if (tmpObj2.Object is IDeviceObject)
                        {
                            if (((IDeviceObject)tmpObj2.Object).DeviceIdentification.Type == DevType || DevType == 0)
                            {
                                // Unlike the two EtherCAT lookups, this name comparison is
                                // case-sensitive.
                                if (tmpObj2.Name == DevName)
                                { //found
                                    foreach (IConnector tmpConn in ((IDeviceObject)tmpObj2.Object).Connectors)
                                    {
                                        if (tmpConn.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION)
                                        {
                                            // Returns the device that owns the universal
                                            // connection connector. A device with the right name
                                            // but no such connector does not end the search; later
                                            // devices are still examined.
                                            return tmpConn.GetDeviceObject();
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
