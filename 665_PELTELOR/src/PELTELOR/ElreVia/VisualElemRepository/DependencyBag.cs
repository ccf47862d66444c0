/*
 * Collects into one object the engine, object manager, language model, library, device, archive,
 * text list and security services that the visual element repository code uses. It does not create
 * these services: each property carries an injection attribute, and the constructor asks the
 * component model to fill them. The property setters are private, so other code can read these
 * values but cannot replace them. Most properties hold providers rather than the services
 * themselves: shared single-instance providers, plain single-instance providers and any-instance
 * providers. A few hold values directly: the frame form proxy, the active profile and one
 * type-information entry.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.RepositoryElementsResolver;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal partial class DependencyBag : IDependencyInjectable
    {

        /// <summary>
        /// Injection runs inside the constructor, so the properties are filled by the time new
        /// DependencyBag() returns. Passing GetType() rather than a fixed type hands the injector
        /// the runtime type of the instance, whose properties carry the attributes it reads.
        /// InjectionComplete is empty, so no extra setup runs after the properties are set.
        /// </summary>
        public DependencyBag()
        {
            // fill IDependencyInjectable properties of this object
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        //
        // IDependencyInjectable
        //
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Shared = true, with ISharedSingleInstanceProvider as the property type, marks the shared
        /// services; most of the manager-style services below use this form.
        /// </summary>
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager9> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// No Shared flag here, and the type is the plain ISingleInstanceProvider. Shared = true
        /// with IStandardCommand appears again further down for the text list import command, which
        /// is a separate property.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IStandardCommand> LibraryRepositoryCommandProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader8> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IVersionCompatibilityManager2> VersionCompatibilityMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IFontDescription2> FontDescriptionProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IVisualSourcePosition2> VisualSourcePositionProvider { get; private set; }

        /// <summary>
        /// Optional = true, unlike most entries. The other optional ones are the generic interface
        /// extension provider, the conversion service type information and provider, the compiler
        /// message category, and the import text list command. Code reading any of these should not
        /// assume the injector supplied something.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IArrayInfoUpdater> ArrayInfoUpdaterProvider { get; private set; }

        /// <summary>
        /// This converter and the one below share the IElementConverter type, so the interface
        /// alone does not tell them apart. The property name marks the direction, runtime trace to
        /// trace versus trace to runtime trace, so use the property that matches the direction
        /// needed.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IElementConverter> ElementConverterRuntimeTraceToTraceProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IElementConverter> ElementConverterTraceToRuntimeTraceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        /// <summary>
        /// One of five IArchiveReader properties; the others are the new encrypted, encrypted, new
        /// binary and XML readers. Each is a separate provider, and the property chosen decides
        /// which archive format is read.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

        /// <summary>
        /// Binary counterpart of XmlArchiveWriterProvider; these two are the only archive writers
        /// injected here.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryResolver> LibraryResolverProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> LibManObjectFactoryProvider { get; private set; }

        /// <summary>
        /// Typed on object, so this any-instance provider is not narrowed to one interface, unlike
        /// AnyPlaceholderResolutionProvider.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<object> AnyProvider { get; private set; }

        /// <summary>
        /// Holds the injected active profile information itself rather than a provider for it.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        /// <summary>
        /// Injects type information rather than an instance. It sits beside
        /// ConversionServiceProvider, and both are optional, so either may be present without the
        /// other.
        /// </summary>
        [InjectSingleTypeInformation(Optional = true)]
        public ISpecificTypeInformation ConversionServiceTypeInformation { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IConversionService> ConversionServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> NewEncryptedBinaryArchiveReaderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> EncryptedBinaryArchiveReaderProvider { get; private set; }

        /// <summary>
        /// The single provider is typed on ILibraryPlaceholderResolution3, while the any-instance
        /// provider below uses the base ILibraryPlaceholderResolution interface.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ILibraryPlaceholderResolution3> PlaceholderResolutionProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<ILibraryPlaceholderResolution> AnyPlaceholderResolutionProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }

        /// <summary>
        /// The only property marked both Shared and Optional besides the import text list command.
        /// The fully qualified type name selects IMessageCategory from the Core.Messages namespace.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional=true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageCategory> CompilerMessageCategoryProvider { get; private set; }

        /// <summary>
        /// Second IObjectFactory provider after LibManObjectFactoryProvider; the two are told apart
        /// by property name only.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUObject> POUObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }

        /// <summary>
        /// Shared provider for the DPI adapter; the remaining providers in this group cover program
        /// organisation unit (POU), structured text (ST) implementation and application objects.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }


        [InjectSingleInstance]
        public ISingleInstanceProvider<IApplicationObject> ApplicationObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITextListEnumerationInfo2> TextListEnumerationInfoProvider { get; private set; }

        // allocated only once during runtime
        [InjectSingleInstance(Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<IStandardCommand> ImportTextListCommandProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITextListObject> TextListObjectProvider { get; private set; }

        /// <summary>
        /// XML reader and writer pair, the text-format counterpart to the binary reader and writer
        /// above.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> XmlArchiveReaderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter> XmlArchiveWriterProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IHierarchicalProperties> HierarchicalPropertiesObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IImagePoolObject3> ImagePoolObjectProvider { get; private set; }

        /// <summary>
        /// Shared providers from here to the end cover element version updating, the device
        /// repository, the security manager and the X509 UI service.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IElementVersionUpdaterService> ElementVersionUpdaterServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager6> SecurityMgrProvider { get; private set; }

        /// <summary>
        /// The property name keeps the interface's 4 suffix, which the other providers drop.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IX509UIService4> X509UIService4Provider { get; private set; }
    }
}
