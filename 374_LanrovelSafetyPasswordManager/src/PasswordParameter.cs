/*
 * Turns a plain password into a 32-bit value, namely the first four bytes of its SHA-256 hash read
 * as a uint. That value is either encrypted through the parameter coder and stored in the matching
 * safety parameter, or compared with the value read from the device or from the parameter set.
 * Parameters are found by an id string built from index and subindex. Null arguments throw, while
 * a missing parameter, a failed encoding or a failed read gives an unsuccessful OperationResult.
 */
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using System;
using System.Globalization;

namespace Lanrovel.Safety.PasswordManager
{
    /// <summary>
    /// Class that implements password management.
    /// </summary>
    public class PasswordParameter : IPasswordParameter
    {
        private readonly IDeviceCommunication deviceCommunication;
        private readonly IParameterCoder parameterCoder;
        private readonly ISafetyParameterManager safetyParameterManager;

        public PasswordParameter(
            IDeviceCommunication deviceCommunication,
            IParameterCoder parameterCoder,
            ISafetyParameterManager safetyParameterManager)
        {
            this.deviceCommunication = deviceCommunication;
            this.parameterCoder = parameterCoder;
            this.safetyParameterManager = safetyParameterManager;
        }

        /// <summary>
        /// Checks run before any lookup, so a null id or password throws even when no matching
        /// parameter exists; an empty password gets past this check but throws
        /// ArgumentNullException later in GetHashValue.
        /// </summary>
        public OperationResult SetPassword(ParameterId parameterId, string password)
        {
            if (parameterId is null)
            {
                throw new ArgumentNullException(nameof(parameterId));
            }

            if (password is null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            var parameter = GetSafetyParameter(parameterId.Index, parameterId.SubIndex);
            if (parameter is null)
            {
                return new OperationResult(false);
            }

            uint value = GetHashValue(password);
            var encodeResult = parameterCoder.EncryptValue(parameter, value);
            if (!encodeResult.Success)
            {
                return new OperationResult(false);
            }

            // The encrypted parameter object from the coder, not the raw hash, is what the manager
            // stores.
            safetyParameterManager.SetParameterValue(encodeResult.ResultObject);
            return new OperationResult(true);
        }

        /// <summary>
        /// A failed device read returns Success false with the read's message; otherwise Success is
        /// true and the payload says whether the hashes match, so a mismatch is not an error.
        /// </summary>
        public OperationResult<bool> PasswordEqualsDevicePassword(ParameterId parameterId, string password)
        {
            var readResult = ReadPasswordHashFromDevice(parameterId);
            if (!readResult.Success)
            {
                return new OperationResult<bool>(false, false, readResult.Message);
            }

            uint currentValue = GetHashValue(password);

            return new OperationResult<bool>(true, currentValue == readResult.ResultObject);
        }

        /// <summary>
        /// Same flow as the device comparison, but the stored value comes from the local parameter
        /// set.
        /// </summary>
        public OperationResult<bool> PasswordEqualsParameterSetPassword(ParameterId parameterId, string password)
        {
            var readResult = ReadPasswordHashFromParameterSet(parameterId);
            if (!readResult.Success)
            {
                return new OperationResult<bool>(false, false, readResult.Message);
            }

            uint currentValue = GetHashValue(password);

            return new OperationResult<bool>(true, currentValue == readResult.ResultObject);
        }

        /// <summary>
        /// Returns the first parameter whose id matches, or null if none does.
        /// </summary>
        private ISafetyParameter GetSafetyParameter(int index, int subIndex)
        {
            ISafetyParameter parameter = null;
            foreach (var item in safetyParameterManager.ParameterValues)
            {
                // Index is formatted as uppercase hex and subindex as decimal, so index 26 and
                // subindex 3 give "I0X1A.3"; the case-insensitive comparison also accepts
                // "i0x1a.3".
                if (item.Parameter.Id.Equals($"I0X{index:X}.{subIndex}", StringComparison.OrdinalIgnoreCase))
                {
                    parameter = item.Parameter;
                    break;
                }
            }

            return parameter;
        }

        private static uint GetHashValue(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            // Hashes the UTF-8 bytes; the using declaration disposes the hasher when the method
            // returns.
            using var sha256Hash = System.Security.Cryptography.SHA256.Create();
            byte[] hashValue = sha256Hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(password));
            // BitConverter reads the four bytes in the machine's byte order, so the resulting uint
            // depends on endianness.
            return BitConverter.ToUInt32(hashValue, 0);
        }

        /// <summary>
        /// Read the password hash from the device.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        /// <returns>Resulting operation result.</returns>
        public OperationResult<uint> ReadPasswordHashFromDevice(ParameterId parameterId)
        {
            var result = deviceCommunication.ReadParameter(parameterId.Index, parameterId.SubIndex);
            // A successful read with null data is also treated as a failure and carries the
            // device's error message.
            if (!result.Success || result.Data is null)
            {
                return new OperationResult<uint>(false, 0, result.ErrorMessage);
            }

            // Convert.ToUInt32 throws if the data cannot be converted or is outside the uint
            // range.
            return new OperationResult<uint>(true, Convert.ToUInt32(result.Data, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Read the password hash from the parameter set.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        /// <returns>Resulting operation result.</returns>
        public OperationResult<uint> ReadPasswordHashFromParameterSet(ParameterId parameterId)
        {
            var parameter = GetSafetyParameter(parameterId.Index, parameterId.SubIndex);
            if (parameter is null)
            {
                // No message is supplied here, unlike the device path.
                return new OperationResult<uint>(false, 0);
            }

            uint result = (uint)safetyParameterManager.GetParameterValue(parameter).Value;
            return new OperationResult<uint>(true, result);
        }
    }
}
