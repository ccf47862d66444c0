using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer
{
    /// <summary>
    /// Simple text renderer that preserves the column width
    /// </summary>
    internal class ColumnWidthPreservingTreeTableRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// C'Tor
        /// </summary>
        /// <param name="bPathEllipses">true to use ellipses for overlaid paths</param>
        internal ColumnWidthPreservingTreeTableRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        { }

        protected bool IsStoredColumnWidthAvailable(TreeTableViewNode node, int nColumnIndex)
        {
            bool bIsLookupAvailable = false;
            /*
             * In subexternal case TreeTableView may not implement IColumnWidthPreservingTreeTable.
             * This prevents the column widths from being read from the behavior profile.
             * In this case there must be a default for the layout of the columns.
             */
            if (node.View is IColumnWidthPreservingTreeTable)
            {
                int iStoredWidth = ((IColumnWidthPreservingTreeTable)node.View).GetColumnWidth(nColumnIndex);
                // A negative stored width means no width has been stored for that column.
                bIsLookupAvailable = iStoredWidth >= 0;
            }

            return bIsLookupAvailable;
        }

        /// <summary>
        /// Gets the preferred with - using the stored column width or above that the stored preferred width.
        /// </summary>
        /// <param name="node">node to be accessed for determining the preferred width</param>
        /// <param name="nColumnIndex">column to be accessed for determining the preferred width</param>
        /// <param name="g">graphics device context</param>
        /// <returns>preferred with of the given element or -1 for unlimited</returns>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            /*
             * In subexternal case TreeTableView may not implement IColumnWidthPreservingTreeTable.
             * This prevents the column widths from being read from the behavior profile.
             * In this case there should be a default for the layout of the columns, because this renderer doesn't know the size of the columns
             */
            if (node.View is IColumnWidthPreservingTreeTable)
            {
                int iStoredWidth = ((IColumnWidthPreservingTreeTable)node.View).GetColumnWidth(nColumnIndex);
                if (iStoredWidth >= 0)
                {
                    // 16 seems to be the size of the scrollbar. I don't know how to get it from here...
                    return iStoredWidth - 16;
                }
            }
            // Without a stored width, the normal text-based width from the base renderer is used.
            return base.GetPreferredWidth(node, nColumnIndex, g);
        }
    }
}
