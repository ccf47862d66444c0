// Stand-in for the IDE platform's object streams and paste API (the host's object storage is not rebuilt), as
// the object commands (229) call them: a structured view copies objects into a stream, the project structure
// reads such a stream back into entries and pastes entries below a node or at the top, with paste, conflict and
// skip events. The stream is plain XML in the form of the object manager stand-in's project storage:
//   <ObjectStream Profile="name"><Object Guid=".." Parent=".." Name=".." Type="{type guid}"/>...</ObjectStream>
// An object is stored by its type; reading it back creates the object of that type through the component manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>How a name conflict of an object to import is resolved.</summary>
   public enum ConflictResolve
   {
      Rename,
      Overwrite,
      Skip,
      Ignore
   }

   /// <summary>An entry whose conflict resolution the user chose before the paste.</summary>
   public interface IHasConflictResolution
   {
      ConflictResolve? ConflictResolution { get; set; }
   }

   /// <summary>One object of an object stream.</summary>
   [ReleasedInterface]
   public interface IPSObjectStreamEntry
   {
      IMetaObject7 MetaObject { get; }

      IObject Object { get; }

      /// <summary>Whether the object's parent is not in the stream.</summary>
      bool IsRoot { get; }

      /// <summary>The object the entry was below in its structured view.</summary>
      Guid ParentSVNodeGuid { get; }
   }

   /// <summary>An object that chooses another parent than the one it is pasted below.</summary>
   [ReleasedInterface]
   public interface IObjectWithStructureExtension
   {
      Guid GetDifferingParentGuid(Guid parentGuid);
   }

   /// <summary>An object that may keep its editor from opening right after it was added.</summary>
   [ReleasedInterface]
   public interface IObjectWithCustomEditHandling
   {
      bool PreventImmediateEditing { get; }
   }

   /// <summary>An entry as a structured view sees it.</summary>
   [ReleasedInterface]
   public interface ISVObjectStreamEntry
   {
      IMetaObject7 MetaObject { get; }
   }

   /// <summary>An object that brings further entries of the read files along when it is imported.</summary>
   [ReleasedInterface]
   public interface IObjectWithImportDependencies
   {
      IEnumerable<IPSObjectStreamEntry> GetAdditionalEntriesToImport(IEnumerable<IPSObjectStreamEntry> entries);
   }

   /// <summary>Objects read from a stream, or gathered to be pasted.</summary>
   [ReleasedInterface]
   public interface IPSObjectStream
   {
      int EntryCount { get; }

      IPSObjectStreamEntry GetEntry(int nIndex);

      void AddEntry(IPSObjectStreamEntry entry);

      void Read(Stream stream, Guid archiveReaderGuid);

      void GetProfile(out Profile profile, out string stProfileName);
   }

   [ReleasedInterface]
   public interface IPSObjectStream2 : IPSObjectStream
   {
      void Read(Stream stream, Guid archiveReaderGuid, bool bCheckTypes);
   }

   public partial interface IProjectStructure6
   {
      IPSObjectStream CreateObjectStream();

      /// <summary>Pastes the stream's entries at the top of the project.</summary>
      void PasteFromStream(IPSObjectStream stream, EventHandler<PSPasteEventArgs> pasteHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler);
   }

   [ReleasedInterface]
   public interface IPSNode2 : IPSNode
   {
      /// <summary>Pastes the stream's entries below this node.</summary>
      void PasteFromStream(IPSObjectStream stream, EventHandler<PSPasteEventArgs> pasteHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler);
   }

   /// <summary>A meta object read from a stream, with the types it needs.</summary>
   [ReleasedInterface]
   public interface IMetaObject7 : IMetaObject5
   {
      IncompleteDeserializationInfo IncompleteDeserializationInfo { get; }

      Guid ObjectTypeGuid { get; }

      Guid[] EmbeddedObjectTypeGuids { get; }

      Guid[] PropertyTypeGuids { get; }

      /// <summary>Whether the sub-objects keep the order they were given instead of being sorted.</summary>
      bool OrderedSubObjects { get; }
   }

   public partial class MetaObject : IMetaObject7
   {
      public bool DeserializedIncompletely => Object is UnknownObject;

      /// <summary>The stand-in reads an object whole or keeps it as of an unknown type: it knows of no missing part.</summary>
      public IncompleteDeserializationInfo IncompleteDeserializationInfo => null;

      public Guid ObjectTypeGuid => Object is UnknownObject unknown ? unknown.TypeGuid : TypeGuidAttribute.FromObject(Object)?.Guid ?? Guid.Empty;

      public Guid[] EmbeddedObjectTypeGuids => (Object.EmbeddedObjects ?? new IEmbeddedObject[0]).Select(o => TypeGuidAttribute.FromObject(o)?.Guid ?? Guid.Empty).Where(g => g != Guid.Empty).ToArray();

      public Guid[] PropertyTypeGuids => (Properties ?? new IObjectProperty[0]).Select(p => TypeGuidAttribute.FromObject(p)?.Guid ?? Guid.Empty).Where(g => g != Guid.Empty).ToArray();

      public bool OrderedSubObjects => Object is IOrderedSubObjects;
   }

   /// <summary>An object pasted, or that failed to paste (Exception).</summary>
   public class PSPasteEventArgs : EventArgs
   {
      public PSPasteEventArgs(string stName, IPSNode parentNode, Guid objectGuid, IObject obj, IObjectProperty[] properties, Exception exception)
      {
         Name = stName;
         ParentNode = parentNode;
         ObjectGuid = objectGuid;
         Object = obj;
         Properties = properties;
         Exception = exception;
      }

      public string Name { get; }
      public IPSNode ParentNode { get; }
      public Guid ObjectGuid { get; }
      public IObject Object { get; }
      public IObjectProperty[] Properties { get; }
      public Exception Exception { get; }
   }

   /// <summary>An object to paste whose name or guid is taken already.</summary>
   public partial class PSPasteConflict
   {
      public PSPasteConflict(string stName, IPSNode existingNode, IPSNode newParentNode, Guid newObjectGuid, IObject newObject, IObjectProperty[] newProperties, object internalData)
      {
         Name = stName;
         ExistingNode = existingNode;
         NewParentNode = newParentNode;
         NewObjectGuid = newObjectGuid;
         NewObject = newObject;
         NewProperties = newProperties;
         InternalData = internalData;
      }

      public string Name { get; }
      public IPSNode ExistingNode { get; }
      public IPSNode NewParentNode { get; }
      public Guid NewObjectGuid { get; }
      public IObject NewObject { get; }
      public IObjectProperty[] NewProperties { get; }
      public object InternalData { get; }
   }

   /// <summary>The conflicts of a paste: per conflict, overwrite the existing object or paste under a new name.</summary>
   public class PSPasteConflictEventArgs : EventArgs
   {
      private readonly bool[] _overwrite;

      public PSPasteConflictEventArgs(PSPasteConflict[] conflicts)
      {
         Conflicts = conflicts;
         _overwrite = new bool[conflicts.Length];
      }

      public PSPasteConflict[] Conflicts { get; }

      /// <summary>Cancels the whole paste.</summary>
      public bool Cancel { get; set; }

      public void SetOverwriteFlag(int nIndex, bool bOverwrite) => _overwrite[nIndex] = bOverwrite;

      public bool GetOverwriteFlag(int nIndex) => _overwrite[nIndex];
   }

   /// <summary>The names of the objects a paste skipped.</summary>
   public class PSPasteSkipEventArgs : EventArgs
   {
      public PSPasteSkipEventArgs(string[] objectNames)
      {
         ObjectNames = objectNames;
      }

      public string[] ObjectNames { get; }
   }

   public partial class StructuredViewPasteNodeEventArgs
   {
      public StructuredViewPasteNodeEventArgs(string stName, Guid parentObjectGuid, Guid objectGuid, IObject obj, IObjectProperty[] properties, Exception exception)
         : this(objectGuid, stName, exception)
      {
         ParentObjectGuid = parentObjectGuid;
         Object = obj;
         Properties = properties;
      }

      public Guid ParentObjectGuid { get; }
      public IObject Object { get; }
      public IObjectProperty[] Properties { get; }
   }

   /// <summary>A conflict of a paste as a structured view hands it on.</summary>
   public partial class PasteConflict
   {
      public PasteConflict(string stName, Guid existingObjectGuid, Guid newParentObjectGuid, Guid newObjectGuid, IObject newObject, IObjectProperty[] newProperties, object internalData)
      {
         Name = stName;
         ExistingObjectGuid = existingObjectGuid;
         NewParentObjectGuid = newParentObjectGuid;
         NewObjectGuid = newObjectGuid;
         NewObject = newObject;
         NewProperties = newProperties;
         InternalData = internalData;
      }

      public string Name { get; }
      public Guid ExistingObjectGuid { get; }
      public Guid NewParentObjectGuid { get; private set; }
      public Guid NewObjectGuid { get; private set; }
      public IObject NewObject { get; }
      public IObjectProperty[] NewProperties { get; }
      public object InternalData { get; }
   }

   public class StructuredViewPasteConflictEventArgs : EventArgs
   {
      private readonly bool[] _overwrite;

      public StructuredViewPasteConflictEventArgs(PasteConflict[] conflicts)
      {
         Conflicts = conflicts;
         _overwrite = new bool[conflicts.Length];
      }

      public PasteConflict[] Conflicts { get; }

      public bool Cancel { get; set; }

      public void SetOverwriteFlag(int nIndex, bool bOverwrite) => _overwrite[nIndex] = bOverwrite;

      public bool GetOverwriteFlag(int nIndex) => _overwrite[nIndex];
   }

   public class StructuredViewPasteSkipEventArgs : EventArgs
   {
      public StructuredViewPasteSkipEventArgs(string[] objectNames)
      {
         ObjectNames = objectNames;
      }

      public string[] ObjectNames { get; }
   }

   /// <summary>A node copied into a stream.</summary>
   public class StructuredViewCopyNodeEventArgs : EventArgs
   {
      public StructuredViewCopyNodeEventArgs(ISVNode svNode)
      {
         SVNode = svNode;
      }

      public ISVNode SVNode { get; }
   }

   [ReleasedDelegate]
   public delegate void StructuredViewCopyNodeEventHandler(object sender, StructuredViewCopyNodeEventArgs e);

   public partial interface IStructuredView
   {
      Guid StructuredViewGuid { get; }

      /// <summary>Writes the nodes (with the nodes below them where bRecursive) into the stream.</summary>
      void CopyToStream(ISVNode[] nodes, Stream stream, Guid archiveWriterGuid, bool bRecursive, StructuredViewCopyNodeEventHandler copyNodeHandler);
   }

   /// <summary>A structured view that copies for a profile and reports what the archive could not store.</summary>
   [ReleasedInterface]
   public interface IStructuredView4 : IStructuredView2
   {
      void CopyToStream(ISVNode[] nodes, Stream stream, Guid archiveWriterGuid, Profile profile, string stProfileName, bool bRecursive, StructuredViewCopyNodeEventHandler copyNodeHandler, IArchiveReporter archiveReporter);
   }

   /// <summary>An entry of the stand-in's object stream: the object with its place as read.</summary>
   public sealed class HostObjectStreamEntry : IPSObjectStreamEntry, ISVObjectStreamEntry, IHasConflictResolution
   {
      internal HostObjectStreamEntry(MetaObject metaObject, bool bRoot)
      {
         MetaObject = metaObject;
         IsRoot = bRoot;
      }

      public IMetaObject7 MetaObject { get; }

      public IObject Object => MetaObject.Object;

      public bool IsRoot { get; }

      public Guid ParentSVNodeGuid => MetaObject.ParentObjectGuid;

      public ConflictResolve? ConflictResolution { get; set; }
   }

   /// <summary>The stand-in's object stream of a project.</summary>
   public sealed class HostObjectStream : IPSObjectStream2
   {
      private readonly List<IPSObjectStreamEntry> _entries = new List<IPSObjectStreamEntry>();
      private readonly int _nProjectHandle;
      private string _stProfileName;

      internal HostObjectStream(int nProjectHandle)
      {
         _nProjectHandle = nProjectHandle;
      }

      public int EntryCount => _entries.Count;

      public IPSObjectStreamEntry GetEntry(int nIndex) => _entries[nIndex];

      public void AddEntry(IPSObjectStreamEntry entry) => _entries.Add(entry);

      public void Read(Stream stream, Guid archiveReaderGuid) => Read(stream, archiveReaderGuid, false);

      public void Read(Stream stream, Guid archiveReaderGuid, bool bCheckTypes)
      {
         XmlDocument doc = new XmlDocument { XmlResolver = null };
         doc.Load(stream);
         if (doc.DocumentElement.Name != "ObjectStream")
            throw new FormatException("The stream holds no objects.");
         _stProfileName = doc.DocumentElement.GetAttribute("Profile");
         List<XmlElement> elements = doc.DocumentElement.SelectNodes("Object").Cast<XmlElement>().ToList();
         HashSet<string> guids = new HashSet<string>(elements.Select(e => e.GetAttribute("Guid")), StringComparer.OrdinalIgnoreCase);
         foreach (XmlElement element in elements)
         {
            Guid typeGuid = new Guid(element.GetAttribute("Type"));
            IObject obj = ComponentManager.Singleton.TryCreateInstance(typeGuid) as IObject ?? new UnknownObject(typeGuid);
            MetaObject metaObject = new MetaObject(_nProjectHandle, new Guid(element.GetAttribute("Guid")), new Guid(element.GetAttribute("Parent")), element.GetAttribute("Name"), obj, new IObjectProperty[0]);
            _entries.Add(new HostObjectStreamEntry(metaObject, !guids.Contains(element.GetAttribute("Parent"))));
         }
      }

      public void GetProfile(out Profile profile, out string stProfileName)
      {
         stProfileName = string.IsNullOrEmpty(_stProfileName) ? null : _stProfileName;
         profile = stProfileName != null && ComponentManager.Singleton.ProfileList.GetProfiles().Contains(stProfileName, StringComparer.OrdinalIgnoreCase)
            ? ComponentManager.Singleton.ProfileList.GetProfile(stProfileName) : null;
      }

      /// <summary>Writes the objects, in their order, with no XML declaration (the stream may be part of a larger file).</summary>
      internal static void Write(IEnumerable<IMetaObject> metaObjects, Stream stream, string stProfileName)
      {
         using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true, Encoding = new UTF8Encoding(false), CloseOutput = false }))
         {
            writer.WriteStartElement("ObjectStream");
            writer.WriteAttributeString("Profile", stProfileName ?? ComponentManager.Singleton.ActiveProfileName ?? string.Empty);
            foreach (IMetaObject metaObject in metaObjects)
            {
               UnknownObject unknown = metaObject.Object as UnknownObject;
               writer.WriteStartElement("Object");
               writer.WriteAttributeString("Guid", metaObject.ObjectGuid.ToString("B"));
               writer.WriteAttributeString("Parent", metaObject.ParentObjectGuid.ToString("B"));
               writer.WriteAttributeString("Name", metaObject.Name);
               writer.WriteAttributeString("Type", (unknown != null ? unknown.TypeGuid : TypeGuidAttribute.FromObject(metaObject.Object).Guid).ToString("B"));
               writer.WriteEndElement();
            }
            writer.WriteEndElement();
         }
      }
   }

   public partial class ObjectManager
   {
      private readonly Dictionary<string, HostStructuredView> _structuredViews = new Dictionary<string, HostStructuredView>();
      private readonly Dictionary<string, HostSVNode> _svNodes = new Dictionary<string, HostSVNode>();

      /// <summary>One node object per project, view and object, so that nodes compare equal as the views' nodes do.</summary>
      internal HostSVNode GetHostSVNode(int nProjectHandle, Guid objectGuid, Guid structuredViewGuid)
      {
         string stKey = nProjectHandle + structuredViewGuid.ToString("B") + objectGuid.ToString("B");
         HostSVNode node;
         if (!_svNodes.TryGetValue(stKey, out node))
            _svNodes[stKey] = node = new HostSVNode(this, nProjectHandle, objectGuid, structuredViewGuid);
         return node;
      }

      /// <summary>One view object per project and view guid, so that nodes of one view compare equal by their view.</summary>
      internal HostStructuredView GetHostStructuredView(int nProjectHandle, Guid structuredViewGuid)
      {
         string stKey = nProjectHandle + structuredViewGuid.ToString("B");
         HostStructuredView view;
         if (!_structuredViews.TryGetValue(stKey, out view))
            _structuredViews[stKey] = view = new HostStructuredView(this, nProjectHandle, structuredViewGuid);
         return view;
      }

      /// <summary>
      /// Pastes the stream's entries: a root entry below the parent (Guid.Empty: at the top), the others below their
      /// pasted parent. An entry whose guid is in the project, or whose name a sibling has, is a conflict: the
      /// conflict handler chooses per conflict to overwrite the existing object or to paste under a new name and a
      /// new guid, or cancels the paste. Entries resolved as Skip are skipped and told to the skip handler.
      /// </summary>
      internal void PasteObjects(int nProjectHandle, Guid parentObjectGuid, IPSObjectStream stream, EventHandler<PSPasteEventArgs> pasteHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler)
      {
         List<IPSObjectStreamEntry> entries = Enumerable.Range(0, stream.EntryCount).Select(stream.GetEntry).ToList();
         Dictionary<Guid, Guid> newGuids = new Dictionary<Guid, Guid>();
         List<string> skipped = new List<string>();
         List<IPSObjectStreamEntry> toPaste = new List<IPSObjectStreamEntry>();
         foreach (IPSObjectStreamEntry entry in entries)
         {
            IHasConflictResolution resolution = entry as IHasConflictResolution;
            if (resolution != null && resolution.ConflictResolution == ConflictResolve.Skip)
               skipped.Add(entry.MetaObject.Name);
            else
               toPaste.Add(entry);
         }
         // Parents go before their children, whatever the order of the stream.
         Dictionary<Guid, IPSObjectStreamEntry> byGuid = new Dictionary<Guid, IPSObjectStreamEntry>();
         foreach (IPSObjectStreamEntry entry in toPaste)
            byGuid[entry.MetaObject.ObjectGuid] = entry;
         Func<IPSObjectStreamEntry, int> depthOf = entry =>
         {
            int nDepth = 0;
            for (IPSObjectStreamEntry e = entry; !e.IsRoot && byGuid.TryGetValue(e.MetaObject.ParentObjectGuid, out e) && nDepth < byGuid.Count; nDepth++) { }
            return nDepth;
         };
         toPaste = toPaste.OrderBy(depthOf).ToList();
         Func<IPSObjectStreamEntry, Guid> parentOf = entry => entry.IsRoot ? parentObjectGuid : entry.MetaObject.ParentObjectGuid;
         List<IPSObjectStreamEntry> conflicting = toPaste.Where(entry => entry.IsRoot && FindConflict(nProjectHandle, parentOf(entry), entry.MetaObject) != Guid.Empty).ToList();
         HashSet<IPSObjectStreamEntry> overwrite = new HashSet<IPSObjectStreamEntry>();
         if (conflicting.Count > 0 && conflictHandler != null)
         {
            PSPasteConflictEventArgs e = new PSPasteConflictEventArgs(conflicting.Select(entry => new PSPasteConflict(entry.MetaObject.Name,
               new HostPSNode(this, nProjectHandle, FindConflict(nProjectHandle, parentOf(entry), entry.MetaObject)),
               parentObjectGuid == Guid.Empty ? null : new HostPSNode(this, nProjectHandle, parentObjectGuid),
               entry.MetaObject.ObjectGuid, entry.Object, entry.MetaObject.Properties, null)).ToArray());
            conflictHandler(this, e);
            if (e.Cancel)
               return;
            for (int i = 0; i < conflicting.Count; i++)
            {
               if (e.GetOverwriteFlag(i))
                  overwrite.Add(conflicting[i]);
            }
         }
         foreach (IPSObjectStreamEntry entry in toPaste)
         {
            IMetaObject metaObject = entry.MetaObject;
            Guid parent = parentOf(entry);
            Guid newParent;
            if (!entry.IsRoot && newGuids.TryGetValue(parent, out newParent))
               parent = newParent;
            Guid objectGuid = metaObject.ObjectGuid;
            string stName = metaObject.Name;
            try
            {
               Guid existing = FindConflict(nProjectHandle, parent, metaObject);
               if (existing != Guid.Empty && overwrite.Contains(entry))
               {
                  RemoveObject(nProjectHandle, existing);
               }
               else if (existing != Guid.Empty)
               {
                  if (ExistsObject(nProjectHandle, objectGuid))
                     objectGuid = Guid.NewGuid();
                  Guid conflictingObjectGuid;
                  stName = GetUniqueName(nProjectHandle, parent, metaObject.Object.Namespace, stName, out conflictingObjectGuid);
               }
               newGuids[metaObject.ObjectGuid] = objectGuid;
               AddObject(nProjectHandle, parent, objectGuid, entry.Object, stName, -1);
               pasteHandler?.Invoke(this, new PSPasteEventArgs(stName, parent == Guid.Empty ? null : new HostPSNode(this, nProjectHandle, parent), objectGuid, entry.Object, metaObject.Properties, null));
            }
            catch (Exception ex)
            {
               pasteHandler?.Invoke(this, new PSPasteEventArgs(stName, null, objectGuid, entry.Object, metaObject.Properties, ex));
            }
         }
         skipHandler?.Invoke(this, new PSPasteSkipEventArgs(skipped.ToArray()));
      }

      /// <summary>The object that the meta object conflicts with below the parent: one of its guid, or a sibling of its name.</summary>
      private Guid FindConflict(int nProjectHandle, Guid parentObjectGuid, IMetaObject metaObject)
      {
         if (ExistsObject(nProjectHandle, metaObject.ObjectGuid))
            return metaObject.ObjectGuid;
         return GetSubObjectGuids(nProjectHandle, parentObjectGuid)
            .FirstOrDefault(g => string.Equals(GetMetaObjectStub(nProjectHandle, g).Name, metaObject.Name, StringComparison.OrdinalIgnoreCase));
      }
   }

   public sealed partial class HostProjectStructure : IProjectStructure6
   {
      public event EventHandler<PSChangedEventArgs> TransactionCompleted { add { } remove { } }

      public IPSObjectStream CreateObjectStream() => new HostObjectStream(ProjectHandle);

      public void PasteFromStream(IPSObjectStream stream, EventHandler<PSPasteEventArgs> pasteHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler)
      {
         _objectManager.PasteObjects(ProjectHandle, Guid.Empty, stream, pasteHandler, conflictHandler, skipHandler);
      }
   }

   public sealed partial class HostPSNode : IPSNode2
   {
      public void PasteFromStream(IPSObjectStream stream, EventHandler<PSPasteEventArgs> pasteHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler)
      {
         _objectManager.PasteObjects(ProjectHandle, ObjectGuid, stream, pasteHandler, conflictHandler, skipHandler);
      }
   }

   public sealed partial class HostStructuredView : IStructuredView4, PELTELOR.ElreVia.Core.StructuredView.IStructuredView
   {
      public Guid StructuredViewGuid { get; }

      public void CopyToStream(ISVNode[] nodes, Stream stream, Guid archiveWriterGuid, bool bRecursive, StructuredViewCopyNodeEventHandler copyNodeHandler)
      {
         CopyToStream(nodes, stream, archiveWriterGuid, null, null, bRecursive, copyNodeHandler, null);
      }

      public void CopyToStream(ISVNode[] nodes, Stream stream, Guid archiveWriterGuid, Profile profile, string stProfileName, bool bRecursive, StructuredViewCopyNodeEventHandler copyNodeHandler, IArchiveReporter archiveReporter)
      {
         List<IMetaObject> metaObjects = new List<IMetaObject>();
         HashSet<Guid> copied = new HashSet<Guid>();
         Action<ISVNode> copy = null;
         copy = node =>
         {
            if (!copied.Add(node.ObjectGuid))
               return;
            metaObjects.Add(_objectManager.GetObjectToRead(_nProjectHandle, node.ObjectGuid));
            copyNodeHandler?.Invoke(this, new StructuredViewCopyNodeEventArgs(node));
            if (bRecursive)
            {
               foreach (ISVNode child in node.Children)
                  copy(child);
            }
         };
         foreach (ISVNode node in nodes)
            copy(node);
         HostObjectStream.Write(metaObjects, stream, stProfileName);
      }

      /// <summary>Reads the stream and pastes its objects below the destination (null: at the top), the events told as the view's.</summary>
      public void PasteFromStream(ISVNode destination, Stream stream, Guid archiveReaderGuid, EventHandler<StructuredViewPasteNodeEventArgs> pasteHandler, EventHandler<StructuredViewPasteConflictEventArgs> conflictHandler, EventHandler<StructuredViewPasteSkipEventArgs> objectSkipped)
      {
         HostObjectStream objectStream = new HostObjectStream(_nProjectHandle);
         objectStream.Read(stream, archiveReaderGuid);
         _objectManager.PasteObjects(_nProjectHandle, destination != null ? destination.ObjectGuid : Guid.Empty, objectStream,
            (sender, e) => pasteHandler?.Invoke(this, new StructuredViewPasteNodeEventArgs(e.Name, e.ParentNode != null ? e.ParentNode.ObjectGuid : Guid.Empty, e.ObjectGuid, e.Object, e.Properties, e.Exception)),
            (sender, e) =>
            {
               StructuredViewPasteConflictEventArgs args = new StructuredViewPasteConflictEventArgs(e.Conflicts.Select(c => new PasteConflict(c.Name, c.ExistingNode != null ? c.ExistingNode.ObjectGuid : Guid.Empty,
                  c.NewParentNode != null ? c.NewParentNode.ObjectGuid : Guid.Empty, c.NewObjectGuid, c.NewObject, c.NewProperties, c.InternalData)).ToArray());
               conflictHandler?.Invoke(this, args);
               e.Cancel = args.Cancel;
               for (int i = 0; i < e.Conflicts.Length; i++)
                  e.SetOverwriteFlag(i, args.GetOverwriteFlag(i));
            },
            (sender, e) => objectSkipped?.Invoke(this, new StructuredViewPasteSkipEventArgs(e.ObjectNames)));
      }
   }
}

namespace PELTELOR.ElreVia.Core.Compatibility
{
   // The platform's compatibility namespace: the object commands name it in using lines only.
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.ProjectSettings
{
   // The platform's project settings namespace: the object commands name it in a using line only.
   public static class NamespaceDoc { }
}
