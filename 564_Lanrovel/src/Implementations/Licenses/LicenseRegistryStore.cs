/*
 * Keeps the current license as string values under the local-machine key
 * Software\{CompanyNameKey}\Licenses, and reads legacy licenses from older product keys.
 * ReadLicense builds a LicenseRecord from the number, user, company, install date and creator
 * values. The write methods skip empty fields, so values already stored stay in place. Legacy
 * reading scans the subkeys of fixed paths and accepts an instance only when its PID fits an
 * offset-and-interval rule. Every registry access goes through the virtual GetRegistryValue and
 * SetRegistryValue, which subclasses can override to redirect storage.
 */
namespace Lanrovel.Implementations.Licenses
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.OEMManagement;
    using Lanrovel.Implementations.Licenses.Model;
    using Lanrovel.Model.Licenses;
    using Lanrovel.Services.Licenses;

    /// <summary>
    /// Only the tracing source is held as state, together with a lazily built key path, so any
    /// number of instances read and write the same registry values.
    /// </summary>
    internal class LicenseRegistryStore : ILicenseStore
    {
        #region Registry Entries
        private const string TestLicenseValueName = "TestLicense";
        private const string LicenseNumberValueName = "LicenseNumber";
        private const string LicenseUserNameValueName = "UserName";
        private const string LicenseCompanyNameValueName = "CompanyName";
        private const string LicenseInstallDateValueName = "InstallDate";
        private const string LicenseCreatedValueName = "Created";
        /// <summary>
        /// The Created value is compared with this text ignoring case. A match marks the license as
        /// installed by the administration tool.
        /// </summary>
        private const string LicenseCreatorAdmin = "Lanrovel Admin";
        /// <summary>
        /// This value holds "1" or "0" as written by SetConversionTag.
        /// </summary>
        private const string LicenseConverted = "Converted";
        #endregion

        private readonly ITracing tracing;

        /// <summary>
        /// The path is built on first use of LicenseKeyPath and then reused.
        /// </summary>
        private string licenseKeyPath;

        #region c´tor

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseRegistryStore"/> class.
        /// </summary>
        public LicenseRegistryStore()
        {
            this.tracing = SystemManager.GetTracing(this);
        }
        #endregion

        #region ILicenseStore Members

        /// <summary>
        /// Reads the license.
        /// </summary>
        /// <returns>The license.</returns>
        public ILicense ReadLicense()
        {
            // A missing value comes back as null through GetRegistryValue, so those fields stay
            // null. If the install date is absent or does not parse, it keeps the
            // DateTime.MinValue default.
            this.tracing.EnterMethod();
            var license = new LicenseRecord
            {
                LicenseNumber = this.GetRegistryValue(this.LicenseKeyPath, LicenseNumberValueName),
                UserName = this.GetRegistryValue(this.LicenseKeyPath, LicenseUserNameValueName),
                CompanyName = this.GetRegistryValue(this.LicenseKeyPath, LicenseCompanyNameValueName),
            };

            string installationDateString = this.GetRegistryValue(this.LicenseKeyPath, LicenseInstallDateValueName);
            if (!string.IsNullOrEmpty(installationDateString))
            {
                DateTime installationDate;
                // Parsing with the invariant culture matches the invariant format that
                // WriteLicense uses to store the date.
                if(DateTime.TryParse(installationDateString, CultureInfo.InvariantCulture, DateTimeStyles.None, out installationDate))
                {
                    license.InstallationDate = installationDate;
                }
            }

            string creaetd = this.GetRegistryValue(this.LicenseKeyPath, LicenseCreatedValueName);
            // The comparison ignores case, so "lanrovel admin" also sets the flag. Any other
            // value, including none, leaves it false.
            if (!string.IsNullOrEmpty(creaetd) && creaetd.Equals(LicenseCreatorAdmin, StringComparison.OrdinalIgnoreCase))
            {
                license.IsInstalledByLanrovelAdministration = true;
            }

            this.tracing.LeaveMethod(license);
            return license;
        }

        /// <summary>
        /// Reads the 'old' license and merges it..
        /// </summary>
        /// <returns>The license.</returns>
        public virtual ILicense ReadLegacyLicense()
        {
            this.tracing.EnterMethod();

            // The four locations are tried in a fixed order, and the search stops at the first one
            // that yields any license. The first path is searched twice, once with each offset.
            var lowLevel = this.ReadLicenses(@"Software\Lanrovel\Engineer\HighLevel", 10001234, 8999);
            if (lowLevel.Count == 0)
            {
                lowLevel = this.ReadLicenses(@"Software\Lanrovel\Engineer\HighLevel", 10004321, 8999);
            }

            if (lowLevel.Count == 0)
            {
                lowLevel = this.ReadLicenses(@"Software\Lanrovel\PlcDesigner3.x", 10001234, 8999);
            }

            if (lowLevel.Count == 0)
            {
                lowLevel = this.ReadLicenses(@"Software\Lanrovel\EASYStarter", 10001234, 8999);
            }

            // If no location yields a license, an empty LicenseRecord is returned instead of null.
            ILicense license = lowLevel.Count > 0 ? lowLevel[0] : new LicenseRecord();
            this.tracing.LeaveMethod(license);
            return license;
        }

        /// <summary>
        /// Reads the 'old' licenses and merges it..
        /// </summary>
        /// <returns>The licenses.</returns>
        public virtual IEnumerable<ILicense> ReadLegacyLicenses()
        {
            // Unlike ReadLegacyLicense, this method reads all four locations without stopping. It
            // concatenates their results in the same order.
            this.tracing.EnterMethod();

            List<ILicense> licenses = new List<ILicense>();
            licenses.AddRange(this.ReadLicenses(@"Software\Lanrovel\Engineer\HighLevel", 10001234, 8999));
            licenses.AddRange(this.ReadLicenses(@"Software\Lanrovel\Engineer\HighLevel", 10004321, 8999));
            licenses.AddRange(this.ReadLicenses(@"Software\Lanrovel\PlcDesigner3.x", 10001234, 8999));
            licenses.AddRange(this.ReadLicenses(@"Software\Lanrovel\EASYStarter", 10001234, 8999));

            this.tracing.LeaveMethod(licenses);
            return licenses;
        }

        /// <summary>
        /// Writes the license.
        /// </summary>
        /// <param name="license">The license.</param>
        public void WriteLicense(ILicense license)
        {
            // The license number is written whenever it is non-null, even when empty. User and
            // company are written only when non-empty, so empty values never overwrite stored
            // ones. This method is not traced.
            if (license.LicenseNumber != null)
            {
                this.SetRegistryValue(this.LicenseKeyPath, LicenseNumberValueName, license.LicenseNumber);
            }

            if (!string.IsNullOrEmpty(license.UserName))
            {
                this.SetRegistryValue(this.LicenseKeyPath, LicenseUserNameValueName, license.UserName);
            }

            if (!string.IsNullOrEmpty(license.CompanyName))
            {
                this.SetRegistryValue(this.LicenseKeyPath, LicenseCompanyNameValueName, license.CompanyName);
            }

            // Only a date later than DateTime.MinValue is stored, so a license whose date was
            // never set leaves any existing install date in place.
            if(license.InstallationDate > DateTime.MinValue)
            {
                this.SetRegistryValue(this.LicenseKeyPath, LicenseInstallDateValueName, license.InstallationDate.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Writes the test license.
        /// </summary>
        /// <param name="testLicense">The test license.</param>
        public void WriteTestLicense(ITestLicense testLicense)
        {
            this.tracing.EnterMethod(testLicense);

            // The encrypted value is always written, while user and company follow the same
            // skip-if-empty rule as WriteLicense.
            this.SetRegistryValue(this.LicenseKeyPath, TestLicenseValueName, testLicense.EncryptedValue);

            if (!string.IsNullOrEmpty(testLicense.UserName))
            {
                this.SetRegistryValue(this.LicenseKeyPath, LicenseUserNameValueName, testLicense.UserName);
            }

            if (!string.IsNullOrEmpty(testLicense.CompanyName))
            {
                this.SetRegistryValue(this.LicenseKeyPath, LicenseCompanyNameValueName, testLicense.CompanyName);
            }

            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Removes the license.
        /// </summary>
        public void RemoveLicense()
        {
            // The values are blanked, not deleted. ReadLicense then returns an empty license
            // number and skips the date because of its IsNullOrEmpty check. User, company and test
            // license values are left untouched.
            this.SetRegistryValue(this.LicenseKeyPath, LicenseNumberValueName, string.Empty);
            this.SetRegistryValue(this.LicenseKeyPath, LicenseInstallDateValueName, string.Empty);
        }

        /// <summary>
        /// Reads the test license.
        /// </summary>
        /// <returns>The encrypted test license string.</returns>
        public string ReadTestLicenseValue()
        {
            this.tracing.EnterMethod();
            // Returns null when the TestLicense value is absent.
            string testLicense = this.GetRegistryValue(this.LicenseKeyPath, TestLicenseValueName);
            this.tracing.LeaveMethod(testLicense);
            return testLicense;
        }

        /// <summary>
        /// Writes the test license.
        /// </summary>
        /// <param name="value">The encrypted test license string.</param>
        public void WriteTestLicenseValue(string value)
        {
            this.tracing.EnterMethod(value);
            this.SetRegistryValue(this.LicenseKeyPath, TestLicenseValueName, value);
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Gets a value indicating whether license is tagged as converted.
        /// </summary>
        /// <value><c>true</c> if [license tagged as converted]; otherwise, <c>false</c>.</value>
        public bool LicenseTaggedAsConverted
        {
            get
            {
                string value = this.GetRegistryValue(this.LicenseKeyPath, LicenseConverted);
                // Only the exact string "1" counts as converted. "0", a missing value or any other
                // text gives false.
                return value != null && value == "1";
            }
        }

        /// <summary>
        /// Gets a value indicating whether license has registration in windows registry.
        /// </summary>
        /// <value>
        /// <c>true</c> if license has registration in windows registry; otherwise, <c>false</c>.
        /// </value>
        public bool HasLicenseRegistration
        {
            get
            {
                // True whenever RegistryReader returns a key object for the license path, whether
                // or not any values are stored under it.
                var reg = RegistryReader.GetKeyFromLocalMachine(this.LicenseKeyPath, false, true);
                return reg != null;
            }
        }

        /// <summary>
        /// Tags the license as converted.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetConversionTag(bool value)
        {
            this.SetRegistryValue(this.LicenseKeyPath, LicenseConverted, value ? "1" : "0");
        }
        #endregion

        #region Helper

        /// <summary>
        /// Gets the license key path.
        /// </summary>
        /// <value>The license key path.</value>
        private string LicenseKeyPath
        {
            get
            {
                // The ?? assignment builds the path only once. A later change to
                // BrandConfiguration.CompanyNameKey does not affect an instance that has already
                // used it.
                return this.licenseKeyPath ?? (this.licenseKeyPath = string.Format(CultureInfo.InvariantCulture, "Software\\{0}\\Licenses", BrandConfiguration.CompanyNameKey));
            }
        }

        /// <summary>
        /// Gets the registry value.
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <param name="name">The name.</param>
        /// <returns>The value.</returns>
        protected virtual string GetRegistryValue(string keyPath, string name)
        {
            // The null-conditional turns a missing value into null. Any other stored type is
            // returned through ToString.
            return RegistryReader.GetValueFromLocalMachine(keyPath, name, true)?.ToString();
        }

        /// <summary>
        /// Sets the registry value.
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        protected virtual void SetRegistryValue(string keyPath, string name, string value)
        {
            // The using block disposes the key after the single value is written.
            using (var reg = RegistryReader.GetKeyFromLocalMachine(keyPath, true, false))
            {
                reg.SetValue(name, value);
                reg.Close();
            }
        }

        /// <summary>
        /// Reads the legacy licenses.
        /// </summary>
        /// <param name="regPath">The reg path.</param>
        /// <param name="regNumOffset">The reg num offset.</param>
        /// <param name="regNumIntervall">The reg num intervall.</param>
        /// <returns>List of legacy licenses.</returns>
        private IList<ILicense> ReadLicenses(string regPath, int regNumOffset, int regNumIntervall)
        {
            // Opens regPath and checks every subkey. A failure on one subkey is traced and only
            // that subkey is skipped. A failure while opening or enumerating the root is traced,
            // and whatever has been collected so far is returned.
            this.tracing.EnterMethod(regPath, regNumOffset, regNumIntervall);
            var licenses = new List<ILicense>();
            try
            {
                var licenseInstancesKey = RegistryReader.GetKeyFromLocalMachine(regPath, false, false);

                // scann licenses
                var instanceNames = licenseInstancesKey.GetSubKeyNames();
                foreach (var instanceName in instanceNames)
                {
                    try
                    {
                        var productInstanceRegPath = regPath + "\\" + instanceName;

                        // check license number
                        var pid = this.GetRegistryValue(productInstanceRegPath, "PID");
                        if (string.IsNullOrEmpty(pid))
                        {
                            continue;
                        }

                        int pidValue;
                        if (!int.TryParse(pid, NumberStyles.Integer, CultureInfo.InvariantCulture, out pidValue))
                        {
                            continue;
                        }

                        // With offset 10001234 and interval 8999, PID 10010233 gives 8999 % 8999 =
                        // 0 and is accepted, while 10001235 gives 1 % 8999 = 1 and is skipped. The
                        // PID equal to the offset gives 0 and is accepted. Because % keeps the
                        // sign, 9992235 gives -8999 % 8999 = 0 and is also accepted.
                        if (pidValue <= 0 || (pidValue - regNumOffset) % regNumIntervall != 0)
                        {
                            continue;
                        }

                        // Legacy instances store the user and company under "Name" and "Company",
                        // not under the value names of the current store. The license number keeps
                        // the raw PID text.
                        var license = new LicenseRecord
                        {
                            LicenseNumber = pid,
                            UserName = this.GetRegistryValue(productInstanceRegPath, "Name"),
                            CompanyName = this.GetRegistryValue(productInstanceRegPath, "Company")
                        };

                        // The install date uses the same value name and the same invariant parsing
                        // as ReadLicense.
                        string installationDateString = this.GetRegistryValue(productInstanceRegPath, LicenseInstallDateValueName);
                        if (!string.IsNullOrEmpty(installationDateString))
                        {
                            DateTime installationDate;
                            if (DateTime.TryParse(installationDateString, CultureInfo.InvariantCulture, DateTimeStyles.None, out installationDate))
                            {
                                license.InstallationDate = installationDate;
                            }
                        }

                        licenses.Add(license);
                    }
                    catch (Exception exception)
                    {
                        // Tracing the exception and moving on lets one broken instance key leave
                        // the other instances readable.
                        this.tracing.Exception(exception);
                    }
                }
            }
            catch (Exception exception)
            {
                this.tracing.Exception(exception);
            }

            this.tracing.LeaveMethod(licenses);
            return licenses;
        }
        #endregion
    }
}
