/*
 * Holds the injected providers that APEnvironment reads from. Constructing the bag asks the
 * component model singleton to inspect this instance and assign every property marked with an
 * injection attribute; after that the properties are only read. Properties marked Shared receive
 * ISharedSingleInstanceProvider instances, which APEnvironment reads through Value, while the
 * others receive ISingleInstanceProvider instances, used through Create. Properties marked
 * Optional may stay null when no matching component exists, which is why APEnvironment's
 * TryCreateŌĆ” methods guard theirs with null-conditional calls.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MessageServiceLog;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities.ErrorMessageService;
using ELREVIA.OpcUaDataModel;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaInformationModelRepository.Infrastructure;
using Action = System.Action;

namespace ELREVIA.OpcUaSymbolPublishing
{
	/// <summary>
	/// IDependencyInjectable contributes InjectionComplete, which this class implements with an
	/// empty body.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
	    public DependencyBag()
		{
			// Passing both the instance and its runtime type lets the component model find the
			// attributed properties below and write them through their setters.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
	    }

		/// <summary>
		/// No follow-up work is needed once injection is done; the providers are only used when
		/// APEnvironment reads them.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Shared = true yields a shared provider whose Value APEnvironment exposes directly as a
		/// property.
		/// </summary>
		[InjectSingleInstanceAttribute(Shared = true)] public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }
		[InjectSingleInstanceAttribute(Shared = true)] public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }
		[InjectSingleInstanceAttribute(Shared = true)] 
		public ISharedSingleInstanceProvider<IOpcUaInformationModelRepository> OpcUaInformationModelRepositoryProvider { get; private set; }
		[InjectSingleInstanceAttribute(Shared = true)] public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }
		[InjectSingleInstanceAttribute(Shared = true)] public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }
		[InjectSingleInstanceAttribute(Shared = true)] public ISharedSingleInstanceProvider<IInformationModelService> InformationModelServiceProvider { get; private set; }
		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<INodeSetLanguageModelCreationService> NodeSetLanguageModelCreationServiceProvider { get; private set; }
		[InjectSingleInstanceAttribute(Shared = true)] public ISharedSingleInstanceProvider<INodeExpansionService2> NodeExpansionServiceProvider { get; private set; }
		[InjectSingleInstanceAttribute(Shared = true)] public ISharedSingleInstanceProvider<INodeTypeService> NodeTypeServiceProvider { get; private set; }
		/// <summary>
		/// Requests the implementation registered under this type GUID rather than any
		/// IObjectFactory; being Optional, the property can stay null when none is present.
		/// </summary>
		[InjectSpecificInstance("{8BCABBAE-A040-47EA-87D0-528EE2A73B19}", Optional = true)] public ISingleInstanceProvider<IObjectFactory> InformationModelObjectFactoryProvider { get; private set; }
		/// <summary>
		/// Without Shared the provider type is ISingleInstanceProvider, and APEnvironment calls
		/// Create on it instead of reading a Value.
		/// </summary>
		[InjectSingleInstance] public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ILibraryLoader12> LibraryLoaderProvider { get; private set; }
		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }
		[InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
		[InjectSingleInstance] public ISingleInstanceProvider<IIecIdentifierCreator> IecIdentifierCreatorProvider { get; private set; }
		/// <summary>
		/// This setter is internal, unlike the private setters around it, so code in this assembly
		/// can assign the provider after construction.
		/// </summary>
		[InjectSpecificInstance("{75E31667-F257-4538-973E-ADFD27CBBCEC}")] public ISingleInstanceProvider<IAttributeHandling> AttributeHandlingProvider { get; internal set; }
		[InjectSingleInstance] public ISingleInstanceProvider<IRequiredPlaceholderLibrary> RequiredPlaceholderLibraryProvider { get; private set; }
		[InjectSingleInstance] public ISingleInstanceProvider<IRequiredInterfaceLibrary> RequiredInterfaceLibraryProvider { get; private set; }
		[InjectSingleInstance] public ISingleInstanceProvider<IOpcUaInformationModelIdentificationComparer> OpcUaInformationModelIdentificationComparerProvider { get; private set; }
		[InjectSingleInstanceAttribute(Shared = true)] public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
        [InjectSingleInstanceAttribute(Shared = true)] public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
        [InjectSingleInstanceAttribute(Shared = true)] public ISharedSingleInstanceProvider<ISupportedFeatures> SupportedFeaturesProvider { get; private set; }
        [InjectSingleInstance] public ISingleInstanceProvider<IStringEncodingHelper> StringEncodingHelperProvider { get; private set; }


        /// <summary>
        /// The alarm-related providers are optional and each may remain null; APEnvironment's
        /// TryCreate methods then return null.
        /// </summary>
        [InjectSingleInstance(Optional = true)] public ISingleInstanceProvider<IAlarmConfigurationObject> AlarmConfigurationObjectProvider { get; private set; }
        [InjectSingleInstance(Optional = true)] public ISingleInstanceProvider<IAlarmClassObject> AlarmClassObjectProvider { get; private set; }
        [InjectSingleInstance(Optional = true)] public ISingleInstanceProvider<IAlarmGroupObject> AlarmGroupObjectProvider { get; private set; }
        [InjectSingleInstance(Optional = true)] public ISingleInstanceProvider<IAlarm> AlarmProvider { get; private set; }
        [InjectSingleInstance(Optional = true)] public ISingleInstanceProvider<IObservationTypeFactory> ObservationTypeFactoryProvider { get; private set; }


        /// <summary>
        /// Text list providers are optional in the same way and are consumed through the
        /// null-returning TryCreate methods.
        /// </summary>
        [InjectSingleInstance(Optional = true)] public ISingleInstanceProvider<ITextListObject> TextListObjectProvider { get; private set; }
        [InjectSingleInstance(Optional = true)] public ISingleInstanceProvider<ITextListRow> TextListRowProvider { get; private set; }

    }
}
