/*
 * Wizard page for creating an external file object. The user picks a file, which also fills in the
 * object name, chooses link, link-and-embed or embed mode, chooses reload behaviour for
 * link-and-embed, and sets an online download option with a target location. The public properties
 * translate the radio buttons to enum values and back, and UpdateControlStates keeps the reload
 * group and the properties button enabled in step with the mode and the path; it runs on load and
 * after every path or mode change. Validate and the properties button both check the path by
 * opening it for reading. OnLoad derives the download defaults from the type of the parent object.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.ExternalFileObject
{
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_obj_external_file.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.frame.overview.chm::/external_file.htm")]
	public class ExternalFileWizardPage : UserControl, IValidateableControl
	{
		/// <summary>
		/// Shell flag telling SHObjectProperties that the object string is a file system path.
		/// </summary>
		private const uint SHOP_FILEPATH = 2;

		#region ~Constructor

		/// <summary>
		/// Both values are kept for OnLoad, which uses them to look up the parent object.
		/// </summary>
		public ExternalFileWizardPage(int projectHandle, Guid parentGuid)
		{
			_parentGuid = parentGuid;
			_projectHandle = projectHandle;
			InitializeComponent();
		}

		#endregion ~Constructor

		#region ~Properties

		/// <summary>
		/// The name box is overwritten with the file name whenever the path text changes, so an
		/// edited name is lost if the path is changed afterwards.
		/// </summary>
		public Control ObjectNameControl
		{
			get { return _nameTextBox; }
		}

		public string FilePath
		{
			get { return _filePathTextBox.Text; }
			// Assigning the text raises TextChanged, so the name box and button states update as
			// if the user had typed it.
			internal set { _filePathTextBox.Text = value; }
		}

		public ReferenceMode ReferenceMode
		{
			// Exactly one mode button is expected to be checked; if none is, debug builds assert
			// and release builds fall back to Local.
			get
			{
				if (_linkRadioButton.Checked)
				{
					return ReferenceMode.Local;
				}
				if (_linkAndEmbedRadioButton.Checked)
				{
					return ReferenceMode.EmbeddedAutoUpdate;
				}
				if (_embedRadioButton.Checked)
				{
					return ReferenceMode.EmbeddedFrozen;
				}
				System.Diagnostics.Debug.Fail("Unknown ReferenceMode.");
				return ReferenceMode.Local;
			}

			internal set
			{
				// The default case leaves all three buttons unchecked, which the getter then reads
				// back as Local.
				switch (value)
				{
					case ReferenceMode.Local:
						_linkRadioButton.Checked = true;
						_linkAndEmbedRadioButton.Checked = false;
						_embedRadioButton.Checked = false;
						break;
					case ReferenceMode.EmbeddedAutoUpdate:
						_linkRadioButton.Checked = false;
						_linkAndEmbedRadioButton.Checked = true;
						_embedRadioButton.Checked = false;
						break;
					case ReferenceMode.EmbeddedFrozen:
						_linkRadioButton.Checked = false;
						_linkAndEmbedRadioButton.Checked = false;
						_embedRadioButton.Checked = true;
						break;
					default:
						System.Diagnostics.Debug.Fail("Unknown ReferenceMode.");
						_linkRadioButton.Checked = false;
						_linkAndEmbedRadioButton.Checked = false;
						_embedRadioButton.Checked = false;
						break;
				}
			}
		}

		public AutoUpdateMode AutoUpdateMode
		{
			get
			{
				// Reload behaviour applies only to a linked and embedded file; Local and EmbeddedFrozen
				// always report Nothing whatever the reload buttons show.
				if (ReferenceMode == ReferenceMode.EmbeddedAutoUpdate)
				{
					if (_autoReloadRadioButton.Checked)
					{
						return AutoUpdateMode.Auto;
					}
					if (_promptReloadRadioButton.Checked)
					{
						return AutoUpdateMode.Prompt;
					}
					if (_noReloadRadioButton.Checked)
					{
						return AutoUpdateMode.Nothing;
					}
					System.Diagnostics.Debug.Fail("Unknown AutoUpdateMode.");
					// Prompt is also the designer default.
					return AutoUpdateMode.Prompt;
				}
				return AutoUpdateMode.Nothing;
			}
			// This does not switch the reference mode, so a value set while the mode is not
			// EmbeddedAutoUpdate reads back as Nothing.
			internal set
			{
				// The default case leaves all reload buttons unchecked, which the getter reads as
				// Prompt while in link-and-embed mode.
				switch (value)
				{
					case AutoUpdateMode.Auto:
						_autoReloadRadioButton.Checked = true;
						_promptReloadRadioButton.Checked = false;
						_noReloadRadioButton.Checked = false;
						break;
					case AutoUpdateMode.Prompt:
						_autoReloadRadioButton.Checked = false;
						_promptReloadRadioButton.Checked = true;
						_noReloadRadioButton.Checked = false;
						break;
					case AutoUpdateMode.Nothing:
						_autoReloadRadioButton.Checked = false;
						_promptReloadRadioButton.Checked = false;
						_noReloadRadioButton.Checked = true;
						break;
					default:
						System.Diagnostics.Debug.Fail("Unknown AutoUpdateMode.");
						_autoReloadRadioButton.Checked = false;
						_promptReloadRadioButton.Checked = false;
						_noReloadRadioButton.Checked = false;
						break;
				}
			}
		}

		#endregion ~Properties

		#region IValidateableControl implementation

		/// <summary>
		/// Succeeds only if the path can be opened for reading; the stream is closed at once in
		/// finally. On failure the exception text and the path box are returned to the caller.
		/// </summary>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			System.IO.Stream reader = null;
			try
			{
				reader = AuthFile.OpenRead(_filePathTextBox.Text);
				return true;
			}
			catch (Exception ex)
			{
				stMessage = ex.Message;
				failedControl = _filePathTextBox;
				return false;
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
			}
		}

		#endregion IValidateableControl implementation

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Runs before the download defaults so the group and button states match the designer
			// defaults: Local mode and an empty path.
			UpdateControlStates();

			#region OnlineDownload

			// Without a parent nothing is downloaded and the info label is shown.
			if (_parentGuid == Guid.Empty)
			{
				//no parent
				_cb_activatetransfer.Checked = false;
				_tb_PLCLocation.Text = "";
				_lbInfo.Visible = true;
			}
			else
			{
				// Device parent: download on with an empty location. Application parent: download
				// on with the application's name as location. Any other parent type: download off,
				// empty location, info hidden.
				IMetaObjectStub parentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _parentGuid);
				_cb_activatetransfer.Checked = true;
				_lbInfo.Visible = false;
				if (typeof(IDeviceObject).IsAssignableFrom(parentObject.ObjectType))
				{
					_tb_PLCLocation.Text = "";
				}
				else if (typeof(IApplicationObject).IsAssignableFrom(parentObject.ObjectType))
				{
					_cb_activatetransfer.Checked = true;
					_tb_PLCLocation.Text = parentObject.Name;
				}
				else
				{
					_cb_activatetransfer.Checked = false;
					_tb_PLCLocation.Text = "";
					_lbInfo.Visible = false;
				}
			}
			#endregion OnlineDownload

		}

		#region update control state

		private void UpdateControlStates()
		{
			// The reload group is usable only in link-and-embed mode; the properties button needs
			// a path with non-whitespace text, so "   " leaves it disabled.
			_updateGroupBox.Enabled = _linkAndEmbedRadioButton.Checked;
			_propertiesButton.Enabled = _filePathTextBox.Text.Trim().Length > 0;

			#region online

			// The online group and its label are enabled on every call, whatever the mode.
			_groupBoxOnline.Enabled = true;
			_lb_PLC_Location.Visible = true;
			_toolTipTargetPath.ShowAlways = false;
			#endregion online
		}

		#endregion

		#region Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExternalFileWizardPage));
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._nameLabel = new System.Windows.Forms.Label();
			this._filePathLabel = new System.Windows.Forms.Label();
			this._filePathTextBox = new System.Windows.Forms.TextBox();
			this._browseFilePathButton = new System.Windows.Forms.Button();
			this._propertiesButton = new System.Windows.Forms.Button();
			this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this._linkRadioButton = new System.Windows.Forms.RadioButton();
			this._linkAndEmbedRadioButton = new System.Windows.Forms.RadioButton();
			this._embedRadioButton = new System.Windows.Forms.RadioButton();
			this._modeGroupBox = new System.Windows.Forms.GroupBox();
			this._updateGroupBox = new System.Windows.Forms.GroupBox();
			this._noReloadRadioButton = new System.Windows.Forms.RadioButton();
			this._promptReloadRadioButton = new System.Windows.Forms.RadioButton();
			this._autoReloadRadioButton = new System.Windows.Forms.RadioButton();
			this._groupBoxOnline = new System.Windows.Forms.GroupBox();
			this._lbInfo = new System.Windows.Forms.Label();
			this._cb_activatetransfer = new System.Windows.Forms.CheckBox();
			this._lb_PLC_Location = new System.Windows.Forms.Label();
			this._tb_PLCLocation = new System.Windows.Forms.TextBox();
			this._toolTipTargetPath = new System.Windows.Forms.ToolTip(this.components);
			this._modeGroupBox.SuspendLayout();
			this._updateGroupBox.SuspendLayout();
			this._groupBoxOnline.SuspendLayout();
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
			// _filePathLabel
			// 
			resources.ApplyResources(this._filePathLabel, "_filePathLabel");
			this._filePathLabel.Name = "_filePathLabel";
			// 
			// _filePathTextBox
			// 
			resources.ApplyResources(this._filePathTextBox, "_filePathTextBox");
			this._filePathTextBox.Name = "_filePathTextBox";
			this._filePathTextBox.TextChanged += new System.EventHandler(this.OnFilePathTextBoxTextChanged);
			// 
			// _browseFilePathButton
			// 
			resources.ApplyResources(this._browseFilePathButton, "_browseFilePathButton");
			this._browseFilePathButton.Name = "_browseFilePathButton";
			this._browseFilePathButton.Click += new System.EventHandler(this.OnBrowseFilePathButtonClick);
			// 
			// _propertiesButton
			// 
			resources.ApplyResources(this._propertiesButton, "_propertiesButton");
			this._propertiesButton.Name = "_propertiesButton";
			this._propertiesButton.Click += new System.EventHandler(this.OnPropertiesButtonClick);
			// 
			// _openFileDialog
			// 
			resources.ApplyResources(this._openFileDialog, "_openFileDialog");
			// 
			// _linkRadioButton
			// 
			this._linkRadioButton.Checked = true;
			resources.ApplyResources(this._linkRadioButton, "_linkRadioButton");
			this._linkRadioButton.Name = "_linkRadioButton";
			this._linkRadioButton.TabStop = true;
			this._linkRadioButton.CheckedChanged += new System.EventHandler(this.OnLinkRadioButtonCheckedChanged);
			// 
			// _linkAndEmbedRadioButton
			// 
			resources.ApplyResources(this._linkAndEmbedRadioButton, "_linkAndEmbedRadioButton");
			this._linkAndEmbedRadioButton.Name = "_linkAndEmbedRadioButton";
			this._linkAndEmbedRadioButton.CheckedChanged += new System.EventHandler(this.OnLinkAndEmbedRadioButtonCheckedChanged);
			// 
			// _embedRadioButton
			// 
			resources.ApplyResources(this._embedRadioButton, "_embedRadioButton");
			this._embedRadioButton.Name = "_embedRadioButton";
			this._embedRadioButton.CheckedChanged += new System.EventHandler(this.OnEmbedRadioButtonCheckedChanged);
			// 
			// _modeGroupBox
			// 
			resources.ApplyResources(this._modeGroupBox, "_modeGroupBox");
			this._modeGroupBox.Controls.Add(this._linkAndEmbedRadioButton);
			this._modeGroupBox.Controls.Add(this._embedRadioButton);
			this._modeGroupBox.Controls.Add(this._linkRadioButton);
			this._modeGroupBox.Name = "_modeGroupBox";
			this._modeGroupBox.TabStop = false;
			// 
			// _updateGroupBox
			// 
			resources.ApplyResources(this._updateGroupBox, "_updateGroupBox");
			this._updateGroupBox.Controls.Add(this._noReloadRadioButton);
			this._updateGroupBox.Controls.Add(this._promptReloadRadioButton);
			this._updateGroupBox.Controls.Add(this._autoReloadRadioButton);
			this._updateGroupBox.Name = "_updateGroupBox";
			this._updateGroupBox.TabStop = false;
			// 
			// _noReloadRadioButton
			// 
			resources.ApplyResources(this._noReloadRadioButton, "_noReloadRadioButton");
			this._noReloadRadioButton.Name = "_noReloadRadioButton";
			// 
			// _promptReloadRadioButton
			// 
			this._promptReloadRadioButton.Checked = true;
			resources.ApplyResources(this._promptReloadRadioButton, "_promptReloadRadioButton");
			this._promptReloadRadioButton.Name = "_promptReloadRadioButton";
			this._promptReloadRadioButton.TabStop = true;
			// 
			// _autoReloadRadioButton
			// 
			resources.ApplyResources(this._autoReloadRadioButton, "_autoReloadRadioButton");
			this._autoReloadRadioButton.Name = "_autoReloadRadioButton";
			// 
			// _groupBoxOnline
			// 
			resources.ApplyResources(this._groupBoxOnline, "_groupBoxOnline");
			this._groupBoxOnline.Controls.Add(this._lbInfo);
			this._groupBoxOnline.Controls.Add(this._cb_activatetransfer);
			this._groupBoxOnline.Controls.Add(this._lb_PLC_Location);
			this._groupBoxOnline.Controls.Add(this._tb_PLCLocation);
			this._groupBoxOnline.Name = "_groupBoxOnline";
			this._groupBoxOnline.TabStop = false;
		    this._lbInfo.AutoEllipsis=true;
		    resources.ApplyResources(this._lbInfo, "_lbInfo");
            this._lbInfo.Name = "_lbInfo";
			// 
			// _cb_activatetransfer
			// 
			resources.ApplyResources(this._cb_activatetransfer, "_cb_activatetransfer");
			this._cb_activatetransfer.Name = "_cb_activatetransfer";
			this._cb_activatetransfer.UseVisualStyleBackColor = true;
			// 
			// _lb_PLC_Location
			// 
			resources.ApplyResources(this._lb_PLC_Location, "_lb_PLC_Location");
			this._lb_PLC_Location.Name = "_lb_PLC_Location";
			// 
			// _tb_PLCLocation
			// 
			resources.ApplyResources(this._tb_PLCLocation, "_tb_PLCLocation");
			this._tb_PLCLocation.Name = "_tb_PLCLocation";
			this._toolTipTargetPath.SetToolTip(this._tb_PLCLocation, resources.GetString("_tb_PLCLocation.ToolTip"));
			// 
			// ExternalFileWizardPage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._groupBoxOnline);
			this.Controls.Add(this._modeGroupBox);
			this.Controls.Add(this._propertiesButton);
			this.Controls.Add(this._browseFilePathButton);
			this.Controls.Add(this._filePathTextBox);
			this.Controls.Add(this._filePathLabel);
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			this.Controls.Add(this._updateGroupBox);
			this.Name = "ExternalFileWizardPage";
			this._modeGroupBox.ResumeLayout(false);
			this._updateGroupBox.ResumeLayout(false);
			this._groupBoxOnline.ResumeLayout(false);
			this._groupBoxOnline.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// The name follows the path, e.g. "C:\data\Recipe.csv" gives "Recipe". If the path cannot
		/// be parsed the exception is swallowed, the old name stays, and the control states are
		/// still updated.
		/// </summary>
		private void OnFilePathTextBoxTextChanged(object sender, EventArgs e)
		{
			try
			{
				_nameTextBox.Text = System.IO.Path.GetFileNameWithoutExtension(_filePathTextBox.Text);
			}
			catch
			{
				// ignore invalid characters
			}
			UpdateControlStates();
		}

		/// <summary>
		/// The dialog starts at the current path; if that fails it is shown once more with an empty
		/// file name, and the path changes only when the user confirms.
		/// </summary>
		private void OnBrowseFilePathButtonClick(object sender, EventArgs e)
		{
			try
			{
				_openFileDialog.FileName = _filePathTextBox.Text;
				if (_openFileDialog.ShowDialog(this) == DialogResult.OK)
				{
					_filePathTextBox.Text = _openFileDialog.FileName;
				}
			}
			catch
			{
				_openFileDialog.FileName = string.Empty;
				if (_openFileDialog.ShowDialog(this) == DialogResult.OK)
				{
					_filePathTextBox.Text = _openFileDialog.FileName;
				}
			}
		}

		/// <summary>
		/// The file is opened first so that access errors are shown as an error message instead of
		/// opening the shell properties dialog for an unreadable path.
		/// </summary>
		private void OnPropertiesButtonClick(object sender, EventArgs e)
		{
			System.IO.Stream reader = null;
			try
			{
				reader = AuthFile.OpenRead(_filePathTextBox.Text);
				Shell32.SHObjectProperties(this.Handle, SHOP_FILEPATH, _filePathTextBox.Text, null);
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
			}
		}

		/// <summary>
		/// Switching mode raises CheckedChanged on both the old and the new button, so the state
		/// update runs for each of them.
		/// </summary>
		private void OnLinkRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnLinkAndEmbedRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnEmbedRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		#endregion Designer generated code

		#region controls
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.Label _filePathLabel;
		private System.Windows.Forms.TextBox _filePathTextBox;
		private System.Windows.Forms.Button _browseFilePathButton;
		private System.Windows.Forms.Button _propertiesButton;
		private System.Windows.Forms.OpenFileDialog _openFileDialog;
		private System.Windows.Forms.RadioButton _linkRadioButton;
		private System.Windows.Forms.RadioButton _linkAndEmbedRadioButton;
		private System.Windows.Forms.RadioButton _embedRadioButton;
		private System.Windows.Forms.GroupBox _modeGroupBox;
		private System.Windows.Forms.GroupBox _updateGroupBox;
		private System.Windows.Forms.RadioButton _autoReloadRadioButton;
		private System.Windows.Forms.RadioButton _promptReloadRadioButton;
		private System.Windows.Forms.RadioButton _noReloadRadioButton;
		private System.Windows.Forms.GroupBox _groupBoxOnline;
		private System.Windows.Forms.CheckBox _cb_activatetransfer;
		private System.Windows.Forms.Label _lb_PLC_Location;
		private System.Windows.Forms.TextBox _tb_PLCLocation;
		private System.ComponentModel.IContainer components;
		private readonly Guid _parentGuid;
		private System.Windows.Forms.Label _lbInfo;
		private System.Windows.Forms.ToolTip _toolTipTargetPath;
		private readonly int _projectHandle;
		#endregion controls
        /// <summary>
        /// These read and write the online group directly; OnLoad sets both controls in every
        /// branch, so values assigned before the page loads are replaced.
        /// </summary>
        internal bool DownloadEnabled
        {
            get { return _cb_activatetransfer.Checked;}
            set { _cb_activatetransfer.Checked = value;}
        }
        internal string DefinedTargetPath
        {
            get { return _tb_PLCLocation.Text; }
            set { _tb_PLCLocation.Text = value; }
        }
    }
}
