namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager
{
    partial class AlarmManagerObjectEditorView
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ToolTip _toolTipBtn;
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.ToolTip _toolTipCb;
        private System.Windows.Forms.ImageList _iconImages;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmManagerObjectEditorView));
            this._toolTipBtn = new System.Windows.Forms.ToolTip(this.components);
            this._tabControl = new System.Windows.Forms.TabControl();
            this._toolTipCb = new System.Windows.Forms.ToolTip(this.components);
            this._iconImages = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.ImageList = this._iconImages;
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _iconImages
            // 
            this._iconImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this._iconImages, "_iconImages");
            this._iconImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // AlarmManagerObjectEditorView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._tabControl);
            this.Name = "AlarmManagerObjectEditorView";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        #endregion
    }
}
