/*
 * Lazily sets up the editor's access to host services and hands each one out through a static
 * getter. The first getter call builds one DependencyBag. Its constructor has the component model
 * set the attribute-marked provider properties, and each getter then reads its provider. All of
 * these services are shared single instances, except the frame form, which comes through a proxy,
 * and the undo manager, which comes from a provider that makes one on demand.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    /// <summary>
    /// Static access to the host's services for the editor; the bag is built and injected on the
    /// first use of any member, and each getter asks its provider at call time.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Each getter reads the provider's Value on every call and keeps nothing in this class, so
        /// what a caller receives is whatever the provider returns at that moment.
        /// </summary>
        public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        /// <summary>
        /// Unlike its neighbours, this getter reads the FrameForm property of an injected proxy
        /// rather than the Value of a single-instance provider.
        /// </summary>
        public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
        public static IMessageServiceWithKeys2 MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static IObjectManagerUtilities3 ObjectMgrUtilities { get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; } }
        public static ILanguageModelManager30 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
        public static ILMServiceProvider LMServiceProvider { get { return s_bag.Value.LMServiceProviderProvider.Value; } }
        public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
        public static IOnlineManager OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
        public static IDeviceManager10 DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }
        public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
        public static ILanguageModelUtilities LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }
        public static SymbolConfigObjectObserver SymbolConfigObjectObserver { get { return s_bag.Value.SymbolConfigObjectObserverProvider.Value; } }

        /// <summary>Each call creates a new undo manager.</summary>
        public static IUndoManager CreateUndoMgr() { return s_bag.Value.UndoMgrProvider.Create(); }

        /// <summary>
        /// Lazy&lt;T&gt; built from a factory alone is thread-safe, so concurrent first calls still
        /// construct a single bag. If the constructor throws, Lazy caches the exception, and every
        /// later getter call rethrows it rather than trying the injection again.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Constructing the bag fills every property through the component model.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing GetType() hands the runtime type to the injector, so the attribute-marked
            // properties are set before any getter reads them. A provider property that is not set
            // stays null, and its getter would then fail.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; the bag does no further work once its properties are
        /// set.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// The private setters leave the injector as the only code that assigns these providers.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys2> MessageServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager30> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager10> DeviceMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<SymbolConfigObjectObserver> SymbolConfigObjectObserverProvider { get; private set; }
        /// <summary>
        /// This is the only provider that is not marked Shared and the only one typed
        /// ISingleInstanceProvider, and CreateUndoMgr calls its Create on each use.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }
    }
}
