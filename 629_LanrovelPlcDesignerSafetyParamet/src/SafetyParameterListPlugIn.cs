namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;
    using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
    using Lanrovel.Model.Device;
    using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
    using Lanrovel.PlcDesigner.Parameter.Contracts;
    using Lanrovel.PlcDesigner.SafetyParameterList.Contracts;
    using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Model;
    using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Properties;
    using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.WizardPages;
    using Lanrovel.PlcDesigner.Utilities.Contracts;
    using ISafetyData = Lanrovel.PlcDesigner.SafetyParameterList.Contracts.ISafetyData;

    /// <summary>
    /// The SafetyParameterList plug-in for PLC Designer.
    /// </summary>
    [TypeGuidAttribute("{B272A01D-8E17-4A0B-B552-82842B61EA75}")]
    [SystemInterfaceAttribute("Lanrovel.PlcDesigner.SafetyParameterList.Contracts.ILanrovelSafetyParameterListPlugIn")]
    public class SafetyParameterListPlugIn : SafetyDataBase, ILanrovelSafetyParameterListPlugIn, ISystemInstanceRequiresInitialization
    {
        #region Member Variables

        /// <summary>
        /// Initialization indicator.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Registration indicator of the LES-Adapter
        /// </summary>
        private bool isLesAdapterRegistered;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyParameterListPlugIn"/> class.
        /// </summary>
        public SafetyParameterListPlugIn()
        {
            this.isInitialized = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Method for retrieving a notification, when the system instances are available.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // HINT: Workaround for MEF. The plug-in gets loaded by Mef in all kinds of processes, e.g:
            // OpenLcdfOffline, LanrovelFirmwareUpdate, etc.

            // Check whether current process is a designer to make sure that plugin Init only be loaded in PlcDesigner process or elrevia process

            string processName = Process.GetCurrentProcess().ProcessName;
            // This is a case-insensitive substring match on the process name. Any other process
            // that loads the plug-in never calls Init, so no handlers are registered there.
            if (processName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0
                || processName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Init();
            }
        }

        /// <summary>
        /// Class to exclude that an object removal solely takes place on the device's safety parameter data.
        /// </summary>
        public class ObjectRemovalLockedException : Exception
        {
            /// <summary>
            /// Initialize a new instance of the <see cref="ObjectRemovalLockedException"/>
            /// </summary>
            /// <param name="message">The exception message.</param>
            public ObjectRemovalLockedException(string message)
                : base(message)
            {
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Init()
        {
            if (isInitialized)
            {
                return;
            }

            // The flag is set before the dependency check. A failed check is therefore not
            // retried, and Init does its work at most once per instance.
            isInitialized = true;

            // Check if required dependencies are available and disable the plug-in if any of it is missing.
            if (!AreAllReferencedPlugInsAvailable())
            {
                // The plug-in stays inert: no device, project, parameter or online handlers are
                // registered.
                return;
            }

            // Register events for identifying the changes within device update process.
            var deviceManager = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceManager11>();
            // UpdateDeviceRemoving blocks removal of safety data during the update. DeviceUpdated
            // then decides afterwards whether to add or remove it.
            deviceManager.DeviceUpdated += this.DeviceManager_DeviceUpdated;
            deviceManager.UpdateDeviceRemoving += this.DeviceManager_UpdateDeviceRemoving;

            // register for events
            this.ObjectManager.ProjectClosing += new ProjectClosingEventHandler(this.ObjectManager_ProjectClosing);
            // TransactionCompleted is attached only when a project becomes primary and detached
            // only when a primary project closes. Inserts are therefore observed only in the
            // primary project.
            var projects = SystemInstances.Engine.Projects;
            projects.BeforePrimaryProjectSwitched += Projects_BeforePrimaryProjectSwitched;
            projects.AfterPrimaryProjectSwitched += Projects_AfterPrimaryProjectSwitched;
            if (APEnvironment.LanrovelParameter != null)
            {
                APEnvironment.LanrovelParameter.OnInitSafetyData += LanrovelParameter_OnInitSafetyData;
            }

            ((PELTELOR.ElreVia.Core.Online.IOnlineManager9)SystemInstances.OnlineMgr).AfterOfflineBootApplication += SafetyParameterListPlugIn_AfterOfflineBootApplication;
        }

        private void ObjectManager_ProjectClosing(object sender, PELTELOR.ElreVia.Core.Objects.ProjectClosingEventArgs e)
        {
            // Detaching only for the primary project mirrors the attach done in
            // AfterPrimaryProjectSwitched.
            IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(e.ProjectHandle);
            if (project != null && project.Primary)
            {
                DetachTransactionCompleted(project);
            }
        }

        /// <summary>
        /// Attach the <see cref="IProjectStructure2.TransactionCompleted"/> event handler
        /// </summary>
        /// <param name="project">The project whose structure is observed.</param>
        private void AttachTransactionCompleted(IProject project)
        {
            if (project == null)
            {
                return;
            }

            // Project structures that are not IProjectStructure2 are silently not observed.
            var projStructure = ((IObjectManager8)SystemInstances.ObjectMgr).GetProjectStructure(project.Handle) as IProjectStructure2;
            if (projStructure != null)
            {
                projStructure.TransactionCompleted += TransactionCompleted;
            }
        }

        /// <summary>
        /// Detach the <see cref="IProjectStructure2.TransactionCompleted"/> event handler
        /// </summary>
        /// <param name="project">The project whose structure is no longer observed.</param>
        private void DetachTransactionCompleted(IProject project)
        {
            if (project == null)
            {
                return;
            }

            var projStructure = ((IObjectManager8)SystemInstances.ObjectMgr).GetProjectStructure(project.Handle) as IProjectStructure2;
            if (projStructure != null)
            {
                projStructure.TransactionCompleted -= TransactionCompleted;
            }
        }

        private void TransactionCompleted(object sender, PSChangedEventArgs psChangedEventArgs)
        {
            foreach (var psChange in psChangedEventArgs.Changes)
            {
                // Check whether object is inserted
                if (psChange.Action == PSChangeAction.Inserted)
                {
                    // Get guid of affected node.
                    var projectHandle = psChange.AffectedNode.ProjectHandle;
                    var objectGuid = psChange.AffectedNode.ObjectGuid;

                    // Check if change comes from an undo process
                    var undoManager = this.ObjectManager.GetUndoManager(projectHandle);
                    if (undoManager != null)
                    {
                        if (undoManager.InUndo || undoManager.InRedo)
                        {
                            // This returns rather than continues, so one undo or redo state skips
                            // every remaining change in the batch.
                            return;
                        }
                    }

                    // Check if inserted object is a device object
                    if (IsOfType<IDeviceObject>(projectHandle, objectGuid))
                    {
                        // get object
                        var deviceMetaO = this.ObjectManager.GetObjectToRead(projectHandle, objectGuid);
                        if (deviceMetaO == null)
                        {
                            // Returning here also ends processing of all later changes in the same
                            // transaction.
                            return;
                        }

                        var device = deviceMetaO.Object as IDeviceObject;
                        if (device == null)
                        {
                            return;
                        }

                        var devicesToCheck = new List<IDeviceObject>();

                        // In case it is safety adapter, check the connected EtherCAT slaves
                        if (device.DeviceIdentification.Type == 4096)
                        {
                            // Slaves found below this device are each checked in addition to the
                            // device itself.
                            var etherCatSlaves = APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(device, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);
                            devicesToCheck.AddRange(etherCatSlaves);

                            // PLC-20017 re-create node for safety card too
                            InsertSafetyNode(device);
                        }
                        else
                        {
                            devicesToCheck.Add(device);
                        }

                        // InsertSafetyNode decides per device whether a node is needed. Devices
                        // that already hold safety data are left alone.
                        foreach (var toCheck in devicesToCheck)
                        {
                            InsertSafetyNode(toCheck);
                        }
                    }
                }
            }
        }

        private void SafetyParameterListPlugIn_AfterOfflineBootApplication(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e)
        {
            // Get original device object
            var applicationMetaO = this.ObjectManager.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, e.GuidObject);
            // The application guid is resolved in the primary project only. Events for objects not
            // found there do nothing.
            var application = applicationMetaO?.Object as IApplicationObject;
            if (application != null)
            {
                var myObject = this.ObjectManager.GetObjectToRead(application.MetaObject.ProjectHandle, application.DeviceGuid);
                var deviceObject = myObject?.Object as IDeviceObject;
                if (deviceObject == null)
                {
                    return;
                }

                if (deviceObject.DeviceIdentification.Type == 4096)
                {
                    // This message is informational only. The offline boot is not stopped, and it
                    // fires only for Type 4096 devices that already hold a safety data child.
                    if (deviceObject.MetaObject.SubObjectGuids.Any(subObjectGuid => this.IsOfType<ISafetyData>(deviceObject.MetaObject.ProjectHandle, subObjectGuid)))
                    {
                        SystemInstances.Engine.MessageService.Information(Resources.OfflineBootProjectContainsSafteyParameter);
                    }
                }
            }
        }

        private void InsertSafetyNode(IDeviceObject deviceObject)
        {
            // check if the device has safety description
            bool hasSafetyDescription = this.HasSafetyDescription(deviceObject);

            // Check if the device object contains safety data object
            bool containsSafetyData = deviceObject.MetaObject.SubObjectGuids.Any(subObjectGuid => this.IsOfType<ISafetyData>(deviceObject.MetaObject.ProjectHandle, subObjectGuid));

            if (hasSafetyDescription && !containsSafetyData)
            {
                // PLC-13825
                // check whether we allow modify device object in online mode when current device is used online
                var onlineUIServices = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<PELTELOR.ElreVia.OnlineUI.IOnlineUIServices5>();
                // Adding a child to a device that is in use online needs an explicit allowance.
                // The Begin and End calls bracket the add only in that case.
                bool onlineModification = onlineUIServices.IsUsedOnline(this.ObjectManager.GetMetaObjectStub(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid));
                if (onlineModification)
                {
                    onlineUIServices.BeginAllowOnlineModification();
                }

                // The description and data checks are repeated inside this call, so at most one
                // node is added per device.
                AddSafetyDataToDeviceObject(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);

                if (onlineModification)
                {
                    onlineUIServices.EndAllowOnlineModification();
                }
            }
        }

        /// <summary>
        /// An device update process was triggert. Adapt content regarding Safety data.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The current <see cref="DeviceEventArgs">event args</see></param>
        private void DeviceManager_DeviceUpdated(object sender, PELTELOR.ElreVia.DeviceObject.DeviceEventArgs e)
        {
            int projectHandle = e.ProjectHandle;
            Guid objectGuid = e.ObjectGuid;

            // The object is read before the undo check. A device that no longer exists ends
            // processing without touching the undo manager.
            var currentDeviceMetaO = this.ObjectManager.GetObjectToRead(projectHandle, objectGuid);
            if (currentDeviceMetaO == null)
            {
                return;
            }

            var undoManager = this.ObjectManager.GetUndoManager(e.ProjectHandle);
            if (undoManager != null)
            {
                if (undoManager.InUndo || undoManager.InRedo)
                {
                    // Undo and redo restore or drop safety data themselves, so no nodes are added
                    // or removed here then.
                    return;
                }
            }

            var currentDeviceObject = currentDeviceMetaO.Object as IDeviceObject;
            if (currentDeviceObject == null)
            {
                return;
            }

            bool hasSafetyDescription = this.HasSafetyDescription(currentDeviceObject);
            // Both flags are taken before any change, which makes the two branches below mutually
            // exclusive. A device with both a description and data keeps its data, and one with
            // neither stays unchanged.
            bool containsSafetyData = currentDeviceObject.MetaObject.SubObjectGuids.Any(subObjectGuid => this.IsOfType<ISafetyData>(projectHandle, subObjectGuid));

            if (containsSafetyData && !hasSafetyDescription)
            {
                // Remove all instances of type SafetyData
                var safteyDataGuidCollection = new List<Guid>();
                // Guids are collected first so that no object is removed while SubObjectGuids is
                // being enumerated.
                foreach (Guid dataGuid in currentDeviceObject.MetaObject.SubObjectGuids)
                {
                    if (this.IsOfType<ISafetyData>(projectHandle, dataGuid))
                    {
                        safteyDataGuidCollection.Add(dataGuid);
                    }
                }

                // PLC-6140 do not show dialog asking if safety object shall be deleted, and delete them at each update
                foreach (Guid guid in safteyDataGuidCollection)
                {
                    // Removal happens on every update without asking the user, as the note above
                    // records.
                    this.ObjectManager.RemoveObject(projectHandle, guid);
                }
            }

            if (hasSafetyDescription && !containsSafetyData)
            {
                this.AddSafetyDataToDeviceObject(projectHandle, objectGuid);
            }
        }

        /// <summary>
        /// An device update process was triggert. Adapt content regarding Safety data.
        /// Catch events triggert before the <see cref="DeviceManager_DeviceUpdated"/> event occurs.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The current <see cref="DeviceCancelEventArgs">event args</see></param>
        private void DeviceManager_UpdateDeviceRemoving(object sender, DeviceCancelEventArgs e)
        {
            // restrict removal of safety data objects during update device process,
            // because update device process removes first all objects within the LcdfClass
            // and therefore all references connecting the safetydata objects to any other device object
            // will be removed.
            if (!IsOfType<ISafetyData>(e.ProjectHandle, e.ObjectGuid))
            {
                return;
            }

            // Only ISafetyData objects are protected. Every other removal requested by the update
            // goes ahead.
            e.Cancel(new ObjectRemovalLockedException("Safety data object may not be removed during device update process."));
        }

        private void Projects_BeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (!this.isLesAdapterRegistered)
            {
                this.isLesAdapterRegistered = true;
            }
        }

        private void Projects_AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject == null)
            {
                return;
            }

            // Attach the TransactionCompleted event
            this.AttachTransactionCompleted(newProject);

            // register for undo events
            try
            {
                // The handler is subscribed on the undo manager of each project that becomes
                // primary.
                var undoManager = this.ObjectManager.GetUndoManager(newProject.Handle) as IUndoManager6;

                if (undoManager != null)
                {
                    undoManager.AfterEndCompoundAction += UndoManager_AfterEndCompoundAction;
                }
            }
            catch (InvalidProjectHandleException)
            {
                // This seems possible due to timing conditions (1. calculationthread 2. userthread)
                // in python code Projects.PrimaryProject.Primary is still 'True' BUT Projects.PrimaryProject is 'None'
                // this results in the exception 'InvalidProjectHandleException' hold at object manager.
                // ->happens for example on project switch to project B (fast ~ 200ms) then switch back to project A
                return;
            }
        }

        private void UndoManager_AfterEndCompoundAction(object sender, EventArgs e)
        {
            // The primary project's undo manager is read, not the sender. The check therefore
            // always concerns the project that is current now.
            var undoManager = this.ObjectManager.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle) as IUndoManager6;
            if (undoManager == null)
            {
                return;
            }

            // PLC-218: 'library devices' risen the device dropability of application device and visa verse. After readding the device
            // the dropability can't be removed as it comes back again after the device update is done!
            // => Clear all undos after the device update.
            if (undoManager.NextUndoAction == "RaiseDeviceUpdated" && !undoManager.InCompoundAction)
            {
                // This discards the primary project's whole undo history, but only after the
                // device update's compound action has closed.
                undoManager.Clear();
            }
        }

        private void LanrovelParameter_OnInitSafetyData(object sender, OnInitSafetyDataEventArgs e)
        {
            // Only the concrete SafetyData type can be filled. Other ISafetyData implementations
            // are ignored.
            var safetyData = e.SafetyData as SafetyData;
            if (safetyData == null)
            {
                return;
            }

            // The result is null when the guid is not a device object.
            // InitializeSafetyParameterSet returns on null.
            var deviceObject = this.ObjectManager.GetObjectToRead(safetyData.MetaObject.ProjectHandle, e.DeviceObjectGuid).Object as IDeviceObject;

            this.InitializeSafetyParameterSet(deviceObject, safetyData);
        }

        private void AddSafetyDataToDeviceObject(int projectHandle, Guid deviceObjectGuid)
        {
            var deviceObject = this.ObjectManager.GetObjectToRead(projectHandle, deviceObjectGuid).Object as IDeviceObject;

            // This guard makes repeated calls for the same device add at most one safety data
            // node.
            if (deviceObject != null && this.HasSafetyDescription(deviceObject) && !HasSafetyData(deviceObject))
            {
                var safteyData = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<ISafetyData>(new Guid("{DA4E00AE-E391-45D9-9570-C9ABB8255D10}"));

                // The object name matches the text shown in SafetyDataWizardPage.
                this.ObjectManager.AddObject(projectHandle, deviceObjectGuid, Guid.NewGuid(), safteyData, "Safety parameter set", -1);
            }
        }

        private bool IsOfType<T>(int projectHandle, Guid objectGuid) where T : IObject
        {
            var metaObject = ObjectManager.GetMetaObjectStub(projectHandle, objectGuid);
            // Only the stub's type is checked, without loading the object. Derived types of T also
            // match.
            return typeof(T).IsAssignableFrom(metaObject.ObjectType);
        }

        /// <summary>
        /// Gets the lanrovel device.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object unique identifier.</param>
        /// <returns>instance of Lanrovel device object.</returns>
        private IDevice GetDevice(int projectHandle, Guid objectGuid)
        {
            // The signature matches the delegate that CommunicationAdapter receives. The lookup
            // keys on objectGuid alone.
            return APEnvironment.LanrovelLesAdapter.GetLesDevice(objectGuid)?.GetDeviceFromLes();
        }

        /// <summary>
        /// Gets the safety description.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>instance of safety description object.</returns>
        private SafetyDescription GetSafetyDescription(IDevice device)
        {
            var safetyDescriptionProvider = APEnvironment.EngineeringSystemProvider.SafetyDescriptionProvider;
            var safetyParameterSetVersions = safetyDescriptionProvider.GetAvailableParametersetVersions(device, null, DriveMode.Default);
            // The highest available version is used; for versions 1, 2 and 3, version 3 is
            // requested. This query uses DriveMode.Default, whereas HasSafetyDescription uses
            // Onboard, so a device can pass one check and fail the other.
            return safetyDescriptionProvider.GetSafetyDescription(device, null, safetyParameterSetVersions.Max(), DriveMode.Default);
        }

        /// <summary>
        /// Initializes the safety parameter set.
        /// </summary>
        /// <param name="deviceObject">The device object. This is to pass the link between LCDF file (Offline) and Paramset file.</param>
        /// <param name="safetyData">Object of Safety-parameter Data.</param>
        private void InitializeSafetyParameterSet(IDeviceObject deviceObject, SafetyData safetyData)
        {
            if (deviceObject == null || safetyData == null)
            {
                return;
            }

            var device = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceObject.MetaObject.ObjectGuid)?.GetDeviceFromLes();

            // Only a set that was never filled is initialized. Any stored parameter set or a
            // nonzero CRC leaves the data untouched, and a CRC of 0 counts as empty.
            if (device == null || safetyData.SafeyParameterset != null || safetyData.SafetyParametersetCrc != 0)
            {
                return;
            }

            var deviceDescription = APEnvironment.EngineeringSystemProvider.DescriptionManager.GetDescription(device);

            var safetyDescription = this.GetSafetyDescription(device);
            if (deviceDescription?.Identity == null || safetyDescription == null)
            {
                return;
            }

            // The same reference is handed to both DeviceInformation and CommunicationAdapter.
            var connectionContext = new object();
            var deviceInformation = new Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor.DeviceInformation(deviceDescription.Identity.EncodedType ?? string.Empty, deviceDescription.Identity.Version, string.Empty, string.Empty, connectionContext, safetyDescription.DescriptionFile);

            var communicationAdapter = new Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Adapters.CommunicationAdapter(connectionContext, deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid, this.GetDevice);

            var hostAdapter = new Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Adapters.HostAdapter(deviceObject.MetaObject, this.GetDevice(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid));

            var safetyEditorInformation = new Lanrovel.Safety.Integration.EditorFactory.SafetyEditorInformation(deviceInformation, safetyDescription.DescriptionFile, new List<Lanrovel.Safety.Integration.Adapters.ISafetyAdapter>()
            {
                communicationAdapter,
                hostAdapter,
            });

            var safetyEditorProperties = new Lanrovel.Safety.Integration.EditorFactory.SafetyEditorProperties()
            {
                ReadOnly = false,
                UseLargeIcons = false,
                DeviceDescriptionLanguage = Lanrovel.Engineering.CultureSettings.Language,
            };

            // If the editor directory is missing, GetSafetyEditorDirectory throws. The exception
            // then propagates to the raiser of OnInitSafetyData.
            var factoryResult = Lanrovel.Safety.Integration.EditorFactory.SafetyEditorFactory.CreateSafetyEditor(safetyEditorInformation, safetyEditorProperties, this.GetSafetyEditorDirectory());

            // On an error or an unavailable editor nothing is written. The CRC stays 0, so a later
            // OnInitSafetyData tries again.
            if (!factoryResult.HasError && !factoryResult.IsUnavailable)
            {
                var safetyEditor = factoryResult.SafetyEditor;
                var parameterSetData = safetyEditor.ParameterSetData.ResultObject;
                // Both the CRC and the data are stored before the device is marked dirty.
                safetyData.SafetyParametersetCrc = parameterSetData.Checksum;
                safetyData.SafeyParameterset = parameterSetData.GetParameterSetData();

                this.SetDirty(deviceObject);

                // The editor is closed only after the parameter data has been copied out of it.
                safetyEditor.Close();
                communicationAdapter.Dispose();
            }
        }

        private void SetDirty(IDeviceObject deviceObject)
        {
            APEnvironment.LanrovelLesAdapter.SetLesDeviceDirty(deviceObject.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Gets the safety editor directory.
        /// </summary>
        /// <returns>Safety-Parameter-Editor directory information.</returns>
        private System.IO.DirectoryInfo GetSafetyEditorDirectory()
        {
            System.IO.DirectoryInfo toReturn = Lanrovel.PlcDesigner.SafetyParameterList.Contracts.SafetyEnvironment.SafetyParameterEditorDirectory;

            if (toReturn == null)
            {
                // safety editor directory not found -> critical definition error
                throw new System.IO.DirectoryNotFoundException("Safety Editor directory can not be found");
            }

            return toReturn;
        }

        private bool AreAllReferencedPlugInsAvailable()
        {
            return APEnvironment.LanrovelUtilities != null && APEnvironment.LanrovelLesAdapter != null && APEnvironment.LanrovelParameter != null;
        }

        #endregion
    }
}
