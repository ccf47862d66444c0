/*
 * Hosts an editor for a trace or trend configuration: a tree table showing a record node and its
 * variable children, next to a settings panel that swaps between a record settings control and a
 * variable settings control depending on the selected node. Initialize builds the controls and
 * creates three controllers, and user actions from the links, the context menu, key presses and
 * selection changes are forwarded to the dialog controller. The controller calls back through the
 * listener methods to enable entries, set the table model and select nodes, and _bFromController
 * keeps those callbacks from being echoed back. SetDataSource and SetOwningVisuElement only take
 * effect if called before Initialize or before the name check. Select, SelectIntern and
 * GetSelection convert between packed editor positions and a selected node plus a text range in a
 * settings control.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.Trace.Variable;
using PELTELOR.ElreVia.VisualElem.Trace.TableModel;
using PELTELOR.ElreVia.VisualElem.Trace.Record;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject;
using System.Windows.Forms.Layout;
using PELTELOR.ElreVia.VisualElem.Trend.Record;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    [TypeGuid("{3C7CC765-B8CE-4576-B785-BE34F3BAAF87}")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Old code. To much effort, to fix this.")]
	public class TraceConfigEditor : UserControl, ITraceConfigEditor4, ITraceConfigEditor3, ITraceConfigEditor2, ITraceConfigEditor,
        ITraceConfigDialogModelListener3, ITraceConfigDialogModelListener2, ITraceConfigDialogModelListener
    {
        #region --- private fields ---

        /// <summary>
        /// Dialog controller created in Initialize; it stays null until then, so every member that
        /// delegates to it requires Initialize to have run first.
        /// </summary>
        ITraceConfigDialogViewListener _traceConfigDialogViewListener;

        /// <summary>
        /// Some methods are called from the controller. In this case some event handlers have to be 
        /// ignored (OnTableViewSelectionChanged).
        ///  true: method is called from controller, event handlers have to be ignored
        ///  false: method is NOT called from controller
        /// </summary>
        private bool _bFromController;

        /// <summary>
        /// usable -> visible and enabled and sub-packets present
        /// This flag is needed because there is no method on UserControl to retrieve the enabled state of the dialog
        /// </summary>
		private bool _bUsable;
        /// <summary>
        /// VisualElement of this editor
        /// </summary>
        private IVisualElem _visuElem;
        /// <summary>
        /// Guid of the owning visualization
        /// </summary>
        private Guid _gdVisu;

        /// <summary>
        /// Stored by Initialize and used together with _gdVisu in IsValidTracePacketName to read
        /// the owning visualization object.
        /// </summary>
        private int _iProjectHandle;
        #endregion

        /// <summary>
        /// Concrete type is chosen in Initialize: TrendRecordSettingsControl for the TrendViewer
        /// consumer, RecordSettingsControl for any other consumer.
        /// </summary>
        BaseClassRecordSettingsControl _recordMeasureControl;
        /// <summary>
        /// Shown in the settings panel whenever the selected node is not a record.
        /// </summary>
        VariableSettingsControl _variableMeasureControl;
        private Label _divider;
        private TreeTableView _treeTableView;
        private LinkLabel _linkAddVariable;
        private Panel _panelSettings;
        private LinkLabel _linkDeleteVariable;
        private TD.SandBar.MenuBar _menuBar;
        private TD.SandBar.MenuBarItem _contextMenu;
        private TD.SandBar.MenuButtonItem _menuButtonItemAddVariable;
        private TD.SandBar.MenuButtonItem _menuButtonItemCut;
        private TD.SandBar.MenuButtonItem _menuButtonItemCopy;
        private TD.SandBar.MenuButtonItem _menuButtonItemPaste;
        private TD.SandBar.MenuButtonItem _menuButtonItemDeleteVariable;
        private TD.SandBar.MenuButtonItem _menuButtonItemExportConfiguration;
        /// <summary>
        /// Parent of _panelSettings and _treeTableView; the custom layout engine sizes this panel,
        /// the divider and the two links, but not the panel's children.
        /// </summary>
        private LayoutingPanel _panelLayouting;
        private ToolTip _tt;
        private IContainer components;
        /// <summary>
        /// Created lazily by the LayoutEngine property.
        /// </summary>
        private TraceConfigDialogLayoutEngine _layoutEngine;
        /// <summary>
        /// Passed to both settings controllers when Initialize runs.
        /// </summary>
        private IDataSourceObject _dataSource;

        #region --- constructor ---

        /// <summary>
        /// Does no work: InitializeComponent runs from Initialize, so all designer fields are null
        /// until then, which is why Layout checks them for null.
        /// </summary>
        public TraceConfigEditor()
        {
        }

        /// <summary>
        /// Initialize reads _dataSource once when it creates the controllers, so a call made after
        /// Initialize does not reach them.
        /// </summary>
        internal void SetDataSource(IDataSourceObject dataSource)
        {
            this._dataSource = dataSource;
        }

        /// <summary>
        /// Used only by IsValidTracePacketName; while it is null, that check accepts every name.
        /// </summary>
        internal void SetOwningVisuElement(IVisualElem visuElem)
        {
            this._visuElem = visuElem;
        }

        /// <summary>
        /// Same result as the ModifiedPacket property; both ask the dialog controller.
        /// </summary>
        internal ITraceMgrPacket GetModifiedPackage()
        {
            return _traceConfigDialogViewListener.GetModifiedPackage();
        }

        #endregion

        #region --- public methods ---

        /// <summary>
        /// Disposes the designer container, which owns the tooltip component, before the base class
        /// disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer controls, applies texts and positions from the resources and wires
        /// the event handlers; the context menu becomes the popup of both the menu bar and the tree
        /// table view.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceConfigEditor));
            this._divider = new System.Windows.Forms.Label();
            this._linkAddVariable = new System.Windows.Forms.LinkLabel();
            this._linkDeleteVariable = new System.Windows.Forms.LinkLabel();
            this._menuBar = new TD.SandBar.MenuBar();
            this._contextMenu = new TD.SandBar.MenuBarItem();
            this._menuButtonItemAddVariable = new TD.SandBar.MenuButtonItem();
            this._menuButtonItemCut = new TD.SandBar.MenuButtonItem();
            this._menuButtonItemCopy = new TD.SandBar.MenuButtonItem();
            this._menuButtonItemPaste = new TD.SandBar.MenuButtonItem();
            this._menuButtonItemDeleteVariable = new TD.SandBar.MenuButtonItem();
            this._menuButtonItemExportConfiguration = new TD.SandBar.MenuButtonItem();
            this._tt = new System.Windows.Forms.ToolTip(this.components);
            this._panelLayouting = new PELTELOR.ElreVia.VisualElem.Trace.LayoutingPanel();
            this._panelSettings = new System.Windows.Forms.Panel();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._panelLayouting.SuspendLayout();
            this.SuspendLayout();
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Name = "_divider";
            // 
            // _linkAddVariable
            // 
            resources.ApplyResources(this._linkAddVariable, "_linkAddVariable");
            this._linkAddVariable.Name = "_linkAddVariable";
            this._linkAddVariable.TabStop = true;
            this._linkAddVariable.UseCompatibleTextRendering = true;
            this._linkAddVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkAddVariable_LinkClicked);
            // 
            // _linkDeleteVariable
            // 
            resources.ApplyResources(this._linkDeleteVariable, "_linkDeleteVariable");
            this._linkDeleteVariable.Name = "_linkDeleteVariable";
            this._linkDeleteVariable.TabStop = true;
            this._linkDeleteVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkDeleteVariable_LinkClicked);
            // 
            // _menuBar
            // 
            this._menuBar.Guid = new System.Guid("079112fd-b55e-44ed-b74d-1406c4df02fb");
            this._menuBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._contextMenu});
            resources.ApplyResources(this._menuBar, "_menuBar");
            this._menuBar.MdiButtonDisplay = TD.SandBar.MenuBar.MdiButtonDisplayMode.Never;
            this._menuBar.Name = "_menuBar";
            this._menuBar.OwnerForm = null;
            this._menuBar.SetSandBarMenu(this._menuBar, this._contextMenu);
            this._menuBar.ShowMdiSystemMenu = false;
            // 
            // _contextMenu
            // 
            this._contextMenu.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._menuButtonItemAddVariable,
            this._menuButtonItemCut,
            this._menuButtonItemCopy,
            this._menuButtonItemPaste,
            this._menuButtonItemDeleteVariable,
            this._menuButtonItemExportConfiguration});
            resources.ApplyResources(this._contextMenu, "_contextMenu");
            this._contextMenu.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this._contextMenu_BeforePopup);
            // 
            // _menuButtonItemAddVariable
            // 
            resources.ApplyResources(this._menuButtonItemAddVariable, "_menuButtonItemAddVariable");
            this._menuButtonItemAddVariable.Activate += new System.EventHandler(this._menuButtonItemNewVariable_Activate);
            // 
            // _menuButtonItemCut
            // 
            this._menuButtonItemCut.BeginGroup = true;
            resources.ApplyResources(this._menuButtonItemCut, "_menuButtonItemCut");
            this._menuButtonItemCut.Activate += new System.EventHandler(this._menuButtonItemCut_Activate);
            // 
            // _menuButtonItemCopy
            // 
            resources.ApplyResources(this._menuButtonItemCopy, "_menuButtonItemCopy");
            this._menuButtonItemCopy.Activate += new System.EventHandler(this._menuButtonItemCopy_Activate);
            // 
            // _menuButtonItemPaste
            // 
            resources.ApplyResources(this._menuButtonItemPaste, "_menuButtonItemPaste");
            this._menuButtonItemPaste.Activate += new System.EventHandler(this._menuButtonItemPaste_Activate);
            // 
            // _menuButtonItemDeleteVariable
            // 
            resources.ApplyResources(this._menuButtonItemDeleteVariable, "_menuButtonItemDeleteVariable");
            this._menuButtonItemDeleteVariable.Activate += new System.EventHandler(this._menuButtonItemDeleteVariable_Activate);
            // 
            // _menuButtonItemExportConfiguration
            // 
            this._menuButtonItemExportConfiguration.BeginGroup = true;
            resources.ApplyResources(this._menuButtonItemExportConfiguration, "_menuButtonItemExportConfiguration");
            this._menuButtonItemExportConfiguration.Activate += new System.EventHandler(this._menuButtonItemExportConfiguration_Activate);
            // 
            // _panelLayouting
            // 
            resources.ApplyResources(this._panelLayouting, "_panelLayouting");
            this._panelLayouting.Controls.Add(this._panelSettings);
            this._panelLayouting.Controls.Add(this._treeTableView);
            this._panelLayouting.Name = "_panelLayouting";
            // 
            // _panelSettings
            // 
            resources.ApplyResources(this._panelSettings, "_panelSettings");
            this._panelSettings.Name = "_panelSettings";
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._menuBar.SetSandBarMenu(this._treeTableView, this._contextMenu);
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTableViewSelectionChanged);
            // 
            // TraceConfigEditor
            // 
            this.Controls.Add(this._panelLayouting);
            this.Controls.Add(this._menuBar);
            this.Controls.Add(this._linkDeleteVariable);
            this.Controls.Add(this._linkAddVariable);
            this.Controls.Add(this._divider);
            resources.ApplyResources(this, "$this");
            this.MinimumSize = new System.Drawing.Size(760, 620);
            this.Name = "TraceConfigEditor";
            this._panelLayouting.ResumeLayout(false);
            this._panelLayouting.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Opens a plain trace editor: an empty visualization Guid, the TraceConsumer consumer, no
        /// trend storage configurator and modal mode.
        /// </summary>
        public void Initialize(int iProjectHandle, Guid gdApplication, ITraceMgrPacket traceMgrPacket)
        {
            Initialize(iProjectHandle, gdApplication, Guid.Empty, traceMgrPacket, ETraceMgrPacketConsumer.TraceConsumer, null, true);
        }

        /// <summary>
        /// The order matters: the ids are stored, the designer controls are created, the record and
        /// variable controls are built with their controllers, and only then is the dialog
        /// controller created and initialized with both sub-controllers.
        /// </summary>
        public void Initialize(int iProjectHandle, Guid gdApplication, Guid gdVisualization, ITraceMgrPacket traceMgrPacket, ETraceMgrPacketConsumer eConsumer, ITrendStorageConfigurator trendStorageConfigurator,
            bool bModal)
        {
            this._gdVisu = gdVisualization;
            this._iProjectHandle = iProjectHandle;

            // From this point the designer fields exist, so the key handler and the icons can be
            // attached below.
            this.InitializeComponent();

            this._treeTableView.KeyDown += OnTreeTableView_KeyDown;
            AssignIcon(this._menuButtonItemAddVariable, "AddSmall");
            AssignIcon(this._menuButtonItemCopy, "EditCopy");
            AssignIcon(this._menuButtonItemCut, "EditCut");
            AssignIcon(this._menuButtonItemPaste, "EditPaste");
            AssignIcon(this._menuButtonItemDeleteVariable, "EditDelete");
            AssignIcon(this._menuButtonItemExportConfiguration, "Export");

            // The TrendViewer consumer gets the trend record control, built with bModal, and its
            // trend-specific controller, while any other consumer gets the plain record control.
            // Both controllers receive the same ids, consumer, configurator and data source.
            IRecordSettingsControlViewListener recordSettingsControlController = null;
			if (ETraceMgrPacketConsumer.TrendViewer == eConsumer)
			{
                this._recordMeasureControl = new Trend.Record.TrendRecordSettingsControl(bModal);

				recordSettingsControlController = new Trend.Record.TrendRecordSettingsControlController(this._recordMeasureControl as Trend.Record.TrendRecordSettingsControl, iProjectHandle, 
                    gdApplication, gdVisualization, eConsumer, trendStorageConfigurator, this._dataSource);
				this._recordMeasureControl.ControlViewListener = recordSettingsControlController;
			}
			else
			{
				this._recordMeasureControl = new RecordSettingsControl();
				recordSettingsControlController = new RecordSettingsControlController(this._recordMeasureControl as RecordSettingsControl, iProjectHandle,
                    gdApplication, gdVisualization, eConsumer, trendStorageConfigurator, this._dataSource);
				this._recordMeasureControl.ControlViewListener = recordSettingsControlController;
			}

			// The second argument is true only for the TrendViewer consumer; because this control
			// is created in code, it is DPI-adapted right after construction.
			this._variableMeasureControl = new VariableSettingsControl(false, ETraceMgrPacketConsumer.TrendViewer == eConsumer);
            APEnvironment.DpiAdapter.AdaptControl(this._variableMeasureControl);

			IVariableSettingsControlViewListener variableSettingsControlController = new VariableSettingsControlController(
				this._variableMeasureControl, 
				iProjectHandle, gdApplication, gdVisualization, eConsumer, traceMgrPacket, this._dataSource);
			this._variableMeasureControl.Controller = variableSettingsControlController;

			// The controller receives this editor as its model listener together with the packet;
			// its Initialize call gets both sub-controllers and bModal.
			this._traceConfigDialogViewListener = new TraceConfigDialogController(this, iProjectHandle, gdApplication, 
				gdVisualization, traceMgrPacket, eConsumer);

			this._traceConfigDialogViewListener.Initialize(recordSettingsControlController, variableSettingsControlController, bModal);

			// Only the trend viewer replaces the title and sets trend tooltips on the two links;
			// for other consumers no tooltip is set here.
			if (ETraceMgrPacketConsumer.TrendViewer == eConsumer)
			{
				this.Text = Strings.TrendConfiguration_Title;
				this._tt.SetToolTip(this._linkAddVariable, Strings.TrendAddVariableTooltip_Text);
				this._tt.SetToolTip(this._linkDeleteVariable, Strings.TrendDeleteVariableTooltip_Text);
			}
        }

        /// <summary>
        /// The icon is loaded through the engine resource manager, with this editor's type as the
        /// lookup type. A null menu item is skipped.
        /// </summary>
        private void AssignIcon(TD.SandBar.MenuButtonItem menuItem, string stIconName)
        {
            if (null != menuItem)
            {
                // Example: "EditCopy" becomes
                // "PELTELOR.ElreVia.VisualElem.Resources.EditCopy.ico", looked up with
                // this.GetType() as the lookup type.
                menuItem.Icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), string.Format("PELTELOR.ElreVia.VisualElem.Resources.{0}.ico", stIconName));
            }
        }

        private void OnbtOk_Click(object sender, EventArgs e)
        {
            this._traceConfigDialogViewListener.SaveChanges();
        }

        /// <summary>
        /// Does the same as the context menu's add entry; the controller receives a null argument.
        /// </summary>
        private void OnLinkAddVariable_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this._traceConfigDialogViewListener.AddVariable(null);
        }

        private void OnLinkDeleteVariable_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this._traceConfigDialogViewListener.DeleteVariable();
        }

        /// <summary>
        /// This handler is ignored while _bFromController is set, so selections made by
        /// SetTableModel or TraceNodeSelected are not reported back to the controller. Otherwise it
        /// sends the first selected node, or null, together with the total count of selected nodes.
        /// </summary>
        private void OnTableViewSelectionChanged(object sender, EventArgs e)
        {
            if (false == this._bFromController)
            {
                ITraceNode selectedNode = this.GetSelectedNode();
                this._traceConfigDialogViewListener.TraceNodeSelected(selectedNode, this._treeTableView.SelectedNodes.Count);
            }
        }

        /// <summary>
        /// Runs each time the context menu is about to open, so the controller can update the
        /// entries beforehand.
        /// </summary>
        private void _contextMenu_BeforePopup(object sender, TD.SandBar.MenuPopupEventArgs e)
        {
            this._traceConfigDialogViewListener.EnablePopupMenuEntries();
        }

        /// <summary>
        /// Only the key code and the Ctrl state are passed on, so Shift and Alt are not visible to
        /// the controller.
        /// </summary>
        private void OnTreeTableView_KeyDown(object sender, KeyEventArgs e)
        {
            this._traceConfigDialogViewListener.TreeTableViewKeyDown(e.KeyCode, e.Control);
        }

        private void _menuButtonItemNewVariable_Activate(object sender, EventArgs e)
        {
            this._traceConfigDialogViewListener.AddVariable(null);
        }

        /// <summary>
        /// The cut, copy and paste logic is in the controller; the view only forwards the menu
        /// activation.
        /// </summary>
        private void _menuButtonItemCut_Activate(object sender, EventArgs e)
        {
            this._traceConfigDialogViewListener.CutVariable();
        }

        private void _menuButtonItemCopy_Activate(object sender, EventArgs e)
        {
            this._traceConfigDialogViewListener.CopyVariable();
        }

        private void _menuButtonItemPaste_Activate(object sender, EventArgs e)
        {
            this._traceConfigDialogViewListener.PasteVariable();
        }

        private void _menuButtonItemDeleteVariable_Activate(object sender, EventArgs e)
        {
            this._traceConfigDialogViewListener.DeleteVariable();
        }

        /// <summary>
        /// The controller can obtain a target path through GetFilenameToExport.
        /// </summary>
        private void _menuButtonItemExportConfiguration_Activate(object sender, EventArgs e)
        {
            this._traceConfigDialogViewListener.ExportTraceConfiguration();
        }


        /// <summary>
        /// With several nodes selected, only the first entry counts. The result is null when
        /// nothing is selected or when the model node is not an ITraceNode.
        /// </summary>
        private ITraceNode GetSelectedNode()
        {
            if (0 == this._treeTableView.SelectedNodes.Count)
            {
                return null;
            }
            TreeTableViewNode viewNode = this._treeTableView.SelectedNodes[0];
            return this._treeTableView.GetModelNode(viewNode) as ITraceNode;
        }

        #endregion

        #region --- ITraceConfigDialogModelListener implementation ---

        /// <summary>
        /// Add and Delete switch both the link and the menu item, while Cut, Copy, Paste and Export
        /// switch only their menu item. Any other position is ignored.
        /// </summary>
        public void SetEnabled(EditorPosition editorPosition, bool bEnable)
        {
            switch (editorPosition)
            {
                case EditorPosition.AddVariable:
                {
                    this._linkAddVariable.Enabled = bEnable;
                    this._menuButtonItemAddVariable.Enabled = bEnable;
                    break;
                }
                case EditorPosition.DeleteVariable:
                {
                    this._linkDeleteVariable.Enabled = bEnable;
                    this._menuButtonItemDeleteVariable.Enabled = bEnable;
                    break;
                }
                case EditorPosition.CutVariable:
                {
                    this._menuButtonItemCut.Enabled = bEnable;
                    break;
                }
                case EditorPosition.CopyVariable:
                {
                    this._menuButtonItemCopy.Enabled = bEnable;
                    break;
                }
                case EditorPosition.PasteVariable:
                {
                    this._menuButtonItemPaste.Enabled = bEnable;
                    break;
                }
                case EditorPosition.ExportTraceConfiguration:
                {
                    this._menuButtonItemExportConfiguration.Enabled = bEnable;
                    break;
                }
                default: { break; }
            }
        }

        /// <summary>
        /// Shows the message with an empty caption through the environment's message service.
        /// </summary>
        public void ShowErrorMessage(string stErrorMessage)
        {
            APEnvironment.MessageService.Error(stErrorMessage, string.Empty, null);
        }

        /// <summary>
        /// _bFromController is set for the whole model swap, so selection events from replacing the
        /// model, expanding and selecting are not forwarded. BeginUpdate and EndUpdate batch the
        /// redraw, and the nested finally blocks end the update and clear the flag even when an
        /// exception is thrown.
        /// </summary>
        public void SetTableModel(RecordSetTreeTableModel tableModel, ITraceNode traceNode)
        {
            this._bFromController = true;
            try
            {
                this._treeTableView.BeginUpdate();
                try
                {
                    this._treeTableView.Model = tableModel;
                    this._treeTableView.ExpandAll();
                    this.TraceNodeSelected(traceNode);
                }
                finally
                {
                    this._treeTableView.EndUpdate();
                }
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Uses EditAction.None, so the settings control is shown but does not receive focus.
        /// </summary>
        public void TraceNodeSelected(ITraceNode selectedNode)
        {
            TraceNodeSelected(selectedNode, EditAction.None);
        }

        /// <summary>
        /// Only stores the flag for IsDialogUsable; no control state changes here.
        /// </summary>
        public void SetDialogUsable(bool bUsable)
        {
            this._bUsable = bUsable;
        }

        /// <summary>
        /// Returns the chosen path, or null when the dialog is cancelled. The last path sets the
        /// starting point: null opens the Personal folder, .trace preselects the file, .txt
        /// preselects the file with the txt extension and the second filter, and any other
        /// extension opens only its folder. The extension check is case-sensitive, so a path ending
        /// in .TXT takes the folder-only branch.
        /// </summary>
        public string GetFilenameToExport(string stLastFilePath)
        {
            string stFileName = null;

            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                // FilterIndex 2 below assumes that each of the two resource strings holds one
                // description and pattern pair.
                dialog.Filter = Strings.TraceFileFilterTrace_Text + "|" + Strings.TraceFileFilterTxt_Text;
                dialog.Title = Strings.TraceFileSaveExportTitle_Text;
                dialog.DefaultExt = "trace";
                dialog.CheckFileExists = false;
                if (null == stLastFilePath)
                {
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                else
                {
                    string stExtension = System.IO.Path.GetExtension(stLastFilePath);
                    if (".trace" == stExtension)
                    {
                        dialog.FileName = stLastFilePath;
                    }
                    else if (".txt" == stExtension)
                    {
                        dialog.FileName = stLastFilePath;
                        dialog.DefaultExt = "txt";
                        dialog.FilterIndex = 2;
                    }
                    else
                    {
                        dialog.InitialDirectory = System.IO.Path.GetDirectoryName(stLastFilePath);
                    }
                }
                // The dialog is owned by this editor, and only OK sets the returned name.
                if (DialogResult.OK == dialog.ShowDialog(this))
                {
                    stFileName = dialog.FileName;
                }
            }
            return stFileName;
        }

        /// <summary>
        /// Marks the view node of selectedNode and then shows the matching settings control in
        /// _panelSettings. MultiSelect is off only while the node is marked and is restored in
        /// finally. A node that has no view node marks nothing, and a null node also empties the
        /// panel. The control is replaced only when the panel does not already hold it, so moving
        /// between two variables keeps the same control.
        /// </summary>
        public void TraceNodeSelected(ITraceNode selectedNode, EditAction eEditAction)
        {
            this._bFromController = true;
            try
            {
                // Select this node
                this._treeTableView.MultiSelect = false;
                try
                {
                    TreeTableViewNode viewNode = this._treeTableView.GetViewNode(selectedNode);
                    if (null != viewNode)
                    {
                        viewNode.Selected = true;
                    }
                }
                finally
                {
                    this._treeTableView.MultiSelect = true;
                }
                this.SuspendLayout();
                try
                {

                    // Check, whether a node was selected
                    if (null == selectedNode)
                    {
                        // No -> remove the controls
                        this._panelSettings.Controls.Clear();
                        // The early return still runs both finally blocks, so layout resumes and
                        // _bFromController is cleared.
                        return;
                    }

                    UserControl uc = null;

                    // Yes check whether the corresponding control has to be shown
                    // check whether the selected node is a record
                    if (selectedNode.IsRecord())
                    {
                        // yes then show the RecordSettingsControl
                        uc = this._recordMeasureControl;
                    }
                    else
                    {
                        // No then show the variable settings control
                        uc = this._variableMeasureControl;
                    }

                    // Check, whether the class has to be changed
                    if (0 > this._panelSettings.Controls.IndexOf(uc))
                    {
                        // Yes -> remove all controls
                        this._panelSettings.Controls.Clear();
                        // X and Y stay the same, the width is the editor width minus the tree
                        // width minus 40, and the height equals the tree height. Example: an
                        // editor 800 wide with a tree 300 wide gives a panel width of 460.
                        Rectangle settingsRect = new Rectangle(this._panelSettings.Bounds.X, this._panelSettings.Bounds.Y,
                            (this.Bounds.Width - this._treeTableView.Bounds.Width) - 40, this._treeTableView.Bounds.Height);
                        this._panelSettings.Bounds = settingsRect;
                        uc.Dock = DockStyle.Fill;
                        this._panelSettings.Controls.Add(uc);

                        // this method must be called after the control is visible
                        if (uc is ITrendRecordSettingsControlModelListener)
                        {
                            (uc as ITrendRecordSettingsControlModelListener).OnRecordSettingsSelected();
                        }
                    }

                    // Focus is set only after the control is in the panel, and only when a
                    // variable has just been added.
                    if (EditAction.AddVariable == eEditAction)
                    {
                        uc.Focus();
                    }
                }
                finally
                {
                    this.ResumeLayout();
                }
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Returns false when another runtime trace element of the same visualization already uses
        /// the name, compared case-insensitively, so "Trace1" clashes with "TRACE1". It returns
        /// true in every other case, including when no owning element is set or the visualization
        /// object cannot be read. The owning element itself is skipped by its Identification, and
        /// within each other element only the first basic type node named Trace is compared.
        /// </summary>
        public bool IsValidTracePacketName(string stName)
        {
            if (null != this._visuElem)
            {
                IMetaObject visuObject = APEnvironment.ObjectMgr.GetObjectToRead(this._iProjectHandle, this._gdVisu);
                if (null != visuObject && visuObject.Object is IVisualObject)
                {
                    IVisualElemList elemList = (visuObject.Object as IVisualObject).VisualElemList;
                    if (null != elemList)
                    {
                        foreach (IVisualElem elem in elemList)
                        {
                            if (elem.Identification == this._visuElem.Identification || elem.TypeName != "VisuFbElemRuntimeTrace")
                            {
                                continue;
                            }

                            foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
                            {
                                if (node is IBasicTypeNode /* VisuFbElemBase::RuntimeTraceDescription::Trace */ && node.Name == "Trace")
                                {
                                    if (((node as IBasicTypeNode).Value as ITraceMgrPacketContainer).Packet.PacketName.Equals(
                                        stName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        break; //right node type found, but different name-> next visuElem
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the last value given to SetDialogUsable, and false before any call.
        /// </summary>
        internal bool IsDialogUsable()
        {
            return this._bUsable;
        }

        public string GetOnlineHelpUrl()
        {
            return this._traceConfigDialogViewListener.GetOnlineHelpUrl();
        }

        public ITraceMgrPacket SaveChanges()
        {
            return this._traceConfigDialogViewListener.SaveChanges();
        }

        public void SetOwningEditor(IEditor editor)
        {
            this._traceConfigDialogViewListener.SetOwningEditor(editor);
        }

        /// <summary>
        /// Computed fresh by the controller on every read.
        /// </summary>
        public ITraceMgrPacket ModifiedPacket
        {
            get { return this._traceConfigDialogViewListener.GetModifiedPackage(); }
        }

        public void BeforeClose()
        {
            this._traceConfigDialogViewListener.BeforeClose();
        }

        /// <summary>
        /// Null when the controller does not implement ITraceConfigDialogViewListener3.
        /// </summary>
        public IObject ModifiedTrendRecord
        {
            get 
            { 
                if (this._traceConfigDialogViewListener is ITraceConfigDialogViewListener3)
                {
                    return (this._traceConfigDialogViewListener as ITraceConfigDialogViewListener3).GetModifiedTrendRecord();
                }
                return null;
            }
        }

        /// <summary>
        /// WinForms asks this property for the engine when it lays out the editor's direct
        /// children. The engine is created once per editor, so its scaling factors are read at
        /// first use and never refreshed.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (null == this._layoutEngine)
                {
                    this._layoutEngine = new TraceConfigDialogLayoutEngine();
                }
                return this._layoutEngine;
            }
        }

        /// <summary>
        /// Places the layouting panel across the upper area and the divider and the two links in
        /// the bottom strip. All distances are design pixels scaled by the factors captured in the
        /// constructor.
        /// </summary>
        class TraceConfigDialogLayoutEngine : LayoutEngine
        {
            /// <summary>
            /// Width and Height of ScalingMeasuringForm.ScalingFactors, used for horizontal and
            /// vertical sizes respectively.
            /// </summary>
            float _fScaleFactorX;
            float _fScaleFactorY;


            internal TraceConfigDialogLayoutEngine()
            {
                SizeF factors = ScalingMeasuringForm.ScalingFactors;
                this._fScaleFactorX = factors.Width;
                this._fScaleFactorY = factors.Height;
            }

            private int ScaleHorizontally(int iWidth)
            {
                // The cast truncates toward zero. Example: with factor 1.25, ScaleHorizontally(19)
                // gives 23.75, which becomes 23.
                return (int)(iWidth * this._fScaleFactorX);
            }

            private int ScaleVertically(int iHeight)
            {
                return (int)(iHeight * this._fScaleFactorY);
            }

            /// <summary>
            /// Returns true without placing anything while the designer controls do not exist yet.
            /// Otherwise it sets all bounds and returns false, which tells WinForms the parent
            /// needs no further layout pass.
            /// </summary>
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                TraceConfigEditor editor = (TraceConfigEditor)container;
                if (null == editor._panelLayouting ||
                    null == editor._divider ||
                    null == editor._linkAddVariable ||
                    null == editor._linkDeleteVariable)
                {
                    return true;
                }

                // Get the client size of the dialog window in pixels
                int iDialogTotalWidth = editor.Bounds.Width;
                // The height is the outer Bounds height minus SystemInformation.CaptionHeight.
                int iDialogTotalHeight = editor.Bounds.Height - SystemInformation.CaptionHeight;

                // Define the distances between the elements in pixels
                int iExtendedDistance = ScaleHorizontally(2);
                int iNormalDistance = ScaleHorizontally(10);

                // Define the size of the buttons and link labels in pixels
                int iLinkWidth = ScaleHorizontally(150);
                int iLinkHeight = ScaleVertically(15);

                // Define the anchor points in pixels
                int iLeftAnchor = ScaleHorizontally(19);
                int iLeftTableAnchor = ScaleHorizontally(19);
                int iTopTableAnchor = ScaleVertically(9);
                int iTableMargin = ScaleHorizontally(19);
                int iBottomMargin = ScaleVertically(66);
                // Calculate the size of the management window clientrect
                int iTableWidth = iDialogTotalWidth - iLeftTableAnchor - iTableMargin;
                // Example at factor 1 with an editor of 800 by 620 and a caption height of 23: the
                // total height is 597, so the panel is 762 wide (800 - 19 - 19) and 522 high (597
                // - 9 - 66).
                int iTableHeight = iDialogTotalHeight - iTopTableAnchor - iBottomMargin;

                // Calculate the new size of the table view control and set it
                editor._panelLayouting.SetBounds(iLeftTableAnchor, iTopTableAnchor, iTableWidth, iTableHeight);

                // set the divider in position
                Rectangle newBounds = editor._divider.Bounds;
                newBounds.Width = iDialogTotalWidth - iExtendedDistance - iNormalDistance;
                newBounds.Height = ScaleVertically(2);
                newBounds.X = iExtendedDistance;
                // The divider sits 59 scaled pixels above the bottom and runs from 2 pixels on the
                // left to 10 pixels short of the right edge.
                newBounds.Y = iDialogTotalHeight - ScaleVertically(59);
                editor._divider.Bounds = newBounds;

                // Set the add link label in position
                newBounds = editor._linkAddVariable.Bounds;
                newBounds.Width = iLinkWidth;
                newBounds.Height = iLinkHeight;
                newBounds.X = iLeftAnchor;
                // Each link's bottom edge is 38 scaled pixels above the bottom for Add and 20 for
                // Delete. In the example above, this gives Y values of 544 (597 - 38 - 15) and 562
                // (597 - 20 - 15).
                newBounds.Y = iDialogTotalHeight - ScaleVertically(38) - iLinkHeight;
                editor._linkAddVariable.Bounds = newBounds;

                // Set the delete link label in position
                newBounds = editor._linkDeleteVariable.Bounds;
                newBounds.Width = iLinkWidth;
                newBounds.Height = iLinkHeight;
				newBounds.X = iLeftAnchor;
                newBounds.Y = iDialogTotalHeight - ScaleVertically(20) - iLinkHeight;
                editor._linkDeleteVariable.Bounds = newBounds;

                return false;
            }
        }

        #endregion

        #region --- selection ---

        /// <summary>
        /// PositionHelper.SplitPosition splits the packed value into a column position and a short
        /// offset, and the position calculator turns the column position into a position kind and
        /// an index. TraceVariable and TrendRecordCondition select the record's child at that
        /// index, TraceRecordCondition and TrendRecordIdentifier select the record node, and any
        /// other kind selects nothing.
        /// </summary>
        public void SelectIntern(long lPosition, int nLength)
        {
            RecordSetTreeTableModel model = this._treeTableView.Model as RecordSetTreeTableModel;
            ITreeTableNode selectNode = model.RecordNode;

            int nChildCount = selectNode.ChildCount;

            long lColumnPosition;
            PositionHelper.SplitPosition(lPosition, out lColumnPosition, out short nOffset);

            int nIndex = -1;
            EEditorPosition ePosition = APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EEditorPosition)lColumnPosition, out nIndex);

            switch (ePosition)
            {
                case EEditorPosition.TraceVariable:
                case EEditorPosition.TrendRecordCondition:
                    {
                        // An index outside the child range leaves selectNode on the record node.
                        // For example, index 3 with 2 children selects the record.
                        if (nIndex >= 0 && nIndex < nChildCount)
                        {
                            selectNode = selectNode.GetChild(nIndex);
                        }
                        break;
                    }
                case EEditorPosition.TraceRecordCondition:
                case EEditorPosition.TrendRecordIdentifier:
                    {
                        selectNode = model.RecordNode;
                        break;
                    }
                default:
                    {
                        selectNode = null;
                        break;
                    }
            }

            TreeTableViewNode selViewNode = null;
            if (null != selectNode)
            {
                selViewNode = this._treeTableView.GetViewNode(selectNode);
            }
            // The node is marked, given focus and scrolled into view; this is skipped when no view
            // node exists.
            if (null != selViewNode)
            {
                selViewNode.Selected = true;
                selViewNode.Focus(0);
                selViewNode.EnsureVisible(0);
            }

            // Passes offset and length to the control that holds the text. A variable goes to the
            // variable control, a trend record condition to the variable control's condition, a
            // trace record condition to the record control, and a trend record identifier to the
            // trend control's slow-down factor.
            switch (ePosition)
            {
                case EEditorPosition.TraceVariable:
                    {
                        this._variableMeasureControl.SelectVariable(nOffset, nLength);
                        break;
                    }
                case EEditorPosition.TrendRecordCondition:
                case EEditorPosition.TraceRecordCondition:
                    {
                        if (ePosition == EEditorPosition.TrendRecordCondition)
                        {
                            this._variableMeasureControl.SelectRecordCondition(nOffset, nLength);
                        }
                        else if(ePosition == EEditorPosition.TraceRecordCondition)
                        {
                            this._recordMeasureControl.SelectRecordCondition(nOffset, nLength);
                        }
                        break;
                    }
                case EEditorPosition.TrendRecordIdentifier:
                    {
                        (this._recordMeasureControl as Trend.Record.TrendRecordSettingsControl).SelectMeasureSlowdownFactor(nOffset, nLength);
                        break;
                    }
            }
        }

        /// <summary>
        /// The selected nodes are copied into an array first, so that clearing Selected in the loop
        /// does not change the collection being enumerated.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            // Deselect all selected nodes
            TreeTableViewNode[] nodes = new TreeTableViewNode[this._treeTableView.SelectedNodes.Count];
            this._treeTableView.SelectedNodes.CopyTo(nodes, 0);
            foreach (TreeTableViewNode node in nodes)
            {
                node.Selected = false;
            }
            // Now select the node with the corresponding position
            SelectIntern(nPosition, nLength);
        }

        /// <summary>
        /// Does the reverse of SelectIntern and reports -1 and 0 unless exactly one node is
        /// selected. The record node asks the record control for the position. A child at index i
        /// uses the variable text if its range is non-empty, and otherwise the record condition,
        /// with the position computed from that kind and i.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = -1;
            nLength = 0;
            int nOffset = 0;
            RecordSetTreeTableModel model = this._treeTableView.Model as RecordSetTreeTableModel;
            if (null == this._treeTableView.SelectedNodes || this._treeTableView.SelectedNodes.Count != 1)
            {
                return;
            }

            ITreeTableNode recordNode = model.RecordNode;
            // The model node is resolved through the view that owns the selected view node.
            ITreeTableNode selectedNode = this._treeTableView.SelectedNodes[0].View.GetModelNode(this._treeTableView.SelectedNodes[0]) as ITreeTableNode;
            if (selectedNode == recordNode)
            {
                this._recordMeasureControl.GetPosition(ref nPosition, out nOffset, out nLength);
            }
            else
            {
                int nChildCount = recordNode.ChildCount;
                for (int i = 0; i < nChildCount; i++)
                {
                    ITreeTableNode childNode = recordNode.GetChild(i);
                    if (selectedNode == childNode)
                    {
                        this._variableMeasureControl.GetPositionOffsetVariable(out nOffset, out nLength);
                        if (0 < nLength)
                        {
                            nPosition = (long)APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EEditorPosition.TraceVariable, i);
                        }
                        else
                        {
                            this._variableMeasureControl.GetPositionOffsetRecordCondition(out nOffset, out nLength);
                            if (0 < nLength)
                            {
                                nPosition = (long)APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EEditorPosition.TrendRecordCondition, i);
                            }
                        }
                    }
                }
            }
            // The offset is combined only when a position was found, so -1 is returned unchanged.
            if (-1 != nPosition)
            {
                nPosition = PositionHelper.CombinePosition(nPosition, (short)nOffset);
            }
        }

        /// <summary>
        /// Returns 0 for any two positions, so every pair compares as equal.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return 0;
        }

        #endregion
    }
}
