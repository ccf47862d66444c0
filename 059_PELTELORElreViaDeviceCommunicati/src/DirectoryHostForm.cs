/*
 * Modal dialog that creates a new subfolder under the host model's current folder. The folder is
 * captured once in the constructor. Each text change checks the typed name and enables OK only
 * while no error is shown. OK creates the directory, assigns the same folder back to the model's
 * CurrentFolder, reports any failure through the message service, and closes the dialog in either
 * case.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using System.IO;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_files.htm")]
	[AssociatedOnlineHelpTopic("core.deviceeditor.editor.chm::/files.htm")]
	public class DirectoryHostForm : Form
	{
		private string _stCurrentDirectory;
		private HostFSOModel _hostModel;
		private IContainer components;
		private Button CancelDir;
		private Button _DirOK;
		private TextBox _directoryNameTxt;
		private ErrorProvider _error;
		private GroupBox groupBox1;

		public DirectoryHostForm(HostFSOModel hostModel)
		{
			this._stCurrentDirectory = hostModel.CurrentFolder;
			this._hostModel = hostModel;

			this.InitializeComponent();

			//disable OK button
			_DirOK.Enabled = false;
		}

		//event method to create new Directory
		private void OnOkButtonClick(object sender, System.EventArgs e)
		{
			this.CreateDirectory();
		}

		//close this Form
		private void CancelDir_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void CreateDirectory()
		{
			try
			{
				// The name is trimmed, so text typed as "  data " creates a folder named data
				// inside the captured folder.
				DirectoryInfo newDirInfo = new DirectoryInfo(Path.Combine(this._stCurrentDirectory, this._directoryNameTxt.Text.Trim()));

				newDirInfo.Create();

				_hostModel.CurrentFolder = this._stCurrentDirectory;
			}
			catch (Exception posEx)
			{
				APEnvironment.MessageService.Error(posEx.Message, "Error_CreateDirHostFailed");
			}
			this.Close();
		}

		private void _directoryNameTxt_TextChanged(object sender, System.EventArgs e)
		{

			// A blank name, or any slash or backslash, is rejected, so only a single path segment
			// is accepted.
			if (string.IsNullOrEmpty(this._directoryNameTxt.Text.Trim()) ||
				this._directoryNameTxt.Text.Contains("/") ||
				this._directoryNameTxt.Text.Contains("\\"))
			{
				this._error.SetError(this._directoryNameTxt, Strings.InvalidDirectoryName);
			}
			else
			{
				try
				{
					// The FileInfo is built only to see whether the combined path is accepted; if
					// the constructor throws, the name is marked invalid.
					FileInfo testFileInfo = new FileInfo(Path.Combine(this._stCurrentDirectory, this._directoryNameTxt.Text.Trim()));
					this._error.SetError(this._directoryNameTxt, string.Empty);
				}
				catch
				{
					this._error.SetError(this._directoryNameTxt, Strings.InvalidDirectoryName);
				}
			}

			// OK stays disabled from construction until a text change leaves no error on the box.
			this._DirOK.Enabled = this._error.GetError(this._directoryNameTxt) == string.Empty;
		}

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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectoryHostForm));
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
			this.CancelDir.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.CancelDir, "CancelDir");
			this.CancelDir.Name = "CancelDir";
			this.CancelDir.UseVisualStyleBackColor = true;
			// 
			// _DirOK
			// 
			resources.ApplyResources(this._DirOK, "_DirOK");
			this._DirOK.Name = "_DirOK";
			this._DirOK.UseVisualStyleBackColor = true;
			this._DirOK.Click += new System.EventHandler(this.OnOkButtonClick);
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
			// DirectoryHostForm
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
			this.Name = "DirectoryHostForm";
			((System.ComponentModel.ISupportInitialize)(this._error)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
