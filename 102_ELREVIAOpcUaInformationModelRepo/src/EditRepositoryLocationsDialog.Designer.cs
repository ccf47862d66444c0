namespace ELREVIA.OpcUaInformationModelRepository
{
    partial class EditRepositoryLocationsDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRepositoryLocationsDialog));
            this._repositoriesLabel = new System.Windows.Forms.Label();
            this._addButton = new System.Windows.Forms.Button();
            this._modifyButton = new System.Windows.Forms.Button();
            this._removeButton = new System.Windows.Forms.Button();
            this._repositoriesView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._divider = new System.Windows.Forms.Label();
            this._closeButton = new System.Windows.Forms.Button();
            this._moveUpButton = new System.Windows.Forms.Button();
            this._moveDownButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _repositoriesLabel
            // 
            resources.ApplyResources(this._repositoriesLabel, "_repositoriesLabel");
            this._repositoriesLabel.Name = "_repositoriesLabel";
            // 
            // _addButton
            // 
            resources.ApplyResources(this._addButton, "_addButton");
            this._addButton.Name = "_addButton";
            this._addButton.Click += new System.EventHandler(this.OnAddButtonClick);
            // 
            // _modifyButton
            // 
            resources.ApplyResources(this._modifyButton, "_modifyButton");
            this._modifyButton.Name = "_modifyButton";
            this._modifyButton.Click += new System.EventHandler(this.OnModifyButtonClick);
            // 
            // _removeButton
            // 
            resources.ApplyResources(this._removeButton, "_removeButton");
            this._removeButton.Name = "_removeButton";
            this._removeButton.Click += new System.EventHandler(this.OnRemoveButtonClick);
            // 
            // _repositoriesView
            // 
            this._repositoriesView.AllowColumnReorder = false;
            resources.ApplyResources(this._repositoriesView, "_repositoriesView");
            this._repositoriesView.AutoRestoreSelection = false;
            this._repositoriesView.BackColor = System.Drawing.SystemColors.Window;
            this._repositoriesView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._repositoriesView.DoNotShrinkColumnsAutomatically = false;
            this._repositoriesView.ForceFocusOnClick = false;
            this._repositoriesView.GridLines = false;
            this._repositoriesView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._repositoriesView.HideSelection = false;
            this._repositoriesView.ImmediateEdit = false;
            this._repositoriesView.Indent = 20;
            this._repositoriesView.KeepColumnWidthsAdjusted = false;
            this._repositoriesView.Model = null;
            this._repositoriesView.MultiSelect = false;
            this._repositoriesView.Name = "_repositoriesView";
            this._repositoriesView.NoSearchStrings = false;
            this._repositoriesView.OnlyWhenFocused = false;
            this._repositoriesView.OpenEditOnDblClk = false;
            this._repositoriesView.ReadOnly = false;
            this._repositoriesView.Scrollable = true;
            this._repositoriesView.ShowLines = false;
            this._repositoriesView.ShowPlusMinus = false;
            this._repositoriesView.ShowRootLines = false;
            this._repositoriesView.ToggleOnDblClk = false;
            this._repositoriesView.SelectionChanged += new System.EventHandler(this.OnRepositoriesViewSelectionChanged);
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Name = "_divider";
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeButton.Name = "_closeButton";
            // 
            // _moveUpButton
            // 
            resources.ApplyResources(this._moveUpButton, "_moveUpButton");
            this._moveUpButton.Name = "_moveUpButton";
            this._moveUpButton.Click += new System.EventHandler(this.OnMoveUpButtonClick);
            // 
            // _moveDownButton
            // 
            resources.ApplyResources(this._moveDownButton, "_moveDownButton");
            this._moveDownButton.Name = "_moveDownButton";
            this._moveDownButton.Click += new System.EventHandler(this.OnMoveDownButtonClick);
            // 
            // EditRepositoryLocationsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._moveDownButton);
            this.Controls.Add(this._moveUpButton);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._divider);
            this.Controls.Add(this._repositoriesView);
            this.Controls.Add(this._removeButton);
            this.Controls.Add(this._modifyButton);
            this.Controls.Add(this._addButton);
            this.Controls.Add(this._repositoriesLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditRepositoryLocationsDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _repositoriesLabel;
        private System.Windows.Forms.Button _addButton;
        private System.Windows.Forms.Button _modifyButton;
        private System.Windows.Forms.Button _removeButton;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _repositoriesView;
        private System.Windows.Forms.Label _divider;
        private System.Windows.Forms.Button _closeButton;
        private System.Windows.Forms.Button _moveUpButton;
        private System.Windows.Forms.Button _moveDownButton;
    }
}
