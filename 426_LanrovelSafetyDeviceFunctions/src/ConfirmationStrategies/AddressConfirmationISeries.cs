/*
 * Runs an I-series safety-address confirmation using only device parameter reads and writes.
 * StartConfirmation writes the SAConfirmation verification command. Confirm then reads control
 * slot 0x2110 sub-index 12, and only when that slot reports 2 does it write a code built from
 * serial number, device safety address and axis type to 0x2111 sub-index 2 and wait for the
 * command. CancelConfirmation writes 3 to the same control slot. GetConfirmationParameters
 * collects the values a caller later passes to Confirm, including the project's safety address and
 * CIP Safety verification parameters.
 */
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Model.CipSafety;
using Lanrovel.Safety.Services;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies
{
    /// <summary>
    /// MEF exposes this class only under IAddressConfirmationStrategy, although it also implements
    /// IConfirmationStrategy.
    /// </summary>
    [Export(typeof(IAddressConfirmationStrategy))]
    public class AddressConfirmationISeries : IAddressConfirmationStrategy, IConfirmationStrategy
    {
        /// <summary>
        /// MEF calls this with the three imported services. cipSafety is used only through a
        /// null-conditional call, so a null value there gives a null TUN instead of an exception.
        /// </summary>
        [ImportingConstructor]
        public AddressConfirmationISeries(IDeviceCommunication deviceCommunication, ISafetyParameterManager parameterManager, ICipSafety cipSafety)
        {
            this.DeviceCommunication = deviceCommunication;
            this.ParameterManager = parameterManager;
            this.CipSafety = cipSafety;
        }

        /// <summary>
        /// Every device read and write in this class goes through this service, and the internal
        /// setter lets it be replaced after construction.
        /// </summary>
        internal IDeviceCommunication DeviceCommunication { get; set; }

        /// <summary>
        /// Supplies the project-side parameter values that GetProjectSafetyAddress searches.
        /// </summary>
        internal ISafetyParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Get-only, so it is fixed by the constructor.
        /// </summary>
        internal ICipSafety CipSafety { get; }

        public string Name
        {
            get { return "AddressConfirmationISeries"; }
        }

        public OperationResult StartConfirmation(object engineeringDevice, Action cancelCallback)
        {
            // A new command helper is built on each call around the same communication service.
            var deviceCommand = new DeviceTransferImpl.DeviceCommandISeries(this.DeviceCommunication);

            // If this fails, the helper's messages are returned unchanged. On success, Confirm can
            // follow, and it writes the code only once the control slot reads 2.
            var writeVerificationResult = deviceCommand.WriteVerificationCommand(engineeringDevice, VerificationCommand.SAConfirmation);

            if (!writeVerificationResult.Success)
            {
                return new OperationResult(false, writeVerificationResult.Messages);
            }

            return new OperationResult(true);
        }

        public OperationResult CancelConfirmation(object engineeringDevice)
        {
            // Sub-index 12 of control object 0x2110 is the slot Confirm polls for this
            // confirmation.
            var parParameterMode2ConfirmationControl = 0x2110; // MCSafety, ParameterMode2ConfirmationControl
            var parParameterMode2ConfirmationControlSAConfirmation = 12;

            // Value 3 is also the status that Confirm maps to the not-started message.
            const byte cancel = 3;

            // Written as a single byte; if the write fails, the communication error text is
            // returned.
            var writeResult = this.DeviceCommunication.WriteParameter(engineeringDevice, parParameterMode2ConfirmationControl, parParameterMode2ConfirmationControlSAConfirmation, cancel, typeof(byte));

            if (!writeResult.Success)
            {
                return new OperationResult(false, writeResult.ErrorMessage);
            }

            return new OperationResult(true);
        }

        /// <summary>
        /// Only the two arguments are null-checked. A null SerialNumber, or a SafetyAddress without
        /// a value, throws later inside CalculateConfirmationCode.
        /// </summary>
        public OperationResult Confirm(object engineeringDevice, IConfirmationParameterValues confirmationParameterValues)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            if (confirmationParameterValues == null)
            {
                throw new ArgumentNullException("confirmationParameterValues");
            }

            // Each failure branch replaces this value, so success is returned only when the status
            // is 2 and both the code write and the wait succeed.
            OperationResult operationResult = new OperationResult(true);

            ///// Check for readiness
            var parParameterMode2ConfirmationControl = 0x2110; // MCSafety, ParameterMode2ConfirmationControl
            var parParameterMode2ConfirmationControlSAConfirmation = 12;

            var readResult = this.DeviceCommunication.ReadParameter(engineeringDevice, parParameterMode2ConfirmationControl, parParameterMode2ConfirmationControlSAConfirmation);

            if (!readResult.Success)
            {
                operationResult = new OperationResult(false, readResult.ErrorMessage);
            }
            else
            {
                // A conversion exception here is not caught and reaches the caller. Null data
                // converts to 0 and falls through to the default branch.
                var status = Convert.ToUInt16(readResult.Data, CultureInfo.InvariantCulture);

                // Only status 2 leads to a write. Statuses 4 and 3, and every other value, fail
                // without touching the device.
                switch (status)
                {
                    case 4:

                        operationResult = new OperationResult(false, Resource.DeviceBusyError);

                        break;
                    case 3:

                        operationResult = new OperationResult(false, Resource.SafetyAddressConfirmationNotStarted);

                        break;
                    case 2: // ready

                        // The device safety address is used here, not the project one, together
                        // with the serial number and axis type that were read from the device.
                        var confirmationCode = AddressConfirmationISeries.CalculateConfirmationCode(
                            confirmationParameterValues.SerialNumber,
                            confirmationParameterValues.SafetyAddress,
                            confirmationParameterValues.AxisType);

                        ///// Write verification code
                        var parParameterMode2ConfirmationValue = 0x2111; // MCSafety, ParameterMode2ConfirmationValue
                        var parParameterMode2ConfirmationValueConfirmationCode = 2;

                        // The code is written to sub-index 2 of 0x2111 as a 32-bit unsigned value.
                        var writeResult = this.DeviceCommunication.WriteParameter(
                            engineeringDevice,
                            parParameterMode2ConfirmationValue,
                            parParameterMode2ConfirmationValueConfirmationCode,
                            confirmationCode,
                            typeof(uint));

                        if (!writeResult.Success)
                        {
                            operationResult = new OperationResult(false, writeResult.ErrorMessage);
                        }
                        else
                        {
                            // wait for command
                            var deviceCommand = new DeviceTransferImpl.DeviceCommandISeries(this.DeviceCommunication);

                            // Waits on the SAConfirmation command that StartConfirmation wrote.
                            // Its result alone decides whether the error number is fetched.
                            var waitResult = deviceCommand.WaitForCommand(engineeringDevice, VerificationCommand.SAConfirmation);

                            if (!waitResult.Success)
                            {
                                // get error
                                var parParameterMode2ConfirmationResult = 0x2111; // MCSafety, ParameterMode2ConfirmationValue
                                var parParameterMode2ConfirmationResultErrorNumber = 1;

                                // After a failed wait, sub-index 1 of the same 0x2111 object is
                                // read to get the device's error number.
                                var readResultError = this.DeviceCommunication.ReadParameter(
                                    engineeringDevice,
                                    parParameterMode2ConfirmationResult,
                                    parParameterMode2ConfirmationResultErrorNumber);

                                if (!readResultError.Success)
                                {
                                    // If the error read fails too, its communication error
                                    // replaces the confirmation-failure text.
                                    operationResult = new OperationResult(false, readResultError.ErrorMessage);
                                }
                                else
                                {
                                    var errorNo = Convert.ToUInt32(readResultError.Data, CultureInfo.CurrentCulture);

                                    // For error number 7, the message is the ConfirmationFailure
                                    // resource text followed by " (7)".
                                    operationResult = new OperationResult(false, String.Format("{0} ({1})", Resource.ConfirmationFailure, errorNo));
                                }
                            }
                        }

                        break;
                    default:

                        // Handles statuses such as 0 or 1 with the same message as status 3.
                        operationResult = new OperationResult(false, Resource.SafetyAddressConfirmationNotStarted);
                        break;
                }
            }

            return operationResult;
        }

        /// <summary>
        /// Gathers values for confirmation. A failed read leaves its value at null (serial, safety
        /// addresses) or 0 (axis type), and conversion errors are swallowed the same way.
        /// </summary>
        public IConfirmationParameterValues GetConfirmationParameters(object engineeringDevice)
        {
            ///// Device Serial Number
            string serialNumber = null;

            var subIndexOfDeviceSerialNumber = 2;

            // Reads object 0x2000 sub-index 2. If the data is not a string, the as-cast leaves
            // serialNumber null.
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

                // Reads the device safety address from 0xF980 sub-index 2, the same object and
                // sub-index the project lookup searches for.
                readResult = this.DeviceCommunication.ReadParameter(engineeringDevice, 0xF980, subIndexOfSafetyAddress);

                if (readResult.Success)
                {
                    // Convert.ToUInt16 of null gives 0, so a successful read with no data yields
                    // address 0, not null. Non-numeric values, or values outside 0–65535, throw
                    // and are caught below.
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

                // Unlike the address read, null data is skipped explicitly, so axis type stays 0.
                readResult = this.DeviceCommunication.ReadParameter(engineeringDevice, 0x2004, subIndexOfAxisType);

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
            var tun = this.CipSafety?.GetVerificationParameters(engineeringDevice);

            // tun is null whenever CipSafety is null.
            return new ConfirmationParameterValues(serialNumber, safetyAddress, projectSafetyAddress, axisType, tun);
        }

        /// <summary>
        /// Packs the serial number into eleven words of two characters each, then adds the safety
        /// address and axis type, each copied into both 16-bit halves. Example: serial "12",
        /// address 5, axis type 1. Word 0 is 1 + (2&lt;&lt;8) = 0x201, the address adds 0x00050005
        /// and the axis type adds 0x00010001, giving 0x00060207. serialNumber must be non-null.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Globalization.CultureInfo.set_CurrentCulture(System.Globalization.CultureInfo)")]
        internal static uint CalculateConfirmationCode(string serialNumber, ushort? safetyAddress, ushort axisType)
        {
            // 22 characters fill exactly 11 words at two per word, so any characters beyond that
            // are dropped.
            if (serialNumber.Length > 22)
            {
                serialNumber = serialNumber.Substring(0, 22);
            }

            int[] snWords = new int[11];

            for (int index = 0; index < serialNumber.Length; index++)
            {
                if (serialNumber[index] >= '0' && serialNumber[index] <= '9')
                {
                    // (index & 1) << 3 is 0 for even positions and 8 for odd ones. So position 4
                    // lands in the low byte of word 2 and position 5 in its high byte.
                    snWords[index >> 1] += (ushort)(serialNumber[index] - '0') << ((index & 1) << 3);
                }
                else if (serialNumber[index] >= 'A' && serialNumber[index] <= 'Z')
                {
                    // Letters map A–Z to 0–25, so 'A' counts the same as '0' and 'B' the same as
                    // '1'.
                    snWords[index >> 1] += (ushort)(serialNumber[index] - 'A') << ((index & 1) << 3);
                }
                else if (serialNumber[index] >= 'a' && serialNumber[index] <= 'z')
                {
                    // Lower case maps exactly like upper case. Any other character adds nothing
                    // but still takes up its position.
                    snWords[index >> 1] += (ushort)(serialNumber[index] - 'a') << ((index & 1) << 3);
                }
            }

            // .Value throws InvalidOperationException when safetyAddress has no value, so callers
            // must supply one.
            uint? confirmationCode = safetyAddress + ((uint)safetyAddress.Value << 16);
            confirmationCode += axisType + ((uint)axisType << 16);

            for (int index = 0; index < 11; index++)
            {
                // Even-numbered words are added into the low half and odd-numbered words, shifted
                // by 16, into the high half. Serial "1234" adds 0x201 low and 0x403 high.
                confirmationCode += (uint)(snWords[index] << ((index & 1) * 16));
            }

            return confirmationCode.Value;
        }

        private ushort? GetProjectSafetyAddress()
        {
            IParameterValue safetyAddressParameter = null;
            // Produces "I0XF980.2", because {0:X} renders 0xF980 as F980. Matching ignores case.
            var parameterFId = string.Format("I0X{0:X}.{1}", 0xF980, 2);

            if (this.ParameterManager.ParameterValues == null)
            {
                return null;
            }

            // The loop has no early exit, so when several entries match, the last one wins.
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
                    // A value that cannot be converted to a ushort gives null instead of an
                    // exception.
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
