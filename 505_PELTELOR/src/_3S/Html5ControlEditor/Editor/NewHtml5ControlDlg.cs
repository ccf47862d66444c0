/*
 * Dialog that collects a display name and a target folder for a new HTML5 control. Recent folders
 * fill the location list, with the Personal folder as the fallback, and UpdateControlStates runs
 * on every name or location change. That method proposes a free default name until the user types
 * their own, shows errors for empty fields, and enables OK only for an existing folder whose
 * target file does not exist yet. OK additionally requires that the folder be empty, and then
 * records the folder as recent. Callers read Path, ElementWrapperPath, DisplayName and
 * InternalName after the dialog closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.ElreVia.VisualToolsUtilities;
using _3S.Html5ControlEditor.Properties;

namespace _3S.Html5ControlEditor.Editor
{
    public class NewHtml5ControlDlg : Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button _ok;
        private System.Windows.Forms.Button _cancel;
        private System.Windows.Forms.ComboBox _location;
        private System.Windows.Forms.Button _selectLocation;
        private System.Windows.Forms.TextBox _name;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label _divider;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.FolderBrowserDialog _folderBrowser;

        /// <summary>
        /// Set once the name differs from DefaultFileName. From then on, UpdateControlStates stops
        /// overwriting the user's text.
        /// </summary>
        private bool _manuallyModified;

        public NewHtml5ControlDlg()
        {
            this.InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Correct window size as Windows has scaled it already at this point
            var aScalingFactors = ScalingMeasuringForm.ScalingFactors;
            // Example: with scaling factors of 1.5, the maximum size becomes 1990 by 396, because
            // 1327×1.5 = 1990.5 truncates to 1990 and 264×1.5 = 396.
            this.MaximumSize = new System.Drawing.Size((int)(1327f * aScalingFactors.Width), (int)(264f * aScalingFactors.Height));
        }

        public string Path
        {
            get
            {
                // Example: the name "My Control-1" gives InternalName "MyControl1" and the file
                // "MyControl1.html5control.xml" in the chosen folder. InternalName contains no
                // dot, so GetFileNameWithoutExtension leaves it unchanged.
                string stFilenameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(InternalName);
                string stFileExtension = ".html5control.xml";
                string stFilename = stFilenameWithoutExtension + stFileExtension;

                return System.IO.Path.Combine(_location.Text, stFilename);
            }
        }
        /// <summary>
        /// Return the Path of the ElementWrapper
        /// </summary>
        public string ElementWrapperPath
        {
            get
            {
                return System.IO.Path.Combine(_location.Text, "ElementWrapper.js");
            }
        }

        public string DisplayName
        {
            get
            {
                return _name.Text;
            }
        }

        public string InternalName
        {
            get
            {
                //remove invalid signs => internal name is internal used and is no user text
                string stValidInternalName = Regex.Replace(DisplayName, @"[^a-zA-Z0-9_]+", "", RegexOptions.Compiled);
                return stValidInternalName;
            }
        }

        private void NewHtml5ControlDlg_Load(object sender, EventArgs e)
        {
            foreach (string stRecentFolder in OptionsHelper.Instance.RecentNewHtml5ControlFolders)
            {
                _location.Items.Add(stRecentFolder);
            }

            // Ensures the list always has an item, so that SelectedIndex 0 is valid. Selecting
            // that item also raises SelectedIndexChanged.
            if (_location.Items.Count == 0)
            {
                _location.Items.Add(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            }

            _location.SelectedIndex = 0;

            UpdateControlStates();
        }

        private void _location_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _location_TextUpdate(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _name_TextChanged(object sender, EventArgs e)
        {
            if (_name.Text != this.DefaultFileName)
            {
                _manuallyModified = true;
            }

            UpdateControlStates();
        }

        private void _selectLocation_Click(object sender, EventArgs e)
        {
            _folderBrowser.SelectedPath = _location.Text;
            if (_folderBrowser.ShowDialog(this) == DialogResult.OK)
            {
                _location.Text = _folderBrowser.SelectedPath;
                UpdateControlStates();
            }
        }

        /// <summary>
        /// Setting DialogResult to None cancels the OK result that the button assigns, so the
        /// dialog stays open after an error. Both checks run against the folder at the moment of
        /// the click, not when the button was enabled.
        /// </summary>
        private void _ok_Click(object sender, EventArgs e)
        {
            if (!Directory.Exists(_location.Text))
            {
                PELTELOR.ElreVia.Core.SystemInstances.MessageService.Error(Resources.LocationNotExisting, "Directory does not exist");
                this.DialogResult = DialogResult.None;
                return;
            }

            if (Directory.EnumerateFileSystemEntries(_location.Text).Any())
            {
                PELTELOR.ElreVia.Core.SystemInstances.MessageService.Error(Resources.DirectoryNotEmpty, "Directory is not empty");
                this.DialogResult = DialogResult.None;
                return;
            }

            OptionsHelper.Instance.AddNewRecentStylesFolder(_location.Text);
        }

        private void UpdateControlStates()
        {
            if (!_manuallyModified)
            {
                // Writing the default raises TextChanged, which re-enters this method. Because the
                // text then equals DefaultFileName, the flag stays false.
                _name.Text = this.DefaultFileName;
            }

            //get text of location
            string stName = _name.Text.Trim();
            string stLocation = _location.Text.Trim();

            //Test File name (enable/disable ok)
            string stNameError = null;
            if (stName == string.Empty)
            {
                stNameError = Resources.NoFileNameSpecified;
            }

            //Test location (enable/disable ok)
            string stLocationError = null;
            if (stLocation == string.Empty)
            {
                stLocationError = Resources.LocationNotSpecified;
            }

            // Include name check
            _ok.Enabled = stLocation != string.Empty && Directory.Exists(stLocation) && stName != string.Empty &&
                !AuthFile.Exists(this.Path);

            _errorProvider.SetError(_name, stNameError);
            _errorProvider.SetError(_location, stLocationError);
        }

        /// <summary>
        /// With base name B, the loop tries "B.html5control.xml", then "B1.html5control.xml",
        /// "B2…", until AuthFile.Exists reports false for that name in the current location. The
        /// two GetFileNameWithoutExtension calls strip ".xml" and ".html5control", which gives "B",
        /// "B1", and so on. Any exception, such as one caused by invalid location text, produces an
        /// empty name, which UpdateControlStates then reports as a missing file name.
        /// </summary>
        private string DefaultFileName
        {
            get
            {
                try
                {
                    var i = 0;
                    string fullName;

                    do
                    {
                        fullName = string.Format("{0}{1}.{2}", System.IO.Path.GetFileNameWithoutExtension(Resources.Untitled), (i == 0) ? string.Empty : i.ToString(), "html5control.xml");
                        i++;
                    } while (AuthFile.Exists(System.IO.Path.Combine(_location.Text, fullName)));

                    return System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileNameWithoutExtension(fullName));
                }
                catch
                {
                }

                return string.Empty;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies their localized layout from resources, and wires the event
        /// handlers. The OK and Cancel buttons carry the dialog results and are also the accept and
        /// cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(global::_3S.Html5ControlEditor.Editor.NewHtml5ControlDlg));
            this._ok = new System.Windows.Forms.Button();
            this._cancel = new System.Windows.Forms.Button();
            this._location = new System.Windows.Forms.ComboBox();
            this._selectLocation = new System.Windows.Forms.Button();
            this._name = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._divider = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)this._errorProvider).BeginInit();
            this.SuspendLayout();
            // 
            // _ok
            // 
            resources.ApplyResources(this._ok, "_ok");
            this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._ok.Name = "_ok";
            this._ok.UseVisualStyleBackColor = true;
            this._ok.Click += new System.EventHandler(this._ok_Click);
            // 
            // _cancel
            // 
            resources.ApplyResources(this._cancel, "_cancel");
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Name = "_cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // _location
            // 
            resources.ApplyResources(this._location, "_location");
            this._location.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._location.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._location.FormattingEnabled = true;
            this._errorProvider.SetIconAlignment(this._location, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_location.IconAlignment"))));
            this._location.Name = "_location";
            this._location.SelectedIndexChanged += new System.EventHandler(this._location_SelectedIndexChanged);
            this._location.TextUpdate += new System.EventHandler(this._location_TextUpdate);
            // 
            // _selectLocation
            // 
            resources.ApplyResources(this._selectLocation, "_selectLocation");
            this._selectLocation.Name = "_selectLocation";
            this._selectLocation.UseVisualStyleBackColor = true;
            this._selectLocation.Click += new System.EventHandler(this._selectLocation_Click);
            // 
            // _name
            // 
            resources.ApplyResources(this._name, "_name");
            this._errorProvider.SetIconAlignment(this._name, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_name.IconAlignment"))));
            this._name.Name = "_name";
            this._name.TextChanged += new System.EventHandler(this._name_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Name = "_divider";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _folderBrowser
            // 
            resources.ApplyResources(this._folderBrowser, "_folderBrowser");
            // 
            // NewHtml5ControlDlg
            // 
            this.AcceptButton = this._ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancel;
            this.Controls.Add(this._divider);
            this.Controls.Add(this._location);
            this.Controls.Add(this._selectLocation);
            this.Controls.Add(this._name);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._cancel);
            this.Controls.Add(this._ok);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewHtml5ControlDlg";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.NewHtml5ControlDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
