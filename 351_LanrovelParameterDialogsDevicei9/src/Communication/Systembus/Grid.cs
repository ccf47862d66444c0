/*
 * Shows and edits parameter values in a DataGridView. Each row keeps a GridRow in its Tag, and the
 * GridRow maps the value columns to a parameter and its current value. ParameterValueCell shows
 * the stored value's text. When editing starts, it gives the row's parameter and value for its
 * column to a CellEditControl. ParameterValueColumn makes every cell in the column a
 * ParameterValueCell. ReadParameterResultNotification takes a finished read result, moves it onto
 * the thread of SystemManager.Main, and passes it to the grid for its cell.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Communication.Systembus
{
    using System;
    using System.ComponentModel;
    using Gui.Common;
    using Gui.EditControls;
    using Gui.ParameterList;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Gui.ParameterList;

    /// <summary>
    /// Data for one grid row, kept in the row's Tag. Each of the four value kinds has a
    /// factory-setting flag, a parameter definition and a parameter value.
    /// </summary>
    public class GridRow
    {
        public int Number { get; set; }

        public int NodeId { get; set; }

        public bool FactorySettingTorque { get; set; }

        public IParameter ParameterTorque { get; set; }

        public bool FactorySettingTimestamp { get; set; }

        public IParameter ParameterTimestamp { get; set; }

        public bool FactorySettingTaSpecific1 { get; set; }

        public IParameter ParameterTaSpecific1 { get; set; }

        public bool FactorySettingTaSpecific2 { get; set; }

        public IParameter ParameterTaSpecific2 { get; set; }

        public IParameterValue ParameterValueTorque { get; set; }

        public IParameterValue ParameterValueTimestamp { get; set; }

        public IParameterValue ParameterValueTaSpecific1 { get; set; }

        public IParameterValue ParameterValueTaSpecific2 { get; set; }

        /// <summary>
        /// Only column indexes 2, 4, 6 and 8 map to a parameter. Any other index, such as 0 or 3,
        /// falls through the switch and returns null.
        /// </summary>
        public IParameter GetParameterByColumnIndex(int columnIndex)
        {
            IParameter parameter = null;
            switch (columnIndex)
            {
                case 2:
                    parameter = ParameterTorque;
                    break;

                case 4:
                    parameter = ParameterTimestamp;
                    break;

                case 6:
                    parameter = ParameterTaSpecific1;
                    break;

                case 8:
                    parameter = ParameterTaSpecific2;
                    break;
            }

            return parameter;
        }

        /// <summary>
        /// Uses the same index mapping as GetParameterByColumnIndex, and the two must stay in step.
        /// InitializeEditingControl asks both methods about one column and sets up the editor only
        /// when both return non-null.
        /// </summary>
        public IParameterValue GetParameterValueByColumnIndex(int columnIndex)
        {
            IParameterValue parameter = null;
            switch (columnIndex)
            {
                case 2:
                    parameter = ParameterValueTorque;
                    break;

                case 4:
                    parameter = ParameterValueTimestamp;
                    break;

                case 6:
                    parameter = ParameterValueTaSpecific1;
                    break;

                case 8:
                    parameter = ParameterValueTaSpecific2;
                    break;
            }

            return parameter;
        }
    }

    public class ParameterValueCell : System.Windows.Forms.DataGridViewTextBoxCell
    {
        IParameterManager parameterManager;

        /// <summary>
        /// Fetches the manager from SystemManager on first access and reuses the cached instance
        /// after that.
        /// </summary>
        public IParameterManager ParameterManager { get { if (parameterManager == null) parameterManager = SystemManager.GetService<IParameterManager>(); return parameterManager; } }

        /// <summary>
        /// Reports object, so the grid takes whatever is stored in the cell without type
        /// conversion. Setting this property throws.
        /// </summary>
        public override System.Type ValueType
        {
            get
            {
                return typeof(object);
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        public override System.Type FormattedValueType
        {
            get
            {
                return typeof(IParameterValue);
            }
        }

        public override object DefaultNewRowValue { get { return null; } }

        /// <summary>
        /// A null value resets the background to the control default and shows empty text. A row
        /// with no Tag, or a value that is not an IParameterValue, also shows empty text. Otherwise
        /// the cell shows the value's ValueText.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref System.Windows.Forms.DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, System.Windows.Forms.DataGridViewDataErrorContexts context)
        {
            if (value == null)
            {
                cellStyle.BackColor = System.Windows.Forms.Control.DefaultBackColor;
                return "";
            }
            if (OwningRow.Tag == null) return string.Empty;
            var parameterValue = value as IParameterValue;
            if (parameterValue == null) return string.Empty;
            return parameterValue.ValueText;
        }

        public override System.Type EditType
        {
            get
            {
                return typeof(CellEditControl);
            }
        }

        /// <summary>
        /// The base call runs first so the grid's EditingControl exists before it is read. The
        /// editor is set up from the GridRow only if three things hold: the editor is a
        /// CellEditControl, the row has a GridRow, and this column maps to both a parameter and a
        /// value. In any other case the editor stays as the base call left it.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            var editControl = this.DataGridView.EditingControl as CellEditControl;
            if (editControl == null) return;
            GridRow gridRow = this.OwningRow.Tag as GridRow;
            if (gridRow != null)
            {
                IParameter parameter = gridRow.GetParameterByColumnIndex(this.ColumnIndex);
                IParameterValue parameterValue = gridRow.GetParameterValueByColumnIndex(this.ColumnIndex);
                if (parameter != null && parameterValue != null)
                {
                    editControl.Initialize(parameter, parameterValue, (EditControlOptions)null);
                }
            }
        }

        /// <summary>
        /// Returns the edited object unchanged, so whatever the editor produced becomes the cell
        /// value.
        /// </summary>
        public override object ParseFormattedValue(object formattedValue, System.Windows.Forms.DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
        {
            return formattedValue;
        }
    }

    public class ParameterValueColumn : System.Windows.Forms.DataGridViewTextBoxColumn
    {
        /// <summary>
        /// Each read builds a new ParameterValueCell, so every cell the grid creates for this
        /// column is of that type. Setting the template throws.
        /// </summary>
        public override System.Windows.Forms.DataGridViewCell CellTemplate
        {
            get
            {
                return new ParameterValueCell();
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }
    }

    /// <summary>
    /// Ties one read request to the grid cell that its result must update.
    /// </summary>
    internal class ReadParameterResultNotification : IParameterResultNotification
    {
        private delegate void NotifyFinishedDelegate(IParameterResult result);

        private readonly IGrid Grid;

        private readonly System.Windows.Forms.DataGridViewCell cell;

        public ReadParameterResultNotification(IGrid grid, System.Windows.Forms.DataGridViewCell cell)
        {
            this.Grid = grid;
            this.cell = cell;
        }

        /// <summary>
        /// When called off the UI thread, it calls itself again through SystemManager.Main.Invoke
        /// and returns, so the grid is touched only on that thread. Invoke waits until the
        /// UI-thread call has finished. A result whose source is Online goes whole to
        /// NotifyOnlineResult. Any other source passes only ParameterValue to NotifyOfflineValue.
        /// </summary>
        public void NotifyFinished(IParameterResult result)
        {
            if (SystemManager.Main.InvokeRequired)
            {
                var method = new NotifyFinishedDelegate(this.NotifyFinished);
                object[] args = new object[] { result };
                SystemManager.Main.Invoke(method, args);
                return;
            }

            if (result.DataSource == ParameterValueDataSource.Online)
            {
                this.Grid.NotifyOnlineResult(cell, result);
            }
            else
            {
                this.Grid.NotifyOfflineValue(cell, result.ParameterValue);
            }
        }
    }
}
