/*
 * Keeps visualizations, visualization managers and the data derived from them consistent by
 * reacting to project, object-manager, compiler, download, style, command, text-list, refactoring
 * and data-source events, all subscribed once every system instance exists. It holds two shared
 * stores: a table of interface snapshots per visualization, used to detect frame-interface
 * changes, and a static constraint-checker cache per manager. That cache is loaded from auxiliary
 * project entries when a project becomes primary, invalidated on object edits and removals, and
 * written back when the project is saved. Nested project-structure handlers pass added or moved
 * objects back into the watcher's checks.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject.TextListSupport;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.DataSourcesObject;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Refactoring;

using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.UserManagement;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Singleton system instance whose real work begins in OnAllSystemInstancesAvailable. Before
    /// that call no handler is attached, so none of the checks below run. The instance state
    /// (interface table, pending compound-action list, handler field) belongs to this watcher,
    /// while the constraint-checker dictionary is static and so is shared by every instance.
    /// </summary>
    [SystemInterface("PELTELOR.ElreVia.VisualObject.VisualObjectEventWatcher")]
    [TypeGuid("{DEEB9572-386C-4A41-8FE4-849B8B753AFE}")]
    internal class VisualObjectEventWatcher : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Each command guid is compared in OnCommandExecuting and OnCommandExecuted. A match on
        /// any of the three sets VisualManagerObject.s_bInCopyOrExport before the command runs and
        /// clears it again afterwards.
        /// </summary>
        private static readonly System.Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        private static readonly System.Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        private static readonly System.Guid GUID_EXPORT = new Guid("{2B5CA59B-BA1D-457d-8F49-0016A3F0E4D7}");

        /// <summary>
        /// Maps each (project handle, object guid) pair to a snapshot of that visualization's
        /// interface. Entries are added when an object is loaded or added, compared when it is
        /// modified, replaced after a detected change, removed when the object is deleted, and
        /// pruned to the new project on a primary project switch.
        /// </summary>
        VisualObjectInterfacesTable _interfacesTable = new VisualObjectInterfacesTable();
        /// <summary>
        /// Visualizations modified inside an undo compound action, queued until
        /// UndoMgr_AfterEndCompoundAction handles them. The same pair can appear more than once.
        /// The list is cleared after each batch.
        /// </summary>
        IList<KeyValuePair<int, Guid>> _lstVisuInterfaceChangesObjects = new List<KeyValuePair<int, Guid>>();
        /// <summary>
        /// Constraint-checker cache per visualization manager. It is keyed by manager guid only, so
        /// the project handle lives inside each cache. It is static, so the static load, save,
        /// invalidate and clear helpers reach it without an instance. It is emptied before each
        /// primary project switch and refilled from stored entries afterwards.
        /// </summary>
        static Dictionary<Guid, VisualConstraintCheckerCache> _visualManagerObjectErrorLists = new Dictionary<Guid, VisualConstraintCheckerCache>();

        /// <summary>
        /// Called if all system instances are initialized and available
        /// </summary>
		public void OnAllSystemInstancesAvailable()
		{
            // Object-manager events drive most of the per-object upkeep below. Nothing in this
            // class ever detaches these handlers, so they stay attached for the watcher's
            // lifetime.
            APEnvironment.ObjectMgr.ObjectLoaded += OnObjectMgr_ObjectLoaded;
            APEnvironment.ObjectMgr.ObjectAdding += OnObjectMgr_ObjectAdding;
            APEnvironment.ObjectMgr.ObjectModified += OnObjectMgr_ObjectModified;
            APEnvironment.ObjectMgr.ObjectRemoved += OnObjectMgr_ObjectRemoved;
            APEnvironment.ObjectMgr.ObjectModificationRequested += OnObjectMgr_ObjectModificationRequested;
            APEnvironment.ObjectMgr.ObjectRenaming += OnObjectMgr_ObjectRenaming;
            APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;

            // The constraint-checker caches are persisted only through this save hook. Cache
            // changes made after the last save are not written anywhere else.
            APEnvironment.ObjectMgr.ProjectSaving += OnProjectSaving;

            // The three primary-project events split the work. The Before handler empties the
            // interface table and the caches. The Switched handler loads caches and attaches
            // per-project helpers. The After handler rebuilds whichever caches could not be
            // loaded.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnEngine_PrimaryProjectSwitched;
            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += OnEngine_BeforePrimaryProjectSwitched;
            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += OnEngine_AfterPrimaryProjectSwitched;
            
            // Several subscriptions depend on an extended interface being implemented. When the
            // service does not implement it, the matching handler is simply never attached and
            // that feature does nothing.
            if( APEnvironment.Engine.Projects is IProjects2 )
            {
                (APEnvironment.Engine.Projects as IProjects2).ProjectImported += OnProjectImported;
            }

            // Lets a visualization manager take part in the download of its application, through
            // OnOnlineMgr_DuringApplicationDownload.
            if (APEnvironment.OnlineMgr is IOnlineManager9)
            {
                (APEnvironment.OnlineMgr as IOnlineManager9).DuringApplicationDownload += OnOnlineMgr_DuringApplicationDownload;
            }

            // Conversion of a project is bracketed by these two events. OnBeforeProjectConversion
            // attaches a temporary structure handler, which detaches itself when the matching
            // after-conversion event arrives.
            if (APEnvironment.ObjectMgr.ProjectConverterFactoryManager is IProjectConverterFactoryManager2)
            {
                (APEnvironment.ObjectMgr.ProjectConverterFactoryManager as IProjectConverterFactoryManager2).BeforeProjectConversion += OnBeforeProjectConversion;
                (APEnvironment.ObjectMgr.ProjectConverterFactoryManager as IProjectConverterFactoryManager2).AfterProjectConversion += OnAfterProjectConversion;
            }

            // Only one option key is acted upon in OnOptionChanged. Every other option change
            // passes through without effect.
            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;

           
            // Installing, uninstalling or otherwise changing styles all go to the same handler,
            // which refreshes every style image pool of the primary project.
            APEnvironment.VisualizationStylesRepository.InstallationChanged += StylesInstallationChanged;
            APEnvironment.VisualizationStylesRepository.StyleInstalled += StylesInstallationChanged;
            APEnvironment.VisualizationStylesRepository.StyleUninstalled += StylesInstallationChanged;
            
            // The changing event can still cancel a compiler version change when the storage
            // profile would have to be upgraded. The changed event only refreshes image pools
            // after the change has been made.
            APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;
            if (APEnvironment.CompilerVersionMgr is ICompilerVersionManager8)
            {
                (APEnvironment.CompilerVersionMgr as ICompilerVersionManager8).CompilerVersionChanging += OnCompilerVersionChanging;
            }


            // Changing the active visualization profile empties the contents of every
            // constraint-checker cache before the switch.
            APEnvironment.VisualizationProfileMgr.BeforeActiveProfileChanging += VisualProfileManager_BeforeActiveProfileChanging;


            // Device updates may change target visualization settings and the set of supported
            // elements, so handling them can rebuild visu tasks and close editors.
            APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;

            // Command events are available only through ICommandManager3. Without it,
            // s_bInCopyOrExport is never set by this watcher.
            ICommandManager3 manager3 = APEnvironment.Engine.CommandManager as ICommandManager3;
            if (manager3 != null)
            {
                manager3.CommandExecuting += OnCommandExecuting;
                manager3.CommandExecuted += OnCommandExecuted;
            }

            // All text-list notifications hang off one optional notifier. When it is null, no
            // visualization reacts to text-list conversions, replacements or imports.
            if (APEnvironment.TextListObjectChangeNotifierOrNull != null)
            {
                APEnvironment.TextListObjectChangeNotifierOrNull.EnumerationConvertedToTextListEnumeration += OnEnumConvertedToTextlistEnum;
                APEnvironment.TextListObjectChangeNotifierOrNull.TextListEnumerationConvertedToEnumeration += OnTextlistEnumConvertedToEnum;
                APEnvironment.TextListObjectChangeNotifierOrNull.GlobalTextListCreatedManually += OnGlobalTextListCreatedManually;
                APEnvironment.TextListObjectChangeNotifierOrNull.GlobalTextListImported += OnGlobalTextListImported;
                APEnvironment.TextListObjectChangeNotifierOrNull.GlobalTextListReplacementDone += OnGlobalTextListReplacementDone;
                APEnvironment.TextListObjectChangeNotifierOrNull.GlobalTextListCollectingUsedEntries += OnGlobalTextListCollectingUsedEntries;
            }

            // Only committed refactorings are observed, and OnRefactoringCommitted reacts only to
            // a rename-signature operation.
            if (APEnvironment.RefactoringServiceOrNull != null)
            {
                APEnvironment.RefactoringServiceOrNull.RefactoringCommitted += OnRefactoringCommitted;
            }

            // Adds a context-sensitive language model for data sources to the list that the raiser
            // of the request collects.
            if (APEnvironment.DataSourcesEventsOrNull != null)
            {
                APEnvironment.DataSourcesEventsOrNull.ContextSensitiveLanguageModelRequested +=
                    OnDatasourcesContextSensitiveLanguageModelRequested;
            }
        }

        /// <summary>
        /// For every manager whose cache was not loaded from storage, this reports progress,
        /// reloads the visual editors, recounts variables, marks the cache loaded and creates the
        /// manager's image pool. The project-wide pool is created only if at least one manager went
        /// through this path. Any exception ends the loop and goes to debug output only, while the
        /// progress dialog is always finished.
        /// </summary>
        void OnEngine_AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject == null)
                return;

            IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();

            try
            {
                progress.Abortable = true;

                // This is true after the first rebuild. It switches progress reporting from
                // opening a new task to adding messages to the task already open.
                bool bRebuildVisuCheckerCacheTaskSucceeded = false;
                bool bProjectEditorialImagePoolExistenceNecessary = false;

                // Managers are found by IVisualManagerObject2 across the whole new project, with
                // folder nesting ignored.
                IEnumerable<IMetaObjectStub> lstVisuMgrs = FindAllVisualizationManagers(newProject.Handle);
                foreach(IMetaObjectStub mos in lstVisuMgrs)
                {
                    VisualConstraintCheckerCache ccc = GetVisualConstraintCheckerCache(mos);
                    // A cache loaded from a stored entry in OnEngine_PrimaryProjectSwitched is
                    // skipped here. This branch handles only caches that were absent, or whose
                    // loading failed.
                    if (!ccc.Loaded)
                    {
                        //// Code cash rebuild when loading if the loaded cached error list were not OK.

                        if (!bRebuildVisuCheckerCacheTaskSucceeded)
                        {
                            // The total passed is -1, and every manager after the first only adds
                            // a message to the task opened here.
                            progress.NextTask(Strings.ConstrainCheckerCacheRebuildTask, -1, string.Format(Strings.ConstrainCheckerCacheRebuildMsg, mos.Name));
                            bRebuildVisuCheckerCacheTaskSucceeded = true;
                        }
                        else
                        {
                            progress.TaskProgress(string.Format(Strings.ConstrainCheckerCacheRebuildMsg, mos.Name));
                        }

                        // Currently all caches are rebuild together, so report this early
                        ReloadTargetConstraintEditorsIfNeeded();

                        // The service is created for every unloaded manager, but it is initialized
                        // and run only for display variants other than integrated.
                        VisualizationCountVariablesService service = new VisualizationCountVariablesService();
                        IVisualManagerObject vmo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid)?.Object as IVisualManagerObject;
                        IVisualInformationService2 infoServ = APEnvironment.CreateVisualizationInformationService(); 
                        var generalProjectGuid = Utilities.GetApplicationGuid(vmo.MetaObject.ProjectHandle, vmo.MetaObject.ObjectGuid);
                        var cv = infoServ.GetCurrentDisplayVariants(vmo.MetaObject.ProjectHandle, generalProjectGuid);
                        // Only in this branch is the cache marked loaded. For the integrated
                        // variant it stays unloaded, so the same manager comes through this path
                        // again on the next project switch.
                        if (cv != EDisplayVariant.IntegratedVisualization)
                        {
                            service.Initialize(vmo, false);

                            service.CountVisualizationVariables();
                            ccc.Loaded = true;
                        }                        
                        
                        // The manager's own image pool is created whatever the display variant,
                        // once the cache handling is done.
                        StylesHelper helper = new StylesHelper(vmo);
                        helper.CreateImagePoolIfNecessary();                        
                        
                        bProjectEditorialImagePoolExistenceNecessary = true;
                    }
                }

                // The project-wide pool is created only after at least one per-manager pool was
                // handled in this pass. Where every cache was loaded,
                // OnEngine_PrimaryProjectSwitched creates it instead.
                if(bProjectEditorialImagePoolExistenceNecessary)
                {
                    StylesHelper.CreatePoolImagePoolIfNecessary(newProject.Handle);
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to debug output, so the user sees nothing beyond the
                // progress dialog closing.
                Debug.WriteLine(ex.ToString());
            }
            finally
            {
                // Runs on success, on failure and on abort, so the lengthy operation started above
                // is always ended.
                progress.Finish();
            }
        }

        /// <summary>
        /// Builds a language model from the data-source context carried in the event arguments. It
        /// is added only when Create returns one, so a null result leaves the list as it was.
        /// </summary>
        void OnDatasourcesContextSensitiveLanguageModelRequested(object sender, DataSourcesContextSensitiveLanguageModelEventArgs e)
        {
            var lmCreator = new DataSourcesSupport.DatasourcesLanguageModelContextSensitive(e.ProjectHandleDataSources, e.ObjectGuidDataSources, e.DataSources, e.LanguageModelBuilder);
            ILanguageModel lm = lmCreator.Create();
            if (lm != null)
                e.LanguageModelList.Add(lm);
        }

        /// <summary>
        /// Feeds the text list that is collecting used entries from every visualization source of
        /// the primary project: visualization texts (with both update flags false and empty
        /// replacement strings), trace-variable texts, trend-recording texts, login-visualization
        /// texts and manager texts. Every step uses the primary project's handle, not one taken
        /// from the event.
        /// </summary>
        void OnGlobalTextListCollectingUsedEntries(object sender, GlobalTextListCollectingUsedEntriesEventArgs e)
        {
            //// OK!!! During project analysis due to "Find Unused Texts" command:

            TextlistUtilities.UpdateVisualizations(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.TextList, false, false, "", "");

            // Trace texts come from the visualizations themselves, while the two calls after this
            // one read the trend recordings.
            TextlistUtilities.CollectTraceVariableTextsFromVisualizations(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.TextList);
            TextlistUtilities.CollectTraceVariableTextsFromTrendRecordings(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.TextList);
            TextlistUtilities.CollectTraceVariableTextsFromTrendRecordings(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.TextList);

            // The login visualization's texts are collected separately from the general
            // visualization update above.
            TextlistUtilities.CollectLoginVisualizationTexts(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.TextList);

            // A false second argument is also passed when managers are updated after an import, in
            // OnGlobalTextListImported, where the value is true.
            TextlistUtilities.UpdateVisualManagerObjects(e.TextList, false);           
        }

        /// <summary>
        /// Only in this handler do both flags go in as true together with the old and new texts, so
        /// visualizations are updated for a replacement rather than a plain refresh.
        /// </summary>
        void OnGlobalTextListReplacementDone(object sender, TextListReplacementEventArgs e)
        {
            // OK!!! Text has been replaced in all ordinary TextList Objects

            TextlistUtilities.UpdateVisualizations(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.TextList, true, true, e.OldText, e.NewText);
        }

        /// <summary>
        /// After an import, visualizations and managers are refreshed for the imported text list.
        /// The second flag is false because no text was replaced.
        /// </summary>
        void OnGlobalTextListImported(object sender, TextListEventArgs e)
        {
            TextlistUtilities.UpdateVisualizations(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.TextList, true, false, "", "");
            TextlistUtilities.UpdateVisualManagerObjects(e.TextList, true);
        }

        /// <summary>
        /// Guid.Empty and null stand in for the text list, so the refresh is not limited to one
        /// text list, unlike the import and replacement handlers.
        /// </summary>
        void OnGlobalTextListCreatedManually(object sender, ObjectEventArgs e)
        {
            // OK!!! Global TextList was created manually in the project tree

            TextlistUtilities.UpdateVisualizations(e.ProjectHandle, Guid.Empty, true, false, "", "");
            // Uses the overload that takes a project handle. The event's own handle is used here,
            // while the other text-list handlers use the primary project's.
            TextlistUtilities.UpdateVisualManagerObjects(e.ProjectHandle, Guid.Empty, null, true);
        }

        /// <summary>
        /// Only the first operation of the committed refactoring is inspected. For a signature
        /// rename, every object in the primary project carrying the new name is checked. Each one
        /// that is a text-list enumeration asks the user once, so several matches mean several
        /// prompts. A Yes answer updates the visualizations, using the old name to find what to
        /// change.
        /// </summary>
        void OnRefactoringCommitted(object sender, RefactoringCommittedEventArgs e)
        {            
            if (e.Operation[0] is IRefactoringRenameSignatureOperation)
            {
                IRefactoringRenameSignatureOperation op = e.Operation[0] as IRefactoringRenameSignatureOperation;

                // Objects are looked up by the new name because the rename has already been
                // committed when this event arrives.
                IEnumerable<Guid> lstAffectedObjects = APEnvironment.ObjectMgr.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle, op.NewName);
                foreach(Guid affectedObject in lstAffectedObjects)
                {
                    IMetaObjectStub mosAffectedObject = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, affectedObject);
                    // The test uses the type in the meta-object stub, so the object itself is not
                    // loaded for objects of other types.
                    if (typeof(ITextListEnumerationObject).IsAssignableFrom(mosAffectedObject.ObjectType))
                    {
                        if (APEnvironment.MessageService.Prompt(Strings.TextListEnumConversionUpdateVisu_Text, PromptChoice.YesNo, PromptResult.Yes, "TextList_TextListEnumConversion_UpdateVisus") == PromptResult.Yes)
                        {
                            // The update uses the old name, the one visualizations still refer to.
                            TextListEnumerationHelper.UpdateVisus(TextlistUpdateType.Rename, op.OldName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converting back to a plain enumeration removes the text-list use from visualizations. No
        /// name is needed, so null is passed.
        /// </summary>
        void OnTextlistEnumConvertedToEnum(object sender, ObjectEventArgs e)
        {
            TextListEnumerationHelper.UpdateVisus(TextlistUpdateType.RemoveTextList, null);
        }

        /// <summary>
        /// The reverse conversion adds text-list use to visualizations, with the same null name.
        /// </summary>
        void OnEnumConvertedToTextlistEnum(object sender, ObjectEventArgs e)
        {
            TextListEnumerationHelper.UpdateVisus(TextlistUpdateType.AddTextList, null);
        }

        /// <summary>
        /// Empties each cache's content while keeping the dictionary entries. This differs from the
        /// dictionary Clear used on project switch and on load, which drops the caches themselves.
        /// </summary>
        public static void ClearVisualConstraintCheckerCache()
        {
            foreach (VisualConstraintCheckerCache vineg in _visualManagerObjectErrorLists.Values)
            {
                vineg.Clear();
            }
        }

        /// <summary>
        /// Both overloads assert a non-null argument and pass on only the project handle and guid,
        /// so the lookup always goes through the dictionary by guid.
        /// </summary>
        internal static VisualConstraintCheckerCache GetVisualConstraintCheckerCache(IMetaObject moVisuMgr)
        {
            Debug.Assert(moVisuMgr != null, "moVisuMgr != null");
            return GetVisualConstraintCheckerCache(moVisuMgr.ProjectHandle, moVisuMgr.ObjectGuid);
        }

        /// <summary>
        /// The stub overload is used by the primary-project handlers, which iterate stubs rather
        /// than loaded objects.
        /// </summary>
        internal static VisualConstraintCheckerCache GetVisualConstraintCheckerCache(IMetaObjectStub mosVisuMgr)
        {
            Debug.Assert(mosVisuMgr != null, "mosVisuMgr != null");
            return GetVisualConstraintCheckerCache(mosVisuMgr.ProjectHandle, mosVisuMgr.ObjectGuid);
        }

        /// <summary>
        /// Returns the existing cache for the manager guid, or creates and registers an empty one.
        /// A new cache gets only the project handle. ApplicationGuid and Version are set only when
        /// caches come from LoadVisualConstraintCheckerCaches. A second call with the same guid but
        /// another project handle returns the first cache unchanged.
        /// </summary>
        internal static VisualConstraintCheckerCache GetVisualConstraintCheckerCache(int projectHandle, Guid visuMgr)
        {
            VisualConstraintCheckerCache ccc;
            if (!_visualManagerObjectErrorLists.TryGetValue(visuMgr, out ccc))
            {
                ccc = new VisualConstraintCheckerCache();
                ccc.ProjectHandle = projectHandle;

                _visualManagerObjectErrorLists.Add(visuMgr, ccc);
            }
            return ccc;
        }

        /// <summary>
        /// Rebuilds the dictionary from the auxiliary entries of the given managers. A manager with
        /// a stored entry gets the deserialized cache, marked loaded. One without gets a fresh
        /// cache at version 1, left unloaded. Any exception ends the loop and shows one error;
        /// managers already handled keep their caches, and the rest get one later through the lazy
        /// getter.
        /// </summary>
        private static void LoadVisualConstraintCheckerCaches(IEnumerable<IMetaObjectStub> lstVisuManagers)
        {
            try
            {
                Debug.Assert(lstVisuManagers != null, "lstVisuMgrs != null");
                // Clears first, because Add below throws on a duplicate key and every manager is
                // added anew.
                _visualManagerObjectErrorLists.Clear();

                foreach (IMetaObjectStub mos in lstVisuManagers)
                {
                    VisualConstraintCheckerCache ccc = null;
                    // The entry name is the fixed prefix followed by the guid in its default
                    // hyphenated form without braces. SaveVisualConstraintCheckerCaches builds
                    // exactly the same name, which is how a saved cache is found again.
                    if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(mos.ProjectHandle, "ConstraintCheckerCache" + mos.ObjectGuid.ToString()))
                    {
                        ChunkedMemoryStream stm = new ChunkedMemoryStream();
                        APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(mos.ProjectHandle, "ConstraintCheckerCache" + mos.ObjectGuid.ToString(), stm);
                        // The object manager writes the entry into the stream and leaves the
                        // position at its end. Without resetting to zero the reader would see no
                        // data.
                        stm.Position = 0;
                        IArchiveReader reader = APEnvironment.CreateNewBinaryArchiveReader();
                        reader.Initialize(stm);
                        ccc = reader.Load() as VisualConstraintCheckerCache;

                        ccc.Loaded = true;
                    }
                    else
                    {
                        ccc = new VisualConstraintCheckerCache();
                        // Version 1 marks a fresh cache as current, so the version check below
                        // does not clear it.
                        ccc.Version = 1;
                    }

                    // Project handle and application guid are reassigned even for loaded caches.
                    // The application is taken as the manager's parent object.
                    ccc.ProjectHandle = mos.ProjectHandle;
                    ccc.ApplicationGuid = mos.ParentObjectGuid;
                    // A cache with a version below 1 (for example 0) is emptied but kept. Its
                    // Loaded flag is untouched, so a stored cache still counts as loaded.
                    if (ccc.Version < 1)
                    {
                        ccc.Clear();
                    }
                    _visualManagerObjectErrorLists.Add(mos.ObjectGuid, ccc);
                }

            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(Strings.LoadCachedDataFailed, "Visu_LoadConstraintCheckerFailed");
                Debug.WriteLine(ex.Message);
                Debug.Write(ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes every cache in the dictionary as an auxiliary entry of the primary project, one
        /// entry per manager guid. Nothing is written when the dictionary is empty or no project is
        /// primary. The primary project's handle is used for all entries, not the handle stored in
        /// each cache.
        /// </summary>
        public static void SaveVisualConstraintCheckerCaches()
        {            
            if (_visualManagerObjectErrorLists.Count > 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                VisualConstraintCheckerCache ccc = null;

                foreach (Guid visuMgr in _visualManagerObjectErrorLists.Keys)
                {
                    ccc = _visualManagerObjectErrorLists[visuMgr];
                    ChunkedMemoryStream stm = new ChunkedMemoryStream();
                    IArchiveWriter writer = APEnvironment.CreateNewBinaryArchiveWriter();
                    Debug.Assert(writer != null);
                    // The serialized cache is written with Unicode encoding.
                    // LoadVisualConstraintCheckerCaches reads it back through a binary archive
                    // reader.
                    writer.Initialize(stm, Encoding.Unicode);
                    writer.Save(ccc);
                    // The writer leaves the stream at its end. Rewinding lets
                    // PutAuxiliaryFileEntry store the whole content.
                    stm.Position = 0;
                    APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(projectHandle, "ConstraintCheckerCache" + visuMgr.ToString(), stm);
                    stm.Close();
                }
            }
        }

        /// <summary>
        /// Passes the modified object to every manager's cache, since any manager may hold results
        /// that depend on it.
        /// </summary>
        private static void InvalidateConstraintCheckerCaches(IMetaObjectStub mosModified)
        {
            Debug.Assert(mosModified != null, "mosModified != null");
            foreach (VisualConstraintCheckerCache ccc in _visualManagerObjectErrorLists.Values)
            {
                ccc.Invalidate(mosModified);
            }
        }

        /// <summary>
        /// Removing an object touches every cache for the same reason. It runs on deletion, and
        /// also before a rename in OnObjectMgr_ObjectRenaming.
        /// </summary>
        private static void RemoveObjectFromConstraintCheckerCaches(IMetaObject moRemoved)
        {
            Debug.Assert(moRemoved != null, "moRemoved != null");
            foreach (VisualConstraintCheckerCache ccc in _visualManagerObjectErrorLists.Values)
            {
                ccc.Remove(moRemoved);
            }
        }

        /// <summary>
        /// Collects all target visualization objects below the device and updates them from
        /// settings built from the new and old device identifications. OnDeviceUpdated passes null
        /// for both when its arguments lack identification data, and that null goes into both
        /// settings constructors.
        /// </summary>
        private static void UpdateTargetVisualizations(int deviceProjectHandle, Guid deviceGuid, IDeviceIdentification deviceIdentification, IDeviceIdentification deviceIdentificationOld)
        {
            var tsNew = new VisualizationTargetsettings(deviceIdentification);
            var tsOld = new VisualizationTargetsettings(deviceIdentificationOld);
            var iec61131_3_Meta_List = Utilities.GetAllObjectStubsOfTypeBelow<ITargetVisualizationObject>(deviceProjectHandle, deviceGuid);

            Utilities.UpdateTargetVisualizationObjects(iec61131_3_Meta_List, tsNew, tsOld);
        }

        /// <summary>
        /// Static handler that ignores objects which are not devices. It first captures the current
        /// light state, then updates target visualizations, then compares. If the light state
        /// derived from the old identification differs from that captured state, visu tasks are
        /// rebuilt, editors of affected objects closed, their language models regenerated and, on
        /// request, light limitations stripped.
        /// </summary>
        static void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (metaObjectStub == null || !typeof (IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                return;
            }

            // Built before UpdateTargetVisualizations runs, so IsTargetVisuLight answers for the
            // device's state before this update is applied.
            var visuLightOld = new CodeGeneration.TargetVisuLight(e.ProjectHandle, e.ObjectGuid);
            // Null when the arguments are plain DeviceEventArgs. The null-conditional accesses
            // then pass null identifications and skip the block below.
            var deviceChangeArgs = e as DeviceEventArgs2;

            UpdateTargetVisualizations(e.ProjectHandle, e.ObjectGuid, deviceChangeArgs?.DeviceIdentification, deviceChangeArgs?.DeviceIdentificationOld);

            if (deviceChangeArgs?.DeviceIdentificationOld != null)
            {
                var settings = new VisualizationTargetsettings(deviceChangeArgs.DeviceIdentificationOld);
                // The rebuild path runs only when the light flag from the old identification
                // differs from what the light helper reports.
                if (settings.TargetVisuLight != visuLightOld.IsTargetVisuLight())
                {
                    var lstVisuTasks = new List<IMetaObjectStub>();
                    var lstVisuMgrsToDelete = new List<IMetaObjectStub>();
                    var lstVisusToDelete = new List<IMetaObjectStub>();
                    // Fills the three lists by reference: visu tasks, then the managers and the
                    // visualizations the update affects.
                    Utilities.GetAllDeviceApplicationsVisuManagersAndVisualizations(metaObjectStub, ref lstVisuTasks, ref lstVisuMgrsToDelete, ref lstVisusToDelete);

                    // Each task is removed and then added back if still needed, so its content
                    // reflects the new device settings.
                    foreach (var mos in lstVisuTasks)
                    {
                        VisuTaskUpdater updater = new VisuTaskUpdater(e.ProjectHandle, mos.ObjectGuid, true);
                        updater.RemoveVisuTask();
                        updater.AddVisuTaskIfNeeded();
                    }

                    // Close open editors
                    APEnvironment.Engine.EditorManager.SaveAllEditors(true);

                    // A view is closed when its editor's project handle and object guid match any
                    // affected visualization or manager. The editors were saved just above, so
                    // pending edits are kept.
                    foreach (IEditorView view in APEnvironment.Engine.Frame.GetEditorViews())
                    {
                        foreach (var mos in lstVisusToDelete)
                        {
                            if (view.Editor.ProjectHandle == mos.ProjectHandle && view.Editor.ObjectGuid == mos.ObjectGuid)
                            {
                                APEnvironment.Engine.Frame.CloseView(view);
                            }
                        }
                        foreach (var mos in lstVisuMgrsToDelete)
                        {
                            if (view.Editor.ProjectHandle == mos.ProjectHandle && view.Editor.ObjectGuid == mos.ObjectGuid)
                            {
                                APEnvironment.Engine.Frame.CloseView(view);
                            }
                        }
                    }

                    // Delete generated language model for LmProvider objects
                    foreach (var mos in lstVisusToDelete)
                    {
                        // Removing the model and then requesting an update makes the language
                        // model of each affected visualization and manager be regenerated.
                        APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(mos.ProjectHandle, mos.ObjectGuid);
                        APEnvironment.Engine.UpdateLanguageModel(mos.ProjectHandle, mos.ObjectGuid);
                    }
                    foreach (var mos in lstVisuMgrsToDelete)
                    {
                        APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(mos.ProjectHandle, mos.ObjectGuid);
                        APEnvironment.Engine.UpdateLanguageModel(mos.ProjectHandle, mos.ObjectGuid);
                    }

                    // Inform user
                    if (visuLightOld.IsTargetVisuLight() && lstVisusToDelete.Count > 0)
                    {
                        // The prompt appears only when the device was a light target before and at
                        // least one visualization is affected. Yes is the default answer.
                        var strQuestion = Strings.NotSupportedForTargetVisuLight_Error2;
                        if (APEnvironment.MessageService.Prompt(strQuestion, PromptChoice.YesNo, PromptResult.Yes, "VisualObject_TargetVisuLight_Update") == PromptResult.Yes)
                        {
                            foreach (var mos in lstVisusToDelete)
                            {
                                IMetaObject mo = null;
                                try
                                {

                                    // Each visualization is checked out for modification, its
                                    // element list stripped of light limitations, and committed
                                    // again in the finally block.
                                    mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                                    if (mo != null)
                                    {
                                        var io = (IVisualObject)mo.Object;
                                        visuLightOld.RemoveTargetVisuLightLimitations(io.VisualElemList);
                                    }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    if (mo != null)
                                    {
                                        // Commits the change, then checks the object out again and
                                        // commits it once more with nothing changed in between.
                                        APEnvironment.ObjectMgr.SetObject(mo);
                                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                                        APEnvironment.ObjectMgr.SetObject(mo);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the compiler version changes. StorageProfileUpdater may cancel the change
        /// through the arguments when the user declines a storage-profile upgrade.
        /// </summary>
        void OnCompilerVersionChanging(object sender, CompilerVersionChangingEventArgs args)
        {
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");

            StorageProfileUpdater storageProfileUpdater = new StorageProfileUpdater(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            storageProfileUpdater.TryUpgradeIfNecessary(args);
        }

        /// <summary>
        /// Refreshes style image pools only when the version change crosses V35_1 in either
        /// direction: from below to at or above it, or back. A change that stays on one side does
        /// nothing here. Errors are reported to the user rather than thrown.
        /// </summary>
        void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
        {
            try
            {                
                if ( (args.PreviousCompilerVersion < CompilerVersions.V35_1 && args.NewCompilerVersion >= CompilerVersions.V35_1) ||
                     (args.PreviousCompilerVersion >= CompilerVersions.V35_1 && args.NewCompilerVersion < CompilerVersions.V35_1) )
                {
                    Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");
                    AssureStyleImagePoolsUpToDate(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error("Internal error during updating visualization style image pools after changes of the compilerversion: " + ex.Message, "VisualObject_InternalCompilerVersionUpdate_Error");
            }
        }

        /// <summary>
        /// For every existing manager of the project this brings its style image pool up to date
        /// and re-puts its language model, then brings the project-wide pool up to date. The
        /// ExistsObject check skips guids the object manager lists but can no longer supply.
        /// </summary>
        void AssureStyleImagePoolsUpToDate(int projectHandle)
        {
            IEnumerable<Guid> lstMetaObjects = APEnvironment.ObjectMgr.GetAllObjects(projectHandle);
            foreach (Guid goProject in lstMetaObjects)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, goProject))
                {
                    IMetaObjectStub moProject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, goProject);
                    if (typeof(IVisualManagerObject).IsAssignableFrom(moProject.ObjectType))
                    {
                        IVisualManagerObject vmo = (IVisualManagerObject)APEnvironment.ObjectMgr.GetObjectToRead(moProject.ProjectHandle, moProject.ObjectGuid).Object;
                        StylesHelper helper = new StylesHelper(vmo);
                        helper.AssureImagePoolUpToDate();
                        // The manager's language model is put again because the image pool update
                        // may change what it provides. The false flag is passed as is.
                        APEnvironment.LanguageModelMgr.PutLanguageModel((ILanguageModelProvider)vmo, false);
                    }
                }
            }

            StylesHelper.AssurePoolImagePoolUpToDate(projectHandle);
        }

        /// <summary>
        /// Acts only for one option key, and only when a project is primary. It then refreshes the
        /// project-wide style image pool.
        /// </summary>
        void OnOptionChanged(object sender, OptionEventArgs e)
        {
            if( e.OptionKey.Name == "{5A544FB7-B807-448a-AF2B-E87654D367AB}")
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    StylesHelper.AssurePoolImagePoolUpToDate(project.Handle);
                }
            }
        }

        /// <summary>
        /// Cancels modification of an image pool named exactly "__VisualizationStyle" while
        /// StylesHelper reports that such changes must be prevented. Image pools with other names,
        /// and other object types, are never blocked here.
        /// </summary>
        void OnObjectMgr_ObjectModificationRequested(object sender, ObjectCancelEventArgs e)
        {
            IMetaObjectStub moCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IImagePoolObject).IsAssignableFrom(moCurrent.ObjectType) &&
                moCurrent.Name == "__VisualizationStyle" && StylesHelper.PreventImagePoolModifications())
            {
                e.Cancel(new Exception("No modification of styles imagepool"));
            }
        }

        /// <summary>
        /// Refreshes the primary project's style image pools for any of the three style events.
        /// Exceptions are shown as an error message, so a failure in one event does not stop later
        /// events.
        /// </summary>
        void StylesInstallationChanged(object sender, EventArgs e)
        {
            try
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    AssureStyleImagePoolsUpToDate(APEnvironment.Engine.Projects.PrimaryProject.Handle);  
                }               
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error("Internal error during updating visualization managers after changes on the styles installation: " + ex.Message, "VisualObject_StylesInstallationChanged_Error");
            }
        }

        /// <summary>
        /// Gathers every visualization of the imported project into one updater and runs it once
        /// with ExecuteUpdates, rather than updating objects one at a time. A null project does
        /// nothing.
        /// </summary>
        void OnProjectImported(IProject project)
        {
            if (project != null)
            {
                VisuProjectImportUpdater updater = new VisuProjectImportUpdater(project.Handle);

                IEnumerable<Guid> lstMetaObjects = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
                foreach (Guid goProject in lstMetaObjects)
                {
                    IMetaObjectStub moProject = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, goProject);
                    if (typeof(IVisualObject).IsAssignableFrom(moProject.ObjectType))
                    {
                        updater.AddVisualization(moProject.ObjectGuid);
                    }
                }

                updater.ExecuteUpdates();
            }
        }

        /// <summary>
        /// The handler is not stored. Its subscriptions to the project structure and to
        /// AfterProjectConversion keep it reachable until OnAfterConversion detaches it.
        /// </summary>
        void OnBeforeProjectConversion(object sender, ProjectBeforeImportEventArgs e)
        {            
            new ImportProjectStructureHandler(this, APEnvironment.ObjectMgr, e.ProjectHandle);
        }


        /// <summary>
        /// For each basic-type child with a value, under each visualization node, this asks the
        /// frame element's member provider for the member with that child's CRC id and value, and
        /// discards the return value. Children of other node types, or without a value, are
        /// skipped. A frame that is not a member provider does nothing.
        /// </summary>
        void GenerateFrameParameterValueMembers(IVisualElem frameElem, IVisualizationNode[] visuNodes)
        {
            Debug.Assert(frameElem != null, "frameElem != null");
            Debug.Assert(visuNodes != null, "visuNodes != null");

            IVisualElemMemberProvider memberProvider = frameElem as IVisualElemMemberProvider;
            if (memberProvider != null)
            {
                foreach (IVisualizationNode visuNode in visuNodes)
                {
                    for (int i = 0; i < visuNode.ChildCount; i++)
                    {
                        IBasicTypeNode node = visuNode.GetChild(i) as IBasicTypeNode;
                        if (node != null && node.Value != null)
                        {
                            memberProvider.GetVisualElemMember(node.CRCIdNumber, null, true, node.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies values position by position from src to dest, and only when both have the same
        /// number of children. For example, dest with 3 children and src with 2 copies nothing. A
        /// position where either child is not a basic-type node is left alone.
        /// </summary>
        void MergeFrameParameterValues(IVisualizationNode dest, IVisualizationNode src)
        {
            Debug.Assert(dest != null, "dest != null");
            Debug.Assert(src != null, "src != null");
            if (dest.ChildCount != src.ChildCount)
            {
                return;
            }
            for (int i = 0; i < dest.ChildCount; i++)
            {
                IBasicTypeNode destNode = dest.GetChild(i) as IBasicTypeNode;
                IBasicTypeNode srcNode = src.GetChild(i) as IBasicTypeNode;
                if (destNode != null && srcNode != null)
                {
                    destNode.Value = srcNode.Value;
                }
            }
        }

        /// <summary>
        /// Runs only after a conversion with no exception. Each application that has a manager and
        /// is not in internal mode gets a visu task if needed. Each visualization has the frame
        /// references of its frame elements rebuilt against the current frame input declarations,
        /// keeping the earlier parameter values.
        /// </summary>
        void OnAfterProjectConversion(object sender, ProjectAfterImportEventArgs e)
        {
            if (e.Exception == null)
            {
                IEnumerable<Guid> lstMetaObjects = APEnvironment.ObjectMgr.GetAllObjects(e.ProjectHandle);
                foreach (Guid go in lstMetaObjects)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, go);
                    VisualManagerObject vmo;
                    //// When a project is converted, maybe some visualizations must be added to visu tasks
                    if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) &&
                        Utilities.IsApplicationWithVisuManager(e.ProjectHandle, go, out vmo) &&
                        !VisualModeUtilities.IsVisualizationUsedInInternalMode(mos))
                    {                        
                        VisuTaskUpdater.FromApplication(e.ProjectHandle, go).AddVisuTaskIfNeeded();
                    }

                    //// Frames need a pre and post conversion for frame default parameters
                    if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                    {
                        // Each visualization is checked out and, in the finally block, committed
                        // again. Any exception in between is ignored, so one visualization failing
                        // does not stop the others.
                        IMetaObject mo = null;
                        try
                        {
                            mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                            Guid applicationGuid = Utilities.GetApplicationGuid(mos);
                            // Iterates the flattened element list, so the frame test below sees
                            // each entry of that list once.
                            FlatVisualElementList list = new FlatVisualElementList(((IVisualObject)mo.Object).VisualElemList);
                            for (int i = 0; i < list.Count; i++)
                            {
                                IVisualElem elem = list[i].Element;
                                if (elem.IsFrame)
                                {
                                    // Find all visualization nodes
                                    ITypeNode[] parentNodes = Utilities.FindTypeNodesByAttribute(elem.DescriptionTree, "FrameReferences");
                                    Debug.Assert(parentNodes != null);
                                    IVisualizationNode[] visuNodes = UpdateFrameUtils.FindAllVisualizationNodes(parentNodes);
#region Update frame element members which come from frame inputs declaration
                                    // Generate members
                                    GenerateFrameParameterValueMembers(elem, visuNodes);
#endregion


#region Update visualization nodes for changed frame inputs declarations and remove invalid visualization nodes (modified case)
                                    // Update visualization nodes
                                    for (int j = 0; j < visuNodes.Length; j++)
                                    {
                                        // Nodes that are not IVisualizationNode4 are skipped. For
                                        // the rest, a copy whose children follow the current
                                        // declarations is built, the old values are merged into
                                        // it, and only then are the node's children replaced.
                                        // Merging after the replacement would have no old values
                                        // left to read.
                                        IVisualizationNode4 visuNode = visuNodes[j] as IVisualizationNode4;
                                        if (visuNode != null)
                                        {
                                            IVisualizationNode4 newVisuNode = visuNode.GetDuplicateWithRecentChildren(mos.ProjectHandle, applicationGuid);
                                            MergeFrameParameterValues(newVisuNode, visuNode);
                                            visuNode.UpdateChildren(newVisuNode, elem);
                                        }
                                    }
                                    #endregion
                                }
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            if (mo != null)
                            {
                                APEnvironment.ObjectMgr.SetObject(mo);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Every save writes all constraint-checker caches, whatever was changed.
        /// </summary>
        void OnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            SaveVisualConstraintCheckerCaches();
        }

        /// <summary>
        /// Skips the manager callback when the extended arguments report a download exception.
        /// Otherwise, if the downloaded application (e.GuidObject in the primary project) has a
        /// manager, that manager's OnDuringDownload receives the same arguments.
        /// </summary>
        void OnOnlineMgr_DuringApplicationDownload(object sender, OnlineEventArgs e)
        {
            if(e is OnlineDownloadEventArgs2)
            {
                if((e as OnlineDownloadEventArgs2).DownloadException != null)
                {
                    return;
                }
            }


            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
            VisualManagerObject vmo;
            if (Utilities.IsApplicationWithVisuManager(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.GuidObject, out vmo))
            {
                Debug.Assert(vmo != null);
                vmo.OnDuringDownload(e);
            }
        }

        /// <summary>
        /// Empties every cache's content before the profile changes, since checker results may
        /// depend on the profile.
        /// </summary>
        void VisualProfileManager_BeforeActiveProfileChanging(object sender, VisualizationProfileChangingEventArgs e)
        {
            ClearVisualConstraintCheckerCache();
        }

        /// <summary>
        /// For a new primary project this attaches the path watcher and the structure handler,
        /// makes sure applications with visualizations have managers, and loads the stored caches.
        /// It creates image pools for managers whose cache loaded. The project-wide pool is created
        /// only when every cache loaded. Exceptions go to debug output only.
        /// </summary>
        void OnEngine_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            try
            {
                if (newProject != null)
                {
                    // Both helpers are constructed without being stored. ProjectPathHelper keeps
                    // itself alive through a GC handle, the structure handler through its event
                    // subscriptions, and both detach when this project stops being primary.
                    new ProjectPathHelper(newProject);
                    new PrimaryProjectProjectStructureHandler(this, APEnvironment.ObjectMgr, newProject.Handle);

                    // Runs before the caches are loaded, so any managers it creates are included
                    // in the list searched next.
                    CheckForVisualObjectManagerDuringPrimaryProjectSwitched();

                    // Load ConstraintCheckerCache
                    IEnumerable<IMetaObjectStub> lstVisuManagers = FindAllVisualizationManagers(newProject.Handle);
                    LoadVisualConstraintCheckerCaches(lstVisuManagers);


                    // Starts true, so a project with no managers also gets the project-wide pool.
                    // For example, with two managers of which one cache is unloaded, only the
                    // loaded manager's pool is created here. The project pool is then left to
                    // OnEngine_AfterPrimaryProjectSwitched, which rebuilds the other cache.
                    bool bGenerateProjectImagePoolBecauseOthersAreRecalculated = true;
                    foreach (IMetaObjectStub mos in lstVisuManagers)
                    {
                        if (GetVisualConstraintCheckerCache(mos).Loaded)
                        {
                            StylesHelper helper = new StylesHelper((IVisualManagerObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object);
                            helper.CreateImagePoolIfNecessary();
                        }
                        else
                        {
                            bGenerateProjectImagePoolBecauseOthersAreRecalculated = false;
                        }
                    }

                    if (bGenerateProjectImagePoolBecauseOthersAreRecalculated)
                    {
                        StylesHelper.CreatePoolImagePoolIfNecessary(newProject.Handle);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Keeps only interface snapshots of the incoming project. A null new project passes -1,
        /// which removes every entry whose handle differs. All caches are dropped from the
        /// dictionary, not just emptied.
        /// </summary>
        void OnEngine_BeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            _interfacesTable.Clear(newProject != null ? newProject.Handle : -1);
            _visualManagerObjectErrorLists.Clear();
        }

        /// <summary>
        /// Ignores removals from projects other than the primary one. For a visualization client
        /// every cache is emptied, since clients affect the checks for all managers. For other
        /// objects only that object is removed from each cache.
        /// </summary>
        void OnObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle != e.MetaObject.ProjectHandle)
                return;

            // Drops the interface snapshot of a removed visualization, so a later object with the
            // same guid is treated as changed.
            CheckRemovedVisualization(e);

            if (CheckRemovedVisualizationClient(e))
            {
                ClearVisualConstraintCheckerCache();
            }
            else
            {
                RemoveObjectFromConstraintCheckerCaches(e.MetaObject);
            }
        }

        /// <summary>
        /// Walks up the parent chain of metaObject and returns true when the root object is found.
        /// It returns false for a different project, for a top-level object, and for the root
        /// object itself. Example: with A above B above C and root A, C's walk reaches B and then
        /// A, returning true, while asking about A returns false at once.
        /// </summary>
        bool IsParentObjectOf(int iProjectHandleRoot, Guid gdRootObject, IMetaObject metaObject)
        {
            if (iProjectHandleRoot != metaObject.ProjectHandle)
            {
                return false;
            }

            if (metaObject.ParentObjectGuid == Guid.Empty)
            {
                return false;
            }

            if (metaObject.ObjectGuid == gdRootObject)
            {
                return false;
            }

            IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
            while (parent != null)
            {
                if (parent.ObjectGuid == gdRootObject)
                {
                    return true;
                }

                if (parent.ParentObjectGuid == Guid.Empty)
                {
                    parent = null;
                }
                else
                {
                    parent = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandleRoot, parent.ParentObjectGuid);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true for any removed visualization client and notifies
        /// VisualModeHelperUtilities. The second argument is true only when the client was removed
        /// as part of deleting an ancestor that is not a VisualManagerObject. Direct removal,
        /// removal under a manager, and plain arguments pass false.
        /// </summary>
        bool CheckRemovedVisualizationClient(ObjectRemovedEventArgs e)
        {
            if (e.MetaObject.Object is IVisualizationClientObject)
            {
                ObjectRemovedEventArgs2 e2 = e as ObjectRemovedEventArgs2;
                if(e2 != null)
                {
                    // a) Are we deleting an application, then regenerate visualization tasks.
                    // b) are we deleting a client belonging to an application, then (default visualization) the client was visu task member, so remove it from application...
                    if(IsParentObjectOf(e2.RootProjectHandle, e2.RootObjectGuid, e2.MetaObject))
                    {
                        IMetaObjectStub moStubRootObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e2.RootProjectHandle, e2.RootObjectGuid);
                        VisualModeHelperUtilities.VisualizationClientRemoved((IVisualizationClientObject)e.MetaObject.Object, !typeof(VisualManagerObject).IsAssignableFrom(moStubRootObject.ObjectType));
                    }
                    else
                    {
                        VisualModeHelperUtilities.VisualizationClientRemoved((IVisualizationClientObject)e.MetaObject.Object, false);
                    }
                }
                else
                {
                    VisualModeHelperUtilities.VisualizationClientRemoved((IVisualizationClientObject)e.MetaObject.Object, false);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only visualizations have interface snapshots, so other removed objects leave the table
        /// unchanged.
        /// </summary>
        void CheckRemovedVisualization(ObjectRemovedEventArgs e)
        {
            if (e.MetaObject.Object is IVisualObject)
            {
                _interfacesTable.RemoveVisualization(e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid);
            }
        }

        /// <summary>
        /// Ignores other projects when a primary project exists. Each check below reads the
        /// object's type again through its own stub lookup and acts only when it applies. The order
        /// is owning guids, login checks, interface change, traces, manager updates and then
        /// styles.
        /// </summary>
        void OnObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
                return;

            CheckVisuElemOwningObjectGuids(e.ProjectHandle, e.ObjectGuid);
            CheckVisuElemLoginVisualization(e.ProjectHandle, e.ObjectGuid);
            CheckForVisuInterfaceChanges(e.ProjectHandle, e.ObjectGuid, e.Editor);
            UpdateTracesIfNeeded(e.ProjectHandle, e.ObjectGuid);
            UpdateVisualManagersIfNeeded(e.ProjectHandle, e.ObjectGuid);
            CheckVisuManagerChanges(e);
        }

        /// <summary>
        /// Removes the object from every cache before the rename happens. Then, for a task named
        /// "VISU_TASK", it may ask the user and cancel the rename silently.
        /// </summary>
        void OnObjectMgr_ObjectRenaming(object sender, ObjectRenamingEventArgs e)
        {
            RemoveObjectFromConstraintCheckerCaches(APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid));

            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            Debug.Assert(mos != null, "mos != null");
            // Renaming the task named "VISU_TASK" (matched regardless of case) asks for
            // confirmation only when the application has a target or web client (the clients the
            // task serves). No is the default answer.
            if (typeof(TaskConfig.ITaskObject).IsAssignableFrom(mos.ObjectType) && "VISU_TASK".Equals(mos.Name, StringComparison.OrdinalIgnoreCase))
            {
                // The bit test is non-zero when either flag is set. For example, Web alone is
                // enough to prompt, while a variant with neither Target nor Web renames without
                // asking.
                Guid gApp = Utilities.GetApplicationGuid(mos);
                if ((VisualModeUtilities.GetDisplayVariants(mos.ProjectHandle, gApp) & (EDisplayVariant.Target | EDisplayVariant.Web)) != 0)
                {
                    if (APEnvironment.MessageService.Prompt(Strings.PromptRenameVisuTask, PromptChoice.YesNo, PromptResult.No, "VisualObject_PromptRenameVisuTask") == PromptResult.No)
                    {
                        // The silent exception cancels the rename without showing another error to
                        // the user.
                        e.Cancel(new SilentOperationCancelledException(new System.OperationCanceledException()));
                    }
                }                
            }
        }

        /// <summary>
        /// Checks only the first element's owning guid. When it differs from the visualization's
        /// guid, every element is reassigned through AssignOwningObjectGuids. An empty element list
        /// is left alone.
        /// </summary>
        void CheckVisuElemOwningObjectGuids(int nProjectHandle, Guid gdObject)
        {
            IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
            if(typeof(IVisualObject).IsAssignableFrom(mosCurrent.ObjectType))
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdObject);
                IVisualObject vo = (IVisualObject) mo.Object;

                if (vo.VisualElemList.Count > 0 && vo.VisualElemList[0].OwningObjectGuid != mo.ObjectGuid)
                {
                    //// Since this only occurs on import from an source with third party visu profile,
                    //// we need to assign the owning object guids nevertheless.
                    AssignOwningObjectGuids(mosCurrent);
                }
            }
        }

        /// <summary>
        /// Only visualizations whose derived usage is Login are checked. Their earlier login
        /// messages are removed and one message is added per error found by
        /// CheckElementsForLoginVisu.
        /// </summary>
        void CheckVisuElemLoginVisualization(int nProjectHandle, Guid gdObject)
        {
            IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
            if (typeof(IVisualObject).IsAssignableFrom(mosCurrent.ObjectType))
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdObject);
                VisualUsageType usage = Utilities.DeriveUsageType(mo);

                if (usage == VisualUsageType.Login)
                {
                    // When changed - remove login warnings and errors since they'll be updated anyway.
                    RemoveAllLoginVisuMessages(mo);

                    IVisualObject vo = (IVisualObject)mo.Object;

                    CheckElementsForLoginVisu checker = new CheckElementsForLoginVisu();
                    foreach (CheckElementsForLoginVisu.LoginVisuError error in checker.CheckElements(vo))
                    {
                        // Each finding becomes a warning or an error according to its Warning
                        // flag.
                        Severity severity = error.Warning ? Severity.Warning : Severity.Error;
                        // The message points at the element position the checker reports. The 0 is
                        // passed unchanged.
                        VisualMessage vmsg = new VisualMessageLoginVisu(mo, error.Text, severity, 0, error.Position.Position);
                        APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, vmsg);
                    }
                }
            }
        }

        /// <summary>
        /// Removes only VisualMessageLoginVisu messages whose object guid matches. Storage without
        /// IMessageStorage2 removes nothing, so the earlier messages stay.
        /// </summary>
        void RemoveAllLoginVisuMessages(IMetaObject mo)
        {
            IMessageStorage2 storage2 = APEnvironment.MessageStorage as IMessageStorage2;
            if (storage2 != null)
            {
                storage2.RemoveMessages(APEnvironment.VisualMessageCategory,
                    (msg => msg is VisualMessageLoginVisu && msg.ObjectGuid == mo.ObjectGuid));
            }
        }

        /// <summary>
        /// A modified manager has its own style image pool and the project-wide pool brought up to
        /// date. Errors become a user message instead of propagating into the modification event.
        /// </summary>
        void CheckVisuManagerChanges(ObjectModifiedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                try
                {
                    IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                    if (typeof(IVisualManagerObject).IsAssignableFrom(mosCurrent.ObjectType))
                    {
                        IVisualManagerObject vmo = (IVisualManagerObject)APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object;
                        StylesHelper helper = new StylesHelper(vmo);
                        helper.AssureImagePoolUpToDate();

                        StylesHelper.AssurePoolImagePoolUpToDate(vmo.MetaObject.ProjectHandle);
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error("Internal error while updating for visualization styles: " + ex.Message, "VisualObject_InternalStyleChangeUpdate_Error");
                }
            }
        }

        /// <summary>
        /// Checks three cases, and the first that matches wins. A device that is in update
        /// refreshes the target properties and language models of every manager below it. A
        /// visualization or image pool invalidates every cache. A manager whose cache already
        /// exists is told about its own change.
        /// </summary>
        void UpdateVisualManagersIfNeeded(int nProjectHandle, Guid gdObject)
        {
            IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
            if (typeof(IDeviceObject7).IsAssignableFrom(mosCurrent.ObjectType))
            {
                IDeviceObject7 devObj = (IDeviceObject7) APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdObject).Object;
                if (devObj.IsInUpdate)
                {
                    List<IMetaObjectStub> lstVisuManagers = new List<IMetaObjectStub>();
                    // Searches the device's subtree to any depth, because managers may sit below
                    // applications rather than directly below the device.
                    FindVisualManagersRecursive(nProjectHandle, devObj.MetaObject.SubObjectGuids, lstVisuManagers);
                    foreach (IMetaObjectStub mos in lstVisuManagers)
                    {
                        IMetaObject mo = null;
                        try
                        {
                            // Each manager is checked out, refreshed and committed. Exceptions are
                            // ignored so one manager cannot block the others.
                            mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                            ((VisualManagerObject)mo.Object).RefreshTargetProperties();
                            CodeGeneration.LanguageModelUtils.RemoveLanguageModelOfObject(mo.ProjectHandle, mo.ObjectGuid);
                        }
                        catch
                        {
                        }
                        finally
                        {
                            if (mo != null)
                            {
                                APEnvironment.ObjectMgr.SetObject(mo);
                            }
                        }
                    }

                    // Editors are saved and reloaded after all managers are refreshed, so they
                    // show the new target properties.
                    ReloadTargetConstraintEditorsIfNeeded();
                }
            }
            else if (typeof(IVisualObject).IsAssignableFrom(mosCurrent.ObjectType) ||
                typeof(IImagePoolObject).IsAssignableFrom(mosCurrent.ObjectType))
            {
                InvalidateConstraintCheckerCaches(mosCurrent);
            }
            else if (typeof(VisualManagerObject).IsAssignableFrom(mosCurrent.ObjectType))
            {
                VisualConstraintCheckerCache ccc;
                // A manager without an existing cache is skipped. This branch never creates a
                // cache, unlike GetVisualConstraintCheckerCache.
                if (_visualManagerObjectErrorLists.TryGetValue(mosCurrent.ObjectGuid, out ccc))
                {
                    VisualManagerObject vmo = (VisualManagerObject)APEnvironment.ObjectMgr.GetObjectToRead(mosCurrent.ProjectHandle, mosCurrent.ObjectGuid).Object;

                    ccc.VisuManagerModified(vmo);
                }
            }
        }

        /// <summary>
        /// Saves and then reloads every open visual, compound visual and image pool editor, so
        /// their content is rebuilt from the committed objects.
        /// </summary>
        void ReloadTargetConstraintEditorsIfNeeded()
        {
            foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
            {
                if (editor is IVisualEditor || editor is ICompoundVisualEditor || editor is IImagePoolEditor)
                {
                    editor.Save(true);
                    editor.Reload();
                }
            }
        }

        /// <summary>
        /// Scans every object of the project and keeps those whose type implements
        /// IVisualManagerObject2. The result is a filled list, not a lazy sequence.
        /// </summary>
        private static IEnumerable<IMetaObjectStub> FindAllVisualizationManagers(int nProjectHandle)
        {
            List<IMetaObjectStub> lstResult = new List<IMetaObjectStub>();
            IEnumerable<Guid> lstMetaObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            foreach (Guid goProject in lstMetaObjects)
            {
                IMetaObjectStub moProject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, goProject);
                if (typeof(IVisualManagerObject2).IsAssignableFrom(moProject.ObjectType))
                {
                    lstResult.Add(moProject);
                }
            }
            return lstResult;
        }

        /// <summary>
        /// Depth-first search that adds each VisualManagerObject found among the given guids and
        /// always goes on into their sub-objects, including the children of managers it has already
        /// added.
        /// </summary>
        void FindVisualManagersRecursive(int nProjectHandle, Guid[] guids, List<IMetaObjectStub> lstManagers)
        {
            Debug.Assert(lstManagers != null, "lstManagers != null");
            foreach (Guid goProject in guids)
            {
                IMetaObjectStub moProject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, goProject);
                if (typeof(VisualManagerObject).IsAssignableFrom(moProject.ObjectType))
                {
                    lstManagers.Add(moProject);
                }
                FindVisualManagersRecursive(nProjectHandle, moProject.SubObjectGuids, lstManagers);
            }
        }

        /// <summary>
        /// Acts only for modifications made through an editor (editor is not null) on
        /// visualizations. Inside a compound action the object is queued, and a single handler is
        /// attached for the end of the action. Outside one the interface is checked at once.
        /// </summary>
        void CheckForVisuInterfaceChanges(int nProjectHandle, Guid gdObject, object editor)
        {
            if (editor != null)
            {
                IMetaObjectStub mosVis = GetVisualizationMetaObjectStubIf(nProjectHandle, gdObject);
                if (mosVis != null)
                {
                    if (APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle).InCompoundAction)
                    {
                        IUndoManager4 undoMgr4 = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle) as IUndoManager4;

                        _lstVisuInterfaceChangesObjects.Add(new KeyValuePair<int, Guid>(nProjectHandle, gdObject));
                        // Only one handler is attached per batch. Its lambda captures the project
                        // handle of the first queued change, and later changes in the same batch
                        // just join the queue.
                        if (undoMgr4 != null && _visuInterfaceChangesEventHandler == null)
                        {
                            _visuInterfaceChangesEventHandler = (o, e) => UndoMgr_AfterEndCompoundAction(o, e, nProjectHandle);
                            undoMgr4.AfterEndCompoundAction2 += _visuInterfaceChangesEventHandler;
                        }
                    }
                    else
                    {
                        CheckForChangedInterface(mosVis);
                    }
                }
            }
        }

        /// <summary>
        /// A visualization without a snapshot counts as changed. On a change with a primary
        /// project, the event is raised, dependent visualizations are updated, and the snapshot is
        /// refreshed so the same change is not reported twice.
        /// </summary>
        void CheckForChangedInterface(IMetaObjectStub mosVis)
        {
            if (_interfacesTable.IsInterfaceChanged(mosVis))
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    OnVisualiziationInterfaceChanged(mosVis);

                    _interfacesTable.UpdateVisualization(mosVis);
                }
            }
        }

        /// <summary>
        /// Holds the one lambda attached to AfterEndCompoundAction2, so
        /// UndoMgr_AfterEndCompoundAction can detach exactly that delegate. Null means no handler
        /// is attached.
        /// </summary>
        EventHandler _visuInterfaceChangesEventHandler;

        /// <summary>
        /// Detaches itself first, then checks each queued visualization. A guid queued twice is
        /// compared twice, but the first check refreshes the snapshot, so the second finds no
        /// change. Objects deleted in the meantime give a null stub and are skipped. The queue is
        /// then cleared.
        /// </summary>
        internal void UndoMgr_AfterEndCompoundAction(object sender, EventArgs e, int nProjectHandle)
        {
            IUndoManager4 undoMgr4 = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle) as IUndoManager4;
            if (undoMgr4 != null && _visuInterfaceChangesEventHandler != null)
            {
                undoMgr4.AfterEndCompoundAction2 -= _visuInterfaceChangesEventHandler;
                _visuInterfaceChangesEventHandler = null;
            }

            foreach (KeyValuePair<int, Guid> pair in _lstVisuInterfaceChangesObjects)
            {
                IMetaObjectStub mos = GetVisualizationMetaObjectStubIf(pair.Key, pair.Value);
                if (mos != null)
                {
                    CheckForChangedInterface(mos);
                }
            }
            _lstVisuInterfaceChangesObjects.Clear();
        }

        /// <summary>
        /// When a trace object changes, this finds every VisualObject with a top-level element
        /// named "Trace" of type "VisuFbElemTrace" whose "Trace" member refers to that trace. It
        /// then puts that visualization's language model again.
        /// </summary>
        void UpdateTracesIfNeeded(int nProjectHandle, Guid gdModifiedObject)
        {
            IMetaObjectStub mosMod = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdModifiedObject);
            if (typeof(ITraceObject).IsAssignableFrom(mosMod.ObjectType))
            {
                foreach (Guid go in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, go);
                    if (typeof(VisualObject).IsAssignableFrom(mos.ObjectType))
                    {
                        VisualObject visu = (VisualObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mos.ObjectGuid).Object;
                        IVisualElemList visuElems = visu.VisualElemList;
                        for (int i = 0; i < visuElems.Count; i++)
                        {
                            if (visuElems[i].ElementName.Equals("Trace") && visuElems[i].TypeName.Equals("VisuFbElemTrace"))
                            {
                                IVisualElemMember member = visuElems[i].GetVisualElemMember("Trace");
                                if (member != null && ((INameGuidObject)member.Value).Guid == mosMod.ObjectGuid)
                                {
                                    try
                                    {
                                        // Random.Next returns 0 up to Int32.MaxValue - 1, so the
                                        // offset is at least 1 and at most Int32.MaxValue, and
                                        // never zero while the model is put.
                                        Random r = new Random();
                                        visu._iTimestampOffset = r.Next() + 1;
                                        APEnvironment.LanguageModelMgr.PutLanguageModel(visu, true);
                                    }
                                    finally
                                    {
                                        // Reset in finally, so the offset is non-zero only while
                                        // the language model is being put.
                                        visu._iTimestampOffset = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Notifies VisualModeHelperUtilities when a visualization client is added or moved. This
        /// happens only while a project is primary.
        /// </summary>
        void CheckVisualizationClientAddedOrMoved(int nProjectHandle, Guid gdObject)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
                if (typeof(IVisualizationClientObject).IsAssignableFrom(mosCurrent.ObjectType))
                {
                    VisualModeHelperUtilities.VisualizationClientAdded(mosCurrent);
                }
            }
        }

        /// <summary>
        /// Ignores additions to other projects when a project is primary. A client addition empties
        /// every cache. A visualization is checked against the active visualization profile, may
        /// get its language model guids renewed, and is checked against target-light limits. A
        /// manager has its target properties reset and guids renewed when needed.
        /// </summary>
        void OnObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
            {
                return;
            }

            if (typeof(IVisualizationClientObject).IsAssignableFrom(e.Object.GetType()))
            {
                ClearVisualConstraintCheckerCache();
            }

            // Profile compatibility check
            VisualManagerObject vmo = e.Object as VisualManagerObject;
            IVisualObject vo = e.Object as IVisualObject;
            
            if (vo != null)
            {
                // Check if visu isn't covered by the active profile - i.e. → cancel adding
                try
                {
                    // Throws for a visualization that is not IVisualObject2. The empty catch below
                    // then skips the whole profile check and the add goes on.
                    IVisualObject2 visualObject2 = (IVisualObject2)vo;

                    IVisualizationProfile activeProfile = null;
                    if(APEnvironment.Engine.Projects.PrimaryProject != null)
                    {
                        // The active profile is used while a project is primary. Without one,
                        // FindNewestProfile is used instead.
                        activeProfile = APEnvironment.VisualizationProfileMgr.ActiveProfile;
                    }
                    else
                    {
                        // Could the case but in "check in" in partial managment we do not has an activ profile so we have to use the nevrest one...
                        activeProfile = APEnvironment.VisualizationProfileMgr.FindNewestProfile();
                    }
                    if (activeProfile != null)
                    {
                        long idActiveProfile = activeProfile.CalculateCompatibilityId();
                        // Negative ids are treated as 0. For example, an active id of 42 and a
                        // stored -3 gives 0, which triggers an update attempt. A stored 17 cancels
                        // the add. A stored 42 just keeps the id.
                        long idVisuProfile = visualObject2.ProfileCompatibilityId < 0 ? 0 : visualObject2.ProfileCompatibilityId;

                        if (idActiveProfile != idVisuProfile)
                        {
                            if (idVisuProfile == 0)
                            {
                                // Try to update the visualization
                                try
                                {
                                    // A failed update cancels the add with the update's own
                                    // exception and stops further checks.
                                    APEnvironment.VisualizationProfileMgr.ExecuteUpdates(vo, null, activeProfile);
                                }
                                catch (Exception updateFailed)
                                {
                                    e.Cancel(updateFailed);

                                    return;
                                }
                            }
                            else
                            {
                                e.Cancel(new Exception(Strings.CannotInsertVisualizationDueToIncompatibleProfile));
                                return;
                            }
                        }
                        else
                        {
                            // A matching id is written back, so a visualization that had a
                            // negative id is stored with the active profile's id.
                            visualObject2.ProfileCompatibilityId = idActiveProfile;
                        }
                    }
                }
                catch
                {
                }

                if (vo.VisualElemList != null)
                {
                    // Renews language model guids when another visualization already uses the same
                    // ones, and clears the elements' owning guids. OnObjectAdded later reassigns
                    // them.
                    UpdateGuidsIfNecessary(e.ProjectHandle, e.ParentObjectGuid, vo);
                }

                // TargetVisuLight
                if (vo.VisualElemList != null)
                {
                    CodeGeneration.TargetVisuLight visuLight = new CodeGeneration.TargetVisuLight(e.ProjectHandle, e.ParentObjectGuid);
                    if (visuLight != null && visuLight.IsTargetVisuLight())
                    {
                        // Scans every entry of the flattened list. An unsupported element sets the
                        // flag and skips its members. For IVisualElem5 elements, each unsupported
                        // member also sets the flag.
                        bool violationFound = false;
                        FlatVisualElementList list = new FlatVisualElementList(vo.VisualElemList);
                        foreach (FlatVisualElementEntry entry in list)
                        {
                            string strElemName = CodeGeneration.TargetVisuLightHelper.GetElementNameHelp(entry.Element);
                            if (!visuLight.IsSupportedElement(strElemName))
                            {
                                violationFound = true;
                                continue;
                            }
                            if (entry.Element is IVisualElem5)
                            {
                                IVisualElemMemberList memList = ((IVisualElem5)entry.Element).MemberList;

                                for (int i = 0; i < memList.Count; i++)
                                {
                                    IVisualElemMember member = memList[i];
                                    if (!visuLight.IsSupportedElementMember(entry.Element, member.Id, false))
                                    {
                                        violationFound = true;
                                    }
                                }
                            }
                        }
                        // Yes removes the light limitations from the element list being added. No
                        // lets the visualization be added unchanged.
                        if (violationFound)
                        {
                            var strQuestion = Strings.NotSupportedForTargetVisuLight_Error;
                            if (APEnvironment.MessageService.Prompt(strQuestion, PromptChoice.YesNo, PromptResult.Yes, "VisualObject_TargetVisuLight_Update") == PromptResult.Yes)
                            {
                                visuLight.RemoveTargetVisuLightLimitations(vo.VisualElemList);
                                return;
                            }
                        }
                    }
                }
            }
            else if (vmo != null)
            {
                // vmo might be cut or exported & imported in the meantime, then the target
                // will be target independent but we need VMO with target dependend visu elems.
                vmo.ResetTargetPropertiesIfNecessary(e.ProjectHandle, e.ParentObjectGuid);

                //// BugzID10520
                UpdateGuidsIfNecessary(e.ProjectHandle, e.ParentObjectGuid, vmo);
            }
        }

        /// <summary>
        /// A project-modification pass adds a manager or visu task if needed and adds the profile's
        /// libraries. A visu-internal pass records the interface snapshot and assigns owning guids
        /// and text ids. Non-visualizations are ignored. A progress dialog appears only while the
        /// project holds fewer than two visualizations.
        /// </summary>
        void CheckVisualizationAddedOrMoved(int nProjectHandle, Guid gdObject, VisuAddedOrMovedTasks tasks)
        {
            IMetaObjectStub mos = GetVisualizationMetaObjectStubIf(nProjectHandle, gdObject);
            if (mos != null)
            {
                IProgressCallback progress = null;
                try
                {
                    if ((tasks & VisuAddedOrMovedTasks.ProjectModifications) == VisuAddedOrMovedTasks.ProjectModifications)
                    {
                        // The new visualization is already counted. For example, the first
                        // visualization gives a count of 1, so progress is shown while its manager
                        // and related objects are created.
                        if (!ProjectContainsSeveralVisus(nProjectHandle))
                        {
                            progress = APEnvironment.Engine.StartLengthyOperation();
                            progress.NextTask(Strings.AddingNecessaryProjectObjects, 0, string.Empty);
                        }
                        //// When a visualization is added, maybe it must be added to a visu task
                        //// update or insert a visu task
                        VisuTaskUpdater updater = new VisuTaskUpdater(nProjectHandle, gdObject);
                        updater.AddVisualManagerIfNeeded();
                    }

                    if ((tasks & VisuAddedOrMovedTasks.VisuInternalUpdates) == VisuAddedOrMovedTasks.VisuInternalUpdates)
                    {
                        //// Calculate interface checksum and store it to internal table
                        _interfacesTable.AddVisualization(mos);

                        //// When visu is inserted from XMl, the owning object guid is not initialized
                        //// and is equal to Guid.Empty, so we need to initialize it manually.

                        AssignOwningObjectGuidsAndMaybeUpdateTextIds(mos);
                    }
                    if ((tasks & VisuAddedOrMovedTasks.ProjectModifications) == VisuAddedOrMovedTasks.ProjectModifications &&
                        APEnvironment.Engine.Projects.PrimaryProject != null)
                    {
                        //// When a visualization is added, maybe some libraries have to be added
                        //// Here, only libraries from the visu profile are added. The rest of the visus in the profile are
                        //// checked when we compile
                        AddNecessaryLibrariesFromVisuProfile(mos);
                    }
                }
                finally
                {
                    if (progress != null)
                    {
                        progress.Finish();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as two visualizations are counted, so large projects are not
        /// scanned to the end.
        /// </summary>
        private bool ProjectContainsSeveralVisus(int nProjectHandle)
        {
            int visuCount = 0;
            IEnumerable<Guid> lstMetaObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            foreach (Guid goProject in lstMetaObjects)
            {
                IMetaObjectStub moProject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, goProject);
                if (typeof(IVisualObject).IsAssignableFrom(moProject.ObjectType))
                {
                    visuCount++;
                }

                if (visuCount >= 2)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Adds the profile's libraries for a manager added or moved in the primary project. If the
        /// manager defines user-management groups, the user-management library is added too.
        /// </summary>
        void CheckVisualizationManagerAddedOrMoved(int nProjectHandle, Guid gdObject)
        {
            IMetaObjectStub mosVisuMgr = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);

            Debug.Assert(mosVisuMgr != null);
            if (typeof(IVisualManagerObject).IsAssignableFrom(mosVisuMgr.ObjectType))
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    AddNecessaryLibrariesFromVisuProfile(mosVisuMgr);
                    AddUserManagementLibraryIfNecessary(mosVisuMgr.ProjectHandle, mosVisuMgr.ObjectGuid);
                }
            }
        }

        /// <summary>
        /// The library is inserted only for managers that implement IVisualManagerObject5 with at
        /// least one user-management group. An empty group list adds nothing.
        /// </summary>
        void AddUserManagementLibraryIfNecessary(int nProjectHandle, Guid gdObject)
        {
            IVisualManagerObject5 vmo5 = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdObject).Object as IVisualManagerObject5;
            if (vmo5 != null)
            {
                IVisuUserManagement userMgmt = vmo5.VisuUserMgmt;
                if (userMgmt != null && userMgmt.GetGroups().GetAll().Length != 0)
                {
                    new VisuUserMgmtLibraryInserter().TryToInsertVisuUserMgmtLibrary(nProjectHandle, gdObject);
                }
            }
        }

        /// <summary>
        /// Handles only pasted objects that are VisualManagerObject instances in the primary
        /// project. When the manager's Unicode setting conflicts with the global option, the option
        /// is changed to match the manager. The user is asked first only when the project holds
        /// another manager.
        /// </summary>
        void CheckChangeUnicodeSetting(ObjectAddedEventArgs e)
        {
            if(e == null || e.PastedObject == null)
            {
                return;
            }

            IMetaObjectStub mosVisuMgr = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(VisualManagerObject).IsAssignableFrom(mosVisuMgr.ObjectType))
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null && mosVisuMgr.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
                {
                    IMetaObject moVisuMgr = APEnvironment.ObjectMgr.GetObjectToRead(mosVisuMgr.ProjectHandle, mosVisuMgr.ObjectGuid);
                    VisualManagerObject vmo = moVisuMgr != null ? moVisuMgr.Object as VisualManagerObject : null;
                    if (vmo != null)
                    {
                        // A conflict is either the manager disabled with the option on, or the
                        // manager enabled with the option off. A value other than Enabled or
                        // Disabled never conflicts.
                        if (vmo.UnicodeSupport == UnicodeSupport.Disabled && VisualOptionsWatcher.Singleton.UseUnicodeStrings ||
                            vmo.UnicodeSupport == UnicodeSupport.Enabled && !VisualOptionsWatcher.Singleton.UseUnicodeStrings)
                        {
                            // Means the two options are conflicting
                            bool multipleVisuManagers = false;
                            IEnumerable<Guid> lstMetaObjects = APEnvironment.ObjectMgr.GetAllObjects(mosVisuMgr.ProjectHandle);
                            foreach (Guid goProject in lstMetaObjects)
                            {
                                IMetaObjectStub moProject = APEnvironment.ObjectMgr.GetMetaObjectStub(mosVisuMgr.ProjectHandle, goProject);
                                if (typeof(VisualManagerObject).IsAssignableFrom(moProject.ObjectType) && mosVisuMgr.ObjectGuid != moProject.ObjectGuid)
                                {
                                    multipleVisuManagers = true;
                                    break;
                                }
                            }

                            if (!multipleVisuManagers || APEnvironment.MessageService.Prompt(Strings.SetUnicodeConfirmation_Text, PromptChoice.YesNo, PromptResult.Yes, "VisualManagerObject_SetUnicodeConfirmation_Text") == PromptResult.Yes)
                            {
                                switch (vmo.UnicodeSupport)
                                {
                                    case UnicodeSupport.Enabled:
                                        VisualOptionsWatcher.Singleton.UseUnicodeStrings = true;
                                        break;
                                    case UnicodeSupport.Disabled:
                                        VisualOptionsWatcher.Singleton.UseUnicodeStrings = false;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as CheckChangeUnicodeSetting, applied to overlay support. A conflicting pasted
        /// manager sets the global overlay option, asking first only when another manager exists.
        /// </summary>
        void CheckChangeUseOverlaySetting(ObjectAddedEventArgs e)
        {
            if (e == null || e.PastedObject == null)
            {
                return;
            }

            IMetaObjectStub mosVisuMgr = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(VisualManagerObject).IsAssignableFrom(mosVisuMgr.ObjectType))
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null && mosVisuMgr.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
                {
                    IMetaObject moVisuMgr = APEnvironment.ObjectMgr.GetObjectToRead(mosVisuMgr.ProjectHandle, mosVisuMgr.ObjectGuid);
                    VisualManagerObject vmo = moVisuMgr != null ? moVisuMgr.Object as VisualManagerObject : null;
                    if (vmo != null)
                    {
                        if (vmo.OverlaySupport == OverlaySupport.Disabled && VisualOptionsWatcher.Singleton.UseOverlay ||
                            vmo.OverlaySupport == OverlaySupport.Enabled && !VisualOptionsWatcher.Singleton.UseOverlay)
                        {
                            // Means the two options are conflicting
                            bool multipleVisuManagers = false;
                            IEnumerable<Guid> lstMetaObjects = APEnvironment.ObjectMgr.GetAllObjects(mosVisuMgr.ProjectHandle);
                            foreach (Guid goProject in lstMetaObjects)
                            {
                                IMetaObjectStub moProject = APEnvironment.ObjectMgr.GetMetaObjectStub(mosVisuMgr.ProjectHandle, goProject);
                                if (typeof(VisualManagerObject).IsAssignableFrom(moProject.ObjectType) && mosVisuMgr.ObjectGuid != moProject.ObjectGuid)
                                {
                                    multipleVisuManagers = true;
                                    break;
                                }
                            }

                            if (!multipleVisuManagers || APEnvironment.MessageService.Prompt(Strings.SetUseOverlayConfirmation_Text, PromptChoice.YesNo, PromptResult.Yes, "VisualManagerObject_SetUseOverlayConfirmation_Text") == PromptResult.Yes)
                            {
                                switch (vmo.OverlaySupport)
                                {
                                    case OverlaySupport.Enabled:
                                        VisualOptionsWatcher.Singleton.UseOverlay = true;
                                        break;
                                    case OverlaySupport.Disabled:
                                        VisualOptionsWatcher.Singleton.UseOverlay = false;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When a pasted web visualization is marked as the main start page, the flag is cleared on
        /// every other web visualization of the same application that has an update rate above zero
        /// and the flag set. A pasted object outside any application changes nothing.
        /// </summary>
        private void CheckWebVisuMainHtmSetting(ObjectAddedEventArgs e)
        {
            if (e == null || e.PastedObject == null)
            {
                return;
            }

            IMetaObjectStub mosVisuMgr = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(WebVisualizationObject).IsAssignableFrom(mosVisuMgr.ObjectType))
            {
                IMetaObject moVisualization = APEnvironment.ObjectMgr.GetObjectToRead(mosVisuMgr.ProjectHandle, mosVisuMgr.ObjectGuid);
                if (moVisualization != null)
                {
                    WebVisualizationObject webvis;
                    if ((webvis = (moVisualization.Object as WebVisualizationObject)) != null)
                    {
                        if(webvis.ViewSettings is IWebVisualizationViewSettings5 && (webvis.ViewSettings as IWebVisualizationViewSettings5).MainStartHtm)
                        {
                            Guid gApplicationGuid = Utilities.GetApplicationGuid(mosVisuMgr);
                            if (gApplicationGuid != Guid.Empty)
                            {
                                foreach (IWebVisualizationObject vm in Utilities.GetAllObjectsOfTypeBelow<IWebVisualizationObject>(moVisualization.ProjectHandle, gApplicationGuid))
                                {
                                    if (vm.MetaObject.ObjectGuid!= moVisualization.ObjectGuid && vm.ViewSettings.UpdateRate > 0 && vm.ViewSettings is IWebVisualizationViewSettings5 && ((IWebVisualizationViewSettings5)vm.ViewSettings).MainStartHtm)
                                    {
                                        IMetaObject moCurrentVisualizwation = APEnvironment.ObjectMgr.GetObjectToModify(vm.MetaObject.ProjectHandle, vm.MetaObject.ObjectGuid);

                                        bool bChanged = false;
                                        if (moCurrentVisualizwation != null)
                                        {
                                            IWebVisualizationObject vo;
                                            if ((vo = (moCurrentVisualizwation.Object as IWebVisualizationObject)) != null)
                                            {
                                                if (vo.ViewSettings is IWebVisualizationViewSettings5)
                                                {
                                                    IWebVisualizationViewSettings5 vs = vo.ViewSettings as IWebVisualizationViewSettings5;
                                                    if (vs.MainStartHtm)
                                                    {
                                                        vs.MainStartHtm = false;
                                                        bChanged = true;
                                                    }
                                                }
                                            }
                                        }
                                        // Commits each checked-out object, passing whether the
                                        // flag was actually cleared.
                                        APEnvironment.ObjectMgr.SetObject(moCurrentVisualizwation, bChanged);

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For any added library manager, offers placeholder bindings for symbol libraries that are
        /// still unbound. Arguments without a library manager object change nothing.
        /// </summary>
        private void CheckSymbolLibrariesAreResolved(ObjectAddedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (!typeof(LibManObject.ILibManObject).IsAssignableFrom(meta.ObjectType))
            {
                return;
            }
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ObjectGuid);
            if (mo == null)
            {
                return;
            }
            LibManObject.ILibManObject lm = mo.Object as LibManObject.ILibManObject;
            if (lm == null)
            {
                return;
            }

            Common.SymbolLibs_ProposeUnboundPlaceholdersForNewLibMan(lm);
        }

        /// <summary>
        /// Adds the libraries required by the active visualization profile, taking the object's
        /// parent as the target. Failures are shown as an error message rather than thrown.
        /// </summary>
        void AddNecessaryLibrariesFromVisuProfile(IMetaObjectStub mos)
        {
            Debug.Assert(mos != null);
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null && mos.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle, 
              "APEnvironment.Engine.Projects.PrimaryProject != null && mos.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle");

            try
            {
                APEnvironment.VisualizationProfileMgr.AddNecessaryLibraries(mos.ParentObjectGuid);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualObject_AddNecessaryLibraries_Error");
            }
        }

        /// <summary>
        /// Sets the owning guid of every element of every kind to the visualization's own guid and
        /// commits in finally. Unlike other checkouts here, exceptions are not caught and propagate
        /// to the caller.
        /// </summary>
        void AssignOwningObjectGuids(IMetaObjectStub mosVisu)
        {
            Debug.Assert(mosVisu != null, "mosVisu != null");

            IMetaObject mo = null;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(mosVisu.ProjectHandle, mosVisu.ObjectGuid);
                IVisualObject6 vo6 = mo.Object as IVisualObject6;
                Debug.Assert(vo6 != null);

                IEnumerable<IVisualElem> ary = vo6.GetVisualElems(EVisualElemType.All);
                foreach (IVisualElem elem in ary)
                {
                    elem.OwningObjectGuid = mo.ObjectGuid;
                }
            }
            finally
            {
                if (mo != null)
                {
                    APEnvironment.ObjectMgr.SetObject(mo);
                }
            }
        }


        /// <summary>
        /// Runs a text-list search whose out values are not read, then has the element list update
        /// its text ids and commits. The object is committed in finally even when the update
        /// throws.
        /// </summary>
        void UpdateTextIds(IMetaObjectStub mosVisu)
        {
            Debug.Assert(mosVisu != null, "mosVisu != null");

            IMetaObject mo = null;
            try
            {
                // ins GlobalTextListCache einlesen
                IGlobalTextListSearcher service = APEnvironment.CreateGlobalTextListSearcher();
                service.Initialize(mosVisu.ProjectHandle, mosVisu.ObjectGuid, false);
                bool bAmbiguous;
                string strUsedTextList;
                service.SearchForTextList("Test", out bAmbiguous, out strUsedTextList);


                mo = APEnvironment.ObjectMgr.GetObjectToModify(mosVisu.ProjectHandle, mosVisu.ObjectGuid);
                IVisualObject vo = (IVisualObject)mo.Object;
                vo.VisualElemList.Update(VisualUpdateFlags.UpdateTextIds);
            }
            finally
            {
                if (mo != null)
                {
                    APEnvironment.ObjectMgr.SetObject(mo);
                }
            }
        }

        /// <summary>
        /// Owning guids are always assigned. Text ids are updated only for the primary project.
        /// </summary>
        void AssignOwningObjectGuidsAndMaybeUpdateTextIds(IMetaObjectStub mosVisu)
        {
            Debug.Assert(mosVisu != null, "mosVisu != null");

            AssignOwningObjectGuids(mosVisu);

            if (APEnvironment.Engine.Projects.PrimaryProject != null && mosVisu.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                UpdateTextIds(mosVisu);
            }
        }

        /// <summary>
        /// A visualization loaded from storage gets its interface snapshot at once, so the first
        /// later modification has something to compare with. Its old cached-model flag is also
        /// handled.
        /// </summary>
        void OnObjectMgr_ObjectLoaded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub mosVisu = GetVisualizationMetaObjectStubIf(e.ProjectHandle, e.ObjectGuid);
            if (mosVisu != null)
            {
                _interfacesTable.AddVisualization(mosVisu);

                CheckForOldCachedLanguageModelObject(e.ProjectHandle, e.ObjectGuid);
            }
        }

        /// <summary>
        /// For a primary-project VisualObject that still has the old cached-model flag set, this
        /// runs Utilities.DoVersion3130Updates and then clears the flag on a checked-out copy.
        /// Errors are ignored and the copy is still committed.
        /// </summary>
        void CheckForOldCachedLanguageModelObject(int nProjectHandle, Guid objectGuid)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null &&
                nProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
                if (((VisualObject)mo.Object)._bHadCachedLanguageModel)
                {
                    Utilities.DoVersion3130Updates();
                    IMetaObject moWrite = null;
                    try
                    {
                        moWrite = APEnvironment.ObjectMgr.GetObjectToModify(mo);
                        ((VisualObject)moWrite.Object)._bHadCachedLanguageModel = false;
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (moWrite != null)
                        {
                            APEnvironment.ObjectMgr.SetObject(moWrite);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stub only for an existing object whose type implements IVisualObject, and
        /// null otherwise. Most checks in this class use it to filter.
        /// </summary>
        IMetaObjectStub GetVisualizationMetaObjectStubIf(int nProjectHandle, Guid gdObject)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdObject))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
                Debug.Assert(mos != null);
                if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                {
                    return mos;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the frame-parameter update command with "1", the project handle and the guid in
        /// brace format. ICommandManager2 is preferred. Otherwise the command is run directly in
        /// batch. Nothing happens when the command is not available.
        /// </summary>
        void UpdateVisualizationsDueToInterfaceChange(IMetaObjectStub mosVisChanged)
        {
            // update interfaces of all visualisations used by this changed visualization
            if (APEnvironment.UpdateFrameParametersInAllVisualizationsCommandOrNull != null)
            {
                if (APEnvironment.Engine.CommandManager is ICommandManager2)
                {
                    (APEnvironment.Engine.CommandManager as ICommandManager2).ExecuteCommand(APEnvironment.UpdateFrameParametersInAllVisualizationsCommandTypeGuid, new string[] { "1", mosVisChanged.ProjectHandle.ToString(), mosVisChanged.ObjectGuid.ToString("B") });
                }
                else
                {
                    APEnvironment.UpdateFrameParametersInAllVisualizationsCommandOrNull.ExecuteBatch(new string[] { "1", mosVisChanged.ProjectHandle.ToString(), mosVisChanged.ObjectGuid.ToString("B") });
                }
            }
        }

        /// <summary>
        /// Looks at every application of the primary project without a manager directly below it.
        /// If visualizations sit directly below such an application, a manager is created. Before
        /// that, generated objects are removed from start visualizations and from those with
        /// generated global variable lists. Exceptions per application are swallowed.
        /// </summary>
        void CheckForVisualObjectManagerDuringPrimaryProjectSwitched()
        {
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);

            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IEnumerable<Guid> lstMetaObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            foreach (Guid goProject in lstMetaObjects)
            {
                IMetaObjectStub moProject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, goProject);
                if (typeof(IApplicationObject).IsAssignableFrom(moProject.ObjectType))
                {
                    try
                    {
                        bool bManagerFound = false;
                        IMetaObjectStub moApplication = moProject;
                        foreach (Guid go in moApplication.SubObjectGuids)
                        {
                            IMetaObjectStub moChildObject = APEnvironment.ObjectMgr.GetMetaObjectStub(moApplication.ProjectHandle, go);
                            if (typeof(IVisualManagerObject).IsAssignableFrom(moChildObject.ObjectType))
                            {
                                bManagerFound = true;
                                break;
                            }
                        }

                        if (!bManagerFound)
                        {
                            // no visualization manager found => we need to create one => but we need to
                            // remove generated visualization stuff (i.e. old 2.3 stuff) before to prevent situations
                            // where both visualizations (with and without managers) are present below this application
                            // in this case compiler/online can't decide which one to use and who to compile/download
                            // Get the visualizations below the app
                            bool bNeedManager = false;
                            string stApp = string.Empty;
                            foreach (Guid go in moApplication.SubObjectGuids)
                            {
                                IMetaObjectStub mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(moApplication.ProjectHandle, go);
                                if (typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType))
                                {
                                    bNeedManager = true;
                                    IMetaObject moVisu = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, go);
                                    VisualObject vo = (VisualObject)moVisu.Object;
                                    // && binds tighter than ||, so this reads as (properties exist
                                    // and it is a start visu) or the global lists were created.
                                    if (vo.Properties != null && vo.Properties.IsStartVisu || vo.GeneralGvlsCreated)
                                    {
                                        try
                                        {
                                            // Holds the name of the last matching visualization.
                                            // It is passed to AddVisualManagerIfNeeded, and stays
                                            // empty when none matched.
                                            stApp = moVisu.Name;
                                            moVisu = APEnvironment.ObjectMgr.GetObjectToModify(moVisu);
                                            vo = moVisu.Object as VisualObject;

                                            // if exists then delete all generated objects
                                            if (vo.GeneralGvlsCreated)
                                            {                                                
                                                // Collects the generated POU descriptions before
                                                // resetting them, so their language models can still
                                                // be removed afterwards.
                                                List<GenericFbDescription> lstGenFbDesc = new List<GenericFbDescription>();

                                                if (vo.LanguageModelEntries.VisuSettingsPou != null)
                                                {
                                                    lstGenFbDesc.Add(vo.LanguageModelEntries.VisuSettingsPou);
                                                    vo.LanguageModelEntries.ResetSettingsPou();
                                                }
                                                if (vo.LanguageModelEntries.MemoryManInitPou != null)
                                                {
                                                    lstGenFbDesc.Add(vo.LanguageModelEntries.MemoryManInitPou);
                                                    vo.LanguageModelEntries.ResetMemManInitPou();
                                                }


                                                foreach (GenericFbDescription gen in lstGenFbDesc)
                                                {
                                                    LanguageModelUtils.RemoveLanguageModelOfFbDesc(gen, moVisu.ProjectHandle);
                                                }


                                                // A guid of Guid.Empty means no global variable list
                                                // was generated, so nothing is removed.
                                                if (vo.LanguageModelEntries.TheVisuGlobalVarList != Guid.Empty)
                                                {
                                                    // remove compiled unit
                                                    LanguageModelUtils.RemoveLanguageModelOfObject(moVisu.ProjectHandle, vo.LanguageModelEntries.TheVisuGlobalVarList);

                                                    vo.LanguageModelEntries.ResetTheVisuGlobalVarList();
                                                }

                                                if (vo.LanguageModelEntries.GlobalVarList != Guid.Empty)
                                                {
                                                    // remove compiled unit
                                                    LanguageModelUtils.RemoveLanguageModelOfObject(moVisu.ProjectHandle, vo.LanguageModelEntries.GlobalVarList);

                                                    vo.LanguageModelEntries.ResetGlobalVarList();
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Debug.Write(ex.Message);
                                        }
                                        finally
                                        {
                                            // Commits only when the checkout succeeded. Otherwise
                                            // moVisu is still the read-only object.
                                            if (moVisu.IsToModify)
                                            {
                                                APEnvironment.ObjectMgr.SetObject(moVisu);
                                            }
                                        }
                                    }
                                }
                            }

                            // One visualization directly below the application is enough to need a
                            // manager.
                            if (bNeedManager)
                            {
                                VisuTaskUpdater updater = new VisuTaskUpdater(moApplication.ProjectHandle, moApplication.ObjectGuid, true);
                                updater.AddVisualManagerIfNeeded(stApp);
                            }

                        }
                    }
                    catch
                    {
                    }
                }
            }
        }


        #region Implementation of Visualization event   VisualizationInterfaceChanged

        /// <summary>
        /// Adding the same handler twice registers it once, because CombineUnique is used. Handlers
        /// are kept in a weak multicast delegate.
        /// </summary>
        public event ObjectEventHandler VisualizationInterfaceChanged
        {
            add { _ehVisualizationInterfaceChanged = WeakMulticastDelegate.CombineUnique(_ehVisualizationInterfaceChanged, value); }
            remove { _ehVisualizationInterfaceChanged = WeakMulticastDelegate.Remove(_ehVisualizationInterfaceChanged, value); }
        }

        WeakMulticastDelegate _ehVisualizationInterfaceChanged;

        /// <summary>
        /// Raised with the visualization's project handle, guid and index, and with this watcher as
        /// the sender.
        /// </summary>
        void RaiseVisualizationInterfaceChanged(IMetaObjectStub mosChangedVis)
        {
            if (_ehVisualizationInterfaceChanged != null)
            {
                _ehVisualizationInterfaceChanged.Invoke(new object[] { this, new ObjectEventArgs(mosChangedVis.ProjectHandle, mosChangedVis.ObjectGuid, mosChangedVis.Index) });
            }
        }

        /// <summary>
        /// Subscribers are notified first. Then visualizations using this one are updated, and a
        /// failure there is shown as an error rather than thrown.
        /// </summary>
        protected virtual void OnVisualiziationInterfaceChanged(IMetaObjectStub mosVisualization)
        {
            RaiseVisualizationInterfaceChanged(mosVisualization);
            try
            {
                UpdateVisualizationsDueToInterfaceChange(mosVisualization);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualObject_VisualizationInterfaceChanged_Error");
            }
        }
        #endregion

        /// <summary>
        /// Wraps compile arguments with the manager's project handle and the manager itself.
        /// </summary>
        CompileApplicationWithInternalVisualizationEventArgs CreateCompileArgsWithInternalVisu(CompileEventArgs args, IVisualManagerObject vmo)
        {
            return new CompileApplicationWithInternalVisualizationEventArgs(vmo.MetaObject.ProjectHandle, args, vmo);
        }

        AfterCompileApplicationWithInternalVisualizationEventArgs CreateAfterCompileArgsWithInternalVisu(AfterCompileEventArgs args, IVisualManagerObject vmo)
        {
            return new AfterCompileApplicationWithInternalVisualizationEventArgs(vmo.MetaObject.ProjectHandle, args, vmo);
        }

        /// <summary>
        /// Both factories pass the manager's project handle and its parent object's guid.
        /// </summary>
        InternalVisualizationEventArgs CreateInternalVisualizationEventArgs(IVisualManagerObject vmo)
        {
            return new InternalVisualizationEventArgs(vmo.MetaObject.ProjectHandle, vmo.MetaObject.ParentObjectGuid, vmo);
        }

        DuringDownloadWithInternalVisualizationEventArgs CreateDuringDownloadArgsWithInternalVisu(IVisualManagerObject vmo)
        {
            return new DuringDownloadWithInternalVisualizationEventArgs(vmo.MetaObject.ProjectHandle, vmo.MetaObject.ParentObjectGuid, vmo);
        }

        /// <summary>
        /// Renews the manager's language model guids when any manager already in the project
        /// reports the same guids through HaveSameLMGuids. Other manager types pass through
        /// unchanged.
        /// </summary>
        void UpdateGuidsIfNecessary(int projectHandle, Guid parentObjectGuid, IVisualManagerObject vmo)
        {
            VisualManagerObject vm = vmo as VisualManagerObject;
            bool bTriggerUpdates = false;
            if (vm != null)
            {
                foreach (VisualManagerObject otherObject in GetAllObjects<VisualManagerObject>(projectHandle))
                {
                    if (otherObject.HaveSameLMGuids(vm))
                    {
                        bTriggerUpdates = true;
                        break;
                    }
                }
                if (bTriggerUpdates)
                {
                    vm.UpdateLMGuids();
                }
            }
        }

        /// <summary>
        /// Renews the language model entries when another VisualObject in the project uses the same
        /// inputs POU guid. Then every element's owning guid is cleared, and each element's
        /// specific language model guids are renewed only when the entries were renewed.
        /// </summary>
        void UpdateGuidsIfNecessary(int projectHandle, Guid parentObjectGuid, IVisualObject vo)
        {
            VisualObject visu = vo as VisualObject;
            bool bTriggerUpdates = false;
            if (visu != null)
            {
                foreach (VisualObject otherObject in GetAllObjects<VisualObject>(projectHandle))
                {
                    if (otherObject.LanguageModelEntries.VisuInputsPou.FbGuid == visu.LanguageModelEntries.VisuInputsPou.FbGuid)
                    {
                        bTriggerUpdates = true;
                        break;
                    }
                }
                if (bTriggerUpdates)
                {
                    visu.LanguageModelEntries.Update();
                }

                foreach (IVisualElem elem in visu.VisualElemList)
                {
                    elem.OwningObjectGuid = Guid.Empty;

                    IVisualElem4 elem4 = elem as IVisualElem4;
                    if (elem4 != null && bTriggerUpdates)
                    {
                        elem4.UpdateElementSpecificLanguageModelGuids();
                    }
                }
            }
        }

        /// <summary>
        /// Lazy iterator: each matching object is read only when it is enumerated, so a caller that
        /// stops early, as the loops above do with break, reads no further objects.
        /// </summary>
        IEnumerable<T> GetAllObjects<T>(int projectHandle)
        {
            IEnumerable<Guid> lstMetaObjects = APEnvironment.ObjectMgr.GetAllObjects(projectHandle);
            foreach (Guid goProject in lstMetaObjects)
            {
                IMetaObjectStub moProject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, goProject);
                if (typeof(T).IsAssignableFrom(moProject.ObjectType))
                {
                    IMetaObject moCurrent = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, goProject);
                    yield return (T)moCurrent.Object;
                }
            }
        }

        /// <summary>
        /// The additions here run only the visu-internal updates. Each later check returns early
        /// unless the arguments carry a pasted object, except the library check, which only needs
        /// non-null arguments.
        /// </summary>
        void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            CheckVisualizationAddedOrMoved(e.ProjectHandle, e.ObjectGuid, VisuAddedOrMovedTasks.VisuInternalUpdates);
            CheckChangeUnicodeSetting(e as ObjectAddedEventArgs);
            CheckChangeUseOverlaySetting(e as ObjectAddedEventArgs);
            CheckWebVisuMainHtmSetting(e as ObjectAddedEventArgs);           
            CheckSymbolLibrariesAreResolved(e as ObjectAddedEventArgs);
        }

        /// <summary>
        /// The flag is static, so it is set for the whole process while a copy, cut or export
        /// command runs.
        /// </summary>
        void OnCommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            if (e.CommandGuid == GUID_EDITCOPY || e.CommandGuid == GUID_EDITCUT || e.CommandGuid == GUID_EXPORT)
            {
                VisualManagerObject.s_bInCopyOrExport = true;
            }
        }

        void OnCommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            if (e.CommandGuid == GUID_EDITCOPY || e.CommandGuid == GUID_EDITCUT || e.CommandGuid == GUID_EXPORT)
            {
                VisualManagerObject.s_bInCopyOrExport = false;
            }
        }

        /// <summary>
        /// Skips other projects and undo. Otherwise it runs the visualization, manager and client
        /// checks with both task flags.
        /// </summary>
        private void Obsolete_OnObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
            {
                return;
            }

            IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(e.ProjectHandle);
            if (!undoMgr.InUndo)
            {
                CheckVisualizationAddedOrMoved(e.ProjectHandle, e.ObjectGuid, VisuAddedOrMovedTasks.ProjectModifications | VisuAddedOrMovedTasks.VisuInternalUpdates);
                CheckVisualizationManagerAddedOrMoved(e.ProjectHandle, e.ObjectGuid);
                CheckVisualizationClientAddedOrMoved(e.ProjectHandle, e.ObjectGuid);
            }
        }


        /// <summary>
        /// Same checks as for an addition, applied to a moved object.
        /// </summary>
        private void Obsolete_OnObjectMgr_ObjectMoved(object sender, ObjectMovedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
            {
                return;
            }

            ObjectEventArgs args = new ObjectEventArgs(e.ProjectHandle, e.ObjectGuid, -1);
            IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(e.ProjectHandle);
            if (!undoMgr.InUndo)
            {
                CheckVisualizationAddedOrMoved(e.ProjectHandle, e.ObjectGuid, VisuAddedOrMovedTasks.ProjectModifications | VisuAddedOrMovedTasks.VisuInternalUpdates);
                CheckVisualizationManagerAddedOrMoved(e.ProjectHandle, e.ObjectGuid);
                CheckVisualizationClientAddedOrMoved(e.ProjectHandle, e.ObjectGuid);
            }
        }

        /// <summary>
        /// Bit flags combined with |. Callers test each bit with (tasks &amp; flag) == flag, so a
        /// combined value runs both passes.
        /// </summary>
        [Flags]
        private enum VisuAddedOrMovedTasks
        {
            None = 0,
            ProjectModifications = 1,
            VisuInternalUpdates = 2,
        }

        /// <summary>
        /// Subscribes to the project structure's Changed event when constructed. Each subclass
        /// calls Detach when its watched phase ends, and that subscription is what keeps an
        /// unstored instance alive.
        /// </summary>
        private abstract class ProjectStructureHandlerBase
        {
            protected VisualObjectEventWatcher _watcher;
            protected IProjectStructure _ps;

            public ProjectStructureHandlerBase(VisualObjectEventWatcher watcher, IObjectManager8 objMgr, int projectHandle)
            {
                Debug.Assert(watcher != null, "watcher != null");
                Debug.Assert(objMgr != null, "objMgr != null");

                _watcher = watcher;
                _ps = objMgr.GetProjectStructure(projectHandle);

                Debug.Assert(_ps != null, "_ps != null");

                _ps.Changed += OnProjectStructureChanged;
            }

            void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
            {
                HandleProjectStructurechange(sender, e);
            }

            protected void Detach()
            {
                _ps.Changed -= OnProjectStructureChanged;
            }

            protected abstract void HandleProjectStructurechange(object sender, PSChangedEventArgs e);

            /// <summary>
            /// Flattens folder nodes. Folders are entered recursively and every non-folder node is
            /// returned without looking at its children. Example: folder F holding folder G with
            /// V1, plus V2, gives [V1, V2].
            /// </summary>
            protected IEnumerable<IPSNode> GetRootNodesIgnoringFolders(IPSNode root)
            {
                List<IPSNode> lst = new List<IPSNode>();
                GetRootNodesIgnoringFolders(root, lst);

                return lst;
            }

            private void GetRootNodesIgnoringFolders(IPSNode root, List<IPSNode> lst)
            {
                Debug.Assert(root != null, "root != null");
                Debug.Assert(lst != null, "lst != null");

                if (root.IsFolder)
                {
                    foreach (IPSNode child in root.GetNodes())
                    {
                        GetRootNodesIgnoringFolders(child, lst);
                    }
                }
                else
                {
                    lst.Add(root);
                }
            }
        }

        /// <summary>
        /// Active between the start and the end of one project's conversion. Every visualization
        /// added or moved during that time gets a manager if needed.
        /// </summary>
        private class ImportProjectStructureHandler : ProjectStructureHandlerBase
        {
            public ImportProjectStructureHandler(VisualObjectEventWatcher watcher, IObjectManager8 objMgr, int projectHandle) : base(watcher, objMgr, projectHandle)
            {
                ((IProjectConverterFactoryManager2)objMgr.ProjectConverterFactoryManager).AfterProjectConversion += OnAfterConversion;
            }

            /// <summary>
            /// Ends conversion events for other projects are ignored. Only the matching project
            /// detaches both subscriptions.
            /// </summary>
            void OnAfterConversion(object sender, ProjectAfterImportEventArgs e)
            {
                if (_ps.ProjectHandle == e.ProjectHandle)
                {
                    Detach();
                    ((IProjectConverterFactoryManager2)APEnvironment.ObjectMgr.ProjectConverterFactoryManager).AfterProjectConversion -= OnAfterConversion;
                }
            }

            protected override void HandleProjectStructurechange(object sender, PSChangedEventArgs e)
            {
                foreach (IPSChange change in e.Changes)
                {
                    if (change.Action == PSChangeAction.Add ||
                        change.Action == PSChangeAction.Move)
                    {
                        foreach (IPSNode node in GetRootNodesIgnoringFolders(change.AffectedNode))
                        {
                            if (typeof(IVisualObject).IsAssignableFrom(node.ObjectType))
                            {
                                VisuTaskUpdater updater = new VisuTaskUpdater(node.ProjectHandle, node.ObjectGuid);
                                updater.AddVisualManagerIfNeeded(); ;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Watches the primary project's structure until that project stops being primary, then
        /// detaches both subscriptions.
        /// </summary>
        private class PrimaryProjectProjectStructureHandler : ProjectStructureHandlerBase
        {
            public PrimaryProjectProjectStructureHandler(VisualObjectEventWatcher watcher, IObjectManager8 objMgr, int projectHandle) : base(watcher, objMgr, projectHandle)
            {
                APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            }

            void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
            {
                if (oldProject != null && oldProject.Handle == _ps.ProjectHandle)
                {
                    Detach();
                    APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
                }
            }

            protected override void HandleProjectStructurechange(object sender, PSChangedEventArgs e)
            {
                // Changes made during undo are ignored, but only when the extended arguments say
                // which project they belong to.
                PSChangedEventArgs2 e2 = e as PSChangedEventArgs2;
                if (e2 != null)
                {
                    IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(e2.ProjectHandle);
                    if (undoMgr.InUndo)
                    {
                        return;
                    }
                }

                // During drag and drop an object is first deleted and then added, since this process is not an UNDO operation
                // we need to detect this operation correctly and call the appropriate methods in the VisualObjectEventWatches class...

                foreach (IPSChange change in e.Changes)
                {
                    // Additions and moves trigger the add checks. Renames and data changes trigger
                    // the modify checks. Other actions are ignored.
                    if (change.Action == PSChangeAction.Add ||
                        change.Action == PSChangeAction.Move)
                    {
                        HandleProjectStructurechangeAddOrMove(change);
                    }
                    else if (change.Action == PSChangeAction.DataName || change.Action == PSChangeAction.DataModify)
                    {
                        HandleProjectStructurechangeModify(change);
                    }
                }
            }

            /// <summary>
            /// The type order matters: manager first, then client, then visualization. An object
            /// that matches several types gets only the first branch.
            /// </summary>
            private void HandleProjectStructurechangeAddOrMove(IPSChange change)
            {
                foreach (IPSNode node in GetRootNodesIgnoringFolders(change.AffectedNode))
                {
                    if (typeof(IVisualManagerObject).IsAssignableFrom(node.ObjectType))
                    {
                        _watcher.CheckVisualizationManagerAddedOrMoved(node.ProjectHandle, node.ObjectGuid);
                        AddVisuTaskIfNecessary(node.ProjectHandle, node.ObjectGuid);
                    }
                    else if (typeof(IVisualizationClientObject).IsAssignableFrom(node.ObjectType))
                    {
                        _watcher.CheckVisualizationClientAddedOrMoved(node.ProjectHandle, node.ObjectGuid);
                        AddVisuTaskIfNecessary(node.ProjectHandle, node.ObjectGuid);
                    }
                    else if (typeof(IVisualObject).IsAssignableFrom(node.ObjectType))
                    {
                        _watcher.CheckVisualizationAddedOrMoved(node.ProjectHandle, node.ObjectGuid, VisuAddedOrMovedTasks.ProjectModifications);
                    }
                }
            }

            private static void HandleProjectStructurechangeModify(IPSChange change)
            {
                // When we rename an object, then this is represented as a "metaobject modification"
                if (typeof(IVisualizationClientObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                {
                    // The stub's type is checked again before notifying, so a node whose object
                    // type has changed is not passed on.
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(change.AffectedNode.ProjectHandle, change.AffectedNode.ObjectGuid);
                    if (typeof(IVisualizationClientObject).IsAssignableFrom(mos.ObjectType))
                    {
                        VisualModeHelperUtilities.VisualizationClientModified(mos);
                    }
                }
                else if (typeof(IVisualManagerObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(change.AffectedNode.ProjectHandle, change.AffectedNode.ObjectGuid);
                    if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType))
                    {
                        VisualModeHelperUtilities.VisualizationManagerModified(mos);
                    }
                }
            }

            /// <summary>
            /// Adds a visu task to the object's application when one is needed. Objects not below
            /// an application, and calls with no primary project, do nothing.
            /// </summary>
            private void AddVisuTaskIfNecessary(int nProjectHandle, Guid gdObject)
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    Guid gdApp = Utilities.GetApplicationGuid(nProjectHandle, gdObject);
                    if (gdApp != Guid.Empty)
                    {
                        VisuTaskUpdater.FromApplication(nProjectHandle, gdApp).AddVisuTaskIfNeeded();
                    }
                }
            }
        }

        #region Helper classes

        /// <summary>
        /// Snapshot store for visualization interfaces, keyed by project handle and object guid. It
        /// is used to detect interface changes between modifications.
        /// </summary>
        private class VisualObjectInterfacesTable
        {
            private Dictionary<TableKey, IInterfaceChangesDetector> _table = new Dictionary<TableKey, IInterfaceChangesDetector>();

            /// <summary>
            /// Stores the interface text plus a checksum of the frame interface configuration,
            /// replacing any earlier snapshot. Visualizations without IVisualObject9 store an empty
            /// checksum.
            /// </summary>
            public void AddVisualization(IMetaObjectStub mosVis)
            {
                IVisualObject visualObject = GetVisualObjectByMetaObjectStub(mosVis);
                string stChecksum = String.Empty;
                IVisualObject9 visualObject9 = visualObject as IVisualObject9;
                if (visualObject9 != null)
                {
                    stChecksum = CalculateChecksumString(visualObject9.FrameInterfaceConfiguration);
                }

                _table[new TableKey(mosVis.ProjectHandle, mosVis.ObjectGuid)] = GetChangesDetector(visualObject.Interface, stChecksum);
            }

            /// <summary>
            /// A missing snapshot counts as changed. Otherwise the current text and checksum are
            /// built the same way as in AddVisualization and compared.
            /// </summary>
            public bool IsInterfaceChanged(IMetaObjectStub mosVis)
            {
                IInterfaceChangesDetector changesDetector;
                if (!_table.TryGetValue(new TableKey(mosVis.ProjectHandle, mosVis.ObjectGuid), out changesDetector))
                {
                    return true;
                }
                IVisualObject visualObject = GetVisualObjectByMetaObjectStub(mosVis);
                string stChecksum = String.Empty;
                IVisualObject9 visualObject9 = visualObject as IVisualObject9;
                if (visualObject9 != null)
                {
                    stChecksum = CalculateChecksumString(visualObject9.FrameInterfaceConfiguration);
                }
                return !changesDetector.InterfaceEquals(visualObject.Interface, stChecksum);
            }

            /// <summary>
            /// Serializes the properties through a checksummed stream and returns the checksum of
            /// what was written. Closing the stream first flushes the data, so the checksum covers
            /// all of it.
            /// </summary>
            string CalculateChecksumString(IHierarchicalProperties properties)
            {
                IArchiveWriter3 writer3 = APEnvironment.CreateBinaryArchiveWriter();
                ChunkedMemoryStream streamInner = new ChunkedMemoryStream();
                ChecksummedStream stream = new ChecksummedStream(streamInner);
                writer3.Initialize(stream, Encoding.Unicode);
                writer3.Save(properties as IArchivable2, ComponentManager.Singleton.ActiveProfile, null);

                // Close the base stream to flush the contents
                stream.Close();
                streamInner.Close();

                return stream.WriteChecksumAsString;
            }

            /// <summary>
            /// Removes every entry whose project handle differs from the given one. Keys are
            /// gathered first because removing from a dictionary while enumerating it throws
            /// InvalidOperationException.
            /// </summary>
            public void Clear(int nNewProjectHandle)
            {
                List<TableKey> lstKeysToRemove = new List<TableKey>();
                foreach (KeyValuePair<TableKey, IInterfaceChangesDetector> pair in _table)
                {
                    if (pair.Key.ProjectHandle != nNewProjectHandle)
                    {
                        lstKeysToRemove.Add(pair.Key);
                    }
                }
                foreach (TableKey key in lstKeysToRemove)
                {
                    _table.Remove(key);
                }
            }

            public void UpdateVisualization(IMetaObjectStub mosVis)
            {
                AddVisualization(mosVis);
            }

            public void RemoveVisualization(int nProjectHandle, Guid gdVisu)
            {
                _table.Remove(new TableKey(nProjectHandle, gdVisu));
            }

            IVisualObject GetVisualObjectByMetaObjectStub(IMetaObjectStub mos)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);

                Debug.Assert(mo != null);
                Debug.Assert(mo.Object is IVisualObject);

                return (IVisualObject) mo.Object;
            }


            IInterfaceChangesDetector GetChangesDetector(TextDocument.ITextDocument itf, string stChecksum)
            {
                Debug.Assert(itf != null);
                PlainTextInterfaceChangesDetector changesDetector = new PlainTextInterfaceChangesDetector();
                changesDetector.Initialize(itf, stChecksum);
                return changesDetector;
            }
            /// <summary>
            /// Value-style key: equal when both fields match. The hash XORs the two field hashes.
            /// </summary>
            private class TableKey
            {
                int _nProjectHandle;
                Guid _gdObject;

                public TableKey(int nProjectHandle, Guid gdObject)
                {
                    _nProjectHandle = nProjectHandle;
                    _gdObject = gdObject;
                }

                public int ProjectHandle
                {
                    get { return _nProjectHandle; }
                }

                public override bool Equals(object obj)
                {
                    if (obj is TableKey)
                    {
                        TableKey right = (TableKey)obj;
                        return _nProjectHandle == right._nProjectHandle && _gdObject == right._gdObject;
                    }
                    return false;
                }

                public override int GetHashCode()
                {
                    return _nProjectHandle.GetHashCode() ^ _gdObject.GetHashCode();
                }
            }
            interface IInterfaceChangesDetector
            {
                void Initialize(TextDocument.ITextDocument itf, string stChecksum);
                bool InterfaceEquals(TextDocument.ITextDocument itfNow, string stChecksum);
            }

            /// <summary>
            /// Keeps the interface text with the checksum appended. The comparison ignores case, so
            /// an interface that differs only in letter case, such as "VAR x" and "var X", counts
            /// as unchanged.
            /// </summary>
            class PlainTextInterfaceChangesDetector : IInterfaceChangesDetector
            {
                string _stItfOld;

                public void Initialize(TextDocument.ITextDocument itf, string stChecksum)
                {
                    Debug.Assert(itf != null);
                    _stItfOld = itf.Text;
                    if (!String.IsNullOrEmpty(stChecksum))
                    {
                        _stItfOld += stChecksum;
                    }
                }

                public bool InterfaceEquals(TextDocument.ITextDocument itfNow, string stChecksum)
                {
                    Debug.Assert(itfNow != null);
                    string itfNowText = itfNow.Text;
                    if (!String.IsNullOrEmpty(stChecksum))
                    {
                        itfNowText += stChecksum;
                    }
                    return String.Compare(_stItfOld, itfNowText, StringComparison.OrdinalIgnoreCase) == 0;
                }
            }
        }

        /// <summary>
        /// Watches the primary project's path and notifies when a non-library path becomes one
        /// ending in ".library". The GC handle keeps the instance alive, since nothing else
        /// references it. It is released when the project stops being primary.
        /// </summary>
        private class ProjectPathHelper
        {
            string _oldPath;
            readonly int _projectHandle;
            readonly GCHandle _handle;

            internal ProjectPathHelper(IProject pro)
            {
                Debug.Assert(pro != null, "pro != null");
                // Set once, so every later comparison uses the path the project had when it became
                // primary.
                _oldPath = pro.Path;
                _projectHandle = pro.Handle;
                _handle = GCHandle.Alloc(this, GCHandleType.Normal);
                pro.PathChanged += PathChanged;
                APEnvironment.Engine.Projects.PrimaryProjectSwitched += PrimaryProjectSwitched;
            }

            private void PrimaryProjectSwitched(IProject oldProject, IProject newProject)
            {
                if (oldProject != null && oldProject.Handle == _projectHandle)
                {
                    oldProject.PathChanged -= PathChanged;
                    APEnvironment.Engine.Projects.PrimaryProjectSwitched -= PrimaryProjectSwitched;
                    _handle.Free();
                }
            }

            private void PathChanged(IProject project)
            {
                Debug.Assert(project != null, "project != null");

                if (project.Path != _oldPath && IsLibrary(project.Path) && !IsLibrary(_oldPath))
                {
                    VisualModeHelperUtilities.ProjectBecameLibrary(project.Handle);
                }
            }

            /// <summary>
            /// Compares the lower-cased extension, so "X.LIBRARY" counts as a library and
            /// "x.project" does not.
            /// </summary>
            private bool IsLibrary(string path)
            {
                Debug.Assert(path != null, "path != null");
                return Path.GetExtension(path).ToLowerInvariant() == ".library";
            }
        }

        /// <summary>
        /// Checks, while the compiler version is changing, whether the project's storage profile
        /// must be upgraded for affected object types. If the user declines the upgrade, the change
        /// is cancelled.
        /// </summary>
        private class StorageProfileUpdater
        {
            private readonly int _projectHandle;

            /// <summary>
            /// Each entry gives a compiler version threshold, a minimum plugin version and the
            /// affected types.
            /// </summary>
            private readonly UpgradeVersion[] _upgradeCheckVersions =
            {
                new UpgradeVersion(new Version(3, 5, 2, 0), new Version(3, 5, 2, 0), typeof(VisualManagerObject)), 
            };

            internal StorageProfileUpdater(int projectHandle)
            {
                _projectHandle = projectHandle;
            }

            /// <summary>
            /// Does nothing without a profile, for a newest-version constraint, or for constraints
            /// that are not exact. For each threshold crossed upward while the pinned version is
            /// lower than required, the affected objects are collected. The user is asked once for
            /// all thresholds, a refusal cancels the change, and the objects are touched.
            /// </summary>
            internal void TryUpgradeIfNecessary(CompilerVersionChangingEventArgs args)
            {
                string _;
                Profile profile;
                if (APEnvironment.ObjectMgr.GetProfile(_projectHandle, out profile, out _))
                {
                    var constraint = profile.GetVersionConstraint(new Guid("{AFCD5446-4914-4fe7-BB78-9BFFEB70FD17}"));
                    if (constraint is NewestVersionConstraint)
                    {
                        return;
                    }
                    var exactConstraint = constraint as ExactVersionConstraint;
                    if (exactConstraint != null)
                    {
                        bool userWasAsked = false;
                        foreach (UpgradeVersion version in _upgradeCheckVersions)
                        {
                            if (args.NewCompilerVersion >= version.CompilerVersion &&
                                args.PreviousCompilerVersion < version.CompilerVersion &&
                                exactConstraint.Version < version.RequiredPluginVersion)
                            {
                                List<IMetaObjectStub> lstMosAffected = GetUpgradeAffectedObjects(version);
                                if (lstMosAffected.Count > 0)
                                {
                                    if (!userWasAsked)
                                    {
                                        userWasAsked = true;
                                        // Only the first affected object is passed. The user
                                        // answers once, and later thresholds just touch their
                                        // objects.
                                        if (!APEnvironment.ObjectMgr.UpgradeStorageProfileWithUserInteraction(_projectHandle, lstMosAffected[0].ObjectGuid))
                                        {
                                            args.Cancel(new Exception(Strings.CancelledUpdateCompilerVersionDueToStorageProfile));
                                            return;
                                        }
                                    }
                                    TouchObjects(lstMosAffected);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Checks each object out and commits it again without changes. Checkout errors are
            /// ignored.
            /// </summary>
            void TouchObjects(List<IMetaObjectStub> affectedObjs)
            {
                Debug.Assert(affectedObjs != null, "affectedObjs != null");
                foreach (IMetaObjectStub mos in affectedObjs)
                {
                    IMetaObject mo = null;
                    try
                    {
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (mo != null)
                        {
                            APEnvironment.ObjectMgr.SetObject(mo);
                        }
                    }
                }
            }

            /// <summary>
            /// Gathers all objects of every affected type in the project. An object matching
            /// several types appears once for each.
            /// </summary>
            private List<IMetaObjectStub> GetUpgradeAffectedObjects(UpgradeVersion version)
            {
                Debug.Assert(version != null, "version != null");
                List<IMetaObjectStub> result = new List<IMetaObjectStub>();
                foreach (Type type in version.AffectedTypes)
                {
                    result.AddRange(Utilities.FindObjectsByType(_projectHandle, type));
                }
                return result;
            }

            /// <summary>
            /// Immutable record for one upgrade rule. AffectedTypes takes the remaining constructor
            /// arguments as a params array.
            /// </summary>
            private class UpgradeVersion
            {
                internal readonly Version CompilerVersion;
                internal readonly Version RequiredPluginVersion;
                internal readonly Type[] AffectedTypes;

                internal UpgradeVersion(Version compilerVersion, Version requiredPluginVersion, params Type[] affectedTypes)
                {
                    this.CompilerVersion = compilerVersion;
                    this.RequiredPluginVersion = requiredPluginVersion;
                    this.AffectedTypes = affectedTypes;
                }
            }
        }

        #endregion
    }
}
