using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// Address of one bit of a device object.
    /// </summary>
    internal sealed class IndexBitAddress : IndexAddress, IIndexBitAddress
    {
        internal IndexBitAddress(int index, int bitIndex) : this(index, 0, bitIndex)
        {
        }

        internal IndexBitAddress(int index, int subIndex, int bitIndex) : base(index, subIndex)
        {
            BitIndex = bitIndex;
        }

        public int BitIndex { get; }

        public override string AsText()
        {
            return base.AsText() + "." + BitIndex.ToString(CultureInfo.InvariantCulture);
        }

        public override bool IsEqual(IAddress value)
        {
            return base.IsEqual(value) && ((IIndexBitAddress)value).BitIndex == BitIndex;
        }
    }
}
