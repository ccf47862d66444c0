/*
 * Helpers for a tree-table view of the PLC information model: a navigation test on node classes, a
 * foreground brush that greys nodes whose IsOptionalEnabled is false, and cell painting that puts
 * a yellow box behind the first filter match in a cell's text. TextCanBeHighlighted finds that
 * match before any measuring is done.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
using Opc.Ua;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaDataModel
{
	public static class ExtensionMethods
	{
		public static bool SupportsNavigation(this NodeClass nodeClass) =>
			nodeClass == NodeClass.Object || nodeClass == NodeClass.DataType;

		public static Brush GetForeColorBrush(this PlcInformationModelNode modelNode, TreeTableViewNode node) =>
			 new SolidBrush(modelNode.IsOptionalEnabled ? node.View.ForeColor : SystemColors.GrayText);

		public static bool DrawHighlightCellBackground(this Graphics g, Font font, TreeTableViewNode node, int nModelColumnIndex, string stFilter, string stText, EPlcInformationModelFilter eRelevantColumns)
		{
			if (node == null) throw new ArgumentNullException(nameof(node));
			if (g == null) throw new ArgumentNullException(nameof(g));

			var view = node.View ?? throw new ArgumentException($"The {nameof(node)} is not associated with a view.");
			var doHiglight = TextCanBeHighlighted(node, nModelColumnIndex, stFilter, stText, eRelevantColumns, view, out var iIndex);
			if (doHiglight)
			{
				Rectangle rect = node.GetBounds(nModelColumnIndex, CellBoundsPortion.IncludingTreeIcon);
				rect.X += 2;
				var stTextBeforeFilter = stText.Substring(0, iIndex);
				var stTextFilter = stText.Substring(iIndex, stFilter.Length);
				// Each part is wrapped in angle brackets, and the width of "<>" is then
				// subtracted. This keeps leading or trailing spaces in the measurement and cancels
				// the renderer's padding. For text "MotorSpeed" and filter "speed", the box starts
				// after the width of "Motor" and spans "Speed".
				var iTextWidth = TextRenderer.MeasureText($"<{stTextBeforeFilter}>", font).Width - TextRenderer.MeasureText($"<>", font).Width;
				var iTextFilterWidth = TextRenderer.MeasureText($"<{ stTextFilter }>", font).Width - TextRenderer.MeasureText($"<>", font).Width;
				Rectangle rect2 = new Rectangle(rect.X + iTextWidth , rect.Y, iTextFilterWidth, rect.Height);
				// Clips the box to the cell, less 2 pixels, so a match near the right edge does
				// not paint past it.
				rect2 = Rectangle.Intersect(new Rectangle(rect.X, rect.Y, rect.Width - 2, rect.Height), rect2);
				g.FillRectangle(Brushes.Yellow, rect2);
			}
			return doHiglight;
		}

		private static bool TextCanBeHighlighted(TreeTableViewNode node, int nModelColumnIndex, string stFilter, string stText,
														EPlcInformationModelFilter eRelevantColumns, TreeTableView view, out int iIndex)
		{
			iIndex = -1;
			var eFilterType = PlcInformationModelTypeNode.GetTextualFilter(nModelColumnIndex);

			// Stops when this column's textual filter flag is not among the relevant columns.
			if ((eFilterType & eRelevantColumns) == 0)
				return false;

			if (String.IsNullOrEmpty(stFilter))
				return false;

			if (!(view.GetModelNode(node) is PlcInformationModelTypeNode))
				return false;

			iIndex = stText.IndexOf(stFilter, StringComparison.OrdinalIgnoreCase);
			if (iIndex < 0)
				return false;

			return true;
		}
	}

}
