namespace Lanrovel.ParameterDialogs.Devicei900.Basic.AccessProtection
{
  partial class WriteAccessProtectionControl
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WriteAccessProtectionControl));
      this.panelBothPinDescription = new Lanrovel.GuiToolbox.PanelBoxControl();
      this.pictureBox4 = new System.Windows.Forms.PictureBox();
      this.label10 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.panelPin2NoAccess = new Lanrovel.GuiToolbox.PanelBoxControl();
      this.pictureBox3 = new System.Windows.Forms.PictureBox();
      this.label9 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.panelPin1FavoritesOnlyDescription = new Lanrovel.GuiToolbox.PanelBoxControl();
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.label8 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.panelPin1FavoritesOnlyPin2NoAccess = new Lanrovel.GuiToolbox.PanelBoxControl();
      this.labelPin1Pin2 = new System.Windows.Forms.Label();
      this.panelNoAccess = new Lanrovel.GuiToolbox.PanelBoxControl();
      this.labelPin2NoAccess = new System.Windows.Forms.Label();
      this.panelFavoritesOnly = new Lanrovel.GuiToolbox.PanelBoxControl();
      this.labelPin1FavoritesOnly = new System.Windows.Forms.Label();
      this.panelFullWriteAccess = new Lanrovel.GuiToolbox.PanelBoxControl();
      this.labelFullAccess = new System.Windows.Forms.Label();
      this.radioButtonNoFavoritesOnly = new System.Windows.Forms.RadioButton();
      this.radioButtonNo = new System.Windows.Forms.RadioButton();
      this.radioButtonFavoritesOnly = new System.Windows.Forms.RadioButton();
      this.radioButtonFullWriteAccess = new System.Windows.Forms.RadioButton();
      this.labelHint3 = new System.Windows.Forms.Label();
      this.labelHint2 = new System.Windows.Forms.Label();
      this.pictureBoxLoginLogout = new System.Windows.Forms.PictureBox();
      this.labelHint1 = new System.Windows.Forms.Label();
      this.parameterValueComponent_203D_000 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
      this.parameterValueComponent_203E_000 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
      this.panelBothPinDescription.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
      this.panelPin2NoAccess.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
      this.panelPin1FavoritesOnlyDescription.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
      this.panelPin1FavoritesOnlyPin2NoAccess.SuspendLayout();
      this.panelNoAccess.SuspendLayout();
      this.panelFavoritesOnly.SuspendLayout();
      this.panelFullWriteAccess.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoginLogout)).BeginInit();
      this.SuspendLayout();
      // 
      // panelBothPinDescription
      // 
      this.panelBothPinDescription.Controls.Add(this.pictureBox4);
      this.panelBothPinDescription.Controls.Add(this.label10);
      this.panelBothPinDescription.Controls.Add(this.label7);
      resources.ApplyResources(this.panelBothPinDescription, "panelBothPinDescription");
      this.panelBothPinDescription.Name = "panelBothPinDescription";
      this.panelBothPinDescription.UseDefaultBackColor = false;
      // 
      // pictureBox4
      // 
      this.pictureBox4.Image = Resource.right_16x16;
      resources.ApplyResources(this.pictureBox4, "pictureBox4");
      this.pictureBox4.Name = "pictureBox4";
      this.pictureBox4.TabStop = false;
      // 
      // label10
      // 
      resources.ApplyResources(this.label10, "label10");
      this.label10.Name = "label10";
      // 
      // label7
      // 
      resources.ApplyResources(this.label7, "label7");
      this.label7.Name = "label7";
      // 
      // panelPin2NoAccess
      // 
      this.panelPin2NoAccess.Controls.Add(this.pictureBox3);
      this.panelPin2NoAccess.Controls.Add(this.label9);
      this.panelPin2NoAccess.Controls.Add(this.label6);
      resources.ApplyResources(this.panelPin2NoAccess, "panelPin2NoAccess");
      this.panelPin2NoAccess.Name = "panelPin2NoAccess";
      this.panelPin2NoAccess.UseDefaultBackColor = false;
      // 
      // pictureBox3
      // 
      this.pictureBox3.Image = Resource.right_16x16;
      resources.ApplyResources(this.pictureBox3, "pictureBox3");
      this.pictureBox3.Name = "pictureBox3";
      this.pictureBox3.TabStop = false;
      // 
      // label9
      // 
      resources.ApplyResources(this.label9, "label9");
      this.label9.Name = "label9";
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      // 
      // panelPin1FavoritesOnlyDescription
      // 
      this.panelPin1FavoritesOnlyDescription.Controls.Add(this.pictureBox2);
      this.panelPin1FavoritesOnlyDescription.Controls.Add(this.label8);
      this.panelPin1FavoritesOnlyDescription.Controls.Add(this.label1);
      resources.ApplyResources(this.panelPin1FavoritesOnlyDescription, "panelPin1FavoritesOnlyDescription");
      this.panelPin1FavoritesOnlyDescription.Name = "panelPin1FavoritesOnlyDescription";
      this.panelPin1FavoritesOnlyDescription.UseDefaultBackColor = false;
      // 
      // pictureBox2
      // 
      this.pictureBox2.Image = Resource.right_16x16;
      resources.ApplyResources(this.pictureBox2, "pictureBox2");
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.TabStop = false;
      // 
      // label8
      // 
      resources.ApplyResources(this.label8, "label8");
      this.label8.Name = "label8";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // panelPin1FavoritesOnlyPin2NoAccess
      // 
      this.panelPin1FavoritesOnlyPin2NoAccess.Controls.Add(this.labelPin1Pin2);
      resources.ApplyResources(this.panelPin1FavoritesOnlyPin2NoAccess, "panelPin1FavoritesOnlyPin2NoAccess");
      this.panelPin1FavoritesOnlyPin2NoAccess.Name = "panelPin1FavoritesOnlyPin2NoAccess";
      this.panelPin1FavoritesOnlyPin2NoAccess.UseDefaultBackColor = false;
      // 
      // labelPin1Pin2
      // 
      resources.ApplyResources(this.labelPin1Pin2, "labelPin1Pin2");
      this.labelPin1Pin2.Name = "labelPin1Pin2";
      this.labelPin1Pin2.Click += new System.EventHandler(this.label_Click);
      // 
      // panelNoAccess
      // 
      this.panelNoAccess.Controls.Add(this.labelPin2NoAccess);
      resources.ApplyResources(this.panelNoAccess, "panelNoAccess");
      this.panelNoAccess.Name = "panelNoAccess";
      this.panelNoAccess.UseDefaultBackColor = false;
      // 
      // labelPin2NoAccess
      // 
      resources.ApplyResources(this.labelPin2NoAccess, "labelPin2NoAccess");
      this.labelPin2NoAccess.Name = "labelPin2NoAccess";
      this.labelPin2NoAccess.Click += new System.EventHandler(this.label_Click);
      // 
      // panelFavoritesOnly
      // 
      this.panelFavoritesOnly.Controls.Add(this.labelPin1FavoritesOnly);
      resources.ApplyResources(this.panelFavoritesOnly, "panelFavoritesOnly");
      this.panelFavoritesOnly.Name = "panelFavoritesOnly";
      this.panelFavoritesOnly.UseDefaultBackColor = false;
      // 
      // labelPin1FavoritesOnly
      // 
      resources.ApplyResources(this.labelPin1FavoritesOnly, "labelPin1FavoritesOnly");
      this.labelPin1FavoritesOnly.Name = "labelPin1FavoritesOnly";
      this.labelPin1FavoritesOnly.Click += new System.EventHandler(this.label_Click);
      // 
      // panelFullWriteAccess
      // 
      this.panelFullWriteAccess.Controls.Add(this.labelFullAccess);
      resources.ApplyResources(this.panelFullWriteAccess, "panelFullWriteAccess");
      this.panelFullWriteAccess.Name = "panelFullWriteAccess";
      this.panelFullWriteAccess.UseDefaultBackColor = false;
      // 
      // labelFullAccess
      // 
      resources.ApplyResources(this.labelFullAccess, "labelFullAccess");
      this.labelFullAccess.Name = "labelFullAccess";
      this.labelFullAccess.Click += new System.EventHandler(this.label_Click);
      // 
      // radioButtonNoFavoritesOnly
      // 
      resources.ApplyResources(this.radioButtonNoFavoritesOnly, "radioButtonNoFavoritesOnly");
      this.radioButtonNoFavoritesOnly.Name = "radioButtonNoFavoritesOnly";
      this.radioButtonNoFavoritesOnly.TabStop = true;
      this.radioButtonNoFavoritesOnly.Tag = "3";
      this.radioButtonNoFavoritesOnly.UseVisualStyleBackColor = true;
      this.radioButtonNoFavoritesOnly.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // radioButtonNo
      // 
      resources.ApplyResources(this.radioButtonNo, "radioButtonNo");
      this.radioButtonNo.Name = "radioButtonNo";
      this.radioButtonNo.TabStop = true;
      this.radioButtonNo.Tag = "2";
      this.radioButtonNo.UseVisualStyleBackColor = true;
      this.radioButtonNo.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // radioButtonFavoritesOnly
      // 
      resources.ApplyResources(this.radioButtonFavoritesOnly, "radioButtonFavoritesOnly");
      this.radioButtonFavoritesOnly.Name = "radioButtonFavoritesOnly";
      this.radioButtonFavoritesOnly.TabStop = true;
      this.radioButtonFavoritesOnly.Tag = "1";
      this.radioButtonFavoritesOnly.UseVisualStyleBackColor = true;
      this.radioButtonFavoritesOnly.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // radioButtonFullWriteAccess
      // 
      resources.ApplyResources(this.radioButtonFullWriteAccess, "radioButtonFullWriteAccess");
      this.radioButtonFullWriteAccess.Name = "radioButtonFullWriteAccess";
      this.radioButtonFullWriteAccess.TabStop = true;
      this.radioButtonFullWriteAccess.Tag = "0";
      this.radioButtonFullWriteAccess.UseVisualStyleBackColor = true;
      this.radioButtonFullWriteAccess.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // labelHint3
      // 
      resources.ApplyResources(this.labelHint3, "labelHint3");
      this.labelHint3.Name = "labelHint3";
      // 
      // labelHint2
      // 
      resources.ApplyResources(this.labelHint2, "labelHint2");
      this.labelHint2.Name = "labelHint2";
      // 
      // pictureBoxLoginLogout
      // 
      this.pictureBoxLoginLogout.Image = Resource.Login_logout_32x32;
      resources.ApplyResources(this.pictureBoxLoginLogout, "pictureBoxLoginLogout");
      this.pictureBoxLoginLogout.Name = "pictureBoxLoginLogout";
      this.pictureBoxLoginLogout.TabStop = false;
      // 
      // labelHint1
      // 
      resources.ApplyResources(this.labelHint1, "labelHint1");
      this.labelHint1.Name = "labelHint1";
      // 
      // parameterValueComponent_203D_000
      // 
      this.parameterValueComponent_203D_000.ParameterId = "I203D:0";
      this.parameterValueComponent_203D_000.ParameterMonitor = this.parameterMonitorComponent;
      this.parameterValueComponent_203D_000.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_203D_000_ParameterResultNotified);
      // 
      // parameterValueComponent_203E_000
      // 
      this.parameterValueComponent_203E_000.ParameterId = "I203E:0";
      this.parameterValueComponent_203E_000.ParameterMonitor = this.parameterMonitorComponent;
      this.parameterValueComponent_203E_000.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_203E_000_ParameterResultNotified);
      // 
      // WriteAccessProtectionControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.labelHint2);
      this.Controls.Add(this.labelHint1);
      this.Controls.Add(this.pictureBoxLoginLogout);
      this.Controls.Add(this.labelHint3);
      this.Controls.Add(this.panelBothPinDescription);
      this.Controls.Add(this.panelPin2NoAccess);
      this.Controls.Add(this.panelFullWriteAccess);
      this.Controls.Add(this.panelPin1FavoritesOnlyDescription);
      this.Controls.Add(this.radioButtonFullWriteAccess);
      this.Controls.Add(this.panelPin1FavoritesOnlyPin2NoAccess);
      this.Controls.Add(this.radioButtonFavoritesOnly);
      this.Controls.Add(this.panelNoAccess);
      this.Controls.Add(this.radioButtonNo);
      this.Controls.Add(this.panelFavoritesOnly);
      this.Controls.Add(this.radioButtonNoFavoritesOnly);
      this.Name = "WriteAccessProtectionControl";
      this.Controls.SetChildIndex(this.radioButtonNoFavoritesOnly, 0);
      this.Controls.SetChildIndex(this.panelFavoritesOnly, 0);
      this.Controls.SetChildIndex(this.radioButtonNo, 0);
      this.Controls.SetChildIndex(this.panelNoAccess, 0);
      this.Controls.SetChildIndex(this.radioButtonFavoritesOnly, 0);
      this.Controls.SetChildIndex(this.panelPin1FavoritesOnlyPin2NoAccess, 0);
      this.Controls.SetChildIndex(this.radioButtonFullWriteAccess, 0);
      this.Controls.SetChildIndex(this.panelPin1FavoritesOnlyDescription, 0);
      this.Controls.SetChildIndex(this.panelFullWriteAccess, 0);
      this.Controls.SetChildIndex(this.panelPin2NoAccess, 0);
      this.Controls.SetChildIndex(this.panelBothPinDescription, 0);
      this.Controls.SetChildIndex(this.labelHint3, 0);
      this.Controls.SetChildIndex(this.pictureBoxLoginLogout, 0);
      this.Controls.SetChildIndex(this.labelHint1, 0);
      this.Controls.SetChildIndex(this.labelHint2, 0);
      this.panelBothPinDescription.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
      this.panelPin2NoAccess.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
      this.panelPin1FavoritesOnlyDescription.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
      this.panelPin1FavoritesOnlyPin2NoAccess.ResumeLayout(false);
      this.panelNoAccess.ResumeLayout(false);
      this.panelFavoritesOnly.ResumeLayout(false);
      this.panelFullWriteAccess.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoginLogout)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.RadioButton radioButtonNoFavoritesOnly;
    private System.Windows.Forms.RadioButton radioButtonNo;
    private System.Windows.Forms.RadioButton radioButtonFavoritesOnly;
    private System.Windows.Forms.RadioButton radioButtonFullWriteAccess;
    private System.Windows.Forms.Label labelHint3;
    private System.Windows.Forms.Label labelHint2;
    private System.Windows.Forms.PictureBox pictureBoxLoginLogout;
    private System.Windows.Forms.Label labelHint1;
    private Lanrovel.GuiToolbox.PanelBoxControl panelFavoritesOnly;
    private System.Windows.Forms.Label labelPin1FavoritesOnly;
    private Lanrovel.GuiToolbox.PanelBoxControl panelFullWriteAccess;
    private System.Windows.Forms.Label labelFullAccess;
    private System.Windows.Forms.Label label1;
    private Lanrovel.GuiToolbox.PanelBoxControl panelPin1FavoritesOnlyPin2NoAccess;
    private System.Windows.Forms.Label labelPin1Pin2;
    private Lanrovel.GuiToolbox.PanelBoxControl panelNoAccess;
    private System.Windows.Forms.Label labelPin2NoAccess;
    private Lanrovel.GuiToolbox.PanelBoxControl panelPin1FavoritesOnlyDescription;
    private Lanrovel.GuiToolbox.PanelBoxControl panelBothPinDescription;
    private System.Windows.Forms.Label label7;
    private Lanrovel.GuiToolbox.PanelBoxControl panelPin2NoAccess;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.PictureBox pictureBox2;
    private System.Windows.Forms.PictureBox pictureBox4;
    private System.Windows.Forms.PictureBox pictureBox3;
    private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent_203D_000;
    private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent_203E_000;
  }
}
