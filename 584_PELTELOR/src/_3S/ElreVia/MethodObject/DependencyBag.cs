/*
 * Holds one provider for each service or factory that APEnvironment hands out; APEnvironment
 * creates a single instance lazily and every static member reads one provider property from it.
 * Each property carries an injection attribute that says how it should be filled: one instance, a
 * shared instance, any instance chosen at call time, or all instances. Optional marks services
 * that may be missing, which the callers expose as possibly null. Nothing here creates services
 * itself; it only keeps the providers it was given.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProjectLocalization;

namespace _3S.ElreVia.MethodObject
{
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// The whole bag is filled inside its own constructor, so a caller of new DependencyBag()
        /// gets back an instance whose provider properties are already set.
        /// </summary>
        public DependencyBag()
        {
            // Passes both the instance and its runtime type, so injection works from the
            // attributed properties of the actual class.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Non-shared providers back the Create methods of APEnvironment, which hand out a new
        /// object on each call, rather than the service properties that read Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITextVarDeclObject> VarDeclObjectProvider { get; private set; }

        /// <summary>
        /// Gets the featureSettingsManager service provider.
        /// </summary>
        /// <remarks>Returns null if the <see cref="IFeatureSettingsManager"/> service is not available.</remarks>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }

        /// <summary>
        /// Shared providers are read through Value; APEnvironment gives these services no null
        /// check, unlike the ones marked Optional.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }
        
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICrossReferenceService> CrossReferenceServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine11> EngineProvider { get; private set; }

        /// <summary>
        /// Optional, so Create may give no object; APEnvironment names its wrapper TryCreate and
        /// documents a possible null result.
        /// </summary>
        [InjectSingleInstance(Optional=true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectComparer> GenericEmbeddedObjectComparerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IGenericEmbeddedObject3WayMerger> GenericEmbeddedObject3WayMergerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }
        
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// An any-instance provider picks an implementation at call time;
        /// CreateImplementationObjectFactory passes it the object type Guid.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IImplementationObjectFactory> AnyImplementationObjectFactoryProvider { get; private set; }
        /// <summary>
        /// Returns every registered factory as an enumeration; marked Optional, so there may be
        /// none at all.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
       
        public IMultipleInstancesProvider<IImplementationObjectFactory> ImplementationObjectFactoriesProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

        /// <summary>
        /// Has no body, so nothing runs once the properties are set.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
