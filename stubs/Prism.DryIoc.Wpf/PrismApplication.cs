// Stand-in for Prism's DryIoc application base (Prism.DryIoc.PrismApplication): on startup it fills the container,
// builds the module catalog, creates the shell and its regions, initializes the modules and the shell.
// The container is Unity 5 (served), in place of DryIoc.
using System;
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Prism.DryIoc
{
    public abstract class PrismApplication : Application
    {
        private readonly ModuleCatalog moduleCatalog = new ModuleCatalog();

        protected IContainerProvider Container { get; private set; }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }

        protected virtual void InitializeShell(Window shell)
        {
            MainWindow = shell;
        }

        protected virtual void InitializeModules()
        {
            moduleCatalog.InitializeModules((IContainerExtension)Container);
        }

        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var container = new UnityContainerExtension();
            ContainerLocator.SetContainerExtension(() => container);
            Container = container;
            // Unlike Prism, which also registers the container as IContainerExtension, this
            // registers it only as IContainerProvider.
            container.RegisterInstance(typeof(IContainerProvider), container);
            container.RegisterInstance(typeof(IEventAggregator), new EventAggregator());
            container.RegisterInstance(typeof(IModuleCatalog), moduleCatalog);
            var regionManager = new ShellRegionManager(container);
            container.RegisterInstance(typeof(IRegionManager), regionManager);
            RegisterTypes(container);
            ConfigureModuleCatalog(moduleCatalog);

            var shell = CreateShell();
            if (shell != null)
            {
                // Regions are created once, from the shell's logical tree at this point; Prism
                // also creates regions for named elements that load later.
                regionManager.CreateRegions(shell);
                InitializeShell(shell);
            }

            InitializeModules();
            OnInitialized();
        }

        private sealed class UnityContainerExtension : IContainerExtension
        {
            private readonly IUnityContainer container = new UnityContainer();

            public IContainerRegistry RegisterInstance(Type type, object instance)
            {
                container.RegisterInstance(type, instance);
                return this;
            }

            public IContainerRegistry RegisterSingleton(Type from, Type to)
            {
                container.RegisterType(from, to, new ContainerControlledLifetimeManager());
                return this;
            }

            public IContainerRegistry Register(Type from, Type to)
            {
                container.RegisterType(from, to);
                return this;
            }

            public object Resolve(Type type) => container.Resolve(type);
        }
    }
}
