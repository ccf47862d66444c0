namespace PELTELOR.ElreVia.Safety.POU
{
	partial class SafetyPOUWizardPage
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyPOUWizardPage));
            this._labelName = new System.Windows.Forms.Label();
            this._groupBoxPOUType = new System.Windows.Forms.GroupBox();
            this._radioButtonFunctionBlock = new System.Windows.Forms.RadioButton();
            this._radioButtonProgram = new System.Windows.Forms.RadioButton();
            this._labelComment = new System.Windows.Forms.Label();
            this._textComment = new System.Windows.Forms.TextBox();
            this._textBoxName = new System.Windows.Forms.TextBox();
            this._groupBoxCallOnce = new System.Windows.Forms.GroupBox();
            this._checkBoxSingleCall = new System.Windows.Forms.CheckBox();
            this._groupBoxPOUType.SuspendLayout();
            this._groupBoxCallOnce.SuspendLayout();
            this.SuspendLayout();
            //
            // _labelName
            //
            resources.ApplyResources(this._labelName, "_labelName");
            this._labelName.Name = "_labelName";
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
            this._radioButtonProgram.CheckedChanged += new System.EventHandler(this._radioButtonProgram_CheckedChanged);
            //
            // _labelComment
            //
            resources.ApplyResources(this._labelComment, "_labelComment");
            this._labelComment.Name = "_labelComment";
            //
            // _textComment
            //
            resources.ApplyResources(this._textComment, "_textComment");
            this._textComment.Name = "_textComment";
            //
            // _textBoxName
            //
            resources.ApplyResources(this._textBoxName, "_textBoxName");
            this._textBoxName.Name = "_textBoxName";
            //
            // _groupBoxCallOnce
            //
            this._groupBoxCallOnce.Controls.Add(this._checkBoxSingleCall);
            resources.ApplyResources(this._groupBoxCallOnce, "_groupBoxCallOnce");
            this._groupBoxCallOnce.Name = "_groupBoxCallOnce";
            this._groupBoxCallOnce.TabStop = false;
            //
            // _checkBoxSingleCall
            //
            resources.ApplyResources(this._checkBoxSingleCall, "_checkBoxSingleCall");
            this._checkBoxSingleCall.Name = "_checkBoxSingleCall";
            this._checkBoxSingleCall.UseVisualStyleBackColor = true;
            //
            // $this
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupBoxCallOnce);
            this.Controls.Add(this._textBoxName);
            this.Controls.Add(this._textComment);
            this.Controls.Add(this._labelComment);
            this.Controls.Add(this._groupBoxPOUType);
            this.Controls.Add(this._labelName);
            this.Name = "SafetyPOUWizardPage";
			this._groupBoxPOUType.ResumeLayout(false);
            this._groupBoxPOUType.PerformLayout();
            this._groupBoxCallOnce.ResumeLayout(false);
            this._groupBoxCallOnce.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		#endregion

		private System.Windows.Forms.Label _labelName;
		private System.Windows.Forms.GroupBox _groupBoxPOUType;
		private System.Windows.Forms.RadioButton _radioButtonProgram;
		private System.Windows.Forms.RadioButton _radioButtonFunctionBlock;
		private System.Windows.Forms.Label _labelComment;
		private System.Windows.Forms.TextBox _textComment;
		private System.Windows.Forms.TextBox _textBoxName;
		private System.Windows.Forms.GroupBox _groupBoxCallOnce;
		private System.Windows.Forms.CheckBox _checkBoxSingleCall;

	}
}
