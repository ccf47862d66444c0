/*
 * Collects the shared services and factories that the task configuration editor depends on, as
 * provider properties on one object. The constructor hands the new instance and its runtime type
 * to the component model's injector, which fills the attributed properties. Each property's
 * attribute states whether the instance is shared, whether it may be absent, and whether one or
 * many instances are injected. Other code reads a service through the matching provider rather
 * than looking it up itself.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Simulation;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    /// <summary>
    /// Holds one provider per dependency; the setters are private, so the values can only be filled
    /// by the injection call in the constructor.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so the providers are populated as soon as the
        /// object exists.
        /// </summary>
        public DependencyBag()
        {
            // GetType() is passed rather than a fixed type, so the injector sees the attribute set
            // of the actual runtime class.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Completion callback of IDependencyInjectable; nothing has to happen once the providers
        /// are set.
        /// </summary>
        public void InjectionComplete() { }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager3> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// Marked Optional, so code using it must not assume that a device manager was found.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.Objects.IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices5> OnlineUIMgrProvider { get; private set; }

        /// <summary>
        /// Optional and not shared, so it is typed as a plain single-instance provider rather than
        /// the shared variant.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<ILibraryPlaceholderResolution> PlaceholderResolutionProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader9> LibraryLoaderProvider { get; private set; }

        /// <summary>
        /// No Shared flag here, so this property uses the plain single-instance provider type
        /// instead of the shared one.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUObject> POUObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.IEngine9> EngineProvider { get; private set; }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider { get; private set; }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IDiffGenericListModificationAlgorithm> DiffGenericListModificationProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager30> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

        /// <summary>
        /// Injects any number of implementation object factories and may find none, since it is
        /// marked Optional.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IImplementationObjectFactory> ImplementationObjectFactoriesProvider { get; private set; }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        /// <summary>
        /// Exposes the EventListener system instance of this namespace, so editors can query its
        /// login and task state.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<EventListener> EventListenerProvider { get; private set; }

        /// <summary>
        /// Extension factories are optional and may number zero or more; they are shared across
        /// consumers.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ITaskConfigEditorExtensionFactory> TaskConfigEditorExtensionFactoriesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider4> LMServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISimulationManager> SimulationManagerProvider { get; private set; }
    }
}
