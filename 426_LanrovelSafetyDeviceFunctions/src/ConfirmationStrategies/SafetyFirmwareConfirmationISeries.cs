namespace Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies
{
    using System;
    using System.Globalization;
    using Lanrovel.Safety.DeviceFunctions.DeviceTransferImpl;
    using Lanrovel.Safety.Integration.Adapters;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Model.CipSafety;
    using Lanrovel.Safety.Services;

    /// <summary>
    /// Safety firmware confirmation strategy for iSeries devices according to <see cref="IConfirmationStrategy"/>
    /// </summary>
    public class SafetyFirmwareConfirmationISeries : ISafetyFirmwareConfirmationStrategy
    {
        /// <summary>
        /// These are set once in the constructor and never reassigned. The cipSafety field may be
        /// null, and GetConfirmationParameters allows for that.
        /// </summary>
        private readonly IDeviceCommunication deviceCommunication;
        private readonly IDescriptionManager descriptionManager;
        private readonly ICipSafety cipSafety;

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyFirmwareConfirmationISeries"/> class
        /// </summary>
        /// <param name="deviceCommunication">
        ///     The device communication used to communicate with the device that will be STO confirmed
        /// </param>
        /// <param name="descriptionManager">
        ///     The description manager
        /// </param>
        /// <param name="cipSafety">The provider for cipSafety operations</param>
        public SafetyFirmwareConfirmationISeries(
            IDeviceCommunication deviceCommunication,
            IDescriptionManager descriptionManager,
            ICipSafety cipSafety)
        {
            this.deviceCommunication = deviceCommunication;
            this.descriptionManager = descriptionManager;
            this.cipSafety = cipSafety;
        }

        /// <summary>
        /// Start STO/SS1 confirmation process
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <param name="cancelCallback">The callback method which is called if the user cancels the process.</param>
        /// <remarks>
        /// This has to be called before calling the <see cref="Confirm" /> method.
        /// STO/SS1 confirmation on the device will be started which means that the device
        /// waits for an confirmation code.
        /// </remarks>
        /// <returns>Returns an <see cref="OperationResult" /> containing the state of the operation.</returns>
        public OperationResult StartConfirmation(object engineeringDevice, Action cancelCallback)
        {
            var deviceCommand = new DeviceCommandISeries(deviceCommunication);
            // Command 21 pairs with subindex 0x15 of object 0x2110. Cancel and Confirm use that
            // subindex for this same process. This call only starts the process, and the device
            // then waits for the code written by Confirm.
            var writeCommandState = deviceCommand.WriteVerificationCommand(engineeringDevice, 21);
            if (writeCommandState.Success)
            {
                return new OperationResult(true);
            }

            return new OperationResult(false, writeCommandState.Messages);
        }

        /// <summary>
        /// Cancels STO/SS1 safety address confirmation
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <returns>Returns an <see cref="OperationResult"/> containing the state of the operation</returns>
        public OperationResult CancelConfirmation(object engineeringDevice)
        {
            // Writing 3 to subindex 0x15 sets the state that Confirm reads as 3 (inactive).
            CommunicationResult communicationState =
                deviceCommunication.WriteParameter(engineeringDevice, 0x2110, 0x15, 3, typeof(byte)); // Cancel
            if (!communicationState.Success)
            {
                return new OperationResult(false, communicationState.ErrorMessage);
            }

            return new OperationResult(true);
        }

        /// <summary>
        /// Confirms STO/SS1 with the confirmation code
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <param name="confirmationParameterValues">The confirmation parameter values used to calculate the confirmation code</param>
        /// <returns>Returns an <see cref="OperationResult"/> containing the state of the operation</returns>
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

            OperationResult operationResult = new OperationResult(true);

            // The code is written only while the device reports state 2, so it never reaches an
            // idle or busy process. This read can throw if the returned data does not convert to
            // ushort.
            CommunicationResult communicationState =
                deviceCommunication.ReadParameter(engineeringDevice, 0x2110, 0x15);

            // Read parameter for OK or ERROR
            if (!communicationState.Success)
            {
                operationResult = new OperationResult(false, communicationState.ErrorMessage);
            }
            else
            {
                ushort eventAcknowledge = Convert.ToUInt16(communicationState.Data, CultureInfo.InvariantCulture);

                switch (eventAcknowledge)
                {
                    case 4: // busy
                        operationResult = new OperationResult(false, Resource.DeviceBusyError);
                        break;

                    case 3: // inactive
                        // Both the inactive state and any unrecognised state produce the same
                        // message, so the user sees one cause for both.
                        operationResult = new OperationResult(false, Resource.SafetyAddressConfirmationNotStarted);
                        break;

                    case 2: // written
                        // This throws if the safety address or the firmware versions are missing
                        // from the values.
                        uint confirmationCode = CalculateConfirmationCode(confirmationParameterValues);
                        communicationState =
                            deviceCommunication.WriteParameter(
                                                        engineeringDevice, 
                                                        0x2111, 
                                                        0x02, 
                                                        confirmationCode, 
                                                        typeof(uint));

                        if (!communicationState.Success)
                        {
                            operationResult = new OperationResult(false, communicationState.ErrorMessage);
                            break;
                        }
                        
                        // Only OnlineCommunicationException from the wait is turned into a result,
                        // and it returns at once without reading the error code. Other exceptions
                        // propagate to the caller.
                        try
                        {
                            var deviceCommand = new DeviceCommandISeries(deviceCommunication);
                            var commandState = deviceCommand.WaitForCommand(engineeringDevice, 21);
                            if (commandState.Success)
                            {
                                break;
                            }
                        }
                        catch (OnlineCommunicationException communicationException)
                        {
                            return new OperationResult(false, communicationException.Message);
                        }

                        // Subindex 0x01 of 0x2111 is read only after the wait has failed, and
                        // serves as the device's error code for the rejected confirmation.
                        communicationState =
                            deviceCommunication.ReadParameter(
                                                        engineeringDevice,
                                                        0x2111,
                                                        0x01);

                        if (!communicationState.Success)
                        {
                            operationResult = new OperationResult(false, communicationState.ErrorMessage);
                            break;
                        }

                        // This conversion uses the current culture, unlike the invariant
                        // conversion of the state value above.
                        uint errorCode = Convert.ToUInt32(communicationState.Data, CultureInfo.CurrentCulture);

                        operationResult = new OperationResult(false, string.Format("{0} ({1})", Resource.ConfirmationFailure, errorCode));
                        break;

                    default:
                        operationResult = new OperationResult(
                            operationState: false, 
                            message: Resource.SafetyAddressConfirmationNotStarted);
                        break;
                }
            }

            return operationResult; 
        }

        /// <summary>
        /// Gets the parameter values needed to confirm STO/SS1.
        /// </summary>
        /// <param name="engineeringDevice">The <see cref="IEngineeringDevice"/> for which the operation is executed.</param>
        /// <returns>Returns the confirmation parameter values.</returns>
        public IConfirmationParameterValues GetConfirmationParameters(object engineeringDevice)
        {
            string serialNumber = null;

            try
            {
                CommunicationResult communicationState = deviceCommunication.ReadParameter(
                                                                            engineeringDevice,
                                                                            0x2000,
                                                                            0x02);
                if (communicationState.Success)
                {
                    serialNumber = communicationState.Data as string;
                }
            }
            catch
            {
                // An exception sets the serial number to an empty string, while a failed read
                // leaves it null. The null case makes CalculateConfirmationCode throw when it
                // reads the length, whereas the empty string produces a code with no serial number
                // contribution.
                serialNumber = string.Empty;
            }

            // A failed read gives null but an exception gives 0. Callers can therefore see either
            // value for an unavailable safety address, and the two feed into the code differently.
            ushort? safetyAddress;

            try
            {
                // read safety address from device
                CommunicationResult communicationState = deviceCommunication.ReadParameter(engineeringDevice, 0xf9c0, 0x02);
                if (communicationState.Success)
                {
                    safetyAddress = Convert.ToUInt16(communicationState.Data, CultureInfo.InvariantCulture);
                }
                else
                {
                    safetyAddress = null;
                }
            }
            catch
            {
                safetyAddress = 0;
            }

            ushort axisType = 0;

            try
            {
                // read axis type from device
                CommunicationResult communicationState = deviceCommunication.ReadParameter(
                                                                            engineeringDevice,
                                                                            0x2004,
                                                                            0x00);
                // An axis type of 0 covers a failed read, null data and a conversion error
                // alike.
                if (!communicationState.Success || communicationState.Data == null)
                {
                    axisType = 0;
                }
                else
                {
                    axisType = Convert.ToUInt16(communicationState.Data, CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                axisType = 0;
            }

            // The TunId is null when no cipSafety provider was supplied or when the provider
            // returns none.
            TunId tunId = cipSafety?.GetVerificationParameters(engineeringDevice);

            // The project safety address is left null here. The firmware versions are read now
            // because the start value of the code depends on them.
            return new ConfirmationParameterValues(serialNumber, safetyAddress, null, axisType, tunId)
                       {
                           SafetyFirmwareVersions = this.ReadSafetyFirmwareVersions(engineeringDevice)
                       };
        }

        /// <summary>
        /// Gets the name of this confirmation strategie
        /// </summary>
        public string Name
        {
            // This strategy identifier is not the same as the class name. Keep it stable if it is
            // used for lookup.
            get { return "FirmwareDownloadISeries"; }
        }

        /// <summary>
        /// Gets the firmware status of a safety device.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed.</param>
        /// <returns>An operation result containing the firmware status.</returns>
        public OperationResult<FirmwareStatus> GetFirmwareStatus(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            // The status is not read while offline, and the result carries the default
            // FirmwareStatus with success false.
            if (deviceCommunication.ConnectionState != ConnectionState.Online)
            {
                return new OperationResult<FirmwareStatus>(false, default(FirmwareStatus), Resource.ErrorConnectionStateOffline);
            }

            CommunicationResult operationState = deviceCommunication.ReadParameter(engineeringDevice, 0x212c, 0x05);
            if (operationState.Success)
            {
                // Only a boxed ushort is accepted. Data of any other type, including other integer
                // types, falls through to the read failure result.
                if (operationState.Data is ushort)
                {
                    ushort firmwareState = (ushort)operationState.Data;
                    // Bit 15 clear means the firmware is OK. When it is set, any of bits 0, 2, 4
                    // or 6 (mask 0x0055) means missing, and otherwise corrupted. For example,
                    // 0x8001 is Missing and 0x8002 is Corrupted.
                    if ((firmwareState & 0x8000) == 0)
                    {
                        return new OperationResult<FirmwareStatus>(true, FirmwareStatus.Ok);
                    }

                    if ((firmwareState & 0x0055) != 0)
                    {
                        return new OperationResult<FirmwareStatus>(true, FirmwareStatus.Missing);
                    }

                    return new OperationResult<FirmwareStatus>(true, FirmwareStatus.Corrupted);
                }
            }

            return new OperationResult<FirmwareStatus>(false, default(FirmwareStatus), Resource.FailureReadingFimrwareStatus);
        }

        /// <summary>
        /// Calculates the confirmation code, used to unlock the STO of the connected device.
        /// </summary>
        /// <param name="confirmationParameterValues">
        ///     The necessary parameters for calculating the verification code
        ///     (see <see cref="SafetyFirmwareVersions"/>, <see cref="ConfirmationParameterValues"/>)
        /// </param>
        /// <returns>Returns the calculated confirmation code</returns>
        internal static uint CalculateConfirmationCode(IConfirmationParameterValues confirmationParameterValues)
        {
            if (confirmationParameterValues == null)
            {
                throw new ArgumentNullException("confirmationParameterValues");
            }

            // Unlike the restart acknowledge code, this one needs a safety address in the values
            // themselves. Without it nothing is computed.
            if (!confirmationParameterValues.SafetyAddress.HasValue)
            {
                throw new ArgumentException("Safety address must not be null", "confirmationParameterValues");
            }

            // Reads the serial number, cuts it to 11 words, splits the words in lower bytes and higher bytes
            // and packs them back to 11 word values.
            string reducedSerialNumber = confirmationParameterValues.SerialNumber.Length > 22 ? confirmationParameterValues.SerialNumber.Substring(0, 22) : confirmationParameterValues.SerialNumber;
            int[] serialNumberWords = new int[11];
            // The serial number is packed the same way as in the restart acknowledge code: two
            // characters per 16-bit word, even positions in the low byte and odd positions in the
            // high byte. Digits map to 0 to 9, letters to 0 to 25 regardless of case, and other
            // characters add nothing.
            for (int pos = 0; pos < reducedSerialNumber.Length; pos++)
            {
                if (reducedSerialNumber[pos] >= '0' && reducedSerialNumber[pos] <= '9')
                {
                    serialNumberWords[pos >> 1] += (ushort)((reducedSerialNumber[pos] - 0x30) << ((pos & 1) << 3));
                }
                else if (reducedSerialNumber[pos] >= 'A' && reducedSerialNumber[pos] <= 'Z')
                {
                    serialNumberWords[pos >> 1] += (ushort)((reducedSerialNumber[pos] - 0x41) << ((pos & 1) << 3));
                }
                else if (reducedSerialNumber[pos] >= 'a' && reducedSerialNumber[pos] <= 'z')
                {
                    serialNumberWords[pos >> 1] += (ushort)((reducedSerialNumber[pos] - 0x61) << ((pos & 1) << 3));
                }
            }

            // sum over everything (start value based on firmware version)
            uint confirmationCode = CalculateStartValue(confirmationParameterValues.SafetyFirmwareVersions);
            confirmationCode += (uint)(confirmationParameterValues.SafetyAddress.Value + (confirmationParameterValues.SafetyAddress.Value << 16));
            confirmationCode += (uint)(confirmationParameterValues.AxisType + (confirmationParameterValues.AxisType << 16));
            // The uint sum wraps on overflow, and the wrapped value is the one written to the
            // device.
            for (int index = 0; index < 11; index++)
            {
                confirmationCode += (uint)(serialNumberWords[index] << ((index & 1) * 16));
            }

            return confirmationCode;
        }

        /// <summary>
        /// Packs Major, Minor and Build into the top three bytes, leaving the low byte 0. For
        /// example, version 1.2.3 gives 0x01020300.
        /// </summary>
        private static uint CalculateStartValue(SafetyFirmwareVersions safetyFirmwareVersions)
        {
            if (safetyFirmwareVersions == null)
            {
                throw new ArgumentNullException("safetyFirmwareVersions");
            }

            // Revision is ignored. The shifts are int arithmetic, so the sum must stay
            // non-negative, or Convert.ToUInt32 throws OverflowException.
            return Convert.ToUInt32((safetyFirmwareVersions.SafetyFirmwareVersion.Major << 24) + (safetyFirmwareVersions.SafetyFirmwareVersion.Minor << 16) + (safetyFirmwareVersions.SafetyFirmwareVersion.Build << 8));
        }

        /// <summary>
        /// Each version is set only when its read succeeds and the text parses as a Version.
        /// Otherwise that property keeps its default, and the other versions are still read.
        /// </summary>
        private SafetyFirmwareVersions ReadSafetyFirmwareVersions(object engineeringDevice)
        {
            SafetyFirmwareVersions retVal = new SafetyFirmwareVersions();

            // App SW version
            CommunicationResult communicationState = deviceCommunication.ReadParameter(engineeringDevice, 0x212c, 0x01);
            if (communicationState.Success)
            {
                var firmwareVersion = communicationState.Data as string;
                Version tempVersion;
                if (firmwareVersion != null && System.Version.TryParse(firmwareVersion, out tempVersion))
                {
                    retVal.SafetyFirmwareVersion = tempVersion;
                }
            }
            
            // Bootloader version
            communicationState = deviceCommunication.ReadParameter(engineeringDevice, 0x212c, 0x02);
            if (communicationState.Success)
            {
                var firmwareVersion = communicationState.Data as string;
                Version tempVersion;
                if (firmwareVersion != null && System.Version.TryParse(firmwareVersion, out tempVersion))
                {
                    retVal.SafetyBootloaderVersion = tempVersion;
                }
            }

            // Powerunit app SW version
            communicationState = deviceCommunication.ReadParameter(engineeringDevice, 0x2000, 0x0a);
            if (communicationState.Success)
            {
                var firmwareVersion = communicationState.Data as string;
                Version tempVersion;
                if (firmwareVersion != null && System.Version.TryParse(firmwareVersion, out tempVersion))
                {
                    retVal.PowerUnitFirmwareVersion = tempVersion;
                }
            }

            // Powerunit bootloader version
            communicationState = deviceCommunication.ReadParameter(engineeringDevice, 0x2000, 0x0c);
            if (communicationState.Success)
            {
                var firmwareVersion = communicationState.Data as string;
                Version tempVersion;
                if (firmwareVersion != null && System.Version.TryParse(firmwareVersion, out tempVersion))
                {
                    retVal.PowerUnitBootloaderVersion = tempVersion;
                }
            }

            return retVal;
        }
    }
}
