/*
 * Renders tree-table rows whose column 1 and column 2 text differ, ignoring case under the
 * invariant culture, with a yellow background and a bold column 2. For example, "1.0" beside "1.0"
 * or "Abc" beside "abc" keeps the base look, while "1.0" beside "1.1" is highlighted.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.InstallerIntegration
{
    public class HighlightLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public HighlightLabelTreeTableViewRenderer() : base(false)
        {
        }

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (IsDifferent(node))
            {
                return new SolidBrush(Color.Yellow);
            }
            return base.GetBackColorBrush(node, nColumnIndex);
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            if (IsDifferent(node) && nColumnIndex == 2)
            {
                return FontStyle.Bold;
            }
            return base.GetFontStyle(node, nColumnIndex);
        }

        private bool IsDifferent(TreeTableViewNode node)
        {
            if (ConvertToString(node.CellValues[1]).Equals(ConvertToString(node.CellValues[2]), System.StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
            return true;
        }
    }
}
