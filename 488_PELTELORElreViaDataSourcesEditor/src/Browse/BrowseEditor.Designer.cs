using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{
    public partial class BrowseEditor
    {
        private IContainer components;
        private BrowseControl _browseControl;
        private Button _btnCancel;
        private Button _btnOk;

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(BrowseEditor));
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOk = new System.Windows.Forms.Button();
            this._browseControl = new PELTELOR.ElreVia.DataSourcesEditor.Browse.BrowseControl();
            this.SuspendLayout();
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            // 
            // _btnOk
            // 
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOk.Name = "_btnOk";
            // 
            // _browseControl
            // 
            resources.ApplyResources(this._browseControl, "_browseControl");
            this._browseControl.Name = "_browseControl";
            // 
            // BrowseEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this._browseControl);
            this.Name = "BrowseEditor";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
