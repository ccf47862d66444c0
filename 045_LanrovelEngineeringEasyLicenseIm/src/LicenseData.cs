/*
 * Holds four bytes decoded from a new-format license number, and counts them as usable only when
 * the control byte and the version byte both equal fixed constants. Callers check IsValid before
 * reading the level or type.
 */
namespace Lanrovel.Engineering.EasyLicense.Implementations
{
	public class LicenseData
	{
		private const byte BlowFishControlValue = 90;
		private const byte LicenseVersionPcTools = 2;

		public LicenseData(byte licenseLevel, byte licenseType, byte licenseVersion, byte controlValue)
		{
			this.LicenseLevel = licenseLevel;
			this.LicenseType = licenseType;
			this.LicenseVersion = licenseVersion;
			this.ControlValue = controlValue;
		}

		public byte LicenseLevel { get; }

		public byte LicenseType { get; }

		public byte LicenseVersion { get; }

		public byte ControlValue { get; }

		public bool IsValid
		{
			get
			{
				return this.ControlValue == BlowFishControlValue && this.LicenseVersion == LicenseVersionPcTools;
			}
		}
	}
}
