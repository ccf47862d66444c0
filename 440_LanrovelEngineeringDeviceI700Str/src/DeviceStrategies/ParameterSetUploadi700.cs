/*
 * Uploads the stored parameter file from an i700 device over a GCI connection and turns it into
 * parameter values. UploadParameterSet reads the whole file into memory, checks a CRC over it with
 * the checksum field zeroed, and validates the header. It then walks the data records, resolving
 * each index and subindex through the parameter manager and converting the record's bytes with
 * GetValueObject. A record that fails is reported and skipped, while a failure in the read or in
 * the header checks reports the error and yields null. Progress from the file read reaches the
 * caller's notification through NotifyProgress and the field that holds the notification during
 * the call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;

using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;

using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceI700.Strategies.DeviceStrategies
{
    [StrategyComponent]
    public class ParameterSetUploadi700 : IParameterSetUpload
    {
        /// <summary>
        /// Name of the file requested from the device; the parsing below expects its binary layout.
        /// </summary>
        private const string ParameterFileName = "par000.i7psf";

        /// <summary>
        /// Set at the start of each upload so the NotifyProgress callback, which gets no
        /// notification argument, can reach it; it is not cleared afterwards.
        /// </summary>
        private IParameterSetTransferNotification parameterSetTransferNotification;

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        [Dependency]
        public IGciManager GciManager { get; set; }

        public IDevice Device { get; set; }

        public bool HasParameterSetUpload
        {
            get { return true; }
        }

        /// <summary>
        /// Returns null, not an empty collection, when the file cannot be read or its header or CRC
        /// is rejected; records that fail one by one are only reported and left out of the result.
        /// </summary>
        public ReadOnlyCollection<IParameterValue> UploadParameterSet(IParameterSetTransferNotification notification)
        {
            this.parameterSetTransferNotification = notification;

            var parameterValues = new List<IParameterValue>();
            var stream = new MemoryStream();
            try
            {
                var connection = this.GciManager.GetGciConnection(this.Device);

                // The file is written into the memory stream through a BinaryWriter, so the stream
                // position ends at the file end and must be rewound before each read pass.
                if (!this.GciManager.ReadFile(connection, ParameterFileName, new BinaryWriter(stream), NotifyProgress))
                {
                    throw new CommunicationException("Could not read parameter file from device!");
                }

                var binaryReader = new BinaryReader(stream);

                // The CRC covers every byte of the file, fed one at a time starting from
                // 0xFFFFFFFF. Bytes 32 to 35 are the header's checksum field, the ninth uint (8 ×
                // 4 = 32), so they count as zero and the stored value is compared against a sum
                // that leaves itself out.
                uint calculatedCrc = uint.MaxValue;
                stream.Seek(0, SeekOrigin.Begin);
                for (int i = 0; i < stream.Length; i++)
                {
                    byte readByte = binaryReader.ReadByte();
                    if (i >= 32 && i <= 35)
                    {
                        readByte = 0;
                    }
                    calculatedCrc = Checksum.GetCRCChecksum(new[] { readByte }, calculatedCrc);
                }

                stream.Seek(0, SeekOrigin.Begin);
                // The header is nine little-endian uints read in order: file type, version,
                // creation time, modification time, save flags, meta info length, meta info
                // offset, serial number and checksum. Only file type 3 is accepted.
                var fileType = binaryReader.ReadUInt32();
                if (fileType != 3) // 0x00000003
                {
                    throw new InvalidDataException("Wrong file type!");
                }

                var version = binaryReader.ReadUInt32();
                // Versions 0 and 1 pass; any higher version is rejected.
                if (version > 1)
                {
                    throw new InvalidDataException("Unknown file version!");
                }

                // These fields are read only to move the reader on to the checksum; their values
                // are not used.
                var creationTime = binaryReader.ReadUInt32();
                var modificationTime = binaryReader.ReadUInt32();
                var saveFlags = binaryReader.ReadUInt32();
                var metaInfoLength = binaryReader.ReadUInt32();
                var metaInfoOffset = binaryReader.ReadUInt32();
                var serialNumber = binaryReader.ReadUInt32();
                var checksum = binaryReader.ReadUInt32();
                if (checksum != calculatedCrc)
                {
                    throw new InvalidDataException("Wrong CRC!");
                }

                // The meta info block starts with a data header: its type, which must be 1, then
                // the offset and length of the record area.
                stream.Seek(metaInfoOffset, SeekOrigin.Begin);
                var dataHeaderType = binaryReader.ReadUInt32();
                if (dataHeaderType != 1)
                {
                    throw new InvalidDataException("Wrong data header type!");
                }

                var dataOffset = binaryReader.ReadUInt32();
                var dataLength = binaryReader.ReadUInt32();
                stream.Seek(dataOffset, SeekOrigin.Begin);
                // Records are read until the position reaches the end of the record area. Each has
                // a 6-byte header of three ushorts (length, index, subindex) followed by length
                // value bytes; for example, length 4 takes 10 bytes in all.
                while (stream.Position < dataOffset + dataLength)
                {
                    var length = binaryReader.ReadUInt16();
                    var index = binaryReader.ReadUInt16();
                    var subIndex = binaryReader.ReadUInt16();
                    byte[] valueBytes;
                    // A zero-length record still carries one byte after its header, and skipping
                    // it keeps the next record aligned; its value array stays empty.
                    if (length == 0)
                    {
                        binaryReader.ReadBytes(1);
                        valueBytes = new byte[0];
                    }
                    else
                    {
                        valueBytes = binaryReader.ReadBytes(length);
                    }

                    // Errors here apply to one record only: an unknown index or a failed
                    // conversion is reported, and the loop goes on with the next record because
                    // the reader has already moved past this one.
                    try
                    {
                        var indexId = new IndexId(index, subIndex);
                        var parameter = this.ParameterManager.GetParameter(this.Device, indexId);
                        if (parameter == null)
                        {
                            throw new InvalidDataException("Unknown device parameter found: " + indexId);
                        }

                        // GetValueObject turns the raw bytes into the type the parameter declares.
                        var parameterValue = this.ParameterManager.CreateParameterValue(
                            parameter, null, GetValueObject(parameter, valueBytes));

                        parameterValues.Add(parameterValue);
                    }
                    catch (Exception exception)
                    {
                        notification.NotifyError(exception.Message);
                    }
                }
            }
            catch (Exception exception)
            {
                notification.NotifyError(exception.Message);
                return null;
            }
            finally
            {
                stream.Close();
            }

            return new ReadOnlyCollection<IParameterValue>(parameterValues);
        }

        public void Abort()
        {
            // not implemented
        }

        /// <summary>
        /// Maps a record's bytes to a value by the parameter's data type, decoding from offset 0
        /// with BitConverter. Fixed-size types read only as many bytes as the type needs. Too few
        /// bytes, such as the empty array of a zero-length record, make the read throw, and the
        /// caller's per-record catch reports it. Data types with no case here throw
        /// InvalidDataException.
        /// </summary>
        private static object GetValueObject(IParameter parameter, byte[] valueBytes)
        {
            switch (parameter.ItemDataType)
            {
                case ItemDataType.BitSequence:
                    return valueBytes;
                case ItemDataType.Unsigned8:
                    return valueBytes[0];
                case ItemDataType.DoublePrecisionFloatingPoint:
                    return BitConverter.ToDouble(valueBytes, 0);
                case ItemDataType.SinglePrecisionFloatingPoint:
                    return BitConverter.ToSingle(valueBytes, 0);
                case ItemDataType.Integer16:
                    return BitConverter.ToInt16(valueBytes, 0);
                case ItemDataType.Integer32:
                    return BitConverter.ToInt32(valueBytes, 0);
                case ItemDataType.Integer64:
                    return BitConverter.ToInt64(valueBytes, 0);
                case ItemDataType.Integer8:
                    return (sbyte)valueBytes[0];
                case ItemDataType.AsciiString:
                    var text = Encoding.ASCII.GetString(valueBytes);
                    // ASCII text ends at the first NUL byte; for the bytes 41 42 00 00 the result
                    // is "AB".
                    var index = text.IndexOf('\0');
                    return index >= 0 ? text.Substring(0, index) : text;
                case ItemDataType.Unsigned16:
                    return BitConverter.ToUInt16(valueBytes, 0);
                case ItemDataType.Unsigned32:
                    return BitConverter.ToUInt32(valueBytes, 0);
                case ItemDataType.Unsigned64:
                    return BitConverter.ToUInt64(valueBytes, 0);
                case ItemDataType.Boolean:
                    return BitConverter.ToBoolean(valueBytes, 0);
                default:
                    throw new InvalidDataException(
                        string.Format(CultureInfo.InvariantCulture, "Cannot convert value bytes of parameter {0}", parameter));
            }
        }

        /// <summary>
        /// Callback handed to GciManager.ReadFile; it does nothing when no notification was given.
        /// </summary>
        private void NotifyProgress(int current, int max, string message)
        {
            if (this.parameterSetTransferNotification != null)
            {
                this.parameterSetTransferNotification.NotifyProgress(current, max, message);
            }
        }
    }
}
