/*
 * Dialog that collects what is needed to create a new style file: a folder, a file name, an
 * optional visualization profile and an optional base style. The load handler fills the combo
 * boxes from the recent folders, the profile manager and the style list helper. Every edit calls
 * UpdateControlStates, which proposes an unused default name until the user types their own, sets
 * error icons, and enables OK only for an existing folder with a free file name. The OK handler
 * checks again and keeps the dialog open by resetting DialogResult.
 */
using System;
using System.Windows.Forms;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.VisualStylesEditor.Properties;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using PELTELOR.ElreVia.VisualToolsUtilities;

namespace PELTELOR.VisualStylesEditor
{
    public partial class NewStyleDlg : Form
    {
        public NewStyleDlg()
        {
            InitializeComponent();
        }

        #region    -    Event Handlers    -

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // set scaled max size
            var scalingFactor = ScalingMeasuringForm.ScalingFactors;
            // Limits the dialog's maximum size, scaled for the display; for example, a factor of
            // 1.5 gives 1990 by 396 pixels, because the casts truncate the products.
            MaximumSize = new Size(
                (int)(scalingFactor.Width * 1327),
                (int)(scalingFactor.Height * 264)  /*contentHeight*/);
        }

        #endregion

        public string Path
        {
            get
            {
                // Any folder part and last extension of the typed name are dropped, and the fixed
                // suffix is added; "Blue" and "Blue.xml" both become "Blue.visustyle.xml" in the
                // chosen folder.
                string file = System.IO.Path.GetFileNameWithoutExtension(_name.Text) + ".visustyle.xml";
                return System.IO.Path.Combine(_location.Text, file);
            }
        }

        public string OptionalVisuProfile
        {
            // The "no profile" entry is not a string, so selecting it gives null.
            get { return _visuProfile.SelectedItem as string; }
        }

        public string OptionalBaseStyle
        {
            get
            {
                // The "none" entry returns a null stored name, so both "none" and no selection
                // give null.
                var style = _cbBaseStyle.SelectedItem as IStyleListItem;
                if (style == null)
                    return null;
                else
                    return style.DisplayNameToStore;
            }
        }

        internal void PreselectBaseStyle(string baseStyle)
        {
            // Only stored here and applied in the load handler, so this must be called before the
            // dialog is shown.
            _preselectedBaseStyle = baseStyle;
        }

        private void NewStyleDlg_Load(object sender, EventArgs e)
        {
            // fill combo box for path
            foreach (string folder in OptionsHelper.Instance.RecentNewStyleFolders)
            {
                _location.Items.Add(folder);
            }
            // If there are no recent folders, the user's Personal (documents) folder is offered
            // instead, so that index 0 always exists.
            if (_location.Items.Count == 0)
                _location.Items.Add(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            _location.SelectedIndex = 0;

            // fill combo box for visu profiles
            _visuProfile.Items.Add(new NoVisuProfileItem());
            foreach (IVisualizationProfile profile in Fun.Reversed(Common.VisualProfileManager.AvailableProfiles))
            {
                _visuProfile.Items.Add(profile.Name);
            }
            // Profiles are added in reverse order, so index 1, chosen when any profiles exist, is
            // the last profile the manager reports. Index 0 is "no profile".
            _visuProfile.SelectedIndex = (_visuProfile.Items.Count > 1) ? 1 : 0;

            // fill combo box for base styles
            _cbBaseStyle.Items.Clear();
            _cbBaseStyle.Items.Add(new NoStyleItem());
            // If the created helper does not implement the second interface, only the "none" entry
            // is offered.
            var listhelper = ComponentManager.Singleton.CreateInstance<IStyleListHelper>(Guids.StlyeListHelper) as IStyleListHelper2;
            if (listhelper != null)
            {
                foreach (var style in listhelper.GetAllAvailableStyles(null, false, true))
                {
                    _cbBaseStyle.Items.Add(style);
                }
            }
            // A preselected name matches an entry by its stored display name. If no entry matches,
            // nothing is selected, and OptionalBaseStyle returns null.
            if (_preselectedBaseStyle != null)
            {
                var selected = Fun.Find(
                    item =>
                        item is IStyleListItem &&
                        ((IStyleListItem)item).DisplayNameToStore == _preselectedBaseStyle,
                    Fun.Cast<object>(_cbBaseStyle.Items)
                );
                if (selected != null)
                {
                    _cbBaseStyle.SelectedItem = selected;
                }
            }
            else
            {
                // The "none" entry is always present, so this selects index 0.
                _cbBaseStyle.SelectedIndex = (_cbBaseStyle.Items.Count > 0) ? 0 : -1;
            }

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
            // Typing anything other than the current default name turns automatic naming off for
            // the rest of the dialog's life.
            if (_name.Text != DefaultFileName)
            {
                _manuallyModified = true;
            }
            UpdateControlStates();
        }

        private void _selectLocation_Click(object sender, EventArgs e)
        {
            // The browser opens on the current folder text, and the result is written back only if
            // the user confirms.
            _folderBrowser.SelectedPath = _location.Text;
            if (_folderBrowser.ShowDialog(this) == DialogResult.OK)
            {
                _location.Text = _folderBrowser.SelectedPath;
                UpdateControlStates();
            }
        }

        private void _ok_Click(object sender, EventArgs e)
        {
            if (!Directory.Exists(_location.Text))
            {
                SystemInstances.Engine.MessageService.Error(Resources.LocationNotExisting);
                // DialogResult is reset because the OK button's designer-set result would
                // otherwise close the dialog.
                DialogResult = DialogResult.None;
            }
            else if (AuthFile.Exists(Path) && SystemInstances.Engine.MessageService.Prompt(Resources.FileAlreadyExisting,
                PromptChoice.YesNo, PromptResult.No) == PromptResult.No)
            {   // cancel events
                // The dialog stays open when the user declines to overwrite, so a different name
                // can be chosen.
                DialogResult = DialogResult.None;
            }
            else
            {
                // The folder is remembered only when the dialog is about to close with OK.
                OptionsHelper.Instance.AddNewRecentStylesFolder(_location.Text);
            }
        }

        private void UpdateControlStates()
        {
            if (!_manuallyModified)
            {   // update file name
                // While the name is automatic, it is recomputed whenever the folder changes, so it
                // stays unused in the current folder.
                _name.Text = DefaultFileName;
            }

            //  cleanup inputs
            string file = _name.Text.Trim();
            string location = _location.Text.Trim();

            // check file name and location
            string fileError = null;
            if (file == string.Empty)
            {
                fileError = Resources.NoFileNameSpecified;
            }

            //update status icons of edit fields
            string locationError = null;
            if (location == string.Empty)
            {
                locationError = Resources.LocationNotSpecified;
            }

            // OK needs a non-empty, existing folder and a non-empty name whose target file does
            // not exist yet. The error icons report only empty fields.
            _ok.Enabled = ((location != string.Empty) && Directory.Exists(location)
                && (file != string.Empty) && !File.Exists(Path));
            _errorProvider.SetError(_name, fileError);
            _errorProvider.SetError(_location, locationError);
        }

        private string DefaultFileName
        {
            get
            {
                try
                {
                    int counter = 0;
                    string file;
                    // Tries the untitled base name on its own, then with 1, 2 and so on appended,
                    // until no such file exists in the folder text.
                    do
                    {
                        file = string.Format(
                            "{0}{1}.visustyle.xml", System.IO.Path.GetFileNameWithoutExtension(Resources.Untitled),
                            (counter == 0) ? string.Empty : counter.ToString());
                        ++counter;
                    } while (File.Exists(System.IO.Path.Combine(_location.Text, file)));

                    // Both extensions are removed, ".xml" and then ".visustyle", so the text box
                    // shows only the bare name.
                    return System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileNameWithoutExtension(file));
                }
                catch //ignore
                { return string.Empty; }
            }
        }

        /// <summary>
        /// Placeholder entry whose display text comes from resources; it is not a string, so it is
        /// told apart from real profile names.
        /// </summary>
        private class NoVisuProfileItem
        {
            public override string ToString()
            {
                return Resources.NoVisuProfile;
            }
        }

        private class NoStyleItem : IStyleListItem
        {
            public override string ToString()
            {
                return Resources.None;
            }

            /// <summary>
            /// Null here is what makes OptionalBaseStyle report that no base style was chosen.
            /// </summary>
            public string DisplayNameToStore
            {
                get { return null; }
            }
        }

        /// <summary>
        /// Set once the user's typed name differs from the default, and never cleared afterwards.
        /// </summary>
        private bool _manuallyModified;
        private string _preselectedBaseStyle;
    }
}
