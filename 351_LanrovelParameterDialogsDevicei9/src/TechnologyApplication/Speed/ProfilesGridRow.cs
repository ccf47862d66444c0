/*
 * Holds one row of a profiles grid: a row number, four bit flags, and two parallel arrays of
 * parameters and their values, both sized when the row is built. Column lookups subtract
 * FirstParameterColumnIndex to find an array slot, and return null for columns outside that range.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed
{
    public class ProfilesGridRow
    {
        public int Number { get; set; }

        public bool Bit3 { get; set; }

        public bool Bit2 { get; set; }

        public bool Bit1 { get; set; }

        public bool Bit0 { get; set; }

        public int FirstParameterColumnIndex { get; set; }

        public IParameter[] Parameters { get; set; }

        public IParameterValue[] ParameterValues { get; set; }

        /// <summary>
        /// Both arrays get the same length, so a column that maps into one array also maps into the
        /// other. Slots stay null until filled.
        /// </summary>
        public ProfilesGridRow(int length)
        {
            Parameters = new IParameter[length];
            ParameterValues = new IParameterValue[length];
        }

        public IParameter GetParameterByColumnIndex(int columnIndex)
        {
            // With FirstParameterColumnIndex 5 and length 4, columns 5 to 8 map to slots 0 to 3,
            // while columns 4 and 9 return null instead of throwing.
            if ((columnIndex - FirstParameterColumnIndex) >= 0 && ((columnIndex - FirstParameterColumnIndex) < Parameters.Length))
            {
                return Parameters[columnIndex - FirstParameterColumnIndex];
            }
            return null;
        }

        public IParameterValue GetParameterValueByColumnIndex(int columnIndex)
        {
            if ((columnIndex - FirstParameterColumnIndex) >= 0 && ((columnIndex - FirstParameterColumnIndex) < ParameterValues.Length))
            {
                return ParameterValues[columnIndex - FirstParameterColumnIndex];
            }
            return null;
        }
    }
}
