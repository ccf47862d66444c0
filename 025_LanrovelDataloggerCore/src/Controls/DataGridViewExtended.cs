using System.Windows.Forms;

namespace Lanrovel.Datalogger.Core.Controls
{
    /// <summary>
    /// Data grid view whose Tab key can skip read-only cells.
    /// </summary>
    public class DataGridViewExtended : DataGridView
    {
        /// <summary>
        /// Gets or sets whether Tab moves to the next cell that is not read-only.
        /// </summary>
        public bool NavigateNonReadOnlyCell { get; set; }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (this.NavigateNonReadOnlyCell && e.KeyCode == Keys.Tab && this.CurrentCell != null)
            {
                int columns = this.ColumnCount;
                int start = this.CurrentCell.RowIndex * columns + this.CurrentCell.ColumnIndex;
                int step = e.Shift ? -1 : 1;
                for (int i = start + step; i >= 0 && i < this.RowCount * columns; i += step)
                {
                    DataGridViewCell cell = this.Rows[i / columns].Cells[i % columns];
                    if (!cell.ReadOnly && cell.Visible)
                    {
                        this.CurrentCell = cell;
                        return true;
                    }
                }
            }

            return base.ProcessDataGridViewKey(e);
        }
    }
}
