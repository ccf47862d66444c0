namespace PELTELOR.ElreVia.PackageManagementUI
{
  partial class PackageManagerDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Panel _panel;

    #region Windows Form-Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PackageManagerDialog));
      this._panel = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      //
      // _panel
      //
      resources.ApplyResources(this._panel, "_panel");
      this._panel.Name = "_panel";
      //
      // PackageManagerDialog
      //
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this._panel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "PackageManagerDialog";
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
    }

    #endregion
  }
}
