/*
 * Defines the stored object that publishes symbols and events of an application. It persists the
 * information model identification, the symbol and event repositories, the root node text, a
 * namespace URI, an access-rights flag and the id generator state, each tagged with the storage
 * version that introduced it. The object looks up its owning device and application through the
 * object manager utilities. It uses them to build a default namespace URI and to create the
 * structured language model that PrecompileLanguageModelCreator fills in. Naming and placement
 * rules are delegated to the Infrastructure checkers.
 */
namespace ELREVIA.OpcUaSymbolPublishing {
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.ObjectManagerUtilities;
	using PELTELOR.ElreVia.Utilities;
	using ELREVIA.OpcUaInformationModelRepository;
	using ELREVIA.OpcUaSymbolPublishing.Domain.Events;
	using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.PreCompile;
	using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
	using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
	using System;
	using System.Linq;

	[TypeGuid("{877DB5CB-9CE4-448B-98E1-75C2D9368FEF}")]
	[StorageVersion("4.0.0.0")]
	public class OpcUaSymbolPublishingObject : GenericObject2, IOpcUaSymbolPublishingObject, ILanguageModelProvider, IStructuredLanguageModelProvider, ILanguageModelProviderWithDependencies {
		[DefaultSerialization(nameof(InformationModelId))]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue(null)]
		public IOpcUaInformationModelIdentification InformationModelId { get; private set; }

		[DefaultSerialization(nameof(SymbolRepository))]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue(null)]
		internal PublishedSymbolRepository SymbolRepository { get; set; }

		[DefaultSerialization(nameof(RootNodeIdentification))]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("4.0.0.0")]
		internal string RootNodeIdentification { get; set; }

		/// <summary>
		/// This property is stored under the key "Namespace", not under its own property name.
		/// </summary>
		[DefaultSerialization("Namespace")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("4.0.0.0")]
		internal string InformationModelNamespace { get; set; }

		[DefaultSerialization(nameof(UseUsermanagmentForAccessRights))]
		[DefaultDuplication(DuplicationMethod.Value)]
		[StorageVersion("4.2.0.0")]
		[StorageDefaultValue(false)]
		internal bool UseUsermanagmentForAccessRights { get; set; }

		/// <summary>
		/// The generator is created once with the object. Persistence goes through
		/// UniqueIdGeneratorString, whose setter restores state into this same instance instead of
		/// replacing it.
		/// </summary>
		private readonly InstanceIdentifierUniqueIdGenerator _idGen = new InstanceIdentifierUniqueIdGenerator();

		/// <summary>
		/// Duplicated by value, so a copy receives the stored text and restores it into its own
		/// generator, continuing the numbering from the same state.
		/// </summary>
		[DefaultSerialization("UniqueIdGenerator")]
		[DefaultDuplication(DuplicationMethod.Value)]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue(null)]
		private string UniqueIdGeneratorString {
			get {
				return _idGen.StoreToString();
			}
			set {
				_idGen.RestoreFromString(value);
			}
		}

		/// <summary>
		/// The initializer gives an empty repository even after the parameterless constructor; the
		/// other constructor replaces it with a new empty one.
		/// </summary>
		[DefaultSerialization(nameof(EventRepository))]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("4.1.0.0")]
		internal PublishedEventRepository EventRepository { get; set; } = new PublishedEventRepository();

		/// <summary>
		/// Leaves InformationModelId, SymbolRepository and the string properties null until they
		/// are assigned or restored.
		/// </summary>
		public OpcUaSymbolPublishingObject() {
		}

		public OpcUaSymbolPublishingObject(IOpcUaInformationModelIdentification informationModelId) {
			InformationModelId = informationModelId;
			SymbolRepository = new PublishedSymbolRepository();
			EventRepository = new PublishedEventRepository();
		}

		/// <summary>
		/// Requires MetaObject to be set and the object to lie under a device and an application.
		/// The stubs are read from the primary project, and the URI path ends in device,
		/// application and object name.
		/// </summary>
		internal void CreateDefaultNamespace() {
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			this.GetParentGuids(out var deviceGuid, out var applicationObjectGuid);
			var deviceObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, deviceGuid);
			var applicationObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, applicationObjectGuid);
			// Escaping turns characters such as spaces into percent codes, so an application named
			// "My App" appears as "My%20App".
			InformationModelNamespace = Uri.EscapeUriString("http://elrevia.com/" + deviceObjectStub.Name + "/" + applicationObjectStub.Name + "/" + this.MetaObject.Name);
		}

		public IMetaObject MetaObject { get; set; }

		public Guid Namespace {
			get { return OpcUaSymbolPublishingObjectFactory.POU_NAMESPACE; }
		}

		public bool CanRename { get { return true; } }

		public IEmbeddedObject[] EmbeddedObjects {
			get { return new IEmbeddedObject[] { }; }
		}

		public IUniqueIdGenerator UniqueIdGenerator {
			get { return _idGen; }
		}

		public bool AcceptsChildObject(Type childObjectType) {
			return ObjectRelationshipChecks.AcceptsChildObject(childObjectType);
		}

		public bool AcceptsParentObject(IObject parentObject) {
			return ObjectRelationshipChecks.AcceptsParentObject(parentObject);
		}

		public bool CheckName(string stName) {
			return ObjectNameConflictChecker.IsObjectNameValidIEC(stName);
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects) {
			return 0;
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord) {
			return string.Empty;
		}

		/// <summary>
		/// Only the id part of the split position is used, matched against symbol ids. A symbol
		/// named "Speed" yields "Symbol Speed", and an unknown id yields an empty string.
		/// </summary>
		public string GetPositionText(long nPosition) {
			PositionHelper.SplitPosition(nPosition, out var positionId, out short _);
			var publishedSymbol = SymbolRepository.All().FirstOrDefault(ms => positionId == ms.Id);
			if (publishedSymbol == null) {
				return string.Empty;
			}
			return "Symbol " + publishedSymbol.Name;
		}

		public void HandleRenamed() {
		}

		/// <summary>
		/// Names the parent object, taken from MetaObject, as the only object to update.
		/// </summary>
		public Guid[] ObjectsToUpdate {
			get { return new[] { MetaObject.ParentObjectGuid }; }
		}

		/// <summary>
		/// Creates the model keyed by application, device and this object, lets
		/// PrecompileLanguageModelCreator add to it, and returns that same instance. The builder
		/// must implement ILanguageModelBuilder3, or the cast throws InvalidCastException.
		/// </summary>
		public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder) {
			this.GetParentGuids(out var deviceObjectGuid, out var applicationObjectGuid);
			var languageModel = lmbuilder.CreateLanguageModel(applicationObjectGuid, deviceObjectGuid, this.MetaObject.ObjectGuid, string.Empty);
			var precompileLanguageModelCreator = new PrecompileLanguageModelCreator(this, (ILanguageModelBuilder3)lmbuilder, languageModel, applicationObjectGuid);
			precompileLanguageModelCreator.ProvidePrecompileLanguageModel();
			return languageModel;
		}

		public string GetLanguageModel() {
			return string.Empty;
		}

		/// <summary>
		/// Both owners are looked up from this object's guid in its own project. The results are
		/// used without a null check, so the object must lie under both a device and an
		/// application.
		/// </summary>
		internal void GetParentGuids(out Guid deviceGuid, out Guid applicationGuid) {
			var applicationObjectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(this.MetaObject.ProjectHandle, this.MetaObject.ObjectGuid, typeof(IApplicationObject));
			var owningDeviceStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(this.MetaObject.ProjectHandle, this.MetaObject.ObjectGuid, typeof(IDeviceObject));
			deviceGuid = owningDeviceStub.ObjectGuid;
			applicationGuid = applicationObjectStub.ObjectGuid;
		}

		/// <summary>
		/// Private generator whose explicit IUniqueIdGenerator members each forward to the
		/// DefaultUniqueIdGenerator base. It is exposed through UniqueIdGenerator and persisted
		/// through UniqueIdGeneratorString.
		/// </summary>
		private class InstanceIdentifierUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator {

			void IUniqueIdGenerator.Reset() {
				base.Reset();
			}

			long IUniqueIdGenerator.GetNext(bool bMarkAsUsed) {
				return base.GetNext(bMarkAsUsed);
			}

			void IUniqueIdGenerator.Use(long nId) {
				base.Use(nId);
			}

			bool IUniqueIdGenerator.IsUsed(long nId) {
				return base.IsUsed(nId);
			}

			void IUniqueIdGenerator.RestoreFromString(string st) {
				base.RestoreFromString(st);
			}

			string IUniqueIdGenerator.StoreToString() {
				return base.StoreToString();
			}
		}

	}
}
