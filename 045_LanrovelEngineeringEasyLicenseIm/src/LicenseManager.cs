/*
 * Creates, registers, reads, updates and removes the installed license and the test license
 * through an ILicenseStore. The store defaults to RegistryLicenseStore and can be swapped with
 * RegisterLicenseStore. License numbers go through the same checks as in EasyLicense: the
 * LicenseVerifier block check, format classification, then either the eight-digit arithmetic rule
 * or decoding into LicenseData. Level and type are never written at registration; CreateLicense
 * and ReadLicense derive them from the number on each call. Test license checks compare stored
 * dates with DateTime.Now.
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

	[Component]
	public class LicenseManager : ILicenseManager
	{
		private readonly ITracing tracing;

		/// <summary>
		/// Not readonly so that RegisterLicenseStore can replace it; test license providers are
		/// built from this field on each call, so they follow the replacement.
		/// </summary>
		private ILicenseStore licenseStore;

		private readonly LicenseVerifier licenseVerifier;

		public LicenseManager()
		{
			this.tracing = SystemManager.GetTracing(this);
			this.licenseStore = new RegistryLicenseStore();
			this.licenseVerifier = new LicenseVerifier();
		}

		public ILicense CreateLicense(string licenseNumber, string userName, string companyName)
		{
			this.tracing.EnterService(licenseNumber, userName, companyName);
			var license = new License
			{
				LicenseNumber = licenseNumber,
				UserName = userName,
				CompanyName = companyName,
				LicenseLevel = this.GetLicenseLevel(licenseNumber),
				LicenseType = this.GetLicenseType(licenseNumber)
			};

			this.tracing.LeaveService(license);
			return license;
		}

		/// <summary>
		/// Both dates are set to the current time, and the period is counted in days by
		/// GetExpiringDate. Nothing is stored until RegisterTestLicense is called.
		/// </summary>
		public ITestLicense CreateTestLicense(int testPeriod, string userName, string companyName)
		{
			this.tracing.EnterService(testPeriod);
			var testLicense = new TestLicense(DateTime.Now, testPeriod, DateTime.Now, userName, companyName);

			this.tracing.LeaveService(testLicense);
			return testLicense;
		}

		/// <summary>
		/// A null test license is treated as never expiring. A 30-day period ends exactly 30 days
		/// after the installation date.
		/// </summary>
		public DateTime GetExpiringDate(ITestLicense testLicense)
		{
			if (testLicense is null)
			{
				return DateTime.MaxValue;
			}

			return testLicense.InstallationDate + new TimeSpan(testLicense.TestPeriod, 0, 0, 0);
		}

		public string GetLicenseLevelName(ILicenseBase license)
		{
			this.tracing.EnterService(license);
			if (license is null)
			{
				throw new ArgumentNullException(nameof(license));
			}

			var licenseLevelName = this.GetLicenseLevelName(license.LicenseLevel);
			this.tracing.LeaveService(licenseLevelName);
			return licenseLevelName;
		}

		public string GetLicenseLevelName(LicenseLevel licenseLevel)
		{
			this.tracing.EnterService(licenseLevel);
			// Produces the same "EASY {level}" text as EasyLicense.CurrentLicenseLevel.
			var licenseLevelName = string.Format(CultureInfo.InvariantCulture, "EASY {0}", licenseLevel);
			this.tracing.LeaveService(licenseLevelName);
			return licenseLevelName;
		}

		/// <summary>
		/// Uses the LicenseType already set on the object instead of decoding the number. The
		/// Unknown resource text is returned without formatting arguments.
		/// </summary>
		public string GetLicenseTypeName(ILicenseBase license)
		{
			this.tracing.EnterService(license);
			if (license is null)
			{
				throw new ArgumentNullException(nameof(license));
			}

			string returnValue;

			switch (license.LicenseType)
			{
				case LicenseType.Buyout:
					returnValue = string.Format(CultureInfo.InvariantCulture, "Buyout / {0}", license.CompanyName);
					break;
				case LicenseType.Manufacturer:
					returnValue = "Manufacturer license";
					break;
				case LicenseType.Unknown:
					returnValue = Resources.UnknownLicenseType;
					break;
				case LicenseType.TestLicense:
					returnValue = Resources.TestLicense;
					break;
				default:
					returnValue = license.LicenseType.ToString();
					break;
			}

			this.tracing.LeaveService(returnValue);
			return returnValue;
		}

		/// <summary>
		/// Uses whole days only. With a 30-day period, an installation 10 days and 5 hours ago
		/// gives TimeSpan.Days 10 and so 20 remaining days. An installation 40 days ago gives -10,
		/// which is clamped to 0.
		/// </summary>
		public int GetRemainingTestDays(ITestLicense testLicense)
		{
			this.tracing.EnterService();

			var remainingDays = 0;
			if (testLicense != null)
			{
				if (DateTime.Compare(testLicense.LastStartDate, DateTime.Now) > 0 || DateTime.Compare(testLicense.InstallationDate, DateTime.Now) > 0)
				{
					// if the time was changed, then the last start > now or install > now
					remainingDays = 0;
				}
				else
				{
					var timeSpanSinceInstall = DateTime.Now - testLicense.InstallationDate;
					var days = testLicense.TestPeriod - timeSpanSinceInstall.Days;
					remainingDays = days < 0 ? 0 : days;
				}
			}

			this.tracing.LeaveService(remainingDays);
			return remainingDays;
		}

		/// <summary>
		/// Short-circuits, so the verifier is not consulted for an Invalid format. A new-format
		/// number passes when its decoded data is valid, whatever its level or type byte.
		/// </summary>
		public bool IsLicenseNumberValid(string licenseNumber)
		{
			this.tracing.EnterService(licenseNumber);
			var format = this.GetLicenseNumberFormat(licenseNumber);
			var isValid = format != LicenseNumberFormat.Invalid && this.licenseVerifier.IsLicenseValid(licenseNumber);
			if (isValid)
			{
				if (format == LicenseNumberFormat.Old)
				{
					var dummyLicense = Convert.ToInt64(licenseNumber, CultureInfo.InvariantCulture);
					// The inverse of the rule in GetLicenseLevel: an old number is valid only if
					// it is at least the base and its difference from the base is a multiple of
					// the step.
					if (dummyLicense < 10001234 || (dummyLicense - 10001234) % 8999 != 0)
					{
						isValid = false;
					}
				}
				else
				{
					try
					{
						isValid = this.EncryptLicenseNumber(licenseNumber).IsValid;
					}
					catch (Exception exception)
					{
						this.tracing.Exception(exception);
						isValid = false;
					}
				}
			}

			this.tracing.LeaveService(isValid);
			return isValid;
		}

		public bool IsTestLicenseExpired(ITestLicense testLicense)
		{
			this.tracing.EnterService(testLicense);
			// Zero counts as expired, so a null test license, a clock moved back, or a used-up
			// period all return true.
			var expired = this.GetRemainingTestDays(testLicense) == 0;
			this.tracing.LeaveService(expired);
			return expired;
		}

		/// <summary>
		/// The store's result must be a License for the cast to succeed. Its level and type are
		/// recomputed from the number, overwriting what the store returned.
		/// </summary>
		public ILicense ReadLicense()
		{
			this.tracing.EnterService();
			var license = (License)this.licenseStore.ReadLicense();
			license.LicenseLevel = this.GetLicenseLevel(license.LicenseNumber);
			license.LicenseType = this.GetLicenseType(license.LicenseNumber);
			this.tracing.LeaveService(license);
			return license;
		}

		public ITestLicense ReadTestLicense()
		{
			this.tracing.EnterService();
			// A fresh provider reads the current store on every call, so no test license is cached
			// in this class.
			var provider = new TestLicenseProvider(this.licenseStore);
			provider.ReadTestLicense();
			var license = provider.CurrentTestLicense;
			this.tracing.LeaveService(license);
			return license;
		}

		/// <summary>
		/// Validation runs in a fixed order: null number, user name, company name, then the block
		/// check. Only the verifier check is applied to the number here, not the format or decode
		/// rules.
		/// </summary>
		public void RegisterLicense(string licenseNumber, string userName, string companyName)
		{
			this.tracing.EnterService(licenseNumber, userName, companyName);

			if (licenseNumber == null)
			{
				throw new ArgumentNullException(nameof(licenseNumber));
			}

			if (string.IsNullOrEmpty(userName))
			{
				throw new ArgumentException("User name must not be null or empty.");
			}

			if (string.IsNullOrEmpty(companyName))
			{
				throw new ArgumentException("Company name must not be null or empty.");
			}

			if (!this.licenseVerifier.IsLicenseValid(licenseNumber))
			{
				throw new ArgumentException("License number is member of blocked list.");
			}

			var license = new License
			{
				LicenseNumber = licenseNumber,
				UserName = userName,
				CompanyName = companyName,
				InstallationDate = DateTime.Now
			};

			this.licenseStore.WriteLicense(license);
			this.tracing.LeaveService();
		}

		/// <summary>
		/// Writes only when the store holds no test license yet, so a second registration leaves
		/// the first test license and its dates in place.
		/// </summary>
		public void RegisterTestLicense(ITestLicense testLicense)
		{
			this.tracing.EnterService();

			if (this.ReadTestLicense() != null)
			{
				this.tracing.LeaveService();
				return;
			}

			this.WriteTestLicense(testLicense);
			this.tracing.LeaveService();
		}

		public void RemoveLicense()
		{
			this.tracing.EnterService();
			this.licenseStore.RemoveLicense();
			this.tracing.LeaveService();
		}

		/// <summary>
		/// A null name raises ArgumentNullException, while an empty name raises ArgumentException.
		/// </summary>
		public void UpdateLicense(string userName, string companyName)
		{
			this.tracing.EnterService(userName, companyName);

			if (userName == null)
			{
				throw new ArgumentNullException(nameof(userName));
			}

			if (string.IsNullOrEmpty(userName))
			{
				throw new ArgumentException("Value must not be empty", nameof(userName));
			}

			if (companyName == null)
			{
				throw new ArgumentNullException(nameof(companyName));
			}

			if (string.IsNullOrEmpty(companyName))
			{
				throw new ArgumentException("Value must not be empty", nameof(companyName));
			}

			this.licenseStore.UpdateLicense(userName, companyName);
			this.tracing.LeaveService();
		}

		/// <summary>
		/// These three members pass straight through to LicenseVerifier.
		/// </summary>
		public bool AreLicenseBlockingPackageFilesValid()
		{
			return this.licenseVerifier.AreLicenseFilesValid();
		}

		public bool IsLicenseNumberInWarningList(string licenseNumber)
		{
			return this.licenseVerifier.IsInvalidLicenseTypeWarning(licenseNumber);
		}

		public bool IsLicenseNumberInBlockingList(string licenseNumber)
		{
			return this.licenseVerifier.IsInvalidLicenseTypeBlocking(licenseNumber);
		}

		/// <summary>
		/// Later calls use the new store, including the providers created for test licenses.
		/// </summary>
		internal void RegisterLicenseStore(ILicenseStore store)
		{
			this.tracing.EnterService(store);
			this.licenseStore = store;
			this.tracing.LeaveService();
		}

		/// <summary>
		/// Repeats EasyLicense's decoding: the tool byte goes into the LicenseLevel slot, and
		/// exceptions are left to the caller.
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

		/// <summary>
		/// Runs the format check before the block check, so an Invalid format returns without
		/// consulting the verifier. The remaining rules match EasyLicense.GetLicenseLevel.
		/// </summary>
		private LicenseLevel GetLicenseLevel(string licenseNumber)
		{
			this.tracing.EnterMethod(licenseNumber);

			var format = this.GetLicenseNumberFormat(licenseNumber);
			if (format == LicenseNumberFormat.Invalid || !this.licenseVerifier.IsLicenseValid(licenseNumber))
			{
				this.tracing.LeaveMethod(LicenseLevel.Invalid);
				return LicenseLevel.Invalid;
			}

			var licenseLevel = LicenseLevel.Invalid;
			if (format == LicenseNumberFormat.Old)
			{
				var dummyLicense = Convert.ToInt64(licenseNumber, CultureInfo.InvariantCulture);
				if (dummyLicense >= 10001234 && (dummyLicense - 10001234) % 8999 == 0)
				{
					licenseLevel = LicenseLevel.Professional;
				}
				else
				{
					licenseLevel = LicenseLevel.Invalid;
				}
			}
			else
			{
				try
				{
					var licenseData = this.EncryptLicenseNumber(licenseNumber);
					if (licenseData.IsValid)
					{
						if (Enum.IsDefined(typeof(LicenseLevel), Convert.ToInt32(licenseData.LicenseLevel)))
						{
							licenseLevel = (LicenseLevel)licenseData.LicenseLevel;
						}
						else
						{
							licenseLevel = LicenseLevel.Professional;
						}
					}
				}
				catch (Exception exception)
				{
					this.tracing.Exception(exception);
					licenseLevel = LicenseLevel.Invalid;
				}
			}

			this.tracing.LeaveMethod(licenseLevel);
			return licenseLevel;
		}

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
				if (licenseNumber.Length == 8 && oldLicenseRegexFormat.IsMatch(licenseNumber))
				{
					licenseNumberFormat = LicenseNumberFormat.Old;
				}
				else
				{
					// E.g. license number was a new license number entered in old format by mistake
					licenseNumber = licenseNumber.Replace("-", string.Empty);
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
		/// Rejected numbers return Unknown rather than Invalid. Old-format numbers also return
		/// Unknown, because only decoded new-format data carries a type byte.
		/// </summary>
		private LicenseType GetLicenseType(string licenseNumber)
		{
			this.tracing.EnterMethod(licenseNumber);

			var format = this.GetLicenseNumberFormat(licenseNumber);
			if (format == LicenseNumberFormat.Invalid || !this.licenseVerifier.IsLicenseValid(licenseNumber))
			{
				this.tracing.LeaveMethod(LicenseLevel.Invalid);
				return LicenseType.Unknown;
			}

			var licenseType = LicenseType.Unknown;
			if (format == LicenseNumberFormat.New)
			{
				try
				{
					var licenseData = this.EncryptLicenseNumber(licenseNumber);
					if (licenseData.IsValid)
					{
						if (Enum.IsDefined(typeof(LicenseType), Convert.ToInt32(licenseData.LicenseType)))
						{
							licenseType = (LicenseType)licenseData.LicenseType;
						}
						else
						{
							licenseType = LicenseType.Unknown;
						}
					}
				}
				catch
				{
					licenseType = LicenseType.Unknown;
				}
			}

			this.tracing.LeaveService(licenseType);
			return licenseType;
		}

		private void WriteTestLicense(ITestLicense testLicense)
		{
			this.tracing.EnterMethod(testLicense);
			var provider = new TestLicenseProvider(this.licenseStore);
			// The as cast passes null to SetTestLicense for any ITestLicense that is not a
			// TestLicense.
			provider.SetTestLicense(testLicense as TestLicense);
			provider.Store();
			this.tracing.LeaveMethod();
		}
	}
}
