/*
 * Reads and writes a binary parameter set file made of a file header, a data header and a list of
 * index/subindex parameter entries. Read copies the input into memory and reads the file header.
 * It then seeks to DataOffset for the data header and to ParamDataOffset for the entries. Write
 * builds the model from the device's parameter values, plus optional safety entries and a safety
 * CRC value. It then writes the headers and entries, patches size fields and a CRC into the
 * headers, and returns the model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile
{
    public class ParameterSetFile : IParameterSetFile
    {
        public IFileHeader FileHeader { get; private set; }

        public IDataHeader DataHeader { get; private set; }

        public IList<IParamDataEntry> ParamDataEntries { get; } = new List<IParamDataEntry>();

        /// <summary>
        /// Cache for EncodingIso88591, created on first access and shared by all instances.
        /// </summary>
        private static Encoding encodingIso88591;

        internal static ParameterSetFile Read(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            ParameterSetFile parameterSetFile = new ParameterSetFile();

            using (MemoryStream inputStream = new MemoryStream())
            {
                // A non-seekable stream is copied from its current position instead of from its
                // start.
                if (stream.CanSeek)
                {
                    stream.Position = 0;
                }

                stream.CopyTo(inputStream);
                inputStream.Position = 0;

                BinaryReader binaryReader = new BinaryReader(inputStream);

                // ReadFileHeader
                parameterSetFile.FileHeader = Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile.FileHeader.Read(binaryReader);

                // ReadDataHeader
                binaryReader.BaseStream.Position = parameterSetFile.FileHeader.DataOffset;
                parameterSetFile.DataHeader = Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile.DataHeader.Read(binaryReader);

                // ReadParamDataEntries
                binaryReader.BaseStream.Position = parameterSetFile.DataHeader.ParamDataOffset;
                // The bound is inclusive: one more entry is still read when the position equals
                // ParamDataOffsetPosition plus DataSize.
                while (binaryReader.BaseStream.Position <=
                       (parameterSetFile.DataHeader.ParamDataOffsetPosition + parameterSetFile.DataHeader.DataSize))
                {
                    ParamDataEntry paramDataEntry = ParamDataEntry.Read(binaryReader);
                    parameterSetFile.ParamDataEntries.Add(paramDataEntry);
                }
            }

            return parameterSetFile;
        }

        /// <summary>
        /// Checks the arguments, builds the model with Generate and serializes it. Disposing the
        /// BinaryWriter also closes the caller's stream.
        /// </summary>
        internal static ParameterSetFile Write(IDevice device, Stream stream, IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> parameterValues, Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue safetyCrcParameterValue = null, IParameterSetFile safetyParameterSetFile = null)
        {
            // For an interface type, default is null, so this is a null check.
            if (default(global::Lanrovel.Model.Device.IDevice) == device)
            {
                throw new ArgumentNullException("device");
            }

            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            if (parameterValues == null)
            {
                throw new ArgumentNullException("parameterValues");
            }

            ParameterSetFile parameterSetFile = Generate(device, parameterValues, safetyCrcParameterValue, safetyParameterSetFile);

            using (BinaryWriter binaryWriter = new BinaryWriter(stream))
            {
                Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile.ParameterSetFile.Write(parameterSetFile, binaryWriter);
            }

            return parameterSetFile;
        }

        private static ParameterSetFile Generate(IDevice device, IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> parameterValues,
            Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue safetyCrcParameterValue = null, IParameterSetFile safetyParameterSetFile = null)
        {
            ParameterSetFile parameterSetFile = new ParameterSetFile
            {
                FileHeader = Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile.FileHeader.Generate(device),
                DataHeader = Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile.DataHeader.Generate(device)
            };

            // Keyed by IndexId, so entries come out in the dictionary's key order, not in input
            // order.
            SortedDictionary<IndexId, IParamDataEntry> paramDataEntries =
                new SortedDictionary<IndexId, IParamDataEntry>();

            foreach (Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue parameterValue in parameterValues)
            {
                // Values with no device value, IDs that are not an IndexId, and entries that
                // ParamDataEntry.Generate rejects are all skipped silently.
                if ((null == parameterValue) || (null == parameterValue.DeviceValue))
                {
                    continue;
                }

                if (!(parameterValue.Parameter?.Id is IndexId))
                {
                    continue;
                }

                ParamDataEntry paramDataEntry = ParamDataEntry.Generate(parameterValue);
                if (null == paramDataEntry)
                {
                    continue;
                }

                // Add throws ArgumentException if two parameter values share an equal IndexId.
                paramDataEntries.Add((IndexId)parameterValue.Parameter.Id, paramDataEntry);
            }

            // Add the parameter entries of the safety parameters
            if (null != safetyParameterSetFile?.ParamDataEntries && 0 < safetyParameterSetFile.ParamDataEntries.Count)
            {
                foreach (IParamDataEntry paramDataEntry in safetyParameterSetFile.ParamDataEntries)
                {
                    IndexId indexId = new IndexId(paramDataEntry.Index, paramDataEntry.SubIndex);
                    // The indexer replaces any device-generated entry with an equal key, so safety
                    // entries win over ordinary ones.
                    paramDataEntries[indexId] = paramDataEntry;
                }
            }

            // Safety CRC register parameter will be added as latest step
            // Therefore -> it overwrites existing parameter entry of a parameter set that was added as safety parameter set file
            if (null != safetyCrcParameterValue?.Parameter?.Id)
            {
                // This runs after the safety entries, so the CRC value replaces any safety entry
                // with the same key.
                IndexId indexId = safetyCrcParameterValue.Parameter.Id as IndexId;
                if (null != indexId)
                {
                    ParamDataEntry paramDataEntry = ParamDataEntry.Generate(safetyCrcParameterValue);
                    if (null != paramDataEntry)
                    {
                        paramDataEntries[indexId] = paramDataEntry;
                    }
                }
            }

            foreach (var paramDataEntry in paramDataEntries.Values)
            {
                parameterSetFile.ParamDataEntries.Add(paramDataEntry);
            }

            return parameterSetFile;
        }

        /// <summary>
        /// Writes both headers, then patches DataSize with the bytes written since DataOffset. It
        /// then writes the entries and patches their total size counted from ParamDataOffset, then
        /// the file size, and finally the CRC. The CRC is computed over the stream as it stands
        /// after all size updates.
        /// </summary>
        private static void Write(IParameterSetFile parameterSetFile, BinaryWriter binaryWriter)
        {
            // Header
            Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile.FileHeader.Write(parameterSetFile.FileHeader, binaryWriter);
            Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile.DataHeader.Write(parameterSetFile.DataHeader, binaryWriter);

            // Update DataSize
            UInt32 dataSize = Convert.ToUInt32(binaryWriter.BaseStream.Position - parameterSetFile.FileHeader.DataOffset);
            Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile.FileHeader.UpdateDataSize(parameterSetFile.FileHeader, binaryWriter, dataSize);

            //Write paramDataEntries
            if (parameterSetFile.ParamDataEntries != null)
            {
                foreach (IParamDataEntry paramDataEntry in parameterSetFile.ParamDataEntries)
                {
                    ParamDataEntry.Write(paramDataEntry, binaryWriter);
                }

                // Update paramDataEntriesSize
                UInt32 paramDataEntriesSize =
                    Convert.ToUInt32(binaryWriter.BaseStream.Position - parameterSetFile.DataHeader.ParamDataOffset);
                Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile.DataHeader.UpdateDataSize(parameterSetFile.DataHeader, binaryWriter, paramDataEntriesSize);
            }

            // Update FileSize
            Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile.FileHeader.UpdateFileSize(parameterSetFile.FileHeader, binaryWriter,
                binaryWriter.BaseStream.Position);

            // calculate checksum and write it to the file header
            UInt32 crc = CalculateCrc(binaryWriter.BaseStream);
            Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile.FileHeader.UpdateCrc(parameterSetFile.FileHeader, binaryWriter, crc);
        }

        /// <summary>
        /// Seeds the CRC with 0xFFFFFFFF and feeds every byte from offset 0 to the end into
        /// GetCRCChecksum, one at a time, carrying the running value. It then restores the original
        /// position. The stream must be readable and seekable.
        /// </summary>
        private static uint CalculateCrc(Stream stream)
        {
            var oldPos = stream.Position;
            UInt32 crc = 0xFFFFFFFF;
            // Set the stream position to the beginning of the stream.
            stream.Seek(0, SeekOrigin.Begin);

            // br is not disposed, because disposing it would close the stream that the caller is
            // still writing.
            BinaryReader br = new BinaryReader(stream);

            // Feed every byte of the stream into the checksum.
            for (int i = 0; i < stream.Length; i++)
            {
                byte[] tmp = new byte[1];
                tmp[0] = br.ReadByte();
                crc = DorsaVo.Checksum.GetCRCChecksum(tmp, crc);
            }

            stream.Position = oldPos;

            return crc;
        }

        public byte[] GetParameterDataBytes(int index, int subIndex)
        {
            // Convert.ToUInt16 throws OverflowException for a negative value or one above 65535.
            UInt16 _index = System.Convert.ToUInt16(index);
            UInt16 _subIndex = System.Convert.ToUInt16(subIndex);

            // A linear search returns the data of the first entry matching both index and
            // subindex, or null when none does.
            foreach (var paramDataEntry in ParamDataEntries)
            {
                if ((paramDataEntry.Index == _index) && (paramDataEntry.SubIndex == _subIndex))
                {
                    return paramDataEntry.Data;
                }
            }
            return null;
        }

        public byte[] GetParameterDataBytes(IndexId indexId)
        {
            // A null indexId gives null instead of throwing.
            if (null == (ParameterId)indexId)
            {
                return null;
            }

            return GetParameterDataBytes(indexId.Index, indexId.SubIndex);
        }

        internal static Encoding EncodingIso88591
        {
            // Built on first access and then reused by every instance.
            get { return encodingIso88591 ?? (encodingIso88591 = Encoding.GetEncoding("iso-8859-1")); }
        }
    }
}
