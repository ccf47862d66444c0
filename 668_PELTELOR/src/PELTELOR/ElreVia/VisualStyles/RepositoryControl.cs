/*
 * Lets the user manage visualization styles in one repository location or in all of them. A combo
 * box lists each entry of Repository.Singleton.Sources plus a final "all repositories" string. The
 * selected entry filters the embedded StyleBrowserControl, and the browser's selection enables
 * Install, Uninstall and Preview. Initialize must be called before the control loads, because
 * OnLoad passes the stored flags and persistence key to the browser. Button states are recomputed
 * after every location or selection change, and browser selection changes are passed on through
 * SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualStyles
{
    public partial class RepositoryControl : UserControl
    {
        /// <summary>
        /// Set only by Initialize and read once in RefillContent; if Initialize is never called,
        /// the browser receives default values.
        /// </summary>
        private bool _bSimpleMode;
        private bool _bSelectMode;
        private Guid _gdPersistenceKey;

        public RepositoryControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Raised after UpdateControlStates, so subscribers see buttons that already match the new
        /// selection.
        /// </summary>
        public event EventHandler SelectionChanged;

        #region Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Skipped in the designer, so the design surface never initializes the browser against
            // Repository.Singleton.
            if (!DesignMode)
            {
                RefillContent();
            }
        }

        public void Initialize(bool bSelectMode, bool bSimpleMode, Guid gdPersistenceKey)
        {
            _bSelectMode = bSelectMode;
            _bSimpleMode = bSimpleMode;
            _gdPersistenceKey = gdPersistenceKey;
        }

        private void RefillContent()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The browser must be initialized before RefillLocations, because selecting a
                // combo item raises SelectedIndexChanged, which calls SetRepositoryFilter on the
                // browser.
                _styleBrowserControl.Initialize(
                    Repository.Singleton, 
                    _bSelectMode, 
                    _bSimpleMode,
                    _gdPersistenceKey);
                RefillLocations();
                UpdateControlStates();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void UpdateControlStates()
        {
            // src is null when the "all repositories" string is selected; install then stays
            // disabled and preview searches without a source.
            IRepositorySource src = SelectedRepository;
            _btnInstall.Enabled = (src != null);
            _btnUninstall.Enabled = (src != null) && (SelectedStyles.Length > 0);
            // Preview needs exactly one selected style that Repository.Singleton can still
            // resolve, either in the selected source or without a source when src is null.
            _preview.Enabled = (SelectedStyles.Length == 1) 
                && IsUsableStyle(SelectedStyles[0], src);
            if (src != null)
            {
                // For example, a root folder of C:\Styles is shown as "(C:\Styles)".
                _locationPathLabel.Text = "(" + Utilities.NormalizePath(src.RootFolder, false) + ")";
            }
            else
            {
                _locationPathLabel.Text = string.Empty;
            }
        }

        private static bool IsUsableStyle(IVisualizationStyleIdentification styleIdent, IRepositorySource repos)
        {
            return repos != null 
                ? Repository.Singleton.FindStyle(styleIdent, repos) != null
                : Repository.Singleton.FindStyle(styleIdent) != null;
        }

        private void RefillLocations()
        {
            // The current item is remembered so the rebuilt list can reselect it. On the first
            // fill it is null, so the first entry is chosen: the first source, or the "all" string
            // when there are no sources.
            object selected = _cbLocation.SelectedItem;
            try
            {
                _cbLocation.BeginUpdate();
                _cbLocation.Items.Clear();
                foreach (IRepositorySource src in Repository.Singleton.Sources)
                {
                    _cbLocation.Items.Add(src);
                }
                // This string entry is always added, so the list is never empty after a refill,
                // and casting it to IRepositorySource gives null.
                _cbLocation.Items.Add(PELTELOR.ElreVia.VisualStyles.Resources.Strings.AllRepositories_Name);
            }
            finally
            {
                _cbLocation.EndUpdate();
                if (selected == null && _cbLocation.Items.Count > 0)
                {
                    selected = _cbLocation.Items[0];
                }
                if (selected != null)
                {
                    _cbLocation.SelectedItem = selected;
                }
            }
        }

        #endregion


        #region Event Handlers

        /// <summary>
        /// The selection is captured before the dialog opens, because editing may rebuild the list,
        /// and it is reapplied after RefillLocations.
        /// </summary>
        private void OnEditLocationsButtonClick(object sender, EventArgs e)
        {
            IRepositorySource selectedSrc = SelectedRepository;
            EditRepositoryLocationsDialog dialog = new EditRepositoryLocationsDialog();

            // The same fixed key is used to restore and to store the dialog's size and position.
            Guid dlgId = new Guid("{51E53C5E-FE8E-4a24-946D-40071DE85AAE}");
            DialogHelper.RestoreStateWithPosition(dialog, dlgId);
            dialog.ShowDialog(this);
            DialogHelper.StoreState(dialog, dlgId);
            RefillLocations();
            if (selectedSrc != null)
            {
                _cbLocation.SelectedItem = selectedSrc;
            }
        }

        private void OnLocationComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                IRepositorySource selectedSrc = SelectedRepository;
                // The filter receives null for the "all repositories" entry.
                _styleBrowserControl.SetRepositoryFilter(selectedSrc);
                UpdateControlStates();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        internal IRepositorySource SelectedRepository
        {
            get
            {
                return _cbLocation.SelectedItem as IRepositorySource;
            }
        }

        internal IVisualizationStyleIdentification[] SelectedStyles
        {
            get
            {
                IVisualizationStyleIdentification[] idents;
                IRepositorySource[] repos;
                // Only the identifications are used; the repository array from the browser is
                // discarded.
                _styleBrowserControl.GetSelectedStyles(out idents, out repos);
                return idents;
            }
        }


        /// <summary>
        /// Parses every style file in src and returns true when a style that stays installed names
        /// a removed style as its base. For example, if Derived is based on Base and only Base is
        /// removed, Base is dropped as a base style, Derived survives, and its base matches, giving
        /// a count of 1. Matching compares DisplayName strings and checks only styles in src.
        /// </summary>
        private bool CausesMissingReferences(IRepositorySource src, IEnumerable<IVisualizationStyleIdentification> toUninstall)
        {
            List<VisualizationStyleMetaInfo> metaInfoToCheck = new List<VisualizationStyleMetaInfo>();
            foreach (IVisualizationStyleMetaInformation metaInfo in Repository.Singleton.GetAllStylesUnchecked(src))
            {
                string filePath = src.GetFilePath(metaInfo.Identification);
                metaInfoToCheck.Add(StylesParser.ParseFileToMetaInfo(filePath));
            }

            //Filter out the base ones
            metaInfoToCheck.RemoveAll(info => info.BaseStyleDisplayName == null);
            //Remove entries to be deleted
            metaInfoToCheck.RemoveAll(info => Fun.Exists(toUninstall, innerInfo => innerInfo.DisplayName == info.Identification.DisplayName));
            //Remove all where base style is being deleted
            metaInfoToCheck.RemoveAll(info => !Fun.Exists(toUninstall, innerInfo => innerInfo.DisplayName == info.BaseStyleDisplayName));

            return metaInfoToCheck.Count > 0;
        }

        private void _btnUninstall_Click(object sender, EventArgs e)
        {
            // A snapshot, so the prompt and the uninstall loop work on the same set.
            IVisualizationStyleIdentification[] styleIdents = SelectedStyles;
            // A dependency warning replaces the normal confirmation; otherwise the singular or
            // plural prompt is chosen by count. Both default to Yes.
            if (CausesMissingReferences(SelectedRepository, styleIdents))
            {
                if (APEnvironment.Engine.MessageService.Prompt(PELTELOR.ElreVia.VisualStyles.Resources.Strings.DeleteCausesPendingDependenciesDeleteNevertheless, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
                {
                    return;
                }
            }
            else
            {
                string prompt =
                    (styleIdents.Length == 1)
                    ? PELTELOR.ElreVia.VisualStyles.Resources.Strings.DeleteStylePrompt
                    : PELTELOR.ElreVia.VisualStyles.Resources.Strings.DeleteStylesPrompt;
                if (APEnvironment.Engine.MessageService.Prompt(prompt, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
                {
                    return;
                }
            }

            // Failures are collected per style so one failed uninstall does not stop the others,
            // and they are reported together in one error.
            StringBuilder errorDetails = new StringBuilder();
            try
            {
                this.Cursor = Cursors.WaitCursor;
                foreach (IVisualizationStyleIdentification ident in styleIdents)
                {
                    try
                    {
                        Repository.Singleton.UninstallVisualizationStyle(SelectedRepository, ident);
                    }
                    catch (Exception ex)
                    {
                        // Each line has the form "Name: exception", where the exception's full
                        // string form is included.
                        errorDetails.AppendLine(
                            string.Format("{0}: {1}", ident.LocalizedDisplayName, ex));
                    }
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
            if (errorDetails.Length > 0)
            {
                APEnvironment.Engine.MessageService.Error(Utilities.LimitNumberOfLines(errorDetails));
            }
        }

        private void _btnInstall_Click(object sender, EventArgs e)
        {
            IEnumerable<IVisualizationStyleIdentification> installedStyles;
            IEnumerable<IRepositorySource> installDestinations;
            // The installed styles are selected in the browser only when the helper reports
            // success.
            if (InstallationHelper.InstallStylesFromFiles(
                this,
                SelectedRepository,
                out installedStyles,
                out installDestinations))
            {
                _styleBrowserControl.SetSelectedStyles(installedStyles, installDestinations, true);
            }
        }

        private void OnStyleSelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        private void _preview_Click(object sender, EventArgs e)
        {
            // Create all preview images
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // All preview images are rendered before the dialog is shown. A rendering error is
                // reported, but the dialog still opens.
                using (IVisualizationStylesPreviewRenderer previewCreator = Repository.Singleton.Preview.CreatePreviewCreator())
                {
                    previewCreator.RenderAllPreviewImages(null);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }


            // Display preview dialog
            StylePreviewDialog dialog = new StylePreviewDialog();
            // Index 0 is used because the Preview button is enabled only when exactly one style is
            // selected.
            dialog.DisplayStyle(SelectedStyles[0].DisplayName);
            dialog.ShowDialog(this);
        }
        #endregion
    }
}
