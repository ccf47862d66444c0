/*
 * Keeps the download password of this device variant as a 16-byte MD5 hash of the password's
 * UTF-16 little-endian bytes in a password file on the device, and accepts only one value in
 * VerifyFileType. SetDownloadPassword sends the hash to the device file. Both
 * VerifyDownloadPassword overloads read it back through UploadDownloadPassword and compare it byte
 * for byte. ResetParameterset chains the base reset with writing the default password's hash, and
 * an empty password file lets the string overload install the default password.
 * OnlineCommunicationException is turned into a failed OperationResult carrying its message; other
 * exceptions are not caught.
 */
namespace Lanrovel.Safety.DeviceFunctions.DeviceTransferImpl
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using Lanrovel.Safety.Integration.Adapters;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;

    /// <summary>
    /// I-Series MOTEC verification set password
    /// </summary>
    public class DeviceTransferISeriesMotec : DeviceTransferISeries
    {
        /// <summary>
        /// Value of the password file path.
        /// </summary>
        private const string PwdFilePath = "SafePWD.pwd";

        /// <summary>
        /// 128 bit length
        /// </summary>
        private const int PasswordLength = 128;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTransferISeriesMotec"/> class.
        /// </summary>
        /// <param name="parameterManager">Parameter manager</param>
        /// <param name="checksumCalculation">Checksumcalculation</param>
        /// <param name="parameterSetManager">Parameterset manager</param>
        /// <param name="deviceCommunication">Device communication</param>
        /// <param name="descriptionManager">The description manager.</param>
        /// <param name="commonSettings">The common settings.</param>
        /// <param name="firmwareVersion">The firmware version.</param>
        public DeviceTransferISeriesMotec(
            ISafetyParameterManager parameterManager,
            IChecksumCalculation checksumCalculation,
            IParametersetManager parameterSetManager,
            IDeviceCommunication deviceCommunication,
            IDescriptionManager descriptionManager,
            ICommonSettings commonSettings,
            IEnumerable<IDeviceFirmwareInfo> firmwareVersion)
            : base(parameterManager, checksumCalculation, parameterSetManager, deviceCommunication, descriptionManager, commonSettings, firmwareVersion)
        {
        }

        /// <inheritdoc />
        public override OperationResult VerifyDownloadPassword(string password, bool verifyDefaultPassword)
        {
            // Empty or null passwords are rejected without contacting the device.
            if (string.IsNullOrEmpty(password))
            {
                return new OperationResult(false, Resource.InvalidPassword);
            }

            try
            {
                // Default check only: an ordinal comparison with DefaultPassword, which is the
                // common settings value when that is non-empty and otherwise a fixed built-in
                // string.
                if (verifyDefaultPassword)
                {
                    Logger?.Debug(CultureInfo.InvariantCulture, "DeviceTransferISeriesLogic:Verify Download Password Verifying default password");
                    var retValue = password.Equals(this.DefaultPassword, StringComparison.Ordinal);
                    return new OperationResult(retValue, retValue ? string.Empty : Resource.InvalidPassword);
                }

                using (var md5 = new MD5CryptoServiceProvider())
                {
                    // In the language resources file the Unicode encoding is choosen.
                    // That is also reflected in the CRC calculation, where the strings AreEqual ... are compared
                    // and where the download password is stored in the device (in the ISeriesThread since the secure PDMv2 is in the first SC).
                    // For that reason the same encoding also here.
                    var bytes = System.Text.Encoding.Unicode.GetBytes(password);
                    // The MD5 digest is 16 bytes, which is the only stored length that can be
                    // compared below.
                    var hash = md5.ComputeHash(bytes);

                    // Null is returned when the upload failed; a zero-length array when the file
                    // is empty.
                    var uploadPasswordHash = this.UploadDownloadPassword();
                    // For null the lifted comparison is false, so a failed upload skips this
                    // branch and the next one and returns InvalidPassword at the end; only an
                    // empty array gets here.
                    if (uploadPasswordHash?.Length == 0)
                    {
                        // When the password equals the default, the outcome is
                        // SetDownloadPassword's result, so success here means the device now holds
                        // the default hash.
                        Logger?.Debug(CultureInfo.InvariantCulture, "DeviceTransferISeriesLogic:Verify Download Password password read from device");

                        /* if we can not upload the download password the device is in it factory state
                         * do not allow to set default passwords
                         */
                        return password.Equals(this.DefaultPassword, StringComparison.Ordinal) ? this.SetDownloadPassword(this.DefaultPassword) : new OperationResult(false, Resource.UPLOAD_PWD_FAILED);
                    }

                    // Stored values whose length is not 16 are never compared and end as
                    // InvalidPassword.
                    if ((uploadPasswordHash != null) && (hash.Length == uploadPasswordHash.Length))
                    {
                        Logger?.Debug(CultureInfo.InvariantCulture, "DeviceTransferISeriesLogic:Verify Download Password password read from device is empty, validating default password and setting it in device");

                        var retValue = hash.SequenceEqual(uploadPasswordHash);
                        return new OperationResult(retValue, retValue ? string.Empty : Resource.InvalidPassword);
                    }
                }
            }
            catch (OnlineCommunicationException comEx)
            {
                // The message of the caught exception becomes the failure text, and the exception
                // itself is attached as InnerException.
                Logger?.Trace(CultureInfo.InvariantCulture, "DeviceTransferISeriesLogic:Verify Download Password failed. Exception" + comEx);
                return new OperationResult(false, comEx.Message)
                {
                    InnerException = comEx,
                };
            }

            // Covers a failed upload and a stored hash of unexpected length.
            return new OperationResult(false, Resource.InvalidPassword);
        }

        /// <inheritdoc />
        public override OperationResult VerifyDownloadPassword(byte[] passwordHash)
        {
            // Invalid password
            if ((passwordHash == null) || (passwordHash.Length == 0))
            {
                // The argument is expected to be a finished hash; matching what
                // SetDownloadPassword stores needs the MD5 of the password's UTF-16 little-endian
                // bytes.
                return new OperationResult(false, Resource.InvalidPassword);
            }

            try
            {
                var uploadPasswordHash = this.UploadDownloadPassword();
                // Here a failed upload and an empty file are treated alike as UPLOAD_PWD_FAILED,
                // and nothing is written to the device.
                if ((uploadPasswordHash == null) || (uploadPasswordHash.Length == 0))
                {
                    return new OperationResult(false, Resource.UPLOAD_PWD_FAILED);
                }

                // A hash whose length differs from the stored one is not compared and returns
                // InvalidPassword below.
                if (passwordHash.Length == uploadPasswordHash.Length)
                {
                    Logger?.Debug(CultureInfo.InvariantCulture, "DeviceTransferISeriesLogic:Verify Download Password password read from device");

                    var retValue = passwordHash.SequenceEqual(uploadPasswordHash);
                    return new OperationResult(retValue, retValue ? string.Empty : Resource.InvalidPassword);
                }
            }
            catch (OnlineCommunicationException comEx)
            {
                // Only communication exceptions are converted; the message becomes the failure
                // text.
                Logger?.Trace(CultureInfo.InvariantCulture, "DeviceTransferISeriesLogic:Verify Download Password failed. Exception" + comEx);
                return new OperationResult(false, comEx.Message)
                {
                    InnerException = comEx,
                };
            }

            // Reached only when the two lengths differ.
            return new OperationResult(false, Resource.InvalidPassword);
        }

        /// <inheritdoc />
        public override OperationResult SetDownloadPassword(string password)
        {
            // A null or empty password returns DownloadPasswordFailed without device access.
            if (!string.IsNullOrEmpty(password))
            {
                try
                {
                    using (var md5 = new MD5CryptoServiceProvider())
                    {
                        // Encoding and hash match the verify path, so a password set here verifies
                        // with the same string.
                        var bytes = System.Text.Encoding.Unicode.GetBytes(password);
                        var hash = md5.ComputeHash(bytes);
                        CommunicationResult result;
                        // The stream wraps the hash bytes, and the reader feeds them to
                        // DownloadFile, which is given hash.Length, that is 16 bytes, to write to
                        // the password file.
                        using (MemoryStream pwd = new MemoryStream(hash))
                        {
                            BinaryReader reader = new BinaryReader(pwd);
                            result = this.DeviceCommunication.DownloadFile(PwdFilePath, reader, hash.Length);
                        }

                        // A non-throwing failure from DownloadFile falls through to
                        // DownloadPasswordFailed.
                        if (result.Success)
                        {
                            return new OperationResult(true);
                        }
                    }
                }
                catch (OnlineCommunicationException comEx)
                {
                    Logger?.Trace(CultureInfo.InvariantCulture, "DeviceTransferI950SOC:Set Download Password failed. Exception" + comEx);
                    return new OperationResult(false, comEx.Message)
                    {
                        InnerException = comEx,
                    };
                }
            }

            return new OperationResult(false, Resource.DownloadPasswordFailed);
        }

        /// <inheritdoc/>
        public override bool IsParametersetPersistent => true;

        /// <inheritdoc/>
        public override bool HasSafetyAddressValidation => true;

        /// <summary>
        /// Verifies the type of the file.
        /// </summary>
        /// <param name="fileTypeValue">The file type value.</param>
        /// <returns>It was verified</returns>
        protected override bool VerifyFileType(uint fileTypeValue)
        {
            // Exact match only: a fileTypeValue of 670 returns true, and any other value,
            // including 0, returns false.
            uint iSeriesMotecFileType = 670;

            return fileTypeValue == iSeriesMotecFileType;
        }

        /// <inheritdoc/>
        public override OperationResult ResetParameterset()
        {
            // A failed base reset is passed straight back, and the password file keeps its
            // content.
            OperationResult resetResult = base.ResetParameterset();
            if (!resetResult.Success)
            {
                return resetResult;
            }

            // After a successful base reset the default password's hash is written, and this write
            // decides the reported outcome: a write failure makes the reset fail.
            return this.SetDownloadPassword(this.DefaultPassword);
        }

        /// <inheritdoc/>
        public override string DefaultPassword =>
            string.IsNullOrEmpty(this.CommonSettings?.DefaultDownloadPassword)
                ? "Lanrovel Safety"
                : this.CommonSettings.DefaultDownloadPassword;

        /// <inheritdoc />
        public override string Name => this.GetType().Name;

        /// <inheritdoc/>
        public override bool IsSavingParameterSetEnabled => true;

        /// <summary>
        /// Verifies the upload download password.
        /// </summary>
        /// <returns>Success if upload is sucessfull and valid password else failure.</returns>
        private byte[] UploadDownloadPassword()
        {
            byte[] uploadPassword;
            using (MemoryStream pwd = new MemoryStream(PasswordLength))
            {
                BinaryWriter writer = new BinaryWriter(pwd);
                // The device file's bytes arrive through the writer into the memory stream,
                // starting at position 0.
                var response = this.DeviceCommunication.UploadFile(PwdFilePath, writer);
                if (!response.Success)
                {
                    // Returning null, not an empty array, lets callers tell a failed upload from
                    // an empty file.
                    return null;    // do not allow to set default password
                }

                // The stream position after the upload equals the number of bytes received. For
                // example, a stored 16-byte hash gives a 16-byte array.
                uploadPassword = new byte[writer.BaseStream.Position];
                // The stream is rewound so the bytes can be read back from the beginning into the
                // array.
                writer.BaseStream.Seek(0, SeekOrigin.Begin);
                writer.BaseStream.Read(uploadPassword, 0, uploadPassword.Length);
            }

            return uploadPassword;
        }
    }
}
