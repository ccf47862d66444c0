/*
 * Runs an I-series safety-encoder (SETAX) confirmation through device parameter reads and writes,
 * using control slot 0x2110 sub-index 18. StartSafetyEncoderConfirmation writes the
 * SETAXConfirmation command. ConfirmSafetyEncoder reads that slot and, only on status 2, writes a
 * computed code to 0x2111 sub-index 2 and waits; if the wait fails, it reads an error number from
 * sub-index 1. CancelSafetyEncoderConfirmation writes 3 to the control slot.
 * GetEncoderConfirmationParameters gathers serial number, device and project safety address and
 * axis type, and returns no TUN.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Model.CipSafety;
using Lanrovel.Safety.Services;

namespace Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies
{
    /// <summary>
    /// MEF exports this class under the safety-encoder confirmation contract.
    /// </summary>
    [Export(typeof(ISafetyEncoderConfirmationStrategy))]
    public class EncoderConfirmationISeries : ISafetyEncoderConfirmationStrategy
    {
        /// <summary>
        /// MEF calls this constructor with the imported communication and parameter services.
        /// </summary>
        [ImportingConstructor]
        public EncoderConfirmationISeries(IDeviceCommunication devicecommunication, ISafetyParameterManager parametermanager)
        {
            this.DeviceCommunication = devicecommunication;
            this.ParameterManager = parametermanager;
        }

        /// <summary>
        /// Every device read and write in this class goes through this service.
        /// </summary>
        internal IDeviceCommunication DeviceCommunication { get; set; }

        /// <summary>
        /// Supplies the project parameter values that GetProjectSafetyAddress searches.
        /// </summary>
        internal ISafetyParameterManager ParameterManager { get; set; }

        public string Name
        {
            get { return "EncoderConfirmationISeries"; }
        }

        public OperationResult StartSafetyEncoderConfirmation(object engineeringDevice, Action cancelCallback)
        {
            // A new command helper is built on each call around the same communication service.
            var deviceCommand = new DeviceTransferImpl.DeviceCommandISeries(this.DeviceCommunication);

            // On failure, the helper's messages are passed back unchanged.
            var writeVerificationResult = deviceCommand.WriteVerificationCommand(engineeringDevice, VerificationCommand.SETAXConfirmation);

            if (!writeVerificationResult.Success)
            {
                return new OperationResult(false, writeVerificationResult.Messages);
            }

            return new OperationResult(true);
        }

        public OperationResult CancelSafetyEncoderConfirmation(object engineeringDevice)
        {
            var parParameterMode2ConfirmationControl = 0x2110; // MCSafety, ParameterMode2ConfirmationControl
            // Sub-index 18 is the control slot that ConfirmSafetyEncoder reads for this
            // confirmation.
            var parParameterMode2ConfirmationControlSETAXConfirmation = 18;

            // 3 is also the status that ConfirmSafetyEncoder maps to the not-started message.
            const byte Cancel = 3;

            var writeResult = this.DeviceCommunication.WriteParameter(engineeringDevice, parParameterMode2ConfirmationControl, parParameterMode2ConfirmationControlSETAXConfirmation, Cancel, typeof(byte));

            if (!writeResult.Success)
            {
                return new OperationResult(false, writeResult.ErrorMessage);
            }

            return new OperationResult(true);
        }

        /// <summary>
        /// The caller supplies the serial number, address and axis type directly. safetyAddress is
        /// non-nullable, so the code calculation cannot fail on a missing address.
        /// </summary>
        public OperationResult ConfirmSafetyEncoder(object engineeringDevice, string serialNumber, ushort safetyAddress, ushort axisType)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            if (serialNumber == null)
            {
                throw new ArgumentNullException("serialNumber");
            }

            // Each failure branch replaces this value, so success is returned only when the status
            // is 2, the code write succeeds and the wait succeeds.
            OperationResult operationResult = new OperationResult(true);

            ///// Check for readiness
            var parParameterMode2ConfirmationControl = 0x2110; // MCSafety, ParameterMode2ConfirmationControl
            var parParameterMode2ConfirmationControlSETAXConfirmation = 18;

            // Reads the same slot that CancelSafetyEncoderConfirmation writes.
            var readResult = this.DeviceCommunication.ReadParameter(engineeringDevice, parParameterMode2ConfirmationControl, parParameterMode2ConfirmationControlSETAXConfirmation);

            if (!readResult.Success)
            {
                operationResult = new OperationResult(false, readResult.ErrorMessage);
            }
            else
            {
                // A conversion exception is not caught here. Null data converts to 0 and reaches
                // the default branch.
                var status = Convert.ToUInt16(readResult.Data, CultureInfo.InvariantCulture);

                // Only status 2 writes anything. 4 reports busy, while 3 and every other value
                // report not started.
                switch (status)
                {
                    case 4:
                        operationResult = new OperationResult(false, Resource.DeviceBusyError);
                        break;
                    case 3:
                        operationResult = new OperationResult(false, Resource.SafetyEncoderConfirmationNotStarted);
                        break;
                    case 2:
                        var confirmationCode = EncoderConfirmationISeries.CalculateConfirmationCode(serialNumber, safetyAddress, axisType);

                        ///// Write verification code
                        var parParameterMode2ConfirmationValue = 0x2111; // MCSafety, ParameterMode2ConfirmationValue
                        var parParameterMode2ConfirmationValueConfirmationCode = 2;

                        // The code is written to 0x2111 sub-index 2 as a 32-bit unsigned value.
                        var writeResult = this.DeviceCommunication.WriteParameter(engineeringDevice, parParameterMode2ConfirmationValue, parParameterMode2ConfirmationValueConfirmationCode, confirmationCode, typeof(uint));

                        if (!writeResult.Success)
                        {
                            operationResult = new OperationResult(false, writeResult.ErrorMessage);
                        }
                        else
                        {
                            // wait for command
                            var deviceCommand = new DeviceTransferImpl.DeviceCommandISeries(this.DeviceCommunication);

                            // Waits on the SETAXConfirmation command that the start method wrote.
                            // Its result alone decides whether the error number is read.
                            var waitResult = deviceCommand.WaitForCommand(engineeringDevice, VerificationCommand.SETAXConfirmation);

                            if (!waitResult.Success)
                            {
                                // get error
                                var parParameterMode2ConfirmationResult = 0x2111; // MCSafety, ParameterMode2ConfirmationValue
                                var parParameterMode2ConfirmationResultErrorNumber = 1;

                                // After a failed wait, sub-index 1 of 0x2111 holds the device's
                                // error number.
                                var readResultError = this.DeviceCommunication.ReadParameter(engineeringDevice, parParameterMode2ConfirmationResult, parParameterMode2ConfirmationResultErrorNumber);

                                if (!readResultError.Success)
                                {
                                    // If this read also fails, its communication error replaces
                                    // the confirmation-failure text.
                                    operationResult = new OperationResult(false, readResultError.ErrorMessage);
                                }
                                else
                                {
                                    var errorNo = Convert.ToUInt32(readResultError.Data, CultureInfo.CurrentCulture);

                                    // For error number 12, the message is the ConfirmationFailure
                                    // text followed by " (12)".
                                    operationResult = new OperationResult(false, String.Format("{0} ({1})", Resource.ConfirmationFailure, errorNo));
                                }
                            }
                        }

                        break;
                    default:

                        // Statuses such as 0 or 1 get the same message as status 3.
                        operationResult = new OperationResult(false, Resource.SafetyEncoderConfirmationNotStarted);

                        break;
                }
            }

            return operationResult;
        }

        public IConfirmationParameterValues GetEncoderConfirmationParameters(object engineeringDevice)
        {
            ///// Device Serial Number
            string serialNumber = null;

            var subIndexOfDeviceSerialNumber = 2;

            // If the data is not a string, the as-cast leaves the serial number null.
            var readResult = this.DeviceCommunication.ReadParameter(engineeringDevice, 0x2000, subIndexOfDeviceSerialNumber); // Serial number of feedback (DS402, Feedback)

            if (readResult.Success)
            {
                serialNumber = readResult.Data as string;
            }

            ///// Safety Address (device)
            ushort? safetyAddress = null;

            try
            {
                var subIndexOfSafetyAddress = 2;

                // Reads from the same object and sub-index (0xF980, 2) that the project lookup
                // matches against.
                readResult = this.DeviceCommunication.ReadParameter(engineeringDevice, 0xF980, subIndexOfSafetyAddress);

                if (readResult.Success)
                {
                    // Null data converts to 0, not null. Conversion failures are caught below and
                    // leave null.
                    safetyAddress = Convert.ToUInt16(readResult.Data, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                safetyAddress = null;
            }

            ///// Axis type
            ushort axisType = 0;

            try
            {
                var subIndexOfAxisType = 0;

                readResult = this.DeviceCommunication.ReadParameter(engineeringDevice, 0x2004, subIndexOfAxisType);

                // A null value is skipped, so axis type stays 0.
                if (readResult.Success && readResult.Data != null)
                {
                    axisType = Convert.ToUInt16(readResult.Data, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                axisType = 0;
            }

            ///// Safety Address (project)
            var projectSafetyAddress = this.GetProjectSafetyAddress();

            ///// TUN ID
            return new ConfirmationParameterValues(serialNumber, safetyAddress, projectSafetyAddress, axisType, (TunId)null);
        }

        /// <summary>
        /// Packs up to 22 serial characters two per word into 11 words, then adds a fixed start
        /// constant, the address and axis type each copied into both 16-bit halves, and the words.
        /// Example: serial "12", address 5, axis type 1. 0x21100012 + 0x00050005 + 0x00010001 +
        /// 0x201 = 0x21160219. serialNumber must be non-null.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Globalization.CultureInfo.set_CurrentCulture(System.Globalization.CultureInfo)")]
        internal static uint CalculateConfirmationCode(string serialNumber, ushort safetyAddress, ushort axisType)
        {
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
                    // Lower case matches upper case. Other characters add nothing but still use up
                    // their position.
                    snWords[index >> 1] += (ushort)(serialNumber[index] - 'a') << ((index & 1) << 3);
                }
            }

            // This starting constant differs from the reset-error-acknowledge calculation, so the
            // two codes differ even for identical inputs.
            uint confirmationCode = 0x21100012;
            confirmationCode += safetyAddress + ((uint)safetyAddress << 16);
            confirmationCode += axisType + ((uint)axisType << 16);

            for (int index = 0; index < 11; index++)
            {
                // Odd-numbered words are shifted into the high half. Serial "1234" adds 0x201 low
                // and 0x403 high.
                confirmationCode += (uint)(snWords[index] << ((index & 1) * 16));
            }

            return confirmationCode;
        }

        private ushort? GetProjectSafetyAddress()
        {
            IParameterValue safetyAddressParameter = null;
            // Produces "I0XF980.2", which is compared ignoring case.
            var parameterFId = string.Format("I0X{0:X}.{1}", 0xF980, 2);

            // There is no early exit, so when several entries match, the last one wins.
            foreach (var parameterValue in this.ParameterManager.ParameterValues)
            {
                if (parameterValue.Parameter.Id.Equals(parameterFId, StringComparison.OrdinalIgnoreCase))
                {
                    safetyAddressParameter = parameterValue;
                }
            }

            if (safetyAddressParameter != null)
            {
                try
                {
                    // An unconvertible value gives null rather than throwing.
                    return Convert.ToUInt16(safetyAddressParameter.Value, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return new ushort?();
                }
            }
            else
            {
                return null;
            }
        }
    }
}
