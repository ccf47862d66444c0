namespace Lanrovel.Implementations.SafetyEditorController
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using EASYStarter.Commands;
    using Engineering;
    using Engineering.ApplicationController.Contracts.Services;
    using Engineering.ApplicationLogic.Contracts.Services;
    using Engineering.ConnectionManager.Contracts.Model;
    using Engineering.ConnectionManager.Contracts.Services;
    using Engineering.Device.Contracts.Services;
    using Engineering.ProjectManager.Contracts.Services;
    using Engineering.SafetyEditor.Contracts.Model;
    using Engineering.SafetyEditor.Contracts.Services;
    using Gui.DataTransfer;
    using Microsoft.Practices.Unity;
    using Model.Device;
    using Model.ProjectManager;
    using Properties;
    using Safety.Integration.Adapters;
    using Safety.Integration.EditorFactory;
    using Adapters;
    using ISafetyEditor = Lanrovel.Safety.Integration.EditorFactory.ISafetyEditor;
    using ConnectionState = Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState;
    using SafetyParameterSetDataResult = Lanrovel.Safety.Integration.Adapters.Result<Lanrovel.Safety.Integration.EditorFactory.SafetyParameterSetData>;

    #region DeviceInformation

    /// <summary>
    /// Implements <see cref="ISafetyDeviceInformation"/> interface which is needed to create a safety editor instance.
    /// </summary>
    public class DeviceInformation : ISafetyDeviceInformation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInformation"/> class.
        /// </summary>
        /// <param name="encodedType">The device type of the device that contains the Safety Editor.</param>
        /// <param name="version">The version of the device that contains the Safety Editor.</param>
        /// <param name="deviceType">The device type of the device that contains the Safety Editor.</param>
        /// <param name="deviceName">The name of the device that contains the Safety Editor.</param>
        /// <param name="engineeringDevice">The engineering device the user interface is based on.</param>
        /// <param name="descriptionFile">The description file to start the Safety Editor.</param>
        public DeviceInformation(string encodedType, Version version, string deviceType, string deviceName, object engineeringDevice, FileInfo descriptionFile)
        {
            EncodedType = encodedType;
            Version = version;
            EngineeringDevice = engineeringDevice;
            DeviceType = deviceType;
            DeviceName = deviceName;
            DescriptionFile = descriptionFile;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the device type of the device that contains the Safety Editor.
        /// </summary>
        public string EncodedType { get; private set; }

        /// <summary>
        /// Gets the version of the device that contains the safety editor.
        /// </summary>
        public Version Version { get; private set; }

        /// <summary>
        /// Gets the engineering device the user interface is based on.
        /// </summary>
        /// <remarks>
        /// This may be not the device the data are stored on!
        /// </remarks>
        public object EngineeringDevice { get; private set; }

        /// <summary>
        /// Gets the device type string that can be shown in the message box to the user
        /// </summary>
        /// <remarks>
        /// This may be not the device type the data are stored on!
        /// </remarks>
        public string DeviceType { get; private set; }

        /// <summary>
        /// Gets the device name only (w/o additional information) to be shown on the user interface
        /// </summary>
        /// <remarks>
        /// This may be not the device the data are stored on!
        /// </remarks>
        public string DeviceName { get; private set; }

        /// <summary>
        /// Gets the description file to start the Safety Editor.
        /// </summary>
        public FileInfo DescriptionFile { get; private set; }

        #endregion
    }

    #endregion

    #region SafetyEditorController

    /// <summary>
    /// Controller implementation that allows creating, initializing, uploading, downloading and closing of safety editors.
    /// </summary>
    /// <remarks>
    /// Ensure that you first create a safety editor instance with <see cref="CreateSafetyEditorControl()"/> before calling
    /// <see cref="ShowHelp()"/>.
    /// </remarks>
    internal class SafetyEditorController : ISafetyEditorController, IDisposable
    {
        #region Fields

        /// <summary>
        /// Specifies device type information about the device whose properties are currently showed in the EASY Starter.
        /// </summary>
        private readonly IDevice context;

        // Specifies device type information about the device where the safety data are stored.
        private IDevice dataDevice;

        // Specifies device type information about the device where the communication settings are made – normally this is the linked device or may be the context.
        private IDevice communicationDevice;

        /// <summary>
        /// Specifies the handle of the window which shall be the owner of the user interface.
        /// </summary>
        /// <remarks>
        /// This enforce the user to close the user interface for handling the owner window.
        /// If no parent window is set this controller tries to find the currently focused window and use this.
        /// The window is focused when the Safety Editor could be shown as otherwise the application would be closed immediately.
        /// In case this is not intended the parent window handle could be set via the corresponding constructor.
        /// </remarks>
        private readonly IntPtr? parentWindowHandle;

        /// <summary>
        /// The safety editor instance based on the context and type information
        /// </summary>
        private ISafetyEditor safetyEditor;

        /// <summary>
        /// Network Driver implementation of the <see cref="ISafetyAdapter"/> for the safety editor
        /// </summary>
        private CommunicationAdapter communicationAdapter;

        /// <summary>
        /// Indicates whether this instance is disposed
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The module in the safety slot
        /// </summary>
        private IDeviceModule safetyModule;

        /// <summary>
        /// Contains the data
        /// </summary>
        private SafetyEditorData safetyEditorData;

        /// <summary>
        /// Caches the control because each ISafetyEditor holds its own WPF instance and only one WPF instance can be
        /// displayed at the time.
        /// </summary>
        private Control safetyEditorControl;

        /// <summary>
        /// invokes initializing; -> prevents change events calling
        /// </summary>
        private bool initializing;

        /// <summary>
        /// contains the tracing  instance for SafetyEditorController
        /// </summary>
        private readonly ITracing tracing;

        /// <summary>
        /// Backing field for the DeviceInformation property, which raises DeviceInformationChanged
        /// on every assignment, including an assignment of the same text.
        /// </summary>
        private string deviceInformation;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyEditorController"/> class.
        /// </summary>
        public SafetyEditorController(IDevice device, IntPtr? parentWindowHandle)
        {
            // Tracing is taken before anything else because UpdateDevices at the end of the
            // constructor already writes trace entries.
            this.context = device;
            this.tracing = SystemManager.GetTracing(this);

            if (Engineering.SystemManager.IsInitialized)
            {
                Engineering.SystemManager.InjectServices(this);
            }

            this.parentWindowHandle = parentWindowHandle;
            // Injection runs here whether or not the system manager reports it is initialized, so
            // the dependency properties are set before UpdateDevices reads DeviceLinks,
            // OfflineFrameFacade and ApplicationLogic.
            Engineering.SystemManager.InjectServices(this);

            // Chooses the data and communication devices once at construction; link added or
            // removed events re-run this choice only after an editor has been created and
            // subscribed to them.
            this.UpdateDevices();
        }

        #endregion

        #region Management Dependency Injections

        /// <summary>
        /// Gets or sets the <see cref="IDescriptionManager"/> through dependency to read the description service.
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="IDeviceModuleManager"/> through dependency to read the descriptions of
        /// the external device modules.
        /// </summary>
        [Dependency]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDeviceModuleManager DeviceModuleManager { get; set; }

        /// <summary>
        /// Gets or sets a reference to the <see cref="ISafetyManager"/> service.
        /// </summary>
        [Dependency]
        public ISafetyManager SafetyManager { get; set; }

        /// <summary>
        /// Gets or sets a reference to the <see cref="ISafetyDescriptionProvider"/> service.
        /// </summary>
        [Dependency]
        public ISafetyDescriptionProvider SafetyDescriptionProvider { get; set; }

        /// <summary>
        /// Gets or sets a reference to the <see cref="IDeviceLinks"/> service which should allow read and write access to links.
        /// </summary>
        [Dependency]
        public IDeviceLinks DeviceLinks { get; set; }

        /// <summary>
        /// Gets or sets a reference to the <see cref="IOfflineFrameFacade"/> service which should check in which mode the Safety editor
        /// is started.
        /// </summary>
        [Dependency]
        public IOfflineFrameFacade OfflineFrameFacade { get ; set ; }

        /// <summary>
        /// Gets or sets a reference to the <see cref="IApplicationLogic"/> service which should check whether 2 devices are compatible.
        /// </summary>
        [Dependency]
        public IApplicationLogic ApplicationLogic { get; set; }

        /// <summary>
        /// Gets or sets a reference to the <see cref="IProjectManager"/> service which should allow read and write access to the project manager.
        /// </summary>
        [Dependency]
        public IProjectManager ProjectManager { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the safety editor instance
        /// </summary>
        public Control SafetyEditorControl
        {
            get
            {
                return safetyEditorControl;
            }

            private set
            {
                safetyEditorControl = value;
                // Listeners are notified on every assignment, including null, so a host can drop
                // the old control before a new one arrives.
                OnSafetyEditorControlChanged();
            }
        }

        /// <summary>
        /// Gets the safety module instance
        /// </summary>
        /// <remarks>The device of the safety module is the linked device, not the current one</remarks>
        public IDeviceModule SafetyModule => GetSafetyModule(dataDevice);

        /// <summary>
        /// An enumeration containing every available parameter version
        /// </summary>
        public IEnumerable<Version> AvailableParameterSetVersions => SafetyDescriptionProvider.GetAvailableParametersetVersions(dataDevice, SafetyModule, DriveMode);

        /// <summary>
        /// Gets or sets a the current versions of the reference parameterset version
        /// </summary>
        /// <remarks>
        /// This result in call of <see cref="ResetSafetyEditorWithParameterValues"/> as the parameters need to be mapped to the new descriptions
        /// </remarks>
        public Version ParameterSetVersion
        {
            get
            {
                // The version is stored per data device, so with a linked device the context
                // device's own version is neither read nor written here.
                return SafetyManager.GetParametersetVersion(dataDevice);
            }

            set
            {
                SafetyManager.SetParametersetVersion(dataDevice, value);
                SafetyManager.SetModified(dataDevice);

                // Changing the version takes effect only through a full close and re-create of the
                // editor; with no open editor the reset does nothing and only the stored version
                // changes.
                ResetSafetyEditorWithParameterValues();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the safety editor instance.
        /// </summary>
        /// <returns>
        /// True if the safety editor could be created, otherwise false.
        /// </returns>
        public bool CreateSafetyEditorControl()
        {
            this.tracing.EnterMethod();
            var success = this.CreateSafetyEditorControl(null);
            this.tracing.LeaveMethod(success);
            return success;
        }

        /// <summary>
        /// Creates the safety editor instance.
        /// </summary>
        /// <returns>
        /// True if the safety editor could be created, otherwise false.
        /// </returns>
        public bool CreateSafetyEditorControl(Version parametersetVersion)
        {
            this.tracing.EnterMethod(parametersetVersion);

            // Clearing the control first lets listeners drop the previous editor's control even
            // when creation below fails.
            this.SafetyEditorControl = null;

            this.safetyEditorData = ProjectManager.GetDataElement<SafetyEditorData>(this.dataDevice);

            // The description is resolved again when the project data has never been set or when a
            // version is requested explicitly, as during a reset after a version or drive mode
            // change.
            if (!this.safetyEditorData.Initialized || parametersetVersion != null)
            {
                this.safetyModule = this.GetSafetyModule(this.dataDevice);

                SafetyDescription safetyDescription = parametersetVersion != null ?
                    this.SafetyDescriptionProvider.GetSafetyDescription(this.dataDevice, this.safetyModule, parametersetVersion, this.DriveMode) :
                    this.SafetyDescriptionProvider.GetSafetyDescription(this.dataDevice, this.safetyModule, this.DriveMode);

                // Setting the file marks the project data as initialized even when the provider
                // returns no description, so a later call without a version does not look it up
                // again.
                this.safetyEditorData.SafetyDescriptionFile = safetyDescription?.DescriptionFile;

                // Only a device with no stored version takes the one from the description; an
                // existing version is kept.
                if (this.ParameterSetVersion == null)
                {
                    this.ParameterSetVersion = safetyDescription?.ParametersetVersion;
                }
            }

            var success = false;
            // Without a description file no editor is created, and the method returns false
            // without changing Message or IsCurrentlyUnavailable.
            if (this.safetyEditorData.SafetyDescriptionFile != null)
            {
                success = this.CreateSafetyEditor();

                if (success)
                {
                    if (this.parentWindowHandle != null)
                    {
                        // The owner handle is applied only when the factory was given one;
                        // otherwise the editor chooses its owner window itself.
                        this.safetyEditor.SetOwnerWindowHandle((IntPtr)this.parentWindowHandle);
                    }

                    // This handler is removed in SafetyEditorOnClosing, while the link and
                    // download handlers are removed in CloseSafetyEditor.
                    this.safetyEditor.SafetyParameterSetChanged += this.SafetyEditorOnSafetyParametersetChanged;
                    this.SafetyEditorControl = this.safetyEditor.Control;
                    // Together with the property setter, listeners receive
                    // SafetyEditorControlChanged twice for one successful creation.
                    this.OnSafetyEditorControlChanged();
                }
            }

            this.tracing.LeaveMethod(success);
            return success;
        }

        /// <summary>
        /// Sets the safety editor control enabled/disabled.
        /// </summary>
        /// <param name="isEnabled">
        /// If true, all user interaction with safety controls are possible. Otherwise the user cannot do any changes.
        /// </param>
        public void SetSafetyEditorControlEnabled(bool isEnabled)
        {
            this.safetyEditor?.SetSafetyControlEnabled(isEnabled);
        }

        /// <summary>
        /// Shows the help.
        /// </summary>
        public void ShowHelp()
        {
            this.HostAdapter?.ShowHelp();
        }

        /// <summary>
        /// Informs listeners that the SafetyEditor was closed
        /// </summary>
        public event EventHandler SafetyEditorClosed;

        #endregion

        #region Implementation of ISafetyEditorController

        /// <summary>
        /// Initializes the loaded safety editor
        /// </summary>
        /// <returns>
        /// True if the parameters are downloaded successfully otherwise false.
        /// </returns>
        public bool InitializeSafetyEditor()
        {
            this.tracing.EnterMethod();
            var success = false;
            // Throws rather than returning false, so callers must check the result of
            // CreateSafetyEditorControl before initializing.
            if (this.safetyEditor == null)
            {
                throw new ApplicationException("Safety Editor not created successfully");
            }

            // Suppresses SafetyEditorOnSafetyParametersetChanged while the editor loads data, so
            // loading does not store the data back or mark the project as modified; the finally
            // block clears the flag even if Initialize throws.
            this.initializing = true;

            try
            {
                // With no stored parameter set the editor stays uninitialized and the method
                // returns false.
                if (this.SafetyManager.HasSafetyParameterset(this.dataDevice))
                {
                    byte[] safetyParameterSetBlob = this.SafetyManager.GetSafetyParameterset(this.dataDevice);
                    var checksum = this.SafetyManager.GetSafetyParametersetCrc(this.dataDevice);
                    this.safetyEditor.Initialize(safetyParameterSetBlob, checksum, this.safetyEditorData.SafetyEditorState);
                    success = true;
                }
            }
            finally
            {
                this.initializing = false;
            }

            this.tracing.LeaveMethod(success);
            return success;
        }

        /// <summary>
        /// Downloads the safety parameterset from device.
        /// </summary>
        public void UploadSafetyParameterSet()
        {
            // Reads from the device only when the project holds no parameter set and the data
            // device is connected, so stored data is never overwritten by an upload.
            if (!this.SafetyManager.HasSafetyParameterset(this.dataDevice))
            {
                var connectionManager = SystemManager.GetService<IConnectionManager>();
                if (connectionManager.GetConnectionState(this.dataDevice) == ConnectionState.Connected)
                {
                    this.safetyEditor.UploadParameterSet();
                }
            }
        }

        /// <summary>
        /// Stores the user interfaces parameter values. If no parameter values are available the return value is null.
        /// </summary>
        /// <returns>Collection containing parameter values</returns>
        public SafetyParameterValueList GetParameterValueList()
        {
            this.tracing.EnterMethod();
            if (this.safetyEditor == null)
            {
                throw new ApplicationException("Safety Editor not created successfully");
            }

            var parameterValueList = this.safetyEditor.GetParameterValues();

            this.tracing.LeaveMethod(parameterValueList);
            return parameterValueList;
        }

        /// <summary>
        /// Initializes the safety editor with stored parameter values
        /// </summary>
        /// <param name="parameterValueList">The stored list of parameter values</param>
        public void InitializeSafetyEditor(SafetyParameterValueList parameterValueList)
        {
            this.tracing.EnterMethod(parameterValueList);
            if (this.safetyEditor == null)
            {
                throw new ApplicationException("Safety Editor not created successfully");
            }

            this.initializing = true;

            try
            {
                // The value list carries user settings across an editor rebuilt for another
                // version or drive mode; the editor maps it to the new description.
                this.safetyEditor.Initialize(parameterValueList, true, this.safetyEditorData.SafetyEditorState);
            }
            finally
            {
                this.initializing = false;
            }

            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Closes the safety editor.
        /// </summary>
        public void CloseSafetyEditor()
        {
            this.tracing.EnterMethod();
            if (this.safetyEditor != null)
            {
                // The Closing handler stays attached, because Close leads to
                // SafetyEditorOnClosing, which clears the editor reference and the control.
                this.safetyEditor.SafetyParameterSetDownloaded -= this.SafetyParameterSetDownloaded;
                this.safetyEditor.Close();
            }

            // Link events are also removed when no editor exists, so this method can be called on
            // a controller that never opened an editor.
            this.DeviceLinks.DeviceLinkAdded -= this.DeviceLinksOnDeviceLinkAdded;
            this.DeviceLinks.DeviceLinkRemoved -= this.DeviceLinksDeviceLinkRemoved;
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Gets a value indicating whether the Safety Editor could be closed.
        /// True if safety editor is not  currently open or can be closed; otherwise false
        /// </summary>
        public bool CanCloseSafetyEditor => this.safetyEditor?.CanClose().Success ?? true;

        /// <summary>
        /// Reference to the host adapter containing the informations about the current device selection
        /// </summary>
        public IHostAdapter HostAdapter { get; private set; }

        /// <summary>
        /// Provides a message explaining a problem occured during creation of a Safety Editor
        /// </summary>
        /// <remarks>
        /// If there occured no problem this property is null or empty and the value of
        /// <see cref="IsCurrentlyUnavailable"/> is false
        /// </remarks>
        public string Message { get; private set; }

        /// <summary>
        /// Indicates whether a Safety Editor cannot be created with the actual settings <see cref="Message"/> provides a reason
        /// </summary>
        /// <remarks>
        /// If this value is true the method <see cref="CreateSafetyEditorControl()"/> will return false. If this value is false
        /// it indicates that the method <see cref="CreateSafetyEditorControl()"/> was either not called yet or returned true.
        /// </remarks>
        public bool IsCurrentlyUnavailable { get; private set; }

        public bool HasSafetyDeviceDescription => this.safetyEditorData?.SafetyDescriptionFile != null;

        public bool IsSafetyEditorClosed => this.safetyEditor == null;

        public void StoreSafetyData()
        {
            this.tracing.EnterMethod();
            if (this.safetyEditor != null)
            {
                // Only a successful result is stored; on failure the project keeps its previous
                // parameter set and its modified flag is left unchanged.
                SafetyParameterSetDataResult parametersetResult = this.safetyEditor.ParameterSetData;
                if (parametersetResult.Success)
                {
                    this.SafetyManager.SetSafetyParameterset(this.dataDevice, parametersetResult.ResultObject.GetParameterSetData(),
                        parametersetResult.ResultObject.Checksum);
                    this.SafetyManager.SetModified(this.dataDevice);
                }
            }

            this.tracing.LeaveMethod();
        }

        public bool IsDriveModeSelectable => this.SafetyManager.IsDriveModeSelectable(this.dataDevice);

        /// <summary>
        /// Gets or sets the drive mode for safety parameterization
        /// </summary>
        /// <remarks>If the parameterset is newer than the one of the device this results in call of <see cref="ResetSafetyEditorWithParameterValues"/></remarks>
        public DriveMode DriveMode
        {
            get
            {
                // Falls back to the context device while dataDevice is still null, which happens
                // when DriveModeSelectable or compatibility checks run during construction.
                var driveMode = this.SafetyManager.GetDriveMode(this.dataDevice ?? this.context);
                // DriveMode.None means nothing is stored, so the device default is returned but
                // not saved.
                if (driveMode == DriveMode.None)
                {
                    driveMode = this.SafetyManager.GetDefaultDriveMode(this.dataDevice ?? this.context);
                }

                return driveMode;
            }
            set
            {
                this.SafetyManager.SetDriveMode(this.dataDevice ?? this.context, value);
                this.SafetyManager.SetModified(this.dataDevice ?? this.context);
                this.ResetSafetyEditorWithParameterValues();
            }
        }

        /// <summary>
        /// Is called when the safety editor control was created, destroyed or got focus.
        /// </summary>
        /// <remarks>
        /// Alternatively <see cref="SafetyEditorControl"/> might be polled for changes.
        /// </remarks>
        public event EventHandler SafetyEditorControlChanged;

        /// <summary>
        /// Preserves the state of the current selected settings, recreates the safety editor, maps the state to the new editor and recreates the gui
        /// </summary>
        /// <remarks>This resets the user interface editor data to the device and initializes the editor. As safety editor or linked device is not connected this runs offline</remarks>
        public void ResetSafetyEditorWithParameterValues()
        {
            this.tracing.EnterMethod();

            if (this.safetyEditor != null)
            {
                // When the editor refuses to close, the reset stops and only Message explains why;
                // no data is stored or changed.
                if (!this.CanCloseSafetyEditor)
                {
                    Message = Resources.CloseNotPossible;
                    return;
                }

                // Storing before the close keeps the current parameter set in the project if the
                // new editor cannot be created.
                this.StoreSafetyData();

                // The values must be read before CloseSafetyEditor, because after closing the
                // editor reference is cleared and GetParameterValueList throws.
                SafetyParameterValueList parameterValueList = this.GetParameterValueList();

                this.CloseSafetyEditor();
                if (this.CreateSafetyEditorControl(this.ParameterSetVersion))
                {
                    this.InitializeSafetyEditor(parameterValueList);
                }

                // Writes the mapped values from the new editor back to the project; if creation
                // failed there is no editor and nothing is stored.
                this.StoreSafetyData();
            }

            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Preserves the state of the current selected settings, recreates the safety editor, loads it to the device and recreates the gui
        /// </summary>
        /// <remarks>This resets the user interface editor data to the device and initializes the editor. As safety editor or linked device is not connected this runs offline</remarks>
        public bool ResetSafetyEditor()
        {
            this.tracing.EnterMethod();
            var success = false;
            if (this.safetyEditor != null)
            {
                if (!this.CanCloseSafetyEditor)
                {
                    Message = Resources.CloseNotPossible;
                    return false;
                }

                this.tracing.Debug("Reset LSPE");

                this.StoreSafetyData();

                this.CloseSafetyEditor();
                // Unlike ResetSafetyEditorWithParameterValues, this keeps the stored version and
                // reloads the editor from the stored parameter set instead of carrying the user's
                // values over.
                success = this.CreateSafetyEditorControl();
                if (success)
                {
                    this.InitializeSafetyEditor();
                }
            }

            this.tracing.LeaveMethod(success);
            return success;
        }

        public string DeviceInformation
        {
            get => this.deviceInformation;
            set
            {
                this.deviceInformation = value;
                this.RaiseDeviceInformationChanged();
            }
        }

        /// <summary>
        /// Is called when the displayed device information is changed
        /// </summary>
        public event EventHandler DeviceInformationChanged;

        #endregion

        #region Configuration

        /// <summary>
        /// Gets the safety module in slot of device
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        /// <returns>
        /// The safety module description or null if no module is plugged in.
        /// </returns>
        private IDeviceModule GetSafetyModule(IDevice device)
        {
            this.tracing.EnterMethod(device);
            var slots = this.DeviceModuleManager.GetSlots(device);
            IDeviceModule safetyModuleDescription = null;
            foreach (ISlot slot in slots)
            {
                // The first slot whose type starts with MSI, case-insensitive, is taken; later
                // matching slots are ignored and null is returned when none matches.
                if (slot.Type.StartsWith(@"MSI", StringComparison.OrdinalIgnoreCase))
                {
                    safetyModuleDescription = this.DeviceModuleManager.GetDeviceModule(slot);
                    break;
                }
            }

            this.tracing.LeaveMethod(safetyModuleDescription);
            return safetyModuleDescription;
        }

        /// <summary>
        /// Creates the safety editor instance.
        /// </summary>
        /// <returns>
        /// True if the safety editor could be created, otherwise false.
        /// </returns>
        private bool CreateSafetyEditor()
        {
            this.tracing.EnterMethod();
            if (this.safetyEditor != null)
            {
                throw new ApplicationException("Safety Editor still opened");
            }

            bool success;

            try
            {
                // The communication adapter uses the communication device, while the host adapter
                // and the description use the data device; with a link these can be two different
                // devices.
                this.communicationAdapter = new CommunicationAdapter(this.communicationDevice);
                this.HostAdapter = new HostAdapter(this.dataDevice, this.safetyModule);

                IDeviceDescription d = this.DescriptionManager.GetDescription(this.dataDevice);
                var protocolHandlers = new List<ISafetyAdapter> { this.communicationAdapter, this.HostAdapter };
                // The communication device is passed as the engineering device, so closing events
                // may name it and not the data device; SafetyEditorOnClosing accepts either one.
                var safetyDeviceInformation = new DeviceInformation(d.Identity.EncodedType, d.Identity.Version, d.ProductName, this.dataDevice.DisplayName, this.communicationDevice, this.safetyEditorData.SafetyDescriptionFile);
                var editorInformation = new SafetyEditorInformation(safetyDeviceInformation, this.safetyEditorData.SafetyDescriptionFile, protocolHandlers);
                var properties = new SafetyEditorProperties
                                     {
                                         ReadOnly = this.IsReadOnly,
                                         UseLargeIcons = true
                                     };
                var directory = this.GetSafetyEditorDirectory();
                FactoryResult factoryResult = SafetyEditorFactory.CreateSafetyEditor(editorInformation, properties, directory);
                if (!factoryResult.HasError && !factoryResult.IsUnavailable)
                {
                    this.safetyEditor = factoryResult.SafetyEditor;
                    this.safetyEditor.Closing += this.SafetyEditorOnClosing;
                    this.safetyEditor.SafetyParameterSetDownloaded += this.SafetyParameterSetDownloaded;

                    // Link events are subscribed only for a created editor, so link changes before
                    // creation do not re-run UpdateDevices.
                    this.DeviceLinks.DeviceLinkAdded += this.DeviceLinksOnDeviceLinkAdded;
                    this.DeviceLinks.DeviceLinkRemoved += this.DeviceLinksDeviceLinkRemoved;

                    this.Message = null;
                    this.IsCurrentlyUnavailable = false;

                    success = true;
                }
                else
                {
                    // A factory error sets IsCurrentlyUnavailable to false and an unavailable
                    // editor sets it to true; both return false and fill Message.
                    this.IsCurrentlyUnavailable = factoryResult.IsUnavailable;
                    this.Message = factoryResult.Message;

                    success = false;
                }
            }
            catch (Exception e)
            {
                this.tracing.Exception(e);
                // An exception is reported as an error and not as unavailable, and the full
                // exception text becomes the user message.
                this.IsCurrentlyUnavailable = false;
                this.Message = e.ToString();

                success = false;
            }

            this.tracing.LeaveMethod(success);
            return success;
        }

        private DirectoryInfo GetSafetyEditorDirectory()
        {
            // CodeBase is a URI, so the path is unescaped to turn encoded characters such as %20
            // back into a file system path.
            UriBuilder uri = new UriBuilder(typeof(SafetyEditorController).Assembly.CodeBase);
            var path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            if (path == null)
            {
                throw new DirectoryNotFoundException("Safety Editor directory can not be found");
            }

            // The editor files are expected in a SafetyEditor folder next to this assembly.
            return new DirectoryInfo(Path.Combine(path, "SafetyEditor"));
        }

        private bool IsReadOnly
        {
            get
            {
                var readOnly = false;

                var applicationController = SystemManager.GetService<IApplicationController>();
                if (applicationController != null)
                {
                    readOnly = applicationController.IsSwitchSet(ApplicationSwitches.ReadOnly);
                }

                // A device edit password overrides the read-only switch only when the switch is
                // off; a password that does not match the project password makes the editor
                // read-only.
                if (!readOnly && !string.IsNullOrEmpty(this.SafetyEditPassword))
                {
                    readOnly = !this.SafetyEditPassword.Equals(this.SafetyManager.ProjectSettingsEditPassword);
                }

                return readOnly;
            }
        }

        private string SafetyEditPassword => this.SafetyManager.GetEditPassword(this.dataDevice);

        #endregion

        #region Callbacks

        /// <summary>
        /// Callback that creates a special dialog in case the parameterset download was successful
        /// and there is inhibited data in the device
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void SafetyParameterSetDownloaded(object sender, EventArgs e)
        {
            // Opens the dialog each time the editor reports a successful download, regardless of
            // sender.
            SafetyParameterSetDownloadedDialogFactory.CreateDialog(
                new SaveParametersetCommand());
        }

        /// <summary>
        /// Is called if any safety data is changed (at any time, even on load)
        /// </summary>
        private void SafetyEditorOnSafetyParametersetChanged(object sender, EventArgs eventArgs)
        {
            if (!this.initializing)
            {
                // Every change outside initialization is written to the project at once, so the
                // project matches the editor even if the editor is never closed normally.
                this.StoreSafetyData();
                this.SafetyManager.SetModified(this.dataDevice);
            }
        }

        void SafetyEditorOnClosing(object sender, SafetyEditorClosingEventArgs safetyEditorClosingEventArgs)
        {
            this.tracing.EnterMethod(sender, safetyEditorClosingEventArgs);
            // Events from an editor that has already been replaced are ignored, so they cannot
            // clear the current editor.
            if (this.safetyEditor == null || sender != this.safetyEditor)
            {
                this.tracing.LeaveMethod();
                return;
            }

            // Closing events that name neither the data nor the communication device are ignored
            // and the editor stays open.
            if (safetyEditorClosingEventArgs.EngineeringDevice != this.dataDevice && safetyEditorClosingEventArgs.EngineeringDevice != this.communicationDevice)
            {
                this.tracing.LeaveMethod();
                return;
            }

            this.safetyEditor.Closing -= this.SafetyEditorOnClosing;
            this.safetyEditor.SafetyParameterSetChanged -= this.SafetyEditorOnSafetyParametersetChanged;

            if (this.safetyEditorData != null)
            {
                this.safetyEditorData.SafetyEditorState = safetyEditorClosingEventArgs.SafetyEditorState;
            }

            // The final parameter set is stored without SetModified, so closing alone does not
            // mark the project as modified.
            this.SafetyManager.SetSafetyParameterset(this.dataDevice, safetyEditorClosingEventArgs.GetParametersetData(), safetyEditorClosingEventArgs.ParameterSetChecksum);
            // Clearing the reference makes IsSafetyEditorClosed true and lets CreateSafetyEditor
            // run again without throwing "still opened".
            this.safetyEditor = null;
            this.SafetyEditorControl = null;
            if (this.communicationAdapter != null)
            {
                this.communicationAdapter.Dispose();
                this.communicationAdapter = null;
            }

            this.RaiseSafetyEditorClosed();
            this.tracing.LeaveMethod();
        }

        #endregion

        #region Event Emitter

        protected virtual void OnSafetyEditorControlChanged()
        {
            this.SafetyEditorControlChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        private void UpdateDevices()
        {
            this.tracing.EnterMethod();
            // An open editor is closed first because the data and communication devices are about
            // to change.
            if (!this.IsSafetyEditorClosed)
            {
                this.CloseSafetyEditor();
            }

            if (this.DeviceLinks.HasLink(this.context) && this.SafetyModuleIsCompatible(this.context))
            {
                // An offline context keeps its own data and uses the linked device for
                // communication; otherwise data comes from the linked device and communication
                // goes through the context.
                if (this.OfflineFrameFacade.IsOfflineElement(this.context))
                {
                    this.dataDevice = this.context;
                    this.communicationDevice = this.DeviceLinks.GetLinkedDevice(this.context);
                    this.DeviceInformation = Resources.UseCommunicationFromLinkedDevices;
                }
                else
                {
                    this.dataDevice = this.DeviceLinks.GetLinkedDevice(this.context);
                    this.communicationDevice = this.context;
                    this.DeviceInformation = Resources.UseDataFromLinkedDevice;
                }
            }
            else
            {
                // Without a link, or when the safety modules do not match, both roles fall back to
                // the context device and the information text is cleared.
                this.dataDevice = this.context;
                this.communicationDevice = this.context;
                this.DeviceInformation = string.Empty;
            }

            this.tracing.LeaveMethod();
        }

        private bool SafetyModuleIsCompatible(IDevice device)
        {
            this.tracing.EnterMethod();
            var success = false;
            try
            {
                if (!this.DeviceLinks.HasLink(device))
                {
                    return false;
                }

                IDevice linkedDevice = this.DeviceLinks.GetLinkedDevice(device);
                IDeviceModule safetyModule = this.GetSafetyModule(device);
                IDeviceModule linkedSafetyModule = this.GetSafetyModule(linkedDevice);
                // When both devices have a safety module, their description types must be equal;
                // otherwise compatibility is decided by application logic.
                if (safetyModule != null && linkedSafetyModule != null)
                {
                    SafetyDescription safetyModuleDescription = this.SafetyDescriptionProvider.GetSafetyDescription(device, safetyModule, this.DriveMode);
                    SafetyDescription linkedSafetyModuleDescription = this.SafetyDescriptionProvider.GetSafetyDescription(linkedDevice, linkedSafetyModule, this.DriveMode);
                    success = safetyModuleDescription.EncodedType.Equals(linkedSafetyModuleDescription.EncodedType);
                }
                else
                {
                    success = this.ApplicationLogic.AreDevicesCompatible(device, linkedDevice);
                }
            }
            catch (Exception e)
            {
                // Any error during the check counts as incompatible, so the devices fall back to
                // the context alone.
                this.tracing.Exception(e);
            }

            this.tracing.LeaveMethod(success);
            return success;
        }
        private void DeviceLinksOnDeviceLinkAdded(object sender, DeviceLinksEventArgs deviceLinksEventArgs)
        {
            this.tracing.EnterMethod(sender, deviceLinksEventArgs);
            // Only links that involve the context device re-run the device choice; any removed
            // link re-runs it.
            if (deviceLinksEventArgs.Device1 == this.context ||deviceLinksEventArgs.Device2 == this.context)
            {
                this.UpdateDevices();
            }

            this.tracing.LeaveMethod();
        }

        private void DeviceLinksDeviceLinkRemoved(object sender, DeviceLinksEventArgs e)
        {
            this.UpdateDevices();
        }
        #region Implementation of IDisposable

        /// <summary>
        /// Releases all resource used by this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // CloseSafetyEditor already unsubscribes the link events; removing them again
                    // here does no harm.
                    this.CloseSafetyEditor();
                    this.DeviceLinks.DeviceLinkAdded -= this.DeviceLinksOnDeviceLinkAdded;
                    this.DeviceLinks.DeviceLinkRemoved -= this.DeviceLinksDeviceLinkRemoved;
                }

                this.disposed = true;
            }
        }
        #endregion
        #region Event Sender

        /// <summary>Informs listeners that the SafetyEditor was closed.</summary>
        protected virtual void RaiseSafetyEditorClosed()
        {
            this.SafetyEditorClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void RaiseDeviceInformationChanged()
        {
            this.DeviceInformationChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }


    #endregion
}
