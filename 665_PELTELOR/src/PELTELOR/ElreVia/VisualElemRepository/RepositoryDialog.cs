/*
 * Shows the visual element repository dialog. The user picks a repository location and then works
 * in one of three modes, chosen by radio buttons: profiles, extensions or HTML5 controls. Picking
 * a location refills the profile and extension combo boxes, which raise ProfileChanged for
 * subscribers; the installed and available element controls sit on two tab pages. While a combo
 * box is being rebuilt, the two fill flags keep its selection handler from moving the location or
 * raising events. Handlers for each source's ProfileAdded and ProfileRemoved events are attached
 * in RefillLocations and detached on close. HTML5 elements are installed either in-process or by a
 * child process that waits for completion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Text;
using System.Xml;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Implements the Visual Element Repository UI.
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_visual_element_repository.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/Visual_Element_Repository.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.VisualElemRepository.Installation.chm::/Visual_Element_Repository.htm")]
    public partial class RepositoryDialog : Form
    {
        #region Fields

        /// <summary>
        /// True only while FillAccordingProfiles rebuilds the profile list.
        /// OnProfileComboBoxSelectedIndexChanged checks it, so the Clear and the reselection done
        /// during a refill do not move the location or raise ProfileChanged.
        /// </summary>
        private bool _bDuringFillingProfiles;
        /// <summary>
        /// Same guard for FillAccordingExtensions and extensionComboBox_SelectedIndexChanged.
        /// </summary>
        private bool _bDuringFillingExtensions;
        private InstalledElementsControl _installedElementsControl;
        private AvailableElementsControl _availableElementsControl;
        /// <summary>
        /// Computed once in the constructor. It decides whether the available elements tab exists,
        /// whether New is enabled and whether that tab can be re-added later.
        /// </summary>
        private bool _bVisuElementToolkitAvailable;
        /// <summary>
        /// Y position of the New button, captured in OnLoad. UpdateProfileExtensionSelection uses
        /// it as the base row when it moves the New, Copy and Delete buttons.
        /// </summary>
        private int _nYPosButtons;
        /// <summary>
        /// Vertical distance between the extension and profile combo boxes. In extension mode it is
        /// added to the button row so the buttons sit below the extra row. Example: profile combo
        /// top 20 and extension combo top 47 give 27, so buttons at 60 move to 87.
        /// </summary>
        private int _nYOffsetButtonsForExtension;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public RepositoryDialog()
        {
            // Must run first, because every following line uses the designer-created controls.
            InitializeComponent();

            // Both conditions are needed. Because && short-circuits, the dongle lookup runs only
            // when the conversion service exists.
            _bVisuElementToolkitAvailable = APEnvironment.ExistsConversionService  && IsVisuElementToolkitDongleAvailable;

            // The installed elements view is always created; it gets the toolkit flag so it can
            // limit its own features.
            _installedElementsControl = new InstalledElementsControl(this, _bVisuElementToolkitAvailable);
            // DPI adaptation is applied before the control is docked and added to its tab page.
            APEnvironment.DpiAdapter.AdaptControl(_installedElementsControl);
            _installedElementsControl.Dock = DockStyle.Fill;
            _tabPageElements.Controls.Add(_installedElementsControl);

            if (_bVisuElementToolkitAvailable)
            {
                _availableElementsControl = new AvailableElementsControl(this);
                APEnvironment.DpiAdapter.AdaptControl(_availableElementsControl);
                _availableElementsControl.Dock = DockStyle.Fill;
                _tabPageAvailableElements.Controls.Add(_availableElementsControl);
                _lblVisuElementToolkitMissing.Visible = false;
            }
            else
            {
                // Removes the second tab page (index 1). The page object stays in its field, and
                // UpdateProfileExtensionSelection re-adds it only when the toolkit flag is true,
                // so in this branch it stays removed.
                _tabControl.TabPages.RemoveAt(1);
                _cbOnlyRecentLibs.Visible = false;
                _cbOverwriteWithoutPrompt.Visible = false;
                // Instead of being hidden, the label shows the toolkit error text.
                _lblVisuElementToolkitMissing.Text = Strings.VisualElementToolkitNotAvailable_Error;
            }
        }

        /// <summary>
        /// Clean up
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// On Load
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Calls the base first so Load subscribers run before the lists are filled.
            base.OnLoad(e);

            try
            {
                // The wait cursor covers the whole fill; the finally block restores the default
                // cursor even if a step throws.
                Cursor = Cursors.WaitCursor;

                // When nothing is selected yet, RefillLocations selects the first location. That
                // raises OnLocationComboBoxSelectedIndexChanged, which fills the profile and
                // extension lists.
                RefillLocations();
                UpdateControlStates();

                // Must be captured before the radio button is set below. That assignment runs
                // UpdateProfileExtensionSelection, which places the buttons at this Y; read later,
                // the value would still be 0 and the buttons would jump to the top.
                _nYPosButtons = _btnNew.Location.Y;
                _nYOffsetButtonsForExtension = _extensionComboBox.Top - _profileComboBox.Top;

                // The designer leaves this unchecked, so the assignment changes the state and
                // triggers profileRadioButton_CheckedChanged.
                _profileRadioButton.Checked = true;

                // The designer checks this box. Restoring a stored false raises
                // _cbOnlyRecentLibs_CheckedChanged, which resets the available elements load and
                // writes the same value back.
                _cbOnlyRecentLibs.Checked = DialogOptionsHelper.OnlyRecentLibraries;
                _cbOverwriteWithoutPrompt.Checked = DialogOptionsHelper.OverwriteProfileWithoutPrompt;

                _installedElementsControl.FillContent();

                // With a primary project open, the dialog is locked to HTML5 controls mode.
                // Checking that radio button runs UpdateProfileExtensionSelection, which hides the
                // profile controls, and the mode and location inputs are then disabled.
                if(APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    _rbHtml5Controls.Checked = true;
                    _extensionRadioButton.Enabled = false;
                    _profileRadioButton.Enabled = false;
                    _locationComboBox.Enabled = false;
                    _editLocationsButton.Enabled = false;
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// On Closed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Removes this dialog's handlers from the sources, so later profile additions or
            // removals no longer call OnProfilesChanged on the closed form.
            DetachFromLocationsInComboBox();
        }

        #region Events

        /// <summary>
        /// Selected Repository has changed.
        /// </summary>
        public event EventHandler SelectedRepositoryChanged;

        /// <summary>
        /// The selected profile has changed.
        /// </summary>
        public event EventHandler ProfileChanged;

        #endregion

        #region Static Methods

        /// <summary>
        /// Looks up the dongle on every read, with no caching. A successful lookup gives true; a
        /// CodeMeterException gives false; any other exception propagates to the caller.
        /// </summary>
        internal static bool IsVisuElementToolkitDongleAvailable
        {
            get
            {
                bool bFoundDongle = false;
                try
                {
                    const uint nFirmCode = 101597u;
                    const uint nProductCode = 4196u;
                    // Only presence matters, so the dongle handle is disposed at once. If the
                    // lookup throws, bFoundDongle stays false.
                    CodeMeterDongle dongle = CodeMeterDongle.FindByProductCode(nFirmCode, nProductCode, true, false);
                    dongle.Dispose();
                    bFoundDongle = true;
                }
                catch (CodeMeterException)
                {
                }

                return bFoundDongle;
            }
        }

        /// <summary>
        /// Returns true, after showing the error message, when the dongle is absent. Callers such
        /// as _btnNew_Click abort on true.
        /// </summary>
        internal static bool CheckVisuElementToolkitDongleMissing()
        {
            if (!IsVisuElementToolkitDongleAvailable)
            {
                APEnvironment.MessageService.Error(Strings.VisualElementToolkitNotAvailable_Error, "VisualElemRepository_VisualElementToolkitNotAvailable_Error");
                return true;
            }
            return false;
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Rebuilds the location list and tries to keep the previous selection. On the first call
        /// nothing is selected, so item 0 is chosen; if there are no sources, item 0 is the
        /// all-locations entry.
        /// </summary>
        private void RefillLocations()
        {
            // Read before Clear, because clearing the items resets the selection.
            IRepositorySource selectedLocation = (IRepositorySource)_locationComboBox.SelectedItem;

            try
            {
                _locationComboBox.BeginUpdate();

                // Detaching first means the attach below does not add a second handler to a source
                // that is still listed. Removing a handler that was never added has no effect.
                DetachFromLocationsInComboBox();

                _locationComboBox.Items.Clear();
                System.Collections.IEnumerable sources = APEnvironment.VisualElementRepository.Sources;
                Debug.Assert(sources != null);
                foreach (IRepositorySource source in sources)
                {
                    _locationComboBox.Items.Add(source);
                }

                AttachToLocationsInComboBox();

                // Added last and after attaching, so the all-locations entry is always the final
                // item and never gets handlers.
                _locationComboBox.Items.Add(PELTELOR.ElreVia.VisualElemRepository.AllRepositoryLocations.Singleton);
            }
            finally
            {
                // The selection is restored after EndUpdate, so the SelectedIndexChanged it raises
                // sees the complete list.
                _locationComboBox.EndUpdate();

                if (selectedLocation == null && _locationComboBox.Items.Count > 0)
                {
                    selectedLocation = (IRepositorySource)_locationComboBox.Items[0];
                }
                if (selectedLocation != null)
                {
                    _locationComboBox.SelectedItem = selectedLocation;
                }
            }
        }

        /// <summary>
        /// Only RepositorySource instances other than the all-locations singleton get handlers, so
        /// this loop skips the same items.
        /// </summary>
        private void DetachFromLocationsInComboBox()
        {
            foreach (IRepositorySource source in APEnvironment.VisualElementRepository.Sources)
            {
                RepositorySource repositorySource = source as RepositorySource;
                if (repositorySource != null && repositorySource != AllRepositoryLocations.Singleton)
                {
                    repositorySource.ProfileAdded -= OnProfilesChanged;
                    repositorySource.ProfileRemoved -= OnProfilesChanged;
                }
            }
        }

        /// <summary>
        /// Mirrors DetachFromLocationsInComboBox over the same Sources collection and the same
        /// filter.
        /// </summary>
        private void AttachToLocationsInComboBox()
        {
            foreach (IRepositorySource source in APEnvironment.VisualElementRepository.Sources)
            {
                RepositorySource repositorySource = source as RepositorySource;
                if (repositorySource != null && repositorySource != AllRepositoryLocations.Singleton)
                {
                    repositorySource.ProfileAdded += OnProfilesChanged;
                    repositorySource.ProfileRemoved += OnProfilesChanged;
                }
            }
        }

        /// <summary>
        /// The all-locations entry lists every available profile; a concrete RepositorySource lists
        /// its preloaded and being-created profiles; any other source gives an empty list. The
        /// given profile is reselected if present, otherwise the first item is.
        /// </summary>
        private void FillAccordingProfiles(VisualizationProfile optSelectedProfile)
        {
            try
            {
                // Set inside try and cleared in finally after the reselection. This way the
                // selection changes caused by Clear and by the reselection are ignored by the
                // profile handler.
                _bDuringFillingProfiles = true;
                _profileComboBox.BeginUpdate();
                _profileComboBox.Items.Clear();

                List<VisualizationProfile> allProfiles = new List<VisualizationProfile>();
                if (_locationComboBox.SelectedItem == AllRepositoryLocations.Singleton)
                {
                    foreach (VisualizationProfile p in VisualProfileManager.Singleton._AvailableProfiles)
                    {
                        allProfiles.Add(p);
                    }
                }
                else
                {
                    RepositorySource repSource = _locationComboBox.SelectedItem as RepositorySource;
                    if (repSource != null)
                    {
                        foreach (IVisualizationProfile p in repSource.PreloadedAndCreatingProfiles())
                        {
                            // The cast throws InvalidCastException for any other
                            // IVisualizationProfile implementation. The exception propagates after
                            // the finally block has restored the combo box.
                            allProfiles.Add((VisualizationProfile)p);
                        }
                    }
                }

                // Uses the profile's default comparison and then reverses the result, so the
                // highest-ordered profile comes first and becomes the default selection. Example:
                // an ascending order A, B, C becomes C, B, A, and C is selected.
                allProfiles.Sort();                  //sort ascending
                allProfiles.Reverse();               //descending
                _profileComboBox.Items.AddRange(allProfiles.ToArray());
            } 
            finally
            {
                _profileComboBox.EndUpdate();
                // Contains uses the item's Equals. A profile not in the new list, for example one
                // from another location, falls back to index 0.
                if (optSelectedProfile != null && _profileComboBox.Items.Contains(optSelectedProfile))
                {
                    _profileComboBox.SelectedItem = optSelectedProfile;
                }
                else if (_profileComboBox.Items.Count > 0)
                {
                    _profileComboBox.SelectedIndex = 0;
                }
                _bDuringFillingProfiles = false;
            }
            // Runs after the flag is cleared so the states reflect the new selection. It sits
            // outside finally, so it is skipped when filling throws.
            UpdateControlStates();
        }

        /// <summary>
        /// Works like FillAccordingProfiles, but keeps only VisualizationExtension items and leaves
        /// them in source order without sorting.
        /// </summary>
        private void FillAccordingExtensions(VisualizationProfile optSelectedExtension)
        {
            try
            {
                _bDuringFillingExtensions = true;
                _extensionComboBox.BeginUpdate();
                _extensionComboBox.Items.Clear();

                List<VisualizationExtension> allExtensions = new List<VisualizationExtension>();
                if (_locationComboBox.SelectedItem == AllRepositoryLocations.Singleton)
                {
                    foreach (IVisualizationProfile profile in VisualProfileManager.Singleton.AvailableExtensions)
                    {
                        if (profile is VisualizationExtension)
                        {
                            allExtensions.Add((VisualizationExtension)profile);
                        }
                    }
                }
                else
                {
                    RepositorySource repSource = _locationComboBox.SelectedItem as RepositorySource;
                    if (repSource != null)
                    {
                        foreach (IVisualizationProfile extension in repSource.PreloadedAndCreatingExtensions())
                        {
                            if (extension is VisualizationExtension)
                            {
                                allExtensions.Add((VisualizationExtension)extension);
                            }
                        }
                    }
                }

                _extensionComboBox.Items.AddRange(allExtensions.ToArray());
            }
            finally
            {
                _extensionComboBox.EndUpdate();
                if (optSelectedExtension != null && _extensionComboBox.Items.Contains(optSelectedExtension))
                {
                    _extensionComboBox.SelectedItem = optSelectedExtension;
                }
                else if (_extensionComboBox.Items.Count > 0)
                {
                    _extensionComboBox.SelectedIndex = 0;
                }
                _bDuringFillingExtensions = false;
            }
            UpdateControlStates();
        }

        /// <summary>
        /// Recomputes visibility, the location path text and the enabled state of New, Copy and
        /// Delete from the selected location and active profile. It sets the profile-related
        /// controls visible every time, including in HTML5 mode.
        /// </summary>
        private void UpdateControlStates()
        {
            IRepositorySource repSource = SelectedRepository;
            _cbOnlyRecentLibs.Visible = true;
            _cbOverwriteWithoutPrompt.Visible = true;
            _profileComboBox.Visible = true;
            _btnNew.Visible = true;
            _btnCopy.Visible = true;
            _btnDelete.Visible = true;
            label1.Visible = true;

            if (repSource != null && repSource != AllRepositoryLocations.Singleton)
            {
                // Shows the source's normalized root folder in parentheses. The all-locations
                // entry and an empty selection show no path.
                _locationPathLabel.Text = "(" + Utilities.NormalizePath(repSource.RootFolder) + ")";
            }
            else
            {
                _locationPathLabel.Text = string.Empty;
            }

            // Only a concrete RepositorySource, not the all-locations entry, can create, copy or
            // delete profiles.
            bool bProfileBasedSource = repSource != null && repSource != AllRepositoryLocations.Singleton && (repSource is RepositorySource);
            _btnCopy.Enabled = bProfileBasedSource && SelectedActiveProfile != null;
            _btnNew.Enabled = bProfileBasedSource && _bVisuElementToolkitAvailable;
            // Delete also needs a selected profile. With a primary project open, Delete is blocked
            // when that profile equals the profile the engine reports as active without automatic
            // assignment.
            _btnDelete.Enabled =
                bProfileBasedSource &&
                SelectedActiveProfile != null &&
                (
                    APEnvironment.Engine.Projects.PrimaryProject == null ||
                    VisualProfileManager.Singleton.ActiveProfileNoAutomaticAssign == null ||
                    !SelectedActiveProfile.IsEqual(VisualProfileManager.Singleton.ActiveProfileNoAutomaticAssign, true)
                );
        }
        #endregion

        #region Internal Methods / Properties

        /// <summary>
        /// The setter falls back to the first location when the value is null or not in the list.
        /// Either path can raise OnLocationComboBoxSelectedIndexChanged.
        /// </summary>
        internal IRepositorySource SelectedRepository
        {
            get
            {
                return (IRepositorySource)_locationComboBox.SelectedItem;
            }
            set
            {
                _locationComboBox.SelectedItem = value;
                if (_locationComboBox.SelectedItem == null && _locationComboBox.Items.Count > 0)
                {
                    _locationComboBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Returns the combo box's display text, not the profile's Name, for whichever mode is
        /// active.
        /// </summary>
        internal string SelectedActiveProfileText
        {
            get
            {
                if (!UseExtension)
                {
                    return SelectedProfileText;
                }
                else {
                    return SelectedExtensionText;
                }
            }
        }

        internal string SelectedProfileText
        {
            get
            {
                return _profileComboBox.Text;
            }
        }

        internal VisualizationProfile SelectedProfile
        {
            get
            {
                return _profileComboBox.SelectedItem as VisualizationProfile;
            }
        }

        internal string SelectedExtensionText
        {
            get
            {
                return _extensionComboBox.Text;
            }
        }

        internal VisualizationProfile SelectedExtension
        {
            get
            {
                return _extensionComboBox.SelectedItem as VisualizationProfile;
            }
        }

        /// <summary>
        /// Disables input and starts the progress display. It hands back the progress control as
        /// the callback; input is enabled again only when that control raises Finished.
        /// </summary>
        internal IProgressCallback StartLengthyOperation()
        {
            EnableInput(false);
            _progressControl.StartLengthyOperation();
            return _progressControl;
        }

        /// <summary>
        /// Skips the prompt and returns true when the overwrite-without-prompt box is checked, or
        /// when the profile was created in this dialog (New and Copy set NewlyCreated). Otherwise
        /// it asks a Yes/No question that defaults to No.
        /// </summary>
        internal bool PromptOverwriteProfile(VisualizationProfile profile, string stRepository)
        {
            Debug.Assert(profile != null);
            Debug.Assert(stRepository != null);

            if (_cbOverwriteWithoutPrompt.Checked)
            {
                return true;
            }

            if (profile.NewlyCreated)
            {
                return true;
            }

            string stPrompt = string.Format(Strings.PromptOverwriteProfile_Pattern, profile.Name, stRepository);
            return APEnvironment.MessageService.Prompt(stPrompt, PromptChoice.YesNo, PromptResult.No, "VisualElemRepository_Overwrite_Prompt") == PromptResult.Yes;
        }

        /// <summary>
        /// Public so the element controls can read the recent-libraries filter.
        /// </summary>
        public bool OnlyLookAtRecentLibs
        {
            get { return _cbOnlyRecentLibs.Checked; }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// First tells subscribers the repository changed. Then it refills profiles, keeping the
        /// active profile if the new location has it, and refills extensions with the first item
        /// selected. Last it raises ProfileChanged for the current mode.
        /// </summary>
        private void OnLocationComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                RaiseSelectedRepositoryChanged();

                FillAccordingProfiles(SelectedActiveProfile);
                FillAccordingExtensions(null);
                UpdateControlStates();

                RaiseProfileChanged(UseExtension);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void OnEditLocationsButtonClick(object sender, EventArgs e)
        {
            IRepositorySource selectedSource = SelectedRepository;

            // The fixed GUID is the key under which the edit dialog's position and state are
            // restored and stored.
            EditRepositoryLocationsDialog dlg = new EditRepositoryLocationsDialog();

            Guid id = new Guid("{A4D0FDBD-7ADF-4c25-AF55-7E8A618942D6}");
            DialogHelper.RestoreStateWithPosition(dlg, id);
            dlg.ShowDialog(this);
            DialogHelper.StoreState(dlg, id);

            // The edit dialog may have added or removed sources, so the list is rebuilt and the
            // earlier selection reapplied. A removed source falls back to the first item.
            RefillLocations();
            SelectedRepository = selectedSource;
            // Reapplies the mode layout, which also raises ProfileChanged.
            UpdateProfileExtensionSelection();
        }

        /// <summary>
        /// Called when a RepositorySource adds or removes a profile. It refills only the list of
        /// the active mode and keeps the current selection if it is still listed.
        /// </summary>
        private void OnProfilesChanged(object sender, VisualizationProfileEventArgs e)
        {
            if (UseExtension)
            {
                FillAccordingExtensions(SelectedActiveProfile);
            }
            else
            {
                FillAccordingProfiles(SelectedActiveProfile);
            }
        }

        private void RaiseSelectedRepositoryChanged()
        {
            if (SelectedRepositoryChanged != null)
            {
                SelectedRepositoryChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The combo box of the active mode gets focus only when ProfileChanged has subscribers.
        /// </summary>
        private void RaiseProfileChanged(bool bExtension)
        {

            if (ProfileChanged != null)
            {
                ProfileChanged(this, EventArgs.Empty);

                if (bExtension)
                {
                    _extensionComboBox.Focus();
                }
                else {
                    _profileComboBox.Focus();
                }

                
            }
        }

        /// <summary>
        /// Switches all user inputs on or off during a lengthy operation. The Finished handler runs
        /// UpdateControlStates afterwards, because this method enables New, Copy and Delete without
        /// their usual conditions.
        /// </summary>
        private void EnableInput(bool bEnable)
        {
            _tabControl.Enabled = bEnable;
            _closeButton.Enabled = bEnable;

            _locationComboBox.Enabled = bEnable;
            _editLocationsButton.Enabled = bEnable;

            _btnCopy.Enabled = bEnable;
            _btnNew.Enabled = bEnable;
            _btnDelete.Enabled = bEnable;
            _cbOnlyRecentLibs.Enabled = bEnable;
            _cbOverwriteWithoutPrompt.Enabled = bEnable;
            _locationComboBox.Enabled = bEnable;
            _profileComboBox.Enabled = bEnable;
        }

        void _progressControl_Finished(object sender, EventArgs e)
        {
            EnableInput(true);
            UpdateControlStates();
        }

        private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears any earlier progress display on every tab switch. The available elements are
            // reloaded only when a page after the first is shown and that control exists.
            _progressControl.Reset();
            if (_tabControl.SelectedIndex > 0 && _availableElementsControl != null)
            {
                _availableElementsControl.ReloadContent();
            }
        }

        private void _cbOnlyRecentLibs_CheckedChanged(object sender, EventArgs e)
        {
            // Makes the next load of available elements rebuild with the new filter, then stores
            // the setting.
            if (_availableElementsControl != null)
            {
                _availableElementsControl.ResetLoad();
            }
            DialogOptionsHelper.OnlyRecentLibraries = _cbOnlyRecentLibs.Checked;
        }

        private void _cbOverwriteWithoutPrompt_CheckedChanged(object sender, EventArgs e)
        {
            DialogOptionsHelper.OverwriteProfileWithoutPrompt = _cbOverwriteWithoutPrompt.Checked;
        }

        /// <summary>
        /// For a user selection, the location moves to the profile's containing source, which
        /// refills the list through the location handler with the same profile preselected. The
        /// available elements reload and ProfileChanged is raised.
        /// </summary>
        void OnProfileComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bDuringFillingProfiles)
            {
                if (SelectedActiveProfile != null)
                {
                    _locationComboBox.SelectedItem = SelectedActiveProfile.ContainingSource;
                }

                if (_availableElementsControl != null)
                {
                    _availableElementsControl.ReloadContent();
                }

                RaiseProfileChanged(false);
            }

            // Runs even during a fill, so the buttons follow every selection change.
            UpdateControlStates();
        }
        #endregion


        #region Extension / Profile Change / New / Branch / Delete
        /// <summary>
        /// Names of the listed profiles. They are passed to the name dialog as existing names and
        /// used to find a free name proposal.
        /// </summary>
        string[] CurrentProfileNames
        {
            get
            {
                List<string> allNames = new List<string>();
                foreach (object item in _profileComboBox.Items)
                {
                    VisualizationProfile profile = item as VisualizationProfile;
                    if (profile != null)
                    {
                        allNames.Add(profile.Name);
                    }
                }
                return allNames.ToArray();
            }
        }

        string[] CurrentExtensionNames
        {
            get
            {
                List<string> allExtensions = new List<string>();
                foreach (object item in _extensionComboBox.Items)
                {
                    VisualizationProfile profile = item as VisualizationProfile;
                    if (profile != null)
                    {
                        allExtensions.Add(profile.Name);
                    }
                }
                return allExtensions.ToArray();
            }
        }

        /// <summary>
        /// Display names of the listed extensions, passed to the extension name dialog as existing
        /// names.
        /// </summary>
        string[] CurrentExtensionDisplayNames
        {
            get
            {
                List<string> allExtensions = new List<string>();
                foreach (object item in _extensionComboBox.Items)
                {
                    IVisualizationExtension profile = item as IVisualizationExtension;
                    if (profile != null)
                    {
                        allExtensions.Add(profile.DisplayName);
                    }
                }
                return allExtensions.ToArray();
            }
        }

        /// <summary>
        /// Proposes "&lt;base&gt;_&lt;n&gt;" with n from 0 to 9, taking the first name not already
        /// listed (compared case-insensitively). It returns empty when no profile is active or all
        /// ten names are taken. Example: base "Standard" with "standard_0" and "Standard_1" listed
        /// gives "Standard_2".
        /// </summary>
        string CalculateNameProposal()
        {
            if (SelectedActiveProfile == null)
            {
                return string.Empty;
            }

            string stBaseName = SelectedProfileText;
            if(UseExtension)
            {
                // In extension mode the base is the extension's Name; if the selection is not an
                // IVisualizationExtension, the profile combo text stays the base.
                IVisualizationExtension extension = SelectedExtension as IVisualizationExtension;
                if (extension != null)
                {
                    stBaseName = extension.Name;
                }
            }

            string stPattern = stBaseName + "_{0}";
            string[] stProfileNames = UseExtension ? CurrentExtensionNames : CurrentProfileNames;
            for (int i = 0; i < 10; i += 1)
            {
                string stTrial = string.Format(stPattern, i);

                string stProfileNameTrials = Array.Find(stProfileNames, delegate(string stProfile) { return stProfile.Equals(stTrial, StringComparison.OrdinalIgnoreCase); });
                if (stProfileNameTrials == null)
                {
                    return stTrial;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Same search as CalculateNameProposal, but the base is the extension combo text and only
        /// extension names are compared.
        /// </summary>
        string CalculateNameProposalExtension()
        {
            if (SelectedExtension == null)
            {
                return string.Empty;
            }
            
            string stBaseName = SelectedExtensionText;
            string stPattern = stBaseName + "_{0}";

            string[] stProfileNames = CurrentExtensionNames;
            for (int i = 0; i < 10; i += 1)
            {
                string stTrial = string.Format(stPattern, i);
                string stProfileNameTrials = Array.Find(stProfileNames, delegate(string stExtension) { return stExtension.Equals(stTrial, StringComparison.OrdinalIgnoreCase); });
                if (stProfileNameTrials == null)
                {
                    return stTrial;
                }
            }
            return string.Empty;
        }

        public bool UseExtension
        {
            get
            {
                return _extensionRadioButton.Checked;
            }
        }

        public bool UseHtml5Controls
        {
            get
            {
                return _rbHtml5Controls.Checked;
            }
        }

        /// <summary>
        /// Returns null in HTML5 mode. That disables Copy and Delete and makes name proposals
        /// empty.
        /// </summary>
        public VisualizationProfile SelectedActiveProfile
        {
            get
            {
                if (UseExtension)
                {
                    return SelectedExtension;
                }
                else if(UseHtml5Controls)
                { 
                    return null;
                }
                else
                {
                    return SelectedProfile;
                }
            }
        }

        /// <summary>
        /// Creates a new profile or extension in the selected source, then refills the list so it
        /// is selected. Any exception is shown as an error message.
        /// </summary>
        private void _btnNew_Click(object sender, EventArgs e)
        {
            try
            {
                // The dongle is checked again on each click, independent of the flag computed in
                // the constructor.
                if (CheckVisuElementToolkitDongleMissing())
                {
                    return;
                }

                // These asserts work only in debug builds. In release, a wrong source type makes
                // the cast below throw InvalidCastException, which the catch reports.
                Debug.Assert(SelectedRepository != null);
                Debug.Assert(SelectedRepository != AllRepositoryLocations.Singleton);
                Debug.Assert(SelectedRepository is RepositorySource);

                RepositorySource repSource = (RepositorySource)SelectedRepository;

                if (UseExtension)
                {
                    EnterExtensionNameDialog dlg = new EnterExtensionNameDialog(CurrentExtensionDisplayNames);

                    IVisualizationExtension extension = (IVisualizationExtension)SelectedExtension;
                    if (extension != null)
                    {
                        dlg.Company = extension.Company;
                        // The dialog is prefilled with the current extension's company and version
                        // and a free name proposal.
                        dlg.Extension = CalculateNameProposal();
                        dlg.Version = extension.Version;
                    }

                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        VisualizationProfile profile = repSource.GetVisualizationProfile(dlg.Extension, false, dlg.Company, dlg.Version);
                        // Marked new so PromptOverwriteProfile does not ask before the first write
                        // to it.
                        profile.NewlyCreated = true;

                        FillAccordingExtensions(profile);
                    }
                }
                else
                {
                    EnterProfileNameDialog dlg = new EnterProfileNameDialog(CurrentProfileNames);
                    dlg.Profile = CalculateNameProposal();
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        VisualizationProfile profile = repSource.GetVisualizationProfile(dlg.Profile);
                        profile.NewlyCreated = true;

                        FillAccordingProfiles(profile);
                    }
                }

                // Raised whether or not the dialog was confirmed.
                RaiseProfileChanged(UseExtension);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualElemRepository_New_Error");
            }
        }

        /// <summary>
        /// Creates a target profile or extension under the entered name and copies the selected one
        /// into it. The copy is then reselected through a refill.
        /// </summary>
        private void _btnCopy_Click(object sender, EventArgs e)
        {
            try
            {
                Debug.Assert(SelectedRepository != null);
                Debug.Assert(SelectedRepository != AllRepositoryLocations.Singleton);
                Debug.Assert(SelectedRepository is RepositorySource);
                Debug.Assert(SelectedActiveProfile != null);

                Cursor = Cursors.WaitCursor;

                RepositorySource repSource = (RepositorySource)SelectedRepository;

                if (UseExtension)
                {
                    EnterExtensionNameDialog dlg = new EnterExtensionNameDialog(CurrentExtensionDisplayNames);

                    IVisualizationExtension extension = (IVisualizationExtension)SelectedExtension;
                    if (extension != null)
                    {
                        dlg.Company = extension.Company;
                        dlg.Extension = CalculateNameProposal();
                        dlg.Version = extension.Version;
                    }

                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        VisualizationProfile profile = repSource.GetVisualizationProfile(dlg.Extension, false, dlg.Company, dlg.Version);
                        // SelectedExtension still returns the original, because the combo box is
                        // refilled only afterwards.
                        repSource.DuplicateExtension(SelectedExtension, profile);
                        profile.NewlyCreated = true;

                        FillAccordingExtensions(profile);
                    }
                }
                else
                {
                    EnterProfileNameDialog dlg = new EnterProfileNameDialog(CurrentProfileNames);
                    dlg.Profile = CalculateNameProposal();
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        VisualizationProfile profile = repSource.GetVisualizationProfile(dlg.Profile);
                        repSource.DuplicateProfile(SelectedProfile, profile);
                        profile.NewlyCreated = true;

                        FillAccordingProfiles(profile);
                    }
                }

                RaiseProfileChanged(UseExtension);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualElemRepository_Copy_Error");
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Asks for confirmation, defaulting to No, and deletes the active profile or extension
        /// from the selected source. This handler does not refill the lists itself;
        /// OnProfilesChanged does that when a source raises ProfileRemoved.
        /// </summary>
        private void _btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                Debug.Assert(SelectedRepository != null);
                Debug.Assert(SelectedRepository != AllRepositoryLocations.Singleton);
                Debug.Assert(SelectedRepository is RepositorySource);
                Debug.Assert(SelectedActiveProfile != null);

                RepositorySource repSource = (RepositorySource)SelectedRepository;

                string stConfirm = string.Format(UseExtension ? Strings.PromptDeleteExtension_Pattern : Strings.PromptDeleteProfile_Pattern, SelectedActiveProfile.ToString(), SelectedRepository.Name);
                bool bDelete = APEnvironment.MessageService.Prompt(stConfirm, PromptChoice.YesNo, PromptResult.No, "PromptDeleteProfile") == PromptResult.Yes;
                
                if (bDelete)
                {
                    repSource.DeleteProfile(SelectedActiveProfile, UseExtension);
                }

                // Raised even when the user answered No.
                RaiseProfileChanged(UseExtension);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualElemRepository_Delete_Error");
            }
        }
        /// <summary>
        /// Mirrors OnProfileComboBoxSelectedIndexChanged for the extension list, but raises
        /// ProfileChanged in extension mode.
        /// </summary>
        void extensionComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            if (!_bDuringFillingExtensions)
            {
                if (SelectedExtension != null)
                {
                    _locationComboBox.SelectedItem = SelectedActiveProfile.ContainingSource;
                }

                if (_availableElementsControl != null)
                {
                    _availableElementsControl.ReloadContent();
                }

                RaiseProfileChanged(true);
            }

            UpdateControlStates();
        }

        /// <summary>
        /// Both the newly checked and the unchecked radio button raise CheckedChanged, so the
        /// shared method can run more than once per switch. It depends only on the current Checked
        /// states.
        /// </summary>
        void profileRadioButton_CheckedChanged(Object sender, EventArgs e)
        {
            UpdateProfileExtensionSelection();
        }

        void extensionRadioButton_CheckedChanged(Object sender, EventArgs e)
        {
            UpdateProfileExtensionSelection();
        }

        /// <summary>
        /// Applies the mode selected by the three radio buttons. Profile mode re-adds the available
        /// elements tab when the toolkit exists. HTML5 mode removes that tab and hides the profile
        /// controls. Then the extension row is shown or hidden, the buttons are moved, and
        /// ProfileChanged is raised.
        /// </summary>
        private void UpdateProfileExtensionSelection()
        {
            if (_profileRadioButton.Checked)
            {
                _rbHtml5Controls.Checked = false;
                _extensionRadioButton.Checked = false;

                _extensionComboBox.Enabled = !_profileRadioButton.Checked;
                // Re-adds the tab removed in HTML5 mode. The count check keeps it from being added
                // twice.
                if (_bVisuElementToolkitAvailable && _tabControl.TabPages.Count < 2)
                {
                    _tabControl.TabPages.Add(_tabPageAvailableElements);
                }
                UpdateControlStates();
            }
            else if (_extensionRadioButton.Checked)
            {
                _profileRadioButton.Checked = false;
                _rbHtml5Controls.Checked = false;
                _extensionComboBox.Enabled = !_profileRadioButton.Checked;
                UpdateControlStates();
            }
            else if(_rbHtml5Controls.Checked)
            { 
                _profileRadioButton.Checked = false;
                _extensionRadioButton.Checked = false;

                if (_tabControl.TabPages.Count > 1)
                {
                    _tabControl.TabPages.RemoveAt(1);
                }
                _cbOnlyRecentLibs.Visible = false;
                _cbOverwriteWithoutPrompt.Visible = false;
                _profileComboBox.Visible = false;
                _btnNew.Visible = false;
                _btnCopy.Visible = false;
                _btnDelete.Visible = false;
                label1.Visible = false;
            }

            // The offset is 0 except in extension mode. Example: button row 60 with offset 27 puts
            // the buttons at 87 in extension mode and back at 60 otherwise.
            int nAdditionalYOffsetButtons = 0;
            if (UseExtension)
            {
                nAdditionalYOffsetButtons = _nYOffsetButtonsForExtension;
                label2.Visible = true;
                _extensionComboBox.Visible = true;
            }
            else
            {
                label2.Visible = false;
                _extensionComboBox.Visible = false;
            }

            _btnDelete.Location = new System.Drawing.Point(_btnDelete.Location.X, _nYPosButtons + nAdditionalYOffsetButtons);
            _btnCopy.Location = new System.Drawing.Point(_btnCopy.Location.X, _nYPosButtons + nAdditionalYOffsetButtons);
            _btnNew.Location = new System.Drawing.Point(_btnNew.Location.X, _nYPosButtons + nAdditionalYOffsetButtons);

            RaiseProfileChanged(UseExtension);
        }

        /// <summary>
        /// Unlike SelectedActiveProfile, HTML5 mode does not give null here; it falls through to
        /// the profile combo selection.
        /// </summary>
        internal VisualizationProfile GetSelectedProfile()
        {
            VisualizationProfile profile = null;
            if(_extensionRadioButton.Checked)
            {
                profile = _extensionComboBox.SelectedItem as VisualizationProfile;
            }
            else
            {
                profile = _profileComboBox.SelectedItem as VisualizationProfile;
            }

            return profile;
        }
        #endregion

        /// <summary>
        /// Case-sensitive exact name match against every installed element, across all locations.
        /// </summary>
        private bool isElementInRepo(string elementName)
        {
            foreach (IVisualElementIdentification elem in APEnvironment.VisualElementRepository.AllInstalledElements)
            {
                if (elem.Name == elementName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the element name from the file's /Html5Control/General/Name node. Setting
        /// XmlResolver to null stops external resources from being resolved. It asks before
        /// overwriting only when that name is already installed; any read failure, including a
        /// missing node, is logged and returns true, so installation goes ahead.
        /// </summary>
        private bool OverrideHandlingForExternInstall(string path)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);
                string strElementName = doc.DocumentElement.SelectSingleNode("/Html5Control/General/Name").InnerText;

                if (isElementInRepo(strElementName))
                {
                    string strPrompt = string.Format(Strings.PromptOverwrite, strElementName, SelectedRepository.Name);
                    return APEnvironment.MessageService.Prompt(strPrompt, PromptChoice.YesNo, PromptResult.No, "VisualElemRepository_Overwrite_Prompt") == PromptResult.Yes;

                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error while reading xml file:" + ex.Message);
                return true;
            }
        }
        
        /// <summary>
        /// Installs an HTML5 element by running a separate process and blocking until it exits,
        /// with the dialog disabled. A nonzero exit code shows the collected error output. The
        /// HTML5 control list is refreshed in either case.
        /// </summary>
        public void InstallHTML5ControlExtern(string path)
        {
            if (!OverrideHandlingForExternInstall(path))
            {
                return;
            }
            IRepositorySource selectedRepString = SelectedRepository;
            IProgressCallback callback = null;

            try
            {
                // OEM customization can replace the executable and the leading parameters; null
                // means the value is not set.
                string exe = ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("VisualElemRepository", "ExternalHTML5InstallExecutable");
                string param = ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("VisualElemRepository", "ExternalHTML5InstallParameters");
                UpdateControlsStateForElementInstallation(true, ref callback);
                string profileName = APEnvironment.ProfileName;

                string executableName = Application.ExecutablePath;
                // Runs the current executable headless. Example: profile P, UI culture en,
                // repository R, path x.xml give --noUI --noConsole --profile='P' --culture='en'
                // --installHTML5Element 'R' 'x.xml'.
                string arguments = "--noUI --noConsole --profile='" + profileName + "' " +
                                    "--culture='" + Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName + "' " +
                                   "--installHTML5Element '" + selectedRepString.Name + "' " + "'" + path + "'";
                if (exe != null)
                {
                    executableName = exe;
                }
                if (param != null)
                {
                    // Custom parameters replace the noUI, noConsole and culture part; the profile
                    // and install arguments are appended after them.
                    arguments = param + " --profile = '" + profileName + "' --installHTML5Element '" + selectedRepString.Name + "' " + "'" + path + "'";
                }
                Process process = new Process();
                process.StartInfo = new ProcessStartInfo
                {
                    FileName = executableName,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                process.Start();
                process.WaitForExit();//wait for the process to complete, before proceed furthter with execution of the current thread.
                StringBuilder builder = new StringBuilder();
                // Error output is read after exit, and its lines are joined without separators
                // into the text passed to the error message.
                while (!process.StandardError.EndOfStream)//check if it has reserved the standard error
                {
                    builder.Append(process.StandardError.ReadLine());
                }
                string mess = builder.ToString();
                builder.Clear();
                if (process.ExitCode != 0)
                {
                    string message = Strings.InstallHtml5Error;
                    message = string.Format(message, path, mess);
                    APEnvironment.MessageService.Error(message, "InstallHtml5ElementError", message);
                }

                APEnvironment.VisualElementRepository.RefillHtml5Controls();
            }
            finally
            {
                UpdateControlsStateForElementInstallation(false, ref callback);
            }
        }

        /// <summary>
        /// Installs in-process into the selected source. The file's folder is stored in the options
        /// before the attempt, so it is remembered even if installation fails.
        /// </summary>
        public void InstallHTML5Control(string path)
        {
            IRepositorySource selectedRepString = SelectedRepository;
            IProgressCallback callback = null;
            OptionsHelper.Html5ControlFolder = Path.GetDirectoryName(path);

            try
            {
                UpdateControlsStateForElementInstallation(true, ref callback);
                APEnvironment.VisualElementRepository.InstallHtml5Element(selectedRepString, path);
            }
            finally
            {
                UpdateControlsStateForElementInstallation(false, ref callback);
            }
        }

        /// <summary>
        /// Before installing, it starts an engine-level lengthy operation, disables the whole form
        /// and shows the wait cursor. Afterwards it reports the finishing task, finishes the
        /// callback and re-enables the form. The callback is passed by ref so the after call gets
        /// the one created here; it stays null if starting failed.
        /// </summary>
        private void UpdateControlsStateForElementInstallation(bool bBeforeInstalling, ref IProgressCallback callback)
        {
            if (bBeforeInstalling)
            {
                callback = APEnvironment.Engine.StartLengthyOperation();
                callback.NextTask(Strings.InstallingElements_Title, -1, "");
                this.Enabled = false;
                Cursor.Current = Cursors.WaitCursor;
            }
            else
            {
                if (callback != null)
                {
                    callback.NextTask(Strings.Html5Dlg_FinishInstall, -1, "");
                    callback.Finish();
                }
                this.Enabled = true;
                Cursor.Current = Cursors.Default;

            }
        }

        private void _rbHtml5Controls_CheckedChanged(object sender, EventArgs e)
        {
            UpdateProfileExtensionSelection();
        }
    }
}
