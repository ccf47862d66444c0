/*
 * Wires the cam editor into the host: once every system instance exists, it checks the host
 * process name and runs a one-time setup. That setup registers a cam file handler with the
 * download/upload manager and subscribes to after-download, object-renamed and paste-interception
 * events. After a valid download whose application has cam files, the device is asked to confirm
 * them. Renaming a cam or tappet track hands each reference using it back to the object manager
 * and reloads affected track-group editors once each. Pasting motion objects remaps their track
 * GUIDs to the pasted copies, clears or drops unresolved references, and renames clashing objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using Lanrovel.PlcDesigner.CamEditor.Plugin.FileHandler;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Model;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin
{
    /// <summary>
    /// This class represents LanrovelMotionPlugIn
    /// </summary>
    [TypeGuid("{CC68F54A-7A03-49F0-B251-7947F6E375AF}"), SystemInterface("Lanrovel.PlcDesigner.CamEditor.Plugin.ILanrovelMotionPlcDesignerPlugIn")]
    public class LanrovelMotionPlugIn : ILanrovelMotionPlcDesignerPlugIn, ISystemInstanceRequiresInitialization
    {
        #region Constructors & Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LanrovelMotionPlugIn"/> class.
        /// </summary>
        public LanrovelMotionPlugIn()
        {
            // Init tests this flag first, so it starts false to let the first Init call do the
            // setup.
            _isInitialized = false;
        }

        #endregion Constructors & Destructors

        #region UI Events

        /// <summary>
        /// Instantiate
        /// </summary>
        private void Init()
        {
            // Guards against a second setup, which would register the cam file handler again and
            // subscribe every event handler twice.
            if (_isInitialized)
            {
                return;
            }

            // The flag is set before the plug-in check below, so when a referenced plug-in is
            // missing the setup is not retried on a later call and the plug-in stays inactive.
            _isInitialized = true;

            // Returning here skips every registration, including the rename and paste handlers,
            // not just the download parts.
            if (!AreAllReferencedPlugInsAvailable())
            {
                return;
            }

            try
            {
                if (APEnvironment.LanrovelEssential != null)
                {
                    // Kept in a field because the after-download handler asks it whether the
                    // downloaded application has cam files; that handler is subscribed only after
                    // this assignment.
                    _camFileHandler = new CamFileHandler();
                    APEnvironment.LanrovelEssential.DownUploadManager.RegisterFileHandler(_camFileHandler, 4);
                    APEnvironment.LanrovelEssential.DownUploadManager.OnAfterDownload += DownUploadManager_OnAfterDownload;
                }
            }
            catch (Exception ex)
            {
                // An exception from the registration is only reported: setup continues and the
                // rename and paste handlers below are still subscribed. If registering the file
                // handler threw, the after-download subscription was skipped.
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            // register event handler for object renaming
            Common.ObjectManager.ObjectRenamed += OnObjectRenamed;

            // register callback for pasting motion objects
            ISVInterceptionProvider2 svInterceptionProvider = Common.ObjectManager as ISVInterceptionProvider2;
            // When the object manager does not implement ISVInterceptionProvider2, pasting runs
            // without the reference remapping and renaming done in this class.
            if (svInterceptionProvider != null)
            {
                svInterceptionProvider.SVNodesPastingInterception += ObjMgr_SVNodesPastingInterception;
                svInterceptionProvider.SVNodesCopyingInterception += ObjMgr_SVNodesCopyingInterception;
            }
        }

        /// <summary>
        /// Register for the event "DownUploadManager After Download".
        /// </summary>
        /// <param name="sender">The object which send the event</param>
        /// <param name="e">ElreviaLoader event</param>
        private void DownUploadManager_OnAfterDownload(object sender, DownloadLoaderEventArgs e)
        {
            // Downloads of kind Invalid are ignored, and the && order means the cam file handler
            // is only queried for valid downloads. The confirmation is sent with the boot-project
            // flag set to false.
            if (e.KindOfDownloadCommand != KindOfDownloadCommand.Invalid && _camFileHandler.ExistsCamFiles(e.GuidApplication))
            {
                LanrovelMonitoringService.ConfirmNewCamFiles(e.OnlineDevice, false);
            }
        }

        /// <summary>
        /// Handles the ObjectRenamed event of the InformationProvider object.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ObjectRenamedEventArgs" /> instance containing the event data.</param>
        private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            // If the renamed object can no longer be read, there is nothing to update.
            IMetaObject renamedObject = Common.ObjectManager.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            if (renamedObject == null)
            {
                return;
            }
            // Collects editors already handled so that an editor showing several affected objects
            // is reloaded at most once. Editors of reference objects are recorded without a
            // reload, which also stops the track-group loop from reloading them.
            List<IEditor> updatedEditors = new List<IEditor>();

            // check if an attached cam track was renamed, then also rename in editors 
            if (renamedObject.Object is ICamTrack)
            {
                // Each cam reference that uses the renamed track is opened for modification and
                // then passed back through SetObject.
                foreach (Guid camrefGuid in Common.GetCamRefsContainingCamTrack(e.ProjectHandle, e.ObjectGuid))
                {
                    IMetaObject camrefMeta = Common.ObjectManager.GetObjectToModify(e.ProjectHandle, camrefGuid);
                    if (camrefMeta != null)
                    {
                        try
                        {
                            IEditor editor = Common.FindEditor<IEditor>(camrefMeta);
                            if (editor != null)
                            {
                                if (!(updatedEditors.Contains(editor)))
                                {
                                    updatedEditors.Add(editor);
                                }
                            }
                        }
                        finally
                        {
                            // In finally so that the object taken with GetObjectToModify is always
                            // handed back, even when looking up its editor throws.
                            Common.ObjectManager.SetObject(camrefMeta, true, null);
                        }
                    }
                }
                // update tracks in track groups for CamTracks
                foreach (Guid trackGroupGuid in Common.GetTrackGroupsContainingCamTrack(e.ProjectHandle, e.ObjectGuid))
                {
                    // Track groups are only read, not modified; their open editors are refreshed
                    // by Reload instead.
                    IMetaObject trackGroupMeta = Common.ObjectManager.GetObjectToRead(e.ProjectHandle, trackGroupGuid);
                    if (trackGroupMeta != null)
                    {
                        IEditor editor = Common.FindEditor<IEditor>(trackGroupMeta);
                        if (editor != null)
                        {
                            if (!(updatedEditors.Contains(editor)))
                            {
                                // Reload happens only the first time an editor appears; a second
                                // track group in the same editor, or an editor already listed for
                                // a cam reference, is skipped.
                                editor.Reload();
                                updatedEditors.Add(editor);
                            }
                        }
                    }
                }
            }
            // check if an attached tappet track was renamed, then also rename in editors 
            else if (renamedObject.Object is ITappetTrack)
            {
                // Same steps as the cam branch, for tappet references and for track groups that
                // contain the renamed tappet track.
                foreach (Guid tapperRefGuid in Common.GetTappetRefsContainingTappetTrack(e.ProjectHandle, e.ObjectGuid))
                {
                    IMetaObject tapperrefMeta = Common.ObjectManager.GetObjectToModify(e.ProjectHandle, tapperRefGuid);
                    if (tapperrefMeta != null)
                    {
                        try
                        {
                            IEditor editor = Common.FindEditor<IEditor>(tapperrefMeta);
                            if (editor != null)
                            {
                                if (!(updatedEditors.Contains(editor)))
                                {
                                    updatedEditors.Add(editor);
                                }
                            }
                        }
                        finally
                        {
                            Common.ObjectManager.SetObject(tapperrefMeta, true, null);
                        }
                    }
                }
                // update tracks in track groups for TappetTracks
                foreach (Guid trackGroupGuid in Common.GetTrackGroupsContainingTappetTrack(e.ProjectHandle, e.ObjectGuid))
                {
                    IMetaObject trackGroupMeta = Common.ObjectManager.GetObjectToRead(e.ProjectHandle, trackGroupGuid);
                    if (trackGroupMeta != null)
                    {
                        IEditor editor = Common.FindEditor<IEditor>(trackGroupMeta);
                        if (editor != null)
                        {
                            if (!(updatedEditors.Contains(editor)))
                            {
                                editor.Reload();
                                updatedEditors.Add(editor);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the SV nodes copying interception.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SVNodesCopyingEventArgs"/> instance containing the event data.</param>
        private void ObjMgr_SVNodesCopyingInterception(object sender, SVNodesCopyingEventArgs e)
        {
        }

        /// <summary>
        /// Before pasting objects verify that all needed references are still there.
        /// Remove objects missing references before pasting.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SVNodesPastingEventArgs"/> instance containing the event data.</param>
        private void ObjMgr_SVNodesPastingInterception(object sender, SVNodesPastingEventArgs e)
        {
            // Track groups whose tracks were not all pasted are gathered here and removed only
            // after the remapping loop, so ObjectsToPaste is not changed while it is being
            // enumerated.
            List<IPastedObject2> listOfObjectToBeRemoved = new List<IPastedObject2>();

            // These flags record whether any pasted reference or track group was pointed at a
            // pasted track copy; they drive the folder check near the end.
            bool motionObjectTrackReferenceChanged = false;
            bool trackGroupTrackReferenceChanged = false;

            // An empty paste, no selected node, or an unreadable target object all leave the paste
            // unchanged, and no renaming takes place.
            if (e.ObjectsToPaste.Count == 0)
            {
                return; // nothing to do
            }

            if (e.SelectedNodeGuid == Guid.Empty)
            {
                return; // nothing to do
            }

            IMetaObject metaObject = Common.ObjectManager.GetObjectToRead(e.ProjectHandle, e.SelectedNodeGuid);
            if (metaObject == null)
            {
                return; // Error: do not act on error
            }

            // where are we located (inside which folder will the pasted objects be placed]
            IObject selectedObject = metaObject.Object;

            // search parent and folder itself
            IPastedObject2 parentObject = null;
            IPastedObject2 folderObject = null;
            // One pass finds the pasted object whose parent is the selected node and whether a
            // motion objects folder is among the pasted objects; if several match, the last one
            // wins.
            foreach (object pastedObject in e.ObjectsToPaste)
            {
                IPastedObject2 newObject = pastedObject as IPastedObject2;
                if (newObject != null)
                {
                    Guid parent = Guid.Empty;

                    parent = newObject.ParentSVNodeGuid;
                    if (parent.Equals(e.SelectedNodeGuid))
                    {
                        parentObject = newObject;
                    }

                    if (typeof(IMotionObjectsFolder).IsAssignableFrom(newObject.Object.GetType()))
                    {
                        folderObject = newObject;
                    }
                }
            }

            // Without a pasted motion objects folder no track copies are remapped; references are
            // checked against the target application instead, and the pasted objects are then
            // renamed.
            if (folderObject == null)
            {
                //this is NOT a folder pasting (e.g. from other editor tree (motion / templatemanager / motionconfiguration
                ResetAllReferencingMotionObjects(e.ObjectsToPaste, e.ProjectHandle, e.SelectedNodeGuid);
                RenameMotionObjects(e);
                return;
            }

            if (parentObject != null)
            {
                // When the top-level pasted object refuses the selected node as parent, every
                // IMotionObject is taken out of the paste; other objects stay and are still
                // renamed.
                if (!parentObject.Object.AcceptsParentObject(selectedObject))
                {
                    // remove all motion objects on wrong parent
                    RemoveAllMotionObjects(e.ObjectsToPaste);
                    RenameMotionObjects(e);
                    return;
                }
            }

            // perform necessary actions
            foreach (object pastedObject in e.ObjectsToPaste)
            {
                IPastedObject2 newObject = pastedObject as IPastedObject2;
                if (newObject != null)
                {
                    RefBase refBase = newObject.Object as RefBase;
                    // A reference is remapped by finding the pasted object whose OldObjectGuid
                    // equals its DefaultTrackGuid. Example: a cam reference points at track A; the
                    // paste holds a copy of A with OldObjectGuid A and ObjectGuid A2, so
                    // DefaultTrackGuid becomes A2.
                    if (refBase != null)	// also includes czm cam referenece
                    {
                        bool trackFound = false;

                        foreach (IPastedObject2 newObjectSearch in e.ObjectsToPaste)
                        {
                            Guid oldGuid = Guid.Empty;

                            oldGuid = newObjectSearch.OldObjectGuid;

                            if (oldGuid.Equals(refBase.DefaultTrackGuid))
                            {
                                refBase.DefaultTrackGuid = newObjectSearch.ObjectGuid;
                                trackFound = true;
                                motionObjectTrackReferenceChanged = true;
                                break;
                            }
                        }

                        // No pasted copy of the track exists: the reference itself is kept, but
                        // its track file name and GUID are cleared.
                        if (!trackFound)
                        {
                            // error tolerance (track folder containing the referenced track 
                            // was not copied
                            refBase.DefaultTrackfileName = string.Empty;
                            refBase.DefaultTrackGuid = Guid.Empty;
                        }
                    }
                    else
                    {
                        ITrackGroup trackgroup = newObject.Object as ITrackGroup;
                        if (trackgroup != null)
                        {
                            // Each cam track GUID of the group is translated to its pasted copy's
                            // GUID; a GUID without a copy adds nothing, so the counts differ.
                            // Example: a group with three cam tracks of which two were pasted
                            // yields two entries against three, and the group is dropped.
                            List<Guid> listOfCamTrackGuids = new List<Guid>();
                            foreach (Guid guid in trackgroup.CamTrackGuids)
                            {
                                foreach (IPastedObject2 newObjectSearch in e.ObjectsToPaste)
                                {
                                    Guid oldGuid = Guid.Empty;

                                    oldGuid = newObjectSearch.OldObjectGuid;

                                    if (oldGuid.Equals(guid))
                                    {
                                        listOfCamTrackGuids.Add(newObjectSearch.ObjectGuid);
                                        break;
                                    }
                                }
                            }

                            if (listOfCamTrackGuids.Count != trackgroup.CamTrackGuids.Count)
                            {
                                // error tolerance (tracks folder containing the referenced tracks 
                                // was not copied
                                listOfObjectToBeRemoved.Add(newObject);
                                // continue skips the tappet remapping and the track file check for
                                // a group that will be dropped.
                                continue;
                            }
                            else
                            {
                                trackgroup.CamTrackGuids = listOfCamTrackGuids;
                            }

                            List<Guid> listOfTappetTrackGuids = new List<Guid>();
                            foreach (Guid guid in trackgroup.TappetTrackGuids)
                            {
                                foreach (IPastedObject2 newObjectSearch in e.ObjectsToPaste)
                                {
                                    Guid oldGuid = Guid.Empty;
                                    oldGuid = newObjectSearch.OldObjectGuid;

                                    if (oldGuid.Equals(guid))
                                    {
                                        listOfTappetTrackGuids.Add(newObjectSearch.ObjectGuid);
                                        break;
                                    }
                                }
                            }

                            // Tappet tracks follow the same rule: the group is kept only when
                            // every tappet track was pasted as well.
                            if (listOfTappetTrackGuids.Count != trackgroup.TappetTrackGuids.Count)
                            {
                                // error tolerance (tracks folder containing the referenced tracks 
                                // was not copied
                                listOfObjectToBeRemoved.Add(newObject);
                                continue;
                            }
                            else
                            {
                                trackgroup.TappetTrackGuids = listOfTappetTrackGuids;
                            }

                            // Set only when both the cam and tappet lists were fully translated
                            // and assigned.
                            trackGroupTrackReferenceChanged = true;
                        }
                        // Runs for every pasted object that is not a RefBase, track groups
                        // included, because this check is not in an else.
                        ITrackFile trackfile = newObject.Object as ITrackFile;
                        if (trackfile != null)
                        {
                            // clear reference to master position variable as it could not be 
                            // validated at the destination
                            trackfile.MasterXPositionVariableName = string.Empty;
                        }
                    }
                }
            }

            // check for folders
            if (motionObjectTrackReferenceChanged || trackGroupTrackReferenceChanged)
            {
                bool folderMotionObjects = false;
                bool folderTrackGroups = false;
                bool folderMotionReferences = false;
                bool folderProfileData = false;

                foreach (object pastedObject in e.ObjectsToPaste)
                {
                    IPastedObject2 newObject = pastedObject as IPastedObject2;
                    if (newObject != null)
                    {
                        // Each flag becomes true once any pasted object is of that folder type,
                        // regardless of the order of the objects.
                        folderMotionObjects = folderMotionObjects || typeof(IMotionObjectsFolder).IsAssignableFrom(newObject.Object.GetType());
                        folderProfileData = folderProfileData || typeof(IProfileDataFolder).IsAssignableFrom(newObject.Object.GetType());
                        folderMotionReferences = folderMotionReferences || typeof(IProfileReferenceFolder).IsAssignableFrom(newObject.Object.GetType());
                        folderTrackGroups = folderTrackGroups || typeof(ITrackGroupFolder).IsAssignableFrom(newObject.Object.GetType());
                    }
                }

                if (   (motionObjectTrackReferenceChanged && (!folderMotionReferences || !folderProfileData))
                    || (trackGroupTrackReferenceChanged && (!folderTrackGroups || !folderProfileData)))
                {
                    e.ObjectsToPaste.Clear();
                    // With ObjectsToPaste emptied there is nothing left to remove, and the
                    // renaming call below sees an empty list and does nothing.
                    listOfObjectToBeRemoved.Clear();
                }
            }

            foreach (IPastedObject2 newObject in listOfObjectToBeRemoved)
            {
                e.ObjectsToPaste.Remove(newObject);
            }
            // Renaming runs last, on the objects that remain, so only names that will actually be
            // pasted are checked.
            RenameMotionObjects(e);
        }

        /// <summary>
        /// Rename Motion Objects after Copy/Cut & Paste
        /// </summary>
        /// <param name="e">SV node pasting info</param>
        private static void RenameMotionObjects(SVNodesPastingEventArgs e)
        {
            if (e.ObjectsToPaste.Count > 0)
            {
                // Names of earlier objects in this paste are passed to GetUniqueFileName with each
                // later rename.
                List<string> listOfCopiedIObjectName = new List<string>();
                foreach (object objectPasted in e.ObjectsToPaste)
                {
                    IPastedObject2 newObject = objectPasted as IPastedObject2;
                    if (newObject != null)
                    {
                        // Objects of any other type keep this true and are never renamed, though
                        // their names are still added to the list.
                        bool isUniqueName = true;
                        if (typeof(ITrackGroup).IsAssignableFrom(newObject.Object.GetType())
                                || typeof(ICamRef).IsAssignableFrom(newObject.Object.GetType())
                                || typeof(ITappetRef).IsAssignableFrom(newObject.Object.GetType()))
                        {
                            try
                            {
                                // Track groups, cam references and tappet references are checked
                                // for uniqueness within the application above the selected node;
                                // no application, an empty application GUID, or
                                // ObjectNameNotUniqueException all count as a clash.
                                IMetaObject parentApplication = Common.FindParentApplication(e.ProjectHandle, e.SelectedNodeGuid);
                                if (parentApplication != null)
                                {
                                    Guid guid = parentApplication.ObjectGuid;
                                    isUniqueName = guid != Guid.Empty
                                                        && Common.IsApplicationUniqueObjectName(e.ProjectHandle, guid, newObject.Name, newObject.Object.GetType());
                                }
                                else
                                {
                                    isUniqueName = false;
                                }
                            }
                            catch (ObjectNameNotUniqueException)
                            {
                                // not unique -> rename
                                isUniqueName = false;
                            }
                        }
                        else if (typeof(ITrackFile).IsAssignableFrom(newObject.Object.GetType()))
                        {
                            try
                            {
                                // Track files are checked within the parent device instead. A
                                // missing device or meta object forces a rename, but an empty
                                // device GUID leaves the name counted as unique.
                                IObject parentObject = Common.GetParentDeviceObject(e.ProjectHandle, e.SelectedNodeGuid);
                                if (null == parentObject)
                                {
                                    isUniqueName = false;
                                }
                                else if (null == parentObject.MetaObject)
                                {
                                    isUniqueName = false;
                                }
                                else
                                {
                                    Guid guid = parentObject.MetaObject.ObjectGuid;
                                    if (guid != Guid.Empty)
                                    {
                                        isUniqueName = Common.IsDeviceUniqueObjectName(e.ProjectHandle, guid, newObject.Name, typeof(ITrackFile));
                                    }
                                }
                            }
                            catch (ObjectNameNotUniqueException)
                            {
                                // not unique -> rename
                                isUniqueName = false;
                            }
                        }

                        if (isUniqueName == false)
                        {
                            newObject.ChangeName(Common.GetUniqueFileName(e.ProjectHandle, newObject.Name, listOfCopiedIObjectName));
                        }

                        // remember track names for future uniqueness checks while copying
                        listOfCopiedIObjectName.Add(newObject.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Removes only entries whose object is an IMotionObject; entries that are not
        /// IPastedObject2 are left alone. Candidates are gathered first and removed afterwards so
        /// the list is not changed while being enumerated.
        /// </summary>
        private static void RemoveAllMotionObjects(IList list)
        {
            List<IPastedObject2> listOfObjectToRemove = new List<IPastedObject2>();

            foreach (object pastedObject in list)
            {
                IPastedObject2 newObject = pastedObject as IPastedObject2;

                if (newObject != null)
                {
                    if (newObject.Object is IMotionObject)
                    {
                        listOfObjectToRemove.Add(newObject);
                    }
                }
            }

            foreach (IPastedObject2 newObject in listOfObjectToRemove)
            {
                list.Remove(newObject);
            }
        }

        /// <summary>
        /// Checks each pasted reference against the application of the selected node. Cam and
        /// tappet references to a track in another application stay in the paste with their track
        /// cleared, while a track group with any such track is removed as a whole.
        /// </summary>
        private static void ResetAllReferencingMotionObjects(IList list, int projectHandle, Guid selectedNodeGuid)
        {
            List<IPastedObject2> listOfObjectToRemove = new List<IPastedObject2>();

            foreach (object pastedObject in list)
            {
                IPastedObject2 newObject = pastedObject as IPastedObject2;

                if (newObject != null
                     && newObject.Object is ICamRef)
                {
                    ICamRef ra = newObject.Object as ICamRef;
                    if (!IsReferenceAvailable(projectHandle, selectedNodeGuid, ra.CurveTrackGuid))
                    {
                        ra.DefaultTrackfileName = string.Empty;
                        ra.CurveTrackGuid = Guid.Empty;
                    }
                }

                if (newObject != null
                    && newObject.Object is ITappetRef)
                {
                    ITappetRef ta = newObject.Object as ITappetRef;
                    if (!IsReferenceAvailable(projectHandle, selectedNodeGuid, ta.TappetTrackGuid))
                    {
                        ta.DefaultTrackfileName = string.Empty;
                        ta.TappetTrackGuid = Guid.Empty;
                    }
                }

                if (    newObject != null
                    && newObject.Object is ITrackGroup)
                {
                    ITrackGroup tg = newObject.Object as ITrackGroup;

                    bool isAvailable = true;
                    foreach (Guid camguid in tg.CamTrackGuids)
                    {
                        // The && short-circuit stops further lookups once one track is
                        // unavailable; a group with no tracks stays available.
                        isAvailable = isAvailable && IsReferenceAvailable(projectHandle, selectedNodeGuid, camguid);
                    }
                    foreach (Guid tappetguid in tg.TappetTrackGuids)
                    {
                        isAvailable = isAvailable && IsReferenceAvailable(projectHandle, selectedNodeGuid, tappetguid);
                    }

                    if (!isAvailable)
                    {
                        listOfObjectToRemove.Add(newObject);
                    }
                }
            }

            foreach (IPastedObject2 newObject in listOfObjectToRemove)
            {
                list.Remove(newObject);
            }
        }

        /// <summary>
        /// Both GUIDs are resolved to their parent application; the track counts as available only
        /// when both resolve and they are the same application. Callers pass the selected node as
        /// referenceGuid.
        /// </summary>
        private static bool IsReferenceAvailable(int projectHandle, Guid referenceGuid, Guid trackGuid)
        {
            IMetaObject par = Common.FindParentApplication(projectHandle, referenceGuid);
            IMetaObject parref = Common.FindParentApplication(projectHandle, trackGuid);

            return (par != null
                    && parref != null
                    && par.ObjectGuid == parref.ObjectGuid
                    );
        }

        #endregion UI Events

        #region Implementation of ISystemInstanceRequiresInitialization

        /// <summary>
        /// Eentry Point for the Lanrovel Motion Framework
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Init runs only inside a host process whose name contains PlcDesigner or ElreVia,
            // ignoring case. In any other process the plug-in stays inactive.
            string processName = Process.GetCurrentProcess().ProcessName;
            if ((processName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0
                || processName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0))
            {
                // Init ignores repeated calls, so a second notification does not register anything
                // twice.
                this.Init();
            }
        }

        #endregion Implementation of ISystemInstanceRequiresInitialization

        #region Methods

        /// <summary>
        /// Check is Lanrovel Utilities plug-in is available in the system
        /// </summary>
        /// <returns><b>true</b> if Lanrovel Utilities plug-in is available else returns <b>false</b></returns>
        internal static bool AreAllReferencedPlugInsAvailable()
        {
            // All three of Utilities, Essential and the LES adapter must be present; the first
            // missing one returns false.
            if (APEnvironment.LanrovelUtilities == null)
            {
                return false;
            }
            if (APEnvironment.LanrovelEssential == null)
            {
                return false;
            }
            return APEnvironment.LanrovelLesAdapter != null;
        }

        #endregion Methods

        #region Variables

        /// <summary>
        /// The syste is initilized or not
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// File handler object for Cam files
        /// </summary>
        private CamFileHandler _camFileHandler;

        #endregion Variables
    }
}
