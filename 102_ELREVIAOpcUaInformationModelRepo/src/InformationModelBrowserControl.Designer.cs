namespace ELREVIA.OpcUaInformationModelRepository
{
    partial class InformationModelBrowserControl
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InformationModelBrowserControl));
            this._publisherLabel = new System.Windows.Forms.Label();
            this._publisherComboBox = new System.Windows.Forms.ComboBox();
            this._ttvInformationModels = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._showAllVersionsCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _publisherLabel
            // 
            resources.ApplyResources(this._publisherLabel, "_publisherLabel");
            this._publisherLabel.Name = "_publisherLabel";
            // 
            // _publisherComboBox
            // 
            resources.ApplyResources(this._publisherComboBox, "_publisherComboBox");
            this._publisherComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._publisherComboBox.FormattingEnabled = true;
            this._publisherComboBox.Name = "_publisherComboBox";
            this._publisherComboBox.SelectedIndexChanged += new System.EventHandler(this._publisherComboBox_SelectedIndexChanged);
            // 
            // _ttvInformationModels
            // 
            this._ttvInformationModels.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvInformationModels, "_ttvInformationModels");
            this._ttvInformationModels.AutoRestoreSelection = false;
            this._ttvInformationModels.BackColor = System.Drawing.SystemColors.Window;
            this._ttvInformationModels.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvInformationModels.DoNotShrinkColumnsAutomatically = true;
            this._ttvInformationModels.ForceFocusOnClick = false;
            this._ttvInformationModels.GridLines = false;
            this._ttvInformationModels.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttvInformationModels.HideSelection = false;
            this._ttvInformationModels.ImmediateEdit = false;
            this._ttvInformationModels.Indent = 20;
            this._ttvInformationModels.KeepColumnWidthsAdjusted = true;
            this._ttvInformationModels.Model = null;
            this._ttvInformationModels.MultiSelect = true;
            this._ttvInformationModels.Name = "_ttvInformationModels";
            this._ttvInformationModels.NoSearchStrings = false;
            this._ttvInformationModels.OnlyWhenFocused = false;
            this._ttvInformationModels.OpenEditOnDblClk = false;
            this._ttvInformationModels.ReadOnly = false;
            this._ttvInformationModels.Scrollable = true;
            this._ttvInformationModels.ShowLines = true;
            this._ttvInformationModels.ShowPlusMinus = true;
            this._ttvInformationModels.ShowRootLines = true;
            this._ttvInformationModels.ToggleOnDblClk = false;
            this._ttvInformationModels.SelectionChanged += new System.EventHandler(this._ttvInformationModels_SelectionChanged);
            // 
            // _showAllVersionsCheckBox
            // 
            resources.ApplyResources(this._showAllVersionsCheckBox, "_showAllVersionsCheckBox");
            this._showAllVersionsCheckBox.Name = "_showAllVersionsCheckBox";
            this._showAllVersionsCheckBox.UseVisualStyleBackColor = true;
            this._showAllVersionsCheckBox.CheckedChanged += new System.EventHandler(this._showAllVersionsCheckBox_CheckedChanged);
            // 
            // InformationModelBrowserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._showAllVersionsCheckBox);
            this.Controls.Add(this._ttvInformationModels);
            this.Controls.Add(this._publisherLabel);
            this.Controls.Add(this._publisherComboBox);
            this.Name = "InformationModelBrowserControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox _publisherComboBox;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvInformationModels;
        private System.Windows.Forms.CheckBox _showAllVersionsCheckBox;
        private System.Windows.Forms.Label _publisherLabel;
    }
}
