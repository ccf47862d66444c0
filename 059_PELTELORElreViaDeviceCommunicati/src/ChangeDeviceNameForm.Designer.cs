using PELTELOR.ElreVia.Core;
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	partial class ChangeDeviceNameForm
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
			if (disposing && (components != null)) {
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeDeviceNameForm));
			this._deviceNameComboBox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this._grpBox = new System.Windows.Forms.GroupBox();
			this._lbCurrentName = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._grpBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _deviceNameComboBox
			// 
			this._deviceNameComboBox.FormattingEnabled = true;
			resources.ApplyResources(this._deviceNameComboBox, "_deviceNameComboBox");
			this._deviceNameComboBox.Name = "_deviceNameComboBox";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _grpBox
			// 
			this._grpBox.Controls.Add(this._lbCurrentName);
			this._grpBox.Controls.Add(this.label1);
			this._grpBox.Controls.Add(this._deviceNameComboBox);
			this._grpBox.Controls.Add(this.label2);
			resources.ApplyResources(this._grpBox, "_grpBox");
			this._grpBox.Name = "_grpBox";
			this._grpBox.TabStop = false;
			// 
			// _lbCurrentName
			// 
			resources.ApplyResources(this._lbCurrentName, "_lbCurrentName");
			this._lbCurrentName.Name = "_lbCurrentName";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _okButton
			// 
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// ChangeDeviceNameForm
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._grpBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChangeDeviceNameForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._grpBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		protected System.Windows.Forms.ComboBox _deviceNameComboBox;
		protected System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox _grpBox;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
        protected System.Windows.Forms.Label _lbCurrentName;
        protected System.Windows.Forms.Label label1;
	}
}
