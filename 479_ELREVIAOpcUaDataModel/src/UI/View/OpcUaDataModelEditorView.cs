/*
 * Provides the editor window for an OPC UA information model: a namespace combo box and toolbar on
 * top, a types tree on the left, and an instance tree with a filter box on the right. The
 * constructor creates its presenter, passing in the view. Toolbar, combo box and filter-box input
 * are exposed as Rx observables rather than plain events. The presenter pushes data back through
 * ShowInformationModels, SelectInformationModel, SetFilterColumns and the wait-state methods.
 * Column clicks sort either tree, and a single selection in the types tree is forwarded to the
 * presenter. When the window handle goes away, handlers are detached before the presenter is told
 * the view is closing.
 */
using ELREVIA.OpcUaDataModel.UI.Identification;
using ELREVIA.OpcUaDataModel.UI.Model;
using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
using PlcInformationModel = ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
using OptionsHelper = ELREVIA.OpcUaDataModel.UI.Model.OptionsHelper;
using ELREVIA.OpcUaDataModel.UI.Model.UaInformationModel;
using ELREVIA.OpcUaDataModel.UI.Presenter;
using ELREVIA.OpcUaInformationModelRepository;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Functions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagement;
using PELTELOR.ElreVia.OnlineCommand;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Forms;

namespace ELREVIA.OpcUaDataModel.UI.View
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_opc_ua_information_model.htm")]
    public class OpcUaDataModelEditorView : UserControl, IEditorView
    {
        #region Members

        /// <summary>
        /// Bounds the loop in _btnFilter_Click that indexes both the textIds and filters arrays, so
        /// it must stay equal to their length (4); a larger value throws and a smaller one drops
        /// menu entries.
        /// </summary>
        private const int COUNT_FILTER_COMMANDS = 4; // Count of available filter commands
        /// <summary>
        /// Lower bound applied in ToolStrip_Layout, so the combo box keeps this width even when the
        /// other toolbar items leave less room.
        /// </summary>
        private const int MIN_NAMESPACE_COMBOBOX_WIDTH = 200; // in pixels
        /// <summary>
        /// Built from the presenter in the constructor and unsubscribed in OnHandleDestroyed.
        /// </summary>
        private readonly DragDropController _dragDropController;

        private IContainer components;
        private GroupBox groupBox1;
        private SplitContainerDpiAware TypeInstancesSplit;
        private TreeTableView _ttvInformationModel;
        private Panel tableLayoutPanel1;
        private ToolStrip _toolStrip;
        private ToolStripLabel _lblNamespaceUris;
        private ToolStripComboBox _cmbNamespaceUris;
        private TreeTableView _ttvTypes;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton _generateIecObjectsBtn;
        private ToolStripButton _NavigateForwardButton;
        private ToolStripButton _NavigateBackButton;
        private TextBoxCueUndoRedoByEditor _tbFilter;
        private Button _btnFilter;

        #endregion


        public OpcUaDataModelEditorView()
        {
            // Must run first: the handler hookups below dereference the controls it creates.
            InitializeComponent();

            // The presenter is built before the observable properties below are assigned, so they
            // are still null at this point.
            var presenter = new OpcUADataModelPresenter(this);
            this.Editor = presenter;

            this._dragDropController = new DragDropController(presenter);

            // Each subscription attaches its own SelectedIndexChanged handler, and each change
            // maps the selected entry to its ModelId; the cast holds because ShowInformationModels
            // only adds InformationModelIdListBoxItem entries.
            this.NamespaceUriChanged = Observable
                .FromEventPattern(h => this._cmbNamespaceUris.SelectedIndexChanged += h, h => this._cmbNamespaceUris.SelectedIndexChanged -= h)
                .Select(x => ((InformationModelIdListBoxItem)((ToolStripComboBox)x.Sender).SelectedItem).ModelId);

            // A click carries no data, so each click is mapped to a constant true.
            this.GenerateIecObjects = Observable
                .FromEventPattern(h => this._generateIecObjectsBtn.Click += h, h => this._generateIecObjectsBtn.Click -= h)
                .Select(x => true);

            this.NavigateBack = Observable
                .FromEventPattern(h => this._NavigateBackButton.Click += h, h => this._NavigateBackButton.Click -= h)
                .Select(x => true);

            this.NavigateForward = Observable
                .FromEventPattern(h => this._NavigateForwardButton.Click += h, h => this._NavigateForwardButton.Click -= h)
                .Select(x => true);

            // Emits the full text on every change, with no throttling at this level.
            this.FilterChanged = Observable
                .FromEventPattern(h => this._tbFilter.TextChanged += h, h => this._tbFilter.TextChanged -= h)
                .Select(x => ((TextBox)x.Sender).Text);


            this._ttvTypes.SelectionChanged += this._ttvTypes_SelectionChanged;
            
            this._ttvTypes.ColumnClick += _ttv_ColumnClick;
            this._ttvInformationModel.ColumnClick += _ttv_ColumnClick;

            this._btnFilter.Click += this._btnFilter_Click;

            // Sets the filter box's initial cue text from the columns that OptionsHelper gives for
            // the All filter.
            this.SetFilterColumns(OptionsHelper.GetFilterColumns(PlcInformationModel.EPlcInformationModelFilter.All));
        }

        #region properties

        /// <summary>
        /// Editor is assigned only in the constructor, always to an OpcUADataModelPresenter, so
        /// this cast cannot fail.
        /// </summary>
        private OpcUADataModelPresenter Presenter => (OpcUADataModelPresenter)Editor;

        internal IObservable<IOpcUaInformationModelIdentification> NamespaceUriChanged { get; }

        internal IObservable<bool> GenerateIecObjects { get; }

        internal IObservable<bool> NavigateBack { get; }

        internal IObservable<bool> NavigateForward { get; }

        internal IObservable<string> FilterChanged { get; }
        #endregion // properties

        #region events

        /// <summary>
        /// Builds a fresh popup on each click, with one FilterMenuCommand per filter bound to the
        /// instance tree's model and to this view; the 'as' cast yields null if that model is of
        /// another type.
        /// </summary>
        private void _btnFilter_Click(object sender, EventArgs e)
        {
            var popup = new PELTELOR.ElreVia.ControlsContrib.Menus.PopupMenu();

            // Fill popup
            string[] textIds = { Strings.MenuCommandNone, Strings.MenuCommandName, Strings.MenuCommandUAType, Strings.MenuCommandAll };
            // Paired by index with textIds, so both arrays must keep the same order.
            PlcInformationModel.EPlcInformationModelFilter[] filters = { PlcInformationModel.EPlcInformationModelFilter.None, PlcInformationModel.EPlcInformationModelFilter.Name, PlcInformationModel.EPlcInformationModelFilter.UAType, PlcInformationModel.EPlcInformationModelFilter.All };
            PlcInformationModel.PlcInformationModelTreeTableModel model = _ttvInformationModel.Model as PlcInformationModel.PlcInformationModelTreeTableModel;
            for (int i = 0; i < COUNT_FILTER_COMMANDS; i++)
            {
                popup.MenuCommands.Add(new PlcInformationModel.FilterMenuCommand(textIds[i], filters[i], model, this));
            }

            // Adds the offsets of the group box, the split container and the button to get the
            // button's bottom-left corner in this control's client coordinates, nudged 4 px right
            // and 1 px down, before converting it to screen coordinates.
            Point p = new Point(this.groupBox1.Left + this.TypeInstancesSplit.Panel2.Left + this._btnFilter.Left + 4, this.groupBox1.Top + this.TypeInstancesSplit.Top + this._btnFilter.Bottom + 1);
            popup.TrackPopup(PointToScreen(p));
        }


        

        private void _ttv_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            var ttvSender = sender as TreeTableView;
            if (ttvSender?.Model is SortableTreeTableModel sortModel)
            {
                // Ascending unless the same column was last sorted ascending. Clicking column 2
                // after an ascending sort on 2 gives descending; clicking it again gives
                // ascending; clicking column 3 gives ascending.
                bool ascending = (sortModel.LastSortedColumn != e.Column) || (!sortModel.LastSortedAscending);
                sortModel.SortByColumn(e.Column, ascending);
            }
        }

        private void _ttvTypes_SelectionChanged(object sender, EventArgs e)
        {
            // The types tree is single-select, so this skips only the cleared selection. The
            // presenter is not notified then, and a node that is not an AdressSpaceNode reaches it
            // as null.
            if (this._ttvTypes.SelectedNodes.Count == 1)
            {
                var adressSpaceNode = this._ttvTypes.GetModelNode(this._ttvTypes.SelectedNodes[0]) as AdressSpaceNode;
                this.Presenter.AdressSpaceNodeSelected(adressSpaceNode);
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Detaches handlers before the presenter is told to close and before the base class
            // releases the handle.
            this._dragDropController.UnsubscribeFromEvents();

            this._ttvInformationModel.SelectionChanged -= _ttvTypes_SelectionChanged;

            this._ttvTypes.ColumnClick -= _ttv_ColumnClick;
            this._ttvInformationModel.ColumnClick -= _ttv_ColumnClick;

            this.Presenter.ViewClosing();
            base.OnHandleDestroyed(e);
        }
        #endregion // events

        #region methods

        internal void ShowInformationModels(IEnumerable<IOpcUaInformationModelIdentification> modelIds)
        {
            // Clearing also drops the current selection.
            this._cmbNamespaceUris.Items.Clear();
            foreach (IOpcUaInformationModelIdentification id in modelIds)
            {
                var item = new InformationModelIdListBoxItem(id);
                // Duplicates are detected by the wrapper's equality, so two ids are merged only if
                // InformationModelIdListBoxItem treats them as equal.
                if (!this._cmbNamespaceUris.Items.Contains(item))
                {
                    this._cmbNamespaceUris.Items.Add(item);
                }
            }
        }

        internal void SelectInformationModel(IOpcUaInformationModelIdentification modelId)
        {
            // A new wrapper is created, so this selects an existing entry only through the
            // wrapper's equality; a change of selection also feeds NamespaceUriChanged.
            var listBoxItem = new InformationModelIdListBoxItem(modelId);
            this._cmbNamespaceUris.SelectedItem = listBoxItem;
        }

        internal void SetFilterColumns(PlcInformationModel.EPlcInformationModelFilter value)
        {
            string toolTipText;
            // Only the bits inside All count. If none is set, for example a value of None, the cue
            // shows the disabled text instead of a hint.
            if ((value & PlcInformationModel.EPlcInformationModelFilter.All) == PlcInformationModel.EPlcInformationModelFilter.None)
            {
                toolTipText = Strings.FilterDisabled;
            }
            else
            {
                var builder = new LStringBuilder();
                builder.Append(Strings.FilterTextBoxHint);

                // Only Name and UAType have labels; any other flag that Enum.GetValues yields,
                // such as All, fails TryGetValue and is skipped.
                var filterNameMap = new Dictionary<PlcInformationModel.EPlcInformationModelFilter, string>();
                filterNameMap.Add(PlcInformationModel.EPlcInformationModelFilter.Name, Strings.FilterName);
                filterNameMap.Add(PlcInformationModel.EPlcInformationModelFilter.UAType, Strings.FilterUAType);

                // True once a label has been appended, so the separator goes before every label
                // except the first. Name|UAType yields the hint followed by the FilterName text, a
                // comma, and the FilterUAType text.
                bool bFirst = false;
                foreach (PlcInformationModel.EPlcInformationModelFilter filter in Enum.GetValues(typeof(PlcInformationModel.EPlcInformationModelFilter)))
                {
                    if (filter != PlcInformationModel.EPlcInformationModelFilter.None)
                    {
                        if ((value & filter) != 0)
                        {
                            string str = null;
                            if (filterNameMap.TryGetValue(filter, out str))
                            {
                                if (bFirst)
                                {
                                    builder.Append(", ");
                                }
                                builder.Append(str);
                                bFirst = true;
                            }
                        }
                    }
                }
                toolTipText = builder.ToString();
            }
            this._tbFilter.CueText = toolTipText;
        }

        /// <summary>
        /// Returns the types tree in panel 1; the instance tree is exposed by
        /// PlcInformationModelTreeTableView.
        /// </summary>
        internal virtual TreeTableView InformationModelTreeTableView
        {
            get
            {
                return this._ttvTypes;
            }
        }

        internal ToolStripComboBox NamespaceUris
        {
            get
            {
                return this._cmbNamespaceUris;
            }
        }

        internal TreeTableView PlcInformationModelTreeTableView
        {
            get
            {
                return this._ttvInformationModel;
            }
        }

        internal ToolStripItem NavigateBackControl
        {
            get
            {
                return this._NavigateBackButton;
            }
        }

        internal ToolStripItem NavigateForwardControl
        {
            get
            {
                return this._NavigateForwardButton;
            }
        }


        #endregion // methods

#pragma warning disable CA1822 // Mark members as static - required to use .Net Reactive Extension
        /// <summary>
        /// Sets the application-wide cursor; ResetWaitState restores the default.
        /// </summary>
        internal void SetWaitState()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        internal void ResetWaitState()
        {
            Cursor.Current = Cursors.Default;
        }
#pragma warning restore CA1822

        private void ToolStrip_Layout(object sender, LayoutEventArgs e)
        {
            // Starts from the toolbar's usable width and subtracts the width and horizontal
            // margins of every other item. With 800 px available, 300 px taken by the others and a
            // 4 px combo margin, the combo box gets 496 px; if the others take 700 px, it gets
            // max(200, 96) = 200.
            int cchElseWidth = this._toolStrip.DisplayRectangle.Width;
            foreach (ToolStripItem item in this._toolStrip.Items)
            {
                if (item != this._cmbNamespaceUris)
                {
                    cchElseWidth -= item.Width;
                    cchElseWidth -= item.Margin.Horizontal;
                }
            }
            this._cmbNamespaceUris.Width = Math.Max(MIN_NAMESPACE_COMBOBOX_WIDTH, cchElseWidth - this._cmbNamespaceUris.Margin.Horizontal);
        }

        #region IEditorView

        /// <summary>
        /// Named after the object the editor reads.
        /// </summary>
        public string Caption => Editor.GetObjectToRead().Name;

        public Control Control => this;

        public DockingPosition DefaultDockingPosition => DockingPosition.MDIChild;

        public DockingPosition PossibleDockingPositions => DockingPosition.MDIChild;

        public string Description => string.Empty;

        public IEditor Editor { get; }

        public Icon LargeIcon => SmallIcon;

        public Control[] Panes => Array.Empty<Control>();

        public Icon SmallIcon => Icons.SymbolConfiguration;

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return this.Presenter.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Text positions do not apply to this view, so all positions compare equal, GetSelection
        /// reports -1 for both values, and Mark, Select and UnmarkAll do nothing.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return 0;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this.Presenter.ExecuteStandardCommand(commandGuid);
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = -1;
            nLength = -1;
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
            ;
        }

        public void Select(long nPosition, int nLength)
        {
            ;
        }

        public void UnmarkAll(object tag)
        {
            ;
        }

        /// <summary>
        /// Two views are equal when they share the same editor; GetHashCode is based only on
        /// Editor, which keeps the two consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is OpcUaDataModelEditorView view &&
                   EqualityComparer<IEditor>.Default.Equals(Editor, view.Editor);
        }

        public override int GetHashCode()
        {
            int hashCode = 517744472;
            // The sum wraps around on overflow in C#'s default unchecked context.
            hashCode = hashCode + EqualityComparer<IEditor>.Default.GetHashCode(Editor);
            return hashCode;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended on each container until every property is set. Sizes, positions and
        /// texts come from the resource file. The toolbar's Layout event is wired to
        /// ToolStrip_Layout here, and the two navigation buttons are right-aligned.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OpcUaDataModelEditorView));
            this.groupBox1 = new GroupBox();
            this.TypeInstancesSplit = new SplitContainerDpiAware();
            this._ttvTypes = new TreeTableView();
            this._btnFilter = new Button();
            this._tbFilter = new TextBoxCueUndoRedoByEditor();
            this._ttvInformationModel = new TreeTableView();
            this.tableLayoutPanel1 = new Panel();
            this._toolStrip = new ToolStrip();
            this._lblNamespaceUris = new ToolStripLabel();
            this._cmbNamespaceUris = new ToolStripComboBox();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this._generateIecObjectsBtn = new ToolStripButton();
            this._NavigateForwardButton = new ToolStripButton();
            this._NavigateBackButton = new ToolStripButton();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.TypeInstancesSplit)).BeginInit();
            this.TypeInstancesSplit.Panel1.SuspendLayout();
            this.TypeInstancesSplit.Panel2.SuspendLayout();
            this.TypeInstancesSplit.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.TypeInstancesSplit);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // TypeInstancesSplit
            // 
            resources.ApplyResources(this.TypeInstancesSplit, "TypeInstancesSplit");
            this.TypeInstancesSplit.Name = "TypeInstancesSplit";
            this.TypeInstancesSplit.Panel1.Controls.Add(this._ttvTypes);
            this.TypeInstancesSplit.Panel2.Controls.Add(this._btnFilter);
            this.TypeInstancesSplit.Panel2.Controls.Add(this._tbFilter);
            this.TypeInstancesSplit.Panel2.Controls.Add(this._ttvInformationModel);
            // 
            // _ttvTypes
            // 
            this._ttvTypes.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvTypes, "_ttvTypes");
            this._ttvTypes.AutoRestoreSelection = false;
            this._ttvTypes.BackColor = SystemColors.Window;
            this._ttvTypes.BorderStyle = BorderStyle.Fixed3D;
            this._ttvTypes.DoNotShrinkColumnsAutomatically = false;
            this._ttvTypes.ForceFocusOnClick = false;
            this._ttvTypes.GridLines = false;
            this._ttvTypes.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._ttvTypes.HideSelection = false;
            this._ttvTypes.ImmediateEdit = true;
            this._ttvTypes.Indent = 20;
            this._ttvTypes.KeepColumnWidthsAdjusted = false;
            this._ttvTypes.Model = null;
            this._ttvTypes.MultiSelect = false;
            this._ttvTypes.Name = "_ttvTypes";
            this._ttvTypes.NoSearchStrings = false;
            this._ttvTypes.OnlyWhenFocused = false;
            this._ttvTypes.OpenEditOnDblClk = false;
            this._ttvTypes.ReadOnly = false;
            this._ttvTypes.Scrollable = true;
            this._ttvTypes.ShowLines = true;
            this._ttvTypes.ShowPlusMinus = true;
            this._ttvTypes.ShowRootLines = true;
            this._ttvTypes.SmallImageList = null;
            this._ttvTypes.ToggleOnDblClk = false;
            // 
            // _btnFilter
            // 
            resources.ApplyResources(this._btnFilter, "_btnFilter");
            this._btnFilter.Name = "_btnFilter";
            this._btnFilter.UseVisualStyleBackColor = true;
            // 
            // _tbFilter
            // 
            resources.ApplyResources(this._tbFilter, "_tbFilter");
            this._tbFilter.CueText = "Filter";
            this._tbFilter.Name = "_tbFilter";
            this._tbFilter.ShowEvenIfFocused = true;
            // 
            // _ttvInformationModel
            // 
            this._ttvInformationModel.AllowColumnReorder = false;
            this._ttvInformationModel.AllowDrop = true;
            resources.ApplyResources(this._ttvInformationModel, "_ttvInformationModel");
            this._ttvInformationModel.AutoRestoreSelection = false;
            this._ttvInformationModel.BackColor = SystemColors.Window;
            this._ttvInformationModel.BorderStyle = BorderStyle.Fixed3D;
            this._ttvInformationModel.DoNotShrinkColumnsAutomatically = false;
            this._ttvInformationModel.ForceFocusOnClick = false;
            this._ttvInformationModel.GridLines = false;
            this._ttvInformationModel.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._ttvInformationModel.HideSelection = false;
            this._ttvInformationModel.ImmediateEdit = true;
            this._ttvInformationModel.Indent = 20;
            this._ttvInformationModel.KeepColumnWidthsAdjusted = true;
            this._ttvInformationModel.Model = null;
            this._ttvInformationModel.MultiSelect = true;
            this._ttvInformationModel.Name = "_ttvInformationModel";
            this._ttvInformationModel.NoSearchStrings = false;
            this._ttvInformationModel.OnlyWhenFocused = true;
            this._ttvInformationModel.OpenEditOnDblClk = true;
            this._ttvInformationModel.ReadOnly = false;
            this._ttvInformationModel.Scrollable = true;
            this._ttvInformationModel.ShowLines = true;
            this._ttvInformationModel.ShowPlusMinus = true;
            this._ttvInformationModel.ShowRootLines = true;
            this._ttvInformationModel.SmallImageList = null;
            this._ttvInformationModel.ToggleOnDblClk = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Controls.Add(this._toolStrip);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _toolStrip
            // 
            this._toolStrip.ImageScalingSize = new Size(20, 20);
            this._toolStrip.Items.AddRange(new ToolStripItem[] {
                this._lblNamespaceUris,
                this._cmbNamespaceUris,
                this.toolStripSeparator1,
                this._generateIecObjectsBtn,
                this._NavigateForwardButton,
                this._NavigateBackButton});
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.Layout += new LayoutEventHandler(this.ToolStrip_Layout);
            // 
            // _lblNamespaceUris
            // 
            resources.ApplyResources(this._lblNamespaceUris, "_lblNamespaceUris");
            this._lblNamespaceUris.Name = "_lblNamespaceUris";
            // 
            // _cmbNamespaceUris
            // 
            resources.ApplyResources(this._cmbNamespaceUris, "_cmbNamespaceUris");
            this._cmbNamespaceUris.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbNamespaceUris.Name = "_cmbNamespaceUris";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // _generateIecObjectsBtn
            // 
            this._generateIecObjectsBtn.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._generateIecObjectsBtn, "_generateIecObjectsBtn");
            this._generateIecObjectsBtn.Margin = new Padding(0, 1, 40, 2);
            this._generateIecObjectsBtn.Name = "_generateIecObjectsBtn";
            // 
            // _NavigateForwardButton
            // 
            this._NavigateForwardButton.Alignment = ToolStripItemAlignment.Right;
            this._NavigateForwardButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._NavigateForwardButton, "_NavigateForwardButton");
            this._NavigateForwardButton.Name = "_NavigateForwardButton";
            // 
            // _NavigateBackButton
            // 
            this._NavigateBackButton.Alignment = ToolStripItemAlignment.Right;
            this._NavigateBackButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._NavigateBackButton, "_NavigateBackButton");
            this._NavigateBackButton.Name = "_NavigateBackButton";
            // 
            // OpcUaDataModelEditorView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "OpcUaDataModelEditorView";
            this.groupBox1.ResumeLayout(false);
            this.TypeInstancesSplit.Panel1.ResumeLayout(false);
            this.TypeInstancesSplit.Panel2.ResumeLayout(false);
            this.TypeInstancesSplit.Panel2.PerformLayout();
            ((ISupportInitialize)(this.TypeInstancesSplit)).EndInit();
            this.TypeInstancesSplit.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
