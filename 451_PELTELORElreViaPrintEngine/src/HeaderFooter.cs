namespace PELTELOR.ElreVia.PrintEngine
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Printing;

	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.Drawing;

	#region Class HeaderFooter
	/// <summary>
	/// This class describes headers and footers for the ElreVia print.
	/// </summary>
	[TypeGuid("{917857E2-F87B-4d43-8783-3DFD5291EF03}")]
	[StorageVersion("3.3.0.0")]
	public class HeaderFooter : GenericObject2, IHeaderFooter
	{
		#region Fields
		/// <summary>
		/// Stores the height values for the rows.
		/// </summary>
		[DefaultSerialization("Rows")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
		private ArrayList _rows = new ArrayList();
		/// <summary>
		/// Stores the width values for the columns.
		/// </summary>
		[DefaultSerialization("Columns")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
		private ArrayList _columns = new ArrayList();
		/// <summary>
		/// Stores alle cells.
		/// </summary>
		[DefaultSerialization("Cells")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
		private ArrayList _cells = new ArrayList();
		/// <summary>
		/// Stores all horizontal cell borders.
		/// </summary>
		[DefaultSerialization("HorizontalBorders")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
		private ArrayList _horizontalBorders = new ArrayList(new ArrayList[]{new ArrayList(new CellBorder[]{new CellBorder()})});
		/// <summary>
		/// Stores all vertical cell borders.
		/// </summary>
		[DefaultSerialization("VerticalBorders")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
		private ArrayList _verticalBorders = new ArrayList(new ArrayList[]{new ArrayList(new CellBorder[]{new CellBorder()})});
		#endregion

		#region MainMethods
		#region Methods:Public
		#region IHeaderFooter Members
		/// <summary>
		/// Gets or sets the rows of the header/footer description.
		/// </summary>
		/// <value>Rows.</value>
		public int Rows
		{
			get { return _rows.Count; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException();

				int nDiff = value - Rows;

				if (nDiff < 0)
				{
					for (int i = 0; i < -nDiff; ++i)
					{
						// Cells have Rows entries while the border lists have Rows+1, so dropping
						// the last entry of each list keeps both counts in step. The extra border
						// row left over belongs to the new last row's bottom edge.
						_rows.RemoveAt(_rows.Count - 1);
						_cells.RemoveAt(_cells.Count - 1);
						_horizontalBorders.RemoveAt(_horizontalBorders.Count - 1);
						_verticalBorders.RemoveAt(_verticalBorders.Count - 1);
					}
				}
				else if (nDiff > 0)
				{
					for (int i = 0; i < nDiff; ++i)
					{
						// New rows get a height of 100, which passes the SetRowHeight rule that
						// heights are greater than zero.
						_rows.Add(100);
						ArrayList cellRow = new ArrayList();
						ArrayList horizontalBorderRow = new ArrayList();
						ArrayList verticalBorderRow = new ArrayList();

						// Columns is the current column count, so a new row gets exactly as many
						// cells as existing rows have, plus the trailing border added below.
						for (int nColumn = 0; nColumn < Columns; ++nColumn)
						{
							cellRow.Add(new Cell());
							horizontalBorderRow.Add(new CellBorder());
							verticalBorderRow.Add(new CellBorder());
						}

						_cells.Add(cellRow);
						// Each border row gets one entry more than there are columns, so the
						// vertical list holds the right edge of the last column at index Columns.
						// Example: with 3 columns, indexes 0 to 3 are valid.
						horizontalBorderRow.Add(new CellBorder());
						verticalBorderRow.Add(new CellBorder());
						_horizontalBorders.Add(horizontalBorderRow);
						_verticalBorders.Add(verticalBorderRow);
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the columns of the header/footer description.
		/// </summary>
		/// <value>Columns.</value>
		public int Columns
		{
			get { return _columns.Count; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException();

				int nDiff = value - Columns;

				if (nDiff < 0)
				{
					for (int i = 0; i < -nDiff; ++i)
					{
						_columns.RemoveAt(_columns.Count - 1);

						foreach (ArrayList cellRow in _cells)
							cellRow.RemoveAt(cellRow.Count - 1);

						foreach (ArrayList horizontalBorderRow in _horizontalBorders)
							horizontalBorderRow.RemoveAt(horizontalBorderRow.Count - 1);

						foreach (ArrayList verticalBorderRow in _verticalBorders)
							verticalBorderRow.RemoveAt(verticalBorderRow.Count - 1);
					}
				}
				else if (nDiff > 0)
				{
					for (int nColumn = 0; nColumn < nDiff; ++nColumn)
					{
						// New columns take whatever space is left over until a caller gives them
						// an absolute or relative width.
						_columns.Add(new GreedyColumnWidth());

						// Every cell row and border row grows by one, so a border row keeps
						// Columns+1 entries. The outer leading border row (index 0 of the initial
						// grid) is included.
						foreach (ArrayList cellRow in _cells)
							cellRow.Add(new Cell());

						foreach (ArrayList horizontalBorderRow in _horizontalBorders)
							horizontalBorderRow.Add(new CellBorder());

						foreach (ArrayList verticalBorderRow in _verticalBorders)
							verticalBorderRow.Add(new CellBorder());
					}
				}
			}
		}

		/// <summary>
		/// Gets a cell's horizontal alignment.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Horizontal alignment of the specified cell.</returns>
		public StringAlignment GetHorizontalAlignment(int nRow, int nColumn)
		{
			return this.GetCell(nRow, nColumn).HorizontalAlignment;
		}
		/// <summary>
		/// Sets a cell's horizontal alignment.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="alignment">New horizontal alignment of the specified cell.</param>
		public void SetHorizontalAlignment(int nRow, int nColumn, StringAlignment alignment)
		{
			this.GetCell(nRow, nColumn).HorizontalAlignment = alignment;
		}

		/// <summary>
		/// Gets a cell's vertical alignment.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Vertical alignment of the specified cell.</returns>
		public StringAlignment GetVerticalAlignment(int nRow, int nColumn)
		{
			return this.GetCell(nRow, nColumn).VerticalAlignment;
		}
		/// <summary>
		/// Sets a cell's vertical alignment.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="alignment">New vertical alignment of the specified cell.</param>
		public void SetVerticalAlignment(int nRow, int nColumn, StringAlignment alignment)
		{
			this.GetCell(nRow, nColumn).VerticalAlignment = alignment;
		}

		/// <summary>
		/// Gets a cell's orientation.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Orientation of the specified cell.</returns>
		public int GetOrientation(int nRow, int nColumn)
		{
			return this.GetCell(nRow, nColumn).Orientation;
		}
		/// <summary>
		/// Sets a cell's orientation.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="nOrientation">New orientation of the specified cell.</param>
		public void SetOrientation(int nRow, int nColumn, int nOrientation)
		{
			this.GetCell(nRow, nColumn).Orientation = nOrientation;
		}

		/// <summary>
		/// Gets a cell's row spanning.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Row spanning of the specified cell.</returns>
		public int GetRowSpanning(int nRow, int nColumn)
		{
			return this.GetCell(nRow, nColumn).RowSpanning;
		}
		/// <summary>
		/// Sets a cell's row spanning.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="nSpanning">New row spanning of the specified cell.</param>
		public void SetRowSpanning(int nRow, int nColumn, int nSpanning)
		{
			this.GetCell(nRow, nColumn).RowSpanning = nSpanning;
		}

		/// <summary>
		/// Gets a cell's column spanning.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Column spanning of the specified cell.</returns>
		public int GetColumnSpanning(int nRow, int nColumn)
		{
			return this.GetCell(nRow, nColumn).ColumnSpanning;
		}
		/// <summary>
		/// Sets a cell's column spanning.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="nSpanning">New column spanning of the specified cell.</param>
		public void SetColumnSpanning(int nRow, int nColumn, int nSpanning)
		{
			this.GetCell(nRow, nColumn).ColumnSpanning = nSpanning;
		}

		/// <summary>
		/// Gets the width of a column.
		/// </summary>
		/// <param name="nColumn">The column that is described.</param>
		/// <returns>The width of the specified column.</returns>
		public IColumnWidth GetColumnWidth(int nColumn)
		{
			return (ColumnWidth)_columns[nColumn];
		}
		/// <summary>
		/// Sets the width of a column.
		/// </summary>
		/// <param name="nColumn">The column that is described.</param>
		/// <param name="width">The new width of the specified column.</param>
		public void SetColumnWidth(int nColumn, IColumnWidth width)
		{
			if (width == null)
				throw new ArgumentNullException("width");

			_columns[nColumn] = width;
		}

		/// <summary>
		/// Gets the height of a row.
		/// </summary>
		/// <param name="nRow">The row that is described.</param>
		/// <returns>The height of the specified row.</returns>
		public int GetRowHeight(int nRow)
		{
			return (int)_rows[nRow];
		}
		/// <summary>
		/// Sets the height of a row.
		/// </summary>
		/// <param name="nRow">The row that is described.</param>
		/// <param name="nHeight">The new height of the specified row.</param>
		public void SetRowHeight(int nRow, int nHeight)
		{
			if (nHeight <= 0)
				throw new ArgumentOutOfRangeException("nHeight");

			_rows[nRow] = nHeight;
		}

		/// <summary>
		/// Gets a cell's font.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Font of the specified cell.</returns>
		public Font GetFont(int nRow, int nColumn)
		{
			return this.GetCell(nRow, nColumn).Font;
		}
		/// <summary>
		/// Sets a cell's font.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="font">New font of the specified cell.</param>
		public void SetFont(int nRow, int nColumn, Font font)
		{
			this.GetCell(nRow, nColumn).Font = font;
		}

		/// <summary>
		/// Gets a cell's foreground color.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Foreground color of the specified cell.</returns>
		public Color GetForeColor(int nRow, int nColumn)
		{
			return this.GetCell(nRow, nColumn).ForeColor;
		}
		/// <summary>
		/// Sets a cell's foreground color.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="color">New foreground color of the specified cell.</param>
		public void SetForeColor(int nRow, int nColumn, Color color)
		{
			this.GetCell(nRow, nColumn).ForeColor = color;
		}

		/// <summary>
		/// Gets the left border of a cell.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Left border of the specified cell.</returns>
		public ICellBorder GetLeftBorder(int nRow, int nColumn)
		{
			return this.GetVerticalBorder(nRow, nColumn);
		}
		/// <summary>
		/// Sets the left border of a cell.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="border">New left border of the specified cell.</param>
		public void SetLeftBorder(int nRow, int nColumn, ICellBorder border)
		{
			this.SetVerticalBorder(nRow, nColumn, border);
		}

		/// <summary>
		/// Gets the top border of a cell.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Top border of the specified cell.</returns>
		public ICellBorder GetTopBorder(int nRow, int nColumn)
		{
			return this.GetHorizontalBorder(nRow, nColumn);
		}
		/// <summary>
		/// Sets the top border of a cell.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="border">New top border of the specified cell.</param>
		public void SetTopBorder(int nRow, int nColumn, ICellBorder border)
		{
			this.SetHorizontalBorder(nRow, nColumn, border);
		}

		/// <summary>
		/// Gets the right border of a cell.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Right border of the specified cell.</returns>
		public ICellBorder GetRightBorder(int nRow, int nColumn)
		{
			// The right border of a cell is the left border of the column just past its span.
			// Example: a cell in column 2 spanning 3 columns of a 4-column table gives 5, which is
			// clamped to 4, the outer right edge.
			Cell cell = this.GetCell(nRow, nColumn);
			nColumn += cell.ColumnSpanning;
			
			// The clamp keeps a span that runs past the last column on the table's outer edge
			// instead of indexing past the Columns+1 border entries.
			if (nColumn > Columns)
				nColumn = Columns;

			return this.GetVerticalBorder(nRow, nColumn);
		}
		/// <summary>
		/// Sets the right border of a cell.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="border">New right border of the specified cell.</param>
		public void SetRightBorder(int nRow, int nColumn, ICellBorder border)
		{
			Cell cell = this.GetCell(nRow, nColumn);
			nColumn += cell.ColumnSpanning;
			
			if (nColumn > Columns)
				nColumn = Columns;

			this.SetVerticalBorder(nRow, nColumn, border);
		}

		/// <summary>
		/// Gets the bottom border of a cell.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Bottom border of the specified cell.</returns>
		public ICellBorder GetBottomBorder(int nRow, int nColumn)
		{
			// The bottom border is the top border of the row just past the cell's span, clamped to
			// Rows, which is the extra outer border row.
			Cell cell = this.GetCell(nRow, nColumn);
			nRow += cell.RowSpanning;

			if (nRow > Rows)
				nRow = Rows;

			return this.GetHorizontalBorder(nRow, nColumn);
		}
		/// <summary>
		/// Sets the bottom border of a cell.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="border">New bottom border of the specified cell.</param>
		public void SetBottomBorder(int nRow, int nColumn, ICellBorder border)
		{
			Cell cell = this.GetCell(nRow, nColumn);
			nRow += cell.RowSpanning;

			if (nRow > Rows)
				nRow = Rows;

			this.SetHorizontalBorder(nRow, nColumn, border);
		}

		/// <summary>
		/// Gets a cell's interior description.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Interior of the specified cell.</returns>
		public ICellInterior GetInterior(int nRow, int nColumn)
		{
			return this.GetCell(nRow, nColumn).Interior;
		}
		/// <summary>
		/// Sets a cell's interior description.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="interior">New interior of the specified cell.</param>
		public void SetInterior(int nRow, int nColumn, ICellInterior interior)
		{
			// Only CellInterior instances get through. Any other ICellInterior becomes null here,
			// and Cell.Interior then throws ArgumentNullException.
			this.GetCell(nRow, nColumn).Interior = interior as CellInterior;
		}

		/// <summary>
		/// Gets the line wrapping setting of a cell.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Line wrapping setting of the specified cell.</returns>
		public bool GetWrapLines(int nRow, int nColumn)
		{
			return this.GetCell(nRow, nColumn).WrapLines;
		}
		/// <summary>
		/// Sets the line wrapping setting of a cell.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="bWrapLines">New line wrapping setting of the specified cell.</param>
		public void SetWrapLines(int nRow, int nColumn, bool bWrapLines)
		{
			this.GetCell(nRow, nColumn).WrapLines = bWrapLines;
		}

		/// <summary>
		/// Gets the text clipping setting of a cell.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Text clipping setting.</returns>
		public bool GetClipText(int nRow, int nColumn)
		{
			return this.GetCell(nRow, nColumn).ClipText;
		}
		/// <summary>
		/// Sets the text clipping setting of a cell.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="bClipText">New text clipping setting of the specified cell.</param>
		public void SetClipText(int nRow, int nColumn, bool bClipText)
		{
			this.GetCell(nRow, nColumn).ClipText = bClipText;
		}

		/// <summary>
		/// Gets a cell's content.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <returns>Content of the specified cell.</returns>
		public ICellContent GetContent(int nRow, int nColumn)
		{
			return this.GetCell(nRow, nColumn).Content;
		}
		/// <summary>
		/// Sets a cell's contetn.
		/// </summary>
		/// <param name="nRow">Row of the cell that is described.</param>
		/// <param name="nColumn">Column of the cell that is described.</param>
		/// <param name="content">New content of the specified cell.</param>
		public void SetContent(int nRow, int nColumn, ICellContent content)
		{
			this.GetCell(nRow, nColumn).Content = content;
		}

		/// <summary>
		/// Calculates the widths of all columns.
		/// </summary>
		/// <param name="nWidth">The maximum number of pixels the columns will have.</param>
		/// <returns>The width of the specified columns.</returns>
		public int[] CalculateColumnWidths(int nWidth)
		{
			// A zero or negative width throws, so relative and greedy widths are always computed
			// against a positive total.
			if (nWidth <= 0)
				throw new ArgumentOutOfRangeException("nWidth");

			int[] widths = new int[Columns];
			int nWidthFromColumns = 0;
			int nGreedyColumns = 0;

			for (int nColumn = 0; nColumn < Columns; ++nColumn)
			{
				IColumnWidth width = this.GetColumnWidth(nColumn);
				Debug.Assert(width != null);

				if (width is AbsoluteColumnWidth)
				{
					widths[nColumn] = ((AbsoluteColumnWidth)width).Width;
					nWidthFromColumns += widths[nColumn];
				}
				else if (width is RelativeColumnWidth)
				{
					// Relative widths are in tenths of a percent. Multiplying before dividing
					// keeps precision: 250 of an 800-pixel width gives 250 * 800 / 1000 = 200. The
					// product must fit in an int.
					widths[nColumn] = ((RelativeColumnWidth)width).Width * nWidth / 1000;
					nWidthFromColumns += widths[nColumn];
				}
				else
				{
					// -1 marks a greedy column for the second pass; real widths computed above are
					// never negative.
					widths[nColumn] = -1;
					++nGreedyColumns;
				}
			}

			if (nGreedyColumns > 0)
			{
				// Greedy columns split the space left after absolute and relative columns evenly,
				// with integer division. Example: 800 total, 200 + 100 fixed, 3 greedy columns
				// give 500 / 3 = 166 each, leaving 2 pixels unused.
				int nGreedyWidth = (nWidth - nWidthFromColumns) / nGreedyColumns;

				// When the fixed columns already exceed the total, greedy columns get 0 rather
				// than a negative width. The result can then be wider than nWidth.
				if (nGreedyWidth < 0)
					nGreedyWidth = 0;

				for (int nColumn = 0; nColumn < Columns; ++nColumn)
				{
					if (widths[nColumn] < 0)
						widths[nColumn] = nGreedyWidth;
				}
			}

			// Without greedy columns, the widths are returned as computed and need not add up to
			// nWidth.
			return widths;
		}
		/// <summary>
		/// Calculates the total height of the header/footer table.
		/// </summary>
		/// <returns>Total height of the specified table.</returns>
		public int CalculateTotalHeight()
		{
			// The sum is 0 for a table without rows. Spanning does not matter here, since every
			// row counts once.
			int nTotalHeight = 0;

			for (int nRow = 0; nRow < Rows; ++nRow)
				nTotalHeight += this.GetRowHeight(nRow);

			return nTotalHeight;
		}

		/// <summary>
		/// Calculates the bounds of a cell based on columns with a specified width.
		/// </summary>
		/// <param name="nRow">The row of the cell to be calculated.</param>
		/// <param name="nColumn">The column of the cell to be calculated.</param>
		/// <param name="nWidth">The width the columns have/will have.</param>
		/// <returns>The cell's bounds for the given width.</returns>
		public Rectangle CalculateBounds(int nRow, int nColumn, int nWidth)
		{
			// Column widths are recomputed on every call. Callers placing many cells can compute
			// them once and use the overload that takes the array.
			int[] columnWidths = this.CalculateColumnWidths(nWidth);
			return this.CalculateBounds(nRow, nColumn, columnWidths);
		}
		/// <summary>
		/// Calculates the bounds of a cell based on columns with specified widths.
		/// </summary>
		/// <param name="nRow">The row of the cell to be calculated.</param>
		/// <param name="nColumn">The column of the cell to be calculated.</param>
		/// <param name="columnWidths">The width of the columns.</param>
		/// <returns>The cell's bounds for the given column widths.</returns>
		public Rectangle CalculateBounds(int nRow, int nColumn, int[] columnWidths)
		{
			if (columnWidths == null)
				throw new ArgumentNullException("columnWidths");

			// A cell covered by another cell's span has no area of its own and yields
			// Rectangle.Empty.
			if (this.IsVisible(nRow, nColumn))
			{
				int nLeft = 0;
				int nTop = 0;
				int nWidth = 0;
				int nHeight = 0;

				// Top and left are sums of the rows and columns before the cell. columnWidths must
				// therefore hold at least nColumn entries, and the row and column indexes must be
				// in range.
				for (int nRow2 = 0; nRow2 < nRow; ++nRow2)
					nTop += this.GetRowHeight(nRow2);

				for (int nColumn2 = 0; nColumn2 < nColumn; ++nColumn2)
					nLeft += columnWidths[nColumn2];

				// A span running past the last row is clipped, so the height only counts rows that
				// exist. Example: a span of 3 starting in the last of 4 rows adds only that row's
				// height.
				for (int nRow2 = nRow; nRow2 < nRow + this.GetRowSpanning(nRow, nColumn); ++nRow2)
				{
					if (nRow2 < Rows)
						nHeight += this.GetRowHeight(nRow2);
				}

				// The width of a spanning cell is the sum of its columns, also clipped at the last
				// column.
				for (int nColumn2 = nColumn; nColumn2 < nColumn + this.GetColumnSpanning(nRow, nColumn); ++nColumn2)
				{
					if (nColumn2 < Columns)
						nWidth += columnWidths[nColumn2];
				}

				return new Rectangle(nLeft, nTop, nWidth, nHeight);
			}
			else
				return Rectangle.Empty;
		}

		/// <summary>
		/// Determines whether this cell is visible or spanned by another cell.
		/// </summary>
		/// <param name="nRow">The row of the cell to be examined.</param>
		/// <param name="nColumn">The column of the cell to be examined.</param>
		/// <returns>True, if the cell is visible, otherwise false.</returns>
		public bool IsVisible(int nRow, int nColumn)
		{
			// The visibility grid is rebuilt from scratch on each call, so the cost is Rows ×
			// Columns plus the spanned area, every time.
			bool[,] visibilityFlags = new bool[Rows, Columns];

			for (int nRowIndex = 0; nRowIndex < Rows; ++nRowIndex)
			{
				for (int nColumnIndex = 0; nColumnIndex < Columns; ++nColumnIndex)
					visibilityFlags[nRowIndex, nColumnIndex] = true;
			}

			// The scan is row-major, and only a cell that is still visible hides the cells its
			// span covers. A cell already hidden by an earlier span does not hide anything, even
			// if its own spanning is larger than 1.
			for (int nRowIndex = 0; nRowIndex < Rows; ++nRowIndex)
			{
				for (int nColumnIndex = 0; nColumnIndex < Columns; ++nColumnIndex)
				{
					if (visibilityFlags[nRowIndex, nColumnIndex])
					{
						int nRowSpanning = this.GetRowSpanning(nRowIndex, nColumnIndex);
						int nColumnSpanning = this.GetColumnSpanning(nRowIndex, nColumnIndex);

						for (int nRowIndex2 = nRowIndex; nRowIndex2 < nRowIndex + nRowSpanning; ++nRowIndex2)
						{
							for (int nColumnIndex2 = nColumnIndex; nColumnIndex2 < nColumnIndex + nColumnSpanning; ++nColumnIndex2)
							{
								// The cell that owns the span stays visible; only the other
								// covered cells are hidden.
								if (nRowIndex2 != nRowIndex || nColumnIndex2 != nColumnIndex)
								{
									// Spans reaching past the table edge are clipped here rather
									// than throwing.
									if (nRowIndex2 < Rows && nColumnIndex2 < Columns)
										visibilityFlags[nRowIndex2, nColumnIndex2] = false;
								}
							}
						}
					}
				}
			}

			// Indexes out of range throw IndexOutOfRangeException from the array. An empty table
			// has no valid index.
			return visibilityFlags[nRow, nColumn];
		}
		#endregion

		#region Methods:Private
		/// <summary>
		/// Gets a cell by the specified row & column.
		/// </summary>
		/// <param name="nRow">Row.</param>
		/// <param name="nColumn">Column.</param>
		/// <returns>The cell.</returns>
		private Cell GetCell(int nRow, int nColumn)
		{
			// Cells are stored as one ArrayList per row, indexed [row][column]. Indexes out of
			// range throw from ArrayList.
			return (Cell)((ArrayList)_cells[nRow])[nColumn];
		}
		/// <summary>
		/// Gets a cell's left border.
		/// </summary>
		/// <param name="nRow">Row.</param>
		/// <param name="nColumn">Column.</param>
		/// <returns>Cell border.</returns>
		private CellBorder GetVerticalBorder(int nRow, int nColumn)
		{
			// Vertical borders are indexed [row][column boundary]; boundary Columns is the outer
			// right edge.
			return (CellBorder)((ArrayList)_verticalBorders[nRow])[nColumn];
		}
		/// <summary>
		/// Gets a cell's top border.
		/// </summary>
		/// <param name="nRow">Row.</param>
		/// <param name="nColumn">Column.</param>
		/// <returns>Cell border.</returns>
		private CellBorder GetHorizontalBorder(int nRow, int nColumn)
		{
			// Horizontal borders are indexed [row boundary][column]; boundary Rows is the outer
			// bottom edge.
			return (CellBorder)((ArrayList)_horizontalBorders[nRow])[nColumn];
		}
		/// <summary>
		/// Sets a cell's left border.
		/// </summary>
		/// <param name="nRow">Row.</param>
		/// <param name="nColumn">Column.</param>
		/// <param name="border">Cell border.</param>
		private void SetVerticalBorder(int nRow, int nColumn, ICellBorder border)
		{
			// Null is rejected so a border slot is never empty; readers cast the entry without a
			// null check.
			if (border == null)
				throw new ArgumentNullException("border");

			((ArrayList)_verticalBorders[nRow])[nColumn] = border;
		}
		/// <summary>
		/// Sets a cell's top border.
		/// </summary>
		/// <param name="nRow">Row.</param>
		/// <param name="nColumn">Column.</param>
		/// <param name="border">Cell border.</param>
		private void SetHorizontalBorder(int nRow, int nColumn, ICellBorder border)
		{
			if (border == null)
				throw new ArgumentNullException("border");

			((ArrayList)_horizontalBorders[nRow])[nColumn] = border;
		}
		#endregion
		#endregion

		#region Factory
		/// <summary>
		/// Creates an absolute column width.
		/// </summary>
		/// <param name="width">Width in pixels.</param>
		/// <returns>New object of type IAbsoluteColumnWidth.</returns>
		public IAbsoluteColumnWidth CreateAbsoluteColumnWidth(int width)
		{
			// Width is in pixels and must not be negative (checked by the constructor).
			return new AbsoluteColumnWidth(width);
		}
		/// <summary>
		/// Creates a relative column width.
		/// </summary>
		/// <param name="width">Width in tenth of percent of the desired width.</param>
		/// <returns>New object of type IRelativeColumnWidth.</returns>
		public IRelativeColumnWidth CreateRelativeColumnWidth(int width)
		{
			// Width is in tenths of a percent of the total width, so 1000 means the full width. It
			// must not be negative.
			return new RelativeColumnWidth(width);
		}
		/// <summary>
		/// Creates a greedy column width.
		/// </summary>
		/// <returns>New object of type IGreedyColumnWidth.</returns>
		public IGreedyColumnWidth CreateGreedyColumnWidth()
		{
			return new GreedyColumnWidth();
		}
		/// <summary>
		/// Creates a cell border.
		/// </summary>
		/// <param name="draw">Whether to draw that border or not.</param>
		/// <param name="thickness">Thickness of that border.</param>
		/// <param name="color">Color of that border.</param>
		/// <returns>New object of type ICellBorder.</returns>
		public ICellBorder CreateCellBorder(bool draw, float thickness, Color color)
		{
			return new CellBorder(draw, thickness, color);
		}
		/// <summary>
		/// Creates a cell interior.
		/// </summary>
		/// <param name="draw">whether to draw this interior or not</param>
		/// <param name="color">color of this interior</param>
		/// <returns>new object of type ICellInterior</returns>
		public ICellInterior CreateCellInterior(bool draw, Color color)
		{
			return new CellInterior(draw, color);
		}
		/// <summary>
		/// Creates text cell content.
		/// </summary>
		/// <param name="text">Text.</param>
		/// <returns>New object of type ITextCellContent.</returns>
		public ITextCellContent CreateTextContent(string text)
		{
			return new TextCellContent(text);
		}
		/// <summary>
		/// Creates picture cell content.
		/// </summary>
		/// <param name="imageData">Image data.</param>
		/// <returns>New object of type IPictureCellContent.</returns>
		public IPictureCellContent CreatePictureContent(byte[] imageData)
		{
			return new PictureCellContent(imageData);
		}
		#endregion
		#endregion

		#region Class HeaderFooter.Cell
		/// <summary>
		/// This class describes a cell in headers and footers.
		/// </summary>
		[TypeGuid("{ECC814DD-3846-4198-A0DF-78C3122CF55B}")]
		[StorageVersion("3.3.0.0")]
		public class Cell : GenericObject2
		{
			#region Fields
			/// <summary>
			/// Row spanning.
			/// </summary>
			[DefaultSerialization("RowSpanning")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Clone)]
			private int _nRowSpanning = 1;
			/// <summary>
			/// Column spanning.
			/// </summary>
			[DefaultSerialization("ColumnSpanning")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Clone)]
			private int _nColumnSpanning = 1;

			/// <summary>
			/// The horizontal alignment of the text.
			/// </summary>
			public StringAlignment HorizontalAlignment;
			/// <summary>
			/// The vertical alignment of the text.
			/// </summary>
			public StringAlignment VerticalAlignment = StringAlignment.Center;
			/// <summary>
			/// The orientation of the cell text.
			/// </summary>
			[DefaultSerialization("Orientation")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Clone)]
			public int Orientation = 0;

			/// <summary>
			/// The font of the cell.
			/// </summary>
			private Font _font = new Font(FontFamily.GenericSansSerif, 10);
			/// <summary>
			/// The foreground color of the cell.
			/// </summary>
			public Color ForeColor = Color.Black;
			/// <summary>
			/// The interior of the cell.
			/// </summary>
			[DefaultSerialization("Interior")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
			private CellInterior _interior = new CellInterior();
			/// <summary>
			/// Whether to wrap lines or not.
			/// </summary>
			[DefaultSerialization("WrapLines")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Clone)]
			public bool WrapLines = false;
			/// <summary>
			/// Whether to clip the text or not.
			/// </summary>
			[DefaultSerialization("ClipText")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Clone)]
			public bool ClipText = false;
			/// <summary>
			/// The cell's content.
			/// </summary>
			[DefaultSerialization("Content")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
			private CellContent _content = new TextCellContent(string.Empty);
			#endregion

			#region Properties
			#region Properties:Public
			/// <summary>
			/// Gets or sets the number of rows spanned by this cell.
			/// </summary>
			/// <value>Row spanning.</value>
			public int RowSpanning
			{
				// Spanning is always at least 1; the default of 1 covers only the cell itself.
				get { return _nRowSpanning; }
				set
				{
					// A span of zero or less would give a cell no area and break the loops in
					// IsVisible and CalculateBounds, which assume at least the owning cell.
					if (value < 1)
						throw new ArgumentOutOfRangeException();

					_nRowSpanning = value;
				}
			}
			/// <summary>
			/// Gets or sets the number of columns spanned by this cell.
			/// </summary>
			/// <value>Column spanning.</value>
			public int ColumnSpanning
			{
				get { return _nColumnSpanning; }
				set
				{
					if (value < 1)
						throw new ArgumentOutOfRangeException();

					_nColumnSpanning = value;
				}
			}

			/// <summary>
			/// Gets or sets the font of this cell.
			/// </summary>
			/// <value>Font.</value>
			public Font Font
			{
				// The font is never null: it starts as a 10-point generic sans-serif font and the
				// setter rejects null.
				get { return _font; }
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					_font = value;
				}
			}
			/// <summary>
			/// Gets or sets the inetrior of this cell.
			/// </summary>
			/// <value>The interior description.</value>
			public CellInterior Interior 
			{ 
				get { return _interior; } 
				set 
				{
					if (value == null)
						throw new ArgumentNullException();

					_interior = value; 
				} 
			}
			/// <summary>
			/// Gets or sets the content of this cell.
			/// </summary>
			/// <value>The cell's content.</value>
			public ICellContent Content
			{
				get { return _content; }
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					// The null check runs before the cast.
					_content = value as CellContent;
				}
			}
			#endregion

			#region Properties:Private
			/// <summary>
			/// Private property used for storage.
			/// </summary>
			/// <value>Serializable representation of the font.</value>
			[DefaultSerialization("Font")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
			private SerializableFont _Font
			{
				// The Font itself is not stored directly; this wrapper is saved and loaded under
				// the name "Font" in its place.
				get { return new SerializableFont(_font); }
				set
				{
					// A missing stored value leaves the current font, and so the default, in
					// place.
					if (value != null)
						_font = value.Font;
				}
			}
			/// <summary>
			/// Private property used for storage.
			/// </summary>
			/// <value>Serializable representation of the foreground color.</value>
			[DefaultSerialization("ForeColor")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
			private SerializableColor _ForeColor
			{
				// Color is stored through this wrapper; a null value on load keeps Black.
				get { return new SerializableColor(this.ForeColor); }
				set
				{
					if (value != null)
						this.ForeColor = value.Color;
				}
			}
			/// <summary>
			/// Private property used for storage.
			/// </summary>
			/// <value>Serializable representation of the horizontal alignment.</value>
			[DefaultSerialization("HorizontalAlignment")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
			private SerializableStringAlignment _HorizontalAlignment
			{
				// StringAlignment is stored through this wrapper. The field's default is Near, the
				// enum's zero value, while the vertical default is Center.
				get { return new SerializableStringAlignment(this.HorizontalAlignment); }
				set
				{
					if (value != null)
						this.HorizontalAlignment = value.StringAlignment;
				}
			}
			/// <summary>
			/// Private property used for storage.
			/// </summary>
			/// <value>Serializable representation of the vertical alignment.</value>
			[DefaultSerialization("VerticalAlignment")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
			private SerializableStringAlignment _VerticalAlignment
			{
				get { return new SerializableStringAlignment(this.VerticalAlignment); }
				set
				{
					if (value != null)
						this.VerticalAlignment = value.StringAlignment;
				}
			}
			#endregion
			#endregion
		}
		#endregion
	}
	#endregion

	#region Class ColumnWidth
	/// <summary>
	/// This class describes a column's width.
	/// </summary>
	public abstract class ColumnWidth : GenericObject2, IColumnWidth
	{
		/// <summary>
		/// Initializes a new ColumnWidth instance.
		/// </summary>
		protected ColumnWidth()
		{
		}
	}
	#endregion

	#region Class AbsoluteColumnWidth
	/// <summary>
	/// This class describes a column's width in pixels.
	/// </summary>
	[TypeGuid("{2175F6C9-7231-4f79-964C-37172008ED50}")]
	[StorageVersion("3.3.0.0")]
	public class AbsoluteColumnWidth : ColumnWidth, IAbsoluteColumnWidth
	{
		/// <summary>
		/// Gets the width.
		/// </summary>
		[DefaultSerialization("Width")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		public int Width { get; private set; }

		/// <summary>
		/// Creates a new AbsoluteColumnWidth instance.
		/// </summary>
		public AbsoluteColumnWidth()
		{
		}
		
		/// <summary>
		/// Creates a new AbsoluteColumnWidth instance.
		/// </summary>
		/// <param name="nWidth">Width.</param>
		public AbsoluteColumnWidth(int nWidth)
		{
			// Zero is allowed, which gives a column no width at all.
			if (nWidth < 0)
				throw new ArgumentOutOfRangeException("nWidth");

			this.Width = nWidth;
		}
	}
	#endregion

	#region Class RelativeColumnWidth
	/// <summary>
	/// This class describes a column's width in percent.
	/// </summary>
	[TypeGuid("{179EC4F0-6BC0-4d75-84AF-DA095703054B}")]
	[StorageVersion("3.3.0.0")]
	public class RelativeColumnWidth : ColumnWidth, IRelativeColumnWidth
	{
		/// <summary>
		/// Gets the width.
		/// </summary>
		[DefaultSerialization("Width")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		public int Width { get; private set; }

		/// <summary>
		/// Creates a new RelativeColumnWidth instance.
		/// </summary>
		public RelativeColumnWidth()
		{
		}
		
		/// <summary>
		/// Creates a new RelativeColumnWidth instance.
		/// </summary>
		/// <param name="nWidth">Width.</param>
		public RelativeColumnWidth(int nWidth)
		{
			// Values above 1000 are not rejected here. Several relative columns can add up to more
			// than the total width.
			if (nWidth < 0)
				throw new ArgumentOutOfRangeException("nWidth");

			this.Width = nWidth;
		}
	}
	#endregion

	#region Class GreedyColumnWidth
	/// <summary>
	/// This class describes the width of a column that has to fill all available space.
	/// </summary>
	[TypeGuid("{C95FAE75-062E-4716-8811-F137B6B5DC53}")]
	[StorageVersion("3.3.0.0")]
	public class GreedyColumnWidth : ColumnWidth, IGreedyColumnWidth
	{
		/// <summary>
		/// Creates a new GreedyColumnWidth instance.
		/// </summary>
		public GreedyColumnWidth()
		{
		}
	}
	#endregion

	#region Class CellBorder
	/// <summary>
	/// This class describes a cell's border.
	/// </summary>
	[TypeGuid("{FEE79B34-3627-412f-8E9E-E95A3C44A6C4}")]
	[StorageVersion("3.3.0.0")]
	public class CellBorder : GenericObject2, ICellBorder
	{
		/// <summary>
		/// Whether to draw the border or not.
		/// </summary>
		[DefaultSerialization("Draw")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		private bool _bDraw = true;
		/// <summary>
		/// The border's thickness.
		/// </summary>
		[DefaultSerialization("Thickness")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		private float _fThickness = 0.5f;
		/// <summary>
		/// The border's color.
		/// </summary>
		private Color _color = Color.Black;

		/// <summary>
		/// Initializes a new CellBorder instance.
		/// </summary>
		public CellBorder()
		{
		}

		/// <summary>
		/// Initializes a new CellBorder instance.
		/// </summary>
		/// <param name="bDraw">Whether to draw the border or not.</param>
		/// <param name="fThickness">The border's thickness.</param>
		/// <param name="color">The border's color.</param>
		public CellBorder(bool bDraw, float fThickness, Color color)
		{
			// The thickness and colour are taken as given. The parameterless constructor's
			// defaults are drawn, 0.5 thick and black.
			_bDraw = bDraw;
			_fThickness = fThickness;
			_color = color;
		}

		#region ICellBorder Members
		/// <summary>
		/// Gets whether to draw the border or not.
		/// </summary>
		/// <value>Draw flag.</value>
		public bool Draw
		{
			get { return _bDraw; }
		}
		/// <summary>
		/// Gets the border's thickness.
		/// </summary>
		/// <value>Stroke thickness.</value>
		public float Thickness
		{
			get { return _fThickness; }
		}
		/// <summary>
		/// Gets the border's color.
		/// </summary>
		/// <value>Stroke color.</value>
		public Color Color
		{
			get { return _color; }
		}
		#endregion

		/// <summary>
		/// Private property used for storage.
		/// </summary>
		/// <value>Serializable representation of the color.</value>
		[DefaultSerialization("Color")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
		private SerializableColor _Color
		{
			// Color is saved through this wrapper; a null stored value on load keeps the current
			// colour.
			get { return new SerializableColor(this.Color); }
			set
			{
				if (value != null)
					_color = value.Color;
			}
		}
	}
	#endregion

	#region Class CellInterior
	/// <summary>
	/// This class describes the interior's (filling color) of a cell.
	/// </summary>
	[TypeGuid("{1E2F8D43-F271-4fef-A61C-B2021BB0B341}")]
	[StorageVersion("3.3.0.0")]
	public class CellInterior : GenericObject2, ICellInterior
	{
		/// <summary>
		/// Whether to draw the interior or not.
		/// </summary>
		[DefaultSerialization("Draw")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		private bool _bDraw;
		/// <summary>
		/// Foreground color of the interior.
		/// </summary>
		private Color _color = Color.White;

		/// <summary>
		/// Creates a new CellInterior instance.
		/// </summary>
		public CellInterior()
		{
		}
		
		/// <summary>
		/// Creates a new CellInterior instance.
		/// </summary>
		/// <param name="bDraw">Whether to draw the interior or not.</param>
		/// <param name="color">Foreground color of the interior.</param>
		public CellInterior(bool bDraw, Color color)
		{
			// The parameterless constructor leaves the interior undrawn with white as its colour.
			_bDraw = bDraw;
			_color = color;
		}
		
		#region ICellInterior Members
		/// <summary>
		/// Gets whether to draw the interior or not.
		/// </summary>
		public bool Draw
		{
			get { return _bDraw; }
		}
		/// <summary>
		/// Gets the foreground color of the interior or not.
		/// </summary>
		public Color Color
		{
			get { return _color; }
		}
		#endregion

		/// <summary>
		/// Private property used for storage.
		/// </summary>
		/// <value>Serializable representation of the color.</value>
		[DefaultSerialization("Color")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
		private SerializableColor _Color
		{
			// Color is saved through this wrapper; a null stored value keeps the current colour.
			get { return new SerializableColor(this.Color); }
			set
			{
				if (value != null)
					_color = value.Color;
			}
		}
	}
	#endregion

	#region Class CellContent
	/// <summary>
	/// Abstract base class for all cell content types.
	/// </summary>
	public abstract class CellContent : GenericObject2, ICellContent
	{
		protected CellContent()
		{
		}
	}
	#endregion

	#region Class TextCellContent
	/// <summary>
	/// This class describes the text content of a table cell.
	/// </summary>
	[TypeGuid("{A8A4CA64-3CB9-43e7-A2CA-776AF7446C5C}")]
	[StorageVersion("3.3.0.0")]
	public class TextCellContent : CellContent, ITextCellContent
	{
		/// <summary>
		/// The text.
		/// </summary>
		[DefaultSerialization("Text")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		public string Text { get; private set; }

		/// <summary>
		/// Creates a new TextCellContent instance.
		/// </summary>
		public TextCellContent()
		{
		}

		/// <summary>
		/// Creates a new TextCellContent instance.
		/// </summary>
		/// <param name="stText">The text.</param>
		public TextCellContent(string stText)
		{
			// Null text is rejected. An empty string, as new cells use, is allowed.
			if (stText == null)
				throw new ArgumentNullException("stText");

			this.Text = stText;
		}
	}
	#endregion
}
