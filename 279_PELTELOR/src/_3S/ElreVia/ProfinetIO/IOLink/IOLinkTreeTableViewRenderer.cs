using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace _3S.ElreVia.ProfinetIO.IOLink
{
    /// <summary>
    /// Shared renderer for both columns. It greys out rows that cannot be updated and italicizes
    /// the value of tags with a pending edit.
    /// </summary>
    class IOLinkTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public static ITreeTableViewRenderer NormalString
        {
            get { return s_normalString; }
        }

        /// <summary>
        /// One static instance with path ellipses off, reused by every column that asks for
        /// NormalString.
        /// </summary>
        private static ITreeTableViewRenderer s_normalString = new IOLinkTreeTableViewRenderer(false);

        /// <summary>
        /// Initializes a new instance of the <see cref="IOLinkTreeTableViewRenderer"/> class.
        /// </summary>
        /// <param name="bPathEllipses">if set to <c>true</c> uses the normal ellipses behavior at the end of the shown text.</param>
        public IOLinkTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {}

        /// <summary>
        /// Called when drawing a tree table view node.
        /// </summary>
        /// <param name="node">The node to draw.</param>
        /// <param name="nColumnIndex">Index of the column to draw.</param>
        /// <returns>The brush to use when drawing the text of the given cell (given as node/columnindex)</returns>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            var modelNode = node.View.GetModelNode(node);

            IoLinkPropertyNode ioLinkPropertyNode = modelNode as IoLinkPropertyNode;

            // Rows that are not IoLinkPropertyNode get the default colour.
            if (ioLinkPropertyNode == null)
            {
                return base.GetForeColorBrush(node, nColumnIndex);
            }
            else
            {
                if (!ioLinkPropertyNode.IdentObjects.CanUpdate(ioLinkPropertyNode.PropertyType))
                {
                    return new SolidBrush(SystemColors.GrayText);
                }
                else
                {
                    return base.GetForeColorBrush(node, nColumnIndex);
                }
                
            }
            
        }

        protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            var modelNode = node.View.GetModelNode(node);

            IoLinkPropertyNode ioLinkPropertyNode = modelNode as IoLinkPropertyNode;

            // Only the value cell is italicized. The base style bits are kept and italic is added
            // to them.
            if (nColumnIndex == 1 && ioLinkPropertyNode != null && ioLinkPropertyNode.IdentObjects.IsUpdated(ioLinkPropertyNode.PropertyType))
            {
                var fontStyle = base.GetFontStyle(node, nColumnIndex);
                fontStyle |= FontStyle.Italic;
                return fontStyle;
            }
            else
            {
                return base.GetFontStyle(node, nColumnIndex);
            }
        }
    }
}
