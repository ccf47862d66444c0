/*
 * Implements a Windows Forms dialog that shows machine modules in a tree table and writes them to
 * a project. AddMachinModules wraps each given name in a MachineModule, keeps it in
 * _machineModuleList and hands that list to the model behind the tree table view.
 * UpdateMachineModules later calls WriteToProject on every collected module. The OK and Cancel
 * buttons only set DialogResult, and the column widths are recomputed on load and on every resize.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace AlleTro.Extra_Functions
{
    /// <summary>
    /// This is the dialog that allows the user to add the selected additional machine modules to the object manager.
    /// </summary>
    public class ExtraFunctionsDialogue : Form
    {

        #region Private Fields

        private AddExtraFunctionsModel _model;
        /// <summary>
        /// Grows with each AddMachinModules call and is never cleared, so modules from earlier
        /// calls stay in it.
        /// </summary>
        List<MachineModule> _machineModuleList = new List<MachineModule>();

        private System.ComponentModel.IContainer components;
        private GroupBox _gbMachineModules;
        private Button _okButton;
        private TreeTableView _treeTableViewMachineModules;
        private Button _cancelButton;
        private Label _descriptionLabel;

        #endregion

        /// <summary>
        /// Initializes a new instance of the ExtraFunctionsDialogue class
        /// </summary>
        public ExtraFunctionsDialogue()
        {
            _model = new AddExtraFunctionsModel();
            this.InitializeComponent();
            // This assignment must come after InitializeComponent, because the designer code sets
            // Model to null.
            this._treeTableViewMachineModules.Model = _model;
        }

        #region Protected Methods
        /// <summary>
        /// Occurs when the form is loaded
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.Text = Properties.Resources.AddExtraFunctionsName;
            _descriptionLabel.Text = Properties.Resources.AddExtraFunctionsDescription;

            // Widths depend on the form's final Width, so they are applied here rather than in the
            // constructor.
            SetColumnWidth();
        }

        /// <summary>
        /// Occurs when the window size is changed
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the column proportions in step with the new form width.
            SetColumnWidth();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Used to set the width of the treetableview
        /// </summary>
        private void SetColumnWidth()
        {
            // Once any column exists, the body indexes columns 0 to 3, so at least four are
            // expected. For example, a Width of 600 gives 200, 120, 120 and 120.
            if (_treeTableViewMachineModules.Columns.Count > 0)
            {
                _treeTableViewMachineModules.Columns[0].Width = Width / 3;
                _treeTableViewMachineModules.Columns[1].Width = Width / 5;
                _treeTableViewMachineModules.Columns[2].Width = Width / 5;
                _treeTableViewMachineModules.Columns[3].Width = Width / 5;
            }
        }

        /// <summary>
        /// Creates and lays out the controls of the dialog
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtraFunctionsDialogue));
            this._descriptionLabel = new System.Windows.Forms.Label();
            this._gbMachineModules = new System.Windows.Forms.GroupBox();
            this._treeTableViewMachineModules = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            System.Windows.Forms.Panel descriptionPanel = new System.Windows.Forms.Panel();
            descriptionPanel.SuspendLayout();
            this._gbMachineModules.SuspendLayout();
            this.SuspendLayout();
            // 
            // descriptionPanel
            // 
            resources.ApplyResources(descriptionPanel, "_descriptionLable");
            descriptionPanel.BackColor = System.Drawing.Color.White;
            descriptionPanel.Controls.Add(this._descriptionLabel);
            descriptionPanel.Name = "_descriptionLable";
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // _gbMachineModules
            // 
            resources.ApplyResources(this._gbMachineModules, "_gbMachineModules");
            this._gbMachineModules.Controls.Add(this._treeTableViewMachineModules);
            this._gbMachineModules.Name = "_gbMachineModules";
            this._gbMachineModules.TabStop = false;
            // 
            // _treeTableViewMachineModules
            // 
            this._treeTableViewMachineModules.AllowColumnReorder = false;
            this._treeTableViewMachineModules.AutoRestoreSelection = false;
            ((System.Windows.Forms.Control)(this._treeTableViewMachineModules)).BackColor = System.Drawing.SystemColors.Window;
            this._treeTableViewMachineModules.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeTableViewMachineModules, "_treeTableViewMachineModules");
            this._treeTableViewMachineModules.DoNotShrinkColumnsAutomatically = false;
            this._treeTableViewMachineModules.ForceFocusOnClick = false;
            this._treeTableViewMachineModules.GridLines = true;
            this._treeTableViewMachineModules.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._treeTableViewMachineModules.ImmediateEdit = false;
            this._treeTableViewMachineModules.Indent = 20;
            this._treeTableViewMachineModules.KeepColumnWidthsAdjusted = false;
            this._treeTableViewMachineModules.Model = null;
            this._treeTableViewMachineModules.MultiSelect = true;
            ((System.Windows.Forms.Control)(this._treeTableViewMachineModules)).Name = "_treeTableViewMachineModules";
            this._treeTableViewMachineModules.NoSearchStrings = false;
            this._treeTableViewMachineModules.OnlyWhenFocused = false;
            this._treeTableViewMachineModules.OpenEditOnDblClk = false;
            this._treeTableViewMachineModules.ReadOnly = false;
            this._treeTableViewMachineModules.Scrollable = true;
            this._treeTableViewMachineModules.ShowLines = false;
            this._treeTableViewMachineModules.ShowPlusMinus = false;
            this._treeTableViewMachineModules.ShowRootLines = true;
            this._treeTableViewMachineModules.ToggleOnDblClk = false;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // ExtraFunctionsDialogue
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(descriptionPanel);
            this.Controls.Add(this._gbMachineModules);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExtraFunctionsDialogue";
            descriptionPanel.ResumeLayout(false);
            this._gbMachineModules.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Used to write the machine modules to the project
        /// </summary>
        internal void UpdateMachineModules()
        {
            // Modules are written in the order they were added.
            foreach (MachineModule machineModule in _machineModuleList)
            {
                machineModule.WriteToProject();
            }
        }

        /// <summary>
        /// Used to ass additional machine module to the object manager
        /// </summary>
        /// <param name="_machineModules">list of machine modules selected by the user</param>
        /// <param name="nProjectHandle">handle of the project</param>
        /// <param name="applicationObject">the interface selected in the object manager</param>
        internal void AddMachinModules(List<string> _machineModules, int nProjectHandle, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub applicationObject)
        {
            // A null list throws, while an empty list adds nothing and still re-initialises the
            // model.
            if (_machineModules == null)
            {
                throw new ArgumentNullException("machineModules == null");
            }

            foreach (string machineModule in _machineModules)
            {
                // Every module shares the same project handle and application object.
                _machineModuleList.Add(new MachineModule(machineModule, nProjectHandle, applicationObject));
            }

            // Init receives the whole accumulated list, not just the modules added in this call.
            _model.Init(_machineModuleList);
        }
        #endregion
    }
}
