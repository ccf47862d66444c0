using System;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.WebConfigPage
{
  partial class WebConfigTabPage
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
      if (disposing && (components != null))
      {
        components.Dispose();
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebConfigTabPage));
      this.label1 = new System.Windows.Forms.Label();
      this.btWebConfigOpen = new System.Windows.Forms.Button();
      this.label2 = new System.Windows.Forms.Label();
      this.lbTcpIp = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AccessibleDescription = null;
      this.label1.AccessibleName = null;
      resources.ApplyResources(this.label1, "label1");
      this.label1.Font = null;
      this.label1.Name = "label1";
      // 
      // btWebConfigOpen
      // 
      this.btWebConfigOpen.AccessibleDescription = null;
      this.btWebConfigOpen.AccessibleName = null;
      resources.ApplyResources(this.btWebConfigOpen, "btWebConfigOpen");
      this.btWebConfigOpen.BackgroundImage = null;
      this.btWebConfigOpen.Font = null;
      this.btWebConfigOpen.Name = "btWebConfigOpen";
      this.btWebConfigOpen.UseVisualStyleBackColor = true;
      this.btWebConfigOpen.Click += new System.EventHandler(this.btWebConfigOpen_Click);
      // 
      // label2
      // 
      this.label2.AccessibleDescription = null;
      this.label2.AccessibleName = null;
      resources.ApplyResources(this.label2, "label2");
      this.label2.Font = null;
      this.label2.Name = "label2";
      // 
      // lbTcpIp
      // 
      this.lbTcpIp.AccessibleDescription = null;
      this.lbTcpIp.AccessibleName = null;
      resources.ApplyResources(this.lbTcpIp, "lbTcpIp");
      this.lbTcpIp.Font = null;
      this.lbTcpIp.Name = "lbTcpIp";
      // 
      // WebConfigTabPage
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.BackgroundImage = null;
      this.Controls.Add(this.lbTcpIp);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.btWebConfigOpen);
      this.Controls.Add(this.label1);
      this.Font = null;
      this.Name = "WebConfigTabPage";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button btWebConfigOpen;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label lbTcpIp;
  }
}
