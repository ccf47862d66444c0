using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Commands;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType
{
    partial class PeTypeCtrl : UserControl, IPeEditor, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {
        public static readonly int CountLanguages = 2;
        private readonly IConnectorEditor editor;
        private IOnlineDevice onlineDevice;
        private TreeTableView treeTableView;
        /// <summary>
        /// Peer editor that Update_Click refreshes after this page; it stays null until Init is
        /// called, and the refresh skips it while null.
        /// </summary>
        private IPeEditor peInstEditor;
        /// <summary>
        /// The three context menu items mirror the toolbar buttons; EnableDisableMenus copies each
        /// button's Enabled state onto its item.
        /// </summary>
        private readonly MenuItem miContextAddVarItem;
        private readonly MenuItem miContextDeleteItem;
        private readonly MenuItem miContextAddFbDutItem;

        private IContainer components;
        private ToolStrip topToolStrip;
        private ToolStripButton tsbAddFbOrDut;
        private ToolStripButton tsbAddVariable;
        private ToolStripButton buildToolStripButton;
        private ToolStripButton toolStripButton1;
        private Panel pnTable;
        private ToolStripButton tsbDelete;
        private PictureBox pictureBox1;
        private Label label1;
        private System.Windows.Forms.Timer unknownDataTimer;

        /// <summary>
        /// InitializeComponent must run first: the menu items take their text from toolbar buttons
        /// created there, and AddPragmaEditorTable adds the table to pnTable. The table's Model
        /// stays null until UpdateAll, which reads that null as the first fill.
        /// </summary>
        public PeTypeCtrl(IConnectorEditor editor)
        {
            InitializeComponent();
            this.editor = editor;
            Model = new PeTypeModel();
            Model.Init();
            AddPragmaEditorTable();
            miContextAddFbDutItem = new MenuItem(tsbAddFbOrDut.Text, AddFbOrDut_Click);
            miContextAddVarItem = new MenuItem(tsbAddVariable.Text, AddVariable_Click);
            miContextDeleteItem = new MenuItem(tsbDelete.Text, Delete_Click);
            // The "-" entry is a separator between the add commands and delete.
            treeTableView.ContextMenu = new ContextMenu(new[] {miContextAddFbDutItem, miContextAddVarItem, new MenuItem("-"), miContextDeleteItem});
            // KeyDown is attached here once for the control's lifetime, unlike the handlers
            // attached in OnHandleCreated.
            treeTableView.KeyDown += TreeTableView_KeyDown;
        }

        public void Init(IPeEditor instEditor)
        {
            peInstEditor = instEditor;
        }

        public AbstractTreeTableModel BaseModel => Model;

        /// <summary>
        /// Reads the pragmas of the device that holds the edited connector into the table again,
        /// keeping the expanded nodes.
        /// </summary>
        public void UpdateAll()
        {
            // When there is no frame, or the connector is not an IConnector3, the table is left
            // exactly as it was.
            if (!(editor.ConnectorEditorFrame?.GetConnector(editor.ConnectorId, false) is IConnector3 connector))
                return;
            // On the first fill no expansion state was stored, so default column widths are set
            // instead of restoring expanded nodes.
            bool isFirst = treeTableView.Model == null;
            if (!isFirst)
                Model.StoreExpandedNodes(treeTableView);
            Model.InsertAllExitingPragmas(connector.GetHost());
            treeTableView.Model = Model;
            if (isFirst)
                Model.SetColumnDefaultWidth(treeTableView);
            else
                Model.RestoreExpandedNodes(treeTableView);
            // Reloading can change the selection, so the button states are computed again.
            EnableDisableMenus(Model.IsOnline);
        }

        /// <summary>
        /// The counterpart of OnHandleDestroyed: attaches the handlers to the table and to the
        /// object and online managers, and fills the table.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            treeTableView.SelectionChanged += TreeTableView_SelectionChanged;
            treeTableView.MouseUp += TreeTableView_MouseUp;
            treeTableView.BeforeEdit += TreeTableView_BeforeEdit;
            treeTableView.ColumnClick += OnColumnClicked;
            // Every manager subscription here has a matching removal in OnHandleDestroyed; adding
            // one without the other leaves the manager calling into a destroyed page.
            APEnvironment.ObjectMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;
            APEnvironment.ObjectMgr.ObjectRenamed += ObjectMgr_ObjectRenamed;
            APEnvironment.OnlineMgr.AfterApplicationLogin += OnlineMgr_AfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout += OnlineMgr_AfterApplicationLogout;
            APEnvironment.OnlineMgr.AfterDeviceLogout += OnlineMgr_AfterDeviceLogout;
            UpdateAll();
        }

        public PeTypeModel Model { get; private set; }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            Model.Destroy();
            APEnvironment.ObjectMgr.ObjectRemoved -= ObjectMgr_ObjectRemoved;
            APEnvironment.ObjectMgr.ObjectRenamed -= ObjectMgr_ObjectRenamed;
            APEnvironment.OnlineMgr.AfterApplicationLogin -= OnlineMgr_AfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout -= OnlineMgr_AfterApplicationLogout;
            APEnvironment.OnlineMgr.AfterDeviceLogout -= OnlineMgr_AfterDeviceLogout;
            base.OnHandleDestroyed(e);
        }

        private void TreeTableView_SelectionChanged(object sender, EventArgs e)
        {
            EnableDisableMenus(Model.IsOnline);
        }

        /// <summary>
        /// Online disables all three commands. Offline, add FB/DUT is always enabled, while add
        /// variable and delete need a selected node; with MultiSelect off that means exactly one.
        /// </summary>
        private void EnableDisableMenus(bool isOnline)
        {
            if (isOnline)
            {
                tsbAddFbOrDut.Enabled = false;
                tsbAddVariable.Enabled = false;
                tsbDelete.Enabled = false;
            }
            else
            {
                tsbAddFbOrDut.Enabled = true;
                tsbAddVariable.Enabled = treeTableView.SelectedNodes.Count >= 1;
                tsbDelete.Enabled = treeTableView.SelectedNodes.Count >= 1;
            }

            miContextAddFbDutItem.Enabled = tsbAddFbOrDut.Enabled;
            miContextAddVarItem.Enabled = tsbAddVariable.Enabled;
            miContextDeleteItem.Enabled = tsbDelete.Enabled;
        }

        private void TreeTableView_MouseUp(object sender, MouseEventArgs e)
        {
            // The menu opens on right-button release at the cursor position, relative to the
            // table.
            if (e.Button == MouseButtons.Right)
                treeTableView.ContextMenu.Show(treeTableView, new System.Drawing.Point(e.X, e.Y));
        }

        private void TreeTableView_BeforeEdit(object sender, TreeTableViewEditEventArgs e)
        {
            // Only columns 0 and 2 open a dialog; edits in other columns go on in the table.
            if (e.ColumnIndex != 2 && e.ColumnIndex != 0)
                return;

            // The in-place edit is cancelled for columns 0 and 2 even when the node is neither a
            // variable nor an index/offset row, so those columns never edit inline.
            e.Cancel = true;
            var peTypeNodeVar = treeTableView.GetModelNode(e.Node) as PeTypeNodeVar;
            if (peTypeNodeVar != null)
            {
                var dlg = new PragmaEditorInputDlg();

                // paraExist is set only when the variable sits under an FB/DUT node; otherwise it
                // stays null and the menu write below is skipped.
                LanrovelParamExist paraExist = null;
                var nodeFdb = peTypeNodeVar.Parent as PeTypeNodeFbDut;
                if (nodeFdb != null)
                {
                    paraExist = nodeFdb.ParaExist;
                }

                // Collects the variable names of the other parameter templates in the same POU for
                // the dialog; if the POU is not found the list stays empty.
                var existingNames = new System.Collections.Generic.List<string>();
                var pouObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, peTypeNodeVar.ParTemplExt.ObjectGuid);

                if (pouObject != null)
                {
                    var preCompileCtx = APEnvironment.LanguageModelMgr.GetPrecompileContext(Helper.GetApplicationGuid(pouObject.ProjectHandle, pouObject.ObjectGuid));
                    // Without a host, null custom items are passed to the template lookup.
                    var plcDevice = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false) as IConnector3;
                    var host = plcDevice?.GetHost();
                    DevDescCustomItemsPlc devDescCustomItemsPlc = null;
                    if (host != null)
                    {
                        devDescCustomItemsPlc = Helper.GetDevDescCustomItemsForPlc(host.MetaObject.ObjectGuid);
                    }
                    var candidates = new System.Collections.Generic.List<LanrovelParamTemplateExt>();

                    LanrovelParamTemplateExt.GetLanrovelParamTemplates(
                        devDescCustomItemsPlc,
                        APEnvironment.LanguageModelUtilities,
                        preCompileCtx,
                        Helper.GetAllPreCompileContexts(),
                        candidates,
                        Helper.GetApplicationGuid(pouObject.ProjectHandle, pouObject.ObjectGuid),
                        pouObject.ObjectGuid,
                        pouObject.Name,
                        true);

                    // Fill the existing names
                    foreach (var paramExt in candidates)
                    {
                        // Empty names and the edited variable's own name are left out, e.g.
                        // candidates A, B and an empty name while editing B give [A].
                        if (!string.IsNullOrEmpty(paramExt.VariableName) &&
                            paramExt.VariableName != peTypeNodeVar.ParTemplExt.VariableName)
                        {
                            existingNames.Add(paramExt.VariableName);
                        }
                    }
                }

                // The first argument is false while online, so the dialog opens with editing off.
                dlg.Init(!Model.IsOnline, peTypeNodeVar.ParTemplExt, paraExist, existingNames);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    if (dlg.IsChanged)
                    {
                        peTypeNodeVar.ParTemplExt = dlg.ParTemplExt;
                        Model.RaiseValueChanged(new TreeTableModelEventArgs(null, -1, peTypeNodeVar));
                        string errorMsg;
                        if (!peTypeNodeVar.ParTemplExt.WriteNewPragmaValue(out errorMsg) && !string.IsNullOrEmpty(errorMsg))
                            APEnvironment.Engine.MessageService.Error(errorMsg);
                    }

                    // The menu setting belongs to the parent FB/DUT and is written through its own
                    // ParaExist object.
                    if (dlg.IsChangedMenu)
                    {
                        string errorMsg;
                        if (paraExist != null && !paraExist.WriteNewPragmaValue(out errorMsg) && !string.IsNullOrEmpty(errorMsg))
                            APEnvironment.Engine.MessageService.Error(errorMsg);
                    }
                }
            }

            else if(treeTableView.GetModelNode(e.Node) is PeTypeNodeBaseIndexOffset peTypeNodeBaseIndexOffsetNode)
            {
                // Same flow for index/offset rows, but the result of WriteNewPragma is not
                // checked.
                var dlg = new IndexOffsetInputDlg();
                dlg.Init(!Model.IsOnline, peTypeNodeBaseIndexOffsetNode, peTypeNodeBaseIndexOffsetNode.ParamInst);
                if (dlg.ShowDialog() == DialogResult.OK && dlg.IsChanged)
                {
                    peTypeNodeBaseIndexOffsetNode.ParamInst = dlg.ParamInst;
                    Model.RaiseValueChanged(new TreeTableModelEventArgs(null, -1, peTypeNodeBaseIndexOffsetNode));
                    peTypeNodeBaseIndexOffsetNode.ParamInst.WriteNewPragma();
                }
            }


        }

        private void TreeTableView_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete works only offline, matching the disabled buttons and menu items.
            if (e.KeyCode == Keys.Delete && !Model.IsOnline)
            {
                CommandHelper.Delete(treeTableView);
            }
        }

        private void OnColumnClicked(object sender, ColumnClickEventArgs e)
        {
            // Sorting rebuilds the rows, so expansion is stored before it and restored after.
            treeTableView.StoreExpandedNodes();
            Model.SortByColumn(e.Column);
            treeTableView.RestoreExpandedNodes();
        }

        private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            // Only FB/DUT nodes whose object guid matches are renamed, and only their column 0
            // text.
            var node = Model.GetNodeFbDutWithObjectGuid(e.ObjectGuid);
            if (node != null)
            {
                node.SetValue(0, e.NewName);
            }
        }

        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // A removed object takes its whole FB/DUT root node out of the table.
            var node = Model.GetNodeFbDutWithObjectGuid(e.MetaObject.ObjectGuid);
            if (node != null)
            {
                Model.RemoveRootNode(node);
            }
        }

        private void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            // Logins of applications that do not sit under this page's device are ignored.
            if (!CheckIsMyOnlineApplication(e.GuidObject))
                return;
            SetOnline();
        }

        private void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            if (!CheckIsMyOnlineApplication(e.GuidObject))
                return;
            SetOffline();
        }

        /// <summary>
        /// Creates the tree table in code and docks it to fill pnTable; its model is set later by
        /// UpdateAll.
        /// </summary>
        private void AddPragmaEditorTable()
        {
            treeTableView = new TreeTableView();
            this.SuspendLayout();
            treeTableView.Dock = DockStyle.Fill;
            treeTableView.AllowDrop = true;
            treeTableView.BackColor = System.Drawing.SystemColors.Window;
            treeTableView.BorderStyle = BorderStyle.None;
            treeTableView.DoNotShrinkColumnsAutomatically = false;
            treeTableView.ForceFocusOnClick = true;
            treeTableView.GridLines = true;
            treeTableView.HeaderStyle = ColumnHeaderStyle.Clickable;
            treeTableView.HideSelection = true;
            treeTableView.ImmediateEdit = true;
            treeTableView.Indent = 20;
            treeTableView.KeepColumnWidthsAdjusted = false;
            treeTableView.Model = null;
            // Single selection keeps SelectedNodes.Count at most one for EnableDisableMenus.
            treeTableView.MultiSelect = false;
            treeTableView.Name = "treeTableView";
            treeTableView.NoSearchStrings = false;
            treeTableView.OpenEditOnDblClk = true;
            treeTableView.ReadOnly = false;
            treeTableView.Scrollable = true;
            treeTableView.ShowLines = true;
            treeTableView.ShowPlusMinus = true;
            treeTableView.ShowRootLines = true;
            treeTableView.ToggleOnDblClk = false;

            this.pnTable.Controls.Add(this.treeTableView);
            this.ResumeLayout(false);
        }

        #region IEditorPageAppearance Members

        public Control Control => this;

        public System.Drawing.Icon Icon => null;

        public String PageName => ResourcesEditor.PragmaEditorTypeTabPageTitle;

        public String PageIdentifier => "PragmaEditorInstance";

        public bool HasOnlineMode => true;

        #endregion IEditorPageAppearance Members

        #region Toobar+Menu

        private void AddFbOrDut_Click(object sender, EventArgs e)
        {
            var parent = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            // Precondition: the frame and an IConnector3 connector must exist, because this cast,
            // unlike UpdateAll, has no check.
            CommandHelper.CommandAddNewFbOrStruct(treeTableView, ((IConnector3)parent).GetHost());
        }

        private void AddVariable_Click(object sender, EventArgs e)
        {
            var parent = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            CommandHelper.CommandAddNewVariable(treeTableView, ((IConnector3)parent).GetHost());
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            CommandHelper.Delete(treeTableView);
        }

        /// <summary>
        /// Handler of the build button: reloads this page, then the peer editor if Init supplied
        /// one.
        /// </summary>
        private void Update_Click(object sender, EventArgs e)
        {
            UpdateAll();
            peInstEditor?.UpdateAll();
        }

        #endregion Toobar+Menu

        /// <summary>
        /// Acts only on a real change of state, so repeated login events do not redo the menu
        /// update.
        /// </summary>
        private void SetOnline()
        {
            if (!Model.IsOnline)
            {
                Model.IsOnline = true;
                EnableDisableMenus(Model.IsOnline);
            }
        }

        /// <summary>The device that holds the edited connector, or null while the editor frame has none.</summary>
        private IDeviceObject GetMyDevice()
            => (editor.ConnectorEditorFrame?.GetConnector(editor.ConnectorId, false) as IConnector3)?.GetHost();

        /// <summary>
        /// Whether the application lies under this page's device: its topmost host is that device.
        /// </summary>
        private bool CheckIsMyOnlineApplication(Guid guidApplication)
        {
            IDeviceObject device = GetMyDevice();
            if (device?.MetaObject == null)
                return false;
            // E.g. an application whose topmost host is device D gives true only when D is this
            // page's device.
            IMetaObjectStub host = Helper.GetHostStub(device.MetaObject.ProjectHandle, guidApplication);
            return host != null && host.ObjectGuid == device.MetaObject.ObjectGuid;
        }

        /// <summary>The logout of this page's own device ends its online state.</summary>
        private void OnlineMgr_AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            // When this page has no device the left side is null and never equals the event's
            // guid, so nothing changes.
            if (GetMyDevice()?.MetaObject?.ObjectGuid == e.GuidObject)
                SetOffline();
        }

        /// <summary>
        /// Mirror of SetOnline: acts only when the model is currently online.
        /// </summary>
        private void SetOffline()
        {
            if (Model.IsOnline)
            {
                Model.IsOnline = false;
                EnableDisableMenus(Model.IsOnline);
            }
        }

        #region IVisibleEditor Members

        /// <summary>
        /// Starts hidden, so the timer does nothing until the page is first shown.
        /// </summary>
        private bool isHidden = true;
        /// <summary>
        /// Shown/hidden changed
        /// </summary>
        public bool IsHidden
        {
            get { return isHidden; }
            set
            {
                isHidden = value;
                if (isHidden) {
                    return;
                }
                // Becoming visible resolves missing types at once instead of waiting for the next
                // timer tick.
                Model?.UpdateAllMissingDataTypes();     // Update the missing data types.
            }
        }

        #endregion IVisibleEditor Members

        private void unknownDataTimer_Tick(object sender, EventArgs e)
        {
            // Runs every 5000 ms (set in InitializeComponent), but works only while visible, with
            // a model, and while types are still missing.
            if (!this.IsHidden && this.Model != null && this.Model.AreMissingDataTypes)
                this.Model.UpdateAllMissingDataTypes();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the timer, which was created with this container, so disposing it
            // here stops the ticks.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: texts and positions come from the resources, the build button is wired
        /// to Update_Click, and the timer starts enabled with a five-second interval.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PeTypeCtrl));
            this.topToolStrip = new ToolStrip();
            this.tsbAddFbOrDut = new ToolStripButton();
            this.tsbAddVariable = new ToolStripButton();
            this.tsbDelete = new ToolStripButton();
            this.buildToolStripButton = new ToolStripButton();
            this.toolStripButton1 = new ToolStripButton();
            this.pnTable = new Panel();
            this.pictureBox1 = new PictureBox();
            this.label1 = new Label();
            this.unknownDataTimer = new System.Windows.Forms.Timer(this.components);
            this.topToolStrip.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // topToolStrip
            // 
            this.topToolStrip.Items.AddRange(new ToolStripItem[] {
                this.tsbAddFbOrDut,
                this.tsbAddVariable,
                this.tsbDelete,
                this.buildToolStripButton,
                this.toolStripButton1});
            resources.ApplyResources(this.topToolStrip, "topToolStrip");
            this.topToolStrip.Name = "topToolStrip";
            // 
            // tsbAddFbOrDut
            // 
            resources.ApplyResources(this.tsbAddFbOrDut, "tsbAddFbOrDut");
            this.tsbAddFbOrDut.Name = "tsbAddFbOrDut";
            this.tsbAddFbOrDut.Click += new EventHandler(this.AddFbOrDut_Click);
            // 
            // tsbAddVariable
            // 
            resources.ApplyResources(this.tsbAddVariable, "tsbAddVariable");
            this.tsbAddVariable.Name = "tsbAddVariable";
            this.tsbAddVariable.Click += new EventHandler(this.AddVariable_Click);
            // 
            // tsbDelete
            // 
            resources.ApplyResources(this.tsbDelete, "tsbDelete");
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Click += new EventHandler(this.Delete_Click);
            // 
            // buildToolStripButton
            // 
            resources.ApplyResources(this.buildToolStripButton, "buildToolStripButton");
            this.buildToolStripButton.Name = "buildToolStripButton";
            this.buildToolStripButton.Click += new EventHandler(this.Update_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
            this.toolStripButton1.Name = "toolStripButton1";
            // 
            // pnTable
            // 
            resources.ApplyResources(this.pnTable, "pnTable");
            this.pnTable.BorderStyle = BorderStyle.FixedSingle;
            this.pnTable.Name = "pnTable";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Properties.Resources.warning;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // unknownDataTimer
            // 
            this.unknownDataTimer.Enabled = true;
            this.unknownDataTimer.Interval = 5000;
            this.unknownDataTimer.Tick += new EventHandler(this.unknownDataTimer_Tick);
            // 
            // PeTypeCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pnTable);
            this.Controls.Add(this.topToolStrip);
            this.Name = "PeTypeCtrl";
            this.topToolStrip.ResumeLayout(false);
            this.topToolStrip.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
