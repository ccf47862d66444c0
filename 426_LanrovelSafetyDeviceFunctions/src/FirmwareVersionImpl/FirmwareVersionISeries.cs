/*
 * Reads the device firmware version from parameter 0x212C sub-index 1 and parses it into a
 * System.Version. A failed read, missing data or unparsable text is logged at trace level and
 * returned as null instead of an exception. The logger is kept in a static field, created on first
 * use and shared by all instances.
 */
using System;
using System.Globalization;
using Lanrovel.Safety.Services;
using NLog;

namespace Lanrovel.Safety.DeviceFunctions.FirmwareVersionImpl
{
	public class FirmwareVersionISeries : IDeviceFirmwareInfo
	{
		static Logger logger;

		internal Lanrovel.Safety.Services.IDeviceCommunication DeviceCommunication { get; set; }

		public FirmwareVersionISeries(Lanrovel.Safety.Services.IDeviceCommunication deviceCommunication)
		{
			this.DeviceCommunication = deviceCommunication;
		}

		/// <summary>Gets the logger.</summary>
		/// <value>The logger.</value>
		protected virtual Logger Logger
		{
			get
			{
				// The static field means every instance reuses the first logger created.
				return logger ?? (logger = LogManager.GetLogger("DeviceTransferISeries"));
			}
		}

		public string DeviceTransferImplName
		{
			get
			{
				return "DeviceTransferISeries";
			}
		}

		public Version GetFirmwareVersionFromDevice()
		{
			int index = 0x212C;
			int subIndex = 1;
			Integration.Adapters.CommunicationResult firmwareVersion = this.DeviceCommunication.ReadParameter(index, subIndex);
			// Callers get null for "unsupported"; the method never throws for a failed read.
			if (firmwareVersion == null || !firmwareVersion.Success || firmwareVersion.Data == null)
			{
				Logger?.Trace(CultureInfo.InvariantCulture, @"DeviceTransferISeriesLogic: Verify firmware version failed. ReadParameter(" + index + "," + subIndex + ") failed");

				// write to the log and return unsupported
				return null;
			}
			string strVersion = firmwareVersion.Data.ToString();

			// When the text contains '(', everything from the last space onward is dropped, e.g.
			// "1.2.3 (4)" becomes "1.2.3"; without a space after index 0 the text is left as it
			// is.
			if (strVersion.IndexOf('(') > -1)
			{
				int index1 = strVersion.LastIndexOf(" ");
				if (index1 > 0)
				{
					strVersion = strVersion.Substring(0, index1);
				}
			}

			Version deviceFirmwareVersion;
			// Version.TryParse needs two to four numeric components, so any leftover suffix makes
			// this fail.
			if (!Version.TryParse(strVersion, out deviceFirmwareVersion))
			{
				// write to the log and return unsupported
				Logger?.Trace(CultureInfo.InvariantCulture, @"DeviceTransferISeriesLogic: Firmware version has invalid format: " + strVersion);
				return null;
			}

			return deviceFirmwareVersion;
		}
	}
}
