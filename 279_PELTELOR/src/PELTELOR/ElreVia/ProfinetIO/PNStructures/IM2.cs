/*
 * Reads and builds record IM2, a block header followed by a 16-byte date string. Read parses a
 * received block, and Write returns a 22-byte buffer ready to send.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;
using System.ComponentModel;
using System.Text;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class IM2
    {
        //BlockHeader: BlockType = 0x0022, BlockLength = 18 Block Version High = 0x01 Block Version Low = 0x00
        [Browsable(false)]
        [TypeConverter(typeof(DefaultExpandableObjectConverter))]
        public BlockHeader BlockHeader
        {
            get => _BlockHeader;
            set => _BlockHeader = value;
        }
        private BlockHeader _BlockHeader;

        internal static IM2 Read(ByteData byteData)
        {
            IM2 iM2 = new IM2();

            // 22 is 6 header bytes plus 16 date bytes; anything shorter leaves IM_Date empty.
            if(byteData.Bytes.Length >= 22)
            {
                iM2.BlockHeader = BlockHeader.Read(byteData);

                byte[] date = byteData.ReadBytes(16);
                iM2.IM_Date = Encoding.ASCII.GetString(date);
            }
            return iM2;
        }

        internal static byte[] Write(string dateString)
        {
            ByteData byteData = new ByteData(new byte[22], PELTELOR.ElreVia.Core.Online.TargetByteOrder.Pritatro);

            BlockHeader blockHeader = new BlockHeader();
            blockHeader.BlockType = 0x0022;
            // 18 is the 22-byte buffer minus the first four header bytes.
            blockHeader.BlockLength = 18;
            blockHeader.BlockVersionHigh = 1;
            blockHeader.BlockVersionLow = 0;
            BlockHeader.Write(byteData, blockHeader);

            byteData.WriteString(dateString, 16);

            return byteData.Bytes;
        }

        /// <summary>
        /// This format gives 16 characters when applied, which matches the 16-byte field that Write
        /// fills.
        /// </summary>
        internal const string DateFormat = "yyyy-MM-dd HH:mm";

        internal string IM_Date { get; set; } = string.Empty;
    }
}
