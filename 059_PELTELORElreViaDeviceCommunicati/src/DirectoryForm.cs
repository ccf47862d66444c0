/*
 * A dialog that asks for one directory name. Each edit of the text box is checked, an error icon
 * marks an invalid name, and OK is enabled only while no error is set. DirectoryName gives back
 * the trimmed text.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_files.htm")]
	[AssociatedOnlineHelpTopic("core.deviceeditor.editor.chm::/files.htm")]
	public class DirectoryForm : Form
	{
        private System.ComponentModel.IContainer components;
        private Button CancelDir;
        private Button _DirOK;
        private TextBox _directoryNameTxt;
		private ErrorProvider _error;
		private GroupBox groupBox1;

		public DirectoryForm()
		{
			//Required for Windows.Forms Class Composition Designer support
			InitializeComponent();
			// OK stays disabled until an edit passes the check, because the check runs only in the
			// TextChanged handler.
			_DirOK.Enabled = false;
		}

		public string DirectoryName
		{
			get { return _directoryNameTxt.Text.Trim(); }
		}

		private void _directoryNameTxt_TextChanged(object sender, EventArgs e)
		{
			// A name is rejected when it is blank after trimming or contains either slash. For
			// example, "  " and "a/b" both set the error, while " logs " passes and is returned as
			// "logs".
			if (string.IsNullOrEmpty(_directoryNameTxt.Text.Trim()) ||
				_directoryNameTxt.Text.Contains("/") || 
				_directoryNameTxt.Text.Contains("\\"))
			{
				_error.SetError(_directoryNameTxt, Strings.InvalidDirectoryName);
			}
			else
			{
				_error.SetError(_directoryNameTxt, string.Empty);
			}
			// The OK state comes from the error text, not from a separate flag, so setting the
			// error to an empty string is what enables OK again.
			_DirOK.Enabled = _error.GetError(_directoryNameTxt) == string.Empty;
		}
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectoryForm));
            this.CancelDir = new System.Windows.Forms.Button();
            this._DirOK = new System.Windows.Forms.Button();
            this._directoryNameTxt = new System.Windows.Forms.TextBox();
            this._error = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this._error)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // CancelDir
            // 
            this.CancelDir.CausesValidation = false;
            this.CancelDir.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.CancelDir, "CancelDir");
            this.CancelDir.Name = "CancelDir";
            this.CancelDir.UseVisualStyleBackColor = true;
            // 
            // _DirOK
            // 
            this._DirOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._DirOK, "_DirOK");
            this._DirOK.Name = "_DirOK";
            this._DirOK.UseVisualStyleBackColor = true;
            // 
            // _directoryNameTxt
            // 
            resources.ApplyResources(this._directoryNameTxt, "_directoryNameTxt");
            this._directoryNameTxt.Name = "_directoryNameTxt";
            this._directoryNameTxt.TextChanged += new System.EventHandler(this._directoryNameTxt_TextChanged);
            // 
            // _error
            // 
            this._error.ContainerControl = this;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._directoryNameTxt);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // DirectoryForm
            // 
            this.AcceptButton = this._DirOK;
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelDir;
            this.CausesValidation = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.CancelDir);
            this.Controls.Add(this._DirOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DirectoryForm";
            ((System.ComponentModel.ISupportInitialize)(this._error)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
