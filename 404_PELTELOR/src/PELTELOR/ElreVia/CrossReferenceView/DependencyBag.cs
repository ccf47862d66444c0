/*
 * Holds the service providers used by the cross-reference view, filled by the component model as
 * soon as an instance is constructed. Properties flagged Shared receive shared providers and the
 * rest single-instance providers; one is bound to a fixed guid, and those flagged Optional do not
 * require any plug-in to supply them.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// The services APEnvironment hands out, filled by the component model from the attributes: Shared
    /// for those read through Value, a creating provider for those read through Create.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, before any caller can read a provider; the
        /// setters are private, so only that injection assigns them.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; left empty because no property needs further work
        /// once injected.
        /// </summary>
        public void InjectionComplete() { }

        /// <summary>
        /// Each Shared = true attribute sits on an ISharedSingleInstanceProvider property and each
        /// plain one on an ISingleInstanceProvider property, so keep the attribute flag and the
        /// provider type in step when editing.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices> OnlineUIMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICrossReferenceService3> CrossReferenceServiceProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPrintEngine> PrintEngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager24> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }
        /// <summary>
        /// The input assistant service and its categories below are not shared.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantService2> InputAssistantServiceProvider { get; private set; }
        /// <summary>
        /// Unlike the others, this binds to the one implementation identified by the guid rather
        /// than to any implementer of the interface.
        /// </summary>
        [InjectSpecificInstance("{5E0439CE-2CCA-4606-ABDD-05A9527695A2}")]
        public ISingleInstanceProvider<IInputAssistantCategory> WatchVariablesInputAssistantCategoryProvider { get; private set; }
        /// <summary>
        /// A multiple-instances provider collects the adorners contributed; Optional lets the bag
        /// be built with none registered.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory2> VariablesInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IInstanceCallsInputAssistantCategory> InstanceCallsInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IBrowserCommandHelper3> BrowserCommandHelperProvider { get; private set; }
        /// <summary>
        /// The precompile service is required, while its early variant below is optional.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPrecompileCrossReferenceService2> PrecompileCrossReferenceServiceProvider { get; private set; }
        /// <summary>Optional: APEnvironment's accessor answers null where no plug-in gives it.</summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEarlyPreCompileCrossReferenceService> EarlyPrecompileCrossReferenceServiceProvider { get; private set; }
        /// <summary>
        /// Filter providers from plug-ins, each asked through IsNodeToRemove whether a node is
        /// dropped; Optional, so the view can work with none.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ICrossReferenceViewFilterProvider> FilterProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<ISingleLineIECTextEditor> SingleLineIECTextEditorProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }
        /// <summary>
        /// Last of the injected providers; a new service is added as another attributed property in
        /// the same pattern.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IIntellisenseIconProvidingService> IntellisenseIconProvidingServiceProvider { get; private set; }
    }
}
