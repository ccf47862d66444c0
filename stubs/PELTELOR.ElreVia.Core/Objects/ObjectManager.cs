// Stand-in for the IDE platform's object manager, the host's object storage (not rebuilt). It keeps
// the objects of each open project in memory and stores a project as plain XML:
//   <Project Profile="name">
//     <Object Guid="{..}" Parent="{..}" Name=".." Type="{type guid}">
//       <SVFolder View="{structured view}" Parent="{object the folder belongs to}"/>
//     </Object>
//   </Project>
// Objects are created through the component manager by their type guid; an object whose type is not
// loaded is kept as it is stored. Members that no caller uses are not hosted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IObjectManager")]
   public partial class ObjectManager : IObjectManager8
   {
      private sealed class Project
      {
         public string ProfileName;
         public string WorkingFolder;
         public DateTime LastChange = DateTime.Now;
         public readonly List<MetaObject> Objects = new List<MetaObject>();
         public IUndoManager UndoManager;
         /// <summary>The project's auxiliary files (plug-in data stored beside its objects), by name.</summary>
         public readonly Dictionary<string, byte[]> AuxiliaryFiles = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

         public MetaObject Find(Guid objectGuid)
         {
            return Objects.FirstOrDefault(o => o.ObjectGuid == objectGuid);
         }
      }

      private readonly Dictionary<int, Project> _projects = new Dictionary<int, Project>();
      private int _nNextHandle;

      private Project GetProject(int nProjectHandle)
      {
         Project project;
         if (!_projects.TryGetValue(nProjectHandle, out project))
         {
            throw new ArgumentException("No project is open under the handle " + nProjectHandle + ".", "nProjectHandle");
         }
         return project;
      }

      private MetaObject GetObject(int nProjectHandle, Guid objectGuid)
      {
         MetaObject metaObject = GetProject(nProjectHandle).Find(objectGuid);
         if (metaObject == null)
         {
            throw new ArgumentException("The project holds no object " + objectGuid.ToString("B") + ".", "objectGuid");
         }
         return metaObject;
      }

      public int LoadProject(Stream stream, string stStreamName, string stWorkingFolder)
      {
         XmlDocument doc = new XmlDocument();
         doc.Load(stream);
         int nHandle = _nNextHandle++;
         Project project = new Project { ProfileName = doc.DocumentElement.GetAttribute("Profile"), WorkingFolder = stWorkingFolder };
         foreach (XmlElement element in doc.DocumentElement.SelectNodes("Object"))
         {
            Guid typeGuid = new Guid(element.GetAttribute("Type"));
            IObject obj = ComponentManager.Singleton.TryCreateInstance(typeGuid) as IObject ?? new UnknownObject(typeGuid);
            List<IObjectProperty> properties = new List<IObjectProperty>();
            XmlNodeList svFolders = element.SelectNodes("SVFolder");
            if (svFolders.Count > 0)
            {
               SVFoldersProperty property = new SVFoldersProperty();
               foreach (XmlElement svFolder in svFolders)
               {
                  property.ParentObjects[new Guid(svFolder.GetAttribute("View"))] = new Guid(svFolder.GetAttribute("Parent"));
               }
               properties.Add(property);
            }
            project.Objects.Add(new MetaObject(nHandle, new Guid(element.GetAttribute("Guid")), new Guid(element.GetAttribute("Parent")),
               element.GetAttribute("Name"), obj, properties.ToArray()));
         }
         _projects.Add(nHandle, project);
         return nHandle;
      }

      /// <summary>
      /// Stores the project under the active profile where one is chosen.
      /// </summary>
      public void SaveProject(int nProjectHandle, Stream stream, string stStreamName)
      {
         Project project = GetProject(nProjectHandle);
         project.ProfileName = ComponentManager.Singleton.ActiveProfileName ?? project.ProfileName;
         XmlDocument doc = new XmlDocument();
         XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("Project"));
         root.SetAttribute("Profile", project.ProfileName);
         foreach (MetaObject metaObject in project.Objects)
         {
            XmlElement element = (XmlElement)root.AppendChild(doc.CreateElement("Object"));
            element.SetAttribute("Guid", metaObject.ObjectGuid.ToString("B"));
            element.SetAttribute("Parent", metaObject.ParentObjectGuid.ToString("B"));
            element.SetAttribute("Name", metaObject.Name);
            UnknownObject unknown = metaObject.Object as UnknownObject;
            Guid typeGuid = unknown != null ? unknown.TypeGuid : ((TypeGuidAttribute)Attribute.GetCustomAttribute(metaObject.Object.GetType(), typeof(TypeGuidAttribute))).Guid;
            element.SetAttribute("Type", typeGuid.ToString("B"));
            foreach (SVFoldersProperty property in metaObject.Properties.OfType<SVFoldersProperty>())
            {
               foreach (KeyValuePair<Guid, Guid> entry in property.ParentObjects)
               {
                  XmlElement svFolder = (XmlElement)element.AppendChild(doc.CreateElement("SVFolder"));
                  svFolder.SetAttribute("View", entry.Key.ToString("B"));
                  svFolder.SetAttribute("Parent", entry.Value.ToString("B"));
               }
            }
         }
         doc.Save(stream);
      }

      public bool GetProfile(int nProjectHandle, out Profile profile, out string stProfileName)
      {
         stProfileName = GetProject(nProjectHandle).ProfileName;
         profile = ComponentManager.Singleton.ProfileList.GetProfiles().Contains(stProfileName, StringComparer.OrdinalIgnoreCase)
            ? ComponentManager.Singleton.ProfileList.GetProfile(stProfileName) : null;
         return profile != null;
      }

      public bool ExistsProject(int nProjectHandle)
      {
         return _projects.ContainsKey(nProjectHandle);
      }

      public void CloseProject(int nProjectHandle)
      {
         GetProject(nProjectHandle);
         _projects.Remove(nProjectHandle);
      }

      public string GetWorkingFolder(int nProjectHandle)
      {
         return GetProject(nProjectHandle).WorkingFolder;
      }

      public DateTime GetLastChange(int nProjectHandle)
      {
         return GetProject(nProjectHandle).LastChange;
      }

      public int GetObjectCount(int nProjectHandle)
      {
         return GetProject(nProjectHandle).Objects.Count;
      }

      public Guid[] GetAllObjects(int nProjectHandle)
      {
         return GetProject(nProjectHandle).Objects.Select(o => o.ObjectGuid).ToArray();
      }

      public bool ExistsObject(int nProjectHandle, Guid objectGuid)
      {
         return GetProject(nProjectHandle).Find(objectGuid) != null;
      }

      public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid)
      {
         return new MetaObjectStub(GetObject(nProjectHandle, objectGuid));
      }

      public IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid)
      {
         return GetObject(nProjectHandle, objectGuid);
      }

      /// <summary>
      /// A copy of the object that the caller changes; SetObject stores it.
      /// </summary>
      public IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid)
      {
         return GetObject(nProjectHandle, objectGuid).Clone();
      }

      public void SetObject(IMetaObject metaObject, bool bCommit, object editor)
      {
         MetaObject modified = (MetaObject)metaObject;
         if (!bCommit)
         {
            return;
         }
         Project project = GetProject(modified.ProjectHandle);
         project.Objects[project.Objects.IndexOf(GetObject(modified.ProjectHandle, modified.ObjectGuid))] = modified.Clone();
         project.LastChange = DateTime.Now;
      }

      /// <summary>
      /// The names from the root down to the object, joined with dots.
      /// </summary>
      public string GetDottedFullName(int nProjectHandle, Guid objectGuid)
      {
         return string.Join(".", GetObjectNamePath(nProjectHandle, objectGuid));
      }

      public string GetFullName(int nProjectHandle, Guid objectGuid)
      {
         return string.Join("/", GetObjectNamePath(nProjectHandle, objectGuid));
      }

      public string[] GetObjectNamePath(int nProjectHandle, Guid objectGuid)
      {
         Project project = GetProject(nProjectHandle);
         List<string> names = new List<string>();
         for (MetaObject metaObject = GetObject(nProjectHandle, objectGuid); metaObject != null && names.Count <= project.Objects.Count;
            metaObject = project.Find(metaObject.ParentObjectGuid))
         {
            names.Insert(0, metaObject.Name);
         }
         return names.ToArray();
      }

      private static NotSupportedException NotHosted()
      {
         return new NotSupportedException("The object manager stand-in does not host this member.");
      }

      public IObjectFactoryManager ObjectFactoryManager => HostObjectFactoryManager.Instance;
      public IProjectConverterFactoryManager ProjectConverterFactoryManager => HostProjectConverterFactoryManager.Instance;
      public int ImportProject(IProjectConverter converter, Stream stream, string stStreamName, string stWorkingFolder) => throw NotHosted();
      public void FinishLoadProject(int nProjectHandle) => throw NotHosted();
      public bool IsLoadProjectFinished(int nProjectHandle, out int nObjectsRemaining) => throw NotHosted();
      /// <summary>
      /// Creating a project throws NotSupportedException in this stub, unlike the platform's object
      /// manager, which creates a new, empty project and returns its handle; a project exists here
      /// only once LoadProject has read it from a stream.
      /// </summary>
      public int CreateProject(string stWorkingFolder) => throw NotHosted();
      public IUndoManager GetUndoManager(int nProjectHandle) => GetProject(nProjectHandle).UndoManager ?? (GetProject(nProjectHandle).UndoManager = (IUndoManager)ComponentManager.Singleton.CreateInstanceOf(typeof(IUndoManager)));
      public Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex) => AddObjectToProject(nProjectHandle, parentObjectGuid, objectGuid, obj, stName, nIndex);
      public void ImportObject(byte[] metaObjectData, byte[] objectData, out Guid parentObjectGuid, out Guid objectGuid, out IObject obj, out string stName, out IObjectProperty[] properties) => throw NotHosted();
      public void ExportObject(int nProjectHandle, Guid objectGuid, out byte[] metaObjectData, out byte[] objectData) => throw NotHosted();
      public void RemoveObject(int nProjectHandle, Guid objectGuid) => RemoveObjectAndChildren(nProjectHandle, objectGuid);
      public string GetUniqueName(int nProjectHandle, Guid parentObjectGuid, Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid) => GetUniqueSiblingName(nProjectHandle, parentObjectGuid, namespaceGuid, stBaseName, out conflictingObjectGuid);
      public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, int nIndex) => throw NotHosted();
      public IMetaObject GetObjectToRead(int nProjectHandle, int nIndex) => throw NotHosted();
      public IMetaObject GetObjectToModify(int nProjectHandle, int nIndex) => throw NotHosted();
      public IMetaObject GetObjectToModify(IMetaObject metaObject) => GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
      public bool IsObjectToModify(IMetaObject metaObject) => metaObject.IsToModify;
      /// <summary>The objects of the project with the name; IEC names ignore case.</summary>
      public Guid[] GetAllObjects(int nProjectHandle, string stName)
      {
         return GetProject(nProjectHandle).Objects.Where(o => string.Equals(o.Name, stName, StringComparison.OrdinalIgnoreCase)).Select(o => o.ObjectGuid).ToArray();
      }

      public Guid[] GetAllObjects(int nProjectHandle, string[] namePath) => throw NotHosted();
      public void MoveObject(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nNewIndex) => throw NotHosted();
      /// <summary>
      /// Renaming and moving objects both throw NotSupportedException in this stub, unlike the
      /// platform's object manager, which changes the object's name or parent; an object's name and
      /// place therefore stay as they were when the project was loaded or the object was added.
      /// </summary>
      public void RenameObject(int nProjectHandle, Guid objectGuid, string stNewName) => throw NotHosted();
      public string[] GetAuxiliaryFileEntries(int nProjectHandle) => GetProject(nProjectHandle).AuxiliaryFiles.Keys.ToArray();
      public bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName) => GetProject(nProjectHandle).AuxiliaryFiles.ContainsKey(stName);
      public void GetAuxiliaryFileEntry(int nProjectHandle, string stName, Stream writableStream)
      {
         byte[] content;
         if (!GetProject(nProjectHandle).AuxiliaryFiles.TryGetValue(stName, out content))
            throw new ArgumentException("The project holds no auxiliary file " + stName + ".", "stName");
         writableStream.Write(content, 0, content.Length);
      }

      /// <summary>Stores the stream's content under the name; a null stream removes the file.</summary>
      public void PutAuxiliaryFileEntry(int nProjectHandle, string stName, Stream readableStream)
      {
         Project project = GetProject(nProjectHandle);
         if (readableStream == null)
         {
            project.AuxiliaryFiles.Remove(stName);
            return;
         }
         MemoryStream content = new MemoryStream();
         readableStream.CopyTo(content);
         project.AuxiliaryFiles[stName] = content.ToArray();
      }
      public IStructuredView GetStructuredView(int nProjectHandle, Guid structuredViewGuid) => GetHostStructuredView(nProjectHandle, structuredViewGuid);
      // The stand-in keeps every object of an open project in memory: an object that exists is loaded.
      public bool IsObjectLoaded(int nProjectHandle, Guid objectGuid) => ExistsObject(nProjectHandle, objectGuid);
      public void RemoveObjectWithoutParentCheck(int nProjectHandle, Guid objectGuid) => throw NotHosted();
      /// <summary>
      /// The encryption members throw NotSupportedException in this stub, unlike the platform's
      /// object manager, which sets, clears or reports a password for the stored project; projects
      /// here are always written unencrypted.
      /// </summary>
      public void EnableEncryption(int nProjectHandle, string stPassword) => throw NotHosted();
      public void DisableEncryption(int nProjectHandle) => throw NotHosted();
      public string GetEncryptionPassword(int nProjectHandle) => throw NotHosted();
      public void ImportObject(Stream metaObjectStream, Stream objectStream, Guid archiveReaderGuid, out Guid parentObjectGuid, out Guid objectGuid, out IObject obj, out string stName, out IObjectProperty[] properties) => throw NotHosted();
      public void ExportObject(int nProjectHandle, Guid objectGuid, Stream metaObjectStream, Stream objectStream, Guid archiveWriterGuid) => throw NotHosted();
      public Guid AddObjectUnchecked(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex) => throw NotHosted();
      public void MergeObject(IObjectMerger merger, IObject sourceObject, int nTargetProjectHandle, Guid targetObjectGuid) => merger.Merge(sourceObject, nTargetProjectHandle, targetObjectGuid);
      public bool GetObjectModificationRecording(int nProjectHandle) => throw NotHosted();
      public void SetObjectModificationRecording(int nProjectHandle, bool bRecord, UndoSetObjectNotificationHandler undoNotificationHandler) => throw NotHosted();
      public ProjectCompressionLevel GetProjectCompressionLevel(int nProjectHandle) => throw NotHosted();
      public void SetProjectCompressionLevel(int nProjectHandle, ProjectCompressionLevel level) => throw NotHosted();
      public void SaveProject(int nProjectHandle, Stream stream, string stStreamName, Profile profile, string stProfileName, string stWorkingFolder) => throw NotHosted();
      public ISharedDataStorage GetSharedDataStorage(int nProjectHandle) => throw NotHosted();
      public IProjectStructure GetProjectStructure(int nProjectHandle) => new HostProjectStructure(this, nProjectHandle);

      public event ProjectLoadingEventHandler ProjectLoading;
      public event ProjectLoadedEventHandler ProjectLoaded;
      public event ProjectSavingEventHandler ProjectSaving;
      public event ProjectSavedEventHandler ProjectSaved;
      public event ProjectCreatingEventHandler ProjectCreating;
      public event ProjectCreatedEventHandler ProjectCreated;
      public event ProjectClosingEventHandler ProjectClosing;
      public event ProjectClosedEventHandler ProjectClosed;
      public event ProjectDirtyChangedEventHandler ProjectDirtyChanged;
      public event ObjectAddingEventHandler ObjectAdding;
      public event ObjectEventHandler ObjectAdded;
      public event ObjectEventHandler ObjectLoaded;
      public event ObjectCancelEventHandler ObjectRemoving;
      public event ObjectRemovedEventHandler ObjectRemoved;
      public event ObjectCancelEventHandler ObjectModificationRequested;
      public event ObjectEventHandler ObjectModifying;
      public event ObjectModifiedEventHandler ObjectModified;
      public event ObjectRenamingEventHandler ObjectRenaming;
      public event ObjectRenamedEventHandler ObjectRenamed;
      public event ObjectMovingEventHandler ObjectMoving;
      public event ObjectMovedEventHandler ObjectMoved;
      public event ObjectPropertyModifyingEventHandler ObjectPropertyModifying;
      public event ObjectPropertyModifiedEventHandler ObjectPropertyModified;
      public event PromptEncryptionPasswordEventHandler PromptEncryptionPassword;
      public event ObjectCancelEventHandler ObjectExporting;
      public event ObjectEventHandler ObjectExported;
      public event ObjectRemovingEventHandler ObjectRemoving2;
      public event ProjectLoadFinishedEventHandler ProjectLoadFinished;
      public event EventHandler<LossOfDataWarningEventArgs> LossOfDataWarning;
      public event EventHandler<UnserializableDataErrorEventArgs> UnserializableDataError;
   }

   /// <summary>
   /// An object of an open project: the object with its place and properties.
   /// </summary>
   public partial class MetaObject : IMetaObject
   {
      public MetaObject(int nProjectHandle, Guid objectGuid, Guid parentObjectGuid, string stName, IObject obj, IObjectProperty[] properties)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
         ParentObjectGuid = parentObjectGuid;
         Name = stName;
         Object = obj;
         Properties = properties;
      }

      public int ProjectHandle { get; }

      public Guid ObjectGuid { get; }

      public Guid ParentObjectGuid { get; set; }

      public string Name { get; }

      public IObject Object { get; private set; }

      public IObjectProperty[] Properties { get; private set; }

      internal MetaObject Clone()
      {
         // The properties an editor added to this copy go with it.
         return new MetaObject(ProjectHandle, ObjectGuid, ParentObjectGuid, Name, Object,
            _addedProperties.Count == 0 ? Properties : (Properties ?? new IObjectProperty[0]).Concat(_addedProperties).ToArray());
      }
   }

   /// <summary>
   /// What the object manager tells of an object at the time it was asked.
   /// </summary>
   public partial class MetaObjectStub : IMetaObjectStub
   {
      internal MetaObjectStub(MetaObject metaObject)
      {
         ProjectHandle = metaObject.ProjectHandle;
         ObjectGuid = metaObject.ObjectGuid;
         ParentObjectGuid = metaObject.ParentObjectGuid;
         Name = metaObject.Name;
         ObjectType = metaObject.Object.GetType();
         Properties = metaObject.Properties;
         IEmbeddedObject[] embeddedObjects = metaObject.Object.EmbeddedObjects;
         EmbeddedObjectTypes = embeddedObjects != null && embeddedObjects.Length > 0 ? embeddedObjects.Select(embedded => embedded.GetType()).ToArray() : null;
      }

      public int ProjectHandle { get; }

      public Guid ObjectGuid { get; }

      public Guid ParentObjectGuid { get; }

      public string Name { get; }

      public Type ObjectType { get; }

      public IObjectProperty[] Properties { get; }
   }

   /// <summary>
   /// The folders property: per structured view, the object that the folder belongs to.
   /// </summary>
   public class SVFoldersProperty : ISVFoldersProperty
   {
      internal readonly Dictionary<Guid, Guid> ParentObjects = new Dictionary<Guid, Guid>();

      public Guid[] StructuredViews
      {
         get { return ParentObjects.Keys.ToArray(); }
      }

      public Guid GetParentObject(Guid structuredView)
      {
         Guid parentObject;
         return ParentObjects.TryGetValue(structuredView, out parentObject) ? parentObject : Guid.Empty;
      }
   }

   /// <summary>
   /// The platform's folder object.
   /// </summary>
   [TypeGuid("{738bea1e-99bb-4f04-90bb-a7a567e74e3a}")]
   public partial class FolderObject : IFolderObject
   {
   }

   /// <summary>
   /// An object whose type is not loaded: kept with its type guid so that it is stored again.
   /// </summary>
   public partial class UnknownObject : IObject
   {
      public UnknownObject(Guid typeGuid)
      {
         TypeGuid = typeGuid;
      }

      public Guid TypeGuid { get; }
   }
}
