/*
 * Variable address that adds a data type name to the offset, both in its text and in its equality.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// Address of a variable by offset, with the name of its data type.
    /// </summary>
    internal sealed class TypedVariableAddress : VariableAddress, ITypedVariableAddress
    {
        internal TypedVariableAddress(int offset, string dataType) : base(offset)
        {
            DataType = dataType;
        }

        public string DataType { get; }

        public override string AsText()
        {
            // Example: offset 12 with data type INT gives "12:INT"; with a null or empty type the
            // text is the offset alone.
            return string.IsNullOrEmpty(DataType) ? base.AsText() : base.AsText() + ":" + DataType;
        }

        public override bool IsEqual(IAddress value)
        {
            // The cast runs only after the base check has confirmed the same runtime type;
            // addresses differing only in data type are not equal.
            return base.IsEqual(value) && ((ITypedVariableAddress)value).DataType == DataType;
        }
    }
}
