/*
 * Serves as a static service locator for the OPC UA symbol publishing code: every member reads a
 * provider from one lazily built DependencyBag. Members over shared providers return the
 * provider's Value, while the CreateŌĆ”, TryCreateŌĆ” and AttributeHandling members call the
 * provider's Create each time they are used. The TryCreateŌĆ” members use a null-conditional call,
 * so they return null when their optional provider was not injected. The bag, and with it all
 * dependency injection, is built only on the first access to any member.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MessageServiceLog;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaDataModel;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaInformationModelRepository.Infrastructure;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;

namespace ELREVIA.OpcUaSymbolPublishing
{
	[ExcludeFromCodeCoverage]
	internal static class APEnvironment
	{
		/// <summary>
		/// Every member reads s_bag.Value, so the first access to any of them anywhere triggers
		/// injection of all providers at once.
		/// </summary>
		[NotNull] public static IEngine9 Engine => s_bag.Value.EngineProvider.Value;

		[NotNull] 
		public static IObjectManager8 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

		[NotNull] public static IOpcUaInformationModelRepository OpcUaInformationModelRepository => s_bag.Value.OpcUaInformationModelRepositoryProvider.Value;

		[NotNull] public static ILMServiceProvider LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;

		[NotNull] public static IObjectManagerUtilities3 ObjectMgrUtilities => s_bag.Value.ObjectMgrUtilitiesProvider.Value;

		[NotNull] public static IInformationModelService InformationModelService => s_bag.Value.InformationModelServiceProvider.Value;

		[NotNull] public static INodeSetLanguageModelCreationService NodeSetLanguageModelCreationService => s_bag.Value.NodeSetLanguageModelCreationServiceProvider.Value;

		[NotNull] public static INodeExpansionService2 NodeExpansionService => s_bag.Value.NodeExpansionServiceProvider.Value;

		[NotNull] public static INodeTypeService NodeTypeService => s_bag.Value.NodeTypeServiceProvider.Value;

		[NotNull] public static IObjectFactory CreateInformationModelObjectFactoryOrNull() => s_bag.Value.InformationModelObjectFactoryProvider.Create();

		[NotNull] public static IUndoManager CreateUndoMgr() => s_bag.Value.UndoMgrProvider.Create();

		[NotNull] public static ILibraryLoader12 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

		[NotNull] public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

		[NotNull] public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

		/// <summary>
		/// Unlike the neighbouring properties, this one calls Create rather than reading Value, so
		/// each access asks the provider again.
		/// </summary>
		[NotNull] public static IAttributeHandling AttributeHandling => s_bag.Value.AttributeHandlingProvider.Create();

		[NotNull] public static IIecIdentifierCreator CreateIecIdentifierCreator() => s_bag.Value.IecIdentifierCreatorProvider.Create();

		[NotNull] public static IRequiredPlaceholderLibrary CreateRequiredPlaceholderLibrary() => s_bag.Value.RequiredPlaceholderLibraryProvider.Create();

		[NotNull] public static IRequiredInterfaceLibrary CreateRequiredInterfaceLibrary() => s_bag.Value.RequiredInterfaceLibraryProvider.Create();

		[NotNull] public static IOpcUaInformationModelIdentificationComparer CreateOpcUaInformationModelIdentificationComparer() => s_bag.Value.OpcUaInformationModelIdentificationComparerProvider.Create();

	    [NotNull] public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;
        [NotNull] public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

	    [NotNull] public static ISupportedFeatures SupportedFeatures => s_bag.Value.SupportedFeaturesProvider.Value;

	    [NotNull] public static IStringEncodingHelper CreateStringEncodingHelper() => s_bag.Value.StringEncodingHelperProvider.Create();


	    /// <summary>
	    /// The alarm providers are injected as optional and may be null; the ?. operator then
	    /// yields null instead of throwing, so callers must check the result.
	    /// </summary>
	    [CanBeNull] public static IAlarmConfigurationObject TryCreateAlarmConfigurationObject() => s_bag.Value.AlarmConfigurationObjectProvider?.Create();

	    [CanBeNull] public static IAlarmClassObject TryCreateAlarmClassObject() => s_bag.Value.AlarmClassObjectProvider?.Create();

	    [CanBeNull] public static IAlarmGroupObject TryCreateAlarmGroupObject() => s_bag.Value.AlarmGroupObjectProvider?.Create();

	    [CanBeNull] public static IAlarm TryCreateAlarm() => s_bag.Value.AlarmProvider?.Create();

	    [CanBeNull] public static IObservationTypeFactory TryCreateObservationTypeFactory() => s_bag.Value.ObservationTypeFactoryProvider?.Create();


        /// <summary>
        /// Text list providers are optional as well, and null is returned when none was injected.
        /// </summary>
        [CanBeNull] public static ITextListObject TryCreateTextListObject () => s_bag.Value.TextListObjectProvider?.Create();

        [CanBeNull] public static ITextListRow TryCreateTextListRow() => s_bag.Value.TextListRowProvider?.Create();

        /// <summary>
        /// A Lazy&lt;T&gt; built from a factory defaults to ExecutionAndPublication, so only one
        /// DependencyBag is created even under concurrent first access; if its constructor throws,
        /// that exception is cached and rethrown on every later access.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
