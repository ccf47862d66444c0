namespace Lanrovel.Motion.Implementations.Session
{
	using System;
  using System.CodeDom.Compiler;
	using Lanrovel.Motion.Common;
	using Lanrovel.Motion.Contracts.EditorFacade;
	using Lanrovel.Motion.Contracts.EditorFacade.Logging;
	using Lanrovel.Motion.Contracts.Math;
	using Unity;
  using System.IO;

	/// <summary>
	/// Single instance of session class
	/// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming",
                                                   "CA1724:TypeNamesShouldNotMatchNamespaces")]
	public sealed class Session :
		ISession,
		IViewSession,
		IPresenterSession
	{
		// indicates whether the session has already been initialized
    private bool initialized;

    // used to manage presenter objects
    private UnityContainer presenterContainer;

    // used to manage service objects
    private UnityContainer serviceContainer;

    // used to manage data manager objects
    private UnityContainer managerContainer;

    // used to resolve number sets
    private UnityContainer numberSetContainer;

    // the object used for logging
    private ILogger logger;

    // the current user permission
    private Permission userPermission;

		/// <summary>
		/// This events gets fired, whenever the current user changes its permission
		/// </summary>
		public event EventHandler<UserPermissionChangedEventArgs> UserPermissionChanged;

    /// <summary>
    ///   Initializes a new instance of the <see cref="Session"/> class.
    /// </summary>
    public Session()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Session"/> class.
		/// Simple constructor for Module initialization inside MEF
		/// </summary>
		/// <param name="presenterConfig">The path to a config file used for UnityContainer configuration of presenter objects</param>
		/// <param name="serviceConfig">The path to a config file used for UnityContainer configuration of service objects</param>
		/// <param name="managerConfig">The path to a config file used for UnityContainer configuration of number set objects</param>
		/// <param name="logger">The object used for logging</param>
		public Session(string presenterConfig, string serviceConfig, string managerConfig, ILogger logger)
		{
			this.Initialize(presenterConfig, serviceConfig, managerConfig, logger);
		}

		/// <summary>
		/// Initializes the specified presenter config.
		/// </summary>
		/// <param name="presenterConfig">The presenter config.</param>
		/// <param name="serviceConfig">The service config.</param>
		/// <param name="managerConfig">The manager config.</param>
		/// <param name="logger">The logger.</param>
		public void Initialize(string presenterConfig, string serviceConfig, string managerConfig, ILogger logger)
		{
			// Only the first call takes effect. Later calls return at once, even with other config
			// paths or another logger. A session built with the parameterless constructor has no
			// containers or logger until this is called.
			if (this.initialized)
			{
				return;
			}
				
			this.presenterContainer = UnityConfiguration.GetConfiguredContainer(presenterConfig);
			this.serviceContainer = UnityConfiguration.GetConfiguredContainer(serviceConfig);
			this.managerContainer = UnityConfiguration.GetConfiguredContainer(managerConfig);
			// Number sets come from their own container, whose config path comes from the string
			// table rather than from a parameter.
			this.numberSetContainer = UnityConfiguration.GetConfiguredContainer(StringTable.GetString(33531));
			this.logger = logger;
			// The flag is set last. If building any container throws, the session stays
			// uninitialized and a later call starts over.
			this.initialized = true;
		}

    /// <summary>
    /// Retrieves the current configured number set.
    /// </summary>
    public object NumberSet
    {
      get
      {
        // Read the configuration file path from the temp directory.
        string path = System.IO.Path.Combine(Lanrovel.Motion.Common.Environment.TemporaryDirectory, StringTable.GetString(33300));
        string number;

        // If no file name was found, lets use the default number set.
        if (File.Exists(path))
        {
          // The whole file content is used as the registration name, without trimming. The file is
          // read again on every get, so a change takes effect on the next access.
          number = File.ReadAllText(path);
        }
        else
        {
          number = StringTable.GetString(33292);
        }

        return this.GetNumberSetByName(number);
      }
    }

    /// <summary>
    /// Retrieves the number set for a number set configuration name.
    /// </summary>
    /// <param name="name">The number set name</param>
    /// <returns>
    /// The number set instance.
    /// </returns>
    public object GetNumberSetByName(string name)
    {
      // Resolves a named registration. A failed lookup is not caught here, so it reaches the
      // caller instead of being logged as in the getters below.
      return this.numberSetContainer.Resolve<INumberSet>(name);
    }

		/// <summary>
		/// This can be used to get a presenter instance from the underlying UnityContainer
		/// </summary>
		/// <typeparam name="T">The type IPresenter to be returned.</typeparam>
		/// <returns>IPresenter casted down to T</returns>
		T IViewSession.GetPresenter<T>()
		{
			T o = default(T);
			try
			{
				// The presenter is given this session right after resolving. An exception thrown
				// by Initialize is not caught unless it is a ResolutionFailedException.
				o = this.presenterContainer.Resolve<T>();
				o.Initialize(this);
			}
			catch (ResolutionFailedException exc)
			{
				// A failed lookup is only logged. The caller then gets default(T), which is null
				// for reference types, and must check for it.
				this.logger.LogException(LogLevel.Warning, "Error resolving IPresenter!", exc);
			}

			return o;
		}

		/// <summary>
		/// This can be used to get a IService instance from the underlying UnityContainer
		/// </summary>
		/// <typeparam name="T">The type IService to be returned.</typeparam>
		/// <returns>IService casted down to T</returns>
		T IPresenterSession.GetService<T>()
		{
			T o = default(T);
			try
			{
				// Unlike presenters and managers, services are returned without being initialized
				// with the session.
				o = this.serviceContainer.Resolve<T>();
			}
			catch (ResolutionFailedException exc)
			{
				this.logger.LogException(LogLevel.Warning, "Error resolving IService!", exc);
			}

			return o;
		}

		/// <summary>
		/// This can be used to get a IDataManager instance from the underlying UnityContainer
		/// </summary>
		/// <typeparam name="T">The type IDataManager to be returned.</typeparam>
		T IPresenterSession.GetManager<T>()
		{
			T o = default(T);
			try
			{
				// Resolution and initialization work as in GetPresenter. On failure, default(T) is
				// returned after logging.
				o = this.managerContainer.Resolve<T>();
				o.Initialize(this);
			}
			catch (ResolutionFailedException exc)
			{
				this.logger.LogException(LogLevel.Warning, "Error resolving IDataManager!", exc);
			}

			return o;
		}

		/// <summary>
		/// Gets the Logger Instance.
		/// </summary>
		public ILogger Logger
		{
			get
			{
				return this.logger;
			}
		}


		/// <summary>
		/// Gets or sets the user permission for off-/online operations. 
		/// This property should only be accessed by the ApplicationPresenter, 
		/// which is responsible for permission changes.
		/// </summary>
		public Permission UserPermission
		{
			get
			{
				return this.userPermission;
			}
			set
			{
				// The event is raised only on an actual change. Assigning the current value again
				// notifies nobody.
				if (this.userPermission != value)
				{
					this.userPermission = value;
					if (this.UserPermissionChanged != null)
					{
						// Handlers receive the new permission in the event args, with this session
						// as sender.
						this.UserPermissionChanged(this, new UserPermissionChangedEventArgs { Permission = value });
					}
				}
			}
		}
  }
}
