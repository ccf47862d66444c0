using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>
    /// Edits an EditableComboBoxValue cell in a combo box that offers the value's items (an enumeration's
    /// values) and takes any text; the edit gives the text.
    /// </summary>
    public class EditableComboBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            EditableComboBoxValue value = node.CellValues[nColumnIndex] as EditableComboBoxValue;
            ComboBox comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
            if (value?.Items != null)
            {
                comboBox.Items.AddRange(value.Items.ToArray());
            }
            comboBox.Text = cImmediate != '\0' ? cImmediate.ToString() : value?.Text ?? string.Empty;
            return comboBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control) => ((ComboBox)control).Text;

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => false;
    }
}
