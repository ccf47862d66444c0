/*
 * Displays and edits parameter values inside a DataGridView text cell. Formatting turns the cell
 * value into text: null shows "?", a row without a Tag shows empty text, and otherwise the
 * IParameterValue's ValueText is shown. Editing uses CellEditControl, which is filled from the
 * GridRow kept in the row's Tag. The parsed value is the edited object itself, and the parameter
 * manager is fetched once from SystemManager and then kept.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.EditControls;
using Lanrovel.Gui.ParameterList;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.FrictionCurve
{
    /// <summary>
    /// Zelle, die einen Parameter enthält.
    /// </summary>
    public class ParameterValueCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Stays null until ParameterManager is first read; if the service lookup yields null, the
        /// next read looks it up again.
        /// </summary>
        IParameterManager parameterManager;
        public IParameterManager ParameterManager
        {
            get
            {
                if (parameterManager != null)
                    return parameterManager;
                parameterManager = SystemManager.GetService<IParameterManager>();
                return parameterManager;
            }
        }

        public override Type ValueType
        {
            get { return typeof(object); }
            set { throw new NotImplementedException(); }
        }

        public override Type FormattedValueType
        {
            get { return typeof(IParameterValue); }
        }

        public override object DefaultNewRowValue
        {
            get { return null; }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            if (value == null)
            {
                // Noch nicht ausgelesen

                return "?";
            }

            // The null check runs first, so a new row whose value is still null shows "?" rather
            // than empty text.
            if (OwningRow.Tag == null)
            {
                // Neue Zeile

                return string.Empty;
            }
            // Any value that is not an IParameterValue is shown as empty text.
            var parameter = value as IParameterValue;
            if (parameter == null)
                return string.Empty;

            return parameter.ValueText;
        }

        public override Type EditType
        {
            get { return typeof(CellEditControl); }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // If the grid's editing control is another type, the cell keeps only the base
            // initialization.
            var control = DataGridView.EditingControl as CellEditControl;

            if (control == null)
                return;

            // Only rows whose Tag is a GridRow give the control their parameter and current value;
            // the options are passed as null.
            var row = OwningRow.Tag as GridRow;
            if (row != null)
            {
                control.Initialize(row.Parameter, row.ParameterValue, (EditControlOptions)null);
            }
        }

        /// <summary>
        /// The formatted value is returned unchanged, so the object produced by the edit control
        /// becomes the cell value directly.
        /// </summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            return formattedValue;
        }
    }
}
