namespace PELTELOR.ElreVia.VisualElem.XYChart.Background
{
    partial class UpdateVariable
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Pulisci le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateVariable));
            this.panelUpdateVariable = new System.Windows.Forms.Panel();
            this.btLaunchIAUpdateVar = new System.Windows.Forms.Button();
            this._lbUpdateVariable = new System.Windows.Forms.Label();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // panelUpdateVariable
            // 
            resources.ApplyResources(this.panelUpdateVariable, "panelUpdateVariable");
            this.panelUpdateVariable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelUpdateVariable.Name = "panelUpdateVariable";
            this.tt.SetToolTip(this.panelUpdateVariable, resources.GetString("panelUpdateVariable.ToolTip"));
            // 
            // btLaunchIAUpdateVar
            // 
            resources.ApplyResources(this.btLaunchIAUpdateVar, "btLaunchIAUpdateVar");
            this.btLaunchIAUpdateVar.Name = "btLaunchIAUpdateVar";
            this.btLaunchIAUpdateVar.Tag = "UpdateVar";
            this.tt.SetToolTip(this.btLaunchIAUpdateVar, resources.GetString("btLaunchIAUpdateVar.ToolTip"));
            // 
            // _lbUpdateVariable
            // 
            resources.ApplyResources(this._lbUpdateVariable, "_lbUpdateVariable");
            this._lbUpdateVariable.Name = "_lbUpdateVariable";
            this.tt.SetToolTip(this._lbUpdateVariable, resources.GetString("_lbUpdateVariable.ToolTip"));
            // 
            // UpdateVariable
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panelUpdateVariable);
            this.Controls.Add(this.btLaunchIAUpdateVar);
            this.Controls.Add(this._lbUpdateVariable);
            resources.ApplyResources(this, "$this");
            this.Name = "UpdateVariable";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _lbUpdateVariable;
        public System.Windows.Forms.Panel panelUpdateVariable;
        public System.Windows.Forms.Button btLaunchIAUpdateVar;
        public System.Windows.Forms.ToolTip tt;



    }
}
