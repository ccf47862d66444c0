// The engineering system provider contract: the services of the engineering system that the PLC designer
// plug-ins reach through APEnvironment.EngineeringSystemProvider (members they call). The plug-in in 497 implements it.
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.EasyLicense.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.GuiSupport.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using ICommunication = Lanrovel.Engineering.Communication.Contracts.Services.ICommunication;

namespace Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts
{
    /// <summary>
    /// Every member is a get-only property with no arguments, so callers can read a service but not
    /// replace it through this contract, while an implementation has to supply all of them.
    /// </summary>
    public interface IEngineeringSystemProvider
    {
        /// <summary>
        /// Parameters are reached through three separate managers, the general, index and code
        /// ones, each exposed as its own property.
        /// </summary>
        IParameterManager ParameterManager { get; }

        IIndexParameterManager IndexParameterManager { get; }

        ICodeParameterManager CodeParameterManager { get; }

        ILxdDescriptionManager LxdDescriptionManager { get; }

        IDescriptionManager DescriptionManager { get; }

        IApplicationManager ApplicationManager { get; }

        IHelpChmFiles HelpChmFiles { get; }

        IHelpProviderFactory HelpProviderFactory { get; }

        IAddInManager AddInManager { get; }

        /// <summary>
        /// The license supplier and the license manager are separate properties, both typed from
        /// the EasyLicense contracts.
        /// </summary>
        ILicenseSupplier LicenseSupplier { get; }

        ILicenseManager LicenseManager { get; }

        IGuiSupport GuiSupport { get; }

        IDeviceApplicationBuilder DeviceApplicationBuilder { get; }

        ISafetyManager SafetyManager { get; }

        ISafetyDescriptionProvider SafetyDescriptionProvider { get; }

        IOpticalTracking OpticalTracking { get; }

        IConnectionManager ConnectionManager { get; }

        IMotorCommissioningWithCalculationService MotorCommissioningWithCalculationService { get; }

        IMotorMonitoring MotorMonitoring { get; }

        /// <summary>
        /// Resolved through the alias at the top to the ICommunication of the Communication
        /// contracts, so this name is pinned to that namespace whatever the other imported
        /// namespaces declare.
        /// </summary>
        ICommunication Communication { get; }

        IDeviceModuleManager DeviceModuleManager { get; }

        IDeviceManager DeviceManager { get; }

        IDeviceStrategyManager DeviceStrategyManager { get; }

        IParameterFileManager ParameterFileManager { get; }

        IApplicationController ApplicationController { get; }

        /// <summary>
        /// The module repository is offered as three separate services: access, repository and
        /// server.
        /// </summary>
        IModuleRepositoryAccess ModuleRepositoryAccess { get; }

        IModuleRepository ModuleRepository { get; }

        IModuleRepositoryServer ModuleRepositoryServer { get; }

        IGciManager GciManager { get; }

        ICustomization Customization { get; }

        /// <summary>
        /// The property name ResetErrorService differs from its type IResetError, and callers reach
        /// the service by the property name.
        /// </summary>
        IResetError ResetErrorService { get; }
    }
}
