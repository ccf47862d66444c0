/*
 * Editor page that lists the FSoE master connectors below the current EtherCAT connector and lets
 * the user pair each master with a slave whose data sizes match. UpdateView rebuilds the whole
 * grid. CollectFSoEDevices walks the IO provider tree and sorts FSoE connectors into master and
 * slave dictionaries, summing their PDO sizes. FillModel then builds one row per master, each with
 * a combo list of eligible slaves. Accepting an edit or clicking Clear All writes the pairing as
 * connector parameters on both the master and the slave device objects inside one undo compound
 * action, then rebuilds the view. While the control handle exists, a project-structure
 * subscription refreshes the page when devices below the associated device change and the page is
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using System.Linq;

namespace PELTELOR.ElreVia.Ethercat.Safety
{
    public class SafetyFSoEConnPage : UserControl, IEditorPage, IEditorPageAppearance, IVisibleEditor
    {
        #region fields

        // Type id / module type of an FSoE connector
        private const int FSOE_MODULE_TYPE = 68;

        /// <summary>
        /// Replaced by a new instance on each UpdateView call and null before the first one;
        /// ClearAll_Click reads its Sentinel.
        /// </summary>
        private FSoEConnModel _model;
        /// <summary>
        /// Non-null exactly while OnProjectStructureChanged is subscribed; AttachEvents uses it to
        /// avoid subscribing twice.
        /// </summary>
        private IProjectStructure _projectStructure;
        /// <summary>
        /// Starts true, so structure changes are ignored until the host first shows the page.
        /// </summary>
        private bool _bIsHidden = true;

        // Holds the ID of the connector that is currently selected
        internal int ConnectorId { get; set; } = -1;

        #endregion

        public SafetyFSoEConnPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates _toolStrip.
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();
        }

        #region IEditorPage members

        public string PageName
        {
            get { return Strings.EtherCATSafetyFSoEPageName; }
        }

        public System.Drawing.Icon Icon { get { return null; } }

        public Control Control { get { return this; } }

        public string PageIdentifier { get { return "EtherCATSafetyFSoEPage"; } }

        #endregion

        #region IVisibleEditor members

        /// <summary>
        /// Gets or sets the IConnectorEditorFrame instance associated with this view.
        /// </summary>
        internal IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        /// <summary>
        /// Gets or sets the connector editor associated with this view.
        /// </summary>
        internal EthercatMasterConnectorEditor Editor { get; set; }

        /// <summary>
        /// Called, if the page is hidden or displayed. We use that to optimize performance of 
        /// the editor check if the view must be updated or the event handler must be detached.
        /// </summary>
        public bool IsHidden
        {
            get { return _bIsHidden; }
            // Showing the page rebuilds the view before the flag is cleared; hiding it only sets
            // the flag, which makes OnProjectStructureChanged return early.
            set
            {
                if (value == false)
                    UpdateView();

                _bIsHidden = value;
            }
        }

        #endregion

        #region Event handling

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Subscribing here ties the structure-change handler to the lifetime of the window
            // handle, and OnHandleDestroyed undoes it.
            AttachEvents();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            DetachEvents();
        }

        internal void AttachEvents()
        {
            // Subscribes only if not already subscribed and a primary project is open; with no
            // project open, nothing is attached until this method runs again.
            if (_projectStructure == null && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                _projectStructure.Changed += new PSChangedEventHandler(OnProjectStructureChanged);
            }
        }

        internal void DetachEvents()
        {
            if (_projectStructure != null)
            {
                // Removing with a fresh delegate works because delegate equality compares the
                // target and the method, not the instance.
                _projectStructure.Changed -= new PSChangedEventHandler(OnProjectStructureChanged);
                _projectStructure = null;
            }
        }

        private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            if (_bIsHidden)
                return;

            // If a subdevice is inserted, deleted or moved in then update our view
            Guid GuidParentMD = Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;
            // Returns on the first relevant change, because a single UpdateView rebuilds
            // everything.
            foreach (IPSChange changes in e.Changes)
            {
                switch (changes.Action)
                {
                    case PSChangeAction.Inserted:
                    case PSChangeAction.Deleted:
                    case PSChangeAction.MovedIn:
                        // Only changes to device objects count; other object types are skipped.
                        if (typeof(IDeviceObject).IsAssignableFrom(changes.AffectedNode.ObjectType))
                        {
                            // Walks all ancestors, so a device inserted two levels below the
                            // associated device also triggers a refresh.
                            for (IPSNode parent = changes.AffectedNode.ParentNode; parent != null; parent = parent.ParentNode)
                            {
                                if (parent.ObjectGuid == GuidParentMD)
                                {
                                    UpdateView();
                                    return;
                                }
                            }
                        }
                        // Changes with any other action are ignored.
                        break;
                }
            }
        }

        #endregion

        internal void UpdateView()
        {
            // Rows are never updated in place; every refresh builds a new model and recomputes
            // each row's combo list.
            _model = new FSoEConnModel(_parametersTree);
            _parametersTree.Model = _model;
            // If the connector is not an IIoProvider, the view keeps the new, empty model.
            IIoProvider ioprovider = ConnectorEditorFrame.GetConnector(ConnectorId, false) as IIoProvider;
            if (ioprovider != null)
            {
                LDictionary<Guid, SafetyConnection> dictFSoEMDevices = new LDictionary<Guid, SafetyConnection>();
                LDictionary<Guid, SafetyConnection> dictFSoESDevices = new LDictionary<Guid, SafetyConnection>();
                CollectFSoEDevices(ioprovider, dictFSoEMDevices, dictFSoESDevices);
                FillModel(ioprovider.GetMetaObject().ProjectHandle, dictFSoEMDevices, dictFSoESDevices);
                _model.AdjustColumnWidths();
            }
        }

        internal void FillModel(int nProjectHandle, LDictionary<Guid, SafetyConnection> dictMDevices, LDictionary<Guid, SafetyConnection> dictSubDevices)
        {
            try
            {
                // The outer update bracket covers every AddNode call, and AddNode nests its own
                // pair inside it.
                _parametersTree.BeginUpdate();

                // get device icons
                foreach (KeyValuePair<Guid, SafetyConnection> itemM in dictMDevices)
                {
                    // Falls back to the factory's small icon if the object can't be read, isn't a
                    // device or has no icon; the result may still be null.
                    Bitmap deviceIcon = (APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, itemM.Key)?.Object as IDeviceObject)?.DeviceInfo.Icon?.ToBitmap();
                    if (deviceIcon == null)
                    {
                        deviceIcon = APEnvironment.CreateDeviceObjectFactory()?.SmallIcon?.ToBitmap();
                    }

                    // Each list starts with an entry carrying Guid.Empty, the value that the save
                    // path treats as no pairing.
                    LList<EditableComboBoxItem> lstItem = new LList<EditableComboBoxItem>() { new EditableComboBoxItem(Guid.Empty, "") };
                    foreach (KeyValuePair<Guid, SafetyConnection> itemS in dictSubDevices)
                    {
                        // A slave is withheld when another master already references it and that
                        // master's pairing differs from this one's. Example: if master B points to
                        // slave S and master A is unpaired, S is not offered to A.
                        bool bAlreadyUsed = false;
                        // Proof other master devices
                        foreach (var x in
                            dictMDevices.Where(item => item.Value.GuidConnection == itemS.Key && 
                                                       item.Key != itemM.Key && 
                                                       item.Value.GuidConnection != itemM.Value.GuidConnection).Select(item => new { }))
                        {
                            bAlreadyUsed = true;
                        }
                        // Sizes must cross-match. A master with Rx 6 and Tx 4 only accepts a slave
                        // with Tx 6 and Rx 4.
                        if (bAlreadyUsed == false && itemM.Value.RxSize == itemS.Value.TxSize && itemM.Value.TxSize == itemS.Value.RxSize)
                        {
                            lstItem.Add(new EditableComboBoxItem(itemS.Key, itemS.Value.Name));
                        }
                    }

                    // Each master node gets its own list instance, built fresh in this iteration.
                    FSoEConnNode node = new FSoEConnNode(itemM.Key, deviceIcon, itemM.Value, lstItem);
                    _model.AddNode(node);
                }
            }
            finally
            {
                // In the finally block, so an exception while filling still ends the update
                // bracket.
                _parametersTree.EndUpdate();
            }
        }

        internal void CollectFSoEDevices(IIoProvider ioprovider, LDictionary<Guid, SafetyConnection> dictMDevices, LDictionary<Guid, SafetyConnection> dictSubDevices)
        {
            //collect fsoe devices
            CollectFSoEDevice(ioprovider, dictMDevices, dictSubDevices);
            // Depth-first, parent before children, with both dictionaries shared across the
            // recursion. A later entry with the same device GUID overwrites an earlier one.
            foreach (IIoProvider childProvider in ioprovider.Children)
            {
                CollectFSoEDevices(childProvider, dictMDevices, dictSubDevices);
            }
        }

        private void CalcConnSize(PDOITEM item, SafetyConnection safeCon)
        {
            // Sums uiSize over all entries of one PDO item.
            uint uiCalcedDataSize = 0;
            foreach (PDOITEMENTRY entry in item.Entry)
            {
                uiCalcedDataSize += entry.uiSize;
            }
            // calc connection sizes
            if (item.Type == PDOTYPE.RX)
            {
                // Adds to a running total, because a connection can span several PDO items; every
                // item not of type RX counts toward TxSize.
                safeCon.RxSize += uiCalcedDataSize;
            }
            else
            {
                safeCon.TxSize += uiCalcedDataSize;
            }
        }

        internal void CollectFSoEDevice(IIoProvider ioprovider, LDictionary<Guid, SafetyConnection> dictMDevices, LDictionary<Guid, SafetyConnection> dictSubDevices)
        {
            // Only connectors of the FSoE module type are recorded; CollectFSoEDevices still
            // visits their children.
            if (ioprovider.TypeId != FSOE_MODULE_TYPE)
                return;
            IMetaObject moParentDevice = ioprovider.GetMetaObject();
            //Read Safetypdoinformation from childdevice
            var _saveLoadHandler = new LoadSavePDOData();
            var lstItems = new ArrayList();
            // Fills lstItems with the PDO items loaded from the connector's configuration.
            _saveLoadHandler.LoadDataFromConfig(lstItems, ioprovider as IConnector);
            // The name shown in the grid and in the combo lists has the form "object name (device
            // type name)".
            SafetyConnection safeCon = new SafetyConnection()
            {
                Name = moParentDevice.Name + " (" + (moParentDevice.Object as IDeviceObject).DeviceInfo.Name + ")",
            };

            //Fill list with masterFSoE and slaveFSoE devices
            ILogicalDevice mapParentDevice = moParentDevice.Object as ILogicalDevice;
            // A logical device whose first mapped device is not mapped is recorded as a slave,
            // with all of its PDO items summed; every other FSoE connector is handled as a master.
            if (mapParentDevice != null && mapParentDevice.MappedDevices.Count > 0 && !mapParentDevice.MappedDevices[0].IsMapped)
            {
                dictSubDevices[moParentDevice.ObjectGuid] = safeCon;
                foreach (PDOITEM item in lstItems)
                {
                    CalcConnSize(item, safeCon);
                }
            }
            else
            {
                // Reads the master's stored pairing, which is kept only if the referenced object
                // still exists; stale references load as unpaired.
                Guid GuidConnectedSubDevice = ConvertHelper.ConvertStringArrayGuid(ioprovider.ParameterSet.GetParameter(ETCConstants.ETC_FSOECONNECTIONGUID)?.Value);
                if (GuidConnectedSubDevice != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(moParentDevice.ProjectHandle, GuidConnectedSubDevice))
                {
                    safeCon.GuidConnection = GuidConnectedSubDevice;
                }
                // A master is listed only if at least one PDO item is flagged as a master safety
                // PDO, and only those items count toward its sizes.
                foreach (PDOITEM item in lstItems.Cast<PDOITEM>().Where(item => item.bSafetyPDOTypeMaster == true))
                {
                    dictMDevices[moParentDevice.ObjectGuid] = safeCon;
                    CalcConnSize(item, safeCon);
                }
            }

            return;
        }

        #region Editing

        private void ClearAll_Click(object sender, EventArgs e)
        {
            // Modified notifications are suppressed and all writes are grouped into one undo
            // compound action; the finally block restores both.
            int nProjectHandle = Editor.GetHost().ProjectHandle;
            IUndoManager2 undoManager = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle) as IUndoManager2;
            try
            {
                ETCNotification.SkipModifiedEvent = true;
                undoManager?.BeginCompoundAction("ClearAll_Click");

                // Walks only root rows, clearing each non-empty pairing.
                for (int i = 0; i < _model.Sentinel.ChildCount; i++)
                {
                    var child = _model.Sentinel.GetChild(i) as FSoEConnNode;
                    if (child != null && child.Connection.GuidConnection != Guid.Empty)
                    {
                        // Clearing the GUID before saving makes SaveFSoEConnection look up the
                        // slave stored on the master, so both sides have their parameters removed.
                        child.Connection.GuidConnection = Guid.Empty;
                        //only write to objects 
                        SaveFSoEConnection(nProjectHandle, child.ObjectGuid, child.Connection);
                    }
                }
            }
            finally
            {
                undoManager?.EndCompoundAction();
                ETCNotification.SkipModifiedEvent = false;
            }
            // The rebuild makes slaves freed by the clear appear in the combo lists again.
            UpdateView();
        }

        private void ParametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            FSoEConnNode safetyFSoEnode = _parametersTree.GetModelNode(e.Node) as FSoEConnNode;
            if (safetyFSoEnode == null)
                return;

            // Only a connection with EditChange set is saved; the flag is cleared before writing.
            if (safetyFSoEnode.Connection.EditChange== false)
                return;

            int nProjectHandle = Editor.GetHost().ProjectHandle;
            IUndoManager2 undoManager = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle) as IUndoManager2;
            try
            {
                ETCNotification.SkipModifiedEvent = true;
                undoManager?.BeginCompoundAction("ParametersTree_AfterEditAccepted");
                safetyFSoEnode.Connection.EditChange = false;
                //only write to objects 
                SaveFSoEConnection(nProjectHandle, safetyFSoEnode.ObjectGuid, safetyFSoEnode.Connection);
            }
            finally
            {
                undoManager?.EndCompoundAction();
                ETCNotification.SkipModifiedEvent = false;
            }
            // The rebuild recomputes the eligible slaves after the new pairing.
            UpdateView();
        }

        /// <summary>
        /// Writes the master side first, then the slave that safeconn.GuidConnection points to, or
        /// when unpairing, the slave that the master referenced before.
        /// </summary>
        private void SaveFSoEConnection(int nProjectHandle, Guid GuidMDevice, SafetyConnection safeconn)
        {
            // The stored slave must be looked up before SaveFSoEMConnection runs, because when
            // unpairing that call removes the parameter the lookup reads.
            Guid GuidSDevice = safeconn.GuidConnection != Guid.Empty ? safeconn.GuidConnection : GetStoredSDevice(nProjectHandle, GuidMDevice);
            SaveFSoEMConnection(nProjectHandle, GuidMDevice, safeconn);
            SaveFSoESConnection(nProjectHandle, GuidSDevice, safeconn);
        }

        /// <summary>
        /// Reads the slave GUID currently stored on the master's FSoE connector, or Guid.Empty.
        /// </summary>
        private Guid GetStoredSDevice(int nProjectHandle, Guid GuidMDevice)
        {
            // Reads without taking the object for modification.
            var dev = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, GuidMDevice)?.Object as IDeviceObject;
            if (dev != null)
            {
                foreach (IConnector con in dev.Connectors)
                {
                    IParameter param = (con.HostParameterSet as IParameterSet2)?.GetParameter(ETCConstants.ETC_FSOECONNECTIONGUID);
                    // The first FSoE connector holding a valid GUID of an existing object wins;
                    // otherwise Guid.Empty is returned.
                    if (con.ModuleType == FSOE_MODULE_TYPE && param != null)
                    {
                        Guid guid = ConvertHelper.ConvertStringArrayGuid(param.Value);
                        if (guid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
                            return guid;
                    }
                }
            }
            return Guid.Empty;
        }

        private void SaveFSoEMConnection(int nProjectHandle, Guid GuidMDevice, SafetyConnection safeconn)
        {
            IMetaObject moConnectedDevice = null;
            try
            {
                // Takes the master object for modification; the finally block commits it.
                moConnectedDevice = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, GuidMDevice);
                var dev = moConnectedDevice?.Object as IDeviceObject;
                if (dev != null)
                {
                    //iterate over connectors to find fsoe connector
                    foreach (IConnector con in dev.Connectors)
                    {
                        // Every FSoE connector with a non-empty host parameter set is updated, not
                        // just the first.
                        if (con.HostParameterSet.Count != 0 && con.ModuleType == FSOE_MODULE_TYPE)
                        {
                            if (safeconn.GuidConnection == Guid.Empty)
                            {
                                // An empty GUID means unpairing, so the stored GUID parameter is
                                // dropped.
                                con.HostParameterSet.RemoveParameter(ETCConstants.ETC_FSOECONNECTIONGUID);
                            }
                            else
                            {
                                //add parameters to parameterset, so it will be included on next load or save!
                                AddFSoEConnectionParameter(con, ETCConstants.ETC_FSOECONNECTIONGUID, safeconn.GuidConnection);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception is swallowed and the grid is rebuilt from the stored state.
                UpdateView();
            }
            finally
            {
                // Commits the object whenever it was obtained for modification, even after an
                // exception.
                if (moConnectedDevice != null && moConnectedDevice.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(moConnectedDevice, true, null);
            }
        }

        private void SaveFSoESConnection(int nProjectHandle, Guid GuidSDevice, SafetyConnection safeconn)
        {
            IMetaObject moConnectedDevice = null;
            try
            {
                moConnectedDevice = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, GuidSDevice);
                var dev = moConnectedDevice?.Object as IDeviceObject;
                if (dev != null)
                {
                    //iterate over connectors to find fsoe connector
                    foreach (IConnector con in dev.Connectors)
                    {
                        if (con.HostParameterSet.Count != 0 && con.ModuleType == FSOE_MODULE_TYPE)
                        {
                            if (safeconn.GuidConnection == Guid.Empty)
                            {
                                // Unpairing removes both the GUID parameter and the sizes
                                // parameter from the slave.
                                con.HostParameterSet.RemoveParameter(ETCConstants.ETC_FSOECONNECTIONSDEVGUID);
                                con.HostParameterSet.RemoveParameter(ETCConstants.ETC_FSOECONNECTIONSIZES);
                            }
                            else
                            {
                                //add parameters to parameterset, so it will be included on next load or save!
                                AddFSoEConnectionParameter(con, ETCConstants.ETC_FSOECONNECTIONSDEVGUID, safeconn.GuidConnection);
                                AddFSoEConnectionSizeParameter(con, ETCConstants.ETC_FSOECONNECTIONSIZES, safeconn);
                            }
                        }
                    }
                }
            }
            catch
            {
                UpdateView();
            }
            finally
            {
                if (moConnectedDevice != null && moConnectedDevice.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(moConnectedDevice, true, null);
            }
        }

        private void AddFSoEConnectionParameter(IConnector con, long lParameter, Guid GuidSubDevice)
        {
            // Writes nothing if the connector is null, its parameter set is not an IParameterSet2,
            // or it has no string table; the pattern match also binds stringTable.
            if (!((con?.HostParameterSet as IParameterSet2)?.StringTable is IStringTable stringTable))
            {
                return;
            }

            IParameterSet2 parameterSet = (IParameterSet2)con.HostParameterSet;
            IParameter param = parameterSet.GetParameter(lParameter);
            // On first write the parameter is created read-only in the General section, as a
            // 16-byte array, which is the size of a Guid.
            if (param == null)
            {
                IParameterSection2 section2 = SectionHelper.GetOrCreateSection(parameterSet, null, "General");
                if (section2 != null)
                {
                    IStringRef minValue = stringTable.CreateStringRef("", "", "");
                    IStringRef name = stringTable.CreateStringRef("", "", "FSoE Connection Guid");
                    param = parameterSet.AddParameter(
                        lParameter,
                        name,
                        minValue,
                        AccessRight.Read,
                        AccessRight.Read,
                        ChannelType.None,
                        "std:ARRAY[0..15] OF BYTE",
                        section2);
                }
            }
            if (param != null)
            {
                // Guid.ToByteArray gives the 16 bytes that GetStoredSDevice and CollectFSoEDevice
                // later read back through ConvertStringArrayGuid; the converted text is wrapped in
                // square brackets.
                string strValue = ConvertHelper.ConvertArrayToString(GuidSubDevice.ToByteArray());
                param.Value = "[" + strValue + "]";
            }
        }

        private void AddFSoEConnectionSizeParameter(IConnector con, long lParameter, SafetyConnection safecon)
        {
            if (!((con?.HostParameterSet as IParameterSet2)?.StringTable is IStringTable stringTable))
            {
                return;
            }

            IParameterSet2 parameterSet = (IParameterSet2)con.HostParameterSet;
            IParameter param = parameterSet.GetParameter(lParameter);
            // Created on first write as an array of two WORDs.
            if (param == null)
            {
                IParameterSection2 section2 = SectionHelper.GetOrCreateSection(parameterSet, null, "General");
                if (section2 != null)
                {
                    IStringRef minValue = stringTable.CreateStringRef("", "", "");
                    IStringRef name = stringTable.CreateStringRef("", "", "FSoE Connection Sizes");
                    param = parameterSet.AddParameter(
                        lParameter,
                        name,
                        minValue,
                        AccessRight.Read,
                        AccessRight.Read,
                        ChannelType.None,
                        "std:ARRAY[0..1] OF WORD",
                        section2);
                }
            }
            if (param != null)
            {
                // Stored in order Rx then Tx, in hexadecimal display mode.
                string strValue = ConvertHelper.ConvertArrayToString(
                    new[]
                    {
                        safecon.RxSize,
                        safecon.TxSize
                    }, DisplayMode.Hexadecimal);
                param.Value = strValue;
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components container only on an explicit dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated by MS Windows Forms Designer.")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyFSoEConnPage));
            _parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            _toolStrip = new System.Windows.Forms.ToolStrip();
            _btClearAll = new System.Windows.Forms.ToolStripButton();
            _toolStrip.SuspendLayout();
            SuspendLayout();
            // 
            // _parametersTree
            // 
            _parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(_parametersTree, "_parametersTree");
            _parametersTree.AutoRestoreSelection = false;
            _parametersTree.BackColor = System.Drawing.SystemColors.Window;
            _parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            _parametersTree.DoNotShrinkColumnsAutomatically = true;
            _parametersTree.ForceFocusOnClick = false;
            _parametersTree.GridLines = true;
            _parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            _parametersTree.HideSelection = false;
            _parametersTree.ImmediateEdit = true;
            _parametersTree.Indent = 20;
            _parametersTree.KeepColumnWidthsAdjusted = false;
            _parametersTree.Model = null;
            _parametersTree.MultiSelect = true;
            _parametersTree.Name = "_parametersTree";
            _parametersTree.NoSearchStrings = false;
            _parametersTree.OnlyWhenFocused = false;
            _parametersTree.OpenEditOnDblClk = true;
            _parametersTree.ReadOnly = false;
            _parametersTree.Scrollable = true;
            _parametersTree.ShowLines = true;
            _parametersTree.ShowPlusMinus = true;
            _parametersTree.ShowRootLines = true;
            _parametersTree.ToggleOnDblClk = false;
            this._parametersTree.AfterEditAccepted += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this.ParametersTree_AfterEditAccepted);
            // 
            // _toolStrip
            // 
            resources.ApplyResources(_toolStrip, "_toolStrip");
            _toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            _toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            _btClearAll});
            _toolStrip.Name = "_toolStrip";
            _toolStrip.TabStop = true;
            // 
            // _btClearAll
            // 
            _btClearAll.Name = "_btClearAll";
            resources.ApplyResources(_btClearAll, "_btClearAll");
            _btClearAll.Click += new System.EventHandler(ClearAll_Click);
            // 
            // SafetyFSoEConnPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            Controls.Add(_toolStrip);
            Controls.Add(_parametersTree);
            Name = "SafetyFSoEConnPage";
            _toolStrip.ResumeLayout(false);
            _toolStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The grid, whose Model is replaced by UpdateView on every refresh.
        /// </summary>
        private TreeTableView _parametersTree;
        private System.ComponentModel.IContainer components;
        private ToolStrip _toolStrip;
        private ToolStripButton _btClearAll;
        #endregion
    }

    /// <summary>
    /// Mutable record shared by collection, the grid node and saving, so changes made through a
    /// node are what SaveFSoEConnection writes.
    /// </summary>
    internal class SafetyConnection
    {
        /// <summary>
        /// Built as "object name (device type name)" in CollectFSoEDevice.
        /// </summary>
        internal string Name { get; set; }

        /// <summary>
        /// Starts at 0 and grows with each RX PDO item passed to CalcConnSize.
        /// </summary>
        internal uint RxSize { get; set; }

        internal uint TxSize { get; set; }

        /// <summary>
        /// Guid.Empty means unpaired, both when loaded and when saved.
        /// </summary>
        internal Guid GuidConnection { get; set; }

        /// <summary>
        /// Checked and cleared by ParametersTree_AfterEditAccepted before saving.
        /// </summary>
        internal bool EditChange { get; set; }
    }
}
