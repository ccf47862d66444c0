namespace PELTELOR.ElreVia.PackageManagementUI
{
  partial class PackageSignatureDetailsDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Windows Form-Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PackageSignatureDetailsDialog));
      this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._lPackageName = new System.Windows.Forms.Label();
      this._tbDetails = new System.Windows.Forms.TextBox();
      this._bClose = new System.Windows.Forms.Button();
      this._tableLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      //
      // _tableLayoutPanel
      //
      resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
      this._tableLayoutPanel.Controls.Add(this._lPackageName, 0, 0);
      this._tableLayoutPanel.Controls.Add(this._tbDetails, 0, 1);
      this._tableLayoutPanel.Controls.Add(this._bClose, 0, 2);
      this._tableLayoutPanel.Name = "_tableLayoutPanel";
      //
      // _lPackageName
      //
      resources.ApplyResources(this._lPackageName, "_lPackageName");
      this._lPackageName.Name = "_lPackageName";
      //
      // _tbDetails
      //
      resources.ApplyResources(this._tbDetails, "_tbDetails");
      this._tbDetails.Name = "_tbDetails";
      this._tbDetails.ReadOnly = true;
      //
      // _bClose
      //
      resources.ApplyResources(this._bClose, "_bClose");
      this._bClose.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._bClose.Name = "_bClose";
      this._bClose.UseVisualStyleBackColor = true;
      //
      // PackageSignatureDetailsDialog
      //
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._bClose;
      this.Controls.Add(this._tableLayoutPanel);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "PackageSignatureDetailsDialog";
      this._tableLayoutPanel.ResumeLayout(false);
      this._tableLayoutPanel.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
    private System.Windows.Forms.Label _lPackageName;
    private System.Windows.Forms.TextBox _tbDetails;
    private System.Windows.Forms.Button _bClose;
  }
}
