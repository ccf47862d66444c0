namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    partial class IOLinkConfigPage
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IOLinkConfigPage));
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.ioDownloadCheckBox = new System.Windows.Forms.CheckBox();
            this.adjustIDCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ioDownloadCheckBox
            // 
            resources.ApplyResources(this.ioDownloadCheckBox, "ioDownloadCheckBox");
            this.ioDownloadCheckBox.Name = "ioDownloadCheckBox";
            this.ioDownloadCheckBox.UseVisualStyleBackColor = true;
            this.ioDownloadCheckBox.CheckedChanged += new System.EventHandler(this.ioDownloadCheckBox_CheckedChanged);
            // 
            // adjustIDCheckBox
            // 
            resources.ApplyResources(this.adjustIDCheckBox, "adjustIDCheckBox");
            this.adjustIDCheckBox.Name = "adjustIDCheckBox";
            this.adjustIDCheckBox.UseVisualStyleBackColor = true;
            this.adjustIDCheckBox.CheckedChanged += new System.EventHandler(this.adjustIDCheckBox_CheckedChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.adjustIDCheckBox);
            this.Controls.Add(this.ioDownloadCheckBox);
            this.Name = "IOLinkConfigPage";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.CheckBox ioDownloadCheckBox;
        private System.Windows.Forms.CheckBox adjustIDCheckBox;
    }
}
