using System.Collections;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a bitfield option.
    /// </summary>
    /// <remarks>This interface extends <see cref="IParameterOption"/>.</remarks>
    public interface IBitField : IParameterOption
    {
        /// <summary>
        /// Gets the number of bits the bitfield uses.
        /// </summary>
        int BitCount { get; }

        /// <summary>
        /// Gets the text of the speciefied bit.
        /// </summary>
        /// <param name="bitIndex">The bit index.</param>
        /// <returns>Returns a string value which is the text of the specified bit.</returns>
        string GetBitText(int bitIndex);

        /// <summary>
        /// Gets the bit array of the specified bitfield.
        /// The data type of the parameter which uses this bit field definition has to be int, uint, linint, dint, udint, ldint, lword, lreal etc.
        /// </summary>
        /// <param name="value">The bitfield value.</param>
        /// <returns>Returns an array of enabled/disabled bits.</returns>
        /// <remarks>If there are no defined bit texts for some bits in the defintion, the count of the returned array is less than the actual bitfield count.</remarks>
        BitArray GetBitArray(object value);

        /// <summary>
        /// Gets a bitfield value with the specified bitarray.
        /// The data type of the parameter which uses this bit field definition has to be int, uint, linint, dint, udint, ldint, lword, lreal, etc.
        /// </summary>
        /// <param name="bitArray">An array with bits.</param>
        /// <returns>Returns a Value.</returns>
        /// <remarks>If there are no defined bit texts for some bits in the defintion, the count of the specified array must be as least as large as the count of the bitfield bits.</remarks>
        object GetValue(BitArray bitArray);

        /// <summary>
        /// Returns bit texts of the specified value as string in the format: "Bit1, Bit5-10, Bit15".
        /// The data type of the parameter which uses this bit field definition has to be int, uint, linint, dint, udint, ldint, lword, lreal, etc.
        /// </summary>
        /// <param name="value">The value with the bit flags.</param>
        /// <returns>A string value.</returns>
        string GetBitTextString(object value);
    }
}
