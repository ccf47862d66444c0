/*
 * Exposes the package manager's services as static members backed by a single DependencyBag, whose
 * constructor has the component model inject every provider property. The Lazy field creates that
 * bag on first use of any member. Each member then reads the matching provider: shared services
 * through Value, and the reference checker and notes address providers through Create for fresh
 * objects. The optional frame form and store view factory surface as null or false when absent.
 */
using System;
using System.Collections.Generic;
using ELREVIA.InstallerIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagementUI
{
    /// <summary>
    /// Gives access to the services the package manager's dialogs depend on.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// The bag is created, and injection runs, on first access to any member.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// The frame form proxy is injected optionally, so the null-conditional yields null when
        /// none is available.
        /// </summary>
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy?.FrameForm;

        /// <summary>
        /// Nothing is cached here; every access goes back through the bag's provider.
        /// </summary>
        public static IEngine10 Engine => s_bag.Value.EngineProvider.Value;

        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        public static IPackageEngine11 PackageEngine => s_bag.Value.PackageEngineProvider.Value;

        public static IDelayedPackageInstallationManager2 DelayedPackageInstallationManager => s_bag.Value.DelayedPackageInstallationManagerProvider.Value;

        public static IAcceptedPackageSignatureService AcceptedPackageSignatureService => s_bag.Value.AcceptedPackageSignatureServiceProvider.Value;

        /// <summary>
        /// Creates a new checker on each call.
        /// </summary>
        public static IPackageReferenceChecker2 CreatePackageReferenceChecker() => s_bag.Value.PackageReferenceCheckerProvider.Create();

        /// <summary>
        /// Creates every installed provider of release-notes addresses; none may be installed.
        /// </summary>
        public static IEnumerable<IPackageNotesUrlProvider> CreatePackageNotesUrlProviders() => s_bag.Value.PackageNotesUrlProvidersProvider.Create();

        /// <summary>
        /// Optional injection: null when no installer service is installed.
        /// </summary>
        public static IInstallerService3 InstallerServiceOrNull => s_bag.Value.InstallerServiceProvider.Value;

        /// <summary>
        /// Exposes only whether the optional store view factory is available, not the factory
        /// itself.
        /// </summary>
        public static bool ExistsStoreViewFactory => s_bag.Value.StoreViewFactoryProvider.Value != null;
    }

    /// <summary>
    /// Holds the injected providers; injection happens in the constructor.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injecting in the constructor means Lazy publishes the bag already filled; Lazy's default
        /// thread-safe mode runs this once even under concurrent first access, and an exception
        /// thrown here is cached and rethrown on every later access.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Empty: the bag needs nothing beyond its filled properties.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectFrameForm(Optional = true)]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// The shared providers are read through Value, unlike the checker provider, which is read
        /// through Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPackageEngine11> PackageEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDelayedPackageInstallationManager2> DelayedPackageInstallationManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAcceptedPackageSignatureService> AcceptedPackageSignatureServiceProvider { get; private set; }

        /// <summary>
        /// Neither shared nor optional.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPackageReferenceChecker2> PackageReferenceCheckerProvider { get; private set; }

        /// <summary>
        /// Optional, so this property may stay unset.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IPackageNotesUrlProvider> PackageNotesUrlProvidersProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IInstallerService3> InstallerServiceProvider { get; private set; }

        /// <summary>
        /// Also optional; ExistsStoreViewFactory turns a missing factory into false.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IStoreViewFactory> StoreViewFactoryProvider { get; private set; }
    }
}
