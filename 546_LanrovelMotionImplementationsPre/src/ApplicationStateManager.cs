namespace Lanrovel.Motion.Implementations.Presenter
{
  using Microsoft.Practices.Unity;
  using System;
  using NLog;
  using System.Collections.Generic;

  using Lanrovel.Motion.Common;
  using Lanrovel.Motion.Contracts.EditorFacade;
  using Lanrovel.Motion.Contracts.Math;
  using Lanrovel.Motion.Contracts.Model;
  using Lanrovel.Motion.Contracts.Presenter;
  using Lanrovel.Motion.Contracts.Presenter.Adapters;

  /// <summary>
  /// Provides common services and data properties for accessing the current CAM authoring state.
  /// </summary>
  public class ApplicationStateManager : IApplicationStateManager, IManager
  {
    #region Fields
    /// <summary>
    /// Use NLog as a static private member to ensure clear separation between instance data and logger access.
    /// </summary>
    private static readonly Logger logger = LogManager.GetCurrentClassLogger(typeof(Logger));

    /// <summary>
    /// Container for the dependency injection of CAM data model.
    /// </summary>
    private readonly UnityContainer modelContainer;

    /// <summary>
    /// Container for dependency injection of presenter data adapters.
    /// </summary>
    private readonly UnityContainer adapterContainer;

    /// <summary>
    /// Container for instantiated applied measure system adapters.
    /// </summary>
    private readonly Dictionary<int, IAppliedMeasureSystemAdapter> appliedMeasureSystemAdapters;

    /// <summary>
    /// Container for instantiated template measure system adapters.
    /// </summary>
    private readonly Dictionary<int, ITemplateMeasureSystemAdapter> templateMeasureSystemAdapters;

    /// <summary>
    /// Indicates whether or not the class has been initialized with the given editor facade session.
    /// </summary>
    private bool isInitialized;

    /// <summary> The Number Set for this session </summary>
    private INumberSet numberSet;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationStateManager"/> class.
    /// </summary>
    public ApplicationStateManager()
    {
      // Any failure here is logged and rethrown, so a manager is never left half-built with null
      // containers.
      try
      {
        this.appliedMeasureSystemAdapters = new Dictionary<int, IAppliedMeasureSystemAdapter>();
        this.templateMeasureSystemAdapters = new Dictionary<int, ITemplateMeasureSystemAdapter>();
        // The model and adapter resolution paths depend on these two named containers; resolving
        // from the wrong one would return types from the other layer.
        this.modelContainer = UnityConfiguration.GetConfiguredContainer(Constants.UnityContainerNameModel);
        this.adapterContainer = UnityConfiguration.GetConfiguredContainer(Constants.UnityContainerNamePresenter);
      }
      catch (Exception e)
      {
        ApplicationStateManager.logger.Error("Failed to initialize presenter", e);
        throw;
      }
    }

    /// <summary>
    /// Initializes the service manager for a new session.
    /// </summary>
    /// <param name="session">The <see cref="IPresenterSession"/> for initialization.</param>
    public void Initialize(IPresenterSession session)
    {
      try
      {
        // Repeat calls are ignored, so the number set from the first session stays in use until a
        // new manager is created.
        if (!this.isInitialized)
        {
          // The number set is stored before the graph adapter is initialized because adapters
          // receive this manager and may read NumberFactory during their own setup.
          this.numberSet = session.NumberSet;
          this.GetAdapter<IGraphAdapter>().Initialize(this);
          // Loading the template measurement system needs the stored number set, so it must follow
          // the assignment above.
          this.GetModel<IModelFactory>().LoadTemplateMeasurementSystem(this.numberSet);
          // This flag is set only after every step has succeeded; if a step throws, a later
          // Initialize call runs the whole sequence again.
          this.isInitialized = true;
        }
      }
      catch (Exception e)
      {
        ApplicationStateManager.logger.Error("Failed to initialize presenter", e);
        throw;
      }
    }

    /// <summary>
    /// Report events when validation of the entire tree is required.
    /// </summary>
    public event EventHandler ValidationForced;

    /// <summary>
    /// Associates the given model class with the active <see cref="IPresenterSession"/> when it is instantiated.
    /// </summary>
    /// <typeparam name="T">The unity configuration name of the model class.</typeparam>
    /// <returns>The model class instance from the shared container.</returns>
    public T GetModel<T>()
    {
      // Resolve failures are logged and swallowed, so callers get default(T), which is null for
      // interfaces, and must check for it.
      T model = default(T);

      try
      {
        model = this.modelContainer.Resolve<T>();
      }
      catch (Exception e)
      {
        ApplicationStateManager.logger.Error("Failed to GetModel", e);
      }

      return model;
    }

    /// <summary>
    /// Associates the given adapter class with the active <see cref="IPresenterSession"/> when it is instantiated.
    /// </summary>
    /// <typeparam name="T">The unity configuration name of the adapter class.</typeparam>
    /// <returns>The adapter class instance from the shared container.</returns>
    public T GetAdapter<T>() where T : IAdapter
    {
      T adapter = default(T);

      try
      {
        // Every call resolves and initializes afresh; whether that gives a new instance depends on
        // the container registration.
        adapter = this.adapterContainer.Resolve<T>();
        // Initialize runs on each returned adapter, including when the container hands back an
        // instance it already holds.
        adapter.Initialize(this);
      }
      catch (Exception e)
      {
        // If Resolve fails, null is returned; if Initialize throws, the resolved but uninitialized
        // adapter is still returned.
        ApplicationStateManager.logger.Error("Failed to GetAdapter", e);
      }

      return adapter;
    }

    /// <summary>
    /// Gets an existing adapter for template measure system.
    /// </summary>
    /// <typeparam name="T">Expected type</typeparam>
    /// <param name="measureSystemId">Measure system ID</param>
    /// <returns>Adapter instance</returns>
    public T GetTemplateMeasureSystemAdapter<T>(int measureSystemId) where T : ITemplateMeasureSystemAdapter
    {
      T adapter = default(T);

      try
      {
        // An unknown ID returns default(T) without logging. A registered adapter of another type
        // throws InvalidCastException, which is logged and also gives default(T).
        if (this.templateMeasureSystemAdapters.ContainsKey(measureSystemId))
        {
          adapter = (T)this.templateMeasureSystemAdapters[measureSystemId];
        }
      }
      catch (Exception e)
      {
        ApplicationStateManager.logger.Error("Failed to GetTemplateMeasureSystemAdapter", e);
      }

      return adapter;
    }

    /// <summary>
    /// Requests a forced revalidation of the entire CAM model tree.
    /// </summary>
    public void ForceValidation()
    {
      // Handlers are copied nowhere, so a handler removed on another thread between the check and
      // the call could cause a NullReferenceException.
      if (this.ValidationForced != null)
      {
        this.ValidationForced(this, new EventArgs());
      }
    }

    /// <summary>
    /// Caches an applied measure system adapter by its ID
    /// </summary>
    /// <param name="profileAdapter">The adapter to cache</param>
    /// <returns>The passed in adapter</returns>
    internal IAppliedMeasureSystemAdapter RegisterAdapter(IAppliedMeasureSystemAdapter profileAdapter)
    {
      if (profileAdapter != null)
      {
        // The indexer overwrites any adapter already stored under the same ID, so the latest
        // registration wins.
        this.appliedMeasureSystemAdapters[profileAdapter.Id] = profileAdapter;
      }

      return profileAdapter;
    }

    /// <summary>
    /// Determines whether an applied measure system adapter for the given ID currently exists
    /// </summary>
    /// <param name="profileAdapterId">The ID of the adapter to look for</param>
    /// <returns><c>True</c> if the adapter exists; otherwise <c>false</c></returns>
    internal bool ContainsAdapter(int profileAdapterId)
    {
      return this.appliedMeasureSystemAdapters.ContainsKey(profileAdapterId);
    }

    /// <summary>
    /// Removes an applied measure system adapter for a given ID from the cache
    /// </summary>
    /// <param name="profileAdapterId">The ID of the adapter to remove</param>
    internal void RemoveAdapter(int profileAdapterId)
    {
      // Removing an ID that is not present is a no-op.
      this.appliedMeasureSystemAdapters.Remove(profileAdapterId);
    }

    /// <summary>
    /// Gets an existing adapter for the applied measure system.
    /// </summary>
    /// <typeparam name="T">Expected type</typeparam>
    /// <param name="pScale">Position scale</param>
    /// <returns>Adapter instance</returns>
    public T GetAppliedMeasureSystemAdapter<T>(MeasureSystemKind pScale) where T : IAppliedMeasureSystemAdapter
    {
      // The kind is converted by way of its string name, so both converters must agree on the same
      // spelling for every kind.
      MeasureSystemType measureType = MeasureSystemKindConverter.FromString(PScaleTypeConverter.ToString(pScale));
      // When GetModel fails, the factory is null and this line throws; unlike the other getters,
      // nothing here is caught.
      int measureSystemId = this.GetModel<IModelFactory>().GetAppliedMeasureSystemId(measureType);
      if (this.appliedMeasureSystemAdapters.ContainsKey(measureSystemId))
      {
        // A cast to a type the stored adapter does not implement throws InvalidCastException to
        // the caller.
        return (T)this.appliedMeasureSystemAdapters[measureSystemId];
      }

      return default(T);
    }

    /// <summary>
    /// Caches a template measure system adapter by its ID
    /// </summary>
    /// <param name="measurementSystemAdapter">The adapter to cache</param>
    /// <returns>The passed in adapter</returns>
    internal ITemplateMeasureSystemAdapter RegisterTemplateAdapter(ITemplateMeasureSystemAdapter measurementSystemAdapter)
    {
      if (measurementSystemAdapter != null)
      {
        // Add throws ArgumentException on a duplicate ID, unlike RegisterAdapter, which
        // overwrites; the template adapter must be removed before it is registered again.
        this.templateMeasureSystemAdapters.Add(measurementSystemAdapter.Id, measurementSystemAdapter);
      }

      return measurementSystemAdapter;
    }

    /// <summary>
    /// Removes a template measure system adapter for a given ID from the cache
    /// </summary>
    /// <param name="measurementSystemAdapterId">The adapter to remove</param>
    internal void RemoveTemplateAdapter(int measurementSystemAdapterId)
    {
      this.templateMeasureSystemAdapters.Remove(measurementSystemAdapterId);
    }

    #region IPresenterManagers

    /// <summary>
    /// Gets an <see cref="INumberSet"/> from the working number set
    /// </summary>
    public INumberSet NumberFactory
    {
      // This is null until Initialize has run.
      get { return this.numberSet; }
    }

    /// <summary>
    /// Gets the type of the current device strategy.
    /// </summary>
    /// <param name="session">Session to get the device strategy for</param>
    /// <returns>Device strategy type</returns>
    public string GetCurrentDeviceStrategyType(IPresenterSession session)
    {
      // The session is not consulted; every caller gets the same value.
      return "Generic";
    }
    #endregion
  }
}
