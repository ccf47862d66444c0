// Stand-in for the IDE platform host (not rebuilt): the engine, project, editor, message storage,
// selection, searchable-text and structured-view members that the find/replace plug-in (part 134)
// names. Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
   public static class EngineFindReplaceServices
   {
      extension(IEngine engine)
      {
         /// <summary>The editor manager of the engine: the system instance of IEditorManager.</summary>
         public IEditorManager EditorManager => ComponentManager.Singleton.GetSystemInstance<IEditorManager>();

         /// <summary>
         /// Starts a lengthy operation. The stand-in host shows no progress window, so the operation
         /// only follows its tasks and is never aborted by a user.
         /// </summary>
         public IProgressCallback StartLengthyOperation() => new LengthyOperation();
      }

      extension(IOEMCustomization customization)
      {
         public bool GetBoolValue(string stSection, string stKey) => Convert.ToBoolean(customization.GetValue(stSection, stKey));
      }
   }

   [ReleasedInterface]
   public interface IEditorManager
   {
      void SaveAllEditors(bool bSilent);
   }

   [ReleasedInterface]
   public interface IProgressCallback2 : IProgressCallback
   {
      bool Abortable { get; set; }
      bool Aborting { get; }
      void NextTask(string stTask, int nMaximum);
      void TaskProgress(string stItem);
      void TaskProgressAbsolute(string stItem, int nProgress);
      void Finish();
   }

   internal sealed partial class LengthyOperation : IProgressCallback2
   {
      public bool Abortable { get; set; }
      public bool Aborting { get; private set; }
      public string Task { get; private set; }
      public int Maximum { get; private set; }
      public int Progress { get; private set; }

      public void NextTask(string stTask, int nMaximum)
      {
         Task = stTask;
         Maximum = nMaximum;
         Progress = 0;
      }

      public void TaskProgress(string stItem) => Progress++;

      public void TaskProgressAbsolute(string stItem, int nProgress) => Progress = nProgress;

      public void Finish() => Task = null;
   }

   [ReleasedDelegate]
   public delegate void PrimaryProjectSwitchedEventHandler(IProject oldProject, IProject newProject);

   public partial interface IProject
   {
      bool Library { get; }

      ISVNode[] SelectedSVNodes { get; set; }
   }

   public partial interface IProjectManager
   {
      IProject[] Projects { get; }
   }

   /// <summary>Lets an editor or object offer functions by name, with XML input and output.</summary>
   [ReleasedInterface]
   public partial interface IGenericInterfaceExtensionProvider
   {
      bool IsFunctionAvailable(string stFunction);
      System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument xmlInput);
   }
}

namespace PELTELOR.ElreVia.Core.StructuredView
{
   [ReleasedInterface]
   /// <summary>The structured view as a node names it: the view of PELTELOR.ElreVia.Core.Objects (one interface).</summary>
   public interface IStructuredView : PELTELOR.ElreVia.Core.Objects.IStructuredView
   {
      new ISVNode GetNode(Guid objectGuid);
   }
}

namespace PELTELOR.ElreVia.Core.UIControls
{
   // A namespace only exists in an assembly through a public type; the find control imports it.
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Messages
{
   public partial interface IMessage
   {
      string Text { get; }
      Severity Severity { get; }
   }

   [ReleasedInterface]
   public partial interface IMessage2 : IMessage
   {
      Guid ObjectGuid { get; }
      long Position { get; }
      short PositionOffset { get; }
      short Length { get; }
   }

   [ReleasedDelegate]
   public delegate void MessageDetailsHandler(IMessage sender, object e);

   [ReleasedInterface]
   public interface IMessage3 : IMessage2
   {
      MessageDetailsHandler DetailsHandler { get; }
      object DetailsHandlerData { get; }
      System.Drawing.Color FontColor { get; }
      int ProjectHandle { get; }
   }

   [ReleasedInterface]
   public interface IMessageStorage3 : IMessageStorage
   {
      void AddMessage(IMessageCategory category, IMessage message);
      IMessage[] GetMessages(IMessageCategory category);
      void RemoveMessages(IMessageCategory category, Predicate<IMessage> match);
      void RemoveCategory(IMessageCategory category);
   }
}

namespace PELTELOR.ElreVia.Core.Views
{
   /// <summary>A view that does not make the frame save the editors when it gets the focus.</summary>
   [ReleasedInterface]
   public interface IDoNotSaveEditorWhenFocused
   {
   }

   public enum SelectionContext
   {
      None,
      Text,
      FindReplace,
      // Asked of the IEC text editor (506): the caret's position, or the focused part's selection.
      Cursor,
      Focused,
      // Named by the transition and action editors (340, 461): no context, a caret move, an undo or redo.
      Invalid,
      CaretUpdated,
      UndoRedo,
      // Named by the POU editor (201): no special context, and a selection the user made.
      Default,
      UserAction,
      // Named by the GVL editor (238): whatever the context.
      Any = 2100,
      // Named by the property editor (437): its own context, a selection the user made, the end of an update.
      Editor,
      FromUser,
      UpdateFinished
   }

   [ReleasedInterface]
   public interface IContextBasedSelection
   {
      void GetSelection(SelectionContext context, out long nPosition, out int nLength);
      void Select(SelectionContext context, long nPosition, int nLength);
   }

   [ReleasedInterface]
   public interface IFreezableSelection
   {
      bool IsSelectionFrozen(SelectionContext context);
      void SetSelectionFreeze(bool bFreeze, SelectionContext context);
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>A node of a structured view (e.g. the project tree).</summary>
   [ReleasedInterface]
   public partial interface ISVNode
   {
      Guid ObjectGuid { get; }
      ISVNode Parent { get; }
      ISVNode[] Children { get; }
      int ChildCount { get; }
      PELTELOR.ElreVia.Core.StructuredView.IStructuredView StructuredView { get; }
      IMetaObjectStub GetMetaObjectStub();
   }

   public static class ObjectFindReplaceServices
   {
      extension(IObjectManager objectManager)
      {
         /// <summary>Stores the object, with no editor named as its source.</summary>
         public void SetObject(IMetaObject metaObject, bool bCommit) => objectManager.SetObject(metaObject, bCommit, null);
      }

      extension(IMetaObjectStub metaObjectStub)
      {
         /// <summary>The types of the objects embedded in the object; the stand-in's object manager keeps none.</summary>
         public Type[] EmbeddedObjectTypes => Type.EmptyTypes;
      }
   }

   public partial interface IMetaObject
   {
      string Name { get; }

      IObject Object { get; }

      /// <summary>Whether this is a copy to modify (from GetObjectToModify) rather than the stored object.</summary>
      bool IsToModify { get; }
   }

   public partial class MetaObject
   {
      public bool IsToModify
      {
         get { return !ReferenceEquals(ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToRead(ProjectHandle, ObjectGuid), this); }
      }
   }

   public partial interface IObject
   {
      /// <summary>
      /// The text at the position: nLength characters, or where nLength is 0 the word (bWord) or the
      /// line at the position, with nPosition and nLength set to what is returned.
      /// </summary>
      string GetContentString(ref long nPosition, ref int nLength, bool bWord);
   }

   public partial class FolderObject
   {
      /// <summary>A folder holds no text.</summary>
      public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
   }

   public partial class UnknownObject
   {
      /// <summary>An object whose type is not loaded shows no text.</summary>
      public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
   }

   public partial interface IEditor
   {
      int ProjectHandle { get; }

      Guid ObjectGuid { get; }

      IMetaObject GetObjectToRead();
   }

   public partial class ObjectEventArgs
   {
      public int ProjectHandle { get; protected set; }

      public Guid ObjectGuid { get; protected set; }
   }

   public partial class ObjectModifiedEventArgs
   {
      public int ProjectHandle { get; protected set; }

      public Guid ObjectGuid { get; protected set; }
   }

   /// <summary>A block of an object's text that find/replace searches: the text and, per segment, its position id and start offset.</summary>
   public struct SearchableTextBlock
   {
      public string Text;

      public long[] PositionIds;

      public int[] PositionOffsets;
   }

   /// <summary>An object whose text find/replace searches and changes.</summary>
   [ReleasedInterface]
   public interface IFindReplace
   {
      SearchableTextBlock[] GetSearchableTextBlocks();
      void Replace(long nPosition, int nLength, string stReplacement);
   }

   [ReleasedInterface]
   public interface IFindReplace2 : IFindReplace
   {
      SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength);
   }

   [ReleasedInterface]
   public interface IFindReplace3 : IFindReplace2
   {
      Messages.IMessage Replace2(long nPosition, int nLength, string stReplacement);
   }

   [ReleasedInterface]
   public interface INotifyAfterFindReplaceEndAction
   {
      bool UpdateObjectAfterFindReplace();
   }

   /// <summary>Objects of this type are not offered to the user.</summary>
   [ReleasedInterface]
   public interface IHiddenObject
   {
   }

   [ReleasedInterface]
   public interface IEditorBasedFindReplace
   {
      bool UndoableReplace(long nPosition, int nLength, string stReplacement);
   }

   [ReleasedInterface]
   public partial interface IPSNode
   {
      int ProjectHandle { get; }
      Guid ObjectGuid { get; }
   }

   [ReleasedInterface]
   public partial interface IPSChange
   {
      IPSNode AffectedNode { get; }
   }

   public partial class PSChangedEventArgs : EventArgs
   {
      public PSChangedEventArgs(IPSChange[] changes)
      {
         Changes = changes;
      }

      public IPSChange[] Changes { get; private set; }
   }

   [ReleasedInterface]
   public interface IProjectStructure2 : IProjectStructure
   {
      event EventHandler<PSChangedEventArgs> TransactionCompleted;
   }
}

namespace PELTELOR.ElreVia.Controls.Common
{
   public static class ComboBoxHelper
   {
      /// <summary>
      /// Widens the drop-down list of the combo box (the sender) to its widest item, never below the box's own width.
      /// </summary>
      public static void AdjustComboBoxDropDownWidth(object sender, EventArgs e)
      {
         System.Windows.Forms.ComboBox comboBox = sender as System.Windows.Forms.ComboBox;
         if (comboBox == null)
         {
            return;
         }
         int nWidth = comboBox.Width;
         int nScrollBar = comboBox.Items.Count > comboBox.MaxDropDownItems ? System.Windows.Forms.SystemInformation.VerticalScrollBarWidth : 0;
         foreach (object item in comboBox.Items)
         {
            int nItemWidth = System.Windows.Forms.TextRenderer.MeasureText(comboBox.GetItemText(item), comboBox.Font).Width + nScrollBar;
            nWidth = Math.Max(nWidth, nItemWidth);
         }
         comboBox.DropDownWidth = nWidth;
      }

      /// <summary>Widens (or no longer widens) the box's drop-down list to its widest item each time it opens.</summary>
      public static void SetDropdownWithAutoAdjustment(System.Windows.Forms.ComboBox comboBox, bool bAutoAdjust)
      {
         comboBox.DropDown -= AdjustComboBoxDropDownWidth;
         if (bAutoAdjust)
         {
            comboBox.DropDown += AdjustComboBoxDropDownWidth;
         }
      }
   }
}
