using System;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// Checks of values typed into the editors (written from its callers: the parameter value editor,
    /// the bit check box control and the parameter selection).
    /// </summary>
    internal static class Helper
    {
        /// <summary>
        /// Whether the IEC literal fits the CIP data type: TRUE/FALSE/0/1 for BOOL, a number for REAL and
        /// LREAL, an integer (sign for decimals, 2#, 8# or 16# base, "_" separators, an optional type
        /// prefix such as UINT#) inside the type's range for the integer and bit string types. Strings fit always.
        /// </summary>
        internal static bool CheckValues(CipDataType dataType, string stValue)
        {
            if (dataType.IsString())
                return true;
            if (string.IsNullOrWhiteSpace(stValue))
                return false;
            string st = stValue.Trim().Replace("_", "");
            int nHash = st.IndexOf('#');
            if (nHash > 0 && char.IsLetter(st[0]))
            {
                st = st.Substring(nHash + 1);
                nHash = st.IndexOf('#');
            }
            if (dataType == CipDataType.BOOL)
                return st.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || st.Equals("FALSE", StringComparison.OrdinalIgnoreCase) || st == "0" || st == "1";
            if (dataType == CipDataType.REAL || dataType == CipDataType.LREAL)
            {
                double d;
                return double.TryParse(st, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                    && (dataType == CipDataType.LREAL || Math.Abs(d) <= float.MaxValue);
            }
            int nBits = dataType.GetBitSize();
            if (nBits == 0)
                return false;
            bool bNegative = st.StartsWith("-");
            if (bNegative || st.StartsWith("+"))
                st = st.Substring(1);
            int nBase = 10;
            if (nHash > 0)
            {
                if (!int.TryParse(st.Substring(0, st.IndexOf('#')), out nBase) || (nBase != 2 && nBase != 8 && nBase != 16))
                    return false;
                st = st.Substring(st.IndexOf('#') + 1);
            }
            ulong ulMagnitude;
            try
            {
                if (st.Length == 0 || st.StartsWith("-") || st.StartsWith("+"))
                    return false;
                ulMagnitude = nBase == 10 ? ulong.Parse(st, NumberStyles.None, CultureInfo.InvariantCulture) : Convert.ToUInt64(st, nBase);
            }
            catch (Exception)
            {
                return false;
            }
            if (dataType.IsSignedNumeric())
            {
                ulong ulMax = (1UL << (nBits - 1)) - 1;
                return bNegative ? ulMagnitude <= ulMax + 1 : ulMagnitude <= ulMax;
            }
            if (bNegative)
                return ulMagnitude == 0;
            return nBits == 64 || ulMagnitude <= (1UL << nBits) - 1;
        }

        /// <summary>
        /// Whether an RPI in milliseconds is a multiple of the scanner's bus task cycle time (in
        /// microseconds), as the DeviceNet connection form checks it; true without a cycle time.
        /// </summary>
        public static bool CheckRPI(uint uiRpi, PELTELOR.ElreVia.DeviceObject.IDeviceObject2 scanner)
        {
            long lCycleTime = CIPHelper.GetBusTaskCycleTime(scanner);
            return lCycleTime <= 0 || (uiRpi * 1000L) % lCycleTime == 0;
        }
    }
}
