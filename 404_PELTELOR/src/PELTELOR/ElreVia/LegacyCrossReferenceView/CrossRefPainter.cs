/*
 * Prints the top-level rows of a CrossRefModel page by page for the print engine. On the first
 * PrintPage call, column widths are measured from headers and rows, counting only selected rows in
 * selection-only mode, then shrunk to fit the page. Each call draws the header, then rows starting
 * at _iCurrentEntry, advancing that index so the next call continues from there.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	/// <summary>
	/// Printing of cross references (-CrossRefNode-objects)
	/// </summary>
	internal class CrossRefPainter : IPrintPainter 
	{
		private CrossRefModel _model = null;
		private Font _font = null;
		private Brush _brush = null;
		private bool _bSelectionOnly = false;

		/// <summary>
		/// Index of the next row to print; it persists across pages and is never reset, so each
		/// print run needs a new painter.
		/// </summary>
		private int _iCurrentEntry = 0;
		private Pen _pen;
		/// <summary>
		/// Null until the first page; holds one width per model column.
		/// </summary>
		private LList<int> _alColumnWidths = null;
		/// <summary>
		/// Constructor: Initialization of member variables
		/// </summary>
		public CrossRefPainter(CrossRefModel model, Font font, Brush brush, bool bSelectionOnly)
		{
			_model = model;
			_font = font;
			_brush = brush;
			_pen = new Pen(_brush);
			_bSelectionOnly = bSelectionOnly;
		}

		/// <summary>
		/// Determine the column widths
		/// </summary>
		private void ComputeColumnWidths(Graphics g, Rectangle pageRect)
		{
			_alColumnWidths = new LList<int>();
			int iPageWidth = 0; 
			for(int iCol = 0; iCol < _model.ColumnCount; iCol++)
			{
				// The comment column gets width 0, so it is neither measured nor given a header.
				if(iCol == 7) //new comment column
				{
					_alColumnWidths.Add(0);
					continue;
				}
				// The appended "X" adds one character of padding to every measured width.
				string stColumnName = _model.GetColumnName(iCol) + "X";
				int iTopWidth = g.MeasureString(stColumnName, _font, Int32.MaxValue).ToSize().Width;
				for(int iLine = 0; iLine < _model.ChildCount; iLine++)
				{
					if(!_bSelectionOnly || _model.IsSelected(iLine) )
					{
						string stLine = _model.GetChild(iLine).GetStringValue(iCol, false) + "X";
						int iCurWidth = g.MeasureString(stLine, _font, Int32.MaxValue).ToSize().Width;
						if(iCurWidth > iTopWidth)
							iTopWidth = iCurWidth;
					}
				}
				_alColumnWidths.Add(iTopWidth);
				iPageWidth += iTopWidth;
			}
			if(iPageWidth < pageRect.Width)
				return ;
			// Takes one unit at a time from the widest column until the total equals the page
			// width. Example: widths 100, 300 and 200 on a 550-wide page remove all 50 units from
			// the 300 column.
			for(int iWidth = iPageWidth -pageRect.Width; iWidth > 0; iWidth -- )
			{
				int iMax = 0;
				int iMaxPos = 0;
				for(int i = 0; i < _alColumnWidths.Count; i++)
					if(_alColumnWidths[i] > iMax)
					{
						iMax =_alColumnWidths[i];
						iMaxPos = i;
					}
				_alColumnWidths[iMaxPos] = _alColumnWidths[iMaxPos]- 1;
			}
		}

		/// <summary>
		/// Draw one page
		/// </summary>
		public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
		{
			// Widths come from the first page's graphics and rectangle, and later pages reuse
			// them.
			if(_alColumnWidths == null)
				ComputeColumnWidths(g, pageRect);
			nConsumedHeight = 0;
			
			int nCurrentTop = pageRect.Top;

			// Page heading
			nConsumedHeight += PrintHeader(g, pageRect);
			nCurrentTop += nConsumedHeight;

			bool bFirstLine = true;
			while(_iCurrentEntry < _model.ChildCount)
			{
				if(_bSelectionOnly && !_model.IsSelected(_iCurrentEntry) )
					_iCurrentEntry++;
				else
				{
					CrossRefNode line = _model.GetChild(_iCurrentEntry);
					Rectangle rctPainting = new Rectangle(
						pageRect.X, nCurrentTop,
						pageRect.Width, pageRect.Height - nConsumedHeight);
					// A negative height means the row did not fit in the space left. On a page's
					// first row it can never fit, so printing stops (false). Otherwise true asks
					// for another page that resumes at this same row.
					int nLineHeight = line.Print(g, rctPainting, _font, _brush, _pen, _alColumnWidths);

					if(nLineHeight < 0)
					{
						// the line is higher than a whole page
						if(bFirstLine)
							return false;
						else
							return true;
					}

					_iCurrentEntry++;
					nCurrentTop +=	nLineHeight;
					nConsumedHeight += nLineHeight;
					bFirstLine = false;
				}
			}

			// All rows are printed, so no further page is requested.
			return false;
		}

		/// <summary>
		/// Print head lines
		/// </summary>
		private int PrintHeader(Graphics g, Rectangle pageRect)
		{
			int nHight = 0;
			// Running x position of the next header cell.
			int iPageWidth = pageRect.X;
			for(int iCol = 0; iCol < _alColumnWidths.Count; iCol++)
			{
				int iWidth = _alColumnWidths[iCol];
				if(iWidth == 0)//comment
					continue;
				string str = _model.GetColumnName(iCol);
				int iLocalHeight = g.MeasureString(str, _font, iWidth).ToSize().Height;
				if(iLocalHeight > nHight)
					nHight = iLocalHeight;
				Rectangle rct = new Rectangle(iPageWidth, pageRect.Y, iWidth, pageRect.Height);
				g.DrawString(str, _font, _brush, rct);
				iPageWidth += iWidth;
			}
			// The rule is drawn 5 units below the tallest header. Rows start 25 units below the
			// header text's height.
			g.DrawLine(_pen, pageRect.X, pageRect.Y + nHight + 5, pageRect.X + pageRect.Width, pageRect.Y + nHight + 5);
			nHight += 25;
			return nHight;
		}
	}
}
