using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI900.FunctionExtensions.DeviceApplicationFile
{
    /// <summary>
    /// Reads the parameter values of an i900 parameter set file (.pprm) for a device (declared by no part; written
    /// from the device application upload that reads it). The file is the i-series parameter set that the device
    /// application writes (417): a header whose seventh word is the offset of the step header, and in the step its
    /// data start and length, then records of size, index, subindex and data. Records of parameters the device does
    /// not know are skipped.
    /// </summary>
    public static class ParameterFileReader
    {
        public static IEnumerable<IParameterValue> ReadParameterValues(string fileName, IDevice device)
        {
            var parameterManager = SystemManager.GetService<IParameterManager>();
            var parameterValues = new List<IParameterValue>();
            using (var reader = new BinaryReader(File.OpenRead(fileName)))
            {
                Stream stream = reader.BaseStream;
                stream.Seek(6 * sizeof(uint), SeekOrigin.Begin);
                uint stepPosition = reader.ReadUInt32();
                stream.Seek(stepPosition + sizeof(uint), SeekOrigin.Begin);
                uint dataStart = reader.ReadUInt32();
                uint dataLength = reader.ReadUInt32();
                stream.Seek(dataStart, SeekOrigin.Begin);
                while (stream.Position < dataStart + dataLength)
                {
                    ushort size = reader.ReadUInt16();
                    ushort index = reader.ReadUInt16();
                    ushort subIndex = reader.ReadUInt16();
                    // A record of size 0 still holds one byte.
                    byte[] data = size == 0 ? new byte[0] : reader.ReadBytes(size);
                    if (size == 0)
                    {
                        reader.ReadByte();
                    }

                    IParameter parameter = parameterManager.GetParameter(device, new IndexId(index, subIndex));
                    object value = parameter != null ? GetValue(parameter.ItemDataType, data) : null;
                    if (value != null)
                    {
                        parameterValues.Add(parameterManager.CreateParameterValue(parameter, value, value));
                    }
                }
            }

            return parameterValues;
        }

        private static object GetValue(ItemDataType dataType, byte[] data)
        {
            switch (dataType)
            {
                case ItemDataType.OctetString: return data;
                case ItemDataType.Unsigned8: return data[0];
                case ItemDataType.Integer8: return (sbyte)data[0];
                case ItemDataType.Unsigned16: return BitConverter.ToUInt16(data, 0);
                case ItemDataType.Integer16: return BitConverter.ToInt16(data, 0);
                case ItemDataType.Unsigned32: return BitConverter.ToUInt32(data, 0);
                case ItemDataType.Integer32: return BitConverter.ToInt32(data, 0);
                case ItemDataType.Unsigned64: return BitConverter.ToUInt64(data, 0);
                case ItemDataType.Integer64: return BitConverter.ToInt64(data, 0);
                case ItemDataType.Real32: return BitConverter.ToSingle(data, 0);
                case ItemDataType.Double: return BitConverter.ToDouble(data, 0);
                case ItemDataType.Boolean: return BitConverter.ToBoolean(data, 0);
                case ItemDataType.VisibleString:
                    string text = Encoding.GetEncoding("iso-8859-1").GetString(data);
                    int end = text.IndexOf('\0');
                    return end >= 0 ? text.Substring(0, end) : text;
                default: return null;
            }
        }
    }
}
