/*
 * Reacts to host events for the motion and logic plug-in: pasting, downloads, project loading,
 * compiling, message output, object and device changes, project-structure changes, primary-project
 * switches and executed commands. Most handlers take the project handle and object guid from the
 * event, read the objects through APEnvironment and pass them to helpers such as
 * MultiCoreProjectHandler, MultiCoreTaskUtilities, Compile and AxisConnectionHelper. The shared
 * state consists of _ProjectWasLoaded, which limits the post-load step to once per primary
 * project, the ProjectStructure whose Changed and TransactionCompleted events are subscribed, and
 * a single MotionNodeCalledFromEvents instance that several handlers forward to. The
 * structure-change handlers only fire after Projects_PrimaryProjectSwitched has subscribed them
 * for the new project.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.ApplicationObject;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Contracts;


namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin
{

    [TypeGuid("{3A4266FF-1EB7-4adc-A6E7-EDBC9CB7A679}")]
    [SystemInterface("Lanrovel.PlcDesigner.MotionAndLogicDrive.Contracts.ILanrovelMotionAndLogic")]
    internal partial class PlugInMain : ILanrovelMotionAndLogic, ISystemInstanceRequiresInitialization
    {
        
        #region SVNodesPastingInterception
        /// <summary>
        /// Drops pasted multicore settings objects when the target project already holds one. For
        /// example, if the list is [A, FAST_Multicore_Settings, B] and the project already has such
        /// an object, index 1 is removed and [A, B] is pasted.
        /// </summary>
        private void PlugInMain_SVNodesPastingInterception(object sender, SVNodesPastingEventArgs e)
        {
            // Walks backwards so that RemoveAt(i) only shifts entries that have already been
            // visited. Walking forwards would skip the item after each removal.
            for (int i = e.ObjectsToPaste.Count - 1; i >= 0; i--)
            {
                var pastedObject = e.ObjectsToPaste[i] as IPastedObject2;
                // Entries that are not IPastedObject2 cannot be checked by name and are always
                // pasted.
                if (pastedObject == null) continue;

                // Skip if it's not what we are interested in.
                if (pastedObject.Name != "FAST_Multicore_Settings") continue;

                // Skip if we already have one at the destination.
                var allGuids = APEnvironment.ObjectMgr.GetAllObjects(e.ProjectHandle, "FAST_Multicore_Settings");
                // The lookup covers only the project as it stands before the paste. If several
                // settings objects arrive in one paste and the project has none, all of them are
                // kept.
                if (allGuids != null && allGuids.Length > 0)
                {
                    e.ObjectsToPaste.RemoveAt(i);
                }
            }
        }
        #endregion

        #region OnCustomSpecificDownloadData-Behandlung

        private void LanrovelEssential_OnCustomSpecificDownloadData(object sender, OnCustomSpecificDownloadDataEventArgs e)
        {
            // Hands the download's custom tag node and application guid to the multicore writer,
            // so the multicore settings are added to that application's download data.
            MultiCoreDataTransfer.WriteMulticoreSettingsToPlc(e.ComplexNodeForAddingCustomTag, e.ApplicationGuid);
        }

        #endregion // OnCustomSpecificDownloadData-Behandlung

        #region ProjectLoaded-Behandlung

        private void ObjectMgr_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            // The flag makes AxisConnectionHelper.ProjectLoaded run once per primary project, even
            // if load-finished fires again. Projects_PrimaryProjectSwitched clears it, so the next
            // project gets its own call.
            if (!_ProjectWasLoaded)
            {
                _ProjectWasLoaded = true;
                //Execute post load code here
                AxisConnectionHelper.ProjectLoaded();
            }
        }
        #endregion // ProjectLoaded-Behandlung

        #region CalledFromEvents()

        private bool _isInitialized;

        /// <summary>
        /// One instance is created with the plug-in and shared by ObjectAdded, DevicePlugging and
        /// ObjectRenamed. CalledFromEvents exposes that same instance, so outside callers see the
        /// state those handlers build up.
        /// </summary>
        private readonly MotionNodeCalledFromEvents _motionNodeCalledFromEventsCalledFromEvents = new MotionNodeCalledFromEvents();

        public MotionNodeCalledFromEvents CalledFromEvents
        {
            get
            {
                return _motionNodeCalledFromEventsCalledFromEvents;
            }
        }

        #endregion 

        #region Compiler-Behandlung

        private void LanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
        {
            // Skip offline code generation (only consider ApplicationGuid for now)
            if (e.ApplicationGuid == Guid.Empty) return;

            // For a real application the four steps run in this order: the multicore settings
            // check, the multicore GVL handling, Compile.AfterCompile, then generation of
            // reference parameters. All four get the same application guid or event.
            MultiCoreCompileChecker.CheckMultiCoreSettings(e.ApplicationGuid);
            MultiCoreGvlHandler.HandleGvlMulticore(e.ApplicationGuid);
            Compile.AfterCompile(e);
            MotionNodeUtilities.GenerateReferenceParameter(e);
        }

        // Workaround: Task overlapping message can not be suppressed
        // Exclude messages for motion tasks
        private void LanguageModelMgr_FilterMessages(object sender, FilterMessageOutputEventArgs e)
        {
            // The category is matched by a substring of its type's full name, so any category type
            // whose name contains that text qualifies.
            if (e.MessageCategory.GetType().FullName.Contains("CompilerMessageCategory"))
            {
                // Number is nullable; when it is null the comparison below is false and the
                // message passes through.
                uint? errorNumber = (e.Message as IMessage4).Number;

                // Only this one message number is considered; every other compiler message is left
                // as it is.
                if (errorNumber == 373u)
                {
                    // Reads the primary project's active application and collects its multicore
                    // tasks, which are the tasks whose names are matched against the message text.
                    IProject primaryProject = APEnvironment.Engine?.Projects?.PrimaryProject;

                    List<ITaskObject> motionTasks = MultiCoreTaskUtilities
                        .GetMultiCoreTasks(
                            (APEnvironment.ObjectMgr.GetObjectToRead(
                                primaryProject.Handle, primaryProject.ActiveApplication)
                                .Object) as IApplicationObject, true);

                    if(motionTasks == null)
                    {
                        return;
                    }

                    foreach (var task in motionTasks)
                    {
                        // The task name is wrapped in single quotes before matching. A task named
                        // Axis therefore matches text containing 'Axis' but not 'Axis2'. One
                        // matching task is enough to hide the message.
                        if (e.Message.Text.Contains("'" + task.Name + "'"))
                        {
                            e.Ignore = true;
                        }
                    }
                }
            }
        }

        #endregion  // Compiler-Behandlung

        #region ObjectMgr-Behandlung
        /// <summary>
        /// Pasted objects skip everything here, including SetAxisGuid. For any other added object,
        /// a device notifies the motion node and applies its device-description multicore items. A
        /// task configuration on a multicore-capable PLC gets its multicore objects initialised. A
        /// task on such a PLC that lacks the motion property gets one. SetAxisGuid then runs for
        /// every object that reaches the end of the method.
        /// </summary>
        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            // If the object is being pasted (copying & pasting
            // a device for example) skip all the processing below.
            var eventArgs = e as ObjectAddedEventArgs2;
            if (eventArgs.PastedObject != null)
            {
                return;
            }

            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            IDeviceObject device = metaObject.Object as IDeviceObject;
            if (device != null)
            {   // Call ObjectAdded in every Node after adding a FAST PLC or an AxisEnc to the TreeView

                // FAST_Multicore Start
                _motionNodeCalledFromEventsCalledFromEvents.ObjectAdded(device);
                MultiCoreProjectHandler.ReadAndApplyMulticoreDevDescCustomItems(device);
                // FAST_Multicore End
            }

            // This check is independent of the device branch above. The task-configuration and
            // task checks exclude each other.
            ITaskConfigObject taskConfig = metaObject.Object as ITaskConfigObject;
            if (taskConfig != null)
            {
                // Finds the PLC that owns the task configuration and reads its device object,
                // because multicore capability is a property of the PLC, not of the configuration.
                IMetaObjectStub plcMeta = APEnvironment.DeviceMgr.GetPlcDevice(taskConfig.MetaObject.ProjectHandle, taskConfig.MetaObject.ObjectGuid);
                if (MultiCoreProjectHandler.IsPlcMulticoreCapable((IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(plcMeta.ProjectHandle, plcMeta.ObjectGuid).Object))
                {
                    MultiCoreProjectHandler.InitializeMulticoreObjectsAfterNewProjectCreated(taskConfig);
                }
            }
            else
            {
                ITaskObject task = metaObject.Object as ITaskObject;
                if (task != null)
                {
                    IMetaObjectStub plcMeta = APEnvironment.DeviceMgr.GetPlcDevice(task.MetaObject.ProjectHandle, task.MetaObject.ObjectGuid);
                    // The HasMotionProperty check keeps a task that already has the property from
                    // getting a second one.
                    if (MultiCoreProjectHandler.IsPlcMulticoreCapable((IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(plcMeta.ProjectHandle, plcMeta.ObjectGuid).Object) &&
                        !MultiCoreTaskUtilities.HasMotionProperty(task))
                    {
                        MultiCoreTaskUtilities.AddMotionProperty(task);
                    }
                }
            }
            Compile.SetAxisGuid(e.ProjectHandle, e.ObjectGuid);
        }

        /// <summary>
        /// Blocks deleting a multicore settings object while its PLC is multicore-capable. Objects
        /// with no PLC above them are never blocked. Settings objects under a PLC that is not
        /// capable can be deleted.
        /// </summary>
        private void ObjectMgr_ObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            IMetaObjectStub objToRemove = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            IMetaObjectStub parentPlc = APEnvironment.DeviceMgr.GetPlcDevice(e.ProjectHandle, e.ObjectGuid);

            if (parentPlc == null)
            {
                return;
            }

            IDeviceObject parentDeviceObj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(parentPlc.ProjectHandle, parentPlc.ObjectGuid).Object;

            // IsAssignableFrom also catches types derived from MulticoreSettingsObject.
            if (typeof(MulticoreSettingsObject).IsAssignableFrom(objToRemove.ObjectType) && MultiCoreProjectHandler.IsPlcMulticoreCapable(parentDeviceObj))
            {
                // Passing an exception to Cancel both stops the removal and supplies the text of
                // the reason.
                e.Cancel(new Exception("This object can not be removed."));
            }
        }
        #endregion // ObjectMgr-Behandlung


        #region DeviceMgr-Behandlung

        private void deviceManager_DevicePlugging(object sender, DeviceCancelEventArgs e)
        {
            _motionNodeCalledFromEventsCalledFromEvents.DevicePlugging(sender, e);
        }

        /// <summary>
        /// After any device update, the axis guid is set and axis connections are refreshed.
        /// Devices then have their multicore custom items reapplied. For a SoftPlcLogic device, the
        /// multicore objects are initialised when it is capable and the settings object is removed
        /// when it is not. Updating a PLC to a variant without multicore support therefore deletes
        /// its settings object. Other device types are left as they are.
        /// </summary>
        private void deviceManager_DeviceUpdated(object sender, DeviceEventArgs e)
        {
            Compile.SetAxisGuid(e.ProjectHandle, e.ObjectGuid);
            MotionNode.AxisConnectionHelper.Refresh();

            IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as IDeviceObject;
            if (device != null)
            {
                MultiCoreProjectHandler.ReadAndApplyMulticoreDevDescCustomItems(device);

                if (device.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic && MultiCoreProjectHandler.IsPlcMulticoreCapable(device))
                {
                    MultiCoreProjectHandler.InitializeMulticoreObjectsAfterPlcUpdated(device.MetaObject.ProjectHandle, device);
                }
                else if (device.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic && !MultiCoreProjectHandler.IsPlcMulticoreCapable(device))
                {
                    MultiCoreProjectHandler.RemoveMulticoreSettingsObject(device);
                }
            }
        }

        #endregion // DeviceMgr-Behandlung

        #region ObjectMgr_ObjectRenamed

        private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            // The motion node handles the rename first, then the axis guid is set again for the
            // renamed object.
            _motionNodeCalledFromEventsCalledFromEvents.ObjectRenamed(sender, e);
            Compile.SetAxisGuid(e.ProjectHandle, e.ObjectGuid);
        }

        #endregion //ObjectMgr_ObjectRenamed


        #region ProjectStructure-Behandlung
        /// <summary>
        /// Shared by ProjectLoadFinished, which sets it once, and Projects_PrimaryProjectSwitched,
        /// which clears it for each new project.
        /// </summary>
        private bool _ProjectWasLoaded;

        /// <summary>
        /// Holds the structure whose events are currently subscribed. It is replaced on every
        /// primary-project switch and is null when no project is primary.
        /// </summary>
        public IProjectStructure9 ProjectStructure;

        /// <summary>
        /// Runs after a whole transaction. It sets three flags from the changes and refreshes axis
        /// connections at most once at the end. The device types that count differ by action: Add
        /// also counts the EtherCAT master, and Remove also counts AXISENC_CONN. For example, a
        /// transaction that removes one axis and adds an unrelated device sets motionAxisWasRemoved
        /// and triggers a single Refresh.
        /// </summary>
        void ProjectStructure_TransactionCompleted(object sender, PSChangedEventArgs e)
        {
            bool motionAxisWasRemoved = false;
            bool motionAxisWasAdded = false;
            bool driveWasMoved = false;

            foreach (var psChange in e.Changes)
            {
                // Type codes are only compared for device nodes; other nodes fall through to the
                // task check below.
                if (psChange.AffectedNode != null && typeof(IDeviceObject).IsAssignableFrom(psChange.AffectedNode.ObjectType))
                {
                    if (psChange.Action == PSChangeAction.Cut)
                    {
                        var device = psChange.AffectedNode.GetObject(false) as IDeviceObject;
                        if (device.DeviceIdentification.Type == Common.DEVICE_TYPE_ETHERCATSLAVE ||
                            device.DeviceIdentification.Type == Common.DEVICE_TYPE_AXIS_UNI ||
                            device.DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_UNI ||
                            device.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatDeviceModule)
                            driveWasMoved = true;
                    }
                    if (psChange.Action == PSChangeAction.Add)
                    {
                        var device = psChange.AffectedNode.GetObject(false) as IDeviceObject;
                        if (device.DeviceIdentification.Type == Common.DEVICE_TYPE_ETHERCATMASTER ||
                            device.DeviceIdentification.Type == Common.DEVICE_TYPE_ETHERCATSLAVE ||
                            device.DeviceIdentification.Type == Common.DEVICE_TYPE_AXIS_UNI ||
                            device.DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_UNI ||
                            device.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatDeviceModule)
                            motionAxisWasAdded = true;
                    }
                    if (psChange.Action == PSChangeAction.Remove)
                    {
                        var device = psChange.AffectedNode.GetObject(false) as IDeviceObject;
                        if (device.DeviceIdentification.Type == Common.DEVICE_TYPE_ETHERCATSLAVE ||
                            device.DeviceIdentification.Type == Common.DEVICE_TYPE_AXIS_UNI ||
                            device.DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_UNI ||
                            device.DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_CONN ||
                            device.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatDeviceModule)
                            motionAxisWasRemoved = true;
                    }
                }
                else if(psChange.AffectedNode != null)
                {
                    // Verify that added tasks have motion properties
                    ITaskObject task = psChange.AffectedNode.GetObject(false) as ITaskObject;
                    // An added task, including a pasted one, without the motion property gets one
                    // added on a multicore-capable PLC, as in ObjectAdded.
                    if(task != null && psChange.Action == PSChangeAction.Add && !MultiCoreTaskUtilities.HasMotionProperty(task))
                    {
                        // As in ObjectAdded, the property is only added when the owning PLC is
                        // multicore-capable.
                        IMetaObjectStub plcMeta = APEnvironment.DeviceMgr.GetPlcDevice(task.MetaObject.ProjectHandle, task.MetaObject.ObjectGuid);
                        if (MultiCoreProjectHandler.IsPlcMulticoreCapable((IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(plcMeta.ProjectHandle, plcMeta.ObjectGuid).Object))
                        {
                            MultiCoreTaskUtilities.AddMotionProperty(task);
                        }
                    }
                }
            }

            // Don't refresh unnecessarily: Only in situations where something necessary was changed.
            if (motionAxisWasAdded || motionAxisWasRemoved || driveWasMoved)
            {
                MotionNode.AxisConnectionHelper.Refresh();
            }
        }

        /// <summary>
        /// Reacts to individual structure changes. Adding an EtherCAT master, slave or device
        /// module triggers a check of the motion axis selection. Removing axes collects their guids
        /// for cleanup, but any other device removed in the same change set suppresses the cleanup.
        /// For example, deleting two axes alone calls CleanMotionAxis with both guids, while
        /// deleting an axis together with a slave calls nothing.
        /// </summary>
        void ProjectStructure_Changed(object sender, PSChangedEventArgs e)
        {
            bool motionAxisWasRemoved = false;
            bool otherDeviceWasRemoved = false;
            bool driveWasMoved = false;
            // Collects only the guids of removed axis and axis-encoder devices. This is the list
            // later passed to CleanMotionAxis.
            List<Guid> deletedMotionAxes = new List<Guid>();

            foreach (var psChange in e.Changes)
            {
                if (psChange.AffectedNode != null && typeof(IDeviceObject).IsAssignableFrom(psChange.AffectedNode.ObjectType))
                {

                    if (psChange.Action == PSChangeAction.Add)
                    {
                        var device = psChange.AffectedNode.GetObject(false) as IDeviceObject;
                        if (device.DeviceIdentification.Type == Common.DEVICE_TYPE_ETHERCATMASTER ||
                            device.DeviceIdentification.Type == Common.DEVICE_TYPE_ETHERCATSLAVE ||
                            device.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatDeviceModule)
                            driveWasMoved = true;
                    }
                    else if (psChange.Action == PSChangeAction.Remove)
                    {
                        var device = psChange.AffectedNode.GetObject(false) as IDeviceObject;
                        if (device.DeviceIdentification.Type == Common.DEVICE_TYPE_AXIS_UNI || device.DeviceIdentification.Type == Common.DEVICE_TYPE_AXISENC_UNI)
                        {
                            motionAxisWasRemoved = true;
                            deletedMotionAxes.Add(psChange.AffectedNode.ObjectGuid);
                        }
                        else
                            otherDeviceWasRemoved = true;
                    }
                }
                else if (psChange.AffectedNode != null && typeof(ITaskObject).IsAssignableFrom(psChange.AffectedNode.ObjectType) && psChange.Action == PSChangeAction.SubsequentTransformation)
                {

                    // Workaround: because of the fact that OnChanges method is not called
                    // after changing task-kind, we will do it manually.
                    var task = (ITaskObject)APEnvironment.ObjectMgr.GetObjectToRead(psChange.AffectedNode.ProjectHandle, psChange.AffectedNode.ObjectGuid).Object;
                    // A sync task whose kind has been changed away from Motion must have its sync
                    // flag cleared in the motion task properties of its application.
                    if (MultiCoreTaskUtilities.IsSyncTask(task) && task.KindOf != KindOfTask.Motion)
                    {
                        Guid applicationGuid = Guid.Empty;
                        IMetaObjectStub plcMeta = APEnvironment.DeviceMgr.GetPlcDevice(task.MetaObject.ProjectHandle, task.MetaObject.ObjectGuid);
                        // Checks every application of the owning PLC. If several are parents, the
                        // last match wins. If none is found, the guid stays empty and nothing is
                        // changed.
                        foreach (var application in APEnvironment.LanrovelUtilities.Application.GetApplications(plcMeta.ObjectGuid))
                        {
                            if (APEnvironment.LanrovelUtilities.Application.IsApplicationParent(application.ApplicationGuid, task.MetaObject))
                            {
                                applicationGuid = application.ApplicationGuid;
                            }
                        }
                        if (applicationGuid != Guid.Empty)
                        {
                            // False switches off the sync-task setting stored for this task name.
                            MultiCoreTaskUtilities.SetMotionTaskPropertySyncTask(applicationGuid, task.Name, false);
                        }
                    }
                }
            }

            if(driveWasMoved)
            {
                MotionNode.AxisConnectionHelper.ValidateMotionAxisSelection();
            }
            
            // Don't clean up unnecessarily: Only when motion axes were removed
            // and no other device was removed as well.
            if (motionAxisWasRemoved && !otherDeviceWasRemoved) //e.g. deletion
            {
                MotionNode.AxisConnectionHelper.CleanMotionAxis(deletedMotionAxes);
            }
        }

        /// <summary>
        /// Detaches the handlers from the old project's structure so that they no longer fire for
        /// it. It then attaches them to the new project and clears the load flag, so
        /// ProjectLoadFinished runs its post-load step again. When newProject is null, no structure
        /// is subscribed.
        /// </summary>
        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (ProjectStructure != null)
            {
                if (ProjectStructure != null)
                {
                    ProjectStructure.Changed -= ProjectStructure_Changed;
                    ProjectStructure.TransactionCompleted -= ProjectStructure_TransactionCompleted;
                    ProjectStructure = null;
                    _ProjectWasLoaded = false;
                }
            }

            // Subscribe to the project structure of the new project.
            if (newProject != null)
            {
                // The explicit cast requires the returned structure to implement
                // IProjectStructure9; otherwise it throws InvalidCastException before anything is
                // subscribed.
                ProjectStructure = (IProjectStructure9)APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
                ProjectStructure.Changed += ProjectStructure_Changed;
                ProjectStructure.TransactionCompleted += ProjectStructure_TransactionCompleted;

                _ProjectWasLoaded = false;
            }
        }

        #endregion //ProjectStructure-Behandlung

        #region AllSystemInstancesAvailable

        /// <summary>
        /// Initialises only inside a host process whose name contains "PlcDesigner" or "ElreVia",
        /// ignoring case. Other processes that load the plug-in skip Init.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            string currentProcess = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            // IndexOf with OrdinalIgnoreCase works as a case-insensitive substring test; a result
            // of 0 or more means the text was found.
            if (currentProcess.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 || currentProcess.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Init();
            }
        }

        #endregion AllSystemInstancesAvailable

        #region OnCommandExecuted

        /// <summary>
        /// Compared with CommandGuid to recognise the new-project command among all executed
        /// commands.
        /// </summary>
        private static readonly Guid CmdNewProject = new Guid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}");

        private void OnCommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            // Cancelled runs of the command and all other commands are ignored.
            if (e.CommandGuid == CmdNewProject && !e.ExcecutionCancelled)
            {
                // Motion profile versions are only refreshed when the command actually left a
                // primary project open; the newest version is then selected.
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    LanrovelMotionProfiles.Singleton.UpdateAvailableVersions();
                    LanrovelMotionVersion.SetNewestVersion(false);
                }
            }
        }

        #endregion OnCommandExecuted
    }
}
