/*
 * Writes a parameter set file with this layout: a header of 16-bit block offsets, one descriptor
 * block for each part of the device (control card, two extension modules, safety module, then CAN,
 * IO, metadata and reserved blocks), then parameter records, then a trailing CRC.
 * WriteParametersetFile appends every field in order with zero placeholders. It uses
 * WriteAtPosition to seek back and fill offsets, lengths and per-block CRCs once known, always
 * returning to the end. Parameters are sorted by CodeId and split by code range among the control
 * card and whichever modules are fitted. WriteParameter writes each record using bytes from
 * GetDataBytes. Offsets come straight from stream positions, and the final CRC reads the stream
 * back from offset 0, so the writer's stream must be seekable and readable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.DeviceApplication.DeviceStrategies
{
    internal class PsfFileGenerator
    {
        private readonly ITracing tracing;

        /// <summary>
        /// Marked for Unity property injection. Both managers are used below without null checks,
        /// so they must be set before WriteParametersetFile runs.
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        [Dependency]
        public IDeviceModuleManager DeviceModuleManager { get; set; }

        /// <summary>
        /// Calls SystemManager.InjectServices on this instance after setting up tracing.
        /// </summary>
        public PsfFileGenerator()
        {
            tracing = SystemManager.GetTracing(this);
            SystemManager.InjectServices(this);
        }

        /// <summary>
        /// Returns false without writing anything when an argument is null. If anything throws, it
        /// traces the exception and returns false, and the stream may already hold a partial file.
        /// A CodeId that appears twice in parameterValues makes SortedList.Add throw, so the whole
        /// write fails.
        /// </summary>
        public bool WriteParametersetFile(BinaryWriter writer, IDevice device, IEnumerable<IParameterValue> parameterValues)
        {
            if (writer == null || device == null || parameterValues == null)
            {
                return false;
            }

            bool result = true;
            try
            {
                // If GetLxd returns null, the Identity access below throws and the method returns
                // false.
                LXDDevice lxdDevice = LxdDescriptionManager.GetLxd(device);
                // These zero-filled type and version fields are written for empty slots and for
                // blocks that never carry an identity.
                byte[] emptyProductType = new byte[18];
                byte[] emptySoftwareVersion = new byte[14];

                // INTRO + DEVICE INFO
                writer.Write((UInt16)1);                                                // Informationsblock in Folge enthaltener Parameter-Informationen (1: ohne Index und Code; 2: mit Index; 3: mit Code)
                writer.Write((UInt16)4);                                                // Versionsnummer uber Payload-Aufbau
                // Offset 4 is named checksumPosition but receives the payload length near the end:
                // all record bytes plus the 4-byte trailing CRC.
                long checksumPosition = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Länge der Payload-Daten inkl. Pruefsumme
                // Offset 8 receives the absolute offset where the parameter records begin, cast to
                // UInt16.
                long totalParametersCountPosition = writer.BaseStream.Position;
                writer.Write((UInt16)0);                                                // Startposition der Parameter-Daten auf Byteebene
                // Offsets 10 through 24 receive each block's start offset as that block is
                // written. With an empty stream they come out as 32, 76, 120, 164, 208, 244, 262
                // and 280.
                long tagPositionControllCard = writer.BaseStream.Position;
                writer.Write((UInt16)0);                                                // Startposition ControlCard (CC) im Block auf Byteebene
                long tagPositionExtensionModule1 = writer.BaseStream.Position;
                writer.Write((UInt16)0);                                                // Startposition Extension Module1 (EM1) im Block auf Byteebene
                long tagPositionExtensionModule2 = writer.BaseStream.Position;
                writer.Write((UInt16)0);                                                // Startposition Extension Module2 (EM2) im Block auf Byteebene
                long tagPositionSafetyModule = writer.BaseStream.Position;
                writer.Write((UInt16)0);                                                // Startposition Safety Module (SM) im Block auf Byteebene
                long tagPositionCanRealValueBlock = writer.BaseStream.Position;
                writer.Write((UInt16)0);                                                // Startposition CAN real values im Block auf Byteebene
                long tagPositionIos = writer.BaseStream.Position;
                writer.Write((UInt16)0);                                                // Startposition IOs im Block auf Byteebene
                long tagPositionMetaData = writer.BaseStream.Position;
                writer.Write((UInt16)0);                                                // Startposition MetaData im Block auf Byteebene
                long tagPositionReservedBlock = writer.BaseStream.Position;
                writer.Write((UInt16)0);                                                // Startposition Reserved-Block im Block auf Byteebene
                writer.Write((UInt16)0);                                                // Reserved 0         
                writer.Write((UInt16)0);                                                // Reserved 1         
                writer.Write((UInt16)0);                                                // Reserved 2         

                // The control card's type field comes from the TypeKeyControlCard property of the
                // device identity, while module blocks use their EncodedType.
                byte[] productTypeBytes = GetTypeKeyByteArray(lxdDevice.Identity);
                byte[] softwareVersionBytes = GetSoftwareVersionByteArray(lxdDevice.Identity.LanrovelSoftwareIdentification);
                // WriteAtPosition returns to the end of the stream, so the block's fields follow
                // straight after the header.
                WriteAtPosition(writer, tagPositionControllCard, (UInt16)writer.BaseStream.Position);
                writer.Write(productTypeBytes);                                         // Produkt-Typ
                writer.Write(softwareVersionBytes);                                     // Software-Version
                // Each 44-byte descriptor block ends in three UInt32 placeholders. They are
                // patched later with the block's running record CRC, its data length and its
                // absolute data start.
                long totalTagCountPositionCC = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Gesamtzahl der Payload-Parameter-Datum-Tags
                long paramDataLengthCC = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Länge der Parameter-Daten im Block auf Byteebene
                long dataPositionCC = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Start der Parameter-Daten im Block als Offset auf Byteebene

                // EM1
                ISlot slotExtensionModule1 = DeviceModuleManager.GetSlot(device, "Slot_ExtensionModule_1");
                IDeviceModule extensionModule1 = DeviceModuleManager.GetDeviceModule(slotExtensionModule1);
                if (extensionModule1 == null)
                {
                    productTypeBytes = emptyProductType;
                    softwareVersionBytes = emptySoftwareVersion;
                }
                else
                {
                    LXDDeviceModuleBase lxdExtensionModule1 = LxdDescriptionManager.GetLxd(extensionModule1);
                    productTypeBytes = GetProductTypeByteArray(lxdExtensionModule1.Identity.LanrovelSoftwareIdentification);
                    softwareVersionBytes = GetSoftwareVersionByteArray(lxdExtensionModule1.Identity.LanrovelSoftwareIdentification);
                }
                WriteAtPosition(writer, tagPositionExtensionModule1, (UInt16)writer.BaseStream.Position);
                writer.Write(productTypeBytes);                                         // Produkt-Typ
                writer.Write(softwareVersionBytes);                                     // Software-Version
                long totalTagCountPositionEM1 = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Gesamtzahl der Payload-Parameter-Datum-Tags
                long paramDataLengthEM1 = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Länge der Parameter-Daten im Block auf Byteebene
                long dataPositionEM1 = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Start der Parameter-Daten im Block als Offset auf Byteebene

                // EM2
                ISlot slotExtensionModule2 = DeviceModuleManager.GetSlot(device, "Slot_ExtensionModule_2");
                IDeviceModule extensionModule2 = DeviceModuleManager.GetDeviceModule(slotExtensionModule2);
                if (extensionModule2 == null)
                {
                    productTypeBytes = emptyProductType;
                    softwareVersionBytes = emptySoftwareVersion;
                }
                else
                {
                    LXDDeviceModuleBase lxdExtensionModule2 = LxdDescriptionManager.GetLxd(extensionModule2);
                    productTypeBytes = GetProductTypeByteArray(lxdExtensionModule2.Identity.LanrovelSoftwareIdentification);
                    softwareVersionBytes = GetSoftwareVersionByteArray(lxdExtensionModule2.Identity.LanrovelSoftwareIdentification);
                }
                WriteAtPosition(writer, tagPositionExtensionModule2, (UInt16)writer.BaseStream.Position);
                writer.Write(productTypeBytes);                                         // Produkt-Typ
                writer.Write(softwareVersionBytes);                                     // Software-Version
                long totalTagCountPositionEM2 = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Gesamtzahl der Payload-Parameter-Datum-Tags
                long paramDataLengthEM2 = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Länge der Parameter-Daten im Block auf Byteebene
                long dataPositionEM2 = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Start der Parameter-Daten im Block als Offset auf Byteebene

                // Safety Module
                ISlot slotSafetyModule = DeviceModuleManager.GetSlot(device, "Slot_SafetyModule");
                IDeviceModule safetyModule = DeviceModuleManager.GetDeviceModule(slotSafetyModule);

                if (safetyModule == null)
                {
                    productTypeBytes = emptyProductType;
                    softwareVersionBytes = emptySoftwareVersion;
                }
                else
                {
                    LXDDeviceModuleBase lxdSafetyModule = LxdDescriptionManager.GetLxd(safetyModule);
                    productTypeBytes = GetProductTypeByteArray(lxdSafetyModule.Identity.LanrovelSoftwareIdentification);
                    softwareVersionBytes = GetSoftwareVersionByteArray(lxdSafetyModule.Identity.LanrovelSoftwareIdentification);
                }
                WriteAtPosition(writer, tagPositionSafetyModule, (UInt16)writer.BaseStream.Position);
                writer.Write(emptyProductType);                                         // Produkt-Typ
                writer.Write(emptySoftwareVersion);                                     // Software-Version
                long totalTagCountPositionSM = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Gesamtzahl der Payload-Parameter-Datum-Tags
                long paramDataLengthSM = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Länge der Parameter-Daten im Block auf Byteebene
                long dataPositionSM = writer.BaseStream.Position;
                writer.Write((UInt32)0);                                                // Start der Parameter-Daten im Block als Offset auf Byteebene

                // CAN real values
                WriteAtPosition(writer, tagPositionCanRealValueBlock, (UInt16)writer.BaseStream.Position);
                writer.Write(emptyProductType);                                         // Produkt-Typ
                writer.Write(emptySoftwareVersion);                                     // Software-Version
                writer.Write((UInt32)0);                                                // Anzahl der Payload-Parameter-Datum-Tags

                // IOs
                WriteAtPosition(writer, tagPositionIos, (UInt16)writer.BaseStream.Position);
                writer.Write(emptyProductType);                                         // Produkt-Typ

                // MetaData
                WriteAtPosition(writer, tagPositionMetaData, (UInt16)writer.BaseStream.Position);
                writer.Write(emptyProductType);                                         // Produkt-Typ

                // Reserved block
                WriteAtPosition(writer, tagPositionReservedBlock, (UInt16)writer.BaseStream.Position);
                writer.Write(emptySoftwareVersion);                                     // Software-Version
                writer.Write((UInt32)0);                                                // Anzahl der Payload-Parameter-Datum-Tags

                // Reserved
                writer.Write(new byte[128]);                                            // Reserved

                // The current position is the start of the records, and this value is stored at
                // offset 8.
                WriteAtPosition(writer, totalParametersCountPosition, (UInt16)writer.BaseStream.Position);
                // Codes 13000-13999 get their own block only when extension module 1 is fitted and
                // its description is an LXDDeviceModule. Otherwise those codes stay in the control
                // card block, and the EM1 CRC, length and data start fields remain zero.
                bool hasPossibleExtensionModule14000 = false;
                if (extensionModule1 != null)
                {
                    LXDDeviceModuleBase lxdExtensionModule1 = LxdDescriptionManager.GetLxd(extensionModule1);
                    hasPossibleExtensionModule14000 = (lxdExtensionModule1 is LXDDeviceModule);
                }

                // The same rule applies to codes 14000-14999 and extension module 2.
                bool hasPossibleExtensionModule15000 = false;
                if (extensionModule2 != null)
                {
                    LXDDeviceModuleBase lxdExtensionModule2 = LxdDescriptionManager.GetLxd(extensionModule2);
                    hasPossibleExtensionModule15000 = (lxdExtensionModule2 is LXDDeviceModule);
                }

                // Codes 15000-15199 move to the safety block only when HasActiveElements matches
                // the fitted safety module's encoded type.
                bool moduleEsmInstalled = HasActiveElements(safetyModule);

                // Sorting by CodeId fixes the record order within every block. Each Id must cast
                // to CodeId, and a failed cast or duplicate key aborts the whole file.
                var parameterValuesSorted = new SortedList<CodeId, IParameterValue>();
                foreach (IParameterValue parameterValue in parameterValues)
                {
                    parameterValuesSorted.Add((CodeId) parameterValue.Parameter.Id, parameterValue);
                }

                long dataStartPosition = writer.BaseStream.Position;
                // The control card's data start is the same offset stored in the header at offset
                // 8.
                WriteAtPosition(writer, dataPositionCC, Convert.ToUInt32(dataStartPosition));

                // ControllCard
                uint cardChecksum = UInt32.MaxValue;
                foreach (KeyValuePair<CodeId, IParameterValue> pair in parameterValuesSorted)
                {
                    CodeId codeId = pair.Key;
                    IParameterValue parameterValue = pair.Value;
                    // A code is written here unless a fitted module claims its range. For example,
                    // code 13500 is written here when slot 1 holds no LXDDeviceModule, and in the
                    // EM1 block when it does. Codes below 13000 and from 15200 up are always
                    // written here.
                    if ((
                        (!hasPossibleExtensionModule14000 || (codeId.Code < 13000 || codeId.Code >= 14000)) &&
                        (!hasPossibleExtensionModule15000 || (codeId.Code < 14000 || codeId.Code >= 15000)) &&
                        (!moduleEsmInstalled || (codeId.Code < 15000 || codeId.Code >= 15200))))
                    {
                        cardChecksum = WriteParameter(writer, parameterValue, cardChecksum);
                    }
                }

                // The block CRC goes into the first placeholder after the software version, and
                // the length is the number of bytes appended since dataStartPosition.
                WriteAtPosition(writer, totalTagCountPositionCC, cardChecksum);
                WriteAtPosition(writer, paramDataLengthCC, Convert.ToUInt32(writer.BaseStream.Position - dataStartPosition));

                // EM1
                if (hasPossibleExtensionModule14000)
                {
                    // Module records follow the previous block's records directly, so each block's
                    // data start is the current end of the stream.
                    long dataStartPositionEm1 = writer.BaseStream.Position;
                    WriteAtPosition(writer, dataPositionEM1, Convert.ToUInt32(dataStartPositionEm1));
                    uint em1Checksum = UInt32.MaxValue;
                    foreach (KeyValuePair<CodeId, IParameterValue> pair in parameterValuesSorted)
                    {
                        CodeId codeId = pair.Key;
                        IParameterValue parameterValue = pair.Value;
                        // This range matches the one the control card loop excluded, so no
                        // parameter is written twice.
                        if ((codeId.Code >= 13000 && codeId.Code < 14000))
                        {
                            em1Checksum = WriteParameter(writer, parameterValue, em1Checksum);
                        }
                    }
                    WriteAtPosition(writer, totalTagCountPositionEM1, em1Checksum);
                    WriteAtPosition(writer, paramDataLengthEM1, Convert.ToUInt32(writer.BaseStream.Position - dataStartPositionEm1));
                }

                // EM2
                if (hasPossibleExtensionModule15000)
                {
                    long dataStartPositionEm2 = writer.BaseStream.Position;
                    WriteAtPosition(writer, dataPositionEM2, Convert.ToUInt32(dataStartPositionEm2));
                    uint em2Checksum = UInt32.MaxValue;
                    foreach (KeyValuePair<CodeId, IParameterValue> pair in parameterValuesSorted)
                    {
                        CodeId codeId = pair.Key;
                        IParameterValue parameterValue = pair.Value;
                        if ((codeId.Code >= 14000 && codeId.Code < 15000))
                        {
                            em2Checksum = WriteParameter(writer, parameterValue, em2Checksum);
                        }
                    }
                    WriteAtPosition(writer, totalTagCountPositionEM2, em2Checksum);
                    WriteAtPosition(writer, paramDataLengthEM2, Convert.ToUInt32(writer.BaseStream.Position - dataStartPositionEm2));
                }

                // SM
                if (moduleEsmInstalled)
                {
                    // The safety block is written last, so its records end just before the
                    // trailing CRC.
                    long dataStartPositionSm = writer.BaseStream.Position;
                    WriteAtPosition(writer, dataPositionSM, Convert.ToUInt32(dataStartPositionSm));
                    uint smChecksum = UInt32.MaxValue;
                    foreach (KeyValuePair<CodeId, IParameterValue> pair in parameterValuesSorted)
                    {
                        CodeId codeId = pair.Key;
                        IParameterValue parameterValue = pair.Value;
                        if ((codeId.Code >= 15000 && codeId.Code < 15200))
                        {
                            smChecksum = WriteParameter(writer, parameterValue, smChecksum);
                        }
                    }

                    WriteAtPosition(writer, totalTagCountPositionSM, smChecksum);
                    WriteAtPosition(writer, paramDataLengthSM, Convert.ToUInt32(writer.BaseStream.Position - dataStartPositionSm));
                }

                // The payload length counts every byte from the first record to the end, plus 4
                // for the CRC about to be appended. For example, 100 bytes of records from offset
                // 426 give 526 - 426 + 4 = 104. It must be patched before the CRC is computed,
                // since the CRC covers it.
                WriteAtPosition(writer, checksumPosition, (UInt32)(writer.BaseStream.Length - dataStartPosition + 4));

                // This reader is left undisposed, because disposing a BinaryReader closes its
                // stream, and that stream belongs to the caller.
                BinaryReader readerForChecksum = new BinaryReader(writer.BaseStream);
                readerForChecksum.BaseStream.Seek(0, SeekOrigin.Begin);

                // Every byte from offset 0 to the end, including the header, descriptor blocks and
                // block CRCs, is folded into the file CRC one byte at a time.
                uint checksum = UInt32.MaxValue;
                byte[] buf = new byte[1];
                int readed = 1;
                while (readed > 0)
                {
                    readed = readerForChecksum.Read(buf, 0, 1);
                    if (readed == 1)
                    {
                        checksum = Checksum.GetCRCChecksum(buf, checksum);
                    }
                }
                // Passing Length seeks to the end, so the CRC is appended as the file's last 4
                // bytes and not covered by itself.
                WriteAtPosition(writer, writer.BaseStream.Length, checksum);
            }
            catch (Exception exception)
            {
                tracing.Exception(exception);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns an 18-byte field holding at most 17 ASCII characters of TypeKeyControlCard, so
        /// the last byte is always zero. A null identity or an empty property gives all zeros, and
        /// non-ASCII characters become '?'.
        /// </summary>
        private byte[] GetTypeKeyByteArray(LXDIdentity lxdIdentity)
        {
            byte[] result = new byte[18];
            if (lxdIdentity == null)
            {
                return result;
            }

            string typeKeyControlCard = lxdIdentity.GetPropertyValue("TypeKeyControlCard");
            if (string.IsNullOrEmpty(typeKeyControlCard))
            {
                return result;
            }

            Encoding.ASCII.GetBytes(typeKeyControlCard, 0, Math.Min(typeKeyControlCard.Length, 17), result, 0);

            return result;
        }

        /// <summary>
        /// Uses the same 18-byte layout as GetTypeKeyByteArray, filled from EncodedType. An empty
        /// EncodedType leaves all bytes zero.
        /// </summary>
        private byte[] GetProductTypeByteArray(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            byte[] result = new byte[18];
            if (lxdLanrovelSoftwareIdentification == null)
            {
                return result;
            }

            string encodedType = lxdLanrovelSoftwareIdentification.EncodedType;
            Encoding.ASCII.GetBytes(encodedType, 0, Math.Min(encodedType.Length, 17), result, 0);

            return result;
        }

        /// <summary>
        /// Formats major and minor as two digits each, so version 3.7 becomes "03.07" in a zeroed
        /// 14-byte field. At most 11 characters are copied, so at least the last 3 bytes stay zero.
        /// </summary>
        private byte[] GetSoftwareVersionByteArray(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            byte[] result = new byte[14];
            if (lxdLanrovelSoftwareIdentification == null)
            {
                return result;
            }

            Version version = lxdLanrovelSoftwareIdentification.TypedVersion;
            String versionStr = String.Format("{0:D2}.{1:D2}", version.Major, version.Minor);
            Encoding.ASCII.GetBytes(versionStr, 0, Math.Min(versionStr.Length, 11), result, 0);

            return result;
        }

        /// <summary>
        /// Overwrites an already written placeholder at an absolute position, then seeks to the end
        /// so the following writes keep appending.
        /// </summary>
        private static void WriteAtPosition(BinaryWriter writer, long position, UInt16 data)
        {
            writer.BaseStream.Seek(position, SeekOrigin.Begin);
            writer.Write(data);
            writer.BaseStream.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// This is the UInt32 overload of the same patch step. The argument's type picks the
        /// overload, which decides whether 2 or 4 bytes are overwritten.
        /// </summary>
        private static void WriteAtPosition(BinaryWriter writer, long position, UInt32 data)
        {
            writer.BaseStream.Seek(position, SeekOrigin.Begin);
            writer.Write(data);
            writer.BaseStream.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// Returns true only when a safety module is fitted, it has a description, and that
        /// description's encoded type matches the literal below exactly and case-sensitively.
        /// </summary>
        private bool HasActiveElements(IDeviceModule safetyModule)
        {
            if (safetyModule == null)
            {
                return false;
            }

            LXDDeviceModuleBase lxd = LxdDescriptionManager.GetLxd(safetyModule);
            if (lxd == null)
            {
                return false;
            }
            return (lxd.Identity.LanrovelSoftwareIdentification.EncodedType == "E94AYAD");
        }

        /// <summary>
        /// Appends one record (UInt16 data length, UInt16 code, UInt16 subcode, then the data) and
        /// returns the CRC updated over exactly those bytes. GetDataBytes and all conversions run
        /// before the first write, so if any of them throws, the exception is traced, nothing is
        /// written and the incoming CRC comes back unchanged.
        /// </summary>
        private uint WriteParameter(BinaryWriter writer, IParameterValue parameterValue, uint checksum)
        {
            try
            {
                CodeId codeId = (CodeId) parameterValue.Parameter.Id;
                byte[] data = GetDataBytes(parameterValue);

                // An empty value gives a size-0 record with no data bytes after it. A length above
                // 65535 throws and skips the parameter.
                UInt16 dataLength = Convert.ToUInt16(data.Length);
                UInt16 code = Convert.ToUInt16(codeId.Code);
                UInt16 subcode = Convert.ToUInt16(codeId.SubCode);

                checksum = Write(writer, BitConverter.GetBytes(dataLength), checksum);
                checksum = Write(writer, BitConverter.GetBytes(code), checksum);
                checksum = Write(writer, BitConverter.GetBytes(subcode), checksum);
                checksum = Write(writer, data, checksum);
            }
            catch (Exception exception)
            {
                tracing.Exception(exception);
            }

            return checksum;
        }

        /// <summary>
        /// Writes the bytes and chains them into the running CRC, so the bytes written and the
        /// bytes checksummed are always the same.
        /// </summary>
        private static uint Write(BinaryWriter writer, byte[] data, uint checksum)
        {
            writer.Write(data);

            return Checksum.GetCRCChecksum(data, checksum);
        }

        /// <summary>
        /// Picks the encoding from the parameter's ItemDataType, not from the runtime type of
        /// DeviceValue. Each unboxing cast throws InvalidCastException unless DeviceValue is boxed
        /// as exactly that type, for example an Int32 value under a UInt16 parameter. Multi-byte
        /// numbers follow BitConverter's platform byte order.
        /// </summary>
        private byte[] GetDataBytes(IParameterValue parameterValue)
        {
            IParameter parameter = parameterValue.Parameter;

            if (parameter.ItemDataType == ItemDataType.UInt8)
            {
                return new byte[] { (byte) parameterValue.DeviceValue };
            }
            if (parameter.ItemDataType == ItemDataType.UInt16)
            {
                return BitConverter.GetBytes((UInt16) parameterValue.DeviceValue);
            }
            if (parameter.ItemDataType == ItemDataType.UInt32)
            {
                return BitConverter.GetBytes((UInt32) parameterValue.DeviceValue);
            }
            if (parameter.ItemDataType == ItemDataType.UInt64)
            {
                return BitConverter.GetBytes((UInt64) parameterValue.DeviceValue);
            }
            if (parameter.ItemDataType == ItemDataType.Int8)
            {
                // Widening to short and keeping byte 0 gives the low byte on a little-endian
                // platform, so -2 becomes 0xFE.
                byte[] intAsBytes = BitConverter.GetBytes((short)(SByte) parameterValue.DeviceValue);
                return new[] {intAsBytes[0]};
            }
            if (parameter.ItemDataType == ItemDataType.Int16)
            {
                return BitConverter.GetBytes((Int16) parameterValue.DeviceValue);
            }
            if (parameter.ItemDataType == ItemDataType.Int32)
            {
                return BitConverter.GetBytes((Int32) parameterValue.DeviceValue);
            }
            if (parameter.ItemDataType == ItemDataType.Int64)
            {
                return BitConverter.GetBytes((Int64) parameterValue.DeviceValue);
            }
            if (parameter.ItemDataType == ItemDataType.String)
            {
                // Encoded with Encoding.Default and no prefix or terminator; the record's length
                // field gives the size.
                return Encoding.Default.GetBytes((String) parameterValue.DeviceValue);
            }
            if (parameter.ItemDataType == ItemDataType.Array)
            {
                // Gives null when DeviceValue isn't a byte array. WriteParameter's Length access
                // then throws, and the parameter is dropped.
                return parameterValue.DeviceValue as byte[];
            }

            // WriteParameter catches this exception and skips only the affected parameter.
            throw new IOException("No type conversion for " + parameter.ItemDataType);
        }
    }
}
