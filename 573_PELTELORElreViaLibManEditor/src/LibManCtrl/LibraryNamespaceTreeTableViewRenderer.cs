/*
 * Draws namespace cells of the library tree as plain labels, using the same node-based text brush
 * as the effective-version column.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    class LibraryNamespaceTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        internal LibraryNamespaceTreeTableViewRenderer()
            : base (false)
        {}

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return Common.GetForeColorBrush(node);
        }
    }
}
