/*
 * Shows one tab per version selection provider and drives saving or cancelling of their controls.
 * There are two ways in. Initialize(bool, mgr) builds pages from the standard provider list plus
 * custom providers and, for an automatic check, keeps only pages that report a newer version.
 * Initialize(flags, mgr) picks providers from update option flags. Both return false when no tab
 * is shown. After that, InitControls prepares the controls, and SaveControls saves them in a fixed
 * order while reporting stages back to the manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using ELREVIA.ProjectUpdateConfigurator;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace _3S.ElreVia.VersionCompatibilityManager
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_environment.htm")]
    [AssociatedOnlineHelpTopic("core.filecommands.file.chm::/open_project.htm")]
    public class VersionCompatibilityDialog : Form
    {
        /// <summary>
        /// Key under which DialogHelper stores and restores this dialog's state and position
        /// between showings.
        /// </summary>
        internal static Guid STATE_GUID = new Guid("{EBC68D7F-1A04-4E97-A442-C91D77FC14F8}");

        /// <summary>
        /// Standard provider type GUIDs. Their order is the tab order in the bool-driven
        /// Initialize, and the list is also exposed through
        /// AllStandardProviderInCorrectOrderForSave. Any provider whose GUID is listed here is
        /// excluded from the custom providers.
        /// </summary>
        private static List<Guid>
            s_standardProviderGuids = new List<Guid>
            {
                APEnvironment.LMMVersionSelectionControlProviderTypeGuid,
                APEnvironment.LibManVersionSelectionControlProviderTypeGuid,
                APEnvironment.UnresolvedUnboundPlaceholderVersionSelectionControlProviderTypeGuid,
                APEnvironment.RebrandedLibVersionSelectionControlProviderTypeGuid,
                APEnvironment.DeviceVersionSelectionControlProviderTypeGuid,
                APEnvironment.VisuVersionSelectionControlProviderTypeGuid,
                APEnvironment.VisuStylesVersionSelectionControlProviderTypeGuid
            };

        /// <summary>
        /// Set only by the bool-driven Initialize. When it is false, InitControls saves all open
        /// editors first.
        /// </summary>
        private bool _bAutomaticCheck;
        /// <summary>
        /// May be null; every stage event is raised through a null-conditional call.
        /// </summary>
        private VersionCompatibilityManager _mgrOrNull;
        private IContainer components;
        private Panel _panelContainer;
        private Button _okButton;
        private Button _cancelButton;
        private Panel _panel;
        private CheckBox _cbCheckForUpdatesOnLoad;
        private Button _btSetAllToNewestVersion;

        /// <summary>
        /// Created eagerly, but docked into _panel only when at least one page exists.
        /// </summary>
        private TabControl _tabs = new TabControl();
        private List<IVersionSelectionControlProvider> _customProviders = new List<IVersionSelectionControlProvider>();

        internal static IEnumerable<Guid> AllStandardProviderInCorrectOrderForSave => s_standardProviderGuids;

        public VersionCompatibilityDialog() => InitializeComponent();

        /// <summary>
        /// Refills _customProviders with every created provider whose type GUID is not a standard
        /// one, so each Initialize call sees a fresh set.
        /// </summary>
        private void LoadVersionSelectionProviders() => _customProviders = APEnvironment.CreateVersionSelectionControlProviders().Where(provider =>
                !s_standardProviderGuids.Contains(TypeGuidAttribute.FromObject(provider).Guid)).ToList();

        /// <summary>
        /// Flag-driven entry used by the manager. Only providers selected by flags are asked, and a
        /// page is added only for a control that reports a newer version. The check box starts
        /// unchecked and is ticked as soon as any provider becomes active. Returns whether any page
        /// was added.
        /// </summary>
        internal bool Initialize(VersionUpdateOptions flags, VersionCompatibilityManager mgr)
        {
            _cbCheckForUpdatesOnLoad.Checked = false;
            _mgrOrNull = mgr;
            var activeVersionSelectionProviders = GetActiveVersionSelectionProviders(flags);
            var bInitializedControlsAvailable = AddVersionSelectionControls(flags, activeVersionSelectionProviders);

            if (bInitializedControlsAvailable) {
                _tabs.Dock = DockStyle.Fill;
                _panel.Controls.Add(_tabs);
                InitControls();
            }

            return bInitializedControlsAvailable;
        }

        private List<IVersionSelectionControlProvider> GetActiveVersionSelectionProviders(VersionUpdateOptions flags)
        {
            // True only when every bit of eFlagExpected is set in flagsToCheck.
            bool IsFlagSet(VersionUpdateOptions flagsToCheck, VersionUpdateOptions eFlagExpected) =>
                eFlagExpected == (flagsToCheck & eFlagExpected);

            LoadVersionSelectionProviders();

            var activeProviders = new List<IVersionSelectionControlProvider>();
            // Skips null results from the TryCreate factories; each non-null provider also ticks
            // the check box.
            bool AddActiveProvider(IVersionSelectionControlProvider provider)
            {
                if (provider != null) {
                    activeProviders.Add(provider);
                    _cbCheckForUpdatesOnLoad.Checked = true;
                    return true;
                }

                return false;
            }

            // Only the LMM factory call is guarded. A failure there goes to debug output, and the
            // remaining flags are still processed.
            try {
                if (IsFlagSet(flags, VersionUpdateOptions.ManualLibManager))
                    AddActiveProvider(APEnvironment.CreateLMMVersionSelectionControlProvider());
            }
            catch (Exception ex) {
                Debug.WriteLine("Failed to create the LMM Version Selection Control: " + ex.Message);
            }

            if (IsFlagSet(flags, VersionUpdateOptions.UnresolvedUnboundElement))
                AddActiveProvider(APEnvironment.TryCreateLibManVersionSelectionControlProvider());

            if (IsFlagSet(flags, VersionUpdateOptions.ManualVisualization))
                AddActiveProvider(APEnvironment.TryCreateVisuVersionSelectionControlProvider());

            if (IsFlagSet(flags, VersionUpdateOptions.VisuStyle))
                AddActiveProvider(APEnvironment.TryCreateVisuStylesVersionSelectionControlProvider());

            if (IsFlagSet(flags, VersionUpdateOptions.ManualDevice))
                AddActiveProvider(APEnvironment.TryCreateDeviceVersionSelectionControlProvider());

            if (IsFlagSet(flags, VersionUpdateOptions.UnresolvedUnboundSubelement))
                AddActiveProvider(APEnvironment.TryCreateUnresolvedUnboundPlaceholderVersionSelectionControlProvider());

            if (IsFlagSet(flags, VersionUpdateOptions.RebrandedLib))
                AddActiveProvider(APEnvironment.TryCreateRebrandedLibVersionSelectionControlProvider());

            // Custom providers are added as one block, and the check box is ticked even when that
            // list is empty.
            if (IsFlagSet(flags, VersionUpdateOptions.CustomDynamicDataObject)) {
                activeProviders.AddRange(_customProviders);
                _cbCheckForUpdatesOnLoad.Checked = true;
            }

            return activeProviders;
        }

        private bool AddVersionSelectionControls(VersionUpdateOptions flags, List<IVersionSelectionControlProvider> activeProviders)
        {
            var bControlsAreAdded = false;

            foreach (var provider in activeProviders) {
                try {
                    // A control that is not an IVersionSelectionControl, or that reports no newer
                    // version, gets no page.
                    if (provider.GetControl() is IVersionSelectionControl control &&
                        control.NewVersionAvailable(true)) {
                        var page = new TabPage(provider.ProviderName);
                        page.Controls.Add((Control)control);
                        _tabs.TabPages.Add(page);
                        bControlsAreAdded = true;
                    }
                }
                catch (Exception ex) {
                    // With AutoUpdate set, the failure is swallowed and no message is shown.
                    // Otherwise the error is reported. In both cases the loop continues with the
                    // next provider.
                    if ((flags & VersionUpdateOptions.AutoUpdate) != VersionUpdateOptions.AutoUpdate)
                        APEnvironment.Engine.MessageService.Error(
                            string.Format(Strings.ErrorProviderInitFailed, provider.ProviderName) + " " + ex.Message);
                }
            }

            return bControlsAreAdded;
        }

        /// <summary>
        /// Entry for the no-flags case. Every standard and custom provider gets a page, and for an
        /// automatic check only pages whose control reports a newer version are kept. The check box
        /// mirrors the stored option. Returns true when at least one tab exists.
        /// </summary>
        public bool Initialize(bool bAutomaticCheck, VersionCompatibilityManager mgr)
        {
            _bAutomaticCheck = bAutomaticCheck;
            _mgrOrNull = mgr;
            _cbCheckForUpdatesOnLoad.Checked = OptionsHelper.CheckForAllUpdatesOnLoad;
            var allProvidersControls = new List<TabPage>();

            LoadVersionSelectionProviders();
            InitializeStandardProviders(allProvidersControls);
            InitializeCustomProviders(allProvidersControls);

            if (bAutomaticCheck) {
                foreach (var control in allProvidersControls) {
                    // Each page built by the Initialize helpers holds exactly one control, so
                    // Controls[0] is that provider's control.
                    if (((IVersionSelectionControl)control.Controls[0]).NewVersionAvailable(true))
                        _tabs.TabPages.Add(control);
                }
            }
            else {
                foreach (var control in allProvidersControls)
                    _tabs.TabPages.Add(control);
            }

            if (_tabs.TabPages.Count > 0) {
                _tabs.Dock = DockStyle.Fill;
                _panel.Controls.Add(_tabs);
                InitControls();
                return true;
            }

            return false;
        }

        /// <summary>
        /// A provider that throws is reported to the user and skipped; the remaining providers are
        /// still built.
        /// </summary>
        private void InitializeCustomProviders(List<TabPage> pages)
        {
            foreach (var provider in _customProviders) {
                try {
                    var page = new TabPage(provider.ProviderName);
                    var control = provider.GetControl();
                    control.Dock = DockStyle.Fill;
                    page.Controls.Add(control);
                    pages.Add(page);
                }
                catch (Exception ex) {
                    APEnvironment.Engine.MessageService.Error(
                        string.Format(Strings.ErrorProviderInitFailed, provider.ProviderName) + " " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Providers that cannot be created come back null and are skipped silently. Exceptions
        /// only reach debug output, together with the provider GUID.
        /// </summary>
        private static void InitializeStandardProviders(List<TabPage> pages)
        {
            for (var i = 0; i < s_standardProviderGuids.Count; i++) {
                try {
                    var versionSelectionControlProvider =
                        APEnvironment.TryCreateVersionSelectionControlProvider(s_standardProviderGuids[i]);
                    if (versionSelectionControlProvider != null) {
                        var page = new TabPage(versionSelectionControlProvider.ProviderName);
                        var control = versionSelectionControlProvider.GetControl();
                        control.Dock = DockStyle.Fill;
                        page.Controls.Add(control);
                        pages.Add(page);
                    }
                }
                catch (Exception ex) {
                    Debug.WriteLine("Failed to create version provider " + s_standardProviderGuids[i]
                        .ToString() + ": " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Calls Initialize on every version selection control, tab by tab. Outside an automatic
        /// check, all open editors are saved beforehand.
        /// </summary>
        internal void InitControls()
        {
            if (!_bAutomaticCheck)
                APEnvironment.Engine.EditorManager.SaveAllEditors(true);
            foreach (TabPage tabPage in _tabs.TabPages) {
                foreach (Control control in tabPage.Controls) {
                    if (control is IVersionSelectionControl selectionControl)
                        selectionControl.Initialize();
                }
            }
        }

        /// <summary>
        /// All inputs are disabled before saving, so nothing can be changed while the synchronous
        /// SaveControls call runs under the wait cursor.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            _okButton.Enabled = false;
            _cancelButton.Enabled = false;
            _btSetAllToNewestVersion.Enabled = false;
            _cbCheckForUpdatesOnLoad.Enabled = false;
            _panel.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;
            SaveControls();
            Cursor.Current = Cursors.Default;
            Close();
        }

        /// <summary>
        /// Persists the check box option, then saves every visible control in the order given by
        /// EnsureCorrectOrderForSave. The Saving stage is raised around the whole run, and begin
        /// and end events are raised whenever the stage tracker reports a stage boundary. Errors
        /// from individual controls are collected and shown once at the end.
        /// </summary>
        internal void SaveControls()
        {
            OptionsHelper.CheckForAllUpdatesOnLoad = _cbCheckForUpdatesOnLoad.Checked;
            // The header text is the starting value. The message box appears only if an error line
            // was appended or a cancel message replaced it.
            var strErrors = Strings.ErrorSavingTheFollowingItems;

            IProgressCallback progressCallback = null;
            var bBreakSave = false;
            try {
                progressCallback = APEnvironment.Engine.StartLengthyOperation();
                _mgrOrNull?.RaiseBeginStage(UpdateEnvironmentStage.Saving);
                var list = new List<IVersionSelectionControl>();
                for (var i = 0; i < _tabs.TabPages.Count; i++)
                    list.AddRange(_tabs.TabPages[i].Controls.OfType<IVersionSelectionControl>());
                var versionSelectionControls = VersionCompatibilityManager.EnsureCorrectOrderForSave(list);
                // The tracker is primed with the final order, so it can tell which control opens
                // or closes each stage.
                UpdateEnvironmentStageTracker.Instance.Initialize(versionSelectionControls);
                foreach (var versionSelectionControl in versionSelectionControls) {
                    try {
                        UpdateEnvironmentStage eNewStage;
                        if (UpdateEnvironmentStageTracker.Instance.IsBeginOfNewStage(
                            versionSelectionControl, out eNewStage)) {
                            _mgrOrNull?.RaiseBeginStage(eNewStage);
                        }

                        versionSelectionControl.Save();
                    }
                    catch (OperationCanceledException ex) {
                        bBreakSave = true;
                        strErrors = ex.Message;
                        break;
                    }
                    catch (Exception ex) {
                        strErrors = strErrors + Environment.NewLine + versionSelectionControl.GetType().Name + ": " +
                                    ex.Message.Replace("\r\n", " ");
                    }
                    finally {
                        UpdateEnvironmentStage eFinishStage;
                        if (UpdateEnvironmentStageTracker.Instance.IsEndOfCurrentStage(
                            versionSelectionControl, out eFinishStage)) {
                            _mgrOrNull?.RaiseEndStage(eFinishStage);
                        }
                    }
                }
            }
            finally {
                // On cancel, the end of the Saving stage is not raised and the project is closed.
                // In both branches the lengthy operation is finished.
                if (bBreakSave) {
                    if (progressCallback != null)
                        progressCallback.Finish();
                    APEnvironment.Engine.Projects.PrimaryProject?.Close();
                }
                else {
                    _mgrOrNull?.RaiseEndStage(UpdateEnvironmentStage.Saving);
                    if (progressCallback != null)
                        progressCallback.Finish();
                }
            }

            if (strErrors != Strings.ErrorSavingTheFollowingItems)
                APEnvironment.Engine.Frame.MessageService.Error(strErrors);
        }

        /// <summary>
        /// Lets each control discard its pending changes before the dialog closes.
        /// </summary>
        private void _cancelButton_Click(object sender, EventArgs e)
        {
            foreach (TabPage tabPage in _tabs.TabPages) {
                foreach (Control control in tabPage.Controls) {
                    if (control is IVersionSelectionControl selectionControl)
                        selectionControl.Cancel();
                }
            }

            Close();
        }

        private void _btSetAllToNewestVersion_Click(object sender, EventArgs e) => SetAllToNewestVersion(false);

        /// <summary>
        /// Asks each control to move all its items to the newest version and builds a summary per
        /// tab, listing at most 10 pairs. A control that returns null counts as no change. With
        /// bSilent, the summary goes only to debug output instead of a message box.
        /// </summary>
        internal void SetAllToNewestVersion(bool bSilent)
        {
            var newVersionResults = Strings.UsingNewestVersions + "\r\n";
            var bAppliedNewVersions = false;
            foreach (TabPage tabPage in _tabs.TabPages) {
                foreach (Control control in tabPage.Controls) {
                    if (control is IVersionSelectionControl selectionControl) {
                        var dictionary = selectionControl.SetAllItemsToNewestVersion();
                        if (dictionary != null) {
                            bAppliedNewVersions = true;
                            var num = 0;
                            newVersionResults = newVersionResults + "\r\n" + tabPage.Text + "\r\n  ";
                            foreach (var keyValuePair in dictionary) {
                                ++num;
                                // Example: with 12 changed items, the first 10 are listed, and the
                                // 11th pass appends "..." and stops.
                                if (num > 10) {
                                    newVersionResults += "...\r\n  ";
                                    break;
                                }

                                newVersionResults = newVersionResults + keyValuePair.Key + " -> " + keyValuePair.Value +
                                                    "\r\n  ";
                            }
                        }
                    }
                }
            }

            if (!bSilent) {
                if (bAppliedNewVersions)
                    APEnvironment.Engine.Frame.MessageService.Information(newVersionResults);
                else
                    APEnvironment.Engine.Frame.MessageService.Information(Strings.NoChanges);
            }
            else if (bAppliedNewVersions) {
                Debug.Write("[Project Environment] " + newVersionResults + "\r\n");
            }
            else {
                Debug.WriteLine("[Project Environment] " + Strings.NoChanges + "\r\n");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Texts and geometry come from resources, OK and Cancel act as the accept
        /// and cancel buttons, and the click handlers are wired here. The tab control is added
        /// later by Initialize.
        /// </summary>
        private void InitializeComponent()
        {
            var componentResourceManager =
                new System.ComponentModel.ComponentResourceManager(typeof(VersionCompatibilityDialog));
            _okButton = new Button();
            _cancelButton = new Button();
            _panel = new Panel();
            _cbCheckForUpdatesOnLoad = new CheckBox();
            _btSetAllToNewestVersion = new Button();
            _panelContainer = new Panel();
            _panelContainer.SuspendLayout();
            SuspendLayout();
            componentResourceManager.ApplyResources(_okButton, "_okButton");
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Name = "_okButton";
            _okButton.UseVisualStyleBackColor = true;
            _okButton.Click += _okButton_Click;
            componentResourceManager.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Name = "_cancelButton";
            _cancelButton.UseVisualStyleBackColor = true;
            _cancelButton.Click += _cancelButton_Click;
            componentResourceManager.ApplyResources(_panel, "_panel");
            _panel.Name = "_panel";
            componentResourceManager.ApplyResources(_cbCheckForUpdatesOnLoad, "_cbCheckForUpdatesOnLoad");
            _cbCheckForUpdatesOnLoad.Name = "_cbCheckForUpdatesOnLoad";
            _cbCheckForUpdatesOnLoad.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(_btSetAllToNewestVersion, "_btSetAllToNewestVersion");
            _btSetAllToNewestVersion.Name = "_btSetAllToNewestVersion";
            _btSetAllToNewestVersion.UseVisualStyleBackColor = true;
            _btSetAllToNewestVersion.Click += _btSetAllToNewestVersion_Click;
            _panelContainer.Controls.Add(_okButton);
            _panelContainer.Controls.Add(_cancelButton);
            _panelContainer.Controls.Add(_panel);
            _panelContainer.Controls.Add(_cbCheckForUpdatesOnLoad);
            _panelContainer.Controls.Add(_btSetAllToNewestVersion);
            componentResourceManager.ApplyResources(_panelContainer, "_panelContainer");
            _panelContainer.Name = "_panelContainer";
            AcceptButton = _okButton;
            componentResourceManager.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _cancelButton;
            Controls.Add(_panelContainer);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VersionCompatibilityDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            _panelContainer.ResumeLayout(false);
            _panelContainer.PerformLayout();
            ResumeLayout(false);
        }
    }
}
