/*
 * Gives code in this plugin static access to platform services without passing them around. The
 * first read of any property creates one DependencyBag through Lazy, and the bag's constructor
 * asks the component model to fill each attributed provider property. Every property then returns
 * its provider's Value, so a service is reached only when it is first read. The mandatory and
 * optional regions are accessed the same way, and the grouping has no effect in the code.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.ProjectFormat.SideCar;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// Should only be used for internal dependencies inside this ELREVIA Plugin.
    /// Acts more like a service locator pattern than dependency injection.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy in its default thread-safe mode builds the bag only once, even if several threads
        /// read a property at the same time. Injection therefore happens on the first property
        /// read, not when the class is loaded.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #region Mandatory dependencies.

        /// <summary>
        /// Each getter reads two Value properties, first the bag's and then the provider's. The
        /// result is not stored here, so every read goes back to the provider.
        /// </summary>
        public static IEngine10 Engine => s_bag.Value.EngineProvider.Value;

        public static IProjectSideCarService ProjectSideCarService => s_bag.Value.ProjectSideCarServiceProvider.Value;

        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;
        public static ILMServiceProvider2 LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;
        public static ICompilerVersionManager7 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;
        public static IObjectManager8 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
        public static ILanguageModelManager22 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
        public static IProjectLanguageModelProvider ProjectLanguageModel => s_bag.Value.ProjectLanguageModelProvider.Value;

        #endregion

        #region Optional dependencies

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;
        public static IObjectManagerUtilities ObjectMgrUtilities => s_bag.Value.ObjectMgrUtilitiesProvider.Value;
        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;
        public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

        #endregion
    }

    /// <summary>
    /// This class cannot be mocked by design.
    /// It holds the actual dependency injection dependencies.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // The runtime type is passed along with the instance so that the component model can
            // see the attributed properties with private setters.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Empty because the bag has no work to do after injection. The method exists only to
        /// satisfy IDependencyInjectable.
        /// </summary>
        public void InjectionComplete() { }

        /// <summary>
        /// Every provider property below carries this same attribute with Shared set. Each is typed
        /// as an ISharedSingleInstanceProvider, whose Value APEnvironment reads.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IProjectSideCarService> ProjectSideCarServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider2> LMServiceProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager7> CompilerVersionMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IProjectLanguageModelProvider> ProjectLanguageModelProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
    }
}
