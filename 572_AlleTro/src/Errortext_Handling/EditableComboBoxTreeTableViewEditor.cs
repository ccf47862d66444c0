using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace AlleTro.Errortext_Handling
{
    /// <summary>
    /// Edits an EditableComboBoxValue cell (the reaction of an error entry) in a combo box that offers the value's
    /// items and takes any text; the edit gives the text, which the entry's SetValue reads as its reaction.
    /// Declared by no part: written from the error list model, which edits the reaction column with it.
    /// </summary>
    public class EditableComboBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            object cellValue = node.CellValues[nColumnIndex];
            ComboBox comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
            EditableComboBoxValue value = cellValue as EditableComboBoxValue;
            if (value != null && value.Items != null)
            {
                comboBox.Items.AddRange(value.Items.Cast<object>().ToArray());
            }
            comboBox.Text = cImmediate != '\0' ? cImmediate.ToString() : (cellValue == null ? string.Empty : cellValue.ToString());
            return comboBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return ((ComboBox)control).Text;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
