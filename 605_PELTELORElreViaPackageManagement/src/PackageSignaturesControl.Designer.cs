namespace PELTELOR.ElreVia.PackageManagementUI
{
  partial class PackageSignaturesControl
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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PackageSignaturesControl));
      this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._cbAllowUnsignedAndSelfSigned = new System.Windows.Forms.CheckBox();
      this._lvListOfPackage = new System.Windows.Forms.ListView();
      this._label = new System.Windows.Forms.Label();
      this._tableLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // _tableLayoutPanel
      // 
      resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
      this._tableLayoutPanel.Controls.Add(this._cbAllowUnsignedAndSelfSigned, 0, 2);
      this._tableLayoutPanel.Controls.Add(this._lvListOfPackage, 0, 1);
      this._tableLayoutPanel.Controls.Add(this._label, 0, 0);
      this._tableLayoutPanel.Name = "_tableLayoutPanel";
      // 
      // _cbAllowUnsignedAndSelfSigned
      // 
      resources.ApplyResources(this._cbAllowUnsignedAndSelfSigned, "_cbAllowUnsignedAndSelfSigned");
      this._cbAllowUnsignedAndSelfSigned.Name = "_cbAllowUnsignedAndSelfSigned";
      this._cbAllowUnsignedAndSelfSigned.UseVisualStyleBackColor = true;
      this._cbAllowUnsignedAndSelfSigned.Click += new System.EventHandler(this._cbAllowUnsignedAndSelfSigned_Click);
      // 
      // _lvListOfPackage
      // 
      resources.ApplyResources(this._lvListOfPackage, "_lvListOfPackage");
      this._lvListOfPackage.FullRowSelect = true;
      this._lvListOfPackage.HideSelection = false;
      this._lvListOfPackage.Name = "_lvListOfPackage";
      this._lvListOfPackage.ShowGroups = false;
      this._lvListOfPackage.ShowItemToolTips = true;
      this._lvListOfPackage.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this._lvListOfPackage.UseCompatibleStateImageBehavior = false;
      this._lvListOfPackage.View = System.Windows.Forms.View.Details;
      this._lvListOfPackage.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._lvListOfPackage_MouseDoubleClick);
      // 
      // _label
      // 
      resources.ApplyResources(this._label, "_label");
      this._label.Name = "_label";
      // 
      // PackageSignaturesControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._tableLayoutPanel);
      this.Name = "PackageSignaturesControl";
      this._tableLayoutPanel.ResumeLayout(false);
      this._tableLayoutPanel.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
    private System.Windows.Forms.Label _label;
    private System.Windows.Forms.ListView _lvListOfPackage;
    private System.Windows.Forms.CheckBox _cbAllowUnsignedAndSelfSigned;
  }
}
