/*
 * Reads and writes one eight-byte device parameter, 8229/1, to report and control a lock used
 * while transferring application files. Each member gets the device from Context and the parameter
 * services from SystemManager on every call, so nothing but Context is kept between calls. SetLock
 * and ReSetLock build the same frame, differing only in its first byte. LockActive reads back
 * bytes 2 and 3, where those frames carry ClientId. A missing parameter, a read or write error, or
 * a malformed value yields false rather than an exception.
 */
using System;
using System.Diagnostics;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceC5x0.Strategies.FunctionStrategies
{
    /// <summary>
    /// Provides properties and methods for the IDevice to fullfill the lock facility for the application files transfer
    /// </summary>
    internal class DeviceLockExtension : ILockApplicationFilesTransferExtension
    {
        public object Context { get; set; }

        /// <summary>
        /// Identifies this process inside the lock frame. An int's hash code is the int itself, so
        /// this is the low 16 bits of the process id: id 70000 gives 70000 &amp; 0xFFFF = 4464. Two
        /// processes whose ids differ by a multiple of 65536 get the same value.
        /// </summary>
        private ushort ClientId
        {
            get
            {
                return (UInt16)(Process.GetCurrentProcess().Id.GetHashCode() & 0xFFFF);
            }
        }

        #region IApplicationFilesTransferExtension Members

        /// <summary>
        /// Gets a value indicating whether this device has lock support.
        /// </summary>
        /// <value>
        /// <c>true</c> if [has lock]; otherwise, <c>false</c>.
        /// </value>
        public bool HasLock
        {
            get
            {
                // A Context that is not an IDevice makes this cast throw; the factory creates this
                // class only after Isc550 has confirmed an IDevice.
                var device = (IDevice)this.Context;

                var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                // Only checks that the parameter exists for the device; unlike LockActive, nothing
                // is read from the device here.
                var applicationCreditParameter = indexParameterManager?.GetParameter(device, new IndexId(8229, 1));
                if (applicationCreditParameter == null)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the the device is locked.
        /// </summary>
        /// <value>
        /// <c>true</c> if [lock active]; otherwise, <c>false</c>.
        /// </value>
        public bool LockActive
        {
            get
            {
                var device = (IDevice)this.Context;

                var parameterCommunication = SystemManager.GetService<IParameterManager>();
                var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

                var applicationCreditParameter = indexParameterManager?.GetIndexParameter(device, 8229, 1);
                if (applicationCreditParameter == null)
                {
                    return false;
                }

                // The Device data source is requested, so the value comes from the device.
                var paramResult = parameterCommunication.Read(applicationCreditParameter, ParameterValueDataSource.Device);

                if (paramResult.HasError)
                {
                    return false;
                }

                ushort val = 0;
                try
                {

                    byte[] byteVal = paramResult.ParameterValue.DeviceValue as byte[];
                    // Anything other than a byte array of at least eight bytes counts as not
                    // locked; the throw lands in the catch below and becomes false.
                    if (byteVal == null || byteVal.Length < 8)
                    {
                        throw new ArgumentException("Invalid flag value");
                    }

                    // Bytes 2 and 3 are where SetLock and ReSetLock place ClientId, and any
                    // non-zero value there counts as locked, whichever client wrote it.
                    // BitConverter uses machine byte order on both sides, so a value this process
                    // wrote reads back equal.
                    val = BitConverter.ToUInt16(byteVal, 2);
                }
                catch (Exception)
                {
                    return false;
                }

                return val != 0;
            }
        }

        /// <summary>
        /// Tries to set the lock
        /// </summary>
        /// <param name="key">The key for locking the device</param>
        /// <returns>true succeeded, otherwise false</returns>
        public bool SetLock(uint key)
        {
            // Frame layout: byte 0 is 1 here and 2 in ReSetLock, byte 1 is 6, bytes 2–3 hold
            // ClientId and bytes 4–7 hold the key, both in BitConverter's machine byte order.
            byte[] applicationLockData = new byte[8];
            applicationLockData[0] = 1;
            applicationLockData[1] = 6;
            byte[] cid = BitConverter.GetBytes(ClientId);
            applicationLockData[2] = cid[0];
            applicationLockData[3] = cid[1];
            // For key 0x01020304 on a little-endian machine, bytes 4–7 become 04 03 02 01.
            byte[] lockKey = BitConverter.GetBytes(key);
            applicationLockData[4] = lockKey[0];
            applicationLockData[5] = lockKey[1];
            applicationLockData[6] = lockKey[2];
            applicationLockData[7] = lockKey[3];

            var device = (IDevice)this.Context;

            var parameterCommunication = SystemManager.GetService<IParameterManager>();
            var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

            var applicationCreditParameter = indexParameterManager?.GetIndexParameter(device, 8229, 1);
            if (applicationCreditParameter == null)
            {
                return false;
            }

            // The whole eight-byte frame is written as one value. A missing parameter and a write
            // error both return false, so the caller cannot tell them apart.
            var parameterValue = parameterCommunication.CreateParameterValue(applicationCreditParameter, applicationLockData);
            var result = parameterCommunication.Write(parameterValue);

            if (result.HasError)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tries to re-set the lock.
        /// </summary>
        /// <param name="key">The key for re-setting the lock.</param>
        /// <returns>true succeeded, otherwise false</returns>
        public bool ReSetLock(uint key)
        {
            byte[] applicationLockData = new byte[8];
            // Only this first byte, 2 instead of 1, differs from SetLock; the remaining steps
            // match it exactly.
            applicationLockData[0] = 2;
            applicationLockData[1] = 6;
            byte[] cid = BitConverter.GetBytes(ClientId);
            applicationLockData[2] = cid[0];
            applicationLockData[3] = cid[1];
            byte[] lockKey = BitConverter.GetBytes(key);
            applicationLockData[4] = lockKey[0];
            applicationLockData[5] = lockKey[1];
            applicationLockData[6] = lockKey[2];
            applicationLockData[7] = lockKey[3];

            var device = (IDevice)this.Context;

            var parameterCommunication = SystemManager.GetService<IParameterManager>();
            var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

            var applicationCreditParameter = indexParameterManager?.GetIndexParameter(device, 8229, 1);
            if (applicationCreditParameter == null)
            {
                return false;
            }

            var parameterValue = parameterCommunication.CreateParameterValue(applicationCreditParameter, applicationLockData);
            var result = parameterCommunication.Write(parameterValue);

            if (result.HasError)
            {
                return false;
            }

            return true;
        }

        #endregion IApplicationFilesTransferExtension Members
    }
}
