/*
 * Gives the unit conversion code static access to shared platform services. The first read of any
 * APEnvironment member creates one DependencyBag through the Lazy. The bag's constructor has the
 * component model fill its provider properties. Each APEnvironment property then returns the Value
 * of the matching provider, and CreateUnitConversionPosition asks its provider to Create a
 * position object. Callers need no call order, but every read depends on the component model being
 * able to supply the injected providers.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LibManObject;
using System;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace _3S.ElreVia.UnitConversionObject
{
    static class APEnvironment
    {
        /// <summary>
        /// Lazy with its default thread safety mode runs the factory at most once, even under
        /// concurrent first access, so all callers share one bag and injection happens once. If the
        /// factory throws, that exception is cached and rethrown on every later access.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>  new DependencyBag());

        public static PELTELOR.ElreVia.Core.Objects.IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }
        public static PELTELOR.ElreVia.Core.IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }
        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }
        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }
        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }
        public static IRefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }
        /// <summary>
        /// Unlike the properties, this calls Create on a provider injected without Shared instead
        /// of reading a Value.
        /// </summary>
        public static IUnitConversionSourcePosition2 CreateUnitConversionPosition()
        {
            return s_bag.Value.UnitConversionPositionProvider.Create();
        }

        #region internal
        public static ILibraryLoader6 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }
        public static IVisualizationProfileManager6 VisualProfileMgr
        {
            get { return s_bag.Value.VisualProfileMgrProvider.Value; }

        }
        #endregion
    }
    /// <summary>
    /// Holds the providers that the component model fills through the InjectSingleInstance
    /// attributes; the private setters keep outside code from replacing them.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passes GetType() so the injector inspects the attributes declared on this object's
            // runtime type.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        /// <summary>
        /// Callback required by IDependencyInjectable; no extra setup is done once injection
        /// finishes.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #region Single instance dependencies
        /// <summary>
        /// Shared = true requests shared providers, each exposing its service through Value, which
        /// APEnvironment reads on every property access.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider
        {
            get;
            private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider
        {
            get;
            private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider
        {
            get;
            private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider
        {
            get;
            private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider
        {
            get;
            private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider
        {
            get;
            private set;
        }
        /// <summary>
        /// Injected without Shared, giving an ISingleInstanceProvider whose Create is called
        /// instead of reading a Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IUnitConversionSourcePosition2> UnitConversionPositionProvider
        {
            get;
            private set;
        }

        #region internal
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider
        {
            get;
            private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IVisualizationProfileManager6> VisualProfileMgrProvider
        {
            get;
            private set;
        }
        #endregion
        #endregion
    }
}
