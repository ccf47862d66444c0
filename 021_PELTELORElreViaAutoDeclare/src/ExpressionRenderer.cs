/*
 * Picks the font style for each row of a tree-table view from the model node behind it. A leaf
 * InitValueNode is bold, an InitValueNode with children is regular, a TooManyValuesMarkerNode is
 * italic, and any other node is regular.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AutoDeclare
{
	internal class ExpressionRenderer : LabelTreeTableViewRenderer
	{
        internal ExpressionRenderer() : base(false)
        {
        }

		/// <summary>
		/// The column index is not used, so every cell of a row gets the same style.
		/// </summary>
		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
            InitValueNode initValueNode = node.View.GetModelNode(node) as InitValueNode;

            FontStyle fontStyle;
            if (initValueNode != null)
            {
                // a node with children is always displayed with regular font (no matter if it's expanded or not)
                if (initValueNode.HasChildren)
                {
                    fontStyle = FontStyle.Regular;
                }
                else
                {
                    fontStyle = FontStyle.Bold;
                }
            }
            else
            {
                // The model node is fetched again and cast to the other type, because the first
                // cast failed only for InitValueNode.
                TooManyValuesMarkerNode tooManyValuesMarkerNode = node.View.GetModelNode(node) as TooManyValuesMarkerNode;
                if (tooManyValuesMarkerNode != null)
                {
                    fontStyle = FontStyle.Italic;
                }
                else
                {
                    fontStyle = FontStyle.Regular;
                }
            }

            return fontStyle;
		}
	}
}
