/*
 * Hosts an external safety parameter editor inside the plugin's editor view and keeps the
 * project's SafetyData object in step with it. SetObject binds the instance to a project object,
 * and Reload(bool) then checks the device read through the LES adapter, settles the parameter-set
 * version and safety description, creates the safety editor through SafetyEditorFactory with a
 * communication adapter and a host adapter, and initializes it from the stored parameter set and
 * checksum. Parameter changes, closing the safety editor and changes of version or drive mode
 * write the parameter set and CRC back into SafetyData, save it and mark the LES device dirty.
 * Changing version or drive mode closes and recreates the safety editor, carrying the current
 * parameter values over. The initializing and working flags keep initialization from storing data
 * and keep editor creation from running twice at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.SafetyParameterList.Contracts;
using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Adapters;
using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor.View;
using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor.ViewModel;
using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Model;
using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Properties;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Integration.EditorFactory;
using ISafetyEditor = Lanrovel.Safety.Integration.EditorFactory.ISafetyEditor;
using ISafetyEditorController = Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor.ViewModel.ISafetyEditorController;
using SafetyParameterSetDataResult = Lanrovel.Safety.Integration.Adapters.Result<Lanrovel.Safety.Integration.EditorFactory.SafetyParameterSetData>;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor
{
    [TypeGuid("{FDA038AE-8B83-4157-989F-70D3EBAD285B}")]
    public class SafetyParameterListEditor : IEditor, ISafetyEditorController
    {
        #region Members

        /// <summary>
        /// Receives the safety editor control or, on failure, an error, message or package notice;
        /// the view owns the hosting surface.
        /// </summary>
        private readonly SafetyParameterListEditorView safetyParameterListEditorView;

        /// <summary>
        /// Passed to the safety editor as its owner window once it has been created.
        /// </summary>
        private readonly IntPtr parentWindowHandle;

        /// <summary>
        /// Null while no safety editor is open; set by CreateSafetyEditor and cleared by
        /// SafetyEditorOnClosing.
        /// </summary>
        private ISafetyEditor safetyEditor;

        /// <summary>
        /// State the safety editor reported when it last closed, handed back to Initialize so a
        /// recreated editor can continue from it.
        /// </summary>
        private SafetyEditorState safetyEditorState;

        /// <summary>
        /// Created by SetObject; every read, modify and save goes through it, so SetObject must run
        /// before any of them.
        /// </summary>
        private ObjectAccess objectAccess;

        /// <summary>
        /// One adapter per safety editor instance, disposed when that editor closes; while it is
        /// null the online and offline calls do nothing.
        /// </summary>
        private CommunicationAdapter communicationAdapter;

        private IConnection lesConnection;

        /// <summary>
        /// Looked up in the command manager after the safety editor reports a downloaded parameter
        /// set.
        /// </summary>
        private readonly System.Guid SaveParameterSetCommandGuid = new System.Guid("{7445CE6C-829B-4398-BEE7-15A39F85DD55}");

        /// <summary>
        /// True only while safetyEditor.Initialize runs, so change events raised by initialization
        /// are not stored back as user changes.
        /// </summary>
        private bool initializing;

        /// <summary>
        /// Guards CreateSafetyEditorControl against re-entry; a nested call returns false at once.
        /// </summary>
        private bool working;

        #endregion

        #region Constructors

        /// <summary>
        /// Subscribes to project closing and object removal so an open safety editor is closed, and
        /// thereby stored, before its object goes away.
        /// </summary>
        public SafetyParameterListEditor(SafetyParameterListEditorView safetyParameterListEditorView, IntPtr parentWindowHandle)
        {
            this.safetyParameterListEditorView = safetyParameterListEditorView;
            this.parentWindowHandle = parentWindowHandle;
            ObjectManager.ProjectClosing += ObjectManagerOnProjectClosing;
            ObjectManager.ObjectRemoving += ObjectManagerOnObjectRemoving;
            SafetyManager = APEnvironment.EngineeringSystemProvider.SafetyManager;
            SafetyDescriptionProvider = APEnvironment.EngineeringSystemProvider.SafetyDescriptionProvider;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Closes only when the removed object is the one bound here, matched by both project
        /// handle and object guid.
        /// </summary>
        private void ObjectManagerOnObjectRemoving(object sender, ObjectCancelEventArgs objectCancelEventArgs)
        {
            if (objectCancelEventArgs.ProjectHandle == ProjectHandle &&
                objectCancelEventArgs.ObjectGuid == ObjectGuid)
            {
                CloseSafetyEditor();
            }
        }

        private void ObjectManagerOnProjectClosing(object sender, ProjectClosingEventArgs projectClosingEventArgs)
        {
            CloseSafetyEditor();
        }

        #endregion

        #region IEditor Interface

        /// <summary>
        /// Specifies the object to be associated with the editor.
        /// </summary>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="objectGuid">Object guid</param>
        public void SetObject(int nProjectHandle, System.Guid objectGuid)
        {
            this.ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;

            objectAccess = new ObjectAccess(this.ProjectHandle, this.ObjectGuid);
        }

        /// <summary>
        /// Reloads the object to be associated with the editor from the project
        /// and updates the editor's display, if necessary.
        /// </summary>
        public void Reload()
        {
        }

        #endregion

        /// <summary>
        /// Runs when the safety editor closes: handlers and the container callback are detached
        /// first so no later event stores into this instance, then the final set and CRC are
        /// written and committed, the closing state is kept, and the control and adapter are
        /// released.
        /// </summary>
        private void SafetyEditorOnClosing(object sender, SafetyEditorClosingEventArgs safetyEditorClosingEventArgs)
        {
            if (safetyEditor == null)
            {
                return;
            }

            safetyEditor.Closing -= SafetyEditorOnClosing;
            safetyEditor.SafetyParameterSetChanged -= SafetyEditor_SafetyParametersetChanged;
            safetyEditor.SafetyParameterSetDownloaded -= SafetyEditorSafetyParameterSetDownloaded;
            SafetyParameterListContainer.Instance.Remove(StoreSafetyParameterData);

            GetObjectToModify();
            SafetyData safetyData = (GetObjectToRead().Object as SafetyData);
            if (safetyData != null)
            {
                // Without parameter set data the stored set and CRC stay unchanged, but Save(true)
                // below still commits.
                if (safetyEditor.ParameterSetData?.ResultObject != null)
                {
                    safetyData.SafeyParameterset = safetyEditor.ParameterSetData.ResultObject.GetParameterSetData();
                    safetyData.SafetyParametersetCrc = safetyEditor.ParameterSetData.ResultObject.Checksum;
                }
            }

            Save(true);

            // Kept for the next Initialize call after recreation.
            safetyEditorState = safetyEditorClosingEventArgs.SafetyEditorState;

            // Clearing the field makes SafetyEditorControl null and a later CloseSafetyEditor a
            // no-op.
            safetyEditor = null;
            // An empty host lets OnVisibilityChanged create a new safety editor the next time the
            // view becomes visible.
            safetyParameterListEditorView.SetSafetyEditorControl(null);
            if (communicationAdapter != null)
            {
                communicationAdapter.Dispose();
                communicationAdapter = null;
            }
        }

        

        /// <summary>
        /// Only a result of true, meaning a safety editor was created and shown, leads to
        /// initialization from stored data and a store back; false and null do nothing further.
        /// </summary>
        internal void Reload(bool createSafetyEditor)
        {
            if (CreateSafetyEditorControl(createSafetyEditor) == true)
            {
                InitializeSafetyEditor();
                StoreSafetyParameterData();
            }
        }

        /// <summary>
        /// Returns true when a safety editor was created and placed in the view, false when
        /// re-entered or when a check failed and the view already shows why, and null when the
        /// checks pass but createSafetyEditor is false or CreateSafetyEditor reported a failure
        /// itself.
        /// </summary>
        private bool? CreateSafetyEditorControl(bool createSafetyEditor, Version parameterSetVersion = null)
        {
            if (working)
            {
                return false;
            }

            // Reset in finally so an exception does not block every later attempt.
            working = true;

            try
            {
                ISafetyManager safetyManager = APEnvironment.EngineeringSystemProvider.SafetyManager;

                // Without the device from the LES adapter neither the safety option nor any
                // description can be determined.
                IDevice deviceFromLes = GetDevice();

                if (deviceFromLes == null)
                {
                    safetyParameterListEditorView.ShowError(Properties.Resources.MissingDeviceDescription);
                    return false;
                }

                var safetyOption = safetyManager.HasParameterisedSafetyOption(
                                      deviceFromLes,
                                      HostApplication.PlcDesigner);

                if (!safetyOption)   
                {
                    safetyParameterListEditorView.ShowError(Properties.Resources.ErrorSafetyOptionNotSupported);
                    return false;
                }
                
                // Read access is enough when a version is already stored; otherwise the variable
                // is replaced below by the object opened for modification.
                var safetyData = GetObjectToRead().Object as SafetyData;
                if (safetyData == null)
                {
                    throw new ApplicationException("Safety Data not available");
                }

                // With no stored version, the requested version is written, or else the highest
                // version the provider offers for the current device and drive mode.
                if (this.ParametersetVersion == null)
                {
                    // can be reset after update from device with newer parameter set version
                    safetyData = (GetObjectToModify().Object as SafetyData);
                    if (safetyData == null)
                    {
                        throw new ApplicationException("Safety Data not available");
                    }
                    if (parameterSetVersion != null)
                    {
                        safetyData.SetParametersetVersion(parameterSetVersion);
                    }
                    else
                    {
                        safetyData.SetParametersetVersion(AvaiblableParametersetVersions.Max());
                    }
                }

                // The description depends on version and drive mode, so it is rebuilt whenever a
                // version is passed in, as ResetSafetyEditorWithParameterValues always does, and
                // not only when it is missing.
                if (safetyData.SafetyDescription == null || parameterSetVersion != null)
                {
                    // create safety description for parameterset editor
                    safetyData.SafetyDescription = GetSafetyDescription(safetyData, parameterSetVersion);
                    // A missing description file leads to the package notice in place of an
                    // editor.
                    if (safetyData.SafetyDescription?.DescriptionFile == null)
                    {
                        safetyParameterListEditorView.ShowPackageInformation();
                        return false;
                    }
                }

                // CreateSafetyEditor is reached only when createSafetyEditor is true; on success
                // it has already set safetyEditor and subscribed its events.
                if (createSafetyEditor && CreateSafetyEditor(safetyData.SafetyDescription.DescriptionFile))
                {
                    // The view model gets this controller, through which the UI reads and sets
                    // version and drive mode and reaches the hosted safety editor control.
                    SafetyParameterListControl safetyParameterListControl = new SafetyParameterListControl
                    {
                        DataContext = new SafetyParameterListViewModel(this)
                    };

                    safetyParameterListEditorView.SetSafetyEditorControl(safetyParameterListControl);
                    
                    return true;
                }
            }
            catch (Exception exception)
            {
                // Any exception, including missing SafetyData or a missing editor directory, is
                // shown with its full text instead of propagating.
                safetyParameterListEditorView.ShowError(exception.ToString());
                return false;
            }
            finally
            {
                working = false;
            }

            return null;
        }

        /// <summary>
        /// Loads the stored set and CRC together with the last closing state; when nothing is
        /// stored the safety editor keeps whatever content it started with.
        /// </summary>
        private void InitializeSafetyEditor()
        {
            SafetyData safetyData = (objectAccess.GetObjectToRead().Object as SafetyData);
            if (safetyData?.SafeyParameterset != null)
            {
                try
                {
                    initializing = true;
                    safetyEditor.Initialize(safetyData.SafeyParameterset, safetyData.SafetyParametersetCrc, safetyEditorState);
                }
                finally
                {
                    initializing = false;
                }
            }
        }

        /// <summary>
        /// Used after recreation to hand the values taken from the previous safety editor instance
        /// to the new one; throws when recreation left no editor.
        /// </summary>
        private void InitializeSafetyEditor(SafetyParameterValueList parameterValueList)
        {
            if (safetyEditor == null)
            {
                throw new ApplicationException("Safety Editor not created successfully");
            }

            initializing = true;

            try
            {
                safetyEditor.Initialize(parameterValueList, true, safetyEditorState);
            }
            finally
            {
                initializing = false;
            }
        }

        #region ISafetyEditorController

        /// <summary>
        /// Null while no safety editor is open.
        /// </summary>
        public Control SafetyEditorControl => safetyEditor?.Control;

        /// <summary>
        /// Depends on the current DriveMode, so the offered versions can differ per drive mode.
        /// </summary>
        public IEnumerable<Version> AvaiblableParametersetVersions
        {
            get
            {
                return SafetyDescriptionProvider.GetAvailableParametersetVersions(GetDevice(), null, DriveMode);
            }
        }

        /// <summary>
        /// The getter yields null when there is no SafetyData or no stored version; the setter
        /// ignores an equal value, otherwise stores the new version, recreates the safety editor
        /// with its current values and marks the LES device dirty.
        /// </summary>
        public Version ParametersetVersion
        {
            get
            {
                var safetyData = GetObjectToRead()?.Object as SafetyData;
                return safetyData?.GetParametersetVersion();
            }
            set
            {
                if (ParametersetVersion == value)
                {
                    return;
                }

                var safetyData = GetObjectToModify()?.Object as SafetyData;
                if (safetyData == null)
                {
                    return;
                }

                safetyData.SetParametersetVersion(value);

                ResetSafetyEditorWithParameterValues();

                var deviceObject = GetDeviceObject();

                if (deviceObject?.MetaObject != null)
                {
                    APEnvironment.LanrovelLesAdapter.SetLesDeviceDirty(deviceObject.MetaObject.ObjectGuid);
                }
            }
        }

        /// <summary>
        /// Stores the current data, captures the values, closes the editor, recreates it for the
        /// version now held in SafetyData, fills it with the captured values and stores again; the
        /// values must be captured before closing because the closing handler clears safetyEditor.
        /// </summary>
        private void ResetSafetyEditorWithParameterValues()
        {
            if (safetyEditor != null)
            {
                var safetyData = GetObjectToModify()?.Object as SafetyData;

                StoreSafetyParameterData();

                var parameterValueList = GetParameterValueList();

                CloseSafetyEditor();
                // Passing the version explicitly forces a rebuilt description even when it did not
                // change; for a drive mode change, for example, the version stays the same but the
                // description is rebuilt for the new drive mode.
                if (CreateSafetyEditorControl(createSafetyEditor:true, parameterSetVersion: safetyData?.GetParametersetVersion()) == true)
                {
                    InitializeSafetyEditor(parameterValueList);
                }

                // If recreation failed, safetyEditor is null here, so only the LES device is
                // marked dirty.
                StoreSafetyParameterData();
            }
        }

        private SafetyParameterValueList GetParameterValueList()
        {
            if (safetyEditor == null)
            {
                throw new ApplicationException("Safety Editor not created successfully");
            }

            return safetyEditor.GetParameterValues();
        }

        public bool IsDriveModeSelectable => SafetyManager.IsDriveModeSelectable(GetDevice());

        /// <summary>
        /// On a device without a selectable drive mode, the device default is returned whatever
        /// SafetyData holds; otherwise the stored mode, or Synchronous when no SafetyData is
        /// readable.
        /// </summary>
        public DriveMode DriveMode
        {
            get
            {
                if (!IsDriveModeSelectable)
                {
                    return SafetyManager.GetDefaultDriveMode(GetDevice());
                }
                var safetyData = GetObjectToRead()?.Object as SafetyData;

                if (safetyData != null)
                {
                    return safetyData.DriveMode;
                }
                return DriveMode.Synchronous;
            }
            set
            {
                // Compares against the effective value, so setting the device default on a device
                // without a selectable drive mode changes nothing.
                if (DriveMode == value)
                {
                    return;
                }

                var safetyData = GetObjectToModify().Object as SafetyData;

                if (safetyData == null)
                {
                    return;
                }

                // Second check against the stored value, which can differ from the effective one
                // returned by the getter.
                if (safetyData.DriveMode == value)
                {
                    return;
                }

                safetyData.DriveMode = value;

                ResetSafetyEditorWithParameterValues();
            }
        }

        /// <summary>
        /// Explicit interface member forwarding to the internal method, so the view model can close
        /// the safety editor.
        /// </summary>
        void ISafetyEditorController.CloseSafetyEditor()
        {
            CloseSafetyEditor();
        }

        public event EventHandler SafetyEditorControlChanged;

        #endregion


        /// <summary>
        /// The view's online manager handlers: after a logout the device is offline for the safety
        /// editor, after an application login online.
        /// </summary>
        internal void SetLesDeviceOffline()
        {
            // Does nothing while no safety editor, and so no adapter, exists.
            communicationAdapter?.SetConnectionState(ConnectionState.Offline);
        }

        internal void SetLesDeviceOnline()
        {
            communicationAdapter?.SetConnectionState(ConnectionState.Online);
        }

        /// <summary>
        /// Only asks the safety editor to close; storing and cleanup happen in
        /// SafetyEditorOnClosing.
        /// </summary>
        internal void CloseSafetyEditor()
        {
            safetyEditor?.Close();
        }

        /// <summary>
        /// Changes raised while initializing are skipped, so loading stored data does not
        /// immediately write it back.
        /// </summary>
        private void SafetyEditor_SafetyParametersetChanged(object sender, EventArgs e)
        {
            if (!this.initializing)
            {
                StoreSafetyParameterData();
            }
        }

        #region Serializable

        /// <summary>
        /// These wrappers need objectAccess, which SetObject creates.
        /// </summary>
        public void Save(bool bCommit)
        {
            objectAccess.Save(bCommit);
        }

        public IMetaObject GetObjectToRead()
        {
            return objectAccess.GetObjectToRead();
        }

        public IMetaObject GetObjectToModify()
        {
            return objectAccess.GetObjectToModify();
        }

        public int ProjectHandle { get; set; }

        public System.Guid ObjectGuid { get; set; }

        #endregion

        /// <summary>
        /// Get device object for access to the LES
        /// </summary>
        /// <returns>Device object</returns>
        public IDeviceObject GetDeviceObject()
        {
            // The device object is taken to be the parent of the safety data object in the
            // project.
            IMetaObject safetyDataObject = GetObjectToRead();

            IDeviceObject deviceObject = ObjectManager.GetObjectToRead(ProjectHandle,
                safetyDataObject.ParentObjectGuid).Object as IDeviceObject;
            return deviceObject;
        }

        /// <summary>
        /// Resolved from the component manager on each access.
        /// </summary>
        private IObjectManager ObjectManager => ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectManager>();

        private SafetyDescription GetSafetyDescription(SafetyData safetyData, Version parameterSetVersion)
        {
            if (safetyData == null)
            {
                throw new ArgumentNullException(nameof(safetyData));
            }

            IDevice deviceFromLes = GetDevice();
            // An explicit version takes precedence over the one stored in SafetyData; the current
            // DriveMode is passed as well.
            return APEnvironment.EngineeringSystemProvider.SafetyDescriptionProvider.GetSafetyDescription(
                deviceFromLes,
                null,
                parameterSetVersion ?? safetyData.GetParametersetVersion(),
                DriveMode);
        }

        /// <summary>
        /// Goes from the device object to its LES connection by object guid and returns null when
        /// there is no connection.
        /// </summary>
        private IDevice GetDevice()
        {
            IDeviceObject deviceObject = GetDeviceObject();
            var connection = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceObject.MetaObject.ObjectGuid);
            return connection?.GetDeviceFromLes();
        }

        private IDevice GetDevice(int projectHandle, System.Guid deviceGuid)
        {
            return this.GetDevice();
        }

        /// <summary>
        /// Builds device information from the description identity and the device object, using
        /// empty strings for missing parts, and asks the factory for a safety editor; on success it
        /// wires owner window, events and the container callback, otherwise it shows an unavailable
        /// result as a message and any other failure as an error.
        /// </summary>
        private bool CreateSafetyEditor(FileInfo safetyDescriptionFile)
        {
            var descriptionManager = APEnvironment.EngineeringSystemProvider.DescriptionManager;
            var device = this.GetDevice();
            var description = descriptionManager.GetDescription(device);
            var deviceObject = this.GetDeviceObject();

            // The same engineering device object goes into both the device information and the
            // communication adapter.
            var scannerFieldbusManager = new EngineeringDeviceObject();

            var safetyDeviceInformation = new DeviceInformation(
                encodedType: description?.Identity?.EncodedType ?? string.Empty,
                version: description?.Identity?.Version,
                deviceType: deviceObject?.DeviceInfo?.Name ?? string.Empty,
                deviceName: deviceObject?.MetaObject?.Name ?? string.Empty,
                engineeringDevice: scannerFieldbusManager,
                descriptionFile: safetyDescriptionFile);

            // GetDevice is passed as a delegate so the adapter fetches the device each time it
            // needs it.
            communicationAdapter = new CommunicationAdapter(
                engineeringDevice: scannerFieldbusManager,
                deviceProjectHandle: deviceObject.MetaObject.ProjectHandle,
                deviceObjectGuid: deviceObject.MetaObject.ObjectGuid,
                this.GetDevice);

            var hostAdapter = new HostAdapter(deviceObject?.MetaObject, this.GetDevice(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid));

            var info = new SafetyEditorInformation(
                safetyDeviceInformation,
                safetyDescriptionFile,
                new List<ISafetyAdapter>
                {
                    communicationAdapter,
                    hostAdapter
                });

            // An editable editor with small icons and descriptions in the current UI language.
            var properties = new SafetyEditorProperties
            {
                ReadOnly = false,
                UseLargeIcons = false,
                DeviceDescriptionLanguage = CultureSettings.Language
            };

            var result = SafetyEditorFactory.CreateSafetyEditor(
                info,
                properties,
                GetSafetyEditorDirectory());

            if (!(result.HasError || result.IsUnavailable))
            {
                safetyEditor = result.SafetyEditor;

                safetyEditor.SetOwnerWindowHandle(parentWindowHandle);

                safetyEditor.SafetyParameterSetChanged += SafetyEditor_SafetyParametersetChanged;
                safetyEditor.Closing += SafetyEditorOnClosing;
                safetyEditor.SafetyParameterSetDownloaded += SafetyEditorSafetyParameterSetDownloaded;
                // A device's parameter-set save (the LES adapter's save dialog) stores this list's set afterwards.
                SafetyParameterListContainer.Instance.Add(StoreSafetyParameterData);

                return true;
            }
            else
            {
                if (result.IsUnavailable)
                {
                    safetyParameterListEditorView.ShowMessage(result.Message);
                }
                else{
                    safetyParameterListEditorView.ShowError(result.Message);
                }
            }

            return false;
        }

        /// <summary>
        /// After the safety editor downloads a set, offers to run the save command for the device's
        /// parameter set; if the command is missing or disabled the user is only told it is
        /// unavailable.
        /// </summary>
        private void SafetyEditorSafetyParameterSetDownloaded(object sender, EventArgs e)
        {
            var saveParameterSetCommand = APEnvironment.Engine.CommandManager.GetCommand(SaveParameterSetCommandGuid);

            if (saveParameterSetCommand != null && saveParameterSetCommand.Enabled)
            {
                var answer = MessageBox.Show(
                    Resources.SaveParameterSetDeviceMessage,
                    Resources.SaveParameterSetTitle,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Asterisk);
                if (answer == MessageBoxResult.Yes)
                {
                    saveParameterSetCommand.ExecuteBatch(null);
                }
            }
            else
            {
                MessageBox.Show(
                    Resources.SaveParameterSetNotAvailableMessage,
                    Resources.SaveParameterSetTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);

            }
        }

        /// <summary>
        /// Throws when no directory is configured; CreateSafetyEditorControl catches this and shows
        /// it as an error.
        /// </summary>
        private static DirectoryInfo GetSafetyEditorDirectory()
        {
            var directory = SafetyEnvironment.SafetyParameterEditorDirectory;

            if (directory == null)
            {
                throw new DirectoryNotFoundException("Safety Editor directory can not be found");
            }

            return directory;
        }

        /// <summary>
        /// Throws when SafetyData cannot be opened for modification; writes set and CRC only while
        /// a safety editor with parameter set data exists, but always marks the LES device dirty.
        /// </summary>
        private void StoreSafetyParameterData()
        {
            var safetyDataObject = GetObjectToModify();
            var safetyData = safetyDataObject?.Object as SafetyData;
            if (safetyData == null)
            {
                throw new ApplicationException("Safety data not valid");
            }

            SafetyParameterSetDataResult parameterSetData = safetyEditor?.ParameterSetData;
            if (parameterSetData != null)
            {
                safetyData.SafeyParameterset = parameterSetData.ResultObject.GetParameterSetData();
                safetyData.SafetyParametersetCrc = parameterSetData.ResultObject.Checksum;

                // Written back through the object manager and then committed.
                ObjectManager.SetObject(safetyDataObject, true, this);

                Save(true);
            }

            var deviceObject = GetDeviceObject();
            APEnvironment.LanrovelLesAdapter.SetLesDeviceDirty(deviceObject.MetaObject.ObjectGuid);
        }

        #region Properties

        private ISafetyManager SafetyManager { get; }

        private ISafetyDescriptionProvider SafetyDescriptionProvider { get; }

        #endregion

        #region Event raiser

        protected virtual void OnSafetyEditorControlChanged()
        {
            SafetyEditorControlChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

    }
}
