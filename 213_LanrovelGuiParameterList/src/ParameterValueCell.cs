using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    ///     cell use for showing parameter value
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")] // no IDisposable because of no unmanaged resources

    public class ParameterValueCell : DataGridViewTextBoxCell
    {
        /// <summary>
        ///     If UseValueTextReplacement == true the value text is replaced by the value text replacement.
        /// </summary>
        public virtual bool UseValueTextReplacement
        {
            // Base cell always answers false, so replacement text is only looked up in a subclass
            // that overrides this.
            get { return false; }
        }

        /// <summary>
        ///     gets the type of the underlying data (value)
        /// </summary>
        public override Type ValueType
        {
            get { return typeof (object); }
            // The cell fixes its value type to object; assigning another type throws instead of
            // being ignored.
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        ///     gets the type of the formatted value
        /// </summary>
        public override Type FormattedValueType
        {
            // The grid formats to IParameterValue, so editing works with the value object rather
            // than a string.
            get { return typeof (IParameterValue); }
        }

        /// <summary>
        ///     gets the default value for the cell when adding a new cell
        /// </summary>
        public override object DefaultNewRowValue
        {
            // New rows start with no value, which GetFormattedValue then shows as "?".
            get { return null; }
        }

        /// <summary>
        ///     gets the formatted value of a cell
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter,
            DataGridViewDataErrorContexts context)
        {
            // A null value shows as "?" so unread or unset parameters are visible rather than
            // blank.
            if (value == null)
            {
                return "?";
            }
            var parameterValue = value as IParameterValue;
            // if no parameter value, ToString is called
            if (parameterValue == null)
            {
                // Non-parameter values, for example plain text put in by a controller, are shown
                // as they are.
                return value.ToString();
            }

            if (UseValueTextReplacement)
            {
                // The service is fetched on each format call, not cached in the cell, because
                // cells are created from the column template.
                IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
                // Falls through to ValueText when the manager has no replacement for this
                // parameter.
                if (parameterManager.ValueTextReplacementAvailable(parameterValue.Parameter))
                {
                    return parameterManager.GetValueTextReplacement(parameterValue);
                }
            }
            return parameterValue.ValueText;
        }

        /// <summary>
        /// get the type of the cell's editing control. <see cref="DataGridViewCell"/>
        /// </summary>
        public override Type EditType
        {
            get { return typeof(CellEditControl); }
        }

        /// <summary>
        ///     initializes the editing control
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
            DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // Only CellEditControl gets parameter-specific setup; any other editing control keeps
            // the base initialization.
            CellEditControl editControl = DataGridView.EditingControl as CellEditControl;
            if (editControl == null)
            {
                return;
            }
            // The row Tag must hold the IParameter; without it the editor is left uninitialized.
            IParameter parameter = OwningRow.Tag as IParameter;
            if (parameter != null)
            {
                editControl.Initialize(parameter, Value as IParameterValue, null);
            }
        }

        /// <summary>
        ///     parses a formattted value
        /// </summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            // No parsing here: the editing control already hands back the formatted value, an
            // IParameterValue, and it is stored unchanged.
            return formattedValue;
        }
    }
}
