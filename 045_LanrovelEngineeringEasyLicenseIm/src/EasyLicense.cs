/*
 * Answers license queries for the running application by combining the license held in an
 * ILicenseStore with the test license read through TestLicenseProvider. The installed license is
 * read from the store on first use and then cached in a field. Each query checks the license
 * number with LicenseVerifier and then classifies its format. An eight-digit number is checked
 * with arithmetic, and a new-format number is decoded through BlowFishAccess into LicenseData.
 * When the installed license falls short, an active test license raises the answer. Replacing
 * LicenseStore rebuilds the test license provider from the new store.
 */
namespace Lanrovel.Engineering.EasyLicense.Implementations
{
	using System;
	using System.Globalization;
	using System.Text.RegularExpressions;

	using global::Lanrovel.Engineering.EasyLicense.Contracts.Model;
	using global::Lanrovel.Engineering.EasyLicense.Contracts.Services;
	using global::Lanrovel.Engineering.EasyLicense.Implementations.Model;
	using global::Lanrovel.Engineering.EasyLicense.Implementations.Properties;

	/// <summary>
	/// Every public query reads InstalledLicense, so the first query of any kind triggers the store
	/// read.
	/// </summary>
	[Component]
	public class EasyLicense : ILicenseSupplier, IComponent
	{
		private readonly ITracing tracing;

		private TestLicenseProvider testLicenseProvider;

		/// <summary>
		/// Stays null until InstalledLicense is first read; if the store returns null it stays null
		/// and is read again on the next access.
		/// </summary>
		private License installedLicense;

		private ILicenseStore licenseStore;

		private LicenseVerifier licenseVerifier;

		public EasyLicense()
		{
			this.tracing = SystemManager.GetTracing(this);
			// Assigns through the property, not the field, so the TestLicenseProvider is created
			// and its test license is read in the same step.
			this.LicenseStore = new RegistryLicenseStore();
			this.licenseVerifier = new LicenseVerifier();
		}

		internal ILicenseStore LicenseStore
		{
			get
			{
				return this.licenseStore;
			}

			// Each new store gets a fresh TestLicenseProvider that has already read its test
			// license; installedLicense is left as it is.
			set
			{
				this.licenseStore = value;
				this.testLicenseProvider = new TestLicenseProvider(this.licenseStore);
				this.testLicenseProvider.ReadTestLicense();
			}
		}

		/// <summary>
		/// Records the current start in the test license data; the provider exists because the
		/// constructor sets LicenseStore.
		/// </summary>
		public void StartUp()
		{
			this.testLicenseProvider.UpdateLastStartDate();
		}

		/// <summary>
		/// An active test license grants any requested level; for example, a request for
		/// Professional with only a Standard installed license still returns true while the test
		/// license is active.
		/// </summary>
		public bool HasLicense(LicenseLevel level)
		{
			this.tracing.EnterService(level);
			var hasLicense = false;
			if (this.GetLicenseLevel(this.InstalledLicense) >= level)
			{
				hasLicense = true;
			}
			else if (this.testLicenseProvider.IsTestLicenseActive)
			{
				hasLicense = true;
			}
			
			this.tracing.LeaveService(hasLicense);
			return hasLicense;
		}

		public string CurrentLicenseLevel
		{
			get
			{
				var level = this.GetLicenseLevel(this.InstalledLicense);
				// The test license lifts the reported level to Standard only when the installed
				// level is below Professional; an installed Invalid license with an active test
				// license reports "EASY Standard".
				if (level < LicenseLevel.Professional && this.testLicenseProvider.IsTestLicenseActive)
				{
					level = LicenseLevel.Standard;
				}

				return string.Format(CultureInfo.InvariantCulture, "EASY {0}", level);
			}
		}

		public string CurrentLicenseType
		{
			get
			{
				var licenseType = string.Empty;
				// Returns an empty string for a number rejected by LicenseVerifier, even when a
				// test license is active.
				if (!this.licenseVerifier.IsLicenseValid(this.InstalledLicense.LicenseNumber))
				{
					return string.Empty;
				}
				
				// Here the threshold is Standard, unlike Professional in CurrentLicenseLevel; an
				// old-format number at Professional falls through both branches and yields an
				// empty string.
				if (this.GetLicenseLevel(this.InstalledLicense) < LicenseLevel.Standard && this.testLicenseProvider.IsTestLicenseActive)
				{
					licenseType = Resources.TestLicense;
				}
				else if (this.GetLicenseNumberFormat(this.InstalledLicense) == LicenseNumberFormat.New)
				{
					licenseType = this.GetLicenseTypeFromLicenseNumber();
				}

				return licenseType;
			}
		}

		/// <summary>
		/// Decodes the installed number. A defined type byte maps to its LicenseType and an
		/// undefined one maps to Unknown. A decode exception, or data that fails IsValid, leaves
		/// Invalid, which produces an empty string.
		/// </summary>
		private string GetLicenseTypeFromLicenseNumber()
		{
			var licType = LicenseType.Invalid;
			LicenseData licData = null;
			var licTypeString = string.Empty;

			try
			{
				licData = this.EncryptLicenseNumber(this.InstalledLicense.LicenseNumber);
				if (licData.IsValid)
				{
					if (Enum.IsDefined(typeof(LicenseType), Convert.ToInt32(licData.LicenseType)))
					{
						licType = (LicenseType)licData.LicenseType;
					}
					else
					{
						licType = LicenseType.Unknown;
					}
				}
			}
			catch (Exception exception)
			{
				this.tracing.Exception(exception);
				licType = LicenseType.Invalid;
			}

			switch(licType)
			{
				case LicenseType.Buyout:
					licTypeString = $"Buyout / {this.InstalledLicense.CompanyName}";
					break;
				case LicenseType.Manufacturer:
					licTypeString = "Manufacturer license";
					break;
				case LicenseType.Unknown:
					// The resource is a format string filled with the raw type byte; licData is
					// never null on this path because Unknown is only set after decoding.
					licTypeString = string.Format(CultureInfo.InvariantCulture, Resources.UnknownLicenseType, licData?.LicenseType ?? 0);
					break;
				case LicenseType.Invalid:
					break;
				default:
					licTypeString= licType.ToString();
					break;
			}
			
			return licTypeString;
		}

		/// <summary>
		/// Loads the license on first access and returns the cached object afterwards.
		/// </summary>
		private License InstalledLicense
		{
			get
			{
				if (this.installedLicense == null)
				{
					this.installedLicense = this.ReadLicense();
				}

				return this.installedLicense;
			}
		}

		/// <summary>
		/// Gets a level in three stages: the verifier check, then format classification, then the
		/// arithmetic or decoding rule for that format. Any failure yields LicenseLevel.Invalid.
		/// </summary>
		private LicenseLevel GetLicenseLevel(ILicense license)
		{
			this.tracing.EnterService(license);
			var level = LicenseLevel.Invalid;
			if (!this.licenseVerifier.IsLicenseValid(license.LicenseNumber))
			{
				return level;
			}

			var format = this.GetLicenseNumberFormat(license);
			if (format == LicenseNumberFormat.Invalid)
			{
				level = LicenseLevel.Invalid;
			}
			else if (format == LicenseNumberFormat.Old)
			{
				// The Old format guarantees exactly eight digits, so this conversion fits in a
				// long. For example, 10001235 gives a difference of 1, which is not a multiple of
				// 8999, so the level is Invalid.
				var dummyLicense = Convert.ToInt64(license.LicenseNumber, CultureInfo.InvariantCulture);
				if (dummyLicense >= 10001234 && (dummyLicense - 10001234) % 8999 == 0)
				{
					level = LicenseLevel.Professional;
				}
				else
				{
					level = LicenseLevel.Invalid;
				}
			}
			else
			{
				try
				{
					var licenseData = this.EncryptLicenseNumber(license.LicenseNumber);
					if (licenseData.IsValid)
					{
						// A level byte outside the enum still counts as Professional, while data
						// failing IsValid leaves the level Invalid.
						if (Enum.IsDefined(typeof(LicenseLevel), Convert.ToInt32(licenseData.LicenseLevel)))
						{
							level = (LicenseLevel)licenseData.LicenseLevel;
						}
						else
						{
							level = LicenseLevel.Professional;
						}
					}
				}
				catch (Exception exception)
				{
					this.tracing.Exception(exception);
					level = LicenseLevel.Invalid;
				}
			}

			this.tracing.LeaveService(level);
			return level;
		}

		private License ReadLicense()
		{
			this.tracing.EnterService();
			var license = (License)this.LicenseStore.ReadLicense();
			this.tracing.LeaveService(license);
			return license;
		}

		/// <summary>
		/// None of the patterns are anchored, so IsMatch accepts them anywhere in the string.
		/// "ABCD-1234-EF56-7890" is New, "12345678" is Old, and "ABCD1234EF567890" is New.
		/// "1234-5678" is Invalid because removing its dash leaves only eight characters.
		/// </summary>
		private LicenseNumberFormat GetLicenseNumberFormat(string licenseNumber)
		{
			this.tracing.EnterService(licenseNumber);
			var licenseNumberFormat = LicenseNumberFormat.Invalid;
			if (string.IsNullOrEmpty(licenseNumber))
			{
				this.tracing.LeaveService(licenseNumberFormat);
				return licenseNumberFormat;
			}

			var newLicenseRegexFormat = new Regex("[0-9A-Za-z]{4}-[0-9A-Za-z]{4}-[0-9A-Za-z]{4}-[0-9A-Za-z]{4}");
			if (newLicenseRegexFormat.IsMatch(licenseNumber))
			{
				licenseNumberFormat = LicenseNumberFormat.New;
			}
			else
			{
				var oldLicenseRegexFormat = new Regex(@"\d{8}");
				// The length test is required because \d{8} alone would match eight digits inside
				// a longer string.
				if (licenseNumber.Length == 8 && oldLicenseRegexFormat.IsMatch(licenseNumber))
				{
					licenseNumberFormat = LicenseNumberFormat.Old;
				}
				else
				{
					// E.g. license number was a new license number entered in old format by mistake
					licenseNumber = licenseNumber.Replace("-", string.Empty);
					// After the dashes are removed, any run of 16 letters or digits makes the
					// number New.
					var alphaNumericRegexFormat = new Regex(@"[0-9A-Za-z]{16}");
					if (alphaNumericRegexFormat.IsMatch(licenseNumber))
					{
						licenseNumberFormat = LicenseNumberFormat.New;
					}
				}
			}

			this.tracing.LeaveService(licenseNumberFormat);
			return licenseNumberFormat;
		}

		/// <summary>
		/// Guards against a null license or an empty number before the string overload runs.
		/// </summary>
		private LicenseNumberFormat GetLicenseNumberFormat(ILicense license)
		{
			if (license is null || string.IsNullOrEmpty(license.LicenseNumber))
			{
				return LicenseNumberFormat.Invalid;
			}
			else
			{
				return this.GetLicenseNumberFormat(license.LicenseNumber);
			}
		}

		/// <summary>
		/// Builds LicenseData from four separate BlowFishAccess lookups on the same number, with
		/// the tool byte placed in the LicenseLevel slot. Exceptions propagate, and every caller
		/// catches them.
		/// </summary>
		private LicenseData EncryptLicenseNumber(string licenseNumber)
		{
			this.tracing.EnterService();

			var blowFishAccess = new BlowFish.BlowFishAccess();
			byte source = blowFishAccess.GetTool(licenseNumber);
			byte licType = blowFishAccess.GetLicenseType(licenseNumber);
			byte licVersion = blowFishAccess.GetLicenseVersion(licenseNumber);
			byte controlByte = blowFishAccess.GetControlByte(licenseNumber);

			var licenseData = new LicenseData(source, licType, licVersion, controlByte);

			this.tracing.LeaveService(licenseData);
			return licenseData;
		}
	}
}
