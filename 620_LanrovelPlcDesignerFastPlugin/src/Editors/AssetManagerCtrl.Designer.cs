namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    partial class AssetManagerCtrl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssetManagerCtrl));
            this.lblHeadline = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbAssetManager = new System.Windows.Forms.ComboBox();
            this.ledControl1 = new Lanrovel.PlcDesigner.Common.Gui.LedControl();
            this.SuspendLayout();
            // 
            // lblHeadline
            // 
            resources.ApplyResources(this.lblHeadline, "lblHeadline");
            this.lblHeadline.Name = "lblHeadline";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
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
            // cbAssetManager
            // 
            this.cbAssetManager.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAssetManager.FormattingEnabled = true;
            this.cbAssetManager.Items.AddRange(new object[] {
            resources.GetString("cbAssetManager.Items"),
            resources.GetString("cbAssetManager.Items1")});
            resources.ApplyResources(this.cbAssetManager, "cbAssetManager");
            this.cbAssetManager.Name = "cbAssetManager";
            this.cbAssetManager.SelectedValueChanged += new System.EventHandler(this.cbAssetManager_SelectedValueChanged);
            // 
            // ledControl1
            // 
            this.ledControl1.LedColor = Lanrovel.PlcDesigner.Common.Gui.LedControl.LedColorStyle.Red;
            resources.ApplyResources(this.ledControl1, "ledControl1");
            this.ledControl1.Name = "ledControl1";
            // 
            // AssetManagerCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ledControl1);
            this.Controls.Add(this.cbAssetManager);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblHeadline);
            this.Name = "AssetManagerCtrl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Label lblHeadline;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbAssetManager;
        private Common.Gui.LedControl ledControl1;
    }
}
