/*
 * A modal dialog that shows copied objects as a checkable tree and returns the checked ones to its
 * caller through GetSelectedEntries. Initialize must run before the form loads, because OnLoad
 * calls UpdateSelectedPSNodes, which refills _model. Each navigator's selection change, and a
 * change of active view seen in _timer_Tick, leads to UpdateSelectedPSNodes. That method resolves
 * the selected project-structure nodes, refills the model from them, and refreshes the labels and
 * the OK button. The OK button is enabled only while at least one entry is checked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Meta;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Scripting;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.Scripting;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.Lib.LibraryServiceMan;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Scripting;
using PELTELOR.ElreVia.UtilitiesObject;
using PELTELOR.ElreVia.UtilitiesObject.Scripting;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.Scripting;
using PELTELOR.ElreVia.XmlDataAccess.XXSD;
using AlleTro.NWL;
using PELTELOR.ElreVia.Utilities;

namespace AlleTro.Import_Export_MM
{
    public partial class ImportMachineModuleDialog : Form
    {
        private string _stMachineModuleSource = null;
        private string _stMachineModuleTarget = null;
        private ImportObjectsModel _model;
        private INavigatorControl[] _navigatorControls;
        private INavigatorControl _activeNavigatorControl;
        private IPSNode[] _selectedPSNodes;
        private LDictionary<string, object> _missingDeviceDescriptionsAlreadyReported = new LDictionary<string, object>();

        public ImportMachineModuleDialog()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Binds the tree view to a new model built over the given entries for the primary project.
        /// The two names are kept here and shown later by UpdateControlStates.
        /// </summary>
        internal void Initialize(CopyObject[] entries, string stMMRootName, string stTargetName)
        {
            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            _model = new ImportObjectsModel(iProjectHandle, entries);
            _stMachineModuleSource = stMMRootName;
            _stMachineModuleTarget = stTargetName;
            _treeTableView.Model = _model;
        }

        /// <summary>
        /// Reads the model's current check state, so it is meaningful after the dialog closes with
        /// OK.
        /// </summary>
        internal IEnumerable<CopyObject> GetSelectedEntries()
        {
            return _model.GetCheckedEntries();
        }

        private void OnNavigatorControlSelectionChanged(object sender, EventArgs e)
        {
            UpdateSelectedPSNodes();
        }

        /// <summary>
        /// Fetched again on every access, so the lambda in UpdateSelectedPSNodes looks it up once
        /// per converted node.
        /// </summary>
        private static IProjectStructure ProjectStructure
        {
            get { return ((IObjectManager8)APEnvironment.ObjectMgr).GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle); }
        }

        /// <summary>
        /// Takes the active navigator's selection only when that navigator belongs to the primary
        /// project and has at least one selected node. Otherwise it falls back to the machine
        /// module source node of the active application. The field is reset first, so a null
        /// project structure leaves it null and UpdateControlStates clears both labels.
        /// </summary>
        private void UpdateSelectedPSNodes()
        {
            _selectedPSNodes = null;
            ISVNode[] svNodes = null;
            INavigatorControl navigatorControl = APEnvironment.Engine.Frame.ActiveView as INavigatorControl;
            if (navigatorControl != null && navigatorControl.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle && navigatorControl.SelectedSVNodes.Length > 0)
            {
                svNodes = navigatorControl.SelectedSVNodes;
            }
            if (svNodes == null)
            {
                IMetaObjectStub stubApp = AlleTroHelper.GetMachineModuleSourceNodeFromAcitveApplication();

                svNodes = new LList<ISVNode>() {
                        AlleTroHelper.GetSVNode(stubApp.ObjectGuid, stubApp.ProjectHandle)
                    }.ToArray();
            }
            if (ProjectStructure != null && svNodes != null)
            {
                _selectedPSNodes = Array.ConvertAll<ISVNode, IPSNode>(svNodes, (svNode) => { return ProjectStructure.FindNode(svNode.ObjectGuid, true); });
            }
            UpdateTreeAndControlStates();
        }

        /// <summary>
        /// Events keep references to their subscribers, so the handlers are detached here to stop
        /// navigators from calling into this dialog after its handle is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            if (_navigatorControls != null)
            {
                foreach (INavigatorControl navigatorControl in _navigatorControls)
                {
                    navigatorControl.SelectionChanged -= OnNavigatorControlSelectionChanged;
                }
            }
            _navigatorControls = null;
        }

        /// <summary>
        /// Only navigator views present at load time are subscribed. The active one is remembered
        /// so _timer_Tick can detect a change of view.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            CenterToParent();
            LList<INavigatorControl> navigators = new LList<INavigatorControl>();
            foreach (IView view in APEnvironment.Engine.Frame.GetViews())
            {
                if (view is INavigatorControl)
                {
                    INavigatorControl navigator = (INavigatorControl)view;
                    navigator.SelectionChanged += OnNavigatorControlSelectionChanged;
                    navigators.Add(navigator);
                }
            }
            _navigatorControls = navigators.ToArray();
            _activeNavigatorControl = APEnvironment.Engine.Frame.ActiveView as INavigatorControl;
            UpdateSelectedPSNodes();
        }
        /// <summary>
        /// UpdateControlStates runs after Refill so the OK button reflects the refilled check
        /// states.
        /// </summary>
        private void UpdateTreeAndControlStates()
        {
            _model.Refill(_selectedPSNodes);
            _treeTableView.ExpandAll();
            UpdateControlStates();
            _nothingToInsertLabel.Visible = _treeTableView.Nodes.Count == 0;
        }

        /// <summary>
        /// For example, with no checked entries the count is 0 and OK is disabled.
        /// </summary>
        private void UpdateControlStates()
        {
            if (_selectedPSNodes != null)
            {
                _targetObjectLabel.Text = _stMachineModuleSource;
                _labelTargetMMName.Text = _stMachineModuleTarget;
            }
            else
            {
                _targetObjectLabel.Text = string.Empty;
                _labelTargetMMName.Text = string.Empty;
            }
            _okButton.Enabled = _model.GetCheckedEntries().Count > 0;
        }

        /// <summary>
        /// A click toggles the check state only inside a strip 20 pixels wide at the left edge of
        /// the node's first cell.
        /// </summary>
        private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
        {
            TreeTableViewNode node = _treeTableView.GetNodeAt(e.X, e.Y);
            ImportObjectNode modelNode = _treeTableView.GetModelNode(node) as ImportObjectNode;
            if (modelNode != null)
            {
                Rectangle bounds = node.GetBounds(0, CellBoundsPortion.Entire);
                // For example, with bounds.X at 40 a click at X 55 toggles the node, while a click
                // at X 65 does not.
                Rectangle rectangleToggle = new Rectangle(bounds.X, bounds.Y, 20, bounds.Height);
                if (rectangleToggle.Contains(e.X, e.Y))
                {
                    try
                    {
                        _treeTableView.BeginUpdate();
                        bool checkStateNew = !modelNode.Checked;
                        modelNode.Checked = checkStateNew;
                        // If the clicked node is part of the selection, every selected node is set
                        // to the clicked node's new state rather than being toggled on its own, so
                        // they end up in the same state.
                        if (node.Selected)
                        {
                            foreach (TreeTableViewNode selectedNode in _treeTableView.SelectedNodes)
                            {
                                ImportObjectNode selectedModelNode = _treeTableView.GetModelNode(selectedNode) as ImportObjectNode;
                                if (selectedModelNode != null)
                                {
                                    selectedModelNode.Checked = checkStateNew;
                                }
                            }
                        }
                        UpdateControlStates();
                    }
                    finally
                    {
                        // Runs in finally so the view resumes drawing even if setting a check
                        // state throws.
                        _treeTableView.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Compares references only. Switching to a view that is not a navigator stores null here,
        /// and UpdateSelectedPSNodes then uses its fallback node.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            if (!ReferenceEquals(_activeNavigatorControl, APEnvironment.Engine.Frame.ActiveView))
            {
                _activeNavigatorControl = APEnvironment.Engine.Frame.ActiveView as INavigatorControl;
                UpdateSelectedPSNodes();
            }
        }

        /// <summary>
        /// Passes all of the model's entries, checked or not, to a dialog shown modally over this
        /// one.
        /// </summary>
        private void OnShowContentsButtonClick(object sender, EventArgs e)
        {
            ShowContentsDialog showContentsDlg = new ShowContentsDialog();
            showContentsDlg.Initialize(_model.ProjectHandle, _model.Entries);
            showContentsDlg.ShowDialog(this);
        }
    }
}
