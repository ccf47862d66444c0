/*
 * Shows and edits how an external file object holds its file: linked only, linked and embedded, or
 * embedded and frozen, along with its reload mode and its download settings. The host calls
 * Initialize with an editor first, and every read and write then goes through that editor. Reload
 * copies the object's file reference and optional configuration into the controls while
 * _bDuringReload is set, so the handlers fired by those assignments neither refresh states nor
 * mark the object dirty. User edits go through HandleContentChanged to SetDirty, and Save writes
 * the control states back to the object to modify when committing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using System.Text;
using System.Security.Cryptography;
namespace PELTELOR.ElreVia.ExternalFileObject
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_external_file.htm")]
    [AssociatedOnlineHelpTopic("core.frame.overview.chm::/external_file.htm")]
    public partial class ExternalFileProperties : System.Windows.Forms.UserControl, IPropertiesEditorView, IEditor
    {
		#region Members

		/// <summary>
		/// Host editor passed to Initialize; it is null until then, so every member that delegates
		/// to it needs Initialize to have run first.
		/// </summary>
		private IEditor _editor;
        /// <summary>
        /// True only while Reload fills the controls; HandleContentChanged checks it so that
        /// programmatic changes are not taken as user edits.
        /// </summary>
        private bool _bDuringReload;
        /// <summary>
        /// Absolute path of the linked file, set by Reload only when the reference is not frozen;
        /// the properties button opens this path.
        /// </summary>
        private string _stAbsolutePath;

		#endregion
         #region Properties

        /// <summary>
        /// Returns the control itself as the view the host embeds.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        #endregion

        #region constructor / dispose

        /// <summary>Creates a new ExternalFileProperties control.</summary>
		public ExternalFileProperties()
		{
			InitializeComponent();
		}

        /// <summary>Cleans up.</summary>
		/// <param name="disposing">true if managed objects should be disposed; otherwise false.</param>
		protected override void Dispose( bool disposing )
		{
			// Designer components, including the tooltip, are disposed only on an explicit
			// dispose, not from a finalizer.
			if( disposing && (components != null) ) {
                components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion
 
        #region UI

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Sets the initial enabled states from the designer defaults (link checked, so the
            // reload group is disabled) or from what Reload has already set.
            UpdateControlStates();
        }

        /// <summary>
        /// The reload mode is saved only for link-and-embed (Save forces Nothing for the other
        /// modes), so its group is editable only then. This runs on load, after each user
        /// change and at the end of Reload.
        /// </summary>
        private void UpdateControlStates()
        {
            _updateGroupBox.Enabled = _linkAndEmbedRadioButton.Checked ? true : false;

            // The online group and its location label are enabled and shown in every mode.
            _groupBoxOnline.Enabled = true;

            _lb_PLC_Location.Visible = true;

            _toolTipTargetPath.ShowAlways = false;


        }
        
        /// <summary>
        /// Called only from HandleContentChanged, so never while Reload is running.
        /// </summary>
        private void SetDirty()
        {
            // First get a safe-to-modify object.
            // Do not modify the object to be read by the first call to Reload()!
            IMetaObject objectToModify = _editor.GetObjectToModify();
        }

        #endregion

        #region IPropertiesEditorView

        /// <summary>
        /// Must run before any other member that uses the editor; a null editor throws
        /// ArgumentNullException here rather than failing later.
        /// </summary>
        public void Initialize(IEditor editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            _editor = editor;
        }

        /// <summary>
        /// Read-only view of the object; both Reload and Save start from it.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            return _editor.GetObjectToRead();
        }

        public Guid ObjectGuid
        {
            get { return _editor.ObjectGuid; }
        }

        /// <summary>
        /// The try/finally clears _bDuringReload even if a cast or a helper throws, so later user
        /// edits are still recorded.
        /// </summary>
        public void Reload()
        {
            try {
                _bDuringReload = true;

                IMetaObject mo = GetObjectToRead();
                ExternalFilePropertyHelper.DebugAssert(mo != null);
                IExternalFileObject oExternalFileObject = (IExternalFileObject) mo.Object;
                ExternalFilePropertyHelper.DebugAssert(oExternalFileObject != null);
                ExternalFilePropertyHelper.DebugAssert(oExternalFileObject.FileReference != null);

                // Maps the two flags to one mode: embedded and frozen gives embed, embedded alone
                // gives link and embed, and not embedded gives link whatever the frozen flag is.
                if (oExternalFileObject.FileReference.Embedded) {
                    if (oExternalFileObject.FileReference.Frozen) {
                        _embedRadioButton.Checked = true;
                    } else {
                        _linkAndEmbedRadioButton.Checked = true;
                    }
                } else {
                    _linkRadioButton.Checked = true;
                }

                // Any mode other than Auto or Prompt, including Nothing, selects the no-reload
                // button.
                switch (oExternalFileObject.FileReference.AutoUpdateMode) {
                    case AutoUpdateMode.Auto:
                        _autoReloadRadioButton.Checked = true;
                        break;
                    case AutoUpdateMode.Prompt:
                        _promptReloadRadioButton.Checked = true;
                        break;
                    default:
                        _noReloadRadioButton.Checked = true;
                        break;
                }

                // A frozen reference has no link to show, so the linked group is disabled and its
                // fields keep their previous text.
                if (oExternalFileObject.FileReference.Frozen) {
                    _linkedFileGroupBox.Enabled = false;
                } else {
                    string relativePath = oExternalFileObject.FileReference.RelativePath;
                    string stAbsolutePath = oExternalFileObject.FileReference.GetAbsolutePath(true);
                    _stAbsolutePath = stAbsolutePath;

                    // A null relative or absolute path leaves the matching text boxes unchanged;
                    // without an absolute path the properties button is also disabled.
                    if (relativePath != null) {
                        _linkNameTextBox.Text = ExternalFilePropertyHelper.GetPathFileName(relativePath);
                    }

                    if (stAbsolutePath != null) {
                        _linkLocationTextBox.Text = ExternalFilePropertyHelper.GetPathDirectoryName(stAbsolutePath);
                        // Size and date come from the file on disk; if it cannot be read, the
                        // helper shows the exception message in angle brackets instead.
                        _linkSizeTextBox.Text = ExternalFilePropertyHelper.GetFileSizeText(stAbsolutePath);
                        _linkChangedTextBox.Text = ExternalFilePropertyHelper.GetFileChangedText(stAbsolutePath);
                    } else {
                        _linkPropertiesButton.Enabled = false;
                    }
                }

                if (oExternalFileObject.FileReference.Embedded) {
                    Reload_HandleEmbedded(oExternalFileObject);
                } else {
                    _embeddedFileGroupBox.Enabled = false;
                }
                // Runs after the mode buttons are set, with UpdateControlStates last, so the
                // reload group matches the mode just chosen.
                Reload_HandleExternalFileObject4(mo, oExternalFileObject);
                UpdateControlStates();
            } finally {
                _bDuringReload = false;
            }
        }


        /// <summary>
        /// Fills the embedded group from the stored bytes; null data counts as 0 bytes.
        /// </summary>
        private void Reload_HandleEmbedded(IExternalFileObject efo)
        {
            byte[] bEmbedded = efo.FileReference.GetPhysicalData();
            _embeddedSizeTextBox.Text = ExternalFilePropertyHelper.GetFileSizeText(bEmbedded != null ? bEmbedded.Length : 0);
            _embeddedChangedTextBox.Text = ExternalFilePropertyHelper.GetFileChangedText(efo.FileReference.LastModification);

            // For a frozen reference the difference label and the update box keep their previous
            // state.
            if (efo.FileReference.Frozen == false) {
                string differenceText;
                bool enableCheckBox;

                // When NeedUpdate reports a difference, the update box is enabled so that Save can
                // call Update; otherwise it is disabled.
                if (efo.FileReference.NeedUpdate()) {
                    differenceText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LinkEmbedDifferent");
                    enableCheckBox = true;
                } else {
                    differenceText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LinkEmbedEqual");
                    enableCheckBox = false;
                }
                
                _differenceLabel.Text = differenceText;
                _updateCheckBox.Enabled = enableCheckBox;
            }
        }

        private void Reload_HandleExternalFileObject4(IMetaObject mo, IExternalFileObject efo)
        {
            // Root means the object has no parent inside a project; a ProjectHandle of -1 is not
            // counted as root.
            bool bIsRoot = (mo.ParentObjectGuid == Guid.Empty && mo.ProjectHandle != -1);
            IExternalFileObject4 efo4 = efo as IExternalFileObject4;
            // Objects without IExternalFileObject4 leave the online fields and the info label as
            // they were.
            if (efo4 == null) {
                return;
            }
            if (efo4.ExternalFileConfiguration != null) {
                _tb_PLCLocation.Text = efo4.ExternalFileConfiguration.DefinedTargetPath;
                _cb_activatetransfer.Checked = efo4.ExternalFileConfiguration.Download;
            } else {
                // With no stored configuration, a root object shows an empty path with download
                // off, and a child takes defaults from its parent's type. If the parent type has
                // no defaults, the fields stay unchanged. Example: under an application named App
                // the path shows App and download is checked.
                if (bIsRoot) {
                    _tb_PLCLocation.Text = "";
                    _cb_activatetransfer.Checked = false;
                } else {
                    string defaultText;
                    bool defaultChecked;
                    if (ExternalFilePropertyHelper.GetDefaultsForParent(mo, out defaultText, out defaultChecked)) {
                        _tb_PLCLocation.Text = defaultText;
                        _cb_activatetransfer.Checked = defaultChecked;
                    }
                }
            }

            // The info label is shown only for root objects.
            if (bIsRoot) {
            _lbInfo.Visible = true;
            } else {
            _lbInfo.Visible = false;
            }
        }
        #endregion

        #region IPropertiesEditorView Members

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }

        public int ProjectHandle
        {
            get { return _editor.ProjectHandle; }
        }

        /// <summary>
        /// Writes the controls back only when committing and when the object read is marked to
        /// modify; otherwise it returns without changes.
        /// </summary>
        public void Save(bool bCommit)
        {
            IMetaObject mo = GetObjectToRead();
            ExternalFilePropertyHelper.DebugAssert(mo != null);
            bool toModify = mo.IsToModify;
            if (!bCommit || !toModify)
                return;

            //bCommit == true and objectIsToModify == true
            IMetaObject moNew = GetObjectToModify();
            if (moNew != null) {
                IExternalFileObject efo = (IExternalFileObject)moNew.Object;
                ExternalFilePropertyHelper.DebugAssert(efo != null);
                ExternalFilePropertyHelper.DebugAssert(efo.FileReference != null);
                // Update runs before the mode is written, so it acts on the reference while it
                // still has its old mode.
                if (_updateCheckBox.Checked) {
                    efo.FileReference.Update();
                }
                // Only link-and-embed keeps the chosen reload mode; link and embed both store
                // Nothing, and embed also freezes the reference after setting Embedded.
                if (_linkRadioButton.Checked) {
                    efo.FileReference.Embedded = false;
                    efo.FileReference.AutoUpdateMode = AutoUpdateMode.Nothing;
                } else if (_linkAndEmbedRadioButton.Checked) {
                    efo.FileReference.Embedded = true;
                    if (_autoReloadRadioButton.Checked) {
                        efo.FileReference.AutoUpdateMode = AutoUpdateMode.Auto;
                    } else if (_promptReloadRadioButton.Checked) {
                        efo.FileReference.AutoUpdateMode = AutoUpdateMode.Prompt;
                    } else if (_noReloadRadioButton.Checked) {
                        efo.FileReference.AutoUpdateMode = AutoUpdateMode.Nothing;
                    } else {
                        ExternalFilePropertyHelper.DebugFail("Unknown AutoUpdateMode.");
                    }
                } else if (_embedRadioButton.Checked) {
                    efo.FileReference.Embedded = true;
                    efo.FileReference.Freeze();
                    efo.FileReference.AutoUpdateMode = AutoUpdateMode.Nothing;
                }
                // Runs on every committed save, whatever the mode.
                DoSaveExternalFileObject4(efo);
            }
        }

        /// <summary>
        /// Creates a configuration if none exists, so after a committed save an
        /// IExternalFileObject4 always holds the current download box and target path text.
        /// </summary>
        private void DoSaveExternalFileObject4(IExternalFileObject efo)
        {
            IExternalFileObject4 efo4 = efo as IExternalFileObject4;
            if (efo4 != null) {
                if (efo4.ExternalFileConfiguration == null) {
                    efo4.ExternalFileConfiguration = ExternalFileObjectFactory.CreateNewFileConfig();
                }
                efo4.ExternalFileConfiguration.Download = _cb_activatetransfer.Checked;
                efo4.ExternalFileConfiguration.DefinedTargetPath = _tb_PLCLocation.Text;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Opening the file first makes a missing or unreadable path throw, which is reported as an
        /// error message instead of showing the shell properties dialog; the stream is closed in
        /// finally either way.
        /// </summary>
        private void OnLinkPropertiesButtonClick(object sender, EventArgs e)
        {
            Stream s = null;
            try {
                s = AuthFile.OpenRead(_stAbsolutePath);
                Shell32.SHObjectProperties(this.Handle, Shell32.SHOP.SHOP_FILEPATH, _stAbsolutePath, null);
            } catch (Exception ex) {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            } finally {
                if (s != null) {
                    s.Close();
                }
            }
        }

        /// <summary>
        /// Each handler from here to HandleContentChanged only forwards to it.
        /// </summary>
        private void OnLinkRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            HandleContentChanged();
        }

        private void OnLinkAndEmbedRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            HandleContentChanged();
        }

        private void OnEmbedRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            HandleContentChanged();
        }

        private void OnAutoReloadRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            HandleContentChanged();
        }
        
        private void OnPromptReloadRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            HandleContentChanged();
        }

        private void OnNoReloadRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            HandleContentChanged();
        }

        private void OnUpdateCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            HandleContentChanged();
        }

        private void OnDownloadCheckedChanged(object sender, EventArgs e)
        {
            HandleContentChanged();
        }

        private void OnTargetPathLocationTextChanged(object sender, EventArgs e)
        {
            HandleContentChanged();
        }

        /// <summary>
        /// Ignores changes made by Reload; otherwise it refreshes the enabled states first and then
        /// marks the object dirty.
        /// </summary>
        private void HandleContentChanged()
        {
            if (!_bDuringReload) {
                UpdateControlStates();
                SetDirty();
            }
        }
        #endregion

        #region IEditor Members


        /// <summary>
        /// Delegates to the editor; Save gets the object it writes through this.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            return _editor.GetObjectToModify();
        }
		#endregion

	}

    partial class ExternalFileProperties
	{
        /// <summary>
        /// Controls built by InitializeComponent; Reload and Save read and write their Checked and
        /// Text values.
        /// </summary>
        private System.Windows.Forms.GroupBox     _modeGroupBox;
        private System.Windows.Forms.RadioButton  _linkAndEmbedRadioButton;
        private System.Windows.Forms.RadioButton  _embedRadioButton;
        private System.Windows.Forms.RadioButton  _linkRadioButton;
        private System.Windows.Forms.GroupBox     _updateGroupBox;
        private System.Windows.Forms.RadioButton  _noReloadRadioButton;
        private System.Windows.Forms.RadioButton  _promptReloadRadioButton;
        private System.Windows.Forms.RadioButton  _autoReloadRadioButton;
        private System.Windows.Forms.GroupBox     _linkedFileGroupBox;
        private System.Windows.Forms.Label        _linkLocationLabel;
        private System.Windows.Forms.TextBox      _linkLocationTextBox;
        private System.Windows.Forms.Label        _linkSizeLabel;
        private System.Windows.Forms.TextBox      _linkSizeTextBox;
        private System.Windows.Forms.Label        _linkChangedLabel;
        private System.Windows.Forms.TextBox      _linkChangedTextBox;
        private System.Windows.Forms.Button       _linkPropertiesButton;
        private System.Windows.Forms.GroupBox     _embeddedFileGroupBox;
        private System.Windows.Forms.TextBox      _embeddedChangedTextBox;
        private System.Windows.Forms.Label        _embeddedChangedLabel;
        private System.Windows.Forms.TextBox      _embeddedSizeTextBox;
        private System.Windows.Forms.Label        _embeddedSizeLabel;
        private System.Windows.Forms.Label        _differenceLabel;
        private System.Windows.Forms.Label        _linkNameLabel;
        private System.Windows.Forms.TextBox      _linkNameTextBox;
        private System.Windows.Forms.CheckBox     _updateCheckBox;
        private System.Windows.Forms.GroupBox _groupBoxOnline;
        private System.Windows.Forms.Label _lbInfo;
        private System.Windows.Forms.CheckBox _cb_activatetransfer;
        private System.Windows.Forms.Label _lb_PLC_Location;
        private System.Windows.Forms.TextBox _tb_PLCLocation;
        private System.Windows.Forms.ToolTip _toolTipTargetPath;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code
		/// <summary>
		/// Builds the controls with link and prompt reload checked by default and wires the
		/// CheckedChanged, TextChanged and Click handlers, so Reload's assignments fire those
		/// handlers too.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExternalFileProperties));
            this._modeGroupBox = new System.Windows.Forms.GroupBox();
            this._linkAndEmbedRadioButton = new System.Windows.Forms.RadioButton();
            this._embedRadioButton = new System.Windows.Forms.RadioButton();
            this._linkRadioButton = new System.Windows.Forms.RadioButton();
            this._updateGroupBox = new System.Windows.Forms.GroupBox();
            this._noReloadRadioButton = new System.Windows.Forms.RadioButton();
            this._promptReloadRadioButton = new System.Windows.Forms.RadioButton();
            this._autoReloadRadioButton = new System.Windows.Forms.RadioButton();
            this._linkedFileGroupBox = new System.Windows.Forms.GroupBox();
            this._linkNameTextBox = new System.Windows.Forms.TextBox();
            this._linkNameLabel = new System.Windows.Forms.Label();
            this._linkChangedTextBox = new System.Windows.Forms.TextBox();
            this._linkChangedLabel = new System.Windows.Forms.Label();
            this._linkSizeTextBox = new System.Windows.Forms.TextBox();
            this._linkSizeLabel = new System.Windows.Forms.Label();
            this._linkLocationTextBox = new System.Windows.Forms.TextBox();
            this._linkLocationLabel = new System.Windows.Forms.Label();
            this._linkPropertiesButton = new System.Windows.Forms.Button();
            this._embeddedFileGroupBox = new System.Windows.Forms.GroupBox();
            this._updateCheckBox = new System.Windows.Forms.CheckBox();
            this._differenceLabel = new System.Windows.Forms.Label();
            this._embeddedChangedTextBox = new System.Windows.Forms.TextBox();
            this._embeddedChangedLabel = new System.Windows.Forms.Label();
            this._embeddedSizeTextBox = new System.Windows.Forms.TextBox();
            this._embeddedSizeLabel = new System.Windows.Forms.Label();
            this._groupBoxOnline = new System.Windows.Forms.GroupBox();
            this._lbInfo = new System.Windows.Forms.Label();
            this._cb_activatetransfer = new System.Windows.Forms.CheckBox();
            this._lb_PLC_Location = new System.Windows.Forms.Label();
            this._tb_PLCLocation = new System.Windows.Forms.TextBox();
            this._toolTipTargetPath = new System.Windows.Forms.ToolTip(this.components);
            this._modeGroupBox.SuspendLayout();
            this._updateGroupBox.SuspendLayout();
            this._linkedFileGroupBox.SuspendLayout();
            this._embeddedFileGroupBox.SuspendLayout();
            this._groupBoxOnline.SuspendLayout();
            this.SuspendLayout();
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
            // _linkRadioButton
            // 
            resources.ApplyResources(this._linkRadioButton, "_linkRadioButton");
            this._linkRadioButton.Checked = true;
            this._linkRadioButton.Name = "_linkRadioButton";
            this._linkRadioButton.TabStop = true;
            this._linkRadioButton.CheckedChanged += new System.EventHandler(this.OnLinkRadioButtonCheckedChanged);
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
            this._noReloadRadioButton.CheckedChanged += new System.EventHandler(this.OnNoReloadRadioButtonCheckedChanged);
            // 
            // _promptReloadRadioButton
            // 
            resources.ApplyResources(this._promptReloadRadioButton, "_promptReloadRadioButton");
            this._promptReloadRadioButton.Checked = true;
            this._promptReloadRadioButton.Name = "_promptReloadRadioButton";
            this._promptReloadRadioButton.TabStop = true;
            this._promptReloadRadioButton.CheckedChanged += new System.EventHandler(this.OnPromptReloadRadioButtonCheckedChanged);
            // 
            // _autoReloadRadioButton
            // 
            resources.ApplyResources(this._autoReloadRadioButton, "_autoReloadRadioButton");
            this._autoReloadRadioButton.Name = "_autoReloadRadioButton";
            this._autoReloadRadioButton.CheckedChanged += new System.EventHandler(this.OnAutoReloadRadioButtonCheckedChanged);
            // 
            // _linkedFileGroupBox
            // 
            resources.ApplyResources(this._linkedFileGroupBox, "_linkedFileGroupBox");
            this._linkedFileGroupBox.Controls.Add(this._linkNameTextBox);
            this._linkedFileGroupBox.Controls.Add(this._linkNameLabel);
            this._linkedFileGroupBox.Controls.Add(this._linkChangedTextBox);
            this._linkedFileGroupBox.Controls.Add(this._linkChangedLabel);
            this._linkedFileGroupBox.Controls.Add(this._linkSizeTextBox);
            this._linkedFileGroupBox.Controls.Add(this._linkSizeLabel);
            this._linkedFileGroupBox.Controls.Add(this._linkLocationTextBox);
            this._linkedFileGroupBox.Controls.Add(this._linkLocationLabel);
            this._linkedFileGroupBox.Controls.Add(this._linkPropertiesButton);
            this._linkedFileGroupBox.Name = "_linkedFileGroupBox";
            this._linkedFileGroupBox.TabStop = false;
            // 
            // _linkNameTextBox
            // 
            this._linkNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._linkNameTextBox, "_linkNameTextBox");
            this._linkNameTextBox.Name = "_linkNameTextBox";
            this._linkNameTextBox.ReadOnly = true;
            // 
            // _linkNameLabel
            // 
            resources.ApplyResources(this._linkNameLabel, "_linkNameLabel");
            this._linkNameLabel.Name = "_linkNameLabel";
            // 
            // _linkChangedTextBox
            // 
            this._linkChangedTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._linkChangedTextBox, "_linkChangedTextBox");
            this._linkChangedTextBox.Name = "_linkChangedTextBox";
            this._linkChangedTextBox.ReadOnly = true;
            // 
            // _linkChangedLabel
            // 
            resources.ApplyResources(this._linkChangedLabel, "_linkChangedLabel");
            this._linkChangedLabel.Name = "_linkChangedLabel";
            // 
            // _linkSizeTextBox
            // 
            this._linkSizeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._linkSizeTextBox, "_linkSizeTextBox");
            this._linkSizeTextBox.Name = "_linkSizeTextBox";
            this._linkSizeTextBox.ReadOnly = true;
            // 
            // _linkSizeLabel
            // 
            resources.ApplyResources(this._linkSizeLabel, "_linkSizeLabel");
            this._linkSizeLabel.Name = "_linkSizeLabel";
            // 
            // _linkLocationTextBox
            // 
            this._linkLocationTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._linkLocationTextBox, "_linkLocationTextBox");
            this._linkLocationTextBox.Name = "_linkLocationTextBox";
            this._linkLocationTextBox.ReadOnly = true;
            // 
            // _linkLocationLabel
            // 
            resources.ApplyResources(this._linkLocationLabel, "_linkLocationLabel");
            this._linkLocationLabel.Name = "_linkLocationLabel";
            // 
            // _linkPropertiesButton
            // 
            resources.ApplyResources(this._linkPropertiesButton, "_linkPropertiesButton");
            this._linkPropertiesButton.Name = "_linkPropertiesButton";
            this._linkPropertiesButton.Click += new System.EventHandler(this.OnLinkPropertiesButtonClick);
            // 
            // _embeddedFileGroupBox
            // 
            resources.ApplyResources(this._embeddedFileGroupBox, "_embeddedFileGroupBox");
            this._embeddedFileGroupBox.Controls.Add(this._updateCheckBox);
            this._embeddedFileGroupBox.Controls.Add(this._differenceLabel);
            this._embeddedFileGroupBox.Controls.Add(this._embeddedChangedTextBox);
            this._embeddedFileGroupBox.Controls.Add(this._embeddedChangedLabel);
            this._embeddedFileGroupBox.Controls.Add(this._embeddedSizeTextBox);
            this._embeddedFileGroupBox.Controls.Add(this._embeddedSizeLabel);
            this._embeddedFileGroupBox.Name = "_embeddedFileGroupBox";
            this._embeddedFileGroupBox.TabStop = false;
            // 
            // _updateCheckBox
            // 
            resources.ApplyResources(this._updateCheckBox, "_updateCheckBox");
            this._updateCheckBox.Name = "_updateCheckBox";
            this._updateCheckBox.CheckedChanged += new System.EventHandler(this.OnUpdateCheckBoxCheckedChanged);
            // 
            // _differenceLabel
            // 
            resources.ApplyResources(this._differenceLabel, "_differenceLabel");
            this._differenceLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this._differenceLabel.Name = "_differenceLabel";
            // 
            // _embeddedChangedTextBox
            // 
            this._embeddedChangedTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._embeddedChangedTextBox, "_embeddedChangedTextBox");
            this._embeddedChangedTextBox.Name = "_embeddedChangedTextBox";
            this._embeddedChangedTextBox.ReadOnly = true;
            // 
            // _embeddedChangedLabel
            // 
            resources.ApplyResources(this._embeddedChangedLabel, "_embeddedChangedLabel");
            this._embeddedChangedLabel.Name = "_embeddedChangedLabel";
            // 
            // _embeddedSizeTextBox
            // 
            this._embeddedSizeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._embeddedSizeTextBox, "_embeddedSizeTextBox");
            this._embeddedSizeTextBox.Name = "_embeddedSizeTextBox";
            this._embeddedSizeTextBox.ReadOnly = true;
            // 
            // _embeddedSizeLabel
            // 
            resources.ApplyResources(this._embeddedSizeLabel, "_embeddedSizeLabel");
            this._embeddedSizeLabel.Name = "_embeddedSizeLabel";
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
            // 
            // _lbInfo
            // 
            this._lbInfo.AutoEllipsis = true;
            resources.ApplyResources(this._lbInfo, "_lbInfo");
            this._lbInfo.Name = "_lbInfo";
            // 
            // _cb_activatetransfer
            // 
            resources.ApplyResources(this._cb_activatetransfer, "_cb_activatetransfer");
            this._cb_activatetransfer.Name = "_cb_activatetransfer";
            this._cb_activatetransfer.UseVisualStyleBackColor = true;
            this._cb_activatetransfer.CheckedChanged += new System.EventHandler(this.OnDownloadCheckedChanged);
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
            this._tb_PLCLocation.TextChanged += new System.EventHandler(this.OnTargetPathLocationTextChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._groupBoxOnline);
            this.Controls.Add(this._linkedFileGroupBox);
            this.Controls.Add(this._modeGroupBox);
            this.Controls.Add(this._updateGroupBox);
            this.Controls.Add(this._embeddedFileGroupBox);
            this.Name = "ExternalFileProperties";
            this._modeGroupBox.ResumeLayout(false);
            this._modeGroupBox.PerformLayout();
            this._updateGroupBox.ResumeLayout(false);
            this._updateGroupBox.PerformLayout();
            this._linkedFileGroupBox.ResumeLayout(false);
            this._linkedFileGroupBox.PerformLayout();
            this._embeddedFileGroupBox.ResumeLayout(false);
            this._embeddedFileGroupBox.PerformLayout();
            this._groupBoxOnline.ResumeLayout(false);
            this._groupBoxOnline.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
    }
}
