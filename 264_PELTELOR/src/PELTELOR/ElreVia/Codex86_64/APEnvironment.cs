/*
 * Gives this assembly static access to three services: target settings, the language-model service
 * provider and the compiler version manager. The first read of any property builds one
 * DependencyBag, whose constructor has the component model fill its three provider properties;
 * each getter then returns the current Value of the matching provider.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Services;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Codex86_64
{
    /// <summary>
    ///     Provides easy access to common dependendies of a compiler.
    /// </summary>
    internal static class APEnvironment
    {
        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        public static ILMServiceProvider LMServiceProvider
        {
            get { return s_bag.Value.LMServiceProviderProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        /// <summary>
        /// Lazy defers building the bag, and so the injection, until a property is first read; in
        /// its default mode only one bag is built even when first reads race.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
        {
            return new DependencyBag();
        });
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Fills the InjectSingleInstance properties below; until this call they are null.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        
        /// <summary>
        /// Required by IDependencyInjectable; nothing needs doing once injection has finished.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
    }
}
