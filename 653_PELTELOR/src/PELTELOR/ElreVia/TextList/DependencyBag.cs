/*
 * Gathers typed provider properties in one object for the services and components the text list
 * code draws on, from messages, undo and target settings to object management, online, library
 * loading and diff or merge viewers. Creating the object is the only step needed: the constructor
 * hands the new instance to ComponentModel.Singleton.InjectDependencies. The property setters are
 * private, and nothing else in the class assigns them. Each property carries an injection
 * attribute whose flags describe how it is to be supplied.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Implements IDependencyInjectable, so it has the InjectionComplete member alongside the
    /// attributed properties; the class is not sealed.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {

        public DependencyBag()
        {
            // Passes this.GetType() rather than typeof(DependencyBag), so a derived instance is
            // handed over with its own runtime type; until this call returns, every property still
            // holds null.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Left empty, so this class does no checking or setup of its own once injection is done.
        /// </summary>
        public void InjectionComplete() { }

        /// <summary>
        /// Throughout the list, an attribute with Shared = true goes with a shared provider
        /// interface, and one without it goes with the plain single- or multiple-instance
        /// interface; keep the flag and the property type matching when adding an entry.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }

        /// <summary>
        /// One of four entries marked Optional, the others being the generic interface extension,
        /// generated object protector and file download providers; every other entry leaves the
        /// flag unset.
        /// </summary>
        [InjectSingleInstanceAttribute(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared=true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ITextListObjectChangeNotifier> TextListObjectChangeNotifierProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<ITextVarDeclObject> VarDeclObjectProvider { get; private set; }

        [InjectSingleInstanceAttribute(Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<IIECTextEditor> IECTextEditorProvider { get; private set; }

        /// <summary>
        /// One of two entries using InjectMultipleInstancesAttribute with a multiple-instances
        /// provider, the file download providers being the other; both are also Optional.
        /// </summary>
        [InjectMultipleInstancesAttribute(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IGeneratedObjectProtector> GeneratedObjectProtectorsProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<IDUTObject2> DUTObjectProvider { get; private set; }

        /// <summary>
        /// The diff and merge entries from here through the comparison service mix the two forms:
        /// the multi-viewer helper and the three-way merger are shared, and the rest are not.
        /// </summary>
        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<IIECEmbeddedDiffViewer> IECEmbeddedDiffViewerProvider { get; private set; }

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<IEmbeddedDiffViewerFactory> GenericDiffViewFactoryProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IMultiEmbeddedDiffViewerHelper> MultiEmbeddedDiffViewerHelperProvider { get; private set; }

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider { get; private set; }

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IGenericEmbeddedObject3WayMerger> GenericEmbeddedObject3WayMergerProvider { get; private set; }

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<IDiffGenericComparisonService> DiffGenericComparisonServiceProvider { get; private set; }

        [InjectSingleInstanceAttribute]
        public ISingleInstanceProvider<IFileContentService> FileContentServiceProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager2> OnlineMgrProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        [InjectMultipleInstancesAttribute(Optional = true)]
        public IMultipleInstancesProvider<ITextListFileDownloadProvider> TextListFileDownloadProvidersProvider { get; private set; }

        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectComparer> GenericEmbeddedObjectComparerProvider { get; private set; }
    }
}
