using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Commands;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeInstance
{
    /// <summary>
    /// UserControl for the PE instance view.
    /// Contains all PoU instances, which can be edited and have unconnected variables as children.
    /// </summary>
    internal partial class PeInstCtrl : UserControl, IPeEditor, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {
        /// <summary>
        /// Gives access to the frame and connector id, used to reach the host device on every
        /// refresh, command and online check.
        /// </summary>
        private IConnectorEditor editor;
        private IOnlineDevice onlineDevice;
        private TreeTableView treeTableView;
        private PeInstModel model;
        /// <summary>
        /// Type-tab editor set by Init; Update_Click refreshes it together with this page.
        /// </summary>
        private IPeEditor peTypeEditor;
        /// <summary>
        /// Context menu twins of the toolbar buttons; EnableDisableMenus copies the buttons'
        /// Enabled state onto them.
        /// </summary>
        private readonly MenuItem miContextAddFbDutInstanceItem;
        private readonly MenuItem miContextDeleteItem;

        private IContainer components;
        private Panel pnTable;
        private ToolStrip toolStrip;
        private ToolStripButton tsAddFbDutInstance;
        private ToolStripButton tsbDelete;
        private ToolStripButton tsbUpdate;
        private Label label1;
        private PictureBox pictureBox1;
        private System.Windows.Forms.Timer unknownDataTimer;

        /// <summary>
        /// Starts as hidden, so the timer does no work until the page is first shown.
        /// </summary>
        private bool bIsHidden = true;

        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        internal PeInstCtrl( IConnectorEditor editor )
        {
            // Must run first, because AddPragmaEditorTable puts the table into pnTable and the
            // menu items copy the toolbar buttons' Text.
            InitializeComponent();

            this.editor = editor;
            model = new PeInstModel();
            // The model is created before the table so that UpdateAll and the handlers always have
            // one to use; the table itself gets it only in UpdateAll.
            model.Init();

            AddPragmaEditorTable();

            miContextAddFbDutInstanceItem = new MenuItem( tsAddFbDutInstance.Text, tsAddFbDutInstance_Click );
            miContextDeleteItem = new MenuItem( tsbDelete.Text, Delete_Click );

            treeTableView.ContextMenu = new ContextMenu( new MenuItem[]
            {
                miContextAddFbDutInstanceItem,
                new MenuItem("-"),
                miContextDeleteItem,
            } );
            // KeyDown is wired once here, while the other table handlers are added in
            // OnHandleCreated.
            treeTableView.KeyDown += TreeTableView_KeyDown;
        }

        /// <summary>
        /// Initialization for bindings with the type editor.
        /// </summary>
        public void Init( IPeEditor typeEditor )
        {
            // Kept even when the type editor's model is not a PeTypeModel; in that case only the
            // Update button links the two pages.
            peTypeEditor = typeEditor;

            // subscribe to events when variables or dts are removed in the type editor,
            // because thereby model and view in the edit tab show this changes too.
            if( typeEditor.BaseModel is PeTypeModel typeModel )
            {
                typeModel.VariableAdded += PeTypeModel_VariableAdded;
                typeModel.VariableDeleted += PeTypeModel_VariableDeleted;
                typeModel.FbOrDutDeleted += TypeModel_FbOrDutDeleted;
            }
        }
        #endregion

        /// <summary>
        /// Reads the pragmas of the device that holds the edited connector into the table again,
        /// keeping the expanded nodes.
        /// </summary>
        public void UpdateAll()
        {
            // Returns without change while the frame is missing or the connector is not an
            // IConnector3, so the view keeps its last content.
            if( !( editor.ConnectorEditorFrame?.GetConnector( editor.ConnectorId, false ) is IConnector3 connector ) )
                return;
            // A null Model means the table has never been filled, so there is nothing to restore
            // yet.
            bool isFirst = treeTableView.Model == null;
            if( !isFirst )
                model.StoreExpandedNodes( treeTableView );
            model.InsertAllExitingPragmas( connector.GetHost() );
            treeTableView.Model = model;
            if( isFirst )
                model.SetColumnDefaultWidth( treeTableView );
            else
                model.RestoreExpandedNodes( treeTableView );
            // The refresh can change the nodes, so the command states are worked out again for the
            // current selection.
            EnableDisableMenus( model.IsOnline );
        }

        #region overridings
        /// <summary>
        /// The counterpart of OnHandleDestroyed: attaches the handlers to the table and to the
        /// object and online managers, and fills the table.
        /// </summary>
        protected override void OnHandleCreated( EventArgs e )
        {
            base.OnHandleCreated( e );
            treeTableView.SelectionChanged += TreeTableView_SelectionChanged;
            treeTableView.MouseUp += TreeTableView_MouseUp;
            treeTableView.BeforeEdit += TreeTableView_BeforeEdit;
            treeTableView.ColumnClick += OnColumnClicked;
            // Delegates built with new compare equal by target and method, so the matching -=
            // calls in OnHandleDestroyed remove these subscriptions.
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler( ObjectMgr_ObjectRemoved );
            APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler( ObjectMgr_ObjectRenamed );
            APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler( OnlineMgr_AfterApplicationLogin );
            APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler( OnlineMgr_AfterApplicationLogout );
            APEnvironment.OnlineMgr.AfterDeviceLogout += new AfterDeviceLogoutEventHandler( OnlineMgr_AfterDeviceLogout );
            // Fills the table once the control has a window.
            UpdateAll();
        }

        protected override void OnHandleDestroyed( EventArgs e )
        {
            // Called before the handlers are removed.
            model.Destroy();

            APEnvironment.ObjectMgr.ObjectRemoved -= new ObjectRemovedEventHandler( ObjectMgr_ObjectRemoved );
            APEnvironment.ObjectMgr.ObjectRenamed -= new ObjectRenamedEventHandler( ObjectMgr_ObjectRenamed );
            APEnvironment.OnlineMgr.AfterApplicationLogin -= new AfterApplicationLoginEventHandler( OnlineMgr_AfterApplicationLogin );
            APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler( OnlineMgr_AfterApplicationLogout );
            APEnvironment.OnlineMgr.AfterDeviceLogout -= new AfterDeviceLogoutEventHandler( OnlineMgr_AfterDeviceLogout );

            base.OnHandleDestroyed( e );
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        #region private methods
        private void AddPragmaEditorTable()
        {
            treeTableView = new TreeTableView();

            this.SuspendLayout();

            // treeTableView1
            treeTableView.Dock = System.Windows.Forms.DockStyle.Fill;
            treeTableView.AllowDrop = true;
            treeTableView.BackColor = System.Drawing.SystemColors.Window;
            treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            treeTableView.DoNotShrinkColumnsAutomatically = false;
            treeTableView.ForceFocusOnClick = true;
            treeTableView.GridLines = true;
            treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            treeTableView.HideSelection = true;
            treeTableView.ImmediateEdit = true;
            treeTableView.Indent = 20;
            treeTableView.KeepColumnWidthsAdjusted = false;
            treeTableView.Model = null;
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

            pnTable.Controls.Add( treeTableView );

            // Passing false applies the pending layout without forcing an immediate layout pass.
            this.ResumeLayout( false );
        }

        /// <summary>
        /// Builds the panel, the toolbar with its three buttons, the warning label and picture, and
        /// the timer. Texts, images and placement come from the resources. The timer belongs to
        /// components, so Dispose stops it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager( typeof( PeInstCtrl ) );
            pnTable = new Panel();
            toolStrip = new ToolStrip();
            tsAddFbDutInstance = new ToolStripButton();
            tsbDelete = new ToolStripButton();
            tsbUpdate = new ToolStripButton();
            label1 = new Label();
            pictureBox1 = new PictureBox();
            unknownDataTimer = new System.Windows.Forms.Timer( components );
            toolStrip.SuspendLayout();
            ( (ISupportInitialize)pictureBox1 ).BeginInit();
            this.SuspendLayout();

            // pnTable
            resources.ApplyResources( pnTable, "pnTable" );
            pnTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pnTable.Name = "pnTable";

            // toolStrip
            toolStrip.Items.AddRange( new ToolStripItem[]
            {
                tsAddFbDutInstance,
                tsbDelete,
                tsbUpdate,
            } );
            resources.ApplyResources( toolStrip, "toolStrip" );
            toolStrip.Name = "toolStrip";

            // tsAddFbDutInstance
            resources.ApplyResources( tsAddFbDutInstance, "tsAddFbDutInstance" );
            tsAddFbDutInstance.Name = "tsAddFbDutInstance";
            tsAddFbDutInstance.Click += tsAddFbDutInstance_Click;

            // tsbDelete
            resources.ApplyResources( tsbDelete, "tsbDelete" );
            tsbDelete.Name = "tsbDelete";
            tsbDelete.Click += Delete_Click;

            // tsbUpdate
            resources.ApplyResources( tsbUpdate, "tsbUpdate" );
            tsbUpdate.Name = "tsbUpdate";
            tsbUpdate.Click += Update_Click;

            // label1
            resources.ApplyResources( label1, "label1" );
            label1.Name = "label1";

            // pictureBox1
            pictureBox1.Image = global::Lanrovel.PlcDesigner.ParameterEditor.Plugin.Properties.Resources.warning;
            resources.ApplyResources( pictureBox1, "pictureBox1" );
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;

            // unknownDataTimer
            unknownDataTimer.Enabled = true;
            unknownDataTimer.Interval = 5000;
            unknownDataTimer.Tick += unknownDataTimer_Tick;

            // PeInstCtrl
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( label1 );
            this.Controls.Add( pictureBox1 );
            this.Controls.Add( toolStrip );
            this.Controls.Add( pnTable );
            this.Name = "PeInstCtrl";
            toolStrip.ResumeLayout( false );
            toolStrip.PerformLayout();
            ( (ISupportInitialize)pictureBox1 ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();
        }
        #endregion

        #region IEditorPage Members
        public Control Control => this;

        public Icon Icon => null;

        public string PageName => ResourcesEditor.PragmaEditorInstanceTabPageTitle;

        /// <summary>
        /// Fixed key that identifies this page, separate from the localized PageName.
        /// </summary>
        public string PageIdentifier => "PragmaEditorInstance";
        #endregion

        #region  IEditorPageAppearance Members
        public bool HasOnlineMode => true;
        #endregion

        #region private event handler methods
        private void TreeTableView_SelectionChanged( object sender, EventArgs e )
        {
            EnableDisableMenus( model.IsOnline );
        }

        /// <summary>
        /// When online, both add and delete are off. When offline, add is on, and delete is on only
        /// when exactly one node is selected and that node's exact type is not PeInstNodeVar. For
        /// example, a selected base index node enables delete, but a selected variable or two
        /// selected nodes do not.
        /// </summary>
        private void EnableDisableMenus( bool isOnline )
        {
            if ( isOnline )
            {
                tsbDelete.Enabled = false;
                tsAddFbDutInstance.Enabled = false;
            }
            else
            {
                tsAddFbDutInstance.Enabled = true;

                if ( treeTableView.SelectedNodes.Count != 1 )
                {
                    tsbDelete.Enabled = false;
                }
                else
                {
                    ITreeTableNode node=treeTableView.GetModelNode( treeTableView.SelectedNodes[0] );

                    if ( node.GetType() == typeof( PeInstNodeVar ) )
                    {
                        tsbDelete.Enabled = false;
                    }
                    else
                    {
                        tsbDelete.Enabled = true;
                    }
                }
            }
            miContextDeleteItem.Enabled = tsbDelete.Enabled;
            miContextAddFbDutInstanceItem.Enabled = tsAddFbDutInstance.Enabled;
        }

        private void TreeTableView_MouseUp( object sender, MouseEventArgs e )
        {
            if ( e.Button == MouseButtons.Right )
            {
                // The menu opens at the mouse position, given in the table's client coordinates.
                treeTableView.ContextMenu.Show( treeTableView, new Point( e.X, e.Y ) );
            }
        }

        private void TreeTableView_BeforeEdit( object sender, TreeTableViewEditEventArgs e )
        {
            int nCol = model.GetAdaptedColIndex( e.ColumnIndex );
            ITreeTableNode objTreeTableModelNode = treeTableView.GetModelNode( e.Node );

            // variable nodes are not edited directly in the table
            if ( objTreeTableModelNode is PeInstNodeVar )
            {
                e.Cancel = true;
            }
            else if ( objTreeTableModelNode is PeInstNodeBaseIndex )
            {// base index nodes: only value col editable:
                // Returns without cancelling, so the table's own inline editor opens for this
                // cell.
                if ( e.ColumnIndex == 2 )
                {// column value:
                    // click allowed, -> DoubleClick -> point out
                    return;
                }
                else if ( nCol > 3 ) // columnIndex out of area
                {
                    e.Cancel = true;
                    return;
                }
            } // end PeInstNodeBaseIndex
            else if ( objTreeTableModelNode is PeInstNodePouGvl )
            {// PeInstNodePouGvl (always, since subnodes CanExpand == false):
                e.Cancel = true;
                return;
            }

            // For any node not cancelled above, every column other than 0 and 2 edits inline.
            if ( nCol != 2 && nCol != 0 )
            {// columns except value or name: no custom dialog
                return;
            } // end not value or name

            // value or name shall be edited in duty
            // --> both require custom dialog-box:
            e.Cancel = true;

            // Only variable nodes get the dialog; other nodes in columns 0 or 2 end here, already
            // cancelled.
            if ( !( treeTableView.GetModelNode( e.Node ) is PeInstNodeVar paraNode ) )
            {
                return;
            }

            PragmaEditorInputDlg pragmaInputDlg = new PragmaEditorInputDlg();
            pragmaInputDlg.Init( false, paraNode.ParTemplExt, null, null );
            pragmaInputDlg.ShowDialog();
        }

        private void TreeTableView_KeyDown( object sender, KeyEventArgs e )
        {
            // Only the online state is checked here, not the selection rules of
            // EnableDisableMenus.
            if ( e.KeyCode == Keys.Delete && !model.IsOnline )
            {
                CommandHelper.Delete( treeTableView );
            }
        }


        private void OnColumnClicked( object sender, ColumnClickEventArgs e )
        {
            // Sorting rearranges the nodes, so the view's expanded state is saved and restored
            // around it.
            treeTableView.StoreExpandedNodes();

            model.SortByColumn( e.Column );

            treeTableView.RestoreExpandedNodes();
        }

        /// <summary>
        /// Eventhandler for TypeModel.FbOrDutDeleted.
        /// </summary>
        private void TypeModel_FbOrDutDeleted( object sender, PeTypeModel.PeTypeFbOrDutEventArgs e )
        {// e contains GUID of deleted fb or dt
            // The deleted object is looked up in the primary project only, and its name is used to
            // find the matching node in this tree.
            IMetaObjectStub objMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(
                APEnvironment.Engine.Projects.PrimaryProject.Handle, e.GuidFbOrDut );

            if ( objMeta == null )
            {
                return;
            }

            PeInstNodeBaseIndex objBaseIndex = model?.FindFbOrDutNode( objMeta.Name );
            if ( objBaseIndex == null )
            {
                return;
            }

            // Only the children go; the FB or DUT node itself stays in the tree, and the parent is
            // notified so that it redraws.
            objBaseIndex.Children.Clear();
            treeTableView.Model.RaiseStructureChanged( new TreeTableModelEventArgs( objBaseIndex.Parent, -1, objBaseIndex ) );
        }

        /// <summary>
        /// Eventhandler for PeTypeModel.VariableDeleted.
        /// </summary>
        private void PeTypeModel_VariableDeleted( object sender, PeTypeModel.PeTypeVariableEventArgs e )
        {// var deleted in PE TYPE --> propagate to PE INSTANCE
            // The lookup goes by the variable's ParTemplExt, and the result must sit under a base
            // index node to be removed.
            PeTypeNodeVar objNodeVar = model?.FindVariableNode( e.ParTemplExt );
            if ( objNodeVar == null )
            {
                return;
            }

            if ( !( objNodeVar.Parent is PeInstNodeBaseIndex objBaseIndex ) )
            {
                return;
            }

            objBaseIndex.Children.Remove( objNodeVar );
            treeTableView.Model.RaiseStructureChanged( new TreeTableModelEventArgs( objBaseIndex, -1, objNodeVar ) );
        }

        /// <summary>
        /// Eventhandler for PeTypeModel.VariableAdded.
        /// </summary>
        private void PeTypeModel_VariableAdded( object sender, PeTypeModel.PeTypeVariableEventArgs e )
        {// var added in PE TYPE --> propagate to PE INSTANCE
            // The variable's owning object is found through the ObjectGuid of its ParTemplExt, and
            // its name locates the base index node.
            IMetaObjectStub objMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(
                APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ParTemplExt.ObjectGuid );
            
            if ( objMeta == null )
            {
                return;
            }

            PeInstNodeBaseIndex objBaseIndex = model?.FindFbOrDutNode( objMeta.Name );
            if ( objBaseIndex == null )
            {
                return;
            }

            // The new variable is appended at the end of the children, not sorted in.
            objBaseIndex.Children.Add( new PeInstNodeVar( objBaseIndex, model, e.ParTemplExt ) );
            treeTableView.Model.RaiseStructureChanged( new TreeTableModelEventArgs( objBaseIndex.Parent, -1, objBaseIndex ) );
        }

        /// <summary>
        /// Eventhandler for IObjectManager.ObjectRenamed.
        /// </summary>
        private void ObjectMgr_ObjectRenamed( object sender, ObjectRenamedEventArgs e )
        {//PeInstNodePouGvl renamed
            PeInstNodePouGvl objNode = model.GetNodePouGvlWithObjectGuid( e.ObjectGuid );
            if ( objNode != null )
            {
                // Column 0 holds the node's name, so a renamed POU or GVL shows its new name at
                // once.
                objNode.SetValue( 0, e.NewName );
            }
        }

        /// <summary>
        /// Eventhandler for IObjectManager.ObjectRemoved.
        /// </summary>
        private void ObjectMgr_ObjectRemoved( object sender, ObjectRemovedEventArgs e )
        {//PeInstNodePouGvl removed from project
            PeInstNodePouGvl objNode = model.GetNodePouGvlWithObjectGuid( e.MetaObject.ObjectGuid );
            if ( objNode != null )
            {
                // A POU or GVL removed from the project takes its whole root node with it.
                model.RemoveRootNode( objNode );
            }
        }

        /// <summary>
        /// Event handler for IOnlineManager.AfterApplicationLogin.
        /// </summary>
        private void OnlineMgr_AfterApplicationLogin( object sender, OnlineEventArgs e )
        {//application is online: dts / fbs (which were download to device) can be used --> SetOnline
            // Only logins of applications under this page's own device are considered.
            if ( !CheckIsMyOnlineApplication( e.GuidObject ) )
            {
                return;
            }

            SetOnline();
        }
        /// <summary>
        /// Event handler for IOnlineManager.AfterApplicationLogout.
        /// </summary>
        private void OnlineMgr_AfterApplicationLogout( object sender, OnlineEventArgs e )
        {//online mode ended: project is offline --> SetOffline
            if ( !CheckIsMyOnlineApplication( e.GuidObject ) )
            {
                return;
            }

            SetOffline();
        }

        private void tsAddFbDutInstance_Click( object sender, EventArgs e )
        {
            IConnector conn = editor.ConnectorEditorFrame.GetConnector( editor.ConnectorId, false );
            // Here the connector is cast straight to IConnector3, without the null checks that
            // UpdateAll makes.
            CommandHelper.CommandAddNewFbOrStructInstance( treeTableView, ( (IConnector3)conn ).GetHost() );
        }

        private void Delete_Click( object sender, EventArgs e )
        {
            CommandHelper.Delete( treeTableView );
        }

        private void Update_Click( object sender, EventArgs e )
        {
            UpdateAll();

            // The type page may have changed too, so it is refreshed after this one when it is
            // set.
            peTypeEditor?.UpdateAll();
        }
        #endregion

        #region IPeEditor Members
        public AbstractTreeTableModel BaseModel => model;

        private void SetOnline()
        {
            // Does nothing when already online, so repeated login events do not update the menus
            // again.
            if ( model.IsOnline == false )
            {
                model.IsOnline = true;
                EnableDisableMenus( model.IsOnline );
            }
        }

        /// <summary>The device that holds the edited connector, or null while the editor frame has none.</summary>
        private IDeviceObject GetMyDevice()
            => (editor.ConnectorEditorFrame?.GetConnector( editor.ConnectorId, false ) as IConnector3)?.GetHost();

        /// <summary>
        /// Whether the application lies under this page's device: its topmost host is that device.
        /// </summary>
        private bool CheckIsMyOnlineApplication( Guid guidApplication )
        {
            // GetMyDevice yields null while the frame or connector is missing, which counts as not
            // this device.
            IDeviceObject device = GetMyDevice();
            if ( device?.MetaObject == null )
                return false;
            // The application counts as this page's only when its host found by Helper.GetHostStub
            // is this very device, compared by GUID.
            IMetaObjectStub host = Helper.GetHostStub( device.MetaObject.ProjectHandle, guidApplication );
            return host != null && host.ObjectGuid == device.MetaObject.ObjectGuid;
        }

        /// <summary>The logout of this page's own device ends its online state.</summary>
        private void OnlineMgr_AfterDeviceLogout( object sender, OnlineEventArgs e )
        {
            // With no device the left side is null and never equals the event's GUID, so nothing
            // changes.
            if ( GetMyDevice()?.MetaObject?.ObjectGuid == e.GuidObject )
                SetOffline();
        }

        private void SetOffline()
        {
            // Does nothing when already offline, so logout events for this device can arrive more
            // than once.
            if ( model.IsOnline )
            {
                model.IsOnline = false;
                EnableDisableMenus(model.IsOnline);
            }
        }
        #endregion

        #region IVisibleEditor Members

        public bool IsHidden
        {
            get => bIsHidden;
            set
            {
                bIsHidden = value;
                // Showing the page updates missing data types at once instead of waiting for the
                // next timer tick.
                if ( !bIsHidden )
                {
                    model?.UpdateAllMissingDataTypes();
                }
            }
        }

        #endregion
        private void unknownDataTimer_Tick( object sender, EventArgs e )
        {
            // Check for unknown data types and update the instances, if the data type is loaded
            if (!IsHidden && model != null && model.AreMissingDataTypes)
            {
                model.UpdateAllMissingDataTypes();
            }
        }
    }
}
