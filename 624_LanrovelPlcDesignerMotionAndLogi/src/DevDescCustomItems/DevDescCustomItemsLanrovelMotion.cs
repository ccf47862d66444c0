/*
 * Parses the XML held in a "LanrovelMotion" custom item and exposes it as lookups by controller
 * type. ReadLanrovelMotionDataItem walks the connector's item with a forward-only XmlTextReader,
 * opening a MotionConnector for each MotionConnector element and attaching the
 * DeviceIdentification, DeviceIdentificationRef and InsertAdditionalDevice elements that follow
 * it. HandleMotionReferenceForCompatibility can then derive reference entries from default
 * modules. The lookup methods return empty arrays until the reader has run.
 * ReadAndApplyMotionAndLogicSettings works separately on the PLC device's own items and only sets
 * its multicore flag.
 */
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.DevDescCustomItems
{
    /// <summary>
    /// local class to access the converted LanrovelMotion device description's DataItem information
    /// </summary>
    internal class DevDescCustomItemsLanrovelMotion
    {
        /// <summary>
        /// Name of the custom item that holds the motion XML. Both readers and HasLanrovelMotion
        /// match it by exact, case-sensitive comparison.
        /// </summary>
        private const string CustomItemLanrovelMotion = "LanrovelMotion";

        /// <summary>
        /// Filled by ReadLanrovelMotionDataItem in document order. The lookups by controller type
        /// return the first match, so a later connector with the same type is never returned.
        /// </summary>
        private readonly List<MotionConnector> _motionConnectors = new List<MotionConnector>();
        /// <summary>
        /// This is the connector whose custom items ReadLanrovelMotionDataItem parses; the static
        /// HasLanrovelMotion does not use it.
        /// </summary>
        private readonly IConnector _connector;

        /// <summary>
        /// Set to the connector's Interface when a LanrovelMotion item is found, and left unchanged
        /// otherwise.
        /// </summary>
        public string MotionConnectorInterfaceName { get; set; }
        /// <summary>
        /// Reset to -1 at the start of each parse and overwritten by every valid Slothandling
        /// element, so the last one wins and -1 means none was read.
        /// </summary>
        public int SlotNbr { get; set; }

        #region ctor

        /// <summary>
        /// The connector is only stored here; nothing is parsed until ReadLanrovelMotionDataItem is
        /// called.
        /// </summary>
        internal DevDescCustomItemsLanrovelMotion(IConnector connector)
        {
            _connector = connector;
        }

        #endregion //ctor

        /// <summary>
        /// Reads the MulticoreFunctions Available attribute from the PLC device's own
        /// LanrovelMotion items and passes the result to MultiCoreProjectHandler. It does not touch
        /// _connector or the motion connector list.
        /// </summary>
        internal void ReadAndApplyMotionAndLogicSettings(IDeviceObject plcDevObj)
        {
            if (plcDevObj == null)
            {
                return;
            }

            // Stays false when no item, element or attribute is found, and the PLC property is
            // then still set, to false.
            bool isMulticore = false;
            // There is no break after a match, so every LanrovelMotion item is read and a later
            // Available value overrides an earlier one.
            foreach (ICustomItem customItem in plcDevObj.CustomItems)
            {
                if (customItem.Name == CustomItemLanrovelMotion)
                {
                    XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(customItem.Data));
                    // A null resolver keeps the reader from fetching external resources such as a
                    // DTD while parsing the item data.
                    xmlTextReader.XmlResolver = null;

                    bool finished = false;
                    // Reading stops at the closing LanrovelMotion element or at the end of the
                    // data, whichever comes first.
                    while (finished == false && xmlTextReader.Read() == true)
                    {
                        switch (xmlTextReader.NodeType)
                        {
                            case XmlNodeType.Element:

                                if (xmlTextReader.Name == "MulticoreFunctions")
                                {
                                    var isMulticoreValue = xmlTextReader.GetAttribute("Available");
                                    if (isMulticoreValue != null)
                                    {
                                        // The comparison uses the lowercased text, so "True" and
                                        // "TRUE" count as true, while any other value such as
                                        // "yes" gives false.
                                        isMulticore = isMulticoreValue.ToLower() == "true" ? true : false;
                                    }
                                }
                                break;

                            case XmlNodeType.EndElement:
                                if (xmlTextReader.Name == CustomItemLanrovelMotion)
                                {
                                    finished = true;
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    xmlTextReader.Close();
                }
            }

            MultiCoreProjectHandler.SetMulticorePlcProperty(plcDevObj, isMulticore);            
        }

        /// <summary>
        /// Read CustomItem "LanrovelMotion" in the device description
        /// </summary>
        public void ReadLanrovelMotionDataItem()
        {
            // Any exception in the loop, such as an XmlException from malformed data, is reported
            // through the message service instead of being thrown. Connectors added before the
            // failure stay in the list.
            try
            {
                foreach (ICustomItem customItem in _connector.CustomItems)
                {
                    if (customItem.Name == CustomItemLanrovelMotion)
                    {
                        bool finished = false;
                        XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(customItem.Data));
                        xmlTextReader.XmlResolver = null;
                        // Elements after a MotionConnector belong to it until the next valid
                        // MotionConnector element, and elements before the first one are dropped.
                        MotionConnector currentMotionConnector = null;
                        MotionConnectorInterfaceName = _connector.Interface;
                        SlotNbr = -1;
                        while (finished == false && xmlTextReader.Read() == true)
                        {
                            switch (xmlTextReader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    switch (xmlTextReader.Name)
                                    {
                                        case "MotionConnector":
                                            string motionType = xmlTextReader.GetAttribute("ControllerType");

                                            // This continue applies to the while loop, so the
                                            // element is skipped. A ControllerType of "abc" leaves
                                            // currentMotionConnector unchanged, and the child
                                            // elements that follow attach to the previous
                                            // connector.
                                            if (motionType == null || !int.TryParse(motionType, out var type))
                                                continue;

                                            currentMotionConnector = new MotionConnector(type);
                                            // Entries are appended without clearing the list, so
                                            // calling this method again adds a second set behind
                                            // the first, and the lookups keep returning the first
                                            // set.
                                            _motionConnectors.Add(currentMotionConnector);

                                            break;
                                        case "DeviceIdentification":

                                            string idStr = xmlTextReader.GetAttribute("deviceId");
                                            string version = xmlTextReader.GetAttribute("version");
                                            string defaultInstanceName = xmlTextReader.GetAttribute("DefaultInstanceName");
                                            string deviceType = xmlTextReader.GetAttribute("deviceType");
                                            int t = -1;
                                            // DeviceIdentification needs a current connector and a
                                            // numeric deviceType. deviceId, version and
                                            // DefaultInstanceName may be null and are stored as
                                            // they are.
                                            if ((currentMotionConnector == null) || (deviceType == null) || !int.TryParse(deviceType, out t))
                                            {
                                                continue;
                                            }
                                            currentMotionConnector.AddDefaultModule(new SoftMotionDeviceIdentification(idStr, t, version, defaultInstanceName));

                                            break;
                                        case "DeviceIdentificationRef":

                                            string idRefStr = xmlTextReader.GetAttribute("deviceId");
                                            string versionRef = xmlTextReader.GetAttribute("version");
                                            string deviceRefType = xmlTextReader.GetAttribute("deviceType");
                                            string defaultRefInstanceName = xmlTextReader.GetAttribute("DefaultInstanceName");
                                            int tRef = -1;
                                            if ((currentMotionConnector == null) || (deviceRefType == null) || !int.TryParse(deviceRefType, out tRef))
                                            {
                                                continue;
                                            }

                                            // For axis and encoder reference types, the fixed
                                            // names Axis and Encoder replace any
                                            // DefaultInstanceName from the XML; other types keep
                                            // the attribute value.
                                            if (tRef == Common.DEVICE_TYPE_AXIS_CONN)
                                            {
                                                defaultRefInstanceName = "Axis";
                                            }
                                            else if (tRef == Common.DEVICE_TYPE_AXISENC_CONN)
                                            {
                                                defaultRefInstanceName = "Encoder";
                                            }

                                            currentMotionConnector.AddDefaultModuleRef(new SoftMotionDeviceIdentification(idRefStr, tRef, versionRef, defaultRefInstanceName));

                                            break;

                                        case "Slothandling":
                                            {
                                                string slot = xmlTextReader.GetAttribute("SlotNbr");
                                                int iSlot = -1;
                                                // A missing or non-numeric SlotNbr is skipped and
                                                // leaves the previous slot value in place.
                                                if ((slot == null) || !int.TryParse(slot, out iSlot))
                                                {
                                                    continue;
                                                }
                                                SlotNbr = iSlot;
                                                break;
                                            }

                                        case "InsertAdditionalDevice":
                                            string idDeviceStr = xmlTextReader.GetAttribute("deviceId");
                                            string idVersion = xmlTextReader.GetAttribute("version");
                                            string deviceInsertType = xmlTextReader.GetAttribute("deviceType");
                                            string defaultInsertInstanceName = xmlTextReader.GetAttribute("DefaultInstanceName");

                                            // int.TryParse sets its output to 0 on failure. A
                                            // non-numeric attribute therefore ends up as 0 and
                                            // fails the > 0 check below, just like a missing one
                                            // (-1).
                                            int deviceType1 = -1;
                                            if (deviceInsertType != null)
                                            {
                                                int.TryParse(deviceInsertType, out deviceType1);
                                            }

                                            int moduleType = -1;
                                            // The same string variable is reused to hold the
                                            // moduleType attribute text and then the connectorId
                                            // attribute text.
                                            deviceInsertType = xmlTextReader.GetAttribute("moduleType");

                                            if (deviceInsertType != null)
                                            {
                                                int.TryParse(deviceInsertType, out moduleType);
                                            }

                                            int connectorid = -1;
                                            deviceInsertType = xmlTextReader.GetAttribute("connectorId");
                                            if (deviceInsertType != null)
                                            {
                                                int.TryParse(deviceInsertType, out connectorid);
                                            }

                                            // All three numbers must be positive and a connector
                                            // must be open. For example, moduleType="0" or a
                                            // missing connectorId drops the entry without any
                                            // message.
                                            if (currentMotionConnector != null && deviceType1 > 0 && moduleType > 0 && connectorid > 0)
                                            {
                                                // The same Axis/Encoder naming rule as for
                                                // references applies here.
                                                if (deviceType1 == Common.DEVICE_TYPE_AXIS_CONN)
                                                {
                                                    defaultInsertInstanceName = "Axis";
                                                }
                                                else if (deviceType1 == Common.DEVICE_TYPE_AXISENC_CONN)
                                                {
                                                    defaultInsertInstanceName = "Encoder";
                                                }
                                                currentMotionConnector.AddInsertAdditionalDevice(new SoftMotionConnectorToInsert(connectorid, moduleType, idDeviceStr, deviceType1, idVersion, defaultInsertInstanceName));
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;

                                case XmlNodeType.EndElement:
                                    if (xmlTextReader.Name == CustomItemLanrovelMotion)
                                    {
                                        finished = true;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        xmlTextReader.Close();
                        // Only the first LanrovelMotion item of the connector is read. Any further
                        // items are ignored.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.Frame.MessageService.Error("Error while reading device description for LES components!\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Derives reference entries for connectors with ControllerType 4096 that have default
        /// modules but no references yet. A default module qualifies when its type is a key of
        /// DEVICE_TYPE_AXIS_CONN_DEFAULT and its Id appears in that key's string array. Each
        /// qualifying module gets a reference of type DEVICE_TYPE_AXIS_CONN with the default
        /// version.
        /// </summary>
        public void HandleMotionReferenceForCompatibility()
        {
            foreach (MotionConnector currentMotionConnector in _motionConnectors)
            {
                // The reference check runs once, before the inner loop, so one call can add
                // several references. A second call sees the references and changes nothing.
                if (currentMotionConnector.ControllerType == 4096 &&
                    (currentMotionConnector.DefaultModules.Length > 0) &&
                    (currentMotionConnector.DefaultModulesRef.Length == 0))
                {
                    foreach (var defaultModule in currentMotionConnector.DefaultModules)
                    {
                        if (Common.DEVICE_TYPE_AXIS_CONN_DEFAULT.Contains(defaultModule.Type))
                        {
                            string[] deviceIds = (string[])Common.DEVICE_TYPE_AXIS_CONN_DEFAULT[defaultModule.Type];

                            // The Id must match an array entry exactly, using an ordinal,
                            // case-sensitive comparison. A null array or no match adds nothing for
                            // this module.
                            if (deviceIds != null && Array.Exists(deviceIds, s => string.Equals(s, defaultModule.Id)))
                            {
                                //set the instance name according the new device types
                                string instanceName = defaultModule.DefaultInstanceName;
                                // Old axis and encoder types get the names Axis and Encoder; any
                                // other qualifying type keeps the module's own
                                // DefaultInstanceName.
                                if (defaultModule.Type == Common.DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ETC)
                                {
                                    instanceName = "Axis";
                                }
                                else if (defaultModule.Type == Common.DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ENC)
                                {
                                    instanceName = "Encoder";                                    
                                }


                                // This Id is mapped to a different reference Id only when it is
                                // the connector's sole default module. With more default modules,
                                // the else branch keeps its own Id.
                                if (defaultModule.Id == "1028 0701" && currentMotionConnector.DefaultModules.Length == 1)
                                {
                                    //Only convert to reference ETC since available ENC device do not have an generic controller on ETC interface
                                    currentMotionConnector.AddDefaultModuleRef(new SoftMotionDeviceIdentification("1028 0700", Common.DEVICE_TYPE_AXIS_CONN, Common.DEVICE_TYPE_AXIS_CONN_DEFAULTVERSION, instanceName));
                                }
                                else
                                {
                                    currentMotionConnector.AddDefaultModuleRef(new SoftMotionDeviceIdentification(defaultModule.Id, Common.DEVICE_TYPE_AXIS_CONN, Common.DEVICE_TYPE_AXIS_CONN_DEFAULTVERSION, instanceName));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the default modules of the first connector with this controller type as a fresh
        /// array copy. An unknown type or an unread description gives an empty array, not null.
        /// </summary>
        public SoftMotionDeviceIdentification[] GetDefaultSoftMotionDevices(int controllerType)
        {
            foreach (MotionConnector currentMotionConnector in _motionConnectors)
            {
                if (currentMotionConnector.ControllerType == controllerType)
                {
                    return currentMotionConnector.DefaultModules;
                }
            }

            return Array.Empty<SoftMotionDeviceIdentification>();
        }

        /// <summary>
        /// Uses the same first-match lookup for references, which include any added by
        /// HandleMotionReferenceForCompatibility if it ran after reading.
        /// </summary>
        public SoftMotionDeviceIdentification[] GetDefaultRefSoftMotionDevices(int controllerType)
        {
            foreach (MotionConnector currentMotionConnector in _motionConnectors)
            {
                if (currentMotionConnector.ControllerType == controllerType)
                {
                    return currentMotionConnector.DefaultModulesRef;
                }
            }

            return Array.Empty<SoftMotionDeviceIdentification>();
        }

        /// <summary>
        /// Uses the same first-match lookup for the InsertAdditionalDevice entries that passed the
        /// positive-number checks.
        /// </summary>
        public SoftMotionConnectorToInsert[] AdditionalDevicesToAdd(int controllerType)
        {
            foreach (MotionConnector currentMotionConnector in _motionConnectors)
            {
                if (currentMotionConnector.ControllerType == controllerType)
                {
                    return currentMotionConnector.AdditionalDevicesToInsert;
                }
            }

            return Array.Empty<SoftMotionConnectorToInsert>();
        }

        /// <summary>
        /// Only checks for an item named LanrovelMotion on the given connector. Its content is not
        /// parsed, so an item with empty or broken XML still counts.
        /// </summary>
        public static bool HasLanrovelMotion(IConnector connector)
        {
            foreach (ICustomItem customItem in connector.CustomItems)
            {
                if (customItem.Name == CustomItemLanrovelMotion)
                {
                    return true;
                }
            }
            return false;
        }


    }

    /// <summary>
    /// Represents one MotionConnector element from the XML: a controller type plus three lists kept
    /// in document order, with duplicates allowed.
    /// </summary>
    internal class MotionConnector
    {
        private readonly List<SoftMotionDeviceIdentification> _defaultModules = new List<SoftMotionDeviceIdentification>();
        private readonly List<SoftMotionDeviceIdentification> _defaultModulesRef = new List<SoftMotionDeviceIdentification>();
        private readonly List<SoftMotionConnectorToInsert> _AdditionalDevicesToInsert = new List<SoftMotionConnectorToInsert>();

        public int ControllerType { get; set; }
        /// <summary>
        /// Each access builds a new array, so callers can change the result without affecting the
        /// lists; repeated access in a loop copies each time.
        /// </summary>
        public SoftMotionDeviceIdentification[] DefaultModules => _defaultModules.ToArray();
        public SoftMotionDeviceIdentification[] DefaultModulesRef => _defaultModulesRef.ToArray();
        public SoftMotionConnectorToInsert[] AdditionalDevicesToInsert => _AdditionalDevicesToInsert.ToArray();


        public MotionConnector(int controllerType)
        {
            ControllerType = controllerType;
        }

        public void AddDefaultModule(SoftMotionDeviceIdentification deviceIdentification)
        {
            _defaultModules.Add(deviceIdentification);
        }

        public void AddDefaultModuleRef(SoftMotionDeviceIdentification deviceIdentification)
        {
            _defaultModulesRef.Add(deviceIdentification);
        }

        public void AddInsertAdditionalDevice(SoftMotionConnectorToInsert deviceIdentification)
        {
            _AdditionalDevicesToInsert.Add(deviceIdentification);
        }
    }

    /// <summary>
    /// Holds one device entry. Id and DefaultInstanceName are fixed after construction, while Type
    /// and Version can be reassigned. Values come straight from XML attributes and can be null.
    /// </summary>
    internal class SoftMotionDeviceIdentification : PELTELOR.ElreVia.Core.Device.IDeviceIdentification
    {
        public SoftMotionDeviceIdentification(string id, int type, string version, string defaultInstanceName)
        {
            Id = id;
            Type = type;
            Version = version;
            DefaultInstanceName = defaultInstanceName;
        }

        public string Id { get; }
        public int Type { get; set; }
        public string Version { get; set; }
        public string DefaultInstanceName { get; }
    }

    /// <summary>
    /// A device entry that also carries the connector id and module type from an
    /// InsertAdditionalDevice element.
    /// </summary>
    internal class SoftMotionConnectorToInsert : SoftMotionDeviceIdentification
    {
        public SoftMotionConnectorToInsert(int ConnectorId, int Moduletype, string id, int type, string version, string defaultInstanceName) : base(id, type, version,defaultInstanceName)
        {
            this.ConnectorId = ConnectorId;
            this.Moduletype = Moduletype;
        }

        public int ConnectorId { get; }
        public int Moduletype { get; set; }
        /// <summary>
        /// Returns this same object typed as the base class, not a copy, so changes to Type or
        /// Version through it show on the entry itself.
        /// </summary>
        public SoftMotionDeviceIdentification DevIdent => this;
    }
}
