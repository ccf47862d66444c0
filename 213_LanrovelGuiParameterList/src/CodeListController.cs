/*
 * Describes and fills the grid of code parameters, with columns for icon, code, subcode, name,
 * value and unit. CreateColumns must run before InitializeRow, EditColumnIndex or GetSearchTexts
 * is used, because they all look up the column properties' Index. InitializeRow reads each code
 * parameter's project value through ParameterManager and hands the result to the base class's
 * ShowValue. ShowValue stores that result per row and finds the value and icon cells through
 * GetValueCell and GetIconCell.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterList.Properties;
using Microsoft.Practices.Unity;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// Controls a list of code parameters: icon, code, subcode, name, value and unit.
    /// </summary>
    public class CodeListController : ParameterListControllerBase
    {
        /// <summary>
        /// Backing field of ParameterManager; it holds whatever the setter last received, whether
        /// from the container's property injection or from a caller.
        /// </summary>
        private ICodeParameterManager parameterManager;

        protected DataGridViewColumn IconColumn { get; set; }

        protected DataGridViewColumn CodeColumn { get; set; }

        protected DataGridViewColumn SubCodeColumn { get; set; }

        protected DataGridViewColumn NameColumn { get; set; }

        protected DataGridViewColumn ValueColumn { get; set; }

        protected DataGridViewColumn UnitColumn { get; set; }

        [Dependency]
        public ICodeParameterManager ParameterManager
        {
            get
            {
                // On the first get with no manager set, SystemManager.InjectServices is asked to
                // fill this instance; the getter then returns the field as it stands, which can
                // still be null.
                if (this.parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.parameterManager;
            }
            set { this.parameterManager = value; }
        }

        public override void CreateColumns(DataGridView dataGridView)
        {
            this.IconColumn = new DataGridViewImageColumn { Name = "", AutoSizeMode = DataGridViewAutoSizeColumnMode.None, ReadOnly = true, Width = 20 };
            dataGridView.Columns.Add(this.IconColumn);
            // A null value makes empty image cells show nothing instead of the image column's
            // default placeholder image.
            this.IconColumn.DefaultCellStyle.NullValue = null;
            this.CodeColumn = new DataGridViewTextBoxColumn { Name = Resources.Code, AutoSizeMode = DataGridViewAutoSizeColumnMode.None, ReadOnly = true, Width = 45 };
            dataGridView.Columns.Add(this.CodeColumn);
            this.SubCodeColumn = new DataGridViewTextBoxColumn { Name = Resources.SubCode, AutoSizeMode = DataGridViewAutoSizeColumnMode.None, ReadOnly = true, Width = 30 };
            dataGridView.Columns.Add(this.SubCodeColumn);
            this.NameColumn = new DataGridViewTextBoxColumn { Name = Resources.Name, AutoSizeMode = DataGridViewAutoSizeColumnMode.None, ReadOnly = true, Width = 200 };
            dataGridView.Columns.Add(this.NameColumn);
            // This is the only editable column and its index is EditColumnIndex; it can't be
            // sorted.
            this.ValueColumn = new ParameterValueColumn { Name = Resources.Value, AutoSizeMode = DataGridViewAutoSizeColumnMode.None, ReadOnly = false, SortMode = DataGridViewColumnSortMode.NotSortable, Width = 300 };
            dataGridView.Columns.Add(this.ValueColumn);
            this.UnitColumn = new DataGridViewTextBoxColumn { Name = Resources.Unit, AutoSizeMode = DataGridViewAutoSizeColumnMode.None, ReadOnly = true, Width = 50 };
            dataGridView.Columns.Add(this.UnitColumn);
        }

        /// <summary>
        /// Does nothing; the columns made in CreateColumns stay unchanged.
        /// </summary>
        public override void UpdateColumns(DataGridView dataGridView)
        {
        }

        /// <summary>Rows of other parameters keep only their name and edit right.</summary>
        public override void InitializeRow(DataGridViewRow row, IParameter parameter)
        {
            // Every cell starts with the offline read-only colour; for code parameters, ShowValue
            // later recolours the value cell by its data source.
            foreach (DataGridViewCell cell in row.Cells)
            {
                cell.Style.BackColor = Colors.OfflineReadOnlyValue;
            }

            row.Cells[this.NameColumn.Index].Value = parameter.DisplayName;
            // Must be set before ShowValue, because the base class picks the value cell's back
            // colour from its ReadOnly flag.
            row.Cells[this.ValueColumn.Index].ReadOnly = !parameter.Attributes.HasWriteAccess();
            ICodeParameter codeParameter = parameter as ICodeParameter;
            // A parameter that isn't an ICodeParameter keeps empty code, subcode, unit and value
            // cells, and no result is stored for its row.
            if (codeParameter == null)
            {
                return;
            }

            row.Cells[this.CodeColumn.Index].Value = codeParameter.Code;
            row.Cells[this.SubCodeColumn.Index].Value = codeParameter.SubCode;
            row.Cells[this.UnitColumn.Index].Value = parameter.Unit;
            // A read with an error leaves the value cell empty, colours it as a read error and
            // puts the error in the tool tip.
            this.ShowValue(row, this.ParameterManager.Read(parameter, ParameterValueDataSource.Project));
        }

        public override int EditColumnIndex
        {
            get { return this.ValueColumn.Index; }
        }

        protected override DataGridViewCell GetValueCell(DataGridViewRow row)
        {
            // A null column means CreateColumns hasn't run yet; the base class then skips showing
            // values and tool tips.
            if (row == null || this.ValueColumn == null)
            {
                return null;
            }

            return row.Cells[this.ValueColumn.Index];
        }

        protected override DataGridViewCell GetIconCell(DataGridViewRow row)
        {
            if (row == null || this.IconColumn == null)
            {
                return null;
            }

            return row.Cells[this.IconColumn.Index];
        }

        /// <summary>A code parameter is also found as "C12" and "C12:1".</summary>
        public override IEnumerable<string> GetSearchTexts(IParameter parameter)
        {
            // The base search texts (display name and, if different, full name) come first; for
            // Code 5 and SubCode 0, "C5" and "C5:0" are added after them, formatted with the
            // regional settings.
            List<string> searchTexts = new List<string>(base.GetSearchTexts(parameter));
            ICodeParameter codeParameter = parameter as ICodeParameter;
            if (codeParameter != null)
            {
                searchTexts.Add(string.Format(CultureSettings.RegionalSettings, "C{0}", codeParameter.Code));
                searchTexts.Add(string.Format(CultureSettings.RegionalSettings, "C{0}:{1}", codeParameter.Code, codeParameter.SubCode));
            }

            return searchTexts;
        }
    }
}
