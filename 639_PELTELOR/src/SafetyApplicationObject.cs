/*
 * Keeps safety applications consistent with the project around them. A project-structure change,
 * project load, compile, application download or lazy library load each triggers this code. For a
 * structure change, every follow-up edit is wrapped in one compound undo action. Inserted devices
 * get logical IO objects or initial application parameters, and inserted tasks get their cycle
 * time adapted. Safety task lists are re-synced when safety programs change. Affected safety
 * applications are collected in a list shared by the handlers, and their project-tree nodes are
 * refreshed once all changes are processed. Subtree refreshes navigator views for an application's
 * nodes, IoLMHelper collects its logical device IDs, and ApplicationObjects lazily exposes the
 * application's object entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Safety.NetVar;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyEditor;
namespace
    PELTELOR.ElreVia.Safety.Application
{
    public partial class SafetyApplicationObject : AbstractSafetyCodeObject, ISafetyApplicationObject4,
        ISafetyLogicalIOCodeManager
    {
        #region internal static Subscriptions and handlers

        /// <summary>
        /// Static class for translating project structure changes into corresponding safety checker operations
        /// </summary>
        private static partial class PProjStructHandling
        {
            /// <summary>
            /// Handles one batch of structure changes. Each change goes first through
            /// HandleTaskObjectChanges, then through a per-node dispatch on the change action and
            /// node type. Both steps add the safety applications that need a tree refresh to
            /// appObjList, which is refreshed in a single pass at the end.
            /// </summary>
            internal static void OnProjStructChanged(object sender, PSChangedEventArgs e)
            {
                // An empty batch returns before the installation check and before any undo action
                // is opened, so there is no unmatched EndCompoundAction.
                if (e.Changes.Length == 0)
                {
                    return;
                }
                // Both the installation check and the undo manager use the project handle of the
                // first change only.
                PInstallationCheck.CheckInstallation(e.Changes[0].AffectedNode.ProjectHandle);
                #region PELTELOR.ElreVia.Core.UndoManager
                // The undo manager is fetched outside the try block so that the finally block can
                // always close the compound action that is opened inside it.
                IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(e.Changes[0].AffectedNode.ProjectHandle);
                #endregion
                try
                {
                    // Collects the safety applications whose project-tree nodes must be refreshed
                    // after all changes are handled. The Contains check in the update branch keeps
                    // most entries unique.
                    List<SafetyApplicationObject> appObjList = new List<SafetyApplicationObject>();
                    #region PELTELOR.ElreVia.Core.UndoManager
                    //begin a compound undo action for the project structure changes:
                    undoManager.BeginCompoundAction(string.Empty);
                    #endregion

                    // Every change is processed inside the same compound undo action, so a single
                    // undo reverts all follow-up edits made here.
                    foreach (IPSChange change in e.Changes)
                    {
                        // Runs before the per-node dispatch, so task-list updates are done and
                        // their application is already queued when the node loop runs.
                        HandleTaskObjectChanges(change, appObjList);

                        // A fresh list per change, holding the affected node itself plus the nodes
                        // gathered by CollectAllNonFolderChildNodes. Inserting a subtree therefore
                        // also reaches every device or safety object inside it.
                        List<IPSNode> changedAndAffectedNodeList = new List<IPSNode>();
                        changedAndAffectedNodeList.Add(change.AffectedNode);
                        // get all the relevant nodes, that will create language model changes
                        CollectAllNonFolderChildNodes(change.AffectedNode, ref changedAndAffectedNodeList);
                        foreach (IPSNode node in changedAndAffectedNodeList)
                        {
                            // Branches are tested in order and only the first match runs. Because
                            // the last branch also accepts any ISafetyCodeObject node, deletes of
                            // such nodes end up there as well.
                            if (((PSChangeAction.Insert == change.Action) &&
                                 (typeof(IDeviceObject).IsAssignableFrom(node.ObjectType))))
                            {
                                // Initial application parameters are created only when
                                // CheckForAddingLogicalIOObject returns false and the device is
                                // the parent of a safety application.
                                if (!CheckForAddingLogicalIOObject(node, appObjList))
                                {
                                    // Receives the safety application found under the device,
                                    // which is then fetched again for modification below.
                                    SafetyApplicationObject sco;
                                    if (ObjectsCommon.IsDeviceObjectParentOfSafetyApplication(node.ProjectHandle, node.ObjectGuid, out sco))
                                    {
                                        // call helper to update configuration behavior 
                                        SafetyApplicationObject objTemp =
                                            (SafetyApplicationObject)
                                            APEnvironment.ObjectMgr.GetObjectToModify(
                                                sco.MetaObject.ProjectHandle, sco.MetaObject.ObjectGuid).Object;

                                        // The parameter-creation result decides whether SetObject
                                        // keeps the changes. It stays false if the call throws.
                                        bool bModified = false;
                                        // The finally block always hands the modifiable object
                                        // back to the object manager, passing whether anything
                                        // changed, even when parameter creation fails.
                                        try
                                        {
                                            bModified = objTemp.CreateApplicationParametersInitially();
                                        }
                                        finally
                                        {
                                            APEnvironment.ObjectMgr.SetObject(objTemp.MetaObject, bModified, null);
                                        }
                                    }
                                }
                            }
                            else if (PSChangeAction.InsertLink == change.Action)
                            {
                                // For an inserted link, only the logical IO check runs. Its result
                                // is not used here, unlike the device-insert case above.
                                CheckForAddingLogicalIOObject(node, appObjList);
                            }
                            else if(PSChangeAction.Insert == change.Action && 
                                (typeof(SafetyNVLSenderObject).IsAssignableFrom(node.ObjectType) ||
                                 typeof(SafetyNVLReceiverObject).IsAssignableFrom(node.ObjectType)))
                            {
                                //new object could have been added, either in the current application or in a subapplication:
                                CheckForAddingNetVarObject(node, appObjList);
                            }
                            else if (PSChangeAction.Update == change.Action ||
                                     typeof(ISafetyCodeObject).IsAssignableFrom(node.ObjectType))
                            {
                                // The owning safety application is queued once for a tree refresh,
                                // and only if one is found.
                                SafetyApplicationObject affectedAppObj = FindSafetyApplicationParentNode(node);
                                if (affectedAppObj != null && !appObjList.Contains(affectedAppObj))
                                {
                                    appObjList.Add(affectedAppObj);
                                }
                                if (node.ObjectType == typeof(SafetyNVLReceiverObject))
                                {
                                    // Reads the receiver object without a modify request just to
                                    // get its associated sender GUID. An empty or invalid GUID
                                    // skips the sender refresh.
                                    Guid guidAssocSender = ((SafetyNVLReceiverObject)node.GetObject(false)).AssociatedSender;
                                    if (guidAssocSender != Guid.Empty &&
                                        SafetyNVLHelper.IsAssociatedSenderValid(guidAssocSender))
                                    {
                                        //a Receiver object has been saved and the __AssociatedSender __GUID is valid.
                                        //Thus the Receiver and Sender shall be undone together.
                                        IMetaObjectStub stubSender =
                                            APEnvironment.ObjectMgr.GetMetaObjectStub(
                                                node.ProjectHandle, guidAssocSender);
                                        // Passes the sender's stub as the root, so its node and
                                        // its direct safety-code children are refreshed in the
                                        // navigator views.
                                        SafetyApplicationObject.Subtree.UpdateApplicationSubObjectsInProjectTree(stubSender);
                                    }
                                }
                                else if (node.ObjectType == typeof(SafetyNVLSenderObject) &&
                                         PSChangeAction.Delete == change.Action)
                                {
                                    // if we have deleted a sender the guidAssocSender of the receiver in the GVL is
                                    // no longer valid and we don't know in the receiver how many SafetyCodeObjects
                                    // depend on the IProcessVar. So we need to update all the receivers in the GVL
                                    List<Guid> guidListOfReceiver = SafetyNVLHelper.GetReceiverGuidListForSender(node.ObjectGuid);
                                    // Without a UI frame there are no views to refresh, so the
                                    // receiver refresh is skipped entirely.
                                    if (APEnvironment.Engine.Frame != null)
                                    {
                                        List<INavigatorControl> navigCtrlViewList = new List<INavigatorControl>();
                                        // Gathers all navigator views first, then refreshes every
                                        // receiver node in each of them.
                                        foreach (IView view in APEnvironment.Engine.Frame.GetViews())
                                        {
                                            if (view is INavigatorControl)
                                            {
                                                navigCtrlViewList.Add((INavigatorControl)view);
                                            }
                                        }
                                        foreach (INavigatorControl navigCtrlView in navigCtrlViewList)
                                        {
                                            navigCtrlView.UpdateNodes(guidListOfReceiver.ToArray());
                                        }
                                    }
                                }
                                else if (PSChangeAction.Update == change.Action &&
                                    typeof(IDeviceObject).IsAssignableFrom(node.ObjectType))
                                {
                                    // After a device update, its cached language model and its IO
                                    // entry in the find/replace helper are dropped so both are
                                    // rebuilt from the updated device.
                                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(node.ProjectHandle, node.ObjectGuid);
                                    DevObjectFindReplaceHelper.RemoveIOFromList(node.ObjectGuid);
                                }
                                else if (PSChangeAction.Insert == change.Action &&
                                    node.ObjectType == typeof(SafetyTaskObject))
                                {
                                    // Stays null until the task object has been fetched, so the
                                    // finally block only returns an object that was actually taken
                                    // out for modification.
                                    SafetyTaskObject taskObject = null;
                                    bool bModified = false;
                                    try
                                    {
                                        // Looks up the task of the owning application, not the
                                        // inserted node itself, and reopens it for modification.
                                        taskObject = affectedAppObj.FindTaskObject();
                                        if (taskObject != null)
                                        {
                                            taskObject = (SafetyTaskObject)
                                                        APEnvironment.ObjectMgr.GetObjectToModify(
                                                            taskObject.MetaObject.ProjectHandle,
                                                            taskObject.MetaObject.ObjectGuid).Object;

                                            // Call helper to update configuration behavior.
                                            bModified = taskObject.AdaptCycleTimeToDevice();
                                            // The change is committed through the task editor only
                                            // when adapting the cycle time changed something.
                                            if (bModified)
                                            {
                                                SafetyTaskEditor.DoCommitObjectChange(taskObject, null);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if (taskObject != null)
                                        {
                                            // Returns the task object to the object manager
                                            // whether or not the adaptation succeeded. bModified
                                            // tells it whether to keep the changes.
                                            APEnvironment.ObjectMgr.SetObject(taskObject.MetaObject, bModified, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Refreshes each collected application only after every change is handled, so
                    // an application touched by several changes is refreshed once per list entry
                    // rather than once per change.
                    foreach (SafetyApplicationObject appObj in appObjList)
                    {
                        EditorsCommon.TriggerParentApplicationProjectTreeUpdate(appObj);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is shown as an error message instead of escaping the event
                    // handler. The remaining changes of the batch are then not processed.
                    IMessageService mgr = APEnvironment.Engine.MessageService;
                    mgr.Error(ex.Message);
                }
                finally
                {
                    #region PELTELOR.ElreVia.Core.UndoManager
                    //end the compound undo action for the project structure changes:
                    undoManager.EndCompoundAction();
                    #endregion                    
                }
            }
            /// <summary>
            /// Finds out whether a change touches a safety program relevant to the owning
            /// application's task. If it does, it makes the task refresh its program list, either
            /// through an open task editor or by editing the task object directly.
            /// </summary>
            private static void HandleTaskObjectChanges(IPSChange change, List<SafetyApplicationObject> appObjList)
            {
                // Changes to the safety application object itself are ignored here; only nodes
                // below an application can affect its task list.
                if (typeof(SafetyApplicationObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                {
                    return;
                }

                // find task object
                SafetyApplicationObject affectedAppObject = FindSafetyApplicationParentNode(change.AffectedNode);
                // Stays null when no owning application or no task exists. In that case nothing
                // below can trigger a task update.
                SafetyTaskObject taskObject = null;
                if (affectedAppObject != null)
                {
                    taskObject = affectedAppObject.FindTaskObject();
                }

                // Set once a relevant program change is found. The loop then stops at the first
                // such node.
                bool isProgramOrNested = false;
                List<IPSNode> changedAndAffectedNodeList = new List<IPSNode>();
                // get all the relevant nodes, that will create language model changes;
                if (!change.AffectedNode.IsFolder)
                    changedAndAffectedNodeList.Add(change.AffectedNode);
                // Unlike the caller, a folder node is left out of the list, but its collected
                // children are still checked.
                CollectAllNonFolderChildNodes(change.AffectedNode, ref changedAndAffectedNodeList);
                // Example: renaming a POU that appears in the task list is an Update, and its
                // position is 0 or more, so the task is updated. Inserting a new PROGRAM that is
                // not listed yet gives a position below 0, so the task is updated too.
                foreach (IPSNode node in changedAndAffectedNodeList)
                {
                    if (typeof(ISafetyPOUObject).IsAssignableFrom(node.ObjectType))
                    {
                        // Updates count only when the affected node's name is already in the task
                        // list, so edits to unlisted POUs are ignored.
                        if (PSChangeAction.Update == change.Action)
                        {
                            // If an updated safety POU is part of the task list.
                            if (taskObject != null && taskObject.GetProgramPositionInTaskList(change.AffectedNode.GetName(true)) >= 0)
                            {
                                isProgramOrNested = true;
                                break;
                            }
                        }
                        else
                        {
                            // Deleted objects no longer exist in the object manager, so the object
                            // stays null and a delete never sets the flag in this branch.
                            IObject objSOPO = null;
                            if (APEnvironment.ObjectMgr.ExistsObject(node.ProjectHandle, node.ObjectGuid))
                            {
                                objSOPO = APEnvironment.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid).Object;
                            }
                            // Only POUs whose POU type is exactly "PROGRAM" are considered.
                            // Function blocks and functions never change the task list here.
                            if (objSOPO != null && ((ISafetyPOUObject)objSOPO).POUType == "PROGRAM")
                            {
                                // If a safety program is not part of the task list.
                                if (taskObject != null)
                                {
                                    // The position is looked up by the affected node's name, not
                                    // by the name of the child node being inspected.
                                    if (taskObject.GetProgramPositionInTaskList(change.AffectedNode.GetName(true)) < 0)
                                    {
                                        isProgramOrNested = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (isProgramOrNested)
                {
                    if (taskObject != null)
                    {
                        #region get open safety task editor
                        // Every open editor that implements ISafetyProgramChangedHandler and shows
                        // this task, matched by object GUID and project handle, is told about the
                        // program change.
                        IEditor[] sotEditors = APEnvironment.Engine.EditorManager.GetEditors();
                        // Stays false when no open editor handles the change. The task object is
                        // then modified directly below.
                        bool successUpdate = false;
                        foreach (IEditor editor in sotEditors)
                        {
                            if (editor is ISafetyProgramChangedHandler)
                            {
                                IMetaObject metaObj = editor.GetObjectToRead();
                                if (metaObj.ObjectGuid == taskObject.MetaObject.ObjectGuid && metaObj.ProjectHandle == taskObject.MetaObject.ProjectHandle)
                                {
                                    ((ISafetyProgramChangedHandler)editor).HandleProgramChange();
                                    successUpdate = true;
                                }
                            }
                        }
                        #endregion

                        #region if editor not opened, refresh task list entries of the object to modify
                        // With no open task editor, the task list entries are refreshed on the
                        // stored object and committed, and the owning application is queued for a
                        // tree refresh.
                        if (!successUpdate)
                        {
                            bool bModified = false;
                            try
                            {
                                taskObject = (SafetyTaskObject)APEnvironment.ObjectMgr.GetObjectToModify(taskObject.MetaObject.ProjectHandle, taskObject.MetaObject.ObjectGuid).Object;
                                // Proceeds only when the object really came back in modify state.
                                // Otherwise bModified stays false and SetObject is not called.
                                if (taskObject.MetaObject != null && taskObject.MetaObject.IsToModify)
                                {
                                    bModified = true;
                                    taskObject.UpdateTaskListEntries();
                                    SafetyTaskEditor.DoCommitObjectChange(taskObject, null);
                                    // The owning application is added without a Contains check, so
                                    // the caller may refresh the same application twice.
                                    appObjList.Add(affectedAppObject);
                                }
                            }
                            finally
                            {
                                if (bModified)
                                {
                                    // Called only after the task object was modified, and always
                                    // with true, so the refreshed entries are stored even if the
                                    // commit throws.
                                    APEnvironment.ObjectMgr.SetObject(taskObject.MetaObject, true, null);
                                }
                            }
                        }
                        #endregion
                    }
                }
            }

            /// <summary>
            /// Creates or refreshes the logical IO objects of a device that was added below a
            /// safety application, and returns that application. If the device already carries
            /// mapping code, the stored name decides whether this is a rename or a regeneration.
            /// Otherwise new objects with default mappings, communication parameters and an initial
            /// parameter blob are created.
            /// </summary>
            public static SafetyApplicationObject ProcessIOObjectAdded(IDeviceObject devObj)
            {
                // Looked up first so the rename path can call into the owning application. It is
                // also the return value.
                SafetyApplicationObject safetyAppObj = ObjectsCommon.FindParentSafetyAppObject(devObj);

                // if ambiguous device type must not be converted to safety device
                if (IsMarkedAsStandardDevice(devObj))
                {
                    // Devices marked as standard devices are rejected with an exception before any
                    // logical object is created.
                    throw new SafetyException(StringsSafety.DevDescCorruptedNoCreate);
                }

                // check if mapping exists
                object customData = LogicalIO.IOHelpers.GetCustomItemFromDeviceObject(devObj,
                            typeof(byte[]), LogicalIO.IOHelpers.TAGNAME_MAPPINGCODE, LogicalIO.IOHelpers.FORMATTER_TAGNAME_BINARY);

                // Mapping code on the device means it was safety-configured before, for example
                // when pasted or moved. A device without mapping code is treated as new.
                if (customData != null)
                {
                    // if mapping exists, just extract the name and generate the new logical IO objects out of it (logical mapping, parameters, params aux)
                    string devObjName, devObjDesc;
                    // Device ID decoded from the stored code. It is not used further here.
                    uint devId;
                    ObjectsCommon.GetObjectMetaDataFromCode((byte[])customData, out devObjName, out devObjDesc, out devId);

                    // check if device name has changed
                    if (devObj.MetaObject.Name.ToLowerInvariant() != devObjName.ToLowerInvariant())
                    {
                        // The device is reopened for modification so the rename processing can
                        // change it. SetObject then stores it with the modified flag set.
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(devObj.MetaObject);
                        DeviceObject.IDeviceObject devObjTemp = 
                            (DeviceObject.IDeviceObject)mo.Object;
                        safetyAppObj.ProcessIOObjectRenamed(devObjTemp);                        

                        APEnvironment.ObjectMgr.SetObject(mo, true, null);
                    }
                    else
                    {
                        // if device name has not changed, generate logical IO objects out of it (SCO, mapping, parameters, params aux)
                        LogicalIO.ParameterInfo parameters;
                        // These out values come from CreateLogicalIOObjects. Only the mapping
                        // object is used on this path.
                        List<LogicalIO.ParameterInfo> configParameters;
                        bool sftEmbedded;
                        string sft;
                        ISafetyMappingObject mapping;
                        ISafetyCommunicationParametersObject protMemib;
                        LogicalIO.SafetySPTAuxObject logicalParametersCode;

                        // Existing mapping code is kept: unlike the new-device path, default
                        // mappings are not created, so current mappings survive.
                        LogicalIO.SafetyLogicalIOEditor.CreateLogicalIOObjects(devObj,
                                    out parameters, out configParameters, out sftEmbedded, out sft, out mapping, out protMemib, out logicalParametersCode);

                        // ... including pushing the device descriptions from device object into logical objects
                        ((LogicalIO.SafetyMappingAuxObject)mapping).ReadFromDeviceObject();
                        ((LogicalIO.SafetyMappingAuxObject)mapping).InitializeMappingObject(devObj);
                        ((LogicalIO.SafetyMappingAuxObject)mapping).GenerateCodeAndSaveToDevice();
                    }
                }
                else
                {
                    // if mapping does not exist, create the logical IO objects
                    LogicalIO.ParameterInfo parameters;
                    // Same set of out values as the regenerate path. Here the communication
                    // parameters and the parameter-code object are used as well.
                    List<LogicalIO.ParameterInfo> configParameters;
                    bool sftEmbedded;
                    string sft;
                    ISafetyMappingObject mapping;
                    ISafetyCommunicationParametersObject protMemib;
                    LogicalIO.SafetySPTAuxObject logicalParametersCode;

                    // Order matters on this path. First the device descriptions are read, then the
                    // function block instance names are updated and the mapping is initialized and
                    // given its default mappings. Code is generated and saved last, so the saved
                    // code covers the mappings set up just before.
                    LogicalIO.SafetyLogicalIOEditor.CreateLogicalIOObjects(devObj,
                                out parameters, out configParameters, out sftEmbedded, out sft, out mapping, out protMemib, out logicalParametersCode);

                    // ... including pushing the device descriptions from device object into logical objects
                    ((LogicalIO.SafetyMappingAuxObject)mapping).ReadFromDeviceObject();
                    // update function block instance names of a dropped or pasted object
                    LogicalIO.SafetyMappingAuxObject.UpdateFbInstNamesInRenamedObject(devObj);
                    ((LogicalIO.SafetyMappingAuxObject)mapping).InitializeMappingObject(devObj);
                    // ... and creating default mappings for the newly created device object
                    ((LogicalIO.SafetyMappingAuxObject)mapping).CreateDefaultMappings();
                    ((LogicalIO.SafetyMappingAuxObject)mapping).GenerateCodeAndSaveToDevice();

                    // ... on compact devices parameter / communication behavires needs a first genration
                    var protMemibConcrete = protMemib as LogicalIO.SafetyProtParamAuxObject;
                    // Only a concrete SafetyProtParamAuxObject gets a first code generation. Any
                    // other implementation, or null, skips this step.
                    if (protMemibConcrete != null)
                    {
                        // Reads device data before generating code, then reads the config
                        // parameters and writes the result back to the device.
                        protMemibConcrete.ReadFromDeviceObject();
                        ((ISafetyCodeObject)protMemib).GenerateCode();
                        protMemibConcrete.ReadConfigParametersFromLogicalDevDesc();
                        protMemibConcrete.SaveToDeviceObject();
                    }

                    // ... and creating an initial blob and saving it to the device object
                    if (logicalParametersCode != null)
                    {
                        // The initial blob is created and saved. The parameters are pushed into
                        // the logical IO object only when saving reported a change.
                        logicalParametersCode.CreateBlobInitially();
                        bool bModified = logicalParametersCode.SaveToDeviceObject();
                        if (bModified)
                        {
                            // Push the device description from device object into logical objects:
                            logicalParametersCode.PushParametersToLogicalIOObject();
                        }
                        // Temporary files are deleted whether or not the blob changed the device.
                        logicalParametersCode.DeleteTempFiles();
                    }
                }

                // Returns the application found at the start. It is the same on all paths, but the
                // method throws before this point for standard-marked devices.
                return safetyAppObj;
            }
        }
        /// <summary>
        /// Handlers for project load, compile, download and lazy library load. They refresh safety
        /// tree nodes and open safety POU editors that may show stale state after these events.
        /// </summary>
        private static class PLoadBuildDownloadHandling
        {
            /// <summary>
            /// After loading, the installation is checked first, then tree nodes are refreshed,
            /// then open safety POU editors are updated.
            /// </summary>
            internal static void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
            {
                PInstallationCheck.CheckInstallation(e.ProjectHandle);
                UpdateSafetyObjectsInProjectTree();
                UpdateAllOpenFBDEditors();
            }
            /// <summary>
            /// A compile can change checker results, so every safety application subtree is
            /// refreshed.
            /// </summary>
            internal static void OnAfterCompile(object sender, CompileEventArgs e)
            {
                UpdateSafetyObjectsInProjectTree();
            }            
            /// <summary>
            /// A download refreshes the same tree nodes as a compile does.
            /// </summary>
            internal static void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
            {
                UpdateSafetyObjectsInProjectTree();
            }
            /// <summary>
            /// Only the editors are updated after a lazy library load, because the tree is not
            /// affected by it.
            /// </summary>
            internal static void OnAfterLazyLibraryLoad(object sender, EventArgs e)
            {
                UpdateAllOpenFBDEditors();
            }
            /// <summary>
            /// Walks every object of the primary project only and refreshes the subtree of each
            /// safety application found. Errors are reported as messages so the event handler does
            /// not throw.
            /// </summary>
            private static void UpdateSafetyObjectsInProjectTree()
            {
                try
                {
                    // Objects of projects other than the primary one are not scanned.
                    int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    Guid[] objectGuids = APEnvironment.ObjectMgr.GetAllObjects(projHandle);
                    foreach (Guid guid in objectGuids)
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, guid);
                        // Uses IsAssignableFrom, so derived application types are refreshed as
                        // well.
                        if (typeof(SafetyApplicationObject).IsAssignableFrom(stub.ObjectType))
                        {
                            SafetyApplicationObject.Subtree.UpdateApplicationSubObjectsInProjectTree(stub);
                        }
                    }
                }
                catch(Exception ex)
                {
                    IMessageService mgr = APEnvironment.Engine.MessageService;
                    mgr.Error(ex.Message);
                }
            }
            /// <summary>
            /// Refreshes the implementation view of every open SafetyPOUEditor, passing null as the
            /// argument. Other editor types are left alone.
            /// </summary>
            private static void UpdateAllOpenFBDEditors()
            {
                foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
                {
                    if (editor is Safety.POU.SafetyPOUEditor)
                    {
                        ((Safety.POU.SafetyPOUEditor)editor).UpdateImplementationEditor(null);
                    }
                }
            }
        }
        #endregion unsubscription

        #region subtree localization of safety checker contributions

        /// <summary>
        /// Internal helper class for updating the project tree nodes of a safety application.
        /// </summary>
        internal static class Subtree
        {
            /// <summary>
            /// updates all sub-objects of the given application object and its safety object's childs in the project tree
            /// </summary>
            /// <param name="appStub">application object stub, whose subtree has to be updated</param>
            internal static void UpdateApplicationSubObjectsInProjectTree(IMetaObjectStub appStub)
            {
                // get all children
                List<Guid> childs = new List<Guid>();
                // The application node comes first, so it is refreshed even when it has no safety
                // children.
                childs.Add(appStub.ObjectGuid); // add application
                // determine safety childs
                foreach (Guid guid in appStub.SubObjectGuids)
                {
                    // Only one or two levels are searched. Example: an application A with children
                    // safety POU P, a logical object L holding devices D1 and D2, and a folder F
                    // gives the list [A, P, D1, D2]. F and anything nested deeper are skipped.
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(appStub.ProjectHandle, guid);
                    if (typeof(AbstractSafetyCodeObject).IsAssignableFrom(stub.ObjectType))
                    {
                        childs.Add(stub.ObjectGuid); // add safety child
                    }
                    else if (typeof(ILogicalObject).IsAssignableFrom(stub.ObjectType))
                    {
                        // Below a logical object, only device children are collected. Other
                        // sub-objects of the logical object are skipped.
                        foreach (Guid guidLlogChildren in stub.SubObjectGuids)
                        {
                            IMetaObjectStub stubLlogChildren = APEnvironment.ObjectMgr.GetMetaObjectStub(appStub.ProjectHandle, guidLlogChildren);
                            if (typeof(IDeviceObject).IsAssignableFrom(stubLlogChildren.ObjectType))
                            {
                                childs.Add(stubLlogChildren.ObjectGuid);
                            }
                        }
                    }
                }
                // update view for found objects
                if (APEnvironment.Engine.Frame != null)
                {
                    // Without a UI frame nothing is refreshed, but the list is still built.
                    List<INavigatorControl> navigCtrlViewList = new List<INavigatorControl>();
                    foreach (IView view in APEnvironment.Engine.Frame.GetViews())
                    {
                        if (view is INavigatorControl)
                        {
                            navigCtrlViewList.Add((INavigatorControl)view);
                        }
                    }
                    foreach (INavigatorControl navigCtrlView in navigCtrlViewList)
                    {
                        // Each navigator view gets the same complete set of GUIDs in one call.
                        navigCtrlView.UpdateNodes(childs.ToArray());
                    }
                }
            }
        }
        internal static class IoLMHelper
        {
            /// <summary>
            /// collect all ids of devices that are children of the logical device object of the given application
            /// </summary>
            /// <param name="appStub">application object stub, whose subtree has to be generated</param>
            /// <returns></returns>
            internal static List<Guid> CollectChildLogicalIOObjects(IMetaObjectStub appStub)
            {
                // Returns only the device GUIDs directly under logical-object children of the
                // application. For the example [A, P, D1, D2] above, this gives [D1, D2]. An
                // application without logical objects returns an empty list, never null.
                List<Guid> childs = new List<Guid>();
                // determine safety childs
                foreach (Guid guid in appStub.SubObjectGuids)
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(appStub.ProjectHandle, guid);
                    if (typeof(ILogicalObject).IsAssignableFrom(stub.ObjectType))
                    {
                        foreach (Guid guidLlogChildren in stub.SubObjectGuids)
                        {
                            IMetaObjectStub stubLlogChildren = APEnvironment.ObjectMgr.GetMetaObjectStub(appStub.ProjectHandle, guidLlogChildren);
                            if (typeof(IDeviceObject).IsAssignableFrom(stubLlogChildren.ObjectType))
                            {
                                childs.Add(stubLlogChildren.ObjectGuid);
                            }
                        }
                    }
                }
                return childs;
            }
        }
        #endregion

        #region implementing ISafetyApplicationObject (COM API) behavior:
        /// <summary>
        /// Implementation of method
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IObjectListEntry> ApplicationObjects
        {
            // The getter is an iterator, so it runs on each enumeration rather than when the
            // property is read. It refills the entries only when the list is empty, so a list that
            // stays empty is retried on the next enumeration.
            get
            {
                if (_currentEntries.Count == 0)
                {
                    UpdateObjectList();
                }
                foreach (SafetyEditor.PinUtil.IObjectEntry item in _currentEntries)
                {
                    // Each enumeration creates new ObjectListEntry values from the current
                    // entries' name, domain, type, version and content CRC.
                    yield return new ObjectListEntry(item.Name, item.Domain, item.Type, item.Version, item.ContentCrc);
                }
            }
        }
        #endregion
    }
}
