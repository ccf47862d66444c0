namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    partial class ResetOptionsControl8400Motec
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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResetOptionsControl8400Motec));
            this.radioButtonLoadFactorySetting = new System.Windows.Forms.RadioButton();
            this.radioButtonLoadSavedParameterSet = new System.Windows.Forms.RadioButton();
            this.checkBoxCanResetNode = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteLogbook = new System.Windows.Forms.CheckBox();
            this.checkBoxSaveParameterSet = new System.Windows.Forms.CheckBox();
            this.checkBoxResetParameterSet = new System.Windows.Forms.CheckBox();
            this.checkBoxPasswordReset = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // radioButtonLoadFactorySetting
            // 
            resources.ApplyResources(this.radioButtonLoadFactorySetting, "radioButtonLoadFactorySetting");
            this.radioButtonLoadFactorySetting.Checked = true;
            this.radioButtonLoadFactorySetting.Name = "radioButtonLoadFactorySetting";
            this.radioButtonLoadFactorySetting.TabStop = true;
            this.radioButtonLoadFactorySetting.UseVisualStyleBackColor = true;
            // 
            // radioButtonLoadSavedParameterSet
            // 
            resources.ApplyResources(this.radioButtonLoadSavedParameterSet, "radioButtonLoadSavedParameterSet");
            this.radioButtonLoadSavedParameterSet.Name = "radioButtonLoadSavedParameterSet";
            this.radioButtonLoadSavedParameterSet.UseVisualStyleBackColor = true;
            // 
            // checkBoxCanResetNode
            // 
            this.checkBoxCanResetNode.Checked = true;
            this.checkBoxCanResetNode.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxCanResetNode, "checkBoxCanResetNode");
            this.checkBoxCanResetNode.Name = "checkBoxCanResetNode";
            this.checkBoxCanResetNode.UseVisualStyleBackColor = true;
            this.checkBoxCanResetNode.CheckedChanged += new System.EventHandler(this.checkBoxCanResetNode_CheckedChanged);
            // 
            // checkBoxDeleteLogbook
            // 
            this.checkBoxDeleteLogbook.Checked = true;
            this.checkBoxDeleteLogbook.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxDeleteLogbook, "checkBoxDeleteLogbook");
            this.checkBoxDeleteLogbook.Name = "checkBoxDeleteLogbook";
            this.checkBoxDeleteLogbook.UseVisualStyleBackColor = true;
            this.checkBoxDeleteLogbook.CheckedChanged += new System.EventHandler(this.checkBoxDeleteLogbook_CheckedChanged);
            // 
            // checkBoxSaveParameterSet
            // 
            this.checkBoxSaveParameterSet.Checked = true;
            this.checkBoxSaveParameterSet.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxSaveParameterSet, "checkBoxSaveParameterSet");
            this.checkBoxSaveParameterSet.Name = "checkBoxSaveParameterSet";
            this.checkBoxSaveParameterSet.UseVisualStyleBackColor = true;
            // 
            // checkBoxResetParameterSet
            // 
            this.checkBoxResetParameterSet.Checked = true;
            this.checkBoxResetParameterSet.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxResetParameterSet, "checkBoxResetParameterSet");
            this.checkBoxResetParameterSet.Name = "checkBoxResetParameterSet";
            this.checkBoxResetParameterSet.UseVisualStyleBackColor = true;
            this.checkBoxResetParameterSet.CheckedChanged += new System.EventHandler(this.checkBoxResetParameterSet_CheckedChanged);
            // 
            // checkBoxPasswordReset
            // 
            resources.ApplyResources(this.checkBoxPasswordReset, "checkBoxPasswordReset");
            this.checkBoxPasswordReset.Name = "checkBoxPasswordReset";
            this.checkBoxPasswordReset.UseVisualStyleBackColor = true;
            this.checkBoxPasswordReset.CheckedChanged += new System.EventHandler(this.checkBoxPasswordReset_CheckedChanged);
            // 
            // ResetOptionsControl8400Motec
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.radioButtonLoadFactorySetting);
            this.Controls.Add(this.radioButtonLoadSavedParameterSet);
            this.Controls.Add(this.checkBoxCanResetNode);
            this.Controls.Add(this.checkBoxDeleteLogbook);
            this.Controls.Add(this.checkBoxSaveParameterSet);
            this.Controls.Add(this.checkBoxResetParameterSet);
            this.Controls.Add(this.checkBoxPasswordReset);
            this.Name = "ResetOptionsControl8400Motec";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton radioButtonLoadFactorySetting;
        private System.Windows.Forms.RadioButton radioButtonLoadSavedParameterSet;
        private System.Windows.Forms.CheckBox checkBoxCanResetNode;
        private System.Windows.Forms.CheckBox checkBoxDeleteLogbook;
        private System.Windows.Forms.CheckBox checkBoxSaveParameterSet;
        private System.Windows.Forms.CheckBox checkBoxResetParameterSet;
        private System.Windows.Forms.CheckBox checkBoxPasswordReset;
    }
}
