/*
 * Shows a cell value that is a bit range cut out of a parameter's numeric value. GetValueString
 * converts the value, or the parameter default when the value is null, to a 32-bit unsigned
 * integer, copies bits startBitInValue through endBitInValue into the low end of a 32-bit array,
 * and prints the rebuilt number as invariant-culture decimal.
 */
using System;
using System.Collections;
using System.Globalization;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages;
using System.Windows.Forms;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    internal class ExtractedBitsValueProvider : BaseGridValueProvider
    {
        private readonly int endBitInValue;
        private readonly int startBitInValue;

        public ExtractedBitsValueProvider(DataGridViewCell cell, IParameterValue parameter, int startBitInValue, int endBitInValue)
            : base(cell, parameter)
        {
            this.startBitInValue = startBitInValue;
            this.endBitInValue = endBitInValue;
        }

        protected override string GetValueString(IParameterValue parameterValue)
        {
            // An invalid value marks the provider as erroneous with empty text and shows the
            // not-defined resource instead of a number.
            if (!parameterValue.IsValid)
            {
                SetError(string.Empty);
                return Resources.NotDefined;
            }

            return GetExtractedBitsValue(Convert.ToUInt32(parameterValue.Value ?? parameterValue.Parameter.DefaultValue.Value)).
                                      ToString(CultureInfo.InvariantCulture);
        }

        private uint GetExtractedBitsValue(uint value)
        {
            BitArray valueBits;
            var bits = new BitArray(32);

            try
            {
                // Example: start 4 and end 7 on value 0xAB move its upper nibble 0xA into bits 0
                // to 3, so the cell shows 10.
                valueBits = new BitArray(BitConverter.GetBytes(value));

                //Extract the bits between startBit and endBit to bits
                for (int i = this.startBitInValue, j = 0; i <= this.endBitInValue; i++, j++)
                {
                    bits[j] = valueBits.Get(i);
                }

                return ConvertBitArrayToUInt(bits);
            }
            catch (Exception ex)
            {
                // A bit index outside either 32-bit array throws from the BitArray indexer; the
                // exception is traced and the cell shows 0.
                Tracing.Exception(ex);
                return 0;
            }
        }

        private static uint ConvertBitArrayToUInt(BitArray bits)
        {
            uint value = 0;
            // Adds 2^j for every set bit, least significant bit first.
            for (var j = 0; j < bits.Length; j++)
            {
                value += (uint)(Math.Pow(2, j) * Convert.ToInt16(bits[j]));
            }
            return value;
        }
    }
}
