/*
 * Gives the property object code one static point of access to the engine, object manager,
 * language model, input assistant and other services. Every member reads from a single
 * DependencyBag held in a Lazy field. That bag is built, and its providers injected through the
 * component model, on the first access to any member, and is then reused. Shared services are read
 * through a provider's Value, while the Create methods ask a non-shared provider on every call. No
 * set-up call is needed first, and members can be used in any order.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Workspaces;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Help;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Views;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.PropertyObject
{
    /// <summary>APEnvironment is the container for some of the most commonly needed interfaces like Engine, MessageManager etc.</summary>	
    internal static class APEnvironment
    {
        
        public static IMessageServiceWithKeys MessageService
        { 
            // Like the other properties here, this reads the shared provider's Value on every call
            // instead of keeping it, so only the bag itself is cached.
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }
    
    
        
        
        /// <summary>
        /// Each Create method asks a non-shared provider on every call; whether a call yields a new
        /// object is left to that provider.
        /// </summary>
        public static ITextVarDeclObject CreateVarDeclObject()
        {
            return s_bag.Value.VarDeclObjectProvider.Create();
        }
        
        
    
        /// <summary>
        /// Backed by a provider injected with Optional = true, as are the localization manager,
        /// generic interface extension and factory-list providers.
        /// </summary>
        public static IFeatureSettingsManager FeatureSettingsMgrOrNull 
        { 
            get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
        }
        
        
        
        public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
        {
            return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
        }
        
        public static IInputAssistantService CreateInputAssistantService()
        {
            return s_bag.Value.InputAssistantServiceProvider.Create();
        }
        
        public static IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory()
        {
            return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
        }
        
        
        public static IObjectManager ObjectMgr 
        { 
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }
        
        
    
        
        public static IRefactoringService RefactoringService { 
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
         }

        
        public static ICrossReferenceService CrossReferenceService 
        { 
            get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
        }
        
        
    
        public static IOptionStorage OptionStorage
        { 
            get { return s_bag.Value.OptionStorageProvider.Value; }        
        }
        
        
        
        public static IEngine11 Engine 
        {
            get { return s_bag.Value.EngineProvider.Value; }        
        }

      
        /// <summary>
        /// Uses the only single-instance provider that is optional but not shared, so it is reached
        /// through Create like the input assistant entries.
        /// </summary>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }
    

        
        
        
        public static IObjectComparer GenericEmbeddedObjectComparer
        {
            get { return s_bag.Value.GenericEmbeddedObjectComparerProvider.Value; }
        }

        public static ILanguageModelManager22 LanguageModelMgr 
        { 
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr
        { 
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; } 
        }


        /// <summary>
        /// Hands typeGuid to the any-instance provider, so the factory returned depends on that
        /// guid; the next method instead gets the whole set from the multiple-instances provider.
        /// </summary>
        public static IImplementationObjectFactory CreateImplementationObjectFactory(Guid typeGuid)
        {
            return s_bag.Value.AnyImplementationObjectFactoryProvider.Create(typeGuid);
        }

        public static IEnumerable<IImplementationObjectFactory> CreateImplementationObjectFactories()
        {
            return s_bag.Value.ImplementationObjectFactoriesProvider.Create();
        }

        public static ILocalizationManager LocalizationManagerOrNull
        {
            get { return s_bag.Value.LocalizationManagerProvider.Value; }
        }

        public static ILMServiceProvider LMServiceProvider
        {
            get { return s_bag.Value.LMServiceProviderProvider.Value; }
        }

        /// <summary>
        /// With a factory delegate and no mode argument, Lazy&lt;T&gt; publishes thread-safely, so
        /// concurrent first accesses still build one bag and run injection once. If the constructor
        /// throws, Lazy caches the exception and every later member access rethrows it.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());


    }


    /// <summary>
    /// Holds one provider per service. The attribute on each property tells the component model
    /// what to inject, and the private setters leave assignment to that injection.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            
            // Injection runs inside the constructor, so by the time APEnvironment's Lazy hands out
            // the bag its providers are already set; GetType() names the type whose attributed
            // properties are filled.
            var componentModelFactory = ComponentModel.Singleton;
            componentModelFactory.InjectDependencies(this, GetType());
            
        }
        
        /// <summary>
        /// Takes no action after injection; the providers are used exactly as injected.
        /// </summary>
        public void InjectionComplete()
        {
        }



        /// <summary>
        /// Without Shared the property is an ISingleInstanceProvider used through Create; with
        /// Shared = true it is an ISharedSingleInstanceProvider used through Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITextVarDeclObject> VarDeclObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }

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

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectComparer> GenericEmbeddedObjectComparerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Any-instance injection backs the guid-based factory lookup, while the optional
        /// multiple-instances provider below backs the list of all factories.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IImplementationObjectFactory> AnyImplementationObjectFactoryProvider { get; private set; }

        [InjectMultipleInstances(Optional=true)]
        public IMultipleInstancesProvider<IImplementationObjectFactory> ImplementationObjectFactoriesProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }
    }


}
