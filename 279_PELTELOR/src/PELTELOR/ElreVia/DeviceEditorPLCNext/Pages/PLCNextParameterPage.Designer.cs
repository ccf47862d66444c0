namespace PELTELOR.ElreVia.DeviceEditorPLCNext.Pages
{
    partial class PLCNextParameterPage {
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
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PLCNextParameterPage));
            this._userParameterControl = new global::PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.UserParameterControl();
            this.SuspendLayout();
            // 
            // _userParameterControl
            // 
            resources.ApplyResources(this._userParameterControl, "_userParameterControl");
            this._userParameterControl.Name = "_userParameterControl";
            // 
            // PLCNextParameterPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._userParameterControl);
            this.Name = "PLCNextParameterPage";
            this.ResumeLayout(false);

        }

        #endregion

        private global::PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.UserParameterControl _userParameterControl;






    }
}
