using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Reflection;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.Configuration;

namespace Lanrovel.AddIn.Datalogger
{
    /// <summary>
    /// Owns three Unity containers. The strategy and adapter containers are children of the
    /// system-services container, so both resolve through it.
    /// </summary>
    public sealed class Session : ISession, IDisposable
    {
        /// <summary>
        /// Holds the container for the system services.
        /// </summary>
        private readonly IUnityContainer systemServicesContainer;

        /// <summary>
        /// Holds the container for the strategy.
        /// </summary>
        private readonly IUnityContainer strategyContainer;

        /// <summary>
        /// Holds the container for the adapters.
        /// </summary>
        private readonly IUnityContainer adapterContainer;

        /// <summary>
        /// Holds the reference to the context.
        /// </summary>
        private IDomainObject context;

        /// <summary>
        /// Initializes a new instance of the <see cref="Session"/> class.
        /// </summary>
        /// <param name="context">The context for the session.</param>
        /// <param name="strategyName">The name of the strategy to use.</param>
        /// <param name="frameConfigFileName">The name of the configuration file to use for the UI frame.</param>
        public Session(IDomainObject context, string strategyName, string frameConfigFileName)
        {
            this.context = context;
            this.systemServicesContainer = new UnityContainer();
            // Only the system-services configuration names a container, "SystemServices". The
            // other two files apply their unity section's default container.
            ConfigureContainer(this.systemServicesContainer, "Datalogger.SystemServices.cfg", "SystemServices");

            this.strategyContainer = this.systemServicesContainer.CreateChildContainer();
            // The strategy name gets ".cfg" appended. For example, "Datalogger.Strategy" loads
            // "Datalogger.Strategy.cfg".
            ConfigureContainer(this.strategyContainer, string.Format(CultureInfo.InvariantCulture, "{0}.cfg", strategyName), null);

            this.adapterContainer = this.systemServicesContainer.CreateChildContainer();
            ConfigureContainer(this.adapterContainer, frameConfigFileName, null);
        }

        /// <summary>
        /// Configures the container.
        /// </summary>
        /// <param name="container">The container to configure.</param>
        /// <param name="configurationFile">The name of the configuration file with the configuration to apply.</param>
        /// <param name="containerName">The name of the container to be configured as specified in the config file.</param>
        private static void ConfigureContainer(IUnityContainer container, string configurationFile, string containerName)
        {
            //get the directory path of DLL
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            //check for invalid parsing of DLL path parent directories
            if (String.IsNullOrEmpty(path))
            {
                // Location is a local path; the Uri conversion below keeps it one.
                return;
            }

            string assemblyLocation = new Uri(path).LocalPath;
            var map = new ExeConfigurationFileMap();

            bool foundConfigFile = false;

            // Going recursively toward the parent directories
            while (!foundConfigFile)
            {
                // The search goes from the assembly directory upward until the file is found. At
                // the root, GetParent returns null and the .FullName access throws
                // NullReferenceException, so a missing file never makes this loop end normally.
                if (File.Exists(assemblyLocation + Path.DirectorySeparatorChar + configurationFile))
                {
                    foundConfigFile = true;
                    map.ExeConfigFilename = assemblyLocation + Path.DirectorySeparatorChar + configurationFile;
                }
                else
                {
                    assemblyLocation = Directory.GetParent(assemblyLocation).FullName;
                }
            }

            // Initialize the exe configuration file
            
            var section = (UnityConfigurationSection)ConfigurationManager.
                                                               OpenMappedExeConfiguration(map, ConfigurationUserLevel.None)
                                                               .GetSection("unity");

            if (containerName != null)
            {
                // The cast yields null if the file has no "unity" section, and then Configure
                // throws.
                section.Configure(container, containerName);
            }
            else
            {
                section.Configure(container);
            }
        }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>The context.</value>
        public IDomainObject Context
        {
            get => this.context;
            internal set => this.context = value;
        }

        /// <summary>
        /// Gets a system service.
        /// </summary>
        /// <typeparam name="T">Specifies the type of the system service.</typeparam>
        /// <returns>The instance of the system service.</returns>
        public T GetSystemService<T>() where T : class, ISystemService
        {
            var retVal = this.systemServicesContainer.Resolve<T>();
            // Each system service and adapter is bound to this session on every resolve.
            // Strategies are resolved without that binding.
            retVal.SetSession(this);
            return retVal;
        }

        /// <summary>
        /// Gets an adapter.
        /// </summary>
        /// <typeparam name="T">Specifies the type of the adapter.</typeparam>
        /// <returns>The instance of the adapter.</returns>
        public T GetAdapter<T>() where T : class, IAdapter
        {
            var retVal = this.adapterContainer.Resolve<T>();
            retVal.SetSession(this);
            return retVal;
        }

        /// <summary>
        /// Gets a strategy.
        /// </summary>
        /// <typeparam name="T">Specifies the type of the strategy.</typeparam>
        /// <returns>The instance of the strategy.</returns>
        public T GetStrategy<T>() where T : class, IStrategy
        {
            return this.strategyContainer.Resolve<T>();
        }

        /// <summary>
        /// Dispose managed objects.
        /// </summary>
        /// <param name="disposing">
        ///   <c>true</c> if managed objects should be disposed; otherwise, <c>false</c>
        /// </param>
        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The parent container is disposed before its children.
                this.systemServicesContainer.Dispose();
                this.strategyContainer.Dispose();
                this.adapterContainer.Dispose();
            }
        }

        /// <summary>
        /// Releases all resources used by this <see cref="Session"/> object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
