namespace _3S.ElreVia.ObjectManagerUtilities
{
	partial class EnterProfileNameDialog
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterProfileNameDialog));
			this._btnCancel = new System.Windows.Forms.Button();
			this._btnOK = new System.Windows.Forms.Button();
			this._tbProfileName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			this._btnCancel.Click += new System.EventHandler(this.OnCancel_Click);
			// 
			// _btnOK
			// 
			resources.ApplyResources(this._btnOK, "_btnOK");
			this._btnOK.Name = "_btnOK";
			this._btnOK.UseVisualStyleBackColor = true;
			this._btnOK.Click += new System.EventHandler(this.OnBtnOK_Click);
			// 
			// _tbProfileName
			// 
			resources.ApplyResources(this._tbProfileName, "_tbProfileName");
			this._tbProfileName.Name = "_tbProfileName";
			this._tbProfileName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnProfileName_KeyPress);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// EnterProfileNameDialog
			// 
			this.AcceptButton = this._btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btnCancel;
			this.Controls.Add(this.label1);
			this.Controls.Add(this._tbProfileName);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EnterProfileNameDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.TextBox _tbProfileName;
		private System.Windows.Forms.Label label1;
	}
}
