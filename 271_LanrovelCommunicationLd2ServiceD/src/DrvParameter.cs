/*
 * Immutable description of a device parameter by index, subindex, data type and optional byte
 * length, with an Id that packs index and subindex into one int. Equality compares only DataType
 * and Id, so ByteLength is ignored, and GetHashCode agrees with that.
 */
using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public readonly struct DrvParameter
    {
        /// <summary>
        /// All fields are zero, so it equals new DrvParameter(0, 0, SoltanoDataType.Empty), whose
        /// Id is also 0.
        /// </summary>
        public static readonly DrvParameter Empty = new();

        public DrvParameter(ushort index, byte subIndex, SoltanoDataType dataType, int byteLength = 0)
        {
            Index = index;
            SubIndex = subIndex;
            DataType = dataType;
            ByteLength = byteLength;
            Id = GetId(Index, SubIndex);
        }

        public SoltanoDataType DataType { get; }
        public int Id { get; }
        public ushort Index { get; }
        public byte SubIndex { get; }
        public int ByteLength { get; }

        public static int GetId(ushort index, byte subIndex)
        {
            // Index fills bits 16 to 31 and subindex bits 8 to 15, leaving the low byte zero; for
            // example, index 0x2000 with subindex 3 gives 0x2000_0300.
            return (index << 16) + (subIndex << 8);
        }

        public static bool operator !=(DrvParameter obj1, DrvParameter obj2) => !obj1.Equals(obj2);

        public static bool operator ==(DrvParameter obj1, DrvParameter obj2) => obj1.Equals(obj2);

        public bool Equals(DrvParameter other)
        {
            return DataType == other.DataType && Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (obj is DrvParameter driverParameter)
                return Equals(driverParameter);
            return false;
        }

        public override int GetHashCode()
        {
            // Adds the type into the low byte that Id leaves at zero, capped at 0xFF, so ByteArray
            // (0x2011) adds only 0xFF.
            return Id + Math.Min(0xFF, (int) DataType);
        }

        public override string ToString()
        {
            return $"[{Index}:{SubIndex} {DataType}]";
        }
    }
}
