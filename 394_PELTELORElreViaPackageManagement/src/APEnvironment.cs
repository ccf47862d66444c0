/*
 * Exposes the services that package management code needs through one static facade backed by a
 * single DependencyBag. The bag is created on first access to any member, and that first access
 * runs the dependency injection. Properties return the Value of a provider from the bag. The three
 * Create methods call Create() on their provider on every call instead.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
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
  /// Gives access to the services the package management depends on.
  /// </summary>
  internal static class APEnvironment
  {
    /// <summary>
    /// Lazy&lt;T&gt; built from a factory alone is thread-safe by default, so concurrent first
    /// callers still construct and inject only one DependencyBag.
    /// </summary>
    private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

    public static IMessageServiceWithKeys MessageService
    {
      get { return s_bag.Value.MessageServiceProvider.Value; }
    }

    public static ICompilerVersionManager6 CompilerVersionMgr
    {
      get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
    }

    public static string ProfileName
    {
      get { return s_bag.Value.ProfileInformation.ProfileName; }
    }

    public static Profile Profile
    {
      get { return s_bag.Value.ProfileInformation.Profile; }
    }

    /// <summary>
    /// Each call asks the provider to create a reader, so callers should not expect to share one
    /// reader instance between calls.
    /// </summary>
    public static IArchiveReader CreateXmlArchiveReader()
    {
      return s_bag.Value.XmlArchiveReaderProvider.Create();
    }

    public static IManagedLibraryManager8 ManagedLibraryMgr
    {
      get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
    }

    public static PackageEngine PackageEngine
    {
      get { return s_bag.Value.PackageEngineProvider.Value; }
    }

    public static IOptionStorage2 OptionStorage
    {
      get { return s_bag.Value.OptionStorageProvider.Value; }
    }

    public static IEngine10 Engine
    {
      get { return s_bag.Value.EngineProvider.Value; }
    }

    public static IDeviceRepository4 DeviceRepository
    {
      get { return s_bag.Value.DeviceRepositoryProvider.Value; }
    }

    public static IObjectManager9 ObjectMgr
    {
      get { return s_bag.Value.ObjectMgrProvider.Value; }
    }

    /// <summary>
    /// The backing provider is injected with Optional = true in DependencyBag, which is why this
    /// accessor carries the Try prefix.
    /// </summary>
    public static IPackageProvider TryCreatePackageProvider()
    {
      return s_bag.Value.PackageProviderProvider.Create();
    }

    public static IDelayedPackageInstallationManager DelayedPackageInstallationManager
    {
      get { return s_bag.Value.DelayedPackageInstallationManagerProvider.Value; }
    }

    public static IEnumerable<IPackageManagerExtensionItemFactory> ExtensionItemFactories
    {
      get { return s_bag.Value.ExtensionItemFactoriesProvider.Value; }
    }

    public static ISecurityManager6 SecurityManager
    {
      get { return s_bag.Value.SecurityManagerProvider.Value; }
    }

    /// <summary>
    /// The installer service provider is injected as optional, which is what the OrNull suffix
    /// reflects for callers.
    /// </summary>
    public static IInstallerService3 InstallerServiceOrNull
    {
      get { return s_bag.Value.InstallerServiceProvider.Value; }
    }

    public static ELREVIA.Engine.ISandboxService SandboxService
    {
      get { return s_bag.Value.SandboxServiceProvider.Value; }
    }

    public static IPackageReferenceChecker2 CreatePackageReferenceChecker()
    {
      return s_bag.Value.PackageReferenceCheckerProvider.Create();
    }
  }
}
