using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Printing;

namespace _3S.ElreVia.StaticAnalysisManager
{
	/// <summary>
	/// This class inherits from the ELREVIA IPrintPainter interface.
	/// It will be used to print a complete MetricsModel.
	/// </summary>
	internal class MetricsTablePainter : IPrintPainter
	{
		#region Membervariables

		/// <summary>
		/// The model containing the data that will be printed.
		/// </summary>
		private MetricsModel _model;

		/// <summary>
		/// The font that will be used to draw all strings.
		/// </summary>
		private Font _font;

		/// <summary>
		/// The brush that will be used to paint normal values.
		/// </summary>
		private Brush _brushNormal;

		/// <summary>
		/// The brush that will be used to paint exceeding values.
		/// </summary>
		private Brush _brushExcess;

		/// <summary>
		/// Flag shows whether only selected or all metrics should be printed.
		/// </summary>
		private bool _bSelectionOnly;

		/// <summary>
		/// This member stores which row of the MetricsModel has to be printed next.
		/// </summary>
		private int _iCurrentEntry;

		/// <summary>
		/// This member stores the column which has to be printed next.
		/// </summary>
		private int _iNextColumnIndex;

		/// <summary>
		/// Pen that will be used to draw the line under the header row.
		/// </summary>
		private Pen _pen;

		/// <summary>
		/// The width of the particular columns.
		/// This value will be recalculated when printing the first page
		/// and then reused for the following pages to get the same table
		/// appearance for all of the pages.
		/// </summary>
		private List<int> _alColumnWidths;

		#endregion

		#region Construction

		/// <summary>
		/// The constructor of the MetricsTablePainter.
		/// </summary>
		/// <param name="model">The model containing the data that will be printed.</param>
		/// <param name="font">The font that will be used to draw all strings.</param>
		/// <param name="brushNormal">The brush that will be used to paint normal values.</param>
		/// <param name="brushExcess">The brush that will be used to paint exceeding values.</param>
		/// <param name="bSelectionOnly">Flag shows whether only selected or all metrics should be printed.</param>
		public MetricsTablePainter(MetricsModel model, Font font, Brush brushNormal, Brush brushExcess, bool bSelectionOnly)
		{
			this._model = model;
			this._font = font;
			this._brushNormal = brushNormal;
			this._brushExcess = brushExcess;
			// The header underline uses the same brush as normal values.
			this._pen = new Pen(this._brushNormal);
			this._bSelectionOnly = bSelectionOnly;
		}

		#endregion

		/// <summary>
		/// The StringFormat used to paint the first line containing the header strings.
		/// </summary>
		private static StringFormat s_HeaderStringFormat = new StringFormat();

		#region IPrintPainter Members

		/// <summary>
		/// Called from the operation system when printing a page.
		/// </summary>
		/// <param name="g">The graphics object which will be used to paint the page.</param>
		/// <param name="pageRect">The rectangle which represents the actual size of the page.</param>
		/// <param name="nConsumedHeight">Out parameter which tells the OS
		/// which part of the page was used to print the
		/// last model node.</param>
		/// <returns>Has value false if printing job is complete.
		/// True if further printing is needed.</returns>
		public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
		{
			// Column widths are computed once, on the first page, so every page and every column
			// band share one layout. Column 0 is printed on every page, so the first band starts
			// at column 1.
			if (this._alColumnWidths == null)
			{
				this._iNextColumnIndex = 1;
				this._alColumnWidths = new List<int>();

				// When printing the first page, it is necessary to calculate the
				// widths of the columns first.
				for (int iColumnIndex = 0; iColumnIndex < this._model.ColumnCount; iColumnIndex++)
				{
					// SizeF.ToSize() rounds up the float values.
					// An additional character is needed when the text is bold
					string stText = this._model.GetColumnName(iColumnIndex) + "X";
					int iSize = g.MeasureString(stText, this._font,
						int.MaxValue).ToSize().Width;

					// Check the widths of the node strings as well
					for (int iNodeIndex = 0; iNodeIndex < this._model.ChildCount; iNodeIndex++)
					{
						// With selection-only printing, unselected rows do not widen a column.
						// Example: a header measuring 60 and selected values measuring 45 and 80
						// give a width of 80.
						if (this._bSelectionOnly == false
							|| this._model.IsSelected(iNodeIndex))
						{
							// An additional character is needed when the text is bold
							stText = this._model.GetChild(iNodeIndex).GetStringValue(iColumnIndex) + "X";
							int iNewSize = g.MeasureString(stText, this._font,
								int.MaxValue).ToSize().Width;
							if (iNewSize > iSize)
							{
								iSize = iNewSize;
							}
						}
					}

					// Add the last recorded width to the list.
					this._alColumnWidths.Add(iSize);
				}
			}

			// Columns are split into bands that fit the page width. Example: page width 600 and
			// widths 200, 150, 150, 150: this page gets columns 1 and 2 (total 500). Adding column
			// 3 would reach 650, so column 3 starts the next band.
			int iFirstColumn = this._iNextColumnIndex;
			int iLastColumn = this._model.ColumnCount - 1;

			// The first column will always be printed completely
			// (because it only contains the node name).
			int iCurrentWidth = this._alColumnWidths[0];
			// bNextPage stays true only when all remaining columns fit on this page. False means
			// the same rows must be printed again with the next band.
			bool bNextPage = true;
			for (int iColumnIndex = this._iNextColumnIndex;
				iColumnIndex < this._model.ColumnCount; iColumnIndex++)
			{
				iCurrentWidth += this._alColumnWidths[iColumnIndex];
				if (iCurrentWidth > pageRect.Width && iColumnIndex > iFirstColumn)
				{
					// Calculate the column which will be printed last on the page
					// and the column which has to be printed next on the new page.
					iLastColumn = iColumnIndex - 1;
					this._iNextColumnIndex = iColumnIndex;
					bNextPage = false;
					break;
				}
			}
			nConsumedHeight = 0;


			int iNodePosInModel = this._iCurrentEntry;
			// Printing resumes at the first row not yet finished. The header is drawn at the top
			// of every page.
			if (iNodePosInModel < this._model.Sentinel.ChildCount)
			{
				nConsumedHeight = 0;
				// The header will only be printed in combination with the first row.
				// (Otherwise it would be difficult to find the position where
				// another page will split the table in a readable way.)
				int iYAxis = pageRect.Top;
				nConsumedHeight += this.PrintHeader(g, pageRect, iFirstColumn, iLastColumn);
				iYAxis += nConsumedHeight;

				while (iNodePosInModel < this._model.Sentinel.ChildCount)
				{
					if (this._bSelectionOnly == true
						&& this._model.IsSelected(iNodePosInModel) == false)
					{
						// Node not selected --> do not print it
						iNodePosInModel++;
					}
					else
					{
						MetricsResultNode currentNode = this._model.GetChild(iNodePosInModel);
						// The rectangle's height is the space left below the rows already printed,
						// so the node can report that it does not fit.
						Rectangle rect = new Rectangle(pageRect.X, iYAxis, pageRect.Width, pageRect.Height - nConsumedHeight);
						int iNodeHeight = currentNode.Print(g, rect,
							this._font, this._brushNormal, this._brushExcess, this._pen,
							this._alColumnWidths, iFirstColumn, iLastColumn);

						// A negative height means the row did not fit. The row index is stored
						// only during the last band. Earlier bands leave _iCurrentEntry unchanged,
						// so the next page reprints the same rows with the following columns.
						if (iNodeHeight < 0)
						{
							// Node did not fit on page --> print it on the next page
							if (bNextPage == true)
							{
								// Remember where to start printing on the next page
								this._iCurrentEntry = iNodePosInModel;
								this._iNextColumnIndex = 1;
							}
							return true;
						}

						// Draw next node
						iNodePosInModel++;
						iYAxis += iNodeHeight;
						nConsumedHeight += iNodeHeight;
					}
				}
			}

			// All rows fit, but further column bands remain. _iCurrentEntry still points at the
			// first row of this block, so those rows are repeated with the next band.
			if (bNextPage == false)
			{
				return true;
			}

			// Reached only when the last band and the last row have both been printed.
			return false;
		}

		#endregion

		#region Auxillary Functions

		/// <summary>
		/// Prints the header of the table.
		/// </summary>
		/// <param name="g">The graphics context to paint into.</param>
		/// <param name="pageRect">The area which cann be used to paint.</param>
		/// <param name="iColumnFirst">The first column which will be printed.</param>
		/// <param name="iColumnLast">The last column which will be printed.</param>
		/// <returns>The height of the stuff which has been printed.</returns>
		private int PrintHeader(Graphics g, Rectangle pageRect, int iColumnFirst, int iColumnLast)
		{
			// The sample text has tall and descending characters, so the measured height covers a
			// full text line.
			int nHeaderHeight = g.MeasureString("AjgXÜ", this._font,
				1000).ToSize().Height;
			
			int iCurrentX = pageRect.X;
			int iCurrentWidth;


			// Print the first column serparately (because it does not contain the name of a metric)
			iCurrentWidth = this._alColumnWidths[0];
			// The format object is static and shared, so its alignment is set before every draw.
			s_HeaderStringFormat.Alignment = StringAlignment.Near;
			Rectangle rect = new Rectangle(iCurrentX, pageRect.Y, iCurrentWidth, pageRect.Height);
			g.DrawString(this._model.GetColumnName(0), this._font, this._brushNormal, rect, s_HeaderStringFormat);
			iCurrentX += iCurrentWidth;

			// Print all other columns 
			for (int iColumnIndex = iColumnFirst; iColumnIndex <= iColumnLast; iColumnIndex++)
			{
				iCurrentWidth = this._alColumnWidths[iColumnIndex];
				string stText = this._model.GetColumnName(iColumnIndex);

				rect = new Rectangle(iCurrentX, pageRect.Y, iCurrentWidth, pageRect.Height);

				// The strings of all metric headers will be aligned to the right edge of their columns.
				// (This looks good when printing because the metric headers are longer than their values.)
				if (iColumnIndex != 0)
				{
					s_HeaderStringFormat.Alignment = StringAlignment.Far;
				}
				else
				{
					s_HeaderStringFormat.Alignment = StringAlignment.Near;
				}
				g.DrawString(stText, this._font, this._brushNormal, rect, s_HeaderStringFormat);
				iCurrentX += iCurrentWidth;
			}

			// Draw the line under the header
			g.DrawLine(this._pen, pageRect.X, pageRect.Y + nHeaderHeight + 5,
				pageRect.X + pageRect.Width, pageRect.Y + nHeaderHeight + 5);

			// Increase the variable which keeps track of the height of printed stuff.
			nHeaderHeight += 20;

			// The returned height is the text height plus 20. The underline sits 5 below the text,
			// which leaves 15 before the first row.
			return nHeaderHeight;
		}
		#endregion
	}
}
