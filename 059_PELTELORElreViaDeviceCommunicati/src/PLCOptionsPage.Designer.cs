namespace PELTELOR.ElreVia.DeviceCommunicationEditor {
	partial class PLCOptionsPage {

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PLCOptionsPage));
			this._ckbUpdateIO = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label5 = new System.Windows.Forms.Label();
			this._comboUpdateVariables = new System.Windows.Forms.ComboBox();
			this._btSelectUserProgram = new System.Windows.Forms.Button();
			this._tbUserProgram = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this._comboStopBehaviour = new System.Windows.Forms.ComboBox();
			this._comboIoApp = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._cbBusCycle = new System.Windows.Forms.ComboBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this._grpAdditional = new System.Windows.Forms.GroupBox();
			this._ckbSymbolic = new System.Windows.Forms.CheckBox();
			this._ckbWarningAsError = new System.Windows.Forms.CheckBox();
			this._ckbEnableAdditionaParams = new System.Windows.Forms.CheckBox();
			this._ckkEnableDiagnosis = new System.Windows.Forms.CheckBox();
			this._ckbGenForce = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this._panelIoApplication = new System.Windows.Forms.Panel();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this._grpAdditional.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel4.SuspendLayout();
			this._panelIoApplication.SuspendLayout();
			this.SuspendLayout();
			// 
			// _ckbUpdateIO
			// 
			resources.ApplyResources(this._ckbUpdateIO, "_ckbUpdateIO");
			this._ckbUpdateIO.Name = "_ckbUpdateIO";
			this._ckbUpdateIO.UseVisualStyleBackColor = true;
			this._ckbUpdateIO.CheckedChanged += new System.EventHandler(this._changedSettings);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this._comboUpdateVariables);
			this.groupBox1.Controls.Add(this._btSelectUserProgram);
			this.groupBox1.Controls.Add(this._tbUserProgram);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this._comboStopBehaviour);
			this.groupBox1.Controls.Add(this._ckbUpdateIO);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// _comboUpdateVariables
			// 
			this._comboUpdateVariables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboUpdateVariables.DropDownWidth = 280;
			this._comboUpdateVariables.FormattingEnabled = true;
			this._comboUpdateVariables.Items.AddRange(new object[] {
            resources.GetString("_comboUpdateVariables.Items"),
            resources.GetString("_comboUpdateVariables.Items1"),
            resources.GetString("_comboUpdateVariables.Items2")});
			resources.ApplyResources(this._comboUpdateVariables, "_comboUpdateVariables");
			this._comboUpdateVariables.Name = "_comboUpdateVariables";
			this._comboUpdateVariables.SelectedIndexChanged += new System.EventHandler(this._changedSettings);
			// 
			// _btSelectUserProgram
			// 
			resources.ApplyResources(this._btSelectUserProgram, "_btSelectUserProgram");
			this._btSelectUserProgram.Name = "_btSelectUserProgram";
			this._btSelectUserProgram.UseVisualStyleBackColor = true;
			this._btSelectUserProgram.Click += new System.EventHandler(this._btSelectUserProgram_Click);
			// 
			// _tbUserProgram
			// 
			resources.ApplyResources(this._tbUserProgram, "_tbUserProgram");
			this._tbUserProgram.Name = "_tbUserProgram";
			this._tbUserProgram.ReadOnly = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _comboStopBehaviour
			// 
			this._comboStopBehaviour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboStopBehaviour.FormattingEnabled = true;
			this._comboStopBehaviour.Items.AddRange(new object[] {
            resources.GetString("_comboStopBehaviour.Items"),
            resources.GetString("_comboStopBehaviour.Items1"),
            resources.GetString("_comboStopBehaviour.Items2")});
			resources.ApplyResources(this._comboStopBehaviour, "_comboStopBehaviour");
			this._comboStopBehaviour.Name = "_comboStopBehaviour";
			this._comboStopBehaviour.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// _comboIoApp
			// 
			this._comboIoApp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboIoApp.FormattingEnabled = true;
			resources.ApplyResources(this._comboIoApp, "_comboIoApp");
			this._comboIoApp.Name = "_comboIoApp";
			this._comboIoApp.SelectedIndexChanged += new System.EventHandler(this._comboIoApp_SelectedIndexChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _cbBusCycle
			// 
			this._cbBusCycle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbBusCycle.FormattingEnabled = true;
			resources.ApplyResources(this._cbBusCycle, "_cbBusCycle");
			this._cbBusCycle.Name = "_cbBusCycle";
			this._cbBusCycle.SelectedIndexChanged += new System.EventHandler(this._cbBusCycle_SelectedIndexChanged);
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this._cbBusCycle);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// _grpAdditional
			// 
			resources.ApplyResources(this._grpAdditional, "_grpAdditional");
			this._grpAdditional.Controls.Add(this._ckbSymbolic);
			this._grpAdditional.Controls.Add(this._ckbWarningAsError);
			this._grpAdditional.Controls.Add(this._ckbEnableAdditionaParams);
			this._grpAdditional.Controls.Add(this._ckkEnableDiagnosis);
			this._grpAdditional.Controls.Add(this._ckbGenForce);
			this._grpAdditional.Name = "_grpAdditional";
			this._grpAdditional.TabStop = false;
			// 
			// _ckbSymbolic
			// 
			resources.ApplyResources(this._ckbSymbolic, "_ckbSymbolic");
			this._ckbSymbolic.Name = "_ckbSymbolic";
			this._ckbSymbolic.UseVisualStyleBackColor = true;
			this._ckbSymbolic.CheckedChanged += new System.EventHandler(this._changedSettings);
			// 
			// _ckbWarningAsError
			// 
			resources.ApplyResources(this._ckbWarningAsError, "_ckbWarningAsError");
			this._ckbWarningAsError.Name = "_ckbWarningAsError";
			this._ckbWarningAsError.UseVisualStyleBackColor = true;
			this._ckbWarningAsError.CheckedChanged += new System.EventHandler(this._changedSettings);
			// 
			// _ckbEnableAdditionaParams
			// 
			resources.ApplyResources(this._ckbEnableAdditionaParams, "_ckbEnableAdditionaParams");
			this._ckbEnableAdditionaParams.Name = "_ckbEnableAdditionaParams";
			this._ckbEnableAdditionaParams.UseVisualStyleBackColor = true;
			this._ckbEnableAdditionaParams.CheckedChanged += new System.EventHandler(this._changedSettings);
			// 
			// _ckkEnableDiagnosis
			// 
			resources.ApplyResources(this._ckkEnableDiagnosis, "_ckkEnableDiagnosis");
			this._ckkEnableDiagnosis.Name = "_ckkEnableDiagnosis";
			this._ckkEnableDiagnosis.UseVisualStyleBackColor = true;
			this._ckkEnableDiagnosis.CheckedChanged += new System.EventHandler(this._ckkEnableDiagnosis_CheckedChanged);
			// 
			// _ckbGenForce
			// 
			resources.ApplyResources(this._ckbGenForce, "_ckbGenForce");
			this._ckbGenForce.Name = "_ckbGenForce";
			this._ckbGenForce.UseVisualStyleBackColor = true;
			this._ckbGenForce.CheckedChanged += new System.EventHandler(this._changedSettings);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.panel4);
			this.panel1.Controls.Add(this._panelIoApplication);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this._grpAdditional);
			this.panel4.Controls.Add(this.groupBox1);
			this.panel4.Controls.Add(this.groupBox2);
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.Name = "panel4";
			// 
			// _panelIoApplication
			// 
			this._panelIoApplication.Controls.Add(this._comboIoApp);
			this._panelIoApplication.Controls.Add(this.label3);
			resources.ApplyResources(this._panelIoApplication, "_panelIoApplication");
			this._panelIoApplication.Name = "_panelIoApplication";
			// 
			// PLCOptionsPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.panel1);
			this.Name = "PLCOptionsPage";
			resources.ApplyResources(this, "$this");
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this._grpAdditional.ResumeLayout(false);
			this._grpAdditional.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this._panelIoApplication.ResumeLayout(false);
			this._panelIoApplication.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
