/*
 * Renders tree table cells as labels. It shows the Text of EditableComboBoxValue cells and draws
 * those not marked as default in bold.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AutoDeclare
{
    public class EditableComboBoxTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public EditableComboBoxTreeTableViewRenderer()
            : base(false)
        {

        }

        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            return ConvertToString(node.CellValues[nColumnIndex]);
        }

        protected override string ConvertToString(object value)
        {
            EditableComboBoxValue data = value as EditableComboBoxValue;
            // Any other value falls back to its own ToString.
            return data != null ? data.Text : value.ToString();
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            EditableComboBoxValue data = node.CellValues[nColumnIndex] as EditableComboBoxValue;
            // Cells holding any other type are always drawn regular.
            return (data != null && !data.IsDefaultValue ? FontStyle.Bold : FontStyle.Regular);
        }
    }
}
