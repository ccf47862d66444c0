using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
	/// <summary>
	/// Class that controls the drawing of cells in a normal table view
	/// </summary>
	internal sealed class TraceTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// One shared stateless instance is handed out through Renderer; the white brush is shared
		/// for the life of the process and never disposed.
		/// </summary>
		private static ITreeTableViewRenderer s_renderer=new TraceTreeTableViewRenderer();
		private static Brush s_brushInvisible=new SolidBrush(Color.White);

		/// <summary>
		/// Initializes the <see cref="TraceTreeTableViewRenderer" />.
		/// </summary>
		public TraceTreeTableViewRenderer()
			: base(false)
		{
		}

		/// <summary>
		/// Draws the trace data of a cell, with an optional color swatch, to the graphics.
		/// </summary>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");

			TreeTableView view=node.View;
			if (view == null)
			{
                throw new ArgumentException("The node is not associated with a view.");
			}

			TraceTreeData ttd=node.CellValues[nColumnIndex] as TraceTreeData;
			if (ttd == null)
			{
				throw new ArgumentException("No node data");
			}
			
			// Get the portion of the node that we'll draw in
            Rectangle nodeBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);

			// The swatch is 16 by 6 pixels, 4 pixels in from the left and vertically centered: for
			// a 20 pixel row it starts at Top + 10 - 3 = Top + 7.
			if (ttd.ShowColor)
			{
				int left_right_gap=16;
				int height=6;
				using (Brush b=new SolidBrush(ttd.GetColor()))
				{
					using (Pen p=new Pen(Color.Gray))
					{
						Rectangle rectColor=new Rectangle(
							nodeBounds.Left + 4,
							nodeBounds.Top + nodeBounds.Height/2 - height/2,
							left_right_gap,
							height);
						// A hidden variable keeps its outlined swatch but fills it white, so the
						// row still shows a variable is there.
						if (ttd.Visible)
							g.FillRectangle(b, rectColor);
						else
							g.FillRectangle(s_brushInvisible, rectColor);
						g.DrawRectangle(p,rectColor);
					}
				}
				// Shifts the text area right by the swatch width so the text does not overlap the
				// swatch.
				nodeBounds.Offset(left_right_gap,0);
			}
			
			string s=ttd.Text;
			if (s != null)
			{
				StringFormat sf = GetStringFormat(view, nColumnIndex);
                // The text starts 10 pixels past the cell or swatch edge; the background is
                // refilled only under the text area, leaving the swatch untouched.
                nodeBounds.X += 10;
                nodeBounds.Width -= 2;

                using(Brush brush = GetBackColorBrush(node, nColumnIndex))
                    g.FillRectangle(brush, nodeBounds);

                using (Brush brushText = GetForeColorBrush(node, nColumnIndex))
                using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                    g.DrawString(s, font, brushText, nodeBounds, sf);
			}
		}

		/// <summary>
		/// Gets the preferred width for the cell.
		/// </summary>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// Adds 15 pixels to the base width to leave room for the swatch drawn before the text.
			return base.GetPreferredWidth (node, nColumnIndex, g)+15;
		}

		protected override string ConvertToString(object value)
		{
			if (value != null)
			{
				TraceTreeData ttd=value as TraceTreeData;
				// Any non-null value of another type is rejected rather than turned into a string.
				if (!(value is TraceTreeData))
				{
					throw new ArgumentException("No node data");
				}
				return ttd.Text;
			}
			return null;
		}
		
		/// <summary>
		/// Gets the area of the cell that can be used for editing.
		/// </summary>
		public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
            if (node == null)
                throw new ArgumentNullException("node");
            return node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
		}

		/// <summary>
		/// Gets a string representation for the specified node.
		/// </summary>
		public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			// Cells without trace data give an empty string, but a null Text is returned as null.
			string s = String.Empty;
			TraceTreeData ttd=node.CellValues[nColumnIndex] as TraceTreeData;
			if (ttd != null)
			{
				s = ttd.Text;
			}
			return s;
		}

		/// <summary>
		/// Gets the renderer for the table view.
		/// </summary>
		public static ITreeTableViewRenderer Renderer 
		{
			get 
			{
				return s_renderer;
			}
		}
	}
}
