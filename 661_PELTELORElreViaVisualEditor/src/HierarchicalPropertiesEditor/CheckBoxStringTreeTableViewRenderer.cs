/*
 * Turns a check box cell value into text for a tree table view column. A boolean gives its own
 * string form. A CheckBoxState gives false for its three unchecked states and true for its three
 * checked states. Only the string form is overridden; everything else comes from the base check
 * box renderer.
 */
using System.Windows.Forms.VisualStyles;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Renders a boolean field with a check box in a tree table view column.
    /// The boolean value is represented as string.
    /// </summary>
    internal class CheckBoxStringTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
    {
        /// <summary>
        /// Shared instance that the renderer provider returns for BooleanCheckbox values.
        /// </summary>
        internal static readonly CheckBoxStringTreeTableViewRenderer Renderer = new CheckBoxStringTreeTableViewRenderer();

        internal CheckBoxStringTreeTableViewRenderer()
        {
        }

        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            object obj = node.CellValues[nColumnIndex];
            if (obj is bool)
            {
                bool value = (bool)obj;
                return value.ToString();
            }
            obj = node.CellValues[nColumnIndex];
            // Mixed states and any other value type fall through to the empty string below.
            if (obj is CheckBoxState)
            {
                var stSelValue = (CheckBoxState)obj;
                switch (stSelValue)
                {
                    case CheckBoxState.UncheckedNormal:
                    case CheckBoxState.UncheckedHot:
                    case CheckBoxState.UncheckedPressed:
                        return false.ToString();

                    case CheckBoxState.CheckedNormal:
                    case CheckBoxState.CheckedHot:
                    case CheckBoxState.CheckedPressed:
                        return true.ToString();

                }
            }

            return string.Empty;
        }
    }
}
