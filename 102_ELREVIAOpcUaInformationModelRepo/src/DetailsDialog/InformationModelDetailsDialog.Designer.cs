using System;
using System.Windows.Forms;

namespace ELREVIA.OpcUaInformationModelRepository.DetailsDialog
{
	partial class InformationModelDetailsDialog
	{
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InformationModelDetailsDialog));
			this._repositoryTextBox = new System.Windows.Forms.TextBox();
			this._repositoryLabel = new System.Windows.Forms.Label();
			this._documentationAvailableLabel = new System.Windows.Forms.Label();
			this._aliasLabel = new System.Windows.Forms.Label();
			this._documentationAvailableTextBox = new System.Windows.Forms.TextBox();
			this._publisherTextBox = new System.Windows.Forms.TextBox();
			this._publicationDateTextBox = new System.Windows.Forms.TextBox();
			this._modelUriTextBox = new System.Windows.Forms.TextBox();
			this._publisherLabel = new System.Windows.Forms.Label();
			this._publicationDateLabel = new System.Windows.Forms.Label();
			this._modelUriLabel = new System.Windows.Forms.Label();
			this._lblShowDocumentation = new System.Windows.Forms.LinkLabel();
			this._cancelButton = new System.Windows.Forms.Button();
			this._lblInstallDocumentation = new System.Windows.Forms.LinkLabel();
			this._okButton = new System.Windows.Forms.Button();
			this._aliasTextBox = new PELTELOR.ElreVia.Controls.Controls.TextBoxCue();
			this._lblUninstallDocumentation = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// _repositoryTextBox
			// 
			resources.ApplyResources(this._repositoryTextBox, "_repositoryTextBox");
			this._repositoryTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._repositoryTextBox.Name = "_repositoryTextBox";
			this._repositoryTextBox.ReadOnly = true;
			// 
			// _repositoryLabel
			// 
			resources.ApplyResources(this._repositoryLabel, "_repositoryLabel");
			this._repositoryLabel.Name = "_repositoryLabel";
			// 
			// _documentationAvailableLabel
			// 
			resources.ApplyResources(this._documentationAvailableLabel, "_documentationAvailableLabel");
			this._documentationAvailableLabel.Name = "_documentationAvailableLabel";
			// 
			// _aliasLabel
			// 
			resources.ApplyResources(this._aliasLabel, "_aliasLabel");
			this._aliasLabel.Name = "_aliasLabel";
			// 
			// _documentationAvailableTextBox
			// 
			resources.ApplyResources(this._documentationAvailableTextBox, "_documentationAvailableTextBox");
			this._documentationAvailableTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._documentationAvailableTextBox.Name = "_documentationAvailableTextBox";
			this._documentationAvailableTextBox.ReadOnly = true;
			// 
			// _publisherTextBox
			// 
			resources.ApplyResources(this._publisherTextBox, "_publisherTextBox");
			this._publisherTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._publisherTextBox.Name = "_publisherTextBox";
			this._publisherTextBox.ReadOnly = true;
			// 
			// _publicationDateTextBox
			// 
			resources.ApplyResources(this._publicationDateTextBox, "_publicationDateTextBox");
			this._publicationDateTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._publicationDateTextBox.Name = "_publicationDateTextBox";
			this._publicationDateTextBox.ReadOnly = true;
			// 
			// _modelUriTextBox
			// 
			resources.ApplyResources(this._modelUriTextBox, "_modelUriTextBox");
			this._modelUriTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._modelUriTextBox.Name = "_modelUriTextBox";
			this._modelUriTextBox.ReadOnly = true;
			// 
			// _publisherLabel
			// 
			resources.ApplyResources(this._publisherLabel, "_publisherLabel");
			this._publisherLabel.Name = "_publisherLabel";
			// 
			// _publicationDateLabel
			// 
			resources.ApplyResources(this._publicationDateLabel, "_publicationDateLabel");
			this._publicationDateLabel.Name = "_publicationDateLabel";
			// 
			// _modelUriLabel
			// 
			resources.ApplyResources(this._modelUriLabel, "_modelUriLabel");
			this._modelUriLabel.Name = "_modelUriLabel";
			// 
			// _lblShowDocumentation
			// 
			resources.ApplyResources(this._lblShowDocumentation, "_lblShowDocumentation");
			this._lblShowDocumentation.Name = "_lblShowDocumentation";
			this._lblShowDocumentation.TabStop = true;
			this._lblShowDocumentation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lblShowDocumentation_LinkClicked);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			// 
			// _lblInstallDocumentation
			// 
			resources.ApplyResources(this._lblInstallDocumentation, "_lblInstallDocumentation");
			this._lblInstallDocumentation.Name = "_lblInstallDocumentation";
			this._lblInstallDocumentation.TabStop = true;
			this._lblInstallDocumentation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lblInstallDocumentation_LinkClicked);
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			// 
			// _aliasTextBox
			// 
			resources.ApplyResources(this._aliasTextBox, "_aliasTextBox");
			this._aliasTextBox.CueText = "Enter alias for model URI here";
			this._aliasTextBox.Name = "_aliasTextBox";
			this._aliasTextBox.ShowEvenIfFocused = true;
			this._aliasTextBox.TextChanged += new System.EventHandler(this._aliasTextBox_TextChanged);
			// 
			// _lblUninstallDocumentation
			// 
			resources.ApplyResources(this._lblUninstallDocumentation, "_lblUninstallDocumentation");
			this._lblUninstallDocumentation.Name = "_lblUninstallDocumentation";
			this._lblUninstallDocumentation.TabStop = true;
			this._lblUninstallDocumentation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lblUninstallDocumentation_LinkClicked);
			// 
			// InformationModelDetailsDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._lblUninstallDocumentation);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._lblInstallDocumentation);
			this.Controls.Add(this._repositoryTextBox);
			this.Controls.Add(this._repositoryLabel);
			this.Controls.Add(this._documentationAvailableLabel);
			this.Controls.Add(this._lblShowDocumentation);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._aliasLabel);
			this.Controls.Add(this._modelUriLabel);
			this.Controls.Add(this._publicationDateLabel);
			this.Controls.Add(this._documentationAvailableTextBox);
			this.Controls.Add(this._publisherLabel);
			this.Controls.Add(this._publisherTextBox);
			this.Controls.Add(this._modelUriTextBox);
			this.Controls.Add(this._publicationDateTextBox);
			this.Controls.Add(this._aliasTextBox);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InformationModelDetailsDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		void _lblInstallDocumentation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			_informationModelDetailsDialogViewListener.InstallDocumentation(this);
		}

		void _lblUninstallDocumentation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			_informationModelDetailsDialogViewListener.UninstallDocumentation();
		}

		void _aliasTextBox_TextChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
			{
				_informationModelDetailsDialogViewListener.AliasChanged(_aliasTextBox.Text);
			}
		}

		private System.Windows.Forms.Label _modelUriLabel;
		private System.Windows.Forms.Label _publicationDateLabel;
		private System.Windows.Forms.Label _publisherLabel;
		private System.Windows.Forms.TextBox _publicationDateTextBox;
		private System.Windows.Forms.TextBox _publisherTextBox;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.TextBox _modelUriTextBox;
		private System.Windows.Forms.TextBox _documentationAvailableTextBox;
		private System.Windows.Forms.Label _documentationAvailableLabel;
		private System.Windows.Forms.Label _aliasLabel;
		private System.Windows.Forms.TextBox _repositoryTextBox;
		private System.Windows.Forms.Label _repositoryLabel;
		private System.Windows.Forms.LinkLabel _lblShowDocumentation;
		private System.Windows.Forms.LinkLabel _lblInstallDocumentation;
		private System.Windows.Forms.Button _okButton;
		private PELTELOR.ElreVia.Controls.Controls.TextBoxCue _aliasTextBox;
		private System.Windows.Forms.LinkLabel _lblUninstallDocumentation;
	}
}
