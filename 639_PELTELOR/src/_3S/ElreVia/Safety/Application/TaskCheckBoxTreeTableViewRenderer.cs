using System;
using System.Drawing;

using _3S.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.SafetyEditor;

namespace _3S.ElreVia.Safety.Application
{
	//unfortunately the most common Renderer and Editor of BoolToString must be unfortunately adapted
	//to the common view

	public class TaskCheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
	{
		internal TaskCheckBoxTreeTableViewRenderer()
			: base()
		{
			return;
		}

		/// <summary>
		/// Draws the standard check box, then frames the cell in the inserted or changed colour.
		/// </summary>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			//check input
			if (nColumnIndex != 0)
			{
				// This renderer is only valid for column 0.
				throw new ArgumentException("nColumnIndex");
			}

			base.DrawCell(node, nColumnIndex, g);
			
			TreeTableView ttv = node.View;
			if (ttv == null)
			{
				throw new ArgumentException(StringsSafety.InternalErrorOccured);
			}

			//rectangle with content
			Rectangle rect1 = node.GetBounds(nColumnIndex, CellBoundsPortion.Content); 

			//a rectangle around the whole cell (without margin)
			Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);

			// The cell rectangle grows 2 px to the left, 1 px up and 1 px in each size, so the
			// thick frame sits around the cell's edge, not inside it.
			rect.X -= 2;
			rect.Y -= 1;
			rect.Width += 1;
			rect.Height += 1;

			//get information about ScfChecked 
			SafetyTaskTableNode nodeTask = (SafetyTaskTableNode)ttv.GetModelNode(node);

			BoolWithCompareFlags bcf = nodeTask.ScfChecked;

			Color color = Color.Transparent;

			//Drawing with thicker pen... flag "Changed"  and "Inserted" setable at once, inserted first!
			if (bcf.Changed)
			{
				color = APEnvironment.SafetyColors.Colors.SafetyColorEditChanged;
			}
			// Inserted is checked after Changed, so it wins when both flags are set.
			if (bcf.Inserted)
			{
				color = APEnvironment.SafetyColors.Colors.SafetyColorEditInserted;
			}
			if (color != Color.Transparent)
			{
                Pen p = PaintObjects.GetThickPen(color);
                g.DrawRectangle(p, rect);
			}

			return;
		}

		/// <summary>
		/// The clickable area is the check box image, centred in the content rectangle and sized
		/// like the unchecked image.
		/// </summary>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			// In this column, we will show a small image in the center.
			Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);

			// Determine the size to use for the image
			Rectangle rectangle2 = new Rectangle();
			Image image = GetImageByValue(false);
			// Example: with content 100 px wide at x=10 and a 16 px image, X = 10 + 50 - 8 = 52.
			rectangle2.X = rect.Left + (rect.Width / 2) - (image.Width / 2);
			rectangle2.Y = rect.Top + (rect.Height / 2) - (image.Height / 2);
			rectangle2.Width = image.Width;
			rectangle2.Height = image.Height;

			return rectangle2;
		}

	}	// class TaskCheckBoxTreeTableViewRenderer 
}
