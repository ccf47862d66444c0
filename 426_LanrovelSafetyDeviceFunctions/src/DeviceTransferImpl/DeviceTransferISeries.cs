namespace Lanrovel.Safety.DeviceFunctions.DeviceTransferImpl
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using Lanrovel.Safety.Integration.Adapters;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;

    /// <summary>
    /// This class defines all the properties, command and services of DeviceTransfer for the ISeries.
    /// </summary>
    public abstract class DeviceTransferISeries : IDeviceTransfer
    {
        /// <summary>
        /// The active address the device uses and the address stored in the parameterset share
        /// index 0xF980 and differ only by subindex: 1 is the device's active address, 2 is the
        /// address configured in the set.
        /// </summary>
        private const int ActiveSafetyAddressIndex = 0xF980;

        private const int ActiveSafetyAddressSubIndex = 1;

        private const int SafetyAddressIndex = 0xF980;

        private const int SafetyAddressSubIndex = 2;

        private const string ParametersetFile = @"parSafety.i7psf";

        private const string ErrorFilePath = @"parErr.i7psf";

        private static NLog.Logger logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTransferISeries"/> class.
        /// </summary>
        /// <param name="parametermanager">The safety parameter manager.</param>
        /// <param name="checksumcalulation">The checksum calculation service.</param>
        /// <param name="parametersetmanager">The parameterset manager.</param>
        /// <param name="devicecommunication">The device communication service.</param>
        /// <param name="descriptionmanager">The description manager.</param>
        /// <param name="commonSettings">The common settings.</param>
        /// <param name="firmwareVersions">The firmware version providers.</param>
        public DeviceTransferISeries(
            ISafetyParameterManager parametermanager,
            IChecksumCalculation checksumcalulation,
            IParametersetManager parametersetmanager,
            IDeviceCommunication devicecommunication,
            IDescriptionManager descriptionmanager,
            ICommonSettings commonSettings,
            IEnumerable<IDeviceFirmwareInfo> firmwareVersions)
        {
            this.ParameterManager = parametermanager;
            this.ChecksumCalulation = checksumcalulation;
            this.ParametersetManager = parametersetmanager;
            this.DeviceCommunication = devicecommunication;
            this.DescriptionManager = descriptionmanager;
            this.CommonSettings = commonSettings;
            this.FirmwareVersions = firmwareVersions;
        }

        /// <summary>
        /// Gets a value indicating whether IsSavingParameterSetEnabled command is used.
        /// </summary>
        public abstract bool IsSavingParameterSetEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether IsParametersetPersistent command is used.
        /// </summary>
        public abstract bool IsParametersetPersistent { get; }

        /// <summary>
        /// Gets a value indicating whether HasSafetyAddressValidation service is used.
        /// </summary>
        public abstract bool HasSafetyAddressValidation { get; }

        /// <summary>
        /// Gets the DeviceTransferISeries command and service class Name.
        /// </summary>
        public abstract string Name { get; }

        internal ISafetyParameterManager ParameterManager { get; set; }

        internal IChecksumCalculation ChecksumCalulation { get; set; }

        internal IParametersetManager ParametersetManager { get; set; }

        internal IDeviceCommunication DeviceCommunication { get; set; }

        internal IDescriptionManager DescriptionManager { get; set; }

        internal ICommonSettings CommonSettings { get; set; }

        internal IEnumerable<IDeviceFirmwareInfo> FirmwareVersions { get; set; }

        /// <summary>
        /// Transfers the parameterset to the device.
        /// </summary>
        /// <param name="stream">A memory stream containing the complete parameterset.</param>
        /// <returns>Operation result.</returns>
        public virtual OperationResult<Checksum> DownloadParameterset(Stream stream)
        {
            StringBuilder errorString = new StringBuilder();
            if (stream == null)
            {
                this.Logger?.Trace(CultureInfo.InvariantCulture, "DeviceTransferISeriesLogic:Download Parameterset memStream is null");
                return new OperationResult<Checksum>(
                    false,
                    null,
                    Resource.InvalidInput);
            }

            bool success = true;
            Checksum newParametersetChecksum = null;
            try
            {
                var fileTransferResult = this.DownloadParametersetFile(stream);
                if (!fileTransferResult.Success)
                {
                    success = false;
                    errorString.AppendFormat(
                        CultureInfo.CurrentCulture,
                        "{0}{1}",
                        "\n",
                        fileTransferResult.Message);
                    // A failed transfer or a device-reported write error removes the partly
                    // written set, so the device is not left holding a set that was never
                    // verified.
                    this.DeleteParameterSet();
                }

                // Order matters: the tool's checksum is written to 0x2114.2 first, then the device
                // is told to check the set, then the checksum the device reports at 0x2115.2 is
                // compared with it. A mismatch deletes the set again.
                if (success)
                {
                    // calculate the checksum (standard parameter) and write it do the device
                    newParametersetChecksum = this.CalculateChecksum();
                    var value = Convert.ToUInt32(newParametersetChecksum.Value);
                    this.DeviceCommunication.WriteParameter(0x2114, 2, value, value.GetType());

                    // check the parameterset
                    this.CheckParameterSet();
                    var checkChecksumResult = this.CompareChecksums(newParametersetChecksum);
                    if (!checkChecksumResult.Success)
                    {
                        success = false;
                        errorString.AppendLine(checkChecksumResult.Message);
                        this.DeleteParameterSet();
                    }
                }
            }
            catch (OnlineCommunicationException ex)
            {
                errorString.AppendFormat(
                    CultureInfo.CurrentCulture,
                    "{0}{1}",
                    "\n",
                    ex.Message);
                this.Logger?.Trace(CultureInfo.InvariantCulture, "DeviceTransferISeriesLogic:Download Parameterset file failed: exception" + ex);
            }

            // Success needs both the flag and an empty error text, so a logged exception alone is
            // enough to fail.
            return ((!success) || (errorString.Length > 0))
                ? new OperationResult<Checksum>(false, null, errorString.ToString())
                : new OperationResult<Checksum>(true, newParametersetChecksum);
        }

        /// <summary>
        /// Transfers the entire parameterset from the device.
        /// </summary>
        /// <param name="stream">A memory stream to storing the complete parameterset.</param>
        /// <returns>Operation result.</returns>
        public OperationResult UploadParameterset(Stream stream)
        {
            if (stream == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            BinaryWriter binaryWriter = new BinaryWriter(stream);
            CommunicationResult result = this.DeviceCommunication.UploadFile(ParametersetFile, binaryWriter);

            // Success needs a non-null result, a successful transfer and at least one byte
            // written. A successful but empty transfer reports FileEmpty; a null result reports
            // OperationFailed.
            return result != null && result.Success && stream.Length != 0
                ? new OperationResult(true)
                : new OperationResult(false, result != null
                    ? result.Success && stream.Length == 0 ? Resource.FileEmpty : result.ErrorMessage
                    : Resource.OperationFailed);
        }

        /// <summary>
        /// Sends the command to enable the safety parameters.
        /// </summary>
        /// <returns>Operation result.</returns>
        public OperationResult EnableParameterset()
        {
            try
            {
                if (!this.WriteCommand(6).Success)
                {
                    throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed, 0x2110, 6);
                }
            }
            catch (OnlineCommunicationException ex)
            {
                return new OperationResult(false, ex.ExtendedMessage);
            }

            return new OperationResult(true);
        }

        /// <summary>
        /// Verify the download password against the download password hash on the device.
        /// </summary>
        /// <param name="password">The download password to verify.</param>
        /// <param name="verifyDefaultPassword">Check the default password.</param>
        /// <returns>Operation result.</returns>
        public virtual OperationResult VerifyDownloadPassword(string password, bool verifyDefaultPassword)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Verify the download password, specified as hex-encoded hash, against the download password hash on the
        /// device.
        /// </summary>
        /// <param name="passwordHash">The hash of the download password encoded as hex-coded string.</param>
        /// <returns>Operation result.</returns>
        public virtual OperationResult VerifyDownloadPassword(byte[] passwordHash)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sets the download password.
        /// </summary>
        /// <param name="password">The password to set.</param>
        /// <returns>Operation result.</returns>
        public virtual OperationResult SetDownloadPassword(string password)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Checks if the safety option module id on the device matches an safety option module id.
        /// </summary>
        /// <param name="parametersetModuleId">The safety option module id to check against.</param>
        /// <returns>Operation result.</returns>
        public OperationResult<ushort> ValidateSafetyOptionModuleId(ushort parametersetModuleId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Check if the safety address has changed.
        /// </summary>
        /// <returns>Operation result.</returns>
        public OperationResult<SafetyAddressPair> ValidateSafetyAddress()
        {
            this.Logger?.Trace("ENTER DeviceTransferISeries.ValidateSafetyAddress");

            CommunicationResult communicationResultDeviceSafetyAddress =
                this.DeviceCommunication.ReadParameter(ActiveSafetyAddressIndex, ActiveSafetyAddressSubIndex);
            IParameterValue parameterParametersetSafetyAddress =
                this.GetParameterValue(SafetyAddressIndex, SafetyAddressSubIndex);

            ushort deviceSafetyAddress = 0;
            ushort parametersetSafetyAddress = 0;

            if (!communicationResultDeviceSafetyAddress.Success)
            {
                if (this.Logger != null)
                {
                    this.Logger.Trace(
                        CultureInfo.InvariantCulture,
                        "DeviceTransferISeriesLogic:ValidateSafetyAddress. ReadParameter({0:X},{1}) failed",
                        ActiveSafetyAddressIndex,
                        ActiveSafetyAddressSubIndex);
                }

                throw new OnlineCommunicationException(OnlineExceptionType.ReadFailed, ActiveSafetyAddressIndex, ActiveSafetyAddressSubIndex);
            }

            // Both values must come back as 16-bit integers; a signed short is accepted and
            // converted to ushort below, where a negative value makes Convert throw an
            // OverflowException rather than wrap.
            if (!(communicationResultDeviceSafetyAddress.Data is ushort)
                && !(communicationResultDeviceSafetyAddress.Data is short))
            {
                throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed);
            }

            if (parameterParametersetSafetyAddress == null)
            {
                if (this.Logger != null)
                {
                    this.Logger.Trace(
                        CultureInfo.InvariantCulture,
                        "DeviceTransferISeriesLogic:ValidateSafetyAddress. GetParameter({0:X},{1}) failed",
                        SafetyAddressIndex,
                        SafetyAddressSubIndex);
                }

                throw new OnlineCommunicationException(OnlineExceptionType.ReadFailed, SafetyAddressIndex, SafetyAddressSubIndex);
            }

            if (!(parameterParametersetSafetyAddress.Value is ushort)
                && !(parameterParametersetSafetyAddress.Value is short))
            {
                throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed);
            }

            // The read is known to have succeeded at this point, so the comparison always runs. A
            // mismatch returns both addresses so the caller can show them.
            if (communicationResultDeviceSafetyAddress.Success)
            {
                deviceSafetyAddress = Convert.ToUInt16(
                    communicationResultDeviceSafetyAddress.Data,
                    CultureInfo.InvariantCulture);
                parametersetSafetyAddress = Convert.ToUInt16(
                    parameterParametersetSafetyAddress.Value,
                    CultureInfo.InvariantCulture);

                if (deviceSafetyAddress == parametersetSafetyAddress)
                {
                    this.Logger?.Trace("LEAVE DeviceTransferISeries.ValidateSafetyAddress - result: true, deviceSafetyAddress: {0}, parametersetSafetyAddress: {1}", deviceSafetyAddress, parametersetSafetyAddress);
                    return new OperationResult<SafetyAddressPair>(
                        true,
                        new SafetyAddressPair(deviceSafetyAddress, parametersetSafetyAddress),
                        string.Empty);
                }
            }

            this.Logger?.Trace("LEAVE DeviceTransferISeries.ValidateSafetyAddress - result: false, deviceSafetyAddress: {0}, parametersetSafetyAddress: {1}", deviceSafetyAddress, parametersetSafetyAddress);
            return new OperationResult<SafetyAddressPair>(
                false,
                new SafetyAddressPair(deviceSafetyAddress, parametersetSafetyAddress),
                Resource.SafetyAddressMismatch);
        }

        /// <summary>
        /// Finalize the download operation by sending a command to the device which might be different for different devices.
        /// </summary>
        /// <param name="confirmDownload">Command to confirm the download.</param>
        /// <param name="retryRequestRejected">Request for download again if previous request was refused.</param>
        /// <returns>Operation result.</returns>
        public OperationResult FinalizeDownload(bool confirmDownload, bool retryRequestRejected)
        {
            return new OperationResult(true);
        }

        /// <summary>
        /// Verify the device service state.
        /// </summary>
        /// <param name="isDoubleAxis">Check whether it is a double axis.</param>
        /// <returns>Operation result.</returns>
        public bool VerifyDeviceServiceState(bool isDoubleAxis)
        {
            // The double-axis variant reads its service-state flag from 0x3071 instead of 0x2871;
            // either one must return a bool or the read counts as failed.
            var index = isDoubleAxis ? 0x3071 : 0x2871;
            var subIndex = 1;

            var result = this.DeviceCommunication.ReadParameter(index, subIndex);

            if (!result.Success)
            {
                if (this.Logger != null)
                {
                    this.Logger.Trace(
                        CultureInfo.InvariantCulture,
                        "DeviceTransferISeriesLogic:Verify Device Service State failed. ReadParameter(" + index.ToString() + "," +
                        subIndex.ToString() + ") failed");
                }

                throw new OnlineCommunicationException(OnlineExceptionType.ReadFailed, index, subIndex);
            }

            if (!(result.Data is bool))
            {
                throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed);
            }

            var serviceState = (bool)result.Data;
            return serviceState;
        }

        /// <summary>
        /// Sets the device into Device Service State.
        /// </summary>
        /// <returns>Operation result.</returns>
        public OperationResult SetDeviceIntoServiceState()
        {
            var result = this.WriteCommand(3);

            if (!result.Success)
            {
                return new OperationResult(false, result.Message);
            }

            return new OperationResult(true);
        }

        /// <summary>
        /// Sets the device state to swap from "safe torque off" (STO) to "operational" state and vice versa.
        /// </summary>
        /// <param name="isSTOState">The command and the action.</param>
        /// <returns>Operation result.</returns>
        public OperationResult SetDeviceState(bool isSTOState)
        {
            // Command subindex 1 switches to safe torque off and 2 switches to operation. The
            // commands used by this class are 1 and 2 for device state, 3 for service state, 5 to
            // check, 6 to enable and 7 to reset or delete the set; the exceptions raised for them
            // name index 0x2110.
            if (isSTOState)
            {
                var resultSetToSTOState = this.WriteCommand(1);
                if (!resultSetToSTOState.Success)
                {
                    return new OperationResult(false, resultSetToSTOState.Message);
                }
            }
            else
            {
                var resultSetToOperationState = this.WriteCommand(2);
                if (!resultSetToOperationState.Success)
                {
                    return new OperationResult(false, resultSetToOperationState.Message);
                }
            }

            return new OperationResult(true);
        }

        /// <summary>
        /// Resets the parameterset.
        /// </summary>
        /// <returns>Operation result.</returns>
        public virtual OperationResult ResetParameterset()
        {
            return this.WriteCommand(7);
        }

        /// <summary>
        /// Returns the all the error codes relevant to safety functions from the device.
        /// </summary>
        /// <param name="stream">A stream containing the whole error file.</param>
        /// <returns>An enumerable of the safety error.</returns>
        public OperationResult<IEnumerable<SafetyError>> ReadErrorFile(Stream stream)
        {
            if (stream == null)
            {
                this.Logger?.Trace(CultureInfo.InvariantCulture, "DeviceTransferISeriesLogic:ReadErrorFile memStream is null");
                return new OperationResult<IEnumerable<SafetyError>>(
                    false,
                    null,
                    Resource.InvalidInput);
            }

            var safetyErrorList = new List<SafetyError>();
            BinaryWriter binaryWriter = new BinaryWriter(stream);
            BinaryReader binaryReader = new BinaryReader(stream);
            OperationResult<IEnumerable<SafetyError>> result = new OperationResult<IEnumerable<SafetyError>>(false, new List<SafetyError>());

            try
            {
                var errorCodeDescriptionDictionary = GetErrorCodeDescriptionDictionary();

                CommunicationResult fileTransferResult = this.DeviceCommunication.UploadFile(ErrorFilePath, binaryWriter);

                if (fileTransferResult != null && fileTransferResult.Success && stream.Length != 0)
                {
                    stream.Seek(0L, SeekOrigin.Begin);
                    var dataBuffer = new List<byte>();
                    // The whole file is copied byte by byte into memory; the loop bound is the
                    // stream length captured after the upload, so a stream longer than
                    // int.MaxValue bytes cannot be read this way.
                    for (int i = 0; i < stream.Length; i++)
                    {
                        byte value = binaryReader.ReadByte();

                        // The CRC is 4 bytes long and occupies offsets 32 to 35
                        if (i >= 32 && i <= 35)
                        {
                            value = 0;
                        }

                        dataBuffer.Add(value);
                    }

                    var checksumError = Convert.ToUInt32(this.ChecksumCalulation.CalculateChecksum(dataBuffer.ToArray()).Value);

                    stream.Seek(0L, SeekOrigin.Begin);

                    var fileType = binaryReader.ReadUInt32(); // uint file type
                    if (!this.VerifyFileType(fileType))
                    {
                        throw new InvalidDataException(Resource.ReadErrorFileInvalidFileType);
                    }

                    var fileVersion = binaryReader.ReadUInt32(); // uint file version
                    if (fileVersion > 1)
                    {
                        throw new InvalidDataException(Resource.ReadErrorFileUnknownFileVersion);
                    }

                    binaryReader.ReadUInt32(); // uint regionOffset
                    binaryReader.ReadUInt32(); // uint size
                    binaryReader.ReadUInt32(); // uint headerVersion
                    binaryReader.ReadUInt32(); // uint headerFlags

                    var firstHeaderOffset = binaryReader.ReadUInt32(); // uint firstHeaderOffset
                    binaryReader.ReadUInt32(); // uint maxHeaderIndex

                    // The header is read strictly in order: eight uints fill offsets 0 to 31, so
                    // this read lands on the CRC at 32 to 35. Reordering or removing any of the
                    // skipped reads shifts every later field.
                    var crcValue = binaryReader.ReadUInt32(); // uint crc

                    // Verify CRC
                    if (crcValue != checksumError)
                    {
                        throw new InvalidDataException(Resource.ReadErrorFileCRCMismatch);
                    }

                    // Offsets taken from the file are used as absolute stream positions; the
                    // header at firstHeaderOffset must start with type 2, followed by the offset
                    // and size of the error-entry block.
                    stream.Seek(firstHeaderOffset, SeekOrigin.Begin);

                    var threeNumbers = binaryReader.ReadUInt32();
                    if (threeNumbers != 2)
                    {
                        throw new InvalidDataException(Resource.ReadErrorFileInvalidHeaderType);
                    }

                    var blockOffset = binaryReader.ReadUInt32(); // uint blockOffset
                    var blockSize = binaryReader.ReadUInt32(); // uint blockSize

                    stream.Seek(blockOffset, SeekOrigin.Begin);

                    // Each entry is 8 bytes: a uint error code, then a ushort index and a ushort
                    // subindex. A block size that is not a multiple of 8, or that runs past the
                    // end of the stream, ends in a read past the end, which the catch below turns
                    // into a failed result.
                    while (stream.Position < blockOffset + blockSize)
                    {
                        var errorCode = binaryReader.ReadUInt32();
                        var index = binaryReader.ReadUInt16();
                        var subIndex = binaryReader.ReadUInt16();
                        // Codes with no matching Err_ resource are dropped silently, so only
                        // errors known to the tool are reported and an unknown code never fails
                        // the read.
                        AssociateErrorCodeWithDescription(errorCode, index, subIndex, safetyErrorList, errorCodeDescriptionDictionary);
                    }

                    result = new OperationResult<IEnumerable<SafetyError>>(true, safetyErrorList, string.Empty);
                }
                else
                {
                    // Reached when the upload failed or produced an empty file. With an empty file
                    // from a successful upload, the added message is that result's error text.
                    result.AddMessage("\n" + fileTransferResult.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                result = new OperationResult<IEnumerable<SafetyError>>(
                    false,
                    new List<SafetyError>(),
                    ex.Message);
            }
            finally
            {
                // The caller's stream is always closed here, so a stream passed to this method
                // cannot be reused afterwards.
                if (stream != null)
                {
                    stream.Close();
                }

                if (binaryWriter != null)
                {
                    binaryWriter.Close();
                }

                if (binaryReader != null)
                {
                    binaryReader.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Decode the parameterset checksum into its components - parameterset version and checksum.
        /// </summary>
        /// <param name="checksum">The parameterset checksum.</param>
        /// <returns>The decoded checksum structure.</returns>
        /// <exception cref="ArgumentNullException">The checksum is null.</exception>
        /// <exception cref="NotSupportedException">The conversion is not supported.</exception>
        public Checksum DecodeChecksum(Checksum checksum)
        {
            return this.ChecksumCalulation.DecodeChecksum(checksum);
        }

        /// <summary>
        /// Gets the default download password of the device.
        /// </summary>
        /// <value>
        /// The default password.
        /// </value>
        public virtual string DefaultPassword
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        private IDeviceFirmwareInfo GetFirmwareVersionForISeries()
        {
            var firmwareVersions = this.FirmwareVersions;

            // ReSharper disable once PossibleMultipleEnumeration
            return firmwareVersions?.FirstOrDefault<IDeviceFirmwareInfo>(x => x.DeviceTransferImplName == nameof(DeviceTransferISeries));
        }

        /// <summary>
        /// Verify if the version of the parameterset is equal or lower to the version of the device.
        /// </summary>
        /// <param name="parameterSet">The parameterset to use.</param>
        /// <returns>True if the verification was successful, otherwise false.</returns>
        public OperationResult<bool> VerifyParameterSetVersion(ReadOnlyCollection<IParameterValue> parameterSet)
        {
            OperationResult<bool> result;

            // if there is no FileTransferParameters then there is no version correspondingly
            var deviceFirmwareVersion = this.GetFirmwareVersionForISeries()?.GetFirmwareVersionFromDevice();
            if (deviceFirmwareVersion == null)
            {
                result = new OperationResult<bool>(false, false, Resource.ErrorReadFirmwareVersion);
                return result;
            }

            Version parameterSetVersion = this.GetParameterSetVersion(parameterSet);
            result = parameterSetVersion == null
                ? new OperationResult<bool>(false, false, Resource.ErrorParameterSetDoesNotContainVersion)
                : new OperationResult<bool>(true, deviceFirmwareVersion >= parameterSetVersion);
            return result;
        }

        /// <summary>
        /// Verifies the file type.
        /// </summary>
        /// <param name="fileTypeValue">The file type.</param>
        /// <returns>true, if the file type is supported.</returns>
        protected virtual bool VerifyFileType(uint fileTypeValue)
        {
            // Only file type 64 is accepted here; subclasses may widen this.
            return (fileTypeValue == 64);
        }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        protected virtual NLog.Logger Logger
        {
            // The logger is static, so it is created once and shared by all instances and
            // subclasses.
            get { return logger ?? (logger = NLog.LogManager.GetLogger("DeviceTransferISeries")); }
        }

        /// <summary>
        /// Calculates the checksum.
        /// </summary>
        /// <returns>The checksum.</returns>
        protected Checksum CalculateChecksum()
        {
            var paramList = new List<IParameterValue>();

            // Boolean-array and integer-array parameters are left out of the checksum; every other
            // parameter value from the manager goes in, in the manager's order.
            foreach (IParameterValue p in this.ParameterManager.ParameterValues)
            {
                ISafetyParameter parameter = p.Parameter;
                if (parameter.DataType != ParameterDataType.BooleanArray
                    && parameter.DataType != ParameterDataType.IntegerArray)
                {
                    paramList.Add(p);
                }
            }

            return this.ChecksumCalulation.CalculateChecksum(paramList);
        }

        /// <summary>
        /// Performs the file streaming.
        /// </summary>
        /// <param name="stream">
        /// An open input stream that provides the safety parameterset.
        /// </param>
        /// <returns>
        /// A successful operation result if there were no error.
        /// </returns>
        protected OperationResult DownloadParametersetFile(Stream stream)
        {
            if (stream == null)
            {
                this.Logger?.Trace(CultureInfo.InvariantCulture, "DeviceTransferISeriesLogic:Download DownloadParametersetFile memStream is null");
                return new OperationResult(
                    false,
                    Resource.InvalidInput);
            }

            BinaryReader binaryReader = new BinaryReader(stream);
            binaryReader.BaseStream.Seek(0L, SeekOrigin.Begin);

            // perform the file streaming
            var fileTransferResult = this.DeviceCommunication.DownloadFile(ParametersetFile, binaryReader, (int)stream.Length);
            // Downloading is only half the check: the device writes problems with individual
            // parameters into its error file, so it is uploaded right after. Any entry in it, or a
            // failure to read it, fails the download.
            if (!fileTransferResult.Success)
            {
                return new OperationResult(
                    false,
                    fileTransferResult.ErrorMessage);
            }

            OperationResult<IEnumerable<SafetyError>> errors;

            // read the error file
            using (MemoryStream memoryStream = new MemoryStream())
            {
                errors = this.ReadErrorFile(memoryStream);
            }

            if (!errors.Success || errors.ResultObject.Any())
            {
                return new OperationResult(
                    false,
                    Resource.ParameterWriteError);
            }

            return new OperationResult(true);
        }

        /// <summary>
        /// Perform the write command request to the device and checks for acknowlegement.
        /// </summary>
        /// <param name="subIndex">
        /// The sub index where the command is present.
        /// </param>
        /// <returns>
        /// The result of the command written to the device.
        /// </returns>
        protected OperationResult WriteCommand(int subIndex)
        {
            // Each command gets a new command helper built on the current communication service.
            var deviceCommandISeries = new DeviceCommandISeries(this.DeviceCommunication);
            return deviceCommandISeries.WriteCommand(subIndex);
        }

        private static void AssociateErrorCodeWithDescription(uint errorCode, ushort index, ushort subIndex, List<SafetyError> errorList, Dictionary<uint, string> errorCodeDescriptionDictionary)
        {
            // ContainsKey already guarantees the lookup succeeds, so TryGetValue here only fetches
            // the description.
            if (errorCodeDescriptionDictionary != null && errorCodeDescriptionDictionary.Count > 0 && errorCodeDescriptionDictionary.ContainsKey(errorCode))
            {
                errorCodeDescriptionDictionary.TryGetValue(errorCode, out var errorDescription);
                errorList.Add(new SafetyError(errorCode, index, subIndex, errorDescription));
            }
        }

        private static Dictionary<uint, string> GetErrorCodeDescriptionDictionary()
        {
            var errorCodeDescriptionDictionary = new Dictionary<uint, string>();

            // Builds the lookup from resource names of the form Err_0x followed by hex digits, for
            // example Err_0x1A2B maps code 0x1A2B to that resource string. The prefix test ignores
            // case but the Replace does not, so a name like ERR_0x… keeps its prefix and the
            // conversion throws; a repeated code makes Add throw.
            PropertyInfo[] properties = typeof(Resource).GetProperties(BindingFlags.Static | BindingFlags.Public);
            foreach (PropertyInfo resourceProperty in properties)
            {
                if (resourceProperty.Name.StartsWith("Err_", StringComparison.OrdinalIgnoreCase))
                {
                    // Read the description for the error code
                    var errorDescription = Resource.ResourceManager.GetString(resourceProperty.Name);

                    // Get the error code from resources and store it in the dictionary.
                    errorCodeDescriptionDictionary.Add(
                        Convert.ToUInt32(resourceProperty.Name.Replace("Err_0x", string.Empty), 16),
                        errorDescription);
                }
            }

            return errorCodeDescriptionDictionary;
        }

        private void DeleteParameterSet()
        {
            if (!this.WriteCommand(7).Success)
            {
                throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed, 0x2110, 7);
            }
        }

        private void CheckParameterSet()
        {
            var result = this.WriteCommand(5);
            if (!result.Success)
            {
                throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed, 0x2110, 5, result.Message);
            }
        }

        private OperationResult<Checksum> CompareChecksums(Checksum parametersetChecksum)
        {
            OperationResult<Checksum> targetChecksumResult = this.ReadChecksum(0x2115, 2);
            if (targetChecksumResult.Success && parametersetChecksum.Equals(targetChecksumResult.ResultObject))
            {
                return new OperationResult<Checksum>(true, parametersetChecksum);
            }

            return new OperationResult<Checksum>(
                false,
                null,
                Resource.ChecksumMismatch);
        }

        private OperationResult<Checksum> ReadChecksum(int checksumAddress, int checksumSubaddress)
        {
            CommunicationResult checksumResult = this.DeviceCommunication.ReadParameter(checksumAddress, checksumSubaddress);
            if (checksumResult.Success)
            {
                if (!(checksumResult.Data is uint) && !(checksumResult.Data is int))
                {
                    throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed);
                }

                var checksum = new Checksum(Convert.ToUInt32(checksumResult.Data, CultureInfo.InvariantCulture));

                if (this.Logger != null)
                {
                    this.Logger.Trace("DeviceTransferISeriesLogic:Read Checksum " + checksum);
                }

                return new OperationResult<Checksum>(
                    true,
                    checksum);
            }

            return new OperationResult<Checksum>(false, null, checksumResult.ErrorMessage);
        }

        private IParameterValue GetParameterValue(int index, int subindex)
        {
            // Find the parameter with the specified Index and SubIndex
            foreach (IParameterValue p in this.ParameterManager.ParameterValues)
            {
                // Parameter ids have the form I0X<hex index>.<subindex>, compared without regard
                // to case. For example, 0xF980 and 2 give I0XF980.2.
                if (p.Parameter.Id.Equals(string.Format("I0X{0:X}.{1}", index, subindex), StringComparison.OrdinalIgnoreCase))
                {
                    return p;
                }
            }

            return null;
        }

        private Version GetParameterSetVersion(ReadOnlyCollection<IParameterValue> parameterSet)
        {
            IParameterValue parameterSetVersionParameter = null;
            foreach (IParameterValue parameter in parameterSet)
            {
                // The parameterset version is read from parameter 0x2114.1 of the given set, not
                // from the parameter manager.
                if (parameter.Parameter.Id.Equals("I0x2114.1", StringComparison.OrdinalIgnoreCase))
                {
                    parameterSetVersionParameter = parameter;
                    break;
                }
            }

            if (parameterSetVersionParameter == null)
            {
                return null;
            }

            // The stored value is treated as digits MMmmxx: two trailing digits are dropped, then
            // the rest splits into major and minor. Example: 10203 / 100 = 102, major 1, minor 2,
            // giving version 1.2. The special value 1003 is first widened to 10003 so it reads as
            // 1.0 instead of major 0, minor 10.
            var decimalValue = Convert.ToInt32(parameterSetVersionParameter.Value);
            if (decimalValue == 1003)
            {
                decimalValue = 10003;
            }

            // Integer division throughout; any value below 100 yields version 0.0, and a negative
            // stored value yields negative components, which the Version constructor rejects with
            // an exception.
            var temp = decimalValue / 100;
            var major = temp / 100;
            var minor = temp - (major * 100);
            return new Version(major, minor);
        }
    }
}
