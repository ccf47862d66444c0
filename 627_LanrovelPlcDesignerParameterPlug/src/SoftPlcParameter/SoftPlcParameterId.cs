/*
 * Parameter id for soft PLC parameters, whose text is built once in the constructor from the index
 * and subindex.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter
{
    internal class SoftPlcParameterId : ParameterId
    {
        private string idString;

        public SoftPlcParameterId(int index, int subIndex)
        {
            idString = CreateIdString(index, subIndex);
        }

        public override string IdString
        {
            get { return idString; }
        }

        /// <summary>
        /// Invariant culture keeps the text independent of locale. For example, index 4660 and
        /// subindex 5 give "0x1234:005".
        /// </summary>
        public static string CreateIdString(int index, int subIndex)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "0x{0:X4}:{1:D3}", index, subIndex);
        }
    }
}
