/*
 * Gives the PLCopenXML import and export code one static entry point to the host environment's
 * services and object factories. Every member goes through a single DependencyBag that is built on
 * first use. Properties read the Value of a provider held by the bag. The Create methods call
 * Create on a provider and return its result unchanged. The commands in this namespace use Engine
 * for the primary project, frame and lengthy operations, FrameForm as the owner of their dialogs,
 * MessageService for error boxes, ObjectMgr for undo managers and object names, and MessageStorage
 * for the reporters' message lists.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.DUTObject;

namespace _3S.ElreVia.PLCopenXML
{
    /// <summary>
    /// The lazy bag is the only state here, so no call order is needed: whichever member is touched
    /// first builds the bag.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// System.Lazy with a factory and no mode argument uses ExecutionAndPublication, so the bag
        /// is constructed at most once even under concurrent first access. If the DependencyBag
        /// constructor throws, Lazy caches that exception and rethrows it on every later access of
        /// any member.
        /// </summary>
        static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Both commands use this to show an error, with a key and the caught exception, when
        /// import or export fails.
        /// </summary>
        internal static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        /// <summary>
        /// The commands pass this as the owner window of every file and object dialog they open.
        /// </summary>
        internal static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }

        internal static string ProfileName { get { return s_bag.Value.ProfileInformation.ProfileName; } }
    
        /// <summary>
        /// Factory methods like this one forward straight to the matching provider's Create and add
        /// no checks, so a null or an exception from the provider reaches the caller as it is.
        /// </summary>
        internal static IApplicationObject CreateApplicationObject()
        {
            return s_bag.Value.ApplicationObjectProvider.Create();
        }

        /// <summary>
        /// Read through the provider's Value on each access; nothing is cached in this class.
        /// </summary>
        internal static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }

        internal static IPLCopenDeviceImporterFactory CreatePLCopenDeviceExporterFactoryNew()
        {
            return s_bag.Value.PLCopenDeviceExporterFactoryNewProvider.Create();
        }

        internal static IDeviceExporterFactory CreatePLCopenDeviceExporterFactory()
        {
            return s_bag.Value.PLCopenDeviceExporterFactoryProvider.Create();
        }

        internal static IPersistentGVLObject CreateVarPersistentObject()
        {
            return s_bag.Value.VarPersistentObjectProvider.Create();
        }

        internal static IGVLObject CreateGVLObject()
        {
            return s_bag.Value.GVLObjectProvider.Create();
        }

        internal static IVersion CreateVersionImpl()
        {
            return s_bag.Value.VersionImplProvider.Create();
        }

        /// <summary>
        /// Supplies the undo manager for the primary project during import and the full object
        /// names that the import reporter puts into its messages.
        /// </summary>
        internal static IObjectManager13 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

        internal static ILibManObject CreateLibManObject()
        {
            return s_bag.Value.LibManObjectProvider.Create();
        }

        internal static IDocumentationProperty CreateDocumentationProperty()
        {
            return s_bag.Value.DocumentationPropertyProvider.Create();
        }

        internal static IPOUObject CreatePOUObject()
        {
            return s_bag.Value.POUObjectProvider.Create();
        }

        internal static IPOUObject3 CreatePOUObjectCheckFunction()
        {
            return s_bag.Value.POUObjectCheckFunctionProvider.Create();
        }

        internal static IFolderObject CreateFolderObject()
        {
            return s_bag.Value.FolderObjectProvider.Create();
        }

        internal static ITransitionObject CreateTransitionObject()
        {
            return s_bag.Value.TransitionObjectProvider.Create();
        }

        /// <summary>
        /// Shared message list; each reporter clears its own category when it is constructed and
        /// then appends to it.
        /// </summary>
        internal static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }

        internal static IPropertyObject CreatePropertyObject()
        {
            return s_bag.Value.PropertyObjectProvider.Create();
        }

        internal static IInterfacePropertyObject CreateInterfacePropertyObject()
        {
            return s_bag.Value.InterfacePropertyObjectProvider.Create();
        }

        internal static IInterfacePropertyAccessorObject CreateInterfacePropertyAccessorObject()
        {
            return s_bag.Value.InterfacePropertyAccessorObjectProvider.Create();
        }

        internal static IPropertyAccessorObject CreatePropertyAccessorObject()
        {
            return s_bag.Value.PropertyAccessorObjectProvider.Create();
        }

        internal static ISTImplementationObject CreateSTImplementationObject()
        {
            return s_bag.Value.STImplementationObjectProvider.Create();
        }

        internal static IInterfaceObject CreateInterfaceObject()
        {
            return s_bag.Value.InterfaceObjectProvider.Create();
        }

        internal static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

        internal static ITaskConfigObject CreateTaskConfigObject()
        {
            return s_bag.Value.TaskConfigObjectProvider.Create();
        }

        internal static IActionObject CreateActionObject()
        {
            return s_bag.Value.ActionObjectProvider.Create();
        }

        internal static IInterfaceMethodObject CreateInterfaceMethodObject()
        {
            return s_bag.Value.InterfaceMethodObjectProvider.Create();
        }

        internal static IPOUMethodObject CreatePOUMethodObject()
        {
            return s_bag.Value.POUMethodObjectProvider.Create();
        }

        internal static IDUTObject CreateDUTObject()
        {
            return s_bag.Value.DUTObjectProvider.Create();
        }

        internal static IProjectInfoObject3 CreateProjectInfoObject()
        {
            return s_bag.Value.ProjectInfoObjectProvider.Create();
        }

        /// <summary>
        /// Entry point for the primary project, the frame, the editor manager and
        /// StartLengthyOperation used by the commands.
        /// </summary>
        internal static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }

        internal static ITaskObject CreateTaskObject()
        {
            return s_bag.Value.TaskObjectProvider.Create();
        }

        internal static IBuildProperty CreateBuildProperty()
        {
            return s_bag.Value.BuildPropertyProvider.Create();
        }

        /// <summary>
        /// Calls Create on its provider in the same way as the plain factory methods; nothing in
        /// this class adds null handling.
        /// </summary>
        internal static IObjectProperty TryCreateSIL2ObjectProperty()
        {
            return s_bag.Value.SIL2ObjectPropertyProvider.Create();
        }

        internal static IObjectProperty TryCreateSIL2EVLObjectProperty()
        {
            return s_bag.Value.SIL2EVLObjectPropertyProvider.Create();
        }

        internal static IActionObjectDuplicationModeProperty CreateActionObjectDuplicationModeProperty()
        {
            return s_bag.Value.ActionObjectDuplicationModePropertyProvider.Create();
        }

        internal static ITransitionObjectDuplicationModeProperty CreateTransitionObjectDuplicationModeProperty()
        {
            return s_bag.Value.TransitionObjectDuplicationModePropertyProvider.Create();
        }

        internal static ILanguageModelManager17 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        internal static IDeviceRepository DeviceRepository { get { return s_bag.Value.DeviceRepositoryProvider.Value; } }

        /// <summary>
        /// Unlike the other factories, this one passes the object's type guid to the provider's
        /// TryCreate and returns whatever that call yields for the guid.
        /// </summary>
        internal static ICustomPLCopenXMLObject TryCreateCustomPLCopenXMLObject(Guid typeGuid)
        {
            return s_bag.Value.AnyCustomPLCopenXMLObjectProvider.TryCreate(typeGuid);
        }

        /// <summary>
        /// This and the enumerable properties that follow return the provider's Value collection as
        /// it is, so callers iterate whatever the bag supplies.
        /// </summary>
        internal static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners { get { return s_bag.Value.HiddenObjectAdornersProvider.Value; } }

        internal static IEnumerable<IPLCopenXMLAddDataProviderCommon> AddDataProviders { get { return s_bag.Value.AddDataProvidersProvider.Value; } }

        internal static IEnumerable<IPLCopenXMLAddDataReaderCommon> AddDataReaders { get { return s_bag.Value.AddDataReadersProvider.Value; } }

        internal static IEnumerable<IPLCopenXMLBodyExporter> BodyExporters { get { return s_bag.Value.BodyExportersProvider.Value; } }

        internal static IEnumerable<IPLCopenXMLBodyImporter> BodyImporters { get { return s_bag.Value.BodyImportersProvider.Value; } }

        internal static IEnumerable<IPLCopenXMLObjectPropertyReader> ObjectPropertyReaders { get { return s_bag.Value.ObjectPropertyReadersProvider.Value; } }

        internal static IEnumerable<IPLCopenXMLObjectPropertyProvider> ObjectPropertyProviders { get { return s_bag.Value.ObjectPropertyProvidersProvider.Value; } }
    }
}
