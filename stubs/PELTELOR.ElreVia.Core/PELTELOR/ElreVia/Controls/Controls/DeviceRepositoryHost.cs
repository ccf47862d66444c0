// Stand-in for the IDE platform (host) parts that the device repository (037) uses: called members only.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Options
{
   /// <summary>
   /// An option subtree that the platform's option export writes out: its display name, the key
   /// path under the root, and the root.
   /// </summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IExportableOption
   {
      string Name { get; }

      IEnumerable<string> Path { get; }

      OptionRoot Root { get; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface IExpression
   {
      /// <summary>Whether the expression is a literal value.</summary>
      bool IsLiteral { get; }
   }

   public partial interface IToken
   {
      /// <summary>Length of the token's text.</summary>
      int Length { get; }
   }

   /// <summary>A pointer type.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public partial interface IPointerType : IType
   {
      IType Base { get; }
   }

   /// <summary>A user-defined type.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public partial interface IUserdefType : IType
   {
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   /// <summary>
   /// No loaded plug-in class has the asked type guid.
   /// </summary>
   [System.Serializable]
   public class TypeNotFoundException : System.ArgumentException
   {
      public TypeNotFoundException(string stMessage)
         : base(stMessage)
      {
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   using System.Windows.Forms;

   public partial class DefaultTreeTableModel
   {
      /// <summary>
      /// Adds a column whose cells the editor may edit where their node allows it.
      /// </summary>
      public void AddColumn(string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor)
      {
         AddColumn(stName, alignment, renderer, editor, editor != null);
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>Tells which view node was expanded or collapsed.</summary>
   public class TreeTableViewEventArgs : System.EventArgs
   {
      public TreeTableViewEventArgs(TreeTableViewNode node)
      {
         Node = node;
      }

      public TreeTableViewNode Node { get; }
   }

   public delegate void TreeTableViewEventHandler(object sender, TreeTableViewEventArgs e);

   /// <summary>A label renderer for text of several lines.</summary>
   public class MultilineTextTreeTableViewRenderer : LabelTreeTableViewRenderer
   {
      /// <summary>The shared renderer of multi-line texts.</summary>
      public static readonly MultilineTextTreeTableViewRenderer MultilineString = new MultilineTextTreeTableViewRenderer();

      public MultilineTextTreeTableViewRenderer()
         : base(true)
      {
      }

      public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
      {
         string stText = GetStringForPreferredWidth(node, nColumnIndex) ?? string.Empty;
         return (int)System.Math.Ceiling(g.MeasureString(stText, node.View.Font).Width) + 2;
      }

      protected virtual string GetStringForPreferredWidth(TreeTableViewNode node, int nColumnIndex)
      {
         return ConvertToString(node.CellValues[nColumnIndex]);
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   using System.Collections.Generic;
   using System.Linq;
   using System.Windows.Forms;

   public partial class TreeTableView
   {
      private readonly ScrollableControl _scrollHost = new ScrollableControl();
      private List<ITreeTableNode> _storedExpandedNodes;

      public event TreeTableViewEventHandler AfterExpand;

      public event TreeTableViewEventHandler AfterCollapse;

      /// <summary>The scroll settings of the view control itself (its rows scroll in its client-area control).</summary>
      public VScrollProperties VerticalScroll => new VScrollProperties(_scrollHost);

      public void ExpandAll()
      {
         foreach (TreeTableViewNode node in AllNodes())
         {
            node.Expand();
            AfterExpand?.Invoke(this, new TreeTableViewEventArgs(node));
         }
      }

      /// <summary>Remembers which model nodes are expanded, for RestoreExpandedNodes.</summary>
      public void StoreExpandedNodes()
      {
         _storedExpandedNodes = AllNodes().Where(n => n.Expanded).Select(n => n.ModelNode).ToList();
      }

      public void RestoreExpandedNodes()
      {
         if (_storedExpandedNodes == null)
            return;
         foreach (TreeTableViewNode node in AllNodes())
         {
            if (_storedExpandedNodes.Contains(node.ModelNode))
               node.Expand();
            else
            {
               node.Collapse();
               AfterCollapse?.Invoke(this, new TreeTableViewEventArgs(node));
            }
         }
      }
   }

   public partial class TreeTableViewNode
   {
      public int GetNodeCount(bool bIncludeSubTrees)
      {
         int nCount = Nodes.Count;
         if (bIncludeSubTrees)
            foreach (TreeTableViewNode child in Nodes)
               nCount += child.GetNodeCount(true);
         return nCount;
      }
   }

   /// <summary>Renders a boolean cell as a check box.</summary>
   public partial class CheckBoxTreeTableViewRenderer : ITreeTableViewRenderer
   {
      public static readonly CheckBoxTreeTableViewRenderer CheckBox = new CheckBoxTreeTableViewRenderer();

      public static readonly CheckBoxTreeTableViewRenderer CheckBoxWithReadOnly = new CheckBoxTreeTableViewRenderer();

      /// <summary>Whether the renderer shows the value: a boolean.</summary>
      protected virtual bool IsValidValue(object value) => value is bool;

      /// <summary>The image of the value: a check box, ticked where the value is true.</summary>
      protected virtual System.Drawing.Image GetImageByValue(object value)
      {
         System.Drawing.Bitmap image = new System.Drawing.Bitmap(16, 16);
         using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image))
         {
            ControlPaint.DrawCheckBox(g, 0, 0, 16, 16, value is bool b && b ? ButtonState.Checked : ButtonState.Normal);
         }
         return image;
      }

      /// <summary>Draws the image of the cell's value, where the value is one it shows.</summary>
      public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
      {
         object value = node.CellValues[nColumnIndex];
         if (IsValidValue(value))
            g.DrawImage(GetImageByValue(value), node.GetBounds(nColumnIndex, CellBoundsPortion.Cell).Location);
      }

      /// <summary>The text of the cell: its value's string.</summary>
      public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex) => System.Convert.ToString(node.CellValues[nColumnIndex]);
   }

   /// <summary>Edits a boolean cell with a check box: one click toggles it.</summary>
   public class CheckBoxTreeTableViewEditor : ITreeTableViewEditor
   {
      public static readonly CheckBoxTreeTableViewEditor CheckBox = new CheckBoxTreeTableViewEditor();

      public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         CheckBox checkBox = new CheckBox();
         checkBox.Checked = !System.Convert.ToBoolean(node.CellValues[nColumnIndex]);
         bEditComplete = true;
         return checkBox;
      }

      public object AcceptEdit(TreeTableViewNode node, Control control) { return ((CheckBox)control).Checked; }

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) { return true; }
   }

   /// <summary>Edits a cell's text of several lines.</summary>
   public class MultiLineTextBoxTreeTableViewEditor : ITreeTableViewEditor
   {
      public static readonly MultiLineTextBoxTreeTableViewEditor TextBox = new MultiLineTextBoxTreeTableViewEditor();

      public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         TextBox textBox = new TextBox();
         textBox.Multiline = true;
         textBox.Text = cImmediate != '\0' ? cImmediate.ToString() : System.Convert.ToString(node.CellValues[nColumnIndex]);
         return textBox;
      }

      public virtual object AcceptEdit(TreeTableViewNode node, Control control) { return control.Text; }

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) { return false; }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public partial interface IProgressCallback
   {
      /// <summary>Reports the item and how many steps it completed.</summary>
      void TaskProgress(string stItem, int nItemsCompletedIncrement);
   }

   internal sealed partial class LengthyOperation
   {
      public void TaskProgress(string stItem, int nItemsCompletedIncrement) => Progress += nItemsCompletedIncrement;
   }
}
