// Written for the build: one entry of a CANopen PDO mapping, as the PDO configuration panel reads it
// (no part holds it). An entry names the mapped object's index, sub-index and bit length.
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.CanOpen
{
    public class MappingEntry
    {
        public MappingEntry(int index, int subIndex, int bitLength)
        {
            this.Index = index;
            this.SubIndex = subIndex;
            this.BitLength = bitLength;
        }

        public int Index { get; }

        public int SubIndex { get; }

        public int BitLength { get; }

        /// <summary>The entry of a mapped parameter: its index id, and the bit length of its data type.</summary>
        public static MappingEntry Create(IParameter parameter)
        {
            var id = parameter.Id as IndexId;
            return new MappingEntry(id?.Index ?? 0, id?.SubIndex ?? 0, BitLengthOf(parameter.ItemDataType));
        }

        private static int BitLengthOf(ItemDataType type)
        {
            switch (type)
            {
                case ItemDataType.Bool:
                case ItemDataType.SByte:
                case ItemDataType.Byte:
                    return 8;
                case ItemDataType.Int16:
                case ItemDataType.UInt16:
                    return 16;
                case ItemDataType.Int64:
                case ItemDataType.UInt64:
                case ItemDataType.Double:
                    return 64;
                default:
                    return 32;
            }
        }

        public override string ToString() => $"0x{this.Index:X4}:{this.SubIndex:X2} ({this.BitLength} bit)";
    }
}
