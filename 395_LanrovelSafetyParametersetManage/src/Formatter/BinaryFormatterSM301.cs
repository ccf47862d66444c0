namespace Lanrovel.Safety.ParametersetManager.Formatter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Common;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;
    using NLog;

    /// <summary>
    /// This class implements the <see cref="IFormatter"/>. This handles the binary format for the devices.
    /// This is designed to support the binary content with a header followed by multiple data.
    /// The handling of the device data i.e SM301 parameter format is handled by this class.
    /// </summary>
    public class BinaryFormatterSM301 : IFormatter
    {
        /// <summary>
        /// NLog logger instance
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger("ParametersetManager");

        /// <summary>
        /// Length of the global header in the binary file in bytes
        /// </summary>
        private const int GlobalHeaderLengthInBytes = 16;

        /// <summary>
        /// Length of the Device header in the binary file in bytes
        /// </summary>
        private const int DeviceHeaderLengthInBytes = 16;

        /// <summary>
        /// The description manager service for accessing the datatype and parameter description details.
        /// </summary>
        private readonly IDescriptionManager descreptionManager;

        /// <summary>
        /// The CRC calculation service.
        /// </summary>
        private readonly IChecksumCalculation checksumCalulation;

        /// <summary>
        /// The parameter value factory.
        /// </summary>
        private readonly IParameterValueFactory parameterValueFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryFormatterSM301"/> class.
        /// </summary>
        /// <param name="descreptionManager">The description manager service instance.</param>
        /// <param name="checksumCalulation">The checksum calculation.</param>
        /// <param name="parameterValueFactory">The parameter value factory.</param>
        public BinaryFormatterSM301(IDescriptionManager descreptionManager, IChecksumCalculation checksumCalulation, IParameterValueFactory parameterValueFactory)
        {
            this.descreptionManager = descreptionManager;
            this.checksumCalulation = checksumCalulation;
            this.parameterValueFactory = parameterValueFactory;
        }

        /// <summary>
        /// Reads the format of the safe option binary file which is stored in the given stream.
        /// </summary>
        /// <param name="stream">The stream from which derserialization should be made.</param>
        /// <returns>
        /// Returns the operation result along with the <see cref="IParametersetDump" /> extracted from the binary.
        /// </returns>
        public OperationResult<IParametersetDump> ReadFormat(Stream stream)
        {
            if (stream == null || this.descreptionManager == null ||
              this.descreptionManager.SafetyOptionDescription == null)
            {
                if (Logger != null)
                {
                    Logger.Trace("BinaryFormatterSM301:ReadFormat dependencies could not be loaded");
                }

                return new OperationResult<IParametersetDump>(false, null, Resource.ErrorInvalidInput);
            }

            // A file needs both 16-byte headers plus at least one more byte; 32 bytes or fewer is
            // rejected before any read.
            if (stream.Length <= 32)
            {
                if (Logger != null)
                {
                    Logger.Trace("BinaryFormatterSM301:Read Format binary does not contain the whole data, length:" + stream.Length.ToString(CultureInfo.InvariantCulture));
                }

                return new OperationResult<IParametersetDump>(false, null, Resource.ErrorCorruptFile);
            }

            stream.Seek(0, SeekOrigin.Begin);
            try
            {
                BinaryReader reader = new BinaryReader(stream);
                OperationResult<Checksum> deviceDataChecksumResult = this.ReadHeaderInfo(reader);

                if (!deviceDataChecksumResult.Success)
                {
                    if (Logger != null)
                    {
                        Logger.Trace(CultureInfo.InvariantCulture, deviceDataChecksumResult.Message);
                    }

                    return new OperationResult<IParametersetDump>(false, null, deviceDataChecksumResult.Message);
                }

                Checksum deviceDataChecksum = deviceDataChecksumResult.ResultObject;
                if (Logger != null)
                {
                    Logger.Debug("BinaryFormatterSM301:ReadFormat DeviceDataChecksum:" + deviceDataChecksum);
                }

                /*
                 * Sm301 device block
                */
                OperationResult<IParametersetDump> parametersetResult = this.ReadSm301Data(reader);

                if (!parametersetResult.Success)
                {
                    if (Logger != null)
                    {
                        Logger.Trace(CultureInfo.InvariantCulture, parametersetResult.Message);
                    }

                    return new OperationResult<IParametersetDump>(false, null, parametersetResult.Message);
                }

                /*
                 * Calculate checksum of Sm301 device data block
                 */
                Checksum binaryDataChecksum = new Checksum(reader.ReadUInt32());

                // INFO: Sm301-specific: Reseek to the beginning of the Sm301 device data block
                reader.BaseStream.Seek(GlobalHeaderLengthInBytes + DeviceHeaderLengthInBytes, SeekOrigin.Begin);
                // The device block runs from byte 32 up to the trailing 4-byte checksum, so for a
                // 100-byte file 64 bytes are checked.
                byte[] binaryDataBytes = new byte[stream.Length - GlobalHeaderLengthInBytes - DeviceHeaderLengthInBytes - 4]; // SM301-specific, conform to ICD
                reader.Read(binaryDataBytes, 0, binaryDataBytes.Length);

                if (!this.CalculateAndVerifyCheckSum(binaryDataChecksum, binaryDataBytes).Success)
                {
                    // CRC-Check
                    return new OperationResult<IParametersetDump>(false, null, Resource.ErrorBadChecksum);
                }

                if (Logger != null)
                {
                    Logger.Trace("BinaryFormatterSM301:ReadFormat Parameters Count:" + parametersetResult.ResultObject.ParameterValues.Count);
                }

                return new OperationResult<IParametersetDump>(true, parametersetResult.ResultObject);
            }
            catch (Exception ex)
            {
                if (Logger != null)
                {
                    Logger.Trace("BinaryFormatterSM301: ReadFormat: Exception : " + ex);
                }

                return new OperationResult<IParametersetDump>(false, null, Resource.ErrorUnknown)
                {
                    InnerException = ex
                };
            }
        }

        /// <summary>
        /// Reads the Sm301 device data of the binary file which is in the specific stream position.
        /// </summary>
        /// <param name="reader">The binary reader.</param>
        /// <returns>Returns the operation result along with the <see cref="ParametersetDump" /> extracted from the binary.</returns>
        private OperationResult<IParametersetDump> ReadSm301Data(BinaryReader reader)
        {
            /*
            * Read SM301-relevant 4 Bytes version information
            */
            Version parameterClassVersion = new Version(reader.ReadByte(), reader.ReadByte());
            // The four version bytes are major/minor pairs, read in the order WriteSm301Data
            // writes them.
            Version deviceIntVariantVersion = new Version(reader.ReadByte(), reader.ReadByte());

            /*
            * Read the module ID
            */
            List<IParameterValue> deviceCollection = new List<IParameterValue>();
            // The module id is a fixed 2-byte value with no code/subcode prefix; it is dropped if
            // the description has no "ModulID" parameter.
            ushort moduleId = reader.ReadUInt16();
            ISafetyParameter moduleIdParam = this.descreptionManager.SafetyOptionDescription.Parameters.FirstOrDefault(p => p.Id.Equals("ModulID", StringComparison.OrdinalIgnoreCase));
            if (moduleIdParam != null)
            {
                object moduleIdValue = Converter.ConvertToObject(moduleIdParam.DataType, BitConverter.GetBytes(moduleId));
                IParameterValue parameterValue = this.parameterValueFactory.CreateParameterValue(moduleIdParam, moduleIdValue);
                deviceCollection.Add(parameterValue);
            }

            OperationResult<IEnumerable<IParameterValue>> parametersResult = this.ReadParameters(reader);
            if (!parametersResult.Success)
            {
                if (Logger != null)
                {
                    Logger.Trace(CultureInfo.InvariantCulture, parametersResult.Message);
                }

                return new OperationResult<IParametersetDump>(false, null, parametersResult.Message);
            }

            deviceCollection.AddRange(parametersResult.ResultObject);
            // The module id value, when present, comes first, followed by the records in file
            // order.
            ParametersetDump parametersetDump = new ParametersetDump(deviceCollection.AsReadOnly(), parameterClassVersion, deviceIntVariantVersion);
            return new OperationResult<IParametersetDump>(true, parametersetDump);
        }

        /// <summary>
        /// Validates the parameterset file. 
        /// 1. Checks the length of the data 
        /// 2. Checks the length mentioned in the data header
        /// 3. Calculates the checksum
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>
        /// True if the validation is success; other wise false.
        /// </returns>
        public OperationResult VerifyParametersetFile(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                byte[] fileBytes = UnsafeNativeMethods.ReadAllBytes(filePath);
                // Same minimum as ReadFormat: more than the two 16-byte headers.
                if (fileBytes != null && fileBytes.Length > 32)
                {
                    // Bytes 8..11 of the global header hold the data length and bytes 12..15 hold
                    // the checksum over everything after byte 16.
                    uint daaLength = BitConverter.ToUInt32(fileBytes.Skip(8).Take(4).ToArray(), 0);
                    if (daaLength != fileBytes.Length - 16)
                    {
                        /* Global header says the actual data length is daaLength.
                         * So wrong data length in global header.
                         **/
                        return new OperationResult(false, Resource.ErrorCorruptFile);
                    }

                    uint checksumFromDaa = BitConverter.ToUInt32(fileBytes.Skip(12).Take(4).ToArray(), 0);
                    Checksum currentChecksum = new Checksum(checksumFromDaa);
                    Checksum btmCheckum = this.checksumCalulation.CalculateChecksum(fileBytes.Skip(GlobalHeaderLengthInBytes).Take(fileBytes.Length - GlobalHeaderLengthInBytes).ToArray());

                    bool verificationSuccess = currentChecksum.Equals(btmCheckum);
                    return new OperationResult(verificationSuccess, verificationSuccess ? string.Empty : Resource.ErrorBadChecksum);
                }
            }

            // A missing file, a null path or a file that is too short all give the same unknown
            // error.
            return new OperationResult(false, Resource.ErrorUnknown);
        }

        /// <summary>
        /// Reads the global header information from the binary file.
        /// This also verifies the checksum of the complete data.
        /// </summary>
        /// <param name="reader">The binary reader.</param>
        /// <returns>Returns the operation result along with the <see cref="Checksum" /> extracted from the header.</returns>
        private OperationResult<Checksum> ReadHeaderInfo(BinaryReader reader)
        {
            /*
            * Read global header (fixed length)
            */
            Version parameterizationToolVersion = new Version(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());

            /*
             * Due to incompatibilities the check for a tool version is no longer needed
             * for Version 1.0.0.0 (param. V1.2.0.11 or earlier), see GS-531
            */
            if (Logger != null)
            {
                Logger.Debug("BinaryFormatterSM301:ReadFormat parameterizationToolVersion:" + parameterizationToolVersion);
            }

            uint numberOfDevice = reader.ReadUInt32();
            if (Logger != null)
            {
                Logger.Debug("BinaryFormatterSM301:ReadFormat numberOfDevice:" + numberOfDevice);
            }

            uint daaLength = reader.ReadUInt32();
            // daaLength must equal the file length minus the 16-byte global header; a 100-byte
            // file needs daaLength 84.
            if (daaLength != reader.BaseStream.Length - GlobalHeaderLengthInBytes)
            {
                if (Logger != null)
                {
                    // Global header says the actual data length is daaLength. So wrong data length in global header.
                    Logger.Trace(
                        "BinaryFormatterSM301: ReadHeaderInfo data length(excluding 16 bytes of global header) mismatch length in header{0}, actual file Length{1}",
                        daaLength,
                        reader.BaseStream.Length - GlobalHeaderLengthInBytes);
                }

                return new OperationResult<Checksum>(false, null, Resource.ErrorCorruptFile);
            }

            Checksum btmChecksum = new Checksum(reader.ReadUInt32());

            // Now calculate checksum from the remaining data.
            long returnPosition = reader.BaseStream.Position;
            byte[] binaryDataBytes = new byte[daaLength];
            // Reads all daaLength bytes after the global header, including the device header and
            // the trailing device checksum, so the global checksum covers everything past byte 16.
            reader.Read(binaryDataBytes, 0, (int)daaLength);

            // Resteeking the reader is important as from the seek point only the main parset is being read.
            reader.BaseStream.Seek(returnPosition, SeekOrigin.Begin);
            if (!this.CalculateAndVerifyCheckSum(btmChecksum, binaryDataBytes).Success)
            {
                // CRC-Check
                if (Logger != null)
                {
                    Logger.Trace("BinaryFormatterSM301: ReadHeaderInfo, Binary file content tampered as devicedata checksum could not be verified against calculated checksum");
                }

                return new OperationResult<Checksum>(false, null, Resource.ErrorCorruptFile);
            }

            /*
            * Read Device header (fixed length)
            */
            uint deviceDataLength = reader.ReadUInt32();
            // The device length excludes both 16-byte headers, so a 100-byte file needs 68 here.
            if (deviceDataLength != reader.BaseStream.Length - GlobalHeaderLengthInBytes - DeviceHeaderLengthInBytes)
            {
                // Global header says the actual data length is daaLength. So wrong data length in global header.
                if (Logger != null)
                {
                    Logger.Trace(
                        "BinaryFormatterSM301: ReadHeaderInfo data length(excluding 16 bytes of global header) mismatch length in header{0}, actual file Length{1}",
                        deviceDataLength,
                        reader.BaseStream.Length - 2 * GlobalHeaderLengthInBytes);
                }

                return new OperationResult<Checksum>(false, null, Resource.ErrorCorruptFile);
            }

            uint location = reader.ReadUInt32();
            if (Logger != null)
            {
                Logger.Debug("BinaryFormatterSM301:ReadFormat location:" + location.ToString());
            }

            DateTime creationTime = DateTime.FromFileTime(reader.ReadInt64());
            if (Logger != null)
            {
                Logger.Debug("BinaryFormatterSM301:ReadFormat creationTime:" + creationTime.ToString());
            }

            return new OperationResult<Checksum>(true, btmChecksum, Resource.Success);
        }

        /// <summary>
        /// Reads the parameters from the binary of the safe option.
        /// </summary>
        /// <param name="reader">The binary reader used to read the binary.</param>
        /// <returns>Returns the operation result along with the collection of <see cref="ParameterValue" /> from the binary.</returns>
        private OperationResult<IEnumerable<IParameterValue>> ReadParameters(BinaryReader reader)
        {
            ISafetyOptionDescription safetyOption = this.descreptionManager.SafetyOptionDescription;

            List<IParameterValue> readParametersCollection = new List<IParameterValue>();
            // Stops 4 bytes before the end, because the last 4 bytes are the device checksum and
            // not a parameter record.
            while (reader.BaseStream.Position < reader.BaseStream.Length - 4)
            {
                // Each record is a 2-byte code, a 1-byte subcode, a 1-byte length, then that many
                // value bytes.
                ushort code = reader.ReadUInt16();
                byte subCode = reader.ReadByte();
                string id = string.Format(CultureInfo.InvariantCulture, "C{0}.{1}", code, subCode);

                // some parameters do not have SubCodes => id should be without the subCode, but only if subCode is 0 (zero)
                IEnumerable<ISafetyParameter> paramEnumerable = safetyOption.Parameters.Where(p => HasIdPrefix(p.Id, id));
                ISafetyParameter[] parameters = paramEnumerable as ISafetyParameter[] ?? paramEnumerable.ToArray();

                // try without subCode
                if (!parameters.Any()
                    && subCode == 0)
                {
                    id = string.Format(CultureInfo.InvariantCulture, "C{0}", code);
                    paramEnumerable = safetyOption.Parameters.Where(p => HasIdPrefix(p.Id, id));
                    parameters = paramEnumerable as ISafetyParameter[] ?? paramEnumerable.ToArray();
                }

                if (!parameters.Any())
                {
                    if (Logger != null)
                    {
                        Logger.Trace("BinaryFormatterSM301: ReadParameters, could not find any parameter in description with id:" + id);
                    }

                    return new OperationResult<IEnumerable<IParameterValue>>(false, null, Resource.ErrorParameterNotExists, id);
                }

                // More than one matching description entry means the record's bytes hold several
                // bit-packed parameters.
                bool isBoolParameterGroup = parameters.Length > 1;
                // The length byte is read in both branches, so the reader stays aligned with the
                // next record whatever branch follows.
                int paramLength = reader.ReadByte();
                if (isBoolParameterGroup)
                {
                    // Matched by code and subcode, the same way the mapping is chosen when
                    // writing.
                    IParameterMapping codemapping = this.descreptionManager.SafetyOptionDescription.ParameterMappings.FirstOrDefault(p => p.CodeParameter.Code == code && p.CodeParameter.SubCode == subCode);
                    // BitArray numbers bits from the least significant bit of the first byte, so
                    // bit position 9 is bit 1 of the second byte.
                    BitArray ba = new BitArray(reader.ReadBytes(paramLength));
                    int currentPosition = 0;
                    foreach (ISafetyParameter item in parameters)
                    {
                        // Without a mapping the group's bytes are still consumed but no parameter
                        // is produced for them.
                        if (codemapping != null)
                        {
                            // The bit offset comes from the last number of the id, so "C12.1.5"
                            // starts at bit 5.
                            int? currentPositionInternal = GetBitPosition(item.Id);
                            if (currentPositionInternal == null)
                            {
                                if (Logger != null)
                                {
                                    Logger.Trace("BinaryFormatterSM301: ReadParameterset, could not read bit position from formater id: " + item.Id);
                                }

                                return new OperationResult<IEnumerable<IParameterValue>>(false, null, Resource.InvalidParameterId);
                            }

                            currentPosition = currentPositionInternal.Value;
                            int dataLength = codemapping.GetDataLength(item);
                            // Always one byte more than dataLength/8; a 3-bit field gets 1 byte
                            // and an 8-bit field gets 2, with the spare bits left zero.
                            byte[] paramVal = new byte[(dataLength / 8) + 1];
                            BitArray ba1 = new BitArray(dataLength);
                            for (int index = 0; index < dataLength; index++)
                            {
                                // Throws if a field reaches past the bytes given by the record's
                                // length byte; the exception is caught by ReadFormat.
                                ba1[index] = ba[currentPosition + index];
                            }

                            ba1.CopyTo(paramVal, 0);
                            object parameterValue = Converter.ConvertToObject(item.DataType, paramVal);
                            currentPosition += dataLength;
                            IParameterValue parameter = this.parameterValueFactory.CreateParameterValue(item, parameterValue);
                            readParametersCollection.Add(parameter);
                            if (Logger != null)
                            {
                                Logger.Debug("BinaryFormatterSM301: ReadParameters, reading parameter id:\t" + item.Id + "\tValue:\t" + parameterValue);
                            }
                        }
                    }
                }
                else
                {
                    // A single match uses the raw value bytes as given by the record's length.
                    ISafetyParameter parameter = parameters.ToArray()[0];
                    byte[] paramValueBytes = reader.ReadBytes(paramLength);
                    object parameterValue = Converter.ConvertToObject(parameter.DataType, paramValueBytes);
                    IParameterValue parameters1 = this.parameterValueFactory.CreateParameterValue(parameters.ToArray()[0], parameterValue);
                    readParametersCollection.Add(parameters1);
                    if (Logger != null)
                    {
                        Logger.Debug("BinaryFormatterSM301: ReadParameters, reading parameter id:\t" + id + "\tValue:\t" + parameterValue);
                    }
                }
            }

            return new OperationResult<IEnumerable<IParameterValue>>(true, readParametersCollection, Resource.Success);
        }

        /// <summary>
        /// Calculates the checksum of the provided bytes and verifies it with the provided original checksum.
        /// </summary>
        /// <param name="originalChecksum">The original checksum to test against.</param>
        /// <param name="dataBytes">The data bytes whose checksum need to be tested.</param>
        /// <returns>
        /// True if checksum match else false.
        /// </returns>
        private OperationResult CalculateAndVerifyCheckSum(Checksum originalChecksum, byte[] dataBytes)
        {
            Checksum newChecksum = this.checksumCalulation.CalculateChecksum(dataBytes);
            if (!newChecksum.Equals(originalChecksum))
            {
                if (Logger != null)
                {
                    Logger.Trace(
                        "BinaryFormatterSM301:CalculateAndVerifyCheckSum failed, originalChecksum {0}, newChecksum {1}",
                        originalChecksum.Value,
                        newChecksum.Value);
                }

                // CRC-Check
                return new OperationResult(false, Resource.ErrorBadChecksum);
            }

            return new OperationResult(true, Resource.Success);
        }

        /// <summary>
        /// Writes the parameterization of the safe option into the stream.
        /// </summary>
        /// <param name="stream">The stream used to save the parameterization.</param>
        /// <param name="parameterset">The parameterization of the safe option.</param>
        /// <returns>Returns the operation result.</returns>
        public OperationResult WriteFormat(Stream stream, System.Collections.ObjectModel.ReadOnlyCollection<IParameterValue> parameterset)
        {
            if (stream == null || parameterset == null || !parameterset.Any() ||
              this.descreptionManager == null || this.descreptionManager.SafetyOptionDescription == null)
            {
                return new OperationResult<Stream>(false, null, Resource.ErrorInvalidInput);
            }

            OperationResult result;
            List<byte> binaryDataByteList = new List<byte>();

            try
            {
                BinaryWriter writer = new BinaryWriter(stream);

                // set aside header bytes
                byte[] headerBytes = new byte[32];
                // 32 zero bytes hold both headers' place; WriteHeader fills them in after the data
                // has been written.
                writer.Write(headerBytes);

                // binaryDataByteList collects exactly the device block bytes, which WriteHeader
                // needs for its length and checksum.
                OperationResult moduleIdWriteResult = this.WriteSm301Data(writer, binaryDataByteList, parameterset);
                if (!moduleIdWriteResult.Success)
                {
                    // On failure the stream is truncated so no partial file remains.
                    stream.SetLength(0);
                    return new OperationResult(false, moduleIdWriteResult.Message);
                }

                moduleIdWriteResult = this.WriteHeader(writer, binaryDataByteList);

                result = new OperationResult(true, Resource.Success);
            }
            catch (Exception ex)
            {
                if (Logger != null)
                {
                    Logger.Trace("BinaryFormatterSM301: WriteFormat, exception: " + ex);
                }

                stream.SetLength(0);
                result = new OperationResult(false, Resource.ErrorUnknown)
                {
                    InnerException = ex
                };
            }

            return result;
        }

        /// <summary>
        /// Writes the header file in to writer
        /// Writes the parameterSet into the memory stream and calculates the like number of devices , size of data and checksum like.
        /// </summary>
        /// <param name="writer">The binary writer.</param>
        /// <param name="binaryDataByteList">The binary data byte list.</param>
        /// <returns>Returns the operation result</returns>
        private OperationResult WriteHeader(BinaryWriter writer, List<byte> binaryDataByteList)
        {
            List<byte> portionForChecksumCalculation = new List<byte>();

            // length of the data excluding the header
            writer.BaseStream.Seek(GlobalHeaderLengthInBytes, SeekOrigin.Begin);
            // The device header goes at offset 16: data length, then the constant 1, then an
            // 8-byte FILETIME creation time.
            writer.Write((UInt32)(binaryDataByteList.Count));
            // The device header bytes are gathered separately because the global checksum covers
            // the device header and the data after it.
            portionForChecksumCalculation.AddRange(BitConverter.GetBytes((UInt32)(binaryDataByteList.Count)));

            // daa version
            writer.Write((UInt32)1);
            portionForChecksumCalculation.AddRange(BitConverter.GetBytes((UInt32)1));

            // creation time
            long creationTime = DateTime.Now.ToFileTime();
            writer.Write(creationTime);
            portionForChecksumCalculation.AddRange(BitConverter.GetBytes(creationTime));

            // writing the header of the binary
            writer.BaseStream.Seek(0, SeekOrigin.Begin);

            // version of the parameter tool
            byte dataByte = 1;
            writer.Write(dataByte);
            dataByte = 0;
            writer.Write(dataByte);

            writer.Write(dataByte);

            writer.Write(dataByte);

            // number of devices in the binary
            writer.Write((UInt32)1);

            // length of the complete data
            writer.Write((UInt32)(binaryDataByteList.Count + GlobalHeaderLengthInBytes));

            // portion of global header info on which the checksum of the complete data would be calculated
            portionForChecksumCalculation.AddRange(binaryDataByteList);

            // The global checksum is over device header plus device block, including the device
            // checksum already appended to the list.
            Checksum binaryDataChecksum = this.checksumCalulation.CalculateChecksum(portionForChecksumCalculation.ToArray());

            // CRC-Summe
            writer.Write(Convert.ToUInt32(binaryDataChecksum.Value));

            return new OperationResult(true, Resource.Success);
        }

        /// <summary>
        /// Writes the parameterset into the stream. Writes the version, module id and the parameterset into the stream.
        /// </summary>
        /// <param name="writer">The binary writer.</param>
        /// <param name="binaryDataByteList">The binary data byte list.</param>
        /// <param name="parameterset">The parameterset that need to be written.</param>
        /// <returns>Returns the operation result</returns>
        private OperationResult WriteSm301Data(BinaryWriter writer, List<byte> binaryDataByteList, System.Collections.ObjectModel.ReadOnlyCollection<IParameterValue> parameterset)
        {
            // Write data header
            byte[] header = new byte[]
            {
                        Convert.ToByte(this.descreptionManager.SafetyOptionDescription.Version.Major),
                        Convert.ToByte(this.descreptionManager.SafetyOptionDescription.Version.Minor),
                        Convert.ToByte(this.descreptionManager.SafetyOptionDescription.InternalVersion.Major),
                        Convert.ToByte(this.descreptionManager.SafetyOptionDescription.InternalVersion.Minor),
            };

            // Description version major/minor, then internal version major/minor; Convert.ToByte
            // throws above 255.
            writer.Write(header);
            binaryDataByteList.AddRange(header);

            // Write Module ID
            IParameterValue moduleIdParam = parameterset.FirstOrDefault(p => p.Parameter.Id.Equals("ModulID", StringComparison.OrdinalIgnoreCase));
            if (moduleIdParam != null)
            {
                if (Logger != null)
                {
                    Logger.Debug("BinaryFormatterSM301: WriteSm301Data writing ModuleID");
                }

                byte[] val = GetValueFromObject(moduleIdParam.Parameter, moduleIdParam.Value);
                writer.Write(val);
                binaryDataByteList.AddRange(val);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.Debug("BinaryFormatterSM301: WriteSm301Data writing ModuleID failed");
                }

                // A parameter set without "ModulID" cannot be written, because the reader expects
                // the module id at this fixed position.
                return new OperationResult(false, Resource.ErrorInvalidInput);
            }

            /*
            * Write parameter set
            */
            OperationResult paramsetWriteResult = this.WriteParamterset(writer, binaryDataByteList, parameterset);
            if (paramsetWriteResult.Success)
            {
                // The device checksum covers the version bytes, module id and all parameter
                // records, and is written as the last 4 bytes of the file.
                Checksum binaryDataChecksum = this.checksumCalulation.CalculateChecksum(binaryDataByteList.ToArray());

                // CRC-Summe
                writer.Write(Convert.ToUInt32(binaryDataChecksum.Value));
                if (Logger != null)
                {
                    Logger.Debug("BinaryFormatterSM301: WriteParameterset: SM301 data Checksum: " + binaryDataChecksum + " AtPosition :" + (writer.BaseStream.Position - 4).ToString(CultureInfo.InvariantCulture));
                }

                // Added to the list after writing so the global checksum in WriteHeader includes
                // it.
                binaryDataByteList.AddRange(BitConverter.GetBytes(Convert.ToUInt32(binaryDataChecksum.Value)));
            }

            return paramsetWriteResult;
        }

        /// <summary>
        /// Writes the parameters in the collection into the stream.
        /// </summary>
        /// <param name="writer">The binary write.</param>
        /// <param name="binaryDataByteList">The binary data byte list.</param>
        /// <param name="parameterset">The parameterization of the safe option.</param>
        /// <returns>Returns the operation result.</returns>
        private OperationResult WriteParamterset(BinaryWriter writer, List<byte> binaryDataByteList, System.Collections.ObjectModel.ReadOnlyCollection<IParameterValue> parameterset)
        {
            char[] charsToTrim = { '.', ' ' };
            using (IEnumerator<IParameterValue> parameterEnumerator = parameterset.GetEnumerator())
            {
                while (parameterEnumerator.MoveNext())
                {
                    IParameterValue parameter = parameterEnumerator.Current;
                    if (!parameter.Parameter.Id.Equals("ModulID", StringComparison.OrdinalIgnoreCase))
                    {
                        ushort code;
                        // "C12.3" becomes ["12","3"]; the leading character is dropped and
                        // trailing dots or spaces are trimmed first.
                        string[] splittedIds = parameter.Parameter.Id.Substring(1).TrimEnd(charsToTrim).Split('.');
                        if (!ushort.TryParse(splittedIds[0], out code))
                        {
                            return new OperationResult(false, Resource.ErrorInvalidInput);
                        }

                        writer.Write(code);
                        binaryDataByteList.AddRange(BitConverter.GetBytes(code));

                        // A missing or non-numeric subcode is written as 0, which the reader
                        // resolves through its fallback to "C{code}".
                        byte subCode = 0;
                        bool subCodeExists = false;
                        if (splittedIds.Length >= 2 && byte.TryParse(splittedIds[1], out subCode))
                        {
                            subCodeExists = true;
                        }

                        writer.Write(subCode);
                        binaryDataByteList.Add(subCode);

                        // Every code/subcode written must have a mapping, otherwise writing stops
                        // with invalid input.
                        IParameterMapping mapping = this.descreptionManager.SafetyOptionDescription.ParameterMappings.FirstOrDefault(p => p.CodeParameter.Code == code && p.CodeParameter.SubCode == subCode);
                        if (mapping != null)
                        {
                            byte bytelength = Convert.ToByte(mapping.CodeParameter.DataLength);
                            // Data length in bits becomes a byte count; 16 bits gives 2, and
                            // lengths under 8 bits give 0.
                            bytelength /= 8;
                            writer.Write(bytelength); // byte
                            binaryDataByteList.Add(bytelength);
                            string param = "C" + splittedIds[0];
                            if (subCodeExists)
                            {
                                param += "." + splittedIds[1];
                            }

                            IEnumerable<ISafetyParameter> genericParams = this.descreptionManager.SafetyOptionDescription.Parameters.Where(p => HasIdPrefix(p.Id, param));
                            ISafetyParameter[] parameters = genericParams as ISafetyParameter[] ?? genericParams.ToArray();

                            if (!parameters.Any())
                            {
                                if (Logger != null)
                                {
                                    Logger.Trace(CultureInfo.InvariantCulture, "BinaryFormatterSM301: Write Parameterset, Parameter not found in description file, id:" + param);
                                }

                                return new OperationResult(false, Resource.ErrorCorruptFile);
                            }

                            // Several matches mean this record is a bit-packed group built from
                            // consecutive entries of the parameter set.
                            if (parameters.Length > 1)
                            {
                                byte[] paramVal = new byte[bytelength];
                                int currentPosition = 0;
                                BitArray ba = new BitArray(paramVal);
                                int countParams = mapping.SafetyParameters.Count;
                                // Each mapping member consumes one entry of the parameter set, so
                                // the group's parameters must be adjacent and in mapping order.
                                foreach (ISafetyParameter item in mapping.SafetyParameters)
                                {
                                    int? currentPositionInternal = GetBitPosition(item.Id);
                                    if (currentPositionInternal == null)
                                    {
                                        return new OperationResult(false, Resource.InvalidParameterId);
                                    }

                                    currentPosition = currentPositionInternal.Value;
                                    if (Logger != null)
                                    {
                                        Logger.Debug("BinaryFormatterSM301: WriteParamterset writing parameter:\t" + item.Id + "\tValue:\t" + parameter.Value + "\tOffset:\t" + writer.BaseStream.Position);
                                    }

                                    int dataLength = mapping.GetDataLength(item);
                                    // Bits are taken from the current parameter's value, starting
                                    // with bit 0 of its first byte.
                                    BitArray sourceBits = new BitArray(GetValueFromObject(parameter.Parameter, parameter.Value));
                                    for (int i = 0; i < dataLength; i++)
                                    {
                                        ba.Set(currentPosition, sourceBits.Get(i));
                                        currentPosition++;
                                    }

                                    countParams--;
                                    // Advances the shared enumerator so the outer loop carries on
                                    // after the group.
                                    if (countParams > 0 && parameterEnumerator.MoveNext())
                                    {
                                        parameter = parameterEnumerator.Current;
                                    }
                                }

                                ba.CopyTo(paramVal, 0);
                                writer.Write(paramVal);
                                binaryDataByteList.AddRange(paramVal);
                            }
                            else
                            {
                                byte[] val = GetValueFromObject(parameter.Parameter, parameter.Value);
                                if (Logger != null)
                                {
                                    Logger.Debug("BinaryFormatterSM301: WriteParamterset writing parameter:\t" + parameter.Parameter.Id + "\tValue:\t" + parameter.Value + "\tOffset:\t" + writer.BaseStream.Position);
                                }

                                // Only bytelength bytes go to the stream and into the checksum
                                // list.
                                writer.Write(val, 0, bytelength);
                                binaryDataByteList.AddRange(val.Take(bytelength));
                            }
                        }
                        else
                        {
                            if (Logger != null)
                            {
                                Logger.Trace("BinaryFormatterSM301: WriteParameterset, parameter not found in mapping Code{0}, SubCode{1}", code, subCode);
                            }

                            return new OperationResult(false, Resource.ErrorInvalidInput);
                        }
                    }
                }
            }

            return new OperationResult(true, Resource.Success);
        }

        /// <summary>
        /// Gets the supported format name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name => this.GetType().Name;

        /// <summary>
        /// Gets the parameterset checksum. This correspond to checksum value stored at the end of the DAA file
        /// </summary>
        /// <param name="parameterValues">The parameter values.</param>
        /// <returns>
        /// The checksum.
        /// </returns>
        public Checksum GetParametersetChecksum(System.Collections.ObjectModel.ReadOnlyCollection<IParameterValue> parameterValues)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                if (this.WriteFormat(memoryStream, parameterValues).Success)
                {
                    // The last 4 bytes of a written file are the device block checksum.
                    memoryStream.Seek(-4, SeekOrigin.End);
                    byte[] checksumbytes = new byte[4];
                    memoryStream.Read(checksumbytes, 0, 4);
                    return new Checksum(BitConverter.ToUInt32(checksumbytes, 0));
                }
            }

            // Null when the set cannot be written.
            return null;
        }

        /// <summary>
        /// Validates parameterset stream and gets checksum if stream contains a valid parameterset. This checksum is used to check if a download has been completed properly.
        /// </summary>
        /// <param name="stream">The stream which is expected to contain a valid parameterset.</param>
        /// <returns>
        /// Returns a checksum is stream contains a valid parameterset, null if otherwise.
        /// </returns>
        public OperationResult<Checksum> ValidateStreamAndGetChecksum(MemoryStream stream)
        {
            OperationResult<Checksum> invalidResult = new OperationResult<Checksum>(false, null);

            if (stream == null)
            {
                return invalidResult;
            }

            // Needs both headers, the 4-byte checksum and at least one data byte.
            if (stream.Length <= 36)
            {
                return invalidResult;
            }

            BinaryReader reader = new BinaryReader(stream);
            reader.BaseStream.Seek(GlobalHeaderLengthInBytes + DeviceHeaderLengthInBytes, SeekOrigin.Begin);

            /*
             * Calculate checksum of Sm301 device data block
             */
            byte[] binaryDataBytes = new byte[reader.BaseStream.Length - 4 - GlobalHeaderLengthInBytes - DeviceHeaderLengthInBytes];
            reader.BaseStream.Read(binaryDataBytes, 0, binaryDataBytes.Length); // reads from seek point.
            Checksum calculatedChecksum = this.checksumCalulation.CalculateChecksum(binaryDataBytes);

            reader.BaseStream.Seek(0, SeekOrigin.Begin); // resetting the seek to beginning

            stream.Seek(-4, SeekOrigin.End); // seeking to the end minus start of checksum

            // checksum is at the end.
            byte[] checksumbytes = new byte[4];
            stream.Read(checksumbytes, 0, 4);
            uint checksumInStream = BitConverter.ToUInt32(checksumbytes, 0);
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            Checksum checksum = new Checksum(checksumInStream);
            bool isChecksumMatched = calculatedChecksum.Equals(checksum);

            // The checksum is returned only when it matches the stored one.
            return new OperationResult<Checksum>(isChecksumMatched, isChecksumMatched ? calculatedChecksum : null);
        }

        /// <summary>
        /// Writes the value of the parameter to a memory stream.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value of the parameter.</param>
        /// <returns>Returns the array of bytes.</returns>
        private static byte[] GetValueFromObject(ISafetyParameter parameter, object value)
        {
            byte[] byteVal = value as byte[];
            switch (parameter.DataType)
            {
                case ParameterDataType.Bool:
                    if (byteVal != null)
                    {
                        byte[] bytes1 = new byte[1];
                        // Only the first byte of a byte array is kept for 1-byte types.
                        Array.Copy(byteVal, 0, bytes1, 0, 1);
                        return bytes1;
                    }

                    if (value is bool)
                    {
                        return BitConverter.GetBytes((bool)value);
                    }

                    throw new NotImplementedException("Conversion of data type not implemented.");
                case ParameterDataType.Byte:
                    if (byteVal != null)
                    {
                        byte[] bytes2 = new byte[1];
                        Array.Copy(byteVal, 0, bytes2, 0, 1);
                        return bytes2;
                    }

                    if (value is byte)
                    {
                        return new byte[] { (byte)value };
                    }

                    throw new NotImplementedException("Conversion of data type not implemented.");
                case ParameterDataType.Short:
                    if (byteVal != null)
                    {
                        // Byte arrays are round-tripped through the numeric type, so shorter input
                        // throws and longer input is cut to the type's size.
                        return BitConverter.GetBytes(BitConverter.ToInt16(byteVal, 0));
                    }

                    if (value is short)
                    {
                        return BitConverter.GetBytes((short)value);
                    }

                    throw new NotImplementedException("Conversion of data type not implemented.");
                case ParameterDataType.Integer:
                    if (byteVal != null)
                    {
                        return BitConverter.GetBytes(BitConverter.ToInt32(byteVal, 0));
                    }

                    if (value is int)
                    {
                        return BitConverter.GetBytes((int)value);
                    }

                    throw new NotImplementedException("Conversion of data type not implemented.");
                case ParameterDataType.LongInteger:
                    if (byteVal != null)
                    {
                        return BitConverter.GetBytes(BitConverter.ToInt64(byteVal, 0));
                    }

                    if (value is long)
                    {
                        return BitConverter.GetBytes((long)value);
                    }

                    throw new NotImplementedException("Conversion of data type not implemented.");
                case ParameterDataType.UnsignedShort:
                    if (byteVal != null)
                    {
                        return BitConverter.GetBytes(BitConverter.ToUInt16(byteVal, 0));
                    }

                    if (value is ushort)
                    {
                        return BitConverter.GetBytes((ushort)value);
                    }

                    throw new NotImplementedException("Conversion of data type not implemented.");
                case ParameterDataType.UnsignedInteger:
                    if (byteVal != null)
                    {
                        return BitConverter.GetBytes(BitConverter.ToUInt32(byteVal, 0));
                    }

                    if (value is uint)
                    {
                        return BitConverter.GetBytes((uint)value);
                    }

                    throw new NotImplementedException("Conversion of data type not implemented.");
                case ParameterDataType.UnsigendLongInteger:
                    if (byteVal != null)
                    {
                        return BitConverter.GetBytes(BitConverter.ToUInt64(byteVal, 0));
                    }

                    if (value is ulong)
                    {
                        return BitConverter.GetBytes((ulong)value);
                    }

                    throw new NotImplementedException("Conversion of data type not implemented.");
                default:
                    throw new NotImplementedException("Conversion of data type not implemented.");
            }
        }

        /// <summary>
        /// Gets the bit position of the parameter from the parameter id.
        /// </summary>
        /// <param name="parameterId">The parameter id.</param>
        /// <returns>The bit position.</returns>
        private static int? GetBitPosition(string parameterId)
        {
            // Needs three dotted numbers after "C"; the last group is the bit offset, so "C12.1.5"
            // gives 5 and "C12.1" gives null.
            Match matchResult = Regex.Match(parameterId, @"(C\d+)\.(\d+)\.(\d+)");
            int position;
            if (matchResult.Success
                && int.TryParse(matchResult.Groups[matchResult.Groups.Count - 1].ToString(), out position))
            {
                return position;
            }

            if (Logger != null)
            {
                Logger.Trace("BinaryFormatterSM301: WriteParameterset, could not read bit position from formater id: " + parameterId);
            }

            return null;
        }

        /// <summary>
        /// Tells whether the parameter id starts with the given id as a whole number, so "C1" is a
        /// prefix of "C1.2" but not of "C12".
        /// </summary>
        private static bool HasIdPrefix(string parameterId, string id)
        {
            return parameterId.StartsWith(id, StringComparison.OrdinalIgnoreCase) && (parameterId.Length == id.Length || !char.IsDigit(parameterId[id.Length]));
        }
    }
}
