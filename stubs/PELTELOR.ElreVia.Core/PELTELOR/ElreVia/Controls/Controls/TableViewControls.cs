// Stand-in for the platform's table grid (TableView, its columns and cells; the column header is the device communication stand-in's) and its numeric
// text box, as the EtherCAT plug-in's connector pages use them; no part holds them. Plain WinForms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TableColumnCollection
    {
        private readonly List<TableColumnHeader> columns = new List<TableColumnHeader>();

        public int Count => columns.Count;

        public TableColumnHeader this[int index] => columns[index];

        /// <summary>Appends the column and returns its index.</summary>
        public int Add(TableColumnHeader column)
        {
            columns.Add(column);
            return columns.Count - 1;
        }
    }

    public class TableCell
    {
        public object Value { get; set; }
        public Color BackColor { get; set; } = SystemColors.Window;
        public object Tag { get; set; }
        public bool NoEdit { get; set; }

        /// <summary>The row the cell stands in; set when it is put into the grid.</summary>
        public int Row { get; internal set; }

        public Rectangle Bounds { get; internal set; }
    }

    public class TableCellCollection
    {
        internal const int RowHeight = 18;
        private readonly TableView owner;
        private readonly List<TableCell[]> rows = new List<TableCell[]>();

        internal TableCellCollection(TableView owner)
        {
            this.owner = owner;
        }

        public int RowCount => rows.Count;

        public TableCell this[int row, int column]
        {
            get
            {
                var cell = rows[row][column];
                if (cell == null)
                {
                    this[row, column] = cell = new TableCell();
                }
                return cell;
            }
            set
            {
                value.Row = row;
                int x = 0;
                for (int i = 0; i < column; i++)
                {
                    x += owner.Columns[i].Width;
                }
                value.Bounds = new Rectangle(x, (row + 1) * RowHeight, owner.Columns[column].Width, RowHeight);
                rows[row][column] = value;
                owner.Invalidate();
            }
        }

        /// <summary>Appends an empty row and returns its index.</summary>
        public int AddRow()
        {
            rows.Add(new TableCell[owner.Columns.Count]);
            return rows.Count - 1;
        }

        public void RemoveRow(int row)
        {
            rows.RemoveAt(row);
            for (int r = row; r < rows.Count; r++)
            {
                for (int c = 0; c < rows[r].Length; c++)
                {
                    if (rows[r][c] != null)
                    {
                        this[r, c] = rows[r][c];
                    }
                }
            }
        }

        public void Clear()
        {
            rows.Clear();
            owner.Invalidate();
        }
    }

    public class TableView : Control
    {
        private int[] selectedRows = new int[0];

        public TableView()
        {
            Columns = new TableColumnCollection();
            Cells = new TableCellCollection(this);
        }

        public TableColumnCollection Columns { get; }
        public TableCellCollection Cells { get; }
        public BorderStyle BorderStyle { get; set; }
        public bool GridLines { get; set; }
        public bool HideSelection { get; set; }
        public bool MultiSelect { get; set; }

        public int[] SelectedRows
        {
            get { return selectedRows; }
            set
            {
                selectedRows = value ?? new int[0];
                SelectedRowsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedRowsChanged;

        public void BeginUpdate()
        {
            SuspendLayout();
        }

        public void EndUpdate()
        {
            ResumeLayout();
            Invalidate();
        }
    }

    /// <summary>A text box that takes digits only (and spaces where AllowSpace is set).</summary>
    public class NumTextBox : TextBox
    {
        public bool AllowSpace { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && !(AllowSpace && e.KeyChar == ' '))
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }
    }
}
