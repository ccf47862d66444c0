/*
 * Gives the rest of the assembly static access to the platform services it uses, such as the
 * object manager, engine, language model manager and online manager. A single DependencyBag is
 * built on first use. Its constructor asks the component model to fill its attributed provider
 * properties, and every accessor in APEnvironment then reads through one of those providers.
 * Properties return the provider's Value, while the Create and TryCreate methods call the provider
 * again on each invocation, so their result is never cached in this class.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>
    /// Callers never construct the bag themselves: every member goes through s_bag, so no service
    /// is resolved before the first member of this class is read.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy with its default thread-safety mode runs the factory once, on first access to
        /// Value, even when several threads race, so the injection in DependencyBag's constructor
        /// also runs exactly once.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });

        public static IOnlineManager11 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

        public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
            => s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();

        public static IInputAssistantService CreateInputAssistantService() 
            => s_bag.Value.InputAssistantServiceProvider.Create();

        public static IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory()
            => s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();

        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IOnlineUIServices OnlineUIMgr => s_bag.Value.OnlineUIMgrProvider.Value;

        /// <summary>
        /// AddObjectServiceProvider is injected with Optional = true, and it is the only optional
        /// dependency in the bag.
        /// </summary>
        public static IAddObjectService TryCreateAddObjectService() => s_bag.Value.AddObjectServiceProvider.Create();

        public static IRefactoringService RefactoringService => s_bag.Value.RefactoringServiceProvider.Value;

        public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;

        public static ILanguageModelManager22 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        /// <summary>
        /// Unlike the other members this one takes an argument: the type guid goes straight to the
        /// any-instance provider's TryCreate, so which service comes back depends on that guid.
        /// </summary>
        public static IAutoNameService TryCreateAutoNameService(Guid typeGuid)
        {
            return s_bag.Value.AnyAutoNameServiceProvider.TryCreate(typeGuid);
        }

        public static ILanguageModelUtilities2 LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;
        
        public static ILMServiceProvider LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;

        public static IObjectManagerUtilities ObjectMgrUtilities => s_bag.Value.ObjectMgrUtilitiesProvider.Value;

        public static IToolTipService2 CreateToolTipService() => s_bag.Value.ToolTipServiceProvider.Create();

    }

    /// <summary>
    /// Holds the injected providers behind APEnvironment's accessors. Every public property has a
    /// private setter, so values come only from the injection in the constructor.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passes the concrete type so the component model can find the Inject attributes on
            // this class's properties. Until this call returns, the provider properties are unset.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region ComponentModel
        /// <summary>
        /// Properties with Shared = true use ISharedSingleInstanceProvider and are read through
        /// Value. Those without it use ISingleInstanceProvider and are read through Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager11> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices> OnlineUIMgrProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IAddObjectService> AddObjectServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// The frame form comes through a proxy rather than a provider. APEnvironment.FrameForm
        /// reads the proxy's FrameForm property on each access.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// InjectAnyInstance supplies a provider that is given a type guid when it is called. Only
        /// TryCreateAutoNameService uses it.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IAutoNameService> AnyAutoNameServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IToolTipService2> ToolTipServiceProvider { get; private set; }

        /// <summary>
        /// Required by IDependencyInjectable. The bag does no work once injection has finished.
        /// </summary>
        public void InjectionComplete()
        {
        }
        #endregion //ComponentModel
    }
}
