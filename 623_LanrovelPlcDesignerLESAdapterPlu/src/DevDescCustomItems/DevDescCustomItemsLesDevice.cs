/*
 * Reads the LES adapter custom items of a device description connector into flags, strings and
 * small settings objects, and answers lookups over them. The constructor stores the connector and
 * sets defaults. Read must then be called: it walks the connector's custom items and hands each
 * matching one to ReadLesAdapterDataItem, which pulls the item's XML through a forward-only reader
 * and overwrites the matching properties element by element. After parsing, IsParameterDisabled
 * consults the disabled-parameter tables filled from that XML, and an empty compare-dialog list is
 * filled with defaults chosen from the device identification. Static helpers check connectors for
 * particular custom items and collect the LES controller and field devices reachable from an
 * application.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Online;
using System.Xml;
using System.IO;
using System.Globalization;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems
{
    /// <summary>
    /// Holds the LES settings of one connector. Properties keep their constructor defaults until
    /// Read parses an element that sets them, so every property is meaningful only after Read has
    /// run. Reading the same data twice appends to the pattern, compare-dialog and
    /// disabled-parameter collections but overwrites the scalar properties.
    /// </summary>
    internal class DevDescCustomItemsLesDevice : IDevDescCustomItemsLesDevice
    {
        #region Nested Class

        /// <summary>
        /// One disabled object index together with the subindexes that are disabled under it. The
        /// SubIndexType given to the constructor is never changed afterwards, so the first
        /// IndexParameter element seen for an index decides whether all subindexes or only listed
        /// ones are disabled.
        /// </summary>
        private class DisabledParameter
        {
            /// <summary>
            /// All means every subindex of the index is disabled, and in that case SubIndexList
            /// stays empty and is never consulted.
            /// </summary>
            public DevDescCustomItemsLesDeviceTypes.DisabledParSubIndexType SubIndexType = DevDescCustomItemsLesDeviceTypes.DisabledParSubIndexType.All;
            public List<int> SubIndexList = new List<int>();

            /// <summary>
            /// The subindex is recorded only for the Index kind. With All the value passed in is
            /// ignored, because the whole index is already covered.
            /// </summary>
            public DisabledParameter(int subIndex, DevDescCustomItemsLesDeviceTypes.DisabledParSubIndexType subIndexType)
            {
                if (subIndexType == DevDescCustomItemsLesDeviceTypes.DisabledParSubIndexType.Index)
                    SubIndexList.Add(subIndex);
                this.SubIndexType = subIndexType;
            }

            /// <summary>
            /// Called when a later IndexParameter element names an index that already has an entry.
            /// It only extends the list when this entry was created with the Index kind, so an
            /// entry created with All absorbs later elements without any change.
            /// </summary>
            public void AddSubIndex(int subIndex)
            {
                if (SubIndexType == DevDescCustomItemsLesDeviceTypes.DisabledParSubIndexType.Index)
                    SubIndexList.Add(subIndex);
            }
        }

        /// <summary>
        /// A disabled range given as a value and a bit mask, matched in IsParameterDisabled as
        /// (index &amp; IndexMask) == Index. Example: Index 8192 with IndexMask 61440 matches every
        /// index from 8192 to 12287, because for 9029 the AND gives 9029 &amp; 61440 = 8192.
        /// </summary>
        private class DisabledParameterWithMask
        {
            public int IndexMask;
            public int Index;

            public DisabledParameterWithMask(int index, int indexMask)
            {
                this.Index = index;
                this.IndexMask = indexMask;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Name of the custom item used for SoftPLC parameters. It is exposed for other code in the
        /// assembly and is not read here.
        /// </summary>
        internal const string CustomItemSoftplcParameters = "SoftPLCParameter";
        /// <summary>
        /// Name of a custom item whose mere presence on the LES connector is tested by
        /// HasLesParameterValueSection. Its contents are not parsed here.
        /// </summary>
        internal const string CustomItemLesParameterValueSection = "LesParameterValues";
        /// <summary>
        /// Connector whose custom items Read parses.
        /// InsertDefaultValuesForParameterListForCompareDialog also reads the device identification
        /// through it and does nothing when the connector is null.
        /// </summary>
        private IConnector connector = null;

        #endregion

        #region IDevDescCustomItemsLesDevice Members

        /// <summary>
        /// Created once and never replaced. The parser casts it to the concrete
        /// DevDescCustomItemLxdFile to fill it, so the getter always returns that concrete type.
        /// </summary>
        public IDevDescCustomItemLxdFile LxdFile { get; } = new DevDescCustomItemLxdFile();

        public string MotionConnectorInterfaceName { get; set; }

        /// <summary>
        /// Starts empty and is filled from the ParameterListForCompareDialog element. If it is
        /// still empty after an item has been parsed, device-specific defaults are added.
        /// </summary>
        public List<IDevDescCustomItemsParameterListForCompareDialogEntry> ParameterListForCompareDialog { get; private set; }

        #endregion

        /// <summary>
        /// Sets only defaults and does not parse. A caller has to invoke Read before relying on any
        /// value taken from the device description.
        /// </summary>
        internal DevDescCustomItemsLesDevice(IConnector connector)
        {
            this.connector = connector;

            // Both flags default to true, so a description that omits the ParameterSetFile
            // element, or omits its create or exportImport attributes, still gets a parameter set
            // that can be exported and imported.
            this.CreateParameterSet = true;
            this.ExportImportParameterSet = true;

            // Empty strings rather than null, so callers can use the firmware values without a
            // null check. The FirmwareFile element only overwrites each one when its attribute is
            // present.
            this.FirmwareVersion = "";
            this.FirmwareFile = "";
            this.FirmwarePackageIdentificationPrefix = "";

            // Default product-code editor: editor hidden, product code 0 and every parameter id
            // -1. It is replaced as a whole when a ProductCodeTA element is parsed.
            this.ProductCodeTAEditor = new DevDescCustomItemsProductCodeTa(false, -1, 0, -1, -1, -1, -1);

            // A non-null default is needed because LpkDisplayNodes elements add to
            // LpkFile.DisplayNodes, and WithMergedLdp reads LpkFile.Create.
            this.LpkFile = new DevDescCustomItemsLpkFileAttr(false, "");

            // Created here so the parser and InsertDefaultValuesForParameterListForCompareDialog
            // can add to it without a null check.
            this.ParameterListForCompareDialog = new List<IDevDescCustomItemsParameterListForCompareDialogEntry>();
        }

        /// <summary>
        /// Parses every custom item named after either LES adapter item, in the connector's order.
        /// Values from a later item overwrite scalars set by an earlier one. Any exception, for
        /// example from a malformed Version attribute, stops the whole scan and is reported in a
        /// message box, and properties already set stay in place.
        /// </summary>
        internal void Read()
        {
            try
            {
                foreach (ICustomItem item in connector.CustomItems)
                {
                    // Both the plain and the Bpb variant of the adapter item share the same
                    // element grammar, so one parser serves both.
                    if (item.Name == PlugInMain.CustomItemLesAdapter || item.Name == PlugInMain.CustomItemLesAdapterBpb)
                    {
                        ReadLesAdapterDataItem(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown. Callers cannot tell that parsing stopped early,
                // and the object keeps whatever defaults and partial values it holds at that
                // point.
                APEnvironment.Engine.Frame.MessageService.Error("Error while reading device description for LES components!\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Returns true as soon as any custom item on the connector carries the Bpb adapter name,
        /// and false when there is none, including when the connector has no custom items.
        /// </summary>
        internal static bool HasLesBpbAdapter(IConnector connector)
        {
            foreach (ICustomItem item in connector.CustomItems)
            {
                if (item.Name == PlugInMain.CustomItemLesAdapterBpb)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first connector for which HasLesAdapter returns true is examined. The method
        /// returns true if that connector holds an item named CustomItemLesParameterValueSection,
        /// and false otherwise or when no connector qualifies. A null device object throws here,
        /// and the instance overload turns that into an error message.
        /// </summary>
        internal static bool HasLesParameterValueSection(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj)
        {
            foreach (IConnector connector in devObj.Connectors)
            {
                if (APEnvironment.LanrovelLesAdapter.HasLesAdapter(connector))
                {
                    foreach (ICustomItem item in connector.CustomItems)
                    {
                        if (item.Name == DevDescCustomItemsLesDevice.CustomItemLesParameterValueSection)
                        {
                            return true;
                        }
                    }
                    // Leaves the loop after the first LES connector even when it has no value
                    // section, so later LES connectors on the same device are never inspected.
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the device object in the primary project and delegates to the static overload.
        /// Any failure, such as no primary project, an unknown guid or an object that is not a
        /// device, is reported in a message box and the method answers false.
        /// </summary>
        internal bool HasLesParameterValueSection(Guid guidDevObj)
        {
            try
            {
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IObject objDevice = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidDevObj).Object;
                // The as-cast yields null for objects of another type. The static overload then
                // throws on null and lands in the catch below.
                IDeviceObject devObj = objDevice as IDeviceObject;
                return DevDescCustomItemsLesDevice.HasLesParameterValueSection(devObj);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(string.Format("An error occurs in methode DevDescCustomItemsLesDevice.HasLesParameterValueSection\n\nError Message:\n{0}", ex.Message));
            }
            // Reached only through the catch block, so an error and the answer "no value section"
            // look the same to the caller.
            return false;
        }

        #region IDevDescCustomItemsLesDevice Members

        /// <summary>
        /// Taken directly from the ParameterSetFile modeSelection attribute. It is null when that
        /// element is present without the attribute, and also null when the element is absent.
        /// </summary>
        public string ParSetModeSelection
        {
            get;
            private set;
        }

        public bool IsDeviceModule
        {
            get;
            private set;
        }

        public bool IsActiveDeviceModule
        {
            get;
            private set;
        }

        /// <summary>
        /// Defaults to true in the constructor. Only an explicit create attribute on
        /// ParameterSetFile can turn it off.
        /// </summary>
        public bool CreateParameterSet
        {
            get;
            private set;
        }

        public bool CreateParameterSetWithDefaultValues
        {
            get;
            private set;
        }

        public bool ExportImportParameterSet
        {
            get;
            private set;
        }

        /// <summary>
        /// Starts at Unknown. It is changed by the fileType attribute and then possibly overridden
        /// by i500Advanced, and a fileType value not listed in the parser leaves it untouched.
        /// </summary>
        DevDescCustomItemsLesDeviceTypes.ParameterSetType parameterSetType = DevDescCustomItemsLesDeviceTypes.ParameterSetType.Unknown;
        public DevDescCustomItemsLesDeviceTypes.ParameterSetType ParameterSetFileType
        {
            get { return this.parameterSetType; }
        }

        /// <summary>
        /// Stays 0 unless a countAxis attribute is present. A value that is not a number also
        /// yields 0, because TryParse writes 0 when it fails.
        /// </summary>
        public int CountAxis
        {
            get;
            private set;
        }

        public bool HasFirmwareDownload
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds the constructor's empty string until a FirmwareFile element supplies a Version
        /// attribute.
        /// </summary>
        public string FirmwareVersion
        {
            get;
            private set;
        }

        public string FirmwareFile
        {
            get;
            private set;
        }

        /// <summary>
        /// Null until a FirmwareFile element is parsed. The element also resets it to null when its
        /// modeSelection attribute is missing.
        /// </summary>
        public string FirmwareModeSelection
        {
            get;
            private set;
        }

        public string FirmwarePackageIdentificationPrefix
        {
            get;
            private set;
        }

        public bool HasManualControl
        {
            get;
            private set;
        }

        public bool HasOpticalTracking
        {
            get;
            private set;
        }

        /// <summary>
        /// Null until a CinhMotionAxis element is parsed, so callers must handle a missing value.
        /// </summary>
        public IDevDescCustomItemsCinhMotionAxis CinhFastMotionAxis
        {
            get;
            private set;
        }

        /// <summary>
        /// Null until a CompilerError element is parsed. Unlike ProductCodeTAEditor and LpkFile, it
        /// gets no default object in the constructor.
        /// </summary>
        public IDevDescCustomItemsCompilerError CompilerErrorTypes
        {
            get;
            private set;
        }

        public bool ShowIPCDiagnosisTabPage
        {
            get;
            private set;
        }

        public bool BackPlaneBusIndexBased
        {
            get;
            private set;
        }

        /// <summary>
        /// Keyed by object index and filled from IndexParameter elements that have no IndexMask
        /// attribute. IsParameterDisabled checks it before the mask list.
        /// </summary>
        private Dictionary<int, DisabledParameter> disabledParameters = new Dictionary<int, DisabledParameter>();
        /// <summary>
        /// Filled from IndexParameter elements that carry an IndexMask attribute. Entries are
        /// tested in insertion order, and the first match ends the search.
        /// </summary>
        private List<DisabledParameterWithMask> disabledParametersWithMask = new List<DisabledParameterWithMask>();

        private Dictionary<string, string> onlineHelpUrlList = new Dictionary<string, string>();

        /// <summary>
        /// Mirrors LpkFile.Create, so it follows whichever LpkFile element was parsed last, or the
        /// constructor's false.
        /// </summary>
        public bool WithMergedLdp
        {
            get { return LpkFile.Create; }
        }

        public IDevDescCustomItemsProductCodeTa ProductCodeTAEditor
        {
            get;
            private set;
        }

        /// <summary>
        /// Replaced by each LpkFile element. Display nodes added before that element go to the
        /// object it replaces and are lost, so LpkDisplayNodes elements must follow the LpkFile
        /// element they belong to.
        /// </summary>
        public IDevDescCustomItemLpkFileAttr LpkFile
        {
            get;
            private set;
        }

        public bool LdaFileForIsmPlc
        {
            get;
            private set;
        }

        /// <summary>
        /// Decides in two stages. If the index has an exact entry, only that entry counts: All
        /// disables every subindex, otherwise the subindex must be in its list. Only indexes
        /// without an exact entry are tested against the masks, where subIndex plays no part.
        /// Example: entries for index 100 with subindexes 3 and 5 give true for (100, 5) and false
        /// for (100, 4), and the masks are not checked in either case.
        /// </summary>
        public bool IsParameterDisabled(int index, int subIndex)
        {
            DisabledParameter param = null;
            if (disabledParameters.TryGetValue(index, out param))
            {
                if (param.SubIndexType == DevDescCustomItemsLesDeviceTypes.DisabledParSubIndexType.All)
                    return true;

                foreach (int idx in param.SubIndexList)
                {
                    if (subIndex == idx)
                        return true;
                }
            }
            else
            {
                // Linear scan. An empty mask list gives false.
                foreach (DisabledParameterWithMask p in disabledParametersWithMask)
                {
                    // Compares only the bits selected by the mask. A mask of 0 matches every index
                    // when its Index is 0, and matches none when its Index is nonzero.
                    if ((index & (p.IndexMask)) == p.Index)
                        return true;
                }
            }
            return false;
        }
        #endregion

        #region methods for gettings additional connection infos from les devices in application
        /// <summary>
        /// Builds one entry per LES device reachable from the application. The controller of the
        /// application's own device comes first, when it is an LES controller with a parameter-list
        /// connector. Then come the LES field devices below each CAN master and EtherCAT master
        /// connector. Every lookup that fails returns the list built so far, which is empty at that
        /// point.
        /// </summary>
        internal static List<DevDescCustomItemsSlaveInfos> GetAllDevDescCustomItems(Guid guidApplication)
        {
            List<DevDescCustomItemsSlaveInfos> devDescSlaveInfos = new List<DevDescCustomItemsSlaveInfos>();

            // -1 marks "no primary project". The early return gives an empty list instead of
            // throwing.
            int projectHandle = -1;
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
                projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            if (projectHandle == -1)
                return devDescSlaveInfos;

            // The application guid must name an application object, and that application's
            // DeviceGuid must name a device object. Either lookup coming back as another type ends
            // the method with an empty list.
            IApplicationObject app = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guidApplication).Object as IApplicationObject;
            if (app == null) return devDescSlaveInfos;
            IDeviceObject connectedDevice = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, app.DeviceGuid).Object as IDeviceObject;
            if (connectedDevice == null) return devDescSlaveInfos;

            // The LES adapter registry is keyed by the device's object guid. The as-cast yields
            // null when the device is not registered there or is a field device, and then the
            // controller entry is skipped while the bus scan below still runs.
            LesControllerDevice controllerDevice = LES_Adapter.Instance.GetLesDevice(connectedDevice.MetaObject.ObjectGuid) as LesControllerDevice;

            if (controllerDevice != null)
            {
                IConnector lesConnector = APEnvironment.LanrovelLesAdapter.GetConnectorWithLesParameterList(connectedDevice);
                if (lesConnector != null)
                {
                    // For the controller the same connector is passed in both connector positions,
                    // whereas field devices below receive the bus master connector and their own
                    // slave connector.
                    devDescSlaveInfos.Add(new DevDescCustomItemsSlaveInfos(
                        controllerDevice.DevDescCustomItems,
                        lesConnector,
                        lesConnector,
                        controllerDevice));
                }
            }

            // CAN masters are handled before EtherCAT masters, so all CAN field devices appear in
            // the result ahead of the EtherCAT ones.
            int[] deviceTypeNumber = new int[] { APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanMaster, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster };
            foreach (int currDeviceTypeNummer in deviceTypeNumber)
            {
                // Returns every connector of that type within the application. Each connector is
                // processed on its own, so several masters of the same bus type are all scanned.
                List<IConnector5> connector = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(guidApplication, currDeviceTypeNummer);
                foreach (IConnector5 curCon in connector)
                {
                    List<IDeviceListEntry> slaveDev = null;
                    if (currDeviceTypeNummer == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanMaster)
                    {
                        // For CAN the master's device must have exactly one descendant of type
                        // number 15. Slaves are searched below that single entry, and with zero or
                        // several matches slaveDev stays null and the connector is skipped.
                        List<IDeviceListEntry> ownMasterDev = APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(curCon.GetDeviceObject(), 15);
                        if (ownMasterDev.Count == 1)
                        {
                            slaveDev = APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(ownMasterDev[0].DeviceObject, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanSlave);
                        }
                    }
                    else
                    {
                        // For EtherCAT the slaves are searched directly below the master
                        // connector's device, without an intermediate level.
                        slaveDev = APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(curCon.GetDeviceObject(), APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);
                    }

                    // Null only in the CAN branch when the intermediate device was not unique, and
                    // in that case nothing is added for this connector.
                    if (slaveDev != null)
                    {
                        foreach (IDeviceListEntry dev in slaveDev)
                        {
                            // Slaves that are not registered as LES field devices are skipped.
                            // This filters out third-party devices on the same bus.
                            LesFieldDevice fieldDevice = LES_Adapter.Instance.GetLesDevice(dev.DeviceObject.MetaObject.ObjectGuid) as LesFieldDevice;
                            if (fieldDevice != null)
                            {
                                // Pairs the bus master connector with the slave's own connector,
                                // so one entry describes both ends of the link.
                                IConnector slaveConnector = APEnvironment.LanrovelUtilities.DeviceObjects.GetSlaveConnectorFromSlaveDevice(dev.DeviceObject);
                                devDescSlaveInfos.Add(new DevDescCustomItemsSlaveInfos(
                                    fieldDevice.DevDescCustomItems,
                                    curCon,
                                    slaveConnector,
                                    fieldDevice));
                            }
                        }
                    }
                }
            }
            return devDescSlaveInfos;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Streams the custom item's XML with a forward-only reader. Each known element sets its
        /// properties from attributes, and absent attributes mostly keep the current value. The
        /// loop stops at the end of the data or at the closing tag named
        /// PlugInMain.CustomItemLesAdapter. ObjectValuePattern results are gathered locally and
        /// stored in LxdFile only after a successful pass, and the compare-dialog defaults are
        /// added only when that list is still empty at the end.
        /// </summary>
        private void ReadLesAdapterDataItem(ICustomItem item)
        {
            bool exitLoop = false;
            // Collected here and assigned to LxdFile in one step at the end. If an exception
            // escapes, LxdFile keeps its earlier pattern array.
            List<IDevDescCustomItemLxdFileObjectValuePattern> obValPatt = new List<IDevDescCustomItemLxdFileObjectValuePattern>();

            XmlTextReader mXmlTextReader = new XmlTextReader(new StringReader(item.Data));
            // With no resolver the reader does not fetch external entities or DTDs referenced by
            // the item data.
            mXmlTextReader.XmlResolver = null;
            while (!exitLoop)
            {
                // Read returns false at the end of the data. This is the exit taken when no
                // matching closing adapter tag appears, for example with the Bpb item.
                if (!mXmlTextReader.Read()) break;

                switch (mXmlTextReader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (mXmlTextReader.Name)
                        {
                            // The Version attribute is required: the System.Version constructor
                            // throws on null or malformed text, which aborts this item and is
                            // reported by Read. EncodedType is stored as read, null included.
                            case "LxdFile":
                                ((DevDescCustomItemLxdFile)LxdFile).LxdFileEncodedType = mXmlTextReader.GetAttribute("EncodedType");
                                ((DevDescCustomItemLxdFile)LxdFile).LxdFileVersion = new System.Version(mXmlTextReader.GetAttribute("Version"));
                                // DisableOfflineEdit is optional. Any value other than "true" in
                                // any letter case turns it off, and a missing attribute leaves the
                                // previous setting.
                                string lxdFileDisableOfflineEdit = mXmlTextReader.GetAttribute("DisableOfflineEdit");
                                if (lxdFileDisableOfflineEdit != null)
                                {
                                    ((DevDescCustomItemLxdFile)LxdFile).LxdFileDisableOfflineEdit = lxdFileDisableOfflineEdit.ToLower() == "true" ? true : false;
                                }
                                break;
                            // Each element adds a separate pattern. Duplicates are kept, and every
                            // element yields one entry even when its attributes fail to parse.
                            case "ObjectValuePattern":
                                {
                                    DevDescCustomItemLxdFileObjectValuePattern valPatt = new DevDescCustomItemLxdFileObjectValuePattern();
                                    int index;
                                    // Index is read as hexadecimal without a prefix, so "1A2B"
                                    // gives 6699. A "0x" prefix, a missing attribute or any other
                                    // malformed text fails the parse and leaves 0.
                                    int.TryParse(mXmlTextReader.GetAttribute("Index"), NumberStyles.HexNumber, null, out index);
                                    valPatt.Index = index;
                                    int subIndex;
                                    // SubIndex is decimal and is assigned only when it parses, so
                                    // a missing or bad value leaves the pattern's own default.
                                    if (int.TryParse(mXmlTextReader.GetAttribute("SubIndex"), out subIndex))
                                        valPatt.SubIndex = subIndex;
                                    valPatt.Pattern = mXmlTextReader.GetAttribute("Pattern");
                                    obValPatt.Add(valPatt);
                                }
                                break;
                            // All attributes are optional. Each present one overwrites the current
                            // value, so repeated ParameterSetFile elements combine, with later
                            // values winning.
                            case "ParameterSetFile":
                                {
                                    string attr = mXmlTextReader.GetAttribute("create");
                                    if (attr != null)
                                    {
                                        CreateParameterSet = attr.ToLower() == "true" ? true : false;
                                    }

                                    // The comparison is case-sensitive, and a value not listed
                                    // here leaves parameterSetType as it was.
                                    attr = mXmlTextReader.GetAttribute("fileType");
                                    if (attr != null)
                                    {
                                        switch (attr)
                                        {
                                            // "standard" explicitly resets the type to the same
                                            // value the field starts with.
                                            case "standard":
                                                parameterSetType = DevDescCustomItemsLesDeviceTypes.ParameterSetType.Unknown;
                                                break;
                                            case "i700":
                                                parameterSetType = DevDescCustomItemsLesDeviceTypes.ParameterSetType.I700Device;
                                                break;
                                            case "9400":
                                                parameterSetType = DevDescCustomItemsLesDeviceTypes.ParameterSetType.Unknown9400;
                                                break;
                                            case "controller_0x5000_0x5FFF":
                                                parameterSetType = DevDescCustomItemsLesDeviceTypes.ParameterSetType.Cinh30;
                                                break;
                                            case "i500":
                                                parameterSetType = DevDescCustomItemsLesDeviceTypes.ParameterSetType.I500;
                                                break;
                                            case "i500_FOE":
                                                parameterSetType = DevDescCustomItemsLesDeviceTypes.ParameterSetType.I500FoeBrake;
                                                break;
                                            case "i900_Prog":
                                                parameterSetType = DevDescCustomItemsLesDeviceTypes.ParameterSetType.I900Prog30;
                                                break;
                                            case "i500_motec":
                                                parameterSetType = DevDescCustomItemsLesDeviceTypes.ParameterSetType.ImotecEpad;
                                                break;
                                        }
                                    }

                                    // Only an explicit "true" in any case enables default values,
                                    // and any other present value disables them.
                                    attr = mXmlTextReader.GetAttribute("inclusiveDefaultValue");
                                    if (attr != null)
                                    {
                                        CreateParameterSetWithDefaultValues = attr.ToLower() == "true" ? true : false;
                                    }

                                    // A present but non-numeric countAxis sets CountAxis to 0
                                    // rather than keeping the previous value, because TryParse
                                    // writes 0 on failure.
                                    attr = mXmlTextReader.GetAttribute("countAxis");
                                    if (attr != null)
                                    {
                                        int intValue = 0;
                                        int.TryParse(attr, out intValue);
                                        CountAxis = intValue;
                                    }

                                    attr = mXmlTextReader.GetAttribute("exportImport");
                                    if (attr != null)
                                    {
                                        this.ExportImportParameterSet = attr.ToLower() == "true" ? true : false;
                                    }

                                    // Checked after fileType, so i500Advanced="true" wins over
                                    // whatever fileType chose in the same element. Any other value
                                    // leaves the type as fileType set it.
                                    attr = mXmlTextReader.GetAttribute("i500Advanced");
                                    if (attr != null && attr.ToLower() == "true")
                                    {
                                        parameterSetType = DevDescCustomItemsLesDeviceTypes.ParameterSetType.I500Advanced;
                                    }
                                    
                                    // Assigned unconditionally, so an element without
                                    // modeSelection clears a value from an earlier element.
                                    ParSetModeSelection = mXmlTextReader.GetAttribute("modeSelection");
                                }
                                break;
                            // The two flags are independent. The code does not require
                            // IsActiveModule to be combined with IsDeviceModule.
                            case "DeviceModule":
                                {
                                    string attr = mXmlTextReader.GetAttribute("IsDeviceModule");
                                    if (attr != null)
                                    {
                                        this.IsDeviceModule = attr.ToLower() == "true" ? true : false;
                                    }

                                    attr = mXmlTextReader.GetAttribute("IsActiveModule");
                                    if (attr != null)
                                    {
                                        this.IsActiveDeviceModule = attr.ToLower() == "true" ? true : false;
                                    }
                                }
                                break;
                            // The string attributes are copied unchanged with no validation. Only
                            // download is turned into a flag, and any present value other than
                            // "true" sets it false.
                            case "FirmwareFile":
                                {
                                    string attr = mXmlTextReader.GetAttribute("download");
                                    if (attr != null)
                                    {
                                        this.HasFirmwareDownload = attr.ToLower() == "true" ? true : false;
                                    }

                                    attr = mXmlTextReader.GetAttribute("Version");
                                    if (attr != null)
                                    {
                                        this.FirmwareVersion = attr;
                                    }

                                    attr = mXmlTextReader.GetAttribute("File");
                                    if (attr != null)
                                    {
                                        this.FirmwareFile = attr;
                                    }

                                    attr = mXmlTextReader.GetAttribute("PackageIdentificationPrefix");
                                    if (attr != null)
                                    {
                                        this.FirmwarePackageIdentificationPrefix = attr;
                                    }

                                    // Assigned unconditionally, like ParSetModeSelection, so a
                                    // missing attribute sets it to null.
                                    FirmwareModeSelection = mXmlTextReader.GetAttribute("modeSelection");
                                }
                                break;
                            case "ManualControl":
                                {
                                    string attr = mXmlTextReader.GetAttribute("Dialog");
                                    if (attr != null)
                                    {
                                        HasManualControl = attr.ToLower() == "true" ? true : false;
                                    }
                                }
                                break;
                            case "OpticalTracking":
                                {
                                    string attr = mXmlTextReader.GetAttribute("HasFunction");
                                    if (attr != null)
                                    {
                                        HasOpticalTracking = attr.ToLower() == "true" ? true : false;
                                    }
                                }
                                break;
                            case "DisabledParameters":
                                {
                                    // Consumes the child elements itself up to the closing
                                    // DisabledParameters tag, so the outer loop resumes after the
                                    // section. An empty self-closing section has no children and
                                    // the inner loop is not entered.
                                    bool exitInnerLoop = mXmlTextReader.IsEmptyElement;
                                    while (!exitInnerLoop)
                                    {
                                        if (!mXmlTextReader.Read())
                                            break;

                                        switch (mXmlTextReader.NodeType)
                                        {
                                            case XmlNodeType.Element:
                                                // Elements other than IndexParameter inside the
                                                // section are passed over. Attribute errors are
                                                // reported with the reader position, and reading
                                                // continues.
                                                if (mXmlTextReader.Name == "IndexParameter")
                                                {
                                                    // Collects any attribute error so that one message
                                                    // is shown per element, after all of its attributes
                                                    // have been examined.
                                                    bool exitWithError = false;
                                                    int index = 0;
                                                    string attr = mXmlTextReader.GetAttribute("Index");
                                                    // Index is decimal here, unlike the hexadecimal
                                                    // ObjectValuePattern index. A missing or bad value
                                                    // is an error, and index stays 0.
                                                    if (attr == null || int.TryParse(attr, out index) == false)
                                                        exitWithError = true;

                                                    // When IndexMask is present the element becomes a
                                                    // masked range and any SubIndex attribute is
                                                    // ignored. The mask entry is added whenever the mask
                                                    // parses.
                                                    attr = mXmlTextReader.GetAttribute("IndexMask");
                                                    if (attr != null)
                                                    {
                                                        int mask = 0;
                                                        if (int.TryParse(attr, out mask) == false)
                                                            exitWithError = true;
                                                        else
                                                            disabledParametersWithMask.Add(new DisabledParameterWithMask(index, mask));                                                        
                                                    }
                                                    else
                                                    {
                                                        // Without IndexMask a SubIndex attribute is
                                                        // required. Either "all" keeps the All kind, or a
                                                        // decimal number selects the Index kind.
                                                        int subIndex = 0;
                                                        DevDescCustomItemsLesDeviceTypes.DisabledParSubIndexType subIndexType = DevDescCustomItemsLesDeviceTypes.DisabledParSubIndexType.All;
                                                        attr = mXmlTextReader.GetAttribute("SubIndex");
                                                        if (attr == null)
                                                            exitWithError = true;
                                                        else
                                                        {
                                                            // The literal "all" is compared case-sensitively, so
                                                            // "All" is treated as a number and fails as a parse
                                                            // error.
                                                            if (attr != "all")
                                                            {
                                                                subIndexType = DevDescCustomItemsLesDeviceTypes.DisabledParSubIndexType.Index;
                                                                if (int.TryParse(attr, out subIndex) == false)
                                                                    exitWithError = true;
                                                            }
                                                            if (!exitWithError)
                                                            {
                                                                // A repeated index does not create a new entry. The
                                                                // existing entry's kind decides whether the new
                                                                // subindex is added, so mixing "all" and numbered
                                                                // elements for one index keeps whichever kind came
                                                                // first.
                                                                DisabledParameter dp = null;
                                                                if (disabledParameters.TryGetValue(index, out dp))
                                                                {
                                                                    dp.AddSubIndex(subIndex);
                                                                }
                                                                else
                                                                {
                                                                    disabledParameters.Add(index, new DisabledParameter(subIndex, subIndexType));
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // Only reports the problem. Parsing carries on with
                                                    // the next element, and entries already added stay
                                                    // in place.
                                                    if (exitWithError)
                                                        APEnvironment.Engine.Frame.MessageService.Error(string.Format("Error while reading device description for LES components!\n\nPosition {0},{1}", mXmlTextReader.LineNumber, mXmlTextReader.LinePosition));
                                                }
                                                break;
                                            // Closing tags of child elements are ignored. Only the
                                            // closing DisabledParameters tag ends the inner loop.
                                            case XmlNodeType.EndElement:
                                                if (mXmlTextReader.Name == "DisabledParameters")
                                                {
                                                    exitInnerLoop = true;
                                                }
                                                break;
                                        }
                                        if (exitInnerLoop)
                                            break;
                                    }
                                }
                                break;
                            // Each attribute is optional and decimal. A missing or bad value
                            // yields 0, and a new object replaces any earlier one even when all
                            // three values are 0.
                            case "CinhMotionAxis":
                                {
                                    int baseIndex = 0;
                                    int subIndex = 0;
                                    int bit = 0;
                                    string attr = mXmlTextReader.GetAttribute("BaseIndex");
                                    if (attr != null)
                                    {
                                        int.TryParse(attr, out baseIndex);
                                    }
                                    attr = mXmlTextReader.GetAttribute("SubIndex");
                                    if (attr != null)
                                    {
                                        int.TryParse(attr, out subIndex);
                                    }
                                    attr = mXmlTextReader.GetAttribute("Bit");
                                    if (attr != null)
                                    {
                                        int.TryParse(attr, out bit);
                                    }
                                    CinhFastMotionAxis = new DevDescCustomItemsCinhMotionAxis(baseIndex, subIndex, bit);
                                }
                                break;
                            case "ShowIPCDiagnosisTabPage":
                                {
                                    string attr = mXmlTextReader.GetAttribute("show");
                                    if (attr != null)
                                    {
                                        ShowIPCDiagnosisTabPage = attr.ToLower() == "true" ? true : false;
                                    }
                                }
                                break;
                            // Every id defaults to -1 when its attribute is absent. A present but
                            // malformed value becomes 0, because TryParse writes 0 on failure.
                            case "ProductCodeTA":
                                {
                                    string attr = mXmlTextReader.GetAttribute("showEditor");
                                    bool showEditor = false;
                                    if (attr != null)
                                    {
                                        showEditor = attr.ToLower() == "true" ? true : false;
                                    }
                                    long parameterId = -1;
                                    attr = mXmlTextReader.GetAttribute("parameterID");
                                    if (attr != null)
                                    {
                                        long.TryParse(attr, out parameterId);
                                    }
                                    // Read after parameterID, so it replaces that value when both
                                    // are present. Example: parameterID="123" with
                                    // parameterIdProductCode="abc" ends with 0, since the second
                                    // parse fails and writes 0.
                                    attr = mXmlTextReader.GetAttribute("parameterIdProductCode");
                                    if (attr != null)
                                    {
                                        long.TryParse(attr, out parameterId);
                                    }
                                    uint defaultProductCode = 0;
                                    attr = mXmlTextReader.GetAttribute("defaultProductCode");
                                    if (attr != null)
                                    {
                                        uint.TryParse(attr, out defaultProductCode);
                                    }
                                    long parameterIdTaName = -1;
                                    attr = mXmlTextReader.GetAttribute("parameterIdTaName");
                                    if (attr != null)
                                    {
                                        long.TryParse(attr, out parameterIdTaName);
                                    }
                                    long parameterIdTaVersion = -1;
                                    attr = mXmlTextReader.GetAttribute("parameterIdTaVersion");
                                    if (attr != null)
                                    {
                                        long.TryParse(attr, out parameterIdTaVersion);
                                    }
                                    long parameterIdTaDescription = -1;
                                    attr = mXmlTextReader.GetAttribute("parameterIdTaDescription");
                                    if (attr != null)
                                    {
                                        long.TryParse(attr, out parameterIdTaDescription);
                                    }
                                    long parameterIdTaManufacturer = -1;
                                    attr = mXmlTextReader.GetAttribute("parameterIdTaManufacturer");
                                    if (attr != null)
                                    {
                                        long.TryParse(attr, out parameterIdTaManufacturer);
                                    }

                                    ProductCodeTAEditor = new DevDescCustomItemsProductCodeTa(showEditor, parameterId, defaultProductCode,
                                                                                              parameterIdTaName, parameterIdTaVersion, parameterIdTaDescription, parameterIdTaManufacturer);
                                }
                                break;
                            // The constructor call below replaces the whole LpkFile, so
                            // ProductLine, MainDeviceNodeName and display nodes from an earlier
                            // LpkFile element are discarded.
                            case "LpkFile":
                                {
                                    string attr = mXmlTextReader.GetAttribute("create");
                                    bool create = false;
                                    string prefixFileName = "";
                                    if (attr != null)
                                    {
                                        create = attr.ToLower() == "true" ? true : false;
                                    }
                                    attr = mXmlTextReader.GetAttribute("prefixFileName");
                                    if (attr != null)
                                    {
                                        prefixFileName = attr;
                                    }

                                    // Must come before ProductLine and MainDeviceNodeName are set,
                                    // because those are written onto the new object.
                                    LpkFile = new DevDescCustomItemsLpkFileAttr(create, prefixFileName);

                                    attr = mXmlTextReader.GetAttribute("productLine");
                                    if (attr != null)
                                    {
                                        LpkFile.ProductLine = attr;
                                    }
                                    attr = mXmlTextReader.GetAttribute("mainDeviceNodeName");
                                    if (attr != null)
                                    {
                                        LpkFile.MainDeviceNodeName = attr;
                                    }
                                }
                                break;
                            case "LdaFileForIsmPlc":
                                {
                                    string attr = mXmlTextReader.GetAttribute("create");
                                    if (attr != null)
                                    {
                                        LdaFileForIsmPlc = attr.ToLower() == "true" ? true : false;
                                    }
                                }
                                break;
                            // Each element appends one node, with empty strings for missing
                            // attributes. Nodes are added to the current LpkFile, so their order
                            // relative to the LpkFile element matters.
                            case "LpkDisplayNodes":
                                {
                                    string language = "";
                                    string name = "";
                                    string attr = mXmlTextReader.GetAttribute("language");
                                    if (attr != null)
                                    {
                                        language = attr;
                                    }
                                    attr = mXmlTextReader.GetAttribute("name");
                                    if (attr != null)
                                    {
                                        name = attr;
                                    }
                                    // LpkFile is set in the constructor and only ever replaced by
                                    // a new object, so this check does not skip nodes in this
                                    // class.
                                    if (LpkFile != null)
                                        LpkFile.DisplayNodes.Add(new DevDescCustomItemsLpkFileDisplayNodesAttr(language, name));
                                }
                                break;
                            // The flag is set false for any present value other than "true" in any
                            // case, and it keeps its previous value when the attribute is missing.
                            case "BackPlaneBus":
                                {
                                    string attr = mXmlTextReader.GetAttribute("indexBased");
                                    if (attr != null)
                                    {
                                        this.BackPlaneBusIndexBased = (attr.ToLower() == "true");
                                    }
                                }
                                break;
                            // Replaces any earlier CompilerErrorTypes. An element without the
                            // attribute still creates an object with the flag false.
                            case "CompilerError":
                                {
                                    bool showFreeWheelingTaskError = false;
                                    string attr = mXmlTextReader.GetAttribute("ShowFreeWheelingTaskError");
                                    if (attr != null)
                                    {
                                        showFreeWheelingTaskError = (attr.ToLower() == "true");
                                    }

                                    CompilerErrorTypes = new DevDescCustomItemsCompilerError(showFreeWheelingTaskError);
                                }
                                break;
                            // Consumes its own children up to the closing tag, in the same way as
                            // the DisabledParameters section. A self-closing element has no
                            // children and is skipped.
                            case "ParameterListForCompareDialog":
                                {
                                    bool exitInnerLoop = mXmlTextReader.IsEmptyElement;
                                    while (!exitInnerLoop)
                                    {
                                        if (!mXmlTextReader.Read())
                                            break;

                                        switch (mXmlTextReader.NodeType)
                                        {
                                            case XmlNodeType.Element:
                                                if (mXmlTextReader.Name == "Object")
                                                {
                                                    try
                                                    {
                                                        // Index and subIndex go through the utilities
                                                        // helper, which accepts hexadecimal IEC syntax. Any
                                                        // exception from it is caught below, reported with
                                                        // the reader position, and that Object element is
                                                        // dropped.
                                                        int index = APEnvironment.LanrovelUtilities.GetIntValueIncludedHexIecSyntax(mXmlTextReader.GetAttribute("index"));
                                                        int subIndex = APEnvironment.LanrovelUtilities.GetIntValueIncludedHexIecSyntax(mXmlTextReader.GetAttribute("subIndex"));

                                                        // The entry is added before its optional attributes
                                                        // are read, so the index pair is kept even when
                                                        // ignore or the compare window is absent.
                                                        DevDescCustomItemsParameterListForCompareDialogEntry entry = new DevDescCustomItemsParameterListForCompareDialogEntry(index, subIndex);
                                                        ParameterListForCompareDialog.Add(entry);

                                                        string ignore = mXmlTextReader.GetAttribute("ignore");
                                                        if (ignore != null)
                                                        {
                                                            entry.Ignore = ignore.ToLower() == "true" ? true : false;
                                                        }
                                                        string window = mXmlTextReader.GetAttribute("compareWindowInIncrementsOfDeviceValue");
                                                        if(window != null)
                                                        {
                                                            int windowValue = 0;
                                                            // A non-numeric window becomes 0 because TryParse
                                                            // writes 0 on failure, while a missing attribute
                                                            // leaves the entry's own default.
                                                            int.TryParse(window, out windowValue);
                                                            entry.CompareWindowInIncrementsOfDeviceValue = windowValue;
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        // Reports the element position and continues with
                                                        // the next Object element, so one bad entry does not
                                                        // drop the rest of the list.
                                                        APEnvironment.Engine.Frame.MessageService.Error(string.Format("Error while reading device description for LES components!\n\nPosition {0},{1}", mXmlTextReader.LineNumber, mXmlTextReader.LinePosition));
                                                    }
                                                }
                                                break;
                                            case XmlNodeType.EndElement:
                                                if (mXmlTextReader.Name == "ParameterListForCompareDialog")
                                                {
                                                    exitInnerLoop = true;
                                                }
                                                break;
                                        }
                                        if (exitInnerLoop)
                                            break;
                                    }
                                }
                                break;
                        }

                        break;
                    // Only the plain adapter name ends the loop early. Other closing tags,
                    // including that of the Bpb item, are passed over, and the loop then ends at
                    // the end of the data.
                    case XmlNodeType.EndElement:
                        if (mXmlTextReader.Name == PlugInMain.CustomItemLesAdapter)
                        {
                            exitLoop = true;
                        }
                        break;
                }
            }
            // Closing the reader also closes the underlying StringReader. The steps after it run
            // only when parsing did not throw.
            mXmlTextReader.Close();
            // Defaults are added only when the list is empty after this item, so any explicit
            // Object entry in the description turns them off entirely.
            if (ParameterListForCompareDialog.Count == 0)
            {
                this.InsertDefaultValuesForParameterListForCompareDialog();
            }
            ((DevDescCustomItemLxdFile)LxdFile).LxdFileObjectValuePattern = obValPatt.ToArray();
        }

        /// <summary>
        /// Picks a fixed list of compare-dialog entries from the connector's device identification
        /// and appends them. Pairs from the selected table are marked Ignore, and some
        /// identifications also add entries with a compare window of 50. An identification that
        /// matches none of the cases adds nothing.
        /// </summary>
        private void InsertDefaultValuesForParameterListForCompareDialog()
        {
            if (connector == null)
            {
                return;
            }

            // Assumes the connector belongs to a device object with a device identification. Any
            // exception raised here propagates to Read and is reported there.
            string devId = connector.GetDeviceObject().DeviceIdentification.Id;
            int[,] toIgnore = null;
            // The checks run in order and stop at the first match, so an identification matching
            // several prefixes gets only the first matching list. The last case needs exact
            // equality rather than a prefix.
            if (devId.StartsWith("3B_690550") || devId.StartsWith("3B_690555"))
            {
                toIgnore = new int[,]{
                    {24672,0},{24666,0},
                    {9440,0},{9440,1},{9440,2},{9440,3},{9440,4},{9440,5},{9440,6},{9440,7},{9440,8},{9440,9},{9440,10},{9440,11},{9440,12},{9440,13},{9440,14},{9440,15},{9440,16},
                    {9441,0},{9441,1},{9441,2},{9441,3},{9441,4},{9441,5},{9441,6},{9441,7},{9441,8},{9441,9},{9441,10},{9441,11},{9441,12},{9441,13},{9441,14},{9441,15},{9441,16}};
            }
            else if (devId.StartsWith("3B_690700"))
            {
                toIgnore = new int[,]{
                    {24770,1},{24770,2},{24666,0},{24719,1},{26818,1},{26818,2},{26714,0},{26767,1}};
                // Entries with a compare window are added before the ignored pairs below, so they
                // come first in the list.
                DevDescCustomItemsParameterListForCompareDialogEntry p = new DevDescCustomItemsParameterListForCompareDialogEntry(10626, 0);
                p.CompareWindowInIncrementsOfDeviceValue = 50;
                ParameterListForCompareDialog.Add(p);
                p = new DevDescCustomItemsParameterListForCompareDialogEntry(12674, 0);
                p.CompareWindowInIncrementsOfDeviceValue = 50;
                ParameterListForCompareDialog.Add(p);
            }
            else if (devId.StartsWith("3B_1900"))
            {
                toIgnore = new int[,]{
                    {24770,1},{24770,2},{24666,0},{24719,1}};
                DevDescCustomItemsParameterListForCompareDialogEntry p = new DevDescCustomItemsParameterListForCompareDialogEntry(10626, 0);
                p.CompareWindowInIncrementsOfDeviceValue = 50;
                ParameterListForCompareDialog.Add(p);
            }
            else if (devId.Equals("1028 8020") || devId.Equals("1028 8030"))
            {
                toIgnore = new int[,]{
                    {24640,0},{10288,0},{24672,0},{24754,0},{24698,2},{24753,0},{24800,0},{24801,0},{10566,1},{10566,2},{24760,0},{10272,11},{11522,1},{10362,6},{10362,7},
                    {10503,1},{24831,0},{24689,0},{24770,1},{24770,2},{24666,0},{10626,0}};
            }
            // toIgnore stays null for unmatched identifications, so nothing is added and the
            // compare dialog list stays empty.
            if (toIgnore != null)
            {
                // GetLength(0) counts the rows, and each row holds one index and one subindex that
                // become a single entry marked Ignore.
                for (int i = 0; i < toIgnore.GetLength(0); i++)
                {
                    DevDescCustomItemsParameterListForCompareDialogEntry p = new DevDescCustomItemsParameterListForCompareDialogEntry(toIgnore[i, 0], toIgnore[i, 1]);
                    p.Ignore = true;
                    ParameterListForCompareDialog.Add(p);
                }
            }
        }
        #endregion
    }
}
