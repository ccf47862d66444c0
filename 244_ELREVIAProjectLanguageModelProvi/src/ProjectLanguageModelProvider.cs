/*
 * Keeps the language model in step with project objects. Once all system instances exist, it hooks
 * object-manager and engine events, and each handler routes the changed object through the
 * UpdateLanguageModel overloads. These narrow from a project handle, to an object GUID, to a meta
 * object before calling PutLanguageModel. Three pieces of state gate the updates: a nesting
 * counter of suppress calls, a block flag set while the primary project's contexts come from the
 * pre-compile cache, and a clean-all flag that skips dependent objects. An object-only
 * exclude-from-build cache is refreshed on add, load, modify and remove, and when an object's
 * status flips, its subtree is updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;
using System.Diagnostics;

namespace ELREVIA.ProjectLanguageModelProvider
{
    [SystemInterface("_3S.ElreVia.IProjectLanguageModelProvider")]
    [TypeGuid("{33934128-0338-465D-B1DD-E297DD7BA17A}")]
    class ProjectLanguageModelProvider : ISystemInstanceRequiresInitialization, IProjectLanguageModelProvider
    {
        /// <summary>
        /// Runs once every system instance is available, so APEnvironment's services can be
        /// resolved here. The structure helper is initialised before any handler is subscribed.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            ExcludeFromBuildProjectStructure.Init();
            APEnvironment.ObjectMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(OnProjectLoadFinished);
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            APEnvironment.ObjectMgr.ObjectLoaded += new ObjectEventHandler(OnObjectLoaded);
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
            APEnvironment.ObjectMgr.ProjectSaving += new ProjectSavingEventHandler(OnProjectSaving);
            APEnvironment.ObjectMgr.ObjectMoved += new ObjectMovedEventHandler(OnObjectMoved);
            APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(OnObjectRenamed);
            APEnvironment.ObjectMgr.ProjectClosing += new ProjectClosingEventHandler(OnProjectClosing);
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        /// <summary>
        /// Read anew on each access, so handlers compare against whichever project is primary when
        /// the event arrives.
        /// </summary>
        private static IProject PrimaryProject => APEnvironment.Engine.Projects.PrimaryProject;

        #region Event handler

        private void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            // Only the end of the primary project's load lifts the block flag. Loads of other
            // projects leave the flag as it is.
            if (PrimaryProject != null && e.ProjectHandle == PrimaryProject.Handle)
            {
                HandlePrimaryProjectLoadFinished();
            }
        }

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // With no new primary project, only the structure helper is told. The flag reset and
            // cache loading in HandlePrimaryProjectSwitched are skipped.
            if (newProject == null)
            {
                ExcludeFromBuildProjectStructure.OnPrimaryProjectSwitched(oldProject, newProject);
                return;
            }
            HandlePrimaryProjectSwitched(oldProject, newProject);
        }

        private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            // The object-only cache and the structure helper both drop the closing project, so
            // stale GUIDs do not carry over to a later project with the same handle.
            _excludeFromBuildCacheObjectOnly.RemoveProject(e.ProjectHandle);
            ExcludeFromBuildProjectStructure.OnProjectClosing(sender, e);
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            int iProjectHandle = e.ProjectHandle;
            Guid objectGuid = e.ObjectGuid;

            // The changed result is ignored here, unlike in OnObjectModified, so adding an object
            // updates only that object and not its children.
            _excludeFromBuildCacheObjectOnly.UpdateExcludeFromBuildInformation(iProjectHandle, objectGuid);

            UpdateLanguageModel(iProjectHandle, objectGuid);
        }

        private void OnObjectLoaded(object sender, ObjectEventArgs e)
        {
            int iProjectHandle = e.ProjectHandle;
            Guid objectGuid = e.ObjectGuid;
            
            _excludeFromBuildCacheObjectOnly.UpdateExcludeFromBuildInformation(iProjectHandle, objectGuid);

            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objectGuid);
            // While the primary project's model comes from the pre-compile cache, loaded objects
            // are not re-put. Types implementing ILanguageModelProviderDespiteCacheUsage are
            // updated anyway. The exclude cache above is refreshed in both cases.
            if (BlockLmUpdateFor(iProjectHandle) && !typeof(ILanguageModelProviderDespiteCacheUsage).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                return;
            }
            UpdateLanguageModel(iProjectHandle, objectGuid);
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // The object is updated first. Its children are updated only when the
            // exclude-from-build status really flipped, since a flipped status can change how
            // descendants are treated.
            UpdateLanguageModel(e.ProjectHandle, e.ObjectGuid);

            // exclude from build flag might have changed
            if (_excludeFromBuildCacheObjectOnly.UpdateExcludeFromBuildInformation(e.ProjectHandle, e.ObjectGuid))
            {
                RecursivelyUpdateLanguageModelOfChildren(e.ProjectHandle, e.ObjectGuid);
            }
        }

        private void RecursivelyUpdateLanguageModelOfChildren(int nProjectHandle, Guid objectGuid)
        {
            // Works depth first: each existing child is updated before its own children. A child
            // whose object no longer exists is skipped together with its whole subtree.
            IPSNode node = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle).FindNode(objectGuid, true);
            if (node != null)
            {
                foreach (IPSNode childNode in node.GetNodes())
                {
                    if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, childNode.ObjectGuid))
                    {
                        UpdateLanguageModel(nProjectHandle, childNode.ObjectGuid);
                        RecursivelyUpdateLanguageModelOfChildren(nProjectHandle, childNode.ObjectGuid);
                    }
                }
            }
        }

        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // When the object no longer exists, this call only removes it from the exclude cache
            // and returns false.
            _excludeFromBuildCacheObjectOnly.UpdateExcludeFromBuildInformation(e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid);

            // If an object is deleted with the 'Cut' command, its children are deleted, too. 
            if (e is ObjectRemovedEventArgs2)
            {
                // fresh removed object is root object ?
                ObjectRemovedEventArgs2 args = (ObjectRemovedEventArgs2)e;
                // With the extended arguments, only the event for the root of the removal runs the
                // update, and events for children deleted with it skip it. Plain
                // ObjectRemovedEventArgs always update.
                if (args.RootProjectHandle == e.MetaObject.ProjectHandle && args.RootObjectGuid == e.MetaObject.ObjectGuid)
                {
                    // The object's own put requires ExistsObject. So when the object is already
                    // gone, it is not put again, but its dependent objects are still processed,
                    // with syntax errors shown.
                    UpdateLanguageModel(e.MetaObject, true);
                }
            }
            else
            {
                UpdateLanguageModel(e.MetaObject, true);
            }

            // Runs for every removed object, root or child, so each object's own model entry is
            // dropped.
            RemoveLanguageModel(e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid);
        }

        private void OnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            if (PrimaryProject != null && e.ProjectHandle == PrimaryProject.Handle)
            {
                // The cache file is written on every save of the primary project, before and
                // regardless of the ProvidesLanguageModel check below.
                PreCompileContextCache cache = new PreCompileContextCache(PrimaryProject, OptionService.Instance.ForceDisableLanguageModelCache);
                cache.WritePreCompileContextCache();
                
                // The project is looked up again by handle so that its attributes decide whether
                // the model itself is saved into the project.
                IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(PrimaryProject.Handle);
                if (proj != null && proj.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
                {
                    APEnvironment.LanguageModelMgr.SaveToProject(PrimaryProject.Handle);
                }
            }
        }

        private void OnObjectMoved(object sender, ObjectMovedEventArgs e)
        {
            // A move updates only the moved object. Its children are not revisited.
            UpdateLanguageModel(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            // A rename also updates just the renamed object.
            UpdateLanguageModel(e.ProjectHandle, e.ObjectGuid);
        }
        #endregion

        #region variables to prevent Lm update

        /// <summary>
        /// True between BeginCleanAll and EndCleanAll. While it is set, objects listed by
        /// ILanguageModelProviderWithDependencies are not updated, though the object itself still
        /// is.
        /// </summary>
        private bool DuringCleanAll { get; set; }

        /// <summary>
        /// If this flag is &gt; 0, no updates are done to the language model
        /// </summary>
        private int SuppressUpdateLanguageModel { get; set; }

        /// <summary>
        /// While file open/import is in progress, the update of the language model is necessary.
        /// When language model can be completely loaded from files, no update activities required.
        /// </summary>
        private bool BlockUpdateLanguageModel { get; set; }

        /// <summary>
        /// Blocks updates only for the current primary project, and only while
        /// BlockUpdateLanguageModel is set. With no primary project, nothing is blocked.
        /// </summary>
        private bool BlockLmUpdateFor(int projectHandle)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return false;
            }

            return projectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle && BlockUpdateLanguageModel;
        }

        #endregion

        /// <summary>
        /// Handles a situation where the primary project has been switched.
        ///
        /// Either the language model is recreated while the compiler is loaded from the CACHE.
        /// Or the update of the language model is redirected to the new application.
        /// </summary>
        public void HandlePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject == null)
            {
                return;
            }

            // The suppression counter and block flag start fresh for the new project. Begin calls
            // made before the switch therefore no longer suppress anything.
            SuppressUpdateLanguageModel = 0;
            BlockUpdateLanguageModel = false;

            DeferredLanguageModel.Singleton.HandlePrimaryProjectSwitched(oldProject, newProject);
            ExcludeFromBuildProjectStructure.OnPrimaryProjectSwitched(oldProject, newProject);

            PreCompileContextCache cache = new PreCompileContextCache(newProject, OptionService.Instance.ForceDisableLanguageModelCache);
            // When the cache loads, the block flag stays set until OnProjectLoadFinished sees the
            // new primary project finish loading. Ordinary object loads in between do not rebuild
            // the model.
            if (cache.LoadPreCompileContextCache())
            {
                // Activate the lm-update-block.  During the load process we don't want
                // to refresh the LM.
                BlockUpdateLanguageModel = true;
                ForceLoadCompileContexts(newProject);
            }
            else
            {
                BlockUpdateLanguageModel = false;
            }
        }

        private static void ForceLoadCompileContexts(IProject project)
        {
            // Only application objects are considered. For each one without an available reference
            // context, its downloaded application set is loaded in the background, and only when
            // background loading is enabled.
            foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
            {
                if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, objGuid))
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objGuid);
                    if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                    {
                        try
                        {
                            if (APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(objGuid) == null &&
                                LoadAndSaveOptionsHelper.EnableBackgroundLoading)
                            {
                                (APEnvironment.LMServiceProvider.DownloadedApplicationService as ILMDownloadedApplicationService2).LoadDownloadedApplicationSetInBackground(objGuid);
                            }                            
                        }
                        catch (Exception ex)
                        {
                            // A failure is traced and affects only its own object; the loop goes
                            // on with the next GUID.
                            Trace.WriteLine(ex);
                        }
                    }
                }
            }
        }

        private void HandlePrimaryProjectLoadFinished()
        {
            BlockUpdateLanguageModel = false;
        }

        /// <summary>
        /// This interface is provided by other extensions (e.g. Task Deployment) to stop updates during complex operations.
        /// </summary>
        public void BeginCleanAll()
        {
            // Zeroes the suppress counter, so outstanding BeginSuppress calls are discarded. Only
            // dependency processing checks DuringCleanAll; updates of the objects themselves
            // continue.
            SuppressUpdateLanguageModel = 0;
            DuringCleanAll = true;
        }

        /// <summary>
        /// This interface is provided by other extensions (e.g. Task Deployment) to resume updates after complex operations.
        /// </summary>
        public void EndCleanAll()
        {
            DuringCleanAll = false;
        }

        public void UpdateLanguageModel(int nProjectHandle)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            // Projects without the ProvidesLanguageModel attribute are skipped as a whole, before
            // any GUIDs are fetched.
            if (proj == null || !proj.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
                return;

            // Get all object guids
            Guid[] as_guids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);

            foreach (Guid objectGuid in as_guids)
            {
                // Syntax errors are shown only for the last GUID. For example, with three objects,
                // the first two update silently and the third reports. An empty project runs the
                // loop zero times.
                bool b_show_syntax_errors = objectGuid == as_guids[as_guids.Length - 1];
                UpdateLanguageModel(nProjectHandle, objectGuid, b_show_syntax_errors);
            }
        }

        public void UpdateLanguageModel(int nProjectHandle, Guid objectGuid)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            bool bShowSyntaxErrors;
            int ignored;
            // Syntax errors are shown only once the project has finished loading. The out count is
            // not used.
            bShowSyntaxErrors = APEnvironment.ObjectMgr.IsLoadProjectFinished(nProjectHandle, out ignored);

            UpdateLanguageModel(nProjectHandle, objectGuid, bShowSyntaxErrors);
        }
        /// <summary>
        /// Call the LM provider on the object: Update of the language model
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="bShowSyntaxErrors"></param>
        public void UpdateLanguageModel(int nProjectHandle, Guid objectGuid, bool bShowSyntaxErrors)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            if (proj != null && proj.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
            {
                // Only objects that provide ILanguageModelProvider or ILanguageModelProviderWithDependencies
                // interfaces can provide a language model
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                // The type is checked on the stub, so GetObjectToRead runs only for objects that
                // can provide a model.
                if (!typeof(ILanguageModelProvider).IsAssignableFrom(stub.ObjectType) && !typeof(ILanguageModelProviderWithDependencies).IsAssignableFrom(stub.ObjectType))
                    return;

                // Get the meta object
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);

                UpdateLanguageModel(metaObject, bShowSyntaxErrors);
            }
        }
        
        /// <summary>
        /// Internal part to call the LM for a special object.
        /// </summary>
        public void UpdateLanguageModel(IMetaObject metaObject, bool bShowSyntaxErrors)
        {
            // A null meta object throws before any other check, even when there is no primary
            // project.
            if (metaObject == null)
            {
                throw new ArgumentNullException("metaObject");
            }

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            // The gates run in this order: suppression, then deferral, then the project attribute.
            // A suppressed update is therefore never handed to the deferred queue.
            if (SuppressUpdateLanguageModel > 0)
                return;

            // When the deferred model takes the object, it returns true and nothing more is done
            // here.
            if (DeferredLanguageModel.Singleton.DeferUpdateLanguageModel(metaObject))
                return;

            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(metaObject.ProjectHandle);
            if (proj == null || !proj.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
                return;

            // Activate the language model
            try
            {
                ILanguageModelProvider lm_prov = metaObject.Object as ILanguageModelProvider;
                // Objects that implement only ILanguageModelProviderWithDependencies skip the put,
                // but their dependencies are still processed.
                if (lm_prov != null && APEnvironment.ObjectMgr.ExistsObject(metaObject.ProjectHandle, metaObject.ObjectGuid))
                {
                    APEnvironment.LanguageModelMgr.PutLanguageModel(lm_prov, bShowSyntaxErrors);
                }
                ProcessLanguageModelDependencies(metaObject, bShowSyntaxErrors);
            }
            catch (Exception ex)
            {
                // Any exception from the put or from dependency processing becomes a warning
                // naming the object. It does not reach the event that caused the update.
                string errorMessage = string.Format("Internal error while object '{0}' is providing language model information:\r\n{1}", metaObject.Name, ex.Message);
                APEnvironment.MessageService.Warning(errorMessage,
                    "InternalErrorWhileObjectIsProvidingLanguageModelInformation",
                    metaObject.Name, ex.Message);
            }
        }

        private void ProcessLanguageModelDependencies(IMetaObject metaObject, bool bShowSyntaxErrors)
        {
            if (DuringCleanAll)
                return;

            // Special handling 
            ILanguageModelProviderWithDependencies lmDependency = metaObject.Object as ILanguageModelProviderWithDependencies;
            if (lmDependency != null)
            {
                foreach (Guid guid in lmDependency.ObjectsToUpdate)
                {
                    ProcessAdditionalObjectGuid(metaObject, bShowSyntaxErrors, guid);
                }
            }
        }

        private static void ProcessAdditionalObjectGuid(IMetaObject metaObject, bool bShowSyntaxErrors, Guid guid)
        {
            // During a deferred provision pass, a dependent GUID shared by several objects is put
            // at most once. The GUID is recorded before the put.
            if (DeferredLanguageModel.Singleton.DuringDeferredLanguageModelProvision)
            {
                if (DeferredLanguageModel.Singleton.DeferredLanguageModelProvisionDone.Contains(guid))
                {
                    return; // This object has been put in the LM already
                }
                DeferredLanguageModel.Singleton.DeferredLanguageModelProvisionDone.Add(guid);
            }

            try
            {
                IMetaObject metaObjectToUpdate = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, guid);
                ILanguageModelProvider lmProv = null;
                if (metaObjectToUpdate != null)
                {
                    lmProv = metaObjectToUpdate.Object as ILanguageModelProvider;
                }
                if (lmProv == null)
                {
                    return;
                }

                // A provider that defers has its GUID taken back out of the done set, so a later
                // request in the same pass can try it again.
                if (ShouldDeferLanguageModelProvision(lmProv))
                {
                    DeferredLanguageModel.Singleton.DeferredLanguageModelProvisionDone.Remove(guid);
                    return;
                }

                APEnvironment.LanguageModelMgr.PutLanguageModel(lmProv, bShowSyntaxErrors);
            }
            catch (InvalidObjectGuidException)
            {
                // Do not update language model of non-existent object (especially of deleted declarations)
            }
        }

        private static bool ShouldDeferLanguageModelProvision(ILanguageModelProvider lmProvider)
        {
            // The newer interface is asked first and is told whether a deferred pass is running;
            // the older one gets no context. A provider implementing neither is never deferred.
            IDeferrableLanguageModelProvider2 deferrableLanguageModelProvider2 = lmProvider as IDeferrableLanguageModelProvider2;
            if (deferrableLanguageModelProvider2 != null)
            {
                return deferrableLanguageModelProvider2.DeferLanguageModelProvision(
                    DeferredLanguageModel.Singleton.DuringDeferredLanguageModelProvision);
            }

            IDeferrableLanguageModelProvider deferrableLanguageModelProvider = lmProvider as IDeferrableLanguageModelProvider;
            return deferrableLanguageModelProvider != null && deferrableLanguageModelProvider.DeferLanguageModelProvision();
        }

        /// <summary>
        /// Remove the language model for an object.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        public void RemoveLanguageModel(int nProjectHandle, Guid objectGuid)
        {
            // Unlike the update paths, removal does not require a primary project, only the
            // ProvidesLanguageModel attribute.
            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            if (proj != null && proj.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
            {
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjectHandle, objectGuid);
            }
        }

        /// <summary>
        /// Remove the language model for a project.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        public void RemoveLanguageModel(int nProjectHandle)
        {
            IProject projectToRemove = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            if (projectToRemove != null)
            {
                // Removing the primary project clears the whole model. For other projects, the
                // model is removed only when no other loaded project shares the same Id.
                if (projectToRemove.Primary)
                {
                    APEnvironment.LanguageModelMgr.ClearAll(true);
                }
                else
                {
                    RemoveLanguageModelOfProjectIfUnused(projectToRemove.Id);
                }
            }
        }

        private void RemoveLanguageModelOfProjectIfUnused(string projectId)
        {
            // remove a LM only if no more project with this id are loaded
            if (APEnvironment.Engine.Projects.Projects.Count(p => p.Id == projectId) <= 1)
            {
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfProject(projectId);
            }
        }

        public void BeginSuppressUpdateLanguageModel()
        {
            // Begin and End calls nest as a counter, so updates stay suppressed until every Begin
            // has a matching End.
            SuppressUpdateLanguageModel++;
        }
        public void EndSuppressUpdateLanguageModel()
        {
            SuppressUpdateLanguageModel--;
            // An extra End clamps at zero. For example, Begin, End, End leaves 0 rather than -1,
            // so a later single Begin still suppresses.
            if (SuppressUpdateLanguageModel < 0)
                SuppressUpdateLanguageModel = 0;
        }
        public bool IsUpdateLanguageModelSuppressed
        {
            get { return SuppressUpdateLanguageModel > 0; }
        }

        public bool IsExcludedFromBuild(int projectHandle, Guid objectGuid, out bool inherited)
        {
            // The answer comes from the project-structure helper, which reports inherited
            // exclusion through the out parameter. It does not come from the object-only cache.
            return ExcludeFromBuildProjectStructure.IsExcludedFromBuild(projectHandle, objectGuid, out inherited);
        }

        private readonly ExcludeFromBuildCacheObjectOnly _excludeFromBuildCacheObjectOnly = new ExcludeFromBuildCacheObjectOnly();
    }
}
