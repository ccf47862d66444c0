using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{    
    /// <summary>
    /// Internal environment of this assembly.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Gets the online manager.
        /// </summary>
        /// <value>The online manager.</value>
        public static IOnlineManager OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
        /// <summary>
        /// Gets the object manager.
        /// </summary>
        /// <value>The object manager.</value>
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        /// <summary>
        /// Gets the language model manager.
        /// </summary>
        /// <value>The language model manager.</value>
        public static ILanguageModelManager22 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
        /// <summary>
        /// Gets the cross reference service.
        /// </summary>
        /// <value>The cross reference service.</value>
        public static ICrossReferenceService4 CrossReferenceService { get { return s_bag.Value.CrossReferenceServiceProvider.Value; } }

        /// <summary>
        /// Lazy defers the injection until the first service is accessed, and with default Lazy
        /// settings it is thread-safe, so only one bag is ever built.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
    }

    /// <summary>
    /// Holds providers for the shared services. The shared instance is read through each provider's
    /// Value on every access and is not cached here.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // The properties are filled during construction, so they are set before any
            // APEnvironment getter reads them.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICrossReferenceService4> CrossReferenceServiceProvider { get; private set; }

        /// <summary>
        /// No work is needed once injection has finished.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
