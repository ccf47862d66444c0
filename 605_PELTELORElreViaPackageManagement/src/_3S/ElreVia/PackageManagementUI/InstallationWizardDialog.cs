/*
 * Runs a multi-page package installation wizard on top of WizardDialog. The field _state picks
 * which set of pages is visible, and UpdatePageSequence turns that set into the previous page, the
 * next page and the button states. Before installation, each page that needs user input ends the
 * sequence until its input is complete. The page's change event then calls UpdatePageSequence
 * again, which extends the sequence. Entering the progress page starts a one-shot timer whose tick
 * installs referenced packages and then each package. The tick finishes with post-install actions
 * or a rollback, then shows the pages for the resulting state.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.ControlsContrib.Forms;
using _3S.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;
using IComponent = PELTELOR.ElreVia.PackageManagement.IComponent;


namespace PELTELOR.ElreVia.PackageManagementUI
{
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "/ No F1 help available")]
    public partial class InstallationWizardDialog : WizardDialog
    {
        /// <summary>
        /// Drives CalculateVisibleWizardPages: the page set shown, and which buttons
        /// UpdatePageSequence enables, both depend on this value.
        /// </summary>
        private State _state = State.BeforeInstall;

        /// <summary>
        /// Packages to install, in the order _startInstallationTimer_Tick processes them.
        /// </summary>
        private IEnumerable<IPackageInstallationContext> _contexts;
        /// <summary>
        /// Maps package id to package file path. Only the contexts passed to Initialize are entered
        /// here; InstallContext builds the path for any other context.
        /// </summary>
        private IDictionary<Guid, String> _packageFiles;

        /// <summary>
        /// Set when the user confirms cancelling on the progress page; the progress handlers turn
        /// it into e.Cancel on the next engine event.
        /// </summary>
        private bool _bPendingCancel;
        /// <summary>
        /// ORed with each installed context's NeedRestart in InstallContext.
        /// </summary>
        private bool _bNeedRestart;

        /// <summary>
        /// Neighbours of the current page in the visible sequence, recomputed by UpdatePageSequence
        /// and used by the Back and Next handlers.
        /// </summary>
        private WizardPage _previousPage;
        private WizardPage _nextPage;

        /// <summary>
        /// True when the dialog goes straight to the install phase instead of the interactive
        /// pages; it also affects per-package state handling and whether a summary is offered.
        /// </summary>
        private bool _bAutomatic;
        /// <summary>
        /// The package the wizard pages describe; during installation it is reassigned to each
        /// context as it is installed.
        /// </summary>
        private IPackageInstallationContext _currentContext;
        /// <summary>
        /// Maps package id to the referenced contexts that are installed before that package.
        /// </summary>
        private Dictionary<Guid, IEnumerable<IPackageInstallationContext>> _idToReferencedContexts;

        /// <summary>
        /// Signatures shown on the signature page and turned into accepted signatures for a delayed
        /// install.
        /// </summary>
        private IEnumerable<PackageSignature> _packageSignatures;
        private bool _bProvidedPackageSignatures; // true if the package signatures are provided by the caller
        /// <summary>
        /// Used only to decide whether the summary page is offered after an automatic install; it
        /// must be 1 for that.
        /// </summary>
        private int _numberOfPackagesToInstall;

        /// <summary>
        /// Lazy caches filled by ReleaseNotesUrl and TeaserNotesUrl; an empty string means "looked
        /// up, nothing found".
        /// </summary>
        private String _urlReleaseNotes;
        private String _urlTeaserNotes;

        public InstallationWizardDialog()
        {
            // This call is required by the Windows Form Designer.

            InitializeComponent();
        }

        internal void Initialize(IPackageInstallationContext context, String packageFile)
        {
            Initialize(context, packageFile, false, null, null);
        }

        internal void Initialize(IPackageInstallationContext context, String packageFile, bool bAutomaticInstall)
        {
            Initialize(context, packageFile, bAutomaticInstall, null, null);
        }

        internal void Initialize(IPackageInstallationContext context, String packageFile, IEnumerable<PackageSignature> providedPackageSignatures)
        {
            Initialize(context, packageFile, false, providedPackageSignatures, null);
        }

        internal void Initialize(IPackageInstallationContext context, String packageFile, IEnumerable<IAcceptedPackageSignature> acceptedPackageSignatures)
        {
            Initialize(context, packageFile, false, null, acceptedPackageSignatures);
        }

        internal void Initialize(IPackageInstallationContext context, String packageFile, bool bAutomaticInstall, IEnumerable<IAcceptedPackageSignature> acceptedPackageSignatures)
        {
            Initialize(context, packageFile, bAutomaticInstall, null, acceptedPackageSignatures);
        }

        /// <summary>
        /// Shared body of the single-package overloads: builds the id-keyed maps for one package
        /// and picks where its signatures come from. The caller-provided list wins over accepted
        /// signatures.
        /// </summary>
        private void Initialize(IPackageInstallationContext context, String packageFile, bool bAutomaticInstall, IEnumerable<PackageSignature> providedPackageSignatures, IEnumerable<IAcceptedPackageSignature> acceptedPackageSignatures)
        {
            // Wraps the one context as the install sequence, so the timer tick uses the same loop
            // as for several packages.
            _contexts = context.ToEnumerable<IPackageInstallationContext>();
            _currentContext = context;
            _idToReferencedContexts = new Dictionary<Guid, IEnumerable<IPackageInstallationContext>>
            {
                [context.Package.Id] = APEnvironment.PackageEngine.GetReferencedContextsForInstallation(context)
            };
            _packageFiles = new Dictionary<Guid, String>
            {
                [context.Package.Id] = packageFile
            };
            // Provided signatures mark the signature page as already handled:
            // CalculateSignaturePages and CalculateDuringInstallPages skip it when
            // _bProvidedPackageSignatures is set.
            if (providedPackageSignatures != null)
            {
                _packageSignatures = providedPackageSignatures;
                _bProvidedPackageSignatures = true;
            }
            else if (acceptedPackageSignatures != null)
            {
                // Computes signatures for the packages and their referenced contexts, then passes
                // them through CompareLists together with the previously accepted signatures.
                IEnumerable<PackageSignature> packageSignatures = PackageSignature.GetAllPackageSignatures(_contexts, _packageFiles.Values, _idToReferencedContexts);
                _packageSignatures = PackageSignature.CompareLists(packageSignatures, acceptedPackageSignatures);
            }
            else
            {
                _packageSignatures = PackageSignature.GetAllPackageSignatures(_contexts, _packageFiles.Values, _idToReferencedContexts);
            }
            _bAutomatic = bAutomaticInstall;
            _numberOfPackagesToInstall = 1;

            // Automatic mode skips every before-install page; the wizard starts with the signature
            // page, if any, or the progress page.
            _state = _bAutomatic ? State.DuringInstall : State.BeforeInstall;
        }

        internal void Initialize(IEnumerable<IPackageInstallationContext> contexts, IEnumerable<string> packageFiles)
        {
            Initialize(contexts, packageFiles, null);
        }

        /// <summary>
        /// Multi-package setup, always automatic. Contexts and files are paired by position, so
        /// both sequences must have the same length and order.
        /// </summary>
        internal void Initialize(IEnumerable<IPackageInstallationContext> contexts, IEnumerable<string> packageFiles, IEnumerable<IAcceptedPackageSignature[]> allAcceptedPackageSignatures)
        {
            // Only a debug check. In release builds a shorter file list leaves later packages
            // without an entry, and InstallContext then builds their path from the context.
            Debug.Assert(contexts.Count() == packageFiles.Count(), "Contexts and files are not equal");
            _bAutomatic = true;
            _contexts = contexts;
            _idToReferencedContexts = new Dictionary<Guid, IEnumerable<IPackageInstallationContext>>();
            foreach (var context in contexts)
            {
                // Counts up from the field's default of zero, so two contexts give 2. Any value
                // other than 1 suppresses the summary page.
                _numberOfPackagesToInstall++;
                _idToReferencedContexts[context.Package.Id] = APEnvironment.PackageEngine.GetReferencedContextsForInstallation(context);
            }
            _currentContext = _contexts.First();
            _packageFiles = new Dictionary<Guid, string>();
            for (int i = 0; i < packageFiles.Count(); i++)
            {
                // Pairs the i-th file with the i-th context's package id; ElementAt re-walks both
                // sequences on every pass.
                _packageFiles[contexts.ElementAt(i).Package.Id] = packageFiles.ElementAt(i);
            }
            if (allAcceptedPackageSignatures != null)
            {
                IEnumerable<PackageSignature> packageSignatures = PackageSignature.GetAllPackageSignatures(_contexts, _packageFiles.Values, _idToReferencedContexts);
                _packageSignatures = PackageSignature.CompareLists(packageSignatures, allAcceptedPackageSignatures);
            }
            else
            {
                _packageSignatures = PackageSignature.GetAllPackageSignatures(_contexts, _packageFiles.Values, _idToReferencedContexts);
            }

            // Starts directly in the install phase, like the automatic single-package case.
            _state = State.DuringInstall;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Title reads like "Name [Version]"; InstallContext later overwrites it for each
            // package being installed.
            this.wizardControl.Title = $"{_currentContext.Package.Name.LocalizedString} [{_currentContext.Package.Version}]";
            if (_currentContext.Package.Icon != null)
            {
                this.wizardControl.Picture = Bitmap.FromHicon(_currentContext.Package.Icon.Handle);
            }

            // The initial call also selects the first visible page, instead of whatever index the
            // designer left selected.
            UpdatePageSequence(true);

            // Checking the typical radio button fires its CheckedChanged handler, which calls
            // SelectTypical and recomputes the page sequence.
            if (this._state == State.BeforeInstall)
            {
                // Initialize to Typical.
                this._typicalSetupRadioButton.Checked = true;
                this._completeSetupRadioButton.Checked = false;
                this._customizedSetupRadioButton.Checked = false;
            }
            var package = _currentContext.Package as IPackage9;
            // The details checkbox is offered only for packages that expose release notes or
            // third-party licenses through IPackage9.
            this._cbShowDetails.Visible = (package != null) && ((package.ReleaseNotesPath != null) || (package.ThirdPartyLicensePath != null));

            // Runs the enter logic for the page just selected, so the first page is filled (for
            // example the license navigated or the signature list populated).
            this.OnWizardPageEnter(this.wizardControl.WizardPages[this.wizardControl.SelectedIndex], this.wizardControl);
            Activate();
        }

        protected override void OnWizardPageEnter(WizardPage wp, WizardControl wc)
        {
            base.OnWizardPageEnter(wp, wc);

            // Guards against page changes that happen before Initialize has set a context.
            if (_currentContext == null)
                return; // No context, no pages to initialize.

            if (wp == this._licenseAgreementPage)
            {
                this._licenseAgreementWebBrowser.Navigate(this._currentContext.Package.LicenseAgreement.LocalizedPath.ExtractedLocalPath);
            }
            else if (wp == this._teaserPage)
            {
                TeaserPageEnter();
            }
            else if (wp == this._releaseNotesPage)
            {
                ReleaseNotesPageEnter();
            }
            else if (wp == this._fossLicensePage)
            {
                FOSSLicensePageEnter();
            }
            else if (wp == this._setupTypePage)
            {
                // The customized option is hidden when no component of the package is selectable,
                // because the component page would have nothing to offer.
                bool bAnyComponent = ExistsAnySelectableComponent();

                this._customizedSetupRadioButton.Visible = bAnyComponent;
                this._customizedSetupDescriptionLabel.Visible = bAnyComponent;
            }
            else if (wp == this._componentSelectionPage)
            {
                ComponentsPageEnter();
            }
            else if (wp == this._targetProfileSelectionPage)
            {
                ProfileSelectionPageEnter();
            }
            else if (wp == this._directoriesPage)
            {
                DirectoriesPageEnter();
            }
            else if (wp == this._progressPage)
            {
                ProgressPageEnter();
            }
            else if (wp == this._setupDelayedPage)
            {
                SaveContext(_currentContext);
            }
            else if (wp == this._setupCompletedPage)
            {
                SetupCompletedPageEnter();
            }
            else if (wp == _setupSummaryPage)
            {
                SetupSummaryPageEnter();
            }
            else if (wp == _packageSignaturesPage)
            {
                // Fills the signature list each time the page is entered. Next stays disabled
                // while any package is invalid; the InvalidPackagesChanged event recomputes it
                // later.
                _packageSignaturesControl.FillList(_packageSignatures);
                wizardControl.EnableNextButton = _packageSignaturesControl.ContainsInvalidPackages ? WizardControl.Status.Disabled : WizardControl.Status.Enabled;
            }
        }

        private void TeaserPageEnter()
        {
            _webBrowserTeaser.Navigate(_urlTeaserNotes);
        }

        private void ProgressPageEnter()
        {
            // Moves into the install phase so UpdatePageSequence recomputes from
            // CalculateDuringInstallPages and keeps Cancel enabled.
            _state = State.DuringInstall;
            UpdatePageSequence(false);

            this._currentComponentLabel.Text = string.Empty;
            this._currentItemLabel.Text = string.Empty;
            // Installation is started by the timer, 500 ms per the designer, rather than directly
            // here. That lets the page finish being shown before the tick handler begins.
            this._startInstallationTimer.Enabled = true;
        }

        private void ReleaseNotesPageEnter()
        {
            _webBrowserReleaseNotes.Navigate(this._urlReleaseNotes);
        }

        /// <summary>
        /// Shows the summary only when the context exposes a user log file and that file exists;
        /// otherwise the label and list are hidden. Contexts without IPackageInstallationContext5
        /// leave both unchanged.
        /// </summary>
        private void SetupSummaryPageEnter()
        {
            if (_currentContext is IPackageInstallationContext5)
            {
                string stUserLogFile = ((IPackageInstallationContext5)_currentContext).UserLogFileName;
                if (AuthFile.Exists(stUserLogFile))
                {
                    HandleUserLogFile(stUserLogFile);
                    return;
                }
                label3.Visible = false;
                _summaryTreeTableView.Visible = false;
            }
        }

        /// <summary>
        /// Builds the summary list from the user log. Each line of the form "a|b" becomes one
        /// two-column row.
        /// </summary>
        private void HandleUserLogFile(String stUserLogFile)
        {
            var lines = AuthFile.ReadAllLines(stUserLogFile, Encoding.UTF8);
            if ((lines != null) && (lines.Length > 0))
            {
                LList<Tuple<String, String>> tuples = new LList<Tuple<string, string>>();
                foreach (String currentString in lines)
                {
                    String[] resultArray = currentString.Split('|');
                    // Lines without exactly one '|' are skipped, so "a|b|c" or a blank line add no
                    // row. A file with only such lines still shows an empty list.
                    if ((resultArray != null) && (resultArray.Length == 2))
                    {
                        tuples.Add(new Tuple<String, String>(resultArray[0], resultArray[1]));
                    }
                }

                // Create log model
                this._summaryTreeTableView.Model = new LogModel(tuples);
                _summaryTreeTableView.Visible = true;
                label3.Visible = true;
                return;
            }

            // Reached when the log file has no lines; the summary widgets are hidden.
            label3.Visible = false;
            _summaryTreeTableView.Visible = false;
        }

        /// <summary>
        /// Prepares the completion page: hides the restart label and loads the package's read-me
        /// into the rich text box when the package supports IPackage2.
        /// </summary>
        private void SetupCompletedPageEnter()
        {
            this._restartLabel.Visible = false;

#pragma warning disable CS0618 // Type or member is obsolete
            if (_currentContext.Package is IPackage2)
#pragma warning restore CS0618 // Type or member is obsolete
            {
#pragma warning disable CS0618 // Type or member is obsolete
                IPackage2 pac = _currentContext.Package as IPackage2;
#pragma warning restore CS0618 // Type or member is obsolete
                if (pac.ReadMe != null)
                {
                    // The extension comparison is exact, so only ".rtf" and ".txt" load; any other
                    // read-me leaves the box's visibility as it was.
                    if (Path.GetExtension(pac.ReadMe.LocalizedPath.ExtractedLocalPath) == ".rtf")
                    {
                        _readMeRichTextBox.LoadFile(pac.ReadMe.LocalizedPath.ExtractedLocalPath, RichTextBoxStreamType.RichText);
                        _readMeRichTextBox.Visible = true;
                    }
                    else if (Path.GetExtension(pac.ReadMe.LocalizedPath.ExtractedLocalPath) == ".txt")
                    {
                        _readMeRichTextBox.LoadFile(pac.ReadMe.LocalizedPath.ExtractedLocalPath, RichTextBoxStreamType.PlainText);
                        _readMeRichTextBox.Visible = true;
                    }
                    if (!_restartLabel.Visible)
                    {
                        // Grows the box upward into the space of the hidden restart label.
                        // Example: box at Y 80 with height 100 and label at Y 50 gives height 130
                        // at Y 50. Once moved, the difference is 0, so later entries change
                        // nothing.
                        _readMeRichTextBox.Height = _readMeRichTextBox.Height + _readMeRichTextBox.Location.Y - _restartLabel.Location.Y;
                        _readMeRichTextBox.Location = _restartLabel.Location;
                    }
                }
                else
                {
                    _readMeRichTextBox.Visible = false;
                }
            }
            else
            {
                _readMeRichTextBox.Visible = false;
            }
        }

        /// <summary>
        /// The directory model is created only once, so edits survive going Back and Next. Its
        /// DirectoryChanged event recomputes the page sequence.
        /// </summary>
        private void DirectoriesPageEnter()
        {
            if (this._directoryList.Model == null)
            {
                DirectoryListModel model = new DirectoryListModel(_currentContext);
                model.DirectoryChanged += this.OnDirectoryChanged;
                this._directoryList.Model = model;
            }
            // Selects and focuses the first row so its description is shown and it can be edited
            // at once.
            if (this._directoryList.Nodes.Count > 0)
            {
                this._directoryList.Nodes[0].Selected = true;
                this._directoryList.Nodes[0].Focus(0);
            }

        }

        /// <summary>
        /// Builds the profile model on first entry only, with every possible target profile
        /// preselected. SelectionChanged then keeps the page sequence in step.
        /// </summary>
        private void ProfileSelectionPageEnter()
        {
            if (this._targetProfileList.Model == null)
            {
                Cursor.Current = Cursors.WaitCursor;

                TargetProfileListModel model = new TargetProfileListModel(_currentContext);

                // CalculatePossibleTargetProfiles may take time, hence the wait cursor around
                // model creation.
                var lsPossibleTargetProfiles = _currentContext.CalculatePossibleTargetProfiles();
                foreach (String currentTargetProfileName in lsPossibleTargetProfiles)
                {
                    model.SelectTargetProfile(currentTargetProfileName, true);
                }

                model.SelectionChanged += this.OnTargetProfileSelectionChanged;
                this._targetProfileList.Model = model;

                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Created once, so the user's component choices are kept across page changes; selection
        /// changes recompute the page sequence.
        /// </summary>
        private void ComponentsPageEnter()
        {
            if (this._componentTreeView.Model == null)
            {
                ComponentSelectionModel model = new ComponentSelectionModel(_currentContext);
                model.SelectionChanged += this.OnComponentSelectionChanged;
                this._componentTreeView.Model = model;
            }
        }

        /// <summary>
        /// Shows third-party licenses. The license archive is extracted once into a folder beside
        /// the package, and the first top-level HTML file in it is displayed.
        /// </summary>
        private void FOSSLicensePageEnter()
        {
            var package = _currentContext.Package as IPackage9;
            if (package != null)
            {
                // Example: a ThirdPartyLicensePath ending in "x.zip" gives the folder
                // BaseDirectory\License\x.
                String thirdPartyLicenses = LongPath.Combine(LongPath.Combine(package.BaseDirectory, "License"), LongPath.GetFileNameWithoutExtension(package.ThirdPartyLicensePath));
                if (LongPathDirectory.Exists(thirdPartyLicenses) == false)
                {
                    // Extracts only when the folder is missing, so an existing folder is reused
                    // even if it holds no HTML file.
                    Common.ExtractZipFile(package.ThirdPartyLicensePath, thirdPartyLicenses);
                }
                if (LongPathDirectory.Exists(thirdPartyLicenses))
                {
                    String filePath = LongPathDirectory.GetFiles(thirdPartyLicenses, "*.html", SearchOption.TopDirectoryOnly).FirstOrDefault();
                    if (filePath != null)
                    {
                        webBrowserLicenses.Navigate(filePath);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the delayed-install page is entered. It stores the context with its package
        /// file and accepted signatures for later installation, then recomputes the pages for the
        /// resulting state.
        /// </summary>
        private void SaveContext(IPackageInstallationContext currentContext)
        {
            try
            {
                string packageFile = null;
                // The file may be missing from the map, in which case null is passed on to the
                // delayed installation manager.
                _packageFiles.TryGetValue(currentContext.Package.Id, out packageFile);
                Debug.Assert(_packageFiles != null, "PackageFile could not be determined");
                // Converts each signature into an accepted signature, keeping only the first
                // certificate. The Select is lazy and runs whenever the consumer enumerates it.
                IEnumerable<IAcceptedPackageSignature> acceptedPackageSignatures = _packageSignatures?.Select(ps =>
                {
                    return APEnvironment.AcceptedPackageSignatureService.Create(ps.Id, ps.Version, ps.State, GetFirstOrDefault(ps.Certificates), ps.TSATimeStamp, ps.TSACertificate);
                });
                APEnvironment.DelayedPackageInstallationManager.SaveContextForDelayedInstallation(packageFile, currentContext, true, acceptedPackageSignatures);
                // Only the delayed page stays visible in this state, and UpdatePageSequence
                // enables Finish on it.
                this._state = State.DelayedInstall;
            }
            catch (Exception e)
            {
                // Any failure while saving is reported and moves the wizard to the cancelled page.
                APEnvironment.Engine.MessageService.Error(e.Message);
                this._state = State.AfterInstallFail;
            }
            UpdatePageSequence(false);
        }

        /// <summary>
        /// Returns null for a null or empty collection, otherwise the certificate at index 0.
        /// </summary>
        private static X509Certificate2 GetFirstOrDefault(X509Certificate2Collection certificates)
        {
            if ((certificates == null) || (certificates.Count == 0))
                return null;
            return certificates[0];
        }

        /// <summary>
        /// After the base finish handling, both log files are deleted in the background. Any
        /// exception here, including a failed cast to IPackageInstallationContext5, is ignored.
        /// </summary>
        protected override void OnFinishClick(object sender, EventArgs e)
        {
            base.OnFinishClick(sender, e);
            try
            {
                if (!String.IsNullOrEmpty(APEnvironment.PackageEngine.LogFileName))
                {
                    Common.DeleteFileAsync(APEnvironment.PackageEngine.LogFileName);
                }
                if (!String.IsNullOrEmpty(((IPackageInstallationContext5)_currentContext).UserLogFileName))
                {
                    Common.DeleteFileAsync(((IPackageInstallationContext5)_currentContext).UserLogFileName);
                }
            }
            catch {}
        }

        /// <summary>
        /// Replaces the wizard's default Next handling with navigation along the computed sequence.
        /// When leaving setup type with typical or complete chosen, or leaving component selection,
        /// the environment prerequisites are checked first.
        /// </summary>
        protected override void OnNextClick(object sender, CancelEventArgs e)
        {
            WizardPage page = GetSelectedPage();
            // This is the point where the component selection is final, because the component page
            // is the last step for a customized setup.
            if ((page == this._setupTypePage == true && this._customizedSetupRadioButton.Checked == false) || page == this._componentSelectionPage)
            {
                try
                {
                    this.Cursor = Cursors.WaitCursor;

                    // Check pre-requisites.
                    int componentId;
                    Exception failedScriptException;
                    // On failure, the failing component's name and the script's exception message
                    // go into one error message, and navigation is cancelled.
                    if (this._currentContext.AssertEnvironmentPrerequisites(out componentId, out failedScriptException) == false)
                    {
                        IComponent failedComponent = _currentContext.Package.FindComponent(componentId);
                        string stErrorMessage = string.Format(Properties.Resources.AssertPrerequisitesFailed, failedComponent.Name.LocalizedString, failedScriptException.Message);
                        // Caps the message at 1024 characters and appends the resource text for
                        // "more". A 1500-character message is cut to its first 1024.
                        if (stErrorMessage.Length > 1024)
                        {
                            stErrorMessage = stErrorMessage.Substring(0, 1024) + Properties.Resources.More;
                        }
                        APEnvironment.Engine.MessageService.Error(stErrorMessage);
                        e.Cancel = true;
                        return;
                    }

                    // Check possible target profiles of dependant package in case there is no target profile page
                    if ((_nextPage == _targetProfileSelectionPage) == false && _currentContext.GetSelectedComponents().Any())
                    {
                        // When no profile page follows and a selected component has dependencies,
                        // the wizard checks that at least one target profile is possible. Only
                        // contexts that implement IPackageInstallationContext8 are checked; with
                        // none possible, the exception's message is shown and Next is blocked.
                        if (_currentContext.GetSelectedComponents().Any(comp => _currentContext.Package.FindComponent(comp).Dependencies.Any()))
                        {
                            IPackageInstallationContext8 contextWithException = _currentContext as IPackageInstallationContext8;
                            if (contextWithException != null)
                            {
                                Exception exception;
                                if (contextWithException.CalculatePossibleTargetProfiles(out exception).Any() == false)
                                {
                                    APEnvironment.Engine.MessageService.Error(exception.Message);
                                    e.Cancel = true;
                                    return;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }

            // Recomputes before moving so _nextPage reflects the latest selections, then again
            // after moving so the neighbours and buttons match the new page.
            UpdatePageSequence(false);
            this.SelectPage(_nextPage);
            UpdatePageSequence(false);
            e.Cancel = true; // Calling SelectPage above will advance the wizard.
        }

        /// <summary>
        /// Back mirrors Next: it recomputes, selects _previousPage and recomputes again, and
        /// cancels the default step.
        /// </summary>
        protected override void OnBackClick(object sender, CancelEventArgs e)
        {
            UpdatePageSequence(false);
            this.SelectPage(_previousPage);
            UpdatePageSequence(false);
            e.Cancel = true; // Calling SelectPage above will advance the wizard
        }

        /// <summary>
        /// Cancel from the progress page needs confirmation while installing; from other pages it
        /// goes straight to the base handler.
        /// </summary>
        protected override void OnCancelClick(object sender, EventArgs e)
        {
            //
            // If we are installing, ask the user if he really wants to cancel.
            //
            WizardPage page = GetSelectedPage();
            if (page == this._progressPage)
            {
                PromptResult prResult = APEnvironment.Engine.MessageService.Prompt(Properties.Resources.PromptCancelSetup, PromptChoice.OKCancel, PromptResult.Cancel);
                // OK only records the request and returns without closing the dialog; the progress
                // handlers hand it to the engine via e.Cancel on its next event.
                if (prResult == PromptResult.OK)
                {
                    this._bPendingCancel = true;
                    return;
                }
            }
            base.OnCancelClick(sender, e);
        }

        /// <summary>
        /// Recomputes the visible pages for the current state, the previous and next pages, and the
        /// state of every wizard button. Called after each change that can lengthen or shorten the
        /// sequence.
        /// </summary>
        private void UpdatePageSequence(bool bInitialCall)
        {
            WizardPage[] wizardPages = this.CalculateVisibleWizardPages();
            Debug.Assert(wizardPages != null && wizardPages.Length > 0);

            WizardPage currentPage;
            // The initial call jumps to the first visible page. OnLoad and the end of installation
            // use it because the old page may no longer be in the new set.
            if (bInitialCall)
            {
                this.SelectPage(wizardPages[0]);
                currentPage = wizardPages[0];
            }
            else
            {
                currentPage = GetSelectedPage();
            }

            Debug.Assert(currentPage != null);
            // If the current page is not in the set, IndexOf returns -1 in release builds: Back is
            // disabled and Next points to the first visible page.
            int nCurrentIndex = Array.IndexOf(wizardPages, currentPage);
            Debug.Assert(nCurrentIndex >= 0);

            // Back is enabled only when a page precedes the current one; Next only when one
            // follows it.
            this._previousPage = null;
            if (nCurrentIndex > 0)
            {
                this._previousPage = wizardPages[nCurrentIndex - 1];
            }

            this._nextPage = null;
            if (nCurrentIndex < wizardPages.Length - 1)
            {
                this._nextPage = wizardPages[nCurrentIndex + 1];
            }

            this.wizardControl.EnableBackButton = this._previousPage != null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
            // Cancel is available only before and during installation. Finish is enabled on the
            // delayed page and after success or failure, so a finished install can only be closed
            // with Finish.
            this.wizardControl.EnableCancelButton = this._state == State.BeforeInstall || this._state == State.DuringInstall ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
            this.wizardControl.EnableCloseButton = WizardControl.Status.Disabled;
            this.wizardControl.EnableFinishButton = currentPage == this._setupDelayedPage || this._state == State.AfterInstallFail || this._state == State.AfterInstallSuccess ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
            this.wizardControl.EnableHelpButton = WizardControl.Status.Disabled;
            this.wizardControl.EnableNextButton = this._nextPage != null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
            this.wizardControl.EnableUpdateButton = WizardControl.Status.Disabled;
        }

        /// <summary>
        /// Selects the current displayed WizardPage.
        /// </summary>
        private void SelectPage(WizardPage wizardPage)
        {
            // Changing SelectedIndex is what switches the displayed page.
            this.wizardControl.SelectedIndex = this.wizardControl.WizardPages.IndexOf(wizardPage);
        }

        /// <summary>
        /// Gets the current displayed WizardPage.
        /// </summary>
        private WizardPage GetSelectedPage()
        {
            return this.wizardControl.WizardPages[this.wizardControl.SelectedIndex];
        }

        /// <summary>
        /// Returns true as soon as one component of the current package is selectable, and false
        /// for a package with no components.
        /// </summary>
        private bool ExistsAnySelectableComponent()
        {
            foreach (IComponent currentComponent in this._currentContext.Package.Components)
            {
                if (currentComponent.Selectable)
                    return true; // One at least is selectable.
            }
            return false; // None selectable.
        }

        /// <summary>
        /// Maps each state to its page set. The delayed and failed states show a single page; the
        /// other states compute theirs.
        /// </summary>
        private WizardPage[] CalculateVisibleWizardPages()
        {
            switch (this._state)
            {
                case State.BeforeInstall:
                {
                    return CalculateBeforeInstallPages();
                }
                case State.DuringInstall:
                {
                    return CalculateDuringInstallPages();
                }
                case State.DelayedInstall:
                {
                    return new[] { _setupDelayedPage };
                }
                case State.AfterInstallSuccess:
                {
                    return CalculateAfterInstallSuccessPages();
                }
                case State.AfterInstallFail:
                {
                    return new[] { _setupCancelledPage };
                }
                default:
                    Debug.Fail("Unknown state.");
                    break;
            }
            return null;
        }

        /// <summary>
        /// Builds the pages shown after a successful install and sets the completion text to match
        /// whether a summary page follows.
        /// </summary>
        private WizardPage[] CalculateAfterInstallSuccessPages()
        {
            // The completion label is a local in InitializeComponent and not a field, so it is
            // found by name among the page's direct children.
            Control[] labelCandidates = this._setupCompletedPage.Controls.Find("_installationFinishedLabel", false);
            Label label = (labelCandidates != null && labelCandidates.Length == 1 && labelCandidates[0] is Label) ? labelCandidates[0] as Label : null;
            if (_currentContext is IPackageInstallationContext5 && AuthFile.Exists(((IPackageInstallationContext5)_currentContext).UserLogFileName))
            {
                // A summary is offered for interactive installs, or for automatic installs of a
                // single package, when the user log file exists.
                if (!_bAutomatic || _numberOfPackagesToInstall == 1)
                {
                    if (label != null)
                    {
                        label.Text = Properties.Resources.SuccessfullyInstalledWithSummary;
                    }
                    return new[] { _setupCompletedPage, _setupSummaryPage };
                }
            }
            if (label != null)
            {
                label.Text = Properties.Resources.SuccessfullyInstalledWithoutSummary;
            }
            return new[] { _setupCompletedPage };
        }

        /// <summary>
        /// In the install phase, an invalid signature keeps the wizard on the signature page;
        /// otherwise the progress page follows.
        /// </summary>
        private WizardPage[] CalculateDuringInstallPages()
        {
            List<WizardPage> result = new List<WizardPage>();

            if (!_bProvidedPackageSignatures && _packageSignatures != null && _packageSignatures.Any())
            {
                result.Add(_packageSignaturesPage);
                if (_packageSignaturesControl.ContainsInvalidPackages)
                {
                    return result.ToArray();
                }
            }
            result.Add(_progressPage);
            return result.ToArray();
        }

        /// <summary>
        /// Builds the interactive page sequence in a fixed order. Each step that still needs user
        /// input returns the pages collected so far, so that step's page is last and Next stays
        /// disabled. Once the input is complete, a change event recomputes and the sequence grows.
        /// </summary>
        private WizardPage[] CalculateBeforeInstallPages()
        {
            List<WizardPage> result = new List<WizardPage>();

            WizardPage[] signaturePages;
            // Invalid signatures stop the sequence at the signature page.
            if (CalculateSignaturePages(result, out signaturePages))
            {
                return signaturePages;
            }

            WizardPage[] licenseAgreementPages;
            // An unaccepted license stops the sequence at the license page; ticking the checkbox
            // recomputes and extends it.
            if (CalculateLicenseAgreementPages(result, out licenseAgreementPages))
            {
                return licenseAgreementPages;
            }

            // Teaser, release notes and license pages come before the setup type.
            CalculateDetailsPages(result);

            result.Add(this._setupTypePage);

            // The component page appears only for a customized setup with at least one selectable
            // component.
            if (_customizedSetupRadioButton.Checked == true && ExistsAnySelectableComponent())
            {
                result.Add(this._componentSelectionPage);
            }

            // Nothing selected means nothing to install, so the sequence ends at setup type or
            // component selection and Next is disabled.
            if (this._currentContext.GetSelectedComponents().Length == 0)
            {
                return result.ToArray();
            }

            WizardPage[] wizardPages;
            // Stops at the profile page while no target profile is selected.
            if (CalculateTargetProfilesPages(result, out wizardPages))
            {
                return wizardPages;
            }

            WizardPage[] array;
            // Stops at the directory page while any required directory is unset.
            if (CalculateTargetDirectoryPages(result, out array))
            {
                return array;
            }

            var currentContext = _currentContext as IPackageInstallationContext9;

            IEnumerable<IPackageInstallationContext> referencedInstallationContexts;
            // Lists referenced packages as "Name, Version". The list view is rebuilt on each
            // recompute, so it always reflects the current context.
            _idToReferencedContexts.TryGetValue(_currentContext.Package.Id, out referencedInstallationContexts);
            if (referencedInstallationContexts != null && referencedInstallationContexts.Any())
            {
                referencedPackagesListView.BeginUpdate();
                referencedPackagesListView.Clear();
                referencedPackagesListView.Items.AddRange(
                    referencedInstallationContexts.Select(c => new ListViewItem(c.Package.Name.LocalizedString + ", " + c.Package.Version.ToString()))
                    .ToArray());
                referencedPackagesListView.EndUpdate();

                result.Add(_referencedPage);
            }

            // Check for restart handling
            if (Owner != null && Common.PackagesRequireRestart(currentContext, referencedInstallationContexts.OfType<IPackageInstallationContext9>()))
            {
                // With an owner window and a restart required, the install is deferred: the
                // delayed page replaces the progress page and ends the sequence.
                result.Add(_setupDelayedPage);
                return result.ToArray();
            }

            result.Add(this._progressPage);

            return result.ToArray();
        }

        /// <summary>
        /// Computes the teaser URL once; a null result is stored as an empty string so the lookup
        /// is not repeated. TeaserPageEnter reads the field, which is filled here before the page
        /// can join the sequence.
        /// </summary>
        private string TeaserNotesUrl
        {
            get
            {
                if (_urlTeaserNotes == null)
                {
                    _urlTeaserNotes = ReleaseNotesHelper.CalculateTeaserNotesUrl(_currentContext.Package) ?? String.Empty;
                }
                return _urlTeaserNotes;
            }
        }

        /// <summary>
        /// For IPackage9 packages, uses the helper URL, falls back to ReleaseNotesPath, and caches
        /// an empty string when neither exists. Other packages get an empty string without caching.
        /// </summary>
        private string ReleaseNotesUrl
        {
            get
            {
                var currentPackage = _currentContext.Package as IPackage9;
                if (currentPackage != null)
                {
                    if (_urlReleaseNotes == null)
                    {
                        _urlReleaseNotes = ReleaseNotesHelper.CalculateReleaseNotesUrl(currentPackage) ?? currentPackage.ReleaseNotesPath;
                    }
                    if (_urlReleaseNotes == null)
                    {
                        _urlReleaseNotes = String.Empty;
                    }
                    return _urlReleaseNotes;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Detail pages are added when the user asked for details or when the package has no
        /// license agreement.
        /// </summary>
        private void CalculateDetailsPages(List<WizardPage> result)
        {
            if (_cbShowDetails.Checked || _currentContext.Package.LicenseAgreement == null)
            {
                if (!String.IsNullOrEmpty(TeaserNotesUrl)) {
                    result.Add(_teaserPage);
                }
                var package = _currentContext.Package as IPackage9; // Check if the package support ReleaseNotes
                if (package != null)
                {
                    // Release Notes page if installed Package support these
                    if (!String.IsNullOrEmpty(ReleaseNotesUrl))
                    {
                        result.Add(_releaseNotesPage);
                    }
                    // License infos for FOSS packages
                    if (package.ThirdPartyLicensePath != null)
                    {
                        result.Add(this._fossLicensePage);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the license page when the package has an agreement. Returns true, with the pages so
        /// far, while the agreement is not yet accepted.
        /// </summary>
        private bool CalculateLicenseAgreementPages(List<WizardPage> result, out WizardPage[] licenseAgreementPages)
        {
            licenseAgreementPages = null;
            if (this._currentContext.Package.LicenseAgreement != null)
            {
                result.Add(this._licenseAgreementPage);

                if (!this._acceptLicenseAgreementCheckBox.Checked)
                {
                    licenseAgreementPages = result.ToArray();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the signature page unless the signatures were supplied by the caller or are empty.
        /// Returns true while any package is invalid.
        /// </summary>
        private bool CalculateSignaturePages(List<WizardPage> result, out WizardPage[] signaturePages)
        {
            signaturePages = null;
            if (!_bProvidedPackageSignatures && _packageSignatures != null && _packageSignatures.Any())
            {
                result.Add(_packageSignaturesPage);
                if (_packageSignaturesControl.ContainsInvalidPackages)
                {
                    signaturePages = result.ToArray();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the directory page when the context requires directories. Returns true as soon as
        /// one of them has no target directory.
        /// </summary>
        private bool CalculateTargetDirectoryPages(List<WizardPage> result, out WizardPage[] array)
        {
            array = null;
            var lsTargetDirectories = _currentContext.GetRequiredTargetDirectoryIdsToConfigure();
            if (lsTargetDirectories != null && lsTargetDirectories.Length != 0)
            {
                result.Add(this._directoriesPage);

                foreach (var currentDirectory in lsTargetDirectories)
                {
                    if (_currentContext.GetTargetDirectory(currentDirectory) == null)
                    {
                        array = result.ToArray();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the profile page when a target profile is required and the list is not hidden.
        /// Returns true while no profile is selected.
        /// </summary>
        private bool CalculateTargetProfilesPages(List<WizardPage> result, out WizardPage[] wizardPages)
        {
            wizardPages = null;
            if (this._currentContext.RequiresTargetProfile())
            {
                IPackageInstallationContext3 context3 = _currentContext as IPackageInstallationContext3;
                // With the list hidden, all possible profiles are selected on the context directly
                // and no page is added, so this step never blocks.
                if (context3 != null && context3.HideProfileSelectionList)
                {
                    // Simply set and use all available profiles
                    var lsPossibleTargetProfiles = _currentContext.CalculatePossibleTargetProfiles();
                    foreach (String currentTargetProfileName in lsPossibleTargetProfiles)
                    {
                        _currentContext.SelectTargetProfile(currentTargetProfileName, true);
                    }
                }
                else
                {
                    result.Add(this._targetProfileSelectionPage);

                    var lsSelectedTargetProfiles = _currentContext.GetSelectedTargetProfiles();
                    if (lsSelectedTargetProfiles == null || lsSelectedTargetProfiles.Length == 0)
                    {
                        wizardPages = result.ToArray();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Accepting or rejecting the license lengthens or shortens the sequence.
        /// </summary>
        private void _acceptLicenseAgreementCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePageSequence(false);
        }

        /// <summary>
        /// Applies the complete selection to the context before recomputing, because the later
        /// steps depend on the selected components.
        /// </summary>
        private void _completeSetupRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this._currentContext.SelectComplete();
            UpdatePageSequence(false);
        }

        private void _typicalSetupRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this._currentContext.SelectTypical();
            UpdatePageSequence(false);
        }

        /// <summary>
        /// Starts the customized choice from the context's typical selection and recomputes, which
        /// adds the component selection page.
        /// </summary>
        private void _customizedSetupRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this._currentContext.SelectTypical();
            UpdatePageSequence(false);
        }

        /// <summary>
        /// Installs every package, each after its referenced packages. It then runs post-install
        /// actions on success or rolls back on failure, and finally shows the pages for the
        /// resulting state.
        /// </summary>
        private void _startInstallationTimer_Tick(object sender, EventArgs e)
        {
            // Stops the timer first so the tick, which runs on the UI thread, fires only once.
            this._startInstallationTimer.Enabled = false;

            // Starts at the number of packages; each package's referenced contexts are added as
            // they are reached. InstallContext uses the total to tell the last package.
            var packageCount = _contexts.Count();
            // Collects every context this tick starts to install, including one that fails, so
            // that CleanupAfterInstallFail can uninstall them.
            IList<IPackageInstallationContext> alreadyInstalledContexts = new List<IPackageInstallationContext>();
            try
            {
                int counter = 0;
                foreach (var context in _contexts)
                {
                    IEnumerable<IPackageInstallationContext> referencedPackageInstallationContexts = null;
                    _idToReferencedContexts.TryGetValue(context.Package.Id, out referencedPackageInstallationContexts);
                    if (referencedPackageInstallationContexts != null)
                    {
                        // Example: two packages where the first has one reference give a total of
                        // 3 before the first install, with counters 0, 1 and 2.
                        packageCount += referencedPackageInstallationContexts.Count();
                        // TakeWhile stops the referenced installs once one of them has failed.
                        foreach (var currentReferencedContext in referencedPackageInstallationContexts.TakeWhile(c => this._state != State.AfterInstallFail))
                        {
                            // A referenced package not yet installed is installed here. If the
                            // same version is already installed but queued for delayed
                            // installation, it is taken out of that queue instead.
                            if (!APEnvironment.PackageEngine.IsPackageInstalled(currentReferencedContext.Package.Id, currentReferencedContext.Package.Version))
                            {
                                alreadyInstalledContexts.Add(currentReferencedContext);
                                InstallContext(currentReferencedContext, counter, packageCount);
                            }
                            else if (APEnvironment.DelayedPackageInstallationManager.IsPendingDelayedInstallation(currentReferencedContext.Package.Id, currentReferencedContext.Package.Version, false))
                            {
                                APEnvironment.DelayedPackageInstallationManager.RemoveContextFromDelayedInstallation(currentReferencedContext.Package.Id, currentReferencedContext.Package.Version, false);
                            }
                            counter++;
                        }
                    }
                    // A failed referenced install skips the package itself and ends the loop.
                    if (this._state == State.AfterInstallFail)
                    {
                        break;
                    }
                    alreadyInstalledContexts.Add(context);
                    InstallContext(context, counter, packageCount);
                    counter++;
                }
            }
            catch (Exception e1)
            {
                APEnvironment.Engine.MessageService.Error(e1.Message);
                this._state = State.AfterInstallFail;
            }
            finally
            {
                // Resets the flag that InstallContext sets before each install, whether
                // installation succeeded, failed or threw.
                ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = false;
            }

            // Post-install actions run only when the final state is success. In automatic mode
            // every earlier package has been set back to DuringInstall, so this means the last
            // package succeeded.
            if (this._state == State.AfterInstallSuccess)
            {
                ExecutePostInstallActions();
            }

            if (this._state == State.AfterInstallFail)
            {
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    CleanupAfterInstallFail(alreadyInstalledContexts);
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }

            // The initial call selects the first page of the new state: completion, cancellation
            // or, for the delayed state, the delayed page.
            UpdatePageSequence(true);
        }

        /// <summary>
        /// Rolls back a failed installation: it truncates the bootstrapped copy operations file,
        /// cleans up deferred plug-in installation, and uninstalls each recorded context that
        /// reports as installed.
        /// </summary>
        private void CleanupAfterInstallFail(IEnumerable<IPackageInstallationContext> installedContexts)
        {
            // Make sure that RefreshAssemblyReferences was called.
            Thread.Sleep(1000);

            // The file is truncated and given a single empty line, which drops the copy operations
            // it listed.
            if (ComponentManager.Singleton.BootStrappedCopyOperationsFile != null && LongPathFile.Exists(ComponentManager.Singleton.BootStrappedCopyOperationsFile))
            {
                using (StreamWriter sw = new StreamWriter(LongPathFile.Open(ComponentManager.Singleton.BootStrappedCopyOperationsFile,
                                                                            FileMode.Truncate,
                                                                            FileAccess.Write,
                                                                            FileShare.Read,
                                                                            1024,
                                                                            FileOptions.None)))
                {
                    sw.WriteLine(string.Empty);
                }
            }

            ComponentManager.Singleton.CleanUpDeferredPlugInInstallation(false);

            // The installed check skips contexts that never got installed, such as the one whose
            // install failed.
            foreach (var ctx in installedContexts)
            {
                if (APEnvironment.PackageEngine.IsPackageInstalled(ctx.Package.Id, ctx.Package.Version))
                {
                    UninstallContext(ctx);
                }
            }
        }

        /// <summary>
        /// Runs post-install actions only for contexts in new-installation mode. The progress
        /// handler is attached just for each call, so the bars show finalizing progress.
        /// </summary>
        private void ExecutePostInstallActions()
        {
            foreach (var context in _contexts)
            {
                // Execute post install actions.
                if (context is IPackageInstallationContext4 && ((IPackageInstallationContext4)context).Mode == InstallationMode.NewInstallation)
                {
                    try
                    {
                        ((IPackageInstallationContext4)context).PostInstallActionProgress += this.OnPostInstallActionProgress;
                        APEnvironment.PackageEngine.ExecutePostInstallActions(context);
                    }
                    finally
                    {
                        ((IPackageInstallationContext4)context).PostInstallActionProgress -= this.OnPostInstallActionProgress;
                    }
                }
            }
        }

        /// <summary>
        /// Installs one context: it updates the title, resolves the package file, forwards the
        /// engine's progress and item errors to the UI, and maps the result to a state.
        /// </summary>
        private void InstallContext(IPackageInstallationContext context, int nCounter, int nPackages)
        {
            this.wizardControl.Title = $"{context.Package.Name.LocalizedString} [{context.Package.Version}]";
            string packageFile = null;
            _packageFiles.TryGetValue(context.Package.Id, out packageFile);
            // Referenced contexts are not in _packageFiles; their file is built from the context's
            // PackagePath and FileName.
            if (packageFile == null)
            {
                IPackageInstallationContext9 currentContext = context as IPackageInstallationContext9;
                packageFile = LongPath.Combine(currentContext.PackagePath, currentContext.FileName);
            }

            // Switches the current context so progress, summary and completion pages refer to the
            // package just installed.
            _currentContext = context;

            try
            {
                // Handlers are attached only for this install and removed in finally, even if
                // Install throws.
                _currentContext.ComponentProgress += this.OnComponentProgress;
                _currentContext.ItemProgress += this.OnItemProgress;
                _currentContext.LogItemException += this.OnLogItemException;

                ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = true;
                // Uses the elevated install path only if the package needs elevation, the process
                // is not an administrator, the engine supports UAC and a package file is known.
                if (Common.PackageRequiresElevation(_currentContext as IPackageInstallationContext4) && !Common.IsAdministrator() && APEnvironment.PackageEngine.SupportsUAC() && packageFile != null)
                {
                    _state = APEnvironment.PackageEngine.UACAwareInstall(_currentContext, packageFile, true) ? State.AfterInstallSuccess : State.AfterInstallFail;
                }
                else
                {
                    _state = APEnvironment.PackageEngine.Install(_currentContext, true) ? State.AfterInstallSuccess : State.AfterInstallFail;
                }
            }
            finally
            {
                _currentContext.ComponentProgress -= this.OnComponentProgress;
                _currentContext.ItemProgress -= this.OnItemProgress;
                _currentContext.LogItemException -= this.OnLogItemException;
            }

            // In automatic mode, every package except the last (nCounter below nPackages - 1) goes
            // back to DuringInstall after success, so only the last one leaves the success state.
            // With a total of 3, counters 0 and 1 reset and counter 2 does not.
            if (_bAutomatic && _state == State.AfterInstallSuccess && nCounter < (nPackages - 1))
            {
                _state = State.DuringInstall;
            }
            // Once any package needs a restart, the flag stays set.
            _bNeedRestart = _bNeedRestart || _currentContext.NeedRestart;
        }

        /// <summary>
        /// Uses the UAC-aware uninstall whenever the engine supports UAC.
        /// </summary>
        private void UninstallContext(IPackageInstallationContext context)
        {
            if (APEnvironment.PackageEngine.SupportsUAC())
            {
                APEnvironment.PackageEngine.UACAwareUninstall(context);
            }
            else
            {
                APEnvironment.PackageEngine.Uninstall(context);
            }
        }

        /// <summary>
        /// Shows component-level progress. Application.DoEvents repaints the page and handles a
        /// Cancel click while installation runs on the UI thread.
        /// </summary>
        private void OnComponentProgress(object sender, ComponentProgressEventArgs e)
        {
            this._currentComponentLabel.Text = e.CurrentComponent;
            this._componentProgressBar.Minimum = 0;
            this._componentProgressBar.Maximum = e.TotalComponents;
            this._componentProgressBar.Value = e.FinishedComponents;

            // Show next progresspage very quickly
            Application.DoEvents();

            // A cancel confirmed during DoEvents above is passed to the engine through this event.
            if (this._bPendingCancel)
                e.Cancel = true;
        }

        /// <summary>
        /// Same as the component handler, with item-level text and bar.
        /// </summary>
        private void OnItemProgress(object sender, ItemProgressEventArgs e)
        {
            this._currentComponentLabel.Text = e.CurrentComponent;
            this._currentItemLabel.Text = e.CurrentItem;
            this._itemProgressBar.Minimum = 0;
            this._itemProgressBar.Maximum = e.TotalItems;
            this._itemProgressBar.Value = e.FinishedItems;

            // Show next progresspage very quickly
            Application.DoEvents();

            if (this._bPendingCancel)
                e.Cancel = true;
        }

        /// <summary>
        /// Reuses both bars for post-install actions: the component bar shows components and the
        /// item bar shows actions.
        /// </summary>
        private void OnPostInstallActionProgress(object sender, PostInstallActionProgressEventArgs e)
        {
            this._currentComponentLabel.Text = Properties.Resources.Finalizing;
            this._componentProgressBar.Minimum = 0;
            this._componentProgressBar.Maximum = e.TotalComponents;
            this._componentProgressBar.Value = e.FinishedComponents;

            this._currentItemLabel.Text = e.CurrentAction;
            this._itemProgressBar.Minimum = 0;
            this._itemProgressBar.Maximum = e.TotalActions;
            this._itemProgressBar.Value = e.FinishedActions;

            // Show next progresspage very quickly
            Application.DoEvents();

            if (this._bPendingCancel)
                e.Cancel = true;
        }

        /// <summary>
        /// Decides whether a failing item aborts installation. An external call that requests abort
        /// cancels without asking; otherwise the user chooses, and the prompt defaults to Cancel.
        /// </summary>
        private void OnLogItemException(object sender, LogItemExceptionEventArgs e)
        {
            if (typeof(ExternalCallFailedException).IsAssignableFrom(e.Exception.GetType()) && ((ExternalCallFailedException)(e.Exception)).AbortOnError)
            {
                e.Cancel = true;
                return;
            }
            string stMessage = string.Format(Properties.Resources.ErrorInstallingItem, e.Item.GetKindText(), e.Item.GetDataText(), e.Exception.Message);
            // Only Cancel aborts; OK continues with the next item.
            if ((APEnvironment.Engine.MessageService.Prompt(stMessage, PromptChoice.OKCancel, PromptResult.Cancel) == PromptResult.Cancel))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// These three model events recompute the sequence, so selecting the first component,
        /// profile or directory can unlock the next steps.
        /// </summary>
        private void OnComponentSelectionChanged(object sender, EventArgs e)
        {
            UpdatePageSequence(false);
        }

        private void OnTargetProfileSelectionChanged(object sender, EventArgs e)
        {
            UpdatePageSequence(false);
        }

        private void OnDirectoryChanged(object sender, EventArgs e)
        {
            UpdatePageSequence(false);
        }

        /// <summary>
        /// Shows the description of the component when exactly one node is selected, and clears the
        /// label otherwise or when there is no description.
        /// </summary>
        private void _componentTreeView_SelectionChanged(object sender, EventArgs e)
        {
            if (this._componentTreeView.SelectedNodes.Count == 1)
            {
                TreeTableViewNode node = this._componentTreeView.SelectedNodes[0];
                ComponentNode selectedNode = this._componentTreeView.GetModelNode(node) as ComponentNode;
                IComponent selectedComponent = selectedNode == null ? null : selectedNode.Component;
                ILocalizedString selectedDescription = selectedComponent == null ? null : selectedComponent.Description;
                string selectedText = (selectedDescription == null) ? String.Empty : selectedDescription.LocalizedString;
                this._componentDescriptionLabel.Text = selectedText;
            }
            else
            {
                this._componentDescriptionLabel.Text = String.Empty;
            }
        }

        // SM001: C# Visual Studio 2005 (SP1) - TreeTableView has separate clickable area for toggling node.
        private void _componentTreeView_MouseDown(object sender, MouseEventArgs e)
        {
            // Turns a click on a component into a selection toggle in the model, but only within
            // the toggle area at the start of the node's text.
            TreeTableViewNode node = this._componentTreeView.GetNodeAt(e.X, e.Y);

            ComponentNode model = this._componentTreeView.GetModelNode(node) as ComponentNode;
            if (model != null)
            {
                Rectangle textRect = node.GetBounds(0, CellBoundsPortion.TextOnly);

                // The toggle area is the first 20 pixels of column 0's text bounds, over the full
                // row height.
                Rectangle toggleRect = new Rectangle(textRect.X, textRect.Y, 20, textRect.Height);

                if (toggleRect.Contains(e.X, e.Y))
                {
                    // Toggle
                    bool bTarget = !this.ComponentSelectionModel.IsComponentSelected(model.Component);
                    this.ComponentSelectionModel.SelectComponent(model.Component, bTarget);
                }
            }
        }

        // SM002: C# Visual Studio 2005 - TreeTableView has separate clickable area for toggling node.
        private void _targetProfileList_MouseDown(object sender, MouseEventArgs e)
        {
            // Same toggle handling as for components, applied to the target profile list and its
            // model.
            TreeTableViewNode node = this._targetProfileList.GetNodeAt(e.X, e.Y);

            TargetProfileNode model = this._targetProfileList.GetModelNode(node) as TargetProfileNode;
            if (model != null)
            {
                Rectangle textRect = node.GetBounds(0, CellBoundsPortion.TextOnly);

                Rectangle toggleRect = new Rectangle(textRect.X, textRect.Y, 20, textRect.Height);

                if (toggleRect.Contains(e.X, e.Y))
                {
                    // Toggle
                    bool bTarget = !this.TargetProfileListModel.IsTargetProfileSelected(model.Profile);
                    this.TargetProfileListModel.SelectTargetProfile(model.Profile, bTarget);
                }
            }
        }

        private void _directoryList_SelectionChanged(object sender, EventArgs e)
        {
            TreeTableViewNode node = (this._directoryList.SelectedNodes.Count <= 0) ? null : this._directoryList.SelectedNodes[0];

            DirectoryNode selectedNode = this._directoryList.GetModelNode(node) as DirectoryNode;

            // If user select "<Custom>", id is invalid, and does not need a description.
            int targetDirId = selectedNode == null ? -1 : selectedNode.TargetDirectoryId;

            // With no selected node the id is -1, and the description falls back to an empty
            // string unless a definition is found for it.
            var def = _currentContext.Package.FindTargetDirectoryDefinition(targetDirId);
            var sDesc = def == null ? null : def.Description.LocalizedString;

            // Let translator add nothing if he wants, in that case just empty string.
            sDesc = (sDesc == null) ? String.Empty : sDesc;

            this._directoryDescriptionLabel.Text = sDesc;
        }

        /// <summary>
        /// Null until ComponentsPageEnter has set the model.
        /// </summary>
        private ComponentSelectionModel ComponentSelectionModel
        {
            get
            {
                return this._componentTreeView.Model as ComponentSelectionModel;
            }
        }

        /// <summary>
        /// Null until ProfileSelectionPageEnter has set the model.
        /// </summary>
        private TargetProfileListModel TargetProfileListModel
        {
            get
            {
                return this._targetProfileList.Model as TargetProfileListModel;
            }
        }

        /// <summary>
        /// A change in invalid packages can add pages after the signature page or remove them.
        /// </summary>
        private void _packageSignaturesControl_InvalidPackagesChanged(object sender, EventArgs e)
        {
            UpdatePageSequence(false);
        }

        /// <summary>
        /// Wizard phases; each maps to one set of visible pages in CalculateVisibleWizardPages.
        /// </summary>
        private enum State
        {
            /// <summary>
            /// Interactive pages from signatures or license through to progress.
            /// </summary>
            BeforeInstall,
            /// <summary>
            /// Signature page, if needed, then the progress page.
            /// </summary>
            DuringInstall,
            /// <summary>
            /// Installation deferred; only the delayed page is shown.
            /// </summary>
            DelayedInstall,
            /// <summary>
            /// Completion page, optionally followed by the summary.
            /// </summary>
            AfterInstallSuccess,
            /// <summary>
            /// Failure or cancellation; only the cancelled page is shown.
            /// </summary>
            AfterInstallFail
        }
    }
}
