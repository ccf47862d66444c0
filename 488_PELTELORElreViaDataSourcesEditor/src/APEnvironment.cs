/*
 * Gives the editor one static access point to host services and object factories. Every member
 * reads from a single DependencyBag that a Lazy builds the first time any member is touched, and
 * all later calls reuse that same bag. Properties return a provider's Value, and the Create and
 * TryCreate methods forward to a provider's Create call. Whether those calls hand back fresh or
 * shared objects is decided by the providers, not here. The item and utility classes in this
 * namespace use it for the object manager, the language model and the IntelliSense builder.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Each property below re-reads s_bag.Value. Only the first access anywhere pays for
        /// constructing the bag.
        /// </summary>
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IOnlineManager2 OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static IFeatureSettingsManager FeatureSettingsMgrOrNull
        {
            get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
        }

        /// <summary>
        /// Used by the completion code to read the data source object, whose LastBrowseResult
        /// supplies remote variables and types.
        /// </summary>
        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// The archive writer and reader are obtained separately from two distinct providers, so
        /// callers needing both must call both methods.
        /// </summary>
        public static IArchiveWriter CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }

        public static IArchiveReader CreateBinaryArchiveReader()
        {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }

        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static IEngine5 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// The diff viewer and modifications table types come from a namespace outside this
        /// project's own namespaces, so they are written fully qualified.
        /// </summary>
        public static _3S.ElreVia.ProjectCompare.IDiffGenericViewer CreateGenericDiffView()
        {
            return s_bag.Value.GenericDiffViewProvider.Create();
        }

        public static _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable CreateDiffModificationsTable()
        {
            return s_bag.Value.DiffModificationsTableProvider.Create();
        }

        public static IUndoManager CreateUndoMgr()
        {
            return s_bag.Value.UndoMgrProvider.Create();
        }

        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }

        /// <summary>
        /// Completion code asks this manager for a precompile context and then for the subelements
        /// of a variable or type path.
        /// </summary>
        public static ILanguageModelManager17 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static IMessageCategory CompilerMessageCategory
        {
            get { return s_bag.Value.CompilerMessageCategoryProvider.Value; }
        }

        /// <summary>
        /// Returns whatever sequence the provider yields. Callers should enumerate it rather than
        /// assume it is a list or non-empty.
        /// </summary>
        public static IEnumerable<IProviderFactory> CreateProviderFactories()
        {
            return s_bag.Value.ProviderFactoriesProvider.Create();
        }

        public static IProviderCredentialsUserPassword CreateProviderCredentialsUserPassword()
        {
            return s_bag.Value.ProviderCredentialsUserPasswordProvider.Create();
        }

        public static IDataSourcesObject CreateDataSourcesObject()
        {
            return s_bag.Value.DataSourcesObjectProvider.Create();
        }

        public static IDataSourceObject CreateDataSourceObject()
        {
            return s_bag.Value.DataSourceObjectProvider.Create();
        }

        public static ISingleLineIECTextEditor CreateSingleLineIECTextEditor()
        {
            return s_bag.Value.SingleLineIECTextEditorProvider.Create();
        }

        public static IInputAssistantService CreateInputAssistantService()
        {
            return s_bag.Value.InputAssistantServiceProvider.Create();
        }

        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
        }

        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
        {
            return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
        }

        public static IInstanceCallsInputAssistantCategory CreateInstanceCallsInputAssistantCategory()
        {
            return s_bag.Value.InstanceCallsInputAssistantCategoryProvider.Create();
        }

        public static ISTImplementationKeywordsInputAssistantCategory CreateSTImplementationKeywordsInputAssistantCategory()
        {
            return s_bag.Value.STImplementationKeywordsInputAssistantCategoryProvider.Create();
        }

        public static IConversionOperatorsInputAssistantCategory CreateConversionOperatorsInputAssistantCategory()
        {
            return s_bag.Value.ConversionOperatorsInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// The utilities class creates a builder from here, assigns the expression categories to
        /// it, and asks it for items with an empty prefix.
        /// </summary>
        public static IIntelliSenseBuilder CreateIntelliSenseBuilder()
        {
            return s_bag.Value.IntelliSenseBuilderProvider.Create();
        }

        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
        }

        public static ILibraryLoader8 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static IDUTObject CreateDUTObject()
        {
            return s_bag.Value.DUTObjectProvider.Create();
        }

        public static IGVLObject CreateGVLObject()
        {
            return s_bag.Value.GVLObjectProvider.Create();
        }

        public static IDpiAdapter DpiAdapter
        {
            get { return s_bag.Value.DpiAdapterProvider.Value; }
        }

        public static IDataSourcesUtilities CreateDataSourcesUtilities()
        {
            return s_bag.Value.DataSourcesUtilitiesProvider.Create();
        }

        public static IDataSourceController DataSourceController
        {
            get { return s_bag.Value.DataSourceControllerProvider.Value; }
        }

        public static IUpdateByDefaultHelperService CreateUpdateByDefaultHelperService()
        {
            return s_bag.Value.UpdateByDefaultHelperServiceProvider.Create();
        }

        /// <summary>
        /// The lambda runs once. With the default Lazy mode, a concurrent first access waits for
        /// that single construction. If the constructor throws, the Lazy caches the exception and
        /// every later access rethrows it.
        /// </summary>
        private static Lazy<DependencyBag> s_bag =
            new Lazy<DependencyBag>(() => { return new DependencyBag(); });

    }
}
