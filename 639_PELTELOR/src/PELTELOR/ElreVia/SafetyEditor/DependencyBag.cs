/*
 * Gathers the safety editor's outside services into one object. Constructing a DependencyBag hands
 * it to the component model, which fills every attributed provider property. The rest of the code
 * then reads services through those providers. Each property's attribute picks how its provider is
 * resolved: a shared single instance by interface type, an instance chosen by an identifier
 * string, any instance of a type, or an optional instance that may be absent.
 */
namespace PELTELOR.ElreVia.SafetyEditor {
	using System.Windows.Forms;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Engine;
	using PELTELOR.ElreVia.Core.Language;
	using PELTELOR.ElreVia.Core.ComponentModel;
	using PELTELOR.ElreVia.Core.ObjectPath;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.GVLObject;
	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.SafetyChecker;
	using PELTELOR.ElreVia.SafetyVersion;
	using PELTELOR.ElreVia.ProjectCompare;

	/// <summary>
	/// Injection runs inside the constructor, so code that constructs a DependencyBag needs no
	/// separate injection call.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable {
		public DependencyBag (){
			// GetType() is passed instead of typeof(DependencyBag), so attributes are read from
			// the instance's runtime type, which would also cover attributed properties a derived
			// class adds.
			ComponentModel.Singleton.InjectDependencies (this, GetType ());
		}
		#region IDependencyInjectable Members

		/// <summary>
		/// Required by IDependencyInjectable but left empty, so no work follows injection and the
		/// bag's state is only its injected properties.
		/// </summary>
		public void InjectionComplete (){
		}
		#endregion

		/// <summary>
		/// Every setter is private, so only the injector writes these properties; to the rest of
		/// the code they are read-only.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		/// <summary>
		/// Resolved by interface type alone, with Shared = true. Such properties are typed
		/// ISharedSingleInstanceProvider, while the unshared ones below use
		/// ISingleInstanceProvider.
		/// </summary>
		[InjectSingleInstance (Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectSingleInstance (Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance (Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager2> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance (Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager3> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance (Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceManager10> DeviceManagerProvider { get; private set; }

		[InjectSingleInstance (Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager19> LanguageModelMgrProvider { get; private set; }

		/// <summary>
		/// InjectSpecificInstance takes an identifier string that picks the implementation, so
		/// editing or copying the string changes which object is injected even when the interface
		/// type stays the same.
		/// </summary>
		[InjectSpecificInstance ("{246F1999-6ACD-40EE-AA70-2A2CC6F5BC3C}")]
		public ISingleInstanceProvider<IGVLBuilder> GVLBuilderObjectProvider { get; private set; }

		[InjectSpecificInstance ("{FFBFA93A-B94D-45fc-A329-229860183B1D}")]
		public ISingleInstanceProvider<IGVLObject2> GVLObjectProvider { get; private set; }

		[InjectSpecificInstance ("{80B00ACE-B8B1-454a-83F8-F96F29308EC6}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IUndoManager> UndoMgrObjectProvider { get; private set; }

		[InjectSpecificInstance ("{7E01CF3C-2350-4b44-B59D-447C3B632DDD}")]
		public ISingleInstanceProvider<IObjectProperty> LogicalAppPropertyProvider { get; private set; }

		[InjectSpecificInstance ("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}")]
		public ISingleInstanceProvider<IArchiveWriter> ArchiveWriterObjectProvider { get; private set; }

		[InjectSpecificInstance ("{781B4FAF-2BE2-4496-806E-D41836C2828D}")]
		public ISingleInstanceProvider<IChangeForceValueService> ChangeForceValueServiceProvider { get; private set; }

		[InjectSpecificInstance ("{ADB5CB65-8E1D-4a00-B70A-375EA27582F3}")]
		public ISingleInstanceProvider<IObject> StdLibmanObjectProvider { get; private set; }

		[InjectSpecificInstance ("{EF290667-72A3-4c4d-82F3-6CC077B4978D}")]
		public ISingleInstanceProvider<ILogicalObject> LogicalObjectProvider { get; private set; }

		[InjectSpecificInstance ("{865521D4-F39C-42B3-A803-984784EB391D}")]
		public ISingleInstanceProvider<ISafetyVersionService> SafetyVersionServiceProvider { get; private set; }

		/// <summary>
		/// The only property resolved with InjectAnyInstance, so it yields an IAnyInstanceProvider
		/// instead of a single-instance provider.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IEmbeddedDiffViewerFactory> AnyEmbeddedDiffViewerFactoryProvider { get; private set; }

		[InjectSpecificInstance ("{6A26B555-F67E-4e21-B117-FABA5BCE1B79}")]
		public ISingleInstanceProvider<IPrintEngine2> PrintEngineProvider { get; private set; }

		/// <summary>
		/// Optional = true appears only here, so this is the one dependency whose absence is
		/// allowed; code reading LibraryLoaderProvider may find no library loader behind it.
		/// </summary>
		[InjectSingleInstance (Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader10> LibraryLoaderProvider { get; private set; }

		/// <summary>
		/// Combines an identifier string with Shared = true, so the instance is chosen by
		/// identifier yet comes through a shared provider. SafetyColorsProvider below is resolved
		/// the same way.
		/// </summary>
		[InjectSpecificInstance ("{360129DD-EB39-4aca-BFF4-EF13014A2909}", Shared = true)]
		public ISharedSingleInstanceProvider<ICheckerService> SafetyCheckerServiceProvider { get; private set; }

		[InjectSpecificInstance ("{FC219EFA-AD09-425e-9F61-DD7D291245D0}")]
		public ISingleInstanceProvider<IArchiveReader> ArchiveReaderObjectProvider { get; private set; }

		[InjectSpecificInstance ("{7C7CB79F-1A93-490b-A445-0323F024BFD1}")]
		public ISingleInstanceProvider<IDiffEngine> DiffEngineProvider { get; private set; }

		[InjectSingleInstance (Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

		[InjectSingleInstance (Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance (Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSpecificInstance ("{BB638AD5-B61D-4e5e-AF2A-C68E0100BFEB}")]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderObjectProvider { get; private set; }

		[InjectSpecificInstance ("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}")]
		public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

		[InjectSpecificInstance ("{4AB2883E-BB1C-481b-99D3-6358597AE9CF}")]
		public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }

		[InjectSpecificInstance ("{B06828CD-F400-4f26-AB61-EE945B3E0264}")]
		public ISingleInstanceProvider<IInstanceCallsInputAssistantCategory> InstanceCallsInputAssistantCategoryProvider { get; private set; }

		[InjectSpecificInstance ("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}")]
		public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

		[InjectSpecificInstance ("{491054F1-852B-4fbe-B724-C1F05AE81B9E}")]
		public ISingleInstanceProvider<ILabelsInputAssistantCategory> LabelsInputAssistantCategoryProvider { get; private set; }

		[InjectSpecificInstance ("{B0304E91-5611-4b45-B847-B92AF7911903}")]
		public ISingleInstanceProvider<ISafetyNWLEditor2> SafetyNWLEditorProvider { get; private set; }

		[InjectSingleInstance (Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSpecificInstance ("{DE65D390-026E-4AC9-B88F-4FA3CE25114E}", Shared = true)]
		public ISharedSingleInstanceProvider<ISafetyColorsProvider> SafetyColorsProvider { get; private set; }

		[InjectSingleInstance (Shared = true)]
		public ISharedSingleInstanceProvider<IEditorService> EditorServiceProvider { get; private set; }

		/// <summary>
		/// Several properties share the IStandardCommand type and differ only in their identifier
		/// strings, so the string, not the type, decides which command each one delivers.
		/// </summary>
		[InjectSpecificInstance ("{D19A9182-FC62-4EA5-BD01-CAD58E092281}")]
		public ISingleInstanceProvider<IStandardCommand> GotoDefinitionCommandProvider { get; private set; }

		[InjectSpecificInstance ("{9642A0A0-11C3-4090-998F-03CB7E33B921}")]
		public ISingleInstanceProvider<IViewFactory> LegacyCrossRefViewFactoryProvider { get; private set; }

		[InjectSpecificInstance ("{356E4A32-5638-4565-915A-DE143FE91BFC}")]
		public ISingleInstanceProvider<IStandardCommand> LegacyCrossRefCommandProvider { get; private set; }

		[InjectSpecificInstance ("{94201411-71C8-4A93-A861-A2887DB6BC1E}")]
		public ISingleInstanceProvider<IStandardCommand> LegacyBrowseCrossReferencesCommandProvider { get; private set; }

		[InjectSpecificInstance ("{8184767E-1AE4-4071-A04D-A7E9D5A678F1}")]
		public ISingleInstanceProvider<IStandardCommand> SendSaveArchiveCommandProvider { get; private set; }

		[InjectSpecificInstance ("{06AF8574-32BA-4ef2-A9FA-DA024E0A9311}")]
		public ISingleInstanceProvider<IStandardCommand> DocumentCommandProvider { get; private set; }

		[InjectSpecificInstance ("{7D2665C9-3F4A-4df1-A514-899FB70DF440}")]
		public ISingleInstanceProvider<IStandardCommand> PrintCommandProvider { get; private set; }

		[InjectSpecificInstance ("{02867743-ec58-47a2-ae84-4eeaa6617bb0}")]
		public ISingleInstanceProvider<IModelessEditorViewFactory> DeviceEditorFactoryProvider { get; private set; }

		[InjectSpecificInstance ("{5861CD6F-95FF-4614-B597-9845CC9988E7}")]
		public ISingleInstanceProvider<ILogicalDevice> LogicalDeviceProvider { get; private set; }
	}
}
