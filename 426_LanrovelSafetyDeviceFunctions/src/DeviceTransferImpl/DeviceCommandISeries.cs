/*
 * Drives a device command through two parameter writes and then polls the device until the command
 * leaves its busy states. WriteCommand sets sub-index commandNumber of parameter 0x2110 to 1. It
 * then writes a fixed 32-bit value to 0x2111 sub-index 2 and hands off to WaitForCommand, which
 * reads 0x2110/commandNumber back every 200 ms while the state is 1 or 2. WriteVerificationCommand
 * does only the first write and does not wait. All device access goes through the private
 * WriteParameter/ReadParameter helpers, which pick the overload with or without an engineering
 * device depending on whether one was given.
 */
using System;
using System.Globalization;
using System.Threading;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;

namespace Lanrovel.Safety.DeviceFunctions.DeviceTransferImpl
{
	public class DeviceCommandISeries
	{
		/// <summary>
		/// Polling limit for WaitForCommand in milliseconds; each wait turns it into one fixed
		/// deadline at its start.
		/// </summary>
		private readonly int commandTimeout = 30 * 1000; // 30s

		public DeviceCommandISeries(Lanrovel.Safety.Services.IDeviceCommunication deviceCommunication)
		{
			DeviceCommunication = deviceCommunication;
		}

		public Lanrovel.Safety.Services.IDeviceCommunication DeviceCommunication { get; }

		public OperationResult WriteCommand(int commandNumber)
		{
			// Passing null makes the helpers use the communication overloads that take no device
			// argument.
			return WriteCommand(null, commandNumber);
		}

		public OperationResult WriteCommand(object engineeringDevice, int commandNumber)
		{
			int index = 0x2110;
			int subIndex = commandNumber;
			int commandValue = 1;

			// The flag is written as a byte; if this write fails its error is returned at once and
			// the second write is never attempted.
			CommunicationResult communicationResult = this.WriteParameter(engineeringDevice, index, subIndex, commandValue, typeof(byte));
			if (!communicationResult.Success)
			{
				return new OperationResult(false, communicationResult.ErrorMessage);
			}

			index = 0x2111;
			subIndex = 0x02;
			// The fixed token is written as UInt32 only after the flag write succeeded, so the
			// device always sees the two writes in this order.
			uint token = 0xDE379C42;

			communicationResult = this.WriteParameter(engineeringDevice, index, subIndex, token, typeof(UInt32));
			if (!communicationResult.Success)
			{
				return new OperationResult(false, communicationResult.ErrorMessage);
			}

			// Two successful writes only mean the command was posted; the final outcome comes from
			// polling the same sub-index.
			return WaitForCommand(engineeringDevice, commandNumber);
		}

		/// <summary>
		/// Unlike WriteCommand it neither writes the token nor waits, so success here only means
		/// the byte write was accepted.
		/// </summary>
		public OperationResult WriteVerificationCommand(object engineeringDevice, int commandNumber)
		{
			int index = 0x2110;
			int subIndex = commandNumber;
			int commandValue = 1;
			CommunicationResult communicationResult = this.WriteParameter(engineeringDevice, index, subIndex, commandValue, typeof(byte));
			if (!communicationResult.Success)
			{
				return new OperationResult(false, communicationResult.ErrorMessage);
			}

			return new OperationResult(true);
		}

		public OperationResult WaitForCommand(object engineeringDevice, int commandNumber)
		{
			OperationResult operationResult = new OperationResult(true);

			DateTime timeoutTime = DateTime.Now.AddMilliseconds(this.commandTimeout);
			bool isTimeout = false;

			// wait until no longer busy
			UInt16 accessState;
			do
			{
				CommunicationResult communicationResult = this.ReadParameter(engineeringDevice, 0x2110, commandNumber);
				if (!communicationResult.Success)
				{
					// A failed read throws, whereas failed writes elsewhere in this class come
					// back as failed results.
					throw new OnlineCommunicationException(OnlineExceptionType.ReadFailed, 0x2110, commandNumber);
				}
				// If Data cannot be converted to a number, Convert throws and the wait ends with
				// that exception.
				accessState = Convert.ToUInt16(communicationResult.Data, CultureInfo.InvariantCulture);

				// check timeout
				if (accessState == 1 || accessState == 2)
				{
					// The deadline is checked only after a busy read, so at least one read always
					// happens; e.g. if the state stays 2, reads repeat every 200 ms until the
					// first read after 30 s, then the loop ends with isTimeout set.
					if (timeoutTime < DateTime.Now)
					{
						isTimeout = true;
					}

					Thread.Sleep(200);
				}
			}
			while ((accessState == 1 || accessState == 2) && !isTimeout);

			// A timeout wins over the switch below, even though the last state read was still
			// busy.
			if (isTimeout == true)
			{
				operationResult = new OperationResult(false, Resource.TIMEOUT);
				return operationResult;
			}

			//check command result
			switch (accessState)
			{
				case 0:  //ready
					break;
				case 3:	//cmd error
					// The error text needs one more read, of 0x2111 sub-index 1.
					string sError = this.ReadErrorFromDevice(engineeringDevice);
					string message = string.Format(CultureInfo.InvariantCulture, Resource.CommandAborted, commandNumber, sError);
					operationResult = new OperationResult(false, message);
					break;
				case 4:  // access denied
					operationResult = new OperationResult(false, string.Format(CultureInfo.CurrentCulture, Resource.CommandAccessNotSupported, commandNumber));
					break;
				// Reached for any state other than 0, 3 or 4, since the busy states 1 and 2 only
				// leave the loop through the timeout return above.
				default:
					operationResult = new OperationResult(false, string.Format(CultureInfo.CurrentCulture, Resource.UNKNOWN_RESULT_PARAMETER, commandNumber));
					break;
			}

			return operationResult;
		}

		private CommunicationResult WriteParameter(object engineeringDevice, int index, int subIndex, object value, Type dataType)
		{
			// A null engineeringDevice selects the overload without a device; ReadParameter below
			// follows the same rule.
			if (engineeringDevice == null)
			{
				return this.DeviceCommunication.WriteParameter(index, subIndex, value, dataType);
			}

			return this.DeviceCommunication.WriteParameter(engineeringDevice, index, subIndex, value, dataType);
		}

		private CommunicationResult ReadParameter(object engineeringDevice, int index, int subIndex)
		{
			if (engineeringDevice == null)
			{
				return this.DeviceCommunication.ReadParameter(index, subIndex);
			}

			return this.DeviceCommunication.ReadParameter(engineeringDevice, index, subIndex);
		}

		private string ReadErrorFromDevice(object engineeringDevice)
		{
			CommunicationResult communicationResult = this.ReadParameter(engineeringDevice, 0x2111, 0x1);
			if (communicationResult.Success)
			{
				// The raw data is shown through its ToString; a failed read falls back to the
				// UnknownError resource text.
				string errorNumber = communicationResult.Data.ToString();
				return @"Error number " + errorNumber;
			}

			return Resource.UnknownError;
		}
	}
}
