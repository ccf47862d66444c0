/*
 * Renders editable combo-box cells in a tree table. The cell text is the Text of an
 * EditableComboBoxValue, and the font is bold when that value is not marked as default.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace AlleTro.Errortext_Handling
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
                throw new ArgumentNullException("node");

            // Reads the raw cell object for the column and hands it to ConvertToString.
            return this.ConvertToString(node.CellValues[nColumnIndex]);
        }

        protected override String ConvertToString(Object value)
        {
            EditableComboBoxValue ecbvalue = value as EditableComboBoxValue;

            // Any cell object that is not an EditableComboBoxValue, null included, is drawn as an
            // empty string instead of failing.
            if (ecbvalue == null)
                return String.Empty;

            return ecbvalue.Text;
        }


        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            EditableComboBoxValue value = node.CellValues[nColumnIndex] as EditableComboBoxValue;

            // A cell holding anything else, or null, falls back to regular weight.
            if (value != null && !value.IsDefaultValue)
                return FontStyle.Bold;
            else
                return FontStyle.Regular;
        }
    }
}
