/*
 * Builds the 4-byte request slot for one parameter in a block read: index, subindex and a zero
 * byte.
 */
using System;

using Soltano.Driver.Contracts;

namespace Soltano.Protocol.Gci
{
    internal class GciParReadBlockRequDataSlot
    {
        public byte[] SlotBytes { get; }
        public uint Error { get; }
        public bool Success { get; } = true;

        public GciParReadBlockRequDataSlot(DrvParameter parameter, ushort index)
        {
            var reqDataLen = GciService.GetSizeByVt(parameter.DataType);

            // When GciService.GetSizeByVt gives size 0 for the type, SlotBytes stays null, Success
            // becomes false and Error is 99339.
            if (reqDataLen != 0)
            {
                SlotBytes = new byte[4];

                Buffer.BlockCopy(BitConverter.GetBytes(index), 0, SlotBytes, 0, 2); // Index
                SlotBytes[2] = parameter.SubIndex; // Subindex
                SlotBytes[3] = 0;
            }
            else
            {
                Success = false;
                Error = 99339u;
            }
        }
    }
}
