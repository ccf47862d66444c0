using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin
{
    /// <summary>
    /// Information about the environment.
    /// </summary>
    public static class APEnvironment
    {
        /// <summary>
        /// Provides information about the underlying component implementations of the depedent interfaces of this feature.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Object manager.
        /// </summary>
        public static IObjectManager13 ObjectMgr
            => s_bag.Value.ObjectMgrProvider.Value;

        /// <summary>
        /// Online manager.
        /// </summary>
        public static IOnlineManager OnlineMgr
            => s_bag.Value.OnlineMgrProvider.Value;

        /// <summary>
        /// Lanrovel utilities.
        /// </summary>
        public static ILanrovelUtilities LanrovelUtilities
            => s_bag.Value.LanrovelUtilities.Value;

        /// <summary>
        /// Object manager utilities.
        /// </summary>
        public static IObjectManagerUtilities ObjectManagerUtilities
            => s_bag.Value.ObjectManagerUtilities.Value;

        /// <summary>
        /// Creates a new <see cref="IArchiveWriter"/>.
        /// </summary>
        /// <returns>A new <see cref="IArchiveWriter"/>.</returns>
        public static IArchiveWriter CreateNewBinaryArchiveWriter() =>
            s_bag.Value.NewBinaryArchiveWriterProvider.Create();

        /// <summary>
        /// Creates a new <see cref="IArchiveReader"/>.
        /// </summary>
        /// <returns>A new <see cref="IArchiveReader"/>.</returns>
        public static IArchiveReader CreateNewBinaryArchiveReader() =>
            s_bag.Value.NewBinaryArchiveReaderProvider.Create();

        /// <summary>
        /// Engine instance.
        /// </summary>
        public static IEngine5 Engine
            => s_bag.Value.EngineProvider.Value;

        /// <summary>
        /// Language model manager.
        /// </summary>
        public static ILanguageModelManager22 LanguageModelMgr
            => s_bag.Value.LanguageModelMgrProvider.Value;

        /// <summary>
        /// Creates an new <see cref="IInputAssistantService"/> instance.
        /// </summary>
        /// <returns>A new <see cref="IInputAssistantService"/> instance.</returns>
        public static IInputAssistantService CreateInputAssistantService() =>
            s_bag.Value.InputAssistantServiceProvider.Create();

        /// <summary>
        /// Creates an new <see cref="IVariablesInputAssistantCategory"/> instance.
        /// </summary>
        /// <returns>A new <see cref="IVariablesInputAssistantCategory"/> instance.</returns>
        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory() =>
            s_bag.Value.VariablesInputAssistantCategoryProvider.Create();

        /// <summary>
        /// Creates an new <see cref="IStructuredTypesInputAssistantCategory"/> instance.
        /// </summary>
        /// <returns>A new <see cref="IStructuredTypesInputAssistantCategory"/> instance.</returns>
        public static IStructuredTypesInputAssistantCategory CreateStructureTypeInputAssistantCategory() =>
            s_bag.Value.StructuredTypeInputAssistantCategoryProvider.Create();

        /// <summary>
        /// Language model utilities.
        /// </summary>
        public static ILanguageModelUtilities2 LanguageModelUtilities
            => s_bag.Value.LanguageModelUtilitiesProvider.Value;

        /// <summary>
        /// Creates a new <see cref="ISingleLineIECTextEditor8"/> instance.
        /// </summary>
        /// <returns>A new <see cref="ISingleLineIECTextEditor8"/> instance.</returns>
        public static ISingleLineIECTextEditor8 CreateSingleLineIecTextEditor() =>
            s_bag.Value.SingleLineIECTextEditorProvider.Create();

        /// <summary>
        /// Creates the intelli sense builder.
        /// </summary>
        /// <returns>Intelli sense builder.</returns>
        public static IIntelliSenseBuilder CreateIntelliSenseBuilder() =>
            s_bag.Value.IntelliSenseBuilderProvider.Create();

        /// <summary>
        /// Feature settings manager.
        /// </summary>
        public static IFeatureSettingsManager FeatureSettingsMgrOrNull
            => s_bag.Value.FeatureSettingsMgrProvider.Value;

        /// <summary>
        /// Create a <see cref="IGeneratedCodeInputAssistantItemProvider"/> instance or <c>null</c>.
        /// </summary>
        /// <param name="typeGuid">The type guid of the <see cref="IGeneratedCodeInputAssistantItemProvider"/> instance.</param>
        /// <returns>The <see cref="IGeneratedCodeInputAssistantItemProvider"/> instance or <c>null</c>.</returns>
        public static IGeneratedCodeInputAssistantItemProvider TryCreateGeneratedCodeInputAssistantItemProvider(Guid typeGuid)
            => s_bag.Value.AnyGeneratedCodeInputAssistantItemProviderProvider.TryCreate(typeGuid);

        /// <summary>
        /// Managed library manager.
        /// </summary>
        public static IManagedLibraryManager ManagedLibraryMgr
            => s_bag.Value.ManagedLibraryMgrProvider.Value;

        /// <summary>
        /// Language model service provider.
        /// </summary>
        public static ILMServiceProvider LMServiceProvider
            => s_bag.Value.LMServiceProviderProvider.Value;

        /// <summary>
        /// Compiler version manager.
		/// </summary>
        public static ICompilerVersionManager6 CompilerVersionMgr
            => s_bag.Value.CompilerVersionMgrProvider.Value;

        /// <summary>
        /// Target settings manager.
        /// </summary>
        public static ITargetSettingsManager TargetSettingsMgr
            => s_bag.Value.TargetSettingsMgrProvider.Value;

        /// <summary>
        /// The current option storage.
        /// </summary>
        public static IOptionStorage OptionStorage
            => s_bag.Value.OptionStorageProvider.Value;

    	/// <summary>
        /// Creates a new <see cref="IToolTipService2"/> instance.
        /// </summary>
        /// <returns>A new <see cref="IToolTipService2"/> instance.</returns>
        public static IToolTipService2 CreateToolTipService() => s_bag.Value.ToolTipServiceProvider.Create();
    }
}
