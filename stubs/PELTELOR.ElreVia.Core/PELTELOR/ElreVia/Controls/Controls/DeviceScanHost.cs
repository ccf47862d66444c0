// Stand-in for the IDE platform (the host is not rebuilt): the members that the device scan plug-in (part 038)
// calls on the component model, language model, online layer, objects and the tree-table control library.
// Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   /// <summary>
   /// Creates new instances of every plug-in class that implements T.
   /// </summary>
   [ReleasedInterface]
   public partial interface IMultipleInstancesProvider<T>
   {
      IEnumerable<T> Create();

      /// <summary>A new instance of the first plug-in class that implements T; default where none does.</summary>
      T CreateFirst();
   }

   public partial interface IAnyInstanceProvider<T>
   {
      /// <summary>A new instance of the plug-in class with the type guid; default where none has it or it is no T.</summary>
      T TryCreate(Guid typeGuid);
   }

   internal sealed partial class AnyInstanceProvider<T>
   {
      public T TryCreate(Guid typeGuid)
      {
         object instance = ComponentManager.Singleton.TryCreateInstance(typeGuid);
         return instance is T ? (T)instance : default(T);
      }
   }

   public partial interface ISingleInstanceProvider<T>
   {
      /// <summary>The type guid of the plug-in class that serves T.</summary>
      Guid TypeGuid { get; }
   }

   public sealed partial class ComponentModel
   {
      private sealed partial class SingleInstanceProvider<T>
      {
         public Guid TypeGuid
         {
            get
            {
               TypeGuidAttribute typeGuid = (TypeGuidAttribute)Attribute.GetCustomAttribute(ComponentManager.Singleton.GetImplementationType(typeof(T)), typeof(TypeGuidAttribute), false);
               return typeGuid != null ? typeGuid.Guid : Guid.Empty;
            }
         }
      }

      private sealed partial class MultipleInstancesProvider<T> : IMultipleInstancesProvider<T>
      {
         public IEnumerable<T> Create()
         {
            return ComponentManager.Singleton.GetPlugInTypes(typeof(T)).Select(t => (T)Activator.CreateInstance(t, true)).ToList();
         }

         public T CreateFirst()
         {
            Type type = ComponentManager.Singleton.GetPlugInTypes(typeof(T)).FirstOrDefault();
            return type != null ? (T)Activator.CreateInstance(type, true) : default(T);
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      /// <summary>
      /// The class that serves the interface; throws where no plug-in class does.
      /// </summary>
      public Type GetImplementationType(Type interfaceType)
      {
         lock (_lock)
         {
            Type type = FindImplementation(interfaceType);
            if (type == null)
            {
               throw new InvalidOperationException("No plug-in class implements " + interfaceType.FullName);
            }
            return type;
         }
      }

      /// <summary>
      /// Each loaded plug-in class with a type guid that implements the interface.
      /// </summary>
      public IList<Type> GetPlugInTypes(Type interfaceType)
      {
         lock (_lock)
         {
            Scan();
            return _typesByGuid.Values.Where(t => interfaceType.IsAssignableFrom(t) && !t.IsAbstract).ToList();
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>Converts values to IEC literal text.</summary>
   [ReleasedInterface]
   public interface ILanguageModelConverterLhs
   {
   }

   public partial interface ILiteralConverter : ILanguageModelConverterLhs
   {
   }

   [ReleasedInterface]
   public interface ILanguageModelManager17 : ILanguageModelManager14
   {
      /// <summary>Whether the object is excluded from the build of its application.</summary>
      bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid);

      void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate);

      void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject);

      /// <summary>Raised once a PLC logic has switched its simulation mode.</summary>
      event SimulationModeChangedEventHandler AfterSimulationModeChanged;
   }

   public partial interface IToken
   {
      TokenType Type { get; }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public partial interface IProgressCallback
   {
      bool Abortable { get; set; }

      void NextTask(string stTask, int nMaximum, string stUnit);

      void TaskProgress(string stItem);

      void Finish();
   }

   internal sealed partial class LengthyOperation
   {
      public void NextTask(string stTask, int nMaximum, string stUnit) => NextTask(stTask, nMaximum);
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   public partial interface IOnlineManager
   {
      /// <summary>The online device of the device object; null where it has none.</summary>
      IOnlineDevice GetOnlineDevice(Guid objectGuid);
   }

   /// <summary>No connection to the device could be made.</summary>
   public class DeviceConnectFailedException : OnlineManagerException
   {
      public DeviceConnectFailedException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>The function needs the application to be logged in.</summary>
   public class ApplicationNotLoggedInException : OnlineManagerException
   {
      public ApplicationNotLoggedInException(string stMessage) : base(stMessage)
      {
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IMetaObject
   {
      /// <summary>The object's position among the children of its parent.</summary>
      int Index { get; }
   }

   public partial class MetaObject
   {
      public int Index
      {
         get
         {
            ObjectManager objectManager = ComponentManager.Singleton.TryGetSystemInstance<IObjectManager>() as ObjectManager;
            return objectManager != null ? objectManager.GetIndexAmongSiblings(this) : -1;
         }
      }
   }

   public partial class ObjectManager
   {
      internal int GetIndexAmongSiblings(MetaObject metaObject)
      {
         Project project;
         if (!_projects.TryGetValue(metaObject.ProjectHandle, out project))
            return -1;
         return project.Objects.Where(o => o.ParentObjectGuid == metaObject.ParentObjectGuid).Select(o => o.ObjectGuid).ToList().IndexOf(metaObject.ObjectGuid);
      }
   }

   public partial interface ISVNode
   {
      int ProjectHandle { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Device
{
   public partial interface IModuleIdentification
   {
      string ModuleId { get; }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial interface ITreeTableViewEditor
   {
      /// <summary>The control that edits the cell; null where the cell is not edited. cImmediate is the key that started the edit.</summary>
      Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete);

      /// <summary>The value that the edit control holds.</summary>
      object AcceptEdit(TreeTableViewNode node, Control control);

      bool OneClickEdit(TreeTableViewNode node, int nColumnIndex);
   }

   public partial class TextBoxTreeTableViewEditor
   {
      public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         TextBox textBox = new TextBox();
         textBox.Text = cImmediate != '\0' ? cImmediate.ToString() : Convert.ToString(node.CellValues[nColumnIndex]);
         return textBox;
      }

      public virtual object AcceptEdit(TreeTableViewNode node, Control control) { return control.Text; }

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) { return false; }
   }

   public partial class IconTextBoxTreeTableViewEditor
   {
      public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         TextBox textBox = new TextBox();
         textBox.Text = cImmediate != '\0' ? cImmediate.ToString() : Convert.ToString(node.CellValues[nColumnIndex]);
         return textBox;
      }

      public virtual object AcceptEdit(TreeTableViewNode node, Control control)
      {
         // the edited cell is the focused one
         int nColumnIndex;
         node.View.GetFocusedNode(out nColumnIndex);
         IconLabelTreeTableViewCellData data = nColumnIndex >= 0 ? node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData : null;
         return new IconLabelTreeTableViewCellData(data != null ? data.Image : null, control.Text);
      }

      public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) { return false; }
   }

   /// <summary>The cell of an edit and the value it was given; Cancel rejects the value.</summary>
   public class TreeTableViewEditEventArgs : EventArgs
   {
      public TreeTableViewEditEventArgs(TreeTableViewNode node, int nColumnIndex, object value)
      {
         Node = node;
         ColumnIndex = nColumnIndex;
         Value = value;
      }

      public TreeTableViewNode Node { get; private set; }

      public int ColumnIndex { get; private set; }

      public object Value { get; set; }

      public bool Cancel { get; set; }
   }

   public delegate void TreeTableViewEditEventHandler(object sender, TreeTableViewEditEventArgs e);

   public partial class LabelTreeTableViewRenderer
   {
      /// <summary>The text of a cell value; null for no value.</summary>
      protected virtual string ConvertToString(object value) { return value != null ? value.ToString() : null; }

      protected virtual StringFormat GetStringFormat(TreeTableView view, int nColumnIndex)
      {
         StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
         format.Trimming = StringTrimming.EllipsisCharacter;
         return format;
      }

      protected virtual Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
      {
         return new SolidBrush(node.Selected ? SystemColors.Highlight : node.View.BackColor);
      }
   }

   public partial class TreeTableViewNode
   {
      /// <summary>The view nodes of the node's children.</summary>
      public PELTELOR.ElreVia.Controls.Collections.TreeTableViewNodeCollection Nodes { get { return new PELTELOR.ElreVia.Controls.Collections.TreeTableViewNodeCollection(_children); } }

      /// <summary>Whether the node has the focus, and in which column.</summary>
      public bool IsFocused(out int nColumnIndex)
      {
         TreeTableViewNode focused = _view.GetFocusedNode(out nColumnIndex);
         if (focused != this)
            nColumnIndex = -1;
         return focused == this;
      }
   }

   public partial class TreeTableView
   {
      /// <summary>Raised when an edit ends, before the value is stored; Cancel keeps the old value.</summary>
      public event TreeTableViewEditEventHandler AfterEdit;

      /// <summary>Raised after an edited value was stored.</summary>
      public event TreeTableViewEditEventHandler AfterEditAccepted;

      /// <summary>The node shown in the first row.</summary>
      public TreeTableViewNode TopNode { get; set; }

      public ImageList SmallImageList { get; set; }

      public void CollapseAll()
      {
         foreach (TreeTableViewNode node in AllNodes())
            node.Collapse();
      }

      /// <summary>Sizes the column to its contents (and its header's text).</summary>
      public void AdjustColumnWidth(int nColumnIndex, bool bIncludeHeader) { Columns[nColumnIndex].Width = -1; }

      protected virtual void OnAfterEdit(TreeTableViewEditEventArgs e) { AfterEdit?.Invoke(this, e); }

      protected virtual void OnAfterEditAccepted(TreeTableViewEditEventArgs e) { AfterEditAccepted?.Invoke(this, e); }
   }
}
