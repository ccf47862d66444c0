/*
 * Reads and builds record IM3, a block header followed by a 54-byte descriptor string. Read parses
 * a received block, and Write returns a 60-byte buffer ready to send.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;
using System.ComponentModel;
using System.Text;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class IM3
    {
        //BlockHeader: BlockType = 0x0023, BlockLength = 56 Block Version High = 0x01 Block Version Low = 0x00
        [Browsable(false)]
        [TypeConverter(typeof(DefaultExpandableObjectConverter))]
        public BlockHeader BlockHeader
        {
            get => _BlockHeader;
            set => _BlockHeader = value;
        }
        private BlockHeader _BlockHeader;

        internal string IM_Descriptor { get; set; } = string.Empty;

        internal static IM3 Read(ByteData byteData)
        {
            IM3 iM3 = new IM3();

            // 60 is 6 header bytes plus the 54-byte descriptor; a shorter buffer leaves
            // IM_Descriptor empty.
            if (byteData.Bytes.Length >= 60)
            {
                iM3.BlockHeader = BlockHeader.Read(byteData);

                byte[] description = byteData.ReadBytes(54);
                // Padding bytes are kept, one character per byte read.
                iM3.IM_Descriptor = Encoding.ASCII.GetString(description);
            }
            return iM3;
        }

        internal static byte[] Write(string description)
        {
            ByteData byteData = new ByteData(new byte[60], PELTELOR.ElreVia.Core.Online.TargetByteOrder.Pritatro);

            BlockHeader blockHeader = new BlockHeader();
            blockHeader.BlockType = 0x0023;
            blockHeader.BlockLength = 56;
            blockHeader.BlockVersionHigh = 1;
            blockHeader.BlockVersionLow = 0;
            BlockHeader.Write(byteData, blockHeader);

            // Write uses the same 54-byte width that Read expects, so a descriptor written here
            // reads back from the same position.
            byteData.WriteString(description, 54);

            return byteData.Bytes;
        }
    }
}
