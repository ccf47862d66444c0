namespace LicenseManager
{
	partial class ReturnLicensesDialog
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

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.Label label6;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReturnLicensesDialog));
			System.Windows.Forms.Label label1;
			this._ticketIdTextBox = new System.Windows.Forms.MaskedTextBox();
			this._btnLoadLicenses = new System.Windows.Forms.Button();
			this._gbLicenses = new System.Windows.Forms.GroupBox();
			this._tbComment = new System.Windows.Forms.TextBox();
			this._lbFirmCode = new System.Windows.Forms.Label();
			this._lbActivationDate = new System.Windows.Forms.Label();
			this._lbActivationType = new System.Windows.Forms.Label();
			this._lbReturnAllowed = new System.Windows.Forms.Label();
			this._lbNumberActivations = new System.Windows.Forms.Label();
			this._lbName = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._lvLicenses = new System.Windows.Forms.ListView();
			this._epTicketId = new System.Windows.Forms.ErrorProvider(this.components);
			this._statusStrip = new System.Windows.Forms.StatusStrip();
			this._dongleStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this._btnReturnLicenses = new System.Windows.Forms.Button();
			this._btnOk = new System.Windows.Forms.Button();
			this._licenseServerComboBox = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			this._gbLicenses.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._epTicketId)).BeginInit();
			this._statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// label6
			// 
			resources.ApplyResources(label6, "label6");
			label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			label6.Name = "label6";
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			label1.Name = "label1";
			// 
			// _ticketIdTextBox
			// 
			resources.ApplyResources(this._ticketIdTextBox, "_ticketIdTextBox");
			this._ticketIdTextBox.Name = "_ticketIdTextBox";
			// 
			// _btnLoadLicenses
			// 
			resources.ApplyResources(this._btnLoadLicenses, "_btnLoadLicenses");
			this._btnLoadLicenses.Name = "_btnLoadLicenses";
			this._btnLoadLicenses.UseVisualStyleBackColor = true;
			this._btnLoadLicenses.Click += new System.EventHandler(this.OnBnLoadLicensesClick);
			// 
			// _gbLicenses
			// 
			this._gbLicenses.Controls.Add(this._tbComment);
			this._gbLicenses.Controls.Add(this._lbFirmCode);
			this._gbLicenses.Controls.Add(this._lbActivationDate);
			this._gbLicenses.Controls.Add(this._lbActivationType);
			this._gbLicenses.Controls.Add(this._lbReturnAllowed);
			this._gbLicenses.Controls.Add(this._lbNumberActivations);
			this._gbLicenses.Controls.Add(this._lbName);
			this._gbLicenses.Controls.Add(this.label11);
			this._gbLicenses.Controls.Add(this.label10);
			this._gbLicenses.Controls.Add(this.label9);
			this._gbLicenses.Controls.Add(this.label5);
			this._gbLicenses.Controls.Add(this.label4);
			this._gbLicenses.Controls.Add(this.label3);
			this._gbLicenses.Controls.Add(this.label2);
			this._gbLicenses.Controls.Add(this._lvLicenses);
			resources.ApplyResources(this._gbLicenses, "_gbLicenses");
			this._gbLicenses.Name = "_gbLicenses";
			this._gbLicenses.TabStop = false;
			// 
			// _tbComment
			// 
			resources.ApplyResources(this._tbComment, "_tbComment");
			this._tbComment.Name = "_tbComment";
			this._tbComment.ReadOnly = true;
			// 
			// _lbFirmCode
			// 
			resources.ApplyResources(this._lbFirmCode, "_lbFirmCode");
			this._lbFirmCode.Name = "_lbFirmCode";
			// 
			// _lbActivationDate
			// 
			resources.ApplyResources(this._lbActivationDate, "_lbActivationDate");
			this._lbActivationDate.Name = "_lbActivationDate";
			// 
			// _lbActivationType
			// 
			resources.ApplyResources(this._lbActivationType, "_lbActivationType");
			this._lbActivationType.Name = "_lbActivationType";
			// 
			// _lbReturnAllowed
			// 
			resources.ApplyResources(this._lbReturnAllowed, "_lbReturnAllowed");
			this._lbReturnAllowed.Name = "_lbReturnAllowed";
			// 
			// _lbNumberActivations
			// 
			resources.ApplyResources(this._lbNumberActivations, "_lbNumberActivations");
			this._lbNumberActivations.Name = "_lbNumberActivations";
			// 
			// _lbName
			// 
			resources.ApplyResources(this._lbName, "_lbName");
			this._lbName.Name = "_lbName";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _lvLicenses
			// 
			this._lvLicenses.CheckBoxes = true;
			this._lvLicenses.FullRowSelect = true;
			resources.ApplyResources(this._lvLicenses, "_lvLicenses");
			this._lvLicenses.MultiSelect = false;
			this._lvLicenses.Name = "_lvLicenses";
			this._lvLicenses.UseCompatibleStateImageBehavior = false;
			this._lvLicenses.View = System.Windows.Forms.View.Details;
			this._lvLicenses.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnLvLicensesItemChecked);
			this._lvLicenses.SelectedIndexChanged += new System.EventHandler(this.OnLvLicensesSelectedIndexChanged);
			// 
			// _epTicketId
			// 
			this._epTicketId.ContainerControl = this;
			// 
			// _statusStrip
			// 
			this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._dongleStatusLabel});
			resources.ApplyResources(this._statusStrip, "_statusStrip");
			this._statusStrip.Name = "_statusStrip";
			this._statusStrip.SizingGrip = false;
			// 
			// _dongleStatusLabel
			// 
			this._dongleStatusLabel.Name = "_dongleStatusLabel";
			resources.ApplyResources(this._dongleStatusLabel, "_dongleStatusLabel");
			// 
			// _btnReturnLicenses
			// 
			resources.ApplyResources(this._btnReturnLicenses, "_btnReturnLicenses");
			this._btnReturnLicenses.Name = "_btnReturnLicenses";
			this._btnReturnLicenses.UseVisualStyleBackColor = true;
			this._btnReturnLicenses.Click += new System.EventHandler(this.OnBtnReturnLicnesesClick);
			// 
			// _btnOk
			// 
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.Name = "_btnOk";
			this._btnOk.UseVisualStyleBackColor = true;
			// 
			// _licenseServerComboBox
			// 
			resources.ApplyResources(this._licenseServerComboBox, "_licenseServerComboBox");
			this._licenseServerComboBox.FormattingEnabled = true;
			this._licenseServerComboBox.Name = "_licenseServerComboBox";
			this._licenseServerComboBox.Sorted = true;
			// 
			// label7
			// 
			this.label7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// ReturnLicensesDialog
			// 
			this.AcceptButton = this._btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btnOk;
			this.Controls.Add(this.label7);
			this.Controls.Add(this._licenseServerComboBox);
			this.Controls.Add(label1);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._btnReturnLicenses);
			this.Controls.Add(this._statusStrip);
			this.Controls.Add(this._gbLicenses);
			this.Controls.Add(this._btnLoadLicenses);
			this.Controls.Add(label6);
			this.Controls.Add(this._ticketIdTextBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReturnLicensesDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._gbLicenses.ResumeLayout(false);
			this._gbLicenses.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._epTicketId)).EndInit();
			this._statusStrip.ResumeLayout(false);
			this._statusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.MaskedTextBox _ticketIdTextBox;
		private System.Windows.Forms.Button _btnLoadLicenses;
		private System.Windows.Forms.GroupBox _gbLicenses;
		private System.Windows.Forms.ErrorProvider _epTicketId;
		private System.Windows.Forms.StatusStrip _statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel _dongleStatusLabel;
		private System.Windows.Forms.ListView _lvLicenses;
		private System.Windows.Forms.Label _lbActivationDate;
		private System.Windows.Forms.Label _lbActivationType;
		private System.Windows.Forms.Label _lbReturnAllowed;
		private System.Windows.Forms.Label _lbNumberActivations;
		private System.Windows.Forms.Label _lbName;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnReturnLicenses;
		private System.Windows.Forms.Label _lbFirmCode;
		private System.Windows.Forms.TextBox _tbComment;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox _licenseServerComboBox;
	}
}
