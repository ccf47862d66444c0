namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT
{
	partial class DiagnosticsControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagnosticsControl));
			this.parameterMonitor = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.parameter0xF100_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameter0x5000_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameter0x5002_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameter0xF100_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.label2 = new System.Windows.Forms.Label();
			this.btnProcessAlarmsReset = new System.Windows.Forms.Button();
			this.btnProcessAlarmsDetails = new System.Windows.Forms.Button();
			this.btnDiagnosticAlarmsDetails = new System.Windows.Forms.Button();
			this.btnDiagnosticAlarmsReset = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.ledParameter0x3000_1 = new Lanrovel.Gui.ParameterToolbox.LedParameterControl();
			this.parameterValueComponent0x3000Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.panelProcessAlarmsReset = new System.Windows.Forms.Panel();
			this.panelDiagnosticAlarmsReset = new System.Windows.Forms.Panel();
			this.toolTipReset = new System.Windows.Forms.ToolTip(this.components);
			this.parameterValueComponent0x5000Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponent0x5002Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.panelProcessAlarmsDetails = new System.Windows.Forms.Panel();
			this.panelDiagnosticAlarmsDetails = new System.Windows.Forms.Panel();
			this.toolTipDetails = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panelDiagnosticAlarmsReset.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// parameter0xF100_1
			// 
			this.parameter0xF100_1.AllowEdit = false;
			resources.ApplyResources(this.parameter0xF100_1, "parameter0xF100_1");
			this.parameter0xF100_1.Name = "parameter0xF100_1";
			this.parameter0xF100_1.ParameterId = "I0xF100:1";
			this.parameter0xF100_1.ParameterMonitor = this.parameterMonitor;
			// 
			// parameter0x5000_1
			// 
			this.parameter0x5000_1.AllowEdit = false;
			resources.ApplyResources(this.parameter0x5000_1, "parameter0x5000_1");
			this.parameter0x5000_1.Name = "parameter0x5000_1";
			this.parameter0x5000_1.ParameterId = "I0x5000:1";
			this.parameter0x5000_1.ParameterMonitor = this.parameterMonitor;
			// 
			// parameter0x5002_1
			// 
			this.parameter0x5002_1.AllowEdit = false;
			resources.ApplyResources(this.parameter0x5002_1, "parameter0x5002_1");
			this.parameter0x5002_1.Name = "parameter0x5002_1";
			this.parameter0x5002_1.ParameterId = "I0x5002:1";
			this.parameter0x5002_1.ParameterMonitor = this.parameterMonitor;
			// 
			// parameter0xF100_2
			// 
			this.parameter0xF100_2.AllowEdit = false;
			resources.ApplyResources(this.parameter0xF100_2, "parameter0xF100_2");
			this.parameter0xF100_2.Name = "parameter0xF100_2";
			this.parameter0xF100_2.ParameterId = "I0xF100:2";
			this.parameter0xF100_2.ParameterMonitor = this.parameterMonitor;
			// 
			// label2
			// 
			this.label2.AutoEllipsis = true;
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// btnProcessAlarmsReset
			// 
			resources.ApplyResources(this.btnProcessAlarmsReset, "btnProcessAlarmsReset");
			this.btnProcessAlarmsReset.Name = "btnProcessAlarmsReset";
			this.btnProcessAlarmsReset.UseVisualStyleBackColor = true;
			this.btnProcessAlarmsReset.Click += new System.EventHandler(this.btnProcessAlarmsReset_Click);
			// 
			// btnProcessAlarmsDetails
			// 
			resources.ApplyResources(this.btnProcessAlarmsDetails, "btnProcessAlarmsDetails");
			this.btnProcessAlarmsDetails.Name = "btnProcessAlarmsDetails";
			this.btnProcessAlarmsDetails.UseVisualStyleBackColor = true;
			this.btnProcessAlarmsDetails.Click += new System.EventHandler(this.btnProcessAlarmsDetails_Click);
			// 
			// btnDiagnosticAlarmsDetails
			// 
			resources.ApplyResources(this.btnDiagnosticAlarmsDetails, "btnDiagnosticAlarmsDetails");
			this.btnDiagnosticAlarmsDetails.Name = "btnDiagnosticAlarmsDetails";
			this.btnDiagnosticAlarmsDetails.UseVisualStyleBackColor = true;
			this.btnDiagnosticAlarmsDetails.Click += new System.EventHandler(this.btnDiagnosticAlarmsDetails_Click);
			// 
			// btnDiagnosticAlarmsReset
			// 
			resources.ApplyResources(this.btnDiagnosticAlarmsReset, "btnDiagnosticAlarmsReset");
			this.btnDiagnosticAlarmsReset.Name = "btnDiagnosticAlarmsReset";
			this.btnDiagnosticAlarmsReset.UseVisualStyleBackColor = true;
			this.btnDiagnosticAlarmsReset.Click += new System.EventHandler(this.btnDiagnosticAlarmsReset_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::Lanrovel.Implementations.SliceIO.Controls.Resources.EPM_S700_250x325;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// ledParameter0x3000_1
			// 
			resources.ApplyResources(this.ledParameter0x3000_1, "ledParameter0x3000_1");
			this.ledParameter0x3000_1.Name = "ledParameter0x3000_1";
			this.ledParameter0x3000_1.OnValue = null;
			this.ledParameter0x3000_1.ParameterId = "I3000:1";
			this.ledParameter0x3000_1.ParameterMonitor = this.parameterMonitor;
			// 
			// parameterValueComponent0x3000Sub1
			// 
			this.parameterValueComponent0x3000Sub1.ParameterId = "I3000:1";
			this.parameterValueComponent0x3000Sub1.ParameterMonitor = this.parameterMonitor;
			this.parameterValueComponent0x3000Sub1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x3000Sub1_ParameterResultNotified);
			// 
			// panelProcessAlarmsReset
			// 
			resources.ApplyResources(this.panelProcessAlarmsReset, "panelProcessAlarmsReset");
			this.panelProcessAlarmsReset.Name = "panelProcessAlarmsReset";
			this.panelProcessAlarmsReset.MouseLeave += new System.EventHandler(this.PanelProcessAlarmsReset_MouseLeave);
			this.panelProcessAlarmsReset.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelProcessAlarmsReset_MouseMove);
			// 
			// panelDiagnosticAlarmsReset
			// 
			this.panelDiagnosticAlarmsReset.Controls.Add(this.btnDiagnosticAlarmsReset);
			resources.ApplyResources(this.panelDiagnosticAlarmsReset, "panelDiagnosticAlarmsReset");
			this.panelDiagnosticAlarmsReset.Name = "panelDiagnosticAlarmsReset";
			this.panelDiagnosticAlarmsReset.MouseLeave += new System.EventHandler(this.PanelDiagnosticAlarmsReset_MouseLeave);
			this.panelDiagnosticAlarmsReset.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelDiagnosticAlarmsReset_MouseMove);
			// 
			// parameterValueComponent0x5000Sub1
			// 
			this.parameterValueComponent0x5000Sub1.ParameterId = "I0x5000:1";
			this.parameterValueComponent0x5000Sub1.ParameterMonitor = null;
			this.parameterValueComponent0x5000Sub1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5000Sub1_ParameterResultNotified);
			// 
			// parameterValueComponent0x5002Sub1
			// 
			this.parameterValueComponent0x5002Sub1.ParameterId = "I0x5002:1";
			this.parameterValueComponent0x5002Sub1.ParameterMonitor = null;
			this.parameterValueComponent0x5002Sub1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5002Sub1_ParameterResultNotified);
			// 
			// panelProcessAlarmsDetails
			// 
			resources.ApplyResources(this.panelProcessAlarmsDetails, "panelProcessAlarmsDetails");
			this.panelProcessAlarmsDetails.Name = "panelProcessAlarmsDetails";
			this.panelProcessAlarmsDetails.MouseLeave += new System.EventHandler(this.panelProcessAlarmsDetails_MouseLeave);
			this.panelProcessAlarmsDetails.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelProcessAlarmsDetails_MouseMove);
			// 
			// panelDiagnosticAlarmsDetails
			// 
			resources.ApplyResources(this.panelDiagnosticAlarmsDetails, "panelDiagnosticAlarmsDetails");
			this.panelDiagnosticAlarmsDetails.Name = "panelDiagnosticAlarmsDetails";
			this.panelDiagnosticAlarmsDetails.MouseLeave += new System.EventHandler(this.panelDiagnosticAlarmsDetails_MouseLeave);
			this.panelDiagnosticAlarmsDetails.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelDiagnosticAlarmsDetails_MouseMove);
			// 
			// DiagnosticsControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.panelDiagnosticAlarmsReset);
			this.Controls.Add(this.btnProcessAlarmsReset);
			this.Controls.Add(this.panelProcessAlarmsReset);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.btnDiagnosticAlarmsDetails);
			this.Controls.Add(this.btnProcessAlarmsDetails);
			this.Controls.Add(this.parameter0x5002_1);
			this.Controls.Add(this.parameter0xF100_2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.parameter0x5000_1);
			this.Controls.Add(this.parameter0xF100_1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ledParameter0x3000_1);
			this.Controls.Add(this.panelProcessAlarmsDetails);
			this.Controls.Add(this.panelDiagnosticAlarmsDetails);
			this.DeviceIdentificationVisible = true;
			this.IOTerminalVisible = false;
			this.LogbookEnabled = false;
			this.LogbookVisible = false;
			this.Name = "DiagnosticsControl";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.DiagnosticsControl_Load);
			this.Controls.SetChildIndex(this.panelDiagnosticAlarmsDetails, 0);
			this.Controls.SetChildIndex(this.panelProcessAlarmsDetails, 0);
			this.Controls.SetChildIndex(this.ledParameter0x3000_1, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.parameter0xF100_1, 0);
			this.Controls.SetChildIndex(this.parameter0x5000_1, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.parameter0xF100_2, 0);
			this.Controls.SetChildIndex(this.parameter0x5002_1, 0);
			this.Controls.SetChildIndex(this.btnProcessAlarmsDetails, 0);
			this.Controls.SetChildIndex(this.btnDiagnosticAlarmsDetails, 0);
			this.Controls.SetChildIndex(this.pictureBox1, 0);
			this.Controls.SetChildIndex(this.panelProcessAlarmsReset, 0);
			this.Controls.SetChildIndex(this.btnProcessAlarmsReset, 0);
			this.Controls.SetChildIndex(this.panelDiagnosticAlarmsReset, 0);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panelDiagnosticAlarmsReset.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitor;
		private System.Windows.Forms.Label label1;
		private Gui.ParameterToolbox.ParameterControl parameter0xF100_1;
		private Gui.ParameterToolbox.ParameterControl parameter0x5000_1;
		private Gui.ParameterToolbox.ParameterControl parameter0x5002_1;
		private Gui.ParameterToolbox.ParameterControl parameter0xF100_2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnProcessAlarmsReset;
		private System.Windows.Forms.Button btnProcessAlarmsDetails;
		private System.Windows.Forms.Button btnDiagnosticAlarmsDetails;
		private System.Windows.Forms.Button btnDiagnosticAlarmsReset;
		private System.Windows.Forms.PictureBox pictureBox1;
		private Gui.ParameterToolbox.LedParameterControl ledParameter0x3000_1;
		private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x3000Sub1;
		private System.Windows.Forms.Panel panelProcessAlarmsReset;
		private System.Windows.Forms.Panel panelDiagnosticAlarmsReset;
		private System.Windows.Forms.ToolTip toolTipReset;
		private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5000Sub1;
		private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5002Sub1;
		private System.Windows.Forms.Panel panelProcessAlarmsDetails;
		private System.Windows.Forms.Panel panelDiagnosticAlarmsDetails;
		private System.Windows.Forms.ToolTip toolTipDetails;
	}
}
