/*
 * Describes one I/O channel: its data type, bit use, text ID, optional length, subordinate flag
 * and per-bit texts. GetByteLength maps each supported type to its size in bytes, with string
 * types taking the item's own Length, and BitLength multiplies that by eight. Any other type
 * raises an internal error. InitData copies another item field by field, giving the copy its own
 * bit-text dictionary.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace _3S.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    class IODataItem : IDataItem2
    {
        /// <summary>Bits within a byte</summary>
        private const uint BITS = 8;

        public IoDataType DataType { get; internal set; }
        public bool UseAsBits { get; internal set; }
        public string TextID { get; internal set; }
        public bool LengthSpecified { get; internal set; }
        public UInt16 Length { get; internal set; }
        /// <summary>
        /// Maps a bit offset within the channel to the text ID for that bit.
        /// </summary>
        internal Dictionary<Byte, string> BitItems { get; private set; }

        internal IODataItem()
        {
            BitItems = new Dictionary<byte, string>();
        }

        public void InitData(IODataItem other)
        {
            this.DataType = other.DataType;
            this.UseAsBits = other.UseAsBits;
            this.TextID = other.TextID;
            this.Subordinate = other.Subordinate;
            LengthSpecified = other.LengthSpecified;
            this.Length = other.Length;
            // A new dictionary keeps this copy unaffected by later AddBitDataItem calls on the
            // source.
            this.BitItems = new Dictionary<byte, string>(other.BitItems);
        }

        /// <summary>
        /// Adding an offset that already exists replaces its text ID rather than throwing.
        /// </summary>
        public void AddBitDataItem(byte bitOffset, string textID)
        {
            this.BitItems[bitOffset] = textID;
        }

        /// <summary>
        /// For example, Float32Unsigned8 is 5 bytes, giving 40 bits, and an OctetString with Length
        /// 10 gives 80 bits.
        /// </summary>
        internal uint BitLength
        {
            get { return GetByteLength(this) * BITS; }
        }

        public bool Subordinate { get; internal set; }

        /// <summary>
        /// Sizes are fixed per type, except VisibleString and OctetString, which use the item's
        /// Length; on the non-safe path, CheckIODataItem requires that Length to be above zero.
        /// </summary>
        internal static UInt16 GetByteLength(IODataItem ioDataItem)
        {
            switch (ioDataItem.DataType)
            {
                case IoDataType.Integer16:
                    return 2;
                case IoDataType.Integer32:
                    return 4;
                case IoDataType.Unsigned8:
                    return 1;
                case IoDataType.Unsigned16:
                    return 2;
                case IoDataType.Unsigned32:
                    return 4;
                case IoDataType.Float32:
                    return 4;
                case IoDataType.Unsigned8Unsigned8:
                    return 2;
                case IoDataType.Float32Unsigned8:
                    return 5;
                case IoDataType.FMessageTrailer4Byte:
                    return 4;
                case IoDataType.FMessageTrailer5Byte:
                    return 5;
                case IoDataType.Integer8:
                    return 1;
                case IoDataType.Float64:
                case IoDataType.Integer64:
                case IoDataType.Unsigned64:
                    return 8;
                case IoDataType.VisibleString:
                case IoDataType.OctetString:
                    return ioDataItem.Length;
                case IoDataType.Date:
                    return 7;
                case IoDataType.TimeOfDayWithDate:
                    return 6;
                case IoDataType.TimeOfDayWithoutDate:
                    return 4;
                case IoDataType.TimeDifferenceWithDate:
                    return 6;
                case IoDataType.TimeDifferenceWithoutDate:
                    return 4;
                case IoDataType.NetworkTime:
                    return 8;
                case IoDataType.NetworkTimeDifference:
                    return 8;
                default:
                    throw new GSDMLConverterInternalErrorException();
            }
        }
    }
}
