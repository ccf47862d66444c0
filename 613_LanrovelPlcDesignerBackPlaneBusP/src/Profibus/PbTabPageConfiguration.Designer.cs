namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Profibus
{
    partial class PbTabPageConfiguration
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PbTabPageConfiguration));
            this.cbBaudrate = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tbSlaveAddress = new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle();
            this.SuspendLayout();
            // 
            // cbBaudrate
            // 
            resources.ApplyResources(this.cbBaudrate, "cbBaudrate");
            this.cbBaudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBaudrate.FormattingEnabled = true;
            this.cbBaudrate.Name = "cbBaudrate";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tbSlaveAddress
            // 
            resources.ApplyResources(this.tbSlaveAddress, "tbSlaveAddress");
            this.tbSlaveAddress.AfterCommaMax = 0;
            this.tbSlaveAddress.Name = "tbSlaveAddress";
            // 
            // PbTabPageConfiguration
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbSlaveAddress);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbBaudrate);
            this.Controls.Add(this.label2);
            this.Name = "PbTabPageConfiguration";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cbBaudrate;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle tbSlaveAddress;
    }
}
