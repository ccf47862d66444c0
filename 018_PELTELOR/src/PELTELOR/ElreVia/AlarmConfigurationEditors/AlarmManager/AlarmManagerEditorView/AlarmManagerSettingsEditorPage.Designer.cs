namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.AlarmManagerEditorView
{
    partial class AlarmManagerSettingsEditorPage
    {

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel _tabPage2Panel;
        private System.Windows.Forms.GroupBox _storageTaskGroupBox;
        private System.Windows.Forms.Panel _panelTaskSettings;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox _textBoxTaskPriority;
        private System.Windows.Forms.TextBox _textBoxTaskInterval;
        private System.Windows.Forms.Label _labelTaskPriority;
        private System.Windows.Forms.Label _labelTaskInterval;
        private System.Windows.Forms.CheckBox _checkBoxStorageTask;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.GroupBox _gbRuntimeStartSettings;
        private System.Windows.Forms.CheckBox _cbAssignInactiveTimestamps;
        private System.Windows.Forms.CheckBox _cbChangeStateToNormal;
        private System.Windows.Forms.CheckBox _cbStoreOnlyCompletedAlarms;
        private System.Windows.Forms.GroupBox _gbRuntimeStart;
        private System.Windows.Forms.ToolTip _toolTipStoreOnlyCompletedAlarms;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmManagerSettingsEditorPage));
            this._tabPage2Panel = new System.Windows.Forms.Panel();
            this._gbRuntimeStartSettings = new System.Windows.Forms.GroupBox();
            this._cbStoreOnlyCompletedAlarms = new System.Windows.Forms.CheckBox();
            this._gbRuntimeStart = new System.Windows.Forms.GroupBox();
            this._cbChangeStateToNormal = new System.Windows.Forms.CheckBox();
            this._cbAssignInactiveTimestamps = new System.Windows.Forms.CheckBox();
            this._storageTaskGroupBox = new System.Windows.Forms.GroupBox();
            this._panelTaskSettings = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this._textBoxTaskPriority = new System.Windows.Forms.TextBox();
            this._textBoxTaskInterval = new System.Windows.Forms.TextBox();
            this._labelTaskPriority = new System.Windows.Forms.Label();
            this._labelTaskInterval = new System.Windows.Forms.Label();
            this._checkBoxStorageTask = new System.Windows.Forms.CheckBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTipStoreOnlyCompletedAlarms = new System.Windows.Forms.ToolTip(this.components);
            this._tabPage2Panel.SuspendLayout();
            this._gbRuntimeStartSettings.SuspendLayout();
            this._gbRuntimeStart.SuspendLayout();
            this._storageTaskGroupBox.SuspendLayout();
            this._panelTaskSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _tabPage2Panel
            // 
            this._tabPage2Panel.Controls.Add(this._gbRuntimeStartSettings);
            this._tabPage2Panel.Controls.Add(this._storageTaskGroupBox);
            resources.ApplyResources(this._tabPage2Panel, "_tabPage2Panel");
            this._tabPage2Panel.Name = "_tabPage2Panel";
            // 
            // _gbRuntimeStartSettings
            // 
            this._gbRuntimeStartSettings.Controls.Add(this._cbStoreOnlyCompletedAlarms);
            this._gbRuntimeStartSettings.Controls.Add(this._gbRuntimeStart);
            resources.ApplyResources(this._gbRuntimeStartSettings, "_gbRuntimeStartSettings");
            this._gbRuntimeStartSettings.Name = "_gbRuntimeStartSettings";
            this._gbRuntimeStartSettings.TabStop = false;
            // 
            // _cbStoreOnlyCompletedAlarms
            // 
            resources.ApplyResources(this._cbStoreOnlyCompletedAlarms, "_cbStoreOnlyCompletedAlarms");
            this._cbStoreOnlyCompletedAlarms.Name = "_cbStoreOnlyCompletedAlarms";
            this._toolTipStoreOnlyCompletedAlarms.SetToolTip(this._cbStoreOnlyCompletedAlarms, resources.GetString("_cbStoreOnlyCompletedAlarms.ToolTip"));
            this._cbStoreOnlyCompletedAlarms.UseVisualStyleBackColor = true;
            this._cbStoreOnlyCompletedAlarms.CheckedChanged += new System.EventHandler(this._cbStoreOnlyCompletedAlarms_CheckedChanged);
            // 
            // _gbRuntimeStart
            // 
            this._gbRuntimeStart.Controls.Add(this._cbChangeStateToNormal);
            this._gbRuntimeStart.Controls.Add(this._cbAssignInactiveTimestamps);
            resources.ApplyResources(this._gbRuntimeStart, "_gbRuntimeStart");
            this._gbRuntimeStart.Name = "_gbRuntimeStart";
            this._gbRuntimeStart.TabStop = false;
            // 
            // _cbChangeStateToNormal
            // 
            resources.ApplyResources(this._cbChangeStateToNormal, "_cbChangeStateToNormal");
            this._cbChangeStateToNormal.Name = "_cbChangeStateToNormal";
            this._cbChangeStateToNormal.UseVisualStyleBackColor = true;
            this._cbChangeStateToNormal.CheckedChanged += new System.EventHandler(this._cbChangeStateToNormal_CheckedChanged);
            // 
            // _cbAssignInactiveTimestamps
            // 
            resources.ApplyResources(this._cbAssignInactiveTimestamps, "_cbAssignInactiveTimestamps");
            this._cbAssignInactiveTimestamps.Name = "_cbAssignInactiveTimestamps";
            this._cbAssignInactiveTimestamps.UseVisualStyleBackColor = true;
            this._cbAssignInactiveTimestamps.CheckedChanged += new System.EventHandler(this._cbAssignInactiveTimestamps_CheckedChanged);
            // 
            // _storageTaskGroupBox
            // 
            this._storageTaskGroupBox.Controls.Add(this._panelTaskSettings);
            this._storageTaskGroupBox.Controls.Add(this._checkBoxStorageTask);
            resources.ApplyResources(this._storageTaskGroupBox, "_storageTaskGroupBox");
            this._storageTaskGroupBox.Name = "_storageTaskGroupBox";
            this._storageTaskGroupBox.TabStop = false;
            // 
            // _panelTaskSettings
            // 
            this._panelTaskSettings.Controls.Add(this.label3);
            this._panelTaskSettings.Controls.Add(this._textBoxTaskPriority);
            this._panelTaskSettings.Controls.Add(this._textBoxTaskInterval);
            this._panelTaskSettings.Controls.Add(this._labelTaskPriority);
            this._panelTaskSettings.Controls.Add(this._labelTaskInterval);
            resources.ApplyResources(this._panelTaskSettings, "_panelTaskSettings");
            this._panelTaskSettings.Name = "_panelTaskSettings";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _textBoxTaskPriority
            // 
            resources.ApplyResources(this._textBoxTaskPriority, "_textBoxTaskPriority");
            this._textBoxTaskPriority.Name = "_textBoxTaskPriority";
            this._textBoxTaskPriority.TextChanged += new System.EventHandler(this._textBoxTaskPriority_TextChanged);
            this._textBoxTaskPriority.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._textBoxTaskPriority_KeyPress);
            // 
            // _textBoxTaskInterval
            // 
            resources.ApplyResources(this._textBoxTaskInterval, "_textBoxTaskInterval");
            this._textBoxTaskInterval.Name = "_textBoxTaskInterval";
            this._textBoxTaskInterval.TextChanged += new System.EventHandler(this._textBoxTaskInterval_TextChanged);
            this._textBoxTaskInterval.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._textBoxTaskInterval_KeyPress);
            // 
            // _labelTaskPriority
            // 
            resources.ApplyResources(this._labelTaskPriority, "_labelTaskPriority");
            this._labelTaskPriority.Name = "_labelTaskPriority";
            // 
            // _labelTaskInterval
            // 
            resources.ApplyResources(this._labelTaskInterval, "_labelTaskInterval");
            this._labelTaskInterval.Name = "_labelTaskInterval";
            // 
            // _checkBoxStorageTask
            // 
            resources.ApplyResources(this._checkBoxStorageTask, "_checkBoxStorageTask");
            this._checkBoxStorageTask.Name = "_checkBoxStorageTask";
            this._checkBoxStorageTask.UseVisualStyleBackColor = true;
            this._checkBoxStorageTask.CheckedChanged += new System.EventHandler(this._checkBoxStorageTask_CheckedChanged);
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // AlarmManagerSettingsEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._tabPage2Panel);
            this.Name = "AlarmManagerSettingsEditorPage";
            resources.ApplyResources(this, "$this");
            this._tabPage2Panel.ResumeLayout(false);
            this._gbRuntimeStartSettings.ResumeLayout(false);
            this._gbRuntimeStartSettings.PerformLayout();
            this._gbRuntimeStart.ResumeLayout(false);
            this._gbRuntimeStart.PerformLayout();
            this._storageTaskGroupBox.ResumeLayout(false);
            this._storageTaskGroupBox.PerformLayout();
            this._panelTaskSettings.ResumeLayout(false);
            this._panelTaskSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
