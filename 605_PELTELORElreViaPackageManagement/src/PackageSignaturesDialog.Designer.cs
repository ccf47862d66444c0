namespace PELTELOR.ElreVia.PackageManagementUI
{
  partial class PackageSignaturesDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PackageSignaturesDialog));
      this._packageSignaturesControl = new PELTELOR.ElreVia.PackageManagementUI.PackageSignaturesControl();
      this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this._bCancel = new System.Windows.Forms.Button();
      this._bOk = new System.Windows.Forms.Button();
      this._tableLayoutPanel.SuspendLayout();
      this.flowLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _packageSignaturesControl
      // 
      resources.ApplyResources(this._packageSignaturesControl, "_packageSignaturesControl");
      this._packageSignaturesControl.Name = "_packageSignaturesControl";
      this._packageSignaturesControl.InvalidPackagesChanged += new System.EventHandler(this._packageSignaturesControl_InvalidPackagesChanged);
      // 
      // _tableLayoutPanel
      // 
      resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
      this._tableLayoutPanel.Controls.Add(this._packageSignaturesControl, 0, 0);
      this._tableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 0, 1);
      this._tableLayoutPanel.Name = "_tableLayoutPanel";
      // 
      // flowLayoutPanel1
      // 
      resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
      this.flowLayoutPanel1.Controls.Add(this._bCancel);
      this.flowLayoutPanel1.Controls.Add(this._bOk);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      // 
      // _bCancel
      // 
      this._bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this._bCancel, "_bCancel");
      this._bCancel.Name = "_bCancel";
      this._bCancel.UseVisualStyleBackColor = true;
      // 
      // _bOk
      // 
      this._bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      resources.ApplyResources(this._bOk, "_bOk");
      this._bOk.Name = "_bOk";
      this._bOk.UseVisualStyleBackColor = true;
      // 
      // PackageSignaturesDialog
      // 
      this.AcceptButton = this._bOk;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._bCancel;
      this.Controls.Add(this._tableLayoutPanel);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "PackageSignaturesDialog";
      this._tableLayoutPanel.ResumeLayout(false);
      this._tableLayoutPanel.PerformLayout();
      this.flowLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    private PackageSignaturesControl _packageSignaturesControl;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
    private System.Windows.Forms.Button _bCancel;
    private System.Windows.Forms.Button _bOk;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
  }
}
