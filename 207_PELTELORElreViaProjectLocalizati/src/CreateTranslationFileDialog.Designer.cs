namespace PELTELOR.ElreVia.ProjectLocalization
{
    partial class CreateTranslationFileDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateTranslationFileDialog));
            this._btnCreate = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._gbContent = new System.Windows.Forms.GroupBox();
            this._cbPositions = new System.Windows.Forms.ComboBox();
            this._cbComments = new System.Windows.Forms.CheckBox();
            this._cbStrings = new System.Windows.Forms.CheckBox();
            this._cbIdentifiers = new System.Windows.Forms.CheckBox();
            this._cbNames = new System.Windows.Forms.CheckBox();
            this._lbPositions = new System.Windows.Forms.Label();
            this._gbContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btnCreate
            // 
            resources.ApplyResources(this._btnCreate, "_btnCreate");
            this._btnCreate.Name = "_btnCreate";
            this._btnCreate.UseVisualStyleBackColor = true;
            this._btnCreate.Click += new System.EventHandler(this.OnCreateClick);
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _gbContent
            // 
            resources.ApplyResources(this._gbContent, "_gbContent");
            this._gbContent.Controls.Add(this._cbPositions);
            this._gbContent.Controls.Add(this._cbComments);
            this._gbContent.Controls.Add(this._cbStrings);
            this._gbContent.Controls.Add(this._cbIdentifiers);
            this._gbContent.Controls.Add(this._cbNames);
            this._gbContent.Controls.Add(this._lbPositions);
            this._gbContent.Name = "_gbContent";
            this._gbContent.TabStop = false;
            // 
            // _cbPositions
            // 
            this._cbPositions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbPositions.FormattingEnabled = true;
            this._cbPositions.Items.AddRange(new object[] {
            resources.GetString("_cbPositions.Items"),
            resources.GetString("_cbPositions.Items1"),
            resources.GetString("_cbPositions.Items2")});
            resources.ApplyResources(this._cbPositions, "_cbPositions");
            this._cbPositions.Name = "_cbPositions";
            // 
            // _cbComments
            // 
            resources.ApplyResources(this._cbComments, "_cbComments");
            this._cbComments.Name = "_cbComments";
            this._cbComments.UseVisualStyleBackColor = true;
            this._cbComments.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // _cbStrings
            // 
            resources.ApplyResources(this._cbStrings, "_cbStrings");
            this._cbStrings.Name = "_cbStrings";
            this._cbStrings.UseVisualStyleBackColor = true;
            this._cbStrings.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // _cbIdentifiers
            // 
            resources.ApplyResources(this._cbIdentifiers, "_cbIdentifiers");
            this._cbIdentifiers.Name = "_cbIdentifiers";
            this._cbIdentifiers.UseVisualStyleBackColor = true;
            this._cbIdentifiers.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // _cbNames
            // 
            resources.ApplyResources(this._cbNames, "_cbNames");
            this._cbNames.Name = "_cbNames";
            this._cbNames.UseVisualStyleBackColor = true;
            this._cbNames.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // _lbPositions
            // 
            resources.ApplyResources(this._lbPositions, "_lbPositions");
            this._lbPositions.Name = "_lbPositions";
            // 
            // CreateTranslationFileDialog
            // 
            this.AcceptButton = this._btnCreate;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.Controls.Add(this._gbContent);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnCreate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateTranslationFileDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.Load += new System.EventHandler(this.OnLoad);
            this._gbContent.ResumeLayout(false);
            this._gbContent.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button _btnCreate;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.GroupBox _gbContent;
        private System.Windows.Forms.CheckBox _cbStrings;
        private System.Windows.Forms.CheckBox _cbIdentifiers;
        private System.Windows.Forms.CheckBox _cbNames;
        private System.Windows.Forms.CheckBox _cbComments;
        private System.Windows.Forms.Label _lbPositions;
        private System.Windows.Forms.ComboBox _cbPositions;
    }
}
