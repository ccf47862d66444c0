/*
 * Asks how to save a read-only file: Initialize puts the file name into the caption, and the form
 * closes with OK from Save As or Overwrite, or with Cancel. Both save choices return OK, so
 * callers tell them apart through Overwrite, which only the Overwrite button's click handler sets.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FileCommands
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_save_project.htm")]
    [AssociatedOnlineHelpTopic("core.filecommands.file.chm::/save_project.htm")]
    public class SaveOfReadOnlyFileDialog : Form
	{
	    private bool _bOverwrite;

		private Label _captionLabel;
		private Label _explanationLabel;
	    private Button _saveAsButton;
	    private Button _overwriteButton;
	    private Button _cancelButton;

		private System.ComponentModel.Container components;

		public SaveOfReadOnlyFileDialog()
		{			
			InitializeComponent();
		}
		
		public void Initialize(string stFile)
		{
			if(stFile == null)
			{
				throw new ArgumentNullException("stFile");
			}

			// The caption resource text acts as a format string, and only the file name fills it,
			// so C:\Data\plant.project shows as plant.project.
			_captionLabel.Text = string.Format(_captionLabel.Text, Path.GetFileName(stFile));
		}

		public bool Overwrite
		{
			get
			{
			    return _bOverwrite;
			}
		}

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Initialization
		private void InitializeComponent()
		{
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveOfReadOnlyFileDialog));
            this._captionLabel = new System.Windows.Forms.Label();
            this._explanationLabel = new System.Windows.Forms.Label();
            this._saveAsButton = new System.Windows.Forms.Button();
            this._overwriteButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _captionLabel
            // 
            this._captionLabel.AccessibleDescription = null;
            this._captionLabel.AccessibleName = null;
            resources.ApplyResources(this._captionLabel, "_captionLabel");
            this._captionLabel.Font = null;
            this._captionLabel.Name = "_captionLabel";
            // 
            // _explanationLabel
            // 
            this._explanationLabel.AccessibleDescription = null;
            this._explanationLabel.AccessibleName = null;
            resources.ApplyResources(this._explanationLabel, "_explanationLabel");
            this._explanationLabel.Font = null;
            this._explanationLabel.Name = "_explanationLabel";
            // 
            // _saveAsButton
            // 
            this._saveAsButton.AccessibleDescription = null;
            this._saveAsButton.AccessibleName = null;
            resources.ApplyResources(this._saveAsButton, "_saveAsButton");
            this._saveAsButton.BackgroundImage = null;
            this._saveAsButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._saveAsButton.Font = null;
            this._saveAsButton.Name = "_saveAsButton";
            // 
            // _overwriteButton
            // 
            this._overwriteButton.AccessibleDescription = null;
            this._overwriteButton.AccessibleName = null;
            resources.ApplyResources(this._overwriteButton, "_overwriteButton");
            this._overwriteButton.BackgroundImage = null;
            this._overwriteButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._overwriteButton.Font = null;
            this._overwriteButton.Name = "_overwriteButton";
            this._overwriteButton.Click += new System.EventHandler(this.OnOverwriteButtonClick);
            // 
            // _cancelButton
            // 
            this._cancelButton.AccessibleDescription = null;
            this._cancelButton.AccessibleName = null;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.BackgroundImage = null;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Font = null;
            this._cancelButton.Name = "_cancelButton";
            // 
            // SaveOfReadOnlyFileDialog
            // 
            this.AcceptButton = this._saveAsButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._overwriteButton);
            this.Controls.Add(this._saveAsButton);
            this.Controls.Add(this._explanationLabel);
            this.Controls.Add(this._captionLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveOfReadOnlyFileDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

		}
		#endregion

		private void OnOverwriteButtonClick(object sender, EventArgs e)
		{
			_bOverwrite = true;
		}
	//class
	}
//namespace
}
