namespace Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies
{
    using System;
    using System.Globalization;
    using Lanrovel.Safety.DeviceFunctions.DeviceTransferImpl;
    using Lanrovel.Safety.Integration.Adapters;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Model.CipSafety;
    using Lanrovel.Safety.Services;
    using Services;

    /// <summary>
    /// Confirmation strategy implementation for Decentralized Safety Options
    /// </summary>
    public class RestartAcknowledgeISeries : IRestartAcknowledgeStrategy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RestartAcknowledgeISeries"/> class.
        /// </summary>
        /// <param name="devicecommunication">The device communication</param>
        /// <param name="parametermanager">The parameter manager</param>
        public RestartAcknowledgeISeries(
                                    IDeviceCommunication devicecommunication,
                                    ISafetyParameterManager parametermanager)
        {
            // Both dependencies are stored without a null check. A null here only surfaces when
            // the first device operation runs.
            this.DeviceCommunication = devicecommunication;
            this.ParameterManager = parametermanager;
        }

        /// <summary>
        /// Gets or sets the device communication.
        /// </summary>
        /// <value>
        /// The device communication.
        /// </value>
        internal IDeviceCommunication DeviceCommunication { get; set; }

        /// <summary>
        /// Gets or sets the parameter manager.
        /// </summary>
        /// <value>
        /// The parameter manager.
        /// </value>
        internal ISafetyParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            // Fixed strategy identifier. It may be used to look up this strategy, so it should
            // stay stable.
            get { return "RestartAcknowledgeISeries"; }
        }

        /// <summary>
        /// Starts the restart acknowledge process. If the operation is succesful,
        /// the process is waiting for an confirmation code provided by calling <see cref="ConfirmRestartAcknowledge" />.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed.</param>
        /// <param name="cancelCallback">The callback method which is called if the user cancels the process.</param>
        /// <returns>Returns the operation result.</returns>
        public OperationResult StartRestartAcknowledge(object engineeringDevice, Action cancelCallback)
        {
            // Command 17 matches subindex 0x11 of object 0x2110. Cancel and Confirm use that
            // subindex to control and poll this same process.
            var deviceCommand = new DeviceCommandISeries(DeviceCommunication);
            // Only the start request is sent here. The device then waits until
            // ConfirmRestartAcknowledge writes the code, and success does not mean the process has
            // been acknowledged.
            var writeCommandState = deviceCommand.WriteVerificationCommand(engineeringDevice, 17);
            if (!writeCommandState.Success)
            {
                return new OperationResult(false, writeCommandState.Messages);
            }

            return new OperationResult(true);
        }

        /// <summary>
        /// Cancels a running restart acknowledge process.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed.</param>
        /// <returns>Returns the operation result.</returns>
        public OperationResult CancelRestartAcknowledge(object engineeringDevice)
        {
            // Writing 3 to subindex 0x11 puts the restart acknowledge process back into the state
            // Confirm reads as 3 (inactive). A second cancel writes the same value again.
            CommunicationResult communicationState =
                            DeviceCommunication.WriteParameter(engineeringDevice, 0x2110, 0x11, 3, typeof(byte));
            if (!communicationState.Success)
            {
                return new OperationResult(false, communicationState.ErrorMessage);
            }

            return new OperationResult(true);
        }

        /// <summary>
        /// Confirms the restart acknowledge command with the given confirmation code.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed.</param>
        /// <param name="serialNumber">The serial number of the requested device.</param>
        /// <param name="safetyAddress">Safety Address of the safety option to confirm the restart acknowledge process for.</param>
        /// <param name="axisType">The axis type.</param>
        /// <returns>Returns the operation result.</returns>
        /// <exception cref="ArgumentNullException">Thrown if one of the:
        /// <list type="bullet">
        /// <item><description>engineeringDevice</description></item>
        /// <item><description>serialNumber</description></item>
        /// </list>is / are null.
        /// </exception>
        public OperationResult ConfirmRestartAcknowledge(
                                    object engineeringDevice,
                                    string serialNumber,
                                    ushort safetyAddress,
                                    ushort axisType)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            if (serialNumber == null)
            {
                throw new ArgumentNullException("serialNumber");
            }
            
            OperationResult operationResult = new OperationResult(true);

            // The state is read before anything is written. The confirmation code is only sent
            // while the device reports state 2, so a code is never pushed into an idle or busy
            // process.
            CommunicationResult communicationState =
                            DeviceCommunication.ReadParameter(engineeringDevice, 0x2110, 0x11);

            if (!communicationState.Success)
            {
                operationResult = new OperationResult(false, communicationState.ErrorMessage);
            }
            else
            {
                // Convert.ToUInt16 throws if the device returns data that cannot be converted or
                // is out of range. That exception is not caught here and reaches the caller.
                ushort eventAcknowledge = Convert.ToUInt16(communicationState.Data, CultureInfo.InvariantCulture);

                switch (eventAcknowledge)
                {
                    // State 4 means the device is still busy. The caller can retry later without
                    // restarting the process.
                    case 4: // busy
                        operationResult = new OperationResult(false, Resource.DeviceBusyError);
                        break;

                    case 3: // inactive
                        operationResult = new OperationResult(false, Resource.RestartAcknowledgeNotStarted);
                        break;

                    case 2: // written
                        // The code is derived from the serial number, the safety address and the
                        // axis type given by the caller. The device computes the same value on its
                        // side, so any mismatch in these inputs makes the confirmation fail.
                        uint confirmationCode = CalculateConfirmationCode(
                                                                        serialNumber,
                                                                        safetyAddress,
                                                                        axisType);
                        // The code goes to object 0x2111 subindex 0x02 as a 32-bit unsigned value.
                        // Changing the type would change the width of the value written to the
                        // device.
                        communicationState =
                                        DeviceCommunication.WriteParameter(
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

                        // Waiting on command 17 reports whether the device accepted the code
                        // written above. It must follow the write, not precede it.
                        var deviceCommand = new DeviceCommandISeries(DeviceCommunication);
                        var commandState =
                            deviceCommand.WaitForCommand(engineeringDevice, 17);

                        if (commandState.Success)
                        {
                            break;
                        }

                        // Only when the wait fails is subindex 0x01 read. That subindex is treated
                        // as the device's error code for the rejected confirmation.
                        communicationState =
                                DeviceCommunication.ReadParameter(
                                                            engineeringDevice,
                                                            0x2111,
                                                            0x01);

                        if (!communicationState.Success)
                        {
                            operationResult = new OperationResult(false, communicationState.ErrorMessage);
                            break;
                        }
                        
                        // Unlike the state read, this conversion uses the current culture. It only
                        // matters if the device returns the error code as text.
                        uint errorCode = Convert.ToUInt32(communicationState.Data, CultureInfo.CurrentCulture);

                        operationResult = new OperationResult(false, string.Format("{0} ({1})", Resource.ConfirmationFailure, errorCode));
                        break;
                    // Any state other than 2, 3 or 4 is reported to the user the same way as an
                    // inactive process.
                    default:
                        operationResult = new OperationResult(
                            operationState: false,
                            message: Resource.RestartAcknowledgeNotStarted);
                        break;
                }
            }

            return operationResult;
        }

        /// <summary>
        /// Gets the parameter values needed to perform the restart acknowledge process.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed.</param>
        /// <returns>Returns the restart acknowledge parameters.</returns>
        public IConfirmationParameterValues GetRestartAcknowledgeParameters(object engineeringDevice)
        {
            // A failed read leaves the serial number null. ConfirmRestartAcknowledge throws
            // ArgumentNullException if that null is passed on unchanged.
            string serialNumber = null;
            CommunicationResult communicationState = DeviceCommunication.ReadParameter(engineeringDevice, 0x2000, 0x02);

            if (communicationState.Success)
            {
                serialNumber = communicationState.Data as string;
            }

            // Both a failed read and a conversion exception leave the safety address null, so the
            // caller cannot tell the two apart.
            ushort? safetyAddress = null;
             
            try
            {
                // read safety address from device
                communicationState = DeviceCommunication.ReadParameter(engineeringDevice, 0xf9c0, 0x02);
                if (communicationState.Success)
                {
                    safetyAddress = Convert.ToUInt16(communicationState.Data, CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                safetyAddress = null;
            }

            // An axis type of 0 stands for "not available". It covers a failed read, null data
            // and a conversion error alike.
            ushort axisType = 0;

            try
            {
                // read axis type from device
                communicationState = DeviceCommunication.ReadParameter(engineeringDevice, 0x2004, 0x00);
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

            // read Safety Address from values the user has changed but not yet downloaded to the device
            var projectSafetyAddress = GetProjectSafetyAddress();

            // The code is computed from the device's safety address and axis type; the project's
            // address, which the user intends to download, is handed on beside them.
            return new ConfirmationParameterValues(serialNumber, safetyAddress, projectSafetyAddress, axisType, (TunId)null);
        }

        /// <summary>
        /// Calculates the confirmation code, used to unlock the safety device.
        /// </summary>
        /// <param name="serialNumber">the serial number</param>
        /// <param name="safetyAddress">The safety address</param>
        /// <param name="axisType">Axis type of the device</param>
        /// <returns>Returns the calculated confirmation code</returns>
        internal static uint CalculateConfirmationCode(
            string serialNumber,
            ushort safetyAddress,
            ushort axisType)
        {
            // Reads the serial number, cuts it to 11 words, splits the words in lower bytes and higher bytes
            // and packs them back to 11 word values.
            string reducedSerialNumber = serialNumber.Length > 22 ? serialNumber.Substring(0, 22) : serialNumber;
            // Eleven 16-bit words hold up to 22 characters. Two characters share a word: even
            // positions fill the low byte and odd positions the high byte.
            int[] serialNumberWords = new int[11];
			
            // Characters other than digits and letters add nothing but still use up their
            // position. Upper and lower case letters map to the same values 0 to 25. For example,
            // "A1" gives word 0 = 0 + (1 << 8) = 0x100.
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

            // sum over everything (start value 0x21100011)
            uint confirmationCode = 0x21100011;
            // The address is added to both 16-bit halves of the code. For address 1 this adds
            // 0x00010001.
            confirmationCode += (uint)(safetyAddress + (safetyAddress << 16));
            confirmationCode += (uint)(axisType + (axisType << 16));

            // Even-indexed words are added to the low half and odd-indexed words to the high half.
            // The uint sum wraps silently on overflow, which is part of the result. Example:
            // serial "A1", address 1, axis type 2 gives 0x21100011 + 0x00010001 + 0x00020002 +
            // 0x100 = 0x21130114.
            for (int index = 0; index < 11; index++)
            {
                confirmationCode += (uint)(serialNumberWords[index] << ((index & 1) * 16));
            }

            return confirmationCode;
        }

        
        /// <summary>
        /// Gets the axis safety address based on the parameter values from the project view.
        /// </summary>
        /// <returns>Returns the safety address of the axis.</returns>
        private ushort? GetProjectSafetyAddress()
        {
            IParameterValue safetyAddressParameter = null;

            // Searches for the project parameter with Id "I0XF9C0.2", compared without regard to
            // case. The same object 0xF9C0 subindex 2 is read from the device as the safety address.
            // If several values match, the last one wins.
            foreach (IParameterValue parameterValue in ParameterManager.ParameterValues)
            {
                if (parameterValue.Parameter.Id.Equals(
                                               string.Format(
                                                           "I0X{0:X}.{1}", 
                                                           0xf9c0, 
                                                           0x02), 
                                               StringComparison.OrdinalIgnoreCase))
                {
                    safetyAddressParameter = parameterValue;
                }
            }

            // Null means the address is unknown, either because the parameter is absent or its
            // value does not convert to ushort. Callers must handle that before computing a code.
            if (safetyAddressParameter == null)
            {
                return null;
            }
           
            try
            {
                return Convert.ToUInt16(safetyAddressParameter.Value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return null;
            }
        }
    }
}
