using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    /// <summary>
    /// Shows the unit of an analog channel from the code of its function parameter:
    /// 16, 18, 32, 34 lead to V; 48, 49, 64, 65 to mA; 80 - 83, 88 - 91, 96 - 99 (Pt 100/1000) and
    /// 176 - 185, 192 - 201 (motor temperature) to degrees C; 112 - 115, 120 - 122, 128 - 130
    /// (Pt 100/1000), 144 - 146 (Ni 100) and 160 - 162 (Ni 1000) to Ohm. Other codes show no unit.
    /// </summary>
    internal class AnalogChannelUnitGridValueProvider : BaseGridValueProvider
    {
        public AnalogChannelUnitGridValueProvider(DataGridViewCell cell, IParameterValue functionValue)
            : base(cell, functionValue)
        {
        }

        protected override string GetValueString(IParameterValue paramValue)
        {
            // A missing parameter or value shows the text "null", not an empty cell.
            if (paramValue == null || paramValue.Value == null)
            {
                return "null";
            }

            // The code is compared in its string form, so a value such as "16.0" shows no unit.
            int code;
            if (!int.TryParse(paramValue.Value.ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out code))
            {
                return string.Empty;
            }

            if (code == 16 || code == 18 || code == 32 || code == 34)
            {
                return "V";
            }
            if (code == 48 || code == 49 || code == 64 || code == 65)
            {
                return "mA";
            }
            if ((code >= 80 && code <= 83) || (code >= 88 && code <= 91) || (code >= 96 && code <= 99) ||
                (code >= 176 && code <= 185) || (code >= 192 && code <= 201))
            {
                return "°C";
            }
            if ((code >= 112 && code <= 115) || (code >= 120 && code <= 122) || (code >= 128 && code <= 130) ||
                (code >= 144 && code <= 146) || (code >= 160 && code <= 162))
            {
                return "Ohm";
            }
            return string.Empty;
        }
    }
}
