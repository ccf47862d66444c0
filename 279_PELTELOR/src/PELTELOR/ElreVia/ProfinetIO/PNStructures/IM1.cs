/*
 * Reads and builds record IM1, which is a block header followed by a 32-byte function tag and a
 * 22-byte location tag. Read parses a received block from a ByteData reader, and Write produces
 * the 60-byte buffer to send back.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;
using System.ComponentModel;
using System.Text;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    [ReadOnly(true)]       //no editable properties, ie. Value of product will set separately
    class IM1
    {
        [Browsable(false)]
        [TypeConverter(typeof(DefaultExpandableObjectConverter))]
        public BlockHeader BlockHeader
        {
            get => _BlockHeader;
            set => _BlockHeader = value;
        }
        private BlockHeader _BlockHeader;

        internal string IM_Tag_Function { get; set; } = string.Empty;
        internal string IM_Tag_Location { get; set; } = string.Empty;

        internal static IM1 Read(ByteData byteData)
        {
            IM1 iM1 = new IM1();

            // 60 is 6 header bytes plus 32 plus 22. A shorter buffer yields an IM1 with empty tags
            // and no header read.
            if (byteData.Bytes.Length >= 60)
            {
                //BlockHeader: BlockType = 0x0021, BlockLength = 56 Block Version High = 0x01 Block Version Low = 0x00
                iM1.BlockHeader = BlockHeader.Read(byteData);

                byte[] func = byteData.ReadBytes(32);
                // ASCII decoding keeps padding bytes, so the tag string has one character per byte
                // read.
                iM1.IM_Tag_Function = Encoding.ASCII.GetString(func);

                byte[] loc = byteData.ReadBytes(22);
                iM1.IM_Tag_Location = Encoding.ASCII.GetString(loc);
            }           
            return iM1;
        }

        internal static byte[] Write(string function, string location)
        {
            // The buffer holds 6 header bytes + 32 + 22 = 60. BlockLength 56 is those 60 bytes
            // minus the first four header bytes.
            ByteData byteData = new ByteData(new byte[60], PELTELOR.ElreVia.Core.Online.TargetByteOrder.Pritatro);
            //BlockHeader: BlockType = 0x0021, BlockLength = 56 Block Version High = 0x01 Block Version Low = 0x00
            BlockHeader blockHeader = new BlockHeader();
            blockHeader.BlockType = 0x0021;
            blockHeader.BlockLength = 56;
            blockHeader.BlockVersionHigh = 1;
            blockHeader.BlockVersionLow = 0;
            BlockHeader.Write(byteData, blockHeader);

            byteData.WriteString(function, 32);
            byteData.WriteString(location, 22);
            
            return byteData.Bytes;
        }
    }
}
