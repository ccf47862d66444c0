using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProjectLocalization;

namespace _3S.ElreVia.MethodObject
{
    /// <summary>
    /// Static access to the shared platform services. Everything goes through one DependencyBag,
    /// which is created on first use.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy defers the injection until the first member is accessed, and its default mode makes
        /// the creation thread-safe, so only one bag is ever built.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Creates a new VarDeclObject.
        /// </summary>
        /// <returns>A new VarDeclObject.</returns>
        public static ITextVarDeclObject CreateVarDeclObject()
        {
            // Each call asks the provider for a new instance. The service properties below instead
            // return shared singletons.
            return s_bag.Value.VarDeclObjectProvider.Create();
        }

        /// <summary>
        /// Gets the featureSettingsManager service.
        /// </summary>
        /// <remarks>Returns null if the <see cref="IFeatureSettingsManager"/> service is not available.</remarks>
        public static IFeatureSettingsManager FeatureSettingsMgrOrNull
        {
            // Backed by an optional injection, so callers must check for null.
            get
            {
                return s_bag.Value.FeatureSettingsMgrProvider.Value;
            }
        }

        /// <summary>
        /// Creates a structured types input assistant category.
        /// </summary>
        /// <returns>CmpStructuredTypesInputAssistantCategory</returns>
        public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
        {
            return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
        }

        public static IInputAssistantService CreateInputAssistantService()
        {
            return s_bag.Value.InputAssistantServiceProvider.Create();
        }

        /// <summary>
        /// Creates a standard types input assistant category.
        /// </summary>
        /// <returns>CmpStandardTypesInputAssistantCategory</returns>
        public static IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory()
        {
            return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// Gets the object manager service.
        /// </summary>
        /// <value>The object manager service.</value>
        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Gets the refactoring service.
        /// </summary>
        /// <value>The refactoring service.</value>
        public static IRefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        /// <summary>
        /// Gets the crossreference service.
        /// </summary>
        /// <value>The crossreference service.</value>
        public static ICrossReferenceService CrossReferenceService
        {
            get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
        }

        /// <summary>
        /// Gets the option storage.
        /// </summary>
        /// <value>The option storage.</value>
        public static IOptionStorage OptionStorage
        {
            get 
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        /// <summary>
        /// Gets the engine.
        /// </summary>
        /// <value>The engine.</value>
        public static IEngine11 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// Creates and returns the generic interface extension provider implementation object or null if it is not available.
        /// </summary>
        /// <returns>IGenericInterfaceExtensionProvider of null.</returns>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            // The provider is optional, so the provider itself may be missing; hence the "Try" in
            // the name.
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }

        /// <summary>
        /// Gets the compare service for objects which are embedded in the embedded objects table.
        /// </summary>
        /// <value>The generic embedded object comparer.</value>
        public static IObjectComparer GenericEmbeddedObjectComparer
        {
            get { return s_bag.Value.GenericEmbeddedObjectComparerProvider.Value; }
        }

        /// <summary>
        /// Gets the merge service for objects which are embedded in the embedded objects table.
        /// </summary>
        /// <value>The generic embedded object 3-way merger.</value>
        public static IGenericEmbeddedObject3WayMerger GenericEmbeddedObject3WayMerger
        {
            get { return s_bag.Value.GenericEmbeddedObject3WayMergerProvider.Value; }
        }

        /// <summary>
        /// Gets the language model mgr.
        /// </summary>
        /// <value>The language model mgr.</value>
        public static ILanguageModelManager22 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        /// <summary>
        /// Every version gate in the method model provider goes through this manager.
        /// </summary>
        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        /// <summary>
        /// Creates an implementation object factory for the given object type.
        /// </summary>
        /// <returns>Created factory.</returns>
        public static IImplementationObjectFactory CreateImplementationObjectFactory(Guid typeGuid)
        {
            // Picks one registered factory for the given type guid.
            return s_bag.Value.AnyImplementationObjectFactoryProvider.Create(typeGuid);
        }

        /// <summary>
        /// Creates all registrated implementation object type factories.
        /// </summary>
        public static IEnumerable<IImplementationObjectFactory> CreateImplementationObjectFactories()
        {
            // The injection is optional, so there may be no registered factories.
            return s_bag.Value.ImplementationObjectFactoriesProvider.Create();
        }

        /// <summary>
        /// Gets the localization manager or null if not available.
        /// </summary>
        /// <value>The localization mgr or null.</value>
        public static ILocalizationManager LocalizationManagerOrNull
        {
            // Optional like the feature settings manager, so this may be null.
            get { return s_bag.Value.LocalizationManagerProvider.Value; }
        }

        /// <summary>
        /// Gets the language model service provider.
        /// </summary>
        /// <value>The language model service provider.</value>
        public static ILMServiceProvider LMServiceProvider
        {
            get { return s_bag.Value.LMServiceProviderProvider.Value; }
        }

        public static ILanguageModelUtilities2 LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }
    }
}
