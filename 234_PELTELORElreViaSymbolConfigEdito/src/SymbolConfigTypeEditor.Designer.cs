namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	partial class SymbolConfigTypeEditor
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SymbolConfigTypeEditor));
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._SelectionExplanationLabel = new System.Windows.Forms.Label();
            this._unconfiguredNodeExplanationLabel = new System.Windows.Forms.Label();
            this._symbolConfigEditorWidget = new PELTELOR.ElreVia.SymbolConfigEditor.SymbolConfigEditor();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _SelectionExplanationLabel
            // 
            resources.ApplyResources(this._SelectionExplanationLabel, "_SelectionExplanationLabel");
            this._SelectionExplanationLabel.Name = "_SelectionExplanationLabel";
            // 
            // _unconfiguredNodeExplanationLabel
            // 
            resources.ApplyResources(this._unconfiguredNodeExplanationLabel, "_unconfiguredNodeExplanationLabel");
            this._unconfiguredNodeExplanationLabel.Name = "_unconfiguredNodeExplanationLabel";
            this._unconfiguredNodeExplanationLabel.VisibleChanged += new System.EventHandler(this._unconfiguredNodeExplanationLabel_VisibleChanged);
            // 
            // _symbolConfigEditorWidget
            // 
            resources.ApplyResources(this._symbolConfigEditorWidget, "_symbolConfigEditorWidget");
            this._symbolConfigEditorWidget.Name = "_symbolConfigEditorWidget";
            // 
            // SymbolConfigTypeEditor
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._unconfiguredNodeExplanationLabel);
            this.Controls.Add(this._SelectionExplanationLabel);
            this.Controls.Add(this._symbolConfigEditorWidget);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Name = "SymbolConfigTypeEditor";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
		private SymbolConfigEditor _symbolConfigEditorWidget;
		private System.Windows.Forms.Label _SelectionExplanationLabel;
        private System.Windows.Forms.Label _unconfiguredNodeExplanationLabel;
	}
}
