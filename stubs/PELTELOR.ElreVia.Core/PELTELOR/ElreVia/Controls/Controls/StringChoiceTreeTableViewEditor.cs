// Stand-in for the IDE platform's tree-table controls (the platform host is not rebuilt): the editors and picker members the
// visual editor's hierarchical properties editor (661) uses that the other stand-in files do not give. Called members only.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>
   /// Edits a cell's text in a drop-down of the given strings, which also takes a typed text; the strings may be
   /// wrapped in apostrophes (blank ones stay as they are) and shown sorted.
   /// </summary>
   public class StringChoiceTreeTableViewEditor : ITreeTableViewEditor
   {
      private readonly ArrayList _items = new ArrayList();

      private readonly bool _bSorted;

      public StringChoiceTreeTableViewEditor(ICollection items, bool bResultWithApostrophe = true, bool bSorted = false)
      {
         foreach (object item in items)
         {
            string stItem = Convert.ToString(item);
            _items.Add(bResultWithApostrophe && !string.IsNullOrWhiteSpace(stItem) ? "'" + stItem + "'" : stItem);
         }
         _bSorted = bSorted;
      }

      public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, Sorted = _bSorted };
         combo.Items.AddRange(_items.ToArray());
         string stValue = Convert.ToString(node.CellValues[nColumnIndex]);
         if (combo.Items.Contains(stValue))
            combo.SelectedItem = stValue;
         else
            combo.Text = stValue;
         return combo;
      }

      public object AcceptEdit(TreeTableViewNode node, Control control)
      {
         ComboBox combo = (ComboBox)control;
         return combo.SelectedIndex >= 0 ? combo.SelectedItem : combo.Text;
      }

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => false;
   }

   public partial class ColorPicker
   {
      /// <summary>The picker's tool tip text (the font dialog's designer sets it).</summary>
      public string ToolTip { get; set; }
   }
}
