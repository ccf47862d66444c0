using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.LanguageModelUtilities;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin
{
    /// <summary>
    /// Knows about dependencies.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Instances are built only through the lazy bag in APEnvironment, so injection runs on the
        /// first access to any service, not when the plugin loads. Because that Lazy uses its
        /// default thread-safe mode, concurrent first calls still produce a single bag and a single
        /// injection pass.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Completes the dependency injection.
        /// </summary>
        public void InjectionComplete()
        {
            // do nothing
        }

        /// <summary>
        /// Provides the engine.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        /// <summary>
        /// Provides the object manager.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Provides a new binary archive writer instance.
        /// </summary>
        [InjectSpecificInstance("{0ac4fa61-b0f0-45ad-ac61-149faa314427}")]
        public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }

        /// <summary>
        /// Provides a new binary archive reader instance.
        /// </summary>
        [InjectSpecificInstance("{786c81e3-e4af-43b8-a8e3-c458229c1e85}")]
        public ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }

        /// <summary>
        /// Provides the online manager.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// Provides the lanrovel utilities.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

        /// <summary>
        /// Provides the object manager utilities.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilities { get; private set; }

        /// <summary>
        /// Provides the language model manager.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Provides an input assistant service instance.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        /// <summary>
        /// Provides an input assistant service instance.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

        /// <summary>
        /// Provides an input assistant service instance.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypeInputAssistantCategoryProvider { get; private set; }

        /// <summary>
        /// Provides the LanguageModelUtilities Instance.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

        /// <summary>
        /// Provides the SingleLineIECTextEditor Instance.
        /// This component is singleton in the language model context, which means there is only one instance created for a language model context at runtime.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ISingleLineIECTextEditor8> SingleLineIECTextEditorProvider { get; private set; }

        /// <summary>
        /// Provides the intelli sense builder Instance.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }

        /// <summary>
        /// Provides a feature settings manager instance.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

        /// <summary>
        /// Provides an <see cref="IGeneratedCodeInputAssistantItemProvider"/>.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IGeneratedCodeInputAssistantItemProvider> AnyGeneratedCodeInputAssistantItemProviderProvider { get; private set; }

        /// <summary>
        /// Provides the target settings manager.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        /// <summary>
        /// Language model service provider.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        /// <summary>
        /// Provides the managed library manager.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }
        /// <summary>
        /// Compiler version manager.
         /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// Provides the option storage.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// Provides an <see cref="IToolTipService2"/> instance.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IToolTipService2> ToolTipServiceProvider { get; private set; }
    }
}
