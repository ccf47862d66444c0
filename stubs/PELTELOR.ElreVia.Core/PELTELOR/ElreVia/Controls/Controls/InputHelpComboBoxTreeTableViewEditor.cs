// Stand-in for the IDE platform's tree-table controls (the platform host is not rebuilt): the members the visual
// editor's hotkeys editor (661) uses that the other stand-in files do not give. Called members only.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>One entry of an input help combo box: the text shown and offered, and the value a matching text gives.</summary>
   public class InputHelpComboBoxTreeTableViewEditorData
   {
      public InputHelpComboBoxTreeTableViewEditorData(string stText, object tag)
      {
         if (stText == null)
            throw new ArgumentNullException("stText");
         Text = stText;
         Tag = tag;
      }

      public string Text { get; private set; }

      public object Tag { get; private set; }
   }

   /// <summary>
   /// Edits a cell in a combo box that lists and completes the entries' texts; a text that is an entry's gives that
   /// entry's value, any other text is taken as it is.
   /// </summary>
   public class InputHelpComboBoxTreeTableViewEditor : ITreeTableViewEditor
   {
      private readonly List<string> _texts = new List<string>();
      private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

      public InputHelpComboBoxTreeTableViewEditor(IEnumerable<InputHelpComboBoxTreeTableViewEditorData> data)
      {
         if (data == null)
            throw new ArgumentNullException("data");
         foreach (InputHelpComboBoxTreeTableViewEditorData entry in data)
         {
            _texts.Add(entry.Text);
            _values[entry.Text] = entry.Tag;
         }
      }

      public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
         AutoCompleteStringCollection completion = new AutoCompleteStringCollection();
         completion.AddRange(_texts.ToArray());
         combo.AutoCompleteCustomSource = completion;
         combo.AutoCompleteSource = AutoCompleteSource.CustomSource;
         combo.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
         combo.Items.AddRange(_texts.ToArray());
         combo.Text = cImmediate != '\0' ? cImmediate.ToString() : Convert.ToString(node.CellValues[nColumnIndex]);
         return combo;
      }

      public object AcceptEdit(TreeTableViewNode node, Control control)
      {
         object value;
         return _values.TryGetValue(control.Text, out value) ? value : control.Text;
      }

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => false;
   }

   public partial class DefaultTreeTableModel
   {
      /// <summary>Tells the views that the cells of the model's columns changed (they show the whole model anew).</summary>
      public void RaiseColumnsChanged() { RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null)); }
   }

   public abstract partial class AbstractTreeTableModel
   {
      /// <summary>Tells the views that the cells of the model's columns changed (they show the whole model anew).</summary>
      public void RaiseColumnsChanged() { RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null)); }
   }
}
