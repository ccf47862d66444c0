/*
 * Holds one provider for each platform service or factory that the alarm configuration code needs.
 * The component model's dependency injection fills them in as soon as the bag is constructed.
 * APEnvironment builds a single bag lazily and reads these properties. Providers marked Shared are
 * read through Value, and the rest are single-instance providers on which APEnvironment calls
 * Create. Adding a service means adding a property here with the attribute and a matching accessor
 * in APEnvironment.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;



namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Every provider here marked Shared = true is typed ISharedSingleInstanceProvider, and
        /// every unmarked one is ISingleInstanceProvider. Keep the attribute and the type matched
        /// when editing.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager9> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        /// <summary>
        /// Without Shared, APEnvironment exposes this provider as
        /// CreateDatabaseFileAlarmStorageObject and asks it for an object on every call.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IDatabaseFileAlarmStorageObject> DatabaseFileAlarmStorageObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IAlarmClassObject> AlarmClassObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IProjectStructureEventListenerManager> EventListenerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager14> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskConfigUtilities3> TaskConfigUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITokenBasedReplacer> TokenBasedReplacerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAlarmColumnLookup> AlarmTableColumnsProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAlarmNotificationActionColumnLookup> AlarmNotificationTableColumnsProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDisplayOptionsColumnLookup> DisplayOptionsTableColumnsProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAdditionalParameterStructureColumnLookup> AdditionalParameterStructureTableColumnsProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IAlarmTableComplexElementDelegate> AlarmTableComplexElementDelegateProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITextListObjectChangeNotifier> TextListObjectChangeNotifierProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]      
        public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }

        /// <summary>
        /// This is registered as version 22, but APEnvironment casts the instance to
        /// ILanguageModelManager30 and AlarmGroupTemplateObject casts it to
        /// ILanguageModelManager21. The injected manager must implement those versions too, or
        /// those casts throw.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Registered as version 6, while APEnvironment casts the same instance to
        /// ICompilerVersionManager8.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IExpressionFinder> ExpressionFinderProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IVisualObjectSearchAlgorithms3> CachingVisualizationAlgorithmHelperProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> CompilerMessageCategoryProvider { get; private set; }
        
        /// <summary>
        /// Typed only as the general IObjectFactory, and APEnvironment exposes it as
        /// CreateTextListObjectFactory, so the text-list meaning lives in the property name and not
        /// in the type.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> TextListObjectFactoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter3> BinaryArchiveWriterProvider { get; private set; }

        /// <summary>
        /// Injection runs inside the constructor, so a bag is fully populated before the Lazy in
        /// APEnvironment hands it out. Any failure here surfaces on the first access to
        /// APEnvironment. The private setters keep code outside this class from replacing a
        /// provider afterwards.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; nothing further is done after injection, so it stays
        /// empty.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
