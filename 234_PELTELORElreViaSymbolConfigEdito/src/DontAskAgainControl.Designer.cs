namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	partial class DontAskAgainControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DontAskAgainControl));
            this._cbDontAskAgain = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _cbDontAskAgain
            // 
            resources.ApplyResources(this._cbDontAskAgain, "_cbDontAskAgain");
            this._cbDontAskAgain.Name = "_cbDontAskAgain";
            this._cbDontAskAgain.UseVisualStyleBackColor = true;
            // 
            // DontAskAgainControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._cbDontAskAgain);
            this.Name = "DontAskAgainControl";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.CheckBox _cbDontAskAgain;
	}
}
