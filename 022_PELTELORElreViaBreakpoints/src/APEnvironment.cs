/*
 * Gives the breakpoint code one static access point to the host's services and factories, which it
 * gets by dependency injection instead of building them here. APEnvironment holds one lazily built
 * DependencyBag. The first read of any APEnvironment member builds the bag, and the bag's
 * constructor asks the component model to fill every attributed provider property. Members exposed
 * as properties read a provider's Value. The Create... and TryCreate... methods go back to their
 * provider on every call. No provider can be read before injection has run, because the bag is
 * only handed out after its constructor returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>
    /// A static class that provides access to current environment and objects.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; built from a factory delegate alone uses the thread-safe
        /// ExecutionAndPublication mode, so concurrent first reads still build and inject only one
        /// DependencyBag. If the constructor throws, Lazy caches that exception and every later
        /// read of any member rethrows it.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new(() => new DependencyBag());

        /// <summary>
        /// Every accessor reads s_bag.Value first. Touching even one service, such as this message
        /// service, therefore triggers the whole injection pass for all providers declared in
        /// DependencyBag.
        /// </summary>
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        /// <summary>
        /// The frame form is reached through a proxy and read from it on each access; APEnvironment
        /// does not store it.
        /// </summary>
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

        public static IOnlineManager13 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

        public static IObjectManager8 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IOnlineUIServices OnlineUIMgr => s_bag.Value.OnlineUIMgrProvider.Value;

        /// <summary>
        /// Each call asks the non-shared provider for an object again; nothing here caches the
        /// result.
        /// </summary>
        public static ILoginService CreateLoginServiceWrapper() => s_bag.Value.LoginServiceWrapperProvider.Create();

        public static IArchiveWriter CreateNewBinaryArchiveWriter() => s_bag.Value.NewBinaryArchiveWriterProvider.Create();

        public static ILibraryLoader12 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

        public static IReloadedSourceLibraries ReloadedSourceLibraries => s_bag.Value.ReloadedSourceLibrariesProvider.Value;

        public static ILanguageModelUtilities2 LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;

        public static BPManager BPMgr => s_bag.Value.BPMgrProvider.Value;

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        public static ISingleLineIECTextEditor12 CreateSingleLineIECTextEditor() => s_bag.Value.SingleLineIECTextEditorProvider.Create();

        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        public static ILanguageModelManager30 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        /// <summary>
        /// Unlike the other accessors, this one can yield null. The any-instance provider is asked
        /// for a factory with the given type GUID, and callers must check the result before using
        /// it.
        /// </summary>
        public static IModelessEditorViewFactory? TryCreateModelessEditorViewFactory(Guid typeGuid) => s_bag.Value.AnyModelessEditorViewFactoryProvider.TryCreate(typeGuid);

        public static IInputAssistantService CreateInputAssistantService() => s_bag.Value.InputAssistantServiceProvider.Create();

        public static IInputAssistantCategory CreateWatchVariablesInputAssistantCategory() => s_bag.Value.WatchVariablesInputAssistantCategoryProvider.Create();

        /// <summary>
        /// Nullable because its provider is injected as optional and multiple; callers must handle
        /// null before enumerating.
        /// </summary>
        public static IEnumerable<IHiddenObjectAdorner>? HiddenObjectAdorners => s_bag.Value.HiddenObjectAdornersProvider.Value;

        public static IIECTextEditor7 CreateIECTextEditor() => s_bag.Value.IECTextEditorProvider.Create();

        public static ISTImplementationObject CreateSTImplementationObject() => s_bag.Value.STImplementationObjectProvider.Create();

        public static IActionObject2 CreateActionObject() => s_bag.Value.ActionObjectProvider.Create();

        public static IDeviceManager DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;

        public static ILMServiceProvider LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;
        
        public static IIntellisenseIconProvidingService CreateIntellisenseIconProvidingService() => s_bag.Value.IntellisenseIconProvidingServiceProvider.Create();

        public static IObjectManagerUtilities3 ObjectMgrUtilities => s_bag.Value.ObjectMgrUtilitiesProvider.Value;
    }

    /// <summary>
    /// Holds every provider that APEnvironment reads. It is created only through the Lazy in
    /// APEnvironment, and its properties are set by injection, not by code in this file.
    /// </summary>
    [SuppressMessage("Performance", "CA1812:Avoid uninstantiated internal classes", Justification = "Used via Dependency Injection")]
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// GetType() makes the component model inspect the runtime type's attributed properties.
        /// The null! initializers only silence nullable warnings, so a property that injection
        /// leaves unset stays null and fails on first use.
        /// </summary>
        public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());
        /// <summary>
        /// Callback required by IDependencyInjectable; no further setup runs after injection has
        /// finished.
        /// </summary>
        public void InjectionComplete()
        { }

        /// <summary>
        /// Properties marked Shared = true are typed as shared providers and APEnvironment reads
        /// them through Value. Those without it are single-instance providers read through Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager13> OnlineMgrProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices> OnlineUIMgrProvider { get; private set; } = null!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<ILoginService> LoginServiceWrapperProvider { get; private set; } = null!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader12> LibraryLoaderProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IReloadedSourceLibraries> ReloadedSourceLibrariesProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<BPManager> BPMgrProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; } = null!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISingleLineIECTextEditor12> SingleLineIECTextEditorProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager30> LanguageModelMgrProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; } = null!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; } = null!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantCategory> WatchVariablesInputAssistantCategoryProvider { get; private set; } = null!;

        /// <summary>
        /// The frame form has its own injection attribute and a proxy type, which APEnvironment's
        /// FrameForm property reads.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; } = null!;

        /// <summary>
        /// Resolved per call: TryCreate is given a type GUID each time.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IModelessEditorViewFactory> AnyModelessEditorViewFactoryProvider { get; private set; } = null!;

        /// <summary>
        /// The only provider exposing a sequence; APEnvironment passes its Value through unchanged,
        /// null included.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; } = null!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IIECTextEditor7> IECTextEditorProvider { get; private set; } = null!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; } = null!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IActionObject2> ActionObjectProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; } = null!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IIntellisenseIconProvidingService> IntellisenseIconProvidingServiceProvider { get; private set; } = null!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; } = null!;
    }
}
