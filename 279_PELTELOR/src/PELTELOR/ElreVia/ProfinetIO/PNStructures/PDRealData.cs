/*
 * Splits a buffer of multiple-block records into PDRealData entries. Each entry holds whatever
 * PDPortDataReal and PDInterfaceDataReal blocks its body contains. Each record's body is copied
 * into its own ByteData, so the inner loop cannot read past it.
 */
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class PDRealData
    {
        internal MultipleBlockHeader mHeader;
        internal PDPortDataReal portData;
        internal PDInterfaceDataReal pdInterface;

        internal static List<PDRealData> Read(ByteData bytes)
        {
            List<PDRealData> result = new List<PDRealData>();
            while (bytes.Pos < bytes.Bytes.Length)
            {
                PDRealData data = new PDRealData();
                data.mHeader = MultipleBlockHeader.Read(bytes);
                uint blockLength = data.mHeader.blockHeader.BlockLength;
                // The body is BlockLength minus 12 bytes; for example, BlockLength 100 gives 88.
                // Parsing stops if BlockLength is below 12 or the body is longer than what
                // remains.
                if (blockLength < 2u + 10u || blockLength - 2u - 10u > bytes.Bytes.Length - bytes.Pos)
                    break;
                byte[] blockBytes = bytes.ReadBytes(blockLength - 2u - 10u);
                //convert to ByteData
                ByteData pdBytes = new ByteData(blockBytes, Core.Online.TargetByteOrder.Pritatro);
                while (pdBytes.Pos < pdBytes.Bytes.Length-6)
                {
                    uint pos = pdBytes.Pos;
                    BlockHeader blockHeader = BlockHeader.Read(pdBytes);
                    // Pos is put back after peeking so that the chosen reader reads the full
                    // header itself.
                    pdBytes.Pos = pos;
                    if (blockHeader.BlockType == 0x020F) //PDPortDataReal
                    {
                        data.portData = PDPortDataReal.Read(pdBytes);
                    }
                    else if (blockHeader.BlockType == 0x0240)    //PDInterfaceDataReal
                    {
                        data.pdInterface = PDInterfaceDataReal.Read(pdBytes);
                    }
                    else
                    { 
                        // Adds the four header bytes that BlockLength leaves out, so BlockLength
                        // 20 is skipped as 24 bytes. A block that would overrun the body ends this
                        // record.
                        uint skipLength = blockHeader.BlockLength + 4u;
                        if (skipLength > pdBytes.Bytes.Length - pdBytes.Pos)
                            break;
                        pdBytes.ReadBytes(skipLength);
                    }
                }
                result.Add(data);
            }
            return result;
        }
    }
}
