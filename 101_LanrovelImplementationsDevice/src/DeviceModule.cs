using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Implementations.Device.Components;
using Lanrovel.Implementations.Device.Identification;
using System;

namespace Lanrovel.Implementations.Device
{
  /// <summary>
  /// Implements the device module.
  /// </summary>
  public class DeviceModule : IEngineeringModule
  {
    private readonly Action<IDeviceStrategyManager> strategyRegistration = null;

    private DeviceStrategyManager deviceStrategyManager;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceModule"/> class.
    /// </summary>
    /// <param name="strategyRegistration">The strategy registration.</param>
    public DeviceModule(Action<IDeviceStrategyManager> strategyRegistration = null)
    {
      this.strategyRegistration = strategyRegistration;
    }

    /// <summary>
    /// Adds the defined services to the <see cref="EngineeringServicesContainer"/>.
    /// </summary>
    /// <param name="services">The services container to add the services for this module to.</param>
    public void AddServices(EngineeringServicesContainer services)
    {
      deviceStrategyManager = new DeviceStrategyManager();
      var deviceIndentification = new Identification.Identification();

      services.Add<IIdentification, Identification.Identification>(deviceIndentification)
          .Add<Engineering.Device.Contracts.Services.Identification.IOnlineIdentification, Identification.Identification>(deviceIndentification)
          .Add<IApplicationManager, ApplicationManager>()
          .Add<IApplicationState, ApplicationStateComponent>()
          .Add<IControllerState, ControllerStateComponent>()
          .Add<IDescriptionManager, DescriptionManager>()
          .Add<IDescriptionWarnings, DescriptionWarnings>()
          .Add<IDeviceManager, DeviceManager>()
          .Add<IDeviceModuleManager, DeviceModuleManager>()
          .Add<IDeviceStrategyManager, DeviceStrategyManager>(deviceStrategyManager)
          .Add<IDriveFaultState, DriveFaultComponent>()
          .Add<ILxdDescriptionManager, LxdDescriptionManager>()
          .Add<IOpticalTracking, OpticalTrackingComponent>()
          .Add<IParameterDescriptionMediator, ParameterDescriptionMediator>()
          .Add<IProductCode, ProductCodeComponent>()
          .Add<IResetError, ResetErrorComponent>()
          .Add<ISTOState, STOStateComponent>();
    }

    /// <summary>
    /// Initializes this instance.
    /// This method is executed after the <see cref="IEngineeringModule.AddServices"/> method of all modules,
    /// because not all methods used here may be inherent to this module. They may be provided by other modules, 
    /// therefor other modules must be loaded first to register these methods.
    /// </summary>
    public void Initialize()
    {
      strategyRegistration?.Invoke(deviceStrategyManager);
    }
  }
}
