/*
 * Runs a Windows Forms wizard that lets the user resolve a project whose types or plug-ins the
 * running setup lacks: keep this version (optionally installing missing add-ons), switch to
 * another matching installation, or create a new installation. Initialize must run before the form
 * is shown. It starts background tasks that fill the add-on, lookup-table and installation fields,
 * and their continuations update radio buttons through Invoke-marshalling helpers. The visible
 * page order is rebuilt from the current page and radio buttons on every Back, Next or check
 * change, and the selection and details pages wait for the tasks when entered. Finish either
 * queues actions for missing types or hands work to the installer, then closes the project, shuts
 * down the engine and exits the process.
 */
namespace ELREVIA.InstallerIntegration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using _3S.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ControlsContrib;
    using PELTELOR.ElreVia.ControlsContrib.Controls;
    using PELTELOR.ElreVia.ControlsContrib.Forms;
    using _3S.ElreVia.PackageManagement;
    using PELTELOR.ElreVia.Utilities;
    using ELREVIA.InstallerIntegration.Data;

	#region class ProjectInspectionWizardDialog
	/// <summary>
	/// The base WizardDialog supplies wizardControl and the Back, Next, Finish and page-enter hooks
	/// overridden here.
	/// </summary>
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_elrevia_modularization.htm")]
    public class ProjectInspectionWizardDialog : WizardDialog
    {
        /// <summary>
        /// Neighbours of the selected page in the last computed sequence; null at either end. Back
        /// and Next move to these.
        /// </summary>
        private WizardPage _previousPage;
        private WizardPage _nextPage;

        /// <summary>
        /// Null until Initialize runs; most page and finish logic dereferences it.
        /// </summary>
        private WizardContext _context;

        /// <summary>
        /// Written through out parameters by the add-ons task and read on the UI thread only after
        /// that task is awaited. _unknownTypes is filled only on the InstallerAPI path and stays
        /// null when inspection data is supplied.
        /// </summary>
        private IEnumerable<IAddOnInformation> _requiredAddOns;
        private IEnumerable<IAddOnInformation> _optionalAddOns;
        private IEnumerable<GuidAndVersion> _unknownTypes;
        private IEnumerable<IInstallation> _matchingInstallations;

        /// <summary>
        /// _allPluginsToAddOn is keyed by owning plug-in GUID and version; _typeToAddOn is keyed by
        /// type GUID with the owning plug-in's version.
        /// </summary>
        private IDictionary<GuidAndVersion, IAddOnInformation> _allPluginsToAddOn;
        private IDictionary<GuidAndVersion, IAddOnInformation> _typeToAddOn;
        /// <summary>
        /// Non-null only after CalculateAddOnsFromInspectionData; its presence switches IsOrLater
        /// and several add-on rules to the inspection-data branches.
        /// </summary>
        private Data.ProjectInspectionData _inspectionData;

        private Task _addonsTask;
        private Task _installationsTask;

        /// <summary>
        /// Path of the error file written when unknown types are found; removed again when the form
        /// closes.
        /// </summary>
        private string _missingPluginsFile;
        /// <summary>
        /// Set while RestoreStates pushes saved values into the radio buttons, so the
        /// CheckedChanged handler's StoreStates call does not write half-restored state back.
        /// </summary>
        private bool _duringRestoreStates;

        private UIHelper _uiHelper = new UIHelper();

        public ProjectInspectionWizardDialog()
        {
            //This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        #region Overrides

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            // Guarded so a dialog that never wrote an error file, or whose file is already gone,
            // skips the delete.
            if (!string.IsNullOrEmpty(_missingPluginsFile) && AuthFile.Exists(_missingPluginsFile))
            {
                AuthFile.Delete(_missingPluginsFile);
            }
        }

        /// <summary>
        /// Runs on a thread-pool task. Required add-ons come from mandatory types whose type GUID
        /// is among the missing ones; optional add-ons start as all optional packages. Missing
        /// GUIDs with no mandatory entry are searched by GUID, and any found add-on that is in the
        /// optional list moves to the required list. Example: missing {A, B}, mandatory lists only
        /// A, so B is searched; if the search yields add-on X and X is optional, X becomes required
        /// and leaves the optional list.
        /// </summary>
        private void CalculateAddOnsFromInspectionData(WizardContext context,
            Data.ProjectInspectionData data,
            out IEnumerable<IAddOnInformation> requiredAddons,
            out IEnumerable<IAddOnInformation> optionalAddOns,
            out IDictionary<GuidAndVersion, IAddOnInformation> allPluginsToAddOn,
            out IDictionary<GuidAndVersion, IAddOnInformation> typeToAddon)
        {
            // Stored on the instance rather than returned, so the other members can later choose
            // their inspection-data branches.
            _inspectionData = data;

            // Distinct collapses several missing types that map to equal add-on objects into one
            // entry.
            var localRequiredAddons = data.MandatoryTypes.Where(p => context.MissingTypeGuids.Contains(p.TypeGuid))
                .Select(AddOnInformation.FromInspectionData)
                .Distinct()
                .ToList();


            var tmpOptionalAddons = new List<IAddOnInformation>(data.OptionalPackages.Select(AddOnInformation.FromInspectionData));

            ///////////////////////////////////////////////////////////////////////////////
            // Special handling for types from the .NET plug-in (e.g. WPF in Control Panel
            // (SE), application subtypes / custom devices, ...):
            // The AddOns of the required .NET types cannot be defined from the inspection
            // data.
            // Use the searching by GUID instead.
            var unknownTypes = context.MissingTypeGuids
                .Where(p => Array.TrueForAll(data.MandatoryTypes, t => t.TypeGuid != p))
                .Select(add => new GuidAndVersion(add, null));

            // unknownTypes is a lazy query; Any evaluates it here, and the same query is
            // enumerated again by DiscoverAddOns.
            if (unknownTypes.Any())
            {
                // Results with an empty Id are dropped before any matching by Id.
                var additionalRequiredAddOns =
                    InstallerAPI.InstallerService.DiscoverAddOns(unknownTypes, true, Extensions.ToTypeSearchCriteria).Where(x => x.Id != Guid.Empty).ToList();
                
                // The order matters: add-ons already required are removed first, matching optional
                // ones are then copied into the required list, and only after that are they
                // removed from the optional list. Only discovered add-ons that also appear in the
                // optional list end up required.
                additionalRequiredAddOns.RemoveAll(p => localRequiredAddons.Exists(q => q.Id == p.Id));
                // OfType keeps only AddOnInformation instances from the optional list.
                localRequiredAddons.AddRange(tmpOptionalAddons.Where(p => additionalRequiredAddOns.Any(q => q.Id == p.Id)).OfType<AddOnInformation>());
                tmpOptionalAddons.RemoveAll(p => additionalRequiredAddOns.Exists(q => q.Id == p.Id));
            }
            ///////////////////////////////////////////////////////////////////////////////

            requiredAddons = localRequiredAddons;
            optionalAddOns = tmpOptionalAddons;
            // Union merges both arrays and keeps only entries with a non-empty owning plug-in
            // GUID.
            var packages = data.MandatoryTypes.Union(data.OptionalPackages).Where(p => p.OwningPluginGuid != Guid.Empty);
            // Entries without a resolvable add-on are dropped. Distinct removes pairs that are
            // fully equal, but two pairs with the same key and different add-ons make ToDictionary
            // throw, which faults the add-ons task.
            allPluginsToAddOn = packages.Select(p => new KeyValuePair<GuidAndVersion, IAddOnInformation>(new GuidAndVersion(p.OwningPluginGuid, (Version)p.OwningPluginVersion), AddOnInformation.FromInspectionData(p)))
                .Where(q => q.Value != null).Distinct().ToDictionary(x => x.Key, x => x.Value);
            // No Distinct here, so any repeated type GUID and version key makes ToDictionary
            // throw.
            typeToAddon = packages.Select(p => new KeyValuePair<GuidAndVersion, IAddOnInformation>(new GuidAndVersion(p.TypeGuid, (Version)p.OwningPluginVersion), AddOnInformation.FromInspectionData(p)))
                .Where(q => q.Value != null).ToDictionary(x => x.Key, x => x.Value);
        }

        public void Initialize(WizardContext context, Data.ProjectInspectionData inspectionData)
        {
            _context = context;
            // The overview subtitle is formatted with the profile name from the context.
            _overviewPage.SubTitle = string.Format(Strings.Header_Installation_Too_Old_3, context.ProfileName);
            ShowCompareButton();

            // We need a user interface thread/dispatcher to prevent the exception:
            // "To support nested-ness, this dispatcher needs to know the creating thread", 
            // which happens when inspecting a new project with missing plugins.
            // E.g. with Automation Studio and newer profile version than the installation;
            // if DownloadNewInstallation.RadioButton.Enabled is determined in a wrong thread/dispatcher,
            // then the call stack looks like:
            // -------------------
            // => System.Windows.Threading.Dispatcher.VerifyAccess
            // => System.Windows.Controls.Control.set_IsEnabled
            // => System.Windows.Controls.RadioButton.set_Enabled
            // => ProjectInspectionWizardDialog.Initialize
            // => ObjectsProjectArchiveLink.ComparableDictionary<TKey,TValue>.ExecuteCommandForAllEntries
            // => ProjectUpdateConfigurator.ProjectUpdateConfigurator.CheckProject
            // => InstallerIntegration.UpdateServiceExtension.CheckProjectWithProject
            // -------------------
            Task.Run(() => SetEnabledSafe(_rbDownloadNewInstallation, InstallerAPI.InstallerService.CanCreateInstallation(context.ProfileName)));
            // With inspection data the lists are derived locally; without it
            // InstallerAPI.CalculateAddOns also fills _unknownTypes. Example: inspectionData null,
            // so _unknownTypes is set and may later disable both install options.
            _addonsTask = inspectionData != null ? 
                Task.Run(() => CalculateAddOnsFromInspectionData(_context, inspectionData, out _requiredAddOns, out _optionalAddOns, out _allPluginsToAddOn, out _typeToAddOn)) :
                Task.Run(() => InstallerAPI.CalculateAddOns(_context, out _requiredAddOns, out _optionalAddOns, out _unknownTypes, out _allPluginsToAddOn, out _typeToAddOn));
            // The continuation runs on a pool thread, not the UI thread, so every control change
            // below goes through the Safe helpers.
            _addonsTask.ContinueWith(_ =>
            {
                #region Oem customization
                // An OEM predicate on the add-on Id may narrow the required list; the Where result
                // stays lazy.
                if (APEnvironment.Engine.OEMCustomization.HasValue("InstallerIntegration", "FilterAddOnGuid"))
                {
                    var oemSetting = APEnvironment.Engine.OEMCustomization.GetValue("InstallerIntegration", "FilterAddOnGuid");
                    if (oemSetting is Func<Guid, bool> func)
                    {
                        _requiredAddOns = _requiredAddOns.Where(x => func(x.Id));
                    }
                }
                #endregion

                // A null _unknownTypes, as on the inspection-data path, counts as zero.
                var missingTypes = _unknownTypes?.Count() ?? 0;
                SetMissingTypesErrorSafe(missingTypes);
                // With no unknown types, the download option stays enabled only if a new
                // installation would install at least one optional add-on. When an OEM optional
                // filter is configured this narrowing is skipped.
                if (missingTypes == 0)
                {
                    // When ALL packages are installed there is no help!
                    // but when SOME packages are missing we want to have the chance
                    // to download the optionals as well
                    // [651377] only do that if there are missing optional packages
                    if (APEnvironment.Engine.OEMCustomization.HasValue("InstallerIntegration", "FilterOptionalAddOns")) return;
                    // CalculateOptionalAddOnsFor also writes the action text and type onto the
                    // add-ons it returns.
                    var atLeastOneOptionalToBeInstalled = CalculateOptionalAddOnsFor(true).Any();
                    if (_rbDownloadNewInstallation.Enabled)
                    {
                        SetEnabledSafe(_rbDownloadNewInstallation, atLeastOneOptionalToBeInstalled);
                    }
                }
            });

            // Installations are matched against either all profile plug-ins or the owning plug-in
            // of each mandatory type.
            _installationsTask = Task.Run(() => InstallerAPI.DetermineMatchingInstallations(_context,
                inspectionData == null ? _context.ProfilePlugins.Keys : inspectionData.MandatoryTypes.Select(t => new GuidAndVersion(t.OwningPluginGuid, (Version)t.OwningPluginVersion)),
                out _matchingInstallations));
            // Enables the other-installation option only when at least one installation matched.
            _installationsTask.ContinueWith(_ => SetEnabledSafe(_rbUseOtherInstallation, _matchingInstallations.Any()));
        }

        /// <summary>
        /// Sets 'Enabled' property of the given radiobutton <paramref name="rb"/> in a safe manner.
        /// It checks, whether running on the main UI thread to prevent exceptions resulting from access
        /// to UI components from other threads.
        /// </summary>
        /// <param name="rb">The given radiobutton</param>
        /// <param name="value">The new property value</param>
        private void SetEnabledSafe(RadioButton rb, bool value)
        {
            // Off the UI thread the call re-enters itself through Invoke, so the else branch
            // always runs on the control's thread.
            if (rb.InvokeRequired)
            {
                Action a = () => SetEnabledSafe(rb, value);
                rb.Invoke(a);
            }
            else
            {
                rb.Enabled = value;
                // A disabled radio button is also unchecked, so no disabled option can stay
                // selected.
                if (!rb.Enabled) rb.Checked = false;
            }            
        }

        /// <summary>
        /// Sets missing types' messages in a safe manner. It checks, whether the call of 
        /// HandleUnknownTypes(int) is running on the main UI thread to prevent exceptions
        /// resulting from access to UI components from other threads.
        /// </summary>
        /// <param name="numberMissingTypes">Number of missing types to set</param>
        private void SetMissingTypesErrorSafe(int numberMissingTypes)
        {
            // Zero or a negative count does nothing, so no error file is written.
            if (numberMissingTypes > 0)
            {
                if (InvokeRequired)
                {
                    Action a = () => SetMissingTypesErrorSafe(numberMissingTypes);
                    Invoke(a);
                }
                else
                {
                    HandleUnknownTypes(numberMissingTypes);
                    // If installations are known to match, the other-installation option is
                    // preselected; a still-null list leaves the selection unchanged.
                    if (_matchingInstallations != null && _matchingInstallations.Any())
                    {
                        _rbUseOtherInstallation.Checked = true;
                    }

                    // The path is kept so OnFormClosed can delete the file.
                    _missingPluginsFile = Common.WriteErrorFile(_unknownTypes);
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The initial call selects the first page of the computed sequence, replacing the page
            // index set by InitializeComponent.
            UpdatePageSequence(true);
            RestoreStates();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            StoreStates();
        }
        #endregion

        #region WizardDialog
        private void RestoreStates()
        {
            _duringRestoreStates = true;

            // The two overview buttons are always restored as opposites, so exactly one is
            // checked.
            _rbContinueWithThisVersion.Checked = OptionHelper.ContinueWithThisVersionChecked;
            _rbSelectVersion.Checked = !OptionHelper.ContinueWithThisVersionChecked;
            _rbUseOtherInstallation.Checked = OptionHelper.UseOtherInstallationChecked;
            _rbContinueWithoutAddOns.Checked = OptionHelper.ContinueAnywayChecked;

            _duringRestoreStates = false;
            // One recalculation runs after all buttons are set, because updates fired during
            // restore used partial state.
            UpdatePageSequence(false);
        }

        private void StoreStates()
        {
            // _rbSelectVersion is not stored; it is restored as the complement of the continue
            // option.
            if (_duringRestoreStates) return;

            OptionHelper.ContinueWithThisVersionChecked = _rbContinueWithThisVersion.Checked;
            OptionHelper.UseOtherInstallationChecked = _rbUseOtherInstallation.Checked;
            OptionHelper.ContinueAnywayChecked = _rbContinueWithoutAddOns.Checked;
        }

        /// <summary>
        /// Rebuilds the page sequence and the wizard button states. Only the initial call changes
        /// the page; later calls keep the current page and recompute its neighbours.
        /// </summary>
        private void UpdatePageSequence(bool initialCall)
        {
            var pages = CalculateVisibleWizardPages();

            WizardPage selectedPage;
            if (initialCall)
            {
                SelectPage(pages[0]);
                selectedPage = pages[0];
            }
            else
            {
                selectedPage = GetSelectedPage();
            }

            // A page missing from the sequence gives -1: Back is off and Next leads to the
            // sequence's first page. An empty sequence gives neither Back nor Next.
            var index = Array.IndexOf(pages, selectedPage);

            _previousPage = null;
            if (index > 0)
            {
                _previousPage = pages[index - 1];
            }

            _nextPage = null;
            if (index < pages.Length - 1)
            {
                _nextPage = pages[index + 1];
            }

            // Cancel is always on, and Close and Help are always off.
            wizardControl.EnableBackButton = _previousPage != null ? WizardControl.Status.Yes : WizardControl.Status.No;
            wizardControl.EnableCancelButton = WizardControl.Status.Yes;
            wizardControl.EnableCloseButton = WizardControl.Status.No;
            wizardControl.EnableNextButton = _nextPage != null ? WizardControl.Status.Yes : WizardControl.Status.No;

            // Finish is blocked on the selection page while the other-installation option has no
            // listed installation selected, and on the details page once the add-ons task has
            // faulted. Otherwise it is on only at the last page.
            if (selectedPage == _selectionPage && _rbUseOtherInstallation.Checked && _lvInstallations.SelectedItems.Count == 0)
            {
                wizardControl.EnableFinishButton = WizardControl.Status.No;
            }
            else if (selectedPage == _detailsPage && _addonsTask.IsFaulted)
            {
                wizardControl.EnableFinishButton = WizardControl.Status.No;
            }
            else
            {
                wizardControl.EnableFinishButton = _nextPage == null ? WizardControl.Status.Yes : WizardControl.Status.No;
            }
            
            wizardControl.EnableHelpButton = WizardControl.Status.No;
        }

        /// <summary>
        /// The sequence depends on which page is showing. From the overview with the continue
        /// option, the missing-add-ons page is added only if some missing type GUID still has no
        /// type information; otherwise the overview alone is the sequence and Finish applies there.
        /// </summary>
        private WizardPage[] CalculateVisibleWizardPages()
        {
            WizardPage selected = GetSelectedPage();
            if (selected == _overviewPage)
            {
                if (_rbSelectVersion.Checked)
                {
                    return new WizardPage[] { _overviewPage, _selectionPage };
                }
                else if (_rbContinueWithThisVersion.Checked)
                {
                    if (_context.MissingTypeGuids.Any(p => APEnvironment.TryGetTypeInformation(p) == null))
                    {
                        return new WizardPage[] { _overviewPage, _installMissingAddOnsPage };
                    }
                }
            }
            else if (selected == _installMissingAddOnsPage)
            {
                return CalculateMissingAddOnsWizardPages();
            }
            else if (selected == _detailsPage)
            {
                return CalculateDetailsWizardPages();
            }
            else if (selected == _selectionPage)
            {
                return CalculateSelectionWizardPages(selected);
            }

            return new WizardPage[] { _overviewPage };
        }

        private WizardPage[] CalculateSelectionWizardPages(WizardPage currentWizardPage)
        {
            // Using another installation ends at the selection page; downloading or installing
            // adds the details page after it.
            if (_rbUseOtherInstallation.Checked)
            {
                return new WizardPage[] { _overviewPage, _selectionPage };
            }
            else if (_rbDownloadNewInstallation.Checked || _rbInstallMissingAddOns.Checked || currentWizardPage == _selectionPage)
            {
                return new WizardPage[] { _overviewPage, _selectionPage, _detailsPage };
            }

            return new WizardPage[0];
        }

        /// <summary>
        /// _overviewPage.Tag holds the last intermediate page entered (see OnWizardPageEnter), so
        /// Back from details returns to the page that led there.
        /// </summary>
        private WizardPage[] CalculateDetailsWizardPages()
        {
            // goto back button: installmissingaddonspage or overviewpage
            if (_previousPage == _installMissingAddOnsPage || _overviewPage.Tag == _installMissingAddOnsPage)
            {
                return new WizardPage[] { _overviewPage, _installMissingAddOnsPage, _detailsPage };
            }
            return new WizardPage[] { _overviewPage, _selectionPage, _detailsPage };
        }

        private WizardPage[] CalculateMissingAddOnsWizardPages()
        {
            // Installing missing add-ons continues to the details page; continuing without them
            // ends here with Finish.
            if (_rbInstallMissingAddOns.Checked)
            {
                return new WizardPage[] { _overviewPage, _installMissingAddOnsPage, _detailsPage };
            }

            return new WizardPage[] { _overviewPage, _installMissingAddOnsPage };
        }

        private void SelectPage(WizardPage wizardPage)
        {
            wizardControl.SelectedIndex = wizardControl.WizardPages.IndexOf(wizardPage);
        }

        protected override void OnBackClick(object sender, CancelEventArgs e)
        {
            // The first update makes _previousPage and _nextPage reflect the current page and
            // buttons. After the move, the second update recomputes them for the new page. The
            // event is then marked cancelled because the page has already been changed here.
            UpdatePageSequence(false);
            SelectPage(_previousPage);
            UpdatePageSequence(false);
            e.Cancel = true;
        }

        protected override void OnNextClick(object sender, CancelEventArgs e)
        {
            UpdatePageSequence(false);
            SelectPage(_nextPage);
            UpdatePageSequence(false);
            e.Cancel = true;
        }

        /// <summary>
        /// Relies on wizardControl.SelectedIndex being a valid index into WizardPages.
        /// </summary>
        private WizardPage GetSelectedPage()
        {
            var index = wizardControl.SelectedIndex;
            return wizardControl.WizardPages[index];
        }
        #endregion

        #region Event Handling
        private void CheckedChanged(object sender, EventArgs e)
        {
            // Runs for both the button being checked and the one being unchecked, so the sequence
            // is recomputed and saved twice per switch.
            UpdatePageSequence(false);
            StoreStates();
        }

        /// <summary>
        /// If the action throws, the cursor is not reset here; both callers reset it in their
        /// finally blocks.
        /// </summary>
        private void ShowCursor(Cursor cursor, Action action)
        {
            Cursor.Current = cursor;
            action.Invoke();
            Cursor.Current = Cursors.Default;
        }

        protected override void OnWizardPageEnter(WizardPage wp, WizardControl wc)
        {
            base.OnWizardPageEnter(wp, wc);

            // Entering details switches the subtitle to match the chosen mode and rebuilds both
            // add-on lists; FillDetails decides Finish from there.
            if (wp == _detailsPage)
            {
                wizardControl.EnableBackButton = WizardControl.Status.Yes;
                wizardControl.EnableFinishButton = WizardControl.Status.No;

                if (_rbDownloadNewInstallation.Checked)
                {
                    _detailsPage.SubTitle = Strings.SubTitleCreateInstallation;
                }
                else if (_rbInstallMissingAddOns.Checked)
                {
                    _detailsPage.SubTitle = Strings.SubTitleInstallingAddOns;
                }

                FillDetails();
            }
            else if (wp == _selectionPage)
            {
                // Recorded so CalculateDetailsWizardPages knows which page precedes details.
                _overviewPage.Tag = _selectionPage;
                var installationsExist = FillInstallations();
                // FillInstallations returns true only when it fills the list on first entry. On
                // re-entry the list is kept and it returns false, so only a list with more than
                // one row keeps the other-installation choice. Example: one installation listed;
                // first entry selects "use other", a later entry selects download.
                if (installationsExist || _lvInstallations.Items.Count > 1)
                {
                    _rbUseOtherInstallation.Checked = true;
                }
                else
                {
                    _rbDownloadNewInstallation.Checked = true;
                }
            }
            else if (wp == _installMissingAddOnsPage)
            {
                _overviewPage.Tag = _installMissingAddOnsPage;
                // Unknown types disable both install options; otherwise the saved continue-anyway
                // choice is restored as a complementary pair.
                if (_unknownTypes != null && _unknownTypes.Any())
                {
                    HandleUnknownTypes(_unknownTypes.Count());
                }
                else
                {
                    _rbContinueWithoutAddOns.Checked = OptionHelper.ContinueAnywayChecked;
                    _rbInstallMissingAddOns.Checked = !OptionHelper.ContinueAnywayChecked;
                }
            }
            else if (wp == _overviewPage)
            {
                ShowCompareButton();
            }
        }

        private void ShowCompareButton()
        {
            // The compare button is shown only when a project handle exists and that project holds
            // a "ProjectInspectionData" auxiliary entry.
            _btnDetails.Visible = _context != null && _context.ProjectHandle.HasValue && APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(_context.ProjectHandle.Value, "ProjectInspectionData");
        }

        private void HandleUnknownTypes(int numberUnknownTypes)
        {
            // Both options get an error icon carrying the unknown-type count and are disabled.
            // This runs only on the UI thread.
            _errorProviderDownload.SetError(_rbDownloadNewInstallation, string.Format(Strings.NewInstallationNotSupported, numberUnknownTypes));
            _rbDownloadNewInstallation.Enabled = false;
            _errorProviderInstallAddOns.SetError(_rbInstallMissingAddOns, string.Format(Strings.InstallingAddOnsNotSupported, numberUnknownTypes));
            _rbInstallMissingAddOns.Enabled = false;
        }

        /// <summary>
        /// Waits for the installations task if needed, then fills the list once. Installations are
        /// ordered by version, and a placeholder row without a Tag is added when none match. Any
        /// failure disables Finish and returns false.
        /// </summary>
        private bool FillInstallations()
        {
            bool atLeastOne = false;
            try
            {
                if (!_installationsTask.IsCompleted)
                {
                    ShowCursor(Cursors.WaitCursor, () =>
                    {
                        Task.WaitAll(_installationsTask);
                    });
                }

                if (_lvInstallations.Items.Count == 0)
                {
                    // Reached only when the list is empty, so returning to the page does not add
                    // duplicate rows.
                    foreach (var installation in _matchingInstallations.OrderBy(p => p.Version))
                    {
                        atLeastOne = true;
                        ListViewItem lvInstallation = _uiHelper.CreateListViewItem(installation);
                        _lvInstallations.Items.Add(lvInstallation);
                    }

                    if (_lvInstallations.Items.Count == 0)
                    {
                        // No suitable installation has been found
                        var listItem = _uiHelper.CreatePlainTextItem("None", Strings.NoSuitableInstallationFound);
                        _lvInstallations.Items.Add(listItem);
                    }
                    _uiHelper.AdjustListViewColumns(_lvInstallations);
                }
            }
            catch
            {
                wizardControl.EnableFinishButton = WizardControl.Status.No;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            return atLeastOne;
        }

        /// <summary>
        /// Waits for the add-ons task; a faulted task makes WaitAll throw, and the catch reports
        /// the error and closes the dialog. Both lists are cleared and rebuilt on each entry, so
        /// they match the current mode.
        /// </summary>
        private void FillDetails()
        {
            try
            {
                if (!_addonsTask.IsCompleted)
                {
                    ShowCursor(Cursors.WaitCursor, () =>
                    {
                        Task.WaitAll(_addonsTask);
                    });
                }

                bool enableFinish = false;
                // The new-installation mode needs both the download option and the select-version
                // option; the add-new-add-ons mode needs the install option and the continue
                // option.
                bool newInstallation = _rbDownloadNewInstallation.Checked && _rbSelectVersion.Checked;
                bool addNewAddOns = _rbInstallMissingAddOns.Checked && _rbContinueWithThisVersion.Checked;

                _lvAddOn.Items.Clear();
                _lvAddOnOptional.Items.Clear();

                foreach (var addOn in CalculateRequiredAddOnsFor(newInstallation).OrderBy(p => p.Name))
                {
                    _lvAddOn.Items.Add(_uiHelper.CreateListViewItem(addOn));
                    enableFinish |= addOn.ShadowsOrDowngrades();
                }

                foreach (var addOn in CalculateOptionalAddOnsFor(newInstallation).OrderBy(p => p.Name))
                {
                    _lvAddOnOptional.Items.Add(_uiHelper.CreateListViewItem(addOn));
                }

                _uiHelper.AdjustListViewColumns(_lvAddOn, _lvAddOnOptional);

                // The flag starts true when unknown types exist.
                enableFinish = _unknownTypes != null && _unknownTypes.Any();

                // For a new installation the flag is cleared and optional add-ons already
                // installed in the same version are pre-checked.
                if (newInstallation)
                {
                    enableFinish = false;
                    _uiHelper.PreselectInstalledOptionalAddOns(_lvAddOnOptional);
                }
                else
                {
                    // When adding to this version and some required add-on shadows or downgrades,
                    // the flag is set. Otherwise every optional row is unchecked.
                    if (addNewAddOns && _requiredAddOns.Any(p => p.ShadowsOrDowngrades()))
                    {
                        enableFinish = true;
                    }
                    else
                    {
                        // unselect all optional addons in case the user missed unselecting them when switching versions
                        foreach (ListViewItem item in _lvAddOnOptional.Items)
                        {
                            item.Checked = false;
                        }
                    }
                }


                // A set flag turns Finish off. Example: new installation, so the flag is false and
                // Finish is on.
                wizardControl.EnableFinishButton = enableFinish ? WizardControl.Status.No : WizardControl.Status.Yes;
            }
            catch
            {
                APEnvironment.MessageService.Error(Strings.ResolvingAddOnsFailed, "InstallerIntegrationFillDetails");
                base.Close();

                wizardControl.EnableFinishButton = WizardControl.Status.No;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// With inspection data, the recorded profile version is compared directly; otherwise
        /// Common.IsOrLater decides from the profile.
        /// </summary>
        private bool IsOrLater(Version version, Profile profile)
        {
            return _inspectionData != null ? 
                _inspectionData.ProfileVersion.Version >= version : 
                Common.IsOrLater(version, profile);
        }

        /// <summary>
        /// Starts from the current _requiredAddOns and stores the result back into it, so each
        /// later call starts from the previous call's result. For an existing installation, add-ons
        /// already installed with the same Id and version are removed (only at or after
        /// Common.SP19), and so are any that shadow or downgrade.
        /// </summary>
        private IEnumerable<IAddOnInformation> CalculateRequiredAddOnsFor(bool newInstallation)
        {
            var addons = _requiredAddOns.ToList();

            if (newInstallation)
            {
                addons = CalculateRequiredAddOnsForNewInstallation(addons).ToList();
            }
            else
            {
                if (IsOrLater(Common.SP19, _context.Profile))
                {
                    addons.RemoveAll(p => Common.AllInstalledPackages.Any(q => p.Id == q.Id && p.Version == q.Version));
                }
                addons.RemoveAll(p => p.ShadowsOrDowngrades());
            }

            // [651379] set suggested action
            SetAddOnActionFor(newInstallation, addons);

            #region Oem customization
            if (APEnvironment.Engine.OEMCustomization.HasValue("InstallerIntegration", "FilterAddOnGuid"))
            {
                var oemSetting = APEnvironment.Engine.OEMCustomization.GetValue("InstallerIntegration", "FilterAddOnGuid");
                if (oemSetting is Func<Guid, bool> func)
                {
                    // The OEM predicate result is stored lazily and re-evaluated on each
                    // enumeration.
                    _requiredAddOns = addons.Where(x => func(x.Id));
                    return _requiredAddOns;
                }
            }
            #endregion

            _requiredAddOns = addons;
                
            return _requiredAddOns;
        }

        /// <summary>
        /// Mutates and returns the list it is given, in one of three ways. Before SP17, add-ons
        /// that exactly match the add-ons profile are removed. Before Common.SP19, or without
        /// inspection data, optional add-ons that match a type's add-on by Id and version are
        /// added. Otherwise every mandatory type's add-on whose Id is not yet present is added.
        /// </summary>
        private IEnumerable<IAddOnInformation> CalculateRequiredAddOnsForNewInstallation(List<IAddOnInformation> requiredAddOns)
        {
            if (InstallerAPI.IsPriorSp17(_context))
            {
                foreach (var addonVersion in AddOnsProfileManager.GetAddonsProfile())
                {
                    requiredAddOns.RemoveAll(p => p.Id == addonVersion.Key && p.Version == addonVersion.Value);
                }
            }
            else if (!IsOrLater(Common.SP19, _context.Profile) || _inspectionData == null)
            {
                foreach (var elem in _optionalAddOns.Where(p => _typeToAddOn.Values.Any(plugin => plugin.Id == p.Id && plugin.Version == p.Version)))
                {
                    if (!requiredAddOns.Exists(q => q.Id == elem.Id && q.Version == elem.Version))
                        requiredAddOns.Add(elem);
                }	
            }
            else
            {
                // The filter is lazy and AddRange inserts while enumerating it, so an Id added
                // earlier in this same pass already counts. Two mandatory types of one add-on
                // therefore add it once.
                var additionalAddOns = _inspectionData.MandatoryTypes.Select(AddOnInformation.FromInspectionData).Where(p => p != null)
                    .Where(p => !requiredAddOns.Exists(q => q.Id == p.Id));

                requiredAddOns.AddRange(additionalAddOns);
            }
            
            #region Oem customization
            if (APEnvironment.Engine.OEMCustomization.HasValue("InstallerIntegration", "FilterRequiredAddOns"))
            {
                // An OEM function can replace the whole required list.
                if (APEnvironment.Engine.OEMCustomization.GetValue("InstallerIntegration", "FilterRequiredAddOns") is Func<IEnumerable<IAddOnInformation>, IEnumerable<IAddOnInformation>> func)
                {
                    requiredAddOns = func(requiredAddOns).ToList();
                }
            }
            #endregion
            return requiredAddOns;
        }

        private void SetAddOnActionFor(bool newInstallation, IEnumerable<IAddOnInformation> requiredAddOns)
        {
            // A new installation marks the add-ons Required with the Install action; an existing
            // one marks them missing with the Ignore action. Only AddOnInformation instances are
            // changed.
            if (newInstallation)
            {
                _uiHelper.SetAddOnAction(requiredAddOns, Strings.Required, AddOnAction.Install);
            }
            else
            {
                _uiHelper.SetAddOnAction(requiredAddOns, Strings.AddOnMissing, AddOnAction.Ignore);                
            }
        }

        /// <summary>
        /// For a new installation all optional add-ons are offered, except without inspection data,
        /// where those matching a type's add-on by Id and version are left out. This mirrors the
        /// match that CalculateRequiredAddOnsForNewInstallation uses in its middle branch. For an
        /// existing installation, only add-ons whose Id is installed in no version are offered.
        /// </summary>
        private IEnumerable<IAddOnInformation> CalculateOptionalAddOnsFor(bool newInstallation)
        {
            IEnumerable<IAddOnInformation> addons;

            // [651377] moved here from CalculateOptionalAddOns()
            if (newInstallation)
            {
                if (_inspectionData != null)
                {
                    addons = _optionalAddOns;
                }
                else if (_typeToAddOn != null)
                {
                    addons = _optionalAddOns.Where(p => !_typeToAddOn.Values.Any(plugin => plugin.Id == p.Id && plugin.Version == p.Version));
                }
                else
                {
                    addons = _optionalAddOns;
                }
            }
            else
            {
                addons = _optionalAddOns.Where(addon => Array.TrueForAll(Common.AllInstalledPackages, installedPackage => installedPackage.Id != addon.Id));
            }

            #region Oem customization
            if (APEnvironment.Engine.OEMCustomization.HasValue("InstallerIntegration", "FilterOptionalAddOns"))
            {
                if (APEnvironment.Engine.OEMCustomization.GetValue("InstallerIntegration", "FilterOptionalAddOns") is Func<IEnumerable<IAddOnInformation>, IEnumerable<IAddOnInformation>> func)
                {
                    addons = func(addons);
                }
            }
            #endregion

            // Marks the offered add-ons Optional with the Install action; enumerating here also
            // runs the lazy query.
            _uiHelper.SetAddOnAction(addons, Strings.Optional, AddOnAction.Install);

            return addons;
        }

        private void _lvInstallations_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Finish is on only while exactly one installation row is selected.
            wizardControl.EnableFinishButton = _lvInstallations.SelectedItems.Count == 1 ? WizardControl.Status.Yes : WizardControl.Status.No;
        }

        private void _lvAddOnOptional_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Only checked in add-missing mode. Checking an optional add-on that shadows or
            // downgrades turns Finish off unless a required add-on already does; every other
            // change turns Finish on. This also runs when FillDetails checks or unchecks rows.
            if (_rbInstallMissingAddOns.Checked)
            {
                var addon = e.Item.Tag as IAddOnInformation;
                if (e.Item.Checked && addon.ShadowsOrDowngrades())
                {
                    if (!_requiredAddOns.Any(p => p.ShadowsOrDowngrades()))
                    {
                        wizardControl.EnableFinishButton = WizardControl.Status.No;
                        return;
                    }
                }

                wizardControl.EnableFinishButton = WizardControl.Status.Yes;
            }
        }

        private IEnumerable<IAddOnInformation> SelectedOptionalAddOns
        {
            get
            {
                // Lazy; reads the add-on objects stored in the Tag of checked rows at the moment
                // it is enumerated.
                return _lvAddOnOptional.Items.OfType<ListViewItem>().Where(p => p.Checked).Select(lvi => lvi.Tag as IAddOnInformation);
            }
        }

        protected override void OnFinishClick(object sender, EventArgs e)
        {
            base.OnFinishClick(sender, e);

            // Continuing without add-ons only queues actions for the missing types and leaves the
            // process running.
            if (_rbContinueWithoutAddOns.Checked && _rbContinueWithThisVersion.Checked)
            {
                APEnvironment.EventListener.RequiredAddOnsWorker.EnqueueActionsForMissingTypes();
                return;
            } 

            try
            {
                if (_rbSelectVersion.Checked && _rbUseOtherInstallation.Checked)
                {
                    StartSelectedInstallation();
                } 
                else if (_rbSelectVersion.Checked && _rbDownloadNewInstallation.Checked)
                {
                    CreateNewInstallation();
                } 
                else if (_rbContinueWithThisVersion.Checked && _rbInstallMissingAddOns.Checked)
                {
                    // Only IAddOnInformation2 items whose action type is not Disable are
                    // installed; if none remain, nothing happens.
                    var addons = _requiredAddOns.Concat(SelectedOptionalAddOns).Where(p => p is IAddOnInformation2 information2 && 
                        information2.ActionType != AddOnAction.Disable).ToList();

                    if (!addons.Any()) return;

                    InstallAddons(addons);
                }
            }
            catch (Win32Exception)
            {
            }
            
        }

        private void InstallAddons(List<IAddOnInformation> addons)
        {
            CloseProjectAndShutdown(_context.ProjectHandle, () => InstallerAPI.InstallerService.InternalInstallAddOns(addons, _context.CreateRegularStartArgsCallback()));
        }

        private void StartSelectedInstallation()
        {
            // The placeholder row has no Tag, so selecting it does nothing. The row index assumes
            // a selection exists, which Finish enabling requires on this page.
            if (_lvInstallations.SelectedItems[0]?.Tag is IInstallation selectedInstallation)
            {
                CloseProjectAndShutdown(_context.ProjectHandle, () => InstallerAPI.InstallerService.Start(_context.CreateInstallationStartArgsCallback(selectedInstallation)));
            }
        }

        /// <summary>
        /// The order is fixed: close the project, run the installer action, shut down the engine,
        /// then end the process with exit code 0, so no code after a call to this method runs.
        /// </summary>
        private void CloseProjectAndShutdown(int? projectHandle, Action shutdownAction)
        {
            if (projectHandle.HasValue)
            {
                var project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle.Value);
                project?.Close();
            }

            shutdownAction();

            APEnvironment.Engine.Shutdown();
            Environment.Exit(0);
        }

        /// <summary>
        /// Initiates installer starting arguments for a new installation.
        /// </summary>
        private void CreateNewInstallation()
        {
            // Required plus currently checked optional add-ons; the concatenation is lazy and is
            // read when the installer action runs.
            var requiredAdOns = _requiredAddOns.Concat(SelectedOptionalAddOns);

            IEnumerable<GuidAndVersion> requiredPlugIns = null;
            var profile = _context.ProfileName;
            var updateMode = "SafeSecurityRelevant";

            // From SP17 up to but excluding SP18, every plug-in in _context.All is passed,
            // regardless of the add-on selection.
            if ((Common.IsOrLater(Common.SP17, _context) && !Common.IsOrLater(Common.SP18, _context)))
            {
                requiredPlugIns = _context.All;
                CloseProjectAndShutdown(_context.ProjectHandle, () => InstallerAPI.InstallerService.CreateFixedInstallation(requiredPlugIns, profile, _context.CreateRegularStartArgsCallback(), _context.InstallationName, updateMode));
                return;
            }

            if (!Common.IsOrLater(Common.SP17, _context))
            {
                // Before SP17, plug-in keys are chosen by rebuilding each add-on with the key's
                // version and testing it against the chosen add-ons.
                requiredPlugIns = from kvp in _allPluginsToAddOn
                    where requiredAdOns.Contains(new AddOnInformation { Id = kvp.Value.Id, Name = kvp.Value.Name, Version = kvp.Key.Version })
                    select kvp.Key;
                CloseProjectAndShutdown(_context.ProjectHandle, () => InstallerAPI.InstallerService.CreateFixedInstallation(requiredPlugIns, profile, _context.CreateRegularStartArgsCallback(), null, updateMode));
                return;
            }

            CloseProjectAndShutdown(_context.ProjectHandle, () =>
            {
                if (InstallerAPI.InstallerService.InstallerVersion >= new Version("2.3.0"))  // Installerversion 2.3.0+ supports add-ons version SP17+
                {
                    // Chosen add-ons known in the plug-in map come first, followed by chosen ones
                    // not in it, so each appears once.
                    var filteredAddOns = (from kvp in _allPluginsToAddOn where requiredAdOns.Contains(kvp.Value) select kvp.Value).ToLList();

                    var addOns = requiredAdOns.Where(p => !filteredAddOns.Contains(p));
                    filteredAddOns.AddRange(addOns);
                    InstallerAPI.InstallerService.CreateFixedInstallation(filteredAddOns, profile, _context.CreateRegularStartArgsCallback(), _context.InstallationName, updateMode);
                }
                else
                {
                    // Older installers receive plug-in keys instead of add-ons.
                    requiredPlugIns = from kvp in _allPluginsToAddOn where requiredAdOns.Contains(kvp.Value) select kvp.Key;
                    InstallerAPI.InstallerService.CreateFixedInstallation(requiredPlugIns, profile, _context.CreateRegularStartArgsCallback(), _context.InstallationName, updateMode);
                }
            });
        }

        private void _btnDetails_Click(object sender, EventArgs e)
        {
            var s = new Serializer();
            // ProjectHandle.Value is safe here only because ShowCompareButton shows the button
            // solely when a handle exists.
            var data = s.DeserializeFromAuxiliary(_context.ProjectHandle.Value);
            var compareDialog = new CompareDialog();
            compareDialog.Initialize(data, false);

            // Shown modally with this dialog as owner.
            compareDialog.ShowDialog(this);
        }
        #endregion

        #region Designer Related Functions

        /// <summary>
        /// Each page's radio buttons share one container and so are mutually exclusive in pairs:
        /// select/continue on the overview, other/download on the selection page, and
        /// without/install on the missing-add-ons page.
        /// </summary>
        private IContainer components;
        private WizardPage _selectionPage;
        private WizardPage _detailsPage;
        private Label _lbDownloadNewInstallation;
        private RadioButton _rbUseOtherInstallation;
        private RadioButton _rbDownloadNewInstallation;
        private Label _lbSuitableInstallations;
        private SplitContainer splitContainer1;
        private ListView _lvAddOn;
        private ColumnHeader _chAddOn;
        private ColumnHeader _chAction;
        private ListView _lvAddOnOptional;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ErrorProvider _errorProviderInstallAddOns;
        private ErrorProvider _errorProviderDownload;
        private WizardPage _overviewPage;
        private RadioButton _rbSelectVersion;
        private RadioButton _rbContinueWithThisVersion;
        private Button _btnDetails;
        private WizardPage _installMissingAddOnsPage;
        private RadioButton _rbContinueWithoutAddOns;
        private RadioButton _rbInstallMissingAddOns;
        private ListView _lvInstallations;
        private ColumnHeader _chVersion;
        private ColumnHeader _chName;
        private Label label1;

        #region Disposal handling
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// The initial page index set here is replaced by OnLoad. _rbSelectVersion has no
        /// CheckedChanged handler, so changes to it are seen through its partner
        /// _rbContinueWithThisVersion.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProjectInspectionWizardDialog));
            _selectionPage = new WizardPage();
            _lvInstallations = new ListView();
            _chVersion = new ColumnHeader();
            _chName = new ColumnHeader();
            _lbDownloadNewInstallation = new Label();
            _rbUseOtherInstallation = new RadioButton();
            _rbDownloadNewInstallation = new RadioButton();
            _lbSuitableInstallations = new Label();
            _detailsPage = new WizardPage();
            splitContainer1 = new SplitContainer();
            _lvAddOn = new ListView();
            _chAddOn = new ColumnHeader();
            _chAction = new ColumnHeader();
            _lvAddOnOptional = new ListView();
            columnHeader1 = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            _errorProviderInstallAddOns = new ErrorProvider(components);
            _errorProviderDownload = new ErrorProvider(components);
            _overviewPage = new WizardPage();
            _btnDetails = new Button();
            _rbSelectVersion = new RadioButton();
            _rbContinueWithThisVersion = new RadioButton();
            _installMissingAddOnsPage = new WizardPage();
            label1 = new Label();
            _rbContinueWithoutAddOns = new RadioButton();
            _rbInstallMissingAddOns = new RadioButton();
            _selectionPage.SuspendLayout();
            _detailsPage.SuspendLayout();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((ISupportInitialize)_errorProviderInstallAddOns).BeginInit();
            ((ISupportInitialize)_errorProviderDownload).BeginInit();
            _overviewPage.SuspendLayout();
            _installMissingAddOnsPage.SuspendLayout();
            SuspendLayout();
            // 
            // wizardControl
            // 
            wizardControl.Picture = null;
            wizardControl.SelectedIndex = 3;
            resources.ApplyResources(wizardControl, "wizardControl");
            wizardControl.WizardPages.AddRange(new WizardPage[] { _overviewPage, _selectionPage, _detailsPage, _installMissingAddOnsPage });
            // 
            // _selectionPage
            // 
            resources.ApplyResources(_selectionPage, "_selectionPage");
            _selectionPage.Controls.Add(_lvInstallations);
            _selectionPage.Controls.Add(_lbDownloadNewInstallation);
            _selectionPage.Controls.Add(_rbUseOtherInstallation);
            _selectionPage.Controls.Add(_rbDownloadNewInstallation);
            _selectionPage.Controls.Add(_lbSuitableInstallations);
            _selectionPage.FullPage = false;
            _selectionPage.Name = "_selectionPage";
            _selectionPage.Selected = false;
            // 
            // _lvInstallations
            // 
            resources.ApplyResources(_lvInstallations, "_lvInstallations");
            _lvInstallations.Columns.AddRange(new ColumnHeader[] { _chVersion, _chName });
            _lvInstallations.FullRowSelect = true;
            _lvInstallations.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _lvInstallations.HideSelection = false;
            _lvInstallations.Name = "_lvInstallations";
            _lvInstallations.UseCompatibleStateImageBehavior = false;
            _lvInstallations.View = View.Details;
            _lvInstallations.SelectedIndexChanged += new EventHandler(_lvInstallations_SelectedIndexChanged);
            // 
            // _chVersion
            // 
            resources.ApplyResources(_chVersion, "_chVersion");
            // 
            // _chName
            // 
            resources.ApplyResources(_chName, "_chName");
            // 
            // _lbDownloadNewInstallation
            // 
            resources.ApplyResources(_lbDownloadNewInstallation, "_lbDownloadNewInstallation");
            _lbDownloadNewInstallation.ForeColor = SystemColors.ControlDarkDark;
            _lbDownloadNewInstallation.Name = "_lbDownloadNewInstallation";
            // 
            // _rbUseOtherInstallation
            // 
            resources.ApplyResources(_rbUseOtherInstallation, "_rbUseOtherInstallation");
            _rbUseOtherInstallation.Name = "_rbUseOtherInstallation";
            _rbUseOtherInstallation.TabStop = true;
            _rbUseOtherInstallation.UseVisualStyleBackColor = true;
            _rbUseOtherInstallation.CheckedChanged += new EventHandler(CheckedChanged);
            // 
            // _rbDownloadNewInstallation
            // 
            resources.ApplyResources(_rbDownloadNewInstallation, "_rbDownloadNewInstallation");
            _rbDownloadNewInstallation.Name = "_rbDownloadNewInstallation";
            _rbDownloadNewInstallation.TabStop = true;
            _rbDownloadNewInstallation.UseVisualStyleBackColor = true;
            _rbDownloadNewInstallation.CheckedChanged += new EventHandler(CheckedChanged);
            // 
            // _lbSuitableInstallations
            // 
            resources.ApplyResources(_lbSuitableInstallations, "_lbSuitableInstallations");
            _lbSuitableInstallations.ForeColor = SystemColors.ControlDarkDark;
            _lbSuitableInstallations.Name = "_lbSuitableInstallations";
            // 
            // _detailsPage
            // 
            resources.ApplyResources(_detailsPage, "_detailsPage");
            _detailsPage.Controls.Add(splitContainer1);
            _detailsPage.FullPage = false;
            _detailsPage.Name = "_detailsPage";
            _detailsPage.Selected = false;
            // 
            // splitContainer1
            // 
            resources.ApplyResources(splitContainer1, "splitContainer1");
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(_lvAddOn);
            splitContainer1.Panel2.Controls.Add(_lvAddOnOptional);
            // 
            // _lvAddOn
            // 
            resources.ApplyResources(_lvAddOn, "_lvAddOn");
            _lvAddOn.Columns.AddRange(new ColumnHeader[] { _chAddOn, _chAction });
            _lvAddOn.HideSelection = false;
            _lvAddOn.Name = "_lvAddOn";
            _lvAddOn.UseCompatibleStateImageBehavior = false;
            _lvAddOn.View = View.Details;
            // 
            // _chAddOn
            // 
            resources.ApplyResources(_chAddOn, "_chAddOn");
            // 
            // _chAction
            // 
            resources.ApplyResources(_chAction, "_chAction");
            // 
            // _lvAddOnOptional
            // 
            resources.ApplyResources(_lvAddOnOptional, "_lvAddOnOptional");
            _lvAddOnOptional.CheckBoxes = true;
            _lvAddOnOptional.Columns.AddRange(new ColumnHeader[] { columnHeader1, columnHeader2 });
            _lvAddOnOptional.HideSelection = false;
            _lvAddOnOptional.Name = "_lvAddOnOptional";
            _lvAddOnOptional.UseCompatibleStateImageBehavior = false;
            _lvAddOnOptional.View = View.Details;
            _lvAddOnOptional.ItemChecked += new ItemCheckedEventHandler(_lvAddOnOptional_ItemChecked);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(columnHeader2, "columnHeader2");
            // 
            // _errorProviderInstallAddOns
            // 
            _errorProviderInstallAddOns.ContainerControl = this;
            // 
            // _errorProviderDownload
            // 
            _errorProviderDownload.ContainerControl = this;
            // 
            // _overviewPage
            // 
            resources.ApplyResources(_overviewPage, "_overviewPage");
            _overviewPage.Controls.Add(_btnDetails);
            _overviewPage.Controls.Add(_rbSelectVersion);
            _overviewPage.Controls.Add(_rbContinueWithThisVersion);
            _overviewPage.FullPage = false;
            _overviewPage.Name = "_overviewPage";
            _overviewPage.Selected = false;
            // 
            // _btnDetails
            // 
            resources.ApplyResources(_btnDetails, "_btnDetails");
            _btnDetails.Name = "_btnDetails";
            _btnDetails.UseVisualStyleBackColor = true;
            _btnDetails.Click += new EventHandler(_btnDetails_Click);
            // 
            // _rbSelectVersion
            // 
            resources.ApplyResources(_rbSelectVersion, "_rbSelectVersion");
            _rbSelectVersion.Name = "_rbSelectVersion";
            _rbSelectVersion.TabStop = true;
            _rbSelectVersion.UseVisualStyleBackColor = true;
            // 
            // _rbContinueWithThisVersion
            // 
            resources.ApplyResources(_rbContinueWithThisVersion, "_rbContinueWithThisVersion");
            _rbContinueWithThisVersion.Name = "_rbContinueWithThisVersion";
            _rbContinueWithThisVersion.TabStop = true;
            _rbContinueWithThisVersion.UseVisualStyleBackColor = true;
            _rbContinueWithThisVersion.CheckedChanged += new EventHandler(CheckedChanged);
            // 
            // _installMissingAddOnsPage
            // 
            resources.ApplyResources(_installMissingAddOnsPage, "_installMissingAddOnsPage");
            _installMissingAddOnsPage.Controls.Add(label1);
            _installMissingAddOnsPage.Controls.Add(_rbContinueWithoutAddOns);
            _installMissingAddOnsPage.Controls.Add(_rbInstallMissingAddOns);
            _installMissingAddOnsPage.FullPage = false;
            _installMissingAddOnsPage.Name = "_installMissingAddOnsPage";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _rbContinueWithoutAddOns
            // 
            resources.ApplyResources(_rbContinueWithoutAddOns, "_rbContinueWithoutAddOns");
            _rbContinueWithoutAddOns.Name = "_rbContinueWithoutAddOns";
            _rbContinueWithoutAddOns.TabStop = true;
            _rbContinueWithoutAddOns.UseVisualStyleBackColor = true;
            _rbContinueWithoutAddOns.CheckedChanged += new EventHandler(CheckedChanged);
            // 
            // _rbInstallMissingAddOns
            // 
            resources.ApplyResources(_rbInstallMissingAddOns, "_rbInstallMissingAddOns");
            _rbInstallMissingAddOns.Name = "_rbInstallMissingAddOns";
            _rbInstallMissingAddOns.TabStop = true;
            _rbInstallMissingAddOns.UseVisualStyleBackColor = true;
            _rbInstallMissingAddOns.CheckedChanged += new EventHandler(CheckedChanged);
            // 
            // ProjectInspectionWizardDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "ProjectInspectionWizardDialog";
            ShowIcon = false;
            TitleMode = WizardDialog.TitleModes.WizardPageTitle;
            _selectionPage.ResumeLayout(false);
            _selectionPage.PerformLayout();
            _detailsPage.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)_errorProviderInstallAddOns).EndInit();
            ((ISupportInitialize)_errorProviderDownload).EndInit();
            _overviewPage.ResumeLayout(false);
            _installMissingAddOnsPage.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Builds list rows, sizes list columns and writes action data onto add-on objects; it
        /// keeps no state.
        /// </summary>
        private sealed class UIHelper
        {
            internal void SetAddOnAction(IEnumerable<IAddOnInformation> requiredAddOns, string action, AddOnAction actionType)
            {
                // OfType skips add-ons of other concrete types, leaving their action unchanged.
                foreach (AddOnInformation pi in requiredAddOns.OfType<AddOnInformation>())
                {
                    pi.Action = action;
                    pi.ActionType = actionType;
                }
            }

            internal void PreselectInstalledOptionalAddOns(ListView optionalView)
            {
                foreach (ListViewItem item in optionalView.Items)
                {
                    var addon = item.Tag as IAddOnInformation;
                    // Pre-checks only exact Id and version matches among the installed packages.
                    if (Array.Exists(Common.AllInstalledPackages, p => p.Id == addon.Id && p.Version == addon.Version))
                    {
                        item.Checked = true;
                    }
                }
            }


            internal void AdjustListViewColumns(params ListView[] views) 
            {
                foreach (var view in views)
                {
                    AdjustListViewColumns(view);
                }
            }

            internal void AdjustListViewColumns(ListView lv)
            {
                // An empty list has no content to measure, so its columns are sized to the header
                // text instead.
                if (lv.Items.Count > 0)
                {
                    lv.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                }
                else
                {
                    lv.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
                }
            }

            internal ListViewItem CreateListViewItem(IAddOnInformation addOnInformation)
            {
                // The Tag holds the add-on so SelectedOptionalAddOns and the item-checked handler
                // can read it back.
                return new ListViewItem(new[] { addOnInformation.ToString(), addOnInformation.Action }) { Tag = addOnInformation };
            }

            internal ListViewItem CreateListViewItem(IInstallation installation)
            {
                // installation as tag:
                return new ListViewItem(new[] { installation.Profile, installation.Name }) { Tag = installation };
            }

            internal ListViewItem CreatePlainTextItem(params string[] text)
            {
                // No Tag is set, so code reading the Tag as an installation skips these rows.
                return new ListViewItem(text);
            }
        }
    }
	#endregion
}
