namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    partial class LemTargetGroupsCtrl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes internal components.
        /// </summary>
        /// <param name="disposing"><b>True</b> to dispose and release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LemTargetGroupsCtrl));
            this.pnTargetGroups = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cbLanrovelTargetGroup1 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // pnTargetGroups
            // 
            resources.ApplyResources(this.pnTargetGroups, "pnTargetGroups");
            this.pnTargetGroups.Name = "pnTargetGroups";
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
            // cbLanrovelTargetGroup1
            // 
            this.cbLanrovelTargetGroup1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanrovelTargetGroup1.FormattingEnabled = true;
            resources.ApplyResources(this.cbLanrovelTargetGroup1, "cbLanrovelTargetGroup1");
            this.cbLanrovelTargetGroup1.Name = "cbLanrovelTargetGroup1";
            this.cbLanrovelTargetGroup1.SelectedIndexChanged += new System.EventHandler(this.cbLanrovelTargetGroup1_SelectedIndexChanged);
            // 
            // LemTargetGroupsCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbLanrovelTargetGroup1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pnTargetGroups);
            this.Name = "LemTargetGroupsCtrl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel pnTargetGroups;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbLanrovelTargetGroup1;
    }
}
