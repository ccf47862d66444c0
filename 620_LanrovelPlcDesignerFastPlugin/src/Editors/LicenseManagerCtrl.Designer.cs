namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    partial class LicenseManagerCtrl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseManagerCtrl));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tlpApplicationCredits = new System.Windows.Forms.TableLayoutPanel();
            this.cbConfigMode = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // tlpApplicationCredits
            // 
            resources.ApplyResources(this.tlpApplicationCredits, "tlpApplicationCredits");
            this.tlpApplicationCredits.Name = "tlpApplicationCredits";
            // 
            // cbConfigMode
            // 
            this.cbConfigMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConfigMode.FormattingEnabled = true;
            resources.ApplyResources(this.cbConfigMode, "cbConfigMode");
            this.cbConfigMode.Name = "cbConfigMode";
            this.cbConfigMode.SelectedIndexChanged += new System.EventHandler(this.cbConfigMode_SelectedIndexChanged);
            // 
            // LicenseManagerCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbConfigMode);
            this.Controls.Add(this.tlpApplicationCredits);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "LicenseManagerCtrl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TableLayoutPanel tlpApplicationCredits;
        private System.Windows.Forms.ComboBox cbConfigMode;
    }
}
