/*
 * Holds the providers that package management resolves through the component model. The
 * constructor has the component model singleton fill every attributed property, and APEnvironment
 * then reads services from these providers when they are accessed. Most properties are shared
 * providers that APEnvironment reads through Value. The three ISingleInstanceProvider properties
 * are the ones APEnvironment calls Create() on. The profile information is injected directly, not
 * through a provider.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using ELREVIA.InstallerIntegration;

namespace PELTELOR.ElreVia.PackageManagement
{
  /// <summary>
  /// Holds the injected dependencies of the package management.
  /// </summary>
  internal class DependencyBag : IDependencyInjectable
  {
    public DependencyBag()
    {
      // Injection runs inside the constructor, so the properties are filled before the Lazy in
      // APEnvironment hands out the bag. GetType() passes the runtime type whose attributes are
      // scanned.
      ComponentModel.Singleton.InjectDependencies(this, GetType());
    }

    /// <summary>
    /// This is required by IDependencyInjectable; the bag needs no work after injection.
    /// </summary>
    public void InjectionComplete()
    {
    }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager9> ObjectMgrProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IArchiveReader> XmlArchiveReaderProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IManagedLibraryManager8> ManagedLibraryMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<PackageEngine> PackageEngineProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IOptionStorage2> OptionStorageProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IDeviceRepository4> DeviceRepositoryProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

    /// <summary>
    /// This is optional, and APEnvironment exposes it as TryCreatePackageProvider.
    /// </summary>
    [InjectSingleInstance(Optional = true)]
    public ISingleInstanceProvider<IPackageProvider> PackageProviderProvider { get; private set; }

    /// <summary>
    /// The active profile is injected as the object itself, and APEnvironment reads both its name
    /// and its Profile from it.
    /// </summary>
    [InjectActiveProfile]
    public IProfileInformation ProfileInformation { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IDelayedPackageInstallationManager> DelayedPackageInstallationManagerProvider { get; private set; }

    /// <summary>
    /// This collects every registered factory, and APEnvironment returns the provider's Value as an
    /// enumerable.
    /// </summary>
    [InjectMultipleInstances(Optional = true, Shared = true)]
    public ISharedMultipleInstancesProvider<IPackageManagerExtensionItemFactory> ExtensionItemFactoriesProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ISecurityManager6> SecurityManagerProvider { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<IInstallerService3> InstallerServiceProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

    /// <summary>
    /// Optional = false is stated explicitly here, in contrast with the optional package provider.
    /// </summary>
    [InjectSingleInstance(Optional = false)]
    public ISingleInstanceProvider<IPackageReferenceChecker2> PackageReferenceCheckerProvider { get; private set; }

    [InjectSingleInstance(Optional = false, Shared = true)]
    public ISharedSingleInstanceProvider<ELREVIA.Engine.ISandboxService> SandboxServiceProvider { get; private set; }
  }
}
