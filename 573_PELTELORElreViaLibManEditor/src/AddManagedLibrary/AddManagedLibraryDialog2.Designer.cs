namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    partial class AddManagedLibraryDialog2
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddManagedLibraryDialog2));
            this._browserControl = new PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl.AddManagedLibraryBrowserControl();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _browserControl
            // 
            resources.ApplyResources(this._browserControl, "_browserControl");
            this._browserControl.Cursor = System.Windows.Forms.Cursors.Default;
            this._browserControl.Name = "_browserControl";
            this._browserControl.SelectionChanged += new System.EventHandler(this.OnBrowserControlSelectionChanged);
            this._browserControl.ItemDoubleClick += new System.EventHandler(this.OnBrowserControlItemDoubleClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // AddManagedLibraryDialog2
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._browserControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddManagedLibraryDialog2";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        #endregion

        private PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl.AddManagedLibraryBrowserControl _browserControl;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
    }
}
