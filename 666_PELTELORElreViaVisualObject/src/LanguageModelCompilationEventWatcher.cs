/*
 * Hooks the language model manager's compile and message-output events so that a visualization
 * manager is prepared for compilation and repeated visualization errors are shown once. Before
 * compile, an application with a visualization manager may have its compiler version checked
 * against the active profile's VisuElems library version; it then notifies the HTML5 modification
 * detection and puts the manager's language model, while static flags on VisualManagerObject mark
 * that phase. During message output, BeforeMessageOutput empties the duplicate set,
 * FilterMessageOutput suppresses repeated errors, and AfterMessageOutput runs the modification
 * check. The detection object and the filter are per-instance state shared across these events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject.NativeElement.Html5ModificationDetection;
using VisualMessage = PELTELOR.ElreVia.VisualElem.VisualMessage;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{CE800EFA-CF47-48B3-AA17-A8A6B7597850}"), SystemInterface("PELTELOR.ElreVia.VisualObject.LanguageModelEventWatcher")]
    public class LanguageModelCompilationEventWatcher : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// NotifyCompilation feeds it in BeforeCompile, and CheckModifications queries it after
        /// message output; it reads the used HTML5 controls through the nested cache provider.
        /// </summary>
        private readonly CompilationModificationDetection _htmlModificationDetection;
        /// <summary>
        /// Holds the keys of the visualization errors already let through in the current output
        /// pass.
        /// </summary>
        private readonly MessageFiltering _msgFiltering = new MessageFiltering();

        public LanguageModelCompilationEventWatcher()
        {
            _htmlModificationDetection = new CompilationModificationDetection(new UsedControlsFromConstraintCheckerCache());
        }

        /// <summary>
        /// Each output handler is attached only when the manager implements the interface that
        /// carries its event; without those interfaces, duplicates are not filtered and no
        /// modification check runs.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.LanguageModelMgr.BeforeCompile += OnLanguageModelMgr_BeforeCompile;
            // The message output events stand in later versions of the manager's interface.
            if (APEnvironment.LanguageModelMgr is ILanguageModelManagerClearAndOutputEvents lmmEvents)
                lmmEvents.BeforeMessageOutput += OnBeforeMessageOutput;
            if (APEnvironment.LanguageModelMgr is ILanguageModelManager31 lmm31)
                lmm31.FilterMessageOutput += OnFilterMessageOutput;
            if (APEnvironment.LanguageModelMgr is ILanguageModelManager23 lmm23)
                lmm23.AfterMessageOutput += OnAfterMessageOutput;
        }

        /// <summary>
        /// Starting a new output pass empties the key set, so an error shown in an earlier pass is
        /// not suppressed in the next one.
        /// </summary>
        private void OnBeforeMessageOutput(object sender, MessageOutputEventArgs e)
        {
            _msgFiltering.Clear();
        }

        private void OnFilterMessageOutput(object sender, FilterMessageOutputEventArgs e)
        {
            _msgFiltering.Filter(e);
        }

        void OnAfterMessageOutput(object sender, MessageOutputEventArgs e)
        {
            _htmlModificationDetection.CheckModifications();
        }

        void OnLanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
        {
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);

            // An empty application GUID gives nothing to look up, so the compile goes on without
            // visualization preparation.
            if (e.ApplicationGuid == Guid.Empty)
            {
                return;
            }

            VisualManagerObject visuManager;
            if (Utilities.IsApplicationWithVisuManager(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ApplicationGuid, out visuManager))
            {
                Debug.Assert(visuManager != null);
                var isInternalMode = VisualModeUtilities.IsVisualizationUsedInInternalMode(visuManager.MetaObject);
                // Internal mode skips the version check; a failed check has already added an error
                // message, and the language model is then not put for this compile.
                if (!isInternalMode && !CheckConsistentCompilerVersionAndVisuProfile(e))
                {
                    return;
                }
                // Runs before PutLanguageModel, so the detection knows about this compilation
                // before the output-phase check.
                _htmlModificationDetection.NotifyCompilation(visuManager.MetaObject);
                IProgressCallback progressCallback = null;
                try
                {
                    progressCallback = APEnvironment.Engine.StartLengthyOperation();
                    // These statics are visible to VisualManagerObject while PutLanguageModel
                    // runs, so it can tell that it is inside BeforeCompile and report progress.
                    VisualManagerObject.s_bInBeforeCompile = true;
                    VisualManagerObject.s_progressCallback = progressCallback;
                    visuManager.IsVisualizationUsedInInternalMode = isInternalMode;
                    progressCallback.NextTask(Strings.CollectingVisualizations, -1, null);
                    APEnvironment.LanguageModelMgr.PutLanguageModel(visuManager, false);
                }
                finally
                {
                    // The finally block resets the statics even if PutLanguageModel throws, so
                    // later calls outside a compile do not see stale state; it then starts and
                    // immediately finishes a second one-step operation with an empty task name.
                    VisualManagerObject.s_bInBeforeCompile = false;
                    progressCallback.Finish();
                    VisualManagerObject.s_progressCallback = null;

                    progressCallback = APEnvironment.Engine.StartLengthyOperation();
                    progressCallback.NextTask("", 1, null);
                    progressCallback.Finish();
                }
            }
        }

        private bool CheckConsistentCompilerVersionAndVisuProfile(CompileEventArgs e)
        {
            var beforeCompile = e as BeforeCompileEventArgs;
            if (beforeCompile == null)
            {
                return true;
            }

            var visuProfileVersion = DeriveActiveVisuProfileVersion(beforeCompile);
            if (visuProfileVersion == null)
            {
                return true;
            }

            var compilerVersion = APEnvironment.CompilerVersionMgr.CompilerVersionToUse();
            var min = new Version(3, 5, 1, 0);
            if (compilerVersion >= min && visuProfileVersion < min ||
                compilerVersion < min && visuProfileVersion >= min)
            {
                Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");
                Debug.Assert(APEnvironment.VisualizationProfileMgr.ActiveProfile != null, "Common.VisualProfileManager.ActiveProfile != null");

                // The message shows the mapped version when a mapping exists, otherwise the
                // internal one.
                var mapVersion = APEnvironment.CompilerVersionMgr.MapFromInternalToOEM(compilerVersion);
                if (mapVersion != null)
                {
                    compilerVersion = mapVersion;
                }
                var message = string.Format(Strings.InconsistencyVisuProfileCompilerVersion,
                    APEnvironment.VisualizationProfileMgr.ActiveProfile.Name, compilerVersion);
                beforeCompile.AddMessage(new VisualMessage(Guids.WorkspaceObject, APEnvironment.Engine.Projects.PrimaryProject.Handle,
                    message, Severity.Error));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the version of the first active-profile library whose company is System and
        /// whose title is VisuElems, compared case-insensitively; it returns null when there is no
        /// active profile, when no such library exists, or when the active profile is not the
        /// loaded one.
        /// </summary>
        private Version DeriveActiveVisuProfileVersion(BeforeCompileEventArgs beforeCompile)
        {
            IVisualizationProfile activeProfile = APEnvironment.VisualizationProfileMgr.ActiveProfile;
            IVisualizationProfile loadedProfile = APEnvironment.VisualizationProfileMgr.LoadedProfile;
            if (activeProfile == null)
            {
                return null;
            }
            // Interface references are compared by identity; a differing loaded profile gets a
            // warning at the profile-update position and yields null, which skips the version
            // check.
            if (activeProfile != loadedProfile)
            {
                var position = VisualSourcePosition.GetCompilePositionVisualProfileToUpdate().Position;
                var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                beforeCompile.AddMessage(new VisualMessage(Utilities.GetFirstFoundedVisualization(projectHandle), projectHandle,
                    Strings.VisualizationProfileShouldBeUpdated, Severity.Warning, 0, position));
                return null;
            }
            foreach (IVisualizationLibrary activeProfileLibrary in activeProfile.Libraries)
            {
                if (activeProfileLibrary.Company.Equals("System", StringComparison.OrdinalIgnoreCase) &&
                    activeProfileLibrary.Title.Equals("VisuElems", StringComparison.OrdinalIgnoreCase))
                {
                    return activeProfileLibrary.Version;
                }
            }
            return null;
        }

        private class MessageFiltering
        {
            readonly LDictionary<string, bool> _duplicateMessages = new LDictionary<string, bool>();

            internal void Clear()
            {
                _duplicateMessages.Clear();
            }

            /// <summary>
            /// Only error-severity messages on objects whose type is assignable to IVisualObject
            /// are deduplicated; messages for objects that no longer exist pass unchanged.
            /// </summary>
            internal void Filter(FilterMessageOutputEventArgs e)
            {
                // Any exception here leaves the current message unfiltered, so it is still shown.
                try
                {
                    if (!APEnvironment.ObjectMgr.ExistsObject(e.Message.ProjectHandle, e.Message.ObjectGuid))
                        return;
                    IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.Message.ProjectHandle, e.Message.ObjectGuid);
                    if (typeof(IVisualObject).IsAssignableFrom(metaObject.ObjectType))
                    {
                        if (e.Message.Severity == Severity.Error)
                        {
                            // The key combines the object GUID, the project handle, the position
                            // and the severity, so the same error at another position is still
                            // shown; the first occurrence is kept and later ones get Ignore set.
                            string key = string.Format("{0}_{1}_{2}_{3}", e.Message.ObjectGuid, e.Message.ProjectHandle, e.Message.Position, e.Message.Severity);
                            if (_duplicateMessages.ContainsKey(key))
                                e.Ignore = true;
                            else
                                _duplicateMessages.Add(key, true);
                        }
                    }
                }
                catch (Exception)
                {
                    // just prohibiting exceptions to crash compilation command
                }
            }
        }

        /// <summary>
        /// Gives the modification detection the used HTML5 controls from VisualObjectEventWatcher's
        /// constraint checker cache for the given project and visualization manager, so it sees
        /// whatever that cache holds at call time.
        /// </summary>
        private class UsedControlsFromConstraintCheckerCache : IHtml5ControlsProvider
        {
            public IEnumerable<ISingleHtml5ControlInfo> GetUsedHtml5Controls(int projectHandle, Guid visuMgr)
            {
                return VisualObjectEventWatcher.GetVisualConstraintCheckerCache(projectHandle, visuMgr).UsedHtml5Controls;
            }
        }
    }
}
