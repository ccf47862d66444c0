/*
 * Runs the version compatibility check for the primary project once both its load and the loading
 * of all libraries have finished. From the update options it decides whether to skip, to show the
 * dialog for an automatic check, to update everything silently, or to preselect the newest
 * versions and show the dialog. The options are reset afterwards. While saving, the dialog calls
 * back RaiseBeginStage and RaiseEndStage, which surface as the public stage events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELREVIA.ProjectUpdateConfigurator;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace _3S.ElreVia.VersionCompatibilityManager
{
    [TypeGuid("{D2E1303E-C3E0-443f-B530-274FBF1C7110}")]
    [SystemInterface("_3S.ElreVia.VersionCompatibilityManager.IVersionCompatibilityManager")]
    public class VersionCompatibilityManager : IVersionCompatibilityManager4, IVersionCompatibilityManager3,
        IVersionCompatibilityManager2, IVersionCompatibilityManager, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Readiness flags: whichever event arrives second triggers CheckVersioning, which clears
        /// both again.
        /// </summary>
        private bool _bLibrariesLoaded;
        private bool _bProjectLoaded;
        /// <summary>
        /// Set through SetVersionSelectionMode or SetVersionUpdateFlags; used only when the project
        /// update configurator supplies no value.
        /// </summary>
        private VersionUpdateFlags _flags;

        /// <summary>
        /// A value from the configurator takes priority; otherwise _flags is converted by a plain
        /// numeric cast.
        /// </summary>
        private VersionUpdateOptions UpdateOptions {
            get {
                var promoVisibility = APEnvironment.ProjectUpdateConfiguratorOrNull?.GetVersionUpdateOptions();
                return promoVisibility.HasValue ? promoVisibility.GetValueOrDefault() : ToOptions(_flags);
            }
        }

        /// <summary>
        /// Hooks all handlers once the system instances exist; no check can run before this.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.LibraryLoader.AfterLoadingAllLibraries += new LoadLibrariesEventHandler(OnAfterLoadingAllLibraries);
            APEnvironment.ObjectMgr.ProjectClosing += new ProjectClosingEventHandler(OnProjectClosing);
            APEnvironment.ObjectMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(OnProjectLoadFinished);
            APEnvironment.ObjectMgr.ProjectSaving += new ProjectSavingEventHandler(OnProjectSaving);
        }

        /// <summary>
        /// Only a save of the primary project refreshes the stored profile name.
        /// </summary>
        void OnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null ||
                APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
                return;
            OptionsHelper.UpdateCurrentProfile();
        }

        /// <summary>
        /// Closing the primary project clears readiness and any pending update options, so they do
        /// not carry over to the next project.
        /// </summary>
        private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;
            if (APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                _bProjectLoaded = false;
                _bLibrariesLoaded = false;
                this.ResetUpdateOptions();
            }
        }

        private void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;
            if (APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
                return;
            _bProjectLoaded = true;
            // Checks only if the libraries have already finished loading; otherwise
            // OnAfterLoadingAllLibraries triggers the check.
            if (!_bLibrariesLoaded || !_bProjectLoaded)
                return;
            CheckVersioning(e.ProjectHandle);
        }

        void OnAfterLoadingAllLibraries(object sender, LoadLibrariesEventArgs e)
        {
            // Unlike the project handlers, this one does not compare against the primary project
            // and passes on the handle from the library event.
            _bLibrariesLoaded = true;
            if (!_bLibrariesLoaded || !_bProjectLoaded)
                return;
            CheckVersioning(e.ProjectHandle);
        }

        public void CheckVersioning(int nProjectHandle)
        {
            // Both flags are cleared first, so a later load needs both events again.
            _bProjectLoaded = false;
            _bLibrariesLoaded = false;
            var updateOptions = UpdateOptions;
            try {
                // SkipUpdate overrides every other bit.
                if ((updateOptions & VersionUpdateOptions.SkipUpdate) > 0UL)
                    return;
                // Without flags, the check runs only if the stored option asks for it, and the
                // dialog keeps only pages with newer versions.
                if (updateOptions == VersionUpdateOptions.NoFlagsDefined) {
                    if (!OptionsHelper.CheckForAllUpdatesOnLoad)
                        return;
                    var compatibilityDialog = new VersionCompatibilityDialog();
                    if (!compatibilityDialog.Initialize(true, this))
                        return;
                    DialogHelper.RestoreStateWithPosition(compatibilityDialog, VersionCompatibilityDialog.STATE_GUID);
                    compatibilityDialog.ShowDialog(APEnvironment.FrameForm);
                    DialogHelper.StoreState(compatibilityDialog, VersionCompatibilityDialog.STATE_GUID);
                }
                else {
                    var versionCompatibilityDialog = new VersionCompatibilityDialog();
                    // AutoUpdate shows no window: every control is set to its newest version and
                    // saved directly.
                    if ((updateOptions & VersionUpdateOptions.AutoUpdate) == VersionUpdateOptions.AutoUpdate) {
                        if (!versionCompatibilityDialog.Initialize(updateOptions, this))
                            return;
                        versionCompatibilityDialog.InitControls();
                        versionCompatibilityDialog.SetAllToNewestVersion(true);
                        versionCompatibilityDialog.SaveControls();
                    }
                    else {
                        // With other flags, the newest versions are preselected silently and the
                        // user confirms or changes them in the dialog.
                        if (!versionCompatibilityDialog.Initialize(updateOptions, this))
                            return;
                        versionCompatibilityDialog.InitControls();
                        versionCompatibilityDialog.SetAllToNewestVersion(true);
                        DialogHelper.RestoreStateWithPosition(versionCompatibilityDialog,
                            VersionCompatibilityDialog.STATE_GUID);
                        versionCompatibilityDialog.ShowDialog(APEnvironment.FrameForm);
                        DialogHelper.StoreState(versionCompatibilityDialog, VersionCompatibilityDialog.STATE_GUID);
                    }
                }
            }
            finally {
                // Runs on every exit path, including the early returns, so the options apply to
                // one check only.
                ResetUpdateOptions();
            }
        }

        /// <summary>
        /// Maps each mode to flags; an unknown mode falls back to Regular.
        /// </summary>
        public void SetVersionSelectionMode(VersionSelectionMode mode)
        {
            switch (mode) {
                case VersionSelectionMode.REGULAR:
                    _flags = VersionUpdateFlags.Regular;
                    break;
                case VersionSelectionMode.SILENT_NO_UPDATES:
                    _flags = VersionUpdateFlags.NoUpdates;
                    break;
                case VersionSelectionMode.SILENT_UPDATE_ALL:
                    _flags = VersionUpdateFlags.UpdateAll;
                    break;
                case VersionSelectionMode.SILENT_UPDATE_COMPILER:
                    _flags = VersionUpdateFlags.SilentMode | VersionUpdateFlags.UpdateCompiler;
                    break;
                case VersionSelectionMode.SILENT_UPDATE_DEVICES:
                    _flags = VersionUpdateFlags.SilentMode | VersionUpdateFlags.UpdateDevices;
                    break;
                case VersionSelectionMode.SILENT_UPDATE_LIBRARIES:
                    _flags = VersionUpdateFlags.SilentMode | VersionUpdateFlags.UpdateLibraries;
                    break;
                case VersionSelectionMode.SILENT_UPDATE_VISUALISATION:
                    _flags = VersionUpdateFlags.SilentMode | VersionUpdateFlags.UpdateVisualisation;
                    break;
                case VersionSelectionMode.SILENT_UPDATE_VISUALIZATIONSTYLES:
                    _flags = VersionUpdateFlags.SilentMode | VersionUpdateFlags.UpdateVisualisationStyles;
                    break;
                default:
                    _flags = VersionUpdateFlags.Regular;
                    break;
            }
        }

        public void SetVersionUpdateFlags(VersionUpdateFlags flags) => _flags = flags;

        public event EventHandler<UpdateEnvironmentEventArgs> BeginUpdateEnvironmentStage;
        public event EventHandler<UpdateEnvironmentEventArgs> EndUpdateEnvironmentStage;

        /// <summary>
        /// The event args carry the current options cast back to flags, so a configurator value is
        /// reported even when _flags differs.
        /// </summary>
        internal void RaiseBeginStage(UpdateEnvironmentStage nStage) => BeginUpdateEnvironmentStage?.Invoke(this,
            new UpdateEnvironmentEventArgs(nStage, ToFlags(UpdateOptions)));

        internal void RaiseEndStage(UpdateEnvironmentStage nStage) => EndUpdateEnvironmentStage?.Invoke(this,
            new UpdateEnvironmentEventArgs(nStage, ToFlags(UpdateOptions)));

        /// <summary>
        /// Both conversions keep the numeric value unchanged; no bit mapping is done.
        /// </summary>
        private static VersionUpdateOptions ToOptions(VersionUpdateFlags flags) => (VersionUpdateOptions)flags;

        private static VersionUpdateFlags ToFlags(VersionUpdateOptions options) => (VersionUpdateFlags)options;

        /// <summary>
        /// Clears the configurator's options by passing null and returns _flags to Regular.
        /// </summary>
        private void ResetUpdateOptions()
        {
            APEnvironment.ProjectUpdateConfiguratorOrNull?.SetVersionUpdateOptions((VersionUpdateOptions?)null);
            _flags = VersionUpdateFlags.Regular;
        }

        /// <summary>
        /// Controls that implement IVersionSelectionControl2 come first, sorted by
        /// VersionSelectionControlComparer, and all others follow in input order. Example: input
        /// [custom A, standard B, custom C] gives [B, A, C] when only B is an
        /// IVersionSelectionControl2. Except also drops duplicate references among the others.
        /// </summary>
        internal static IEnumerable<IVersionSelectionControl> EnsureCorrectOrderForSave(
            IEnumerable<IVersionSelectionControl> allVisibleVersionSelectionControl)
        {
            var array = allVisibleVersionSelectionControl.OfType<IVersionSelectionControl2>().ToArray();
            var sortedCustomVersionSelectionControl =
                allVisibleVersionSelectionControl.Except(array).ToArray();
            Array.Sort(array, new VersionSelectionControlComparer());
            return array.Concat(sortedCustomVersionSelectionControl).ToArray();
        }
    }
}
