// Written from its callers (the object manager, the project and the transaction data of this part): the project's
// storage format. It keeps the saved state of each object of an open project (a copy of its object, its name and
// parent) and the project's auxiliary files in memory, and stores a project as plain XML:
//   <Project Profile="name">
//     <Object Guid="{..}" Parent="{..}" Name=".." Type="{type guid}"/>
//     <Auxiliary Name="..">base64</Auxiliary>
//   </Project>
// An object is created again through the component manager by its type guid; one whose type is not loaded stays an
// unknown object and is stored again under its own type. The plain format keeps no entry streams of single objects and does not encrypt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using ELREVIA.ProjectFormat;
using ELREVIA.ProjectFormat.Engine;
using ELREVIA.ProjectFormat.ProjectContext;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager.V3ProjectFormat
{
	internal class V3ProjectFormat : IV3ProjectFormat, IProjectFormatProfileSupport
	{
		private sealed class SavedObject
		{
			public Guid ParentObjectGuid;
			public string Name;
			public IObject Object;
		}

		private readonly Dictionary<Guid, SavedObject> _savedObjects = new Dictionary<Guid, SavedObject>();
		private readonly Dictionary<string, byte[]> _auxiliaries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		/// <summary>The stored type of the objects read back as unknown objects (their type is not installed), by object guid.</summary>
		private readonly Dictionary<Guid, Guid> _unknownTypeGuids = new Dictionary<Guid, Guid>();
		private readonly IV3ProjectContext _context;
		private IProjectFacadeForStorage _project;

		public V3ProjectFormat(IProfileInformation profileInformation, IProjectRecovery projectRecovery, bool storageCreationMode)
		{
			ProfileInformation = profileInformation;
			Recovery = projectRecovery;
		}

		public V3ProjectFormat(IV3ProjectContext context, IProjectRecovery projectRecovery, IStorage storage)
		{
			_context = context ?? throw new ArgumentNullException(nameof(context));
			ProfileInformation = context.ExtractProfileInfo();
			Recovery = projectRecovery;
		}

		public IProfileInformation ProfileInformation { get; set; }

		public IProjectRecovery Recovery { get; }

		public ProjectCompressionLevel CompressionLevel { get; set; }

		public ISharedDataStorage SharedDataStorage => null;

		public IEncryptionStrategy EncryptionStrategy => null;

		public void Initialize(IProjectFacadeForStorage project)
		{
			_project = project ?? throw new ArgumentNullException(nameof(project));
		}

		public void Close()
		{
			_savedObjects.Clear();
			_auxiliaries.Clear();
		}

		public void OnAfterProjectLoadFinished()
		{
		}

		/// <summary>Reads the project from the stream of the context the format was made with.</summary>
		public void Load()
		{
			if (_context == null)
				throw new InvalidOperationException("The project format was made for a new project and has nothing to load.");
			Load(((IStreamBasedProjectContext)_context).Stream, _context.StreamName);
		}

		public void Load(Stream stream, string stStreamName)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			foreach (XmlElement element in doc.DocumentElement.SelectNodes("Object"))
			{
				Guid typeGuid = new Guid(element.GetAttribute("Type"));
				Guid objectGuid = new Guid(element.GetAttribute("Guid"));
				IObject obj = ComponentManager.Singleton.TryCreateInstance(typeGuid) as IObject;
				if (obj == null)
				{
					obj = new UnknownObject(new TypeLoadException("The type " + typeGuid.ToString("B") + " of the object " + element.GetAttribute("Name") + " is not installed."));
					_unknownTypeGuids[objectGuid] = typeGuid;
				}
				MetaObject metaObject = new MetaObject(_project.Handle, objectGuid, obj, element.GetAttribute("Name"));
				metaObject.ParentObjectGuid = new Guid(element.GetAttribute("Parent"));
				_savedObjects[objectGuid] = new SavedObject { ParentObjectGuid = metaObject.ParentObjectGuid, Name = metaObject.Name, Object = obj };
				_project.MetaObjects.Add(metaObject, false);
			}
			foreach (XmlElement element in doc.DocumentElement.SelectNodes("Auxiliary"))
				_auxiliaries[element.GetAttribute("Name")] = Convert.FromBase64String(element.InnerText);
			// The parents learn their children (and objects whose parent is gone are dropped).
			_project.FinishLoadProject(null);
		}

		public void Save(IArchiveReporter2 reporter)
		{
			if (_context == null)
				throw new InvalidOperationException("The project has no stream to save to: save it to a stream of its own.");
			Save(_context, reporter);
		}

		/// <summary>Writes the saved state of the project's objects and its auxiliary files to the context's stream.</summary>
		public void Save(IProjectContext context, IArchiveReporter2 reporter)
		{
			Stream stream = (context as IStreamBasedProjectContext)?.Stream
				?? throw new ArgumentException("The plain project format saves to streams only.", nameof(context));
			XmlDocument doc = new XmlDocument();
			XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("Project"));
			root.SetAttribute("Profile", (context as IProjectContextSupportsProfile)?.ProfileName ?? ProfileInformation?.ProfileName ?? string.Empty);
			foreach (KeyValuePair<Guid, SavedObject> entry in _savedObjects)
			{
				XmlElement element = (XmlElement)root.AppendChild(doc.CreateElement("Object"));
				element.SetAttribute("Guid", entry.Key.ToString("B"));
				element.SetAttribute("Parent", entry.Value.ParentObjectGuid.ToString("B"));
				element.SetAttribute("Name", entry.Value.Name);
				Guid typeGuid;
				if (!(entry.Value.Object is UnknownObject) || !_unknownTypeGuids.TryGetValue(entry.Key, out typeGuid))
					typeGuid = TypeGuidAttribute.FromObject(entry.Value.Object).Guid;
				element.SetAttribute("Type", typeGuid.ToString("B"));
			}
			foreach (KeyValuePair<string, byte[]> auxiliary in _auxiliaries)
			{
				XmlElement element = (XmlElement)root.AppendChild(doc.CreateElement("Auxiliary"));
				element.SetAttribute("Name", auxiliary.Key);
				element.InnerText = Convert.ToBase64String(auxiliary.Value);
			}
			doc.Save(stream);
		}

		public ITransactionObjectData CreateTransactionObjectData()
		{
			return new V3TransactionObjectData(_project, this);
		}

		/// <summary>The plain format keeps no entry streams: transactions do not back objects up through it.</summary>
		internal Stream CreateMetaEntryInputStream(Guid objectGuid)
		{
			return null;
		}

		internal Stream CreateObjectEntryInputStream(Guid objectGuid)
		{
			return null;
		}

		internal MetaObject FillMetaObject(Guid objectGuid, Stream metaData, Stream objectData)
		{
			throw new NotSupportedException("The plain project format keeps no entry streams.");
		}

		/// <summary>Puts the saved state back into the meta object (after a save was undone).</summary>
		public void FillMetaObject(IMetaObject metaObject)
		{
			SavedObject saved;
			if (!_savedObjects.TryGetValue(metaObject.ObjectGuid, out saved))
				return;
			MetaObject mo = (MetaObject)metaObject;
			mo.SetObject(Clone(saved.Object), true, -1);
		}

		public bool TryLoadObject(Guid objectGuid, out IObject obj, out IIncompleteDeserializationInfo incompleteDeserializationInfo)
		{
			incompleteDeserializationInfo = null;
			SavedObject saved;
			if (!_savedObjects.TryGetValue(objectGuid, out saved))
			{
				obj = null;
				return false;
			}
			obj = Clone(saved.Object);
			return true;
		}

		public bool SaveMetaObject(IMetaObject metaObject, bool handleStorageFormatIssues)
		{
			_savedObjects[metaObject.ObjectGuid] = new SavedObject
			{
				ParentObjectGuid = metaObject.ParentObjectGuid,
				Name = metaObject.Name,
				Object = Clone(metaObject.Object)
			};
			return true;
		}

		public void UnmarkMetaObjectAsDeleted(IMetaObject metaObject)
		{
		}

		public void Remove(Guid objectGuid)
		{
			_savedObjects.Remove(objectGuid);
		}

		public IEnumerable<string> GetAuxiliaries()
		{
			return _auxiliaries.Keys.ToArray();
		}

		public bool ExistsAuxiliary(string name)
		{
			return _auxiliaries.ContainsKey(name);
		}

		public void PutAuxiliary(string name, Stream readableStream)
		{
			MemoryStream copy = new MemoryStream();
			readableStream.CopyTo(copy);
			_auxiliaries[name] = copy.ToArray();
		}

		public void GetAuxiliary(string name, Stream writableStream)
		{
			byte[] data;
			if (!_auxiliaries.TryGetValue(name, out data))
				throw new FileNotFoundException("The project holds no auxiliary file " + name + ".", name);
			writableStream.Write(data, 0, data.Length);
		}

		public void LoadObjectsFromRecovery()
		{
		}

		public void Verify(string path, IEnumerable<Guid> projectAttributes, IProjectVerificationInformation projectVerificationInformation)
		{
		}

		public IEnumerable<Guid> GetUnserializableTypes(Profile profile)
		{
			return new Guid[0];
		}

		public IEnumerable<MissingTypeInformation2> GetMissingTypes()
		{
			return new MissingTypeInformation2[0];
		}

		public void EnableEncryption(string stPassword) => throw NotEncrypting();

		public void EnableDongleEncryption(IDongleEncryption dongleEncryption) => throw NotEncrypting();

		public void EnableX509Encryption(IList<X509Certificate2> circleOfTrust) => throw NotEncrypting();

		public void EnableIntegrityCheck() => throw NotEncrypting();

		public void DisableEncryption()
		{
		}

		private static NotSupportedException NotEncrypting()
		{
			return new NotSupportedException("The plain project format does not encrypt or sign projects.");
		}

		private static IObject Clone(IObject obj)
		{
			return obj is ICloneable cloneable ? (IObject)cloneable.Clone() : obj;
		}
	}
}
