namespace PELTELOR.ElreVia.Safety.POU
{
	partial class SafetyExternalPOUWizardPage
	{
		private System.Windows.Forms.TextBox _textBoxName;
		private System.Windows.Forms.TextBox _textComment;
		private System.Windows.Forms.Label _labelComment;
		private System.Windows.Forms.GroupBox _groupBoxPOUType;
		private System.Windows.Forms.RadioButton _radioButtonFunctionBlock;
		private System.Windows.Forms.RadioButton _radioButtonProgram;
		private System.Windows.Forms.Label _labelName;
		private System.Windows.Forms.GroupBox _groupBoxCallOnce;
		private System.Windows.Forms.CheckBox _checkBoxSingleCall;
		private System.Windows.Forms.CheckBox _checkBoxSysInterface;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyExternalPOUWizardPage));
			this._textBoxName = new System.Windows.Forms.TextBox();
			this._textComment = new System.Windows.Forms.TextBox();
			this._labelComment = new System.Windows.Forms.Label();
			this._groupBoxPOUType = new System.Windows.Forms.GroupBox();
			this._radioButtonFunctionBlock = new System.Windows.Forms.RadioButton();
			this._radioButtonProgram = new System.Windows.Forms.RadioButton();
			this._labelName = new System.Windows.Forms.Label();
			this._groupBoxCallOnce = new System.Windows.Forms.GroupBox();
			this._checkBoxSysInterface = new System.Windows.Forms.CheckBox();
			this._checkBoxSingleCall = new System.Windows.Forms.CheckBox();
			this._groupBoxPOUType.SuspendLayout();
			this._groupBoxCallOnce.SuspendLayout();
			this.SuspendLayout();
			// 
			// _textBoxName
			// 
			resources.ApplyResources(this._textBoxName, "_textBoxName");
			this._textBoxName.Name = "_textBoxName";
			// 
			// _textComment
			// 
			resources.ApplyResources(this._textComment, "_textComment");
			this._textComment.Name = "_textComment";
			// 
			// _labelComment
			// 
			resources.ApplyResources(this._labelComment, "_labelComment");
			this._labelComment.Name = "_labelComment";
			// 
			// _groupBoxPOUType
			// 
			this._groupBoxPOUType.Controls.Add(this._radioButtonFunctionBlock);
			this._groupBoxPOUType.Controls.Add(this._radioButtonProgram);
			resources.ApplyResources(this._groupBoxPOUType, "_groupBoxPOUType");
			this._groupBoxPOUType.Name = "_groupBoxPOUType";
			this._groupBoxPOUType.TabStop = false;
			// 
			// _radioButtonFunctionBlock
			// 
			resources.ApplyResources(this._radioButtonFunctionBlock, "_radioButtonFunctionBlock");
			this._radioButtonFunctionBlock.Name = "_radioButtonFunctionBlock";
			this._radioButtonFunctionBlock.TabStop = true;
			this._radioButtonFunctionBlock.UseVisualStyleBackColor = true;
			// 
			// _radioButtonProgram
			// 
			resources.ApplyResources(this._radioButtonProgram, "_radioButtonProgram");
			this._radioButtonProgram.Name = "_radioButtonProgram";
			this._radioButtonProgram.TabStop = true;
			this._radioButtonProgram.UseVisualStyleBackColor = true;
			// 
			// _labelName
			// 
			resources.ApplyResources(this._labelName, "_labelName");
			this._labelName.Name = "_labelName";
			// 
			// _groupBoxCallOnce
			// 
			this._groupBoxCallOnce.Controls.Add(this._checkBoxSysInterface);
			this._groupBoxCallOnce.Controls.Add(this._checkBoxSingleCall);
			resources.ApplyResources(this._groupBoxCallOnce, "_groupBoxCallOnce");
			this._groupBoxCallOnce.Name = "_groupBoxCallOnce";
			this._groupBoxCallOnce.TabStop = false;
			// 
			// _checkBoxSysInterface
			// 
			resources.ApplyResources(this._checkBoxSysInterface, "_checkBoxSysInterface");
			this._checkBoxSysInterface.Name = "_checkBoxSysInterface";
			this._checkBoxSysInterface.UseVisualStyleBackColor = true;
			this._checkBoxSysInterface.CheckedChanged += new System.EventHandler(this._checkBoxSysInterface_CheckedChanged);
			// 
			// _checkBoxSingleCall
			// 
			resources.ApplyResources(this._checkBoxSingleCall, "_checkBoxSingleCall");
			this._checkBoxSingleCall.Name = "_checkBoxSingleCall";
			this._checkBoxSingleCall.UseVisualStyleBackColor = true;
			this._checkBoxSingleCall.CheckedChanged += new System.EventHandler(this._checkBoxSingleCall_CheckedChanged);
			// 
			// SafetyExternalPOUWizardPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._groupBoxCallOnce);
			this.Controls.Add(this._textBoxName);
			this.Controls.Add(this._textComment);
			this.Controls.Add(this._labelComment);
			this.Controls.Add(this._groupBoxPOUType);
			this.Controls.Add(this._labelName);
			this.Name = "SafetyExternalPOUWizardPage";
			this._groupBoxPOUType.ResumeLayout(false);
			this._groupBoxPOUType.PerformLayout();
			this._groupBoxCallOnce.ResumeLayout(false);
			this._groupBoxCallOnce.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
