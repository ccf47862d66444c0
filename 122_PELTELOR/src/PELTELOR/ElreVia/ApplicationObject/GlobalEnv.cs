/*
 * Gives the application object code static access to shared services and object factories.
 * APEnvironment forwards every member to a DependencyBag that is built on first use through a
 * Lazy. The bag's constructor asks the component model singleton to fill its attributed provider
 * properties. Value-style members read a provider's Value, while Create-style members call the
 * provider's Create, and the two Try-named methods use providers marked Optional.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.ApplicationObject {
    /// <summary>
    /// Every member reads s_bag.Value, so the first access to any of them creates and injects the
    /// DependencyBag, and later accesses reuse that same bag.
    /// </summary>
    internal static class APEnvironment {
		#region User Interface
	    public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;
	    /// <summary>
	    /// Reads FrameForm through the injected proxy on each access, rather than through a
	    /// provider's Value.
	    /// </summary>
	    public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;
	    #endregion

	    public static IOnlineManager6 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

	    /// <summary>
	    /// Calls Create on a non-shared single-instance provider on every call, unlike the
	    /// properties that read Value from a shared provider.
	    /// </summary>
	    public static IApplicationObject CreateApplicationObject() => s_bag.Value.ApplicationObjectProvider.Create();

	    public static IDeviceManager DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;

        public static IPersistentGVLObject CreateVarPersistentObject() => s_bag.Value.VarPersistentObjectProvider.Create();

        public static IGVLObject CreateGVLObject() => s_bag.Value.GVLObjectProvider.Create();

        public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager2 TargetSettingsMgr =>s_bag.Value.TargetSettingsMgrProvider.Value;

        public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider =>s_bag.Value.TargetSettingsProviderProvider.Value;

        public static PELTELOR.ElreVia.Core.Objects.IObjectManager8 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        /// <summary>
        /// Its provider is injected as Optional, which the Try prefix mirrors.
        /// </summary>
        public static PELTELOR.ElreVia.OnlineCommands.ISourceDownload TryCreateSourceDownload() => s_bag.Value.SourceDownloadProvider.Create();

        public static ILibraryPlaceholderResolution CreatePlaceholderResolution() => s_bag.Value.PlaceholderResolutionProvider.Create();
        /// <summary>
        /// Reads the type GUID straight from the placeholder resolution provider, without calling
        /// Create.
        /// </summary>
        public static Guid PlaceholderResolutionTypeGuid => s_bag.Value.PlaceholderResolutionProvider.TypeGuid;

        public static ILibManObject CreateLibManObject() => s_bag.Value.LibManObjectProvider.Create();
        public static IManagedLibraryManager ManagedLibraryMgr => s_bag.Value.ManagedLibraryMgrProvider.Value;
        public static ILibraryLoader12 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

        public static PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject CreatePlcLogicObject() => s_bag.Value.PlcLogicObjectProvider.Create();

        public static PELTELOR.ElreVia.TaskConfig.ITaskConfigObject CreateHiddenTaskConfigObject() => s_bag.Value.HiddenTaskConfigObjectProvider.Create();

        public static PELTELOR.ElreVia.Core.IEngine3 Engine => s_bag.Value.EngineProvider.Value;

        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() => s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();

        public static ILanguageModelManager21 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static ICompilerVersionManager7 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;
        
        /// <summary>
        /// The caller's typeGuid is handed to the any-instance provider's Create, so the object
        /// returned depends on that GUID.
        /// </summary>
        public static IMemorySettingsProvider CreateMemorySettingsProvider(Guid typeGuid) => s_bag.Value.AnyMemorySettingsProviderProvider.Create(typeGuid);

        /// <summary>
        /// Enumerates the hidden object adorners from a multiple-instances provider that is
        /// injected as Optional.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners => s_bag.Value.HiddenObjectAdornersProvider.Value;

        public static ISecurityManager2 SecurityMgr => s_bag.Value.SecurityMgrProvider.Value;

        public static ILanguageModelUtilities2 LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;

        public static Core.Options.IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        /// <summary>
        /// Lazy built with only a factory uses the thread-safe execution-and-publication mode, so
        /// concurrent first accesses still build only one DependencyBag.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds one injected provider for each service or factory that APEnvironment exposes. The
    /// properties have private setters and are filled by the component model, not by code in this
    /// class.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Hands this instance and its runtime type to the component model singleton, which
            // sets the attributed provider properties below.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Callback required by IDependencyInjectable; the bag needs no work after injection.
        /// </summary>
        public void InjectionComplete() {}

        /// <summary>
        /// Shared = true pairs with the ISharedSingleInstanceProvider type and a Value read in
        /// APEnvironment. Entries without it use ISingleInstanceProvider and are reached through
        /// Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager6> OnlineMgrProvider {get;private set;}

        [InjectSingleInstance]
        public ISingleInstanceProvider<IApplicationObject> ApplicationObjectProvider {get;private set;}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPersistentGVLObject> VarPersistentObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IGVLObject> GVLObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager2> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// This is one of two single-instance providers marked Optional, the other being the
        /// generic interface extension provider. APEnvironment exposes both through Try-named
        /// methods.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<OnlineCommands.ISourceDownload> SourceDownloadProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ILibraryPlaceholderResolution> PlaceholderResolutionProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ILibManObject> LibManObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader12> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject> PlcLogicObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<PELTELOR.ElreVia.TaskConfig.ITaskConfigObject> HiddenTaskConfigObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager7> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Injected through a dedicated frame form attribute as a proxy rather than as a provider.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// The only any-instance provider in the bag, and its Create takes a type GUID.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IMemorySettingsProvider> AnyMemorySettingsProviderProvider { get; private set; }

        /// <summary>
        /// Both Shared and Optional; it supplies an enumerable of adorners rather than a single
        /// instance.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager2> SecurityMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }
    }
}
