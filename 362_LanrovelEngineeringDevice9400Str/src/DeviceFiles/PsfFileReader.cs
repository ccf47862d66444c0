/*
 * Parses one binary parameter block from a stream into parameter values for a device. Both public
 * methods funnel into ReadParameterValues. It reads a header, then records of length, index,
 * subindex and raw bytes, looks up each index/subindex pair through ParameterManager, converts the
 * bytes with GetParameterValue by the parameter's data type, and finally compares a running CRC
 * with the stored one. The ParameterValueType argument decides which of the two collections gets
 * filled, so the other is passed as null.
 */
namespace Lanrovel.Engineering.Device9400.Strategies.DeviceFiles
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Communication.Contracts.Model;
    using DeviceApplication.Contracts.Model;
    using Lxd;
    using Microsoft.Practices.Unity;
    using Model.Device;
    using Parameter.Contracts.Model;
    using Parameter.Contracts.Services;

    /// <summary>
    /// Reads files with property values in device application format.
    /// </summary>
    public class PsfFileReader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PsfFileReader"/> class.
        /// </summary>
        public PsfFileReader()
        {
            // ParameterManager is a [Dependency] property that ReadParameterValues calls for every
            // record, so it must be set before either read method runs.
            SystemManager.InjectServices(this);
        }

        /// <summary>
        /// Gets or sets the parameter manager.
        /// </summary>
        /// <value>The parameter manager.</value>
        [Dependency]
        public ICodeParameterManager ParameterManager
        {
            get;
            set;
        }

        /// <summary>
        /// Reads the device application parameter values.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public IEnumerable<ParameterValue> ReadDeviceApplicationParameterValues(BinaryReader reader, IDevice device)
        {
            List<ParameterValue> deviceApplicationParameterValues = new List<ParameterValue>();

            try
            {
                this.ReadParameterValues(reader, device, deviceApplicationParameterValues, null, ParameterValueType.DeviceApplicationParameterValue);
            }
            catch (Exception)
            {
                // Any failure discards the values already collected and yields null, for example a
                // truncated stream, a short value or a checksum mismatch. Callers must check for
                // null, not for an empty sequence; an empty block with a valid checksum gives an
                // empty list.
                return null;
            }

            return deviceApplicationParameterValues;
        }

        /// <summary>
        /// Reads the les parameter values.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public IEnumerable<IParameterValue> ReadLesParameterValues(BinaryReader reader, IDevice device)
        {
            List<IParameterValue> lesParameterValues = new List<IParameterValue>();

            try
            {
                // The null first collection is never touched, because the LesParameterValue branch
                // only adds to lesParameterValues.
                this.ReadParameterValues(reader, device, null, lesParameterValues, ParameterValueType.LesParameterValue);
            }
            catch (Exception)
            {
                return null;
            }

            return lesParameterValues;
        }

        /// <summary>
        /// Selects how ReadParameterValues builds each value, and therefore which of its two
        /// collection arguments must be non-null.
        /// </summary>
        public enum ParameterValueType
        {
            DeviceApplicationParameterValue,
            LesParameterValue
        }

        /// <summary>
        /// Reads the parameter values.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="device">The device.</param>
        /// <param name="deviceApplicationParameterValues">The device application parameter values.</param>
        /// <param name="lesParameterValues">The les parameter values.</param>
        /// <param name="parameterValueType">Type of the parameter value.</param>
        private void ReadParameterValues(
            BinaryReader reader,
            IDevice device,
            ICollection<ParameterValue> deviceApplicationParameterValues,
            ICollection<IParameterValue> lesParameterValues,
            ParameterValueType parameterValueType)
        {
            var blockId = reader.ReadUInt16();
            var blockVersion = reader.ReadUInt16();
            var blockSize = reader.ReadUInt32();
            var headerByteCount = reader.ReadUInt16();
            // The CRC is chained field by field, each call seeded with the previous result, over
            // the bytes BitConverter produces for each value, so reordering any step here or in
            // the loop changes the result.
            var checksum = Checksum.GetCRCChecksum(BitConverter.GetBytes(blockId));
            checksum = Checksum.GetCRCChecksum(BitConverter.GetBytes(blockVersion), checksum);
            checksum = Checksum.GetCRCChecksum(BitConverter.GetBytes(blockSize), checksum);
            checksum = Checksum.GetCRCChecksum(BitConverter.GetBytes(headerByteCount), checksum);
            // headerByteCount includes the 10 fixed bytes just read, so only the remainder is read
            // and checksummed; a header length of 16 reads 6 more bytes. A value under 10 gives a
            // negative count, and ReadBytes throws.
            checksum = Checksum.GetCRCChecksum(reader.ReadBytes(headerByteCount - 10), checksum);
            // blockSize covers the records plus the trailing 4-byte checksum, and i counts record
            // bytes consumed. Example: blockSize 24 leaves 20 record bytes, so two records of 4
            // data bytes each (6 + 4 = 10) end the loop at exactly i = 20.
            for (uint i = 0; i < blockSize - 4; )
            {
                // get size of parameter value
                var codeDataLength = reader.ReadUInt16();

                // get index of parameter
                var index = reader.ReadUInt16();

                // get subindex of parameter
                var subIndex = reader.ReadUInt16();

                // get value groupdata
                var valueGroupData = new byte[codeDataLength];
                // Read may return fewer bytes than asked at the end of the stream, so the count is
                // checked.
                if (reader.Read(valueGroupData, 0, codeDataLength) != codeDataLength)
                {
                    throw new IOException("Could not read data of parameter value!");
                }

                // append parameter to deviceApplicationParameterValues
                var parameter = this.ParameterManager.GetCodeParameter(device, index, subIndex);
                // Records whose index/subindex pair has no parameter on this device are skipped
                // but still checksummed below, so unknown entries don't invalidate the block. A
                // null from GetParameterValue drops the record the same way.
                if (parameter != null)
                {
                    var convertedValue = this.GetParameterValue(parameter.ItemDataType, valueGroupData);

                    if (convertedValue != null)
                    {
                        if (parameterValueType == ParameterValueType.DeviceApplicationParameterValue)
                        {
                            var parameterValue = new ParameterValue(index, subIndex, convertedValue, convertedValue.GetType());
                            deviceApplicationParameterValues.Add(parameterValue);
                        }
                        else
                        {
                            // The parameter manager must also implement IParameterManager;
                            // otherwise the cast throws and the public method returns null.
                            var parameterValue = ((IParameterManager)this.ParameterManager).CreateParameterValue(parameter, null, convertedValue);
                            lesParameterValues.Add(parameterValue);
                        }
                    }
                }

                checksum = Checksum.GetCRCChecksum(BitConverter.GetBytes(codeDataLength), checksum);
                checksum = Checksum.GetCRCChecksum(BitConverter.GetBytes(index), checksum);
                checksum = Checksum.GetCRCChecksum(BitConverter.GetBytes(subIndex), checksum);
                checksum = Checksum.GetCRCChecksum(valueGroupData, checksum);
                i = i + 2U + 2U + 2U + codeDataLength;
            }

            // The stored checksum follows the last record. On a mismatch the values already added
            // stay in the collections, but the exception makes the public methods return null.
            if (reader.ReadUInt32() != checksum)
            {
                throw new IOException("Invalid checksum!");
            }
        }

        /// <summary>
        /// Gets the parameter value.
        /// </summary>
        /// <param name="itemDataType">Type of the item data.</param>
        /// <param name="deviceValueData">The device value data.</param>
        /// <returns></returns>
        private object GetParameterValue(ItemDataType itemDataType, byte[] deviceValueData)
        {
            object value = null;

            // Data shorter than the type needs makes BitConverter or the index access throw; the
            // catch traces this, and null is returned.
            try
            {
                if (itemDataType == ItemDataType.Byte)
                {
                    value = deviceValueData[0];
                }
                else if (itemDataType == ItemDataType.Word)
                {
                    // Multi-byte values are decoded from offset 0 in host byte order; bytes past
                    // the type's width are ignored.
                    value = BitConverter.ToUInt16(deviceValueData, 0);
                }
                else if (itemDataType == ItemDataType.DWord)
                {
                    value = BitConverter.ToUInt32(deviceValueData, 0);
                }
                else if (itemDataType == ItemDataType.UInt64)
                {
                    value = BitConverter.ToUInt64(deviceValueData, 0);
                }
                else if (itemDataType == ItemDataType.Bool)
                {
                    // The loop copies each of the 8 bits into an sbyte, so the result is the byte
                    // read as signed: 0x05 gives 5 and 0x81 gives -127.
                    byte byteValue = deviceValueData[0];
                    sbyte bitFlag = 1;
                    sbyte sBitFlag = 0;
                    for (int bitIndex = 0; bitIndex < 8; bitIndex++)
                    {
                        if ((byteValue & bitFlag) != 0)
                        {
                            sBitFlag = (sbyte)(sBitFlag | bitFlag);
                        }

                        bitFlag = (sbyte)(bitFlag * 2);
                    }

                    value = sBitFlag;
                }
                else if (itemDataType == ItemDataType.Int)
                {
                    value = BitConverter.ToInt16(deviceValueData, 0);
                }
                else if (itemDataType == ItemDataType.DInt)
                {
                    value = BitConverter.ToInt32(deviceValueData, 0);
                }
                else if (itemDataType == ItemDataType.Int64)
                {
                    value = BitConverter.ToInt64(deviceValueData, 0);
                }
                else if (itemDataType == ItemDataType.Real)
                {
                    value = BitConverter.ToSingle(deviceValueData, 0);
                }
                else if (itemDataType == ItemDataType.LReal)
                {
                    value = BitConverter.ToDouble(deviceValueData, 0);
                }
                else if (itemDataType == ItemDataType.Boolean)
                {
                    value = BitConverter.ToBoolean(deviceValueData, 0);
                }
                else if (itemDataType == ItemDataType.String)
                {
                    // The whole buffer is decoded, so trailing zero bytes stay in the string.
                    value = Encoding.Default.GetString(deviceValueData);
                }
                else if (itemDataType == ItemDataType.Bytes)
                {
                    value = deviceValueData;
                }
                else
                {
                    // Unsupported types land in the catch below and end as a traced null rather
                    // than an exception to the caller.
                    throw new Exception("No type conversion for " + itemDataType);
                }
            }
            catch (Exception ex)
            {
                SystemManager.GetTracing(this).Exception(ex);
            }

            return value;
        }
    }
}
