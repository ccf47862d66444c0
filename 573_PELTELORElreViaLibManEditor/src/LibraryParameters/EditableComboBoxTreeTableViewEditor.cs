using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    // Declared by no part (the auto-declare part (021) has one for its own cell value); written from the parameter
    // model, which edits the current value column with it.

    /// <summary>
    /// Edits an EditableComboBoxValue cell (or a plain text) in a combo box that offers the value's items (an
    /// enumeration's values) and takes any text; the edit gives the text.
    /// </summary>
    public class EditableComboBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            object cellValue = node.CellValues[nColumnIndex];
            ComboBox comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
            if (cellValue is EditableComboBoxValue value && value.Items != null)
                comboBox.Items.AddRange(value.Items.Cast<object>().ToArray());
            comboBox.Text = cImmediate != '\0' ? cImmediate.ToString() : cellValue?.ToString() ?? string.Empty;
            return comboBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control) => ((ComboBox)control).Text;

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => false;
    }
}
