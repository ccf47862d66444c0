namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    using PELTELOR.ElreVia.ProfinetIO.Config;

    partial class CommunicationControl
    {
        /// <summary>
        /// List of warnings or errors tied to individual controls
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommunicationControl));
            this._comboPhase = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this._comboReductionRatio = new System.Windows.Forms.ComboBox();
            this.labelReductionRatio = new System.Windows.Forms.Label();
            this._comboSendClock = new System.Windows.Forms.ComboBox();
            this.labelSendClock = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._numVLANID = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._comboRTClass = new System.Windows.Forms.ComboBox();
            this.watchdogUpDown = new PELTELOR.ElreVia.ProfinetIO.WatchdogUpDown();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._numVLANID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.watchdogUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _comboPhase
            // 
            this._comboPhase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboPhase.FormattingEnabled = true;
            resources.ApplyResources(this._comboPhase, "_comboPhase");
            this._comboPhase.Name = "_comboPhase";
            this._comboPhase.SelectedIndexChanged += new System.EventHandler(this._comboPhase_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _comboReductionRatio
            // 
            this._comboReductionRatio.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboReductionRatio.FormattingEnabled = true;
            resources.ApplyResources(this._comboReductionRatio, "_comboReductionRatio");
            this._comboReductionRatio.Name = "_comboReductionRatio";
            // 
            // labelReductionRatio
            // 
            resources.ApplyResources(this.labelReductionRatio, "labelReductionRatio");
            this.labelReductionRatio.Name = "labelReductionRatio";
            // 
            // _comboSendClock
            // 
            this._comboSendClock.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboSendClock.FormattingEnabled = true;
            resources.ApplyResources(this._comboSendClock, "_comboSendClock");
            this._comboSendClock.Name = "_comboSendClock";
            // 
            // labelSendClock
            // 
            resources.ApplyResources(this.labelSendClock, "labelSendClock");
            this.labelSendClock.Name = "labelSendClock";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _numVLANID
            // 
            resources.ApplyResources(this._numVLANID, "_numVLANID");
            this._numVLANID.Name = "_numVLANID";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _comboRTClass
            // 
            this._comboRTClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboRTClass.FormattingEnabled = true;
            resources.ApplyResources(this._comboRTClass, "_comboRTClass");
            this._comboRTClass.Name = "_comboRTClass";
            // 
            // watchdogUpDown
            // 
            resources.ApplyResources(this.watchdogUpDown, "watchdogUpDown");
            this.watchdogUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.watchdogUpDown.Name = "watchdogUpDown";
            this.watchdogUpDown.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // CommunicationControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.watchdogUpDown);
            this.Controls.Add(this.label6);
            this.Controls.Add(this._comboRTClass);
            this.Controls.Add(this.label5);
            this.Controls.Add(this._numVLANID);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._comboPhase);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._comboReductionRatio);
            this.Controls.Add(this.labelReductionRatio);
            this.Controls.Add(this._comboSendClock);
            this.Controls.Add(this.labelSendClock);
            resources.ApplyResources(this, "$this");
            this.Name = "CommunicationControl";
            ((System.ComponentModel.ISupportInitialize)(this._numVLANID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.watchdogUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox _comboPhase;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox _comboReductionRatio;
        private System.Windows.Forms.Label labelReductionRatio;
        private System.Windows.Forms.ComboBox _comboSendClock;
        private System.Windows.Forms.Label labelSendClock;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown _numVLANID;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox _comboRTClass;
        private WatchdogUpDown watchdogUpDown;
    }
}
