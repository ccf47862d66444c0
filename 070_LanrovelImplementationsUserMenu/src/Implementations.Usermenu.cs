/*
 * Works out, per device, whether a user menu is available and which parameters it lists, and
 * registers this as an engineering service through a module. The source of the menu depends on
 * connection state. In any state other than Offline, only the device strategy is used. When
 * Offline, the function extension is tried first, and the device strategy is used only if no
 * extension exists. Service fields are filled lazily: reading a property while its field is still
 * null asks SystemManager to inject services into this instance.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.UserMenu.Contracts.FunctionExtensions;
using Lanrovel.Engineering.UserMenu.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.UserMenu
{
  /// <summary>
  ///   The user menu component.
  /// </summary>
  [Component]
  public class UserMenuComponent :
    Lanrovel.Engineering.UserMenu.Contracts.Services.IUserMenu,
    IComponent
  {
    /// <summary>
    /// Backing fields for the injected services. They are read through the properties below, which
    /// request injection while a field is still null.
    /// </summary>
    IParameterManager parameterManager;
    IConnectionManager connectionManager;
    IDeviceStrategyManager deviceStrategyManager;

    #region IEngineeringService implementation

    /// <summary>
    /// Gets or sets the parameter manager.
    /// </summary>
    /// <value>The parameter manager.</value>
    [Dependency]
    public IParameterManager ParameterManager
    {
      get
      {
        // Injection is requested again on every read for as long as the field stays null.
        if (this.parameterManager == null) SystemManager.InjectServices(this);
        return this.parameterManager;
      }
      set { this.parameterManager = value; }
    }

    /// <summary>
    /// Gets or sets the connection manager.
    /// </summary>
    /// <value>
    /// The connection manager.
    /// </value>
    [Dependency]
    public IConnectionManager ConnectionManager
    {
      get
      {
        if (this.connectionManager == null) SystemManager.InjectServices(this);
        return this.connectionManager;
      }

      set { this.connectionManager = value; }
    }

    [Dependency]
    public IDeviceStrategyManager DeviceStrategyManager
    {
      get
      {
        if (this.deviceStrategyManager == null) SystemManager.InjectServices(this);
        return this.deviceStrategyManager;
      }

      set { this.deviceStrategyManager = value; }
    }
    #region IService implementation
    public bool SupportsUserMenu(IDevice device)
    {
      if (this.IsOnline(device))
      {
        return this.DeviceStrategyManager.GetStrategy<IUserMenu>(device) != null;
      }
      else
      {
        // Offline, a function extension alone is enough to report support. The device strategy is
        // checked only when no extension exists.
        var functionExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IUserMenuFunctionExtension>(device);
        if (functionExtension != null) return true;
                
        var strategy = this.DeviceStrategyManager.GetStrategy<IUserMenu>(device);
        return (strategy != null);
      }
    }

    public ReadOnlyCollection<IParameter> GetParameters(IDevice device)
    {
      System.Collections.ObjectModel.Collection<IParameter> parameters = new System.Collections.ObjectModel.Collection<IParameter>();
      // Stays null when no source is found, so the method returns an empty collection rather than
      // null.
      ReadOnlyCollection<ParameterId> parameterIds = null;

      if (this.IsOnline(device))
      {
        var deviceStrategy = this.DeviceStrategyManager.GetStrategy<IUserMenu>(device);
        if (deviceStrategy != null)
        {
          parameterIds = deviceStrategy.ReadUserMenu();
        }
      }
      else
      {
        // Uses the same order as SupportsUserMenu, so an existing extension takes precedence over
        // the device strategy's menu.
        var functionExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IUserMenuFunctionExtension>(device);
        if (functionExtension != null)
        {
          parameterIds = functionExtension.ReadUserMenu();
        }
        else
        {
          var strategy = this.DeviceStrategyManager.GetStrategy<IUserMenu>(device);
          if (strategy != null) parameterIds = strategy.ReadUserMenu();
        }
      }

      // Ids the parameter manager cannot resolve are skipped, so the result can be shorter than
      // the id list; for example, three ids with one unknown yield two parameters.
      if (parameterIds != null)
        foreach (var parameterId in parameterIds)
        {
          var parameter = this.ParameterManager.GetParameter(device, parameterId);
          if (parameter != null) parameters.Add(parameter);
        }

      return new ReadOnlyCollection<IParameter>(parameters);
    }

    public bool RefreshUserMenuOnShow(IDevice device)
    {
      var strategy = this.DeviceStrategyManager.GetStrategy<IUserMenu>(device);
      // Without a strategy the answer is false; the offline function extension is not consulted
      // here.
      return strategy != null && strategy.RefreshUserMenuOnShow;
    }
    #endregion

    public void StartUp()
    {
    }

    bool IsOnline(IDevice device)
    {
      // Any state other than Offline counts as online, so every such state takes the device
      // strategy path.
      return this.ConnectionManager.GetConnectionState(device) != ConnectionState.Offline;
    }
    #endregion
  }

  /// <content>
  ///   Service extension.
  /// </content>
  public class UserMenuModule : IEngineeringModule
  {
    public void AddServices(EngineeringServicesContainer services)
    {
      // Maps the user menu service interface to UserMenuComponent in the engineering services
      // container.
      services.Add<Lanrovel.Engineering.UserMenu.Contracts.Services.IUserMenu, UserMenuComponent>();
    }

    public void Initialize()
    {
    }
  }
}
