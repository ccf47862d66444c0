/*
 * Gives the rest of the assembly static access to shared platform services and factories. One
 * DependencyBag is built lazily the first time any APEnvironment member is used, and its
 * constructor asks the component model to fill every attributed provider property. Each
 * APEnvironment property reads Value from a shared provider, while each Create method calls Create
 * on a non-shared provider every time it is called. Callers need no setup order, because the first
 * access triggers injection and all later accesses reuse the same bag.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using System;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaSymbolPublishing;
using ELREVIA.CommunicationManager;
using ELREVIA.OpcUaInformationModelRepository;

namespace ELREVIA.OpcUaDataModel
{

	/// <summary>
	/// Holds one provider for each imported service or factory. The setters are private, so within
	/// this code only the injection call in the constructor assigns them.
	/// </summary>
	internal class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
	{
		public DependencyBag()
		{
			// Passing the runtime type makes injection read the attributes declared on this class.
			// This runs inside the Lazy factory, so it happens once, on the first APEnvironment
			// access. If it throws, Lazy rethrows that same exception on every later access.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		/// <summary>
		/// The empty body is the interface callback; the providers need no further setup once they
		/// are assigned.
		/// </summary>
		public void InjectionComplete()
		{
		}

		#region singleton imports
		/// <summary>
		/// With Shared = true the property is typed ISharedSingleInstanceProvider and is read
		/// through Value. Attributes without it pair with ISingleInstanceProvider, which is read
		/// through Create.
		/// </summary>
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine9> EngineProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager8> ObjectMgrProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IOpcUaInformationModelRepository> OpcUaInformationModelRepositoryProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectFactory> POUObjectFactoryProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectFactory> InterfaceObjectFactoryProvider { get; private set; }
		/// <summary>
		/// These two factory providers are bound by a fixed identifier string, not by type alone.
		/// The identifier decides which factory is injected, so it must stay unchanged.
		/// </summary>
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{33c4d24f-f480-4adf-b2a3-2b15caac27ad}")]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectFactory> InterfaceGetAccessorFactoryProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{1f5a3429-d3f1-4aaf-b546-4ce655c6cee9}")]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectFactory> GetAccessorFactoryProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectFactory> InterfaceMethodObjectFactoryProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectFactory> DUTObjectFactoryProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectFactory> MethodObjectFactoryProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectFactory> InterfacePropertyObjectFactoryProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectFactory> PropertyObjectFactoryProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IFolderObject> FolderObjectProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider> LMServiceProviderProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IUndoManager> UndoMgrProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }
		/// <summary>
		/// This single provider serves both BuildPropertyTypeGuid and CreateBuildProperty.
		/// </summary>
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.IBuildProperty2> BuildPropertyProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ICommunicationManager> CommunicationMgrProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IInformationModelCache> InformationModelCacheProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IOpcUaInstanceCreator> OpcUaInstanceCreatorProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ICommuncationLicensedSoftwareMetricsCategory> CommuncationLicensedSoftwareMetricsCategoryProvider { get; private set; }
		#endregion
	}

	internal static class APEnvironment
	{
		/// <summary>
		/// Lazy in its default thread-safe mode creates the bag, and so runs injection, only once,
		/// even when several threads reach APEnvironment at the same time.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static PELTELOR.ElreVia.Core.IEngine9 Engine
		{
			// Reads Value from the provider on each call instead of caching it here, so the result
			// is whatever instance the provider holds at that moment.
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.Objects.IObjectManager8 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IOpcUaInformationModelRepository OpcUaInformationModelRepository
		{
			get { return s_bag.Value.OpcUaInformationModelRepositoryProvider.Value; }
		}

		/// <summary>
		/// Calls Create on the provider on every call. The caller receives the result and this
		/// class keeps no reference to it.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreatePOUObjectFactory()
		{
			return s_bag.Value.POUObjectFactoryProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateInterfaceObjectFactory()
		{
			return s_bag.Value.InterfaceObjectFactoryProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateInterfaceMethodObjectFactory()
		{
			return s_bag.Value.InterfaceMethodObjectFactoryProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateDUTObjectFactory()
		{
			return s_bag.Value.DUTObjectFactoryProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateMethodObjectFactory()
		{
			return s_bag.Value.MethodObjectFactoryProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateInterfacePropertyObjectFactory()
		{
			return s_bag.Value.InterfacePropertyObjectFactoryProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateInterfaceGetAccessorFactory()
		{
			// Goes through the provider that is bound by identifier rather than by type.
			return s_bag.Value.InterfaceGetAccessorFactoryProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreatePropertyObjectFactory()
		{
			return s_bag.Value.PropertyObjectFactoryProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateGetAccessorFactory()
		{
			return s_bag.Value.GetAccessorFactoryProvider.Create();
		}

		/// <summary>
		/// Create here returns a folder object itself, not a factory for one.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Objects.IFolderObject CreateFolderObject()
		{
			return s_bag.Value.FolderObjectProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider LMServiceProvider
		{
			get { return s_bag.Value.LMServiceProviderProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage
		{
			get { return s_bag.Value.MessageStorageProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.Objects.IUndoManager CreateUndoMgr()
		{
			// Create is called on each call, and no undo manager is kept here.
			return s_bag.Value.UndoMgrProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities3 ObjectMgrUtilities
		{
			get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
		}

		public static Guid BuildPropertyTypeGuid
		{
			// Reads the type id from the provider without calling Create, so no build property
			// object is made.
			get { return s_bag.Value.BuildPropertyProvider.TypeGuid; }
		}

		public static PELTELOR.ElreVia.Core.LanguageModel.IBuildProperty2 CreateBuildProperty()
		{
			return s_bag.Value.BuildPropertyProvider.Create();
		}

		public static ICommunicationManager CommunicationMgr
		{
			get { return s_bag.Value.CommunicationMgrProvider.Value; }
		}

		public static IInformationModelCache CreateInformationModelCache()
		{
			// Each call goes through Create, and this class holds no cache instance.
			return s_bag.Value.InformationModelCacheProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static IOpcUaInstanceCreator CreateOpcUaInstanceCreator()
		{
			// Each call goes through Create, and the result is handed to the caller.
			return s_bag.Value.OpcUaInstanceCreatorProvider.Create();
		}

		public static ICommuncationLicensedSoftwareMetricsCategory CommuncationLicensedSoftwareMetricsCategory
		{
			// Like the other shared services, this is read from the provider's Value on every
			// access.
			get { return s_bag.Value.CommuncationLicensedSoftwareMetricsCategoryProvider.Value; }
		}
	}
}
