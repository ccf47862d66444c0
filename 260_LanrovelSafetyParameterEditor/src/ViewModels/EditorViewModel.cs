/*
 * Serves as the main view model of the safety parameter editor. It exposes bindable commands and
 * enable flags, and runs file operations (open, save, export, print) and device operations
 * (download, reset, upload, confirmation) through injected services. The constructor stores the
 * services, attaches the static help binding, subscribes to Prism events for transfer completion,
 * connection state, muting toggles and parameterset changes, and builds the fixed commands.
 * DeviceFunctionsEnabled is the central switch; its setter re-raises the notifications of every
 * flag derived from it. Download and reset stop background communication before talking to the
 * device and restart it in a finally block. A static instance field lets the static help handler
 * reach the current view model.
 */
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.View;
using Lanrovel.Safety.Services;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Lanrovel.Safety.Common;
using System.Windows.Threading;
using System.Threading;
using System.Collections.ObjectModel;
using Lanrovel.SafetyParameterEditor.Controller;
using System.Drawing.Printing;
using Lanrovel.SafetyParameterEditor.CipSafety.ViewModels;
using System.Linq;
using System.Globalization;
using Lanrovel.Safety.DeviceFunctions;
using Lanrovel.Safety.Strategies;
using Lanrovel.SafetyParameterEditor.CipSafety.Views;
using Lanrovel.Safety.Model.CipSafety;
using Lanrovel.SafetyParameterEditor.Views;
using Events = Lanrovel.Safety.Events;
using Common = Lanrovel.Safety.Common;

namespace Lanrovel.SafetyParameterEditor.ViewModels
{
    /// <summary>
    /// Exported to MEF under its own type. The container builds it through the importing
    /// constructor and then calls OnImportsSatisfied because the class implements
    /// IPartImportsSatisfiedNotification. The constructor also calls that method itself, and a
    /// guard flag keeps its work from running twice.
    /// </summary>
    [Export()]
    public class EditorViewModel : Observable<EditorViewModel>, IPartImportsSatisfiedNotification, IDisposable
    {
        /// <summary>
        /// Captured once from the description manager in the constructor and returned by the
        /// SafetyOptionDescription property. VerifyImporting and IsSavingParameterSetEnabled
        /// instead read descriptionManager.SafetyOptionDescription at the time of the call.
        /// </summary>
        private readonly ISafetyOptionDescription safetyOptionDescription;

        private readonly IDescriptionManager descriptionManager;

        /// <summary>
        /// Loads, saves, verifies and exports parameterset files. The open, save and export methods
        /// check it for null and show UnableToPerformOperation instead of proceeding.
        /// </summary>
        private readonly IParametersetManager parametersetManager;

        /// <summary>
        /// Holds the project's current parameter values and checksum. The file and download paths
        /// check it for null, but ValidateModuleId, ApplyFactorySettings and
        /// CopyProjectChecksumToClipboard use it directly.
        /// </summary>
        private readonly ISafetyParameterManager safetyParameterManager;

        /// <summary>
        /// Each of these argument objects is built once by the base class helper from a property
        /// expression. The DeviceFunctionsEnabled setter reuses them instead of creating new event
        /// arguments on every change.
        /// </summary>
        private static readonly PropertyChangedEventArgs DeviceFunctionsEnabledProperty = 
            CreateArgs(x => x.DeviceFunctionsEnabled);

        private static readonly PropertyChangedEventArgs AddressVerificationEnabledProperty = 
            CreateArgs(x => x.AddressVerificationEnabled);

        /// <summary>
        /// Carries the ConfirmationEnabled property, so raising it is how bound views learn that
        /// ConfirmationEnabled may have changed.
        /// </summary>
        private static readonly PropertyChangedEventArgs ParametersetReleaseEnabledProperty = 
            CreateArgs(x => x.ConfirmationEnabled);

        private static readonly PropertyChangedEventArgs PasswordFeatureEnabledProperty = 
            CreateArgs(x => x.PasswordFeatureEnabled);

        private static readonly PropertyChangedEventArgs WriteFunctionsEnabledProperty = 
            CreateArgs(x => x.WriteFunctionsEnabled);
                
        /// <summary>
        /// When set on an element in XAML, OnRegisterCommandBindingChanged replaces that element's
        /// command bindings with the given collection. This is how the view model's
        /// CommandBindings, which hold the shared help binding, reach the view.
        /// </summary>
        public static readonly DependencyProperty RegisterCommandBindingsProperty =
                                        DependencyProperty.RegisterAttached("RegisterCommandBindings",
                                        typeof(CommandBindingCollection),
                                        typeof(EditorViewModel),new PropertyMetadata(null,
                                        new PropertyChangedCallback(OnRegisterCommandBindingChanged)));

        /// <summary>
        /// Compared with the EncodedType of the device information strategy in
        /// SetDeviceServiceState. A match passes true as the double-axis flag to
        /// VerifyDeviceServiceState.
        /// </summary>
        private const string EncodedTypeDoubleAxis = "69070004";
        /// <summary>
        /// One-shot flag that RetryDownload clears so the retried download skips the confirmation
        /// question. DownloadParameterSet sets it back to true when it consumes the false value, so
        /// only that one call runs unprompted.
        /// </summary>
        private bool askForDownloadConfirmation = true;
        /// <summary>
        /// Set by TransferCompleted when a download event asks for a retry. DownloadParameterSet
        /// checks it after background communication has been restarted, and RetryDownload clears it
        /// before asking the user.
        /// </summary>
        private bool downloadRetryRequested = false;

        // Indirections for injected dependencies.
        internal ICipSafety CipSafety { get; set; }
        /// <summary>
        /// Device-level transfer and service API. DownloadParameterSet and ResetParameterset check
        /// it for null; TransferCompleted, RetryDownload, SetDeviceServiceState and the validation
        /// helpers call it directly.
        /// </summary>
        internal IDeviceFunctions DeviceFunctions { get; set; }
        internal IConfirmationFunctions ConfirmationFunctions { get; set; }
        internal IDeviceStrategyManager DeviceStrategyManager { get; set; }
        internal IPlausibilityCheck PlausibilityCheck { get; set; }
        internal ISafetyFirmwareConfirmation SafetyFirmwareConfirmation { get; set; }
        internal IParameterCoder ParameterCoder { get; set; }
        internal IEventAggregator EventAggregator { get; set; }
        internal ICommonSettings CommonSettings { get; set; }
        internal ITransferParametersetController TransferParametersetController { get; set; }
        /// <summary>
        /// These dependencies are plain internal fields, unlike the properties above. Each is
        /// assigned once in the constructor and never reassigned in this class.
        /// </summary>
        internal IMuting Muting;
        internal IAdapterController AdapterController;
        internal IDeviceCommunication DeviceCommunication;
        internal IDialogService DialogService;
        internal IPasswordManager PasswordManager;
        internal IDialogFactory DialogFactory;
        internal IPrintSafetyParameterset PrintSafetyParameterset;

        /// <summary>
        /// Backing field of DeviceFunctionsEnabled. Writing it through the property is what fires
        /// the dependent change notifications.
        /// </summary>
        private bool deviceFunctionsEnabled;
        /// <summary>
        /// Guards OnImportsSatisfied so the event subscriptions and command creation happen only
        /// once, although both the constructor and MEF call that method.
        /// </summary>
        private bool importsSatisfied;
        /// <summary>
        /// Selects how CopyProjectChecksumToClipboard writes the checksum. Hexadecimal uses the
        /// checksum's own ToString, Decimal uses its Value formatted with the invariant culture.
        /// </summary>
        private enum ProjectChecksumType
        {
            Hexadecimal,
            Decimal
        }

        /// <summary>
        ///  Represents the singleton instance of the view model.
        ///  For technical reasons it is necessary to crosslink the view model and its encapsulated
        ///  controller. The instance serves as access point to the main view model.
        /// </summary>
        private static EditorViewModel instance = null;
     
        /// <summary>
        /// Runs once, when the static field ShowHelpCommandBinding is initialized. It binds
        /// ApplicationCommands.Help to the static DoShowHelp with an always-true CanExecute and
        /// registers the binding for the EditorViewModel type through CommandManager. The same
        /// binding object is added to every instance's CommandBindings.
        /// </summary>
        private static CommandBinding InitializeShowHelpCommandBinding() 
        { 
            CommandBinding commandBinding;
            commandBinding = new CommandBinding(ApplicationCommands.Help); 
            commandBinding.Executed += new ExecutedRoutedEventHandler(DoShowHelp); 
            commandBinding.CanExecute += new CanExecuteRoutedEventHandler(CanExecute); 
            CommandManager.RegisterClassCommandBinding(typeof(EditorViewModel), commandBinding);  
            return commandBinding; 
        }

        /// <summary>
        /// Shared by all instances. DoShowHelp is static, so it reaches the view model through the
        /// static instance field rather than through the sender.
        /// </summary>
        private static readonly CommandBinding ShowHelpCommandBinding = InitializeShowHelpCommandBinding();

        #region AttachedProperties
        /// <summary>
        /// Provides access to the command binding collection of an UIElement.
        /// </summary>
        public static void SetRegisterCommandBindings(DependencyObject element, CommandBindingCollection value)
        {
            // A null element is ignored silently, so no attached value is stored.
            element?.SetValue(RegisterCommandBindingsProperty, value);
        }

        /// <summary>
        /// Gets the command binding collection of an UIElement.
        /// </summary>
        public static CommandBindingCollection GetRegisterCommandBindings(DependencyObject element)
        {
            // Mirrors the setter's null handling. A null element yields null instead of an
            // exception; otherwise the stored value is cast back to a CommandBindingCollection.
            if (element == null)
            {
                return null;
            }
            return (CommandBindingCollection)element.GetValue(RegisterCommandBindingsProperty);
        }
      
        #endregion
        /// <summary>
        /// <b>Import Statement:</b>
        /// The EditorViewModel needs a DescriptionManager (where is the information from)
        /// a ParametersetManager and a SafetyParameterManager for functionality
        /// and an AdapterController so the View can use the HostAdapter (uses Lanrovel.host.exe as parent).
        /// </summary>
        /// <param name="descriptionManager">The DescriptionManager Object</param>
        /// <param name="parametersetManager">The ParametersetManager Object</param>
        /// <param name="safetyParameterManager">The SafetyParameterManager Object</param>
        /// <param name="deviceCommunication">The DeviceCommunication Object</param>
        /// <param name="eventAggregator">The EventAggregator Object</param>
        /// <param name="muting">The IMuting Object</param>
        /// <param name="adaptercontroller">The AdapterController Object</param>
        /// <param name="dialogservice">The DialogService Object</param>
        /// <param name="passwordmanager">The PasswordManager Object</param>
        /// <param name="dialogfactory">The DialogFactory Object</param>
        /// <param name="printsafetyparameterset">The IPrintSafetyParameterset Object</param>
        [ImportingConstructor()]
        public EditorViewModel(IDescriptionManager descriptionManager, IParametersetManager parametersetManager, 
            ISafetyParameterManager safetyParameterManager, IDeviceCommunication deviceCommunication,
            IEventAggregator eventAggregator, IMuting muting, IAdapterController adaptercontroller,
            IDialogService dialogservice, IPasswordManager passwordmanager, IDialogFactory dialogfactory, IPrintSafetyParameterset printsafetyparameterset, 
            IDeviceFunctions devicefunctions, IDeviceStrategyManager devicestrategymanager, IPlausibilityCheck plausibilitycheck, IParameterCoder parametercoder,
            ICommonSettings commonsettings, ITransferParametersetController transferparametersetcontroller, ICipSafety cipSafety, ISafetyDeviceInformation safetyDeviceInformation,
            ITransferManager transferManager, IConfirmationFunctions confirmationFunctions, ISafetyFirmwareConfirmation safetyFirmwareConfirmation)
        {
            // All services are stored before any check. Only descriptionManager is validated; a
            // null there throws ArgumentNullException before the static instance is replaced.
            // Every other dependency is accepted as null, and later code decides case by case
            // whether it tolerates that.
            this.TransferParametersetController = transferparametersetcontroller;
            this.CommonSettings = commonsettings;
            this.ParameterCoder = parametercoder;

            this.PlausibilityCheck = plausibilitycheck;
            this.DeviceStrategyManager = devicestrategymanager;
            this.DeviceFunctions = devicefunctions;
            this.PrintSafetyParameterset = printsafetyparameterset;

            this.DialogFactory = dialogfactory;
            this.PasswordManager = passwordmanager;

            this.DialogService = dialogservice;
            this.AdapterController = adaptercontroller;
            this.DeviceCommunication = deviceCommunication;
            this.EventAggregator = eventAggregator;
            SafetyDeviceInformation = safetyDeviceInformation;
            TransferManager = transferManager;
            this.Muting = muting;
            this.CipSafety = cipSafety;
            ConfirmationFunctions = confirmationFunctions;
            SafetyFirmwareConfirmation = safetyFirmwareConfirmation;

            if (descriptionManager == null)
            {
                throw new ArgumentNullException("descriptionManager");
            }

            // Each construction replaces the static instance, so help requests go to the most
            // recently created view model until Dispose clears the field.
            instance = this;

            this.safetyOptionDescription = descriptionManager.SafetyOptionDescription;
            this.descriptionManager = descriptionManager;

            this.parametersetManager = parametersetManager;
            this.safetyParameterManager = safetyParameterManager;

            // Starts with only the shared help binding. The view receives the collection through
            // the RegisterCommandBindings attached property, and Dispose removes the binding
            // again.
            this.CommandBindings = new CommandBindingCollection()
            {
                EditorViewModel.ShowHelpCommandBinding
            };

            //Subscribe the TransferCompleted Method to the EventAggregator that is Provided in the Constructor.
            if (eventAggregator != null)
            {
                //custom event for sending messages between viewmodels
                eventAggregator.GetEvent<Events.TransferCompletedEvent>()?.Subscribe(TransferCompleted);
            }

            // Resolve imports manually
            this.OnImportsSatisfied();

            // OnImportsSatisfied has already run at this point, so the muting, CIP password and
            // ownership-reset commands exist. These two commands are created once and kept,
            // whereas most other command properties return a new RelayCommand on every read.
            OpenConfirmationWindowCommand = new RelayCommand(OpenConfirmationWindow);
            LoadedCommand = new RelayCommand(Loaded);

            // Firmware status changes only re-raise ShowFirmwareChangedIndicator. That property
            // queries the firmware service again on its next read.
            if (this.SafetyFirmwareConfirmation != null)
            {
                this.SafetyFirmwareConfirmation.FirmwareStatusChanged += (EventHandler) delegate (object sender, EventArgs args)
                { 
                    OnPropertyChanged(nameof(ShowFirmwareChangedIndicator));
                };
            }
        }

        /// <summary>
        /// Help is always reported as executable. Whether anything happens is decided in
        /// DoShowHelp, which does nothing when there is no instance or no host adapter.
        /// </summary>
        private static void CanExecute(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            canExecuteRoutedEventArgs.CanExecute = true;
        }

        /// <summary>
        /// Does its work only once. It first applies the static description load result, which sets
        /// EditorFunctionsEnabled and creates the muting commands, and only then subscribes. This
        /// order matters because the connection state handler calls InvokeCanExecuteChanged on
        /// those commands and would fail if they did not exist yet.
        /// </summary>
        public void OnImportsSatisfied()
        {
            if (this.importsSatisfied)
            {
                return;
            }
            this.importsSatisfied = true;
            OnDescriptionLoadEvent(SafetyEditor.DeviceDescriptionLoadResult);
            EventAggregator?.GetEvent<Events.ConnectionStateChangedEvent>()?.Subscribe(DeviceCommunication_ConnectionStateChanged);
            EventAggregator?.GetEvent<Events.ToggleDeviceFunctionsOnMutingEvent>()?.Subscribe(this.OnToggleDeviceFunctionsEvent);
            // A parameterset change only re-raises CipSettingOptionEnabled; the value itself is
            // read from CipSafety when the binding asks for it.
            EventAggregator?.GetEvent<Events.ParametersetChangedEvent>()?.Subscribe((x) => OnPropertyChanged(nameof(CipSettingOptionEnabled)));
        }

        /// <summary>
        /// EditorFunctionsEnabled is set before the muting commands are built because both enable
        /// values computed there read it. The commands capture those values when they are created,
        /// so a later change of EditorFunctionsEnabled does not reach them.
        /// </summary>
        private void OnDescriptionLoadEvent(bool bSuccess)
        {
            this.EditorFunctionsEnabled = bSuccess;

            this.InitializeMutingCommands();
            this.ChangeCipSafetyPasswordCommand = new ChangeCipSafetyPasswordCommand(DialogFactory);
            var device = CommonSettings?.DeviceInformation?.EngineeringDevice;
            // The device is taken null-safely and may be null here. The command receives it as it
            // is at this moment and keeps that value.
            ResetCipSafetyOutputConnectionOwnershipCommand = new ResetCipSafetyOutputConnectionOwnershipCommand(device,  DialogFactory, DeviceCommunication, CipSafety, DialogService);
        }

        /// <summary>
        /// Toggles device functions in response to the muting event and ignores the event when
        /// muting is unsupported. Turning on requires an online connection and loaded editor
        /// functions. For example, when the device is offline the toggle leaves the flag false, and
        /// the next toggle event again re-evaluates the condition rather than switching off.
        /// </summary>
        private void OnToggleDeviceFunctionsEvent(EventArgs args)
        {
            //if Muting is not supported, return
            if (!Muting.IsMutingSupported)
            {
                return;
            }
            //if device functions are enabled, disable them
            if (this.DeviceFunctionsEnabled)
            {
                this.DeviceFunctionsEnabled = false;
            }
            else
            {
                //if device functions are disabled, enable them if the device is online and the editor functions are enabled
                this.DeviceFunctionsEnabled = (this.DeviceCommunication.ConnectionState == ConnectionState.Online) && this.EditorFunctionsEnabled;
            }
        }

        /// <summary>
        /// The change-password command additionally requires a writable project, while the start
        /// command does not. For example, with muting supported, the description loaded and a
        /// read-only project, start is enabled and change password is not. CommonSettings is
        /// dereferenced here without a null check.
        /// </summary>
        private void InitializeMutingCommands()
        {
            bool mutingEnabled = (this.Muting.IsMutingSupported && (this.EditorFunctionsEnabled &&!this.CommonSettings.IsReadOnly));
            this.ChangeMutingPasswordCommand = new ViewModels.Command.ChangeMutingPasswordCommand(this.DeviceCommunication, this.EventAggregator, this.DialogFactory, mutingEnabled);

            bool mutingStartEnabled = (this.Muting.IsMutingSupported && (this.EditorFunctionsEnabled));
            this.StartMutingProcedureCommand = new ViewModels.Command.StartMutingProcedureCommand(this.DeviceCommunication, this.DialogFactory, this.EventAggregator, mutingStartEnabled);
        }

        /// <summary>
        /// Plain auto-property without change notification. It gates DeviceFunctionsEnabled in the
        /// connection and toggle handlers and decides RegionVisibility.
        /// </summary>
        public bool EditorFunctionsEnabled { get; set; }

        /// <summary>
        /// Gets the visibility of the left region
        /// </summary>
        public Visibility RegionVisibility
        {
            get
            {
                // Hidden rather than Collapsed, so in WPF the region keeps its layout space while
                // invisible.
                return this.EditorFunctionsEnabled ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Gets the description of the safety option used for parametrization.
        /// </summary>
        public ISafetyOptionDescription SafetyOptionDescription
        {
            get { return this.safetyOptionDescription; }
        }

        private bool IsSavingParameterSetEnabled
        {
            get
            {
                // Asks the transfer strategy for the current description whether saving after a
                // download is wanted. It returns false when the transfer manager or the
                // description manager is missing. DownloadParameterSet uses it to decide whether
                // to publish SafetyParameterSetDownloadedEvent.
                if (this.TransferManager != null && descriptionManager != null && TransferManager.GetTransferStrategy(descriptionManager.SafetyOptionDescription).IsSavingParameterSetEnabled)
                {
                    return true;
                }
                return false;
            }
        }

        public bool DeviceFunctionsEnabled
        {
            get
            {
                return this.deviceFunctionsEnabled;
            }

            // The setter never compares with the old value. Each assignment raises every dependent
            // notification, which also refreshes derived flags whose other inputs, such as
            // read-only state or firmware status, may have changed meanwhile.
            set
            {
                this.deviceFunctionsEnabled = value;

                this.OnPropertyChanged(DeviceFunctionsEnabledProperty);
                this.OnPropertyChanged(AddressVerificationEnabledProperty);
                this.OnPropertyChanged(ParametersetReleaseEnabledProperty);
                this.OnPropertyChanged(PasswordFeatureEnabledProperty);
                this.OnPropertyChanged(WriteFunctionsEnabledProperty);
                this.OnPropertyChanged(nameof(ShowFirmwareChangedIndicator));
                this.OnPropertyChanged(nameof(OpenConfirmationWindowTooltip));
            }
        }

        public bool AddressVerificationEnabled
        {
            get
            {
                // The engineering device is read before the flag check, so CommonSettings and its
                // DeviceInformation must be non-null even while device functions are off.
                var device = CommonSettings.DeviceInformation.EngineeringDevice;
                return DeviceFunctionsEnabled && ConfirmationFunctions.IsAddressConfirmationSupported(device);
            }
        }

        public bool ConfirmationEnabled
        {
            get
            {
                var device = CommonSettings?.DeviceInformation?.EngineeringDevice;

                // False when no engineering device is known. Otherwise it needs device functions
                // on and support for at least one of the two confirmation kinds, parameterset or
                // address.
                return device != null && DeviceFunctionsEnabled && (ConfirmationFunctions.IsParameterSetConfirmationSupported(device) || ConfirmationFunctions.IsAddressConfirmationSupported(device));
            }
        }

        public bool PasswordFeatureEnabled
        {
            get
            {
                // Builds on WriteFunctionsEnabled, so it is false offline or in read-only mode,
                // even if the device requires a download password.
                return this.WriteFunctionsEnabled && this.DeviceFunctions.IsDownloadPasswordRequired;
            }
        }

        public bool WriteFunctionsEnabled
        {
            get
            {
                // For example, online with a loaded description but a read-only project gives
                // false here, and therefore also false for PasswordFeatureEnabled.
                return this.DeviceFunctionsEnabled && !this.CommonSettings.IsReadOnly;
            }
        }

        public bool CipSettingOptionEnabled
        {
            // Re-raised on every ParametersetChangedEvent, because whether the safety bus is CIP
            // Safety can change with the parameterset.
            get { return CipSafety.IsSafetyBusCipSafety; }
        }

        public bool ShowFirmwareChangedIndicator
        {
            get
            {
                // The cheap checks come first, so the firmware service is queried only when device
                // functions are on and an engineering device exists.
                if (!DeviceFunctionsEnabled || SafetyFirmwareConfirmation == null || CommonSettings?.DeviceInformation?.EngineeringDevice == null)
                {
                    return false;
                }
                // The firmware status is fetched again on every read of this property. Any
                // exception counts as no change, so a binding evaluation never throws from here.
                try
                {
                    OperationResult<FirmwareStatus> statusResult = SafetyFirmwareConfirmation.GetFirmwareStatus(CommonSettings.DeviceInformation.EngineeringDevice);
                    return statusResult.Success && statusResult.ResultObject == FirmwareStatus.Changed;
                }
                catch
                {
                    return false;
                }
            }
        }
        
        public string OpenConfirmationWindowTooltip
        {
            get
            {
                // The tooltip follows the indicator, so both change together whenever
                // ShowFirmwareChangedIndicator is re-evaluated.
                if (!ShowFirmwareChangedIndicator)
                {
                    return Properties.Resources.Confirmation;
                }
                else
                {
                    return Properties.Resources.ConfirmationWithFirmwareInfo;
                }
            }
        }

        /// <summary>
        /// Gets in readable format the SafetyEditor version according to the assembly version.
        /// </summary>
        public string SafetyEditorVersion
        {
            get
            {
                try
                {
                    var ver = this.GetType().Assembly.GetName().Version;
                    return ("V" + ver.ToString(3));
                }
                catch
                {   
                    return string.Empty;
                }
            }
        }

        private void DeviceCommunication_ConnectionStateChanged(ConnectionState obj)
        {
            // The muting commands are refreshed before the early return, so their enabled state
            // follows the connection even while the muting dialog is open.
            this.StartMutingProcedureCommand.InvokeCanExecuteChanged();
            this.ChangeMutingPasswordCommand.InvokeCanExecuteChanged();
            // While the muting dialog is open, DeviceFunctionsEnabled is left untouched. The cast
            // assumes the property holds a StartMutingProcedureCommand.
            if (((Command.StartMutingProcedureCommand)this.StartMutingProcedureCommand).IsMutingDialogOpened)
            {
                return;
            }
            // Same rule as the toggle handler: device functions are on only when the device is
            // online and the description loaded successfully.
            this.DeviceFunctionsEnabled = ((this.DeviceCommunication.ConnectionState == ConnectionState.Online) && this.EditorFunctionsEnabled);
        }

        /// <summary>
        /// Gets the command binding collection.
        /// </summary>
        public CommandBindingCollection CommandBindings { get; private set; }

        /// <summary>
        /// Gets a command for opening a parameterset file.
        /// </summary>
        public ICommand OpenParametersetCommand
        {
            get
            {
                // Each read creates a new command. This is the only command here that passes a
                // can-execute predicate, and it blocks opening files while the project is
                // read-only.
                return new RelayCommand((object obj) => 
                {
                    this.OpenParametersetFile();
                },
                (object obj) => 
                { 
                    return !this.CommonSettings.IsReadOnly; 
                });
            }
        }

        /// <summary>
        /// Gets a command for saving a parameterset file.
        /// </summary>
        public ICommand SaveParametersetCommand
        {
            get
            {
                return new RelayCommand((object obj) => 
                {
                    this.SaveParametersetFile();
                });
            }
        }

        /// <summary>
        /// Gets a command for applying factory settings.
        /// </summary>
        public ICommand FactorySettingsCommand
        {
            get
            {
                return new RelayCommand((object obj) => 
                {
                    this.ApplyFactorySettings();
                });
            }
        }

        /// <summary>
        /// Gets a command for downloading a parameterset.
        /// </summary>
        public ICommand DownloadParametersetCommand
        {
            get
            {
                // The command itself does not check the connection; DownloadParameterSet reports
                // the offline case with a message.
                return new RelayCommand((object obj) => 
                {
                    this.DownloadParameterSet();
                });
            }
        }

        /// <summary>
        /// Gets a command for uploading a parameterset.
        /// </summary>
        public ICommand UploadParametersetCommand
        {
            get
            {
                // Uploading is left to the transfer controller. The same call runs after a reset
                // on devices with safety address validation.
                return new RelayCommand((object obj) => 
                {
                    this.UploadParameterSet();
                });
            }
        }

        /// <summary>
        /// Gets a command for resetting a parameterset.
        /// </summary>
        public ICommand ResetParametersetCommand
        {
            get
            {
                return new RelayCommand((object obj) => 
                {
                    this.ResetParameterset();
                });
            }
        }

        /// <summary>
        /// Gets a command for exporting a parameterset file.
        /// </summary>
        public ICommand ExportParametersetCommand
        {
            get
            {
                return new RelayCommand((object obj) => 
                {
                    this.ExportParametersetFile();
                });
            }
        }

        /// <summary>
        /// Gets a command for changing the password
        /// </summary>
        public ICommand ChangePasswordCommand
        {
            get 
            { 
                return new RelayCommand((object obj) =>
                {
                    this.ChangeDownloadPassword();
                });
            }
        }

        public ICommand OpenConfirmationWindowCommand { get; private set; }

        /// <summary>
        /// Gets a command for printing the parameterset.
        /// </summary>
        public ICommand PrintParametersetCommand
        {
            get
            {
                return new RelayCommand((object obj) =>
                {
                    this.PrintParameterset();
                });
            }
        }

        /// <summary>
        /// Gets a command for print preview the parameterset.
        /// </summary>
        public ICommand PrintPreviewParametersetCommand
        {
            get
            {
                return new RelayCommand((object obj) =>
                {
                    this.PrintPreviewparameterset();
                });
            }
        }

        /// <summary>
        /// Gets a command for copying the project checksum to clipboard
        /// </summary>
        public ICommand CopyProjectChecksumHexadecimalValueCommand
        {
            get
            {
                return new RelayCommand((object obj) =>
                {
                    // Both checksum commands share one method and differ only in the
                    // representation passed in.
                    this.CopyProjectChecksumToClipboard(ProjectChecksumType.Hexadecimal);
                });
            }
        }

        public ICommand CopyProjectChecksumDecimalValueCommand
        {
            get
            {
                return new RelayCommand((object obj) =>
                {
                    this.CopyProjectChecksumToClipboard(ProjectChecksumType.Decimal);
                });
            }
        }

        public ICommand OpenCipSafetySettingsCommand
        {
            // Opens the CIP settings dialog modally; the method returns after the dialog closes.
            get { return new RelayCommand(x => OpenCipSafetySettings()); }
        }

        private void OpenCipSafetySettings()
        {
            CipSettingsDialog settingsDialog = new CipSettingsDialog(CipSafety);
            settingsDialog.ShowDialog();
        }

        public ICommand CopySCIDToClipboardCommand
        {
            get { return new RelayCommand(x => CopySafetyConfigurationSignatureToClipboard()); }
        }

        /// <summary>
        /// Puts two formats on the clipboard: the signature as text, and a 4096-byte stream under a
        /// custom format name. The stream has the first 10 bytes of the signature data and zero
        /// bytes after them, because MemoryStream.SetLength zero-fills. Write throws if scid.Data
        /// has fewer than 10 bytes.
        /// </summary>
        public void CopySafetyConfigurationSignatureToClipboard()
        {
            var scid = CipSafety.GetSafetyConfigurationSignature();
            var memoryStream = new System.IO.MemoryStream(4096);
            memoryStream.SetLength(4096);
            memoryStream.Write(scid.Data, 0, 10);

            System.Windows.Clipboard.Clear();
            var dataObject = new System.Windows.DataObject();
            dataObject.SetData(System.Windows.DataFormats.Text, scid.Text);
            dataObject.SetData("CF_TEMPEST_SCID_10", memoryStream, false);
            // Passing false to SetDataObject means the data is not kept on the clipboard after the
            // application exits.
            System.Windows.Clipboard.SetDataObject(dataObject, false);
        }

        public ISafetyDeviceInformation SafetyDeviceInformation { get; }
        public ITransferManager TransferManager { get; set; }

        private void RetryDownload()
        {
            // Does nothing unless a retry was requested. The flag is cleared first, so the retried
            // download can request another retry through TransferCompleted.
            if (downloadRetryRequested)
            {
                downloadRetryRequested = false;

                string retryDownloadCaption = Properties.Resources.RetryDownloadCaption;
                string retryDownloadString = Properties.Resources.RetryDownload;
                // Show new Error text in ErrorWindow.
                MessageBoxResult retryResult = MessageBoxResult.No;
                // Without a dialog service the answer stays No, so the transfer is finalized as
                // failed instead of retried.
                if (this.DialogService != null)
                {
                    retryResult = this.DialogService.ShowMessage(retryDownloadString, retryDownloadCaption, 
                        MessageBoxButton.YesNo, MessageBoxImage.Question);
                }

                // Yes suppresses the next confirmation question and calls DownloadParameterSet
                // again, which can lead back here. No finalizes the transfer with result false and
                // the retry flag set.
                if (retryResult == MessageBoxResult.Yes)
                {
                    askForDownloadConfirmation = false;
                    DownloadParameterSet();
                }
                else
                {
                    DeviceFunctions.FinalizeTransferToDevice(false, true);
                }
            }
        }

        /// <summary>
        /// Handles the TransferCompleted event of the EventAggregator.
        /// </summary>
        /// <param name="transferEventArgs"> Contains the Information of the event.</param>
        private void TransferCompleted(TransferEventArgs transferEventArgs)
        {
            // Only download completions matter here. A retry request is only recorded and handled
            // later by DownloadParameterSet. A successful result finalizes the transfer, and a
            // failed result without a retry request is ignored here.
            if (transferEventArgs.OperationType != TransferOperation.Download)
                return;

            if (transferEventArgs.AskForDownloadRetry)
            {
                downloadRetryRequested = true;
                return;
            }

            if (transferEventArgs.Result)
            {
                // Finalization runs with background communication stopped, and the finally block
                // restarts it even if finalizing throws.
                this.DeviceFunctions.StopBackgroundCommunication();
                try
                {
                    this.DeviceFunctions.FinalizeTransferToDevice(transferEventArgs.Result, transferEventArgs.AskForDownloadRetry);
                }
                finally
                {
                    this.DeviceFunctions.RestartBackgroundCommunication();
                }
            }
        }

        /// <summary>
        /// Handles loading of a parameterset file from disk.
        /// </summary>
        /// <returns>True, if the parameterset was opened from file.</returns>
        private bool OpenParametersetFile()
        {
            // Returns true only when the file was loaded, verified, confirmed by the user and
            // every value encoded and applied. Each failure path shows a message where a dialog
            // service exists and returns false.
            if (this.safetyParameterManager == null || this.parametersetManager == null)
            {
                if (this.DialogService != null)
                {
                    this.DialogService.ShowMessage(Properties.Resources.UnableToPerformOperation, 
                        Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                return false;
            }

            if (this.DialogService == null)
            {
                return false;
            }


            // An empty name means the user cancelled the dialog, and the method falls through to
            // return false.
            string fileName = this.DialogService.OpenLoadDialog(Properties.Resources.BinaryFileFilter);

            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    using (FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read))
                    {
                        OperationResult<IParametersetDump> result = parametersetManager.Load(fileStream);
                        if (!result.Success)
                        {
                            this.DialogService.ShowMessage(result.Message,
                                Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);

                            return false;
                        }

                        var parametersetDump = result.ResultObject;

                        // Both checks must report no problem. If VerifyParametersetDump fails,
                        // VerifyImporting is never called, so no import window appears. A null
                        // dump skips everything and returns false.
                        if (parametersetDump != null && !VerifyParametersetDump(parametersetDump) && !VerifyImporting(parametersetDump, ImportWindowType.Normal))
                        {
                            MessageBoxResult res = this.DialogService.ShowMessage(Properties.Resources.ParametersetLoadConfirmMessage,
                                Common.Properties.Resources.Title, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);

                            if (res == MessageBoxResult.Yes)
                            {
                                System.Collections.Generic.List<IParameterValue> encodedValues = new System.Collections.Generic.List<IParameterValue>();
                                // The project is reset before any value is encoded. When encoding
                                // fails, the project stays in that reset state and the method
                                // returns false.
                                safetyParameterManager.ResetParameterset();
                                bool encryptionFailed = false;

                                foreach (var val in parametersetDump.ParameterValues)
                                {
                                    // Values are encoded one by one. Each failure shows its own
                                    // error message and the loop continues, so several failures
                                    // produce several messages and nothing is applied.
                                    var encodedValue = this.ParameterCoder.EncryptValue(val.Parameter, val.Value);
                                    if (encodedValue.Success)
                                    {
                                        encodedValues.Add(encodedValue.ResultObject);
                                    }
                                    else
                                    {
                                        encryptionFailed = true;
                                        this.DialogService.ShowMessage(Properties.Resources.ErrorEncryptingFailed, Common.Properties.Resources.Title, MessageBoxButton.OK,
                                            MessageBoxImage.Hand);
                                    }
                                }

                                if (!encryptionFailed)
                                {
                                    safetyParameterManager.SetParameterValues(encodedValues);
                                    return true;
                                }
                            }
                        }
                    }                                        
                }
                catch (IOException)
                {
                    // The four caught exception types all map to the same FileOpenFailed message;
                    // any other exception propagates to the caller.
                    this.DialogService.ShowMessage(Properties.Resources.FileOpenFailed, 
                        Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);

                    return false;
                }
                catch (NotSupportedException)
                {
                    this.DialogService.ShowMessage(Properties.Resources.FileOpenFailed, 
                        Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);

                    return false;
                }
                catch (UnauthorizedAccessException)
                {
                    this.DialogService.ShowMessage(Properties.Resources.FileOpenFailed, 
                        Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);

                    return false;
                }
                catch (ArgumentOutOfRangeException)
                {
                    this.DialogService.ShowMessage(Properties.Resources.FileOpenFailed, 
                        Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles the verification of a parameterset that is to loaded.
        /// </summary>
        /// <param name="parametersetDump">The parameterset for verification.</param>
        /// <returns>True if the verification failed.</returns>
        private bool VerifyParametersetDump(IParametersetDump parametersetDump)
        {
            // A return value of true means failure. A null dump counts as failure. The loop stops
            // at the first value the manager rejects and reports that value together with the
            // parameter's display name.
            if (parametersetDump == null)
            {
                return true;
            }

            bool error = false;

            foreach (var val in parametersetDump.ParameterValues)
            {
                if (!this.safetyParameterManager.VerifyParameterValue(val.Parameter, val))
                {
                    if (this.DialogService != null)
                    {
                        string message = string.Format(CultureInfo.InvariantCulture,
                            Properties.Resources.ErrorImportVerificationFailed, val.Value, val.Parameter.DisplayName);
                        this.DialogService.ShowMessage(message, Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    error = true;
                    break;
                }
            }

            return error;
        }

        /// <summary>
        /// Handles the verification of a parameterset whether it is to be imported. Opens import window if there are missing parameters.
        /// </summary>
        /// <param name="parametersetDump">The parameterset for verification.</param>
        /// <param name="window_type">Which type of window is used.</param>
        /// <returns>True if the import was cancelled.</returns>
        private bool VerifyImporting(IParametersetDump parametersetDump, ImportWindowType window_type)
        {
            // Find missed Parameters - parameters are missing in new parametersetdump
            if (parametersetDump == null)
            {
                // A return value of true means the import was cancelled; a null dump counts as
                // cancelled.
                return true;
            }
            bool error = false;

            IList<ISafetyParameter> missedParameters = GetMissedParameters(descriptionManager.SafetyOptionDescription, parametersetDump);
            Version vers_current = descriptionManager.SafetyOptionDescription.Version;
            Version vers_file = parametersetDump.SafetyOptionVersion;
            // Uses Version's equality operator, which compares values and treats two nulls as
            // equal.
            bool samevers = vers_current == vers_file;
            if (missedParameters.Count > 0)
            {
                // Starts as true, so when no import window can be created the import continues.
                // ShowDialog returns bool?; only an explicit false cancels, while null does not.
                bool? windowResult = true;

                // open ImportWindow
                var importWindow = this.DialogService.GetWindow<IParameterListImportWindow>();
                if (importWindow != null)
                {
                    importWindow.ViewModel.ParametersetDump = parametersetDump;
                    // The import window receives the dump, the parameters it lacks and the window
                    // type before it is shown, so it can decide how to fill the gaps.
                    importWindow.ViewModel.MissedParameters = missedParameters;
                    importWindow.ViewModel.WindowType = window_type;
                    windowResult = importWindow.ShowDialog();
                }

                if (windowResult == false)
                {
                    error = true;
                }
            }
            else if (samevers == false && vers_file!= null)
            {
                // A version mismatch without missing parameters only informs the user; error stays
                // false and loading continues. When the file carries no version, the message is
                // skipped.
                this.DialogService.ShowMessage(string.Format(CultureInfo.CurrentCulture, Properties.Resources.VersionMismatch + "\n\n" + Properties.Resources.LoadedParameterSet + " " + vers_file.ToString()
                    + "\n" + Properties.Resources.CurrentParameterSet + " " + vers_current.ToString()),
                    Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            return error;
        }

        /// <summary>
        /// Handles saving a parameterset file to disk.
        /// </summary>
        /// <returns> True, if the parameterset was saved to file.</returns>
        private bool SaveParametersetFile()
        {
            if (this.safetyParameterManager == null || this.parametersetManager == null)
            {
                if (this.DialogService != null)
                {
                    this.DialogService.ShowMessage(Properties.Resources.UnableToPerformOperation, 
                        Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                return false;
            }

            if (this.DialogService == null)
            {
                return false;
            }

            bool result = false;
            // Takes the pattern of the first filter entry. For example, a filter with first
            // pattern *.bin gives ".bin", while a first pattern of *.* gives an empty extension.
            string defaultExt = ExtractExtensionFromFilters(Properties.Resources.BinaryFileFilter, 0);
            string defaultFileName = this.GetDefaultFileName();

            string fileName = this.DialogService.OpenSaveDialog(Properties.Resources.BinaryFileFilter, defaultExt, defaultFileName);

            if (!string.IsNullOrEmpty(fileName))
            {
                // Appends the extension when it is missing, comparing without regard to case. For
                // example, "project" becomes "project.bin" and "PROJECT.BIN" is kept. With an
                // empty extension EndsWith is true, so the name stays as entered.
                fileName = fileName.EndsWith(defaultExt, StringComparison.OrdinalIgnoreCase) ? fileName : fileName + defaultExt;

                ReadOnlyCollection<IParameterValue> parameterValues = new ReadOnlyCollection<IParameterValue>(this.safetyParameterManager.ParameterValues);

                try
                {
                    // Serializes into memory first, so a failed Save never creates or truncates
                    // the target file.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        OperationResult operationResult = this.parametersetManager.Save(ms, parameterValues);
                        if (!operationResult.Success)
                        {
                            this.DialogService.ShowMessage(operationResult.Message, Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                            return false;
                        }

                        // FileMode.Create overwrites an existing file of the same name.
                        using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
                        {
                            ms.Seek(0, SeekOrigin.Begin);
                            ms.CopyTo(fileStream);
                        }

                        // The written file is read back and verified. On failure it is deleted, so
                        // a file that fails verification does not remain on disk, and the method
                        // returns false.
                        OperationResult fileVerificationResult = this.parametersetManager.VerifyParametersetFile(fileName);
                        if (!fileVerificationResult.Success)
                        {
                            this.DialogService.ShowMessage(Properties.Resources.VerificationFailed,
                                Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                            File.Delete(fileName);
                        }

                        result = fileVerificationResult.Success;
                    }
                }
                catch (IOException)
                {
                    // After an I/O error the partial file is removed if present, and a second
                    // IOException during that deletion is swallowed. The other handlers below
                    // delete without that inner guard.
                    this.DialogService.ShowMessage(Properties.Resources.FileOpenFailed, 
                        Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);

                    if (File.Exists(fileName))
                    {
                        try
                        {
                            File.Delete(fileName);
                        }
                        catch (IOException)
                        {
                        }
                    }

                    result = false;
                }
                catch (NotSupportedException)
                {
                    this.DialogService.ShowMessage(Properties.Resources.FileOpenFailed, 
                        Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);

                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                    result = false;
                }
                catch (UnauthorizedAccessException)
                {
                    this.DialogService.ShowMessage(Properties.Resources.FileOpenFailed, 
                        Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);

                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }

                    result = false;
                }
                catch (ArgumentOutOfRangeException)
                {
                    this.DialogService.ShowMessage(Properties.Resources.FileOpenFailed, 
                        Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);

                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }

                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Handles applying safety option factory settings.
        /// </summary>
        private void ApplyFactorySettings()
        {
            // Without a dialog service, the reset happens without a question. Only the project
            // values in the parameter manager are reset; the device is not contacted.
            if (this.DialogService != null && 
                this.DialogService.ShowMessage(Properties.Resources.ApplyFactorySettingsMessage, 
                        Properties.Resources.ApplyFactorySettings, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) 
                    != MessageBoxResult.Yes)
            {
                return;
            }

            this.safetyParameterManager.ResetParameterset();
        }

        /// <summary>
        /// generates default filename for parameterset dump file
        /// </summary>
        /// <returns>the generated default filename</returns>
        private string GetDefaultFileName()
        {
            // CommonSettings.DeviceInformation is dereferenced before the try block. Only failures
            // after this line fall back to an empty name, which leaves the save dialog without a
            // suggestion.
            var device = CommonSettings.DeviceInformation.EngineeringDevice;

            try
            {
                IDeviceInformation deviceInformationStrategy = this.DeviceStrategyManager.GetStrategy(CommonSettings.DeviceInformation) as IDeviceInformation;

                // Keeps the NotNamed resource text when no device information strategy is found.
                string safetyOptionName = Properties.Resources.NotNamed;
                if (deviceInformationStrategy != null)
                {
                    safetyOptionName = deviceInformationStrategy.DeviceName;
                }

                Checksum parametersetChecksum = this.safetyParameterManager.ParametersetChecksum;

                var verificationParameters = ConfirmationFunctions.GetAddressVerificationParameters(device);
                // The checksum goes in as uppercase hex without leading zeros, and the address in
                // decimal. For example, a device named Drive, checksum 6699 and address 5 give
                // "Drive_0x1A2B_5.bin".
                return string.Format(CultureInfo.CurrentCulture, "{0}_0x{1:X}_{2}.bin", safetyOptionName, parametersetChecksum.Value, verificationParameters.ProjectSafetyAddress);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Handles the parameter set download process.
        /// </summary>
        /// <returns>True, if the download was successful.</returns>
        private bool DownloadParameterSet()
        {
            IProgressBarDialog dialog;

            // The offline check comes first, so an offline device is reported before any
            // dependency problem.
            if (this.DeviceCommunication == null || this.DeviceCommunication.ConnectionState != ConnectionState.Online)
            {
                if (this.DialogService != null)
                {
                    this.DialogService.ShowMessage(Properties.Resources.DeviceOfflineDownloadFails,
                            Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                return false;
            }

            if (this.DeviceFunctions == null || this.safetyParameterManager == null || this.safetyParameterManager.ParameterValues == null)
            {
                if (this.DialogService != null)
                {
                    this.DialogService.ShowMessage(Properties.Resources.UnableToPerformOperation,
                                            Common.Properties.Resources.Title, 
                                            MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                return false;
            }

            if (this.DialogService == null)
            {
                return false;
            }

            // validate sos parameters
            var safetyParameterSetValidation = this.safetyParameterManager as ISafetyParameterSetValidation;
            // A true result from ValidateSafeOperatingStop means the safe-operating-stop
            // parameters are in an error state, and the download is refused. The check runs only
            // when the manager implements the validation interface.
            if (safetyParameterSetValidation != null && safetyParameterSetValidation.ValidateSafeOperatingStop())
            {
                this.DialogService.ShowMessage(Properties.Resources.SosObservedErrorMessage, 
                    Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);

                return false;
            }

            MessageBoxResult result;
            // Normally the user is asked only when a plausibility check exists; the question
            // includes the plausibility warning when errors were found. Without a plausibility
            // check the download proceeds unasked. When a retry has cleared the flag, the question
            // is skipped and the flag is set back to true.
            if (askForDownloadConfirmation)
            {
                string downloadCaption = Properties.Resources.DonwloadQuestionCaption;
                string CheckPlausibilityMessage = Properties.Resources.PlausibilityCheck;
                if (this.PlausibilityCheck.HasPlausibilityCheck)
                {
                    // The check result's ResultObject is used without a null check; any error
                    // count above zero adds the warning text.
                    ReadOnlyCollection<PlausibilityError> pErrors = this.PlausibilityCheck.CheckPlausibility(this.safetyParameterManager.ParameterValues).ResultObject;

                    // If the plausibility check fails ask for repeating the plausibility check
                    if (pErrors.Count > 0)
                    {
                        string text;
                        string downloadQuestionText = Properties.Resources.DownloadQuestion;
                        text = string.Format(CultureInfo.InvariantCulture, "{0}\n\n{1}", CheckPlausibilityMessage, downloadQuestionText);

                        result = this.DialogService.ShowMessage(text, downloadCaption, 
                            MessageBoxButton.YesNo, MessageBoxImage.Question);
                    }
                    else
                    {
                        result = this.DialogService.ShowMessage(Properties.Resources.DownloadQuestion, downloadCaption, 
                            MessageBoxButton.YesNo, MessageBoxImage.Question);
                    }
                }
                else
                {
                    result = MessageBoxResult.Yes;
                }
            }
            else
            {
                result = MessageBoxResult.Yes;
                askForDownloadConfirmation = true;
            }
            if (result != MessageBoxResult.Yes)
            {
                return false;
            }

            ReadOnlyCollection<IParameterValue> parameterValues = new ReadOnlyCollection<IParameterValue>(this.safetyParameterManager.ParameterValues);

            // The version check must both succeed and return true. Its message is shown for either
            // kind of failure.
            OperationResult<bool> versionCheck = this.DeviceFunctions.VerifyParameterSetVersion(parameterValues);
            if (!versionCheck.Success || !versionCheck.ResultObject)
            {
                this.DialogService.ShowMessage(versionCheck.Message, Properties.Resources.Error,
                    MessageBoxButton.OK, MessageBoxImage.Hand);

                return false;
            }

            // Background communication is stopped before the try block. Every later exit,
            // including early returns from the pre-download checks, passes through the finally
            // block that restarts it.
            this.DeviceFunctions.StopBackgroundCommunication();

            OperationResult transferResult;
            try
            {
                #region PreDownload
                // Pre-download checks run in order: safety address on devices with address
                // validation, otherwise the module ID, then the password, then the service state.
                // The first failing check aborts before any transfer.
                if (DeviceFunctions.HasSafetyAddressValidation)
                {
                    if (!ValidateSafetyAddressISeries(true))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!ValidateModuleId())
                    {
                        return false;
                    }
                }

                if (!ValidatePassword())
                {
                    return false;
                }
                if (!SetDeviceServiceState())
                {
                    return false;
                }
                #endregion

                // Show wait dialog
                dialog = null;
                // The transfer blocks the calling thread, so the hourglass dialog lives on its own
                // thread. The event is set in a finally block, so the main thread's WaitOne
                // returns even if creating the dialog throws, and after it the possibly null
                // dialog variable has been assigned.
                var dialogCreated = new ManualResetEvent(false);
                var dialogInteraction = new Thread(() =>
                {
                    try
                    {
                        dialog = this.DialogFactory.GetDialogControl(DialogType.HourGlass) as IProgressBarDialog;
                    }
                    finally
                    {
                        dialogCreated.Set();
                    }
                    dialog?.ShowControl();
                });

                // WPF requires an STA thread for UI objects. Making it a background thread keeps
                // it from holding the process open.
                dialogInteraction.SetApartmentState(ApartmentState.STA);
                dialogInteraction.IsBackground = true;
                dialogInteraction.Start();

                // Transfer to Device
                transferResult = this.DeviceFunctions.TransferParametersetToDevice(parameterValues);

                // Close wait dialog
                dialogCreated.WaitOne();
                // The dialog is closed only if its thread is still running.
                dialogCreated.Dispose();
                // Dispatcher.FromThread returns null when that thread has no dispatcher, and then
                // nothing is closed. Otherwise Invoke runs CloseControl on the dialog's own
                // thread.
                if (dialogInteraction.IsAlive && dialogInteraction.ThreadState != ThreadState.Stopped)
                {
                    Dispatcher.FromThread(dialogInteraction)?.Invoke(new Action(() =>
                    {
                        dialog?.CloseControl();
                    }));
                }

                if (!transferResult.Success)
                {
                    string downloadFailed = Properties.Resources.DownloadFailed;

                    // The transfer's internal message is appended after the localized text only
                    // when one is present.
                    if (!string.IsNullOrEmpty(transferResult.Message))
                    {
                        downloadFailed += "\n\nInternal error:" + transferResult.Message;
                    }

                    this.DialogService.ShowMessage(downloadFailed, Common.Properties.Resources.Title, 
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else
                {
                    this.DialogService.ShowMessage(Properties.Resources.DownloadFinished,
                        Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }

                #region PostDownload
                // On devices with address validation, the error file is checked after every
                // download, whether it failed or succeeded. After a success the address is
                // re-checked without a prompt, and a mismatch opens the verify address window.
                if (DeviceFunctions.HasSafetyAddressValidation)
                {
                    this.OpenErrorTextWindow();
                    if (transferResult.Success)
                    {
                        if (!ValidateSafetyAddressISeries(false))
                        {
                            this.OpenVerifyAddressWindow(null);
                        }
                    }
                }
                #endregion

                //wait so pending enabled request is sent with some downtime to avoid agent missing the request
                Thread.Sleep(1500);

                (this.EventAggregator.GetEvent<Events.DeviceParametersetChangedEvent>()).Publish(new Events.DeviceParametersetChangedEvent());

            }
            finally
            {
                // Background communication is restarted before any retry, so a retried download
                // stops it again on its own.
                this.DeviceFunctions.RestartBackgroundCommunication();
            }

            // A retry requested by TransferCompleted during this transfer is handled here. The
            // retried download's outcome does not change this call's return value, which reflects
            // the first transfer.
            if (downloadRetryRequested)
            {
                RetryDownload();
            }

            // The downloaded event is published only after a successful transfer and only when the
            // transfer strategy allows saving the parameterset.
            if (transferResult.Success && IsSavingParameterSetEnabled)
            {
                //custom EventAggregator to send events between viewmodels
                EventAggregator?.GetEvent<Events.SafetyParameterSetDownloadedEvent>()?.Publish(new Events.SafetyParameterSetDownloadedEvent());
            }

            return transferResult.Success;
        }


        /// <summary>
        /// Handles the parameter set release process.
        /// </summary>
        /// <returns>Result of parameterset release operation.</returns>
        private OperationResult ReleaseParameterSet()
        {
            OperationResult result = new OperationResult(true);

            // Reads the release parameters for the engineering device and passes them back to
            // ReleaseParameterset. The confirmation service's result is returned unchanged.
            IConfirmationParameterValues releaseParameterValues = ConfirmationFunctions.GetParametersetReleaseParameters(CommonSettings.DeviceInformation.EngineeringDevice);
            OperationResult releaseResult = ConfirmationFunctions.ReleaseParameterset(
                CommonSettings.DeviceInformation.EngineeringDevice, releaseParameterValues);
            return releaseResult;            
        }

        /// <summary>
        /// Handles setting the device into service state.
        /// </summary>
        /// <returns>True, if the device is successfully set into the service state.</returns>
        private bool SetDeviceServiceState()
        {
            // Devices with address validation first verify the existing service state and, if that
            // succeeds, are switched into service state at the end. Other devices are switched
            // directly. Any failure lets the user confirm the state through a dialog, whose STO
            // choice is sent with SetDeviceState.
            OperationResult setServiceResult = new OperationResult(false);
            bool getFWVersionResult = false;

            // On isS and isSE Servicestate is restored; On iSS Servicestate is set IMO & IMC
            if (this.DeviceFunctions.HasSafetyAddressValidation)
            {
                IDeviceInformation deviceInformation = this.GetDeviceInformation();
                // Missing device information compares an empty string, so the double-axis flag is
                // false.
                var isDoubleAxis = (deviceInformation == null ? string.Empty : deviceInformation.EncodedType).Equals(EncodedTypeDoubleAxis);
                setServiceResult = this.DeviceFunctions.VerifyDeviceServiceState(isDoubleAxis);
                getFWVersionResult = setServiceResult.Success;
            }
            else
            {
                setServiceResult = this.DeviceFunctions.SetDeviceIntoServiceState();
            }

            if (!setServiceResult.Success)
            {
                // The dialog is requested before the dialog service check, and the null dialog
                // case shows UnableToPerformOperation.
                ISetServiceStateDialog setServiceDialog = this.DialogFactory.GetDialogControl(DialogType.ServiceState) as ISetServiceStateDialog;

                if (this.DialogService == null)
                {
                    return false;
                }

                if (setServiceDialog == null)
                {
                    this.DialogService.ShowMessage(Properties.Resources.UnableToPerformOperation, Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }

                setServiceDialog.ShowControl();

                var hasSto = setServiceDialog.IsSTOChecked;

                // ControlResult is a nullable bool, and only true continues. A closed dialog with
                // a null result aborts like a cancel.
                setServiceResult.Success = setServiceDialog.ControlResult == true;

                if (!setServiceResult.Success)
                {
                    return false;
                }

                setServiceResult = this.DeviceFunctions.SetDeviceState(hasSto);
              
                // Only shows the diagnosis message. The false result still flows to the final
                // return, for example "…\nError(s):timeout" for a device message "timeout".
                if (!setServiceResult.Success)
                {
                    string diagnose = string.Format(CultureInfo.CurrentCulture, "{0}\n{1}(s):{2}",
                        Properties.Resources.SetDeviceStateFailure, Properties.Resources.Error, setServiceResult.Message);
                    this.DialogService.ShowMessage(diagnose, Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }

            // Reached only when VerifyDeviceServiceState succeeded. Its result is replaced by that
            // of SetDeviceIntoServiceState, which becomes the return value.
            if (getFWVersionResult)
            {
                setServiceResult = this.DeviceFunctions.SetDeviceIntoServiceState();
            }

            return setServiceResult.Success;
        }

        /// <summary>
        /// Handles the download password validation.
        /// </summary>
        /// <returns>True, if the download password is successfully verified.</returns>
        private bool ValidatePassword()
        {
            // Stays true when the device needs no download password.
            bool result = true;
            if (this.DeviceFunctions.IsDownloadPasswordRequired)
            {
                bool dialogRequired = false;

                // The dialog is needed when no valid stored password exists: either it has
                // expired, none is stored, or the active password is rejected by the device.
                if (!this.PasswordManager.PasswordExpired && (this.PasswordManager.ActivePassword == null 
                        || !this.DeviceFunctions.VerifyDownloadPassword(this.PasswordManager.ActivePassword.Data).Success))
                {
                    dialogRequired = true;
                }

                // The dialog appears when the password expired, or when it has not expired but no
                // active password exists or the device rejects it. For example, a stored password
                // that is still valid and accepted gives no dialog and returns true. A dialog
                // closed without a result returns false.
                if (this.PasswordManager.PasswordExpired || dialogRequired)
                {
                    // The dialog from the factory is used without a null check.
                    var dialog = this.DialogFactory.GetDialogControl(DialogType.EnterPassword);
         
                    dialog.ShowControl();

                    if (dialog.ControlResult.HasValue)
                    {
                        result = dialog.ControlResult.Value;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Handles the device module id validation.
        /// </summary>
        /// <returns>True, if the device module id is equal to the one in parameterset</returns>
        private bool ValidateModuleId()
        {
            // Stays 0 when the project has no parameter whose id matches "ModulID"
            // case-insensitively. Convert.ToUInt16 throws if the value is not a number in the
            // range 0 to 65535.
            ushort moduleId = 0;

            IParameterValue moduleParameterValue = safetyParameterManager.ParameterValues.FirstOrDefault(p => p.Parameter.Id.Equals("ModulID", StringComparison.OrdinalIgnoreCase));
            if (moduleParameterValue != null)
            {
                moduleId = Convert.ToUInt16(moduleParameterValue.Value, CultureInfo.InvariantCulture);
            }

            OperationResult<ushort> validateResult = this.DeviceFunctions.ValidateModuleId(moduleId);
            // There are three outcomes. Success returns true. Failure with a non-zero device ID is
            // a mismatch the user may accept. Failure with ID 0 shows the service message and
            // aborts. For example, project 12 against device 7 shows 7 and then 12, and Yes
            // returns true.
            if (!validateResult.Success && validateResult.ResultObject != 0)
            {
                ushort deviceModuleId = validateResult.ResultObject;

                string caption = Properties.Resources.CheckModuleIDCaption;
                string confirmation = Properties.Resources.CheckModuleIdText1;
                string differentModuleIDs = Properties.Resources.CheckModuleIdText2;
                string deviceAndProjectModuleID = Properties.Resources.CheckModuleIdText3;
                string deviceModuleIDandProjectModuleID = Properties.Resources.CheckModuleIdText4;
                string modulIDsDifferent = Properties.Resources.CheckModuleIdText5;
                string moduleIdMessageText = confirmation + Environment.NewLine + differentModuleIDs + Environment.NewLine +
                    Environment.NewLine + deviceAndProjectModuleID + Convert.ToString(deviceModuleId, 10) + Environment.NewLine +
                    deviceModuleIDandProjectModuleID + Convert.ToString(moduleId, 10) +
                    Environment.NewLine + Environment.NewLine + modulIDsDifferent;
                // No is the default, so without a dialog service a mismatch cancels the download.
                MessageBoxResult result = MessageBoxResult.No;
                if (this.DialogService != null)
                {
                    result = this.DialogService.ShowMessage(moduleIdMessageText, caption, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                }
                if (result == MessageBoxResult.No)
                {
                    //transfer to device has been cancelled (not started)
                    return false;
                }
            }
            else if (!validateResult.Success)
            {
                if (this.DialogService != null)
                {
                    this.DialogService.ShowMessage(validateResult.Message, Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                //transfer to device has been cancelled (not started)
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates the safety address ISeries
        /// </summary>
        /// <param name="promptUserToContinueDownload">True to ask the user whether the download is to be continued on an address mismatch.</param>
        /// <returns>True, if the safety address is valid or the user confirmed continuing.</returns>
        private bool ValidateSafetyAddressISeries(bool promptUserToContinueDownload)
        {
            // Returns false when there is no device information. Success returns true. A failure
            // with a non-zero parameterset address prompts only when asked to; without a prompt it
            // falls through to false. A failure with address 0 shows the message and returns
            // false. ResultObject is read on every failure.
            if (CommonSettings.DeviceInformation != null)
            {
                // Read safety address from device and compare
                var safetyAddressResult = DeviceFunctions.VerifySafetyAddressISeries();
                if (safetyAddressResult.Success)
                {
                    return true;
                }
                else if (!safetyAddressResult.Success && safetyAddressResult.ResultObject.ParametersetSafetyAddress != 0)
                {
                    if (promptUserToContinueDownload)
                    {
                        ushort deviceSafetyAddress = safetyAddressResult.ResultObject.DeviceSafetyAddress;
                        ushort parameterSetSafetyAddress = safetyAddressResult.ResultObject.ParametersetSafetyAddress;

                        // return true on YES, return false on NO
                        var userConfirmed = ShowSafetyAddressMismatchDialogBox(deviceSafetyAddress, parameterSetSafetyAddress);
                        // After a Yes on a device whose address is 0, and when address
                        // confirmation is supported, the address is confirmed right away. If
                        // either starting or completing that confirmation fails, false is returned
                        // and the download stops despite the Yes.
                        if (userConfirmed && deviceSafetyAddress == 0 && ConfirmationFunctions.IsAddressConfirmationSupported(CommonSettings.DeviceInformation.EngineeringDevice))
                        {
                            //new confirmation setup
                            var startConfirmationResult = ConfirmationFunctions.StartSafetyAddressConfirmation(
                                CommonSettings.DeviceInformation.EngineeringDevice, null);
                            //need to confirm again after setting password
                            if (startConfirmationResult != null && startConfirmationResult.Success)
                            {

                                //address confirmation preconfigured for safety bus iss
                                var safetyAddressVerificationParameters = ConfirmationFunctions.GetAddressVerificationParameters(
                                    CommonSettings.DeviceInformation.EngineeringDevice);
                                var confirmationResult = ConfirmationFunctions.ConfirmSafetyAddress(
                                    CommonSettings.DeviceInformation.EngineeringDevice,
                                    safetyAddressVerificationParameters);
                                //device not completely confirmed yet. Continuing download may cause TC_SafetyControllerCrossCheck
                                if (confirmationResult == null || !confirmationResult.Success)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        // In every other case the user's answer decides, so No aborts the
                        // download.
                        return userConfirmed;
                    }
                }
                else if (!safetyAddressResult.Success)
                {
                    if (this.DialogService != null)
                    {
                        this.DialogService.ShowMessage(safetyAddressResult.Message,
                            Properties.Resources.ConfirmSafetyAddressTooltip, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }

                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Handles uploading the parameter set.
        /// </summary>
        private void UploadParameterSet()
        {
            this.TransferParametersetController.UploadParameterset(true);
        }


        /// <summary>
        /// Handles the parameter set reset process.
        /// </summary>
        /// <returns>True, if the parameter set is successfully reset.</returns>
        private bool ResetParameterset()
        {
            // The steps run in this order: online check, user confirmation, dependency check, stop
            // background communication, password, service state, device reset, then an upload on
            // address-validation devices and a change event. The first failure returns false.
            MessageBoxResult result = MessageBoxResult.No;

            if (this.DeviceCommunication == null || this.DeviceCommunication.ConnectionState != ConnectionState.Online)
            {
                if (this.DialogService != null)
                {
                    this.DialogService.ShowMessage(Properties.Resources.DeviceOfflineResetFails, Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                return false;
            }

            if (this.DialogService != null)
            {
                result = this.DialogService.ShowMessage(Properties.Resources.ResetConfirmation, 
                    Properties.Resources.ResetCaption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            }

            if (result != MessageBoxResult.Yes)
            {
                return false;
            }

            if (this.DeviceFunctions == null || this.PasswordManager == null)
            {
                if (this.DialogService != null)
                {
                    this.DialogService.ShowMessage(Properties.Resources.UnableToPerformOperation, 
                        Properties.Resources.ResetCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                return false;
            }

            // The stop result is reused as the working result. The try block starts after the
            // stop, so the restart in finally runs even when the stop itself failed.
            OperationResult operationResult = this.DeviceFunctions.StopBackgroundCommunication();
            try
            {
                if (!operationResult.Success)
                {
                    if (this.DialogService != null)
                    {
                        this.DialogService.ShowMessage(Properties.Resources.ResetFailed, Properties.Resources.ResetCaption, 
                            MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    return false;
                }

                if (this.DeviceFunctions.IsDownloadPasswordRequired)
                {
                    var dialog = this.DialogFactory.GetDialogControl(DialogType.EnterPassword);

                    // The dialog must be an enter-password dialog so it can be asked to check the
                    // default password. Any other dialog type aborts silently with false.
                    var passwordDialog = dialog as IEnterPasswordDialog;
                    if (passwordDialog != null)
                    {
                        passwordDialog.CheckDefaultPassword = true;
                    }
                    else
                    {
                        return false;
                    }

                    dialog.ShowControl();

                    if (dialog.ControlResult.HasValue)
                    {
                        // The dialog's answer overwrites Success on the reused result object; a
                        // null answer counts as failure.
                        operationResult.Success = dialog.ControlResult.Value;
                    }
                    else
                    {
                        operationResult.Success = false;
                    }

                    if (!operationResult.Success)
                    {
                        if (this.DialogService != null)
                        {
                            this.DialogService.ShowMessage(Properties.Resources.ResetFailed, 
                                Properties.Resources.ResetCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        }

                        return false;
                    }
                }

                if (!this.SetDeviceServiceState())
                {
                    return false;
                }

                operationResult = this.DeviceFunctions.ResetParameterset();

                if (!operationResult.Success)
                {
                    if (this.DialogService != null)
                    {
                        this.DialogService.ShowMessage(Properties.Resources.ResetFailed, Properties.Resources.ResetCaption, 
                            MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    return false;
                }

                if (this.DialogService != null)
                {
                    this.DialogService.ShowMessage(Properties.Resources.ResetSuccessful, 
                        Properties.Resources.ReadbackSuccessfulCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }

                // The upload brings the device's reset parameterset, including its safety address,
                // back into the project.
                if (DeviceFunctions.HasSafetyAddressValidation)
                {
                    // If the device has an safety address, upload it to project
                    this.UploadParameterSet();
                }

                //wait so pending enabled request is sent with some downtime to avoid agent missing the request
                Thread.Sleep(800);

                (this.EventAggregator.GetEvent<Events.DeviceParametersetChangedEvent>()).Publish(new Events.DeviceParametersetChangedEvent());
            }
            finally
            {
                // On normal completion the restart result becomes the return value. Early returns
                // inside the try have already fixed their false value, so this assignment does not
                // change them.
                operationResult = this.DeviceFunctions.RestartBackgroundCommunication();
            }

            return operationResult.Success;
        }

        /// <summary>
        /// Handles exporting project parameter values from a parameterset file to an export parameterset file.
        /// </summary>
        /// <returns>True, if the parameterset is successfully exported.</returns>
        private bool ExportParametersetFile()
        {
            if (this.safetyParameterManager == null || this.parametersetManager == null)
            {
                if (this.DialogService != null)
                {
                    this.DialogService.ShowMessage(Properties.Resources.UnableToPerformOperation, 
                        Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                return false;
            }

            if (this.DialogService != null)
            {
                // The filter index chosen in the save dialog is read back afterwards from the
                // dialog service to pick the export format.
                string fileName = this.DialogService.OpenSaveDialog(Properties.Resources.ParametersetFilterPrivalixAndCSV);

                if (string.IsNullOrEmpty(fileName))
                {
                    return false;
                }

                ReadOnlyCollection<IParameterValue> parameterValues = new ReadOnlyCollection<IParameterValue>(this.safetyParameterManager.ParameterValues);

                // determine export format
                Dictionary<string, string> extensionsAndType = ExtractExtensionFromFiltersAndType(this.DialogService.Filter, (this.DialogService.FilterIndex - 1));
                // The dictionary has at most one entry, so FirstOrDefault picks the selected
                // extension.
                string selectedExtension = extensionsAndType.FirstOrDefault().Key;
                FileInfo fileNameInfo = new FileInfo(fileName.EndsWith(selectedExtension, StringComparison.OrdinalIgnoreCase) ? fileName : fileName + selectedExtension);

                ExportFormat exportFormat = ExportFormat.XLS;
                // .xml maps to XML. .csv maps to DataStorageXmlArray when the filter description
                // contains the LegacyString resource, and to JenkinsHashArray otherwise. Any other
                // extension keeps the XLS default.
                switch (selectedExtension)
                {
                    case ".xml":
                        exportFormat = ExportFormat.XML;
                        break;
                    case ".csv":
                        if (extensionsAndType[".csv"].ToString().Contains(Properties.Resources.LegacyString))
                        {
                            exportFormat = ExportFormat.DataStorageXmlArray;
                        }
                        else
                        {
                            exportFormat = ExportFormat.JenkinsHashArray;
                        }
                        break;
                    default:
                        break;
                }

                OperationResult operationResult = this.parametersetManager.Export(fileNameInfo, parameterValues, exportFormat);
                if (operationResult.Success)
                {
                    return true;
                }
                else
                {
                    this.DialogService.ShowMessage(operationResult.Message, Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }

            return false;
        }

        /// <summary>
        /// Handles change password.
        /// </summary>
        private bool ChangeDownloadPassword()
        {
            bool dialogResult = false;

            // A missing dialog, and a dialog closed without a result, both return false.
            var dialog = this.DialogFactory.GetDialogControl(DialogType.ChangePassword);

            if (dialog == null)
            {
                return false;
            }

            dialog.ShowControl();

            if (dialog.ControlResult.HasValue)
            {
                dialogResult = dialog.ControlResult.Value;
            }
            return dialogResult;
        }

        /// <summary>
        /// Handles showing of the help file.
        /// </summary>
        /// <param name="obj">Window object.</param>
        /// <param name="executedRoutedEventArgs">Information about a routed event.</param>
        private static void DoShowHelp(object obj, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            // Reaches the view model through the static instance, which is null after Dispose.
            // AdapterController is used without a null check, and help shows only if a host
            // adapter exists.
            if (EditorViewModel.instance != null)
            {
                IHostAdapter hostAdapter = EditorViewModel.instance.AdapterController.GetAdapter<IHostAdapter>();
                if (hostAdapter != null)
                {
                    hostAdapter.ShowHelp();
                }
            }
        }

        /// <summary>
        /// Handles the event occure when the view is loaded.
        /// </summary>
        /// <param name="obj">Window object.</param>
        private void Loaded(object obj)
        {
            // Uses only the connection state, without the EditorFunctionsEnabled condition that
            // the connection and toggle handlers apply.
            this.DeviceFunctionsEnabled = this.DeviceCommunication.ConnectionState == ConnectionState.Online;
        }

        /// <summary>
        /// Handles events to open verify address window.
        /// </summary>
        /// <param name="obj">Window object.</param>
        private void OpenVerifyAddressWindow(object obj)
        {
            // The owner is set only when the window object is a WPF Window; ShowDialog blocks
            // until the window closes.
            IConfirmationWindow confirmAddressWindow = this.DialogService.GetWindow<IConfirmationWindow>();
            Window owner = confirmAddressWindow.Window as Window;
            if (owner != null)
            {
                owner.SetOwner();
            }
            confirmAddressWindow.ShowDialog();              
        }

        /// <summary>
        /// show safety address mismatch dialog box
        /// </summary>
        /// <param name="deviceSafetyAddress">device safety address (number)</param>
        /// <param name="parameterSetSafetyAddress">parameterset safety address (number)</param>
        /// <returns>true on YES, false on NO </returns>
        private bool ShowSafetyAddressMismatchDialogBox(ushort deviceSafetyAddress, ushort parameterSetSafetyAddress)
        {
            // message components
            string text1 = Properties.Resources.CheckVerifyAddrText1;
            // Both addresses are written as plain decimal numbers in the current culture. For
            // example, device 0 and parameterset 17 show 0 on the device line and 17 on the
            // parameterset line, followed by the download question.
            string device = Properties.Resources.CheckVerifyAddrText2;
            string deviceSafetyAddressStr = string.Format(CultureInfo.CurrentCulture, "{0}", deviceSafetyAddress);
            string text2 = Properties.Resources.CheckVerifyAddrText3;
            string parametersetSafetyAddressStr = string.Format(CultureInfo.CurrentCulture, "{0}", parameterSetSafetyAddress); 
            string text3 = Properties.Resources.DownloadQuestion;

            // generated message text
            string messageText = text1 + Environment.NewLine + device + deviceSafetyAddressStr +
                Environment.NewLine + text2 + parametersetSafetyAddressStr +
                Environment.NewLine + text3;

            MessageBoxResult result = MessageBoxResult.No;

            if (this.DialogService != null)
            {
                result = this.DialogService.ShowMessage(messageText, Properties.Resources.ConfirmSafetyAddressTooltip, 
                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            }

            // Only Yes counts; without a dialog service the default No gives false.
            return result.Equals(MessageBoxResult.Yes);
        }

        /// <summary>
        /// Returns the device name.
        /// </summary>
        /// <returns>The device name.</returns>
        private string GetDeviceName()
        {
            // Returns an empty string when no device information strategy is available.
            IDeviceInformation info = this.GetDeviceInformation();

            if (info != null)
            {
                return info.DeviceName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Handles the retrieval of device information.
        /// </summary>
        /// <returns>The interface of the device information.</returns>
        private IDeviceInformation GetDeviceInformation()
        {
            // Returns null when no strategy manager exists or the strategy for the current device
            // information is not an IDeviceInformation.
            if (this.DeviceStrategyManager != null)
            {
                return this.DeviceStrategyManager.GetStrategy(CommonSettings.DeviceInformation) as IDeviceInformation;
            }

            return null;
        }

        /// <summary>
        /// Handles retrieving the error file from device and if found error text, opens the error text window.
        /// </summary>
        private void OpenErrorTextWindow()
        {
            // The window is fetched before reading the error file, even if it is not shown.
            IErrorTextWindow window = this.DialogService.GetWindow<IErrorTextWindow>();

            // The error list is shown modally when errors exist. Otherwise a non-empty message is
            // shown with semicolons removed, so "a;b" becomes "ab". With neither, nothing appears.
            // ResultObject is used without a null check.
            OperationResult<IEnumerable<SafetyError>> errorResult = this.DeviceFunctions.ReadErrorFile();
            var safetyErrors = errorResult.ResultObject.ToList();
            var message = errorResult.Message;

            if (safetyErrors.Count > 0)
            {
                window.AddErrorList(safetyErrors);
                window.ShowDialog();
            }
            else if (!string.IsNullOrEmpty(message))
            {
                message = string.Format(CultureInfo.CurrentCulture, "{0}\n{1}:{2}", 
                    Properties.Resources.ReadErrorFileFailed, Properties.Resources.Error,
                    message.Replace(";", string.Empty));
                this.DialogService.ShowMessage(message, Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
     
        private void OpenConfirmationWindow(object obj)
        {
            // Applies the same safe-operating-stop refusal as the download before opening the
            // confirmation window modally.
            var parameterSetValidation = safetyParameterManager as ISafetyParameterSetValidation;
            if (parameterSetValidation != null && parameterSetValidation.ValidateSafeOperatingStop())
            {
                this.DialogService.ShowMessage(Properties.Resources.SosObservedErrorMessage,
                    Common.Properties.Resources.Title, MessageBoxButton.OK, MessageBoxImage.Hand);

                return;
            }
            var confirmationWindow = this.DialogService.GetWindow<IConfirmationWindow>();
            confirmationWindow.ShowDialog();
        }


        /// <summary>
        /// Extracts extension from extensions filter based on its index.
        /// </summary>
        /// <param name="filter">String includes extensions and filters seperated by '|' .</param>
        /// <param name="index">Index of extension to extract from extensions filter in filter list.</param>
        /// <returns>The extracted file format extension as string.</returns>
        private static string ExtractExtensionFromFilters(string filter, int index)
        {
            // The filter alternates descriptions and patterns, so pair index n selects the pattern
            // at position 2n+1. For example, "Bin|*.bin|All|*.*" gives ".bin" for index 0 and ""
            // for index 1. An index outside the list gives "".
            string extension = string.Empty;
            string[] filters = filter.Split('|');

            for (int i = 1; i < filters.Length; i += 2)
            {
                if (index * 2 + 1 == i)
                {
                    extension = filters[i];
                }
            }

            if (!string.IsNullOrEmpty(extension))
            {
                // Substring(1) drops the leading asterisk, so any pattern is expected to start
                // with one character before the extension.
                extension = extension.Equals("*.*", StringComparison.OrdinalIgnoreCase) ? string.Empty : extension.Substring(1);
            }

            return extension;
        }

        /// <summary>
        /// Extracts extension from extensions filter based on its index.
        /// </summary>
        /// <param name="filter">String includes extensions and filters seperated by '|' .</param>
        /// <param name="index">Index of extension to extract from extensions filter in filter list.</param>
        /// <returns>The extracted file format extension as string and its type as dictionary.
        /// Key - extension, Value - type</returns>
        private static Dictionary<string, string> ExtractExtensionFromFiltersAndType(string filter, int index)
        {
            // Works like ExtractExtensionFromFilters but also returns the description as the
            // value. For example, "XML|*.xml|CSV|*.csv" with index 1 gives one entry, ".csv"
            // mapped to "CSV". An empty description or pattern gives an empty dictionary.
            string extension = string.Empty;
            string type = string.Empty;
            Dictionary<string, string> dictionaryExtensionsAndType = new Dictionary<string, string>();
            string[] filters = filter.Split('|');

            for (int i = 1; i < filters.Length; i += 2)
            {
                if (index * 2 + 1 == i)
                {
                    extension = filters[i];
                    type = filters[i-1];
                }
            }

            if (!string.IsNullOrEmpty(extension) && !string.IsNullOrEmpty(type))
            {
                extension = extension.Equals("*.*", StringComparison.OrdinalIgnoreCase) ? string.Empty : extension.Substring(1);
                dictionaryExtensionsAndType.Add(extension, type);
            }

            return dictionaryExtensionsAndType;
        }

        /// <summary>
        /// Gets the missed parameters in parameterset dump.
        /// </summary>
        /// <param name="description">The description of the safety option.</param>
        /// <param name="parametersetDump">The parameterset dump to check.</param>
        /// <returns>The parameters of the description that are missing in the dump.</returns>
        private static IList<ISafetyParameter> GetMissedParameters(ISafetyOptionDescription description, IParametersetDump parametersetDump)
        {
            // Starts from a copy of all described parameters and removes each one found in the
            // dump, using List.Remove and its equality. For example, described A, B, C and dump A,
            // C give [B]. Duplicates in the dump are harmless, and dump parameters not in the
            // description are ignored.
            List<ISafetyParameter> missedParameters = new List<ISafetyParameter>(description.Parameters);

            foreach (IParameterValue parameterValue in parametersetDump.ParameterValues)
            {
                missedParameters.Remove(parameterValue.Parameter);
            }
            return missedParameters;
        }

        /// <summary>
        /// Handles printing the parameterset.
        /// </summary>
        private void PrintParameterset()
        {
            //*** the parameter management is not initialized
            if (this.safetyParameterManager == null)
            {
                return;
            }
            // Printing and preview are left entirely to the print service; this method only checks
            // that the parameter manager exists.
            this.PrintSafetyParameterset.PrintParameterset(null, this.CommonSettings.UseReportHeader, true);
        }

        /// <summary>
        /// Handles the print preview of the parameterset.
        /// </summary>
        private void PrintPreviewparameterset()
        {
            //*** the parameter management is not initialized
            if (this.safetyParameterManager == null)
            {
                return;
            }

            this.PrintSafetyParameterset.PrintPreviewParameterset(null, this.CommonSettings.UseReportHeader, true);
        }

        /// <summary>
        /// Invoked when the instance is being disposed.
        /// </summary>
        /// <param name="disposing">True to specify that the instance was likewise disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Removes the shared help binding from this instance's collection and clears the
            // static instance, so DoShowHelp does nothing afterwards.
            if (disposing)
            {
                this.CommandBindings.Remove(EditorViewModel.ShowHelpCommandBinding);
                EditorViewModel.instance = null;
            }
        }
        
        private void CopyProjectChecksumToClipboard(ProjectChecksumType checksumType)
        {
            Checksum parametersetChecksum = safetyParameterManager.ParametersetChecksum;
            // A missing checksum copies nothing and shows no message.
            if (parametersetChecksum is null)
            {
                return;
            }

            try
            {
                switch (checksumType)
                {
                    case ProjectChecksumType.Hexadecimal :
                        // The hexadecimal text is whatever the checksum's own ToString returns,
                        // while the decimal case formats Value with the invariant culture.
                        System.Windows.Clipboard.SetText(parametersetChecksum.ToString());
                        break;
                    case ProjectChecksumType.Decimal :
                        System.Windows.Clipboard.SetText(parametersetChecksum.Value.ToString(CultureInfo.InvariantCulture));
                        break;
                }
            }
            catch
            {
                // Clipboard access can throw, for example when another process holds the
                // clipboard. Any failure becomes a warning message instead of an exception.
                this.DialogService?.ShowMessage(Properties.Resources.ErrorCopyToClipboard, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            
        }

        /// <summary>
        /// Built in OnDescriptionLoadEvent with the engineering device known at that time.
        /// </summary>
        public ICommand ResetCipSafetyOutputConnectionOwnershipCommand { get; private set; }

        /// <summary>
        /// Gets the command for opening a dialog with the possibility to change the cip safety password.
        /// </summary>
        public ICommand ChangeCipSafetyPasswordCommand { get; set; }

        /// <summary>
        /// Invoked when the instance is being disposed.
        /// </summary>
        public void Dispose()
        {
            // Standard dispose pattern: the managed cleanup runs with disposing set to true.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the command for starting the muting procedure.
        /// </summary>
        public Command.DeviceCommand StartMutingProcedureCommand { get; set; }

        /// <summary>
        /// Gets the command for changing the muting password.
        /// </summary>
        public Command.DeviceCommand ChangeMutingPasswordCommand { get; set; }

        public bool ShowCipResetOwnershipOption
        {
            // Evaluated on each read and requires both a CIP Safety device and an online
            // connection.
            get { return this.CipSafety.IsCipSafety && this.DeviceCommunication.ConnectionState == ConnectionState.Online; }
        }

        /// <summary>
        /// Gets the command executed when the view is loaded.
        /// </summary>
        public ICommand LoadedCommand { get; private set; }

        /// <summary>
        /// Ignores elements that are not UIElements. A null new value leaves the existing bindings
        /// in place; otherwise all bindings on the element are cleared, including those declared in
        /// XAML, and replaced by the given collection.
        /// </summary>
        private static void OnRegisterCommandBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = sender as UIElement;
            if (element == null)
            {
                return;
            }
            var commandBindings = e.NewValue as CommandBindingCollection;
            if (commandBindings != null)
            {
                element.CommandBindings.Clear();
                element.CommandBindings.AddRange(commandBindings);
            }
        }
    }
}
