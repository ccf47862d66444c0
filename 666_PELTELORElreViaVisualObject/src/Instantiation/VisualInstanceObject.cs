using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.Instantiation
{
	[TypeGuid("{B3A21D77-F4F3-44AB-9176-F486953F5497}")]
	[StorageVersion("3.3.0.0")]
	public class VisualInstanceObject : GenericObject2, IVisualInstanceObject
	{
		[DefaultSerialization("Id"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private IVisualObjectIdentification _id = new VisualObjectIdentification();

		/// <summary>
		/// Created new for each instance, so every instance gets its own freshly generated GvlGuid
		/// for the generated code.
		/// </summary>
		[DefaultSerialization("LanModData"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private LanguageModelData _lmData = new LanguageModelData();

		/// <summary>
		/// Derived values that only UpdateNames rewrites: the qualified name becomes the
		/// registration name and the target of the single-segment check in CheckAndGetErrors.
		/// </summary>
		[DefaultSerialization("QualVisuName"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private string _stQualifiedName = string.Empty;

		[DefaultSerialization("VisuName"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private string _stName = string.Empty;

		/// <summary>
		/// Has no serialization attribute, so it is not part of the stored data; GetLanguageModel,
		/// UpdateNames, CheckAndGetErrors and MessageGuid all read the owning meta object through
		/// it.
		/// </summary>
		private IMetaObject _metaObject;

		public string QualifiedVisualizationName
		{
			get { return _stQualifiedName; }
		}

		public string VisualizationName
		{
			get { return _stName; }
		}

		public IVisualObjectIdentification VisualizationIdentification
		{
			get { return _id; }
			// The new identification is checked whenever it names an object;
			// an empty identification clears the reference.
			set
            {
                if (value == null)
                    throw new ArgumentNullException("VisualizationIdentification");

                if (value.ObjectGuid != Guid.Empty &&
                    ObjectUtils.FindVisualObject(value.LibraryDisplayName, value.ObjectGuid) == null)

					throw new VisualObjectNotExistingException(value);

                _id = value;
                // Runs only after validation succeeds, so the names always match the
                // identification that was accepted.
                UpdateNames();
            }
		}

		/// <summary>
		/// Looks the object up again on each access, with no caching, and yields null when the
		/// library or GUID cannot be resolved.
		/// </summary>
		private IMetaObjectStub ReferencedObjectStubIfAvailable
		{
			get { return ObjectUtils.FindVisualObject(_id.LibraryDisplayName, _id.ObjectGuid); }
		}

		/// <summary>
		/// Unlike ReferencedObjectStubIfAvailable, a missing target throws instead of returning
		/// null.
		/// </summary>
		public IMetaObjectStub VisualObjectStub
		{
			get
			{
				IMetaObjectStub mos = ReferencedObjectStubIfAvailable;
				if (mos == null)
					throw new VisualObjectNotExistingException(_id);
				return mos;
			}
		}

		public bool ExistsVisualObject()
		{
			return ReferencedObjectStubIfAvailable != null;
		}

		#region IObject Members

		public new int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Common.CheckRelationships(parentObject, childObjects);
		}

		public new bool CanRename
		{
			get { return true; }
		}

		public new bool AcceptsChildObject(Type childObjectType)
		{
			return Common.AcceptsChildObject(childObjectType);
		}

		public new Guid Namespace
		{
			get { return Guids.NamespaceGuid; }
		}

		public new void HandleRenamed()
		{}

		public new string GetPositionText(long nPosition)
		{
			return null;
		}
		#endregion

		#region IGenericObject Members

		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set { _metaObject = value; }
		}

		/// <summary>
		/// Accepts any non-empty string, including one made only of whitespace.
		/// </summary>
		public bool CheckName(string stName)
		{
			return stName != null && stName.Length > 0;
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return null; }
		}

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return null; }
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return null;
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(parentObject);
		}

		#endregion

		#region ILanguageModelProvider Members

		/// <summary>
		/// Builds a language-model element holding the application GUID, and the library id for
		/// library projects. Its content is either registration code or, when CheckAndGetErrors
		/// reports something, a dummy POU that surfaces the message.
		/// </summary>
		public string GetLanguageModel()
		{
			if (_metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");

			// When provision is deferred, an empty string is returned and no XML is built.
			if (DeferredVisualObjectLanguageModelProvision.Singleton.DeferObjectIfNecessary(this))
				return string.Empty;

			StringWriter returnWriter = new StringWriter();
			XmlWriter writer = null;

			try
			{
				writer = new XmlTextWriter(returnWriter);
				writer.WriteStartElement("language-model");
                writer.WriteAttributeString("application-id",
					_metaObject.ParentObjectGuid.ToString());

				IProject parentProject = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
				Debug.Assert(parentProject != null);
				if(parentProject.Library)
                    writer.WriteAttributeString("library-id", parentProject.Id);

				ILibraryIdentifiers libIds = LibraryIdentifiersFactory.CreateLibraryIdentifiers(_metaObject);

				// A null result means no problems were found. A warning also takes the dummy-POU
				// branch, so the warning replaces the generated registration code.
				string stErrorsIfAny = CheckAndGetErrors();
				if(stErrorsIfAny == null)
				{
					IVisualizationProfile profile = Utilities.GetActiveVisualizationProfile();
					Debug.Assert(profile != null);
					IMetaObjectStub visuObjStub = ReferencedObjectStubIfAvailable;
					// The registration name is the qualified name with "__vis" appended, e.g.
					// "Lib.Main" becomes "Lib.Main__vis"; the stub may be null here, and
					// IncludeNotExistingError lets the generator report that.
					VisuRegistrationObject vObj =
						VisuRegistrationObject.CreateWithOptionalMos(_stQualifiedName + "__vis",
							VisualUsageType.NoUsage, visuObjStub);

					VisuRegistrationCodeGeneration codeGen =
						new VisuRegistrationCodeGeneration(_lmData.InstanceDescription,
						_lmData.GvlGuid, vObj, MessageGuid, false, libIds,
						profile.CalculateCompatibilityId());
					codeGen.IncludeNotExistingError = true;

					writer.WriteRaw(codeGen.LanguageModelEntry);
				}
				else
				{
					writer.WriteStartElement("pou");
					writer.WriteAttributeString("id", XmlConvert.ToString(_lmData.GvlGuid));
					writer.WriteAttributeString("name", "__dummy");
					writer.WriteElementString("interface", "{implicit on}\r\nFUNCTION __dummy : BOOL\r\n{implicit off}");

					string pouBody = MessageGuid + ";\r\n" + stErrorsIfAny;
					writer.WriteElementString("body", pouBody);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
			finally
			{
				if(returnWriter != null)
					returnWriter.Close();
				if(writer != null)
					writer.Close();
			}

			return returnWriter.ToString();
		}

		#endregion

		/// <summary>
		/// A non-empty GUID takes the name from the found stub and builds the qualified name
		/// relative to the parent application; an empty GUID clears both names.
		/// </summary>
		private void UpdateNames()
		{
			IMetaObjectStub mosStub = ObjectUtils.FindVisualObject(_id.LibraryDisplayName, _id.ObjectGuid);
			if(_id.ObjectGuid != Guid.Empty)
			{
				Debug.Assert(mosStub != null);
				_stName = mosStub.Name;
				_stQualifiedName = VisuNameUtils.GetFullVisuname(mosStub, _metaObject.ParentObjectGuid);
			}
			else
				_stName = _stQualifiedName = string.Empty;
			}

		/// <summary>
		/// Checks run in a fixed order: a missing profile returns at once as a show_compile error;
		/// then an empty or blank qualified name gives a warning; then a name without a dot, such
		/// as "MainVisu", is compared case-insensitively with the visual objects directly under the
		/// application, and a match gives an error. "Lib.MainVisu" splits into two parts and skips
		/// that check.
		/// </summary>
		private string CheckAndGetErrors()
		{
			string stErrorMsg = null;

			// issue global profile errors first
			string stGlobalChecks = GlobalErrorChecks.CheckProfileAvailable();
			if(stGlobalChecks != null)
				return string.Format("{{error '{0}' show_compile}}", stGlobalChecks);
			else if(_stQualifiedName == null || _stQualifiedName.Trim().Length == 0)
				stErrorMsg = string.Format("{{warning '{0}'}}",
					APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "NoVisuReferenceConfigured_Warning"));
			else
			{
				string[] ids = _stQualifiedName.Split('.');
				if (ids.Length == 1)
				{
					IMetaObjectStub appMos = APEnvironment.ObjectMgr.GetMetaObjectStub(
						_metaObject.ProjectHandle,
						_metaObject.ParentObjectGuid);
					foreach (Guid g in appMos.SubObjectGuids)
					{
						IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, g);
						if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType) &&
							mos.Name.Equals(ids[0], StringComparison.OrdinalIgnoreCase)) {
							stErrorMsg = string.Format("{{error '{0}'}}",
								APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "ReferenceToAppVisuNotAllowed"));
						}
					}
				}
			}

			return stErrorMsg;
		}

		private string MessageGuid
		{
			get
			{
				Debug.Assert(_metaObject != null);
				return string.Format("{{messageguid '{0}'}}", _metaObject.ObjectGuid);
			}
		}

	}

	/// <summary>
	/// A stored reference to a visualization, given by library display name (empty outside
	/// libraries) and object GUID, plus the last known object name. When the read-only flag is set,
	/// every setter and Clear throw.
	/// </summary>
	[TypeGuid("{393E8279-4352-49C8-BC4C-3007620081DA}")]
	[StorageVersion("3.3.0.0")]
	public class VisualObjectIdentification : GenericObject2, IVisualObjectIdentification2
	{
		[DefaultSerialization("ObjectGuid"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _gdObject;

		/// <summary>
		/// Data stored without this field loads as false, i.e. editable; only the second
		/// constructor can set it.
		/// </summary>
		[DefaultSerialization("ReadOnly"), StorageVersion("3.4.0.0"), StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.New)]
		private bool _bReadOnly;

        [DefaultSerialization("LibDispName"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private string _stLibName = string.Empty;

		[DefaultSerialization("ObjectName"), StorageVersion("3.5.8.0"), StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.New)]
		private string _stObjectName = string.Empty;

		public VisualObjectIdentification()
		{}

		/// <summary>
		/// The library name is filled only when the object's project is a library, otherwise it
		/// stays empty; an unknown project handle throws.
		/// </summary>
		public VisualObjectIdentification(IMetaObjectStub mos, bool bReadOnly)
		{
			if(mos == null)
				throw new ArgumentNullException("mos");

			PELTELOR.ElreVia.Core.IProject project =
				APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle);
			if(project == null)
				throw new InvalidOperationException(string.Format("Invalid Project handle {0} referenced", mos.ProjectHandle));
			
			_stLibName = project.Library ? project.Id : string.Empty;
			_gdObject = mos.ObjectGuid;

			_bReadOnly = bReadOnly;

			_stObjectName = mos.Name;
		}

		#region IVisualObjectIdentification Members

		public string LibraryDisplayName
		{
			get { return _stLibName; }
			set
			{
				if(value == null)
					throw new ArgumentNullException("LibraryDisplayName");
				if(_bReadOnly)
					throw new InvalidOperationException("This identification must not be altered");

				_stLibName = value;
			}
		}

		public Guid ObjectGuid
		{
			get { return _gdObject; }
			set
			{
				if(_bReadOnly)
					throw new InvalidOperationException("This identification must not be altered");
				_gdObject = value;
			}
		}

		/// <summary>
		/// Resets the GUID and library name but leaves ObjectName unchanged.
		/// </summary>
		public void Clear()
		{
			if(_bReadOnly)
				throw new InvalidOperationException("This identification must not be altered");
			_gdObject = Guid.Empty;
			_stLibName = string.Empty;
		}
		#endregion

		#region IVisualObjectIdentification2 Members

		public string ObjectName
		{
			get { return _stObjectName; }
			set
			{
				if(_bReadOnly)
					throw new InvalidOperationException("This identification must not be altered");
				_stObjectName = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// Carries the FB description used to register the visualization and the GVL GUID; both are
	/// produced in the constructor, so each new instance has a distinct GUID.
	/// </summary>
	[TypeGuid("{A1B9809B-F10A-46B8-8D9B-3FCB2CD6CB9C}")]
	[StorageVersion("3.3.0.0")]
	class LanguageModelData : GenericObject2
	{
		[DefaultSerialization("InstFb"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private GenericFbDescription _descInstantiationFb;

		[DefaultSerialization("GuidGvl"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _gdGvl;

		public LanguageModelData()
		{
			_descInstantiationFb = GenericFbDescription.CreateVisuRegisterDescription();
			_gdGvl = Guid.NewGuid();
		}


		public GenericFbDescription InstanceDescription
		{
			get { return _descInstantiationFb; }
		}

		public Guid GvlGuid
		{
			get { return _gdGvl; }
		}
	}

	/// <summary>
	/// Abstract with a protected constructor, so it only serves as a holder for the static
	/// namespace GUID returned by VisualInstanceObject.Namespace.
	/// </summary>
	abstract class Guids
	{
		public static readonly Guid NamespaceGuid = new Guid("{FA65F0A5-32AB-4682-B630-26E62F7F2FD2}");

		protected Guids()
		{}
	}
}
