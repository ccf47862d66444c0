/*
 * Gathers the providers and host objects that the component model injects, so that one
 * construction wires all of them. The constructor passes the new instance and its runtime type to
 * ComponentModel.Singleton.InjectDependencies, and the attribute on each auto-property tells the
 * component model what belongs there: a single instance, any one instance, all instances of a
 * kind, the frame form or the active profile. Every setter is private and no code in the class
 * assigns one, so the values come only from that injection, and the class keeps no other state.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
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

namespace _3S.ElreVia.PLCopenXML
{
    /// <summary>
    /// The providers APEnvironment hands out, filled by the component model's injection when the bag is built: shared
    /// ones for the host's services, single-instance ones for the objects the import creates, all plug-ins of a kind
    /// for the extensions.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection is requested from inside the constructor, so no separate setup call is needed
        /// after new.
        /// </summary>
        public DependencyBag()
        {
            // GetType() returns the runtime type, so for a class derived from DependencyBag, that
            // derived type is what InjectDependencies receives along with the instance.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// This IDependencyInjectable member is left empty, so the bag does no checking or derived
        /// setup of its own.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Each InjectSingleInstance with Shared = true is typed ISharedSingleInstanceProvider, and
        /// each one without it is typed ISingleInstanceProvider. Eight properties are shared. Keep
        /// the flag and the type matched when adding a property.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// InjectFrameForm and InjectActiveProfile fill this property and the next with the objects
        /// themselves, not with providers as for the rest.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IApplicationObject> ApplicationObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// The element type is IPLCopenDeviceImporterFactory, while the next property, with a
        /// similar name, holds IDeviceExporterFactory. Go by the types when choosing one.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPLCopenDeviceImporterFactory> PLCopenDeviceExporterFactoryNewProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDeviceExporterFactory> PLCopenDeviceExporterFactoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPersistentGVLObject> VarPersistentObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IGVLObject> GVLObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IVersion> VersionImplProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ILibManObject> LibManObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDocumentationProperty> DocumentationPropertyProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUObject> POUObjectProvider { get; private set; }

        /// <summary>
        /// This second POU provider is typed by IPOUObject3 rather than IPOUObject.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUObject3> POUObjectCheckFunctionProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IFolderObject> FolderObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITransitionObject> TransitionObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPropertyObject> PropertyObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInterfacePropertyObject> InterfacePropertyObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInterfacePropertyAccessorObject> InterfacePropertyAccessorObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPropertyAccessorObject> PropertyAccessorObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInterfaceObject> InterfaceObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskConfigObject> TaskConfigObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IActionObject> ActionObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInterfaceMethodObject> InterfaceMethodObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUMethodObject> POUMethodObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDUTObject> DUTObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IProjectInfoObject3> ProjectInfoObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskObject> TaskObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IBuildProperty> BuildPropertyProvider { get; private set; }

        /// <summary>
        /// This property and the next share the element type IObjectProperty and differ only by
        /// property. They are the only two marked Optional.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IObjectProperty> SIL2ObjectPropertyProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IObjectProperty> SIL2EVLObjectPropertyProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IActionObjectDuplicationModeProperty> ActionObjectDuplicationModePropertyProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITransitionObjectDuplicationModeProperty> TransitionObjectDuplicationModePropertyProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        /// <summary>
        /// The one InjectAnyInstance property, and the only one typed IAnyInstanceProvider.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<ICustomPLCopenXMLObject> AnyCustomPLCopenXMLObjectProvider { get; private set; }

        /// <summary>
        /// This property and the six after it all use InjectMultipleInstances with Shared = true
        /// and are typed ISharedMultipleInstancesProvider.
        /// </summary>
        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IPLCopenXMLAddDataProviderCommon> AddDataProvidersProvider { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IPLCopenXMLAddDataReaderCommon> AddDataReadersProvider { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IPLCopenXMLBodyExporter> BodyExportersProvider { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IPLCopenXMLBodyImporter> BodyImportersProvider { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IPLCopenXMLObjectPropertyReader> ObjectPropertyReadersProvider { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IPLCopenXMLObjectPropertyProvider> ObjectPropertyProvidersProvider { get; private set; }
    }
}
