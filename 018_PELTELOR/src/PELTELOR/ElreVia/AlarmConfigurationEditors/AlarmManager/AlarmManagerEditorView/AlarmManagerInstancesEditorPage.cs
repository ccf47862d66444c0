/*
 * Shows a page of alarm instances in a tree-table view and lets the user generate, check and
 * delete them, handing almost all the work to an AlarmManagerInstancesEditorController built with
 * this page. The view shows a model fetched fresh from the controller on each
 * UpdateTreeTableViewModel call, and the checkbox is kept in step with the controller's
 * compile-time check flag. Editor navigation arrives through Select, which stores a length for
 * GetSelection and turns an EditorPosition into one of four actions: focusing the generate button,
 * running the instance check, focusing an instance row, or deleting an instance. Reload runs the
 * controller's Initialize before its Reload.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.Controls.Collections;
#endregion

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.AlarmManagerEditorView
{
    /// <summary>
    /// List of alarm instances with counter.
    /// </summary>
    public class AlarmManagerInstancesEditorPage : UserControl, IAlarmManagerObjectEditorViewListener
    {
        # region Fields

        /// <summary>
        /// Host editor, kept only to be handed out through ParentEditor.
        /// </summary>
        private readonly IEditor _parentEditor;
        /// <summary>
        /// Set only by the constructor that takes an editor; the parameterless constructor neither
        /// creates it nor calls InitializeComponent, so the controller and all designer controls
        /// stay null for instances built that way.
        /// </summary>
        private readonly AlarmManagerInstancesEditorController _controller;
        /// <summary>
        /// Replaced on each UpdateTreeTableViewModel; SelectedNodes maps view rows into it by
        /// index, so it has to be the model the view is showing.
        /// </summary>
        private InstanceAlarmModel _model;
        /// <summary>
        /// True while UpdateTreeTableViewModel is rebuilding; a call made during that time returns
        /// without doing anything.
        /// </summary>
        private bool _ttvDuringUpdate;
        /// <summary>
        /// Length last passed to Select and handed back by GetSelection; zero until Select is first
        /// called.
        /// </summary>
        private int _nLength;

        #region Designer

        /// <summary>
        /// Owns both tooltips, so Dispose releases them through this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _btnGeneratingInstanceAlarms;
        private System.Windows.Forms.Label _labelInfo;
        private TreeTableView _ttvInstanceAlarms;
        private System.Windows.Forms.CheckBox _cbAlarmInstance;
        /// <summary>
        /// The generate button gets a tooltip from both this provider and _toolTipCb.
        /// </summary>
        private System.Windows.Forms.ToolTip _toolTipBtn;
        private ToolTip _toolTipCb;

        #endregion

        # endregion

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AlarmManagerInstancesEditorPage()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentEditor">specifies the parent editor</param>
        public AlarmManagerInstancesEditorPage(IEditor parentEditor)
        {
            // Controls are created first so they exist before the controller is built around this
            // page.
            InitializeComponent();
            _parentEditor = parentEditor;
            _controller = new AlarmManagerInstancesEditorController(this);

        }

        #endregion

        #region Properties

        /// <summary>
        /// Name of the page
        /// </summary>
        public string PageName
        {
            get
            {
                // Tab caption comes from the localized string resources.
                return Strings.AlarmManagerInstancesTabName;
            }
        }

        /// <summary>
        /// Icon of the page
        /// </summary>
        public Icon Icon
        {
            get
            {
                // Icon is looked up by resource name through the shared Utils helper.
                return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupTemplateSmall");
            }
        }

        /// <summary>
        /// Control of the page
        /// </summary>
        public Control Control
        {
            get
            {
                // The page is itself the control the host embeds.
                return this;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Test whether or not the standard command should be executed  
        /// </summary>
        /// <param name="commandGuid">executed standard command</param>
        /// <returns>True execute standard command, else false.</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // The decision is left entirely to the controller.
            return _controller.CanExecuteStandardCommand(commandGuid);
        }


        /// <summary>
        /// Execute the standard command
        /// </summary>
        /// <param name="commandGuid">The command guid</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _controller.ExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Position, length of a textelement.
        /// </summary>
        /// <param name="nPosition"> Positon </param>
        /// <param name="nLength"> Length </param>
        public void GetSelection(out long nPosition, out int nLength)
        {
            // The reported position is always the generate button, whatever was selected; only the
            // length reflects the last Select call.
            nPosition = (long)EditorPosition.InstanceAlarmEditorButtonGenerationInstanceAlarms;
            nLength = _nLength;
        }

        /// <summary>
        /// Reloads the editor
        /// </summary>
        public void Reload()
        {
            // Runs the controller's Initialize, then its Reload.
            Initialize();
            _controller.Reload();
        }

        /// <summary>
        /// Sets the focus on the written text at the mentioned start position and 
        /// with the given length.
        /// </summary>
        /// <param name="nPosition">The start position.</param>
        /// <param name="nLength">The length of this text.</param>
        public void Select(long nPosition, int nLength)
        {
            // Stored before focus moves so GetSelection can return it later.
            _nLength = nLength;
            // The long is cast straight to EditorPosition; any value that is not one of the two
            // named cases goes to the default branch of SetFocus.
            SetFocus((EditorPosition)nPosition);
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public void Initialize()
        {
            _controller.Initialize();
        }

        /// <summary>
        /// Sets the focus to the specific element
        /// </summary>
        /// <param name="position">The position of the element</param>
        private void SetFocus(EditorPosition position)
        {
            // Called before every branch, so the view's edit position is reset whichever target is
            // chosen.
            _ttvInstanceAlarms.SetEditPositionOffset(null, -1, -1L, true);

            switch (position)
            {
                case EditorPosition.InstanceAlarmEditorButtonGenerationInstanceAlarms:
                    _btnGeneratingInstanceAlarms.Focus();
                    break;

                case EditorPosition.InstanceAlarmEditorCheckAlarmInstance:
                    // This position runs the controller's temporary-storage instance check instead
                    // of moving focus.
                    _controller.CheckAlarmInstanceTemporaryStorage();
                    break;

                default:
                    EmbeddedSubelement systemElementKind;
                    int id;
                    byte embeddedSubInterface;

                    // Any other position is decoded into an element kind, an id and a
                    // sub-interface byte; only the two kinds tested below do anything, every other
                    // kind is ignored.
                    APEnvironment.EditorPositionCalculator.DetermineEditorPosition(position, out systemElementKind, out id, out embeddedSubInterface);

                    if (systemElementKind == EmbeddedSubelement.InstanceAlarm)
                    {
                        // The decoded id and byte are wrapped so the controller can focus the
                        // matching instance.
                        IInstanceAlarmEditorPosition instanceAlarmEditorPosition = new InstanceAlarmEditorPosition(id, embeddedSubInterface);
                        _controller.SetFocus(instanceAlarmEditorPosition);
                    }
                    else if (systemElementKind == EmbeddedSubelement.InstanceAlarmContextMenuCommandDelete)
                    {
                        //delete alarmInstance
                        if (_controller.GetAlarmInstanceManagerToModify == null)
                        {
                            // With no modifiable instance manager, an error is posted against the
                            // configuration object and nothing is removed.
                            APEnvironment.AlarmManagementMessageCategory.AddMessage(Strings.AlarmConfigurationNotWritable,
                                                 APEnvironment.Engine.Projects.PrimaryProject.Handle,
                                                 _controller.AlarmConfigurationObjectToModify.MetaObject.ObjectGuid,
                                                 EditorPosition.InstanceAlarmEditorButtonGenerationInstanceAlarms, Core.Messages.Severity.Error);
                            return;
                        }

                        // Looked up by the decoded id; if no instance matches, nothing is removed
                        // and no message is posted.
                        IAlarmInstance alarmInstanceTemplateToBeDeleted = _controller.GetAlarmInstanceManagerToModify.FindById(id);

                        if (alarmInstanceTemplateToBeDeleted != null)
                        {
                            // Removal is by variable instance name, not by id, and goes through
                            // AlarmConfigurationObjectToModify.AlarmInstanceManager rather than
                            // the manager used for the lookup.
                            string variableInstance = alarmInstanceTemplateToBeDeleted.VariableInstance;
                            _controller.AlarmConfigurationObjectToModify.AlarmInstanceManager.RemoveAlarmInstance(variableInstance);
                            // The view is rebuilt before the information message is posted, so it
                            // already lacks the removed instance.
                            UpdateTreeTableViewModel();
                            APEnvironment.AlarmManagementMessageCategory.AddMessage(string.Format(Strings.TemplateInstanceDeleted, variableInstance),
                                        APEnvironment.Engine.Projects.PrimaryProject.Handle,
                                        _controller.AlarmConfigurationObjectToModify.MetaObject.ObjectGuid,
                                        EditorPosition.InstanceAlarmEditorButtonGenerationInstanceAlarms, Core.Messages.Severity.Information);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Button for creation of alarm instances
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGeneratingInstanceAlarms_Click(object sender, EventArgs e)
        {
            // The controller creates or refreshes the instances first; the view is then rebuilt
            // from the new model.
            _controller.CreateOrUpdateAlarmInstances();
            UpdateTreeTableViewModel();
        }

        /// <summary>
        /// Executes the changing event of the checkbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbAlarmInstance_CheckedChanged(object sender, EventArgs e)
        {
            // Writes only on a real difference: when UpdateCheckAlarmInstance copies the
            // controller's value into the box, the event fires with equal values and nothing is
            // written back.
            if (_controller.AlarmInstanceCheckDuringCompilation != _cbAlarmInstance.Checked)
            {
                _controller.AlarmInstanceCheckDuringCompilation = _cbAlarmInstance.Checked;
            }
        }

        /// <summary>
        /// Mouse click event for context menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTreeTableViewMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Opens the context menu registered under EDITALARMINSTANCE at the mouse position
                // converted to this page's coordinates.
                APEnvironment.Engine.Frame.DisplayContextMenu(Guids.EDITALARMINSTANCE, null, null, this, PointToClient(MousePosition));
            }
        }

        /// <summary>
        /// Returns selected nodes
        /// </summary>
        internal IEnumerable<InstanceAlarmNodeBase> SelectedNodes
        {
            get
            {
                List<InstanceAlarmNodeBase> selectedNodes = new List<InstanceAlarmNodeBase>();

                foreach (TreeTableViewNode treeViewNode in _ttvInstanceAlarms.SelectedNodes)
                {
                    // Each selected row's Index is used as a child index of the model's sentinel,
                    // so rows map only to its direct children; results that are not
                    // InstanceAlarmNodeBase are skipped.
                    InstanceAlarmNodeBase selectedNode = _model.Sentinel.GetChild(treeViewNode.Index) as InstanceAlarmNodeBase;

                    if (selectedNode != null)
                    {
                        selectedNodes.Add(selectedNode);
                    }
                }
                // A new list each call, empty when nothing is selected.
                return selectedNodes;
            }
        }

        /// <summary>
        /// Executes the sort order
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnColumnClicked(object sender, ColumnClickEventArgs e)
        {
            // Only the clicked column index is passed; the controller decides the ordering.
            _controller.SortingChanged(e.Column);
        }

        /// <summary>
        /// Update of checkbox, is needed for global undo/redo
        /// </summary>
        public void UpdateCheckAlarmInstance()
        {
            // Setting Checked raises CheckedChanged, which the equality test in
            // cbAlarmInstance_CheckedChanged keeps from writing the same value back.
            _cbAlarmInstance.Checked = _controller.AlarmInstanceCheckDuringCompilation;
        }

        /// <summary>
        /// Returns controller
        /// </summary>
        internal AlarmManagerInstancesEditorController GetController
        {
            get
            {
                return _controller;
            }
        }

        /// <summary>
        /// Updates the view
        /// </summary>
        public void UpdateTreeTableViewModel()
        {
            //view currently closed
            if (_ttvInstanceAlarms == null)
            {
                // Returns without work while the view control is null.
                return;
            }

            if (!_ttvDuringUpdate)
            {
                // Set before rebuilding, so a call reached during the rebuild returns at once.
                _ttvDuringUpdate = true;

                try
                {
                    // Paired with EndUpdate in the finally block, so the view leaves update mode
                    // even if fetching or assigning the model throws.
                    _ttvInstanceAlarms.BeginUpdate();

                    _model = _controller.GetInstanceAlarmModel();
                    _ttvInstanceAlarms.Model = _model;
                    // An empty model hides the view and shows the info label instead; exactly one
                    // of the two is visible afterwards.
                    _ttvInstanceAlarms.Visible = _model.ContainElement;
                    _labelInfo.Visible = !_model.ContainElement;
                }
                finally
                {
                    _ttvInstanceAlarms.EndUpdate();
                }

                // Cleared after EndUpdate so the next call can rebuild again.
                _ttvDuringUpdate = false;
            }
        }

        /// <summary>
        /// Returns the treetableview with instances
        /// </summary>
        public TreeTableView InstanceAlarmTreeTableView
        {
            get
            {
                return _ttvInstanceAlarms;
            }
        }

        /// <summary>
        /// Returns the parent editor
        /// </summary>
        public IEditor ParentEditor
        {
            get
            {
                return _parentEditor;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container, holding the tooltips, is released only when disposing is
            // true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base UserControl disposes the child controls added to Controls.
            base.Dispose(disposing);
        }
        #endregion

        #region InitializeControls

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmManagerInstancesEditorPage));
            this._toolTipCb = new System.Windows.Forms.ToolTip(this.components);
            this._cbAlarmInstance = new System.Windows.Forms.CheckBox();
            this._btnGeneratingInstanceAlarms = new System.Windows.Forms.Button();
            this._labelInfo = new System.Windows.Forms.Label();
            this._ttvInstanceAlarms = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._toolTipBtn = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _cbAlarmInstance
            // 
            resources.ApplyResources(this._cbAlarmInstance, "_cbAlarmInstance");
            this._cbAlarmInstance.Checked = true;
            this._cbAlarmInstance.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbAlarmInstance.Name = "_cbAlarmInstance";
            this._toolTipCb.SetToolTip(this._cbAlarmInstance, resources.GetString("_cbAlarmInstance.ToolTip"));
            this._cbAlarmInstance.UseVisualStyleBackColor = true;
            this._cbAlarmInstance.CheckedChanged += new System.EventHandler(this.cbAlarmInstance_CheckedChanged);
            // 
            // _btnGeneratingInstanceAlarms
            // 
            resources.ApplyResources(this._btnGeneratingInstanceAlarms, "_btnGeneratingInstanceAlarms");
            this._btnGeneratingInstanceAlarms.Name = "_btnGeneratingInstanceAlarms";
            this._toolTipCb.SetToolTip(this._btnGeneratingInstanceAlarms, resources.GetString("_btnGeneratingInstanceAlarms.ToolTip"));
            this._toolTipBtn.SetToolTip(this._btnGeneratingInstanceAlarms, resources.GetString("_btnGeneratingInstanceAlarms.ToolTip1"));
            this._btnGeneratingInstanceAlarms.UseVisualStyleBackColor = true;
            this._btnGeneratingInstanceAlarms.Click += new System.EventHandler(this.btnGeneratingInstanceAlarms_Click);
            // 
            // _labelInfo
            // 
            resources.ApplyResources(this._labelInfo, "_labelInfo");
            this._labelInfo.Name = "_labelInfo";
            // 
            // _ttvInstanceAlarms
            // 
            this._ttvInstanceAlarms.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvInstanceAlarms, "_ttvInstanceAlarms");
            this._ttvInstanceAlarms.AutoRestoreSelection = false;
            this._ttvInstanceAlarms.BackColor = System.Drawing.SystemColors.Window;
            this._ttvInstanceAlarms.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvInstanceAlarms.DoNotShrinkColumnsAutomatically = true;
            this._ttvInstanceAlarms.ForceFocusOnClick = true;
            this._ttvInstanceAlarms.GridLines = true;
            this._ttvInstanceAlarms.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvInstanceAlarms.HideSelection = false;
            this._ttvInstanceAlarms.ImmediateEdit = true;
            this._ttvInstanceAlarms.Indent = 5;
            this._ttvInstanceAlarms.KeepColumnWidthsAdjusted = true;
            this._ttvInstanceAlarms.Model = null;
            this._ttvInstanceAlarms.MultiSelect = true;
            this._ttvInstanceAlarms.Name = "_ttvInstanceAlarms";
            this._ttvInstanceAlarms.NoSearchStrings = false;
            this._ttvInstanceAlarms.OnlyWhenFocused = false;
            this._ttvInstanceAlarms.OpenEditOnDblClk = true;
            this._ttvInstanceAlarms.ReadOnly = false;
            this._ttvInstanceAlarms.Scrollable = true;
            this._ttvInstanceAlarms.ShowLines = false;
            this._ttvInstanceAlarms.ShowPlusMinus = false;
            this._ttvInstanceAlarms.ShowRootLines = false;
            this._ttvInstanceAlarms.ToggleOnDblClk = false;
            this._ttvInstanceAlarms.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClicked);
            this._ttvInstanceAlarms.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseUp);
            // 
            // AlarmManagerInstancesEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._cbAlarmInstance);
            this.Controls.Add(this._labelInfo);
            this.Controls.Add(this._btnGeneratingInstanceAlarms);
            this.Controls.Add(this._ttvInstanceAlarms);
            this.Name = "AlarmManagerInstancesEditorPage";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
