// Stand-in for the parts of Prism's container abstraction (Prism.Ioc) and modules (Prism.Modularity) beside stubs/Prism:
// the registering container and the module catalog.
using System;
using System.Collections.Generic;

namespace Prism.Ioc
{
    /// <summary>The container as the application base hands it out: it registers and resolves.</summary>
    public interface IContainerExtension : IContainerRegistry, IContainerProvider
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry Register(Type from, Type to);
    }

    public static class ContainerExtensions
    {
        /// <summary>
        /// In Prism these three are IContainerRegistry members; here they cast the registry to
        /// IContainerExtension, which throws InvalidCastException for any other registry.
        /// </summary>
        public static IContainerRegistry RegisterInstance(this IContainerRegistry registry, Type type, object instance) => ((IContainerExtension)registry).RegisterInstance(type, instance);

        public static IContainerRegistry RegisterSingleton(this IContainerRegistry registry, Type from, Type to) => ((IContainerExtension)registry).RegisterSingleton(from, to);

        public static IContainerRegistry Register(this IContainerRegistry registry, Type from, Type to) => ((IContainerExtension)registry).Register(from, to);

        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));

        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance) => registry.RegisterInstance(typeof(T), instance);

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry) => registry.RegisterSingleton(typeof(T), typeof(T));

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom => registry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom => registry.Register(typeof(TFrom), typeof(TTo));
    }
}

namespace Prism.Modularity
{
    using Prism.Ioc;

    public interface IModuleInfo
    {
        string ModuleName { get; set; }

        string ModuleType { get; set; }
    }

    public class ModuleInfo : IModuleInfo
    {
        public string ModuleName { get; set; }

        public string ModuleType { get; set; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<IModuleInfo> Modules { get; }

        IModuleCatalog AddModule(IModuleInfo moduleInfo);
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<IModuleInfo> modules = new List<IModuleInfo>();

        public IEnumerable<IModuleInfo> Modules => modules;

        public IModuleCatalog AddModule(IModuleInfo moduleInfo)
        {
            modules.Add(moduleInfo);
            return this;
        }

        /// <summary>Creates each module from the container, lets it register its types, then initializes it.</summary>
        public void InitializeModules(IContainerExtension container)
        {
            // Unlike Prism, every module is started here in the order added, with no dependency
            // ordering, no on-demand modules and no check for a name added twice.
            foreach (var info in modules)
            {
                var module = (IModule)container.Resolve(Type.GetType(info.ModuleType, true));
                module.RegisterTypes(container);
                module.OnInitialized(container);
            }
        }
    }
}
