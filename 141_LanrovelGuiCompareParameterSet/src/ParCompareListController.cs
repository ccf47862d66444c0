/*
 * Sets up and fills a read-only WinForms grid that shows a parameter's actual value next to its
 * reference value, with one checkbox column per row in between for takeover. CreateColumns builds
 * nine columns in a fixed order and keeps each in a field. InitializeRow, GetValueCell,
 * GetIconCell and SetColumnsWidth read those fields to find cells by column index, so
 * CreateColumns has to run first. InitializeRow fills and colors one row from its
 * CompareParameterSet flags. SetColumnsWidth then gives whatever grid width is left to the last
 * column.
 */
using System.Windows.Forms;
using Resources = Lanrovel.Gui.CompareParameterSet.Texts.Texts;

namespace Lanrovel.Gui.CompareParameterSet
{
    public class ParCompareListController : ParameterListControllerBase
    {
        /// <summary>
        /// Fix width for in ColumnId
        /// </summary>
        private const int ColumnWidthIcon = 25;

        /// <summary>
        /// Width of Adress column.
        /// </summary>
        private const int ColumnWidthAdress = 80;

        /// <summary>
        /// Width of DisplayCode column.
        /// </summary>
        private const int ColumnWidthDisplayCode = 80;

        /// <summary>
        /// Width of ColumnName.
        /// </summary>
        private const int ColumnWidthName = 200;

        /// <summary>
        /// Fixed width for ColumnValue
        /// </summary>
        private const int ColumnWidthValue = 150;

        /// <summary>
        /// Fixed width for ColumnTakeover
        /// </summary>
        private const int ColumnWidthTakeover = 25;

        /// <summary>
        /// Fixed width for ColumnReferenceValue
        /// </summary>
        private const int ColumnWidthReferenceValue = 150;

        /// <summary>
        /// Fixed width for ColumnUnit
        /// </summary>
        private const int ColumnWidthUnit = 50;

        /// <summary>
        /// Fixed width for ColumnRefUnit
        /// </summary>
        private const int ColumnWidthRefUnit = 50;

        /// <summary>
        /// Info icon column.
        /// </summary>
        private DataGridViewColumn iconColumn;

        /// <summary>
        /// Address column.
        /// </summary>
        private DataGridViewColumn addressColumn;

        /// <summary>
        /// Parameter column.
        /// </summary>
        private DataGridViewColumn parColumn;

        /// <summary>
        /// Name column.
        /// </summary>
        private DataGridViewColumn nameColumn;

        /// <summary>
        /// Value column.
        /// </summary>
        private DataGridViewColumn valueColumn;

        /// <summary>
        /// Takeover column.
        /// </summary>
        private DataGridViewColumn takeoverColumn;

        /// <summary>
        /// Reference value column.
        /// </summary>
        private DataGridViewColumn referenceValueColumn;

        /// <summary>
        /// Unit column
        /// </summary>
        private DataGridViewColumn unitColumn;

        /// <summary>
        /// Unit column
        /// </summary>
        private DataGridViewColumn unitRefColumn;

        /// <summary>
        /// Clears the grid first, so a second call rebuilds all columns and replaces every column
        /// field. The order of the Add calls fixes each column's Index: icon, address, display
        /// code, name, value, unit, takeover, reference value, reference unit. Only the takeover
        /// column is not ReadOnly at column level; InitializeRow locks its cells row by row.
        /// </summary>
        public override void CreateColumns(DataGridView dataGridView)
        {
            // Delete existing columns and buttons
            dataGridView.Columns.Clear();

            // Create columns
            // icon column
            this.iconColumn = new DataGridViewImageColumn()
            {
                Name = string.Empty,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = true,
                Width = ColumnWidthIcon,

                DefaultCellStyle = { NullValue = null} // To avoid the common warning image.
            };

            // Like every Add below, this one follows the previous column, so moving an Add changes
            // the Index values that InitializeRow and the cell getters depend on.
            dataGridView.Columns.Add(this.iconColumn);

            // address column
            this.addressColumn = new DataGridViewTextBoxColumn()
            {
                Name = Texts.Texts.Address,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.Automatic,
                ReadOnly = true,
                Width = ColumnWidthAdress
            };

            dataGridView.Columns.Add(this.addressColumn);

            // display code column
            this.parColumn = new DataGridViewTextBoxColumn()
            {
                Name = Texts.Texts.DisplayCode,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.Automatic,
                ReadOnly = true,
                Width = ColumnWidthDisplayCode
            };

            dataGridView.Columns.Add(this.parColumn);

            // name column
            this.nameColumn = new DataGridViewTextBoxColumn()
            {
                Name = Texts.Texts.Name,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.Automatic,
                ReadOnly = true,
                Width = ColumnWidthName
            };

            dataGridView.Columns.Add(this.nameColumn);

            // value column
            this.valueColumn = new DataGridViewTextBoxColumn()
            {
                Name = Texts.Texts.Value,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.Automatic,
                ReadOnly = true,
                Width = ColumnWidthValue
            };

            dataGridView.Columns.Add(this.valueColumn);

            // unit column
            this.unitColumn = new DataGridViewTextBoxColumn()
            {
                Name = Texts.Texts.Unit,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.Automatic,
                ReadOnly = true,
                Width = ColumnWidthUnit
            };

            // The unit column sits between the value and the takeover checkbox, so the actual side
            // reads value then unit.
            dataGridView.Columns.Add(this.unitColumn);

            // takeover column
            this.takeoverColumn = new DataGridViewCheckBoxColumn()
            {
                Name = string.Empty,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = ColumnWidthTakeover
            };

            // ReadOnly is left unset here because the checkbox must stay editable where takeover
            // is allowed. InitializeRow sets ReadOnly on the cell in the other cases.
            dataGridView.Columns.Add(this.takeoverColumn);

            // reference value column
            this.referenceValueColumn = new DataGridViewTextBoxColumn()
            {
                Name = Texts.Texts.ReferenceValue,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.Automatic,
                ReadOnly = true,
                Width = ColumnWidthReferenceValue
            };

            dataGridView.Columns.Add(this.referenceValueColumn);

            // unit column
            this.unitRefColumn = new DataGridViewTextBoxColumn()
            {
                Name = Texts.Texts.Unit,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.Automatic,
                ReadOnly = true,
                Width = ColumnWidthUnit
            };

            // The reference unit column is last and is the one SetColumnsWidth stretches to fill
            // the remaining width.
            dataGridView.Columns.Add(this.unitRefColumn);
        }

        /// <summary>
        /// The body is empty, so a call leaves the columns exactly as CreateColumns made them.
        /// </summary>
        public override void UpdateColumns(DataGridView dataGridView)
        {
        }

        /// <summary>
        /// Needs ActualValue or ReferenceValue to be non-null, because parameterValue.Parameter is
        /// read without a null check. Cell colors are written in layers, so later blocks override
        /// earlier ones.
        /// </summary>
        public override void InitializeRow(DataGridViewRow row, Row parameterRow)
        {
            // Make all cells to be same as read only.
            foreach (DataGridViewCell cell in row.Cells)
            {
                // Sets a read-only background on every cell as the baseline. The branches below
                // only recolor the cells that should look editable.
                cell.Style.BackColor = Lanrovel.Gui.Common.Colors.OfflineReadOnlyValue;
            }


            // info icon column
            if (parameterRow.CompareParameterSet.InfoIconShow)
            {
                // Without InfoIconShow nothing is assigned, and the column's null NullValue keeps
                // the cell blank.
                row.Cells[this.iconColumn.Index].Value = Texts.Texts.ic_warning4_16x16;
            }

            // address column
            var parameterValue = parameterRow.CompareParameterSet.ActualValue ?? parameterRow.CompareParameterSet.ReferenceValue;

            // Address comes from the actual value's parameter, or from the reference parameter if
            // there is no actual value. If the parameter implements both interfaces, the
            // code-parameter id written below overwrites this one. If it implements neither, the
            // address cell is left unset.
            if (parameterValue.Parameter is Engineering.Parameter.Contracts.Model.IIndexParameter)
            {
                var indexParameter = (Engineering.Parameter.Contracts.Model.IIndexParameter)parameterValue.Parameter;
                row.Cells[this.addressColumn.Index].Value = indexParameter.Id.IdString;

            }

            if (parameterValue.Parameter is Engineering.Parameter.Contracts.Model.ICodeParameter)
            {
                var codeParameter = (Engineering.Parameter.Contracts.Model.ICodeParameter)parameterValue.Parameter;
                row.Cells[this.addressColumn.Index].Value = codeParameter.Id.IdString;
            }

            // display code column
            // sets for Addresses the DisplayCode e.g. "Target.41.2"
            if (parameterValue.Parameter is Engineering.Parameter.Contracts.Model.IIndexParameter)
            {
                var indexParameter = (Engineering.Parameter.Contracts.Model.IIndexParameter)parameterValue.Parameter;

                // Only index parameters have a display code; every other parameter gets an
                // explicitly empty cell.
                row.Cells[this.parColumn.Index].Value = indexParameter.DisplayCode;
            }
            else
            {
                row.Cells[this.parColumn.Index].Value = null;
            }

            // name column
            row.Cells[this.nameColumn.Index].Value = parameterValue.Parameter.DisplayName;

            // takeover column
            if (parameterRow.CompareParameterSet.TakeoverShow)
            {
                // There are three takeover cases. Shown and enabled gives an editable checkbox
                // with the editable color, ticked from TakeoverSelected. Shown but disabled gives
                // a locked checkbox with no value set. Not shown also gives a locked checkbox.
                if (parameterRow.CompareParameterSet.TakeoverDisable)
                {
                    row.Cells[this.takeoverColumn.Index].ReadOnly = true;
                }
                else
                {
                    row.Cells[this.takeoverColumn.Index].Style.BackColor = Lanrovel.Gui.Common.Colors.OfflineValue;
                    row.Cells[this.takeoverColumn.Index].Value = parameterRow.CompareParameterSet.TakeoverSelected;
                }
            }
            else
            {
                row.Cells[this.takeoverColumn.Index].ReadOnly = true;
            }

            // value column
            if (parameterRow.CompareParameterSet.ActualValue != null)
            {
                // actual value column
                row.Cells[this.unitColumn.Index].Value = parameterRow.CompareParameterSet.ActualValue.Parameter.Unit;
                // The unit is written before the value, and only when an actual value exists. With
                // no actual value, the unit cell is left as it was.
                row.Cells[this.valueColumn.Index].Value = parameterRow.CompareParameterSet.ActualValue.ValueText;

                // Shown and enabled takeover gives the editable color. Hidden takeover gives the
                // read-only color. Shown but disabled makes no change here and keeps the baseline
                // color from the loop above. The WritableParameter block below can still override
                // all three.
                if (parameterRow.CompareParameterSet.TakeoverShow && !parameterRow.CompareParameterSet.TakeoverDisable)
                {
                    row.Cells[this.valueColumn.Index].Style.BackColor = Lanrovel.Gui.Common.Colors.OfflineValue;
                }
                else if (!parameterRow.CompareParameterSet.TakeoverShow)
                {
                    row.Cells[this.valueColumn.Index].Style.BackColor = Lanrovel.Gui.Common.Colors.OfflineReadOnlyValue;
                }
            }
            else
            {
                // Only the value cell is cleared; the unit cell is not touched on this path.
                row.Cells[this.valueColumn.Index].Value = null;
            }

            // reference value column
            if (parameterRow.CompareParameterSet.ReferenceValue != null)
            {
                row.Cells[this.referenceValueColumn.Index].Value = parameterRow.CompareParameterSet.ReferenceValue.ValueText;
                row.Cells[this.unitRefColumn.Index].Value = parameterRow.CompareParameterSet.ReferenceValue.Parameter.Unit;
            }
            else
            {
                row.Cells[this.referenceValueColumn.Index].Value = null;
            }

            // Writable parameters recolor the value and reference cells by whether each value
            // exists. For example, a writable parameter with no actual value ends up with a
            // read-only value cell, even if the takeover branch above had colored it editable.
            if (parameterRow.CompareParameterSet.WritableParameter)
            {
                // value column
                if (parameterRow.CompareParameterSet.ActualValue == null)
                {
                    row.Cells[this.valueColumn.Index].Style.BackColor = Lanrovel.Gui.Common.Colors.OfflineReadOnlyValue;
                }
                else
                {
                    row.Cells[this.valueColumn.Index].Style.BackColor = Lanrovel.Gui.Common.Colors.OfflineValue;
                }

                // takeover column
                if (!parameterRow.CompareParameterSet.TakeoverShow)
                {
                    // When takeover is shown and enabled, the cell already has the editable color
                    // from the takeover branch, so only the hidden case needs recoloring here.
                    row.Cells[this.takeoverColumn.Index].Style.BackColor = Lanrovel.Gui.Common.Colors.OfflineReadOnlyValue;
                }

                // reference value column
                if (parameterRow.CompareParameterSet.ReferenceValue == null)
                {
                    row.Cells[this.referenceValueColumn.Index].Style.BackColor = Lanrovel.Gui.Common.Colors.OfflineReadOnlyValue;
                }
                else
                {
                    row.Cells[this.referenceValueColumn.Index].Style.BackColor = Lanrovel.Gui.Common.Colors.OfflineValue;
                }

            }
            else
            {
                // For non-writable parameters only the reference cell is forced read-only. The
                // value cell keeps whatever color the earlier value branch chose.
                row.Cells[this.referenceValueColumn.Index].Style.BackColor = Lanrovel.Gui.Common.Colors.OfflineReadOnlyValue;
            }
        }

        /// <summary>
        /// Reports -1 until CreateColumns has run, so callers can tell that no takeover column
        /// exists yet.
        /// </summary>
        public override int TakeoverColumnIndex()
        {
            if (this.takeoverColumn == null)
            {
                return -1;
            }

            return this.takeoverColumn.Index;
        }

        /// <summary>
        /// A null row gives a null cell. Any other row needs CreateColumns to have run, because
        /// valueColumn is dereferenced.
        /// </summary>
        protected override DataGridViewCell GetValueCell(DataGridViewRow row)
        {
            if (row == null)
            {
                return null;
            }

            return row.Cells[this.valueColumn.Index];
        }

        /// <summary>
        /// Same contract as GetValueCell, but for the info icon cell.
        /// </summary>
        protected override DataGridViewCell GetIconCell(DataGridViewRow row)
        {
            if (row == null)
            {
                return null;
            }

            return row.Cells[this.iconColumn.Index];
        }

        /// <summary>
        /// Subtracts the current widths of every other column, plus 3 for the border, from the grid
        /// width and gives the remainder to the reference unit column. The address width is
        /// subtracted only while that column is visible. With default widths and a 1000-pixel grid,
        /// 1000 - 683 = 317, then 317 - 80 = 237. The widths are read from the live columns, so a
        /// user's resizing changes the result.
        /// </summary>
        public override void SetColumnsWidth(DataGridView dataGridView)
        {
            var visibleColWidth = dataGridView.Width - this.iconColumn.Width
                                  - this.parColumn.Width
                                  - this.nameColumn.Width
                                  - this.valueColumn.Width
                                  - this.takeoverColumn.Width
                                  - this.referenceValueColumn.Width
                                  - this.unitColumn.Width
                                  - 3; // Don't forget border.

            // ColumnId sizes
            if (this.addressColumn.Visible)
            {
                visibleColWidth -= this.addressColumn.Width;
            }

            // Sets a floor of 50 pixels. For a 700-pixel grid, 700 - 683 - 80 = -63, which is
            // raised to 50, so the columns then extend past the grid.
            if (visibleColWidth < 50)
            {
                visibleColWidth = 50;
            }

            // Indexing the grid's Columns by unitRefColumn.Index reaches the same column object
            // stored in the field.
            dataGridView.Columns[this.unitRefColumn.Index].Width = visibleColWidth;
        }
    }
}
