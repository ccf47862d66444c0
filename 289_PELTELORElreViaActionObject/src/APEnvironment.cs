using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.ProjectLocalization;

namespace PELTELOR.ElreVia.ActionObject
{
    /// <summary>
    /// Central access to the services this plugin depends on.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// The bag, and with it dependency injection, is created on the first access to any member
        /// here, not at type load. System.Lazy defaults to thread-safe creation, so injection runs
        /// once even when the first calls come from several threads.
        /// </summary>
        private static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>Access to the global instance of <see cref="IObjectManager"/></summary>
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        
        /// <summary>Access to the global instance of <see cref="IRefactoringService"/></summary>
        public static IRefactoringService RefactoringService { get { return s_bag.Value.RefactoringServiceProvider.Value; } }
        
        /// <summary>Access to the global instance of <see cref="IOptionStorage"/></summary>
        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
        
        /// <summary>Access to the global instance of <see cref="IEngine11"/></summary>
        public static IEngine11 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        
        /// <summary>
        /// Creates a new instance of <see cref="IGenericInterfaceExtensionProvider"/>
        /// </summary>
        /// <returns>New instance</returns>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() { return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create(); }
        
        /// <summary>Access to the only instance of <see cref="IObjectComparer"/></summary>
        public static IObjectComparer GenericEmbeddedObjectComparer { get { return s_bag.Value.GenericEmbeddedObjectComparerProvider.Value; } }
        
        /// <summary>Access to the only instance of <see cref="IGenericEmbeddedObject3WayMerger"/></summary>
        public static IGenericEmbeddedObject3WayMerger GenericEmbeddedObject3WayMerger { get { return s_bag.Value.GenericEmbeddedObject3WayMergerProvider.Value; } }
        
        /// <summary>Access to the global instance of <see cref="ILanguageModelManager24"/></summary>
        public static ILanguageModelManager24 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
        
        /// <summary>Access to the only instance of <see cref="ICompilerVersionManager6"/></summary>
        public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
        
        /// <summary>
        /// Creates a new instance of <see cref="IImplementationObjectFactory"/>
        /// </summary>
        /// <param name="typeGuid">First parameter for creation function</param>
        /// <returns>New instance</returns>
        public static IImplementationObjectFactory CreateImplementationObjectFactory(System.Guid typeGuid) { return s_bag.Value.AnyImplementationObjectFactoryProvider.Create(typeGuid); }
        
        /// <summary>
        /// Creates a list of instances of <see cref="IImplementationObjectFactory"/>
        /// </summary>
        /// <returns>New instance</returns>
        public static IEnumerable<IImplementationObjectFactory> CreateImplementationObjectFactories() { return s_bag.Value.ImplementationObjectFactoriesProvider.Create(); }
        
        /// <summary>Access to the only instance of <see cref="ICrossReferenceService"/></summary>
        public static ICrossReferenceService CrossReferenceService { get { return s_bag.Value.CrossReferenceServiceProvider.Value; } }
        
        /// <summary>Access to the only instance of <see cref="ILocalizationManager"/></summary>
        public static ILocalizationManager LocalizationManagerOrNull { get { return s_bag.Value.LocalizationManagerProvider.Value; } }
        
        /// <summary>Access to the only instance of <see cref="ILanguageModelUtilities"/></summary>
        public static ILanguageModelUtilities LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }
        
    }
    
    /// <summary>
    /// Holds the providers injected by the component model.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Every provider property below is filled during construction, so a bag is usable as soon
        /// as Lazy hands it out.
        /// </summary>
        public DependencyBag()
        {
            // Passing the runtime type lets the component model find the injection attributes on
            // the properties of this class.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }
        
        /// <summary>
        /// There is no post-injection work. The providers are read on demand through APEnvironment.
        /// </summary>
        public void InjectionComplete()
        {
        }
        /// <summary>
        /// APEnvironment reads Value on every access and caches nothing itself, so every caller
        /// gets whatever instance the shared provider holds.
        /// </summary>
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IEngine11> EngineProvider { get; private set; }
        /// <summary>
        /// This is optional and not shared. APEnvironment calls Create, so each call asks the
        /// provider for a new instance.
        /// </summary>
        [InjectSingleInstance(Optional=true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IObjectComparer> GenericEmbeddedObjectComparerProvider { get; private set; }
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IGenericEmbeddedObject3WayMerger> GenericEmbeddedObject3WayMergerProvider { get; private set; }
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager24> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
        /// <summary>
        /// Create takes a type GUID, which selects one implementation factory among those
        /// registered.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IImplementationObjectFactory> AnyImplementationObjectFactoryProvider { get; private set; }
        /// <summary>
        /// This is optional. Create enumerates every registered implementation factory, and the
        /// wizard page builds its language list from them.
        /// </summary>
        [InjectMultipleInstances(Optional=true)]
        public IMultipleInstancesProvider<IImplementationObjectFactory> ImplementationObjectFactoriesProvider { get; private set; }
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ICrossReferenceService> CrossReferenceServiceProvider { get; private set; }
        /// <summary>
        /// This is the only provider that is both shared and optional, which matches the OrNull
        /// suffix on its accessor.
        /// </summary>
        [InjectSingleInstance(Shared=true, Optional=true)]
        public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }
    }
}
