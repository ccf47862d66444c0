/*
 * Encodes one parameter write as an 8-byte block-write slot: index, subindex, data size from
 * GciService.GetSizeByVt, then the value in up to four data bytes. The value is first packed into
 * a 4-byte buffer according to its runtime type. Then as many bytes as the parameter's declared
 * VTTypes type takes are copied into the slot, so a mismatch between the two narrows or zero-pads
 * the value. Error stays 0 on success.
 */
using System;

using Soltano.Driver.Contracts;

namespace Soltano.Protocol.Gci
{
    internal class GciParWriteBlockRequDataSlot
    {
        public byte[] SlotBytes { get; }
        public uint Error { get; }

        public GciParWriteBlockRequDataSlot(DrvWriteParameterRequest valuePerParameter, ushort index)
        {
            var par = valuePerParameter.Parameter;
            var value = valuePerParameter.Value;

            var reqDataLen = GciService.GetSizeByVt(par.DataType);

            // A size of 0 leaves SlotBytes null and sets Error.
            if (reqDataLen != 0)
            {
                SlotBytes = new byte[8]; // 2 Bytes - Index, 1 Byte - Subindex, 1 Byte - Size of data, 4 Bytes - Reserved(Data)

                Buffer.BlockCopy(BitConverter.GetBytes(index), 0, SlotBytes, 0, 2); // Index
                SlotBytes[2] = par.SubIndex; // Subindex
                SlotBytes[3] = reqDataLen;

                var valueBytes = new byte[4];

                // Runtime types not listed leave valueBytes all zero. Byte and sbyte are widened
                // to short and only the first byte is kept, which in little-endian order is the
                // original value.
                switch (value)
                {
                    case byte valByte:
                        Buffer.BlockCopy(BitConverter.GetBytes((short)valByte), 0, valueBytes, 0, 1);
                        break;
                    case sbyte valSByte:
                        Buffer.BlockCopy(BitConverter.GetBytes((short)valSByte), 0, valueBytes, 0, 1);
                        break;
                    case short valShort:
                        Buffer.BlockCopy(BitConverter.GetBytes(valShort), 0, valueBytes, 0, 2);
                        break;
                    case ushort valUshort:
                        Buffer.BlockCopy(BitConverter.GetBytes(valUshort), 0, valueBytes, 0, 2);
                        break;
                    case int valInt:
                        Buffer.BlockCopy(BitConverter.GetBytes(valInt), 0, valueBytes, 0, 4);
                        break;
                    case uint valUint:
                        Buffer.BlockCopy(BitConverter.GetBytes(valUint), 0, valueBytes, 0, 4);
                        break;
                    case float valFloat:
                        Buffer.BlockCopy(BitConverter.GetBytes(valFloat), 0, valueBytes, 0, 4);
                        break;
                    case bool valBool:
                        Buffer.BlockCopy(BitConverter.GetBytes(valBool), 0, valueBytes, 0, 1);
                        break;
                }

                // Example: an int value of 300 for a VtUInt8 parameter copies only the first
                // buffer byte, which is 44 in little-endian order.
                switch ((VTTypes)par.DataType)
                {
                    case VTTypes.VtUInt8:
                        Buffer.BlockCopy(valueBytes, 0, SlotBytes, 4, 1);
                        break;
                    case VTTypes.VtSInt8:
                        Buffer.BlockCopy(valueBytes, 0, SlotBytes, 4, 1);
                        break;
                    case VTTypes.VtUInt16:
                        Buffer.BlockCopy(valueBytes, 0, SlotBytes, 4, 2);
                        break;
                    case VTTypes.VtSInt16:
                        Buffer.BlockCopy(valueBytes, 0, SlotBytes, 4, 2);
                        break;
                    case VTTypes.VtUInt32:
                        Buffer.BlockCopy(valueBytes, 0, SlotBytes, 4, 4);
                        break;
                    case VTTypes.VtSInt32:
                        Buffer.BlockCopy(valueBytes, 0, SlotBytes, 4, 4);
                        break;
                    case VTTypes.VtRFloat:
                        Buffer.BlockCopy(valueBytes, 0, SlotBytes, 4, 4);
                        break;
                    // BitConverter gives one byte for a bool, so the second copied byte is the
                    // buffer's zero padding.
                    case VTTypes.VtBool:
                        Buffer.BlockCopy(valueBytes, 0, SlotBytes, 4, 2);
                        break;
                    default:
                        // Here SlotBytes is already allocated and filled up to the size byte, yet
                        // Error is set.
                        Error = 99339u;
                        break;
                }
            }
            else
            {
                Error = 99339u;
            }
        }
    }
}
