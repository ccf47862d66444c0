// Stand-in for host pieces the ladder editor (587) names and no part declares: the platform's command-bar context
// menu (its zoom menu), on a WinForms context menu strip: check boxes, buttons and separators; a check box's Click
// comes with the check box as sender. The resource helper's icons, read from the type's assembly; the identifier flag
// of a global or external instance; the flow-control reference of the language model manager's version 27.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class LadderEditorLanguageModelMembers
   {
      extension(ILanguageModelManager27 manager)
      {
         /// <summary>The reference of a flow control variable as the ladder editor's monitoring asks for it; the stand-in has no
         /// flow control engine, so it is the expression's own reference within the instance.</summary>
         public IVarRef GetFlowVarReference(string stExpression, string stInstancePath, long lPosition)
            => ((ILanguageModelManager14)manager).GetVarReference(stInstancePath + "." + stExpression);
      }
   }

   public static partial class IdentifierInfoFlag
   {
      /// <summary>An instance declared globally or as external, which the ladder editor (587) names by its instance: the global scope flag.</summary>
      public const IdFlags IsExternalOrGlobalInstance = Global;
   }
}

namespace PELTELOR.ElreVia.UtilitiesContrib
{
   public static partial class ResourceHelper
   {
      /// <summary>The icon embedded in the type's assembly under the resource name.</summary>
      public static Icon LoadIcon(Type type, string stResourceName)
      {
         using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
         {
            if (stream == null)
               throw new ArgumentException("Resource not found: " + stResourceName, nameof(stResourceName));
            return new Icon(stream);
         }
      }
   }
}

namespace PELTELOR.ElreVia.ControlsContrib.CommandBar
{
   public class CommandBarContextMenu : IDisposable
   {
      private readonly ContextMenuStrip _menu = new ContextMenuStrip();

      public CommandBarContextMenu()
      {
         Items = new CommandBarItemCollection(_menu.Items);
      }

      public CommandBarItemCollection Items { get; }

      public void Show(Control control, Point position) => _menu.Show(control, position);

      public void Dispose() => _menu.Dispose();
   }

   public class CommandBarItemCollection
   {
      private readonly ToolStripItemCollection _items;

      internal CommandBarItemCollection(ToolStripItemCollection items)
      {
         _items = items;
      }

      public int Count => _items.Count;

      public void Clear() => _items.Clear();

      public CommandBarCheckBox AddCheckBox(string text)
      {
         var checkBox = new CommandBarCheckBox(text);
         _items.Add(checkBox.MenuItem);
         return checkBox;
      }

      public void AddButton(string text, EventHandler click)
      {
         _items.Add(new ToolStripMenuItem(text, null, click));
      }

      public void AddSeparator() => _items.Add(new ToolStripSeparator());
   }

   public class CommandBarCheckBox
   {
      internal CommandBarCheckBox(string text)
      {
         MenuItem = new ToolStripMenuItem(text);
         MenuItem.Click += (sender, e) => Click?.Invoke(this, e);
      }

      internal ToolStripMenuItem MenuItem { get; }

      public string Text => MenuItem.Text;

      public bool IsChecked
      {
         get => MenuItem.Checked;
         set => MenuItem.Checked = value;
      }

      public event EventHandler Click;
   }
}
