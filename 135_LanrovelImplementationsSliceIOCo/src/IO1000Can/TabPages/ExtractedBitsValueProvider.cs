using System;
using System.Collections;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{
    /// <summary>
    /// Represents a dedicated extracting bits value provider.
    /// </summary>
    internal class ExtractedBitsValueProvider : BaseGridValueProvider
    {
        private readonly int startBitInValue;
        private readonly int endBitInValue;

        /// <summary>
        /// Construct a new value provider that can handle extracted bits values.
        /// <param name="cell"> The value provider control </param> 
        /// <param name="parameter"> The value provider getter/setter, used when the value provider is editable </param>
        /// <param name="startBitInValue"> The start bit in value </param>
        /// <param name="endBitInValue"> The end bit in value </param>
        /// </summary>
        public ExtractedBitsValueProvider(DataGridViewCell cell, IParameterValue parameter, int startBitInValue, int endBitInValue)
            : base(cell, parameter)
        {
            this.startBitInValue = startBitInValue;
            this.endBitInValue = endBitInValue;
        }

        /// <summary> 
        /// Gets the value string representation. 
        /// </summary> 
        /// <param name="parameterValue"> The parameter value. </param>
        protected override string GetValueString(IParameterValue parameterValue)
        {
            // ParameterValue may be null here; any resulting exception is not caught in this
            // method.
            return GetExtractedBitsValue(Convert.ToUInt32(parameterValue.Value)).ToString();
        }

        /// <summary>
        /// Gets the extracted bits value.
        /// </summary>
        /// <param name="value"> The value in which the bit are. </param>
        private uint GetExtractedBitsValue(uint value)
        {
            var result = new BitArray(32);
            try
            {
                // BitConverter uses the machine byte order; on little-endian Windows, index n of
                // the BitArray is bit n of the value.
                BitArray bitArray = new BitArray(BitConverter.GetBytes(value));
                int resultPosition = 0;
                for (int bitPosition = startBitInValue; bitPosition <= endBitInValue; bitPosition++)
                {
                    result[resultPosition] = bitArray.Get(bitPosition);
                    resultPosition++;
                }

                var bitsValue = ConvertBitArrayToUInt(result);
                return bitsValue;
            }
            catch (Exception ex)
            {
                Tracing.Exception(ex);
                return 0;
            }
        }

        /// <summary> 
        /// Converts the bit array to uint. 
        /// /// <param name="bits"> The bits to convert to uint</param> 
        /// </summary> 
        private static uint ConvertBitArrayToUInt(BitArray bits)
        {
            uint result = 0;
            for (int i = 0; i < bits.Length; i++)
            {
                // Sums 2^i for each set bit over all 32 positions, which gives back the bits as an
                // unsigned integer.
                result += (uint)(Math.Pow(2, i) * Convert.ToInt16(bits[i]));
            }

            return result;
        }
    }
}
