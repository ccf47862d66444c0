using System;
using System.Collections;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Windows.Forms;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System.Collections.Generic;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterList.Properties;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// This controller displays a table with six columns: icon, index, sub-index, name, value and unit.
    /// </summary>
    public class IndexListController : ParameterListControllerBase
    {
        #region Private data
        DataGridView grid;
        IIndexParameterManager parameterManager;
        #endregion Private data

        #region Properties

        #region Protected properties

        /// <summary>
        /// Gets or sets the icon column.
        /// </summary>
        /// <value>
        /// The icon column.
        /// </value>
        protected DataGridViewColumn IconColumn { get; set; }

        /// <summary>
        /// Gets or sets the index column.
        /// </summary>
        /// <value>
        /// The index column.
        /// </value>
        protected DataGridViewColumn IndexColumn { get; set; }

        /// <summary>
        /// Gets or sets the subindex column.
        /// </summary>
        /// <value>
        /// The subindex column.
        /// </value>
        protected DataGridViewColumn SubIndexColumn { get; set; }

        /// <summary>
        /// Gets or sets the name column.
        /// </summary>
        /// <value>
        /// The name column.
        /// </value>
        protected DataGridViewColumn NameColumn { get; set; }

        /// <summary>
        /// Gets or sets the value column.
        /// </summary>
        /// <value>
        /// The value column.
        /// </value>
        protected DataGridViewColumn ValueColumn { get; set; }

        /// <summary>
        /// Gets or sets the unit column.
        /// </summary>
        /// <value>
        /// The unit column.
        /// </value>
        protected DataGridViewColumn UnitColumn { get; set; }

		#endregion Protected properties

		/// <summary>
		/// Index parameter manager.
		/// </summary>
		/// <value>
		/// The parameter manager.
		/// </value>
		[Dependency]
        public IIndexParameterManager ParameterManager
        {
            get
            {
                // When the container has not yet set the manager, the lookup triggers injection,
                // which is expected to fill the field through the setter marked with Dependency.
                if (parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.parameterManager;
            }
            set
            {
                this.parameterManager = value;
            }
        }
        #endregion Properties

        #region Overrides

        public override void CreateColumns(DataGridView dataGridView)
        {
            grid = dataGridView;

            // The icon column has an empty name and a fixed width of 20, so it shows only the
            // image.
            IconColumn = new DataGridViewImageColumn()
            {
                Name = "",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 20
            };

            dataGridView.Columns.Add(IconColumn);

            //Workaround of new net framework 4.0 bug, which converts e.g. image not found (null) to glyph "0"
            IconColumn.DefaultCellStyle.NullValue = null;

            IndexColumn = new DataGridViewTextBoxColumn()
            {
                Name = Resources.Index,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 45
            };

            dataGridView.Columns.Add(IndexColumn);

            SubIndexColumn = new DataGridViewTextBoxColumn()
            {
                Name = Resources.SubIndex,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 30,
            };

            dataGridView.Columns.Add(SubIndexColumn);

            NameColumn = new DataGridViewTextBoxColumn()
            {
                Name = Resources.Name,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 200
            };

            dataGridView.Columns.Add(NameColumn);

            ValueColumn = new ParameterValueColumn()
            {
                Name = Resources.Value,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = false,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = 300,
            };

            dataGridView.Columns.Add(ValueColumn);

            UnitColumn = new DataGridViewTextBoxColumn()
            {
                Name = Resources.Unit,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 50
            };

            dataGridView.Columns.Add(UnitColumn);

            // The handler is attached here only. Calling CreateColumns again would subscribe it a
            // second time.
            dataGridView.SortCompare += dataGridView_SortCompare;
        }

        public override void UpdateColumns(DataGridView dataGridView)
        {
            grid = dataGridView;
            // The index and sub-index headers are renamed to labels that cover both index and code
            // parameters. This relies on CreateColumns having run, otherwise the column properties
            // are null.
            dataGridView.Columns[IndexColumn.Index].HeaderCell.Value = Resources.IndexCode;
            dataGridView.Columns[SubIndexColumn.Index].HeaderCell.Value = Resources.SubIndexSubcode;
        }

        public override void InitializeRow(DataGridViewRow row, IParameter parameter)
        {
            // Every cell starts with the offline read-only color, whether or not the value is
            // writable.
            foreach (DataGridViewCell c in row.Cells)
            {
                c.Style.BackColor = Colors.OfflineReadOnlyValue;
            }

            row.Cells[NameColumn.Index].Value = parameter.DisplayName;

            // Only the value cell can become editable, and only when the parameter grants write
            // access. All other columns are read-only by column setting.
            row.Cells[ValueColumn.Index].ReadOnly = !parameter.Attributes.HasWriteAccess();

            if (parameter.Id is IndexId)
            {
                var ip = parameter as IIndexParameter;
                if (ip == null)
                    return;
                // The index is shown as a fixed-width four-digit hex string, for example 0x1A00,
                // so string comparison of two index values matches numeric order.
                row.Cells[IndexColumn.Index].Value = String.Format(CultureSettings.RegionalSettings, "0x{0:X4}", ip.Index);
                row.Cells[SubIndexColumn.Index].Value = ip.SubIndex;

                row.Cells[UnitColumn.Index].Value = parameter.Unit;

                // The value shown comes from the project data source, not from the device.
                ShowValue(row, ParameterManager.Read(parameter, ParameterValueDataSource.Project));
            }
            else if (parameter.Id is CodeId)
            {
                var cp = parameter as ICodeParameter;
                if (cp == null)
                    return;
                row.Cells[IndexColumn.Index].Value = cp.Code;
                row.Cells[SubIndexColumn.Index].Value = cp.SubCode;

                row.Cells[UnitColumn.Index].Value = parameter.Unit;

                ShowValue(row, ParameterManager.Read(parameter, ParameterValueDataSource.Project));
            }
        }

        public override int EditColumnIndex
        {
            get { return ValueColumn.Index; }
        }

        public bool UnitColumnInvisible
        {
            get
            {
                // Needs grid to be set by CreateColumns or UpdateColumns first, otherwise this
                // throws.
                return !grid.Columns[UnitColumn.Index].Visible;
            }

            set
            {
                //invert to avoid confusion with "visible" and "invisible"
                grid.Columns[UnitColumn.Index].Visible = !value;
            }
        }

        protected override DataGridViewCell GetValueCell(DataGridViewRow row)
        {
            // Returns null before the columns exist, so callers must handle a missing cell.
            if (row == null || ValueColumn == null)
            {
                return null;
            }

            return row?.Cells[this.ValueColumn.Index];
        }

        protected override DataGridViewCell GetIconCell(DataGridViewRow row)
        {
            if (row == null || IconColumn == null)
            {
                return null;
            }

            return row?.Cells[this.IconColumn.Index];
        }

        /// <summary>
        /// Returns strings which may be used to search for a given parameter.
        /// </summary>
        /// <see cref="ParameterListControllerBase.GetSearchTexts"/>
        /// <param name="parameter">The parameter.</param>
        /// <returns>A list of strings.</returns>
        public override IEnumerable<string> GetSearchTexts(IParameter parameter)
        {
            var searchStrings = new List<string>();

            if (parameter == null)
                return searchStrings;

            searchStrings.AddRange(base.GetSearchTexts(parameter));

            var indexId = parameter.Id as IndexId;
            if (indexId == null)
                return searchStrings;

            // Adds an "index:subindex" search key in unpadded hex, for example index 0x1A00 with
            // sub-index 3 gives "0x1A00:3". Only parameters with an IndexId get this key, so code
            // parameters are found only by the base search texts.
            searchStrings.Add(String.Format(CultureSettings.RegionalSettings, "0x{0:X}:{1}", indexId.Index, indexId.SubIndex));
            return searchStrings;
        }

		/// <summary>
		/// This sort comparer ist used to correctly sort the index and sub index column. The two columns represent the index of a parameter, divided into index (16 bit) and subindex (8 bit).
		/// The sorting function therefore makes sure, that 0x100:0 is sorted before 0x1000 instead of after.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.DataGridViewSortCompareEventArgs"/> instance containing the event data.</param>
		private void dataGridView_SortCompare(object sender, System.Windows.Forms.DataGridViewSortCompareEventArgs e)
        {
            // Index cells can hold a formatted hex string for index parameters or a raw code for
            // code parameters. When both cells have the same type they are compared as they are,
            // and when the types differ both are compared as strings.
            if (e.Column == IndexColumn)
            {
                //we need to correctly sort the two index columns as a pair
                if(e.CellValue1?.GetType().Name != e.CellValue2?.GetType().Name)
                {
                    //Def 3972 one has to be string cause of invalid values: don't change sorting, compare string representations
                    e.SortResult = Comparer.Default.Compare(Convert.ToString(e.CellValue1), Convert.ToString(e.CellValue2));
                }
                else
                {
                    //both values have the same type: compare them directly
                    e.SortResult = Comparer.Default.Compare(e.CellValue1,e.CellValue2);
                }
                //if both cells have the same value, sort by the subindex value of the row
                if (e.SortResult == 0)
                {
                    // Fallback when the index values are equal: the sub-index breaks the tie, so
                    // 0x1000:1 sorts before 0x1000:2 whatever their order in the grid.
                    var r1 = grid.Rows[e.RowIndex1];
                    var r2 = grid.Rows[e.RowIndex2];
                    e.SortResult = Comparer.Default.Compare(r1.Cells[SubIndexColumn.Index].Value, r2.Cells[SubIndexColumn.Index].Value);
                }
                // Setting Handled makes the grid use SortResult instead of its own comparison for
                // this column.
                e.Handled = true;
            }
            else if (e.Column == SubIndexColumn)
            {
                e.SortResult = Comparer.Default.Compare(GetIndexSortString(e.RowIndex1),GetIndexSortString(e.RowIndex2));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Gets the index sort string. This is used to sort the index and subindex colums
        /// appropriately.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <returns>subindex value padded to 3 digits + ":" + index</returns>
        private string GetIndexSortString(int rowIndex)
        {
            // Sorting on the sub-index column orders rows by sub-index first and index second, so
            // rows with equal sub-index stay grouped by index. The sub-index is padded to three
            // digits because it is compared as a string, so 5 becomes "005" and sorts before 10
            // ("010") and 255.
            var row = grid.Rows[rowIndex];

            // A null index or sub-index cell value is treated as an empty string here.
            // InitializeRow leaves them empty when the id type matches neither
            // branch.
            string indexString = Convert.ToString(row.Cells[IndexColumn.Index].Value);
            string subindexString = Convert.ToString(row.Cells[SubIndexColumn.Index].Value).PadLeft(3, '0');

            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}", subindexString, indexString);
        }

        #endregion Overrides
    }
}
