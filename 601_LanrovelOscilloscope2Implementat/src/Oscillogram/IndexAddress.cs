using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// Address of a device object by index and subindex.
    /// </summary>
    internal class IndexAddress : IIndexAddress
    {
        /// <summary>From the device's packed form, as Value gives it.</summary>
        internal IndexAddress(int value) : this((value >> 16) & 0xFFFF, (value >> 8) & 0xFF)
        {
        }

        internal IndexAddress(int index, int subIndex)
        {
            Index = index;
            SubIndex = subIndex;
        }

        public int Index { get; }

        public int SubIndex { get; }

        /// <summary>
        /// The object as the device maps it: index in the upper 16 bits, subindex in the next 8.
        /// </summary>
        public uint Value => ((uint)Index << 16) | (((uint)SubIndex & 0xFF) << 8);

        public virtual string AsText()
        {
            return string.Format(CultureInfo.InvariantCulture, "0x{0:X4}:{1}", Index, SubIndex);
        }

        public virtual bool IsEqual(IAddress value)
        {
            var indexAddress = value as IIndexAddress;
            return indexAddress != null && value.GetType() == GetType() && indexAddress.Index == Index && indexAddress.SubIndex == SubIndex;
        }
    }
}
