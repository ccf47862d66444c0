/*
 * Switches the visualization profile of the primary project, or only its extension profiles, and
 * carries that switch into the project's library managers, visualizations and selected other
 * objects. Execute does the whole path inside one compound undo action and one lengthy-operation
 * progress. It works out which profile updates apply and asks the one-time updaters which
 * visualizations they want. It then lets ObjectsToChangeCollector open the affected objects for
 * modification, runs checks that post messages (one of them also repairs bar elements on a
 * downgrade), updates library managers, visualizations and other objects, and saves them, or
 * returns them unsaved if an exception occurs. After saving it rebuilds language models and
 * element versions and warns about projects whose visualizations stay incompatible;
 * ExecuteForVisualization reuses only the visualization step for a single object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>
    /// Every profile consists of libraries that are needed in the visu manager for visualizations. If the <see cref="VisualizationProfile.ActiveProfile"/> 
    /// is changed this change have to be done also within the visualization manager and all derived library managers.
    /// There might be also the need to recalculate some (not all!) contents of some visualizations using one changed library (i.\,e. dependent of changes).
    /// This class gathers the relevant existing objects within one project. Changing activeprofile load all relevant objects to memory, does the 
    /// relevant change and store it back. It also saves them. It does nothing when there is no primary project.
    /// </summary>
    internal class ProfileChangingTasks
    {
        #region CTOR

        /// <summary>
        /// CTOR of type <see cref="ProfileChangingTasks"/>.
        /// </summary>
        /// <param name="oldProfile">The profile the project had before.</param>
        /// <param name="newProfile">The profile switched to that is responsible for all the changes if necessary (may not be <c>null</c>).</param>
        /// <param name="bContainsVisualizations">If <c>true</c> the current active project contains visualization elements.</param>
        /// <param name="oldProfileWasEmpty">If <c>true</c> the current active project contains visualization elements with old element version or other conditions</param>
        public ProfileChangingTasks(VisualizationProfile oldProfile, VisualizationProfile newProfile, bool bContainsVisualizations, bool oldProfileWasEmpty = false)
        {
            // newProfile is dereferenced below when _bDoUpdates is computed and later by every
            // update step, so a null value fails here in debug builds and with a
            // NullReferenceException at the next line otherwise.
            System.Diagnostics.Debug.Assert((newProfile != null));

            _bUpdateExtensions = false;
            // _oldProfileWasEmpty only matters in Execute, where it forces every visualization to
            // be treated as affected when no collected profile update touches visualizations
            // directly.
            _oldProfileWasEmpty = oldProfileWasEmpty;
            _oldProfile = oldProfile;
            _newProfile = newProfile;
            // Example: bContainsVisualizations true and a new profile whose CompatibilityProfile
            // is false gives true; a project without visualizations, or a compatibility target
            // profile, turns Execute into a no-op.
            _bDoUpdates = bContainsVisualizations && !newProfile.CompatibilityProfile;
        }

        /// <summary>
        /// CTOR of type <see cref="ProfileChangingTasks"/>.
        /// </summary>
        /// <param name="activeProfile"></param>
        /// <param name="oldExtensions"></param>
        /// <param name="newExtensions"></param>
        /// <param name="bContainsVisualizations"></param>
        public ProfileChangingTasks(VisualizationProfile activeProfile, IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions, bool bContainsVisualizations)
        {
            System.Diagnostics.Debug.Assert(activeProfile != null);
            // In an extension switch the active profile does not change, so it is stored as both
            // old and new profile and CollectNecessaryUpdates compares a profile with itself; the
            // real difference is carried by the two extension arrays, which CheckLibrariesAffected
            // and the extension overload of UpdateLibraryManagers read because this flag is true.
            _bUpdateExtensions = true;
            _oldProfile = activeProfile;
            _newProfile = activeProfile;
            _oldExtensions = oldExtensions;
            _newExtensions = newExtensions;
            _bDoUpdates = bContainsVisualizations && !_newProfile.CompatibilityProfile;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Performs the necessary updates for the visualization <paramref name="vo"/>.
        /// </summary>
        /// <param name="vo"></param>
        public void ExecuteForVisualization(IVisualObject vo)
        {
            System.Diagnostics.Debug.Assert(_newProfile != null);
            // Unlike Execute, this path ignores _bDoUpdates, opens and saves nothing and touches
            // no library manager; the caller must pass a visualization it already holds for
            // modification, since UpdateVisualizations asserts IsToModify whenever the object has
            // a meta object.
            List<ProfileUpdateInformation> lstUpdates = CollectNecessaryUpdates(_oldProfile, _newProfile);
            // An empty dictionary means no one-time updater runs for this object; only profile
            // updates that do not affect libraries, the compatibility id and the style refresh
            // apply.
            Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> dictSpecificUpdates = new Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>>();
            // Passing null as progress is allowed because UpdateVisualizations checks it before
            // reporting each object.
            UpdateVisualizations(new IVisualObject[] { vo }, dictSpecificUpdates, lstUpdates, _newProfile.ProfileInfo.UpdateInformation, null);
        }

        /// <summary>
        /// Performs the necessary updates.
        /// </summary>
        public void Execute()
        {
            // Everything below needs a primary project; its handle is the scope for the collector,
            // the one-time update checks, the library managers and the language-model filter.
            if (_bDoUpdates)
            {
                System.Diagnostics.Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);

                int nProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(nProject);
                System.Diagnostics.Debug.Assert(undoManager != null);
                // Filled by UpdateLibraryManagers with the ids of placeholder items it added,
                // keyed by the library manager's project handle and object guid, and handed to
                // ResolveUnboundPlaceholdersRecursively once the objects are saved.
                Dictionary<Tuple<int, Guid>, List<long>> dictLibManObjsTriggeredFromProfile = new Dictionary<Tuple<int, Guid>, List<long>>();
                
                // The progress is finished in the finally block, so it is closed even when a step
                // throws.
                IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
                try
                {
                    progress.NextTask(Strings.CollectingObjectsToUpdate, 1, String.Empty);

                    // The compound action is opened before any object is modified and ended in the
                    // finally block, so the whole switch is grouped as one undo step whether it
                    // succeeds or fails.
                    undoManager.BeginCompoundAction("ChangedVisuProfileActions");

                    bool bPoolLibrariesAffected;
                    bool bAppLibrariesAffected;
                    bool oldProfilesEnvironmentVersionsToUpdate = false;

                    // The list holds updates to apply upward (present in the new profile but not
                    // the old) and downward (present in the old but not the new); whether each one
                    // affects libraries decides whether it later runs on library managers or on
                    // visualizations.
                    List<ProfileUpdateInformation> lstUpdates = CollectNecessaryUpdates(_oldProfile, _newProfile);
                    CheckLibrariesAffected(lstUpdates, out bPoolLibrariesAffected, out bAppLibrariesAffected);
                    // True as soon as one collected update does not affect libraries, which makes
                    // the collector open every visualization of the primary project for
                    // modification.
                    bool bVisusAffected = CheckAllVisusAffected(lstUpdates);

                    // check environment profile version update
                    if (!bVisusAffected)
                    { 
                        // Only asked when no profile update already marks visualizations as
                        // affected; a missing old profile is compared as version 0.0.0.0. The
                        // result is also kept in oldProfilesEnvironmentVersionsToUpdate so that
                        // element versions are raised to the new profile version in the
                        // language-model step; the forcing by _oldProfileWasEmpty below does not
                        // set that flag.
                        bVisusAffected = oldProfilesEnvironmentVersionsToUpdate = APEnvironment.ElementVersionUpdaterService.IsToUpdate(_oldProfile == null ? new Version(0, 0, 0, 0) : _oldProfile.ProfileVersion, _newProfile.ProfileVersion);
                        if (_oldProfileWasEmpty) // indicates an update is necessary
                        {
                            bVisusAffected = true;
                        }
                    }

                    // one time updates
                    Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> dictSpecificVisuUpdates = CheckVisusToUpdateSpecifically();
                    // Both one-time checks run before the collector because their keys tell it
                    // which visualizations and other objects to open for modification even when no
                    // library or visualization update applies in general; both throw
                    // InvalidOperationException without a primary project.
                    Dictionary<IMetaObjectStub, ObjectUpdateTask> dictSpecificOtherObjectUpdates = CheckObjectsToUpdate();


                    // The collector receives only flags and stub keys. Collect then opens the
                    // selected library managers, visualizations and other objects for modification
                    // and gathers, read-only, the visualizations of language-model or
                    // compiled-library projects plus further primary-project objects whose
                    // language model is refreshed at the end.
                    ObjectsToChangeCollector col = new ObjectsToChangeCollector(nProject, bPoolLibrariesAffected, bAppLibrariesAffected,
                        bVisusAffected, dictSpecificVisuUpdates.Keys, dictSpecificOtherObjectUpdates.Keys);
                    col.Collect();

                    // These checks run on the collected visualizations before the update steps and
                    // mostly post messages; the bar repair inside CheckVisuElements opens and
                    // saves its own objects and skips library projects.
                    CheckAndMentionInvalidTextIds(col.AllVisualObjects);
                    CheckVisuElements(col.AllVisualObjects, _oldProfile, _newProfile, nProject);
                    
                    progress.NextTask(Strings.ClosingOpenVisuEditors, 1, string.Empty);
                    // Editors are closed before library managers and visualizations are changed;
                    // every view showing a visualization is closed, other views stay open.
                    CloseOpenVisuEditors();

                    try
                    {
                        progress.NextTask(Strings.UpdatingLibraryManagers, 1, String.Empty);
                        // The pool manager and the managers of applications holding visualizations
                        // are created if missing and added to the collector's list, so they are
                        // saved or handed back together with the other collected objects.
                        col.CreateNecessaryLibraryManagers();         

                        // Library managers and library items
                        if (_bUpdateExtensions)
                        {
                            // An extension switch keeps the active profile, so libraries are
                            // removed and added per extension; the profile switch below passes the
                            // old ProfileInfo, which is null without an old profile and then skips
                            // the removal pass.
                            UpdateLibraryManagers(col.LibraryManagers, _newProfile, _oldExtensions, _newExtensions, lstUpdates, dictLibManObjsTriggeredFromProfile);
                        }
                        else
                        {
                            UpdateLibraryManagers(col.LibraryManagers, _oldProfile, _oldProfile?.ProfileInfo, _newProfile.ProfileInfo, lstUpdates, dictLibManObjsTriggeredFromProfile);
                        }

                        // The task size is the number of visualizations opened for modification,
                        // one step per object, as UpdateVisualizations reports each by name.
                        progress.NextTask(Strings.UpdatingVisualizations, col.VisualObjectsToUpdate.Count, Strings.Visualizations_Unit);

                        // Visualizations
                        UpdateVisualizations(col.VisualObjectsToUpdate, dictSpecificVisuUpdates, lstUpdates, _newProfile.ProfileInfo.UpdateInformation, progress);

                        // Only objects that CheckObjectsToUpdate flagged for a default-style
                        // change reach this step.
                        UpdateOtherObjects(col.OtherObjectsToUpdate, dictSpecificOtherObjectUpdates);
                    }
                    catch
                    {
                        // On any exception from the update steps, every object the collector
                        // opened is handed back without saving and the exception is rethrown; the
                        // finally block still ends the undo action and the progress.
                        col.UndoChanges();
                        throw;
                    }

                    // Saving happens only after all update steps succeeded; placeholders are
                    // resolved afterwards from the ids collected while adding libraries.
                    col.SaveAll();

                    Utilities.ResolveUnboundPlaceholdersRecursively(dictLibManObjsTriggeredFromProfile);

                    // Example: 40 collected visualizations, 5 of them updated and 3 additional
                    // objects give 38 steps; the updated ones are subtracted because
                    // IsObjectToUpdateLanguageModel skips primary-project visualizations that
                    // UpdateVisualizations already touched.
                    int size = col.AllVisualObjects.Count - col.VisualObjectsToUpdate.Count + col.AdditionalObjectsToPutLanguageModel.Count;
                    progress.NextTask(Strings.UpdatingLanguageModel, size, Strings.Visualizations_Unit);

                    // language model + element version update
                    UpdateVisualizationLanguageModelAndElementVersions(nProject, col.AllVisualObjects.Concat(col.AdditionalObjectsToPutLanguageModel), col.VisualObjectsToUpdate, progress, oldProfilesEnvironmentVersionsToUpdate ? _newProfile.ProfileVersion : null);

                    // Visualizations of other open projects that were not updated are compared
                    // against the compatibility id of the new profile's update information, with
                    // one warning listing every project found.
                    CheckAndReportLibrariesToUpdateManually(col.AllVisualObjects, col.VisualObjectsToUpdate, lstUpdates, _newProfile.ProfileInfo.UpdateInformation, nProject);
                }
                finally
                {
                    // Ends the compound undo action and the lengthy operation whether the switch
                    // succeeded, failed while collecting, or failed and was rolled back.
                    undoManager.EndCompoundAction();
                    progress.Finish();
                }
            }
        }

        /// <summary>
        /// For each object, its task is found by comparing project handle and object guid with the
        /// keys rather than by dictionary lookup, and the inner loop stops at the first match, so
        /// each object gets at most one task; objects without a matching key stay unchanged.
        /// </summary>
        private void UpdateOtherObjects(ICollection<IObject> objects, Dictionary<IMetaObjectStub, ObjectUpdateTask> dictSpecificOtherObjectUpdates)
        {
            foreach (IObject obj in objects)
            {
                foreach (KeyValuePair<IMetaObjectStub, ObjectUpdateTask> udpate in dictSpecificOtherObjectUpdates)
                {
                    if (obj.MetaObject.ProjectHandle == udpate.Key.ProjectHandle && (obj.MetaObject.ObjectGuid == udpate.Key.ObjectGuid))
                    {
                        switch (udpate.Value)
                        {
                            case ObjectUpdateTask.VisuMgr_AssignDefaultStyle:
                            case ObjectUpdateTask.VisuMgr_RemoveDefaultStyle:
                                IVisualManagerObject vmo = obj as IVisualManagerObject;
                                System.Diagnostics.Debug.Assert(vmo != null, "vmo != null");
                                IVisualManagerViewSettings5 viewSettings = vmo.ViewSettings as IVisualManagerViewSettings5;
                                System.Diagnostics.Debug.Assert(viewSettings != null, "viewSettings != null");
                                string defaultStyle = udpate.Value == ObjectUpdateTask.VisuMgr_AssignDefaultStyle
                                    // special designtime default style selected automatically because profile change forcing it
                                    ? APEnvironment.StyleUtilities.GetDefaultStyleDisplayNameDeviceDependent(vmo.MetaObject)
                                    // style at invisible position is reset to default (actually it resets to the default of the 3.4.4.0 profile), so that there is no default style forced by this environment.
                                    : null;
                                viewSettings.VisualizationStyle = defaultStyle;
                                break;
                        }
                        break;
                    }
                }
            }
        }

        private Dictionary<IMetaObjectStub, ObjectUpdateTask> CheckObjectsToUpdate()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            { 
                throw new InvalidOperationException("The change of the ActiveProfile is only allowed when there is an open project");
            }

            Dictionary<IMetaObjectStub, ObjectUpdateTask> result = new Dictionary<IMetaObjectStub, ObjectUpdateTask>();
            int project = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(project))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project, guid);
                if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType))
                {
                    IVisualManagerViewSettings5 viewSettings = ((IVisualManagerObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object).ViewSettings as IVisualManagerViewSettings5;
                    if (viewSettings != null)
                    {
                        // Both versions depend only on the two profiles, so every visual manager
                        // is judged against the same pair.
                        Version oldVersion = DetermineProfileVersion(_oldProfile);
                        Version newVersion = DetermineProfileVersion(_newProfile);
                        Version dependingOnVisuLibraryVersion = new Version(3, 4, 4, 0);   // default style introduced in library version 3.4.4.0 so only relevant in this case.
                        if (viewSettings.VisualizationStyle == null)
                        {
                            // nothing set so far - if see change after ~ 3.4.4 and before case assign style
                            if (newVersion >= dependingOnVisuLibraryVersion && oldVersion < dependingOnVisuLibraryVersion)
                            {
                                result.Add(mos, ObjectUpdateTask.VisuMgr_AssignDefaultStyle);
                            }
                        }
                        else if (newVersion < dependingOnVisuLibraryVersion && oldVersion >= dependingOnVisuLibraryVersion) 
                        {
                            if (viewSettings.VisualizationStyle == APEnvironment.StyleUtilities.GetDefaultStyleDisplayName())
                            {
                                // if style would remain with value like: VisuElems, Style, (System)
                                /* negative effect
                                 * Style Library imported (at least very minimal), which other hidden values depend on (e.g. slyle or button) when not implicitly imported in Windows mode
                                 * each combination causes a new instances for expanded graph. Seems so, that old and new style id instance is expanded. 
                                 * runtime cannot expand unset xml data. hence fatal
                                 */
                                result.Add(mos, ObjectUpdateTask.VisuMgr_RemoveDefaultStyle);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the version of the library that Utilities.GetMainLibrary picks from the
        /// profile's library list, or 0.0 for a missing profile or one without such a library, so
        /// an absent old profile always compares below 3.4.4.0.
        /// </summary>
        private Version DetermineProfileVersion(VisualizationProfile profile)
        {
            if (profile == null)
            {
                return new Version(0, 0);
            }
            IVisualizationLibrary visuLibrary = Utilities.GetMainLibrary(profile.ProfileInfo.Libraries._Libraries);
            if (visuLibrary != null)
            { 
                return visuLibrary.Version; 
            }
            return new Version(0, 0);
        }

        /// <summary>
        /// Only visualizations whose project is still open and is not the primary project are
        /// checked; primary-project visualizations got the new id in UpdateVisualizations. A
        /// project is listed at most once, and after its first incompatible visualization its
        /// others are skipped. Example: a library project with two visualizations, one holding a
        /// stale ProfileCompatibilityId, is listed once.
        /// </summary>
        private void CheckAndReportLibrariesToUpdateManually(ICollection<IMetaObjectStub> allVisus, ICollection<IVisualObject> updatedVisus, List<ProfileUpdateInformation> lstUpdates, ProfileSwitchUpdateInformation newUpdateInfo, int nPrimaryProjectHandle)
        {
            System.Diagnostics.Debug.Assert(allVisus != null);
            System.Diagnostics.Debug.Assert(updatedVisus != null);
            System.Diagnostics.Debug.Assert(lstUpdates != null);
            System.Diagnostics.Debug.Assert(newUpdateInfo != null);
            // Computed once from the new profile's update information; every visualization read
            // below is compared with this value.
            long idActiveProfile = newUpdateInfo.CalculateId();
            List<int> appsWithVisuNotCompatible = new List<int>();

            foreach (IMetaObjectStub mos in allVisus)
            {
                if (APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle) != null)
                {
                    // mos affected by profile change

                    // ignore primary project or already known app
                    if (mos.ProjectHandle != nPrimaryProjectHandle && !appsWithVisuNotCompatible.Contains(mos.ProjectHandle))
                    {
                        // check, if this vo has been the one, that was changed; If so, we know, that it will be compatible
                        bool bNotUpdated = true;
                        foreach (IVisualObject vo in updatedVisus)
                        {
                            if ((vo.MetaObject.ProjectHandle == mos.ProjectHandle) && (vo.MetaObject.ObjectGuid == mos.ObjectGuid))
                            {
                                bNotUpdated = false;
                                break;
                            }
                        }
                        if (bNotUpdated)
                        {
                            // Read-only access; a visualization that does not implement
                            // IVisualObject2 counts as compatible.
                            IVisualObject2 vo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IVisualObject2;
                            if (vo != null && vo.ProfileCompatibilityId != idActiveProfile)
                            {
                                appsWithVisuNotCompatible.Add(mos.ProjectHandle);
                            }
                        }
                    }
                }
            }
            AddLibrariesToUpdateManuallyMessage(appsWithVisuNotCompatible);
        }

        /// <summary>
        /// Posts nothing for an empty list; otherwise one warning header followed by one text line
        /// per project, made of a bullet and the project id, all in the repository's message
        /// category. Every handle is expected to belong to an open project.
        /// </summary>
        private void AddLibrariesToUpdateManuallyMessage(ICollection<int> projectHandles)
        {
            System.Diagnostics.Debug.Assert(projectHandles != null);

            if (projectHandles.Count > 0)
            {
                List<Core.Messages.IMessage> msgs = new List<Core.Messages.IMessage>();
                msgs.Add(new VisualElementRepositoryMessage(Strings.LibrariesNotCompatibleToProfile_Warning, Core.Messages.Severity.Warning));

                foreach (int handle in projectHandles)
                {
                    IProject prj = APEnvironment.Engine.Projects.GetProjectByHandle(handle);
                    System.Diagnostics.Debug.Assert(prj != null);

                    msgs.Add(new VisualElementRepositoryMessage("  •" + ' ' + prj.Id, Core.Messages.Severity.Text));
                }
                foreach (Core.Messages.IMessage msg in msgs)
                {
                    APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
                }
            }
        }

        /// <summary>
        /// Keeps the entries of the library list for which LibraryUtils.LibraryToInsert is true, in
        /// list order; an empty result means nothing is added to the library managers.
        /// </summary>
        private static ICollection<SingleLibraryInformation> GetLibrariesFromNewProfileToAdd(LibrariesInformation libs)
        {
            System.Diagnostics.Debug.Assert(libs != null);

            List<SingleLibraryInformation> lstResult = new List<SingleLibraryInformation>();
            foreach (SingleLibraryInformation libInfo in libs._Libraries)
            {
                if (LibraryUtils.LibraryToInsert(libInfo))
                {
                    lstResult.Add(libInfo);
                }
            }
            return lstResult;
        }

        /// <summary>
        /// The step is skipped when there is no frame. A view counts only when its editor belongs
        /// to a project (handle not negative) and its object still exists; views of objects that
        /// are not visualizations stay open.
        /// </summary>
        private static void CloseOpenVisuEditors()
        {
            // close all open editors for visu, because otherwise for some editor types unhandled exceptions might be triggered
            if (APEnvironment.Engine.Frame != null)
            {
                foreach (IEditorView ev in APEnvironment.Engine.Frame.GetEditorViews())
                {
                    IEditor edit = ev.Editor;
                    if (edit != null && edit.ProjectHandle >= 0 && APEnvironment.ObjectMgr.ExistsObject(edit.ProjectHandle, edit.ObjectGuid))
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(edit.ProjectHandle, edit.ObjectGuid);
                        if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                        {
                            APEnvironment.Engine.Frame.CloseView(ev);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true on the first update that does not affect libraries; an empty list gives
        /// false.
        /// </summary>
        private bool CheckAllVisusAffected(List<ProfileUpdateInformation> lstUpdates)
        {
            foreach (ProfileUpdateInformation pui in lstUpdates)
            {
                if (!pui.AffectsLibraries)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only visualizations outside the primary project are checked, against the first global
        /// text list object of their own project whose name contains GLOBALTEXTLIST in any case. A
        /// project is flagged at most once, visualizations of an already flagged project are
        /// skipped, and a project without such a text list is never flagged. Library projects whose
        /// id starts with visudialogs in any case are not reported. Each flagged project gets one
        /// warning carrying its handle and an empty object guid.
        /// </summary>
        private void CheckAndMentionInvalidTextIds(ICollection<IMetaObjectStub> allVisus)
        {
            System.Diagnostics.Debug.Assert(allVisus != null, "allVisus != null");
            System.Diagnostics.Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");

            HashSet<int> projectsToMsg = new HashSet<int>();
            foreach (IMetaObjectStub mosVisu in allVisus)
            {
                if (mosVisu.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
                {
                    if (!projectsToMsg.Contains(mosVisu.ProjectHandle))
                    {
                        // Der namentlich Text-Listen-Manager: 'GlobalTextList' wird gebraucht
                        IMetaObjectStub mosGlobalTextListMgr = null;
                        // The search runs again for each visualization of a project not yet
                        // flagged, so a project with many visualizations is scanned once per
                        // visualization until one of them fails.
                        foreach (Guid guidApp in APEnvironment.ObjectMgr.GetAllObjects(mosVisu.ProjectHandle))
                        {
                            IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(mosVisu.ProjectHandle, guidApp);                            
                            if (typeof(IGlobalTextListObject).IsAssignableFrom(mosApp.ObjectType) && mosApp.Name.ToUpperInvariant().Contains("GLOBALTEXTLIST"))
                            {
                                mosGlobalTextListMgr = mosApp;
                                break;
                            }
                        }

                        if (mosGlobalTextListMgr != null)
                        {
                            ITextListObject tlmo = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(mosGlobalTextListMgr.ProjectHandle, mosGlobalTextListMgr.ObjectGuid).Object;
                            if (!Utilities.AllTextIdsOkInVisualization(mosVisu, tlmo))
                            {
                                IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(mosVisu.ProjectHandle);
                                if (!proj.Library || !proj.Id.StartsWith("visudialogs", StringComparison.OrdinalIgnoreCase))
                                {
                                    projectsToMsg.Add(mosVisu.ProjectHandle);
                                }
                            }
                        }
                    }
                }
            }

            foreach (int projH in projectsToMsg)
            {
                Core.Messages.IMessage msg = new VisualElementRepositoryMessage(Strings.LibraryTextIdsNotUpToDate, Core.Messages.Severity.Warning, projH, Guid.Empty);
                APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
            }
        }

        /// <summary>
        /// Perform regression tests under somewhat defined conditions.
        /// (While runtime is not supporingt this yet, we hope extra care for crappy visu elements )
        /// </summary>
        /// <param name="allVisus">Visulizations to work on.</param>
        /// <param name="oldProfile">Old profile.</param>
        /// <param name="newProfile">New profile.</param>
        /// <param name="nPrimaryProjectHandle"></param>
        private void CheckVisuElements(ICollection<IMetaObjectStub> allVisus, VisualizationProfile oldProfile, VisualizationProfile newProfile, int nPrimaryProjectHandle)
        {
            // Both checks compare library versions of the two profiles, so they are skipped when
            // either profile is missing, for example when no profile was set before.
            if (oldProfile == null || newProfile == null)
            {
                return;
            }

            DoCheckBarAndMeterElems(allVisus, oldProfile, newProfile);
            DoCheckHotkeysWithMouseAction(allVisus, oldProfile, newProfile);
        }

        private void DoCheckHotkeysWithMouseAction(ICollection<IMetaObjectStub> allVisus, VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            // check hotkeys on other mouseactions
            bool bOldVisuElemsProfile = false;
            bool bNewVisuElemsProfile = false;
            Version oldVisuVer = null;
            Version newVisuVer = null;
            Version visuVerHotkeyCheck = new Version(3, 5, 5, 0);   // version with new concepts of ix group handling for hotkeys

            // The first library whose title equals VisuElems, compared case-sensitively, supplies
            // the version; a profile without it disables the whole check.
            foreach (SingleLibraryInformation info in oldProfile.ProfileInfo.Libraries._Libraries)
            {
                if (info.Title.Equals("VisuElems"))
                {
                    bOldVisuElemsProfile = true;
                    oldVisuVer = info.Version;
                    break;
                }
            }

            foreach (SingleLibraryInformation info in newProfile.ProfileInfo.Libraries._Libraries)
            {
                if (info.Title.Equals("VisuElems"))
                {
                    bNewVisuElemsProfile = true;
                    newVisuVer = info.Version;
                    break;
                }
            }

            // Starts true and is passed by reference, so the first mismatch of the whole run posts
            // the general information message once and clears the flag for all later elements and
            // visualizations.
            bool bIgnoreWarning = true;

            if (bOldVisuElemsProfile && bNewVisuElemsProfile && oldVisuVer < visuVerHotkeyCheck && newVisuVer >= visuVerHotkeyCheck)
            {
                foreach (IMetaObjectStub mos in allVisus)
                {
                    IVisualObject4 vo4 = null;
                    if (typeof(IVisualObject4).IsAssignableFrom(mos.ObjectType))
                    {
                        vo4 = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IVisualObject4;
                    }
                    if (vo4 != null && vo4.Hotkeys.ConfiguredHotkeys.Count != 0)
                    {
                        IVisualElemList vel = vo4.VisualElemList;
                        if (vel != null)
                        {
                            foreach (IVisualElem vm in vel)
                            {
                                IVisualElem14 ve14 = (IVisualElem14)vm;
                                if (ve14 != null)
                                {
                                    // GetHotkeysByElement asks Utilities.GetHotkeysForElement for
                                    // the element's hotkeys with its flag set to true; an empty
                                    // list skips the element.
                                    List<IHotkeyInput> hotkeyInputs = GetHotkeysByElement(vo4.Hotkeys, ve14.ElementId);
                                    if (hotkeyInputs.Count > 0)
                                    {
                                        // The element's rights are read once and compared with the
                                        // rights of each of its hotkeys in turn, so one element
                                        // can produce several warnings.
                                        ArrayList elemRights = ve14.UserMgmtAccesRights;
                                        foreach (IHotkeyInput hki in hotkeyInputs)
                                        {
                                            IHotkeyInput2 hki2 = (IHotkeyInput2)hki;
                                            if (hki2 != null)
                                            {
                                                List<IVisuAccessRightHotkeyInfo> hotkeyRights = hki2.AccessRights;
                                                CheckElemAndHotkeyRights(elemRights, hotkeyRights, mos.ProjectHandle, mos.ObjectGuid, ve14.ElementId, vm.ElementName, ref bIgnoreWarning);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check elem rights vs hotkey rights.
        /// </summary>
        /// <param name="rights"></param>
        /// <param name="hkrights"></param>
        /// <param name="ProjectHandle"></param>
        /// <param name="ObjectGuid"></param>
        /// <param name="elemId"></param>
        /// <param name="elemName"></param>
        /// <param name="bAddGeneralWarning"></param>
        private void CheckElemAndHotkeyRights(ArrayList rights, List<IVisuAccessRightHotkeyInfo> hkrights, int ProjectHandle, Guid ObjectGuid, int elemId, string elemName, ref bool bAddGeneralWarning)
        {
            // Builds at most one warning per hotkey from how element rights and hotkey rights pair
            // up: element without rights and hotkey with rights lists the hotkey's operable
            // groups; element with rights and hotkey without them reports the hotkey as fully
            // operable; both with rights compares them by position; both empty returns at once. A
            // warning is tied to the element through a source position.
            bool bCreateMsg = false;
            string stMsg = string.Empty;

            if (rights.Count == 0)
            {
                if (hkrights == null || hkrights.Count == 0)
                {
                    return;
                }
            }

            // Example: no element rights and hotkey rights for groups A (operable), B (not
            // operable) and C (operable) produce the group list "A, C" after the update text.
            if (hkrights != null && rights.Count == 0 && hkrights.Count > 0)
            {
                bCreateMsg = true;
                string stGroups = string.Empty;
                bool bFirst = true;
                foreach (IVisuAccessRightHotkeyInfo aERInfo in hkrights)
                {
                    if (aERInfo.IsOperable)
                    {
                        if (!bFirst)
                        {
                            stGroups += ", ";
                        }
                        stGroups += aERInfo.GroupName;
                        bFirst = false;
                    }
                }
                stMsg = string.Format(Strings.CheckVisualElements_HotkeyUpdateText, elemName);
                stMsg += string.Format(Strings.CheckVisualElements_HotkeyLimitAccess, stGroups);
            } 

            if (rights.Count > 0)
            {
                if (hkrights == null || hkrights.Count == 0)
                {
                    bCreateMsg = true;
                    stMsg = string.Format(Strings.CheckVisualElements_HotkeyUpdateText, elemName);
                    stMsg += Strings.CheckVisualElements_HotkeyFullOperable;
                }
            }

            // Rights are paired by index, so they only match when both lists hold the same groups
            // in the same order; a count difference, or a group name that differs at an index,
            // produces the rights-difference text. Null entries in the element list are skipped
            // but still advance the index.
            if (hkrights != null && rights.Count > 0 && hkrights.Count > 0)
            {
                if (rights.Count == hkrights.Count)
                {
                    int iCount = 0;
                    string stGroups = string.Empty;
                    bool bFirst = true;
                    foreach (IVisuAccessRightInfo aERInfo in rights)
                    {
                        if (aERInfo != null)
                        {
                            if (aERInfo.GroupName == hkrights[iCount].GroupName)
                            {
                                // A group is listed when its element right is Invisible and the
                                // hotkey is not operable, or when the element right is anything
                                // else and the hotkey is operable.
                                if ((aERInfo.AccessRight == VisuAccessRightType.Invisible && !hkrights[iCount].IsOperable) ||
                                    (aERInfo.AccessRight != VisuAccessRightType.Invisible && hkrights[iCount].IsOperable))
                                {
                                    if (!bFirst)
                                    {
                                        stGroups += ", ";
                                    }
                                    stGroups += hkrights[iCount].GroupName;
                                    bFirst = false;
                                    bCreateMsg = true;
                                }
                            }
                            else
                            {
                                bCreateMsg = true;
                                stMsg = string.Format(Strings.CheckVisualElements_HotkeyUpdateText, elemName);
                                stMsg += Strings.CheckVisualElements_HotkeyRightsDiff;
                                break;
                            }
                        }
                        iCount++;
                    }
                    // When at least one group was listed, this text replaces any earlier one,
                    // including a text written at a later name mismatch. Example: two pairs with
                    // equal names where only the first meets the listing condition give a warning
                    // naming that first group.
                    if (bCreateMsg && !bFirst)
                    {
                        stMsg = string.Format(Strings.CheckVisualElements_HotkeyUpdateText, elemName);
                        stMsg += Strings.CheckVisualElements_HotkeyRightsDiff;
                        stMsg += string.Format(Strings.CheckVisualElements_HotkeyOperable, stGroups);
                    }
                }
                else
                {
                    bCreateMsg = true;
                    stMsg = string.Format(Strings.CheckVisualElements_HotkeyUpdateText, elemName);
                    stMsg += Strings.CheckVisualElements_HotkeyRightsDiff;
                }
            }

            if (bCreateMsg)
            {
                if (bAddGeneralWarning)
                {
                    bAddGeneralWarning = false;
                    Core.Messages.IMessage msgL = new VisualElementRepositoryMessage(Strings.CheckVisualElements_HotkeyUpdateGeneral, Core.Messages.Severity.Information, ProjectHandle, ObjectGuid);
                    APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msgL);
                }
                // concrete visualization
                IVisualSourcePosition2 source = (IVisualSourcePosition2)APEnvironment.CreateVisualSourcePosition();
                // The element id is narrowed to short for the source position; the warning then
                // carries project, object and that position so it points at the element.
                source.SetElementNumber((short)elemId);
                Core.Messages.IMessage msg = new VisualElementRepositoryMessage(stMsg, Core.Messages.Severity.Warning, ProjectHandle, ObjectGuid, source.Position, 0, 0);
                APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
            }
        }

        /// <summary>
        /// Get all specific mouse-hotkeys of an element
        /// </summary>
        /// <param name="config">configuration</param>
        /// <param name="iElementId">element id</param>
        /// <returns></returns>
        private List<IHotkeyInput> GetHotkeysByElement(IHotkeysConfiguration config, int iElementId)
        {
            // only mouse-keys in profile switch procedure
            return Utilities.GetHotkeysForElement(config, iElementId, true);
        }

        /// <summary>
        /// Acts on the library titled exactly VisuElemMeter in both profiles around version
        /// 3.5.3.0. On an upgrade across it, each bar element whose bUseColorAreas is false while
        /// ColorAreas holds a positive value at child index 1 gets a warning. On a downgrade across
        /// it, visualizations of non-library projects are opened for modification: such bar
        /// elements get bUseColorAreas set to true, and meter-like elements with a questionable
        /// background get a warning. If either profile lacks the library, nothing happens.
        /// </summary>
        private void DoCheckBarAndMeterElems(ICollection<IMetaObjectStub> allVisus, VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            bool bOldMeterProfile = false;
            bool bNewMeterProfile = false;
            Version oldMeterVer = null;
            Version newMeterVer = null;
            Version meterVer = new Version(3, 5, 3, 0);

            foreach (SingleLibraryInformation info in oldProfile.ProfileInfo.Libraries._Libraries)
            {
                if (info.Title.Equals("VisuElemMeter"))
                { 
                    bOldMeterProfile = true;
                    oldMeterVer = info.Version;
                    break;
                }
            }

            foreach (SingleLibraryInformation info in newProfile.ProfileInfo.Libraries._Libraries)
            {
                if (info.Title.Equals("VisuElemMeter"))
                {
                    bNewMeterProfile = true;
                    newMeterVer = info.Version;
                    break;
                }
            }

            if (bOldMeterProfile && bNewMeterProfile && oldMeterVer < meterVer && newMeterVer >= meterVer) 
            {
                System.Diagnostics.Debug.Assert(allVisus != null, "allVisus != null");
                foreach (IMetaObjectStub mos in allVisus)
                {
                    IVisualObject vo = null;
                    if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                    {
                        vo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IVisualObject;
                    }
                    if (vo != null)
                    {
                        foreach (IVisualElem ve in vo.VisualElemList)
                        {
                            // Elements are matched by exact element name; only the two bar
                            // variants are inspected in this branch.
                            if (ve.ElementName.Equals("Bar Display") | ve.ElementName.Equals("BarDisplayImage"))
                            {
                                // check for "null" scale colours - not neccessary if bar isn't horizontal
                                bool bIsHorizontal = true;

                                // check for invalid scale values
                                bool bContainsScalePoints = false;

                                foreach (ITypeNode node in ve.DescriptionTree.TypeNodes)
                                {
                                    if (node.Name.Equals("m_Colors"))
                                    {
                                        for (int i = 0; i < node.ChildCount; i++)
                                        {
                                            ITypeNode subNode = node.GetChild(i);

                                            if (subNode.Name.Equals("bUseColorAreas"))
                                            {
                                                IBasicTypeNode dataNode = subNode as IBasicTypeNode;

                                                if (dataNode != null && !((bool)dataNode.Value))
                                                {
                                                    bIsHorizontal = false;
                                                }
                                            }
                                            // check scalepoints for contradiction
                                            else if (subNode.Name.Equals("ColorAreas"))
                                            {
                                                // Child 1 of ColorAreas is read as a number; a value
                                                // above zero is taken as declared scale points.
                                                ITypeNode subSubNode = subNode.GetChild(1);

                                                if (subSubNode != null)
                                                {
                                                    IBasicTypeNode dataNode = subSubNode as IBasicTypeNode;

                                                    if (dataNode != null && Convert.ToInt32(dataNode.Value) > 0)
                                                        bContainsScalePoints = true;
                                                }
                                            }
                                        }
                                    }
                                }

                                // Example: bUseColorAreas false and a child value of 2 give one
                                // warning for the visualization; bUseColorAreas true, or a value
                                // of 0, give none.
                                if (!bIsHorizontal)
                                {
                                    if (bContainsScalePoints)
                                    {
                                        Core.Messages.IMessage msg = new VisualElementRepositoryMessage(Strings.CheckVisuElements_BarMessage, Core.Messages.Severity.Warning, mos.ProjectHandle, mos.ObjectGuid);
                                        APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (bOldMeterProfile && bNewMeterProfile && oldMeterVer >= meterVer && newMeterVer < meterVer)
            {
                System.Diagnostics.Debug.Assert(allVisus != null, "allVisus != null");
                foreach (IMetaObjectStub mos in allVisus)
                {
                    IVisualObject vo = null;
                    IMetaObject elem = null;

                    bool bModify = false;
                    bool bAnyModified = false;

                    if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                    {
                        IProject currentProject = APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle);
                        
                        // visualizations of libraries are not modified
                        if (currentProject == null || currentProject.Library)
                        {
                            // Closed projects and library projects are neither opened nor saved;
                            // continue also skips the SetObject call at the end of the loop body.
                            continue;
                        }
                        // Opened for modification here and handed back at the end of the loop
                        // body, where bAnyModified decides whether it is saved.
                        elem = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                        vo = elem.Object as IVisualObject;
                    }

                    if (vo != null)
                    {
                        for (int i = 0; i < vo.VisualElemList.Count; i++)
                        {
                            IVisualElem ve = vo.VisualElemList[i];
                            
                            if (ve.ElementName.Equals("Bar Display") | ve.ElementName.Equals("BarDisplayImage"))
                            {
                                // correct error when <UseColorAreas> field is false, and declared colors exist
                                bModify = false;
                                // Position of the bUseColorAreas child within m_Colors, or -1 when
                                // the loop stopped at ColorAreas before reaching it.
                                int iColorAreaPos = -1;

                                foreach (ITypeNode node in ve.DescriptionTree.TypeNodes)
                                {
                                    if (node.Name.Equals("m_Colors"))
                                    {
                                        for (int i2 = 0; i2 < node.ChildCount; i2++)
                                        {
                                            ITypeNode subNode = node.GetChild(i2);

                                            if (subNode.Name.Equals("ColorAreas"))
                                            {
                                                ITypeNode subSubNode = subNode.GetChild(1);

                                                if (subSubNode == null)
                                                {
                                                    // colorphase list is empty 
                                                    break;
                                                }
                                                else
                                                {
                                                    IBasicTypeNode dataNode = subSubNode as IBasicTypeNode;

                                                    if (dataNode == null || Convert.ToInt32(dataNode.Value) <= 0)
                                                    {
                                                        // check for the 1st phase if there are existing <phases>
                                                        //  => Don't work on <phases> that don't define an area at all
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        // no additional check on scalepoint declaration neccessary,
                                                        // because everyting gets 'device default' : 'true' (as always)
                                                        bModify = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            else if (subNode.Name.Equals("bUseColorAreas"))
                                            {
                                                iColorAreaPos = i2;
                                            }
                                        }
                                        
                                        // A positive first phase value decides the change. If
                                        // bUseColorAreas was seen before ColorAreas, its recorded
                                        // position is used; otherwise the children are searched
                                        // again. Example: children ordered ColorAreas,
                                        // bUseColorAreas with a value of 3 stop the first loop at
                                        // ColorAreas with the position still -1, so the second
                                        // search finds and sets the flag.
                                        if (bModify)
                                        {
                                            bAnyModified = true;
                                            if (iColorAreaPos != -1)
                                            {
                                                ITypeNode subNode = node.GetChild(iColorAreaPos);
                                                
                                                if (subNode.Name.Equals("bUseColorAreas"))
                                                {
                                                    IBasicTypeNode dataNode = subNode as IBasicTypeNode;
                                                    
                                                    if (dataNode != null)
                                                    {
                                                        dataNode.Value = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                for (int i2 = 0; i2 < node.ChildCount; i2++)
                                                {
                                                    ITypeNode subNode = node.GetChild(i2);

                                                    if (subNode.Name.Equals("bUseColorAreas"))
                                                    {
                                                        IBasicTypeNode dataNode = subNode as IBasicTypeNode;

                                                        if (dataNode == null)
                                                        { 
                                                            break;
                                                        }
                                                        
                                                        dataNode.Value = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // check for meter background image - check only meter elements that can cause runtime visu error
                            if (ve.ElementName.Equals("Meter180") | ve.ElementName.Equals("Meter90") | ve.ElementName.Equals("Meter360") | ve.ElementName.Equals("BarDisplayImage") | ve.ElementName.Equals("Potentiometer360"))
                            {
                                // An element becomes a warning candidate once it has an
                                // m_Background node; the candidate is cleared only if that node
                                // holds an m_BackgroundOwnImage child with exactly two children
                                // whose first child's value equals "<default>". An element without
                                // m_Background never warns.
                                bool bIllegalDRuleCandidate = false;

                                foreach (ITypeNode node in ve.DescriptionTree.TypeNodes)
                                {
                                    // find background description node
                                    if (node.Name.Equals("m_Background"))
                                    {
                                        // build visu and for safety correct failed elements
                                        bIllegalDRuleCandidate = true;

                                        for (int i2 = 0; i2 < node.ChildCount; i2++)
                                        {
                                            ITypeNode subNode = node.GetChild(i2);
                                
                                            // search for the own-background node
                                            if (subNode.Name.Equals("m_BackgroundOwnImage") && subNode.ChildCount == 2)
                                            {
                                                bIllegalDRuleCandidate = false;

                                                // string node is dependent from bool node,
                                                // so proof concerning <not initialized value> first
                                                if ((subNode.GetChild(0) as IBasicTypeNode).Value.Equals("<default>"))
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    bIllegalDRuleCandidate = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // One warning per matching element, so a visualization with three
                                // such meters gets three messages.
                                if (bIllegalDRuleCandidate)
                                {
                                    Core.Messages.IMessage msg = new VisualElementRepositoryMessage(Strings.CheckVisuElements_Meter, Core.Messages.Severity.Warning, mos.ProjectHandle, mos.ObjectGuid);
                                    APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
                                }
                            }
                        }
                    }
                    // The object is handed back here whether or not it was opened; bAnyModified decides
                    // whether it is saved.
                    APEnvironment.ObjectMgr.SetObject(elem, bAnyModified, null);
                }
            }
        }

        /// <summary>
        /// Order matters: every updater first gets both profiles and StartCheckForUpdate for the
        /// primary project, then every visualization of that project is read and offered to each
        /// updater, and finally every updater's EndCheckForUpdate closes the check. A visualization
        /// appears in the result only when at least one updater wants it, and its updaters are kept
        /// sorted by Ordinal ascending, the order in which DoSpecificVisuUpdates applies them.
        /// </summary>
        private Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> CheckVisusToUpdateSpecifically()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                throw new InvalidOperationException("The change of the ActiveProfile is only allowed when there is an open project");
            }

            int project = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> result = new Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>>();

            foreach (IOneTimeProfileSwitchUpdater updater in _oneTimeUpdaters)
            {
                updater.SetProfiles(_oldProfile, _newProfile);
                updater.StartCheckForUpdate(project);
            }

            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(project))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project, guid);
                if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                {
                    IVisualObject vo = (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(project, guid).Object;

                    foreach (IOneTimeProfileSwitchUpdater updater in _oneTimeUpdaters)
                    {
                        if (updater.IsToUpdate(vo))
                        {
                            List<IOneTimeProfileSwitchUpdater> updaters;
                            if (!result.TryGetValue(mos, out updaters))
                            {
                                updaters = new List<IOneTimeProfileSwitchUpdater>();
                                result.Add(mos, updaters);
                            }
                            updaters.Add(updater);
                            // The list is re-sorted after each addition. Example: updaters with
                            // Ordinal 5 and then 2 end up stored as [2, 5].
                            updaters.Sort((lhs, rhs) => lhs.Ordinal - rhs.Ordinal);
                        }
                    }                    
                }
            }

            foreach (IOneTimeProfileSwitchUpdater updater in _oneTimeUpdaters)
            {
                updater.EndCheckForUpdate();
            }

            return result;
        }

        /// <summary>
        /// Decides which library managers the collector opens: pool means the managers without a
        /// parent, app means the managers of applications holding visualizations. Any extension
        /// change, a missing or compatibility old profile, or any library-affecting update sets
        /// both. Otherwise differing library lists always set pool and set app only when either
        /// profile uses device placeholders; equal lists set neither.
        /// </summary>
        private void CheckLibrariesAffected(List<ProfileUpdateInformation> lstUpdates, out bool bPoolLibsAffected, out bool bAppLibsAffected)
        {
            System.Diagnostics.Debug.Assert(_newProfile != null);
            bPoolLibsAffected = false;
            bAppLibsAffected = false;

            // Special handling for extensions
            if (_bUpdateExtensions && !AreExtensionsEqual(_oldExtensions, _newExtensions))
            {
                // extensions have changed
                bPoolLibsAffected = true;
                bAppLibsAffected = true;
            }
            else
            {
                // Simplification: if an updater is registered, then all libraries and all visualizations are updated
                if ((_oldProfile == null) || _oldProfile.CompatibilityProfile || ContainsLibraryUpdates(lstUpdates))
                {
                    bPoolLibsAffected = true;
                    bAppLibsAffected = true;
                }
                else
                {
                    if (!_oldProfile.ProfileInfo.Libraries.IsEqual(_newProfile.ProfileInfo.Libraries))
                    {
                        bPoolLibsAffected = true;
                        // Example: library lists differ and neither profile uses device
                        // placeholders, so only the pool manager is touched.
                        bAppLibsAffected = _oldProfile.ProfileInfo.DevicePlaceholdersUsed || _newProfile.ProfileInfo.DevicePlaceholdersUsed;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when both arrays exist, have the same length and every entry of the
        /// new array is removed by a matching old entry compared with VisualizationProfile.IsEqual;
        /// entries that are not VisualizationProfile never match. Example: old [A, B] and new [B,
        /// A] give true; old [A, A] and new [A, B] leave B and give false. A null array on either
        /// side counts as different.
        /// </summary>
        private static bool AreExtensionsEqual(IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions)
        {
            if ((oldExtensions == null) || (newExtensions == null))
            {
                return false;
            }
            if (oldExtensions.Length != newExtensions.Length)
            {
                return false;
            }

            // size is equal. check each extension if the other list contains it
            List<IVisualizationProfile> oldExt = new List<IVisualizationProfile>(newExtensions);
            foreach (IVisualizationProfile old in oldExtensions)
            {
                VisualizationProfile oldVP = old as VisualizationProfile;
                foreach (IVisualizationProfile @new in newExtensions)
                {
                    VisualizationProfile newVP = @new as VisualizationProfile;
                    if (oldVP != null && newVP != null && oldVP.IsEqual(newVP))
                    {
                        oldExt.Remove(@new);
                        break;
                    }
                }
            }
            return oldExt.Count == 0;
        }

        /// <summary>
        /// Returns true on the first update that affects libraries; an empty list gives false.
        /// </summary>
        private bool ContainsLibraryUpdates(List<ProfileUpdateInformation> lstUpdates)
        {
            foreach (ProfileUpdateInformation pui in lstUpdates)
            {
                if (pui.AffectsLibraries)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works in two passes over the same filtered query, which is evaluated anew in each pass:
        /// first the language model of every selected object is removed, then each object is read,
        /// its visualization elements are refreshed and its language model is put again. Objects of
        /// projects that are no longer open are left out. A failure on one object is posted as an
        /// error with the exception message, and the loop continues with the next object.
        /// </summary>
        private static void UpdateVisualizationLanguageModelAndElementVersions(int nProjectHandle, IEnumerable<IMetaObjectStub> objsToUpdateLanguageModel, ICollection<IVisualObject> alreadyTouchedVisus, IProgressCallback progress, Version profileVersion)
        {
            IEnumerable<IMetaObjectStub> mosToUpdate = objsToUpdateLanguageModel.Where(mos => IsObjectToUpdateLanguageModel(nProjectHandle, mos, alreadyTouchedVisus) && APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle) != null);
            foreach (IMetaObjectStub mos in mosToUpdate)
            {   // erase everything to update
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(mos.ProjectHandle, mos.ObjectGuid);
            }
            foreach (IMetaObjectStub mos in mosToUpdate)
            {
                progress.TaskProgress(mos.Name);
                try
                {   // get everything needed for language model
                    // The cast is direct, so an object that is no language-model provider ends in
                    // the catch block and is reported like any other failure.
                    ILanguageModelProvider lmp = (ILanguageModelProvider)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
                    IVisualObject vo = lmp as IVisualObject;
                    if (vo != null)
                    {   // if visu also update description trees
                        UpdateDescriptionTreesAndElementVersions(vo, profileVersion);
                    }
                    // and update language model
                    APEnvironment.LanguageModelMgr.PutLanguageModel(lmp, false);
                }
                catch (Exception ex)
                {
                    Core.Messages.IMessage msg = new VisualElementRepositoryMessage(string.Format(Strings.ProblemDuringPutLanguageModel, ex.Message), Core.Messages.Severity.Error, mos.ProjectHandle, mos.ObjectGuid);
                    APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
                }
            }
        }

        /// <summary>
        /// Flattens the element list once, raises element versions first when a profile version is
        /// given, then refreshes each element's style in memory; profileVersion is only non-null
        /// when Execute found an environment element version update.
        /// </summary>
        private static void UpdateDescriptionTreesAndElementVersions(IVisualObject vo, Version profileVersion)
        {
            System.Diagnostics.Debug.Assert(vo != null);
            IFlatVisualElementList fvel = APEnvironment.CreateFlatVisualElementWrapper();
            fvel.Initialize(vo.VisualElemList);
            if (profileVersion != null)
            {
                UpdateElementVersions(fvel, profileVersion);
            }
            UpdateDescriptionTreesInMemory(fvel);
        }

        private static void UpdateElementVersions(IFlatVisualElementList fvel, Version profileVersion)
        {
            System.Diagnostics.Debug.Assert(fvel != null);
            // Elements that do not implement IVisualElem21 are skipped by OfType and keep their
            // version.
            foreach (IVisualElem21 ve21 in fvel.OfType<IVisualElem21>())
            {
                ve21.UpdateElementVersion(profileVersion);
            }
        }

        private static void UpdateDescriptionTreesInMemory(IFlatVisualElementList fvel)
        {
            System.Diagnostics.Debug.Assert(fvel != null);
            foreach (IVisualElem ve in fvel)
            {
                // intentionally not complete update (with connector update, which might actually actulize description tree!) but only to memory update
                ve.Update(VisualUpdateFlags.Style);
            }
        }

        /// <summary>
        /// Objects of other projects always qualify; in the given project an object qualifies
        /// unless it matches a touched visualization by project handle and object guid. Example: a
        /// primary-project visualization updated by UpdateVisualizations returns false, while a
        /// visual manager of the same project returns true.
        /// </summary>
        private static bool IsObjectToUpdateLanguageModel(int nProjectHandle, IMetaObjectStub mos, ICollection<IVisualObject> alreadyTouchedVisus)
        {
            System.Diagnostics.Debug.Assert(mos != null);
            System.Diagnostics.Debug.Assert(alreadyTouchedVisus != null);
            if (mos.ProjectHandle != nProjectHandle)
            {
                return true;
            }
            foreach (IVisualObject vo in alreadyTouchedVisus)
            {
                if ((vo.MetaObject.ProjectHandle == mos.ProjectHandle) && (vo.MetaObject.ObjectGuid == mos.ObjectGuid))
                {
                    return false;
                }
            }
            return true;
        }

        private static List<ProfileUpdateInformation> CollectNecessaryUpdates(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            System.Diagnostics.Debug.Assert(newProfile != null);
            List<ProfileUpdateInformation> lstUpdates = new List<ProfileUpdateInformation>();

            // up ?
            System.Diagnostics.Debug.Assert(newProfile.ProfileInfo.UpdateInformation != null);
            foreach (ProfileSwitchChangeDescriptionBase changeDescr in newProfile.ProfileInfo.UpdateInformation.NecessaryUpdates)
            {
                Version newVersion = FindLibraryVersion(newProfile.ProfileInfo.Libraries, changeDescr.LibraryTitle, changeDescr.LibraryCompany);
                System.Diagnostics.Debug.Assert(newVersion != null);
                Version oldVersion = null;
                if (oldProfile != null)
                {
                    oldVersion = FindLibraryVersion(oldProfile.ProfileInfo.Libraries, changeDescr.LibraryTitle, changeDescr.LibraryCompany);
                }
                if (newVersion >= changeDescr.ChangeVersion)
                {
                    if (oldVersion == null || oldVersion < changeDescr.ChangeVersion)
                    {   // new profile contains a change not yet contained in old profile
                        lstUpdates.Add(new ProfileUpdateInformation(newProfile.ProfileInfo.UpdateInformation, changeDescr, true));
                    }
                }
            }

            // down ?
            if (oldProfile != null)
            {
                System.Diagnostics.Debug.Assert(oldProfile.ProfileInfo.UpdateInformation != null);
                // The downward pass needs the old profile's update information; without it no
                // downward change is collected.
                if (oldProfile.ProfileInfo.UpdateInformation != null)
                {
                    foreach (ProfileSwitchChangeDescriptionBase changeDescr in oldProfile.ProfileInfo.UpdateInformation.NecessaryUpdates)
                    {
                        Version oldVersion = FindLibraryVersion(oldProfile.ProfileInfo.Libraries, changeDescr.LibraryTitle, changeDescr.LibraryCompany);
                        System.Diagnostics.Debug.Assert(oldVersion != null);
                        Version newVersion = FindLibraryVersion(newProfile.ProfileInfo.Libraries, changeDescr.LibraryTitle, changeDescr.LibraryCompany);
                        if (oldVersion >= changeDescr.ChangeVersion)
                        {
                            if (newVersion == null || newVersion < changeDescr.ChangeVersion)
                            {   // old profile contains a change not yet contained in new profile
                                lstUpdates.Add(new ProfileUpdateInformation(oldProfile.ProfileInfo.UpdateInformation, changeDescr, false));
                            }							
                        }
                    }
                }
            }

            return lstUpdates;
        }

        /// <summary>
        /// Returns the version of the first library whose company and title match, ignoring case,
        /// or null when the list has none.
        /// </summary>
        private static Version FindLibraryVersion(LibrariesInformation libsInfo, string stTitle, string stCompany)
        {
            foreach (IVisualizationLibrary lib in libsInfo._Libraries)
            {
                if (lib.Company.Equals(stCompany, StringComparison.OrdinalIgnoreCase)
                    && lib.Title.Equals(stTitle, StringComparison.OrdinalIgnoreCase))
                {
                    return lib.Version;
                }
            }
            return null;
        }

        /// <summary>
        /// For each visualization: profile updates that do not affect libraries run in collection
        /// order, then its one-time updaters in Ordinal order, then the new profile's compatibility
        /// id is stored when the object supports IVisualObject2. Finally its language model is
        /// dropped and each element of the flattened list gets a style update.
        /// </summary>
        private void UpdateVisualizations (ICollection<IVisualObject> visus, Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> dictSpecificUpdates, List<ProfileUpdateInformation> lstUpdates, ProfileSwitchUpdateInformation newUpdateInfo, IProgressCallback progress)
        {
            System.Diagnostics.Debug.Assert(visus != null);
            System.Diagnostics.Debug.Assert(lstUpdates != null);
            System.Diagnostics.Debug.Assert(newUpdateInfo != null);

            foreach (IVisualObject vo in visus)
            {
                if (vo.MetaObject != null)
                {
                    System.Diagnostics.Debug.Assert(vo.MetaObject.IsToModify);
                }
				if (progress != null && vo.MetaObject != null)
				{
					progress.TaskProgress(vo.MetaObject.Name);
				}

                foreach (ProfileUpdateInformation pui in lstUpdates)
                {
                    if (!pui.AffectsLibraries)
                    {
                        pui.Execute(vo);
                    }
                }

                DoSpecificVisuUpdates(vo, dictSpecificUpdates);

                IVisualObject2 vo2 = vo as IVisualObject2;
                if (vo2 != null)
                {
                    // This id is what CheckAndReportLibrariesToUpdateManually compares the
                    // visualizations of other projects against.
                    vo2.ProfileCompatibilityId = newUpdateInfo.CalculateId();
                }

                if (vo.MetaObject != null)
                {
                    // Skipped when the object has no meta object, as there is no handle and guid
                    // to address the language model by.
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid);
                }

                // remove extra update information from elemtype, elem and elemIdmgr
                IFlatVisualElementList fvel = APEnvironment.CreateFlatVisualElementWrapper();
                fvel.Initialize(vo.VisualElemList);
                foreach (IVisualElem ve in fvel)
                {
                    ve.Update(VisualUpdateFlags.Style);
                }
            }
        }

        /// <summary>
        /// Runs the updaters of every entry whose key matches the visualization by object guid and
        /// project handle; a visualization without a meta object gets none.
        /// </summary>
        private void DoSpecificVisuUpdates(IVisualObject visualObject, Dictionary<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> dictSpecificUpdates)
        {
            System.Diagnostics.Debug.Assert(visualObject != null, "visualObject != null");
            System.Diagnostics.Debug.Assert(dictSpecificUpdates != null, "dictSpecificUpdates");
            if (visualObject.MetaObject != null)
            {
                foreach (KeyValuePair<IMetaObjectStub, List<IOneTimeProfileSwitchUpdater>> pair in dictSpecificUpdates)
                {
                    if (pair.Key.ObjectGuid == visualObject.MetaObject.ObjectGuid
                        && pair.Key.ProjectHandle == visualObject.MetaObject.ProjectHandle)
                    {
                        DoSpecificVisuUpdates(visualObject, pair.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the given updaters in list order, which CheckVisusToUpdateSpecifically already
        /// sorted by Ordinal; it throws without a primary project even for an empty list.
        /// </summary>
        private void DoSpecificVisuUpdates(IVisualObject visualObject, List<IOneTimeProfileSwitchUpdater> updates)
        {
            System.Diagnostics.Debug.Assert(visualObject != null, "visualObject != null");
            System.Diagnostics.Debug.Assert(updates != null, "updates");

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                throw new InvalidOperationException("The change of the ActiveProfile is only allowed when there is an open project");
            }

            foreach (IOneTimeProfileSwitchUpdater updater in updates)
            {
                updater.Update(visualObject);
            }
        }

        /// <summary>
        /// Extension variant, where the active profile's own libraries stay. Items of interesting
        /// managers that come from an insertable old extension library not in the active profile
        /// are removed, matched by placeholder name or managed display name ignoring case. Then
        /// each new extension's insertable libraries not in the active profile are added as
        /// placeholders and their ids merged per manager without duplicates. Last, every
        /// library-affecting profile update runs on every manager.
        /// </summary>
        private static void UpdateLibraryManagers(ICollection<ILibManObject> libmans, VisualizationProfile activeProfile, IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions, List<ProfileUpdateInformation> lstUpdates, Dictionary<Tuple<int, Guid>, List<long>> libManItems)
        {
            System.Diagnostics.Debug.Assert(libmans != null);
            System.Diagnostics.Debug.Assert(activeProfile != null);
            // newExtensions is iterated below and must not be null; oldExtensions may be null,
            // which skips the removal pass.
            System.Diagnostics.Debug.Assert(newExtensions != null);
            // remove all libraries of all affected library managers
            ICollection<SingleLibraryInformation> slisToCheck = activeProfile.ProfileInfo.Libraries._Libraries;
            if (oldExtensions != null)
            {
                foreach (VisualizationExtension ve in oldExtensions)
                {
                    foreach (ILibManObject lmo in libmans)
                    {
                        if (InterestingLibman(ve.ProfileInfo, lmo))
                        {
                            foreach (ILibManItem lmi in lmo.GetAllLibraries(false))
                            {
                                // only remove when library is not contained in active profile
                                foreach (SingleLibraryInformation sli in ve.ProfileInfo.Libraries._Libraries)
                                {
                                    if (!slisToCheck.Contains(sli) && LibraryUtils.LibraryToInsert(sli))
                                    {
                                        // check, if libitem was declared by this library
                                        IPlaceholderLibManItem phlmi = lmi as IPlaceholderLibManItem;
                                        IManagedLibManItem man_lmi = lmi as IManagedLibManItem;
                                        if ((phlmi != null && phlmi.PlaceholderName.Equals(sli.PlaceholderName, StringComparison.OrdinalIgnoreCase)) ||
                                            (man_lmi != null && man_lmi.Name.Equals(sli.DisplayName, StringComparison.OrdinalIgnoreCase)))
                                        {
                                            lmo.Remove(lmi);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // add all libraries to all affected library managers
            foreach (VisualizationExtension ve in newExtensions)
            {
                ICollection<SingleLibraryInformation> libsToInsert = GetLibrariesFromNewProfileToAdd(ve.ProfileInfo.Libraries);
                foreach (ILibManObject lmo in libmans)
                {
                    if (InterestingLibman(ve.ProfileInfo, lmo))
                    {
                        List<long> addedLibrarys = new List<long>();
                        foreach (SingleLibraryInformation sli in libsToInsert)
                        {
                            if (!slisToCheck.Contains(sli))
                            {
                                long idItem = 0;
                                LibraryUtils.AddLibraryAsPlaceholder(lmo, sli, false, out idItem);
                                addedLibrarys.Add(idItem);
                            }
                        }

                        Tuple<int, Guid> key = new Tuple<int, Guid>(lmo.MetaObject.ProjectHandle, lmo.MetaObject.ObjectGuid);

                        // The dictionary may already hold this manager from an earlier extension,
                        // so ids are merged instead of replaced.
                        if (libManItems.ContainsKey(key))
                        {
                            List<long> currentLibs = libManItems[key];

                            foreach (long idItem in addedLibrarys)
                            {
                                if (!currentLibs.Contains(idItem))
                                {
                                    libManItems[key].Add(idItem);
                                }
                            }
                        }
                        else
                        {
                            libManItems[key] = addedLibrarys;
                        }
                    }
                }
            }
            // Library-affecting updates run on every collected manager, not only on the
            // interesting ones.
            foreach (ILibManObject lmo in libmans)
            {
                foreach (ProfileUpdateInformation pui in lstUpdates)
                {
                    if (pui.AffectsLibraries)
                    {
                        pui.Execute(lmo);
                    }
                }
            }
        }

        /// <summary>
        /// Profile variant. With old profile information, items of interesting managers that come
        /// from any insertable old library are removed. Every insertable library of the new profile
        /// is then added as a placeholder to each interesting manager and its id recorded. When the
        /// old profile was missing, legacy or a compatibility profile, managed items present before
        /// the adding are also cleaned up. Last, every library-affecting update runs on every
        /// manager.
        /// </summary>
        private static void UpdateLibraryManagers(ICollection<ILibManObject> libmans, VisualizationProfile oldProfile,
            ProfileInformation profileInfoOld, ProfileInformation profileInfoNew, List<ProfileUpdateInformation> lstUpdates, Dictionary<Tuple<int, Guid>, List<long>> libManItems)
        {
            System.Diagnostics.Debug.Assert(libmans != null);
            System.Diagnostics.Debug.Assert(profileInfoNew != null);

            if (profileInfoOld != null)
            {
                // remove all libraries of all affected library managers
                foreach (ILibManObject lmo in libmans)
                {
                    if (InterestingLibman(profileInfoOld, lmo))
                    {
                        foreach (ILibManItem lmi in lmo.GetAllLibraries(false))
                        {
                            foreach (SingleLibraryInformation sli in profileInfoOld.Libraries._Libraries)
                            {
                                if (LibraryUtils.LibraryToInsert(sli))
                                {
                                    // check, if libitem was declared by this library
                                    IPlaceholderLibManItem phlmi = lmi as IPlaceholderLibManItem;
                                    IManagedLibManItem man_lmi = lmi as IManagedLibManItem;
                                    if ((phlmi != null && phlmi.PlaceholderName.Equals(sli.PlaceholderName, StringComparison.OrdinalIgnoreCase)) ||
                                        (man_lmi != null && man_lmi.Name.Equals(sli.DisplayName, StringComparison.OrdinalIgnoreCase)))
                                    {
                                        lmo.Remove(lmi);
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // add all libraries to all affected library managers
            ICollection<SingleLibraryInformation> libsToInsert = GetLibrariesFromNewProfileToAdd(profileInfoNew.Libraries);
            // True when there is no old profile information, or the old profile is a LegacyProfile
            // or marked as compatibility profile; only then are the managed items present before
            // the adding pass examined.
            bool bOldIsCompatibilityProfile = (profileInfoOld == null || oldProfile != null && (oldProfile is LegacyProfile || oldProfile.CompatibilityProfile));
            foreach (ILibManObject lmo in libmans)
            {
                if (InterestingLibman(profileInfoNew, lmo))
                {
                    // Taken before adding, so the items examined below are the ones this manager
                    // held before it got the new placeholders.
                    ILibManItem[] oldLmis = lmo.GetAllLibraries(false);

                    List<long> addedLibrarys = new List<long>();
                    foreach (SingleLibraryInformation sli in libsToInsert)
                    {
                        long idItem = 0;
                        bool bAlreadyExistedInOtherVersion = LibraryUtils.AddLibraryAsPlaceholder(lmo, sli, false, out idItem);
                        addedLibrarys.Add(idItem);

                        if(bOldIsCompatibilityProfile)
                        {
                            foreach (ILibManItem lmi in oldLmis)
                            {
                                string stTitle, stVersion, stCompany;
                                // Only managed items whose display name parses into title, version
                                // and company are examined.
                                if (lmi is IManagedLibManItem && ((ILibraryLoader3)APEnvironment.LibraryLoader).ParseDisplayName(lmi.Name, out stTitle, out stVersion, out stCompany))
                                {
                                    //we know our lmi can be parsed to version and company (managed) -> check if it is the one for our new library.
                                    if (stTitle.Equals(sli.Title, StringComparison.OrdinalIgnoreCase) && stCompany.Equals(sli.Company, StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (bAlreadyExistedInOtherVersion || stVersion != sli.Version.ToString())
                                        {
                                            lmo.Remove(lmi);
                                            continue;
                                        }
                                    }

                                    // all VisuDialogs lmis that imply an old version are updated.
                                    if(stTitle == "VisuDialogs" && SafeVersionBelow33(stVersion))
                                    {
                                        //our lmi is too old. Remove as it will be cleared later on anyways. We use Managed here to force Version resolving based on the correct library file.
                                        lmo.Remove(lmi);

                                        // Fallback name used when the resolver throws; otherwise
                                        // the resolved display name replaces it.
                                        string stNewName = "VisuDialogs, * (System)";
                                        try
                                        {
                                            //try to resolve proper VisuDialogs guid to grab actual latest version
                                            stNewName = APEnvironment.LibraryResolver.GetLibraryDisplayName("PELTELOR.ElreVia.VisualObject.VisuDialogs");
                                        }
                                        catch
                                        {
                                        }

                                        LibraryUtils.AddManagedLibrary(lmo, stNewName, false);
                                    }
                                }
                            }
                        }
                    }
                    // One entry per interesting manager, holding the ids of all placeholders added
                    // to it.
                    libManItems.Add(new Tuple<int, Guid>(lmo.MetaObject.ProjectHandle, lmo.MetaObject.ObjectGuid), addedLibrarys);
                }
            }

            foreach (ILibManObject lmo in libmans)
            {
                foreach (ProfileUpdateInformation pui in lstUpdates)
                {
                    if (pui.AffectsLibraries)
                    {
                        pui.Execute(lmo);
                    }
                }
            }
        }

        private static bool SafeVersionBelow33(string stVersion)
        {
            try
            {
                if(stVersion.Contains("*"))
                {
                    return true;
                }
                return new Version(stVersion) < new Version(3, 3, 0, 0);
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// With device placeholders every library manager is affected; otherwise only managers
        /// without a parent object, the pool managers, qualify.
        /// </summary>
        private static bool InterestingLibman(ProfileInformation profileInfo, ILibManObject lmo)
        {
            System.Diagnostics.Debug.Assert(profileInfo != null);
            System.Diagnostics.Debug.Assert(lmo != null);
            return profileInfo.DevicePlaceholdersUsed ? true : lmo.MetaObject.ParentObjectGuid == Guid.Empty;
        }

        #endregion

        #region private
        /// <summary>
        /// Binds one change description to the update information it came from and to its
        /// direction, so that it can run later on library managers or on visualizations.
        /// </summary>
        private class ProfileUpdateInformation
        {
            public ProfileUpdateInformation(ProfileSwitchUpdateInformation updateInfo, ProfileSwitchChangeDescriptionBase singleUpdate, bool bToNewer)
            {
                System.Diagnostics.Debug.Assert(updateInfo != null);
                System.Diagnostics.Debug.Assert(singleUpdate != null);

                _updateInfo = updateInfo;
                _singleUpdate = singleUpdate;
                _bToNewer = bToNewer;
                // Copied once so callers can split updates between library managers and
                // visualizations through the property.
                _bAffectsLibraries = _singleUpdate.AffectsLibraries;
            }

            public bool AffectsLibraries
            {
                get { return _bAffectsLibraries; }
            }

            public void Execute(IObject obj)
            {
                System.Diagnostics.Debug.Assert(obj != null);
                // The direction flag is true for changes found in the new profile and false for
                // changes found only in the old one.
                _singleUpdate.Execute(_updateInfo, obj, _bToNewer );
            }

            private ProfileSwitchUpdateInformation _updateInfo;
            private ProfileSwitchChangeDescriptionBase _singleUpdate;
            private bool _bToNewer;
            private bool _bAffectsLibraries;
        }

        /// <summary>
        /// Holds every object opened for modification during the switch (library managers,
        /// visualizations and other flagged objects), which SaveAll or UndoChanges hands back
        /// together, plus read-only stub lists for the language-model step.
        /// </summary>
        private class ObjectsToChangeCollector
        {
            public ObjectsToChangeCollector(int nProjectHandle, bool bPoolLibrariesAffected, bool bAppLibrariesAffected, 
                bool bVisusAffected, ICollection<IMetaObjectStub> lstVisusToUpdateSpecifically, ICollection<IMetaObjectStub> otherObjectsToUpdate)
            {
                // The handle must not be negative, and both key collections must not be null; they
                // are only read, never changed.
                System.Diagnostics.Debug.Assert((nProjectHandle >= 0));
                System.Diagnostics.Debug.Assert(lstVisusToUpdateSpecifically != null, "lstVisusToUpdateSpecifically != null");
                System.Diagnostics.Debug.Assert(otherObjectsToUpdate != null, "otherObjectsToUpdate != null");


                _iProjectToWorkOn = nProjectHandle;
                _bPoolLibrariesAffected = bPoolLibrariesAffected;
                _bAppLibrariesAffected = bAppLibrariesAffected;
                _bVisusAffected = bVisusAffected;
                _lstVisusToUpdateSpecifically = lstVisusToUpdateSpecifically;
                _objectsUpdateSpecifically = otherObjectsToUpdate;
            }

            /// <summary>
            /// Modifiable objects are opened first, then the read-only stubs for the language model
            /// are gathered; Execute calls this once before any change.
            /// </summary>
            public void Collect()
            {
                CollectModifiableObjects();
                CollectObjectsForLanguageModelUpdate();
            }

            /// <summary>
            /// The pool manager uses Guid.Empty as parent, app managers use the application's guid.
            /// LibraryUtils.AssureLibraryManager returns the manager's guid in createdGuid, and the
            /// manager is opened for modification only when no manager with that guid is in the
            /// list yet, so a manager collected earlier is not opened twice.
            /// </summary>
            public void CreateNecessaryLibraryManagers()
            {
                List<Guid> appsToModify = new List<Guid>();
                if (_bPoolLibrariesAffected)
                {
                    appsToModify.Add(Guid.Empty);
                }
                if (_bAppLibrariesAffected)
                {
                    foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(_iProjectToWorkOn))
                    {
                        IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectToWorkOn, guid);
                        if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mosApp.ObjectType) && IsVisuApplication(mosApp.ProjectHandle, mosApp.ObjectGuid))
                        {
                            appsToModify.Add(mosApp.ObjectGuid);
                        }
                    }
                }
                foreach (Guid guidApp in appsToModify)
                {
                    Guid createdGuid;
                    LibraryUtils.AssureLibraryManager(_iProjectToWorkOn, guidApp, out createdGuid);
                    bool bIsContained = false;
                    foreach (ILibManObject lmo in _lstLibMans)
                    {
                        if (createdGuid == lmo.MetaObject.ObjectGuid)
                        {   // object already in list !
                            bIsContained = true;
                        }
                    }
                    if (!bIsContained)
                    {
                        _lstLibMans.Add((ILibManObject)APEnvironment.ObjectMgr.GetObjectToModify(_iProjectToWorkOn, createdGuid).Object);
                    }
                }
            }

            public void SaveAll()
            {
                // Saving and undoing differ only in the flag given to SetObject for each held
                // object.
                ReturnObjects(true);
            }

            public void UndoChanges()
            {
                ReturnObjects(false);
            }

            public ICollection<ILibManObject> LibraryManagers
            {
                get
                {
                    return _lstLibMans;
                }
            }

            public ICollection<IVisualObject> VisualObjectsToUpdate
            {
                get
                {
                    // Filled by CollectModifiableObjects with visualizations of the worked project
                    // opened for modification.
                    return _lstVisusToUpdate;
                }
            }

            public ICollection<IObject> OtherObjectsToUpdate
            {
                get
                {
                    return _lstObjectsToUpdate;
                }
            }

            public ICollection<IMetaObjectStub> AllVisualObjects
            {
                get
                {
                    // Stubs of visual objects from every loaded project that provides a language
                    // model or is a compiled library, not only the worked project; none of them is
                    // opened for modification here.
                    return _lstAllVisus;
                }
            }

            public ICollection<IMetaObjectStub> AdditionalObjectsToPutLanguageModel
            {
                get
                {
                    // Stubs of objects of the worked project whose type is one of the contracts in
                    // IsObjectTypeToUpdateLanguageModel.
                    return _additionalPutLMObjects;
                }
            }

            #region private functions

            /// <summary>
            /// Walks every loaded project with the ProvidesLanguageModel or CompiledLibrary
            /// attribute and records the stubs of its visual objects.
            /// </summary>
            private void CollectVisualObjectsForLanguageModelUpdate()
            {
                foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
                {
                    if (proj.HasAttribute(ProjectAttributes.ProvidesLanguageModel) || proj.HasAttribute(ProjectAttributes.CompiledLibrary))
                    {
                        foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(proj.Handle))
                        {
                            AddMetaObjectStubOfType<IVisualObject>(APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, guid), _lstAllVisus);
                        }
                    }
                }
            }

            /// <summary>
            /// Returns true when the type is assignable to one of the listed contracts; a null
            /// entry is skipped by the check below.
            /// </summary>
            private bool IsObjectTypeToUpdateLanguageModel(Type t)
            {
                foreach (Type type in new Type[]
                    {
                        typeof(IVisualManagerObject),
                        typeof(UnitConversionObject.IUnitConversionObject),
                        typeof(AlarmConfigurationObjects.IAlarmConfigurationObject),
                        typeof(AlarmConfigurationObjects.IAlarmGroupObject),
                        typeof(AlarmConfigurationObjects.IAlarmClassObject),
                        typeof(AlarmConfigurationObjects.RemoteAlarms.IRemoteAlarmsObject),
                        // The trend recording contracts are in the trend recording objects' assembly, which
                        // references this one: looked up by name (null where no loaded assembly declares one).
                        Type.GetType("PELTELOR.ElreVia.RuntimeStorage.ITrendRecordingObject2, PELTELOR.ElreVia.TrendRecordingObjects"),
                        Type.GetType("PELTELOR.ElreVia.RuntimeStorage.ITrendRecordingManagerObject, PELTELOR.ElreVia.TrendRecordingObjects"),
                        Type.GetType("PELTELOR.ElreVia.RuntimeStorage.IRuntimeStorage, PELTELOR.ElreVia.TrendRecordingObjects")
                        })
                {
                    if (type != null && type.IsAssignableFrom(t))
                    {
                        return true;
                    }
                }
                return false;
            }

            private void CollectOtherObjectsForLanguageModelUpdate()
            {
                foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(_iProjectToWorkOn))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectToWorkOn, guid);
                    if (IsObjectTypeToUpdateLanguageModel(mos.ObjectType))
                    {
                        _additionalPutLMObjects.Add(mos);
                    }
                }
            }

            private void CollectObjectsForLanguageModelUpdate()
            {
                CollectVisualObjectsForLanguageModelUpdate();
                CollectOtherObjectsForLanguageModelUpdate();
            }

            /// <summary>
            /// An application counts as a visualization application when at least one direct child
            /// is a visual object; deeper descendants are not checked.
            /// </summary>
            private bool IsVisuApplication(int nProjectHandle, Guid gdApp)
            {
                foreach (Guid guid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApp).SubObjectGuids)
                {
                    IMetaObjectStub mosVis = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                    if (typeof(IVisualObject).IsAssignableFrom(mosVis.ObjectType))
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// A manager without a parent is the pool manager and always qualifies; an
            /// application's manager qualifies only when its parent application has a visualization
            /// child.
            /// </summary>
            private bool IsLibManInVisuApplicationOrInPool(IMetaObjectStub mosLibMan)
            {
                if (mosLibMan.ParentObjectGuid == Guid.Empty)
                {   // in library manager
                    return true;
                }
                // in application libman
                return IsVisuApplication(mosLibMan.ProjectHandle, mosLibMan.ParentObjectGuid);
            }

            /// <summary>
            /// Classifies every object of the worked project in one pass; in a visual element
            /// library project no library manager is collected. A library manager is collected when
            /// its area is affected (parent set for app, no parent for pool) and it sits in the
            /// pool or a visualization application. Everything else falls to the second branch,
            /// where visualizations are collected when visualizations are affected in general or
            /// this one is flagged, and any other flagged object is collected as IObject.
            /// </summary>
            private void CollectModifiableObjects()
            {
                List<IMetaObjectStub> lstLibMans = new List<IMetaObjectStub>();
                List<IMetaObjectStub> lstVisus = new List<IMetaObjectStub>();
                List<IMetaObjectStub> lstOtherObjects = new List<IMetaObjectStub>();

                bool bIsLibrary = Utilities.IsVisualElementLibrary(_iProjectToWorkOn);

                foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(_iProjectToWorkOn))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectToWorkOn, guid);

                    // special handling for device libraries (with visualizations, but without libman): no library manager is collected
                    if (!bIsLibrary &&
                        ((_bAppLibrariesAffected && mos.ParentObjectGuid != Guid.Empty) || 
                        (_bPoolLibrariesAffected && mos.ParentObjectGuid == Guid.Empty)) &&
                        AddMetaObjectStubOfType<ILibManObject>(mos, lstLibMans, IsLibManInVisuApplicationOrInPool))
                    {
                    }
                    else if (!_bVisusAffected && !IsVisuToUpdateSpecifically(mos) || !AddMetaObjectStubOfType<IVisualObject>(mos, lstVisus))
                    {
                        // Reached when visualizations are neither affected nor flagged, or when
                        // the object is no visualization; && binds before ||, so a qualifying
                        // visualization is added by the call in the condition and never gets here.
                        // Example: with _bVisusAffected false, a visual manager flagged for a
                        // style task ends up in lstOtherObjects.
                        if (IsToUpdateSpecifically(mos))
                        {
                            AddMetaObjectStubOfType<IObject>(mos, lstOtherObjects);
                        }
                    }
                }
                // Objects are opened only after classification; if opening any of them throws,
                // everything opened so far is handed back unsaved before rethrowing.
                try
                {
                    AddModifiableObjects<ILibManObject>(lstLibMans, _lstLibMans);
                    AddModifiableObjects<IVisualObject>(lstVisus, _lstVisusToUpdate);
                    AddModifiableObjects<IObject>(lstOtherObjects, _lstObjectsToUpdate);
                }
                catch
                {
                    this.ReturnObjects(false);
                    throw;
                }
            }

            private bool IsToUpdateSpecifically(IMetaObjectStub mos)
            {
                // Returns true when the stub is one of the keys, compared with ==; an empty key
                // collection gives false.
                foreach (IMetaObjectStub mosKey in _objectsUpdateSpecifically)
                {
                    if (mosKey == mos)
                    {
                        return true;
                    }
                }
                return false;
            }

            private bool IsVisuToUpdateSpecifically(IMetaObjectStub mos)
            {
                // Only visual objects are matched, by object guid and project handle against the
                // keys from CheckVisusToUpdateSpecifically.
                if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                {
                    // special handling for visualization, that must be updated explicitly as well even if
                    // the library manager is not affected
                    foreach (IMetaObjectStub mosKey in _lstVisusToUpdateSpecifically)
                    {
                        if ((mosKey.ObjectGuid == mos.ObjectGuid)
                            && (mosKey.ProjectHandle == mos.ProjectHandle))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <param name="mos"></param>
            /// <param name="lst"></param>
            /// <param name="optAdditionalCondition">Optional additional condition to test, may be null.</param>
            private bool AddMetaObjectStubOfType<T>(IMetaObjectStub mos, List<IMetaObjectStub> lst, Predicate<IMetaObjectStub> optAdditionalCondition)
            {
                System.Diagnostics.Debug.Assert(mos != null);
                System.Diagnostics.Debug.Assert(lst != null);
                // Adds the stub and returns true only when its object type is assignable to T and
                // the optional predicate, if given, accepts it; otherwise the list stays
                // unchanged.
                if (typeof(T).IsAssignableFrom(mos.ObjectType))
                {
                    if (optAdditionalCondition == null || optAdditionalCondition(mos))
                    {
                        lst.Add(mos);
                        return true;
                    }
                }
                return false;
            }

            /// <param name="mos"></param>
            /// <param name="lst"></param>
            private bool AddMetaObjectStubOfType<T>(IMetaObjectStub mos, List<IMetaObjectStub> lst)
            {
                return AddMetaObjectStubOfType<T>(mos, lst, null);
            }

            private void AddModifiableObjects<T>(List<IMetaObjectStub> lstObjects, List<T> lstDest) where T : IObject
            {
                foreach (IMetaObjectStub mos in lstObjects)
                {
                    // Objects are opened and appended in stub order, so when one fails, the
                    // earlier ones are already in the destination list and ReturnObjects can hand
                    // them back.
                    IMetaObject pobj = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                    lstDest.Add((T)pobj.Object);                    
                }
            }

            private void ReturnObjects(bool bSave)
            {
                // Hands every held object back through SetObject with the save flag: library
                // managers first, then visualizations, then other objects.
                List<IObject> lstObjects = new List<IObject>();
                foreach (ILibManObject lmo in _lstLibMans)
                {
                    lstObjects.Add(lmo);
                }
                foreach (IVisualObject vo in _lstVisusToUpdate)
                {
                    lstObjects.Add(vo);
                }
                foreach (IObject obj in _lstObjectsToUpdate)
                {
                    lstObjects.Add(obj);
                }

                foreach (IObject obj in lstObjects)
                {
                    APEnvironment.ObjectMgr.SetObject(obj.MetaObject, bSave, null);
                }
            }


            #endregion

            private int _iProjectToWorkOn;
            private bool _bPoolLibrariesAffected;
            private bool _bAppLibrariesAffected;
            private bool _bVisusAffected;
            private ICollection<IMetaObjectStub> _lstVisusToUpdateSpecifically;
            private ICollection<IMetaObjectStub> _objectsUpdateSpecifically;
            private List<ILibManObject> _lstLibMans = new List<ILibManObject>();
            private List<IVisualObject> _lstVisusToUpdate = new List<IVisualObject>();
            private List<IObject> _lstObjectsToUpdate = new List<IObject>();
            private List<IMetaObjectStub> _lstAllVisus = new List<IMetaObjectStub>();
            private readonly List<IMetaObjectStub> _additionalPutLMObjects = new List<IMetaObjectStub>();
        }

        /// <summary>
        /// The two default-style tasks CheckObjectsToUpdate can assign to a visual manager;
        /// UpdateOtherObjects ignores any other value.
        /// </summary>
        private enum ObjectUpdateTask
        { 
            VisuMgr_AssignDefaultStyle = 1, 			
			VisuMgr_RemoveDefaultStyle = 2 	 
        }
        #endregion

        /// <summary>
        /// The old profile may be null when there was none before; in an extension switch both
        /// fields hold the same active profile.
        /// </summary>
        private VisualizationProfile _oldProfile;
        private VisualizationProfile _newProfile;

        /// <summary>
        /// Only set by the extension constructor; a null array on either side makes
        /// AreExtensionsEqual report a change.
        /// </summary>
        private IVisualizationProfile[] _oldExtensions;
        private IVisualizationProfile[] _newExtensions;
        /// <summary>
        /// Fixed in the constructor; false makes Execute do nothing at all.
        /// </summary>
        private bool _bDoUpdates;
        /// <summary>
        /// Chooses between the two UpdateLibraryManagers overloads and enables the extension
        /// comparison in CheckLibrariesAffected.
        /// </summary>
        private bool _bUpdateExtensions;
        private bool _oldProfileWasEmpty;
		// If you want to implment a one-time only fix of visualizations when switching profiles
		// consider implementing the interface IOneTimeProfileSwitchUpdater and add an object of your implementation here.
        private IOneTimeProfileSwitchUpdater[] _oneTimeUpdaters = new IOneTimeProfileSwitchUpdater[] 
        {
            new TextIdProfileSwitchUpdater(),
            new InconsistentGuidsProfileSwitchUpdater(),
            new ProfileSwitchVisuUpdaterTraceToRuntimeTrace(),
            new ProfileSwitchVisuUpdaterRuntimeTraceToTrace(),
            new HistogramWrongArrayDimensionUpdater(),
            new ElementSizeNewBehaviourUpdater(),
            new SemiTransparencyColorUpdater(),
            new HistogramBaseLineValueUpdater(),
            new RadiobuttonOffsetUpdater(),
            new BarScalePositioningAndColorUpdater(),
            new SpinControlTextPropertiesUpdater(),
            new MeterAndPotiColorUpdaterToStyleValues(),
            new MeterAndPotiPositioningUpdaterToStyleValues(),
            new ButtonFontColorUpdaterToStyleValue(),
            new LegendToTrendLinker(),
            new ComboIntValueRangeUpdater(),
            new ComboIntVisibleRowUpdater(),
            new SliderElementSizeUpdater(),
            new TabControlProfileSwitchUpdater(),
            new ToggleTapPlaceholderRemover(),
            new LineToggleTapPlaceholderRemover(),
            new LineUpdater(),
            new FrameUpdater(),
            new MeterAndPotiScaleAndLabelPositionUpdater(),
            new NumericVariableValueWithCommaUpdater(),
            new ElementIdUpdater(),
            new FontSizeDowngrader(),
            new ComboboxTableTextlistEnumUpdater()
        };
	}
}
