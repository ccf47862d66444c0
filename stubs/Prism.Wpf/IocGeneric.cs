// Stand-in for the parts of Prism's container abstraction (Prism.Ioc) and modules (Prism.Modularity) that the DryIoc
// bootstrapper's callers use: the container extension that hands out its underlying container, registering a type as
// itself, and adding a module to the catalog by its type.
using System;
using Prism.Modularity;

namespace Prism.Ioc
{
    public interface IContainerExtension<TContainer> : IContainerExtension
    {
        TContainer Instance { get; }
    }

    public static class ContainerRegistryExtensions
    {
        public static IContainerRegistry Register<T>(this IContainerRegistry registry) => registry.Register(typeof(T), typeof(T));

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog)
            where T : IModule
            => catalog.AddModule(new ModuleInfo { ModuleName = typeof(T).Name, ModuleType = typeof(T).AssemblyQualifiedName });
    }
}
