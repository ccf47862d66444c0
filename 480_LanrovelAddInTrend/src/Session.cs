using System;

using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;
using Lanrovel.Engineering.Trend.Implementation.Services;
using Lanrovel.Engineering.Trend.Implementation.Strategies;
using Lanrovel.Engineering.Trend.Implementations.Adapters;
using Microsoft.Practices.Unity;
using HostToolAdapter = Lanrovel.Datalogger.Implementations.Adapters.HostToolAdapter;

namespace Lanrovel.AddIn.Trend
{
  /// <summary>
  /// Contains the service provider for host services.
  /// </summary>
  public sealed class Session : ISession, IDisposable
  {
    private readonly IUnityContainer systemServicesContainer;
    private readonly IUnityContainer strategyContainer;
    private readonly IUnityContainer adapterContainer;
    private IDomainObject context;

    /// <summary>
    /// Initializes a new instance of the <see cref="Session"/> class.
    /// </summary>
    public Session(IDomainObject context, string strategyName, string frameConfigFileName)
    {
      // strategyName and frameConfigFileName are taken but not used here; only the context is
      // stored.
      this.context = context;

      this.systemServicesContainer = this.ConfigureSystemServicesContainer();
      this.strategyContainer = this.ConfigureStrategyContainer();
      this.adapterContainer = this.ConfigureAdapterContainer();
    }

    #region Container

    /// <summary>
    /// Parent container: the system services resolved here are shared with both child containers
    /// below.
    /// </summary>
    private IUnityContainer ConfigureSystemServicesContainer()
    {
      var container = new UnityContainer();

      container.RegisterType<ICommunicationService, CommunicationService>();
      container.RegisterType<IDeviceOperations, DeviceOperations>();
      container.RegisterType<IEngineerService, EngineerService>();
      container.RegisterType<IExceptionService, ExceptionService>();
      container.RegisterType<IConfigurationService, ConfigurationService>();

      return container;
    }

    /// <summary>
    /// A child container resolves its own strategies and falls back to the parent's services for
    /// their dependencies.
    /// </summary>
    private IUnityContainer ConfigureStrategyContainer()
    {
      var container = this.systemServicesContainer.CreateChildContainer();
      container.RegisterType<IDeviceOperationStrategy, DeviceOperationStrategy>();
      container.RegisterType<IDataLoggerSpecificationStrategy, DataloggerSpecificationStrategy>();
      container.RegisterType<IConfigurationStrategy, ConfigurationStrategy>();
      container.RegisterType<IDataLoggerConfigurationStrategy, DataloggerConfigurationStrategy>();
      return container;
    }

    /// <summary>
    /// The adapters are kept apart from the strategies, so a strategy cannot be resolved as an
    /// adapter or the reverse.
    /// </summary>
    private IUnityContainer ConfigureAdapterContainer()
    {
      var container = this.systemServicesContainer.CreateChildContainer();
      container.RegisterType<IDeviceCommunicationAdapter, DeviceCommunicationAdapter>();
      container.RegisterType<IHostToolAdapter, HostToolAdapter>();
      container.RegisterType<IControllerAdapter, ControllerAdapter>();
      container.RegisterType<IExceptionAdapter, ExceptionAdapter>();
      return container;
    }
    #endregion

    /// <summary>
    /// Gets the System Context.
    /// </summary>
    /// <value>The context.</value>
    public IDomainObject Context
    {
      get
      {
        return this.context;
      }

      // Set from UpdateSession each time the view is shown or the project's devices change.
      internal set
      {
        this.context = value;
      }
    }


    /// <summary>
    /// Gets the host services.
    /// </summary>
    /// <typeparam name="T">
    /// Service interface of type <see cref="ISystemService"/>.
    /// </typeparam>
    /// <returns>The service object.</returns>
    public T GetSystemService<T>() where T : class, ISystemService
    {
      // RegisterType without a lifetime gives a new instance on every call, each bound to this
      // session.
      var service = this.systemServicesContainer.Resolve<T>();
      service.SetSession(this);

      return service;
    }

    /// <summary>
    /// Gets the host services.
    /// </summary>
    /// <typeparam name="T">
    /// Adapter interface of type <see cref="IAdapter"/>.
    /// </typeparam>
    /// <returns>The adapter object.</returns>
    public T GetAdapter<T>() where T : class, IAdapter
    {
      var adapter = this.adapterContainer.Resolve<T>();
      adapter.SetSession(this);

      return adapter;
    }

    /// <summary>
    /// Gets the host services.
    /// </summary>
    /// <typeparam name="T">
    /// Service interface of type <see cref="IStrategy"/>.
    /// </typeparam>
    /// <returns>The strategy object.</returns>
    public T GetStrategy<T>() where T : class, IStrategy
    {
      // Unlike services and adapters, strategies are not given the session.
      return this.strategyContainer.Resolve<T>();
    }

    /// <summary>
    /// Releases used resources.
    /// </summary>
    /// <param name="disposing">
    /// true to release both managed and unmanaged resources; 
    /// false to release only unmanaged resources.
    /// </param>
    public void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The parent container is disposed before its children.
        if (this.systemServicesContainer != null)
        {
          this.systemServicesContainer.Dispose();
        }

        if (this.strategyContainer != null)
        {
          this.strategyContainer.Dispose();
        }
		
		if (this.adapterContainer != null)
        {
          this.adapterContainer.Dispose();
        }
      }
    }

    /// <summary>
    /// Releases used resources.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
