/*
 * Connects the host's component system to the engineering system and exposes that system's
 * services through one provider object. The constructor starts the engineering system and tries to
 * set the application frame. The host later calls OnAllSystemInstancesAvailable, which calls Init
 * only when the current process name matches. Init raises EngineeringSystemInitialized at most
 * once per process, because its guard is a static flag. Every service property is a pass-through
 * to SystemManager.GetService, evaluated on each read. No result is kept in this class, so callers
 * see whatever the service registry holds at that moment.
 */
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Core;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.EasyLicense.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.GuiSupport.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Engineering.SliceIO.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using System;
using System.Diagnostics;

namespace Lanrovel.PlcDesigner.EngineeringSystemProvider.PlugIn
{
    /// <summary>
    /// The class implements both the provider contract and the host's initialization callback
    /// interface. As a result, one instance serves the service properties and also receives the
    /// OnAllSystemInstancesAvailable notification.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{5CA792AA-C616-4E8A-9306-3D9D0E2F409D}")]
    [PELTELOR.ElreVia.Core.Components.SystemInterface("Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts.IEngineeringSystemProvider")]
    class PlugIn : IEngineeringSystemProvider, PELTELOR.ElreVia.Core.Components.ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Static rather than per instance, so the once-only rule in Init applies across every
        /// PlugIn object in the process. A second instance created after the first has initialized
        /// will never raise its own EngineeringSystemInitialized event.
        /// </summary>
        private static bool _isInitialized;

        /// <summary>
        /// StartEngineeringSystem is called first, ahead of the service lookup below. The lookup
        /// goes through SystemManager, the same registry every property of this class reads from.
        /// </summary>
        public PlugIn()
        {
            // Initialisiert das Engineering System
            Initializer.StartEngineeringSystem("PLC Designer");
            
            // Get the ApplicationController to set the TwinEngineerApplicationFrame
            var applicationController = SystemManager.GetService<IApplicationController>();
            // The null check lets construction finish when no IApplicationController is
            // registered. In that case the frame is simply left as it was and no exception is
            // thrown here.
            if (applicationController != null)
            {
                applicationController.ApplicationFrame = ApplicationFrames.TwinEngineerApplicationFrame;
            }
        }

        /// <summary>
        /// Runs once the host reports that every system instance exists. Initialization is gated on
        /// the process name, so the provider only raises its event inside a host whose process name
        /// contains "PlcDesigner" or "ElreVia", compared without regard to case; in any other host
        /// Init is never called from here and EngineeringSystemInitialized does not fire.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // ProcessName is the running executable's name. Both checks are substring tests
            // ignoring case. For example, a process named "MyPlcDesignerHost" or "elrevia" leads
            // to Init, while one named "Studio" does not.
            var processName = Process.GetCurrentProcess().ProcessName;

            // Check if the PlcDesigner process is available
            if (processName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 ||
                processName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // Init is public, so other code can also trigger initialization directly,
                // independent of this process-name gate. The static flag then decides whether the
                // event is actually raised.
                Init();
            }
        }

        public void Init()
        {
            // Any call after the first successful one returns here without raising the event
            // again. This holds even when the call comes through a different PlugIn instance.
            if (_isInitialized)
                return;

            // The flag is set before the event is raised. A handler that calls Init again from
            // inside EngineeringSystemInitialized therefore returns at the guard instead of
            // raising the event a second time.
            _isInitialized = true;
            OnEngineeringSystemInitialized();
        }

        /// <summary>
        /// The event is not replayed. A handler attached after Init has already run is never called
        /// for that initialization, so subscribers must attach before OnAllSystemInstancesAvailable
        /// or a direct Init call.
        /// </summary>
        public event EventHandler EngineeringSystemInitialized;

        /// <summary>
        /// Manager-Dienst zur physischen Parametrierung
        /// </summary>
        public IParameterManager ParameterManager => SystemManager.GetService<IParameterManager>();

        /// <summary>
        /// Manager-Dienst zur physischen Parametrierung
        /// </summary>
        public IIndexParameterManager IndexParameterManager => SystemManager.GetService<IIndexParameterManager>();

        /// <summary>
        /// Manager-Dienst zur virtuellen Parametrierung
        /// </summary>
        public IParameterCommunication ParameterCommunication => SystemManager.GetService<IParameterCommunication>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public ILxdDescriptionManager LxdDescriptionManager => SystemManager.GetService<ILxdDescriptionManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IDescriptionManager DescriptionManager => SystemManager.GetService<IDescriptionManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IPackageManager PackageManager => SystemManager.GetService<IPackageManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IApplicationManager ApplicationManager => SystemManager.GetService<IApplicationManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IHelpChmFiles HelpChmFiles => SystemManager.GetService<IHelpChmFiles>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IAddInManager AddInManager => SystemManager.GetService<IAddInManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public ILicenseSupplier LicenseSupplier => SystemManager.GetService<ILicenseSupplier>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IGuiSupport GuiSupport => SystemManager.GetService<IGuiSupport>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IDeviceApplicationBuilder DeviceApplicationBuilder => SystemManager.GetService<IDeviceApplicationBuilder>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public ISafetyManager SafetyManager => SystemManager.GetService<ISafetyManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IOpticalTracking OpticalTracking => SystemManager.GetService<IOpticalTracking>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IConnectionManager ConnectionManager => SystemManager.GetService<IConnectionManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public INavigator Navigator => SystemManager.GetService<INavigator>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IMotorDescriptionManager MotorDescriptionManager => SystemManager.GetService<IMotorDescriptionManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public ICommunication Communication => SystemManager.GetService<ICommunication>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public ICommunicationAdapterPool CommunicationAdapterPool => SystemManager.GetService<ICommunicationAdapterPool>();

        /// <summary>
        /// Ereignisse über Parameter-Änderungen
        /// </summary>
        public IParameterManagerEvents ParameterManagerEvents => SystemManager.GetService<IParameterManagerEvents>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IDeviceModuleManager DeviceModuleManager => SystemManager.GetService<IDeviceModuleManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public ISliceIOModuleConfigurationService SliceIOModuleConfigurationService => SystemManager.GetService<ISliceIOModuleConfigurationService>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IParameterFileManager ParameterFileManager => SystemManager.GetService<IParameterFileManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IMotorMonitoring MotorMonitoring => SystemManager.GetService<IMotorMonitoring>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IMotorCommissioningWithCalculationService MotorCommissioningWithCalculationService => SystemManager.GetService<IMotorCommissioningWithCalculationService>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IApplicationController ApplicationController => SystemManager.GetService<IApplicationController>();

        /// <summary>
        /// Like the other properties, this one calls GetService on every read and stores nothing.
        /// Two reads can return different objects if the registry changes between them. The null
        /// check in the constructor shows the code allows for a lookup that yields null, so callers
        /// may need the same check.
        /// </summary>
        public ICodeParameterManager CodeParameterManager => SystemManager.GetService<ICodeParameterManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IModuleRepositoryAccess ModuleRepositoryAccess => SystemManager.GetService<IModuleRepositoryAccess>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IModuleRepository ModuleRepository => SystemManager.GetService<IModuleRepository>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IModuleRepositoryServer ModuleRepositoryServer => SystemManager.GetService<IModuleRepositoryServer>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public ILicenseManager LicenseManager => SystemManager.GetService<ILicenseManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public IGciManager GciManager => SystemManager.GetService<IGciManager>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public ISafetyDescriptionProvider SafetyDescriptionProvider => SystemManager.GetService<ISafetyDescriptionProvider>();

        /// <summary>
        /// Manager-Dienst
        /// </summary>
        public ICustomization Customization => SystemManager.GetService<ICustomization>();

        /// <summary>
        /// The property name differs from the interface it resolves, IResetError. Callers look it
        /// up under ResetErrorService.
        /// </summary>
        public IResetError ResetErrorService => SystemManager.GetService<IResetError>();

        /// <summary>
        /// Resolved freshly from SystemManager on each access, with no caching in this class.
        /// </summary>
        public IConfiguration Configuration => SystemManager.GetService<IConfiguration>();

        public IDeviceManager DeviceManager => SystemManager.GetService<IDeviceManager>();

        public IDependencyManager DependencyManager => SystemManager.GetService<IDependencyManager>();

        public IHelpProviderFactory HelpProviderFactory => SystemManager.GetService<IHelpProviderFactory>();

        /// <summary>
        /// The project manager is fetched fresh on each read, like every other service here.
        /// Holding the returned reference keeps one object across calls, whereas re-reading the
        /// property asks the registry again.
        /// </summary>
        public IProjectManager ProjectManager => SystemManager.GetService<IProjectManager>();

        /// <summary>
        /// The property is named LesObjectFactory but resolves the IObjectFactory service.
        /// </summary>
        public IObjectFactory LesObjectFactory => SystemManager.GetService<IObjectFactory>();

        /// <summary>
        /// The last of the pass-through service properties. Like the rest, it has no backing field
        /// and no initialization dependency inside this class.
        /// </summary>
        public IDeviceStrategyManager DeviceStrategyManager => SystemManager.GetService<IDeviceStrategyManager>();

        /// <summary>
        /// Fuerht die EngineeringSystemInitialized-Ereignisdelegaten aus.
        /// </summary>
        protected virtual void OnEngineeringSystemInitialized()
        {
            // The null-conditional call means that with no subscribers nothing happens and no
            // exception is thrown. The provider itself is passed as sender with EventArgs.Empty,
            // so handlers can read services from the sender right away.
            EngineeringSystemInitialized?.Invoke(this, EventArgs.Empty);
        }
    }
}
