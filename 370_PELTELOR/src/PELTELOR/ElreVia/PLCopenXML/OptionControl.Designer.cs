namespace PELTELOR.ElreVia.PLCopenXML
{
    partial class OptionControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControl));
            this._exportDeclarationsAsPlainTextCheckBox = new System.Windows.Forms.CheckBox();
            this._exportFolderStructureCheckBox = new System.Windows.Forms.CheckBox();
            this._importFolderStructureCheckBox = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.GroupBox groupBox2 = new System.Windows.Forms.GroupBox();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(this._exportFolderStructureCheckBox);
            groupBox1.Controls.Add(this._exportDeclarationsAsPlainTextCheckBox);
            groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _exportDeclarationsAsPlainTextCheckBox
            // 
            resources.ApplyResources(this._exportDeclarationsAsPlainTextCheckBox, "_exportDeclarationsAsPlainTextCheckBox");
            this._exportDeclarationsAsPlainTextCheckBox.Name = "_exportDeclarationsAsPlainTextCheckBox";
            this._exportDeclarationsAsPlainTextCheckBox.UseVisualStyleBackColor = true;
            // 
            // _exportFolderStructureCheckBox
            // 
            resources.ApplyResources(this._exportFolderStructureCheckBox, "_exportFolderStructureCheckBox");
            this._exportFolderStructureCheckBox.Name = "_exportFolderStructureCheckBox";
            this._exportFolderStructureCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(this._importFolderStructureCheckBox);
            groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // _importFolderStructureCheckBox
            // 
            resources.ApplyResources(this._importFolderStructureCheckBox, "_importFolderStructureCheckBox");
            this._importFolderStructureCheckBox.Name = "_importFolderStructureCheckBox";
            this._importFolderStructureCheckBox.UseVisualStyleBackColor = true;
            // 
            // OptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(groupBox2);
            this.Controls.Add(groupBox1);
            this.Name = "OptionControl";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.CheckBox _exportFolderStructureCheckBox;
        private System.Windows.Forms.CheckBox _exportDeclarationsAsPlainTextCheckBox;
        private System.Windows.Forms.CheckBox _importFolderStructureCheckBox;
    }
}
