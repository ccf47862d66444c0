// Stand-in for Prism's DryIoc bootstrapper (Prism.DryIoc.PrismBootstrapper): Run fills the container (the DryIoc
// stand-in), builds the module catalog, creates the shell and its regions, then initializes the modules.
using System;
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace Prism.DryIoc
{
    public abstract class PrismBootstrapper
    {
        private readonly ModuleCatalog moduleCatalog = new ModuleCatalog();

        public IContainerProvider Container { get; private set; }

        protected DependencyObject Shell { get; set; }

        protected abstract DependencyObject CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }

        protected virtual void InitializeModules()
        {
            moduleCatalog.InitializeModules((IContainerExtension)Container);
        }

        public void Run()
        {
            var container = new DryIocContainerExtension(new global::DryIoc.Container());
            ContainerLocator.SetContainerExtension(() => container);
            Container = container;
            container.RegisterInstance(typeof(IContainerExtension), container);
            container.RegisterInstance(typeof(IContainerProvider), container);
            container.RegisterInstance(typeof(IEventAggregator), new EventAggregator());
            container.RegisterInstance(typeof(IModuleCatalog), moduleCatalog);
            var regionManager = new ShellRegionManager(container);
            container.RegisterInstance(typeof(IRegionManager), regionManager);
            RegisterTypes(container);
            ConfigureModuleCatalog(moduleCatalog);

            Shell = CreateShell();
            if (Shell != null)
            {
                regionManager.CreateRegions(Shell);
            }

            // Run ends here: unlike Prism's bootstrapper, there is no InitializeShell or
            // OnInitialized step, so Run does not show a Window shell.
            InitializeModules();
        }
    }

    /// <summary>Prism's container calls on the DryIoc container: Register is transient, RegisterSingleton one instance.</summary>
    public class DryIocContainerExtension : IContainerExtension<global::DryIoc.IContainer>
    {
        public DryIocContainerExtension(global::DryIoc.IContainer container)
        {
            Instance = container;
        }

        public global::DryIoc.IContainer Instance { get; }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Instance.Register(from, to, true);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to)
        {
            Instance.Register(from, to, false);
            return this;
        }

        public object Resolve(Type type) => Instance.Resolve(type);
    }
}

namespace Prism.Ioc
{
    public static class PrismIocExtensions
    {
        public static global::DryIoc.IContainer GetContainer(this IContainerProvider containerProvider) =>
            ((IContainerExtension<global::DryIoc.IContainer>)containerProvider).Instance;
    }
}
