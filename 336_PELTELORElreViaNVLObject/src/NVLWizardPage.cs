/*
 * Wizard page for creating an NVL. The constructor fills the sender combo from the given
 * name-to-Guid map and the task combo from the task names, with initial selections. Unlike the
 * properties control, it writes nothing to any object; the choices are exposed through read-only
 * properties. Validate checks the name, both lists and, for file import, that the file exists.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.AddIn;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfig;

using PELTELOR.ElreVia.Core.Views;


namespace PELTELOR.ElreVia.NVLObject
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_fbd_ld_il_editor.htm")]
	[AssociatedOnlineHelpTopic("core.nvleditor.editor.chm::/core_nvleditor_editor_home.htm")]
	public class NVLWizardPage : UserControl, IValidateableControl
	{
		/// <summary>
		/// Keys fill the sender combo; SelectedGVLGuid maps the chosen key back to its Guid.
		/// </summary>
		private Hashtable _htGVLs;
		private ArrayList _alTaskNames;
		
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.ComboBox _comboBoxNVLSender;
		private System.Windows.Forms.Label _labelSender;
		private System.Windows.Forms.Label _labelTask;
		private System.Windows.Forms.ComboBox _comboBoxTasks;
		private System.Windows.Forms.Button _buttonBrowse;
		private System.Windows.Forms.Label _labelFilename;
		private System.Windows.Forms.TextBox _textBoxFileName;
		

		public NVLWizardPage( 
			Hashtable htGVLs,
			ArrayList alTaskNames)
		{
			InitializeComponent();			
			_htGVLs = htGVLs;
			_alTaskNames = alTaskNames;
			// These must run after InitializeComponent, because they fill its controls. Setting
			// SelectedIndex raises SelectedIndexChanged, which enables or disables the file
			// controls for the initial choice.
			InitializeSenderComboBox();
			InitailizeTaskComboBox();
		}

		public Control ObjectNameControl
		{
			get { return _nameTextBox; }
		}

		/// <summary>
		/// Returns Guid.Empty for the import item or an empty selection; otherwise returns the Guid
		/// stored for the chosen name.
		/// </summary>
		public Guid SelectedGVLGuid
		{
			get
			{
				if(_comboBoxNVLSender.SelectedItem is ImportFromFileItem)
					return Guid.Empty;
				
				string stGvlName = _comboBoxNVLSender.Text;
				if(stGvlName!=string.Empty)
				{
					return (Guid)_htGVLs[stGvlName];
				}
				return Guid.Empty;
			}
		}

		public bool ImportFromFile
		{
			// Is false when nothing is selected.
			get{ return _comboBoxNVLSender.SelectedItem!=null && _comboBoxNVLSender.SelectedItem is ImportFromFileItem;}
		}

		public string ImportFileName
		{
			get { return _textBoxFileName.Text.Trim(); }
		}

		public string TaskName
		{
			get{ return _comboBoxTasks.Text.Trim();}
		}


		/// <summary>
		/// Checks run in order and stop at the first failure, which fills stMessage and
		/// failedControl and returns false: the identifier rule, the non-empty lists, then the
		/// file.
		/// </summary>
		public bool Validate(ref string stMessage, ref System.Windows.Forms.Control failedControl)
		{
			if (!Common.CheckIdentifier(_nameTextBox.Text.Trim()))
			{
				stMessage=APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"NameMustBeIdentifier");
				failedControl = _nameTextBox;
				return false;
			}

			if(this._comboBoxNVLSender.Items.Count==0)
			{
				stMessage = 
					APEnvironment.Engine.ResourceManager.GetString(
					typeof(Strings), "NoSenderDefined");
				failedControl = this._comboBoxNVLSender;
				return false;
			}

			if(this._comboBoxTasks.Items.Count==0)
			{
				stMessage = 
					APEnvironment.Engine.ResourceManager.GetString(
					typeof(Strings), "NoTaskDefined");
				failedControl = this._comboBoxTasks;
				return false;
			}

			//check the filename
			if(this._comboBoxNVLSender.SelectedItem is ImportFromFileItem)
			{	
				// Relative names are resolved against the primary project's folder; the message
				// then has the trimmed name appended.
				if (!AuthFile.Exists(
					ImportFromFileItem.GetAbsolutePath(_textBoxFileName.Text.Trim(),
					APEnvironment.Engine.Projects.PrimaryProject.Path,
					true)))
				{
					stMessage = APEnvironment.Engine.ResourceManager.GetString(
						typeof(Strings), "FileNotFound");
					stMessage = stMessage + ": " + _textBoxFileName.Text.Trim();
					failedControl = _textBoxFileName;
					return false;
				}
			}
			
			return true;
		}

		private void InitializeSenderComboBox()
		{
			_comboBoxNVLSender.Items.Clear();

			_comboBoxNVLSender.Items.Add(ImportFromFileItem.Singleton());

			foreach(string st in _htGVLs.Keys)
			{
				_comboBoxNVLSender.Items.Add(st);
			}
			// Index 1 is the first GVL name in Hashtable order, since index 0 is always the import
			// item.
			if(_htGVLs.Count>0)
				_comboBoxNVLSender.SelectedIndex = 1;
			else
				_comboBoxNVLSender.SelectedIndex = 0;
		}

		private void InitailizeTaskComboBox()
		{
			_comboBoxTasks.Items.Clear();

			foreach(string taskname in _alTaskNames)
			{
				_comboBoxTasks.Items.Add(taskname);
			}

			// An empty task list leaves nothing selected, and Validate then rejects it with
			// NoTaskDefined.
			if(_alTaskNames.Count>0)
				_comboBoxTasks.SelectedIndex = 0;
		}

		private void _comboBoxNVLSender_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(_comboBoxNVLSender.SelectedItem is ImportFromFileItem)
			{
				_textBoxFileName.Enabled = true;
				_buttonBrowse.Enabled = true;
			}
			else
			{
				_textBoxFileName.Enabled = false;
				_buttonBrowse.Enabled = false;
			}
		}

		/// <summary>
		/// This page has no TextChanged handler, so the chosen name is only read later through
		/// ImportFileName.
		/// </summary>
		private void _buttonBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.DefaultExt = "gvl";			
			dlg.Filter = APEnvironment.Engine.ResourceManager.GetString(
				typeof(Strings), "FileLinkFilter");
			dlg.Title = 
				APEnvironment.Engine.ResourceManager.GetString(
				typeof(Strings), "SelectImportFile");
			dlg.FileName = this._textBoxFileName.Text.Trim();
			dlg.CheckFileExists = false;
			dlg.CheckPathExists = true;			
			if(dlg.ShowDialog(APEnvironment.FrameForm)==DialogResult.OK)
			{
				this._textBoxFileName.Text = dlg.FileName;
			}		
		}
		

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NVLWizardPage));
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._nameLabel = new System.Windows.Forms.Label();
			this._comboBoxNVLSender = new System.Windows.Forms.ComboBox();
			this._labelSender = new System.Windows.Forms.Label();
			this._labelTask = new System.Windows.Forms.Label();
			this._comboBoxTasks = new System.Windows.Forms.ComboBox();
			this._buttonBrowse = new System.Windows.Forms.Button();
			this._labelFilename = new System.Windows.Forms.Label();
			this._textBoxFileName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _comboBoxNVLSender
			// 
			this._comboBoxNVLSender.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBoxNVLSender.FormattingEnabled = true;
			resources.ApplyResources(this._comboBoxNVLSender, "_comboBoxNVLSender");
			this._comboBoxNVLSender.Name = "_comboBoxNVLSender";
			this._comboBoxNVLSender.SelectedIndexChanged += new System.EventHandler(this._comboBoxNVLSender_SelectedIndexChanged);
			// 
			// _labelSender
			// 
			resources.ApplyResources(this._labelSender, "_labelSender");
			this._labelSender.Name = "_labelSender";
			// 
			// _labelTask
			// 
			resources.ApplyResources(this._labelTask, "_labelTask");
			this._labelTask.Name = "_labelTask";
			// 
			// _comboBoxTasks
			// 
			this._comboBoxTasks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBoxTasks.FormattingEnabled = true;
			resources.ApplyResources(this._comboBoxTasks, "_comboBoxTasks");
			this._comboBoxTasks.Name = "_comboBoxTasks";
			// 
			// _buttonBrowse
			// 
			resources.ApplyResources(this._buttonBrowse, "_buttonBrowse");
			this._buttonBrowse.Name = "_buttonBrowse";
			this._buttonBrowse.Click += new System.EventHandler(this._buttonBrowse_Click);
			// 
			// _labelFilename
			// 
			resources.ApplyResources(this._labelFilename, "_labelFilename");
			this._labelFilename.Name = "_labelFilename";
			// 
			// _textBoxFileName
			// 
			resources.ApplyResources(this._textBoxFileName, "_textBoxFileName");
			this._textBoxFileName.Name = "_textBoxFileName";
			// 
			// NVLWizardPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._buttonBrowse);
			this.Controls.Add(this._labelFilename);
			this.Controls.Add(this._textBoxFileName);
			this.Controls.Add(this._comboBoxTasks);
			this.Controls.Add(this._labelTask);
			this.Controls.Add(this._labelSender);
			this.Controls.Add(this._comboBoxNVLSender);
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			this.Name = "NVLWizardPage";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
						
	}
}
