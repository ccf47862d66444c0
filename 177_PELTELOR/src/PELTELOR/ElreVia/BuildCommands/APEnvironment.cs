/*
 * Gives the build commands static access to services the component model injects. Every member
 * reads the lazily built DependencyBag, so the first access anywhere constructs the bag, and its
 * constructor asks the component model singleton to fill each attributed provider property.
 * Properties return the provider's Value. The Create... methods call Create on the provider
 * instead, so callers get what the provider hands out per call rather than a stored instance.
 * FrameForm is reached through an injected proxy, and its form is read again on each access.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.BuildCommands
{
  static class APEnvironment
  {
    /// <summary>
    /// Each accessor goes through s_bag.Value, so nothing is resolved until some member is first
    /// touched.
    /// </summary>
    public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
    public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
    public static IOnlineManager3 OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
    /// <summary>
    /// VersionImplProvider is injected without Shared, as a plain ISingleInstanceProvider, and is
    /// asked to Create rather than read for a Value.
    /// </summary>
    public static IVersion CreateVersionImpl() { return s_bag.Value.VersionImplProvider.Create(); }
    public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
    public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
    public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
    public static IManagedLibraryManager ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }
    public static ILibraryLoader8 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }
    public static IMessageStorage3 MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
    public static IRTSComponentExporter CreateRTSComponentExporter() { return s_bag.Value.RTSComponentExporterProvider.Create(); }
    public static IEngine4 Engine { get { return s_bag.Value.EngineProvider.Value; } }
    public static ILanguageModelManager21 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
    public static ILMServiceProvider LMServiceProvider { get { return s_bag.Value.LMServiceProviderProvider.Value; } }
    /// <summary>
    /// The multiple-instances provider is injected with Optional = true; the enumerable comes from
    /// Create on each call.
    /// </summary>
    public static IEnumerable<IBuildCleanupProvider> CreateBuildCleanupProviders() { return s_bag.Value.BuildCleanupProvidersProvider.Create(); }
    public static ICheckAllPoolObjectsConfigurationProvider CheckAllPoolObjectsConfigurationProvider { get { return s_bag.Value.CheckAllPoolObjectsConfigurationProviderProvider.Value; } }
    public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
    public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

    /// <summary>
    /// Lazy&lt;T&gt; with only a factory uses thread-safe ExecutionAndPublication mode. Concurrent
    /// first accesses therefore build exactly one bag, and an exception from the constructor is
    /// cached and rethrown on later accesses.
    /// </summary>
    private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(delegate
    {
      return new DependencyBag();
    });
  }

  /// <summary>
  /// Holds the injected providers. Each property has a private setter and is filled by the
  /// component model according to its attribute, and the attribute kind decides the provider
  /// interface.
  /// </summary>
  class DependencyBag : IDependencyInjectable
  {
    /// <summary>
    /// Shared = true pairs with ISharedSingleInstanceProvider; the two unshared entries use
    /// ISingleInstanceProvider instead.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IOnlineManager3> OnlineMgrProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IVersion> VersionImplProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILibraryLoader8> LibraryLoaderProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IMessageStorage3> MessageStorageProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IRTSComponentExporter> RTSComponentExporterProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEngine4> EngineProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

    [InjectFrameForm]
    public IWinFormWrapperProxy FrameFormProxy { get; private set; }

    [InjectMultipleInstances(Optional = true)]
    public IMultipleInstancesProvider<IBuildCleanupProvider> BuildCleanupProvidersProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ICheckAllPoolObjectsConfigurationProvider> CheckAllPoolObjectsConfigurationProviderProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

    public DependencyBag()
    {
      // Passing GetType() lets injection inspect the runtime type's attributed properties on this
      // instance.
      PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
    }

    /// <summary>
    /// Needs no further setup once the properties are set.
    /// </summary>
    public void InjectionComplete()
    {
    }
  }
}
