using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using _3S.ElreVia.SafetyEditor;

namespace _3S.ElreVia.Safety.Application
{
	///////////////////////////////////////////////////////////////////////////
	// Represents a TreeTableRenderer which is responsible for
	// drawing a certain cell. This renderer displays a task entry value as a
	// normal text string.
	public class TaskLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
        internal TaskLabelTreeTableViewRenderer()
            : base(true)
		{
			return;
		}


        /// <summary>
        /// Draws text columns 1 and 2; unchecked rows are drawn as commented-out text, then a frame
        /// is added when the cell has compare flags.
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
			if (nColumnIndex == 0)
			{
				// Column 0 belongs to the check box renderer; GetColumnValueByIndex below accepts
				// only 1 and 2.
				throw new ArgumentException("nColumnIndex");
			}

			TreeTableView ttv = node.View;
			if (ttv == null)
			{
				throw new ArgumentException(StringsSafety.InternalErrorOccured);
			}
			
			SafetyTaskTableNode tabRow = (SafetyTaskTableNode)ttv.GetModelNode(node);

			if (tabRow.Checked)
			{
				base.DrawCell(node, nColumnIndex, g);
			}
			else
			{
				RendererHelper.DrawOutCommentedText(node,
													nColumnIndex,
													g,
													ConvertToString(node.CellValues[nColumnIndex]),
													GetStringFormat(ttv, nColumnIndex),
													GetBackColorBrush(node, nColumnIndex));
			}

			#region Colors
			//a rectangle around the content of the cell
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
			// Shrinks the frame 2 px in width and height so its thick right and bottom edges stay
			// inside the cell.
			rect.Width  = rect.Width - 2;
            rect.Height = rect.Height - 2;

			//get information about Line
			StringWithCompareFlags scf = tabRow.GetColumnValueByIndex(nColumnIndex);

			if (!(scf.Changed || scf.Inserted))
				return;

			Color color = Color.Transparent;
				
			//Drawing with thicker pen... flag "Changed"  and "Inserted" setable at once, inserted first!
			if (scf.Changed)
			{
				color = APEnvironment.SafetyColors.Colors.SafetyColorEditChanged;
			}
			// Inserted is applied after Changed so it takes precedence when both are set.
			if (scf.Inserted)
			{
				color = APEnvironment.SafetyColors.Colors.SafetyColorEditInserted;
			}
            if (color != Color.Transparent)
            {
                Pen p = PaintObjects.GetThickPen(color);
                g.DrawRectangle(p, rect);
            }
			#endregion

			return;
		}

        public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

			Rectangle editRect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
			return editRect;
		}

	}	// class TaskLabelTreeTableViewRenderer
}
