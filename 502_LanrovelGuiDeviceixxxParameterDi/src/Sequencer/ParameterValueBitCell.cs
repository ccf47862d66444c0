/*
 * Draws checkbox grid cells that are ticked when one chosen bit of a parameter value's integer is
 * set.
 */
using System;
using System.ComponentModel;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer
{
    public class ParameterValueBitCell : System.Windows.Forms.DataGridViewCheckBoxCell
    {
        public int BitIndex { get; set; }

        public override Type FormattedValueType
        {
            get { return typeof (Boolean); }
        }

        public override Object DefaultNewRowValue
        {
            // New rows start with no value, so they render as unchecked.
            get { return null; }
        }

        protected override Object GetFormattedValue(Object value, Int32 rowIndex, ref System.Windows.Forms.DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, System.Windows.Forms.DataGridViewDataErrorContexts context)
        {
            // A null value, or one that is not an IParameterValue, shows as unchecked.
            if (value == null)
                return false;

            IParameterValue parameterValue = value as IParameterValue;

            if (parameterValue == null)
                return false;

            // Masks the single bit at BitIndex; for example, a value of 5 with BitIndex 2 gives 5
            // & 4 = 4, so the box is checked, while BitIndex 1 gives 5 & 2 = 0, so it is not.
            return (Convert.ToInt32(parameterValue.Value) & (1 << BitIndex)) != 0;
        }
    }
}
