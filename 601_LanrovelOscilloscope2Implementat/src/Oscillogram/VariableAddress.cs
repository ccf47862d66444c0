/*
 * Address of a variable by integer offset; two addresses are equal only with the same runtime type
 * and offset.
 */
using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// Address of a variable, given by its offset.
    /// </summary>
    internal class VariableAddress : IVariableAddress
    {
        internal VariableAddress(int offset)
        {
            Offset = offset;
        }

        public int Offset { get; }

        /// <summary>
        /// The cast reinterprets the bits, so under the default unchecked context offset -1 gives
        /// 4294967295.
        /// </summary>
        public uint Value => (uint)Offset;

        public virtual string AsText()
        {
            // Invariant culture keeps the text the same in every culture.
            return Offset.ToString(CultureInfo.InvariantCulture);
        }

        public virtual bool IsEqual(IAddress value)
        {
            // Exact type match, so a plain and a typed address with the same offset are never
            // equal.
            return value != null && value.GetType() == GetType() && ((IVariableAddress)value).Offset == Offset;
        }
    }
}
