using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Engineering.ComponentModel.DeviceStrategies;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Adapter;
using Unity;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Service locator of the engineering platform. The program registers instances and adds its
    /// engineering modules after <see cref="Initialize"/>; <see cref="Startup"/> adds the services
    /// of the modules and initializes them, <see cref="StartServices"/> creates and starts every
    /// service. Components are created by the Unity container, get their [Dependency] members
    /// injected and, when they are an <see cref="IComponent"/>, are started once.
    /// </summary>
    public static class SystemManager
    {
        private const string BuildName = "SystemManager.Build";
        private static readonly object syncRoot = new object();
        private static readonly IUnityContainer container = new UnityContainer();
        private static readonly Dictionary<Type, object> components = new Dictionary<Type, object>();
        private static readonly List<Type> services = new List<Type>();
        private static readonly Dictionary<Type, List<Type>> strategyComponents = new Dictionary<Type, List<Type>>();
        private static readonly EngineeringServicesContainer servicesContainer = new EngineeringServicesContainer();
        private static EngineeringModulesContainer modulesContainer;
        private static DirectoryInfo temporaryDirectory;
        [ThreadStatic]
        private static List<object> injectingTargets;

        private static List<object> injecting => injectingTargets ?? (injectingTargets = new List<object>());

        /// <summary>Raised when <see cref="StartServices"/> has started all services.</summary>
        public static event EventHandler ProgramInitialized;

        public static bool IsInitialized { get; private set; }

        /// <summary>The object that runs calls on the program's main thread; null without one.</summary>
        public static ISynchronizeInvoke Main { get; private set; }

        public static ITraceAdapter CurrentTraceAdapter { get; set; } = new DefaultTraceAdapter();

        public static FunctionStrategyManager FunctionStrategyManager { get; } = new FunctionStrategyManager();

        /// <summary>Folder for temporary files of this program; created on first use.</summary>
        public static DirectoryInfo TemporaryDirectory
        {
            get
            {
                if (temporaryDirectory == null)
                {
                    temporaryDirectory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "Lanrovel.Engineering"));
                    temporaryDirectory.Create();
                }

                return temporaryDirectory;
            }
        }

        public static EngineeringModulesContainer Initialize(ISynchronizeInvoke main = null)
        {
            lock (syncRoot)
            {
                Main = main;
                if (modulesContainer == null)
                {
                    modulesContainer = new EngineeringModulesContainer();
                }

                IsInitialized = true;
                return modulesContainer;
            }
        }

        /// <summary>
        /// Adds the services of all modules added so far, then initializes those modules.
        /// </summary>
        public static void Startup()
        {
            if (modulesContainer == null)
            {
                throw new InvalidOperationException("SystemManager is not initialized.");
            }

            modulesContainer.AddServices(servicesContainer);
            modulesContainer.InitializeModules();
        }

        /// <summary>
        /// Creates (and so starts) every registered service that is not running yet.
        /// </summary>
        public static void StartServices()
        {
            Type[] serviceTypes;
            lock (syncRoot)
            {
                serviceTypes = services.ToArray();
            }

            foreach (var serviceType in serviceTypes)
            {
                container.Resolve(serviceType);
            }

            ProgramInitialized?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Loads the implementation assemblies in the folder (file names holding "Implementations."
        /// and ending in ".dll") and registers their modules and components. A file that fails is
        /// handed to <paramref name="onError"/> and skipped.
        /// </summary>
        public static void LoadImplementations(string path, Action<Exception> onError)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(path, "*.dll"))
            {
                if (Path.GetFileName(file).IndexOf("Implementations.", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    continue;
                }

                try
                {
                    RegisterComponents(Assembly.LoadFrom(file));
                }
                catch (Exception ex)
                {
                    onError?.Invoke(ex);
                }
            }
        }

        /// <summary>
        /// Loads the named implementation assemblies from the program's folder: a file counts when its
        /// name ends with the given name (e.g. "Engineering.GuiSupport.Implementations.dll").
        /// </summary>
        public static void LoadImplementations(IEnumerable<string> fileNames, Action<Exception> onError)
        {
            var path = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var file in Directory.GetFiles(path, "*.dll"))
            {
                if (!fileNames.Any(name => Path.GetFileName(file).EndsWith(name, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                try
                {
                    RegisterComponents(Assembly.LoadFrom(file));
                }
                catch (Exception ex)
                {
                    onError?.Invoke(ex);
                }
            }
        }

        /// <summary>
        /// Adds the engineering modules of the assembly and registers each [Component] class for
        /// the [Service] interfaces it implements.
        /// </summary>
        public static void RegisterComponents(Assembly assembly)
        {
            var modules = Initialize(Main);
            foreach (var type in LoadableTypes(assembly))
            {
                if (!type.IsClass || type.IsAbstract || !CanLoad(type))
                {
                    continue;
                }

                // A module is created through a constructor whose parameters are all optional
                // (e.g. DeviceModule's strategy registration), with their default values.
                var moduleConstructor = typeof(IEngineeringModule).IsAssignableFrom(type)
                    ? Array.Find(type.GetConstructors(), c => c.GetParameters().All(p => p.IsOptional))
                    : null;
                if (moduleConstructor != null)
                {
                    modules.Add((IEngineeringModule)moduleConstructor.Invoke(moduleConstructor.GetParameters().Select(p => p.DefaultValue).ToArray()));
                }

                if (Attribute.IsDefined(type, typeof(ComponentAttribute)))
                {
                    foreach (var serviceType in type.GetInterfaces())
                    {
                        if (Attribute.IsDefined(serviceType, typeof(ServiceAttribute), false))
                        {
                            RegisterComponent(serviceType, type);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The types of the assembly that load: where some of its types cannot be loaded (under
        /// Mono, an assembly's WPF types), the others are taken from the exception.
        /// </summary>
        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(type => type != null);
            }
        }

        /// <summary>
        /// False for a class whose fields name types the runtime cannot load (WPF controls under
        /// Mono): it is skipped, and the assembly's other components still register.
        /// </summary>
        private static bool CanLoad(Type type)
        {
            try
            {
                // Asking whether it is a module loads the type.
                typeof(IEngineeringModule).IsAssignableFrom(type);
                return true;
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether instances of the type can be created here: a class with fields of types that
        /// cannot be loaded (under Mono, WPF types) cannot.
        /// </summary>
        private static bool CanCreate(Type type)
        {
            try
            {
                type.GetConstructors();
                return true;
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        /// <summary>
        /// Registers the strategies of a strategy library: its [StrategyComponent] classes for the
        /// interfaces they implement, its device strategy registrars are run and its function
        /// strategy factories are added to <see cref="FunctionStrategyManager"/>.
        /// </summary>
        public static void RegisterStrategyComponents(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                if (!type.IsClass || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }

                if (Attribute.IsDefined(type, typeof(StrategyComponentAttribute)))
                {
                    foreach (var strategyType in type.GetInterfaces())
                    {
                        RegisterStrategyComponent(strategyType, type);
                    }
                }

                if (typeof(IDeviceStrategiesRegistrar).IsAssignableFrom(type))
                {
                    ((IDeviceStrategiesRegistrar)Activator.CreateInstance(type)).RegisterDeviceStrategies();
                }
                else if (typeof(IFunctionStrategyFactory).IsAssignableFrom(type))
                {
                    FunctionStrategyManager.RegisterFunctionStrategyFactory((IFunctionStrategyFactory)Activator.CreateInstance(type));
                }
            }
        }

        /// <summary>
        /// Registers the implementation as one more candidate for the strategy interface; a device
        /// description names the candidate that serves its device.
        /// </summary>
        public static void RegisterStrategyComponent<TStrategy, TImplementation>()
            where TImplementation : TStrategy
        {
            RegisterStrategyComponent(typeof(TStrategy), typeof(TImplementation));
        }

        /// <summary>
        /// Creates the strategy implementation registered for <typeparamref name="TStrategy"/> under
        /// the class name (or full name) given, with its services injected; null when none is.
        /// </summary>
        public static TStrategy GetStrategy<TStrategy>(string implementationName)
            where TStrategy : class
        {
            Type implementationType = null;
            lock (syncRoot)
            {
                List<Type> implementations;
                if (implementationName != null && strategyComponents.TryGetValue(typeof(TStrategy), out implementations))
                {
                    implementationType = implementations.Find(type => type.Name == implementationName || type.FullName == implementationName
                        || ((StrategyComponentAttribute)Attribute.GetCustomAttribute(type, typeof(StrategyComponentAttribute)))?.Name == implementationName);
                }
            }

            if (implementationType == null)
            {
                return null;
            }

            var strategy = (TStrategy)Activator.CreateInstance(implementationType);
            InjectServices(strategy);
            return strategy;
        }

        public static void RegisterInstance<TService>(TService instance)
        {
            lock (syncRoot)
            {
                container.RegisterInstance<TService>(instance);
            }
        }

        /// <summary>
        /// Connects to the service that another process of this machine hosts for the contract on
        /// the named pipe of the contract's name, and registers the client channel as the service.
        /// </summary>
        public static void ConnectService<TService>() where TService : class
        {
            var address = new System.ServiceModel.EndpointAddress("net.pipe://localhost/" + typeof(TService).Name);
            RegisterInstance(System.ServiceModel.ChannelFactory<TService>.CreateChannel(new System.ServiceModel.NetNamedPipeBinding(), address));
        }

        /// <summary>True when a service of the type is registered (a component or an instance).</summary>
        public static bool IsServiceRunning(Type serviceType)
        {
            return container.IsRegistered(serviceType);
        }

        /// <summary>Returns the service, or null when none is registered for it.</summary>
        public static TService GetService<TService>()
        {
            return container.IsRegistered(typeof(TService)) ? container.Resolve<TService>() : default(TService);
        }

        public static ITracing GetTracing(object sender)
        {
            return CurrentTraceAdapter.GetTracing(sender);
        }

        public static ITracing GetTracing(Type senderType)
        {
            return CurrentTraceAdapter.GetTracing(senderType);
        }

        /// <summary>
        /// Sets every field and property of the target (its type's static ones too) that is marked
        /// with a Dependency attribute and still empty to the registered service of its type.
        /// </summary>
        public static void InjectServices(object target)
        {
            // Dependency getters that inject on first read call back into here; a target already
            // being injected on this thread returns at once.
            if (target == null || injecting.Exists(item => ReferenceEquals(item, target)))
            {
                return;
            }

            injecting.Add(target);
            try
            {
                InjectDependencies(target);
            }
            finally
            {
                injecting.RemoveAt(injecting.Count - 1);
            }
        }

        private static void InjectDependencies(object target)
        {
            const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var member in type.GetMembers(Flags))
                {
                    var field = member as FieldInfo;
                    var property = member as PropertyInfo;
                    if ((field == null && (property == null || !property.CanWrite)) || !IsDependency(member))
                    {
                        continue;
                    }

                    var memberType = field != null ? field.FieldType : property.PropertyType;
                    var owner = (field != null ? field.IsStatic : property.GetSetMethod(true).IsStatic) ? null : target;
                    var value = field != null ? field.GetValue(owner) : property.GetValue(owner, null);
                    if (value == null && container.IsRegistered(memberType))
                    {
                        value = container.Resolve(memberType);
                        if (field != null)
                        {
                            field.SetValue(owner, value);
                        }
                        else
                        {
                            property.SetValue(owner, value, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers the implementation behind the service. A component class is created once
        /// and shared by all its services, unless it is marked as transient.
        /// </summary>
        internal static void RegisterComponent(Type serviceType, Type implementationType)
        {
            // A component that cannot be created here stays unregistered: its dependents get none.
            if (!CanCreate(implementationType))
            {
                return;
            }

            lock (syncRoot)
            {
                if (!container.IsRegistered(implementationType, BuildName))
                {
                    container.RegisterType(implementationType, implementationType, BuildName);
                }

                container.RegisterFactory(serviceType, c => CreateComponent(implementationType));
                if (!services.Contains(serviceType))
                {
                    services.Add(serviceType);
                }
            }
        }

        private static void RegisterStrategyComponent(Type strategyType, Type implementationType)
        {
            lock (syncRoot)
            {
                List<Type> implementations;
                if (!strategyComponents.TryGetValue(strategyType, out implementations))
                {
                    strategyComponents[strategyType] = implementations = new List<Type>();
                }

                if (!implementations.Contains(implementationType))
                {
                    implementations.Add(implementationType);
                }
            }
        }

        private static object CreateComponent(Type implementationType)
        {
            var attribute = (ComponentAttribute)Attribute.GetCustomAttribute(implementationType, typeof(ComponentAttribute));
            bool shared = attribute == null || attribute.Lifetime == LifetimeType.Static;
            object component;
            lock (syncRoot)
            {
                if (shared && components.TryGetValue(implementationType, out component))
                {
                    return component;
                }

                component = container.Resolve(implementationType, BuildName);
                if (shared)
                {
                    // Kept before the injection, so components that depend on each other get
                    // this same instance.
                    components[implementationType] = component;
                }

                InjectServices(component);
                (component as IComponent)?.StartUp();
            }

            return component;
        }

        private static bool IsDependency(MemberInfo member)
        {
            foreach (var attribute in member.GetCustomAttributes(false))
            {
                if (attribute.GetType().Name == "DependencyAttribute")
                {
                    return true;
                }
            }

            return false;
        }
    }
}
