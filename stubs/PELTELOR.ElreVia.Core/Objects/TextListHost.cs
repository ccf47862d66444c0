// Stand-in for the IDE platform's host members that the text-list object plug-in (653) implements or
// calls (the host that loads the plug-in parts is not rebuilt): constant evaluation and compile utilities
// of the language model, protectors of generated objects, project-converter listeners, editor saving,
// object events, object-manager helpers, the quoting of spreadsheet fields, and the edit positions and
// column clicks of the platform's controls. Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public partial interface IExpression5 : IExpression
   {
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>Told when a project that holds the object was converted from an older format.</summary>
   [ReleasedInterface]
   public interface IProjectConverterListener
   {
      void NotifyConverted(IProjectConverter converter, int nProjectHandle);
   }

   /// <summary>Asked before an editor modifies an object; cancels the modification of a generated object.</summary>
   [ReleasedInterface]
   public interface IGeneratedObjectProtector
   {
      void CheckPermissionToModify(object editor, MetaObjectCancelEventArgs args);
   }

   /// <summary>The object about to be modified; a protector that refuses sets the exception.</summary>
   public class MetaObjectCancelEventArgs : EventArgs
   {
      public MetaObjectCancelEventArgs(IMetaObject metaObject)
      {
         MetaObject = metaObject;
      }

      public IMetaObject MetaObject { get; }

      public int ProjectHandle => MetaObject.ProjectHandle;

      public Guid ObjectGuid => MetaObject.ObjectGuid;

      /// <summary>Why the modification was cancelled; null while it is allowed.</summary>
      public Exception Exception { get; private set; }

      public void Cancel(Exception exception)
      {
         Exception = exception;
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using System.Collections.Generic;
   using PELTELOR.ElreVia.Core.LanguageModel;
   using PELTELOR.ElreVia.Core.Messages;

   /// <summary>Compiles expressions in the context of a compiled application.</summary>
   [ReleasedInterface]
   public interface ICompileUtilities
   {
      /// <summary>The expression parsed and typified in the scope of the signature; messages holds the compiler's messages.</summary>
      IExpression ParseAndTypifyExpression(Guid guidApplication, string stExpression, int nSignatureId, out IEnumerable<IMessage> messages);
   }

   public partial interface ILanguageModelUtilities2
   {
      ICompileUtilities CompileUtils { get; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IEditor
   {
      /// <summary>Writes the editor's pending changes into its object; bCommit stores them in the project.</summary>
      void Save(bool bCommit);
   }

   public partial class ObjectEventArgs
   {
      public ObjectEventArgs(int nProjectHandle, Guid objectGuid, int nIndex)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
         Index = nIndex;
      }

      /// <summary>The object's index below its parent; -1 where it does not matter.</summary>
      public int Index { get; }
   }

   /// <summary>The adding of an object that a paste or an undo brings back.</summary>
   public class ObjectAddingEventArgs2 : ObjectAddingEventArgs
   {
      public ObjectAddingEventArgs2(int nProjectHandle, Guid parentObjectGuid, IObject obj, IPastedObject pastedObject)
         : base(nProjectHandle, parentObjectGuid, obj)
      {
         PastedObject = pastedObject;
      }

      /// <summary>The pasted object; null where an undo adds the object again.</summary>
      public IPastedObject PastedObject { get; }
   }

   public static class TextListObjectManagerMembers
   {
      extension(IObjectManager objectManager)
      {
         /// <summary>Hands each object of the project to the callback until it answers true.</summary>
         public void ForEachMetaObject(int nProjectHandle, Func<IMetaObjectStub, bool> callback)
         {
            foreach (Guid objectGuid in objectManager.GetAllObjects(nProjectHandle))
            {
               if (callback(objectManager.GetMetaObjectStub(nProjectHandle, objectGuid)))
                  return;
            }
         }
      }

      extension(IMetaObjectStub metaObjectStub)
      {
         /// <summary>The name of the parent object; null for an object at the top of the project.</summary>
         public string ParentName => metaObjectStub.ParentObjectGuid == Guid.Empty ? null
            : ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetMetaObjectStub(metaObjectStub.ProjectHandle, metaObjectStub.ParentObjectGuid).Name;

         /// <summary>The namespace of the object's names; the stand-in's object manager keeps none (its GetUniqueName is not hosted).</summary>
         public Guid Namespace => Guid.Empty;
      }

      extension(IMetaObject metaObject)
      {
         /// <summary>A copy of the meta object that holds the same object.</summary>
         public object Clone() => metaObject is MetaObject stored ? stored.Clone() : ((ICloneable)metaObject).Clone();
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class TreeTableView
   {
      private readonly Dictionary<KeyValuePair<TreeTableViewNode, int>, long> _editPositionOffsets = new Dictionary<KeyValuePair<TreeTableViewNode, int>, long>();

      public event ColumnClickEventHandler ColumnClick;

      protected virtual void OnColumnClick(ColumnClickEventArgs e)
      {
         ColumnClick?.Invoke(this, e);
      }

      /// <summary>Where the in-place editor of a cell puts its caret and selection when it opens; bClearAll forgets all of them.</summary>
      public void SetEditPositionOffset(TreeTableViewNode node, int nColumnIndex, long lOffset, bool bClearAll)
      {
         if (bClearAll)
         {
            _editPositionOffsets.Clear();
            return;
         }
         _editPositionOffsets[new KeyValuePair<TreeTableViewNode, int>(node, nColumnIndex)] = lOffset;
      }

      /// <summary>The caret and selection of the cell's in-place editor; 0 where none was set.</summary>
      public long GetEditPositionOffset(TreeTableViewNode node, int nColumnIndex)
      {
         long lOffset;
         return _editPositionOffsets.TryGetValue(new KeyValuePair<TreeTableViewNode, int>(node, nColumnIndex), out lOffset) ? lOffset : 0;
      }
   }

   public partial class TreeTableViewNode
   {
      /// <summary>Whether the node is shown: this view shows every node of its tree that is not inside a collapsed node.</summary>
      public bool Displayed => Parent == null || (Parent.Expanded && Parent.Displayed);
   }

   /// <summary>Packs the offset (upper 32 bits) and length (lower 32 bits) of an edit position into one value.</summary>
   public abstract class ControlPositionHelper
   {
      public static long CombinePosition(int nOffset, int nLength)
      {
         return (((long)nOffset) << 32) + nLength;
      }

      public static void SplitPosition(long nPosition, out int nOffset, out int nLength)
      {
         nOffset = (int)(nPosition >> 32);
         nLength = (int)(nPosition & 0xFFFFFFFFL);
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class DefaultTreeTableModel
   {
      /// <summary>Whether the cells of the column may be edited (as given when the column was added).</summary>
      public bool IsColumnEditable(int nColumnIndex) => _columns[nColumnIndex].Editable;
   }

   public abstract partial class AbstractTreeTableModel
   {
      public bool IsColumnEditable(int nColumnIndex) => UnderlyingModel.IsColumnEditable(nColumnIndex);
   }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>The quoting of fields that spreadsheet programs write into separated text files.</summary>
   public static class ExcelUtilities
   {
      /// <summary>Whether the field is quoted: it begins and ends with a double quote.</summary>
      public static bool IsMasked(string stText)
      {
         return stText != null && stText.Length >= 2 && stText[0] == '"' && stText[stText.Length - 1] == '"';
      }

      /// <summary>The text of a quoted field (outer quotes removed, doubled quotes made single); other fields as they are.</summary>
      public static string UnMaskIfNecessary(string stText)
      {
         return IsMasked(stText) ? stText.Substring(1, stText.Length - 2).Replace("\"\"", "\"") : stText;
      }
   }
}
