// Stand-in for the IDE platform's generic tree-table cells that the library manager editor (573) shows: a cell that
// offers a fixed choice of entries, the renderer that shows its chosen entry and the editor that lets the user pick
// one in a drop-down list. Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>A cell value: the entries to choose from and the index of the chosen one (-1: none).</summary>
   public class FixedChoiceCellTreeTableViewCellData
   {
      private readonly List<object> _items = new List<object>();

      public FixedChoiceCellTreeTableViewCellData(int selection, ICollection items)
      {
         Selection = selection;
         foreach (object item in items)
         {
            _items.Add(item);
         }
      }

      public int Selection { get; }

      public IList<object> Items => _items.AsReadOnly();

      /// <summary>The chosen entry as text; empty when none is chosen.</summary>
      public override string ToString()
      {
         return Selection >= 0 && Selection < _items.Count ? Convert.ToString(_items[Selection]) : string.Empty;
      }
   }

   /// <summary>Shows a generic cell as the text of its value (a fixed choice shows its chosen entry).</summary>
   public class GenericCellTreeTableViewRenderer : LabelTreeTableViewRenderer
   {
      public static readonly GenericCellTreeTableViewRenderer Generic = new GenericCellTreeTableViewRenderer();

      public GenericCellTreeTableViewRenderer() : base(false) { }
   }

   /// <summary>Edits a fixed-choice cell in a drop-down list; the edit gives a new cell value with the picked entry.</summary>
   public partial class GenericCellTreeTableViewEditor : ITreeTableViewEditor
   {
      public static readonly GenericCellTreeTableViewEditor Prompt = new GenericCellTreeTableViewEditor();

      public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         var data = node.CellValues[nColumnIndex] as FixedChoiceCellTreeTableViewCellData;
         if (data == null)
         {
            bEditComplete = true;
            return null;
         }
         var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
         foreach (object item in data.Items)
         {
            comboBox.Items.Add(item);
         }
         comboBox.SelectedIndex = data.Selection < comboBox.Items.Count ? data.Selection : -1;
         comboBox.Tag = data;
         return comboBox;
      }

      public object AcceptEdit(TreeTableViewNode node, Control control)
      {
         var comboBox = (ComboBox)control;
         var data = (FixedChoiceCellTreeTableViewCellData)comboBox.Tag;
         return new FixedChoiceCellTreeTableViewCellData(comboBox.SelectedIndex, (ICollection)data.Items);
      }

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => true;
   }
}
