/*
 * Shows the entries of an import stream in a tree table and lets the user tick which ones to
 * insert under the node currently selected in a navigator view of the primary project. Initialize
 * must run before the form loads, because OnLoad already refills the model created there. OnLoad
 * subscribes to every navigator view's SelectionChanged, and a timer notices when the active view
 * changes. Both paths end in UpdateSelectedPSNodes, which refills the model for the new target and
 * updates the target label and the OK button. AbstractImportObjectsModel supplies the shared model
 * part: the project handle, the entries, the two columns, parent-to-child lookup and a per-entry
 * cache of object factories.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectCommands
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_import.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/Import.htm")]
    [AssociatedOnlineHelpTopic("core.ObjectCommands.Objects.chm::/Import....htm")]
    public class ImportDialog : Form
    {
        #region Fields

        /// <summary>
        /// Every navigator view subscribed in OnLoad, kept so OnHandleDestroyed can unsubscribe
        /// exactly the same set.
        /// </summary>
        INavigatorControl[] _navigatorControls;
        /// <summary>
        /// Last active view seen as a navigator, or null if it was not one; the timer compares it
        /// with the frame's current active view to find view switches.
        /// </summary>
        INavigatorControl _activeNavigatorControl;
        /// <summary>
        /// Null when no navigator of the primary project is active, an empty array when that
        /// navigator has nothing selected, otherwise one node per selected view node.
        /// </summary>
        IPSNode[] _selectedPSNodes;
        /// <summary>
        /// Used as a set, since values are always null: each device type whose missing description
        /// was already reported, so the warning appears once per type for the dialog's lifetime.
        /// </summary>
        readonly LDictionary<string, object> _missingDeviceDescriptionsAlreadyReported = new LDictionary<string, object>();
        ImportObjectsModel _model;

        private IContainer components;
        private Label _targetObjectLabel;
        private TreeTableView _treeTableView;
        private Button _cancelButton;
        private Button _okButton;
        private Timer _timer;
        private Label _nothingToInsertLabel;
        private Button _showContentsButton;

        #endregion


        #region Construction

        public ImportDialog()
        {
            InitializeComponent();
            this._treeTableView.MouseDown += new MouseEventHandler(OnTreeTableViewMouseDown);
        }

        internal void Initialize(IPSObjectStreamEntry[] entries)
        {
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // The model is bound to the primary project's handle; UpdateSelectedPSNodes reads the
            // same handle to accept only navigators of that project.
            this._model = new ImportObjectsModel(projectHandle, entries);
            this._treeTableView.Model = this._model;
            this._treeTableView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            // The two values go to the two columns added by AbstractImportObjectsModel, the
            // insertable item and the conflict resolution.
            this._treeTableView.DistributeColumnWidths(new int[] { 70, 30 });
            this._treeTableView.DoNotShrinkColumnsAutomatically = true;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Null unless exactly one node is selected, so root, multiple and missing selections all
        /// give no single target.
        /// </summary>
        internal IPSNode SelectedTargetNode
        {
            get
            {
                if (this._selectedPSNodes == null || this._selectedPSNodes.Length != 1)
                    return null;
                return this._selectedPSNodes[0];
            }
        }

        #endregion


        #region Methods

        internal IEnumerable<IPSObjectStreamEntry> GetSelectedEntries()
        {
            return this._model.GetCheckedEntries();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.CenterToParent();

            LList<INavigatorControl> navigatorControls = new LList<INavigatorControl>();
            foreach (IView view in APEnvironment.Engine.Frame.GetViews())
            {
                if (view is INavigatorControl)
                {
                    INavigatorControl navigatorControl = (INavigatorControl)view;
                    navigatorControl.SelectionChanged += new EventHandler(this.OnNavigatorControlSelectionChanged);
                    navigatorControls.Add(navigatorControl);
                }
            }
            this._navigatorControls = navigatorControls.ToArray();

            // Recording the active view here keeps the first timer tick from treating it as a
            // change and refilling a second time.
            this._activeNavigatorControl = APEnvironment.Engine.Frame.ActiveView as INavigatorControl;
            this.UpdateSelectedPSNodes();
        }

        void OnNavigatorControlSelectionChanged(object sender, EventArgs e)
        {
            this.UpdateSelectedPSNodes();
        }

        private static IProjectStructure ProjectStructure
        {
            get { return APEnvironment.ObjectMgr.GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle); }
        }

        /// <summary>
        /// Resets the selection first, so any view that is not a navigator of the primary project
        /// leaves it null; each selected view node is mapped to its project-structure node through
        /// its object guid.
        /// </summary>
        private void UpdateSelectedPSNodes()
        {
            this._selectedPSNodes = null;
            INavigatorControl navigatorControl = APEnvironment.Engine.Frame.ActiveView as INavigatorControl;
            if (navigatorControl != null && navigatorControl.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                ISVNode[] svSelection = navigatorControl.SelectedSVNodes;
                if (svSelection != null && ProjectStructure != null)
                    this._selectedPSNodes = Array.ConvertAll<ISVNode, IPSNode>(svSelection, (ISVNode svNode) => ProjectStructure.FindNode(svNode.ObjectGuid, true));
            }

            this.UpdateTreeAndControlStates();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            // A new delegate built from the same instance and method compares equal to the one
            // added in OnLoad, so -= removes that earlier subscription.
            if (this._navigatorControls != null)
                foreach (INavigatorControl navigatorControl in this._navigatorControls)
                    navigatorControl.SelectionChanged -= new EventHandler(this.OnNavigatorControlSelectionChanged);
            // Cleared so a second handle destruction does not unsubscribe again.
            this._navigatorControls = null;
        }

        private void UpdateTreeAndControlStates()
        {
            // Refill sets this when a selected target lacks a device description; with a null
            // selection the model is not refilled and keeps its last content.
            string missingDeviceDescriptionDeviceType = String.Empty;
            if (this._selectedPSNodes != null)
                this._model.Refill(this._selectedPSNodes, out missingDeviceDescriptionDeviceType);
            this._treeTableView.ExpandAll();
            this.UpdateControlStates();

            // Warns only for a non-empty type not reported before; the key is stored before the
            // message is shown.
            if (!String.IsNullOrEmpty(missingDeviceDescriptionDeviceType) && !this._missingDeviceDescriptionsAlreadyReported.ContainsKey(missingDeviceDescriptionDeviceType))
            {
                this._missingDeviceDescriptionsAlreadyReported[missingDeviceDescriptionDeviceType] = null;
                string message = String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportMissingDeviceDescription"), missingDeviceDescriptionDeviceType);
                APEnvironment.Engine.MessageService.Warning(message);
            }

            // The "nothing to insert" label stands in for an empty tree.
            this._nothingToInsertLabel.Visible = this._treeTableView.Nodes.Count == 0;
        }

        private void UpdateControlStates()
        {
            // Label text by selection: empty for none, the root text for an empty array, the
            // object's full name for one node, a multiple-selection text for more.
            if (this._selectedPSNodes == null)
                this._targetObjectLabel.Text = string.Empty;
            else switch (this._selectedPSNodes.Length)
            {
                case 0:
                    this._targetObjectLabel.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RootSelection");
                    break;
                case 1:
                    this._targetObjectLabel.Text = APEnvironment.ObjectMgr.GetFullName(this._selectedPSNodes[0].ProjectHandle, this._selectedPSNodes[0].ObjectGuid);
                    break;
                default:
                    this._targetObjectLabel.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MultipleSelection");
                    break;
            }

            // OK is enabled only while at least one entry is checked.
            this._okButton.Enabled = this._model.GetCheckedEntries().Count > 0;
        }

        /// <summary>
        /// Treats the first 20 pixels of the first column's cell, after the indent, as the
        /// checkbox. If the clicked row is part of the selection, the new state goes to every
        /// selected row: with three rows selected, clicking one unchecked box checks all three.
        /// </summary>
        private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
        {
            TreeTableViewNode node = this._treeTableView.GetNodeAt(e.X, e.Y);
            ImportObjectNode importObjectNode = this._treeTableView.GetModelNode(node) as ImportObjectNode;
            if (importObjectNode != null)
            {
                Rectangle bounds = node.GetBounds(0, CellBoundsPortion.BoundsWithoutIndent);
                Rectangle checkRectangle = new Rectangle(bounds.X, bounds.Y, 20, bounds.Height);
                if (checkRectangle.Contains(e.X, e.Y))
                {
                    try
                    {
                        // BeginUpdate and EndUpdate wrap the change so several rows are redrawn
                        // once; the finally block ends the update even if a setter throws.
                        this._treeTableView.BeginUpdate();

                        bool newChecked = !importObjectNode.Checked;
                        importObjectNode.Checked = newChecked;

                        if (node.Selected)
                        {
                            foreach (TreeTableViewNode multiSelectNode in this._treeTableView.SelectedNodes)
                            {
                                ImportObjectNode multiSelectImportObjectNode = this._treeTableView.GetModelNode(multiSelectNode) as ImportObjectNode;
                                if (multiSelectImportObjectNode != null)
                                    multiSelectImportObjectNode.Checked = newChecked;
                            }
                        }

                        // Only the label and OK button are refreshed; the tree is not refilled, so
                        // the check states stay.
                        this.UpdateControlStates();
                    }
                    finally
                    {
                        this._treeTableView.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Polls the frame because a switch of the active view is detected only here, not through
        /// the subscribed SelectionChanged events.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            if (this._activeNavigatorControl != APEnvironment.Engine.Frame.ActiveView)
            {
                this._activeNavigatorControl = APEnvironment.Engine.Frame.ActiveView as INavigatorControl;
                this.UpdateSelectedPSNodes();
            }
        }

        private void OnShowContentsButtonClick(object sender, EventArgs e)
        {
            // Opens a modal view of the same project handle and entries that the model holds.
            ShowContentsDialog dialog = new ShowContentsDialog();
            dialog.Initialize(this._model.ProjectHandle, this._model.Entries);
            dialog.ShowDialog(this);
        }
        #endregion


        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportDialog));
            this._targetObjectLabel = new Label();
            this._treeTableView = new TreeTableView();
            this._cancelButton = new Button();
            this._okButton = new Button();
            this._timer = new Timer(this.components);
            this._nothingToInsertLabel = new Label();
            this._showContentsButton = new Button();
            Label label1 = new Label();
            Label label2 = new Label();
            Label label3 = new Label();
            Label label19 = new Label();
            Label label5 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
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
            // _targetObjectLabel
            // 
            resources.ApplyResources(this._targetObjectLabel, "_targetObjectLabel");
            this._targetObjectLabel.Name = "_targetObjectLabel";
            // 
            // _treeTableView
            // 
            resources.ApplyResources(this._treeTableView, "_treeTableView");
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
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _timer
            // 
            this._timer.Enabled = true;
            this._timer.Tick += new EventHandler(this._timer_Tick);
            // 
            // _nothingToInsertLabel
            // 
            resources.ApplyResources(this._nothingToInsertLabel, "_nothingToInsertLabel");
            this._nothingToInsertLabel.BackColor = SystemColors.Window;
            this._nothingToInsertLabel.BorderStyle = BorderStyle.FixedSingle;
            this._nothingToInsertLabel.Name = "_nothingToInsertLabel";
            // 
            // _showContentsButton
            // 
            resources.ApplyResources(this._showContentsButton, "_showContentsButton");
            this._showContentsButton.Name = "_showContentsButton";
            this._showContentsButton.UseVisualStyleBackColor = true;
            this._showContentsButton.Click += new EventHandler(this.OnShowContentsButtonClick);
            // 
            // ImportDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ControlBox = false;
            this.Controls.Add(this._showContentsButton);
            this.Controls.Add(this._nothingToInsertLabel);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(label5);
            this.Controls.Add(this._targetObjectLabel);
            this.Controls.Add(label19);
            this.Controls.Add(label3);
            this.Controls.Add(label2);
            this.Controls.Add(label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

    /// <summary>
    /// Base model for import tree tables; derived models decide which entries appear as children
    /// through GetChildEntries.
    /// </summary>
    internal abstract class AbstractImportObjectsModel : AbstractTreeTableModel
    {
        #region Fields

        /// <summary>
        /// Caches the factory list per entry, with keys matched by PSObjectStreamEntryComparer.
        /// </summary>
        readonly LDictionary<IPSObjectStreamEntry, IObjectFactory[]> _objectFactories = new LDictionary<IPSObjectStreamEntry, IObjectFactory[]>(PSObjectStreamEntryComparer.Singleton);

        #endregion


        #region Construction

        /// <summary>
        /// Adds the insertable-item column, drawn with checkboxes only when showCheckboxes is set,
        /// and the conflict-resolution column with a drop-down editor.
        /// </summary>
        protected AbstractImportObjectsModel(int projectHandle, IEnumerable<IPSObjectStreamEntry> entries, bool showCheckboxes)
        {
            this.ProjectHandle = projectHandle;
            this.Entries = entries;
            this.UnderlyingModel.AddColumn(Strings.ColumnHeader_InsertableItem, HorizontalAlignment.Left,
                new ImportObjectNodeRenderer(showCheckboxes), ImportObjectNodeEditor.Singleton, false);
            this.UnderlyingModel.AddColumn(Strings.ColumnHeader_ConflictResolution, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, new ConflictResolutionDropDownTreeTableViewEditor(), true);
        }

        #endregion


        #region Properties

        internal int ProjectHandle
        {
            get;
            private set;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Returns the small icon of the first factory that has one, or null if none has.
        /// </summary>
        internal System.Drawing.Icon GetIcon(IPSObjectStreamEntry entry)
        {
            foreach (IObjectFactory factory in this.GetObjectFactories(entry))
                if (factory.SmallIcon != null)
                    return factory.SmallIcon;
            return null;
        }

        /// <summary>
        /// Lazily yields entries whose parent view node guid equals the parent's object guid. A
        /// null parent means the root: Guid.Empty is used, so entries with an empty parent guid or
        /// flagged IsRoot are yielded.
        /// </summary>
        protected IEnumerable<IPSObjectStreamEntry> GetAllChildEntries(IPSObjectStreamEntry parentEntry)
        {
            Guid parentObjectGuid = parentEntry != null
                                    ? parentEntry.MetaObject.ObjectGuid
                                    : Guid.Empty;
            foreach (IPSObjectStreamEntry entry in this.Entries)
                if (entry.ParentSVNodeGuid == parentObjectGuid || (parentObjectGuid == Guid.Empty && entry.IsRoot))
                    yield return entry;
        }
        
        /// <summary>
        /// Factories are looked up by the runtime type of the entry's object. A null result is
        /// stored as an empty array, so a type without factories is not queried again.
        /// </summary>
        protected IEnumerable<IObjectFactory> GetObjectFactories(IPSObjectStreamEntry entry)
        {
            IObjectFactory[] foundObjectFactories;
            this._objectFactories.TryGetValue(entry, out foundObjectFactories);
            if (foundObjectFactories == null)
            {
                foundObjectFactories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(entry.Object.GetType());
                if (foundObjectFactories == null)
                    foundObjectFactories = new IObjectFactory[0];
                this._objectFactories[entry] = foundObjectFactories;
            }
            return foundObjectFactories;
        }

        /// <summary>
        /// Implemented by derived models to give the entries shown under a node for the selected
        /// target object.
        /// </summary>
        internal abstract IEnumerable<IPSObjectStreamEntry> GetChildEntries(ImportObjectNode node, IMetaObject selectedMetaObject);

        #endregion


        #region Properties

        internal IEnumerable<IPSObjectStreamEntry> Entries
        {
            get;
            private set;
        }

        #endregion


        #region Nested classes

        /// <summary>
        /// Adapts ImportObjectNode.CompareTo to the non-generic IComparer; both arguments must be
        /// ImportObjectNode or the casts throw.
        /// </summary>
        protected class Comparer : System.Collections.IComparer
        {
            #region IComparer Members

            public int Compare(object x, object y)
            {
                ImportObjectNode first = (ImportObjectNode)x;
                ImportObjectNode second = (ImportObjectNode)y;
                return first.CompareTo(second);
            }

            #endregion


            /// <summary>
            /// The comparer holds no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly Comparer Singleton = new Comparer();
        }

        #endregion
    }
}
