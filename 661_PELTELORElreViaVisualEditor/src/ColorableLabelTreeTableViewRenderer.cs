/*
 * Supplies tree-table cell brushes: when the model node behind a view node implements
 * IColorableTreeTableViewNode, its own colours are used, and otherwise the base label renderer
 * decides.
 */
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class ColorableLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public ColorableLabelTreeTableViewRenderer()
            : base(false)
        { }

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // Nodes without the colour interface fall back to the base brush; colourable nodes get
            // a new SolidBrush built from BackColor on every call.
            IColorableTreeTableViewNode ctt = node.View.GetModelNode(node) as IColorableTreeTableViewNode;
            if (ctt == null)
                return base.GetBackColorBrush(node, nColumnIndex);

            return new SolidBrush(ctt.BackColor);
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            IColorableTreeTableViewNode ctt = node.View.GetModelNode(node) as IColorableTreeTableViewNode;
            if (ctt == null)
                return base.GetForeColorBrush(node, nColumnIndex);

            return new SolidBrush(ctt.ForeColor);
        }

        /// <summary>
        /// One shared instance, built with the parameterless constructor.
        /// </summary>
        public static readonly ColorableLabelTreeTableViewRenderer Singleton = new ColorableLabelTreeTableViewRenderer();
    }
}
