using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{
	/// <summary>
	/// Provides functionality for drawing and editing a model item cell with support for ellipses for paths and multiple links.
	/// </summary>
	public class PlcInformationModelLinkLabelRenderer : MultiLinkLabelTreeTableViewRendererEditor
	{
		internal static ITreeTableViewRenderer RendererInstance { get; } = new PlcInformationModelLinkLabelRenderer();
		internal static ITreeTableViewEditor EditorInstance { get; } = new PlcInformationModelLinkLabelRenderer();

		internal string Filter { get; set; }
		internal EPlcInformationModelFilter RelevantColumns { get; set; }

		private PlcInformationModelLinkLabelRenderer()
		{
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if(node == null) throw new ArgumentNullException("node");
			if(g == null) throw new ArgumentNullException("g");

			var view = node.View;
			if(view == null) throw new ArgumentException("The node is not associated with a view.");

			Rectangle boundsToDraw = node.GetBounds(nColumnIndex, CellBoundsPortion.Rectangle);
			// This is the fallback text; the first link token replaces it below.
			string stToDraw = base.ConvertToString(node.CellValues[nColumnIndex]);

			using(var backgroundBrush = GetBackColorBrush(node, nColumnIndex))
			{
				g.FillRectangle(backgroundBrush, boundsToDraw);
			}
			// Leaves a 2 pixel left margin.
			boundsToDraw.X += 2;

			var flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;

			using(var brush = this.GetForeColorBrush(node, nColumnIndex))
			{
				Font font = null;
				try
				{
					font = new Font(view.Font, this.GetFontStyle(node, nColumnIndex));
					var attributedString = (view.GetModelNode(node) as ILinkLabelControlContentProvider)?.GetStringTokens().FirstOrDefault(); // assumes that first token is always the one we display in the treeview
					if(null != attributedString)
					{
						stToDraw = attributedString.Text;
					}

					// Highlighted cells and plain tokens are drawn as text in the brush colour;
					// otherwise the base class draws the link label.
					if(g.DrawHighlightCellBackground(font, node, nColumnIndex, Filter, stToDraw, RelevantColumns) || (null != attributedString && !attributedString.DrawAsLinkLabel))
					{
						// highlight mechanism doesn't work with different colors, but GetForeColorBrush wants to paint gray for optional unavailable nodes
						Color color = Color.Black;
						if(brush is SolidBrush sb)
						{
							color = sb.Color;
						}
						TextRenderer.DrawText(g, stToDraw, font, boundsToDraw, color, flags);
					}
					else
					{
						base.DrawCell(node, nColumnIndex, g);
					}
				}
				finally
				{
					font?.Dispose();
				}
			}
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			Brush brush;

			if(node.View.GetModelNode(node) is PlcInformationModelNode pimn)
			{
				// The node decides its own colour, for example gray for optional nodes that are
				// not available.
				brush = pimn.GetForeColorBrush(node);
			}
			else
			{
				brush = base.GetForeColorBrush(node, nColumnIndex);
			}

			return brush;
		}

		protected override string ConvertToString(object value)
		{
			// Link providers show their first token; other values use the base conversion.
			var attributedString = (value as ILinkLabelControlContentProvider)?.GetStringTokens().FirstOrDefault(); // assumes that first token is always the one we display in the treeview
			
			return
				null == attributedString 
				? base.ConvertToString(value) 
				: attributedString.Text;
		}
	}
}
