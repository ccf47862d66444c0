namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls
{
    partial class TypeOnlyFactorControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TypeOnlyFactorControl));
            this.label1 = new System.Windows.Forms.Label();
            this._factorVar = new PELTELOR.ElreVia.UnitConversionEditor.Common.SingleLineIECTextEditorControl();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _factorVar
            // 
            resources.ApplyResources(this._factorVar, "_factorVar");
            this._factorVar.Name = "_factorVar";
            // 
            // TypeOnlyFactorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._factorVar);
            this.Controls.Add(this.label1);
            this.Name = "TypeOnlyFactorControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private PELTELOR.ElreVia.UnitConversionEditor.Common.SingleLineIECTextEditorControl _factorVar;
    }
}
