/*
 * Decodes one 8-byte block-read response slot: index, subindex, a size/error byte, and four bytes
 * that the Data properties reinterpret as whichever type the caller expects.
 */
using System;

namespace Soltano.Protocol.Gci
{
    internal class GciParReadBlockRespDataSlot
    {
        public ushort Index { get; }
        public byte SubIndex { get; }
        public byte SizeAndErrorFlag { get; }

        private readonly byte[] _dataOrError = new byte[4];

        /// <summary>
        /// slotBytes must hold at least 8 bytes; the last four are copied, so the slot keeps no
        /// reference to the caller's array.
        /// </summary>
        public GciParReadBlockRespDataSlot(byte[] slotBytes)
        {
            Index = BitConverter.ToUInt16(slotBytes, 0);
            SubIndex = slotBytes[2];
            SizeAndErrorFlag = slotBytes[3];
            Buffer.BlockCopy(slotBytes, 4, _dataOrError, 0, 4);
        }

        public byte DataByte
        {
            get { return _dataOrError[0]; }
        }

        public sbyte DataSByte
        {
            get { return (sbyte)_dataOrError[0]; }
        }

        public ushort DataUShort
        {
            get { return BitConverter.ToUInt16(_dataOrError, 0); }
        }

        public short DataShort
        {
            get { return BitConverter.ToInt16(_dataOrError, 0); }
        }

        public uint DataUInt
        {
            get { return BitConverter.ToUInt32(_dataOrError, 0); }
        }

        public int DataInt
        {
            get { return BitConverter.ToInt32(_dataOrError, 0); }
        }

        public float DataFloat
        {
            get { return BitConverter.ToSingle(_dataOrError, 0); }
        }

        /// <summary>
        /// Same bytes and conversion as DataUInt; which of the two applies depends on
        /// SizeAndErrorFlag, which this class does not interpret.
        /// </summary>
        public uint DataError
        {
            get { return BitConverter.ToUInt32(_dataOrError, 0); }
        }

        /// <summary>
        /// True when any of the four bytes is nonzero, not only the first.
        /// </summary>
        public bool DataBool
        {
            get { return BitConverter.ToUInt32(_dataOrError, 0) != 0; }
        }
    }
}
