/*
 * Writes and reads a binary parameter set file made of a fixed 48-byte header followed by records,
 * each a UInt16 size, UInt16 index, UInt16 subindex and raw data bytes. Write builds the whole
 * file in a MemoryStream with zero placeholders for the total size, the record-data length and the
 * checksum. It appends the records, seeks back to fill those fields, and then copies the buffer to
 * the caller's stream. ReadParameterValues follows the header to the step table, takes the data
 * start and length from it, and returns each record as a ParameterValueDump without interpreting
 * the data. That is the same type Write accepts for safety records.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.DeviceApplication.DeviceStrategies.ISeries
{
    internal class ParametersetFileiSeries
    {
        private readonly ITracing tracing;

        /// <summary>
        /// Latin-1 encoding that GetByteArray uses for string values. It is fetched on first use
        /// and kept in the static field below.
        /// </summary>
        internal static Encoding EncodingIso88591
        {
            get { return encodingIso88591 ?? (encodingIso88591 = Encoding.GetEncoding("iso-8859-1")); }
        }
        private static Encoding encodingIso88591;

        public ParametersetFileiSeries()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        #region Write

        /// <summary>
        /// Returns the CRC stored in the header, computed over the entire file while the checksum
        /// slot still holds zero. A parameter is left out if its Parameter isn't an IIndexParameter
        /// or if GetByteArray can't serialize its value. safetyParameters may be null; then no
        /// safety records are written and the 0x2114/2 substitution is off. deviceEncodedType must
        /// not be null, because Regex.IsMatch throws on null, and deviceVersion must not be null.
        /// </summary>
        public UInt32 Write(Stream outputStream, IEnumerable<IParameterValue> parameterValues, IEnumerable<ParameterValueDump> safetyParameters, ulong safetyParametersetCrc, string deviceEncodedType, Version deviceVersion)
        {
            this.tracing.EnterMethod(outputStream, parameterValues);

            // Building the file in memory lets the code seek back and patch header fields whether
            // or not outputStream can seek.
            MemoryStream stream = new MemoryStream();
            try
            {
                BinaryWriter absoluteWriter = new BinaryWriter(stream);
                UInt32 productId = GetProductId(deviceEncodedType);
                UInt32 revisionNumber = GetRevisionNumber(deviceVersion);

                // Content
                absoluteWriter.Write((UInt32)ParametersetFileType.ParameterFileI700Store);
                absoluteWriter.Write((UInt32)1);
                // Offset 8 gets the total file length, patched after all records are written.
                Int64 sizePosition = absoluteWriter.BaseStream.Position;
                UInt32 fileSize = 0;
                absoluteWriter.Write(fileSize);

                absoluteWriter.Write((UInt32)59);
                absoluteWriter.Write(productId);
                absoluteWriter.Write(revisionNumber);
                // ReadParameterValues reads this value at offset 24 as the absolute offset of the
                // step table, and offset 36 is where the step count below lands.
                absoluteWriter.Write((UInt32)36);
                absoluteWriter.Write((UInt32)12);

                // Offset 32 is the checksum slot. It stays zero while the CRC is computed over the
                // buffer, then receives that CRC.
                Int64 checksumPosition = absoluteWriter.BaseStream.Position;
                UInt32 checksum = 0;
                absoluteWriter.Write(checksum);

                // hardcoded to "only one step"
                absoluteWriter.Write((UInt32)1);

                // The field written here sits at offset 40 and is followed by the 4-byte length
                // field, so 40 + 8 = 48 is where the first record begins.
                UInt32 stepPosition = Convert.ToUInt32(absoluteWriter.BaseStream.Position) + 8u;
                absoluteWriter.Write(stepPosition);

                // Offset 44 gets the byte count of all records, which is accumulated in fileSize1
                // as each record is written.
                Int64 sizePosition1 = absoluteWriter.BaseStream.Position;
                UInt32 fileSize1 = 0;
                absoluteWriter.Write(fileSize1);

                foreach (IParameterValue parameter in parameterValues)
                {
                    // Only index-addressed parameters are stored, because each record is keyed by
                    // index and subindex.
                    IIndexParameter indexParameter = parameter.Parameter as IIndexParameter;
                    if (indexParameter != null)
                    {
                        // Index and subindex must fit in 16 bits; otherwise Convert.ToUInt16
                        // throws and the whole write ends.
                        ushort index = Convert.ToUInt16(indexParameter.Index);
                        ushort subIndex = Convert.ToUInt16(indexParameter.SubIndex);

                        // Fix for a bug on EDS 5.0X and EDS 5.1 See Fra-1161
                        Byte[] serializedData;
                        // When safety records are supplied, entry 0x2114 subindex 2 is written as
                        // the 8-byte safetyParametersetCrc instead of its own device value.
                        if (safetyParameters != null && index == 0x2114u && subIndex == 2u)
                        {
                            serializedData = GetByteArray((UInt64) safetyParametersetCrc);
                        }
                        else
                        {
                            serializedData = GetByteArray(parameter.DeviceValue);
                        }
                      
                        // A value GetByteArray can't serialize (null or an unsupported type)
                        // produces no record at all.
                        if (serializedData != null)
                        {
                            // Convert.ToUInt16 throws OverflowException for a value longer than
                            // 65535 bytes.
                            ushort size = Convert.ToUInt16(serializedData.Length);
                            // An empty value, such as an empty string or byte array, is stored as
                            // one zero byte with size 1, so this loop never emits a size-0 record.
                            if (size == 0)
                            {
                                serializedData = new byte[1];
                                size = 1;
                            }
                            absoluteWriter.Write(size);
                            absoluteWriter.Write(index);
                            absoluteWriter.Write(subIndex);
                            absoluteWriter.Write(serializedData);

                            // Each record costs 6 header bytes plus its data; for example, a
                            // 4-byte UInt32 value adds 10.
                            fileSize1 = fileSize1 + Convert.ToUInt32(6 + serializedData.Length);
                        }
                    }
                }

                if (safetyParameters != null)
                {
                    foreach (ParameterValueDump safetyParameter in safetyParameters)
                    {
                        // Safety records are copied as they are, except that an empty size-0 record
                        // gets one zero byte. Their Size field is not checked against Data.Length.
                        absoluteWriter.Write(safetyParameter.Size);
                        absoluteWriter.Write(safetyParameter.Index);
                        absoluteWriter.Write(safetyParameter.SubIndex);
                        absoluteWriter.Write(safetyParameter.Data);
                        // This padding matches ReadParameterValues, which skips exactly one byte
                        // after any size-0 record header.
                        if (safetyParameter.Size == 0 && safetyParameter.Data.Length == 0)
                        {
                            absoluteWriter.Write((Byte)0);
                            fileSize1 = fileSize1 + 1u;
                        }

                        fileSize1 = fileSize1 + Convert.ToUInt32(6 + safetyParameter.Data.Length);
                    }
                }

                // The position is at the end of the last record here, so it equals the whole file
                // length.
                fileSize = Convert.ToUInt32(absoluteWriter.BaseStream.Position);
                absoluteWriter.BaseStream.Seek(sizePosition, SeekOrigin.Begin);
                absoluteWriter.Write(fileSize);

                absoluteWriter.BaseStream.Seek(sizePosition1, SeekOrigin.Begin);
                absoluteWriter.Write(fileSize1);

                // If size is calculated set checksum to 0xFFFFFFFF
                checksum = UInt32.MaxValue;
                // The buffer is rewound so the reader starts at offset 0. The loop folds every
                // byte, including the zeroed checksum slot, into the running CRC one at a time.
                stream.Seek(0, SeekOrigin.Begin);
                BinaryReader reader = new BinaryReader(stream);
                for (int byteCounter = 0; byteCounter < stream.Length; byteCounter++)
                {
                    checksum = Checksum.GetCRCChecksum(new[] { reader.ReadByte() }, checksum);
                }

                absoluteWriter.BaseStream.Seek(checksumPosition, SeekOrigin.Begin);
                absoluteWriter.Write(checksum);

                // MemoryStream.WriteTo copies the whole buffer regardless of the current position,
                // which sits just past the checksum slot after the patch.
                stream.WriteTo(outputStream);

                this.tracing.LeaveMethod(checksum);
                return checksum;
            }
            finally
            {
                // Runs on every path, including when a conversion or write throws.
                stream.Close();
            }
        }
        /// <summary>
        /// Maps a boxed device value to its raw bytes. Bool, byte and sbyte each give one byte,
        /// wider numbers go through BitConverter in the platform's byte order, strings go through
        /// Latin-1, and a byte array is returned as the same instance. Anything else, including
        /// null, gives null, and the caller then drops the parameter.
        /// </summary>
        private static byte[] GetByteArray(Object value)
        {
            if (value is Boolean)
            {
                return (bool)value ? new []{(Byte) 1} : new Byte[1];
            }

            if (value is Byte)
            {
                return new[] {(Byte) value};
            }

            if (value is SByte)
            {
                // The cast keeps the bit pattern, so -1 becomes 0xFF.
                Byte signedValue = (Byte) (SByte) value;
                return new[] { signedValue };
            }

            if (value is Int16)
            {
                return BitConverter.GetBytes((Int16) value);
            }

            if (value is UInt16)
            {
                return BitConverter.GetBytes((UInt16) value);
            }

            if (value is Int32)
            {
                return BitConverter.GetBytes((Int32) value);
            }

            if (value is UInt32)
            {
                return BitConverter.GetBytes((UInt32) value);
            }

            if (value is Int64)
            {
                return BitConverter.GetBytes((Int64) value);
            }

            if (value is UInt64)
            {
                return BitConverter.GetBytes((UInt64) value);
            }

            if (value is Single)
            {
                return BitConverter.GetBytes((Single) value);
            }

            if (value is Double)
            {
                return BitConverter.GetBytes((Double) value);
            }

            if (value is Byte[])
            {
                return value as Byte[];
            }

            String stringValue = value as String;
            if (stringValue != null)
            {
                return EncodingIso88591.GetBytes(stringValue);
            }

            return null;
        }

        /// <summary>
        /// Packs Major into the high 16 bits and Minor into the low 16 bits; for example, version
        /// 2.5 gives 0x00020005 = 131077.
        /// </summary>
        private UInt32 GetRevisionNumber(Version version)
        {
            return ((Convert.ToUInt32(version.Major) << 16) + Convert.ToUInt32(version.Minor));
        }

        /// <summary>
        /// Splits the encoded type on '#' into hex, binary and decimal parts and packs them as
        /// family &lt;&lt; 16, module &lt;&lt; 10 and service. For example, 00A1#000011#5 gives
        /// (161 &lt;&lt; 16) + (3 &lt;&lt; 10) + 5 = 10554373. It returns 0 when the pattern finds
        /// no match, the hex part fails to parse, or the last part is Neutral.
        /// </summary>
        private UInt32 GetProductId(string encodedType)
        {
            UInt32 productId = 0;

            Regex regEx = new Regex(@"[0-9A-Fa-f]{4}#[0,1]{6}#(\d{1,3}|Neutral)");
            if (regEx.IsMatch(encodedType))
            {
                string[] splitType = encodedType.Split('#');

                //  65.535 Konzerne: 0000-FFFF(1)
                UInt32 controllerFamily;
                if (UInt32.TryParse(splitType[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture,
                                    out controllerFamily))
                {
                    //  64                 Geräte: 0000000-111111(2)
                    UInt32 moduleFamily = Convert.ToUInt32(splitType[1], 2);

                    //  1.024          Dienstleistungen: 0-1023(10)
                    UInt32 service;
                    if (splitType[2] != "Neutral" && UInt32.TryParse(splitType[2],
                                                                     NumberStyles.Integer, CultureInfo.InvariantCulture,
                                                                     out service))
                    {
                        productId = (controllerFamily << 16) + (moduleFamily << 10) + service;
                    }
                }
            }

            return productId;
        }
        #endregion

        #region Read

        /// <summary>
        /// The input stream must be seekable, because its Position is reset to 0 before the whole
        /// stream is copied into memory. Any error from a short or malformed file is traced and
        /// rethrown, and no partial list is returned.
        /// </summary>
        public IEnumerable<ParameterValueDump> ReadParameterValues(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            List<ParameterValueDump> parameterValues = new List<ParameterValueDump>();
            MemoryStream absoluteStream = new MemoryStream();
            try
            {
                stream.Position = 0;
                stream.CopyTo(absoluteStream);

                using (BinaryReader absoluteReader = new BinaryReader(absoluteStream))
                {
                    absoluteStream.Seek(0, SeekOrigin.Begin);

                    // Content
                    absoluteReader.ReadUInt32();
                    absoluteReader.ReadUInt32();
                    absoluteReader.ReadUInt32();
                    absoluteReader.ReadUInt32();
                    absoluteReader.ReadUInt32();
                    absoluteReader.ReadUInt32();
                    // Offset 24 holds the step table offset. The other header fields, including
                    // file type, size and checksum, are read past unused.
                    UInt32 stepPosition = absoluteReader.ReadUInt32();
                    absoluteReader.ReadUInt32();
                    absoluteReader.ReadUInt32();

                    // Only the first step entry is used: its count field is skipped, then the data
                    // start and data length are read.
                    absoluteStream.Seek(stepPosition, SeekOrigin.Begin);
                    absoluteReader.ReadUInt32();
                    UInt32 dataStart = absoluteReader.ReadUInt32();
                    UInt32 paramSetDataLen = absoluteReader.ReadUInt32();

                    absoluteStream.Seek(dataStart, SeekOrigin.Begin);
                    // The loop stops once the position reaches dataStart + paramSetDataLen; for
                    // example, with start 48 and length 20 it stops at offset 68.
                    while (absoluteStream.Position < dataStart + paramSetDataLen)
                    {
                        // Data
                        UInt16 size = absoluteReader.ReadUInt16();
                        UInt16 index = absoluteReader.ReadUInt16();
                        UInt16 subIndex = absoluteReader.ReadUInt16();

                        byte[] value;
                        // A size-0 record is followed by one padding byte, which is skipped, and
                        // its value is an empty array.
                        if (size == 0)
                        {
                            absoluteReader.ReadByte();
                            value = new byte[0];
                        }
                        else
                        {
                            // ReadBytes returns fewer bytes if the stream ends early, while the
                            // dump still keeps the size from the record header.
                            value = absoluteReader.ReadBytes(size);
                        }
                        parameterValues.Add(new ParameterValueDump(index, subIndex, size, value));
                    }
                }
            }
            catch (Exception exception)
            {
                this.tracing.Exception(exception);
                throw;
            }
            finally
            {
                absoluteStream.Close();
            }

            return parameterValues;
        }

        #endregion
    }

    /// <summary>
    /// Holds one raw record as read from or written to the file. Size is kept apart from Data, so a
    /// size-0 record with an empty Data array survives a round trip, and Size is never checked
    /// against Data.Length.
    /// </summary>
    internal class ParameterValueDump
    {
        public ParameterValueDump(ushort index, ushort subIndex, ushort size, byte[] data)
        {
            this.Index = index;
            this.SubIndex = subIndex;
            this.Size = size;
            this.Data = data;
        }

        public UInt16 Index { get; private set; }

        public UInt16 SubIndex { get; private set; }

        public UInt16 Size { get; private set; }

        public Byte[] Data { get; private set; }
    }

    /// <summary>
    /// These are the values for the first UInt32 of a file. Write always emits
    /// ParameterFileI700Store, and ReadParameterValues does not check this field.
    /// </summary>
    internal enum ParametersetFileType : uint
    {
        InvalidFile = 0,
        ParameterFile9400 = 1,
        ParameterFileI700Store = 2,
        ParameterFileI700All = 3,
        SafetyParameterFileI700 = 64,
    }
}
