using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterList.Properties;
using Microsoft.Practices.Unity;
using Lanrovel.Gui.Common;

namespace Lanrovel.Gui.ParameterList
{
    // ReSharper disable ClassWithVirtualMembersNeverInherited.Global
    /// <summary>
    ///     class for controlling a "normal" parameter list
    /// </summary>
    public class ParListController : ParameterListControllerBase
    {
        #region fields

        /// <summary>
        /// Backing field filled by Unity through the [Dependency] setter, or lazily on first get.
        /// </summary>
        private IIndexParameterManager parameterManager;
        #endregion

        #region Constructor

        /// <summary>
        ///     default constructor
        /// </summary>
        public ParListController()
        {
            // The default constructor gives the normal list with the address column visible and no
            // sorting by code.
            IsKeypadView = false;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ParListController" /> class.
        /// </summary>
        /// <param name="isKeypadView">Should the keypadview be shown?</param>
        public ParListController(bool isKeypadView)
        {
            IsKeypadView = isKeypadView;
        }

        #endregion

        #region properties

        /// <summary>
        ///     gets if keypadview is enabled
        /// </summary>
        protected bool IsKeypadView { get; }

        /// <summary>
        ///     gets or sets the parameter manager
        /// </summary>
        [Dependency]
        public IIndexParameterManager ParameterManager
        {
            get
            {
                // Injects on first use when the controller was created without the container, so
                // callers never see a null manager after injection succeeds.
                if (parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return parameterManager;
            }
            set { parameterManager = value; }
        }

        /// <summary>
        ///     gets or sets the column for the device icon
        /// </summary>
        protected DataGridViewColumn IconColumn { get; set; }

        /// <summary>
        ///     gets or sets the address column
        /// </summary>
        protected DataGridViewColumn AddressColumn { get; set; }

        /// <summary>
        ///     gets or sets the parameter column
        /// </summary>
        protected DataGridViewColumn ParColumn { get; set; }

        /// <summary>
        ///     gets or sets the name column
        /// </summary>
        protected DataGridViewColumn NameColumn { get; set; }

        /// <summary>
        ///     gets or sets the value column
        /// </summary>
        protected DataGridViewColumn ValueColumn { get; set; }

        /// <summary>
        ///     gets or sets the unit column
        /// </summary>
        protected DataGridViewColumn UnitColumn { get; set; }

        #endregion

        #region IParameterListController impl

        /// <summary>
        ///     creates columns
        /// </summary>
        public override void CreateColumns(DataGridView dataGridView)
        {
            IconColumn = new DataGridViewImageColumn
            {
                Name = "",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 20
            };
            // NullValue is set after Add, so an icon cell without an image draws nothing instead
            // of the default missing-image picture.
            dataGridView.Columns.Add(IconColumn);

            IconColumn.DefaultCellStyle.NullValue = null;

            AddressColumn = new DataGridViewTextBoxColumn
            {
                Name = Resources.Address,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 80,
                Visible = !IsKeypadView
            };
            // The keypad view hides the address but still creates the column, so
            // AddressColumn.Index stays valid in InitializeRow.
            dataGridView.Columns.Add(AddressColumn);

            ParColumn = new DataGridViewTextBoxColumn
            {
                Name = Resources.DisplayCode,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 100
            };
            dataGridView.Columns.Add(ParColumn);

            NameColumn = new DataGridViewTextBoxColumn
            {
                Name = Resources.Name,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 200
            };
            dataGridView.Columns.Add(NameColumn);

            // Only editable column; not sortable, because sorting by the value object has no
            // meaning.
            ValueColumn = new ParameterValueColumn
            {
                Name = Resources.Value,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = false,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = 300
            };
            dataGridView.Columns.Add(ValueColumn);

            UnitColumn = new DataGridViewTextBoxColumn
            {
                Name = Resources.Unit,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 50
            };
            dataGridView.Columns.Add(UnitColumn);
        }

        /// <summary>
        ///     updates columns
        /// </summary>
        public override void UpdateColumns(DataGridView dataGridView)
        {
            // does nothing for this controller
        }

        /// <summary>
        ///     initializes a row
        /// </summary>
        public override void InitializeRow(DataGridViewRow row, IParameter parameter)
        {
            foreach (DataGridViewCell cell in row.Cells)
            {
                // Every cell starts in the offline read-only colour; the later ShowValue may
                // change the value cell.
                cell.Style.BackColor = Colors.OfflineReadOnlyValue;
            }
            row.Cells[NameColumn.Index].Value = parameter.DisplayName;
            // Write access is decided per row, so the same column can be editable in one row and
            // read-only in another.
            row.Cells[ValueColumn.Index].ReadOnly = !parameter.Attributes.HasWriteAccess();
            IIndexParameter indexParameter = parameter as IIndexParameter;
            // Non-index parameters keep only name and edit state; address, code, unit and value
            // stay empty.
            if (indexParameter == null)
            {
                return;
            }

            row.Cells[AddressColumn.Index].Value = indexParameter.Id.IdString;
            row.Cells[ParColumn.Index].Value = indexParameter.DisplayCode;
            row.Cells[UnitColumn.Index].Value = parameter.Unit;
            // Reads from the View data source while the row is built, so rows show a value before
            // any device read finishes.
            ShowValue(row, ParameterManager.Read(parameter, ParameterValueDataSource.View));
        }

        #endregion

        /// <summary>
        ///     gets the column index that should be used for editing
        /// </summary>
        public override int EditColumnIndex
        {
            get { return ValueColumn.Index; }
        }

        /// <summary>
        ///     get the value cell
        /// </summary>
        protected override DataGridViewCell GetValueCell(DataGridViewRow row)
        {
            // Returns null before CreateColumns has run, when ValueColumn is not yet set.
            if (row == null || ValueColumn == null)
            {
                return null;
            }
            return row?.Cells[ValueColumn.Index];
        }

        /// <summary>
        ///     get the cell for the icon
        /// </summary>
        protected override DataGridViewCell GetIconCell(DataGridViewRow row)
        {
            if (row == null || IconColumn == null)
            {
                return null;
            }
            return row?.Cells[IconColumn.Index];
        }

        /// <summary>
        ///     gets all search texts for parameter
        /// </summary>
        public override IEnumerable<string> GetSearchTexts(IParameter parameter)
        {
            List<string> result = new List<string>();
            if (parameter == null)
            {
                return result;
            }
            result.AddRange(base.GetSearchTexts(parameter));
            // search text add index and subindex
            var indexParameter = parameter as IIndexParameter;
            if (indexParameter == null)
            {
                return result;
            }
            // Adds a search key such as index 0x1A00 with subindex 2 giving "0x1A00:2": index in
            // hex, subindex in decimal.
            result.Add(string.Format(CultureSettings.RegionalSettings, "0x{0:X}:{1}", indexParameter.Index,
                indexParameter.SubIndex));

            if (!string.IsNullOrEmpty(indexParameter.DisplayCode))
            {
                result.Add(indexParameter.DisplayCode);
            }
            return result;
        }

        /// <summary>
        /// Is called after all rows are created. Used to perform some other actions afterwards.
        /// </summary>
        /// <param name="grid">DataGridView with the parameters</param>
        public override void AfterRowsCreated(DataGridView grid)
        {
            base.AfterRowsCreated(grid);
            // The keypad view is ordered by display code only after all rows exist, so sorting
            // runs once.
            if (IsKeypadView)
            {
                //Sort List for Keypad View
                grid.Sort(ParColumn, ListSortDirection.Ascending);
            }
        }
    }
    // ReSharper restore ClassWithVirtualMembersNeverInherited.Global
}
