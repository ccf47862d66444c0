/*
 * Releases an I-series safety parameter set through the same read-status, write-code, wait
 * handshake used for confirmations, on control slot 0x2110 sub-index 13. StartReleaseParameterset
 * writes the ParametersetRelease command, and CancelReleaseParameterset writes 3 to the control
 * slot. ReleaseParameterset builds a release code from serial number, parameter-set checksum and
 * axis type, writes it to 0x2111 sub-index 2 and waits; on failure, it reads the error number from
 * sub-index 1. GetParametersetReleaseParameters reads the serial number, stored checksum and axis
 * type without any exception handling.
 */
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies
{
    /// <summary>
    /// MEF exports this class under the parameter-set release contract.
    /// </summary>
    [Export(typeof(IParametersetReleaseStrategy))]
    public class ParametersetReleaseISeries : IParametersetReleaseStrategy
    {
        /// <summary>
        /// Only the communication service is needed, because the release code depends on no project
        /// parameters.
        /// </summary>
        [ImportingConstructor]
        public ParametersetReleaseISeries(IDeviceCommunication devicecommunication)
        {
            this.DeviceCommunication = devicecommunication;
        }

        internal IDeviceCommunication DeviceCommunication { get; set; }

        public string Name
        {
            get { return "ParametersetReleaseISeries"; }
        }

        public OperationResult StartReleaseParameterset(object engineeringDevice, Action cancelCallback)
        {
            // A new command helper is built on each call around the same communication service.
            var deviceCommand = new DeviceTransferImpl.DeviceCommandISeries(this.DeviceCommunication);

            // On failure, the helper's messages are returned unchanged.
            var writeVerificationResult = deviceCommand.WriteVerificationCommand(engineeringDevice, VerificationCommand.ParametersetRelease);

            if (!writeVerificationResult.Success)
            {
                return new OperationResult(false, writeVerificationResult.Messages);
            }

            return new OperationResult(true);
        }

        public OperationResult CancelReleaseParameterset(object engineeringDevice)
        {
            var parParameterMode2ConfirmationControl = 0x2110; // MCSafety, ParameterMode2ConfirmationControl
            // Sub-index 13 is the control slot that ReleaseParameterset reads.
            var parParameterMode2ConfirmationControlParameterSetRelease = 13;
            // 3 is also the status that ReleaseParameterset maps to the not-started message.
            const byte Cancel = 3;

            var writeResult = this.DeviceCommunication.WriteParameter(engineeringDevice, parParameterMode2ConfirmationControl, parParameterMode2ConfirmationControlParameterSetRelease, Cancel, typeof(byte));

            if (!writeResult.Success)
            {
                return new OperationResult(false, writeResult.ErrorMessage);
            }

            return new OperationResult(true);
        }

        /// <summary>
        /// Writes the release code only when slot 13 reports 2. Any other status returns failure
        /// without writing anything.
        /// </summary>
        public OperationResult ReleaseParameterset(object engineeringDevice, string serialNumber, Checksum parametersetChecksum, ushort axisType)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            if (serialNumber == null)
            {
                throw new ArgumentNullException("serialNumber");
            }

            // Each failure branch replaces this value, so success needs status 2, a successful
            // code write and a successful wait.
            OperationResult operationResult = new OperationResult(true);

            ///// Check for readiness
            var parParameterMode2ConfirmationControl = 0x2110; // MCSafety, ParameterMode2ConfirmationControl
            var parParameterMode2ConfirmationControlParameterSetRelease = 13;

            var readResult = this.DeviceCommunication.ReadParameter(engineeringDevice, parParameterMode2ConfirmationControl, parParameterMode2ConfirmationControlParameterSetRelease);

            if (!readResult.Success)
            {
                operationResult = new OperationResult(false, readResult.ErrorMessage);
            }
            else
            {
                // A conversion exception is not caught here. Null data converts to 0 and hits the
                // default branch.
                var status = Convert.ToUInt16(readResult.Data, CultureInfo.InvariantCulture);

                switch (status)
                {
                    case 4:

                        operationResult = new OperationResult(false, Resource.DeviceBusyError);

                        break;

                    case 3:

                        operationResult = new OperationResult(false, Resource.ReleaseParametersetNotStarted);

                        break;

                    case 2: // ready

                        // parametersetChecksum must be non-null, because the calculation reads its
                        // Value.
                        var confirmationCode = ParametersetReleaseISeries.CalculateReleaseCode(serialNumber, parametersetChecksum, axisType);

                        ///// Write verification code
                        var parParameterMode2ConfirmationValue = 0x2111; // MCSafety, ParameterMode2ConfirmationValue
                        var parParameterMode2ConfirmationValueConfirmationCode = 2;

                        // The release code goes to 0x2111 sub-index 2 as a 32-bit unsigned value.
                        var writeResult = this.DeviceCommunication.WriteParameter(engineeringDevice, parParameterMode2ConfirmationValue, parParameterMode2ConfirmationValueConfirmationCode, confirmationCode, typeof(uint));

                        if (!writeResult.Success)
                        {
                            operationResult = new OperationResult(false, writeResult.ErrorMessage);
                        }
                        else
                        {
                            // wait for command
                            var deviceCommand = new DeviceTransferImpl.DeviceCommandISeries(this.DeviceCommunication);

                            // Waits on the ParametersetRelease command. Only a failed wait
                            // triggers the error-number read.
                            var waitResult = deviceCommand.WaitForCommand(engineeringDevice, VerificationCommand.ParametersetRelease);

                            if (!waitResult.Success)
                            {
                                // get error
                                var parParameterMode2ConfirmationResult = 0x2111; // MCSafety, ParameterMode2ConfirmationValue
                                var parParameterMode2ConfirmationResultErrorNumber = 1;

                                // Sub-index 1 of 0x2111 holds the device error number after a
                                // failed wait.
                                var readResultError = this.DeviceCommunication.ReadParameter(engineeringDevice, parParameterMode2ConfirmationResult, parParameterMode2ConfirmationResultErrorNumber);

                                if (!readResultError.Success)
                                {
                                    // If this read also fails, its communication error replaces
                                    // the failure text.
                                    operationResult = new OperationResult(false, readResultError.ErrorMessage);
                                }
                                else
                                {
                                    var errorNo = Convert.ToUInt32(readResultError.Data, CultureInfo.CurrentCulture);

                                    // For error number 5, the message is the ConfirmationFailure
                                    // text followed by " (5)".
                                    operationResult = new OperationResult(false, String.Format("{0} ({1})", Resource.ConfirmationFailure, errorNo));
                                }
                            }
                        }

                        break;

                    default:

                        // Statuses such as 0 or 1 get the same message as status 3.
                        operationResult = new OperationResult(false, Resource.ReleaseParametersetNotStarted);

                        break;
                }
            }

            return operationResult;
        }

        public IConfirmationParameterValues GetParametersetReleaseParameters(object engineeringDevice)
        {
            ///// Device Serial Number
            string serialNumber = null;

            var subIndexOfDeviceSerialNumber = 2;

            // Reads object 0x2000 sub-index 2. Non-string data leaves the serial number null.
            var readResult = this.DeviceCommunication.ReadParameter(engineeringDevice, 0x2000, subIndexOfDeviceSerialNumber); // Serial number of feedback (DS402, Feedback)

            if (readResult.Success && readResult.Data != null)
            {
                serialNumber = readResult.Data as string;
            }

            ///// Checksum parameter set
            var parBackupChecksumParameter2 = 0x2114; // uiBackupChecksumParameter2 [UDINT]

            Checksum checksum = null;

            // Reads sub-index 2 of object 0x2114. When the read fails or returns no data, the
            // checksum stays null.
            readResult = this.DeviceCommunication.ReadParameter(engineeringDevice, parBackupChecksumParameter2, 2);

            if (readResult.Success && readResult.Data != null)
            {
                // This is an unboxing cast, so it succeeds only when Data holds a boxed uint; any
                // other boxed type throws InvalidCastException, which reaches the caller. The
                // value is then widened to ulong for Checksum.
                checksum = new Checksum((ulong)((uint)readResult.Data));
            }

            ///// Axis type (Device)
            ushort axisType = 0;

            var subIndexOfDeviceSafetyAddress = 0;

            // Sub-index 0 of 0x2004 is read as the axis type, whatever the local variable is
            // called.
            readResult = this.DeviceCommunication.ReadParameter(engineeringDevice, 0x2004, subIndexOfDeviceSafetyAddress);

            if (readResult.Success && readResult.Data != null)
            {
                // Unlike the confirmation strategies, there is no try/catch here, so a conversion
                // failure propagates.
                axisType = Convert.ToUInt16(readResult.Data, CultureInfo.InvariantCulture);
            }

            // Uses the serial/checksum/axis-type form of ConfirmationParameterValues, which
            // carries no safety addresses and no TUN.
            return new ConfirmationParameterValues(serialNumber, checksum, axisType);
        }

        /// <summary>
        /// Same serial packing as the confirmation codes, but the sum starts from the checksum
        /// instead of a safety address. Example: checksum 0x12345678, axis type 1, serial "12".
        /// 0x12345678 + 0x00010001 + 0x201 = 0x1235587A. serialNumber must be non-null.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Globalization.CultureInfo.set_CurrentCulture(System.Globalization.CultureInfo)")]
        private static uint CalculateReleaseCode(string serialNumber, Checksum parametersetChecksum, ushort axisType)
        {
            // 22 characters exactly fill the 11 two-character words, so anything longer is
            // dropped.
            if (serialNumber.Length > 22)
            {
                serialNumber = serialNumber.Substring(0, 22);
            }

            int[] snWords = new int[11];

            for (int index = 0; index < serialNumber.Length; index++)
            {
                if (serialNumber[index] >= '0' && serialNumber[index] <= '9')
                {
                    // Even positions go to the low byte and odd positions to the high byte of word
                    // index/2. For "12", word 0 is 1 + (2<<8) = 0x201.
                    snWords[index >> 1] += (ushort)(serialNumber[index] - '0') << ((index & 1) << 3);
                }
                else if (serialNumber[index] >= 'A' && serialNumber[index] <= 'Z')
                {
                    // 'A'–'Z' map to 0–25, so 'A' counts the same as '0'.
                    snWords[index >> 1] += (ushort)(serialNumber[index] - 'A') << ((index & 1) << 3);
                }
                else if (serialNumber[index] >= 'a' && serialNumber[index] <= 'z')
                {
                    // Lower case maps like upper case. Other characters add nothing but still take
                    // a position.
                    snWords[index >> 1] += (ushort)(serialNumber[index] - 'a') << ((index & 1) << 3);
                }
            }

            // Convert.ToUInt32 throws if the checksum value does not fit in 32 bits. That
            // exception is not caught here.
            uint confirmationCode = Convert.ToUInt32(parametersetChecksum.Value);
            // The axis type is added into both halves, so axis type 1 adds 0x00010001.
            confirmationCode += axisType + ((uint)axisType << 16);

            for (int index = 0; index < 11; index++)
            {
                // Even words add into the low half and odd words, shifted by 16, into the high
                // half. Serial "1234" adds 0x201 and 0x04030000.
                confirmationCode += (uint)(snWords[index] << ((index & 1) * 16));
            }

            return confirmationCode;
        }
    }
}
