/*
 * Lets the user pick which objects from an import file get inserted, and under which node of the
 * primary project. Initialize must run with the import configuration before the form loads,
 * because OnLoad and every handler use the model and configuration it stores. While the form is
 * open, each change to the project selection refills the tree from the selected nodes, updates the
 * target label and recomputes whether OK is enabled; the subscription is removed on close. Check
 * marks change through a checkbox area in the tree or through Select and Deselect menus filtered
 * by object type, and a third menu sets conflict handling. OK writes the checked objects back into
 * the configuration, and both OK and Cancel report through the OnDialogFinish callback.
 */
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// The first tab holds the object tree and the target label. The second tab only displays file
    /// and content header values, filled once in Initialize.
    /// </summary>
    public class ImportDialog : Form
    {
        /// <summary>
        /// Stays null until Initialize builds it from the file's objects. It is the single source
        /// for the tree, the type menus and the checked objects returned on OK.
        /// </summary>
        private IecXchangeImportObjectsModel _model;
        /// <summary>
        /// A snapshot of the project selection, taken in OnLoad and replaced on each selection
        /// change. Its length chooses the target label text, and its first entry supplies the
        /// parent object guid.
        /// </summary>
        private ISVNode[] _selectedSVNodes;
        /// <summary>
        /// Owned by the caller and changed in place: ParentObjectGuid on selection changes and
        /// File.Objects on OK. The same instance is then handed back through OnDialogFinish.
        /// </summary>
        private ImportServiceConfiguration _config;
        private IContainer components;
        private Button _btnCancel;
        private Button _btnOk;
        private TreeTableView _treeTableView;
        private Label _targetObjectLabel;
        private Label _nothingToInsertLabel;
        private Button _btnConflict;
        private Button _btnDeselect;
        private Button _btnSelect;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Label _languageLabel;
        private Label _authorLabel;
        private Label _organizationLabel;
        private Label _nameLabel;
        private Label _versionLabel;
        private Label _modificationDateTimeLabel;
        private Label _productReleaseLabel;
        private Label _productVersionLabel;
        private Label _productNameLabel;
        private Label _companyURLLabel;
        private Label _companyNameLabel;
        private Label _creationDateTimeLabel;

        /// <summary>
        /// Raised by the OK and Cancel handlers with the shared configuration; the result argument
        /// is the only thing that tells the two apart. Both buttons also carry DialogResult values,
        /// so a modal form closes on either click as well.
        /// </summary>
        public delegate void DialogFinished(ImportDialog dialog, ImportServiceConfiguration config, DialogResult result);
        public ImportDialog.DialogFinished OnDialogFinish { get; set; }

        /// <summary>
        /// Setting Owner here lets OnLoad center the form on the engine's main window. The mouse
        /// handler is attached in code, because the designer section does not wire it.
        /// </summary>
        public ImportDialog()
        {
            InitializeComponent();
            this.Owner = APEnvironment.Engine.Frame.Form;
            DeviceSelectionTreeTableViewEditor.OwnerForm = this;
            this.Icon = Resources.IecXchange;
            this._treeTableView.MouseDown += new MouseEventHandler(this.OnTreeTableViewMouseDown);
        }

        /// <summary>
        /// Columns receive three width values, one per column. Once they are distributed, automatic
        /// width adjustment is turned off and shrinking is blocked. This overrides the designer
        /// defaults for header style and width handling. Null header strings and missing dates are
        /// shown as the NotSpecified resource text.
        /// </summary>
        internal void Initialize(ImportServiceConfiguration config)
        {
            this._config = config;
            this._model = new IecXchangeImportObjectsModel(config.File.Objects, true);
            this._treeTableView.Model = _model;
            this._treeTableView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.DistributeColumnWidths(new int[3]
            {
        50,
        20,
        50
            });
            this._treeTableView.DoNotShrinkColumnsAutomatically = true;
            this._companyNameLabel.Text = GetHeaderStringAttribute(config.File.FileHeader.CompanyName);
            this._companyURLLabel.Text = GetHeaderStringAttribute(config.File.FileHeader.CompanyURL);
            this._productNameLabel.Text = GetHeaderStringAttribute(config.File.FileHeader.ProductName);
            this._productVersionLabel.Text = GetHeaderStringAttribute(config.File.FileHeader.ProductVersion);
            this._productReleaseLabel.Text = GetHeaderStringAttribute(config.File.FileHeader.ProductRelease);
            this._nameLabel.Text = GetHeaderStringAttribute(config.File.ContentHeader.Name);
            this._versionLabel.Text = GetHeaderStringAttribute(config.File.ContentHeader.Version);
            this._modificationDateTimeLabel.Text = GetHeaderDateTimeAttribute(config.File.ContentHeader.ModificationDateTime);
            this._organizationLabel.Text = GetHeaderStringAttribute(config.File.ContentHeader.Organization);
            this._authorLabel.Text = GetHeaderStringAttribute(config.File.ContentHeader.Author);
            this._languageLabel.Text = GetHeaderStringAttribute(config.File.ContentHeader.Language);
            this._creationDateTimeLabel.Text = GetHeaderDateTimeAttribute(config.File.ContentHeader.CreationDateTime);
        }

        /// <summary>
        /// Subscribes first, then reads the current selection, so the first tree fill matches what
        /// the navigator shows when the form opens.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.CenterToParent();
            APEnvironment.Engine.Projects.PrimaryProject.SelectionChanged += new ProjectChangedEventHandler(OnNavigatorSelectionChanged);
            _selectedSVNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
            this.UpdateTreeAndControlStates();
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal by target and
        /// method.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The project may have been closed while the dialog was open.
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
                project.SelectionChanged -= new ProjectChangedEventHandler(OnNavigatorSelectionChanged);
            base.OnFormClosed(e);
        }

        /// <summary>
        /// The first selected node becomes the import parent. An empty selection stores Guid.Empty.
        /// The tree is then refilled for the new selection.
        /// </summary>
        private void OnNavigatorSelectionChanged(IProject project)
        {
            this._selectedSVNodes = project.SelectedSVNodes;

            if (this._selectedSVNodes.Length != 0)
            {
                this._config.ParentObjectGuid = this._selectedSVNodes[0].ObjectGuid;
            }
            else
            {
                this._config.ParentObjectGuid = Guid.Empty;
            }
            this.UpdateTreeAndControlStates();
        }

        /// <summary>
        /// A click that does not land on an import object node is ignored. The first 20 pixels of
        /// column 0's label area act as the check box. If the clicked node is part of a
        /// multi-selection, every selected node gets the clicked node's new state. For example,
        /// clicking a checked node while two unchecked nodes are also selected leaves all three
        /// unchecked.
        /// </summary>
        private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
        {
            TreeTableViewNode nodeAt = this._treeTableView.GetNodeAt(e.X, e.Y);
            IecXchangeImportObjectNode modelNode = this._treeTableView.GetModelNode(nodeAt) as IecXchangeImportObjectNode;
            if (modelNode == null)
            {
                return;
            }
            Rectangle bounds1 = nodeAt.GetBounds(0, CellBoundsPortion.Label);
            Rectangle rectangle = new Rectangle(bounds1.X, bounds1.Y, 20, bounds1.Height);
            if (rectangle.Contains(e.X, e.Y))
            {
                bool isChecked = !modelNode.Checked;
                try
                {
                    // Each BeginUpdate is paired with EndUpdate in the finally block, so the tree
                    // resumes drawing even if SetChecked throws.
                    this._treeTableView.BeginUpdate();
                    modelNode.SetChecked(isChecked, true);
                    if (nodeAt.Selected)
                    {
                        foreach (TreeTableViewNode selectedNode in this._treeTableView.SelectedNodes)
                        {

                            IecXchangeImportObjectNode modelNode1 = this._treeTableView.GetModelNode(selectedNode) as IecXchangeImportObjectNode;
                            if (modelNode1 != null)
                            {
                                modelNode1.SetChecked(isChecked, true);
                            }
                        }
                    }
                    this.UpdateControlStates();
                }
                finally
                {
                    this._treeTableView.EndUpdate();
                }
            }
            else
            {
                // Outside the check box, only a click inside column 1's edit area opens that cell
                // for editing.
                Rectangle bounds2 = nodeAt.GetBounds(1, CellBoundsPortion.LabelEdit);
                if (!bounds2.Contains(e.X, e.Y))
                {
                    return;
                }
                nodeAt.BeginEdit(1);
            }
        }

        /// <summary>
        /// The model is rebuilt from the current selection and fully expanded. The placeholder
        /// label appears only when the tree ends up with no root nodes.
        /// </summary>
        private void UpdateTreeAndControlStates()
        {
            this._model.Refill(this._selectedSVNodes);
            this._treeTableView.ExpandAll();
            this.UpdateControlStates();
            this._nothingToInsertLabel.Visible = this._treeTableView.Nodes.Count == 0;
        }

        /// <summary>
        /// With 0 nodes selected the label shows the root text, with 1 it shows that object's full
        /// name, and with more it shows the multiple-selection text. OK stays disabled until at
        /// least one object is checked.
        /// </summary>
        private void UpdateControlStates()
        {
            switch (this._selectedSVNodes.Length)
            {
                case 0:
                    this._targetObjectLabel.Text = Resources.RootSelection;
                    break;

                case 1:
                    this._targetObjectLabel.Text = APEnvironment.ObjectMgr.GetFullName(this._selectedSVNodes[0].ProjectHandle, this._selectedSVNodes[0].ObjectGuid);
                    break;

                default:
                    this._targetObjectLabel.Text = Resources.MultipleSelection;
                    break;
            }
            this._btnOk.Enabled = this._model.GetCheckedObjects().Count > 0;
        }

        private void OnBtnOK_Click(object sender, EventArgs e)
        {
            // Replaces the file's object list with a new list holding only the checked objects.
            // After OK, the configuration no longer holds the unchecked ones.
            this._config.File.Objects = this._model.GetCheckedObjects().ToList<IIecXchangeImportObject>();
            this.OnDialogFinish?.Invoke(this, this._config, DialogResult.OK);
        }

        private void OnBtnCancel_Click(object sender, EventArgs e)
        {
            this.OnDialogFinish?.Invoke(this, this._config, DialogResult.Cancel);
        }

        /// <summary>
        /// The menu is rebuilt on every click, so it reflects the types in the current model. The
        /// first entry has a null tag, which stands for all types. Null or empty type names get no
        /// entry. The menu opens just below the button.
        /// </summary>
        private void OnBtnSelect_Click(object sender, EventArgs e)
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Renderer = new ProfessionalToolStripRenderer();
            ToolStripItem toolStripItem1 = contextMenuStrip.Items.Add(Resources.AllObjectTypes);
            toolStripItem1.Tag = null;
            toolStripItem1.Click += new EventHandler(this.OnSelectMenuItemClick);
            contextMenuStrip.Items.Add("-");
            foreach (string current in this._model.GetAllObjectTypes())
            {
                if (current != null && current != string.Empty)
                {
                    ToolStripItem toolStripItem2 = contextMenuStrip.Items.Add(string.Format(Resources.AllOfObjectType, current));
                    toolStripItem2.Tag = current;
                    toolStripItem2.Click += new EventHandler(this.OnSelectMenuItemClick);
                }
            }
            contextMenuStrip.Show(this._btnSelect, new Point(0, this._btnSelect.Height));
        }

        /// <summary>
        /// A sender that is not a ToolStripItem, or the all-types entry, passes null as the type.
        /// The finally block restores the cursor and recomputes the OK state even if SetCheck
        /// throws.
        /// </summary>
        private void OnSelectMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                this._treeTableView.BeginUpdate();
                this.Cursor = Cursors.WaitCursor;
                string objectType;
                if (!(sender is ToolStripItem))
                {
                    objectType = null;
                }
                else
                {
                    objectType = ((ToolStripItem)sender).Tag as string;
                }
                this._model.SetCheck(objectType, true, false);
            }
            finally
            {
                this._treeTableView.EndUpdate();
                this.Cursor = Cursors.Default;
                this.UpdateControlStates();
            }
        }

        /// <summary>
        /// Builds the same menu as the Select button, but its entries route to the deselect
        /// handler.
        /// </summary>
        private void OnBtnDeselect_Click(object sender, EventArgs e)
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Renderer = new ProfessionalToolStripRenderer();
            ToolStripItem toolStripItem1 = contextMenuStrip.Items.Add(Resources.AllObjectTypes);
            toolStripItem1.Tag = null;
            toolStripItem1.Click += new EventHandler(this.OnDeselectMenuItemClick);
            contextMenuStrip.Items.Add("-");
            foreach (string current in this._model.GetAllObjectTypes())
            {
                if (current != null && current != string.Empty)
                {
                    ToolStripItem toolStripItem2 = contextMenuStrip.Items.Add(string.Format(Resources.AllOfObjectType, current));
                    toolStripItem2.Tag = current;
                    toolStripItem2.Click += new EventHandler(this.OnDeselectMenuItemClick);
                }
            }
            contextMenuStrip.Show(this._btnDeselect, new Point(0, this._btnDeselect.Height));
        }

        /// <summary>
        /// Mirrors the select handler but passes false as the check state. The final flag passed to
        /// SetCheck differs from the select call.
        /// </summary>
        private void OnDeselectMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                this._treeTableView.BeginUpdate();
                this.Cursor = Cursors.WaitCursor;
                string objectType;
                if (!(sender is ToolStripItem))
                {
                    objectType = null;
                }
                else
                {
                    objectType = ((ToolStripItem)sender).Tag as string;
                }
                this._model.SetCheck(objectType, false, true);
            }
            finally
            {
                this._treeTableView.EndUpdate();
                this.Cursor = Cursors.Default;
                this.UpdateControlStates();
            }
        }

        /// <summary>
        /// Each entry's tag holds the ConflictResolve value applied to all objects when that entry
        /// is chosen.
        /// </summary>
        private void OnBtnConflict_Click(object sender, EventArgs e)
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Renderer = new ProfessionalToolStripRenderer();
            ToolStripItem toolStripItem1 = contextMenuStrip.Items.Add(Resources.ResolveConflict_ReplaceAll);
            toolStripItem1.Tag = ConflictResolve.Replace;
            toolStripItem1.Click += new EventHandler(this.OnConflictButtonMenuItemClick);
            ToolStripItem toolStripItem2 = contextMenuStrip.Items.Add(Resources.ResolveConflict_CopyAll);
            toolStripItem2.Tag = ConflictResolve.Copy;
            toolStripItem2.Click += new EventHandler(this.OnConflictButtonMenuItemClick);
            ToolStripItem toolStripItem3 = contextMenuStrip.Items.Add(Resources.ResolveConflict_SkipAll);
            toolStripItem3.Tag = ConflictResolve.Skip;
            toolStripItem3.Click += new EventHandler(this.OnConflictButtonMenuItemClick);
            contextMenuStrip.Show(this._btnConflict, new Point(0, this._btnConflict.Height));
        }

        /// <summary>
        /// The sender is cast to ToolStripMenuItem, which is the item type created by Items.Add
        /// with a string. Any exception from the cast or from SetConflictResolution is discarded.
        /// The tree still resumes drawing and the cursor is still reset.
        /// </summary>
        private void OnConflictButtonMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                this._treeTableView.BeginUpdate();
                this.Cursor = Cursors.WaitCursor;
                this._model.SetConflictResolution((ConflictResolve)((ToolStripMenuItem)sender).Tag);
            }
            catch
            {
            }
            finally
            {
                this._treeTableView.EndUpdate();
                this.Cursor = Cursors.Default;
            }
        }

        private static string GetHeaderStringAttribute(string st) => st ?? Resources.NotSpecified;

        /// <summary>
        /// A date is shown as the long date followed by the short time, in the current culture's
        /// format.
        /// </summary>
        private static string GetHeaderDateTimeAttribute(DateTime? dt) => !dt.HasValue ? Resources.NotSpecified : dt.Value.ToLongDateString() + " " + dt.Value.ToShortTimeString();

        /// <summary>
        /// Disposes the designer container, then defers to the base form for the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text, positions and sizes come from the form's localized resources, applied by name.
        /// Several tree settings made here are later overridden in Initialize. The form stays on
        /// top of other windows and is not shown in the taskbar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportDialog));
            this._creationDateTimeLabel = new Label();
            this._languageLabel = new Label();
            this._authorLabel = new Label();
            this._organizationLabel = new Label();
            this._nameLabel = new Label();
            this._versionLabel = new Label();
            this._modificationDateTimeLabel = new Label();
            this._productReleaseLabel = new Label();
            this._productVersionLabel = new Label();
            this._productNameLabel = new Label();
            this._companyURLLabel = new Label();
            this._companyNameLabel = new Label();
            this._btnCancel = new Button();
            this._btnOk = new Button();
            this._treeTableView = new TreeTableView();
            this._targetObjectLabel = new Label();
            this._nothingToInsertLabel = new Label();
            this._btnConflict = new Button();
            this._btnDeselect = new Button();
            this._btnSelect = new Button();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.tabPage2 = new TabPage();
            Label label19 = new Label();
            Label label5 = new Label();
            Label label17 = new Label();
            Label label15 = new Label();
            Label label14 = new Label();
            Label label13 = new Label();
            Label label12 = new Label();
            GroupBox groupBox2 = new GroupBox();
            Label label10 = new Label();
            Label label16 = new Label();
            Label label9 = new Label();
            Label label8 = new Label();
            Label label7 = new Label();
            Label label6 = new Label();
            Label label1 = new Label();
            GroupBox groupBox1 = new GroupBox();
            groupBox2.SuspendLayout();
            groupBox1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label19
            // 
            resources.ApplyResources(label19, "label19");
            label19.Name = "label19";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // label17
            // 
            resources.ApplyResources(label17, "label17");
            label17.Name = "label17";
            // 
            // label15
            // 
            resources.ApplyResources(label15, "label15");
            label15.Name = "label15";
            // 
            // label14
            // 
            resources.ApplyResources(label14, "label14");
            label14.Name = "label14";
            // 
            // label13
            // 
            resources.ApplyResources(label13, "label13");
            label13.Name = "label13";
            // 
            // label12
            // 
            resources.ApplyResources(label12, "label12");
            label12.Name = "label12";
            // 
            // groupBox2
            // 
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Controls.Add(this._creationDateTimeLabel);
            groupBox2.Controls.Add(label10);
            groupBox2.Controls.Add(this._languageLabel);
            groupBox2.Controls.Add(this._authorLabel);
            groupBox2.Controls.Add(this._organizationLabel);
            groupBox2.Controls.Add(this._nameLabel);
            groupBox2.Controls.Add(this._versionLabel);
            groupBox2.Controls.Add(this._modificationDateTimeLabel);
            groupBox2.Controls.Add(label17);
            groupBox2.Controls.Add(label16);
            groupBox2.Controls.Add(label15);
            groupBox2.Controls.Add(label14);
            groupBox2.Controls.Add(label13);
            groupBox2.Controls.Add(label12);
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // _creationDateTimeLabel
            // 
            resources.ApplyResources(this._creationDateTimeLabel, "_creationDateTimeLabel");
            this._creationDateTimeLabel.Name = "_creationDateTimeLabel";
            // 
            // label10
            // 
            resources.ApplyResources(label10, "label10");
            label10.Name = "label10";
            // 
            // _languageLabel
            // 
            resources.ApplyResources(this._languageLabel, "_languageLabel");
            this._languageLabel.Name = "_languageLabel";
            // 
            // _authorLabel
            // 
            resources.ApplyResources(this._authorLabel, "_authorLabel");
            this._authorLabel.Name = "_authorLabel";
            // 
            // _organizationLabel
            // 
            resources.ApplyResources(this._organizationLabel, "_organizationLabel");
            this._organizationLabel.Name = "_organizationLabel";
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _versionLabel
            // 
            resources.ApplyResources(this._versionLabel, "_versionLabel");
            this._versionLabel.Name = "_versionLabel";
            // 
            // _modificationDateTimeLabel
            // 
            resources.ApplyResources(this._modificationDateTimeLabel, "_modificationDateTimeLabel");
            this._modificationDateTimeLabel.Name = "_modificationDateTimeLabel";
            // 
            // label16
            // 
            resources.ApplyResources(label16, "label16");
            label16.Name = "label16";
            // 
            // label9
            // 
            resources.ApplyResources(label9, "label9");
            label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(this._productReleaseLabel);
            groupBox1.Controls.Add(this._productVersionLabel);
            groupBox1.Controls.Add(this._productNameLabel);
            groupBox1.Controls.Add(this._companyURLLabel);
            groupBox1.Controls.Add(this._companyNameLabel);
            groupBox1.Controls.Add(label9);
            groupBox1.Controls.Add(label8);
            groupBox1.Controls.Add(label7);
            groupBox1.Controls.Add(label6);
            groupBox1.Controls.Add(label1);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _productReleaseLabel
            // 
            resources.ApplyResources(this._productReleaseLabel, "_productReleaseLabel");
            this._productReleaseLabel.Name = "_productReleaseLabel";
            // 
            // _productVersionLabel
            // 
            resources.ApplyResources(this._productVersionLabel, "_productVersionLabel");
            this._productVersionLabel.Name = "_productVersionLabel";
            // 
            // _productNameLabel
            // 
            resources.ApplyResources(this._productNameLabel, "_productNameLabel");
            this._productNameLabel.Name = "_productNameLabel";
            // 
            // _companyURLLabel
            // 
            resources.ApplyResources(this._companyURLLabel, "_companyURLLabel");
            this._companyURLLabel.Name = "_companyURLLabel";
            // 
            // _companyNameLabel
            // 
            resources.ApplyResources(this._companyNameLabel, "_companyNameLabel");
            this._companyNameLabel.Name = "_companyNameLabel";
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new EventHandler(this.OnBtnCancel_Click);
            // 
            // _btnOk
            // 
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.DialogResult = DialogResult.OK;
            this._btnOk.Name = "_btnOk";
            this._btnOk.UseVisualStyleBackColor = true;
            this._btnOk.Click += new EventHandler(this.OnBtnOK_Click);
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = Color.White;
            this._treeTableView.BorderStyle = BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = ColumnHeaderStyle.None;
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
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            // 
            // _targetObjectLabel
            // 
            resources.ApplyResources(this._targetObjectLabel, "_targetObjectLabel");
            this._targetObjectLabel.Name = "_targetObjectLabel";
            // 
            // _nothingToInsertLabel
            // 
            resources.ApplyResources(this._nothingToInsertLabel, "_nothingToInsertLabel");
            this._nothingToInsertLabel.BackColor = SystemColors.Window;
            this._nothingToInsertLabel.Name = "_nothingToInsertLabel";
            // 
            // _btnConflict
            // 
            resources.ApplyResources(this._btnConflict, "_btnConflict");
            this._btnConflict.Name = "_btnConflict";
            this._btnConflict.TabStop = false;
            this._btnConflict.UseVisualStyleBackColor = true;
            this._btnConflict.Click += new EventHandler(this.OnBtnConflict_Click);
            // 
            // _btnDeselect
            // 
            resources.ApplyResources(this._btnDeselect, "_btnDeselect");
            this._btnDeselect.Name = "_btnDeselect";
            this._btnDeselect.TabStop = false;
            this._btnDeselect.UseVisualStyleBackColor = true;
            this._btnDeselect.Click += new EventHandler(this.OnBtnDeselect_Click);
            // 
            // _btnSelect
            // 
            resources.ApplyResources(this._btnSelect, "_btnSelect");
            this._btnSelect.Name = "_btnSelect";
            this._btnSelect.TabStop = false;
            this._btnSelect.UseVisualStyleBackColor = true;
            this._btnSelect.Click += new EventHandler(this.OnBtnSelect_Click);
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(label5);
            this.tabPage1.Controls.Add(label19);
            this.tabPage1.Controls.Add(this._targetObjectLabel);
            this.tabPage1.Controls.Add(this._nothingToInsertLabel);
            this.tabPage1.Controls.Add(this._treeTableView);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(groupBox2);
            this.tabPage2.Controls.Add(groupBox1);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // ImportDialog
            // 
            this.AcceptButton = this._btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this._btnConflict);
            this.Controls.Add(this._btnDeselect);
            this.Controls.Add(this._btnSelect);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.DoubleBuffered = true;
            this.Name = "ImportDialog";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
