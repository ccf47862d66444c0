/*
 * Gives the TextList plug-in static access to engine services, editors, diff and merge helpers,
 * and factories, all resolved through one lazily built DependencyBag. Each property returns the
 * Value of a provider held by the bag. Each Create or TryCreate method returns whatever that
 * provider's Create call yields. No member caches, checks or wraps a result itself, so how each
 * object lives and is shared is decided by the bag's providers. The first access to any member
 * builds the bag, and later accesses reuse it.
 */
using System;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.TextList
{
    using PELTELOR.ElreVia.Compiler;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Libraries.Online;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.DUTObject;
    using PELTELOR.ElreVia.EngineWin;
    using PELTELOR.ElreVia.IECTextEditor;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.MessageService;
    using PELTELOR.ElreVia.ObjectManagerUtilities;
    using PELTELOR.ElreVia.ObjectsWin;
    using PELTELOR.ElreVia.OnlineWin;
    using PELTELOR.ElreVia.OptionStorage;
    using PELTELOR.ElreVia.OptionStorageWin;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.Refactoring;
    using PELTELOR.ElreVia.TargetSettings;
    using PELTELOR.ElreVia.UndoManager;
    using PELTELOR.ElreVia.VarDeclObject;


    /// <summary>
    /// Members come in two shapes: properties that read a provider's Value and methods that call a
    /// provider's Create. A new service follows the same pattern: a provider in DependencyBag and a
    /// one-line accessor here.
    /// </summary>
    internal static class APEnvironment
    {
        #region engine properties
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// Calls the provider's Create on every call instead of reading a Value, so two calls are
        /// not guaranteed to return the same undo manager; keep the returned object when one shared
        /// manager is needed.
        /// </summary>
        public static IUndoManager CreateUndoMgr()
        {
            return s_bag.Value.UndoMgrProvider.Create();
        }

        /// <summary>
        /// No null check is made here; whatever the provider's Value holds, null included, goes
        /// straight to the caller.
        /// </summary>
        public static IFeatureSettingsManager FeatureSettingsMgrOrNull
        {
            get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
        }
        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        public static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IArchiveWriter CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }

        public static IArchiveReader CreateBinaryArchiveReader()
        {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static ITextListObjectChangeNotifier TextListObjectChangeNotifier
        {
            get { return s_bag.Value.TextListObjectChangeNotifierProvider.Value; }
        }

        /// <summary>
        /// Dialogs in this plug-in also load their icons through this engine's ResourceManager, as
        /// AddTextListToEnumDialog does.
        /// </summary>
        public static PELTELOR.ElreVia.Core.IEngine8 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static IObjectManagerUtilities CreateObjectMgrUtilities()
        {
            return s_bag.Value.ObjectMgrUtilitiesProvider.Create();
        }

        /// <summary>
        /// Gets the message handler.
        /// </summary>
        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        /// <summary>
        /// creates an object with common IVarDeclObject behavior for the TextList plug-in
        /// </summary>
        public static PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject CreateVarDeclObject()
        {
            return s_bag.Value.VarDeclObjectProvider.Create();
        }

        /// <summary>
        /// creates an object to be able to attach IGenericInterfaceExtension implementations at the TextList plug-in
        /// </summary>
        public static PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            // Despite the Try prefix, nothing is caught and no fallback is substituted here; the
            // result and any failure come straight from the provider's Create.
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }

        /// <summary>
        /// creates an IEC text editor
        /// </summary>
        public static PELTELOR.ElreVia.IECTextEditor.IIECTextEditor CreateIECTextEditor()
        {
            return s_bag.Value.IECTextEditorProvider.Create();
        }

        /// <summary>
        /// The provider's sequence is returned as is, without being copied or filtered here.
        /// </summary>
        public static IEnumerable<PELTELOR.ElreVia.Core.Objects.IGeneratedObjectProtector> GeneratedObjectProtectors
        {
            get { return s_bag.Value.GeneratedObjectProtectorsProvider.Value; }
        }

        public static IRefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        public static ILanguageModelUtilities2 LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        public static PELTELOR.ElreVia.DUTObject.IDUTObject2 CreateDUTObject()
        {
            return s_bag.Value.DUTObjectProvider.Create();
        }

        public static PELTELOR.ElreVia.IECTextEditor.IIECEmbeddedDiffViewer CreateIECEmbeddedDiffViewer()
        {
            return s_bag.Value.IECEmbeddedDiffViewerProvider.Create();
        }

        /// <summary>
        /// Qualified with the _3S root namespace, since no using directive in this file covers it;
        /// the other _3S diff types below are written the same way.
        /// </summary>
        public static _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewerFactory CreateGenericDiffViewFactory()
        {
            return s_bag.Value.GenericDiffViewFactoryProvider.Create();
        }

        public static PELTELOR.ElreVia.ProjectCompare.IMultiEmbeddedDiffViewerHelper MultiEmbeddedDiffViewerHelper
        {
            get { return s_bag.Value.MultiEmbeddedDiffViewerHelperProvider.Value; }
        }

        public static _3S.ElreVia.ProjectCompare.IDiffGenericViewer CreateGenericDiffView()
        {
            return s_bag.Value.GenericDiffViewProvider.Create();
        }

        public static _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable CreateDiffModificationsTable()
        {
            return s_bag.Value.DiffModificationsTableProvider.Create();
        }

        public static PELTELOR.ElreVia.ProjectCompare.IGenericEmbeddedObject3WayMerger GenericEmbeddedObject3WayMerger
        {
            get { return s_bag.Value.GenericEmbeddedObject3WayMergerProvider.Value; }
        }

        public static _3S.ElreVia.ProjectCompare.IDiffGenericComparisonService CreateDiffGenericComparisonService()
        {
            return s_bag.Value.DiffGenericComparisonServiceProvider.Create();
        }

        public static IFileContentService CreateFileContentService()
        {
            return s_bag.Value.FileContentServiceProvider.Create();
        }

        public static IOnlineManager2 OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static ILibraryLoader6 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static ILMServiceProvider LMServiceProvider
        {
            get { return s_bag.Value.LMServiceProviderProvider.Value; }
        }
        /// <summary>
        /// Unlike GeneratedObjectProtectors, this sequence comes from Create on each call rather
        /// than from a shared Value.
        /// </summary>
        public static IEnumerable<ITextListFileDownloadProvider> CreateTextListFileDownloadProviders()
        {
            return s_bag.Value.TextListFileDownloadProvidersProvider.Create();
        }

        public static PELTELOR.ElreVia.ProjectCompare.IObjectComparer GenericEmbeddedObjectComparer
        {
            get { return s_bag.Value.GenericEmbeddedObjectComparerProvider.Value; }
        }

        #endregion

        #region Dependency Bag

        /// <summary>
        /// System.Lazy with a factory delegate uses its thread-safe default mode, so concurrent
        /// first accesses build a single DependencyBag. If the DependencyBag constructor throws,
        /// Lazy caches that exception and rethrows it on every later access, so every member of
        /// this class keeps failing from then on.
        /// </summary>
        private static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>( ( ) => new DependencyBag( ) );

        #endregion
    }


}
