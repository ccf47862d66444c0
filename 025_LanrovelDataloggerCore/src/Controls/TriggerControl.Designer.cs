namespace Lanrovel.Datalogger.Core.Controls
{
    partial class TriggerControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TriggerControl));
            this.txtForcetrigger = new System.Windows.Forms.TextBox();
            this.cmbEdge = new System.Windows.Forms.ComboBox();
            this.lblEdge = new System.Windows.Forms.Label();
            this.txtBxDelay = new System.Windows.Forms.TextBox();
            this.lblDelay = new System.Windows.Forms.Label();
            this.txtBxTriggerValue = new System.Windows.Forms.TextBox();
            this.lblTriggerValue = new System.Windows.Forms.Label();
            this.btnChangeForceTrigger = new System.Windows.Forms.Button();
            this.lblSourceType = new System.Windows.Forms.Label();
            this.lblDelayUnit = new System.Windows.Forms.Label();
            this.lblTriggerValueUnit = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtForcetrigger
            // 
            resources.ApplyResources(this.txtForcetrigger, "txtForcetrigger");
            this.txtForcetrigger.BackColor = System.Drawing.SystemColors.Window;
            this.txtForcetrigger.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.txtForcetrigger.Name = "txtForcetrigger";
            this.txtForcetrigger.ReadOnly = true;
            // 
            // cmbEdge
            // 
            resources.ApplyResources(this.cmbEdge, "cmbEdge");
            this.cmbEdge.BackColor = System.Drawing.SystemColors.Window;
            this.cmbEdge.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbEdge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEdge.DropDownWidth = 150;
            this.cmbEdge.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbEdge.Name = "cmbEdge";
            this.cmbEdge.SelectedIndexChanged += new System.EventHandler(this.cmbEdge_SelectedIndexChanged);
            this.cmbEdge.Validated += new System.EventHandler(this.cmbEdge_Validated);
            // 
            // lblEdge
            // 
            resources.ApplyResources(this.lblEdge, "lblEdge");
            this.lblEdge.Name = "lblEdge";
            // 
            // txtBxDelay
            // 
            resources.ApplyResources(this.txtBxDelay, "txtBxDelay");
            this.txtBxDelay.BackColor = System.Drawing.SystemColors.Window;
            this.txtBxDelay.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.txtBxDelay.Name = "txtBxDelay";
            this.txtBxDelay.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtBxDelay_KeyDown);
            this.txtBxDelay.Validating += new System.ComponentModel.CancelEventHandler(this.txtBxDelay_Validating);
            this.txtBxDelay.Validated += new System.EventHandler(this.txtBxDelay_Validated);
            // 
            // lblDelay
            // 
            resources.ApplyResources(this.lblDelay, "lblDelay");
            this.lblDelay.Name = "lblDelay";
            // 
            // txtBxTriggerValue
            // 
            resources.ApplyResources(this.txtBxTriggerValue, "txtBxTriggerValue");
            this.txtBxTriggerValue.BackColor = System.Drawing.SystemColors.Window;
            this.txtBxTriggerValue.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.txtBxTriggerValue.Name = "txtBxTriggerValue";
            this.txtBxTriggerValue.Enter += new System.EventHandler(this.txtBxTriggerValue_Enter);
            this.txtBxTriggerValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnCommanKeyDown);
            this.txtBxTriggerValue.Validating += new System.ComponentModel.CancelEventHandler(this.txtBxTriggerValue_Validating);
            this.txtBxTriggerValue.Validated += new System.EventHandler(this.txtBxTriggerValue_Validated);
            // 
            // lblTriggerValue
            // 
            resources.ApplyResources(this.lblTriggerValue, "lblTriggerValue");
            this.lblTriggerValue.Name = "lblTriggerValue";
            // 
            // btnChangeForceTrigger
            // 
            resources.ApplyResources(this.btnChangeForceTrigger, "btnChangeForceTrigger");
            this.btnChangeForceTrigger.Name = "btnChangeForceTrigger";
            this.btnChangeForceTrigger.Click += new System.EventHandler(this.btnChangeForceTrigger_Click);
            // 
            // lblSourceType
            // 
            resources.ApplyResources(this.lblSourceType, "lblSourceType");
            this.lblSourceType.Name = "lblSourceType";
            // 
            // lblDelayUnit
            // 
            resources.ApplyResources(this.lblDelayUnit, "lblDelayUnit");
            this.lblDelayUnit.Name = "lblDelayUnit";
            // 
            // lblTriggerValueUnit
            // 
            resources.ApplyResources(this.lblTriggerValueUnit, "lblTriggerValueUnit");
            this.lblTriggerValueUnit.Name = "lblTriggerValueUnit";
            // 
            // Label2
            // 
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.Name = "Label2";
            // 
            // TriggerControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lblTriggerValueUnit);
            this.Controls.Add(this.lblDelayUnit);
            this.Controls.Add(this.txtForcetrigger);
            this.Controls.Add(this.cmbEdge);
            this.Controls.Add(this.lblEdge);
            this.Controls.Add(this.txtBxDelay);
            this.Controls.Add(this.lblDelay);
            this.Controls.Add(this.txtBxTriggerValue);
            this.Controls.Add(this.lblTriggerValue);
            this.Controls.Add(this.btnChangeForceTrigger);
            this.Controls.Add(this.lblSourceType);
            this.Name = "TriggerControl";
            this.EnabledChanged += new System.EventHandler(this.TriggerControl_EnabledChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtForcetrigger;
        private System.Windows.Forms.ComboBox cmbEdge;
        private System.Windows.Forms.Label lblEdge;
        private System.Windows.Forms.TextBox txtBxDelay;
        private System.Windows.Forms.Label lblDelay;
        private System.Windows.Forms.TextBox txtBxTriggerValue;
        private System.Windows.Forms.Label lblTriggerValue;
        private System.Windows.Forms.Button btnChangeForceTrigger;
        private System.Windows.Forms.Label lblSourceType;
        private System.Windows.Forms.Label lblDelayUnit;
        private System.Windows.Forms.Label lblTriggerValueUnit;
        private System.Windows.Forms.Label Label2;
    }
}
