/*
 * A dialog for listing project localization files, adding and deleting them, marking one as the
 * default and switching the project between them. RefreshContent fills the list from the
 * localization manager and appends an "original version" row whose Tag is null; the other methods
 * treat that null Tag as "no localization". Callers must call Initialize before showing the
 * dialog; it records the localization active at opening, which OnShown then selects and Cancel
 * restores. While the list or checkbox is changed from code, _bSuppressCheckedChanged is raised so
 * that the checkbox handler does not write the default-localization option back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.ProjectLocalization
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_loc_manage_localizations.htm")]
    public partial class ManageLocalizationDialog : Form
    {
        private IEnumerable<string> _availableLocalizations;
        /// <summary>
        /// Captured when the dialog is constructed, so Cancel can put back the default that was in
        /// effect before any checkbox edits.
        /// </summary>
        private string _stDefaultLocalizationBak = OptionsHelper.DefaultLocalizationFile;
        private string _stCurrentLocalization;
        /// <summary>
        /// While true, OnDefaultLocalizationCheckedChanged does nothing, so programmatic Checked
        /// changes in RefreshContent and UpdateStates don't overwrite the stored default.
        /// </summary>
        private bool _bSuppressCheckedChanged = false;

        public ManageLocalizationDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the list from the manager's current files and tries to keep the previous
        /// selection, matched by display text because the items are recreated.
        /// </summary>
        private void RefreshContent()
        {
            // The list is fetched again on every refresh, so files added or deleted through the
            // manager appear at once.
            _availableLocalizations = APEnvironment.LocalizationManager.GetAllLocalizationFiles(); ;

            _listLocalizations.BeginUpdate();
            _bSuppressCheckedChanged = true;
            // The selected texts are copied before Clear, because clearing the items also empties
            // SelectedItems.
            List<string> previousSelection = new List<string>(_listLocalizations.SelectedItems.OfType<ListViewItem>().Select(p => p.Text));
            _listLocalizations.Items.Clear();

            // With no localization files the list stays completely empty, without even the
            // original-version row.
            if (_availableLocalizations != null && _availableLocalizations.Any())
            {
                ListViewItem item = null;
                foreach (string stLocFile in _availableLocalizations)
                {
                    item = new ListViewItem(Common.GetLocalizationDisplayName(stLocFile));
                    // The default option is compared with the display name, not the path, because
                    // the checkbox handler stores item.Text in it.
                    if (item.Text.Equals(OptionsHelper.DefaultLocalizationFile)) item.Font = new System.Drawing.Font(item.Font, System.Drawing.FontStyle.Bold);
                    item.Tag = stLocFile;
                    _listLocalizations.Items.Add(item);
                }

                // add at last
                item = new ListViewItem(Strings.OriginalVersion);
                // A null Tag marks the original version; SelectLocalization, SelectedLocalization
                // and UpdateStates all depend on this.
                item.Tag = null;
                _listLocalizations.Items.Add(item);
            }

            _listLocalizations.EndUpdate();
            _listLocalizations.Focus();

            foreach (var item in _listLocalizations.Items.OfType<ListViewItem>())
            {
                if (previousSelection.Contains(item.Text))
                {
                    item.Selected = true;
                    item.Focused = true;
                }
            }

            _bSuppressCheckedChanged = false;
        }

        /// <summary>
        /// Sets the localization treated as active at opening (null or empty means the original
        /// version), then fills the list.
        /// </summary>
        public void Initialize(string stCurrentLocalization)
        {
            _stCurrentLocalization = stCurrentLocalization;
            RefreshContent();
        }

        /// <summary>
        /// Gives the file path of the single selected row, or null for the original-version row.
        /// With no row selected, it falls back to the localization recorded by Initialize.
        /// </summary>
        public string SelectedLocalization
        {
            get 
            {
                // Text is not appropriate for invariant culture
                if (_listLocalizations.SelectedItems.Count == 1)
                {
                    foreach (var item in _listLocalizations.SelectedItems)
                        return (item as ListViewItem).Tag as string;
                    return null;
                }

                return _stCurrentLocalization;
            }
        }

        private void OnBtnOKClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnShown(object sender, EventArgs e)
        {
            SelectLocalization();
        }

        /// <summary>
        /// Selects the row that matches the localization recorded by Initialize. A non-empty value
        /// matches the row whose Tag string is equal to it, and a null or empty value matches the
        /// null-Tag original-version row.
        /// </summary>
        private void SelectLocalization() 
        {
            _listLocalizations.Focus();

            // Text is not appropriate for invariant culture
            foreach (ListViewItem item in _listLocalizations.Items)
            {
                bool bActive = false;

                if (!string.IsNullOrEmpty(_stCurrentLocalization) && item.Tag != null && string.Equals(_stCurrentLocalization, item.Tag.ToString())) bActive = true;
                else if (string.IsNullOrEmpty(_stCurrentLocalization) && item.Tag == null) bActive = true;
                if (bActive)
                {
                    item.Focused = item.Selected = true;
                }
            }
        }

        #region Buttons

        /// <summary>
        /// Lets the user pick several localization files and passes each one that still exists to
        /// the manager's SaveLocalization. The Guid keys the dialog state that FileDialogHelper
        /// restores and stores.
        /// </summary>
        private void OnBtnAddClick(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            Guid dialogId = new Guid("{299BCE6C-80A8-4E5E-B9CD-0E7AABF58D67}");
            FileDialogHelper.RestoreState(ofd, dialogId);
            ofd.Filter = Strings.OFD_PO_Filter;
            ofd.Title = Strings.OpenLocalizationFile;
            ofd.Multiselect = true;
            if (ofd.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    foreach (string stFile in ofd.FileNames)
                    {
                        if (AuthFile.Exists(stFile))
                        {
                            APEnvironment.LocalizationManager.SaveLocalization(stFile);
                        }
                    }

                    // The cache is refreshed before RefreshContent so the new files appear in
                    // GetAllLocalizationFiles.
                    if (ofd.FileNames.Any())
                    {
                        APEnvironment.LocalizationManager.UpdateFileCache();
                        RefreshContent();
                        SelectLocalization();
                    }
                }
                finally { Cursor.Current = Cursors.Default; }
                FileDialogHelper.StoreState(ofd, dialogId);
            }

            // This runs after both OK and cancel of the file dialog.
            APEnvironment.LocalizationManager.UpdateFileCache();
        }

        /// <summary>
        /// After confirmation, deletes the selected localization files and updates the default
        /// option and the active localization, so neither still points to a removed file.
        /// </summary>
        private void OnBtnRemoveClick(object sender, EventArgs e)
        {
            IDictionary<string, string> deletionMap = new Dictionary<string, string>();
            foreach (ListViewItem item in _listLocalizations.SelectedItems)
            {
                // Key is the display name shown in the prompt and matched against the default
                // option; value is the file path to delete.
                deletionMap.Add(Common.GetLocalizationDisplayName(item.Tag as string), item.Tag as string);
            }
            string stFileList = string.Join("\r\n", deletionMap.Keys);
            if (APEnvironment.MessageService.Prompt(string.Format(Strings.ReallyDeleteLocalization, stFileList), PromptChoice.OKCancel, PromptResult.OK, "ReallyDeleteLocalization") == PromptResult.OK)
            {
                foreach (KeyValuePair<string, string> kvp in deletionMap)
                {
                    if (OptionsHelper.DefaultLocalizationFile.Equals(kvp.Key))
                    {
                        OptionsHelper.DefaultLocalizationFile = string.Empty;
                    }

                    // If the localization being deleted is active, the project first goes back to
                    // the original version, so the active localization no longer points to the
                    // deleted file.
                    if (!string.IsNullOrEmpty(APEnvironment.LocalizationManager.CurrentLocalizationFile) 
                        && Common.GetLocalizationDisplayName(APEnvironment.LocalizationManager.CurrentLocalizationFile).Equals(kvp.Key, StringComparison.InvariantCultureIgnoreCase))
                    {
                        APEnvironment.LocalizationManager.LocalizeProject(null, true);
                    }
                    try
                    {
                        if (!string.IsNullOrEmpty(kvp.Value) && AuthFile.Exists(kvp.Value))
                        {
                            AuthFile.Delete(kvp.Value);                        
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed deletion is reported and the loop goes on with the remaining
                        // files.
                        APEnvironment.MessageService.Error(ex.Message, "ErrorDuringFileDeletion", null);
                    }
                }

                // The cache is updated once after all deletions, then the list, selection and
                // button states are rebuilt from it.
                APEnvironment.LocalizationManager.UpdateFileCache();
                RefreshContent();
                SelectLocalization();
                UpdateStates();
            }
        }

        /// <summary>
        /// Saves the selected row's display text as the default, or clears the default when the box
        /// is unchecked or no row is selected, then refreshes so the bold marking follows.
        /// </summary>
        private void OnDefaultLocalizationCheckedChanged(object sender, EventArgs e)
        {
            if (!_bSuppressCheckedChanged)
            {
                if (_listLocalizations.SelectedItems.Count == 1)
                {
                    var item = _listLocalizations.SelectedItems[0];

                    OptionsHelper.DefaultLocalizationFile = _cbDefaultLocalization.Checked ? item.Text : string.Empty;
                }
                else if (_listLocalizations.SelectedItems.Count == 0)
                {
                    OptionsHelper.DefaultLocalizationFile = string.Empty;
                }
                    
                RefreshContent();
            }
        }

        private void OnListLocalizationsSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStates();
        }

        /// <summary>
        /// Syncs the checkbox and buttons with the selection. The original-version row can't be
        /// made the default or removed, but it can be switched to.
        /// </summary>
        private void UpdateStates()
        {
            _bSuppressCheckedChanged = true;
            if (_listLocalizations.SelectedIndices.Count == 1)
            {
                _cbDefaultLocalization.Checked = _listLocalizations.Items[_listLocalizations.SelectedIndices[0]].Text.Equals(OptionsHelper.DefaultLocalizationFile, StringComparison.InvariantCultureIgnoreCase);
                _cbDefaultLocalization.Enabled = _listLocalizations.Items[_listLocalizations.SelectedIndices[0]].Tag != null;
                _btnRemove.Enabled = _listLocalizations.Items[_listLocalizations.SelectedIndices[0]].Tag != null;
            }
            else if (_listLocalizations.SelectedIndices.Count == 0)
            {
                _btnRemove.Enabled = false;
                _cbDefaultLocalization.Enabled = false;
            }
            _bSuppressCheckedChanged = false;

            // Switching works for any selection, including the original-version row.
            _btnSwitchLocalization.Enabled = _listLocalizations.SelectedIndices.Count > 0;
        }

        /// <summary>
        /// Undoes the dialog's effects. It restores the default option from the backup and, if the
        /// active localization differs from the one at opening, re-localizes the project back to
        /// it.
        /// </summary>
        private void OnBtnCancelClick(object sender, EventArgs e)
        {
            // restore the default localization
            try
            {
                OptionsHelper.DefaultLocalizationFile = _stDefaultLocalizationBak;

                // Reverts only when the active localization differs from the one at opening, the
                // original version included. The second argument is true when returning to the original version.
                if (!string.Equals(_stCurrentLocalization ?? string.Empty, APEnvironment.LocalizationManager.CurrentLocalizationFile ?? string.Empty, StringComparison.InvariantCultureIgnoreCase))
                    APEnvironment.LocalizationManager.LocalizeProject(_stCurrentLocalization, string.IsNullOrEmpty(_stCurrentLocalization));

                // no new selection has to be set
                _listLocalizations.SelectedItems.Clear();
            }
            catch
            {
            }

            DialogResult = DialogResult.Cancel;
            Close();            
        }

        /// <summary>
        /// Applies the chosen localization to the project. A null SelectedLocalization
        /// (original-version row, or no selection with nothing active at opening) passes true as
        /// the second argument.
        /// </summary>
        private void OnBtnSwitchLocalizationClick(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                APEnvironment.LocalizationManager.LocalizeProject(SelectedLocalization, SelectedLocalization == null);
            }
            catch (InvalidCultureException)
            {
                APEnvironment.MessageService.Error(Strings.ErrorNoLanguage, "LocalizeProjectInvalidCulture");
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "LocalizeProjectGeneralError");
            }
            finally
            {
                // Focus returns to the list so the user can keep picking from it by keyboard.
                _listLocalizations.Focus();
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion Buttons
    }
}
