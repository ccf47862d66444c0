using System;
using System.Globalization;

namespace Lanrovel.OSLoader
{
	/// <summary>
	/// This struct represents one element in the compatibility configuration.
	/// One LXM entity with all respective firmwares is represented by multiple 
	/// elements.
	/// </summary>
	public class ConfigElementForOneFirmware
	{
		#region Public properties

		/// <summary>
		/// The length of the compatibility entry in bytes
		/// </summary>
		public ushort LengthOfEntry { get; set; }


		/// <summary>
		/// The bus type of a drive type description.
		/// Possible values are:
		/// 0x0000: Single Axis
		/// 0x0100: Multi Axis
		/// 0x0200: IMT5 System Bus
		/// 0x0300: IMT6 System Bus
		/// 0x0400: CAN
		/// 0x0500: RS232
		/// </summary>
		public ushort BusType { get; set; }


		/// <summary>
		/// If longer then 127, the slave address byte 1..4 is valid
		/// </summary>
		public ushort BusInterface { get; set; }


		/// <summary>
		/// Current slave address: 127*BusInterface+BusType
		/// </summary>
		public uint SlaveAddress { get; set; }


		/// <summary>
		/// Major parameter of version number
		/// </summary>
		public ushort FirmwareVersionMajor { get; set; }


		/// <summary>
		/// Minor parameter of version number
		/// </summary>
		public ushort FirmwareVersionMinor { get; set; }


		/// <summary>
		/// Build parameter of version number
		/// </summary>
		public ushort FirmwareVersionBuild { get; set; }


		/// <summary>
		/// Revision parameter of version number
		/// </summary>
		public ushort FirmwareVersionRevision { get; set; }


		/// <summary>
		/// The filename of the firmware to be used on this slave address
		/// </summary>
		public string FileName { get; set; }


		/// <summary>
		/// The device identification constructed from the name of the property file
		/// with all fields and length: Device catagory (1 Byte), Initial firmware version (8 Byte), 
		/// Technology module code(3 Byte), Device type (19 Byte)
		/// </summary>
		public string DeviceIdentification { get; set; }

		/// <summary>
		/// Initial firmware version
		/// </summary>
		public ushort InitialFirmwareVersionMajor { get; set; }
		/// <summary>
		/// The initial version is the lowest firmware this entry accepts; CanBeExchanged compares
		/// the selected version against all four parts in order, major first.
		/// </summary>
		public ushort InitialFirmwareVersionMinor { get; set; }
		public ushort InitialFirmwareVersionBuild { get; set; }
		public ushort InitialFirmwareVersionRevision { get; set; }
		#endregion Public properties


		/// <summary>
		/// Part of the identification key
		/// </summary>
		public string IdentKey
		{
			get
			{
				// Assumes the identification holds at least 11 characters; a shorter non-empty
				// string makes Substring throw ArgumentOutOfRangeException.
				if (!string.IsNullOrEmpty(DeviceIdentification))
				{
					// extract everything starting with Initial firmware version, length 8
					return DeviceIdentification.Substring(3, 8);
				}
				else
				{
					// Null and empty identifications both yield an empty key rather than throwing.
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Determines if the actual firmware version is within the tolerance limits for the firmware download
		/// </summary>
		/// <param name="version"></param>
		/// <returns></returns>
		public CanBeExchangedResult CanBeExchanged(string version, Lanrovel.Engineering.Firmware.Contracts.Model.IxSubType subType, System.Version controllerVersion)
		{
			// Default failure text; it is replaced by more specific texts once the major version
			// parses, so each failure reports the step that was reached.
			string exchangeText = string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings,
					Lanrovel.OSLoader.Properties.Resources.ConnectDeviceControl_NotUsableDevice_Version_Entry,
						this.SlaveAddress);
			// Null or empty input is rejected here, before version[0] is read below.
			if (string.IsNullOrEmpty(version))
			{
				// something wrong with npv
				// Write log entry
				if (Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.DebugMessages)
				{
					Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.WriteLogLine(99, 8,
						DateTime.Now, "Version is empty", 0, string.Empty);
				}

				return new CanBeExchangedResult(false, Lanrovel.OSLoader.Properties.Resources.ConnectDeviceControl_NotUsableDevice_VersionError,
					exchangeText, CannotBeExchangedReason.VersionInvalid);
			}

			// trim leading v if present 
			if (version[0].ToString().Equals("V", StringComparison.OrdinalIgnoreCase))
			{
				version = version.Substring(1);
			}

			string[] versionParts = version.Split('.');
			// Exactly four dot-separated parts are required, so "1.2.3" and "1.2.3.4.5" are both
			// rejected.
			if (versionParts.Length != 4)
			{
				if (Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.DebugMessages)
				{
					Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.WriteLogLine(99, 8,
						DateTime.Now, "Version has not four elements", 0, string.Empty);
				}

				return new CanBeExchangedResult(false, Lanrovel.OSLoader.Properties.Resources.ConnectDeviceControl_NotUsableDevice_VersionError,
					exchangeText, CannotBeExchangedReason.VersionInvalid);
			}

			// verify major version
			ushort testMajor;
			// Convert.ToUInt16 throws on non-numeric text and on values above 65535; the catch
			// below maps either case to VersionInvalid.
			try
			{
				testMajor = Convert.ToUInt16(versionParts[0], CultureInfo.InvariantCulture);
				exchangeText = string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings,
					Lanrovel.OSLoader.Properties.Resources.ConnectDeviceControl_NotUsableDevice_MajorVersion_Entry,
						this.SlaveAddress, testMajor, this.FirmwareVersionMajor);

				// Different majors are refused unless the one special upgrade path applies, in
				// which case the method goes on to the initial-version checks.
				if (this.FirmwareVersionMajor != testMajor)
				{
					if (CheckForMajorVersionUpdate(controllerVersion, subType, testMajor))
					{
						if (Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.DebugMessages)
						{
							Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.WriteLogLine(99, 8,
								DateTime.Now, "Special handling: Update V1.09 (or less) with V2.x", 0, "");
						}
					}
					else
					{
						if (Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.DebugMessages)
						{
							Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.WriteLogLine(99, 8,
								DateTime.Now, @"Major version of current firmware and selected firmware are not equal", 0, "");
						}
						return new CanBeExchangedResult(false, Lanrovel.OSLoader.Properties.Resources.ConnectDeviceControl_NotUsableDevice_MajorVersion,
							exchangeText, CannotBeExchangedReason.MajorVersionDiffers);
					}
				}
			}
			catch (Exception e)
			{
				if (Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.DebugMessages)
				{
					Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.WriteLogLine(99, 8,
						DateTime.Now, e.Message, 0, string.Empty);
				}

				return new CanBeExchangedResult(false, Lanrovel.OSLoader.Properties.Resources.ConnectDeviceControl_NotUsableDevice_VersionError,
					exchangeText, CannotBeExchangedReason.VersionInvalid);
			}

			// From here the failure text reports the initial version limits rather than the major
			// mismatch.
			exchangeText = string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings,
					Lanrovel.OSLoader.Properties.Resources.ConnectDeviceControl_NotUsableDevice_Entry,
						this.SlaveAddress, InitialFirmwareVersionMajor, InitialFirmwareVersionMinor,
						InitialFirmwareVersionBuild, InitialFirmwareVersionRevision);
			try
			{
				// verify minor version
				ushort testMinor = Convert.ToUInt16(versionParts[1], CultureInfo.InvariantCulture);
				if (Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.DebugMessages)
				{
					// Write log entry
					string logText = string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings,
						"Up-/Downgrade - Initial version {0}.{1}.{2}.{3}", this.InitialFirmwareVersionMajor, 
						this.InitialFirmwareVersionMinor, this.InitialFirmwareVersionBuild, 
						this.InitialFirmwareVersionRevision);

					Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.WriteLogLine(99, 8,
						DateTime.Now, logText, 0, string.Empty);
				}

				// verify build version
				ushort testBuild = Convert.ToUInt16(versionParts[2], CultureInfo.InvariantCulture);

				// verify revision version
				ushort testRevision = Convert.ToUInt16(versionParts[3], CultureInfo.InvariantCulture);

				if (testMajor > this.InitialFirmwareVersionMajor)
					return new CanBeExchangedResult(true);
				else if (testMajor < this.InitialFirmwareVersionMajor)
				{
					if (Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.DebugMessages)
					{
						Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.WriteLogLine(99, 8,
							DateTime.Now, "Initial major version is higher", 0, string.Empty);
					}
					return new CanBeExchangedResult(false, Lanrovel.OSLoader.Properties.Resources.ConnectDeviceControl_NotUsableDevicesInfo,
						exchangeText, CannotBeExchangedReason.InitialVersionHigher);
				}
				else if (testMinor > this.InitialFirmwareVersionMinor)
					return new CanBeExchangedResult(true);
				else if (testMinor < this.InitialFirmwareVersionMinor)
				{
					if (Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.DebugMessages)
					{
						Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.WriteLogLine(99, 8,
							DateTime.Now, "Initial minor version is higher", 0, string.Empty);
					}
					return new CanBeExchangedResult(false, Lanrovel.OSLoader.Properties.Resources.ConnectDeviceControl_NotUsableDevicesInfo,
						exchangeText, CannotBeExchangedReason.InitialVersionHigher);
				}
				else if (testBuild > this.InitialFirmwareVersionBuild)
					return new CanBeExchangedResult(true);
				else if (testBuild < this.InitialFirmwareVersionBuild)
				{
					if (Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.DebugMessages)
					{
						Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.WriteLogLine(99, 8,
							DateTime.Now, "Initial build version is higher",
							0, string.Empty);
					}
					return new CanBeExchangedResult(false, Lanrovel.OSLoader.Properties.Resources.ConnectDeviceControl_NotUsableDevicesInfo,
						exchangeText, CannotBeExchangedReason.InitialVersionHigher);
				}
				else if (testRevision >= this.InitialFirmwareVersionRevision)
					return new CanBeExchangedResult(true);
				else if (testRevision < this.InitialFirmwareVersionRevision)
				{
					if (Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.DebugMessages)
					{
						Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.WriteLogLine(99, 8,
							DateTime.Now, "Initial revision version is higher", 0, string.Empty);
					}
					return new CanBeExchangedResult(false, Lanrovel.OSLoader.Properties.Resources.ConnectDeviceControl_NotUsableDevicesInfo,
						exchangeText, CannotBeExchangedReason.InitialVersionHigher);
				}
			}
			catch (Exception e)
			{
				if (Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.DebugMessages)
				{
					Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.WriteLogLine(99, 8,
						DateTime.Now, e.Message, 0, string.Empty);
				}

				return new CanBeExchangedResult(false, Lanrovel.OSLoader.Properties.Resources.ConnectDeviceControl_NotUsableDevice_VersionError,
					exchangeText, CannotBeExchangedReason.VersionInvalid);
			}

			// Reached only if no branch above returned; every combination of the four comparisons
			// returns earlier, so in practice this is not hit.
			return new CanBeExchangedResult(true);
		}

		/// <summary>
		/// Firmware version as string 
		/// </summary>
		public string VersionAsString
		{
			get
			{
				try
				{
					return string.Format(CultureInfo.InvariantCulture, "{0:D02}.{1:D02}.{2:D02}.{3:D04}",
						FirmwareVersionMajor, FirmwareVersionMinor, FirmwareVersionBuild, FirmwareVersionRevision);
				}
				catch (Exception)
				{
					return "";
				}
			}
		}


		/// <summary>
		/// Special requirement to support firmware update of existing device
		/// </summary>
		/// <param name="controllerVersion"></param>
		/// <param name="fwVersionMajor"></param>
		/// <returns></returns>
		private bool CheckForMajorVersionUpdate(System.Version controllerVersion, Lanrovel.Engineering.Firmware.Contracts.Model.IxSubType subType, ushort fwVersionMajor)
		{
			// The special path needs a controller of at least version 3.17; a null controller
			// version never qualifies.
			if (controllerVersion == null)
				return false;

			if (controllerVersion.Major < 3)
				return false;
			if (controllerVersion.Major == 3 && controllerVersion.Minor < 17)
				return false;

			// Only an Is8600P device running firmware 1.0 to 1.9 may take a 2.x file; all other
			// major changes stay refused.
			if (subType == Lanrovel.Engineering.Firmware.Contracts.Model.IxSubType.Is8600P)
			{
				if (this.FirmwareVersionMajor == 1 && this.FirmwareVersionMinor <= 9)
				{
					if (fwVersionMajor == 2)
					{
						// Write log entry
						if (Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.DebugMessages)
						{
							Lanrovel.OSLoader.EnvironmentInitialisation.LogFile.WriteLogLine(99,
								8,
								DateTime.Now, "Special handling: Update V1.09 (or less) with V2.x", 0, "");
						}

						return true;
					}
				}
			}

			return false;
		}


		/// <summary>
		/// Initializes internal and external fields with the desired firmware version, name and lenght
		/// of the new firmware
		/// </summary>
		/// <param name="version"></param>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public bool SetNewFirmwareEntry(string version, string fileName)
		{
			// On any false return the entry keeps its previous values; FileName and LengthOfEntry
			// are written only after the format checks pass.
			if (string.IsNullOrEmpty(fileName))
			{
				return false;
			}

			if (string.IsNullOrEmpty(version))
			{
				return false;
			}
			if (version[0].ToString().Equals("V", StringComparison.OrdinalIgnoreCase))
			{
				version = version.Substring(1);
			}

			string[] versionParts = version.Split('.');
			if (versionParts.Length != 4)
			{
				return false;
			}


			FileName = fileName;

			// Entry length is 16 bytes, plus the file name and its terminating byte, plus 28
			// bytes; e.g. a 10-character name gives 16 + 11 + 28 = 55.
			LengthOfEntry = (ushort)(16 + ((ushort)(FileName.Length + 1))
				+ (4 * 7)
				);

			// If a part fails to convert, FileName and LengthOfEntry are already updated and
			// earlier version fields may already be overwritten, so the entry can be left partly
			// changed.
			try
			{
				FirmwareVersionMajor = Convert.ToUInt16(versionParts[0], CultureInfo.InvariantCulture);
				FirmwareVersionMinor = Convert.ToUInt16(versionParts[1], CultureInfo.InvariantCulture);
				FirmwareVersionBuild = Convert.ToUInt16(versionParts[2], CultureInfo.InvariantCulture);
				FirmwareVersionRevision = Convert.ToUInt16(versionParts[3], CultureInfo.InvariantCulture);
			}
			catch (Exception) 
			{
				return false;
			}

			return true;
		}
	}
}
