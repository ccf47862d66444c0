// Stand-in for the IDE platform's interfaces and helpers that the navigator control (part 594) names and that no part
// declares (the host is not rebuilt): structured-view, project-structure and meta-object members and node events,
// online/language-model/compiler-version manager versions, the tool-tip service, the structured-view determinator,
// the UtilitiesContrib bitmap and image helpers, tree-table additions (its view holds its rows in a client-area child
// control), and the namespaces 594 imports with no type used. Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial class SVNodeEventArgs : EventArgs
   {
      public SVNodeEventArgs(ISVNode node) { Node = node; }
      public ISVNode Node { get; private set; }
   }
   public partial class SVNodeModifiedEventArgs : SVNodeEventArgs
   {
      public SVNodeModifiedEventArgs(ISVNode node) : base(node) { }
   }
   public partial class SVNodeMovedEventArgs : SVNodeEventArgs
   {
      public SVNodeMovedEventArgs(ISVNode node) : base(node) { }
   }
   public partial class SVNodeRenamedEventArgs : SVNodeEventArgs
   {
      public SVNodeRenamedEventArgs(ISVNode node) : base(node) { }
   }

   /// <summary>How folders of pasted objects are taken over.</summary>
   public enum PasteFolderHandling
   {
      IntegrateAndPreserveFolders,
      FolderIgnoreAlways,
      // Named by the object manager (596).
      CreateUnderlyingChildFolder = 10003,
      Merge = 10004,
      MergeExisting = 10005,
      NewFolderNeverSource = 10006,
      SearchNextFree = 10007,
   }

   /// <summary>A view of a project's objects, in the folders of that view.</summary>
   public partial interface IStructuredView
   {
      ISVNode[] Children { get; }
      ISVNode GetNode(Guid objectGuid);
      void CopyToStream(ISVNode[] nodes, Stream stream, bool bRecursive);
      void PasteFromStream(ISVNode destination, Stream stream, object progressCallback, object userData);
      event EventHandler<SVNodeEventArgs> NodeAdded;
      event EventHandler<SVNodeEventArgs> NodeRemoved;
      event EventHandler<SVNodeEventArgs> NodeLoaded;
      event EventHandler<SVNodeModifiedEventArgs> NodeModified;
      event EventHandler<SVNodeMovedEventArgs> NodeMoved;
      event EventHandler<SVNodeRenamedEventArgs> NodeRenamed;
   }

   /// <summary>A structured view that tells which pasted objects were skipped.</summary>
   [ReleasedInterface]
   public interface IStructuredView2 : IStructuredView
   {
      void PasteFromStream(ISVNode destination, Stream stream, Guid archiveReaderGuid, EventHandler<StructuredViewPasteNodeEventArgs> pasteHandler, EventHandler<StructuredViewPasteConflictEventArgs> conflictHandler, EventHandler<StructuredViewPasteSkipEventArgs> objectSkipped);
   }

   /// <summary>A structured view that also takes the folder handling of a paste.</summary>
   [ReleasedInterface]
   public interface IStructuredView7 : IStructuredView2
   {
      void PasteFromStream(ISVNode destination, Stream stream, Guid archiveReaderGuid, object progressCallback, object userData, EventHandler objectSkipped, PasteFolderHandling folderHandling);
   }

   public partial interface ISVNode
   {
      string Name { get; }
      Type ObjectType { get; }
      /// <summary>Whether the sub-objects keep the order they were given instead of being sorted.</summary>
      bool OrderedSubObjects { get; }
      IMetaObject GetObjectToRead();
      void Rename(string stNewName);
   }

   public partial interface IPSNode
   {
      bool IsFolder { get; }
      void Rename(string stNewName);
   }

   public partial interface IProjectStructure
   {
      IPSNode[] GetNodes();
      void CopyToStream(IPSNode[] nodes, Stream stream, bool bRecursive);
      void PasteFromStream(Stream stream, Guid archiveReaderGuid, object progressCallback, object userData, EventHandler objectSkipped);
      void RemoveNodes(IPSNode[] nodes);
   }

   public partial interface IProjectStructure8
   {
      void PasteFromStream(Stream stream, Guid archiveReaderGuid, object progressCallback, object userData, EventHandler objectSkipped, PasteFolderHandling folderHandling);
   }

   public partial interface IFolderObject
   {
      /// <summary>The structured view the folder belongs to.</summary>
      Guid StructuredViewGuid { get; }
   }

   public partial class FolderObject
   {
      public Guid StructuredViewGuid { get; set; }
   }

   public partial interface IMetaObjectStub
   {
      /// <summary>Whether the sub-objects keep the order they were given instead of being sorted.</summary>
      bool OrderedSubObjects { get; }
      /// <summary>The place of the object among the sub-objects of its parent.</summary>
      int Index { get; }
   }

   public partial class MetaObjectStub
   {
      /// <summary>This object manager keeps no given order of sub-objects: they are sorted.</summary>
      public bool OrderedSubObjects => false;

      public int Index => ParentObjectGuid == Guid.Empty ? -1
         : Array.IndexOf(((ObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>()).GetSubObjectGuids(ProjectHandle, ParentObjectGuid), ObjectGuid);
   }

   /// <summary>Marks an object type whose properties may hold a documentation text.</summary>
   [ReleasedInterface]
   public interface IHasDocumentation
   {
   }

   /// <summary>The property that holds an object's documentation text.</summary>
   [ReleasedInterface]
   public interface IDocumentationProperty : IObjectProperty
   {
      string Documentation { get; set; }
   }

   public static class ObjectRenaming
   {
      extension(IObject obj)
      {
         /// <summary>
         /// Whether the object may be renamed: the object's own CanRename property when its class has one, else true.
         /// </summary>
         public bool CanRename
         {
            get
            {
               PropertyInfo property = obj.GetType().GetProperty("CanRename", typeof(bool));
               return property == null || (bool)property.GetValue(obj, null);
            }
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   [ReleasedDelegate]
   public delegate void ActiveApplicationChangedEventHandler(IProject project);

   public partial interface IProject
   {
      event ActiveApplicationChangedEventHandler ActiveApplicationChanged;
   }

   public static class EnginePrimaryThread
   {
      extension(IEngine engine)
      {
         /// <summary>Runs the delegate in the primary thread through the engine (IEngine3).</summary>
         public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync)
         {
            return ((IEngine3)engine).InvokeInPrimaryThread(dlgt, args, bAsync);
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   public static class AnyTypeInformationLookup
   {
      /// <summary>The type of the plug-in class with the type guid, or null when no plug-in class has it.</summary>
      public static Type TryGetType(this IAnyTypeInformation anyTypeInformation, Guid typeGuid)
      {
         return anyTypeInformation.TryGetTypeInformation(typeGuid) != null ? anyTypeInformation.GetType(typeGuid) : null;
      }
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   [ReleasedInterface]
   public partial interface IOnlineManager2 : IOnlineManager6
   {
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public partial interface ILanguageModelManager9 : ILanguageModelManager21
   {
      /// <summary>The compile context of the application's last download, or null when there is none.</summary>
      new IReferenceContext GetReferenceContextIfAvailable(Guid guidApplication);

      event CompileEventHandler AfterCompile;
   }

   /// <summary>The compile context of an application as it was last downloaded.</summary>
   [ReleasedInterface]
   public partial interface IReferenceContext
   {
      ICompiledPOU GetCompiledPOU(Guid objectGuid);
   }

   public partial interface ICompileContext
   {
      ICompiledPOU GetCompiledPOU(Guid objectGuid);
   }

   /// <summary>A compiled POU with the checksum of its code.</summary>
   [ReleasedInterface]
   public interface ICompiledPOU3 : ICompiledPOU
   {
      long Checksum { get; }
   }

   public partial interface IPreCompileContext
   {
      ISignature GetSignature(Guid objectGuid);
   }

   public partial interface ISignature
   {
      string GetAttributeValue(string stAttribute);
   }

   public class CompilerVersionChangedEventArgs : EventArgs
   {
      public CompilerVersionChangedEventArgs(Version previousCompilerVersion, Version newCompilerVersion)
      {
         PreviousCompilerVersion = previousCompilerVersion;
         NewCompilerVersion = newCompilerVersion;
      }
      public Version PreviousCompilerVersion { get; private set; }
      public Version NewCompilerVersion { get; private set; }
   }

   public partial interface ICompilerVersionManager6
   {
      event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged;
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   [ReleasedInterface]
   public partial interface IToolTipService2
   {
      /// <summary>The plain text of a documentation comment written in reStructuredText.</summary>
      string ConvertReStructuredTextDocuCommentToPlainText(string stDocuComment);
   }
}

namespace PELTELOR.ElreVia.ObjectManager
{
   /// <summary>Finds the structured view that objects of a root object type are shown in.</summary>
   [ReleasedInterface]
   public partial interface IStructuredViewDeterminator
   {
      PELTELOR.ElreVia.Core.Objects.IStructuredView GetStructuredViewForRootObjectType(int nProjectHandle, Type rootObjectType);
   }
}

namespace PELTELOR.ElreVia.UtilitiesContrib
{
   public static partial class ResourceHelper
   {
      /// <summary>
      /// The bitmap embedded in the type's assembly under the resource name; the colour of the pixel at
      /// transparentPixel is made transparent unless the point is Point.Empty.
      /// </summary>
      public static Bitmap LoadBitmap(Type type, string stResourceName, Point transparentPixel)
      {
         using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
         {
            if (stream == null)
               throw new ArgumentException("Resource not found: " + stResourceName, nameof(stResourceName));
            Bitmap bitmap = new Bitmap(stream);
            if (transparentPixel != Point.Empty)
               bitmap.MakeTransparent(bitmap.GetPixel(transparentPixel.X, transparentPixel.Y));
            return bitmap;
         }
      }
   }

   public static class ImageConverterHelper
   {
      /// <summary>The image as PNG, Base64-encoded; null for no image.</summary>
      public static string ImageToBase64Sting(Image image)
      {
         if (image == null)
            return null;
         using (MemoryStream stream = new MemoryStream())
         {
            image.Save(stream, ImageFormat.Png);
            return Convert.ToBase64String(stream.ToArray());
         }
      }
   }
}

namespace PELTELOR.ElreVia.ObjectsWin
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>A renderer that also gives the cell's editable area, preferred width and text.</summary>
   public interface ITreeTableViewRenderer3 : ITreeTableViewRenderer2
   {
   }

   public partial class DefaultTreeTableModel
   {
      public void RaiseInserted(TreeTableModelEventArgs e) { RaiseStructureChanged(e); }

      public void RaiseRemoved(TreeTableModelEventArgs e) { RaiseStructureChanged(e); }
   }

   public partial class TreeTableView
   {
      /// <summary>Raised when the view scrolls its rows.</summary>
      public event EventHandler Scroll;

      /// <summary>Raised before a cell is edited.</summary>
      public event TreeTableViewEditEventHandler BeforeEdit;
   }

   public partial class TreeTableViewNode
   {
      public bool Focused
      {
         get
         {
            int nColumnIndex;
            return _view.GetFocusedNode(out nColumnIndex) == this;
         }
      }

      public void Focus() { Focus(0); }

      public void EnsureVisible() { EnsureVisible(0); }

      /// <summary>Collapses the node and all nodes below it.</summary>
      public void CollapseAll()
      {
         foreach (TreeTableViewNode child in Nodes)
            child.CollapseAll();
         Collapse();
      }
   }
}
