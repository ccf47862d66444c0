/*
 * Draws the resolution column's icon and label, choosing the font style from the row's
 * PlaceholderNode2. Rows with a redirection of their own are bold. Not-required rows without one
 * are italic. All other rows, and rows whose model node is not a PlaceholderNode2, are regular.
 */
namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    using System;
    using System.Drawing;

    using PELTELOR.ElreVia.Controls.Controls;

    internal class PlaceholderNode2Renderer : IconLabelTreeTableViewRenderer
    {
        internal static readonly PlaceholderNode2Renderer Singleton = new PlaceholderNode2Renderer();

        private PlaceholderNode2Renderer() : base(false)
        {
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null) throw new ArgumentNullException(nameof(node));
            // A node not attached to a view cannot be mapped to its model node, so it is rejected.
            if (node.View == null) throw new ArgumentNullException("node.View");

            var modelNode = node.View.GetModelNode(node) as PlaceholderNode2;

            FontStyle style = FontStyle.Regular;
            if (modelNode != null)
            {
                // The redirection check comes first, so a redirected row is bold even when its
                // unredirected resolution is empty.
                if (modelNode.CurrentRedirection != null)
                {
                    style = FontStyle.Bold;
                }
                else if (modelNode.NotRequired)
                {
                    style = FontStyle.Italic;
                }
            }

            return style;
        }
    }
}
