/*
 * Moves a safety parameter set file between a host stream and a device over IDeviceCommunication,
 * and manages the MD5 hash of the download password held in a separate device file. A download
 * first has parametersetManager compute the expected checksum of the stream. It then writes the
 * file, runs an assume command and a parameter-set state check, and compares the expected checksum
 * with the one the device reports; on a mismatch the file is emptied again. Device commands are
 * written as a fixed value to 15012 followed by a command byte to 15002. Status is then polled at
 * 15003 until it leaves a per-command pending code or 60 seconds pass. Upload reverses the path
 * and checks the received bytes against the memory-module checksum.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using NLog;

namespace Lanrovel.Safety.DeviceFunctions.DeviceTransferImpl
{
    /// <summary>
    /// This class handles download and upload of the parameterset for SM301 devices
    /// </summary>
    public class DeviceTransferSM301 : IDeviceTransfer
    {
        /// <summary>
        /// Holds logger instance
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger("DeviceFunctions");

        /// <summary>
        /// Computes the checksum of stream contents for both download and upload. It is assigned
        /// once in the constructor, and only its ValidateStreamData call is used.
        /// </summary>
        private IParametersetManager parametersetManager;

        /// <summary>
        /// Parameterset source file on device (this file location corresponds to ISA manager that acts as PS250 mass storage USB device supporting FAT)
        /// </summary>
        private const string ParametersetFile = @"Device:\NVM\safety\SafePar.ssf";

        /// <summary>
        /// File containing hash of current active parameter set's access password
        /// </summary>
        private const string PwdFilePath = @"Device:\NVM\safety\SafePWD.pwd";

        /// <summary>
        /// This constant holds maximum possible configuration set length
        /// </summary>
        private const int MaxParametersetLength = 4096;

        /// <summary>
        /// Safety LSB is 15011 
        /// </summary>
        private const int ChecksumAddress = 15011;

        /// <summary>
        /// Chooses the checksum sub-address. Downloads compare against SafetyModule (sub-address 1)
        /// and uploads against MemoryModule (sub-address 2).
        /// </summary>
        enum ChecksumSource
        {
            SafetyModule = 0, 
            MemoryModule,
        }

        /// <summary>
        /// SSI CRC
        /// </summary>
        private const int ChecksumSafeyModuleSubAddress = 1;

        /// <summary>
        /// SMC CRC
        /// </summary>
        private const int ChecksumMemoryModuleSubAddress = 2;

        /// <summary>
        /// Holds maximum password length
        /// </summary>
        private const int PasswordLength = 128;
        /// <param name="parametersetmanager">Sf parameter set manager instance which wraps SFParameterSetloader from GSDML lib</param>
        /// <param name="devicecommunication">device communication wrapper</param>
        public DeviceTransferSM301(IParametersetManager parametersetmanager, IDeviceCommunication devicecommunication)
        {
            // Neither argument is checked for null here; a null value surfaces only when a method
            // first uses it.
            parametersetManager = parametersetmanager;
            DeviceCommunication = devicecommunication;
        }

        #region Instance Members
        /// <summary>
        /// Gets or sets the device communication instance.
        /// </summary>
        /// <value>The device communication instance. </value>
        internal IDeviceCommunication DeviceCommunication { get; set; }
        #endregion

        #region IDeviceTransfer Implementation
        #region Instance Methods
        /// <summary>
        /// This method will download parameterset to the device (Transfer to device from stream)
        /// </summary>
        /// <param name="stream">IO stream containing parameterset data</param>
        /// <returns>Checksum</returns>
        /// <exception cref="FileNotFoundException">The source file was not found.</exception>
        /// <exception cref="UnauthorizedAccessException">
        /// <para> The caller does not have permission to create or open the file.</para>
        /// <para> Or specified path is a directory.</para>
        /// </exception>
        /// <exception cref="IOException">
        /// <para> An I/O error has occured while creating or opening the file.</para>
        /// <para> Or length of the source file is 0.</para>
        /// <para> Or size of the source file is larger than max Safety parameterset size 2048 bytes</para>
        /// </exception>
        /// <exception cref="ArgumentException">sourcefile.</exception>
        /// <exception cref="DataException">thrown when file copying fails!</exception>
        /// <exception cref="SequenceException">device in invalid safety state</exception>
        public OperationResult<Checksum> DownloadParameterset(Stream stream)
        {
            // Default result with no message. It is returned unchanged when checksum validation of
            // the input fails.
            var result = new OperationResult<Checksum>(false, null);

            if (stream == null)
            {
                if (Logger != null)
                {
                    Logger.Trace(CultureInfo.InvariantCulture, "DeviceTransferSM301:Download Parameterset memStream is null");
                }

                return new OperationResult<Checksum>(false, null, Resource.InvalidInput);
            }

            BinaryReader source = null;
            try
            {
                // The reader wraps the caller's stream and is never disposed, so the caller's
                // stream stays open after the call.
                source = new BinaryReader(stream);

                // Computes the checksum the device should report once it has taken the file. A
                // null or failed result ends the download before anything is sent.
                OperationResult<Checksum> fileCRCResult = this.parametersetManager.ValidateStreamData(stream);

                if (fileCRCResult == null || !fileCRCResult.Success)
                {
                    return result;
                }

                Checksum fileCRC = fileCRCResult.ResultObject;

                if (Logger != null)
                {
                    Logger.Debug(
                        CultureInfo.InvariantCulture,
                        "DeviceTransferSM301:Download Parameterset file checksum:" + fileCRC);
                }

                // Validation may have moved the stream position. Rewinding makes DownloadFile send
                // the data from the first byte instead of from wherever the read stopped.
                source.BaseStream.Seek(0, SeekOrigin.Begin);

                // The byte count sent is the full stream length, cast to int, not the remaining
                // bytes after the current position.
                CommunicationResult commResult = this.DeviceCommunication.DownloadFile(ParametersetFile, source, (int)stream.Length);
                
                if (commResult.Success)
                {
                    // Order matters: the device must finish the assume command before the state at
                    // 15010 and the checksum are meaningful. Both helpers throw
                    // OnlineCommunicationException on failure, and that exception is handled by
                    // the catch below.
                    this.AssumeParameterSet();
                    this.CheckParametersetState();
                    // Sub-address 1 is used here; UploadParameterset reads sub-address 2 instead.
                    var crcResult = this.ReadChecksum(ChecksumSource.SafetyModule);

                    if (crcResult.Success)
                    {
                        var deviceCRC = crcResult.ResultObject;
                        bool isSame = deviceCRC.Equals(fileCRC);
                        // On a match the device's own checksum result is returned as the success
                        // value; otherwise the result carries CRC_ERROR.
                        result = isSame ? crcResult : new OperationResult<Checksum>(false, null, Resource.CRC_ERROR);
                        if (!isSame)
                        {
                            if (Logger != null)
                            {
                                Logger.Trace(
                                    CultureInfo.InvariantCulture,
                                    "DeviceTransferSM301:Download Parameterset CRC failed: deviceCRC" + deviceCRC);
                            }

                            // On a mismatch the rejected file is replaced by an empty one and
                            // commands 9 and 5 are issued. The CRC_ERROR result set above is still
                            // what the caller receives.
                            this.FinalizeCrcCheck();
                        }
                    }
                    else
                    {
                        // Keeps the device's message when there is one and falls back to CRC_ERROR
                        // when the failed read gave none.
                        result = new OperationResult<Checksum>(false, null, string.IsNullOrEmpty(crcResult.Message) ? Resource.CRC_ERROR : crcResult.Message);
                    }
                }
                else
                {
                    // The file write itself failed, so none of the device commands were sent and
                    // the message comes from the communication layer.
                    result = new OperationResult<Checksum>(false, null, commResult.ErrorMessage);
                }
            }
            catch (OnlineCommunicationException ex)
            {
                // Also catches exceptions thrown by AssumeParameterSet, ReadChecksum and
                // FinalizeCrcCheck, not only those from the transfer itself.
                if (Logger != null)
                {
                    Logger.Trace(
                        CultureInfo.InvariantCulture,
                        "DeviceTransferSM301:Download Parameterset file failed: exception" + ex);
                }

                // ParametersetError comes from CheckParametersetState when the state byte is not
                // 1. The written file is deleted and the exception is rethrown, so the caller sees
                // the state-specific message rather than a result object.
                if (ex.ExceptionType == OnlineExceptionType.ParametersetError)
                {
                    if (Logger != null)
                    {
                        Logger.Trace(
                            CultureInfo.InvariantCulture,
                            "DeviceTransferSM301:Download Parameterset file failed: exception:OnlineExceptionType.ParametersetError");
                    }

                    this.FinalizeDownloadOnParametersetError();

                    throw;
                }

                // Every other online failure becomes a failed result that keeps the exception for
                // the caller to inspect.
                result = new OperationResult<Checksum>(false, null, ex.ExtendedMessage) { InnerException = ex };
                return result;
            }

            return result;
        }

        /// <summary>
        /// This method will upload parameterset from the device (Transfer from device to a stream)
        /// </summary>
        /// <param name="stream">IO stream </param>
        /// <returns>Operation result indicates status of operation and will have checksum of the parameterset file</returns>
        /// <exception cref="FileNotFoundException">The source file was not found.</exception>
        /// <exception cref="UnauthorizedAccessException">
        /// <para> The caller does not have permission to create or open the file.</para>
        /// <para> Or specified path is a directory.</para>
        /// </exception>
        /// <exception cref="IOException">
        /// <para> An I/O error has occurred while creating or opening the file.</para>
        /// <para> Or length of the source file is 0.</para>
        /// <para> Or size of the source file is larger than max Safety parameterset size 2048 bytes</para>
        /// </exception>
        /// <exception cref="ArgumentException">sourcefile.</exception>
        /// <exception cref="DataException">Thrown when file copying fails!</exception>
        /// <exception cref="SequenceException">Device in invalid safety state</exception>
        public OperationResult UploadParameterset(Stream stream)
            {
            // A null stream is rejected before any device access.
            if (stream == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            // The writer is not disposed, so the caller's stream remains usable after the upload.
            var binaryWriter = new BinaryWriter(stream);
            
            // Upload file from device
            CommunicationResult commResult = this.DeviceCommunication.UploadFile(ParametersetFile, binaryWriter);
            
            // If it is uploaded, then verify CRC.
            if (commResult != null && commResult.Success && stream.Length != 0)
            {
                // After a non-empty upload the memory-module checksum (sub-address 2) is the
                // reference value.
                var crcResult = this.ReadChecksum(ChecksumSource.MemoryModule);

                if (crcResult.Success)
                {
                    var checksum = crcResult.ResultObject;

                    // Calculate Parameterset checksum from file stream and if checksums are matching then return sucess
                    var fileCRCResult = this.parametersetManager.ValidateStreamData(stream);

                    // If the received bytes cannot be validated, the upload is reported as a
                    // corrupt file rather than a checksum error.
                    if (fileCRCResult == null || !fileCRCResult.Success)
                    {
                        return new OperationResult(false, Resource.FileCorrupt);
                    }

                    Checksum calculatedChecksum = fileCRCResult.ResultObject;

                    if (Logger != null)
                    {
                        Logger.Debug(
                            CultureInfo.InvariantCulture,
                            "DeviceTransferSM301:Upload Parameterset calculatedChecksum" + calculatedChecksum);
                    }

                     // Success only when the device checksum and the checksum computed from the
                     // received bytes are equal.
                     if (checksum.Equals(calculatedChecksum))
                    {
                        return new OperationResult(true);
                    }
                    else
                    {
                        if (Logger != null)
                        {
                            Logger.Debug(
                                CultureInfo.InvariantCulture,
                                "DeviceTransferSM301:Upload Parameterset CRC failed" + calculatedChecksum);
                        }
                    }
                }

                // Reached both when the device checksum cannot be read and when the two checksums
                // differ; both cases report CRC_ERROR.
                return new OperationResult(false, Resource.CRC_ERROR);
            }

            // Message selection for the failure path: OperationFailed when there is no
            // communication result, the device message otherwise, and FileEmpty when the transfer
            // succeeded but produced zero bytes.
            string errorMessage = Resource.OperationFailed;
            if (commResult != null)
            {
                errorMessage = commResult.ErrorMessage;

                if (commResult.Success && stream.Length == 0)
                {
                    errorMessage = Resource.FileEmpty;
                }
            }

            return new OperationResult(false, errorMessage);
        }

        /// <summary>
        /// Enables the parameterset. No action is needed for this device.
        /// </summary>
        /// <returns>Always a successful operation result.</returns>
        public OperationResult EnableParameterset()
        {
            // The device needs no separate enable step, so this never touches the device.
            return new OperationResult(true);
        }

        /// <summary>
        /// This method verifies the given password against the download password stored in the device
        /// </summary>
        /// <param name="password">The password to verify</param>
        /// <param name="verifyDefaultPassword">True to verify only against the default password</param>
        /// <returns>Operation result indicating whether the password is valid</returns>
        public OperationResult VerifyDownloadPassword(string password, bool verifyDefaultPassword)
        {
            // Null or empty passwords are rejected before hashing or device access.
            if (string.IsNullOrEmpty(password))
            {
                return new OperationResult(false, Resource.InvalidPassword);
            }

            try
            {
                // In default-only mode the plain text is compared ordinally with DefaultPassword,
                // and the device is not contacted.
                if (verifyDefaultPassword)
                {
                    if (Logger != null)
                    {
                        Logger.Debug(
                            CultureInfo.InvariantCulture,
                            "DeviceTransferSM301:Verify Download Password Verifying default password");
                    }

                    bool isDefaultPassword = password.Equals(this.DefaultPassword, StringComparison.Ordinal);
                    return new OperationResult(isDefaultPassword, isDefaultPassword ? string.Empty : Resource.InvalidPassword);
                }

                // The hash is MD5 over UTF-16 little-endian bytes, giving 16 bytes.
                // SetDownloadPassword and ResetParameterset hash the same way, so hashes written
                // there match hashes computed here.
                using (var md5Hasher = new MD5CryptoServiceProvider())
                {
                    byte[] data = Encoding.Unicode.GetBytes(password);
                    byte[] passwordHash = md5Hasher.ComputeHash(data);
                    // Null means the password file could not be uploaded; an empty array means the
                    // file exists but holds no bytes.
                    byte[] devicePassword = this.GetDownloadPassword();

                    // An empty password file means no password is set on the device. Only the
                    // default password is then accepted, and it is written to the device so later
                    // checks have a hash to compare against. Any other text falls through to
                    // InvalidPassword at the end.
                    if (devicePassword != null && devicePassword.Length == 0)
                    {
                        if (Logger != null)
                        {
                            Logger.Debug(
                                CultureInfo.InvariantCulture,
                                "DeviceTransferSM301:Verify Download Password password read from device");
                        }

                        if (password.Equals(this.DefaultPassword, StringComparison.Ordinal))
                        {
                            // The result of writing the default hash becomes the verification
                            // result, so a failed write makes verification fail too.
                            return this.SetDownloadPassword(this.DefaultPassword);
                        }
                    }
                    else
                    {
                        // A null device password also lands in this branch. It, and a stored hash
                        // whose length is not 16 bytes, both end in UPLOAD_PWD_FAILED.
                        if (devicePassword != null && passwordHash.Length == devicePassword.Length)
                        {
                            if (Logger != null)
                            {
                                Logger.Debug(
                                    CultureInfo.InvariantCulture,
                                    "DeviceTransferSM301:Verify Download Password password read from device is empty, validating default password and setting it in device");
                            }

                            // Byte-by-byte comparison of the freshly computed hash with the stored
                            // one.
                            bool isSame = passwordHash.SequenceEqual(devicePassword);
                            return new OperationResult(isSame, isSame ? string.Empty : Resource.InvalidPassword);
                        }

                        return new OperationResult(false, Resource.UPLOAD_PWD_FAILED);
                    }
                }
            }
            catch (OnlineCommunicationException ex)
            {
                if (Logger != null)
                {
                    Logger.Trace(
                        CultureInfo.InvariantCulture,
                        "DeviceTransferSM301:Verify Download Password failed. Exception" + ex);
                }

                // Communication failures return a failed result carrying the exception instead of
                // propagating.
                return new OperationResult(false, ex.Message) { InnerException = ex };
            }

            // Reached only when the device file was empty and the password was not the default
            // one.
            return new OperationResult(false, Resource.InvalidPassword);
        }

        /// <summary>
        /// This method verifies the given password hash against the download password stored in the device
        /// </summary>
        /// <param name="passwordHash">The password hash to verify</param>
        /// <returns>Operation result indicating whether the password hash is valid</returns>
        public OperationResult VerifyDownloadPassword(byte[] passwordHash)
        {
            // The caller supplies the hash directly; it is compared as given, with no hashing
            // here.
            if (passwordHash == null || passwordHash.Length == 0)
            {
                return new OperationResult(false, Resource.InvalidPassword);
            }

            try
            {
                byte[] devicePassword = this.GetDownloadPassword();

                // Unlike the string overload, an empty password file is treated like a read
                // failure, and no default password is set.
                if (devicePassword == null || devicePassword.Length == 0)
                {
                    if (Logger != null)
                    {
                        Logger.Debug(
                            CultureInfo.InvariantCulture,
                            "DeviceTransferSM301:Verify Download Password: cannot read password from device");
                    }

                    return new OperationResult(false, Resource.UPLOAD_PWD_FAILED);
                }

                // A hash whose length differs from the stored one falls through to InvalidPassword
                // at the end.
                if (passwordHash.Length == devicePassword.Length)
                {
                    if (Logger != null)
                    {
                        Logger.Debug(
                            CultureInfo.InvariantCulture,
                            "DeviceTransferISeriesLogic:Verify Download Password password read from device");
                    }

                    // Byte-by-byte comparison; equal lengths alone do not pass.
                    bool isSame = passwordHash.SequenceEqual(devicePassword);
                    return new OperationResult(isSame, isSame ? string.Empty : Resource.InvalidPassword);
                }
            }
            catch (OnlineCommunicationException ex)
            {
                if (Logger != null)
                {
                    Logger.Trace(
                        CultureInfo.InvariantCulture,
                        "DeviceTransferSM301:Verify Download Password failed. Exception" + ex);
                }

                return new OperationResult(false, ex.Message) { InnerException = ex };
            }

            return new OperationResult(false, Resource.InvalidPassword);
        }

        /// <summary>
        /// This method writes the hash of the given password as download password to the device
        /// </summary>
        /// <param name="password">The new download password</param>
        /// <returns>Operation result indicating status of operation</returns>
        public OperationResult SetDownloadPassword(string password)
        {
            // Null or empty passwords skip the device and return DownloadPasswordFailed.
            if (!string.IsNullOrEmpty(password))
            {
                try
                {
                    using (var md5Hasher = new MD5CryptoServiceProvider())
                    {
                        byte[] data = Encoding.Unicode.GetBytes(password);
                        // Same encoding and MD5 as the verify methods, so a password set here
                        // verifies later.
                        byte[] passwordHash = md5Hasher.ComputeHash(data);
                        CommunicationResult downloadResult;

                        // The memory stream is disposed as soon as DownloadFile returns, so the
                        // transfer has to finish within that call.
                        using (var stream = new MemoryStream(passwordHash))
                        {
                            var binaryReader = new BinaryReader(stream);
                            downloadResult = this.DeviceCommunication.DownloadFile(PwdFilePath, binaryReader, passwordHash.Length);
                        }

                        // An unsuccessful write drops out to the generic DownloadPasswordFailed
                        // result; the device's message is not passed on.
                        if (downloadResult.Success)
                        {
                            return new OperationResult(true);
                        }
                    }
                }
                catch (OnlineCommunicationException ex)
                {
                    if (Logger != null)
                    {
                        Logger.Trace(
                            CultureInfo.InvariantCulture,
                            "DeviceTransferSM301:Set Download Password failed. Exception" + ex);
                    }

                    return new OperationResult(false, ex.Message) { InnerException = ex };
                }
            }

            return new OperationResult(false, Resource.DownloadPasswordFailed);
        }

        public bool IsParametersetPersistent
        {
            // Constant; this class never reports a non-persistent parameter set.
            get { return true; }
        }

        public bool HasSafetyAddressValidation
        {
            // Consistent with ValidateSafetyAddress, which throws NotSupportedException.
            get { return false; }
        }

        /// <summary>
        /// This method shall write the specified command to the device
        /// </summary>
        /// <param name="val">The command value</param>
        /// <returns></returns>
        private OperationResult WriteCommand(object val)
        {
            // Every caller in this class passes an int literal, so this guard is never hit from
            // here.
            if (val == null)
            {
                return new OperationResult(false, Resource.InvalidInput);
            }

            // Every command starts by writing this fixed 32-bit value to 15012; FinalizeDownload
            // writes the same value before its direct command 5.
            var result = this.DeviceCommunication.WriteParameter(15012, 0, 3728186434, typeof(uint));

            if (!result.Success)
            {
                return new OperationResult(false, result.ErrorMessage);
            }

            // The command value is boxed as int but declared as byte; the conversion is left to
            // DeviceCommunication.
            result = this.DeviceCommunication.WriteParameter(15002, 0, val, typeof(byte));

            if (!result.Success)
            {
                return new OperationResult(false, result.ErrorMessage);
            }

            // Equals on a boxed int matches only a boxed int 5. For example, WriteCommand(4)
            // writes the value, then 4, then resets 15012 to 0, while WriteCommand(5) leaves the
            // value in 15012. A boxed byte 5 would not match and would take the reset path.
            if (!val.Equals(5))
            {
                result = this.DeviceCommunication.WriteParameter(15012, 0, 0, typeof(uint));

                if (!result.Success)
                {
                    return new OperationResult(false, result.ErrorMessage);
                }
            }

            // Success here means only that the writes were accepted; callers that need the
            // device's verdict poll 15003 afterwards.
            return new OperationResult(true);
        }
        #endregion
        #endregion
        /// <summary>
        /// This method verifies the Safety Option Module ID against parameterset's Option Module ID.  
        /// </summary>
        /// <param name="parametersetModuleId">The parameterset module ID.</param>
        /// <returns>
        /// An <see cref="OperationResult"/> partially populated with the <see cref="OperationResult.Success"/> and 
        /// <see cref="OperationResult.Message"/> properties indicating success or failure.
        /// </returns>
        public OperationResult<ushort> ValidateSafetyOptionModuleId(ushort parametersetModuleId)
        {
            // Any failed read or any exception in this block yields success with ID 0, so the
            // module ID check is skipped rather than reported as an error.
            try
            {
                CommunicationResult result = this.DeviceCommunication.ReadParameter(15900, 0); // Option module hardware version
                
                // Check for SM380 module. 
                if (result == null || !result.Success)
                {
                    // A null or failed hardware-version read ends the check as success with ID 0.
                    return new OperationResult<ushort>(true, 0);
                }

                // Trimmed so the exact comparison with the hardware version string below is not
                // affected by padding.
                string option_hw_version = result.Data.ToString().Trim();

                result = this.DeviceCommunication.ReadParameter(15902, 0); // Option module application version

                // Check for SM380 module. 
                if (!result.Success)
                {
                    // This exception is caught by the catch-all below and ends as success with ID
                    // 0.
                    throw new OnlineCommunicationException(OnlineExceptionType.ReadFailed, 15902, 0);
                }
                
                // We split the version string V1.XX.XX to retrieve its major and minor parts
                string[] version = Convert.ToString(result.Data, CultureInfo.InvariantCulture).Split(new char[] { 'V', '.' });

                // Splitting on 'V' and '.' turns "V1.19.02" into "", "1", "19", "02", so index 1
                // is major and index 2 is minor. Text without enough parts or with non-digits
                // throws, and the catch-all turns that into success with ID 0.
                ushort version_major = Convert.ToUInt16(version[1], 10);
                ushort version_minor = Convert.ToUInt16(version[2], 10);

                if(option_hw_version == "E94AFAE")
                {
                    // For that one hardware version, application versions below 1.19 skip the ID
                    // check. For example, 1.18 returns success with ID 0, while 1.19 or 2.0
                    // continue to the ID read.
                    if( version_major < 1 || (version_major == 1 && version_minor < 19) )
                    {
                        return new OperationResult<ushort>(true, 0);
                    }
                }

                result = this.DeviceCommunication.ReadParameter(15017, 0); // Option module ID
                
                // Check for SM380 module. 
                if (!result.Success)
                {
                    return new OperationResult<ushort>(true, 0);
                }

                ushort controlModuleId = Convert.ToUInt16(result.Data, CultureInfo.InvariantCulture);

                // 0 and 65535 are treated as no ID present, so the check passes with ID 0.
                if (controlModuleId == 0 || controlModuleId == ushort.MaxValue)
                {
                    // Check for SM380 module.
                    return new OperationResult<ushort>(true, 0);
                }

                // Compare option module ID.
                if (controlModuleId == parametersetModuleId)
                {
                    return new OperationResult<ushort>(true, controlModuleId);
                }

                // A mismatch still returns the device ID so the caller can show both values.
                return new OperationResult<ushort>(false, controlModuleId, Resource.ModuleIdMismatch);
            }
            catch
            {
                // Check for SM380 module. 
                return new OperationResult<ushort>(true, 0);
            }
        }

        /// <summary>
        /// This method reads the device safety address.
        /// </summary>
        /// <returns>
        /// An <see cref="OperationResult{T}"/> containing the <see cref="OperationResult.ResultObject"/> as the 
        /// <see cref="SafetyAddressPair"/>.
        /// </returns>
        public OperationResult<SafetyAddressPair> ValidateSafetyAddress()
        {
            // Always throws; HasSafetyAddressValidation returns false to match.
            throw new NotSupportedException(Resource.SafetyAddressValidationNotSupported);
        }

        /// <summary>
        /// This method reads the error file and populates the useful information into a list of <see cref="SafetyError"/> objects.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        /// <returns>
        /// An <see cref="OperationResult{T}" /> object containing the <see cref="OperationResult.ResultObject" /> as a generic collection containing list of 
        /// <see cref="SafetyError" /> objects where each object represents some information from error file.
        /// </returns>
        public OperationResult<IEnumerable<SafetyError>> ReadErrorFile(Stream stream)
        {
            // Reports the lack of support as a failed result with an empty list instead of
            // throwing.
            return new OperationResult<IEnumerable<SafetyError>>(false, new List<SafetyError>(), Resource.ReadErrorFileNotSupported);
        }

        public string DefaultPassword
        {
            // Compared as plain text in default-only verification, and hashed both when an empty
            // password file is filled and when ResetParameterset runs.
            get { return "Lanrovel SM301"; }
        }

        public string Name
        {
            // Uses the runtime type, so a derived class would report its own name.
            get { return GetType().Name; }
        }

        public bool IsSavingParameterSetEnabled
        {
            get { return false; }
        }


        public OperationResult<bool> VerifyParameterSetVersion(ReadOnlyCollection<IParameterValue> parameterSet)
        {
            // No version check is performed; every parameter set is accepted.
            return new OperationResult<bool>(true, true);
        }

        public OperationResult FinalizeDownload(bool confirmDownload, bool retryRequestRejected)
        {
            // Confirmation sends command 8, polls for its status and then sends command 5; it
            // throws on any failure rather than returning one.
            if (confirmDownload)
            {
                this.DownloadConfirmation();
            }
            else if (retryRequestRejected)
            {
                // When a retry was rejected, the fixed value and command 5 are written directly.
                // This matches the writes WriteCommand(5) makes, but each failure throws instead
                // of returning a result. With neither flag set, nothing is written.
                CommunicationResult result = this.DeviceCommunication.WriteParameter(15012, 0, 3728186434, typeof(uint));
                if (!result.Success)
                {
                    if (Logger != null)
                    {
                        Logger.Trace(
                            CultureInfo.InvariantCulture,
                            "DeviceTransferSM301:Finalize Download failed. WriteParameter(15012, 0, 0xDE379C42) failed");
                    }

                    throw new OnlineCommunicationException(OnlineExceptionType.WriteFailed, 15012, 0, 3728186434);
                }

                result = this.DeviceCommunication.WriteParameter(15002, 0, 5, typeof(byte));

                if (!result.Success)
                {
                    if (Logger != null)
                    {
                        Logger.Trace(
                            CultureInfo.InvariantCulture,
                            "DeviceTransferSM301:Finalize Download failed. WriteParameter(15002, 0, 5) failed");
                    }

                    throw new OnlineCommunicationException(OnlineExceptionType.WriteFailed, 15002, 0, 5u);
                }
            }

            // Only reached when nothing threw, so the returned result is always successful.
            return new OperationResult(true);
        }

        public bool VerifyDeviceServiceState(bool isDoubleAxis)
        {
            throw new NotSupportedException(Resource.DeviceServiceStateVerificationNotSupported);
        }

        public OperationResult SetDeviceIntoServiceState()
        {
            // Command 4 is sent; if its writes are refused, that result is returned before any
            // polling.
            OperationResult result = this.WriteCommand(4);

            if (!result.Success)
            {
                return result;
            }

            // Polls every 200 ms for up to 60 seconds, which is roughly 300 reads.
            var timeExpiry = DateTime.Now.AddSeconds(60);
            bool isTimeOut = false;

            ushort safeCom = 0;

            do
            {
                CommunicationResult commResult = this.DeviceCommunication.ReadParameter(15003, 0);

                if (!commResult.Success)
                {
                    if (Logger != null)
                    {
                        Logger.Trace(
                            CultureInfo.InvariantCulture,
                            "DeviceTransferSM301:Set Device Into Service State failed. ReadParameter(15003, 0) failed");
                    }

                    throw new OnlineCommunicationException(
                              OnlineExceptionType.ReadFailed,
                              15003,
                              0);
                }

                // The status must arrive boxed as ushort or short; any other type ends the wait
                // with CommandFailed.
                if (!(commResult.Data is ushort) && !(commResult.Data is short))
                {
                    throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed);
                }

                safeCom = Convert.ToUInt16(commResult.Data, CultureInfo.InvariantCulture);

                // 1027 is the only value that keeps the loop polling; any other value leaves it at
                // once.
                if (safeCom != 1027)
                {
                    break;
                }

                // The deadline is checked after the read, so a status arriving on the last poll
                // still counts. The timeout fires only while the device keeps reporting 1027.
                if (timeExpiry < DateTime.Now)
                {
                    isTimeOut = true;
                }

                Thread.Sleep(200);
            }
            while (isTimeOut == false);

            if (isTimeOut)
            {
                throw new OnlineCommunicationException(OnlineExceptionType.Timeout, Resource.TIMEOUT);
            }

            var errorMessage = string.Empty;

            bool isSuccess = true;

            // 1025 is success. 1029 returns a failed result with an empty message and no
            // exception, and every other code is mapped to a message and thrown.
            if (safeCom != 1025)
            {
                if (safeCom == 1029)
                {
                    isSuccess = false;
                }
                else
                {
                    switch (safeCom)
                    {
                        case 1024:
                            errorMessage = Resource.NO_COMMAND;
                            break;
                        case 1026:
                            errorMessage = Resource.INVALID_HASH;
                            break;
                        case 1028:
                            errorMessage = Resource.UNKNOWN_COMMAND;
                            break;
                        default:
                            errorMessage = Resource.UNKNOWN_RESULT;
                            break;
                    }

                    throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed, 15003, 0, errorMessage);
                }
            }

            return new OperationResult(isSuccess, errorMessage);
        }

        public OperationResult SetDeviceState(bool isStoState)
        {
            if (isStoState)
            {
                // The STO branch sends command 1 and does not wait for a status reply.
                OperationResult result = this.WriteCommand(1);

                if (!result.Success)
                {
                    return result;
                }
            }
            else
            {
                // Command 2 is then polled at 15003 while it reads 515 and must end at 513.
                OperationResult result = this.WriteCommand(2);

                if (!result.Success)
                {
                    return result;
                }

                var timeExpiry = DateTime.Now.AddSeconds(60);
                bool isTimeOut = false;

                ushort safeCom = 0;

                do
                {
                    CommunicationResult commResult = this.DeviceCommunication.ReadParameter(15003, 0);
                    // Only the type of Data is checked in this loop; a reply whose Data is neither
                    // ushort nor short ends in CommandFailed.
                    if (!(commResult.Data is ushort) && !(commResult.Data is short))
                    {
                        throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed);
                    }

                    safeCom = Convert.ToUInt16(commResult.Data, CultureInfo.InvariantCulture);
                         
                    if (safeCom != 515)
                    {
                        break;
                    }

                    if (timeExpiry < DateTime.Now)
                    {
                        isTimeOut = true;
                    }

                    Thread.Sleep(200);
                }
                while (isTimeOut == false);

                if (isTimeOut)
                {
                    throw new OnlineCommunicationException(OnlineExceptionType.Timeout, Resource.TIMEOUT);
                }

                // Any final status other than 513 is mapped to a message and thrown, including
                // 517, which maps to CommandError.
                if (safeCom != 513)
                {
                    string errorMessage = string.Empty;

                    switch (safeCom)
                    {
                        case 512:
                            errorMessage = Resource.NO_COMMAND;
                            break;
                        case 514:
                            errorMessage = Resource.INVALID_HASH;
                            break;
                        case 516:
                            errorMessage = Resource.UNKNOWN_COMMAND;
                            break;
                        case 517:
                            errorMessage = Resource.CommandError;
                            break;
                        default:
                            errorMessage = Resource.UNKNOWN_RESULT;
                            break;
                    }

                    throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed, 15003, 0, errorMessage);
                }
            }

            return new OperationResult(true);
        }

        public OperationResult ResetParameterset()
        {
            // Hashes the default password the same way SetDownloadPassword does, so the default
            // password verifies after a reset.
            byte[] data = Encoding.Unicode.GetBytes(this.DefaultPassword);

            byte[] passwordHash;

            using (var md5Hasher = new MD5CryptoServiceProvider())
            {
                passwordHash = md5Hasher.ComputeHash(data);
            }

            using (var stream = new MemoryStream(passwordHash))
            {
                var binaryReader = new BinaryReader(stream);

                // Sends command 4, the same command SetDeviceIntoServiceState sends, but without
                // polling for its status before the password file is written.
                OperationResult result = this.WriteCommand(4);

                if (!result.Success)
                {
                    return result;
                }

                // Replaces the password hash; a failed write throws BootstrapFailed.
                var downloadResult = this.DeviceCommunication.DownloadFile(PwdFilePath, binaryReader, (int)binaryReader.BaseStream.Length);

                if (!downloadResult.Success)
                {
                    throw new OnlineCommunicationException(OnlineExceptionType.BootstrapFailed);
                }
            }

            // Writing a zero-length file clears the stored parameter set.
            using (var stream = new MemoryStream(new byte[] { }))
            {
                var binaryReader = new BinaryReader(stream);
                var downloadResult = this.DeviceCommunication.DownloadFile(ParametersetFile, binaryReader, (int)binaryReader.BaseStream.Length);

                if (!downloadResult.Success)
                {
                    throw new OnlineCommunicationException(OnlineExceptionType.BootstrapFailed);
                }
            }

            using (var stream = new MemoryStream(MaxParametersetLength))
            {
                var binaryWriter = new BinaryWriter(stream);
                // Reads the file back to prove the clear worked: the upload must succeed and
                // return zero bytes, otherwise BootstrapFailed is thrown.
                var uploadResult = this.DeviceCommunication.UploadFile(ParametersetFile, binaryWriter);

                if (!uploadResult.Success || binaryWriter.BaseStream.Length != 0)
                {
                    throw new OnlineCommunicationException(OnlineExceptionType.BootstrapFailed);
                }
            }

            // Ends with command 5 and returns its result. Exceptions thrown above are not caught
            // in this method and reach the caller.
            return this.WriteCommand(5);
        }

        public Checksum DecodeChecksum(Checksum checksum)
        {
            // Always throws; checksums are compared as read and are never decoded.
            throw new NotSupportedException(Resource.ChecksumDecodingNotSupported);
        }

        /// <summary>
        /// Returns null when the upload fails, an empty array for an empty file, and otherwise the
        /// stored hash bytes.
        /// </summary>
        private byte[] GetDownloadPassword()
        {
            byte[] downloadPassword;

            using (MemoryStream memoryStream = new MemoryStream(PasswordLength))
            {
                BinaryWriter passwordFileStream = new BinaryWriter(memoryStream);

                if (!this.DeviceCommunication.UploadFile(PwdFilePath, passwordFileStream).Success)
                {
                    return null;
                }

                // The writer starts at position 0 of a fresh stream, so its position after the
                // upload equals the number of bytes received.
                downloadPassword = new byte[passwordFileStream.BaseStream.Position];

                // Rewinds so the read below copies the bytes from the start of the buffer.
                passwordFileStream.BaseStream.Seek(0, SeekOrigin.Begin);

                passwordFileStream.BaseStream.Read(downloadPassword, 0, downloadPassword.Length);
            }

            return downloadPassword;
        }

        private void AssumeParameterSet()
        {
            // The write result is not inspected; whether the command took effect is judged only
            // from the status polled at 15003.
            this.WriteCommand(7);

            var timeExpiry = DateTime.Now.AddSeconds(60);
            bool isTimeOut = false;

            ushort safeCom = 0;

            do
            {
                CommunicationResult commResult = this.DeviceCommunication.ReadParameter(15003, 0);


                if (!commResult.Success)
                {
                    throw new OnlineCommunicationException(
                              OnlineExceptionType.ReadFailed,
                              15003,
                              0);
                }

                safeCom = Convert.ToUInt16(commResult.Data, CultureInfo.InvariantCulture);

                // 1795 is the pending value; the loop polls every 200 ms until the status changes
                // or 60 seconds pass.
                if (safeCom != 1795)
                {
                    break;
                }

                if (timeExpiry < DateTime.Now)
                {
                    isTimeOut = true;
                }

                Thread.Sleep(200);
            }
            while (isTimeOut == false);

            if (isTimeOut)
            {
                throw new OnlineCommunicationException(OnlineExceptionType.Timeout, Resource.TIMEOUT);
            }

            // 1793 is success and 1797 is mapped to CommandError but not thrown, so the download
            // continues with the state check. Every other code throws CommandFailed.
            if (safeCom != 1793)
            {
                string errorMessage = string.Empty;
                switch (safeCom)
                {
                    case 1792:
                        errorMessage = Resource.NO_COMMAND;
                        break;
                    case 1794:
                        errorMessage = Resource.INVALID_HASH;
                        break;
                    case 1796:
                        errorMessage = Resource.UNKNOWN_COMMAND;
                        break;
                    case 1797:
                        errorMessage = Resource.CommandError;
                        break;
                    default:
                        errorMessage = Resource.UNKNOWN_RESULT;
                        break;
                }

                if (safeCom != 1797)
                {
                    throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed, 15003, 0, errorMessage);
                }
            }
        }

        private void DownloadConfirmation()
        {
            // Command 8 is polled at 15003 while it reads 2051 and must end at 2049.
            this.WriteCommand(8);

            var timeExpiry = DateTime.Now.AddSeconds(60);
            bool isTimeOut = false;

            ushort safeCom = 0;

            do
            {
                CommunicationResult commResult = this.DeviceCommunication.ReadParameter(15003, 0);


                if (!commResult.Success)
                {
                    throw new OnlineCommunicationException(
                              OnlineExceptionType.ReadFailed,
                              15003,
                              0);
                }

                safeCom = Convert.ToUInt16(commResult.Data, CultureInfo.InvariantCulture);

                if (safeCom != 2051)
                {
                    break;
                }

                if (timeExpiry < DateTime.Now)
                {
                    isTimeOut = true;
                }

                Thread.Sleep(200);
            }
            while (isTimeOut == false);

            if (isTimeOut)
            {
                throw new OnlineCommunicationException(OnlineExceptionType.Timeout, Resource.TIMEOUT);
            }

            // Every status other than 2049 throws, so command 5 below is sent only after a
            // confirmed download.
            if (safeCom != 2049)
            {
                string errorMessage = string.Empty;
                switch (safeCom)
                {
                    case 2048:
                        errorMessage = Resource.NO_COMMAND;
                        break;
                    case 2050:
                        errorMessage = Resource.INVALID_HASH;
                        break;
                    case 2052:
                        errorMessage = Resource.UNKNOWN_COMMAND;
                        break;
                    case 2053:
                        errorMessage = Resource.CommandError;
                        break;
                    default:
                        errorMessage = Resource.UNKNOWN_RESULT;
                        break;
                }

                throw new OnlineCommunicationException(OnlineExceptionType.CommandFailed, 15003, 0, errorMessage);
            }

            // The result of command 5 is not checked here.
            this.WriteCommand(5);
        }

        private void CheckParametersetState()
        {
            // Reads the parameter set state as a byte; 1 is the only value accepted.
            CommunicationResult commResult = this.DeviceCommunication.ReadParameter(15010, 0);


            if (!commResult.Success)
            {
                throw new OnlineCommunicationException(
                          OnlineExceptionType.ReadFailed,
                          15010,
                          0);
            }

            byte paramDataState2 = Convert.ToByte(commResult.Data, CultureInfo.InvariantCulture);

            // Each other known state maps to its own message. The exception type is
            // ParametersetError, which makes DownloadParameterset delete the file before
            // rethrowing.
            if (paramDataState2 != 1)
            {
                string errorMessage = string.Empty;

                switch (paramDataState2)
                {
                    case 0:
                        errorMessage = Resource.NO_PARAMETERSET;
                        break;
                    case 2:
                        errorMessage = Resource.READ_ERROR_MEMORY_MODULE;
                        break;
                    case 3:
                        errorMessage = Resource.PARAMETERSET_DIFFERENT;
                        break;
                    case 4:
                        errorMessage = Resource.PARAMETERSET_CRC_ERROR;
                        break;
                    case 5:
                        errorMessage = Resource.PARAMETERSET_VERSION_ERROR;
                        break;
                    case 6:
                        errorMessage = Resource.PARAMETERSET_FORMAT_ERROR;
                        break;
                    case 7:
                        errorMessage = Resource.PARAMETERSET_PLAUSIBILITY_ERROR;
                        break;
                    case 8:
                        errorMessage = Resource.PARAMETERSET_ASSIGNMENT_ERROR;
                        break;
                    default:
                        errorMessage = Resource.UNKNOWN_PARAMETERSET_ERROR;
                        break;
                }

                throw new OnlineCommunicationException(OnlineExceptionType.ParametersetError, 15010, 0, errorMessage);
            }
        }

        private void FinalizeCrcCheck()
        {
            // An empty source stream makes DownloadFile write a zero-length parameter set file.
            using (MemoryStream memoryStream = new MemoryStream(new byte[] { }))
            {
                BinaryReader parametersetWriter = new BinaryReader(memoryStream);

                int repeatCount = 0;

                // Up to four attempts: repeatCount reaches 4 only after the fourth failure, which
                // then throws WriteEmptyFileFailed. The reader wraps an empty stream, so reusing
                // it across retries needs no rewind.
                do
                {
                    if (this.DeviceCommunication.DownloadFile(ParametersetFile, parametersetWriter, (int)parametersetWriter.BaseStream.Length).Success)
                    {
                        break;
                    }

                    repeatCount++;
                }
                while (repeatCount <= 3);

                if (repeatCount > 3)
                {
                    throw new OnlineCommunicationException(OnlineExceptionType.WriteEmptyFileFailed);
                }
            }

            // Commands 9 and 5 follow the cleared file; their results are not checked.
            this.WriteCommand(9);
            this.WriteCommand(5);
        }

        private void FinalizeDownloadOnParametersetError()
        {
            // Removes the file after a state error; DownloadParameterset then rethrows the
            // original exception.
            this.DeviceCommunication.DeleteFile(ParametersetFile);
        }

        private OperationResult<Checksum> ReadChecksum(ChecksumSource checksumSource)
        {
            // SafetyModule maps to sub-address 1 and MemoryModule to 2.
            int sourceCode = checksumSource == ChecksumSource.SafetyModule ?
                ChecksumSafeyModuleSubAddress : ChecksumMemoryModuleSubAddress;

            CommunicationResult result = this.DeviceCommunication.ReadParameter(ChecksumAddress, sourceCode);

            if (result.Success)
            {
                // The returned value is converted to an unsigned 32-bit number before being
                // wrapped, so every checksum compared in this class is built this way.
                Checksum deviceCRC = new Checksum(Convert.ToUInt32(result.Data, CultureInfo.InvariantCulture));

                if (Logger != null)
                {
                    Logger.Trace("DeviceTransferSM301:Read Checksum  deviceCRC" + deviceCRC);
                }

                return new OperationResult<Checksum>(true, deviceCRC);
            }

            // A failed read returns the device's message, which DownloadParameterset replaces with
            // CRC_ERROR when it is empty.
            return new OperationResult<Checksum>(false, null, result.ErrorMessage);
        }
    }
}
