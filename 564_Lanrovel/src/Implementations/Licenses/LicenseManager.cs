/*
 * Decides what the stored license allows and builds the product title and license text shown to
 * the user. License numbers are sorted into a format by pattern. Eight-digit numbers are checked
 * arithmetically, and sixteen-character numbers are decoded through BlowFishNative into level and
 * type bytes. License records and the encrypted test license go through a replaceable
 * ILicenseStore. A test license is decrypted with the user and company names held in the stored
 * license record, so WriteTestLicense writes those names alongside it. The remaining-days and
 * registered checks used across the class each re-read and decrypt the test license from the store
 * on every access.
 */
namespace Lanrovel.Implementations.Licenses {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.OEMManagement;
    using Lanrovel.Implementations.Licenses.Model;
    using Lanrovel.Implementations.Licenses.Properties;
    using Lanrovel.Model.Licenses;
    using Lanrovel.Services.Licenses;
    using Lanrovel.SystemManagement.Utilities;

    [Lifetime]
    internal class LicenseManager : ILicenseManager2, IStartable {
        /// <summary>
        /// Expected ControlValue of decoded license data; IsLicenseValid compares against it
        /// together with LicenseVersionPcTools.
        /// </summary>
        private const byte BlowFishControlValue = 90;
        private const byte LicenseVersionPcTools = 2;
        private const string UltimateLevelName = "EASY Ultimate";
        private readonly ITracing tracing;
        /// <summary>
        /// Not readonly because RegisterLicenseStore can replace the default registry-backed store
        /// after construction.
        /// </summary>
        private ILicenseStore licenseStore;
        private readonly LicenseBlackList blackList;
        /// <summary>
        /// Maps the UI culture's two-letter language name to the code used in licensing-terms file
        /// names; any other language falls back to "044" in SoftwareLicensingTermsFile.
        /// </summary>
        private readonly Dictionary<string, string> cultureMapping = new Dictionary<string, string> {
            { "de", "049" },
            { "en", "044" },
            { "fr", "033" },
        };

        private const string SuppressVersionInfoFileName = "SuppressVersionInfo";

        public LicenseManager() {
            this.tracing = SystemManager.GetTracing(this);
            this.licenseStore = new LicenseRegistryStore();
            this.blackList = new LicenseBlackList();
        }

        public string GetApplicationTitle(string productTitle, Version productVersion, ProductState productState) {
            this.tracing.EnterService(productTitle, productVersion, productState);
            string title;
            if (this.SuppressVersionInfo) {
                title = productTitle;
            } else {
                var builder = new StringBuilder(this.GetApplicationText(productTitle, productVersion, productState));
                var description = this.GetLicenseDescription(productState);
                if (!string.IsNullOrEmpty(description)) {
                    builder.AppendFormat(CultureInfo.InvariantCulture, " ({0})", description);
                }

                title = builder.ToString();
            }

            this.tracing.LeaveService(title);
            return title;
        }

        public string GetApplicationText(string productTitle, Version productVersion, ProductState productState) {
            this.tracing.EnterService(productTitle, productVersion, productState);
            string text;
            if (this.SuppressVersionInfo) {
                text = productTitle;
            } else {
                var productVersionClone = productVersion;
                try {
                    if (productVersion != null && productState == ProductState.Product) {
                        productVersionClone = new Version(productVersion.Major, productVersion.Minor, productVersion.Build > 0 ? productVersion.Build : 0, 0);
                    }

                    var title = new StringBuilder(productTitle);
                    if (productVersionClone != null) {
                        title.AppendFormat(CultureInfo.InvariantCulture, " V{0}", productVersionClone);
                        if (productVersionClone.Build > 0) {
                            title.AppendFormat(CultureInfo.InvariantCulture, " SP{0}", productVersionClone.Build);
                        }
                    }

                    text = title.ToString();
                } catch {
                    // Any failure while formatting falls back to a placeholder version instead of
                    // propagating.
                    text = string.Format(CultureInfo.InvariantCulture, "{0} V-.-", productTitle);
                }
            }

            this.tracing.LeaveService(text);
            return text;
        }

        /// <summary>
        /// Starts with the product state name unless it is Product, then may append " - " and a
        /// license type name. Single, Company, Multiple and Buyout licenses add nothing. Any
        /// exception yields an empty string.
        /// </summary>
        public string GetLicenseDescription(ProductState productState) {
            this.tracing.EnterService(productState);
            string title;
            try {
                var builder = new StringBuilder();
                if (productState != ProductState.Product) {
                    builder.Append(productState);
                }

                if (this.IsTestLicenseRegistered && this.RemainingTestDays == 0) {
                    // For singlelicenses, do not show "Test License" in any case after test phase
                    title = builder.ToString();
                } else {
                    var license = this.ReadLicense();
                    var licenseType = this.GetLicenseType(license);
                    // Only types outside these four, including None and Other, contribute a name;
                    // GetLicenseTypeName may still return null, in which case nothing is appended.
                    if (licenseType != LicenseType.Single && licenseType != LicenseType.Company && licenseType != LicenseType.Multiple && licenseType != LicenseType.Buyout) {
                        var licenseTypeName = this.GetLicenseTypeName(license);
                        if (!string.IsNullOrEmpty(licenseTypeName)) {
                            if (builder.Length != 0) {
                                builder.Append(" - ");
                            }

                            builder.Append(licenseTypeName);
                        }
                    }

                    title = builder.ToString();
                }
            } catch (Exception titleException) {
                this.tracing.Exception(titleException);
                title = string.Empty;
            }

            this.tracing.LeaveService(title);
            return title;
        }

        public bool HasLicenseRegistration => this.licenseStore.HasLicenseRegistration;

        /// <summary>
        /// Relies on LicenseLevel's numeric ordering: any level at or above the requested one
        /// passes. A test license with days left grants every level, regardless of the permanent
        /// license.
        /// </summary>
        public bool HasLicense(LicenseLevel level) {
            this.tracing.EnterService(level);
            var license = this.ReadLicense();
            var result = false;
            if (this.GetLicenseLevel(license) >= level) {
                result = true;
            } else if (this.IsTestLicenseRegistered && this.RemainingTestDays > 0) {
                result = true;
            }

            this.tracing.LeaveService(result);
            return result;
        }

        public ILicense ReadLicense() {
            this.tracing.EnterService();
            var result = (LicenseRecord)this.licenseStore.ReadLicense();
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Only builds the record; nothing is validated or written to the store.
        /// </summary>
        public ILicense CreateLicense(string licenseNumber, string userName, string companyName) {
            this.tracing.EnterService(licenseNumber, userName, companyName);
            var result = new LicenseRecord {
                LicenseNumber = licenseNumber,
                UserName = userName,
                CompanyName = companyName,
            };

            this.tracing.LeaveService(result);
            return result;
        }

        public void RegisterLicense(string licenseNumber, string userName, string companyName) {
            this.tracing.EnterService(licenseNumber, userName, companyName);
            this.RegisterLicense(licenseNumber, userName, companyName, DateTime.Now);
            this.tracing.LeaveService();
        }

        public void RegisterLicense(string licenseNumber, string userName, string companyName, DateTime installDate) {
            this.tracing.EnterService(licenseNumber, userName, companyName, installDate);
            this.RegisterLicense(licenseNumber, userName, companyName, installDate, false);
            this.tracing.LeaveService();
        }

        /// <summary>
        /// Checks run in order: null number, empty user, empty company, black list; the first
        /// failure throws before anything is written. The conversion tag is only ever set here,
        /// never cleared; ClearConversionTag does that.
        /// </summary>
        public void RegisterLicense(string licenseNumber, string userName, string companyName, DateTime installDate, bool isConverted) {
            this.tracing.EnterService(licenseNumber, userName, companyName, installDate);
            if (licenseNumber == null) {
                throw new ArgumentNullException(nameof(licenseNumber));
            }

            if (string.IsNullOrEmpty(userName)) {
                throw new ArgumentException("User name must not be null or empty.");
            }

            if (string.IsNullOrEmpty(companyName)) {
                throw new ArgumentException("Company name must not be null or empty.");
            }

            if (this.blackList.Contains(licenseNumber)) {
                throw new ArgumentException("License number is member of black list.");
            }

            var license = new LicenseRecord {
                LicenseNumber = licenseNumber,
                UserName = userName,
                CompanyName = companyName,
                InstallationDate = installDate,
            };

            this.licenseStore.WriteLicense(license);

            if (isConverted) {
                this.licenseStore.SetConversionTag(true);
            }

            this.tracing.LeaveService();
        }

        public void RemoveLicense() {
            this.tracing.EnterService();
            this.licenseStore.RemoveLicense();
            this.tracing.LeaveService();
        }

        public LicenseLevel GetLicenseLevel(ILicense license) {
            this.tracing.EnterService(license);
            var level = LicenseLevel.None;
            // Black-listed numbers rank as None before any format checks run.
            if (this.blackList.Contains(license.LicenseNumber)) {
                return level;
            }

            var format = this.GetLicenseNumberFormat(license);
            if (format == LicenseNumberFormat.None) {
                level = LicenseLevel.None;
            } else if (format == LicenseNumberFormat.EngineerFormat) {
                // Eight-digit numbers are not decoded; they count as Ultimate only when they
                // satisfy this fixed arithmetic rule, otherwise None. Convert cannot overflow here
                // because the format check admits only eight digits.
                var number = Convert.ToInt64(license.LicenseNumber, CultureInfo.InvariantCulture);
                if (number >= 10001234 && ((number - 10001234) % 8999) == 0) {
                    level = LicenseLevel.Ultimate;
                } else {
                    level = LicenseLevel.None;
                }
            } else {
                try {
                    // Reached only for EASYFormat. A decoded level byte that is not a defined
                    // LicenseLevel still counts as Ultimate. Invalid data leaves None, and native
                    // or conversion failures are traced and also give None.
                    var licenseData = this.EncryptLicenseNumber(license.LicenseNumber);
                    if (licenseData.IsValid) {
                        if (Enum.IsDefined(typeof(LicenseLevel), Convert.ToInt32(licenseData.LicenseLevel))) {
                            level = (LicenseLevel)licenseData.LicenseLevel;
                        } else {
                            level = LicenseLevel.Ultimate;
                        }
                    }
                } catch (Exception exception) {
                    this.tracing.Exception(exception);
                    level = LicenseLevel.None;
                }
            }

            this.tracing.LeaveService(level);
            return level;
        }

        /// <summary>
        /// Only Device, Buyout and Ultimate have display names, e.g. Device gives "EASY Device";
        /// every other level returns null.
        /// </summary>
        public string GetLicenseLevelName(LicenseLevel level) {
            this.tracing.EnterService(level);
            string name = null;
            switch (level) {
            case LicenseLevel.Device:
            case LicenseLevel.Buyout:
                name = string.Format(CultureInfo.InvariantCulture, "EASY {0}", level);
                break;
            case LicenseLevel.Ultimate:
                name = UltimateLevelName;
                break;
            }

            this.tracing.LeaveService(name);
            return name;
        }

        /// <summary>
        /// Only EASYFormat numbers carry a type. Engineer-format numbers always report None even
        /// when GetLicenseLevel rates them Ultimate. Undefined type bytes map to Other.
        /// </summary>
        public LicenseType GetLicenseType(ILicense license) {
            this.tracing.EnterService(license);
            if (this.blackList.Contains(license.LicenseNumber)) {
                return LicenseType.None;
            }

            var type = LicenseType.None;
            var format = this.GetLicenseNumberFormat(license);
            if (format == LicenseNumberFormat.EASYFormat) {
                try {
                    var licenseData = this.EncryptLicenseNumber(license.LicenseNumber);
                    if (licenseData.IsValid) {
                        if (Enum.IsDefined(typeof(LicenseType), Convert.ToInt32(licenseData.LicenseType))) {
                            type = (LicenseType)licenseData.LicenseType;
                        } else {
                            type = LicenseType.Other;
                        }
                    }
                } catch (Exception exception) {
                    this.tracing.Exception(exception);
                    type = LicenseType.None;
                }
            }

            this.tracing.LeaveService(type);
            return type;
        }

        /// <summary>
        /// A test license is named only when the permanent license has no level. Otherwise the type
        /// is decoded the same way as in GetLicenseType. The raw byte is kept so Other can show it
        /// through the UnknownLicenseType resource format.
        /// </summary>
        public string GetLicenseTypeName(ILicense license) {
            this.tracing.EnterService(license);
            if (this.blackList.Contains(license.LicenseNumber)) {
                return null;
            }

            string name = null;
            if (this.GetLicenseLevel(license) == LicenseLevel.None && this.IsTestLicenseRegistered) {
                name = "Test license";
            } else {
                var format = this.GetLicenseNumberFormat(license);
                if (format == LicenseNumberFormat.EASYFormat) {
                    var type = LicenseType.None;
                    EncryptedLicenseNumber licenseData = null;
                    try {
                        licenseData = this.EncryptLicenseNumber(license.LicenseNumber);
                        if (licenseData.IsValid) {
                            if (Enum.IsDefined(typeof(LicenseType), Convert.ToInt32(licenseData.LicenseType))) {
                                type = (LicenseType)licenseData.LicenseType;
                            } else {
                                type = LicenseType.Other;
                            }
                        }
                    } catch (Exception exception) {
                        this.tracing.Exception(exception);
                        type = LicenseType.None;
                    }

                    switch (type) {
                    case LicenseType.None:
                        break;
                    case LicenseType.Buyout:
                        name = string.Format(CultureInfo.InvariantCulture, "Buyout license / {0}", license.CompanyName);
                        break;
                    case LicenseType.Manufacturer:
                        name = "Manufacturer license";
                        break;
                    case LicenseType.Other:
                        name = string.Format(CultureInfo.InvariantCulture, LicenseResources.UnknownLicenseType, licenseData == null ? 0 : licenseData.LicenseType);
                        break;
                    default:
                        // Remaining defined types use their enum name, e.g. Company gives "Company
                        // license".
                        name = string.Format(CultureInfo.InvariantCulture, "{0} license", type);
                        break;
                    }
                }
            }

            this.tracing.LeaveService(name);
            return name;
        }

        /// <summary>
        /// Checks run in priority order: four dash-separated groups of four alphanumerics, then
        /// exactly eight digits, then any sixteen alphanumerics once dashes are stripped. Null or
        /// empty gives None.
        /// </summary>
        public LicenseNumberFormat GetLicenseNumberFormat(string licenseNumber) {
            this.tracing.EnterService(licenseNumber);
            var format = LicenseNumberFormat.None;
            if (string.IsNullOrEmpty(licenseNumber)) {
                this.tracing.LeaveService(format);
                return format;
            }

            const string hexPattern = @"[0-9A-Za-z]{4}-[0-9A-Za-z]{4}-[0-9A-Za-z]{4}-[0-9A-Za-z]{4}";
            var checkRegex = new Regex(hexPattern);
            if (checkRegex.IsMatch(licenseNumber)) {
                format = LicenseNumberFormat.EASYFormat;
            } else {
                var hexDigitsRegex = new Regex(@"\d{8}");
                if (licenseNumber.Length == 8 && hexDigitsRegex.IsMatch(licenseNumber)) {
                    format = LicenseNumberFormat.EngineerFormat;
                } else {
                    // Reassigning the parameter only affects this check; the caller's string is
                    // unchanged.
                    licenseNumber = licenseNumber.Replace("-", string.Empty);
                    checkRegex = new Regex(@"[0-9A-Za-z]{16}");
                    if (checkRegex.IsMatch(licenseNumber)) {
                        format = LicenseNumberFormat.EASYFormat;
                    }
                }
            }

            this.tracing.LeaveService(format);
            return format;
        }

        public bool IsLicenseNumberValid(string licenseNumber) {
            this.tracing.EnterService(licenseNumber);
            // An empty number is accepted here even though GetLicenseLevel would rank it None.
            if (licenseNumber == string.Empty) {
                return true;
            }

            if (this.blackList.Contains(licenseNumber)) {
                this.tracing.LeaveService(false);
                return false;
            }

            // Validity means the number alone rates above None; user and company names play no
            // part.
            var result = this.GetLicenseLevel(new LicenseRecord { LicenseNumber = licenseNumber }) != LicenseLevel.None;
            this.tracing.LeaveService(result);
            return result;
        }

        public ITestLicense CreateTestLicense(int testPeriod) {
            this.tracing.EnterService(testPeriod);
            // Installation and last-start dates are both set to now, so the test period counts
            // from creation.
            var license = new TestLicense(DateTime.Now, testPeriod, DateTime.Now);
            this.tracing.LeaveService(license);
            return license;
        }

        public ITestLicense CreateTestLicense(int testPeriod, string userName, string companyName) {
            this.tracing.EnterService(testPeriod);
            var license = new TestLicense(DateTime.Now, testPeriod, DateTime.Now, userName, companyName);
            this.tracing.LeaveService(license);
            return license;
        }

        /// <summary>
        /// Does nothing while an earlier test license is still running. Once it has expired, the
        /// new one overwrites it.
        /// </summary>
        public void RegisterTestLicense(ITestLicense testLicense) {
            this.tracing.EnterService();
            if (this.IsTestLicenseRegistered && this.RemainingTestDays > 0) {
                this.tracing.LeaveService();
                return; // Already registered
            }

            this.WriteTestLicense(testLicense);
            this.tracing.LeaveService();
        }

        public string GetTestLicenseKey(ITestLicense testLicense) {
            this.tracing.EnterService(testLicense);
            var encryptedValue = testLicense.EncryptedValue;
            this.tracing.LeaveService(encryptedValue);
            return encryptedValue;
        }

        public bool IsTestLicenseRegistered {
            get {
                this.tracing.EnterService();
                // The getter reads and decrypts the stored test license twice, once for the trace
                // and once for the result.
                this.tracing.LeaveService(this.RegisteredTestLicense != null);
                return this.RegisteredTestLicense != null;
            }
        }

        public ITestLicense RegisteredTestLicense {
            get {
                this.tracing.EnterService();
                var testLicense = this.ReadTestLicense();
                this.tracing.LeaveService(testLicense);
                return testLicense;
            }
        }

        public int RemainingTestDays {
            get {
                this.tracing.EnterService();
                var testLicense = this.ReadTestLicense();
                var remainingDays = this.GetRemainingTestDaysFromLicense(testLicense);
                this.tracing.LeaveService(remainingDays);
                return remainingDays;
            }
        }

        /// <summary>
        /// Returns the test period minus whole elapsed days, clamped at zero. For example, a 30-day
        /// period installed 10.5 days ago gives 30 - 10 = 20, and 40 days ago gives 0. A stored
        /// last-start or install date in the future also gives 0, and so does a null license.
        /// </summary>
        public int GetRemainingTestDaysFromLicense(ITestLicense testLicense) {
            this.tracing.EnterService();
            var days = 0;
            if (testLicense != null) {
                if (DateTime.Compare(testLicense.LastStartDate, DateTime.Now) > 0 || DateTime.Compare(testLicense.InstallationDate, DateTime.Now) > 0) {
                    // Licence was possibly manipulated
                    days = 0;
                } else {
                    var elapsedDays = DateTime.Now - testLicense.InstallationDate;
                    days = testLicense.TestPeriod - elapsedDays.Days;
                    days = days < 0 ? 0 : days;
                }
            }

            this.tracing.LeaveService(days);
            return days;
        }

        public void RegisterLicenseStore(ILicenseStore store) {
            this.tracing.EnterService(store);
            this.licenseStore = store;
            this.tracing.LeaveService();
        }

        /// <summary>
        /// Calls four native readers in sequence on the same string and bundles their results; the
        /// consecutive number and reserved byte are not read. Callers wrap this in try/catch
        /// because a native failure surfaces as an exception.
        /// </summary>
        public EncryptedLicenseNumber EncryptLicenseNumber(string licenseNumber) {
            this.tracing.EnterService();
            var tool = BlowFishNative.GetTool(licenseNumber);
            var type = BlowFishNative.GetLicenseType(licenseNumber);
            var version = BlowFishNative.GetLicenseVersion(licenseNumber);
            var controlByte = BlowFishNative.GetControlByte(licenseNumber);
            var licenseData = new EncryptedLicenseNumber(tool, type, version, controlByte);
            this.tracing.LeaveService(licenseData);
            return licenseData;
        }

        /// <summary>
        /// The data is accepted only when both the control value and the license version equal the
        /// class constants; null is rejected.
        /// </summary>
        public bool IsLicenseValid(EncryptedLicenseNumber licenseData) {
            this.tracing.EnterService(licenseData);
            var result = false;
            if (licenseData != null) {
                result = licenseData.ControlValue == BlowFishControlValue && licenseData.LicenseVersion == LicenseVersionPcTools && licenseData.LicenseLevel >= 0 && licenseData.LicenseType >= 0;
            }

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Looks for "lizenz_&lt;code&gt;_V&lt;n&gt;.rtf" in a SoftwareLicensingTerms folder beside
        /// the common application data folder and keeps the highest n. For example, V3 and V12
        /// yield V12. Names whose third part does not parse, and version 0, are never picked.
        /// Errors are traced and give null.
        /// </summary>
        public FileInfo SoftwareLicensingTermsFile {
            get {
                this.tracing.EnterService();
                FileInfo result = null;
                try {
                    var commonAppDataDirectory = new DirectoryInfo(BrandConfiguration.CommonApplicationDataPath);
                    var licenseConditionsDirectory = commonAppDataDirectory.Parent.Combine("SoftwareLicensingTerms");
                    if (!licenseConditionsDirectory.Exists) {
                        return null;
                    }

                    var thread = Thread.CurrentThread;
                    var currentLanguage = thread.CurrentUICulture;
                    var cultureCode = "044"; //english defaultValue
                    if (this.cultureMapping.ContainsKey(currentLanguage.TwoLetterISOLanguageName)) {
                        cultureCode = this.cultureMapping[currentLanguage.TwoLetterISOLanguageName];
                    }

                    var licenseConditionsIdentifier = string.Format(CultureInfo.InvariantCulture, "lizenz_{0}_V*.rtf", cultureCode);
                    var licenseConditionsLatestVersion = 0;
                    foreach (var licenseConditionFile in licenseConditionsDirectory.GetFiles(licenseConditionsIdentifier)) {
                        var lizenzFileNameSplit = Path.GetFileNameWithoutExtension(licenseConditionFile.Name).Split('_');
                        if (lizenzFileNameSplit.Length < 3 || !lizenzFileNameSplit[2].StartsWith("V", StringComparison.Ordinal)) {
                            continue;
                        }

                        if (int.TryParse(lizenzFileNameSplit[2].Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var licenseFileVersion) && licenseFileVersion > licenseConditionsLatestVersion) {
                            licenseConditionsLatestVersion = licenseFileVersion;
                            result = licenseConditionFile;
                        }
                    }
                } catch (Exception exception) {
                    this.tracing.Exception(exception);
                }

                this.tracing.LeaveService(result);
                return result;
            }
        }

        public bool LicenseTaggedAsConverted {
            get {
                return this.licenseStore.LicenseTaggedAsConverted;
            }

            // The private setter lets ClearConversionTag route through the store like the public
            // getter does.
            private set {
                this.licenseStore.SetConversionTag(value);
            }
        }

        public void ClearConversionTag() {
            this.LicenseTaggedAsConverted = false;
        }

        /// <summary>
        /// Moves the stored last-start date forward to now, but never backward, then writes the
        /// test license back. GetRemainingTestDaysFromLicense uses that date to zero the count when
        /// the clock is later set back. Failures are traced and swallowed so startup continues.
        /// </summary>
        public void StartUp() {
            // LogCode: No end mark needed
            try {
                if (this.IsTestLicenseRegistered) {
                    var license = this.ReadTestLicense();
                    if (license != null && DateTime.Now > license.LastStartDate) {
                        license.LastStartDate = DateTime.Now;
                    }

                    this.WriteTestLicense(license);
                }
            } catch (Exception exception) {
                // should never occur
                this.tracing.Exception("Failed to update test license", exception);
            }
        }

        private LicenseNumberFormat GetLicenseNumberFormat(ILicense license) {
            LicenseNumberFormat format;
            if (license == null || string.IsNullOrEmpty(license.LicenseNumber)) {
                format = LicenseNumberFormat.None;
            } else {
                format = this.GetLicenseNumberFormat(license.LicenseNumber);
            }

            return format;
        }

        /// <summary>
        /// Decryption needs the user and company names from the stored license record. If those
        /// names change or the record is missing, decryption fails, the error is traced, and the
        /// result is null.
        /// </summary>
        private ITestLicense ReadTestLicense() {
            this.tracing.EnterMethod();
            ITestLicense result = null;
            var encryptedLicense = this.licenseStore.ReadTestLicenseValue();
            if (!string.IsNullOrEmpty(encryptedLicense)) {
                try {
                    var registeredLicense = this.licenseStore.ReadLicense();
                    result = TestLicense.Decrypt(encryptedLicense, registeredLicense.UserName, registeredLicense.CompanyName);
                } catch (Exception exception) {
                    this.tracing.Exception(exception);
                }
            }

            this.tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Writes the encrypted key first, then a license record carrying the test license's names
        /// and install date without setting a license number. That record supplies the names
        /// ReadTestLicense needs to decrypt the key later.
        /// </summary>
        private void WriteTestLicense(ITestLicense testLicense) {
            this.tracing.EnterMethod(testLicense);
            var encryptedLicense = this.GetTestLicenseKey(testLicense);
            this.licenseStore.WriteTestLicenseValue(encryptedLicense);

            var licenseInfo = new LicenseRecord {
                UserName = testLicense.UserName,
                CompanyName = testLicense.CompanyName,
                InstallationDate = testLicense.InstallationDate,
            };

            this.licenseStore.WriteLicense(licenseInfo);

            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Re-evaluated on every call by checking whether a file named SuppressVersionInfo sits in
        /// the assembly's folder; any failure counts as false.
        /// </summary>
        private bool SuppressVersionInfo {
            get {
                try {
                    var configurationFileName = typeof(LicenseManager).Assembly.Location;
                    var directoryName = Path.GetDirectoryName(configurationFileName);
                    if (directoryName == null) {
                        return false;
                    }

                    var directory = new DirectoryInfo(directoryName);
                    var file = directory.AddFileName(SuppressVersionInfoFileName);
                    return file.Exists;
                } catch (Exception exception) {
                    this.tracing.Exception(exception);
                    return false;
                }
            }
        }
    }
}
