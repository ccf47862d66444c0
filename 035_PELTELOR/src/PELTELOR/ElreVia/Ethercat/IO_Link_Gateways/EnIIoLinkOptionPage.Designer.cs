#pragma warning disable SA1402, SA1649
namespace PELTELOR.ElreVia.Ethercat.IO_Link_Gateways
{
    partial class EnIIoLinkOptionPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnIIoLinkOptionPage));
            this._ckbOctet = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ckbOctet
            // 
            resources.ApplyResources(this._ckbOctet, "_ckbOctet");
            this._ckbOctet.Name = "_ckbOctet";
            this._ckbOctet.UseVisualStyleBackColor = true;
            this._ckbOctet.CheckedChanged += new System.EventHandler(this.CkbOctet_CheckedChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._ckbOctet);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // EnIIoLinkOptionPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "EnIIoLinkOptionPage";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Every change to Checked raises CkbOctet_CheckedChanged, including assignments made in
        /// Reload, which is why the page guards them with _bReloadActive.
        /// </summary>
        private System.Windows.Forms.CheckBox _ckbOctet;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
#pragma warning restore SA1402, SA1649
