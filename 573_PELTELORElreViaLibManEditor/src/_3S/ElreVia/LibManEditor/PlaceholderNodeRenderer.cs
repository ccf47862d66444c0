/*
 * Picks the font for each tree row in the placeholder dialog. Group rows are italic; a placeholder
 * row with a set resolution, or a group with any such child, is bold. One shared instance,
 * Singleton, serves as the column renderer.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class PlaceholderNodeRenderer : LabelTreeTableViewRenderer
    {
        private PlaceholderNodeRenderer()
            : base(false)
        {}

        /// <summary>
        /// Example: a group whose children hold null and X is bold italic; a group whose children
        /// are all null is plain italic; a root placeholder with a null resolution is regular.
        /// </summary>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            if (node.View == null)
            {
                throw new System.ArgumentNullException("node.View");
            }

            ITreeTableNode modelNode = node.View.GetModelNode(node);

            FontStyle style = FontStyle.Regular;

            if (modelNode is PlaceholderGroupNode)
            {
                style |= FontStyle.Italic;
                for (int i = 0; i < modelNode.ChildCount; i++)
                {                  
                    PlaceholderNode placeholder = modelNode.GetChild(i) as PlaceholderNode;
                    if (placeholder != null && placeholder.Resolution != null)
                    {
                        // At least on resolution is specified
                        style |= FontStyle.Bold;
                    }
                }
            }
            else if (modelNode is PlaceholderNode && ((PlaceholderNode)modelNode).Resolution != null)
            {
                style |= FontStyle.Bold;
            }

            return style;
        }

        internal static readonly PlaceholderNodeRenderer Singleton = new PlaceholderNodeRenderer();
    }
}
