/*
 * Parses a binary parameter set file from a stream into ParameterSet objects. A leading 32-bit
 * type code picks the layout. For the selectable type, a file header with a table of entries comes
 * first, then one complete set per entry, read back to back. Otherwise the file holds a single
 * set. Each set is a header, a data header and then a run of parameter records. Any exception is
 * shown in a message box and null is returned, and the reader is closed either way, which also
 * closes the passed stream.
 */
namespace Lanrovel.PlcDesigner.Parameter.Plugin.ParameterSets
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using static Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.DevDescCustomItemsLesDeviceTypes;

    public class ParameterSetFileReverseConverter
    {
        public class Header
        {
            public uint fileVersion;
            public uint sizeTotal;
            public uint vendor;
            public uint productCode;
            public uint revision;
            public uint dataOffset;
            public uint dataSize;
            public uint crcCheckSum;

            /// <summary>
            /// The default value stands until ReadParameterSetHeader assigns the type code it was
            /// given.
            /// </summary>
            public ParameterSetType parSetType = (ParameterSetType)1000;
        }

        public class SelPsFileHeader
        {
            public uint FileVersion;
            public uint SizeTotal;
            public uint CrcCheckSum;
            public uint CountParameterSets;

            public ParameterSetType ParSetType = (ParameterSetType)1000;
            /// <summary>
            /// Holds one entry per set, filled in the order the entries appear in the file.
            /// </summary>
            public List<SelPsHeaderInfo> SelPsHeaderInfo = new List<SelPsHeaderInfo>();
        }

        public class ParameterDataHeader
        {
            public uint ParamHeaderType { get;set ;}
            public uint ParameterDataOffsetFromStartOf { get ;set;}
            public uint ParamDataSize { get; set; }
        }

        public class ParameterData
        {
            public ushort Index { get; set; }
            public ushort SubIndex { get; set; }
            public byte[] ValueAsByteArray { get; set; }
        }

        public class ParameterSet
        {
            public Header header;
            public ParameterDataHeader parameterDataHeader;
            public Dictionary<uint, ParameterData> parameterDatas;
        }

        public class SelPsHeaderInfo
        {
            public int ParameterSetNumber;
            public int DataOffset;
        }


        /// <summary>
        /// Reads forward from the stream's current position. The stream must therefore be
        /// positioned at the type code. The result is an array of sets, or null after a failure.
        /// </summary>
        public static ParameterSet[] ConvertParameterSet(Stream fs)
        {
            BinaryReader rd = new BinaryReader(fs);

            ParameterSet[] parameterSets;

            try {
                var parameterSetType = ReadParameterSetType(rd);
                // The comparison is made on the raw integer read from the stream, so the enum
                // value need not be defined.
                if ((int)parameterSetType == CreateStandardParameterSetFile.SelPmsFileType) {

                    var selPsFileHeader = ReadSelectableParameterSetHeader(rd, parameterSetType);
                    var parameterSetList = new List<ParameterSet>();

                    // The sets are read sequentially from wherever the entry table ends.
                    // DataOffset and ParameterSetNumber are not used to seek here. Each set
                    // carries its own type code, which the one-argument ReadParameterSetHeader
                    // consumes.
                    foreach(var selPsHeaderInfo in selPsFileHeader.SelPsHeaderInfo) {
                        var parameterSet = new ParameterSet {
                            header = ReadParameterSetHeader(rd),
                            parameterDataHeader = ReadParameterDataHeader(rd),
                        };
                        parameterSet.parameterDatas = GetParameterData(rd, parameterSet.header, parameterSet.parameterDataHeader);
                        parameterSetList.Add(parameterSet);
                    }
                    parameterSets = parameterSetList.ToArray();
                } else {
                    // The type code has already been consumed here, so it is handed in rather than
                    // read again.
                    var parameterSet = new ParameterSet {
                        header = ReadParameterSetHeader(rd, parameterSetType),
                        parameterDataHeader = ReadParameterDataHeader(rd),
                    };
                    parameterSet.parameterDatas = GetParameterData(rd, parameterSet.header, parameterSet.parameterDataHeader);
                    parameterSets = new ParameterSet[] { parameterSet };
                }
            }
            catch (Exception ex)
            {
                // Failures from short input, a duplicate key or an oversized data size all end
                // here.
                MessageBox.Show("Error while converting the parameter set file!\n\n"
                                + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                parameterSets = null;
            }
            finally
            {
                rd.Close();
            }

            return parameterSets;
        }

        static ParameterSetType ReadParameterSetType(BinaryReader rd)
        {
            return ((ParameterSetType)(rd.ReadInt32()));
        }

        private static Header ReadParameterSetHeader(BinaryReader rd, ParameterSetType parSetType)
        {
            // posHeader is the position just after the 4-byte type code, so dataOffset is counted
            // from the start of that code.
            var posHeader = rd.BaseStream.Position;
            var header = new Header
            {
                parSetType = parSetType,
                fileVersion = rd.ReadUInt32(),
                sizeTotal = rd.ReadUInt32(),
                vendor = rd.ReadUInt32(),
                productCode = rd.ReadUInt32(),
                revision = rd.ReadUInt32(),
                dataOffset = rd.ReadUInt32(),
                dataSize = rd.ReadUInt32(),
                crcCheckSum = rd.ReadUInt32(),
            };

            var sizeRead = rd.BaseStream.Position - posHeader;
            // The eight fields take 32 bytes, and 4 more for the type code makes 36. A skip
            // happens only if dataOffset lies beyond that point. For example, with posHeader 4 and
            // dataOffset 48, the reader jumps to 48. At 36 or less the reader simply continues
            // after the header.
            if (header.dataOffset > sizeRead + 4)
            {
                rd.BaseStream.Position = posHeader - 4 + header.dataOffset;
            }

            return header;
        }

        private static Header ReadParameterSetHeader(BinaryReader rd)
        {
            var parSetType = ((ParameterSetType)(rd.ReadInt32()));

            var header = ReadParameterSetHeader(rd, parSetType);

            return header;
        }

        private static SelPsFileHeader ReadSelectableParameterSetHeader(BinaryReader rd, ParameterSetType parSetType)
        {
            var header = new SelPsFileHeader
            {
                ParSetType = parSetType,
                FileVersion = rd.ReadUInt32(),
                SizeTotal = rd.ReadUInt32(),
                CrcCheckSum = rd.ReadUInt32(),
                CountParameterSets = rd.ReadUInt32()
            };

            // Each table entry is two Int32 values, 8 bytes in all. A count of zero gives an empty
            // list, so no sets are read.
            for (int i = 0; i < header.CountParameterSets; i++)
            {
                var psHeader = new SelPsHeaderInfo();
                header.SelPsHeaderInfo.Add(psHeader);

                psHeader.ParameterSetNumber = rd.ReadInt32();
                psHeader.DataOffset = rd.ReadInt32();
            }

            return header;
        }

        private static ParameterDataHeader ReadParameterDataHeader(BinaryReader rd)
        {
            var parameterDataHeader = new ParameterDataHeader
            {
                 ParamHeaderType = rd.ReadUInt32(),
                 ParameterDataOffsetFromStartOf = rd.ReadUInt32(),
                 ParamDataSize = rd.ReadUInt32()
            };

            return parameterDataHeader;
        }

        private static Dictionary<uint, ParameterData> GetParameterData(BinaryReader rd,
            Header header, ParameterDataHeader parameterDataHeader)
        {
            // A ParamDataSize above int.MaxValue makes Convert.ToInt32 throw an OverflowException.
            var size = Convert.ToInt32(parameterDataHeader.ParamDataSize);

            var parameterDatas = new Dictionary<uint, ParameterData>();
            // Each record is a UInt16 value length, a UInt16 index, a UInt16 subindex and then
            // that many value bytes. If the lengths do not sum exactly to the size, the loop stops
            // once the remainder goes negative.
            while (size > 0)
            {
                var parameterData = new ParameterData();
                ushort sze = rd.ReadUInt16();

                parameterData.Index = rd.ReadUInt16();
                parameterData.SubIndex = rd.ReadUInt16();
                // At the end of the stream ReadBytes can return fewer bytes than sze without
                // throwing.
                parameterData.ValueAsByteArray = rd.ReadBytes(sze);
                // The key packs the index into the upper 16 bits and the subindex into the lower.
                // For example, index 0x2000 with subindex 3 gives 0x20000003.
                var key = (((uint)parameterData.Index) << 16) | parameterData.SubIndex;
                // A repeated index and subindex pair makes Add throw, which aborts the whole
                // conversion.
                parameterDatas.Add(key, parameterData);

                // The 6 covers the three UInt16 fields that come before the value bytes.
                size -= sze + 6;
            }

            return parameterDatas;
        }
    }
}
