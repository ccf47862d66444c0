namespace Lanrovel.Datalogger.Core.Controls
{
    partial class TimingControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimingControl));
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblAttention = new System.Windows.Forms.Label();
            this.lblSampleRateUnit = new System.Windows.Forms.Label();
            this.lblTimebaseUnit = new System.Windows.Forms.Label();
            this.btnStart = new System.Windows.Forms.Button();
            this.lblSampleRate = new System.Windows.Forms.Label();
            this.cmbTimeBase = new System.Windows.Forms.ComboBox();
            this.lblTimeBase = new System.Windows.Forms.Label();
            this.btnStop = new System.Windows.Forms.Button();
            this.cmbSampleRate = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // lblAttention
            // 
            resources.ApplyResources(this.lblAttention, "lblAttention");
            this.lblAttention.ForeColor = System.Drawing.Color.Red;
            this.lblAttention.Name = "lblAttention";
            // 
            // lblSampleRateUnit
            // 
            resources.ApplyResources(this.lblSampleRateUnit, "lblSampleRateUnit");
            this.lblSampleRateUnit.Name = "lblSampleRateUnit";
            // 
            // lblTimebaseUnit
            // 
            resources.ApplyResources(this.lblTimebaseUnit, "lblTimebaseUnit");
            this.lblTimebaseUnit.Name = "lblTimebaseUnit";
            // 
            // btnStart
            // 
            resources.ApplyResources(this.btnStart, "btnStart");
            this.btnStart.Name = "btnStart";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // lblSampleRate
            // 
            resources.ApplyResources(this.lblSampleRate, "lblSampleRate");
            this.lblSampleRate.Name = "lblSampleRate";
            // 
            // cmbTimeBase
            // 
            resources.ApplyResources(this.cmbTimeBase, "cmbTimeBase");
            this.cmbTimeBase.BackColor = System.Drawing.SystemColors.Window;
            this.cmbTimeBase.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbTimeBase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTimeBase.DropDownWidth = 150;
            this.cmbTimeBase.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbTimeBase.Name = "cmbTimeBase";
            this.cmbTimeBase.SelectedIndexChanged += new System.EventHandler(this.cmbTimeBase_SelectedIndexChanged);
            this.cmbTimeBase.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbTimeBase_KeyDown);
            // 
            // lblTimeBase
            // 
            resources.ApplyResources(this.lblTimeBase, "lblTimeBase");
            this.lblTimeBase.Name = "lblTimeBase";
            // 
            // btnStop
            // 
            resources.ApplyResources(this.btnStop, "btnStop");
            this.btnStop.Name = "btnStop";
            this.btnStop.UseVisualStyleBackColor = false;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // cmbSampleRate
            // 
            resources.ApplyResources(this.cmbSampleRate, "cmbSampleRate");
            this.cmbSampleRate.BackColor = System.Drawing.SystemColors.Window;
            this.cmbSampleRate.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbSampleRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSampleRate.DropDownWidth = 150;
            this.cmbSampleRate.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbSampleRate.Name = "cmbSampleRate";
            this.cmbSampleRate.DropDown += new System.EventHandler(this.cmbSampleRate_DropDown);
            this.cmbSampleRate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbSampleRate_KeyDown);
            this.cmbSampleRate.SelectedIndexChanged += new System.EventHandler(this.cmbSampleRate_SelectedIndexChanged);
            // 
            // TimingControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cmbSampleRate);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblAttention);
            this.Controls.Add(this.lblSampleRateUnit);
            this.Controls.Add(this.lblTimebaseUnit);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.lblSampleRate);
            this.Controls.Add(this.cmbTimeBase);
            this.Controls.Add(this.lblTimeBase);
            this.Controls.Add(this.btnStop);
            this.Name = "TimingControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Label lblSampleRate;
        private System.Windows.Forms.ComboBox cmbTimeBase;
        private System.Windows.Forms.Label lblTimeBase;
        private System.Windows.Forms.Label lblTimebaseUnit;
        private System.Windows.Forms.Label lblSampleRateUnit;
        private System.Windows.Forms.Label lblAttention;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.ComboBox cmbSampleRate;
    }
}
