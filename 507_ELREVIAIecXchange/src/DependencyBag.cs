/*
 * Holds the providers for the platform services, object factories and extension points the plug-in
 * uses, declared as properties whose attributes tell the component model what to inject.
 * Construction passes the instance and its runtime type to the component-model singleton, which
 * fills these properties, and APEnvironment keeps one lazily created bag that it reads through
 * static members. The attributes cover shared single instances, plain single instances, multiple
 * instances and specific instances by ID, plus the frame form and the active profile, and some
 * also carry Optional. Every property starts as null through default! and has a private setter, so
 * anything not set by injection stays null.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.DeviceObject;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Centralized management dependencies
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "<Pending>")]
    internal class DependencyBag : IDependencyInjectable
    {
        /// <inheritdoc />
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the properties are populated before the
            // Lazy in APEnvironment publishes this instance to any caller.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <inheritdoc />
        public void InjectionComplete()
        {
            // call only if there is something to initialize, inside the constructor
        }

        /// <summary>
        /// Shared = true is used for the platform managers and services; the matching accessors in
        /// APEnvironment read Value on these providers rather than calling Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; } = default!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; } = default!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader> LibraryLoaderProvider { get; private set; } = default!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; } = default!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; } = default!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; } = default!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; } = default!;

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; } = default!;

        /// <summary>
        /// This is not a provider: a proxy object is injected, and APEnvironment asks it for
        /// FrameForm on every read.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; } = default!;

        /// <summary>
        /// The active profile information is injected directly as an object, again without a
        /// provider around it.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; } = default!;

        /// <summary>
        /// The two SIL2 property providers have the same type and the same attribute, and only
        /// their property names differ. APEnvironment maps each one to its own TryCreate method.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IObjectProperty> SIL2EVLObjectPropertyProvider { get; private set; } = default!;

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IObjectProperty> SIL2ObjectPropertyProvider { get; private set; } = default!;

        /// <summary>
        /// Extension points are declared as shared, optional multiple instances, and APEnvironment
        /// exposes each one as an IEnumerable taken from Value.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; } = default!;

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IIecXchangeBodyExporter> BodyExportersProvider { get; private set; } = default!;

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IIecXchangeBodyImporter> BodyImportersProvider { get; private set; } = default!;

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IIecXchangeCustomObjectExporter> CustomObjectExportersProvider { get; private set; } = default!;

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IIecXchangeCustomObjectImporter> CustomObjectImportersProvider { get; private set; } = default!;

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IIecXchangeObjectPropertyReader> ObjectPropertyReadersProvider { get; private set; } = default!;

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IIecXchangeObjectPropertyProvider> ObjectPropertyProvidersProvider { get; private set; } = default!;

        /// <summary>
        /// Plain single-instance providers carry neither Shared nor Optional, and APEnvironment
        /// calls Create on them for every request.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IVersion> VersionImplProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IBuildProperty> BuildPropertyProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDUTObject> DUTObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUObject> POUObjectProvider { get; private set; } = default!;

        /// <summary>
        /// A second POU provider, typed IPOUObject3 and kept separate from POUObjectProvider, is
        /// used only by CreatePOUObjectCheckFunction.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUObject3> POUObjectCheckFunctionProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInterfaceObject> InterfaceObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IActionObject> ActionObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IActionObjectDuplicationModeProperty> ActionObjectDuplicationModePropertyProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITransitionObject> TransitionObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITransitionObjectDuplicationModeProperty> TransitionObjectDuplicationModePropertyProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInterfaceMethodObject> InterfaceMethodObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUMethodObject> POUMethodObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPropertyObject> PropertyObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInterfacePropertyObject> InterfacePropertyObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInterfacePropertyAccessorObject> InterfacePropertyAccessorObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPropertyAccessorObject> PropertyAccessorObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IApplicationObject> ApplicationObjectProvider { get; private set; } = default!;

        /// <summary>
        /// This provider is typed IPersistentGVLObject, and APEnvironment exposes it under the name
        /// CreateVarPersistentObject.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPersistentGVLObject> VarPersistentObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskObject> TaskObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskConfigObject> TaskConfigObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IProjectInfoObject3> ProjectInfoObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<ILibManObject> LibManObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IGVLObject> GVLObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDocumentationProperty> DocumentationPropertyProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IFolderObject> FolderObjectProvider { get; private set; } = default!;

        /// <summary>
        /// The device exporter factory, the ST implementation object and the device object factory
        /// are also plain single-instance providers, reached through Create.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IDeviceExporterFactory> IecXchangeDeviceExporterFactoryProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; } = default!;

        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; } = default!;

        /// <summary>
        /// The device repository is the only shared provider declared among the object factories,
        /// and it is read through Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; } = default!;

        /// <summary>
        /// This is the only multiple-instances provider without Shared or Optional, and
        /// APEnvironment uses only its CreateFirst.
        /// </summary>
        [InjectMultipleInstances]
        public IMultipleInstancesProvider<IDeviceCatalogue> DeviceCataloguesProvider { get; private set; } = default!;
        
        /// <summary>
        /// Specific-instance injection ties the export service, import service and reporter to
        /// fixed component IDs. Optional = false is stated explicitly here, unlike the optional
        /// extension points above.
        /// </summary>
        [InjectSpecificInstance("{C89721D0-ED25-4DEF-9385-27C21E5EC368}", Optional = false, Shared = true)]
        public ISharedSingleInstanceProvider<IIecXchangeExportService> IecXchangeExportServiceProvider { get; private set; } = default!;

        [InjectSpecificInstance("{C7CB9837-B6BD-41E1-844F-D1BEF184AACD}", Optional = false, Shared = true)]
        public ISharedSingleInstanceProvider<IIecXchangeImportService> IecXchangeImportServiceProvider { get; private set; } = default!;

        [InjectSpecificInstance("{9CC390F3-46FB-4742-98D4-A9CDFB9892BF}", Optional = false, Shared = true)]
        public ISharedSingleInstanceProvider<IIecXchangeReporter> IecXchangeReporterProvider { get; private set; } = default!;
    }
}
