/*
 * Encodes parameter values of a device as a flat byte stream in an auxiliary file entry of the
 * project, and reads them back onto the device's code and index parameters. Each record holds a
 * parameter kind byte, two 16-bit identifiers, a value type tag and the encoded value.
 * GetParameterValueForByteArray and GetParameterValueFromByteArray are the matching encoder and
 * decoder for those values. StoreParameterValueIntoAuxFile appends one record to a caller's list.
 * LoadParameterSetFromAuxFile walks every record of the entry named by GetAuxiliaryFileName and
 * writes values that differ online, and DeleteParameterSetFromAuxFile clears that entry. Problems
 * with single records become LES messages, while exceptions caught in load, delete and the codecs
 * are shown through the engine's message service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.Parameter.Contracts;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Storage
{
    /// <summary>
    /// Holds no instance state; every member is static, so all callers use the same layout
    /// constants and helpers.
    /// </summary>
    internal abstract class LesParametersetStorage
    {
        /// <summary>
        /// Layout of one record, counted from its first byte: byte 0 is the StorageParameterType,
        /// bytes 1–2 are the code or index, bytes 3–4 are the subcode or subindex, byte 5 is the
        /// StorageItemDataType tag, and the value starts at byte 6. Code and index records share
        /// these positions, so the paired constants have equal values.
        /// </summary>
        private static readonly int OffsetParameterType = 0;
            // AuxBuffer[Offset]

        private static readonly int OffsetParameterIndex = 1;
            // AuxBuffer[Offset..Offset + 1]

        private static readonly int OffsetParameterSubIndex = 3;
            // AuxBuffer[Offset]

        private static readonly int OffsetParameterCode = 1;
            // AuxBuffer[Offset..Offset + 1]

        private static readonly int OffsetParameterSubcode = 3;
            // AuxBuffer[Offset..Offset + 1]

        private static readonly int OffsetParameterValueType = 5;
            // AuxBuffer[Offset]

        private static readonly int OffsetParameterValue = 6;
            // AuxBuffer[Offset]

        private static readonly int OffsetParameterValueStringLength = 6;
        /// <summary>
        /// Strings carry a 4-byte Int32 length at offset 6, so their characters begin at 6 + 4 =
        /// 10. For example, "AB" uses bytes 6..9 for the length 2 and bytes 10..11 for the
        /// characters.
        /// </summary>
        private static readonly int OffsetParameterValueStringStart = 10;

        /// <summary>
        /// Byte arrays use the same length-prefixed layout, so a 3-byte array makes a record of 6 +
        /// 4 + 3 = 13 bytes.
        /// </summary>
        private static readonly int OffsetParameterValueByteArrayLength = 6;
        private static readonly int OffsetParameterValueByteArrayStart = 10;


        /// <summary>
        /// An entry starts with a two-byte header (main, sub) before its first record, which is why
        /// records begin at offset 2.
        /// </summary>
        private static readonly byte FileFormatMainVersion = 1;
            // AuxBuffer[0]

        private static readonly byte FileFormatSubVersion = 0;
            // AuxBuffer[1]

        private static readonly int FileDataOffset = 2;

        /// <summary>
        /// Appends one record for parameter to byteArray and returns true. On a null value, or a
        /// value type the encoder cannot handle, it adds an error LES message for the device and
        /// returns false. Nothing is appended in that case, because the header is only written
        /// after encoding has succeeded. Code parameters are tested before index parameters, so an
        /// object implementing both is stored as a code record.
        /// </summary>
        private static bool StoreParameterValueIntoAuxFile(List<byte> byteArray, Guid deviceGuid,
            IParameter parameter,
            IParameterValue parValue)
        {
            // Checked before encoding because the encoder calls GetType on Value.
            if (parValue.Value == null)
            {
                LesMessage message = null;
                if (parameter is ICodeParameter)
                    message = new LesMessage(string.Format(Properties.Resources.StoringValueIsNull,
                        ((ICodeParameter) parameter).Code, ((ICodeParameter) parameter).SubCode),
                        Severity.Error,
                        deviceGuid);
                else
                {
                    if (parameter is IIndexParameter)
                        message = new LesMessage(string.Format(Properties.Resources.StoringValueIsNull,
                            ((IIndexParameter) parameter).Index, ((IIndexParameter) parameter).SubIndex),
                            Severity.Error,
                            deviceGuid);
                }

                SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, message);
                return false;
            }

            // Get a byte array representation for the parameter value ...
            StorageParameterValue storageParameterValue = GetParameterValueForByteArray(parValue);
            if (storageParameterValue != null)
            {
                if (parameter is ICodeParameter)
                {
                    byteArray.Add(Convert.ToByte(StorageParameterType.Code));
                    // Convert.ToUInt16 throws OverflowException for a code outside 0..65535, and
                    // this method has no catch, so the exception reaches the caller. Each
                    // identifier takes exactly two bytes to match the fixed offsets used when
                    // reading.
                    byteArray.AddRange(BitConverter.GetBytes(Convert.ToUInt16(((ICodeParameter) parameter).Code)));
                    byteArray.AddRange(BitConverter.GetBytes(Convert.ToUInt16(((ICodeParameter) parameter).SubCode)));
                }
                else if (parameter is IIndexParameter)
                {
                    byteArray.Add(Convert.ToByte(StorageParameterType.Index));
                    byteArray.AddRange(BitConverter.GetBytes(Convert.ToUInt16(((IIndexParameter) parameter).Index)));
                    byteArray.AddRange(BitConverter.GetBytes(Convert.ToUInt16(((IIndexParameter) parameter).SubIndex)));
                }

                // The tag is converted to one byte; every StorageItemDataType value is at most
                // 200, so it fits.
                byteArray.Add(Convert.ToByte(storageParameterValue.ByteArrayType));
                // For strings and arrays these bytes already begin with their 4-byte length
                // prefix.
                byteArray.AddRange(storageParameterValue.ByteArrayValue);
            }
            else
            {
                LesMessage message = null;
                if (parameter is ICodeParameter)
                    message = new LesMessage(string.Format(Properties.Resources.StoringUnknownDatatype,
                        parameter.ValueDataType.Name, ((ICodeParameter) parameter).Code,
                        ((ICodeParameter) parameter).SubCode),
                        Severity.Error,
                        deviceGuid);
                else
                {
                    if (parameter is IIndexParameter)
                        message = new LesMessage(string.Format(Properties.Resources.StoringUnknownDatatype,
                            parameter.ValueDataType.Name, ((IIndexParameter) parameter).Index,
                            ((IIndexParameter) parameter).SubIndex),
                            Severity.Error,
                            deviceGuid);
                }

                SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the entry for deviceGuid from the primary project and applies each stored value to
        /// lesDevice. Without a primary project or without an entry nothing happens, and the soft
        /// PLC marking at the end does not run either. Any exception not handled per record, such
        /// as a failing code parameter read, aborts the rest of the load and is shown through the
        /// engine's message service.
        /// </summary>
        public static void LoadParameterSetFromAuxFile(Guid deviceGuid, LesDevice lesDevice)
        {
            string fileName = GetAuxiliaryFileName(deviceGuid);
            try
            {
                if (SystemInstances.Engine.Projects.PrimaryProject != null)
                {
                    int hProject = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                    // Make sure that all virtual device hierarchies are in sync with the user-defined
                    // device hierarchies as the SoftPlcDevices from the *.lxd may not have been fully loaded yet...
                    LesControllerDevice lesControllerDevice = lesDevice as LesControllerDevice;
                    // Must run before the records are applied, so that SoftPlcParameterDevices is
                    // complete when soft PLC values are set below.
                    if (lesControllerDevice != null)
                        lesControllerDevice.EnsureSoftPlcDevicesConsistent();
                    if (SystemInstances.ObjectMgr.ExistsAuxiliaryFileEntry(hProject, fileName))
                    {
                        MemoryStream memoryStream = new MemoryStream();
                        SystemInstances.ObjectMgr.GetAuxiliaryFileEntry(hProject, fileName, memoryStream);
                        memoryStream.Flush();
                        memoryStream.Position = 0;
                        byte[] Auxbuff = memoryStream.ToArray();
                        memoryStream.Close();
                        memoryStream.Dispose();
                        // An entry shorter than two bytes throws IndexOutOfRangeException here,
                        // and the outer catch reports it.
                        byte
                            AuxBuffMainVersion =
                                Auxbuff[0]; // We assume that 'AuxBuffMainVersion' is currently 1 --> Compatibility!
                        byte AuxBuffSubVersion = Auxbuff[1];

                        // This local hides the static field of the same name; both are 2, the size
                        // of the version header.
                        int FileDataOffset = 2; // The offset of the actual file data (1st byte).
                        int FileSize = Auxbuff.Length; // The actual file size.

                        ICodeParameterManager codeDdService =
                            APEnvironment.EngineeringSystemProvider.CodeParameterManager;
                        IIndexParameterManager indexDdService =
                            APEnvironment.EngineeringSystemProvider.IndexParameterManager;
                        ISoftPlcParamDeviceManager softPlcParamDeviceManager =
                            APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager;

                        int ParameterValueSize; // The size (byte) of the current parameter value
                        // Each step advances by 5 + value size + 1, that is, the six header bytes
                        // plus the value. Example: an Int32 record at offset 2 ends at 11, so the
                        // next one starts at 12. A following Bool record spans 12..18, and in a
                        // 19-byte entry the loop ends there.
                        for (int i = FileDataOffset; i < FileSize; i += OffsetParameterValueType + ParameterValueSize + 1)
                        {
                            // The value is decoded before the parameter kind is checked, because
                            // its size is needed to step to the next record and both kinds keep
                            // the value at the same offset.
                            object oValue = GetParameterValueFromByteArray(Auxbuff, i, out ParameterValueSize);

                            if (Auxbuff[i + OffsetParameterType] == (byte) StorageParameterType.Code) // Code
                            {
                                int iCode = BitConverter.ToUInt16(Auxbuff, i + OffsetParameterCode);
                                int iSubCode = BitConverter.ToUInt16(Auxbuff, i + OffsetParameterSubcode);

                                if (oValue == null)
                                {
                                    LesMessage message = new LesMessage(
                                        string.Format(Properties.Resources.StoringValueNotRead, iCode, iSubCode),
                                        Severity.Error, deviceGuid);
                                    SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, message);
                                    // After a null value the size is 0 and later record boundaries
                                    // are unknown, so the loop stops rather than read misaligned
                                    // data. The soft PLC marking below still runs.
                                    break;
                                }

                                ICodeParameter cdParameter =
                                    codeDdService.GetCodeParameter(lesDevice.Device, iCode, iSubCode);
                                if (cdParameter != null)
                                {
                                    IParameterValue cdParameterValue =
                                        codeDdService.CreateParameterValue(cdParameter, oValue, null);

                                    // The online value is read and written back only when Compare
                                    // reports a difference, so unchanged parameters are not
                                    // rewritten. Unlike the index branch, a failure here has no
                                    // local catch and ends the whole load.
                                    if (
                                        codeDdService.Read(cdParameter,
                                            ParameterValueDataSource.Online).ParameterValue.
                                            Compare(cdParameterValue) !=
                                        0)
                                    {
                                        codeDdService.Write(cdParameterValue, ParameterValueDataSource.Online);
                                    }
                                }
                                else
                                {
                                    // A code parameter the device does not have is reported, and
                                    // the loop goes on with the next record.
                                    LesMessage message = new LesMessage(
                                        string.Format(Properties.Resources.StoringParameterNotExist,
                                            iCode, iSubCode), Severity.Error, deviceGuid);
                                    SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, message);
                                }
                            }
                            else
                            {
                                // Any kind byte other than Code (0) is handled as an index record.
                                int iIndex = BitConverter.ToUInt16(Auxbuff, i + OffsetParameterIndex);
                                // The subindex is taken from the one byte at offset 3, which gives
                                // a value of 0..255.
                                int iSubIndex = Auxbuff[i + OffsetParameterSubIndex];

                                if (oValue == null)
                                {
                                    LesMessage message = new LesMessage(
                                        string.Format(Properties.Resources.StoringValueNotRead,
                                            iIndex, iSubIndex),
                                        Severity.Error, deviceGuid);
                                    SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, message);
                                    break;
                                }

                                // Records whether soft PLC storage took the value, so that a
                                // missing index parameter is not reported in that case.
                                bool parameterValueSet = false;
                                if (lesDevice is LesControllerDevice)
                                {
                                    LesControllerDevice lesController = (LesControllerDevice) lesDevice;
                                    // Soft PLC values are stored on the controller's soft PLC
                                    // devices. The regular index lookup below still runs, so one
                                    // value can be applied both ways.
                                    if (softPlcParamDeviceManager.IsSoftPlcParameter(iIndex))
                                    {
                                        softPlcParamDeviceManager.SetOrAddNewSoftPlcParameterValue(
                                            lesController.SoftPlcParameterDevices, iIndex, iSubIndex, oValue);
                                        parameterValueSet = true;
                                    }
                                }

                                IIndexParameter ipParameter =
                                    indexDdService.GetIndexParameter(lesDevice.Device, iIndex, iSubIndex);
                                if (ipParameter != null)
                                {
                                    IParameterValue ipParameterValue =
                                        indexDdService.CreateParameterValue(ipParameter, oValue, null);

                                    IParameterResult result =
                                        indexDdService.Read(ipParameter, ParameterValueDataSource.Online);
                                    // Compare and write are guarded for each record, so a failure
                                    // is reported with its exception text and the loop continues
                                    // with the next record.
                                    try
                                    {
                                        if (result.ParameterValue.Compare(ipParameterValue) != 0)
                                        {
                                            indexDdService.Write(ipParameterValue, ParameterValueDataSource.Online);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LesMessage message = new LesMessage(
                                            string.Format(Properties.Resources.StoringParameterCompare,
                                                iIndex, iSubIndex, ex.Message), Severity.Error, deviceGuid);
                                        SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, message);
                                    }
                                }
                                else
                                {
                                    // Reported only when neither the index parameter nor the soft
                                    // PLC path accepted the value.
                                    if (!parameterValueSet)
                                    {
                                        LesMessage message = new LesMessage(
                                            string.Format(Properties.Resources.StoringParameterNotExist,
                                                iIndex, iSubIndex), Severity.Error, deviceGuid);
                                        SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, message);
                                    }
                                }
                            }
                        }

                        // "Mark" all SoftPlc devices as "LoadParameterValue executed" (called once when loading an LXD)
                        if (lesDevice is LesControllerDevice)
                        {
                            // Runs after the loop, including when it stopped early on an
                            // unreadable value, but is skipped when an exception leaves the try.
                            foreach (ISoftPlcParameterDevice softPlcDevice in ((LesControllerDevice) lesDevice)
                                .SoftPlcParameterDevices)
                            {
                                softPlcDevice.SetParameterValuesLoaded();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(
                    $"An error occurs in methode LesParameterStorage.LoadParameterSetFromAuxFile\n\nError Message:\n{ex.Message}");
            }
        }

        /// <summary>
        /// Clears the entry for deviceGuid only if it exists. Without a primary project, reading
        /// Handle throws NullReferenceException, which the catch reports like any other error.
        /// </summary>
        public static void DeleteParameterSetFromAuxFile(Guid deviceGuid)
        {
            // When dropping a controller into the project tree that has parameters
            // stored in its auxiliary files, and answering with "No" when asked for replacing existing 
            // parameters, auxiliary files matching the controller will be deleted by calling this method.
            try
            {
                string fileName = GetAuxiliaryFileName(deviceGuid); 
                int hProject = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                if (SystemInstances.ObjectMgr.ExistsAuxiliaryFileEntry(hProject, fileName))
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    // ReSharper disable once RedundantArgumentDefaultValue
                    SystemInstances.ObjectMgr.PutAuxiliaryFileEntry(hProject, fileName, null);
                }
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// These numbers are written to and read from entries as the value type byte, so changing
        /// one makes existing entries decode differently. Empty and Date have no case in the
        /// encoder or the decoder, and a record tagged with either decodes to null.
        /// </summary>
        private enum StorageItemDataType
        {
            Empty = 0,
            Int16 = 2,
            Int32 = 3,
            Float = 4,
            Double = 5,
            Date = 7,
            String = 8,
            Bool = 11,
            SByte = 16,
            Byte = 17,
            UInt16 = 18,
            UInt32 = 19,
            Int64 = 101,
            UInt64 = 102,
            Array = 200
        }

        /// <summary>
        /// Stored as the first byte of each record; the loader only tells Code apart from every
        /// other value.
        /// </summary>
        private enum StorageParameterType
        {
            Code = 0,
            Index = 1
        }

        #region Helper methods

        /// <summary>
        /// Pairs the encoded value bytes with their type tag. The bytes exclude the record header
        /// and, for strings and arrays, include the length prefix. Neither field changes after
        /// construction.
        /// </summary>
        private class StorageParameterValue
        {
            private byte[] byteArrayValue;

            private StorageItemDataType byteArrayType;

            public StorageParameterValue(byte[] byteArrayValue, StorageItemDataType byteArrayType)
            {
                this.byteArrayValue = byteArrayValue;
                this.byteArrayType = byteArrayType;
            }

            public byte[] ByteArrayValue
            {
                get { return byteArrayValue; }
            }

            public StorageItemDataType ByteArrayType
            {
                get { return byteArrayType; }
            }
        }

        /// <summary>
        /// Chooses an encoding from the TypeCode of the value's runtime type and returns null for
        /// anything it cannot store. Decimal, char, DateTime and similar types fall to default, and
        /// objects other than byte[] leave the switch and reach the final return. An exception, for
        /// example from a null Value, is shown through the engine's message service and also yields
        /// null.
        /// </summary>
        private static StorageParameterValue GetParameterValueForByteArray(IParameterValue parameterValue)
        {
            try
            {
                switch (Type.GetTypeCode(parameterValue.Value.GetType()))
                {
                    case TypeCode.SByte:
                        // Only the first of the two bytes is kept, and the decoder reads that byte
                        // back as sbyte. Example: -1 becomes Int16 -1, with bytes 0xFF 0xFF; the
                        // first byte 0xFF reads back as (sbyte)0xFF = -1.
                        byte[] sbBytes = BitConverter.GetBytes(Convert.ToInt16((sbyte) parameterValue.Value));
                        return new StorageParameterValue(new byte[] {sbBytes[0]}, StorageItemDataType.SByte);
                    case TypeCode.Int16:
                        return new StorageParameterValue(BitConverter.GetBytes((short) parameterValue.Value),
                            StorageItemDataType.Int16);
                    case TypeCode.Int32:
                        return new StorageParameterValue(BitConverter.GetBytes((int) parameterValue.Value),
                            StorageItemDataType.Int32);
                    case TypeCode.Int64:
                        return new StorageParameterValue(BitConverter.GetBytes((long) parameterValue.Value),
                            StorageItemDataType.Int64);
                    case TypeCode.Byte:
                        return new StorageParameterValue(new byte[] {((byte) parameterValue.Value)},
                            StorageItemDataType.Byte);
                    case TypeCode.Boolean:
                        // BitConverter.GetBytes(bool) yields one byte, which matches sizeof(bool)
                        // = 1 in the decoder.
                        return new StorageParameterValue(BitConverter.GetBytes((bool) parameterValue.Value),
                            StorageItemDataType.Bool);
                    case TypeCode.UInt16:
                        return new StorageParameterValue(BitConverter.GetBytes((ushort) parameterValue.Value),
                            StorageItemDataType.UInt16);
                    case TypeCode.UInt32:
                        return new StorageParameterValue(BitConverter.GetBytes((uint) parameterValue.Value),
                            StorageItemDataType.UInt32);
                    case TypeCode.UInt64:
                        return new StorageParameterValue(BitConverter.GetBytes((ulong) parameterValue.Value),
                            StorageItemDataType.UInt64);
                    case TypeCode.Double:
                        // Float Values
                        return new StorageParameterValue(BitConverter.GetBytes((double) parameterValue.Value),
                            StorageItemDataType.Double);
                    case TypeCode.Single:
                        return new StorageParameterValue(BitConverter.GetBytes((float) parameterValue.Value),
                            StorageItemDataType.Float);
                    case TypeCode.String:
                        // String Value (Array of Char)
                        byte[] stringBytes = new ASCIIEncoding().GetBytes((string) parameterValue.Value);

                        List<byte> listBytes = new List<byte>(stringBytes.Length + 4);
                        // A 4-byte Int32 length comes first. For "AB" this gives the length 2
                        // followed by two bytes, 6 bytes in all.
                        listBytes.AddRange(BitConverter.GetBytes(stringBytes.Length));
                        listBytes.AddRange(stringBytes);
                        return new StorageParameterValue(listBytes.ToArray(), StorageItemDataType.String);

                    case TypeCode.Object:
                        // byte[] has TypeCode.Object, so it is recognized here by a type test. Any
                        // other object breaks out and gets null.
                        if (parameterValue.Value is byte[])
                        {
                            List<byte> byteBytes = new List<byte>();
                            byteBytes.AddRange(
                                BitConverter.GetBytes(Convert.ToInt32(((byte[]) (parameterValue.Value)).Length)));
                            byteBytes.AddRange((byte[]) parameterValue.Value);
                            return new StorageParameterValue(byteBytes.ToArray(), StorageItemDataType.Array);
                        }
                        else
                            break;
                    default:
                        return null;
                }
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// pos is the start of a record, not of the value. The method returns the decoded value and
        /// sets valueSize to the bytes that follow the type byte. It returns null with valueSize 0
        /// for an unknown tag, and for strings and arrays valueSize includes the 4-byte prefix.
        /// </summary>
        private static object GetParameterValueFromByteArray(byte[] byteArray, int pos, out int valueSize)
        {
            valueSize = 0;

            try
            {
                StorageItemDataType valueType = (StorageItemDataType) byteArray[pos + OffsetParameterValueType];
                switch (valueType)
                {
                    case StorageItemDataType.SByte:
                        sbyte sb = (sbyte) byteArray[pos + OffsetParameterValue];
                        valueSize = sizeof(sbyte);
                        return sb;
                    case StorageItemDataType.Int16:
                        valueSize = sizeof(short);
                        return BitConverter.ToInt16(byteArray, pos + OffsetParameterValue);
                    case StorageItemDataType.Int32:
                        valueSize = sizeof(int);
                        return BitConverter.ToInt32(byteArray, pos + OffsetParameterValue);
                    case StorageItemDataType.Int64:
                        valueSize = sizeof(long);
                        return BitConverter.ToInt64(byteArray, pos + OffsetParameterValue);
                    case StorageItemDataType.Byte:
                        valueSize = sizeof(byte);
                        return byteArray[pos + OffsetParameterValue];
                    case StorageItemDataType.Bool:
                        valueSize = sizeof(bool);
                        return BitConverter.ToBoolean(byteArray, pos + OffsetParameterValue);
                    case StorageItemDataType.UInt16:
                        valueSize = sizeof(ushort);
                        return BitConverter.ToUInt16(byteArray, pos + OffsetParameterValue);
                    case StorageItemDataType.UInt32:
                        valueSize = sizeof(uint);
                        return BitConverter.ToUInt32(byteArray, pos + OffsetParameterValue);
                    case StorageItemDataType.UInt64:
                        valueSize = sizeof(ulong);
                        return BitConverter.ToUInt64(byteArray, pos + OffsetParameterValue);
                    case StorageItemDataType.Double:
                        valueSize = sizeof(double);
                        return BitConverter.ToDouble(byteArray, pos + OffsetParameterValue);
                    case StorageItemDataType.Float:
                        valueSize = sizeof(float);
                        return BitConverter.ToSingle(byteArray, pos + OffsetParameterValue);
                    case StorageItemDataType.String:
                        // String Value (Array of Char)
                        ASCIIEncoding enc = new ASCIIEncoding();
                        // For "AB" at record position pos, the length 2 is read from pos + 6 and
                        // the text from pos + 10, giving valueSize 4 + 2 = 6.
                        int iStringLength = BitConverter.ToInt32(byteArray, pos + OffsetParameterValueStringLength);
                        valueSize = sizeof(int) + iStringLength;
                        // A length that runs past the buffer makes GetString throw. The catch then
                        // returns null, which the loader treats as an unreadable value.
                        return enc.GetString(byteArray, pos + OffsetParameterValueStringStart, iStringLength);
                    case StorageItemDataType.Array:
                        int iByteArrayLength =
                            BitConverter.ToInt32(byteArray, pos + OffsetParameterValueByteArrayLength);
                        valueSize = sizeof(int) + iByteArrayLength;

                        // A negative length throws when the array is created, and a length past
                        // the buffer throws while copying. Both end in the catch below and yield
                        // null.
                        byte[] bytes = new byte[iByteArrayLength];
                        for (int j = 0; j < iByteArrayLength; j++)
                        {
                            bytes[j] = byteArray[pos + OffsetParameterValueByteArrayStart + j];
                        }

                        return bytes;
                    default:
                        return null;
                }
            }
            catch (Exception ex)
            {
                // The exception text is shown to the user and null is returned. Any valueSize set
                // before the failure is kept.
                SystemInstances.Engine.MessageService.Error(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Load and delete build the entry name from the device GUID in the same way.
        /// Guid.ToString() gives the 36-character hyphenated form, so the name has 40 characters.
        /// </summary>
        private static string GetAuxiliaryFileName(Guid deviceGuid)
        {
            return $"LES_{deviceGuid.ToString()}";
        }

        #endregion
    }
}
