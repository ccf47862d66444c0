/*
 * Shows a row of status labels for one project element: a device's connection, controller,
 * application, STO, drive-fault, parameter-set, offline-change, protection, write-protection and
 * product-code state, or reduced views for unidentified devices and offline folders. Initialize
 * injects the services, subscribes to their change events and draws the first view. The element
 * shown is either fixed at initialization or follows a single selection in the navigator. Each
 * event handler moves itself onto the UI thread, takes updateLock and redraws only when the
 * event's element is the same object as CurrentContext. A full redraw dispatches on the element's
 * type, while most events redraw just their own label.
 */
using Lanrovel.Common.Resources;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.Password.Contracts.Model;
using Lanrovel.Engineering.Password.Contracts.Services;
using Lanrovel.Engineering.ParameterStateManager.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Lanrovel.Gui.StatusViewControl
{
    /// <summary>
    /// User control to show the status information about the device in sightful manner.
    /// </summary>
    public partial class StatusView : UserControl
    {
        #region Local data

        /// <summary>
        /// Icon index for device controller is enabled.
        /// </summary>
        private const int ImageIndexControllerEnabled = 0;

        /// <summary>
        /// Icon index for device controller is disabled.
        /// </summary>
        private const int ImageIndexControllerDisabled = 1;

        /// <summary>
        /// Icon index for device application is running.
        /// </summary>
        private const int ImageIndexApplicationRunning = 2;

        /// <summary>
        /// Icon index for device application is stopped.
        /// </summary>
        private const int ImageIndexApplicationStopped = 3;

        /// <summary>
        /// Icon index for parameterset changed or saved.
        /// </summary>
        private const int DriveParameterset = 4;

        /// <summary>
        /// Image index for protected device.
        /// </summary>
        private const int ImageActiveProtection = 5;

        /// <summary>
        /// Lock object to update the UI.
        /// </summary>
        readonly object updateLock = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Marked with Unity's Dependency attribute for property injection, like the other services
        /// here; Initialize calls InjectServices before any of them is read. Supplies the selection
        /// that CurrentContext follows when no element is fixed.
        /// </summary>
        [Dependency]
        public INavigator Navigator
        {
            get; set;
        }

        /// <summary>
        /// Answers whether a device has a controller state and what it is; used by
        /// ShowControllerState.
        /// </summary>
        [Dependency]
        public IControllerState ControllerState
        {
            get; set;
        }

        /// <summary>
        /// Per-axis STO states for ShowSTOState.
        /// </summary>
        [Dependency]
        public ISTOState STOState
        {
            get; set;
        }

        /// <summary>
        /// Per-axis drive-fault states for ShowDriveFaultState.
        /// </summary>
        [Dependency]
        public IDriveFaultState DriveFaultState
        {
            get; set;
        }

        /// <summary>
        /// Application state access and value for ShowApplicationState.
        /// </summary>
        [Dependency]
        public IApplicationState ApplicationState
        {
            get; set;
        }

        /// <summary>
        /// Gives the connection state that UpdateView(IDevice) passes to every Show method, and the
        /// identification result for unidentified devices.
        /// </summary>
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            get; set;
        }

        /// <summary>
        /// Password protection; null makes ShowProtectionState(IDevice, ConnectionState) return
        /// without touching the protection label.
        /// </summary>
        [Dependency]
        public IPasswordManager PasswordManager
        {
            get; set;
        }

        /// <summary>
        /// Saved state of a device's parameter set; null leaves the parameter-set label hidden.
        /// </summary>
        [Dependency]
        public IParameterStateManager ParameterStateManager
        {
            get; set;
        }

        /// <summary>
        /// Write-access protection state for ShowWriteAccessProtection.
        /// </summary>
        [Dependency]
        public IWriteAccessProtectionManager WriteAccessProtectionManager
        {
            get; set;
        }

        /// <summary>
        /// Product-code mismatch check for ShowProductCodeMismatch.
        /// </summary>
        [Dependency]
        public IProductCode ProductCode
        {
            get; set;
        }

        /// <summary>
        /// Browsable(false) and DesignerSerializationVisibility.Hidden keep this property out of
        /// the designer's property grid and out of the code the designer writes.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Dependency]
        public Lanrovel.Engineering.ApplicationLogic.Contracts.Services.IApplicationLogic ApplicationLogic
        {
            get; set;
        }

        /// <summary>
        /// Answers IsModified for the offline-change label; its IsModifiedChanged event triggers a
        /// full redraw.
        /// </summary>
        [Dependency]
        public IProjectManager ProjectManager
        {
            get; set;
        }

        /// <summary>
        /// The project element fixed at initialization, or null to follow the selection.
        /// </summary>
        private IProjectElement FixedContext
        {
            get; set;
        }

        /// <summary>
        /// The project element whose status is currently shown.
        /// </summary>
        private IProjectElement CurrentContext
        {
            // Every handler compares the element in its event argument with this value by
            // reference; events for any other element are dropped.
            get; set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Runs the designer setup first so the ImageList and labels exist before icons and images
        /// are assigned to them.
        /// </summary>
        public StatusView()
        {
            InitializeComponent();

            // Add icons.
            this.icons.Images.Add(Icons_16x16.ic_enable_start_16x16);
            // Images are appended in a fixed order so that each ImageIndex constant above picks
            // the matching image; the enabled and stopped icons are added twice so the controller
            // and application constants get their own slots.
            this.icons.Images.Add(Icons_16x16.ic_inhibit_stop_16x16);
            this.icons.Images.Add(Icons_16x16.ic_enable_start_16x16);
            this.icons.Images.Add(Icons_16x16.ic_inhibit_stop_16x16);
            this.icons.Images.Add(Icons_16x16.ic_drive_command_save_parameterset_16x16);
            this.icons.Images.Add(Icons_16x16.ic_protected_16x16);
            this.icons.Images.Add(Icons_16x16.ic_login_logout_16x16);
            this.icons.Images.Add(Icons_16x16.ic_save_16x16);

            // The write-protection and product-code labels get a fixed image here; later updates
            // change only their text, colour or visibility.
            this.toolStripStatusLabelWriteAccessProtection.Image = Icons_16x16.ic_login_logout_16x16;

            // The product-code label is set up once as a warning; ShowProductCodeMismatch
            // afterwards only toggles its visibility.
            this.ProductCodeLabel.BackColor = Colors.ReadError;
            this.ProductCodeLabel.Image = Icons_16x16.ic_device_warning_16x16;
            // Index 7 is the last image added above; the label's text is set later by
            // ShowOfflineDataChangedState.
            this.offlineDataChanged.Image = this.icons.Images[7];
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Initialize the user control.
        /// </summary>
        /// <param name="fixedContext">The project element for which the status will be shown. If null, the selected element will be used.</param>
        public void Initialize(IProjectElement fixedContext)
        {
            // Must come first: every subscription below and every Show method reads the injected
            // service properties.
            Engineering.SystemManager.InjectServices(this);

            // A non-null fixedContext pins the view to that element; Navigator_SelectionChanged
            // then returns early. A null value starts with an empty view until the selection
            // changes.
            FixedContext = fixedContext;
            CurrentContext = fixedContext;

            // Each subscription is skipped when its service was not injected, so a missing service
            // just means that label never reacts to events. Dispose removes the same eleven
            // subscriptions.
            if (this.Navigator != null)
            {
                this.Navigator.SelectionChanged += Navigator_SelectionChanged;
            }
            if (this.ConnectionManager != null)
            {
                this.ConnectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;
            }
            if (this.ControllerState != null)
            {
                this.ControllerState.ControllerStateChanged += ControllerState_ControllerStateChanged;
            }
            if (DriveFaultState != null)
            {
                this.DriveFaultState.DriveFaultStateChanged += DriveFault_DriveFaultStateChanged;
            }
            if (STOState != null)
            {
                this.STOState.STOStateChanged += STOState_STOStateChanged;
            }
            if (ApplicationState != null)
            {
                this.ApplicationState.ApplicationStateChanged += ApplicationState_ApplicationStateChanged;
            }
            if (this.ParameterStateManager != null)
            {
                this.ParameterStateManager.ParametersSavedStateChanged += ParameterStateManager_ParametersSavedStateChanged;
            }
            if (this.PasswordManager != null)
            {
                this.PasswordManager.ProtectionStateChanged += PasswordManager_ProtectionStateChanged;
            }
            if (this.WriteAccessProtectionManager != null)
            {
                this.WriteAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManager_WriteAccessProtectionStateChanged;
            }
            if (this.ProductCode != null)
            {
                this.ProductCode.ProductCodeChanged += ProductCode_ProductCodeChanged;
            }
            if (this.ProjectManager != null)
            {
                this.ProjectManager.IsModifiedChanged += ProjectManager_IsModifiedChanged;
            }

            // Draws the initial state; with a null context this hides every label.
            UpdateView();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The service may raise this on any thread. When InvokeRequired, Invoke re-runs this same
        /// handler synchronously on the UI thread and the worker-thread call returns, so the label
        /// code below always runs on the UI thread. The other handlers follow the same pattern.
        /// </summary>
        private void DriveFault_DriveFaultStateChanged(object sender, DriveFaultEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<DriveFaultEventArgs>(DriveFault_DriveFaultStateChanged), sender, e);
                return;
            }

            // updateLock serializes redraws so one handler cannot interleave its label changes
            // with another redraw.
            lock (updateLock)
            {
                if (e.Device == CurrentContext)
                {
                    // Only the drive-fault label is redrawn. Passing Online lets the fault be
                    // shown, since ShowDriveFaultState skips it when Offline.
                    ShowDriveFaultState(e.Device, ConnectionState.Online);
                }
            }
        }

        private void ProjectManager_IsModifiedChanged(object sender, ProjectElementEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<ProjectElementEventArgs>(ProjectManager_IsModifiedChanged), sender, e);
                return;
            }

            lock (updateLock)
            {
                // A modified-flag change can affect the offline folder view or the offline-change
                // label of a device, so the whole view is redrawn.
                if (e.ProjectElement == CurrentContext)
                {
                    UpdateView();
                }
            }
        }

        private void STOState_STOStateChanged(object sender, STOStateEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<STOStateEventArgs>(STOState_STOStateChanged), sender, e);
                return;
            }

            lock (updateLock)
            {
                if (e.Device == CurrentContext)
                {
                    // Redraws only the STO label, assuming an online device.
                    ShowSTOState(e.Device, ConnectionState.Online);
                }
            }
        }

        private void Navigator_SelectionChanged(object sender, EventArgs e)
        {
            // Checked before marshalling, because the handler reads Navigator.SelectedElements.
            if (this.Navigator == null)
            {
                return;
            }

            // With a fixed context the selection is ignored entirely.
            if (FixedContext != null)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(Navigator_SelectionChanged), sender, e);
                return;
            }

            lock (updateLock)
            {
                // Only a single selection is shown; with zero or, for example, two selected
                // elements CurrentContext becomes null and UpdateView hides every label.
                CurrentContext = this.Navigator.SelectedElements.Count == 1 ? this.Navigator.SelectedElements[0] : null;
                UpdateView();
            }
        }

        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<DeviceEventArgs>(ConnectionManager_ConnectionStateChanged), sender, e);
                return;
            }

            lock (updateLock)
            {
                // A connection change affects every label, so this calls the IDevice overload of
                // UpdateView, which reads the connection state again instead of assuming Online.
                if (e.Device == CurrentContext)
                {
                    UpdateView(e.Device);
                }
            }
        }

        private void ControllerState_ControllerStateChanged(object sender, ControllerStateEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<ControllerStateEventArgs>(ControllerState_ControllerStateChanged), sender, e);
                return;
            }

            lock (updateLock)
            {
                if (e.Device == CurrentContext)
                {
                    // Redraws only the controller label, assuming an online device.
                    ShowControllerState(e.Device, ConnectionState.Online);
                }
            }
        }

        private void ApplicationState_ApplicationStateChanged(object sender, ApplicationStateEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<ApplicationStateEventArgs>(ApplicationState_ApplicationStateChanged), sender, e);
                return;
            }

            lock (updateLock)
            {
                if (e.Device == CurrentContext)
                {
                    // Redraws only the application label, assuming an online device.
                    ShowApplicationState(e.Device, ConnectionState.Online);
                }
            }
        }

        private void ParameterStateManager_ParametersSavedStateChanged(object sender, ParametersSavedStateChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<ParametersSavedStateChangedEventArgs>(ParameterStateManager_ParametersSavedStateChanged), sender, e);
                return;
            }

            lock (updateLock)
            {
                // One event may list several devices; only the one that is CurrentContext is
                // redrawn.
                foreach (IDevice device in e.Devices)
                {
                    if (device == CurrentContext)
                    {
                        // false marks this as a live change, so a saved state shows the temporary
                        // saved notice instead of being hidden as on a selection change.
                        ShowParameterSavedState(device, false);
                    }
                }
            }
        }

        private void ProductCode_ProductCodeChanged(object sender, ProductCodeEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<ProductCodeEventArgs>(ProductCode_ProductCodeChanged), sender, e);
                return;
            }

            lock (updateLock)
            {
                if (e.Device == CurrentContext)
                {
                    // Only toggles the product-code label.
                    ShowProductCodeMismatch(e.Device);
                }
            }
        }

        private void PasswordManager_ProtectionStateChanged(object sender, ProtectionStateEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<ProtectionStateEventArgs>(PasswordManager_ProtectionStateChanged), sender, e);
                return;
            }

            lock (updateLock)
            {
                if (e.Device == CurrentContext)
                {
                    // Uses the protection state carried by the event directly, without checking
                    // the connection state or password support as the device overload does.
                    ShowProtectionState(e.ProtectionState);
                }
            }
        }

        private void WriteAccessProtectionManager_WriteAccessProtectionStateChanged(object sender, DeviceEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<DeviceEventArgs>(WriteAccessProtectionManager_WriteAccessProtectionStateChanged), sender, e);
                return;
            }

            lock (updateLock)
            {
                if (e.Device == CurrentContext)
                {
                    // Redraws only the write-protection label.
                    ShowWriteAccessProtection(e.Device);
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Updates the view for the current context.
        /// </summary>
        private void UpdateView()
        {
            // No element or an online folder shows nothing, so all ten labels are hidden.
            if (CurrentContext == null || CurrentContext is IOnlineFolder)
            {
                STOStateLabel.Visible = false;
                DriveFaultStateLabel.Visible = false;
                ConnectionStateLabel.Visible = false;
                ControllerStatusLabel.Visible = false;
                ApplicationStatusLabel.Visible = false;
                paramSavedStateLabel.Visible = false;
                offlineDataChanged.Visible = false;
                ActiveProtectionLabel.Visible = false;
                toolStripStatusLabelWriteAccessProtection.Visible = false;
                ProductCodeLabel.Visible = false;
                return;
            }

            // The type checks run in order: an element that is an IDevice is never treated as an
            // unidentified device or offline folder. An element of any other type leaves the
            // labels as they were.
            IDevice device = CurrentContext as IDevice;
            if (device != null)
            {
                UpdateView(device);
                return;
            }

            IUnidentifiedDevice unidentifiedDevice = CurrentContext as IUnidentifiedDevice;
            if (unidentifiedDevice != null)
            {
                UpdateView(unidentifiedDevice);
                return;
            }

            IOfflineFolder offlineFolder = CurrentContext as IOfflineFolder;
            if (offlineFolder != null)
            {
                UpdateView(offlineFolder);
            }
        }

        /// <summary>
        /// Updates the view for an unidentified device.
        /// </summary>
        private void UpdateView(IUnidentifiedDevice unidentifiedDevice)
        {
            // Only the connection label stays visible for an unidentified device; it carries the
            // identification outcome.
            ConnectionStateLabel.Visible = true;
            ControllerStatusLabel.Visible = false;
            STOStateLabel.Visible = false;
            DriveFaultStateLabel.Visible = false;
            ApplicationStatusLabel.Visible = false;
            ActiveProtectionLabel.Visible = false;
            paramSavedStateLabel.Visible = false;
            offlineDataChanged.Visible = false;
            toolStripStatusLabelWriteAccessProtection.Visible = false;

            // The defaults describe no identification result: no response and no description, with
            // no security flags set.
            bool responseReceived = false;
            bool noDescription = true;
            bool securityError = false;
            bool authenticationMissing = false;

            // The cast to IConnectableElement throws InvalidCastException if the element does not
            // implement that interface.
            IIdentificationResult identificationResult = this.ConnectionManager.GetIdentificationResult((IConnectableElement)unidentifiedDevice);
            if (identificationResult != null)
            {
                responseReceived = identificationResult.ResponseReceived;
                noDescription = identificationResult.SelectedDescription == null;

                // Security is examined only when device creation is not permitted. Authentication
                // Required with a result other than Success sets authenticationMissing; any check
                // result other than Required or NotRequired sets securityError.
                if (!identificationResult.DeviceSecurity.DeviceCreationPermitted)
                {
                    CheckIfDeviceAuthenticationIsRequiredResult authenticationRequired = identificationResult.DeviceSecurity.CheckIfDeviceAuthenticationIsRequiredResult;
                    if (authenticationRequired == CheckIfDeviceAuthenticationIsRequiredResult.Required)
                    {
                        if (identificationResult.DeviceSecurity.DeviceAuthenticationResult != DeviceAuthenticationResult.Success)
                        {
                            authenticationMissing = true;
                        }
                    }
                    else if (authenticationRequired != CheckIfDeviceAuthenticationIsRequiredResult.NotRequired)
                    {
                        securityError = true;
                    }
                }
            }

            // Fallback text and image, used when none of the cases below applies, for example a
            // response with a description and no security problem.
            Image image = CommonResources.DeviceErrorInfo;
            string text = "Unidentified device";

            // The cases are checked in priority order and only the first match applies. Example: a
            // response with no description and a security error shows NoDeviceDescription, because
            // noDescription is tested before securityError.
            if (identificationResult == null || unidentifiedDevice.Reason == UnidentificationReason.NotYetIdentified)
            {
                text = Resources.NotYetIdentified;
                image = CommonResources.NoDeviceDescription_16x16;
                ConnectionStateLabel.BackColor = StatusStripControl.BackColor;
            }
            else if (!responseReceived)
            {
                text = Resources.NoConnection;
                image = CommonResources.DeviceErrorInfo;
                // Missing response is the only case here that colours the label as a read error.
                ConnectionStateLabel.BackColor = Colors.ReadError;
            }
            else if (noDescription)
            {
                text = Resources.NoDeviceDescription;
                image = CommonResources.NoDeviceDescription_16x16;
                ConnectionStateLabel.BackColor = StatusStripControl.BackColor;
            }
            else if (securityError)
            {
                text = Resources.SecurityError;
                image = Icons_16x16.ic_device_unknown_16x16;
                ConnectionStateLabel.BackColor = StatusStripControl.BackColor;
            }
            else if (authenticationMissing)
            {
                text = Resources.AuthenticationMissing;
                image = Icons_16x16.ic_device_unknown_16x16;
                ConnectionStateLabel.BackColor = StatusStripControl.BackColor;
            }

            ConnectionStateLabel.Image = image;
            ConnectionStateLabel.Text = text;
        }

        /// <summary>
        /// Updates the view for a device.
        /// </summary>
        private void UpdateView(IDevice device)
        {
            // The connection state is read once and passed to every label that depends on it, so
            // they all reflect the same state. true tells ShowParameterSavedState this is a
            // selection change.
            ConnectionState connectionState = this.ConnectionManager.GetConnectionState(device);
            ShowConnectionState(device, connectionState);
            ShowControllerState(device, connectionState);
            ShowSTOState(device, connectionState);
            ShowDriveFaultState(device, connectionState);
            ShowApplicationState(device, connectionState);
            ShowParameterSavedState(device, true);
            ShowOfflineDataChangedState(device, connectionState);
            ShowProtectionState(device, connectionState);
            ShowWriteAccessProtection(device);
            ShowProductCodeMismatch(device);
        }

        /// <summary>
        /// Updates the view for an offline folder.
        /// </summary>
        private void UpdateView(IOfflineFolder offlineFolder)
        {
            // For an offline folder only the offline-change label may be visible, depending on
            // whether the folder is modified.
            STOStateLabel.Visible = false;
            DriveFaultStateLabel.Visible = false;
            ConnectionStateLabel.Visible = false;
            ControllerStatusLabel.Visible = false;
            ApplicationStatusLabel.Visible = false;
            paramSavedStateLabel.Visible = false;
            ShowOfflineDataChangedState(offlineFolder);
            ActiveProtectionLabel.Visible = false;
            toolStripStatusLabelWriteAccessProtection.Visible = false;
            ProductCodeLabel.Visible = false;
        }

        private void ShowOfflineDataChangedState(IOfflineFolder offlineFolder)
        {
            offlineDataChanged.Text = Resources.FolderDescriptionChanged;
            // The boolean argument is passed as false here and true for devices; the label shows
            // only while IsModified returns true.
            offlineDataChanged.Visible = this.ProjectManager.IsModified(offlineFolder, false);
        }

        private void ShowOfflineDataChangedState(IDevice device, ConnectionState connectionState)
        {
            // The offline-change label applies only to offline devices; online or error states
            // hide it.
            if (connectionState != ConnectionState.Offline)
            {
                offlineDataChanged.Visible = false;
                return;
            }

            offlineDataChanged.Text = Resources.ApplicationChanged;
            offlineDataChanged.Visible = this.ProjectManager.IsModified(device, true);
        }

        private void ShowConnectionState(IDevice device, ConnectionState connectionState)
        {
            // Hidden at the start so any connection state not matched below leaves the label
            // hidden, with the device icon already set.
            ConnectionStateLabel.Visible = false;
            ConnectionStateLabel.Image = Icons.GetIcon(device);
            bool descriptionValid = CheckDescription(device);

            // Error and Offline both show NoConnection; only Error gets the read-error background.
            if (connectionState == ConnectionState.Error)
            {
                ConnectionStateLabel.Visible = true;
                ConnectionStateLabel.Text = Resources.NoConnection;
                ConnectionStateLabel.BackColor = Colors.ReadError;
                return;
            }

            if (connectionState == ConnectionState.Offline)
            {
                ConnectionStateLabel.Visible = true;
                ConnectionStateLabel.Text = Resources.NoConnection;
                ConnectionStateLabel.BackColor = StatusStripControl.BackColor;
                return;
            }

            // Online with description warnings shows UnexactDeviceDescription; online without
            // warnings hides the label and resets its text and background.
            if (connectionState == ConnectionState.Online && !descriptionValid)
            {
                ConnectionStateLabel.Visible = true;
                ConnectionStateLabel.Text = Resources.UnexactDeviceDescription;
                ConnectionStateLabel.BackColor = Colors.DeviceValue;
                return;
            }

            if (connectionState == ConnectionState.Online && descriptionValid)
            {
                ConnectionStateLabel.Visible = false;
                ConnectionStateLabel.Text = "";
                ConnectionStateLabel.BackColor = StatusStripControl.BackColor;
            }
        }

        private bool CheckDescription(IDevice device)
        {
            // The service is looked up on each call; any warning for the device counts as an
            // invalid description.
            if (Engineering.SystemManager.GetService<IDescriptionWarnings>().HasWarnings(device))
            {
                return false;
            }

            return true;
        }

        private void ShowControllerState(IDevice device, ConnectionState connectionState)
        {
            // The Error branch sets text, image and colour but does not change Visible.
            if (connectionState == ConnectionState.Error)
            {
                ControllerStatusLabel.Text = Resources.Error;
                ControllerStatusLabel.Image = null;
                ControllerStatusLabel.BackColor = Colors.ReadError;
                return;
            }

            if (connectionState == ConnectionState.Offline)
            {
                ControllerStatusLabel.Visible = false;
                return;
            }

            // When the device has no controller state the label is hidden and nothing more is
            // read.
            bool hasControllerState = this.ControllerState.HasControllerState(device);
            ControllerStatusLabel.Visible = hasControllerState;
            if (hasControllerState)
            {
                // The value is re-read through the service; Disabled and Enabled get their own
                // icon and colour and any other value falls through to the error display.
                Lanrovel.Model.Device.ControllerState state = this.ControllerState.GetControllerState(device, true).Result;
                if (state == Lanrovel.Model.Device.ControllerState.Disabled)
                {
                    ControllerStatusLabel.Text = Resources.ControllerDisabled;
                    ControllerStatusLabel.Image = this.icons.Images[ImageIndexControllerDisabled];
                    ControllerStatusLabel.BackColor = Colors.StateDisabled;
                    return;
                }

                if (state == Lanrovel.Model.Device.ControllerState.Enabled)
                {
                    ControllerStatusLabel.Text = Resources.ControllerEnabled;
                    ControllerStatusLabel.Image = this.icons.Images[ImageIndexControllerEnabled];
                    ControllerStatusLabel.BackColor = Colors.StateEnabled;
                    return;
                }

                ControllerStatusLabel.Text = Resources.Error;
                ControllerStatusLabel.Image = null;
                ControllerStatusLabel.BackColor = Colors.ReadError;
            }
        }

        private void ShowApplicationState(IDevice device, ConnectionState connectionState)
        {
            if (connectionState == ConnectionState.Error)
            {
                ApplicationStatusLabel.Text = Resources.Error;
                ApplicationStatusLabel.Image = null;
                ApplicationStatusLabel.BackColor = Colors.ReadError;
                return;
            }

            if (connectionState == ConnectionState.Offline)
            {
                ApplicationStatusLabel.Visible = false;
                return;
            }

            // Either Read or ReadWrite access counts as having an application state; any other
            // access hides the label.
            bool hasApplicationState = this.ApplicationState.HasApplicationState(device) == ApplicationStateAccess.Read
                || this.ApplicationState.HasApplicationState(device) == ApplicationStateAccess.ReadWrite;
            ApplicationStatusLabel.Visible = hasApplicationState;
            if (hasApplicationState)
            {
                Lanrovel.Model.Device.ApplicationState state = this.ApplicationState.GetApplicationState(device, true).Result;
                if (state == Lanrovel.Model.Device.ApplicationState.Stopped)
                {
                    ApplicationStatusLabel.Text = Resources.ApplicationStopped;
                    ApplicationStatusLabel.Image = this.icons.Images[ImageIndexApplicationStopped];
                    ApplicationStatusLabel.BackColor = Colors.StateDisabled;
                    return;
                }

                if (state == Lanrovel.Model.Device.ApplicationState.Running)
                {
                    ApplicationStatusLabel.Text = Resources.ApplicationRunning;
                    ApplicationStatusLabel.Image = this.icons.Images[ImageIndexApplicationRunning];
                    ApplicationStatusLabel.BackColor = Colors.StateEnabled;
                    return;
                }

                // None hides the label instead of showing it as an error; only values other than
                // Stopped, Running and None reach the error display below.
                if (state == Lanrovel.Model.Device.ApplicationState.None)
                {
                    ApplicationStatusLabel.Visible = false;
                    return;
                }

                ApplicationStatusLabel.Text = Resources.Error;
                ApplicationStatusLabel.Image = null;
                ApplicationStatusLabel.BackColor = Colors.ReadError;
            }
        }

        private void ShowSTOState(IDevice device, ConnectionState connectionState)
        {
            // Visibility, image and text are reset first, so a device without an STO state, or
            // with no active axis, ends with an empty or hidden label.
            bool hasSTOState = this.STOState.HasSTOState(device);
            STOStateLabel.Visible = hasSTOState;
            STOStateLabel.Image = null;
            STOStateLabel.Text = string.Empty;

            if (hasSTOState)
            {
                ISTOStateResult stoStateResult = this.STOState.GetSTOState(device, true);
                if (stoStateResult != null)
                {
                    Dictionary<AxisSpecifier, Lanrovel.Model.Device.STOState> states = stoStateResult.Result;
                    bool stoActive = false;
                    if (states != null)
                    {
                        // More than one entry is read as a two-axis device keyed by AxisA and
                        // AxisB; otherwise the single entry is read with SingleAxis. A missing key
                        // throws KeyNotFoundException.
                        if (states.Count > 1)
                        {
                            // The three checks exclude each other. Example: AxisA Active and AxisB
                            // not Active matches only the third, giving STOActiveA; both Active
                            // gives STOActiveAB.
                            if (states[AxisSpecifier.AxisA] == Lanrovel.Model.Device.STOState.Active && states[AxisSpecifier.AxisB] == Lanrovel.Model.Device.STOState.Active)
                            {
                                STOStateLabel.Text = Resources.STOActiveAB;
                                stoActive = true;
                            }

                            if (states[AxisSpecifier.AxisA] != Lanrovel.Model.Device.STOState.Active && states[AxisSpecifier.AxisB] == Lanrovel.Model.Device.STOState.Active)
                            {
                                STOStateLabel.Text = Resources.STOActiveb;
                                stoActive = true;
                            }

                            if (states[AxisSpecifier.AxisA] == Lanrovel.Model.Device.STOState.Active && states[AxisSpecifier.AxisB] != Lanrovel.Model.Device.STOState.Active)
                            {
                                STOStateLabel.Text = Resources.STOActiveA;
                                stoActive = true;
                            }
                        }
                        else if (states[AxisSpecifier.SingleAxis] == Lanrovel.Model.Device.STOState.Active)
                        {
                            STOStateLabel.Text = Resources.STOActive;
                            stoActive = true;
                        }
                        else
                        {
                            STOStateLabel.Text = string.Empty;
                        }

                        if (stoActive)
                        {
                            STOStateLabel.Image = CommonResources.Warning16x16;
                            STOStateLabel.BackColor = Colors.STOActive;
                            // An error connection overrides the STO colour, and the image's
                            // transparent colour follows whichever background was chosen so the
                            // icon blends in.
                            if (connectionState == ConnectionState.Error)
                            {
                                STOStateLabel.BackColor = Colors.ReadError;
                            }
                            STOStateLabel.ImageTransparentColor = STOStateLabel.BackColor;
                        }
                    }
                }
            }
        }

        private void ShowDriveFaultState(IDevice device, ConnectionState connectionState)
        {
            // Same reset-then-fill pattern as ShowSTOState.
            bool hasDriveFaultState = this.DriveFaultState.HasDriveFaultState(device);
            DriveFaultStateLabel.Visible = hasDriveFaultState;
            DriveFaultStateLabel.Image = null;
            DriveFaultStateLabel.Text = string.Empty;

            if (hasDriveFaultState)
            {
                IDriveFaultResult driveFaultResult = this.DriveFaultState.GetDriveFaultState(device, true);
                if (driveFaultResult != null)
                {
                    Dictionary<AxisSpecifier, Lanrovel.Model.Device.DriveFaultState> states = driveFaultResult.Result;
                    bool driveFault = false;
                    // Unlike the STO label, drive faults are not shown for an offline device; the
                    // label keeps only the reset values from above.
                    if (states != null && connectionState != ConnectionState.Offline)
                    {
                        if (states.Count > 1)
                        {
                            // The three axis checks exclude each other. Example: AxisA not Fault
                            // and AxisB Fault gives DriveFaultB.
                            if (states[AxisSpecifier.AxisA] == Lanrovel.Model.Device.DriveFaultState.Fault && states[AxisSpecifier.AxisB] == Lanrovel.Model.Device.DriveFaultState.Fault)
                            {
                                DriveFaultStateLabel.Text = Resources.DriveFaultAB;
                                driveFault = true;
                            }

                            if (states[AxisSpecifier.AxisA] != Lanrovel.Model.Device.DriveFaultState.Fault && states[AxisSpecifier.AxisB] == Lanrovel.Model.Device.DriveFaultState.Fault)
                            {
                                DriveFaultStateLabel.Text = Resources.DriveFaultB;
                                driveFault = true;
                            }

                            if (states[AxisSpecifier.AxisA] == Lanrovel.Model.Device.DriveFaultState.Fault && states[AxisSpecifier.AxisB] != Lanrovel.Model.Device.DriveFaultState.Fault)
                            {
                                DriveFaultStateLabel.Text = Resources.DriveFaultA;
                                driveFault = true;
                            }
                        }
                        else if (states[AxisSpecifier.SingleAxis] == Lanrovel.Model.Device.DriveFaultState.Fault)
                        {
                            DriveFaultStateLabel.Text = Resources.DriveFault;
                            driveFault = true;
                        }
                        else
                        {
                            DriveFaultStateLabel.Text = string.Empty;
                        }

                        if (driveFault)
                        {
                            DriveFaultStateLabel.Image = Icons_16x16.ic_delete_16x16;
                            DriveFaultStateLabel.BackColor = Colors.DriveFault;
                            // An error connection overrides the fault colour; the transparent
                            // colour follows the final background.
                            if (connectionState == ConnectionState.Error)
                            {
                                DriveFaultStateLabel.BackColor = Colors.ReadError;
                            }
                            DriveFaultStateLabel.ImageTransparentColor = DriveFaultStateLabel.BackColor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// isSelectionChanged is true for a full redraw and false for a live saved-state event. A
        /// saved state is hidden on a full redraw but shown as a timed notice on a live event; a
        /// changed state is shown in both cases.
        /// </summary>
        private void ShowParameterSavedState(IDevice device, bool isSelectionChanged)
        {
            paramSavedStateLabel.Visible = false;

            if (this.ParameterStateManager == null)
            {
                return;
            }

            if (device == null)
            {
                return;
            }

            // Records whether the label currently shows the changed notice, read before any new
            // state is applied; it is used only when the saved state is unknown.
            bool changedShown = paramSavedStateLabel.Text == Resources.ParametersetChanged && paramSavedStateLabel.Visible;
            bool? savedState = this.ParameterStateManager.GetParametersSavedState(device);
            if (savedState.HasValue)
            {
                if (savedState.Value)
                {
                    if (isSelectionChanged)
                    {
                        paramSavedStateLabel.Visible = false;
                        return;
                    }

                    paramSavedStateLabel.Text = Resources.ParametersetSaved;
                    // The Tag records which notice was last set so the delayed hide below can tell
                    // whether a changed notice has replaced this one.
                    paramSavedStateLabel.Tag = "Saved";
                    paramSavedStateLabel.Visible = true;
                    paramSavedStateLabel.Image = this.icons.Images[DriveParameterset];
                    paramSavedStateLabel.BackColor = Colors.StateEnabled;

                    // The saved notice hides itself after 3000 ms unless a later "Changed" update
                    // has replaced the Tag in the meantime. The wait runs on a thread-pool
                    // thread; the Tag is read and the label changed on the UI thread.
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        Thread.Sleep(3000);
                        // Skips the hide when the control is gone or has no window handle, since
                        // BeginInvoke needs a handle.
                        if (this.IsDisposed || !this.IsHandleCreated)
                        {
                            return;
                        }
                        this.BeginInvoke(new Action(() =>
                        {
                            // If a changed notice was set during the wait, the label stays
                            // visible. Example: saved at t=0, changed at t=1000 ms; at t=3000 ms
                            // the Tag is "Changed" and nothing is hidden.
                            if (!paramSavedStateLabel.Tag.Equals("Changed"))
                            {
                                paramSavedStateLabel.Visible = false;
                            }
                        }));
                    });
                    return;
                }

                // A changed parameter set is shown regardless of isSelectionChanged and has no
                // timeout.
                paramSavedStateLabel.Text = Resources.ParametersetChanged;
                paramSavedStateLabel.Tag = "Changed";
                paramSavedStateLabel.Visible = true;
                paramSavedStateLabel.Image = this.icons.Images[DriveParameterset];
                paramSavedStateLabel.BackColor = Colors.StateDisabled;
                return;
            }

            // Unknown saved state: the label is shown only on a live update when the changed
            // notice was showing at the start of this call.
            paramSavedStateLabel.Visible = !isSelectionChanged && changedShown;
        }

        private void ShowProtectionState(IDevice device, ConnectionState connectionState)
        {
            if (this.PasswordManager == null)
            {
                return;
            }

            // Protection is queried only for an online device with password functionality; every
            // other case is shown as not protected, which hides the label.
            if (connectionState == ConnectionState.Online && this.PasswordManager.HasPasswordFunctionality(device))
            {
                ShowProtectionState(this.PasswordManager.IsProtected(device) ? ProtectionState.Protected : ProtectionState.NotProtected);
                return;
            }

            ShowProtectionState(ProtectionState.NotProtected);
        }

        private void ShowProtectionState(ProtectionState protectionState)
        {
            // Only Protected shows the label; any other state hides it.
            if (protectionState == ProtectionState.Protected)
            {
                ActiveProtectionLabel.Text = Resources.ActiveProtection;
                ActiveProtectionLabel.Image = this.icons.Images[ImageActiveProtection];
                ActiveProtectionLabel.BackColor = Colors.StateDisabled;
                ActiveProtectionLabel.Visible = true;
                return;
            }

            ActiveProtectionLabel.Visible = false;
        }

        private void ShowProductCodeMismatch(IDevice device)
        {
            bool hasMismatch = this.ProductCode.HasProductCodeMismatch(device);
            // The label's warning colour and image were set in the constructor, so only visibility
            // changes here.
            ProductCodeLabel.Visible = hasMismatch;
        }

        private void ShowWriteAccessProtection(IDevice device)
        {
            // Devices without a write-protection state hide the label and skip the state query.
            if (!this.WriteAccessProtectionManager.HasWriteAccessProtectionState(device))
            {
                toolStripStatusLabelWriteAccessProtection.Visible = false;
                return;
            }

            switch (this.WriteAccessProtectionManager.GetWriteAccessProtectionState(device))
            {
                // Unprotected sets text and colour but keeps the label hidden; the two protected
                // states show it. A state not listed here leaves the label unchanged.
                case WriteProtectionState.Unprotected:
                    toolStripStatusLabelWriteAccessProtection.BackColor = Colors.StateEnabled;
                    toolStripStatusLabelWriteAccessProtection.Text = Resources.NoWAPProtection;
                    toolStripStatusLabelWriteAccessProtection.Visible = false;
                    break;
                case WriteProtectionState.WriteProtectedFavoritesMenuEnabled:
                    toolStripStatusLabelWriteAccessProtection.BackColor = Colors.StateDisabled;
                    toolStripStatusLabelWriteAccessProtection.Text = Resources.FavoritesOnlyWAPProtection;
                    toolStripStatusLabelWriteAccessProtection.Visible = true;
                    break;
                case WriteProtectionState.WriteProtected:
                    toolStripStatusLabelWriteAccessProtection.BackColor = Colors.StateDisabled;
                    toolStripStatusLabelWriteAccessProtection.Text = Resources.FullWAPProtection;
                    toolStripStatusLabelWriteAccessProtection.Visible = true;
                    break;
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Clears the contexts so no element is compared or drawn after disposal.
            CurrentContext = null;
            FixedContext = null;

            // Each block removes the subscription added in Initialize and drops the service
            // reference, so a service that outlives this control no longer calls into it. This
            // runs whether or not disposing is true.
            if (this.Navigator != null)
            {
                this.Navigator.SelectionChanged -= Navigator_SelectionChanged;
                this.Navigator = null;
            }
            if (this.ConnectionManager != null)
            {
                this.ConnectionManager.ConnectionStateChanged -= ConnectionManager_ConnectionStateChanged;
                this.ConnectionManager = null;
            }
            if (this.ControllerState != null)
            {
                this.ControllerState.ControllerStateChanged -= ControllerState_ControllerStateChanged;
                this.ControllerState = null;
            }
            if (this.ApplicationState != null)
            {
                this.ApplicationState.ApplicationStateChanged -= ApplicationState_ApplicationStateChanged;
                this.ApplicationState = null;
            }
            if (this.ParameterStateManager != null)
            {
                this.ParameterStateManager.ParametersSavedStateChanged -= ParameterStateManager_ParametersSavedStateChanged;
                this.ParameterStateManager = null;
            }
            if (this.PasswordManager != null)
            {
                this.PasswordManager.ProtectionStateChanged -= PasswordManager_ProtectionStateChanged;
                this.PasswordManager = null;
            }
            if (this.DriveFaultState != null)
            {
                this.DriveFaultState.DriveFaultStateChanged -= DriveFault_DriveFaultStateChanged;
                this.DriveFaultState = null;
            }
            if (this.STOState != null)
            {
                this.STOState.STOStateChanged -= STOState_STOStateChanged;
                this.STOState = null;
            }
            if (this.WriteAccessProtectionManager != null)
            {
                this.WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManager_WriteAccessProtectionStateChanged;
                this.WriteAccessProtectionManager = null;
            }
            if (this.ProductCode != null)
            {
                this.ProductCode.ProductCodeChanged -= ProductCode_ProductCodeChanged;
                this.ProductCode = null;
            }
            if (this.ProjectManager != null)
            {
                this.ProjectManager.IsModifiedChanged -= ProjectManager_IsModifiedChanged;
                this.ProjectManager = null;
            }

            // The designer's component container is disposed only on an explicit Dispose call, not
            // from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
