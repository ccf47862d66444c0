namespace Lanrovel.AddIn.Devicei500.FunctionExtensions.FactorySettings
{
	partial class ResetOptionsControli500Offline
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResetOptionsControli500Offline));
			this.checkBoxResetParameterSet = new System.Windows.Forms.CheckBox();
			this.radioButtonLoadFactorySettings = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// checkBoxResetParameterSet
			// 
			resources.ApplyResources(this.checkBoxResetParameterSet, "checkBoxResetParameterSet");
			this.checkBoxResetParameterSet.Name = "checkBoxResetParameterSet";
			this.checkBoxResetParameterSet.UseVisualStyleBackColor = true;
			this.checkBoxResetParameterSet.CheckedChanged += new System.EventHandler(this.checkBoxResetParameterSet_CheckedChanged);
			// 
			// radioButtonLoadFactorySettings
			// 
			resources.ApplyResources(this.radioButtonLoadFactorySettings, "radioButtonLoadFactorySettings");
			this.radioButtonLoadFactorySettings.Name = "radioButtonLoadFactorySettings";
			this.radioButtonLoadFactorySettings.TabStop = true;
			this.radioButtonLoadFactorySettings.UseVisualStyleBackColor = true;
			// 
			// ResetOptionsControli500Offline
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.radioButtonLoadFactorySettings);
			this.Controls.Add(this.checkBoxResetParameterSet);
			this.Name = "ResetOptionsControli500Offline";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.CheckBox checkBoxResetParameterSet;
		private System.Windows.Forms.RadioButton radioButtonLoadFactorySettings;
	}
}
