namespace PELTELOR.ElreVia.ProjectLocalization
{
    partial class ManageLocalizationDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageLocalizationDialog));
            this._gbLocalizations = new System.Windows.Forms.GroupBox();
            this._cbDefaultLocalization = new System.Windows.Forms.CheckBox();
            this._listLocalizations = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this._btnRemove = new System.Windows.Forms.Button();
            this._btnAdd = new System.Windows.Forms.Button();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnSwitchLocalization = new System.Windows.Forms.Button();
            this._gbLocalizations.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbLocalizations
            // 
            resources.ApplyResources(this._gbLocalizations, "_gbLocalizations");
            this._gbLocalizations.Controls.Add(this._cbDefaultLocalization);
            this._gbLocalizations.Controls.Add(this._listLocalizations);
            this._gbLocalizations.Controls.Add(this._btnRemove);
            this._gbLocalizations.Controls.Add(this._btnAdd);
            this._gbLocalizations.Name = "_gbLocalizations";
            this._gbLocalizations.TabStop = false;
            // 
            // _cbDefaultLocalization
            // 
            resources.ApplyResources(this._cbDefaultLocalization, "_cbDefaultLocalization");
            this._cbDefaultLocalization.Name = "_cbDefaultLocalization";
            this._cbDefaultLocalization.UseVisualStyleBackColor = true;
            this._cbDefaultLocalization.CheckedChanged += new System.EventHandler(this.OnDefaultLocalizationCheckedChanged);
            // 
            // _listLocalizations
            // 
            resources.ApplyResources(this._listLocalizations, "_listLocalizations");
            this._listLocalizations.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._listLocalizations.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this._listLocalizations.FullRowSelect = true;
            this._listLocalizations.MultiSelect = false;
            this._listLocalizations.Name = "_listLocalizations";
            this._listLocalizations.UseCompatibleStateImageBehavior = false;
            this._listLocalizations.View = System.Windows.Forms.View.Details;
            this._listLocalizations.SelectedIndexChanged += new System.EventHandler(this.OnListLocalizationsSelectedIndexChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // _btnRemove
            // 
            resources.ApplyResources(this._btnRemove, "_btnRemove");
            this._btnRemove.Name = "_btnRemove";
            this._btnRemove.UseVisualStyleBackColor = true;
            this._btnRemove.Click += new System.EventHandler(this.OnBtnRemoveClick);
            // 
            // _btnAdd
            // 
            resources.ApplyResources(this._btnAdd, "_btnAdd");
            this._btnAdd.Name = "_btnAdd";
            this._btnAdd.UseVisualStyleBackColor = true;
            this._btnAdd.Click += new System.EventHandler(this.OnBtnAddClick);
            // 
            // _btnOK
            // 
            resources.ApplyResources(this._btnOK, "_btnOK");
            this._btnOK.Name = "_btnOK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this.OnBtnOKClick);
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this.OnBtnCancelClick);
            // 
            // _btnSwitchLocalization
            // 
            resources.ApplyResources(this._btnSwitchLocalization, "_btnSwitchLocalization");
            this._btnSwitchLocalization.Name = "_btnSwitchLocalization";
            this._btnSwitchLocalization.UseVisualStyleBackColor = true;
            this._btnSwitchLocalization.Click += new System.EventHandler(this.OnBtnSwitchLocalizationClick);
            // 
            // ManageLocalizationDialog
            // 
            this.AcceptButton = this._btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.Controls.Add(this._btnSwitchLocalization);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._gbLocalizations);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ManageLocalizationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.OnShown);
            this._gbLocalizations.ResumeLayout(false);
            this._gbLocalizations.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox _gbLocalizations;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnRemove;
        private System.Windows.Forms.Button _btnAdd;
        private System.Windows.Forms.ListView _listLocalizations;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.CheckBox _cbDefaultLocalization;
        private System.Windows.Forms.Button _btnSwitchLocalization;
    }
}
