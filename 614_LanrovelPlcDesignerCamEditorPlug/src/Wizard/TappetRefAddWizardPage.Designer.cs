namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard
{
    partial class TappetRefAddWizardPage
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TappetRefAddWizardPage));
            this.cmbTappetTrackFiles = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtMaxTappets = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.chkIsReloadable = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cmbTappetTrackFiles
            // 
            this.cmbTappetTrackFiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTappetTrackFiles.FormattingEnabled = true;
            resources.ApplyResources(this.cmbTappetTrackFiles, "cmbTappetTrackFiles");
            this.cmbTappetTrackFiles.Name = "cmbTappetTrackFiles";
            this.cmbTappetTrackFiles.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbTappetTrackFiles_DrawItem);
            this.cmbTappetTrackFiles.DropDownClosed += new System.EventHandler(this.cmbTappetTrackFiles_DropDownClosed);
            this.cmbTappetTrackFiles.Leave += new System.EventHandler(this.cmbTappetTrackFiles_Leave);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // txtMaxTappets
            // 
            resources.ApplyResources(this.txtMaxTappets, "txtMaxTappets");
            this.txtMaxTappets.Name = "txtMaxTappets";
            this.txtMaxTappets.TextChanged += new System.EventHandler(this.txtMaxTappets_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // chkIsReloadable
            // 
            resources.ApplyResources(this.chkIsReloadable, "chkIsReloadable");
            this.chkIsReloadable.Name = "chkIsReloadable";
            this.chkIsReloadable.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // TappetRefAddWizardPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkIsReloadable);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbTappetTrackFiles);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtMaxTappets);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtName);
            this.Name = "TappetRefAddWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox cmbTappetTrackFiles;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtMaxTappets;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        internal System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.CheckBox chkIsReloadable;
        private System.Windows.Forms.Label label2;
    }
}
