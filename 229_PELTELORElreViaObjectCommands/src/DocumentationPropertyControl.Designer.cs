namespace PELTELOR.ElreVia.ObjectCommands
{
	partial class DocumentationPropertyControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentationPropertyControl));
			this._documentationTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _documentationTextBox
			// 
			this._documentationTextBox.AcceptsReturn = true;
			this._documentationTextBox.AcceptsTab = true;
			resources.ApplyResources(this._documentationTextBox, "_documentationTextBox");
			this._documentationTextBox.Name = "_documentationTextBox";
			this._documentationTextBox.TextChanged += new System.EventHandler(this.OnDocumentationTextBoxTextChanged);
			// 
			// DocumentationPropertyControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._documentationTextBox);
			this.Name = "DocumentationPropertyControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TextBox _documentationTextBox;
	}
}
