/*
 * Wires the editor's dependency-injection container. RegisterModules adds four Prism modules to
 * the catalog, RegisterTypes maps service interfaces, view models and views to their
 * implementations and lifetimes, and UnregisterTypes later removes those entries from a DryIoc
 * container. Register gives a new object on each resolve, while RegisterSingleton keeps one object
 * for the container. The static DeviceInfo field is the only state shared with callers, and it
 * must be assigned before RegisterTypes runs because its value is captured at that moment. A
 * private helper pair handles the CIP Safety types and runs last in both registration and removal.
 */
using System.Runtime.Serialization.Formatters.Binary;
using DryIoc;
using Lanrovel.Safety.ChecksumCalculator;
using Lanrovel.Safety.CIPSafety;
using Lanrovel.Safety.Common;
using Lanrovel.Safety.CommonSettings;
using Lanrovel.Safety.DescriptionManager;
using Lanrovel.Safety.DeviceCommunication;
using Lanrovel.Safety.DeviceFunctions;
using Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies;
using Lanrovel.Safety.DeviceFunctions.DeviceTransferImpl;
using Lanrovel.Safety.DeviceInformationModule.ViewModels;
using Lanrovel.Safety.DeviceInformationModule.Views;
using Lanrovel.Safety.DeviceInformationStrategy;
using Lanrovel.Safety.DeviceStrategyManager;
using Lanrovel.Safety.EditorModule.ViewModels;
using Lanrovel.Safety.EditorModule.Views;
using Lanrovel.Safety.ErrorTextDialog;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.MutingInputStates;
using Lanrovel.Safety.MutingInputStates.Strategy;
using Lanrovel.Safety.ParameterCoder;
using Lanrovel.Safety.ParametersetManager;
using Lanrovel.Safety.ParametersetManager.ExportFormatter;
using Lanrovel.Safety.ParametersetManager.Formatter;
using Lanrovel.Safety.PasswordManager;
using Lanrovel.Safety.PlausibilityCheck;
using Lanrovel.Safety.PlausibilityCheckISeries;
using Lanrovel.Safety.PlausibilityCheckSM302;
using Lanrovel.Safety.PrintSafetyParameterset;
using Lanrovel.Safety.SafetyParameterManager;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.SM301.PlausibilityCheckV14;
using Lanrovel.Safety.StatusInformationModule.ViewModels;
using Lanrovel.Safety.StatusInformationModule.Views;
using Lanrovel.Safety.Strategies;
using Lanrovel.Safety.ValidationModule.ViewModels;
using Lanrovel.Safety.ValidationModule.Views;
using Lanrovel.Safety.VerificationsModule.ViewModels;
using Lanrovel.SafetyParameterEditor.CipSafety.ViewModels;
using Lanrovel.SafetyParameterEditor.CipSafety.Views;
using Lanrovel.SafetyParameterEditor.Controller;
using Lanrovel.SafetyParameterEditor.Views;
using Prism.Ioc;
using VerificationComponent = Lanrovel.Safety.InstallationVerification.VerificationComponent;
using VerificationViewModel = Lanrovel.Safety.VerificationsModule.ViewModels.VerificationViewModel;

namespace Lanrovel.SafetyParameterEditor
{
    /// <summary>
    /// Holds no per-instance state, so the call order is up to the caller: assign DeviceInfo, call
    /// RegisterTypes on the registry, and later call UnregisterTypes on the DryIoc container that
    /// registry filled.
    /// </summary>
    static class ContainerRegistryFactory
    {
        /// <summary>
        /// Device description supplied from outside before registration. RegisterTypes registers
        /// the object this field holds at that moment, so assigning a different object afterwards
        /// does not change what the container hands out.
        /// </summary>
        public static ISafetyDeviceInformation DeviceInfo;
        
        /// <summary>
        /// Adds the device information, editor, status information and validation modules by type
        /// only. Prism creates and initializes each module itself once the catalog is processed.
        /// </summary>
        public static void RegisterModules(Prism.Modularity.IModuleCatalog moduleCatalog)
        {
            moduleCatalog.AddModule<Safety.DeviceInformationModule.DeviceInformation>();
            moduleCatalog.AddModule<Safety.EditorModule.SafetyParameterEditorModule>();
            moduleCatalog.AddModule<Safety.StatusInformationModule.StatusInformation>();
            moduleCatalog.AddModule<Safety.ValidationModule.ValidationModule>();
        }
        /// <summary>
        /// Fills the container region by region, grouped by component. Several service types
        /// receive more than one implementation, such as IDeviceTransfer, IDeviceInformation,
        /// IMutingStrategy, IExportFormatter, IFormatter and IPlausibilityCheckStrategy. For these,
        /// UnregisterTypes repeats its Unregister call once per registration.
        /// </summary>
        public static void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Register device info instance
            containerRegistry.RegisterInstance<ISafetyDeviceInformation>(DeviceInfo);
            
            #region Safety.Adapter
            // One adapter controller is shared by every consumer that resolves IAdapterController
            // from this container.
            containerRegistry.RegisterSingleton<IAdapterController, AdapterController>();

            #endregion Safety.Adapter

            #region Safety.Controller

            // Both controller services are transient, so each resolve builds a new dialog factory
            // or transfer controller.
            containerRegistry.Register<IDialogFactory, DialogFactory>();
            containerRegistry.Register<ITransferParametersetController, TransferParametersetController>();

            // Viewmodels
            containerRegistry.Register<ViewModels.ChangeMutingPasswordViewModel>();
            // These dialog view models are transient, so each resolve starts from fresh state.
            containerRegistry.Register<ViewModels.ChangePasswordViewModel>();
            containerRegistry.Register<ViewModels.EnterPasswordViewModel>();
            containerRegistry.Register<ViewModels.MutingViewModel>();
            // This import view model is the only singleton in the group. Every resolve returns the
            // same object, so the data it holds survives from one use to the next.
            containerRegistry.RegisterSingleton<ViewModels.ParameterListImportViewModel>();
            containerRegistry.Register<ViewModels.VerifyMutingPasswordViewModel>();

            // Each dialog interface maps to one window class and is transient, like its view model
            // above.
            containerRegistry.Register<IChangeMutingPasswordDialog, ChangeMutingPasswordDialog>();
            containerRegistry.Register<IChangePasswordDialog, ChangePasswordDialog>();
            containerRegistry.Register<IEnterPasswordDialog, EnterPasswordDialog>();
            containerRegistry.Register<IMutingDialog, MutingDialog>();
            #endregion Safety.Controller

            #region Safety.Dialog

            // The Safety prefix resolves to Lanrovel.Safety because this code sits inside the
            // Lanrovel namespace. The confirmation window comes from the verifications module.
            containerRegistry.Register<Safety.View.IConfirmationWindow, Safety.VerificationsModule.Views.ConfirmationWindow>();
            containerRegistry.Register<IParameterListImportWindow, ParameterListImportWindow>();
            containerRegistry.Register<IProgressBarDialog, ProgressBarDialog>();
            // The main editor control is a singleton, so every consumer gets the same control
            // instance.
            containerRegistry.RegisterSingleton<SafetyParameterEditorControl>();
            containerRegistry.Register<ISetServiceStateDialog, SetServiceStateDialog>();
            containerRegistry.Register<IVerifyMutingPasswordDialog, VerifyMutingPasswordDialog>();

            #endregion Safety.Dialog

            #region Lanrovel.Safety.ChecksumCalculator

            // One checksum calculator is shared across the container.
            containerRegistry.RegisterSingleton<IChecksumCalculation, ChecksumCalculation>();
            #endregion Lanrovel.Safety.ChecksumCalculator

            #region Lanrovel.Safety.CommonSettings

            // Common settings and the dialog service are each kept as one shared object.
            containerRegistry.RegisterSingleton<ICommonSettings, CommonSettingsComponent>();
            containerRegistry.RegisterSingleton<Safety.View.IDialogService, DialogService>();
            #endregion Lanrovel.Safety.CommonSettings

            #region Lanrovel.Safety.ErrorTextDialog

            // The error list view model is a singleton while its window is transient. Each new
            // error window therefore receives the same list view model.
            containerRegistry.RegisterSingleton<ErrorListViewModel>();
            containerRegistry.Register<Safety.View.IErrorTextWindow, ErrorTextWindow>();
            #endregion Lanrovel.Safety.ErrorTextDialog

            #region Safety.DescriptionManager

            // One description manager is shared across the container.
            containerRegistry.RegisterSingleton<IDescriptionManager, DescriptionManager>();
            #endregion Safety.DescriptionManager

            #region Lanrovel.Safety.DeviceCommunication

            // All device access goes through this one shared communication object.
            containerRegistry.RegisterSingleton<IDeviceCommunication, DeviceCommunication>();
            #endregion Lanrovel.Safety.DeviceCommunication

            #region Lanrovel.Safety.DeviceFunctions

            // Confirmation functions, firmware confirmation and device functions are each a single
            // shared object.
            containerRegistry.RegisterSingleton<IConfirmationFunctions, ConfirmationFunctions>();
            containerRegistry.RegisterSingleton<ISafetyFirmwareConfirmation, SafetyFirmwareConfirmation>();
            containerRegistry.RegisterSingleton<IDeviceFunctions, DeviceFunctionsComponent>();

            // The transfer manager is transient. Four IDeviceTransfer implementations are
            // registered side by side under one service type.
            containerRegistry.Register<ITransferManager, TransferManager>();
            containerRegistry.Register<IDeviceTransfer, DeviceTransferISeriesLogic>();
            containerRegistry.Register<IDeviceTransfer, DeviceTransferISeriesMotec>();
            containerRegistry.Register<IDeviceTransfer, DeviceTransferISeriesMotion>();
            containerRegistry.Register<IDeviceTransfer, DeviceTransferSM301>();

            // Each confirmation and acknowledge strategy has exactly one implementation and is
            // transient.
            containerRegistry.Register<IAddressConfirmationStrategy, AddressConfirmationISeries>();
            containerRegistry.Register<ISafetyEncoderConfirmationStrategy, EncoderConfirmationISeries>();
            containerRegistry.Register<IParametersetReleaseStrategy, ParametersetReleaseISeries>();
            containerRegistry.Register<IResetErrorAcknowledgeStrategy, ResetErrorAcknowledgeISeries>();
            containerRegistry.Register<IRestartAcknowledgeStrategy, RestartAcknowledgeISeries>();
            containerRegistry.Register<ISafetyFirmwareConfirmationStrategy, SafetyFirmwareConfirmationISeries>();
            #endregion Lanrovel.Safety.DeviceFunctions

            #region  Lanrovel.Safety.DeviceInformationStrategy

            // Device specific instances
            containerRegistry.Register<IDeviceInformation, DeviceInformation8400>();
            // Together with the line above, six transient implementations are registered under
            // IDeviceInformation.
            containerRegistry.Register<IDeviceInformation, DeviceInformation9400>();
            containerRegistry.Register<IDeviceInformation, DeviceInformationi750>();
            containerRegistry.Register<IDeviceInformation, DeviceInformationi950>();
            containerRegistry.Register<IDeviceInformation, DeviceInformationi750Advanced>();
            containerRegistry.Register<IDeviceInformation, DeviceInformationi650Motec>();

            // The same i750 and i950 classes are registered again as singletons under
            // DeviceInformationISeries. Because these are separate registrations, the shared
            // objects here are not the ones handed out under IDeviceInformation.
            containerRegistry.RegisterSingleton<DeviceInformationISeries, DeviceInformationi750>();
            containerRegistry.RegisterSingleton<DeviceInformationISeries, DeviceInformationi950>();
            // This seventh IDeviceInformation entry is a singleton, so that service type mixes
            // transient and singleton registrations.
            containerRegistry.RegisterSingleton<IDeviceInformation, DeviceInformationiSeriesMotec>();
            #endregion Lanrovel.Safety.DeviceInformationStrategy

            #region Lanrovel.Safety.InstallationVerification

            // VerificationComponent is the alias declared at the top of the file, pointing into
            // the InstallationVerification namespace.
            containerRegistry.RegisterSingleton<IInstallationVerification, VerificationComponent>();
            #endregion Lanrovel.Safety.InstallationVerification

            #region Lanrovel.Safety.MutingInputStates

            // All muting types are transient. Two IMutingStrategy implementations share one
            // service type.
            containerRegistry.Register<IMuting, Muting>();
            containerRegistry.Register<IMutingManager, MutingManager>();
            containerRegistry.Register<IMutingStrategy, MutingStrategyISeries>();
            containerRegistry.Register<IMutingStrategy, MutingStrategyISeriesAck>();
            #endregion Lanrovel.Safety.MutingInputStates

            #region Lanrovel.Safety.ParameterCoder

            // One parameter coder is shared across the container.
            containerRegistry.RegisterSingleton<IParameterCoder, ParameterCoder>();
            #endregion Lanrovel.Safety.ParameterCoder


            #region Lanrovel.Safety.ParametersetManager

            // FormatManager is registered by its concrete type, so consumers ask for the class
            // itself rather than an interface.
            containerRegistry.RegisterSingleton<FormatManager>();
            containerRegistry.RegisterSingleton<IParametersetManager, ParametersetManager>();

            // Three export formatter singletons share the IExportFormatter service type.
            containerRegistry.RegisterSingleton<IExportFormatter, PrivalixExportFormatter>();
            containerRegistry.RegisterSingleton<IExportFormatter, CsvExportFormatter>();
            containerRegistry.RegisterSingleton<IExportFormatter, ESCompatibleCsvExportFormatter>();

            // This BinaryFormatter is a singleton registered by concrete type, while the three
            // IFormatter implementations below are transient.
            containerRegistry.RegisterSingleton<BinaryFormatter>();
            containerRegistry.Register<IFormatter, BinaryFormatterISeries>();
            containerRegistry.Register<IFormatter, BinaryFormatterISeriesMotec>();
            containerRegistry.Register<IFormatter, BinaryFormatterSM301>();

            #endregion Lanrovel.Safety.ParametersetManager

            #region Lanrovel.Safety.PasswordManager

            // The password manager and its parameter object are each a single shared instance.
            containerRegistry.RegisterSingleton<IPasswordManager, PasswordManagerComponent>();
            containerRegistry.RegisterSingleton<IPasswordParameter, PasswordParameter>();
            #endregion Lanrovel.Safety.PasswordManager

            #region Lanrovel.Safety.PlausibilityCheck

            // One plausibility check component sits alongside six singleton strategies registered
            // under IPlausibilityCheckStrategy.
            containerRegistry.RegisterSingleton<IPlausibilityCheck, PlausibilityCheckComponent>();
            containerRegistry.RegisterSingleton<IPlausibilityCheckStrategy, PlausibilityCheckISeriesDevice>();
            containerRegistry.RegisterSingleton<IPlausibilityCheckStrategy, PlausibilityCheckSM302V0101>();
            containerRegistry.RegisterSingleton<IPlausibilityCheckStrategy, PlausibilityCheckerV10>();
            containerRegistry.RegisterSingleton<IPlausibilityCheckStrategy, PlausibilityCheckerV11>();
            containerRegistry.RegisterSingleton<IPlausibilityCheckStrategy, PlausibilityCheckerV13>();
            containerRegistry.RegisterSingleton<IPlausibilityCheckStrategy, PlausibilityCheckerV14>();
            #endregion Lanrovel.Safety.PlausibilityCheck

            #region Lanrovel.Safety.SafetyParameterManager

            // The parameter manager and the value factory are each a single shared instance.
            containerRegistry.RegisterSingleton<ISafetyParameterManager, ParameterManagerComponent>();
            containerRegistry.RegisterSingleton<IParameterValueFactory, ParameterValueFactory>();
            #endregion Lanrovel.Safety.SafetyParameterManager

            #region SafetyParameterEditor.DeviceInformationModule
            // The view model and its control are both singletons, so the device information view
            // is built once per container.
            containerRegistry.RegisterSingleton<DeviceInformationViewModel>();
            containerRegistry.RegisterSingleton<DeviceInformationControl>();
            #endregion SafetyParameterEditor.DeviceInformationModule

            #region SafetyParameterEditor.EditorModule
            // ViewModels.EditorViewModel and the unqualified EditorViewModel on the next line are
            // two different classes with the same simple name. The unqualified one comes from the
            // imported editor module namespace, so two separate singletons are registered.
            containerRegistry.RegisterSingleton<ViewModels.EditorViewModel>();
            containerRegistry.RegisterSingleton<EditorViewModel>();
            containerRegistry.RegisterSingleton<ParameterGroupsViewModel>();
            containerRegistry.RegisterSingleton<ParameterListViewModel>();
            containerRegistry.RegisterSingleton<PlausibilityCheckViewModel>();

            // The editor controls are singletons, matching their singleton view models above.
            containerRegistry.RegisterSingleton<EditorControl>();
            containerRegistry.RegisterSingleton<ParameterGroupsControl>();
            containerRegistry.RegisterSingleton<ParameterListControl>();
            containerRegistry.RegisterSingleton<PlausibilityCheckControl>();
            #endregion SafetyParameterEditor.EditorModule

            #region SafetyParameterEditor.StatusInformation
            // The status view model and its control are each created once.
            containerRegistry.RegisterSingleton<StatusInformationViewModel>();
            containerRegistry.RegisterSingleton<StatusInformationControl>();

            #endregion SafetyParameterEditor.StatusInformation

            #region SafetyParameterEditor.ValidationModule
            // The validation view model and its control are each created once.
            containerRegistry.RegisterSingleton<ValidationViewModel>();
            containerRegistry.RegisterSingleton<ValidationControl>();

            #endregion SafetyParameterEditor.ValidationModule

            #region Lanrovel.Safety.VerificationModule

            // Register VerificationsModule types manually
            containerRegistry.Register<Safety.VerificationsModule.ViewModels.VerificationViewModel>();
            #endregion Lanrovel.Safety.VerificationModule

            #region Lanrovel.Safety.Print

            // Printing uses one shared component.
            containerRegistry.RegisterSingleton<IPrintSafetyParameterset, ISeriesPrintSafetyParametersetComponent>();
            #endregion Lanrovel.Safety.Print

            #region Lanrovel.Safety.FirmwareVersion

            // The firmware version reader is registered with its full namespace path and kept as
            // one shared instance.
            containerRegistry.RegisterSingleton<IDeviceFirmwareInfo, Safety.DeviceFunctions.FirmwareVersionImpl.FirmwareVersionISeries>();
            #endregion Lanrovel.Safety.FirmwareVersion

            #region Lanrovel.Safety.Strategy.Manager

            // One strategy manager is shared across the container.
            containerRegistry.RegisterSingleton<IDeviceStrategyManager, DeviceStrategyManager>();
            #endregion Lanrovel.Safety.Strategy.Manager

            #region Lanrovel.Safety.CIPSafety

            // CIP Safety types are registered last, through the helper below.
            RegisterCipSafetyComponents(containerRegistry);

            #endregion Lanrovel.Safety.CIPSafety
        }

        /// <summary>
        /// Takes DryIoc's IContainer rather than the Prism registry because Unregister is called on
        /// it. Removal follows the same region order as RegisterTypes.
        /// </summary>
        public static void UnregisterTypes(IContainer container)
        {
            // The device information view model is disposed while its registration still exists,
            // so the container can still return it. If it was never created, this Resolve builds
            // it just to dispose it, and the null-conditional call skips a null result.
            container.Resolve<DeviceInformationViewModel>()?.Dispose();

            container.Unregister<IAdapterController>();
            container.Unregister<IDialogFactory>();
            container.Unregister<ITransferParametersetController>();
            container.Unregister<ViewModels.ChangeMutingPasswordViewModel>();
            container.Unregister<ViewModels.ChangePasswordViewModel>();
            container.Unregister<ViewModels.EnterPasswordViewModel>();
            container.Unregister<ViewModels.MutingViewModel>();
            container.Unregister<ViewModels.ParameterListImportViewModel>();
            container.Unregister<ViewModels.VerifyMutingPasswordViewModel>();
            container.Unregister<IChangeMutingPasswordDialog>();
            container.Unregister<IChangePasswordDialog>();
            container.Unregister<IEnterPasswordDialog>();
            container.Unregister<IMutingDialog>();
            container.Unregister<IParameterListImportWindow>();
            container.Unregister<IProgressBarDialog>();
            container.Unregister<SafetyParameterEditorControl>();
            container.Unregister<ISetServiceStateDialog>();
            container.Unregister<IVerifyMutingPasswordDialog>();
            container.Unregister<IChecksumCalculation>();
            container.Unregister<ICommonSettings>();
            container.Unregister<Safety.View.IDialogService>();
            container.Unregister<ErrorListViewModel>();
            container.Unregister<Safety.View.IErrorTextWindow>();
            container.Unregister<IDescriptionManager>();
            container.Unregister<IDeviceCommunication>();
            container.Unregister<IDeviceFunctions>();
            container.Unregister<ITransferManager>();
            // Called four times, once for each IDeviceTransfer registration.
            container.Unregister<IDeviceTransfer>();
            container.Unregister<IDeviceTransfer>();
            container.Unregister<IDeviceTransfer>();
            container.Unregister<IDeviceTransfer>();
            container.Unregister<IAddressConfirmationStrategy>();
            container.Unregister<ISafetyEncoderConfirmationStrategy>();
            container.Unregister<IParametersetReleaseStrategy>();
            container.Unregister<IResetErrorAcknowledgeStrategy>();
            container.Unregister<IRestartAcknowledgeStrategy>();
            // These six calls cover the transient IDeviceInformation entries. The singleton entry
            // is removed again after the two DeviceInformationISeries calls.
            container.Unregister<IDeviceInformation>();
            container.Unregister<IDeviceInformation>();
            container.Unregister<IDeviceInformation>();
            container.Unregister<IDeviceInformation>();
            container.Unregister<IDeviceInformation>();
            container.Unregister<IDeviceInformation>();
            container.Unregister<DeviceInformationISeries>();
            container.Unregister<DeviceInformationISeries>();
            container.Unregister<IDeviceInformation>();
            container.Unregister<IInstallationVerification>();
            container.Unregister<IMuting>();
            container.Unregister<IMutingManager>();
            // Two calls, matching the two muting strategies.
            container.Unregister<IMutingStrategy>();
            container.Unregister<IMutingStrategy>();
            container.Unregister<IParameterCoder>();
            container.Unregister<FormatManager>();
            container.Unregister<IParametersetManager>();
            // Three calls, matching the three export formatters.
            container.Unregister<IExportFormatter>();
            container.Unregister<IExportFormatter>();
            container.Unregister<IExportFormatter>();
            container.Unregister<BinaryFormatter>();
            // Three calls for the IFormatter implementations, made after the concrete
            // BinaryFormatter singleton is removed.
            container.Unregister<IFormatter>();
            container.Unregister<IFormatter>();
            container.Unregister<IFormatter>();
            container.Unregister<IPasswordManager>();
            container.Unregister<IPasswordParameter>();
            container.Unregister<IPlausibilityCheck>();
            // Six calls, matching the six plausibility strategy singletons.
            container.Unregister<IPlausibilityCheckStrategy>();
            container.Unregister<IPlausibilityCheckStrategy>();
            container.Unregister<IPlausibilityCheckStrategy>();
            container.Unregister<IPlausibilityCheckStrategy>();
            container.Unregister<IPlausibilityCheckStrategy>();
            container.Unregister<IPlausibilityCheckStrategy>();
            container.Unregister<ISafetyParameterManager>();
            container.Unregister<IParameterValueFactory>();
            container.Unregister<DeviceInformationViewModel>();
            container.Unregister<DeviceInformationControl>();
            // Removes both EditorViewModel classes: the editor module's class first, then the one
            // qualified with ViewModels.
            container.Unregister<EditorViewModel>();
            container.Unregister<ViewModels.EditorViewModel>();
            container.Unregister<ParameterGroupsViewModel>();
            container.Unregister<ParameterListViewModel>();
            container.Unregister<PlausibilityCheckViewModel>();
            container.Unregister<EditorControl>();
            container.Unregister<ParameterGroupsControl>();
            container.Unregister<ParameterListControl>();
            container.Unregister<PlausibilityCheckControl>();
            container.Unregister<StatusInformationViewModel>();
            container.Unregister<StatusInformationControl>();
            container.Unregister<ValidationViewModel>();
            container.Unregister<ValidationControl>();
            // VerificationViewModel here is the alias from the top of the file, the same type
            // registered in the VerificationModule region.
            container.Unregister<VerificationViewModel>();
            container.Unregister<Safety.View.IConfirmationWindow>();
            container.Unregister<IPrintSafetyParameterset>();
            container.Unregister<IDeviceStrategyManager>();

            // CIP Safety entries are removed last, mirroring their position in RegisterTypes.
            UnregisterCipSafetyComponents(container);
        }

        /// <summary>
        /// The CIP Safety component and its strategy are singletons. The settings view model and
        /// the dialog and view model pairs are transient, so each dialog opens with new state.
        /// </summary>
        private static void RegisterCipSafetyComponents(IContainerRegistry containerRegistry)
        {
            // Register Viewmodels
            containerRegistry.RegisterSingleton<ICipSafety, CipSafetyComponent>();
            containerRegistry.Register<CipSettingsDialogViewModel>();

            // The I-series strategy is the only implementation registered under
            // ICipSafetyStrategy. It is named with its full namespace path.
            containerRegistry.RegisterSingleton<Lanrovel.Safety.Strategies.ICipSafetyStrategy, Safety.CIPSafety.Strategies.ISeriesDevices.CipSafetyStrategyISeriesDevices>();

            // The password change dialog and its view model are both transient.
            containerRegistry.Register<IChangeCipSafetyPasswordDialog, ChangeCipSafetyPasswordWindow>();
            containerRegistry.Register<ChangeCipSafetyPasswordViewModel>();

            containerRegistry.Register<VerifyCipSafetyPasswordViewModel>();
            // The verify password dialog is transient, like its view model.
            containerRegistry.Register<IVerifyCipSafetyPasswordDialog, VerifyCipSafetyPasswordWindow>();
            containerRegistry.Register<VerifyCipSafetyPasswordViewModel>();

            // The ownership reset dialog and its view model are both transient.
            containerRegistry.Register<IResetCipSafetyOutputConnectionOwnershipDialog, ResetCipSafetyOutputConnectionOwnershipDialog>();
            containerRegistry.Register<ResetCipSafetyOwnershipViewModel>();
        }

        /// <summary>
        /// Must run on the container that RegisterCipSafetyComponents filled, after the other
        /// entries are removed.
        /// </summary>
        private static void UnregisterCipSafetyComponents(IContainer container)
        {
            container.Unregister<ICipSafety>();
            container.Unregister<CipSettingsDialogViewModel>();
            // ICipSafetyStrategy resolves through the Lanrovel.Safety.Strategies import, the same
            // type registered with a qualified name in the helper above.
            container.Unregister<ICipSafetyStrategy>();
            container.Unregister<IChangeCipSafetyPasswordDialog>();
            container.Unregister<ChangeCipSafetyPasswordViewModel>();
            container.Unregister<VerifyCipSafetyPasswordViewModel>();
            container.Unregister<IVerifyCipSafetyPasswordDialog>();
            container.Unregister<IResetCipSafetyOutputConnectionOwnershipDialog>();
            container.Unregister<ResetCipSafetyOwnershipViewModel>();
        }
    }
}
