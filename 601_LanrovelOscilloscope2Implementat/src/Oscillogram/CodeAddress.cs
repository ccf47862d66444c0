/*
 * Identifies an address by a code and subcode pair, formats the pair as padded text, and compares
 * it with other addresses.
 */
using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    internal sealed class CodeAddress: ICodeAddress
    {
        internal CodeAddress(int code, int subCode)
        {
            Code = code;
            SubCode = subCode;
        }

        public uint Value
        {
            get { return 0; }
        }

        public string AsText()
        {
            // Pads to at least five and two digits, so a Code of 42 and a SubCode of 7 give
            // "00042:07".
            return string.Format(CultureInfo.InvariantCulture, "{0:D5}:{1:D2}", Code, SubCode);
        }

        public int Code { get; private set; }

        public int SubCode { get; private set; }

        public bool IsEqual(IAddress value)
        {
            var codeAddress = value as ICodeAddress;
            if (codeAddress == null)
            {
                return false;
            }

            // Requires the exact same runtime type, so another ICodeAddress implementation with
            // equal values does not count as equal.
            if (value.GetType() != GetType())
            {
                return false;
            }

            return codeAddress.Code == Code && codeAddress.SubCode == SubCode;
        }
    }
}
