/*
 * Exposes the plug-in's platform services, object factories and extension points as static
 * members, each forwarding to one lazily built DependencyBag. The bag is constructed on the first
 * access of any member, and injection happens inside its constructor, so nothing is resolved until
 * code first asks for something. Members written as properties read a provider's Value, while the
 * Create and TryCreate methods call the provider's Create, or CreateFirst, on every call. Callers
 * that need to keep working with one object should therefore hold on to the returned reference
 * instead of calling the method again.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TransitionObject;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Environment of the IecXchange.plugin.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Many dependencies are necessary. There is no way to refactor this.")]
    internal static class APEnvironment
    {
        /// <summary>
        /// With the default constructor, System.Lazy runs the factory at most once even when
        /// several threads touch it at the same time, so the bag and its injection happen only
        /// once. If the DependencyBag constructor throws, that same exception is rethrown on every
        /// later access to any member of this class, because Lazy caches it in this mode.
        /// </summary>
        private static readonly System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Shared single-instance services are read through the provider's Value on every access.
        /// The object manager, message service, message storage and language model manager below
        /// follow the same pattern.
        /// </summary>
        public static IEngine10 Engine => s_bag.Value.EngineProvider.Value;

        public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        public static ILanguageModelManager17 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        /// <summary>
        /// Goes through the injected frame-form proxy on each read rather than keeping the form
        /// object here.
        /// </summary>
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

        /// <summary>
        /// Read from the active profile injected into the bag, each time the property is accessed.
        /// </summary>
        public static string ProfileName => s_bag.Value.ProfileInformation.ProfileName;

        /// <summary>
        /// The providers behind both TryCreate methods are declared with Optional = true in
        /// DependencyBag, unlike the plain Create methods further down.
        /// </summary>
        public static IObjectProperty TryCreateSIL2EVLObjectProperty() => s_bag.Value.SIL2EVLObjectPropertyProvider.Create();

        public static IObjectProperty TryCreateSIL2ObjectProperty() => s_bag.Value.SIL2ObjectPropertyProvider.Create();

        /// <summary>
        /// Every extension collection from here to ObjectPropertyProviders comes from a
        /// multiple-instances provider marked Shared and Optional in DependencyBag, and is read
        /// through Value.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners => s_bag.Value.HiddenObjectAdornersProvider.Value;

        public static System.Collections.Generic.IEnumerable<IIecXchangeBodyExporter> BodyExporters => s_bag.Value.BodyExportersProvider.Value;

        public static System.Collections.Generic.IEnumerable<IIecXchangeBodyImporter> BodyImporters => s_bag.Value.BodyImportersProvider.Value;

        public static System.Collections.Generic.IEnumerable<IIecXchangeCustomObjectExporter> CustomObjectExporters => s_bag.Value.CustomObjectExportersProvider.Value;

        public static System.Collections.Generic.IEnumerable<IIecXchangeCustomObjectImporter> CustomObjectImporters => s_bag.Value.CustomObjectImportersProvider.Value;

        public static System.Collections.Generic.IEnumerable<IIecXchangeObjectPropertyReader> ObjectPropertyReaders => s_bag.Value.ObjectPropertyReadersProvider.Value;

        public static System.Collections.Generic.IEnumerable<IIecXchangeObjectPropertyProvider> ObjectPropertyProviders => s_bag.Value.ObjectPropertyProvidersProvider.Value;

        /// <summary>
        /// The compiler version manager, managed library manager and library loader are shared
        /// single instances, read through Value like the services above.
        /// </summary>
        public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

        public static IManagedLibraryManager ManagedLibraryMgr => s_bag.Value.ManagedLibraryMgrProvider.Value;

        public static ILibraryLoader LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

        /// <summary>
        /// From here on, Create-style members call the provider's Create on every call, so repeated
        /// calls are repeated factory requests.
        /// </summary>
        public static ISTImplementationObject CreateSTImplementationObject() => s_bag.Value.STImplementationObjectProvider.Create();

        public static IObjectFactory CreateDeviceObjectFactory() => s_bag.Value.DeviceObjectFactoryProvider.Create();

        public static IDeviceExporterFactory CreateIecXchangeDeviceExporterFactory() => s_bag.Value.IecXchangeDeviceExporterFactoryProvider.Create();

        public static IVersion CreateVersionImpl() => s_bag.Value.VersionImplProvider.Create();

        public static IBuildProperty CreateBuildProperty() => s_bag.Value.BuildPropertyProvider.Create();

        public static IDUTObject CreateDUTObject() => s_bag.Value.DUTObjectProvider.Create();

        public static IPOUObject CreatePOUObject() => s_bag.Value.POUObjectProvider.Create();

        /// <summary>
        /// Uses a separate IPOUObject3 provider, not the one behind CreatePOUObject, even though
        /// both produce POU objects.
        /// </summary>
        public static IPOUObject3 CreatePOUObjectCheckFunction() => s_bag.Value.POUObjectCheckFunctionProvider.Create();

        public static IInterfaceObject CreateInterfaceObject() => s_bag.Value.InterfaceObjectProvider.Create();

        public static IActionObject CreateActionObject() => s_bag.Value.ActionObjectProvider.Create();

        public static IActionObjectDuplicationModeProperty CreateActionObjectDuplicationModeProperty() => s_bag.Value.ActionObjectDuplicationModePropertyProvider.Create();

        public static ITransitionObject CreateTransitionObject() => s_bag.Value.TransitionObjectProvider.Create();

        public static ITransitionObjectDuplicationModeProperty CreateTransitionObjectDuplicationModeProperty() => s_bag.Value.TransitionObjectDuplicationModePropertyProvider.Create();

        public static IInterfaceMethodObject CreateInterfaceMethodObject() => s_bag.Value.InterfaceMethodObjectProvider.Create();

        public static IPOUMethodObject CreatePOUMethodObject() => s_bag.Value.POUMethodObjectProvider.Create();

        public static IPropertyObject CreatePropertyObject() => s_bag.Value.PropertyObjectProvider.Create();

        public static IInterfacePropertyObject CreateInterfacePropertyObject() => s_bag.Value.InterfacePropertyObjectProvider.Create();

        public static IInterfacePropertyAccessorObject CreateInterfacePropertyAccessorObject() => s_bag.Value.InterfacePropertyAccessorObjectProvider.Create();

        public static IPropertyAccessorObject CreatePropertyAccessorObject() => s_bag.Value.PropertyAccessorObjectProvider.Create();

        public static IApplicationObject CreateApplicationObject() => s_bag.Value.ApplicationObjectProvider.Create();

        /// <summary>
        /// Returns IPersistentGVLObject from VarPersistentObjectProvider; the method name and the
        /// returned type use different terms for the same provider.
        /// </summary>
        public static IPersistentGVLObject CreateVarPersistentObject() => s_bag.Value.VarPersistentObjectProvider.Create();

        public static ITaskObject CreateTaskObject() => s_bag.Value.TaskObjectProvider.Create();

        public static ITaskConfigObject CreateTaskConfigObject() => s_bag.Value.TaskConfigObjectProvider.Create();

        public static IProjectInfoObject3 CreateProjectInfoObject() => s_bag.Value.ProjectInfoObjectProvider.Create();

        public static ILibManObject CreateLibManObject() => s_bag.Value.LibManObjectProvider.Create();

        public static IGVLObject CreateGVLObject() => s_bag.Value.GVLObjectProvider.Create();

        public static IDocumentationProperty CreateDocumentationProperty() => s_bag.Value.DocumentationPropertyProvider.Create();

        public static IFolderObject CreateFolderObject() => s_bag.Value.FolderObjectProvider.Create();

        /// <summary>
        /// The device repository is the one shared service among the object factories, so it is
        /// read through Value, not Create.
        /// </summary>
        public static IDeviceRepository DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;

        /// <summary>
        /// Takes only the first catalogue offered by a multiple-instances provider; which catalogue
        /// counts as first is left to that provider.
        /// </summary>
        public static IDeviceCatalogue CreateFirstDeviceCatalogue() => s_bag.Value.DeviceCataloguesProvider.CreateFirst();

        /// <summary>
        /// The export service, import service and reporter are injected in DependencyBag by fixed
        /// component IDs rather than by type alone, and are declared non-optional.
        /// </summary>
        public static IIecXchangeExportService IecXchangeExportService => s_bag.Value.IecXchangeExportServiceProvider.Value;

        public static IIecXchangeImportService IecXchangeImportService => s_bag.Value.IecXchangeImportServiceProvider.Value;

        public static IIecXchangeReporter IecXchangeReporter => s_bag.Value.IecXchangeReporterProvider.Value;
    }
}
