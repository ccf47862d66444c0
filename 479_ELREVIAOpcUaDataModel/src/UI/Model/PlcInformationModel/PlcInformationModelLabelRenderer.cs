/*
 * Draws a text cell in the PLC information model tree table. It fills the cell background, then
 * lets DrawHighlightCellBackground mark where the current filter text occurs in the columns
 * flagged as relevant, and finally draws the cell text with an end ellipsis in the node's
 * foreground color. A single shared instance is exposed through RendererInstance, so the Filter
 * and RelevantColumns values a model assigns apply to every column that uses that instance. The
 * foreground color comes from the model node when the view node maps to a PlcInformationModelNode.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{

    /// <summary>
    /// Cell renderer which highlights the filter text in the cell
    /// </summary>
    public class PlcInformationModelLabelRenderer : LabelTreeTableViewRenderer
    {
        private string _stFilter;

        /// <summary>
        /// Starting at None means no highlighting happens until a model assigns RelevantColumns.
        /// </summary>
        private EPlcInformationModelFilter _eRelevantColumns = EPlcInformationModelFilter.None; // not meant to be set to all filter flags
        private PlcInformationModelLabelRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        /// <summary>
        /// The constructor is private, so every column and model that uses this renderer shares
        /// this one instance and its filter state.
        /// </summary>
        internal static ITreeTableViewRenderer RendererInstance { get; } = new PlcInformationModelLabelRenderer(false);

        internal string Filter { set { this._stFilter = value; } }

        internal EPlcInformationModelFilter RelevantColumns { set { this._eRelevantColumns = value; } }

        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            if (null == node)
            {
                throw new ArgumentNullException("node");
            }
            if (null == g)
            {
                throw new ArgumentNullException("g");
            }
            TreeTableView ttv = node.View;
            if (null == ttv)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }
            // The background is filled over the full bounds first, so the two-pixel text shift
            // below leaves no unpainted strip.
            Rectangle bounds = node.GetBounds(nModelColumnIndex, CellBoundsPortion.TransientContent);
            string stContent = ConvertToString(node.CellValues[nModelColumnIndex]);
            using (Brush brush = GetBackColorBrush(node, nModelColumnIndex))
            {
                g.FillRectangle(brush, bounds);
            }

            // Only X moves and the width stays the same, so the text starts two pixels in from the
            // left edge of the cell.
            bounds.X += 2; // padding
            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;

            using (Brush foreColorBrush = GetForeColorBrush(node, nModelColumnIndex))
            {
                Font font = null;
                try
                {
                    // The font is created on each draw with the style chosen for this cell and
                    // disposed in the finally block, so it must not be kept beyond this call.
                    font = new Font(ttv.Font, this.GetFontStyle(node, nModelColumnIndex));
                    g.DrawHighlightCellBackground(font, node, nModelColumnIndex, this._stFilter, stContent, this._eRelevantColumns);
                    var foreColor = Color.Black; // fallback if Brush is not a SolidBrush
                    // TextRenderer takes a Color rather than a Brush, so the color can only be
                    // read when the brush is a SolidBrush.
                    var solidBrush = foreColorBrush as SolidBrush;
                    if (null != solidBrush)
                    {
                        foreColor = solidBrush.Color;
                    }
                    TextRenderer.DrawText(g, stContent, font, bounds, foreColor, flags);
                }
                finally
                {
                    font?.Dispose();
                }
            }
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // The view resolves the model node behind the view node; nodes that are not PLC model
            // nodes keep the base renderer's color.
            var plcInformationModelNode = node.View.GetModelNode(node) as PlcInformationModelNode;
            if (null == plcInformationModelNode)
            {
                return base.GetForeColorBrush(node, nColumnIndex);
            }
            else
            {
                return plcInformationModelNode.GetForeColorBrush(node);
            }
        }

    }

}
