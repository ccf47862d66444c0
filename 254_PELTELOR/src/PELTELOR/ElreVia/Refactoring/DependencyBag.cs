/*
 * Gives the refactoring code one static access point to the host's services. APEnvironment
 * forwards each member to a provider held by a single DependencyBag, and that bag is built lazily
 * on the first access. Building the bag runs the component model's injection over its attributed
 * properties, so every provider is filled at once, before any getter returns. Most getters read a
 * provider's Value. CreateTextDocument calls Create instead, and the collection getters return
 * enumerables from multiple-instance providers. Nothing here stores the services themselves; each
 * call goes back through its provider.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.STSnippetProvider;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Static facade: callers never see the bag, only the resolved service, so changing how a
    /// service is injected only touches DependencyBag.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the bag once, even when several threads reach a
        /// getter together. If the constructor throws, Lazy caches that exception and rethrows it
        /// on every later access, so one failed injection makes every member of this class fail for
        /// the rest of the process.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IWinFormWrapper FrameForm
        {
            // Unlike the other members, this goes through a proxy type filled by InjectFrameForm
            // rather than a single-instance provider, and the form is read from the proxy's
            // FrameForm on each call.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            // Reading s_bag.Value here, as in every getter, is what forces the first-time
            // injection. The service is then taken from the shared provider's Value on each call.
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static ITextDocument2 CreateTextDocument()
        {
            // Calls Create on a provider injected without Shared, while every other single service
            // reads Value from a shared provider. Code that needs a text document gets it through
            // this method rather than a property.
            return s_bag.Value.TextDocumentProvider.Create();
        }
        
        public static IOnlineManager4 OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static IObjectManager15 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IObjectManagerUtilities ObjectMgrUtilities
        {
            get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
        }

        public static RefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        public static IUserManagement UserManagement
        {
            get { return s_bag.Value.UserManagementProvider.Value; }
        }

        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        public static ICrossReferenceService4 CrossReferenceService
        {
            get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
        }

        public static IPrecompileCrossReferenceService2 PrecompileCrossReferenceService
        {
            get { return s_bag.Value.PrecompileCrossReferenceServiceProvider.Value; }
        }

        public static IAutoDeclareService5 AutoDeclareService
        {
            get { return s_bag.Value.AutoDeclareServiceProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IEngine10 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IProjectSnapShotService ProjectSnapShotService
        {
            get { return s_bag.Value.ProjectSnapShotServiceProvider.Value; }
        }

        public static IViewFactory TreeDiffViewFactory
        {
            get { return s_bag.Value.TreeDiffViewFactoryProvider.Value; }
        }

        public static ILanguageModelManager22 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>
        /// The collection getters return whatever enumerable the multiple-instance provider
        /// exposes. Their providers are injected as Optional, so callers iterate them rather than
        /// counting on a particular item being present.
        /// </summary>
        public static IEnumerable<ISupportExternalRefactoring> SupportExternalRefactorings
        {
            get { return s_bag.Value.SupportExternalRefactoringsProvider.Value; }
        }

        public static IEnumerable<IAutomaticRefactoringOperationDefiner> AutomaticRefactoringOperationDefiners
        {
            get { return s_bag.Value.AutomaticRefactoringOperationDefinersProvider.Value; }
        }

        public static IEnumerable<IProvideDependentRefactorings> ProvideDependentRefactorings
        {
            get { return s_bag.Value.ProvideDependentRefactoringsProvider.Value; }
        }
        
        public static IEnumerable<ISupportEmbeddedExternalRefactoring> SupportEmbeddedExternalRefactorings
        {
            get { return s_bag.Value.SupportEmbeddedExternalRefactoringsProvider.Value; }
        }

        public static IEnumerable<IRefactoringLanguageModelProvidingObjectNameChecker> RefactoringLanguageModelProvidingObjectNameCheckers
        {
            get { return s_bag.Value.RefactoringLanguageModelProvidingObjectNameCheckersProvider.Value; }
        }
        /// <summary>
        /// Follows the same pattern as the other optional collections: the provider's Value is
        /// passed through untouched, with no filtering or ordering applied here.
        /// </summary>
        public static IEnumerable<IImplementationObjectFactory> ImplementationObjectFactories
        {
            get { return s_bag.Value.ImplementationObjectFactoriesProvider.Value; }
        }

        public static ISTSnippetProvider STSnippetProvider
        {
            get { return s_bag.Value.STSnippetProviderProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static ILMServiceProvider LMServiceProvider
        {
            get { return s_bag.Value.LMServiceProviderProvider.Value; }
        }

        public static IMessageStorage3 MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }
        /// <summary>
        /// This is the last forwarder. Adding a service means adding an injected provider property
        /// to DependencyBag and a getter here that reads it.
        /// </summary>
        public static IBrowserCommandHelper3 BrowserCommandHelper
        {
            get { return s_bag.Value.BrowserCommandHelperProvider.Value; }
        }
    }

    /// <summary>
    /// Holds only injected providers and no logic. Its properties have private setters, so their
    /// values come from the injection call in the constructor, and nothing else in this class
    /// writes them.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passes this instance and its runtime type so the component model can find the inject
            // attributes on the properties below. Because it runs inside the Lazy factory, it
            // happens only on the first access to any APEnvironment member.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());;
        }

        /// <summary>
        /// Required by IDependencyInjectable. It is left empty because the bag needs no setup after
        /// its providers are set.
        /// </summary>
        public void InjectionComplete()
        { }

        /// <summary>
        /// The frame form is injected through its own attribute and proxy type instead of a
        /// provider, which is why the facade reads FrameForm off it.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Every single-instance provider is marked Shared = true, with TextDocumentProvider below
        /// as the one exception.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Injected without Shared, and consumed through Create in APEnvironment.CreateTextDocument
        /// rather than through Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITextDocument2> TextDocumentProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager4> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager15> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<RefactoringService> RefactoringServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUserManagement> UserManagementProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICrossReferenceService4> CrossReferenceServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPrecompileCrossReferenceService2> PrecompileCrossReferenceServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAutoDeclareService5> AutoDeclareServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IProjectSnapShotService> ProjectSnapShotServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IViewFactory> TreeDiffViewFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Every multiple-instance provider sets Optional = true, unlike the single-instance ones,
        /// and backs one of the IEnumerable getters of APEnvironment.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ISupportExternalRefactoring> SupportExternalRefactoringsProvider { get; private set; }
        
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IAutomaticRefactoringOperationDefiner> AutomaticRefactoringOperationDefinersProvider { get; private set; }
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IProvideDependentRefactorings> ProvideDependentRefactoringsProvider { get; private set; }
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ISupportEmbeddedExternalRefactoring> SupportEmbeddedExternalRefactoringsProvider { get; private set; }
        
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IRefactoringLanguageModelProvidingObjectNameChecker> RefactoringLanguageModelProvidingObjectNameCheckersProvider { get; private set; }

        [InjectMultipleInstances(Shared=true, Optional=true)]
        public ISharedMultipleInstancesProvider<IImplementationObjectFactory> ImplementationObjectFactoriesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISTSnippetProvider> STSnippetProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage3> MessageStorageProvider { get; private set; }

        /// <summary>
        /// Each property in this class is read by exactly one member of APEnvironment, so removing
        /// a property means removing its getter as well.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IBrowserCommandHelper3> BrowserCommandHelperProvider { get; private set; }
    }
}
