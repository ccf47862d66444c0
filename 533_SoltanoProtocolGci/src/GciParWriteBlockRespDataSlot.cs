/*
 * Decodes a block-write response slot into index, subindex, the size/error byte and a result
 * field.
 */
using System;

namespace Soltano.Protocol.Gci
{
    internal class GciParWriteBlockRespDataSlot
    {
        public GciParWriteBlockRespDataSlot(byte[] slotBytes)
        {
            Index = BitConverter.ToUInt16(slotBytes, 0);
            SubIndex = slotBytes[2];
            SizeAndErrorFlag = slotBytes[3];
            // Only two bytes at offset 4 are read and widened into the uint, so slotBytes needs at
            // least 6 bytes.
            Res = BitConverter.ToUInt16(slotBytes, 4);
        }

        public ushort Index { get; private set; }
        public byte SubIndex { get; private set; }
        public byte SizeAndErrorFlag { get; private set; }
        public uint Res { get; private set; }
    }
}
