/*
 * Gives the alarm configuration editors one static place to reach shared services and to obtain
 * helper objects, all resolved through a single DependencyBag. The bag is built lazily on the
 * first access to any APEnvironment member, and its constructor asks the component model to fill
 * its attributed provider properties. APEnvironment then forwards each call. Every property other
 * than FrameForm reads Value from a provider marked Shared = true, and every Create method calls
 * Create() on a provider without that flag. No call order is required, but nothing is resolved
 * before the first member is used.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.ImagePool;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.IECTextEditor;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.TextList;

    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.RuntimeStorage;
    using PELTELOR.ElreVia.ObjectManagerUtilities;

    internal static class APEnvironment
    {
        /// <summary>
        /// Holds the one DependencyBag for the process. A Lazy&lt;T&gt; built with only a factory
        /// delegate uses LazyThreadSafetyMode.ExecutionAndPublication, so concurrent first calls
        /// from several threads still run the DependencyBag constructor once, and every later
        /// access returns that same bag. In that mode an exception thrown by the constructor is
        /// cached and rethrown on each later Value read, so a failed injection is not retried.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(delegate ()
        {
            // Runs only when s_bag.Value is first read, so loading APEnvironment alone resolves no
            // provider. All wiring happens inside the DependencyBag constructor.
            return new DependencyBag();
        });

        /// <summary>
        /// Every Create method, this one included, calls Create() on a provider injected without
        /// Shared = true and keeps no reference to the result. Each call therefore goes back to the
        /// provider, and only the caller holds what it returns.
        /// </summary>
        public static IDiffGenericComparisonService CreateDiffGenericComparisonService()
        {
            return s_bag.Value.DiffGenericComparisonServiceProvider.Create();
        }

        /// <summary>
        /// The only member not backed by a single-instance provider. It reads FrameForm from the
        /// injected proxy on every access and caches nothing, so a caller sees whatever the proxy
        /// returns at that moment.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            get
            {
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }

        /// <summary>
        /// Every property except FrameForm returns Value of a provider injected with Shared = true.
        /// APEnvironment stores no copy, so the provider alone decides how long the instance lives.
        /// </summary>
        public static IMessageServiceWithKeys MessageService
        {
            get
            {
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }

        /// <summary>
        /// Like MessageService, this is resolved on each read. The first read of any member here
        /// also triggers the one-time DependencyBag construction.
        /// </summary>
        public static IOnlineManager OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }
        /// <summary>
        /// Unlike OnlineMgr above, this goes to UndoMgrProvider.Create on each call rather than
        /// reading a shared Value.
        /// </summary>
        public static IUndoManager CreateUndoMgr()
        {
            return s_bag.Value.UndoMgrProvider.Create();
        }

        public static IStorageSizeLimit CreateStorageSizeLimit()
        {
            return s_bag.Value.StorageSizeLimitProvider.Create();
        }

        /// <summary>
        /// Uses a separate provider from StorageSizeLimitProvider, so the two limits are created
        /// independently.
        /// </summary>
        public static ICountRecordsLimit CreateCountRecordsLimit()
        {
            return s_bag.Value.CountRecordsLimitProvider.Create();
        }

        /// <summary>
        /// Typed as the general IFileLimit, unlike the two limit factories above, which return
        /// IStorageSizeLimit and ICountRecordsLimit.
        /// </summary>
        public static IFileLimit CreateNoLimit()
        {
            return s_bag.Value.NoLimitProvider.Create();
        }

        /// <summary>
        /// Uses ImagePoolSearcherProvider. CreateGlobalImagePoolSearcher further down draws from a
        /// different provider and returns a different interface.
        /// </summary>
        public static IImagePoolSearcher CreateImagePoolSearcher()
        {
            return s_bag.Value.ImagePoolSearcherProvider.Create();
        }

        public static IEditorPositionCalculator2 EditorPositionCalculator
        {
            get
            {
                return s_bag.Value.EditorPositionCalculatorProvider.Value;
            }
        }

        public static INullableColor CreateNullableColor()
        {
            return s_bag.Value.NullableColorProvider.Create();
        }

        /// <summary>
        /// Each alarm comes straight from AlarmProvider.Create. APEnvironment sets no id or values
        /// on it, so any setup of the new alarm is left to the caller.
        /// </summary>
        public static IAlarm CreateAlarm()
        {
            return s_bag.Value.AlarmProvider.Create();
        }

        /// <summary>
        /// AlarmNotificationActionFactory and AlarmStateGraphFactory are shared Values.
        /// CreateAlarmNotifiableFactory below instead creates through a non-shared provider, so
        /// these factories are obtained in two different ways.
        /// </summary>
        public static IAlarmNotificationActionFactory AlarmNotificationActionFactory
        {
            get
            {
                return s_bag.Value.AlarmNotificationActionFactoryProvider.Value;
            }
        }

        public static IAlarmStateGraphFactory AlarmStateGraphFactory
        {
            get
            {
                return s_bag.Value.AlarmStateGraphFactoryProvider.Value;
            }
        }

        /// <summary>
        /// A shared Value, read fresh each time like the other properties. No argument is passed,
        /// so callers cannot choose among instances here.
        /// </summary>
        public static ICallNotifiable CallNotifiable
        {
            get
            {
                return s_bag.Value.CallNotifiableProvider.Value;
            }
        }

        public static IAlarmNotifiableFactory CreateAlarmNotifiableFactory()
        {
            return s_bag.Value.AlarmNotifiableFactoryProvider.Create();
        }

        public static IDisplayOptions CreateDisplayOptions()
        {
            return s_bag.Value.DisplayOptionsProvider.Create();
        }

        public static IObservationTypeFactory CreateObservationTypeFactory()
        {
            return s_bag.Value.ObservationTypeFactoryProvider.Create();
        }

        /// <summary>
        /// Each of the six input assistant categories below has its own provider in DependencyBag.
        /// Adding a category therefore means a new provider property there and a matching Create
        /// method here.
        /// </summary>
        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
        }

        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
        {
            return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
        }

        public static ISTImplementationKeywordsInputAssistantCategory CreateSTImplementationKeywordsInputAssistantCategory()
        {
            return s_bag.Value.STImplementationKeywordsInputAssistantCategoryProvider.Create();
        }

        public static IConversionOperatorsInputAssistantCategory CreateConversionOperatorsInputAssistantCategory()
        {
            return s_bag.Value.ConversionOperatorsInputAssistantCategoryProvider.Create();
        }

        public static IInstanceCallsInputAssistantCategory CreateInstanceCallsInputAssistantCategory()
        {
            return s_bag.Value.InstanceCallsInputAssistantCategoryProvider.Create();
        }

        public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
        {
            return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
        }

        public static IIntelliSenseBuilder CreateIntelliSenseBuilder()
        {
            return s_bag.Value.IntelliSenseBuilderProvider.Create();
        }

        /// <summary>
        /// CreateIntelliSenseBuilder and CreateInputAssistantService are independent calls. Nothing
        /// here links an input assistant service to the categories or builder created above, so
        /// callers combine them themselves.
        /// </summary>
        public static IInputAssistantService CreateInputAssistantService()
        {
            return s_bag.Value.InputAssistantServiceProvider.Create();
        }

        public static IObjectManagerUtilities3 ObjectMgrUtilities
        {
            get
            {
                return s_bag.Value.ObjectMgrUtilitiesProvider.Value;
            }
        }

        /// <summary>
        /// Shared, like ObjectMgrUtilities above, but resolved through its own provider.
        /// </summary>
        public static IObjectManager8 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        /// <summary>
        /// Writer and reader come from separate providers, so creating one never creates the other.
        /// </summary>
        public static IArchiveWriter CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }

        public static IArchiveReader CreateBinaryArchiveReader()
        {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }

        /// <summary>
        /// MessageStorage and OptionStorage are both shared Values from separate providers, and
        /// neither is created per call.
        /// </summary>
        public static IMessageStorage MessageStorage
        {
            get
            {
                return s_bag.Value.MessageStorageProvider.Value;
            }
        }

        public static IOptionStorage OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        public static ISingleLineIECTextEditor CreateSingleLineIECTextEditor()
        {
            return s_bag.Value.SingleLineIECTextEditorProvider.Create();
        }

        /// <summary>
        /// The change notifier is a shared Value, while TextListRow and TextListObject instances
        /// come from Create(). Callers therefore share one notifier source but obtain rows and
        /// objects per call.
        /// </summary>
        public static ITextListObjectChangeNotifier TextListObjectChangeNotifier
        {
            get
            {
                return s_bag.Value.TextListObjectChangeNotifierProvider.Value;
            }
        }

        public static ITextListRow CreateTextListRow()
        {
            return s_bag.Value.TextListRowProvider.Create();
        }

        public static IEngine3 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        /// <summary>
        /// Returns the IDiffGenericViewer made by GenericDiffViewProvider. The viewer,
        /// CreateDiffGenericComparisonService and CreateDiffModificationsTable come from three
        /// independent Create calls.
        /// </summary>
        public static IDiffGenericViewer CreateGenericDiffView()
        {
            return s_bag.Value.GenericDiffViewProvider.Create();
        }

        public static IDiffGenericModificationsTable CreateDiffModificationsTable()
        {
            return s_bag.Value.DiffModificationsTableProvider.Create();
        }

        public static ILanguageModelManager22 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        /// <summary>
        /// Whole text list objects come from TextListObjectProvider, which is separate from the
        /// TextListRowProvider behind CreateTextListRow above.
        /// </summary>
        public static ITextListObject CreateTextListObject()
        {
            return s_bag.Value.TextListObjectProvider.Create();
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get
            {
                return s_bag.Value.TargetSettingsMgrProvider.Value;
            }
        }

        /// <summary>
        /// Reads TargetSettingsProviderProvider, a shared provider separate from
        /// TargetSettingsMgrProvider. This class does not derive one from the other.
        /// </summary>
        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get
            {
                return s_bag.Value.TargetSettingsProviderProvider.Value;
            }
        }

        public static IGlobalImagePoolSearcher CreateGlobalImagePoolSearcher()
        {
            return s_bag.Value.GlobalImagePoolSearcherProvider.Create();
        }

        public static IAlarmManagementMessageCategory AlarmManagementMessageCategory
        {
            get
            {
                return s_bag.Value.AlarmManagementMessageCategoryProvider.Value;
            }
        }


        /// <summary>
        /// The alarm service properties from here to AlarmInstanceTemporaryStorage are all shared
        /// Values, so every editor reading them reaches the same providers in the one bag.
        /// </summary>
        public static IAlarmGroupTemplateCollector2 AlarmGroupTemplateCollector
        {
            get
            {
                return s_bag.Value.AlarmGroupTemplateCollectorProvider.Value;
            }
        }

        public static IAlarmSettingsCheck AlarmSettingsCheck
        {
            get
            {
                return s_bag.Value.AlarmSettingsCheckProvider.Value;
            }
        }

        public static IAlarmInstanceService2 AlarmInstanceService
        {
            get
            {
                return s_bag.Value.AlarmInstanceServiceProvider.Value;
            }
        }

        public static IAlarmIdGeneratorService AlarmIdGeneratorService
        {
            get
            {
                return s_bag.Value.AlarmIdGeneratorServiceProvider.Value;
            }
        }

        /// <summary>
        /// Read through its own shared provider, distinct from the one behind LanguageModelMgr.
        /// </summary>
        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get
            {
                return s_bag.Value.LanguageModelUtilitiesProvider.Value;
            }
        }

        public static IAlarmInstanceTemporaryStorage AlarmInstanceTemporaryStorage
        {
            get
            {
                return s_bag.Value.AlarmInstanceTemporaryStorageProvider.Value;
            }
        }

        /// <summary>
        /// The last Create method. Like the others, it uses a non-shared provider and calls it anew
        /// each time this runs.
        /// </summary>
        public static IAlarmManagerInstancesTemplateMappingHelper CreateAlarmManagerInstancesTemplateMappingHelper()
        {
            return s_bag.Value.AlarmManagerInstancesTemplateMappingHelperProvider.Create();
        }
    }

    /// <summary>
    /// Holds the injected providers behind APEnvironment. Each property here is read by name from
    /// one APEnvironment member, so renaming or retyping one needs the matching change there.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        
        /// <summary>
        /// Hands itself and its runtime type to ComponentModel.Singleton.InjectDependencies. No
        /// other code here assigns the private-setter properties, so a provider this call does not
        /// fill stays null, and the matching APEnvironment member throws NullReferenceException
        /// when used.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region IDependencyInjectable Members

        /// <summary>
        /// IDependencyInjectable requires this member. The body is empty, so the bag runs no
        /// validation or follow-up work of its own after injection.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #endregion

        /// <summary>
        /// Marked InjectFrameForm rather than InjectSingleInstance and typed as a proxy.
        /// APEnvironment.FrameForm reads the form through it on each access.
        /// </summary>
        [InjectFrameForm()]
        public IWinFormWrapperProxy FrameFormProxy
        {
            get;
            private set;
        }

        /// <summary>
        /// Throughout this class, InjectSingleInstance without Shared always comes with
        /// ISingleInstanceProvider, and APEnvironment only calls Create() on those.
        /// </summary>
        [InjectSingleInstance()]
        public ISingleInstanceProvider<IDiffGenericComparisonService> DiffGenericComparisonServiceProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// InjectSingleInstance(Shared = true) always comes with ISharedSingleInstanceProvider
        /// here, and APEnvironment only reads Value from those.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IImagePoolSearcher> ImagePoolSearcherProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEditorPositionCalculator2> EditorPositionCalculatorProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<INullableColor> NullableColorProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IAlarm> AlarmProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAlarmNotificationActionFactory> AlarmNotificationActionFactoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAlarmStateGraphFactory> AlarmStateGraphFactoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IStorageSizeLimit> StorageSizeLimitProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICallNotifiable> CallNotifiableProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IAlarmNotifiableFactory> AlarmNotifiableFactoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IDisplayOptions> DisplayOptionsProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<ICountRecordsLimit> CountRecordsLimitProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Typed for IFileLimit. APEnvironment.CreateNoLimit is its only user.
        /// </summary>
        [InjectSingleInstance()]
        public ISingleInstanceProvider<IFileLimit> NoLimitProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IObservationTypeFactory> ObservationTypeFactoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<ISTImplementationKeywordsInputAssistantCategory> STImplementationKeywordsInputAssistantCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IConversionOperatorsInputAssistantCategory> ConversionOperatorsInputAssistantCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IInstanceCallsInputAssistantCategory> InstanceCallsInputAssistantCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider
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
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<ISingleLineIECTextEditor> SingleLineIECTextEditorProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITextListObjectChangeNotifier> TextListObjectChangeNotifierProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<ITextListRow> TextListRowProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Used by APEnvironment.MessageService. Property order here does not matter to
        /// APEnvironment, which reads each property by name.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<ITextListObject> TextListObjectProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IGlobalImagePoolSearcher> GlobalImagePoolSearcherProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAlarmManagementMessageCategory> AlarmManagementMessageCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAlarmGroupTemplateCollector2> AlarmGroupTemplateCollectorProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAlarmSettingsCheck> AlarmSettingsCheckProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAlarmInstanceService2> AlarmInstanceServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAlarmIdGeneratorService> AlarmIdGeneratorServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAlarmInstanceTemporaryStorage> AlarmInstanceTemporaryStorageProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The only provider without Shared among the alarm-management entries at the end.
        /// APEnvironment.CreateAlarmManagerInstancesTemplateMappingHelper calls Create() on it.
        /// </summary>
        [InjectSingleInstance()]
        public ISingleInstanceProvider<IAlarmManagerInstancesTemplateMappingHelper> AlarmManagerInstancesTemplateMappingHelperProvider
        {
            get;
            private set;
        }
    }
}
