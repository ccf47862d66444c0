namespace PELTELOR.ElreVia.DeviceEditorCIP
{
  partial class AssemblyEditorPage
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELTELOR.ElreVia.DeviceEditorCIP.AssemblyEditorPage));
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this._connectionListControl = new PELTELOR.ElreVia.DeviceEditorCIP.Controls.ConnectionListControl();
      this.splitContainer2 = new System.Windows.Forms.SplitContainer();
      this._outputAssemblyControl = new PELTELOR.ElreVia.DeviceEditorCIP.Controls.AssemblyControl();
      this._inputAssemblyControl = new PELTELOR.ElreVia.DeviceEditorCIP.Controls.AssemblyControl();
      this.splitContainer3 = new System.Windows.Forms.SplitContainer();
      this.fillbytes = new System.Windows.Forms.CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
      this.splitContainer2.Panel1.SuspendLayout();
      this.splitContainer2.Panel2.SuspendLayout();
      this.splitContainer2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
      this.splitContainer3.Panel1.SuspendLayout();
      this.splitContainer3.Panel2.SuspendLayout();
      this.splitContainer3.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainer1
      // 
      resources.ApplyResources(this.splitContainer1, "splitContainer1");
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this._connectionListControl);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
      // 
      // _connectionListControl
      // 
      resources.ApplyResources(this._connectionListControl, "_connectionListControl");
      this._connectionListControl.Connections = ((System.Collections.ArrayList)(resources.GetObject("_connectionListControl.Connections")));
      this._connectionListControl.Name = "_connectionListControl";
      this._connectionListControl.Readonly = false;
      // 
      // splitContainer2
      // 
      resources.ApplyResources(this.splitContainer2, "splitContainer2");
      this.splitContainer2.Name = "splitContainer2";
      // 
      // splitContainer2.Panel1
      // 
      this.splitContainer2.Panel1.Controls.Add(this._outputAssemblyControl);
      // 
      // splitContainer2.Panel2
      // 
      this.splitContainer2.Panel2.Controls.Add(this._inputAssemblyControl);
      // 
      // _outputAssemblyControl
      // 
      resources.ApplyResources(this._outputAssemblyControl, "_outputAssemblyControl");
      this._outputAssemblyControl.Name = "_outputAssemblyControl";
      // 
      // _inputAssemblyControl
      // 
      resources.ApplyResources(this._inputAssemblyControl, "_inputAssemblyControl");
      this._inputAssemblyControl.Name = "_inputAssemblyControl";
      // 
      // splitContainer3
      // 
      resources.ApplyResources(this.splitContainer3, "splitContainer3");
      this.splitContainer3.Name = "splitContainer3";
      // 
      // splitContainer3.Panel1
      // 
      this.splitContainer3.Panel1.Controls.Add(this.splitContainer1);
      // 
      // splitContainer3.Panel2
      // 
      this.splitContainer3.Panel2.Controls.Add(this.fillbytes);
      // 
      // fillbytes
      // 
      resources.ApplyResources(this.fillbytes, "fillbytes");
      this.fillbytes.Name = "fillbytes";
      this.fillbytes.UseVisualStyleBackColor = true;
      this.fillbytes.CheckedChanged += new System.EventHandler(this.fillbytes_CheckedChanged);
      // 
      // AssemblyEditorPage
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.splitContainer3);
      resources.ApplyResources(this, "$this");
      this.Name = "AssemblyEditorPage";
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.splitContainer2.Panel1.ResumeLayout(false);
      this.splitContainer2.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
      this.splitContainer2.ResumeLayout(false);
      this.splitContainer3.Panel1.ResumeLayout(false);
      this.splitContainer3.Panel2.ResumeLayout(false);
      this.splitContainer3.Panel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
      this.splitContainer3.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.SplitContainer splitContainer1;
    private PELTELOR.ElreVia.DeviceEditorCIP.Controls.ConnectionListControl _connectionListControl;
    private System.Windows.Forms.SplitContainer splitContainer2;
    private PELTELOR.ElreVia.DeviceEditorCIP.Controls.AssemblyControl _inputAssemblyControl;
    private PELTELOR.ElreVia.DeviceEditorCIP.Controls.AssemblyControl _outputAssemblyControl;
    private System.Windows.Forms.SplitContainer splitContainer3;
    private System.Windows.Forms.CheckBox fillbytes;
  }
}
