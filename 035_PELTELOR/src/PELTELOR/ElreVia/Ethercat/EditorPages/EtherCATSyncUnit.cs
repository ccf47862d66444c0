/*
 * Editor page that lets a user define named sync units on an EtherCAT master connector and assign
 * slave devices to them. Reload builds two tree-table models. The unit model starts with a default
 * entry and then the names parsed from the master's sync-unit list parameter. The slave model is
 * filled by walking the master's IO provider tree. Button, text-box and edit handlers change only
 * these in-memory models and set _bChange. Save then writes the list back to the master and a
 * 1-based unit index onto each slave's connectors inside one undo compound action, while static
 * helpers make the same writes for a single device from its description file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Ethercat;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
    /// <summary>
    /// Page control shown in the master connector editor; it works only after ConnectorEditorFrame,
    /// ConnectorId and Editor are set, because creating the handle triggers Reload, which reads all
    /// three.
    /// </summary>
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_master_sync_units.htm")]
    public class EtherCATSyncUnit : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance
    {
        /// <summary>
        /// Model for the slave table; rebuilt on every Reload and linked to _unitSyncModel so slave
        /// rows can refer to unit names.
        /// </summary>
        private SlaveSyncListModel _slaveSyncModel;
        /// <summary>
        /// Model for the sync-unit table; FillOneSlave reads it while filling the slave model, so
        /// it must be filled first.
        /// </summary>
        private SyncUnitListModel  _unitSyncModel;
        /// <summary>
        /// Set by SetProjectChangeFlag whenever the models are edited; Save writes nothing unless
        /// it is true, and clears it only after a successful write.
        /// </summary>
        private bool               _bChange;
        /// <summary>
        /// Non-null exactly while this page is subscribed to the project's Changed event, which
        /// keeps AttachEvents from subscribing twice.
        /// </summary>
        private IProjectStructure  _projectStructure;
        /// <summary>
        /// Backing field for IsOnline; while true both tables are read-only.
        /// </summary>
        protected bool             _bIsOnline;

        private System.ComponentModel.IContainer components;
        private TreeTableView _slaveTable;
        private SplitContainer splitContainer1;
        private TreeTableView _syncTable;
        private ToolStrip _toolSyncUnitList;
        private ToolStripButton _btAdd;
        private ToolStripButton _btDelete;
        private ToolStripTextBox _tbSyncUnit;
        private ToolStripButton _btAssign;

        #region Constructor and destructor
        /// <summary>
        /// Initializes a new instance of the EtherCATSyncUnit class.
        /// </summary>
        public EtherCATSyncUnit()
        {
            InitializeComponent();
            // Toolbar renderer is set after InitializeComponent, because the designer code creates
            // the toolbar.
            _toolSyncUnitList.Renderer = new ProfessionalToolStripRenderer();
        }

        /// <summary>
        /// Disposes the designer container only on explicit disposal, never from the finalizer
        /// path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region IEditorPageContext Members
        /// <summary>
        /// Frame used by Reload, Save and SetProjectChangeFlag to fetch the master connector
        /// identified by ConnectorId.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }
        public int ConnectorId                            { get; set; }
        /// <summary>
        /// Owning editor; OnProjectStructureChanged and Reload read the master device through it
        /// without a null check.
        /// </summary>
        internal EthercatMasterConnectorEditor Editor     { get; set; }
        #endregion

        #region Inits
        /// <summary>
        /// Handle creation is the point where the page subscribes to project changes and fills both
        /// tables for the first time.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            AttachEvents();
            Reload();
        }

        /// <summary>
        /// Unsubscribes when the handle goes away, so a destroyed page does not keep reloading on
        /// project edits.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            DetachEvents();
        }

        /// <summary>
        /// Subscribes only if not already subscribed and a primary project exists; with no project
        /// open the page gets no change notifications.
        /// </summary>
        internal void AttachEvents()
        {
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
                // Removal works with a fresh delegate because C# delegates compare equal when they
                // have the same target and method.
                _projectStructure.Changed -= new PSChangedEventHandler(OnProjectStructureChanged);
                _projectStructure = null;
            }
        }

        /// <summary>
        /// Reloads when a device node is inserted, removed or moved anywhere below the master
        /// device. Other actions and non-device nodes are ignored.
        /// </summary>
        private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            // The master's GUID is fetched once per event and compared against every ancestor of
            // each affected node.
            Guid master = Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;
            foreach (IPSChange change in e.Changes)
            {
                switch (change.Action)
                {
                    case PSChangeAction.NodesInserted:
                    case PSChangeAction.NodesRemoved:
                    case PSChangeAction.NodesMoved:
                        // Walks upward starting at the affected node's parent. For example, a
                        // slave inserted under a coupler under this master matches at the second
                        // step.
                        if (typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                            for (IPSNode node = change.AffectedNode.ParentNode; node != null; node = node.ParentNode)
                                if (node.ObjectGuid == master)
                                {
                                    Reload();
                                    // Returns after the first match, so a batch of changes causes
                                    // at most one Reload.
                                    return;
                                }
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region Publics
        /// <summary>
        /// Discards both models and rebuilds them from the stored project data, so any unsaved
        /// edits in the tables are lost. Failures are only traced, which can leave the tables
        /// partly filled.
        /// </summary>
        public void Reload()
        {
            try
            {
                _slaveSyncModel = new SlaveSyncListModel(_slaveTable);
                _slaveTable.Model = _slaveSyncModel;
                _unitSyncModel = new SyncUnitListModel(_syncTable);
                _syncTable.Model = _unitSyncModel;
                // Links the slave model to the unit model before any slave rows are added.
                _slaveSyncModel.SyncUnitModel = _unitSyncModel;

                // The default unit is always the first entry; the saved names follow it in stored
                // order.
                _unitSyncModel.AddNode(Strings.DefaultSyncUnit, true);
                IConnector master = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                foreach (string syncUnit in GetSyncUnitList(master))
                    _unitSyncModel.AddNode(syncUnit, false);
                AdjustColumnWidth(_syncTable);

                IDeviceObject masterDevice = Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                try
                {
                    _slaveTable.BeginUpdate();
                    // Slaves are read from the master device's first connector and its IO provider
                    // subtree. BeginUpdate and EndUpdate bracket the fill so the table redraws
                    // once.
                    FillSlaveSyncList(_slaveSyncModel, masterDevice.Connectors[0] as IIoProvider);
                }
                finally
                {
                    _slaveTable.EndUpdate();
                }
                AdjustColumnWidth(_slaveTable);
                // Sets the toolbar buttons for the freshly built models.
                DoControls();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Parses the master's list parameter, stored by SaveSyncUnitList as a bracketed, quoted,
        /// comma-separated text. For example, "['A','B']" becomes "A,B" and then ["A","B"]. A
        /// missing connector, missing parameter or empty value gives an empty list.
        /// </summary>
        private static LList<string> GetSyncUnitList(IConnector con)
        {
            string syncUnits;
            if (con != null && con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCUNITLIST))
            {
                syncUnits = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST).Value;
                if (!string.IsNullOrEmpty(syncUnits))
                    return syncUnits.Replace("[", "").Replace("]", "").Replace("'", "").Split(',').ToLList();
            }
            return new LList<string>();
        }

        internal void AdjustColumnWidth(TreeTableView view)
        {
            for (int i = 0; i < view.Columns.Count; i++)
                view.AdjustColumnWidth(i, true);
        }

        /// <summary>
        /// Adds one slave row if the provider passes the filters. It must have TypeId 65, a
        /// vendor-id parameter, and an FMMU parameter that parses to a positive integer.
        /// </summary>
        internal void FillOneSlave(SlaveSyncListModel model, IIoProvider ioprovider)
        {
            string compatibility = string.Empty;
            int value;

            if (ioprovider.TypeId != 65 || !ioprovider.ParameterSet.Contains(ETCConstants.ETC_VENDORIDSLAVE))
                return;

            if (!ioprovider.ParameterSet.Contains(ETCConstants.ETC_FMMUPARAADR))
                return;

            compatibility = ioprovider.ParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR).Value;
            if (string.IsNullOrEmpty(compatibility) || !int.TryParse(compatibility, out value))
                return;
            if (value <= 0)
                return;

            string syncUnit = string.Empty;
            // The stored sync-unit value is an index into SyncUnits(true). For example, with a
            // count of 3, a stored 2 selects entry 2. A missing or unparsable value leaves the row
            // unassigned without marking a change.
            compatibility = ioprovider.ParameterSet.GetParameter(ETCConstants.ETC_SYNCUNIT)?.Value;
            if (!string.IsNullOrEmpty(compatibility) && int.TryParse(compatibility, out value))
            {
                LList<string> syncUnits = _unitSyncModel.SyncUnits(true);
                // A parseable value that is 0 or negative, or not below the count, leaves the row
                // unassigned and marks the project changed. The next Save then rewrites or removes
                // the slave's stored index.
                if (value > 0 && value < syncUnits.Count)
                    syncUnit = syncUnits[value];
                else
                    SetProjectChangeFlag();
            }

            IMetaObject mo = ioprovider.GetMetaObject();
            SlaveSyncData data = new SlaveSyncData(mo.ProjectHandle, mo.ObjectGuid, syncUnit);
            model.AddNode(data);
        }

        /// <summary>
        /// Pre-order depth-first walk: each provider is tested before its children, so rows appear
        /// parent first.
        /// </summary>
        internal void FillSlaveSyncList(SlaveSyncListModel model, IIoProvider ioprovider)
        {
            FillOneSlave(model, ioprovider);
            foreach (IIoProvider child in ioprovider.Children)
                FillSlaveSyncList(model, child);
        }

        /// <summary>
        /// Writes only when bCommit is true and edits are pending. The unit list is written first,
        /// then each slave's index, all inside one undo compound action that is closed in finally
        /// even if a write throws.
        /// </summary>
        public void Save(bool bCommit)
        {
            IConnector master = null;
            if (bCommit && _bChange)
                master = ConnectorEditorFrame.GetConnector(ConnectorId, true);

            IUndoManager undoManager = null;
            try
            {
                if (master != null)
                {
                    LList<string> syncUnits;
                    undoManager = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                    if (undoManager != null)
                        undoManager.BeginCompoundAction("SaveSyncUnits");

                    syncUnits = _unitSyncModel.SyncUnits(false);
                    SaveSyncUnitList(master, syncUnits);

                    foreach (SlaveSyncNode node in _slaveSyncModel.GetSlaveSyncNodes)
                    {
                        // Index stored per slave is its unit's position in SyncUnits(false) plus
                        // one. For example, with ["A","B"], "B" becomes 2. A name not in the list
                        // stays -1, so the slave's parameter is removed.
                        int index = syncUnits.IndexOf(node.Data.SlaveSyncUnit);
                        if (index >= 0)
                            index++;
                        CheckSyncUnit(node, index);
                    }
                    _bChange = false;
                }
            }
            finally
            {
                if (undoManager != null)
                    undoManager.EndCompoundAction();
            }
        }

        /// <summary>
        /// Skips slaves whose object no longer exists in the project, and opens the object for
        /// writing only when CheckChange reports a difference.
        /// </summary>
        private static void CheckSyncUnit(SlaveSyncNode node, int iSyncIndex)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(node.Data.ProjectHandle, node.Data.ObjectGuid))
                return;

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(node.Data.ProjectHandle, node.Data.ObjectGuid);
            if (CheckChange(iSyncIndex, mo))
                SaveSyncUnit(node, iSyncIndex);
        }

        /// <summary>
        /// Returns true if any connector with host parameters differs from iSyncIndex. An index of
        /// 2 against a stored "2" is no change, while a stored "3" is a change. An index of 0 or
        /// below counts as a change wherever the parameter still exists. A missing parameter counts
        /// as a change only for a positive index.
        /// </summary>
        private static bool CheckChange(int iSyncIndex, IMetaObject mo)
        {
            bool bChanged = false;
            if (!((mo?.Object) is IDeviceObject))
                return bChanged;

            foreach (IConnector con in (mo.Object as IDeviceObject).Connectors)
            {
                if (con.HostParameterSet.Count == 0)
                    continue;

                if (con.HostParameterSet.Contains(ETCConstants.ETC_SYNCUNIT))
                {
                    if (iSyncIndex <= 0 ||
                        con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCUNIT).Value != iSyncIndex.ToString())
                        bChanged = true;
                }
                else if (iSyncIndex > 0)
                    bChanged = true;
            }
            return bChanged;
        }

        /// <summary>
        /// For every connector with host parameters, sets the index, creating the parameter if
        /// needed, or removes it when iSyncIndex is not positive. Errors are traced, and the object
        /// is stored in finally if it was opened for modification.
        /// </summary>
        private static void SaveSyncUnit(SlaveSyncNode node, int iSyncIndex)
        {
            IMetaObject mo = null;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(node.Data.ProjectHandle, node.Data.ObjectGuid);
                foreach (IConnector con in (mo?.Object as IDeviceObject).Connectors)
                {
                    if (con.HostParameterSet.Count == 0)
                        continue;

                    if (iSyncIndex > 0)
                    {
                        IParameter param = con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCUNIT);
                        if (param == null)
                            param = CreateSyncParam(con);
                        if (param != null)
                            param.Value = iSyncIndex.ToString();
                    }
                    else
                        con.HostParameterSet.RemoveParameter(ETCConstants.ETC_SYNCUNIT);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            finally
            {
                if (mo != null && mo.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(mo, true);
            }
        }

        /// <summary>
        /// Adds the sync-unit parameter to the connector's "General" section, creating the section
        /// if necessary. The parameter is a read-only UINT whose description string ref names the
        /// sync unit. Returns null when no section is obtained.
        /// </summary>
        internal static IParameter CreateSyncParam(IConnector conwrite)
        {
            IParameter pParam = null;
            IParameterSection2 section;
            IParameterSet2 param = null;
            IStringTable stringtab = null;

            try
            {
                param = (IParameterSet2)conwrite.HostParameterSet;
                stringtab = param.StringTable;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }

            section = SectionHelper.GetOrCreateSection(param, null, "General");
            if (section != null)
            {
                IStringRef stringref = stringtab.CreateStringRef("", "", "");
                IStringRef stringref2 = stringtab.CreateStringRef("", "", ETCConstants.ETC_DESCR_SYNCUNIT);
                pParam = param.AddParameter(ETCConstants.ETC_SYNCUNIT, stringref2, stringref, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UINT", section);
            }
            return pParam;
        }

        /// <summary>
        /// Writes the list as a STRING array parameter. For two units the type is "std:ARRAY[0..1]
        /// OF STRING" and the value is "['A','B']".
        /// </summary>
        internal static void SaveSyncUnitList(IConnector con, LList<string> liSyncUnits)
        {
            if (liSyncUnits.Count > 0)
            {
                string type = string.Format("std:ARRAY[0..{0}] OF STRING", liSyncUnits.Count - 1);
                IParameter10 par = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST) as IParameter10;
                // An existing parameter whose array size no longer matches is removed and
                // recreated, because the declared type encodes the element count.
                if (par != null && par.ParamType != type)
                {
                    con.HostParameterSet.RemoveParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST);
                    par = null;
                }
                if (par == null)
                {
                    par = con.HostParameterSet.AddParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST, "SyncUnitList", AccessRight.None, AccessRight.None, ChannelType.None, type) as IParameter10;
                    // The list parameter is created with SetDownload(false).
                    par.SetDownload(false);
                }
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < liSyncUnits.Count; i++)
                {
                    if (sb.Length > 0)
                        sb.Append(",");
                    sb.Append("'" + liSyncUnits[i] + "'");
                }
                par.Value = "[" + sb.ToString() + "]";
            }
            else
                con.HostParameterSet.RemoveParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST);
        }

        /// <summary>
        /// Assigns a device to the sync unit named in its description file, outside the editor
        /// page. It acts only if the device has a meta object, a master connector is found, and the
        /// master's enable flag parses as true.
        /// </summary>
        internal static void CheckSyncUnit(IDeviceObject device)
        {
            IMetaObject moMaster;
            IConnector conMaster;
            XMLFileHelper xmlFile;

            if (device == null || device.MetaObject == null)
                return;

            moMaster = ETCNotification.GetMaster(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
            conMaster = ETCHelper.GetConnectorMaster(moMaster);
            if (conMaster == null)
                return;

            // A missing or unparsable flag leaves hasSyncUnits false, so nothing is written.
            bool.TryParse(conMaster.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENABLESYNCUNITS)?.Value, out bool hasSyncUnits);
            if (!hasSyncUnits)
                return;

            xmlFile = new XMLFileHelper(device);
            xmlFile.ReadDescription();
            if (string.IsNullOrEmpty(xmlFile.SyncUnit))
                return;
            UpdateSyncUnit(xmlFile.SyncUnit, moMaster, conMaster, device.MetaObject);
        }

        /// <summary>
        /// Returns the 1-based position of a name compared trimmed and case-insensitive, or -1 if
        /// absent. For example, ["A","B"] with " b" gives 2. With several matches the last one
        /// wins.
        /// </summary>
        private static int FindIndex(LList<string> liSyncUnits, string stSyncUnit)
        {
            int index = -1;
            foreach (string stSync in liSyncUnits.Where(stUnit => String.Compare(stUnit.Trim(), stSyncUnit.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0))
                index = liSyncUnits.IndexOf(stSync) + 1;
            return index;
        }

        /// <summary>
        /// Looks up the unit's index in the master list. If the name is absent it is appended and
        /// saved first; if no positive index results, the device is left untouched.
        /// </summary>
        private static void UpdateSyncUnit(string stSyncUnit, IMetaObject moMaster, IConnector conMaster, IMetaObject moDevice)
        {
            LList<string> units = GetSyncUnitList(conMaster);
            int iIndex = FindIndex(units, stSyncUnit);
            if (iIndex <= 0)
                iIndex = SaveSyncUnitList(stSyncUnit, moMaster, units);
            if (iIndex <= 0)
                return;

            IMetaObject moWrite = null;
            try
            {
                moWrite = APEnvironment.ObjectMgr.GetObjectToModify(moDevice);
                // Only the device's first connector receives the index, unlike SaveSyncUnit, which
                // writes every connector with host parameters.
                IConnector conwrite = (moWrite?.Object as IDeviceObject)?.Connectors[0];
                IParameter param = conwrite?.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCUNIT);
                if (param == null) param = CreateSyncParam(conwrite);
                if (param != null) param.Value = iIndex.ToString();
            }
            catch { }
            finally
            {
                if (moWrite != null && moWrite.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(moWrite, true);
            }
        }

        /// <summary>
        /// Appends the name to the caller's list, which mutates it, and stores the whole list on
        /// the master. Returns the new 1-based index, or 0 if opening or writing threw. The finally
        /// block still runs after the return inside try.
        /// </summary>
        private static int SaveSyncUnitList(string stSyncUnit, IMetaObject moMaster, LList<string> liSyncUnits)
        {
            liSyncUnits.Add(stSyncUnit);
            int iIndex = FindIndex(liSyncUnits, stSyncUnit);
            IMetaObject mo = null;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(moMaster);
                SaveSyncUnitList(ETCHelper.GetConnectorMaster(mo), liSyncUnits);
                return iIndex;
            }
            catch { }
            finally
            {
                if (mo != null && mo.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(mo, true);
            }
            return 0;
        }
        #endregion

        #region IEditorPage Members
        public string PageName
        {
            get
            {
                return Strings.EthercatSyncUnitPageName;
            }
        }

        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Fixed identifier of this page within the editor.
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return "EthercatSyncUnitEditorPage";
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Add is enabled only for a non-empty name not already in the list, compared
        /// case-insensitively. Delete is enabled only when the selection holds no fixed node.
        /// Assign is enabled only for exactly one selected unit and at least one selected slave.
        /// </summary>
        private void DoControls()
        {
            bool bEnable = false;

            if (!string.IsNullOrEmpty(_tbSyncUnit.Text))
            {
                bEnable = true;
                foreach (SyncUnitNode node in _unitSyncModel.GetSyncUnitNodes)
                {
                    if (String.Compare(node.SyncUnit, _tbSyncUnit.Text, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        bEnable = false;
                        break;
                    }
                }
            }
            _btAdd.Enabled = bEnable;

            bEnable = false;
            if (_unitSyncModel.GetNbrSelectedSyncUnitNodes > 0)
            {
                bEnable = true;
                foreach (SyncUnitNode node in _unitSyncModel.GetSelectedSyncUnitNodes)
                {
                    if (node.Fixed)
                    {
                        bEnable = false;
                        break;
                    }
                }
            }
            _btDelete.Enabled = bEnable;
            _btAssign.Enabled = _unitSyncModel.GetNbrSelectedSyncUnitNodes == 1 && _slaveSyncModel.GetNbrSelectedSlaveSyncNodes > 0;
        }

        /// <summary>
        /// Calls GetConnector with true and ignores the returned connector, then sets _bChange so
        /// the next Save commits.
        /// </summary>
        private void SetProjectChangeFlag()
        {
            ConnectorEditorFrame.GetConnector(ConnectorId, true);
            _bChange = true;
        }
        #endregion

        private void _tbSyncUnit_TextChanged(object sender, EventArgs e)
        {
            DoControls();
        }

        /// <summary>
        /// Also reached from Return in the text box, which calls it directly regardless of the
        /// button's Enabled state.
        /// </summary>
        private void _btAdd_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(_tbSyncUnit.Text))
                _unitSyncModel.AddNode(_tbSyncUnit.Text, false);
            DoControls();
            _slaveSyncModel.Refresh();
            SetProjectChangeFlag();
        }

        /// <summary>
        /// Asks once for confirmation if any slave is assigned to a selected unit, with the name
        /// compared case-insensitively. Units nobody uses are deleted without asking.
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e)
        {
            PromptResult result = PromptResult.Ignore;
            bool bFound = false;

            foreach (SlaveSyncNode node in _slaveSyncModel.GetSlaveSyncNodes)
            {
                foreach (SyncUnitNode node2 in _unitSyncModel.GetSelectedSyncUnitNodes)
                {
                    if (String.Compare(node.Data.SlaveSyncUnit, node2.SyncUnit, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        bFound = true;
                        result = APEnvironment.MessageService.Prompt(Strings.PromptDeleteSyncUnit, PromptChoice.YesNo, PromptResult.Yes, "DeleteSyncUnit");
                        break;
                    }
                }
                // Once the prompt has been answered the scan stops, so the user sees at most one
                // prompt per click.
                if (result != PromptResult.Ignore)
                    break;
            }

            if (result == PromptResult.Yes || !bFound)
            {
                // Slaves keep the removed name in their data; at Save it is not found, so their
                // sync-unit parameter is removed.
                foreach (SyncUnitNode node in _unitSyncModel.GetSelectedSyncUnitNodes)
                    node.Model.RemoveNode(node);
                DoControls();
                _slaveSyncModel.Refresh();
                SetProjectChangeFlag();
            }
        }

        private void _syncTable_SelectionChanged(object sender, EventArgs e)
        {
            DoControls();
        }

        /// <summary>
        /// After a unit is renamed, every slave whose non-empty unit name no longer appears in
        /// SyncUnits(true) takes the edited value, so assignments follow the rename. The check uses
        /// case-sensitive Contains.
        /// </summary>
        private void _syncTable_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            LList<string> syncUnits = _unitSyncModel.SyncUnits(true);
            foreach (SlaveSyncNode node in _slaveSyncModel.GetSlaveSyncNodes)
            {
                if (!syncUnits.Contains(node.Data.SlaveSyncUnit) && !string.IsNullOrEmpty(node.Data.SlaveSyncUnit))
                    node.Data.SlaveSyncUnit = e.Value.ToString();
            }
            _slaveSyncModel.Refresh();
            SetProjectChangeFlag();
        }

        /// <summary>
        /// Copies the value just edited on one slave row to every other selected slave row and
        /// raises a change event for each copied row.
        /// </summary>
        private void _slaveTable_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            if (e.Node != null)
            {
                SlaveSyncNode reference = _slaveSyncModel.View.GetModelNode(e.Node) as SlaveSyncNode;
                foreach (SlaveSyncNode node in _slaveSyncModel.GetSelectedSlaveSyncNodes)
                {
                    if (node != reference)
                    {
                        node.Data.SlaveSyncUnit = reference.Data.SlaveSyncUnit;
                        _slaveSyncModel.RaiseChanged(node);
                    }
                }
                SetProjectChangeFlag();
            }
        }

        private void _tbSyncUnit_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                _btAdd_Click(sender, e);
        }

        #region IEditorPageAppearance2 Members
        /// <summary>
        /// Both tables are returned in the online-mode exclude list.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                return new List<Control> { _slaveTable, _syncTable };
            }
        }

        /// <summary>
        /// Changing the value toggles read-only on both tables; setting the same value again does
        /// nothing.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return _bIsOnline;
            }
            set
            {
                if (_bIsOnline != value)
                {
                    _slaveTable.ReadOnly = value;
                    _syncTable.ReadOnly = value;
                    _bIsOnline = value;
                }
            }
        }

        public bool HasOnlineMode
        {
            get
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Repeats the enablement check from DoControls, then gives every selected slave the name
        /// of the single selected unit.
        /// </summary>
        private void _btAssign_Click(object sender, EventArgs e)
        {
            if (_unitSyncModel.GetNbrSelectedSyncUnitNodes != 1 || _slaveSyncModel.GetNbrSelectedSlaveSyncNodes == 0)
                return;
            foreach (SlaveSyncNode node in _slaveSyncModel.GetSelectedSlaveSyncNodes)
                node.Data.SlaveSyncUnit = _unitSyncModel.GetSelectedSyncUnitNodes[0].SyncUnit;
            _slaveSyncModel.Refresh();
            SetProjectChangeFlag();
        }

        #region Component Designer generated code
        /// <summary>
        /// Designer-generated layout: the slave table sits in the split container's first panel,
        /// and the unit table with its toolbar sits in the second. All event handlers are wired
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EtherCATSyncUnit));
            this._slaveTable = new TreeTableView();
            this.splitContainer1 = new SplitContainer();
            this._syncTable = new TreeTableView();
            this._toolSyncUnitList = new ToolStrip();
            this._btAdd = new ToolStripButton();
            this._tbSyncUnit = new ToolStripTextBox();
            this._btDelete = new ToolStripButton();
            this._btAssign = new ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this._toolSyncUnitList.SuspendLayout();
            this.SuspendLayout();
            //
            // _slaveTable
            //
            this._slaveTable.AllowColumnReorder = false;
            resources.ApplyResources(this._slaveTable, "_slaveTable");
            this._slaveTable.AutoRestoreSelection = false;
            this._slaveTable.BackColor = System.Drawing.SystemColors.Window;
            this._slaveTable.BorderStyle = BorderStyle.Fixed3D;
            this._slaveTable.DoNotShrinkColumnsAutomatically = false;
            this._slaveTable.ForceFocusOnClick = false;
            this._slaveTable.GridLines = false;
            this._slaveTable.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._slaveTable.HideSelection = false;
            this._slaveTable.ImmediateEdit = true;
            this._slaveTable.Indent = 20;
            this._slaveTable.KeepColumnWidthsAdjusted = true;
            this._slaveTable.Model = null;
            this._slaveTable.MultiSelect = true;
            this._slaveTable.Name = "_slaveTable";
            this._slaveTable.NoSearchStrings = false;
            this._slaveTable.OnlyWhenFocused = false;
            this._slaveTable.OpenEditOnDblClk = true;
            this._slaveTable.ReadOnly = false;
            this._slaveTable.Scrollable = true;
            this._slaveTable.ShowLines = true;
            this._slaveTable.ShowPlusMinus = true;
            this._slaveTable.ShowRootLines = true;
            this._slaveTable.ToggleOnDblClk = false;
            this._slaveTable.AfterEditAccepted += new TreeTableViewEditEventHandler(this._slaveTable_AfterEditAccepted);
            //
            // splitContainer1
            //
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this._slaveTable);
            this.splitContainer1.Panel2.Controls.Add(this._syncTable);
            this.splitContainer1.Panel2.Controls.Add(this._toolSyncUnitList);
            //
            // _syncTable
            //
            this._syncTable.AllowColumnReorder = false;
            resources.ApplyResources(this._syncTable, "_syncTable");
            this._syncTable.AutoRestoreSelection = false;
            this._syncTable.BackColor = System.Drawing.SystemColors.Window;
            this._syncTable.BorderStyle = BorderStyle.Fixed3D;
            this._syncTable.DoNotShrinkColumnsAutomatically = false;
            this._syncTable.ForceFocusOnClick = false;
            this._syncTable.GridLines = false;
            this._syncTable.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._syncTable.HideSelection = false;
            this._syncTable.ImmediateEdit = true;
            this._syncTable.Indent = 20;
            this._syncTable.KeepColumnWidthsAdjusted = true;
            this._syncTable.Model = null;
            this._syncTable.MultiSelect = true;
            this._syncTable.Name = "_syncTable";
            this._syncTable.NoSearchStrings = false;
            this._syncTable.OnlyWhenFocused = false;
            this._syncTable.OpenEditOnDblClk = true;
            this._syncTable.ReadOnly = false;
            this._syncTable.Scrollable = true;
            this._syncTable.ShowLines = true;
            this._syncTable.ShowPlusMinus = true;
            this._syncTable.ShowRootLines = true;
            this._syncTable.ToggleOnDblClk = false;
            this._syncTable.AfterEditAccepted += new TreeTableViewEditEventHandler(this._syncTable_AfterEditAccepted);
            this._syncTable.SelectionChanged += new EventHandler(this._syncTable_SelectionChanged);
            //
            // _toolSyncUnitList
            //
            resources.ApplyResources(this._toolSyncUnitList, "_toolSyncUnitList");
            this._toolSyncUnitList.GripStyle = ToolStripGripStyle.Hidden;
            this._toolSyncUnitList.Items.AddRange(new ToolStripItem[] {
                this._btAdd,
                this._tbSyncUnit,
                this._btDelete,
                this._btAssign});
            this._toolSyncUnitList.Name = "_toolSyncUnitList";
            this._toolSyncUnitList.TabStop = true;
            //
            // _btAdd
            //
            resources.ApplyResources(this._btAdd, "_btAdd");
            this._btAdd.Image = Strings.Add;
            this._btAdd.Name = "_btAdd";
            this._btAdd.Click += new EventHandler(this._btAdd_Click);
            //
            // _tbSyncUnit
            //
            resources.ApplyResources(this._tbSyncUnit, "_tbSyncUnit");
            this._tbSyncUnit.Name = "_tbSyncUnit";
            this._tbSyncUnit.KeyUp += new KeyEventHandler(this._tbSyncUnit_KeyUp);
            this._tbSyncUnit.TextChanged += new EventHandler(this._tbSyncUnit_TextChanged);
            //
            // _btDelete
            //
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.Click += new EventHandler(this._btDelete_Click);
            //
            // _btAssign
            //
            resources.ApplyResources(this._btAssign, "_btAssign");
            this._btAssign.Name = "_btAssign";
            this._btAssign.Click += new EventHandler(this._btAssign_Click);
            //
            // EtherCATSyncUnit
            //
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            this.Name = "EtherCATSyncUnit";
            resources.ApplyResources(this, "$this");
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this._toolSyncUnitList.ResumeLayout(false);
            this._toolSyncUnitList.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
