/*
 * Holds the providers that APEnvironment reaches through a Lazy instance, so the bag is built on
 * the first access to any APEnvironment member. The constructor hands the instance to the
 * component model, which fills each attributed property through its private setter. APEnvironment
 * then reads Value from the shared providers, calls Create on the non-shared ones on every
 * request, and calls TryCreate with a type Guid on the any-instance provider. Only the feature
 * settings provider is marked Optional, and APEnvironment exposes its value under a name saying it
 * may be null.
 */
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TargetSettings.GeneratedCode;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.LibManEditor;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Implements IDependencyInjectable so the component model can fill it, and the constructor
    /// performs that fill, so the properties are populated before APEnvironment's Lazy hands out
    /// the instance.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        // shared single instances
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

        /// <summary>
        /// Shared providers are read through Value on every APEnvironment property access, so this
        /// bag keeps no copy of its own.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        /// <summary>
        /// Providers without Shared are used through Create, so each call such as
        /// CreatePOUsInputAssistantCategory goes through Create rather than a cached Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager15> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Looked up by type Guid through TryCreate, and APEnvironment passes that result on
        /// unchanged, which its own comment says may be null when no provider matches.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IGeneratedCodeInputAssistantItemProvider> AnyGeneratedCodeInputAssistantItemProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IToolTipService2> ToolTipServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectManagerUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryUIServices3> LibraryUiServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader12> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        public DependencyBag()
        {
            // Passes this instance and its own type so that injection targets the attributed
            // properties declared here.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, typeof(DependencyBag));
        }

        /// <summary>
        /// Left empty, so no follow-up work runs once injection finishes.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
