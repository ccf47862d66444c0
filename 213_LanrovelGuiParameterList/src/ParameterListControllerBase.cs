using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterList.Properties;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// Common part of the parameter list controllers: keeps the last read or write result of each
    /// row, shows values and their state (offline, device, error, writing) in the value cell, and
    /// answers the list's questions about values, edit rights and search texts. The derived
    /// controllers make the columns and fill the rows.
    /// </summary>
    public abstract class ParameterListControllerBase : IParameterListController
    {
        private readonly Dictionary<DataGridViewRow, IParameterResult> results = new Dictionary<DataGridViewRow, IParameterResult>();

        public abstract void CreateColumns(DataGridView dataGridView);

        public abstract void UpdateColumns(DataGridView dataGridView);

        public abstract void InitializeRow(DataGridViewRow row, IParameter parameter);

        public abstract int EditColumnIndex { get; }

        protected abstract DataGridViewCell GetValueCell(DataGridViewRow row);

        protected abstract DataGridViewCell GetIconCell(DataGridViewRow row);

        public DataGridViewRow CurrentRow { get; set; }

        public event EventHandler<ParameterValueChangingEventArgs> ParameterValueChanging;

        /// <summary>
        /// Shows a read result in the row: the value (a failed read keeps the value shown before),
        /// the back colour of its source, and the error as tool tip.
        /// </summary>
        protected virtual void ShowValue(DataGridViewRow row, IParameterResult parameterResult)
        {
            DataGridViewCell valueCell = this.GetValueCell(row);
            if (valueCell == null || parameterResult == null)
            {
                return;
            }

            this.results[row] = parameterResult;
            if (parameterResult.HasError)
            {
                valueCell.Style.BackColor = Colors.ReadError;
                this.SetToolTip(row, string.Format(CultureSettingsFormat, "{0}: {1}", Resources.ToolTipError, parameterResult.Error));
                return;
            }

            valueCell.Value = parameterResult.ParameterValue;
            valueCell.Style.BackColor = GetBackColor(parameterResult.DataSource, valueCell.ReadOnly);
            this.SetToolTip(row, string.Empty);
        }

        private static IFormatProvider CultureSettingsFormat
        {
            get { return Lanrovel.Engineering.CultureSettings.RegionalSettings; }
        }

        private static Color GetBackColor(ParameterValueDataSource dataSource, bool readOnly)
        {
            bool fromDevice = dataSource == ParameterValueDataSource.Device || dataSource == ParameterValueDataSource.Online;
            if (readOnly)
            {
                return fromDevice ? Colors.DeviceReadOnlyValue : Colors.OfflineReadOnlyValue;
            }

            return fromDevice ? Colors.DeviceValue : Colors.OfflineValue;
        }

        private void SetToolTip(DataGridViewRow row, string text)
        {
            DataGridViewCell iconCell = this.GetIconCell(row);
            if (iconCell != null)
            {
                iconCell.ToolTipText = text;
            }

            DataGridViewCell valueCell = this.GetValueCell(row);
            if (valueCell != null)
            {
                valueCell.ToolTipText = text;
            }
        }

        /// <summary>Shows the last result of the row again, e.g. after the list's edit right changed.</summary>
        public virtual void RefreshRow(DataGridViewRow row)
        {
            IParameterResult parameterResult;
            if (this.results.TryGetValue(row, out parameterResult))
            {
                this.ShowValue(row, parameterResult);
            }
        }

        public virtual void NotifyParameterResult(DataGridViewRow row, IParameterResult parameterResult)
        {
            this.ShowValue(row, parameterResult);
        }

        /// <summary>The value being written is shown at once, marked as pending until its result comes.</summary>
        public virtual void NotifyStartWrite(DataGridViewCell cell, IParameterValue parameterValue)
        {
            if (cell == null)
            {
                return;
            }

            cell.Value = parameterValue;
            cell.Style.ForeColor = Colors.EditChanged;
            this.SetToolTip(cell.OwningRow, Resources.ToolTipWriting);
        }

        /// <summary>A failed write is marked in the cell; a good one is shown like a read result.</summary>
        public virtual void NotifyWriteResult(DataGridViewCell cell, IParameterResult parameterResult)
        {
            if (cell == null || parameterResult == null)
            {
                return;
            }

            cell.Style.ForeColor = Color.Empty;
            if (parameterResult.HasError)
            {
                this.results[cell.OwningRow] = parameterResult;
                cell.Style.BackColor = Colors.WriteError;
                this.SetToolTip(cell.OwningRow, string.Format(CultureSettingsFormat, "{0}: {1}", Resources.TootlTipWriteError, parameterResult.Error));
                return;
            }

            this.ShowValue(cell.OwningRow, parameterResult);
        }

        public virtual IParameterValue GetParameterValue(DataGridViewCell cell)
        {
            return cell == null ? null : this.GetParameterValue(cell.OwningRow);
        }

        public virtual IParameterValue GetParameterValue(DataGridViewRow row)
        {
            DataGridViewCell valueCell = this.GetValueCell(row);
            return valueCell == null ? null : valueCell.Value as IParameterValue;
        }

        /// <summary>The last result of the row if it is an error, otherwise null.</summary>
        public virtual IParameterResult GetParameterResult(DataGridViewRow row)
        {
            IParameterResult parameterResult;
            if (row != null && this.results.TryGetValue(row, out parameterResult) && parameterResult.HasError)
            {
                return parameterResult;
            }

            return null;
        }

        /// <summary>Only the value cell of a writable parameter is edited, and not in a read-only grid.</summary>
        public virtual bool IsEditAllowed(DataGridViewCell cell)
        {
            if (cell == null || cell.ColumnIndex != this.EditColumnIndex || cell.ReadOnly)
            {
                return false;
            }

            IParameter parameter = cell.OwningRow.Tag as IParameter;
            return parameter != null && parameter.Attributes.HasWriteAccess();
        }

        public virtual string GetInfoText(DataGridViewRow row)
        {
            IParameter parameter = row == null ? null : row.Tag as IParameter;
            if (parameter == null)
            {
                return string.Empty;
            }

            IParameterResult parameterResult = this.GetParameterResult(row);
            return parameterResult == null ? parameter.FullName : string.Format(CultureSettingsFormat, "{0}\n{1}", parameter.FullName, parameterResult.Error);
        }

        /// <summary>A parameter is found by its names; the derived controllers add its address.</summary>
        public virtual IEnumerable<string> GetSearchTexts(IParameter parameter)
        {
            List<string> searchTexts = new List<string>();
            if (parameter == null)
            {
                return searchTexts;
            }

            searchTexts.Add(parameter.DisplayName);
            if (parameter.FullName != parameter.DisplayName)
            {
                searchTexts.Add(parameter.FullName);
            }

            return searchTexts;
        }

        public virtual void AfterRowsCreated(DataGridView grid)
        {
        }
    }
}
