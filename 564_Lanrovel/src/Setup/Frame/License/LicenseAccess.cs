/*
 * Maps the setup frame's license contract onto a license manager. Read merges the stored test
 * license and normal license into one LicenseInfo whose State flags summarize both. CreateLicense
 * and GetLicenseDescription turn user input into infos and display text. Register writes only when
 * the requested info differs from what Read returns, then reads again. The manager created in the
 * constructor gets StartUp there, before any member uses it; the second manager is used only by
 * ValidateLicenseNumber.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.EasyLicense.Contracts.Services;
using Lanrovel.Implementations.Licenses;
using Lanrovel.Model.Licenses;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.Exceptions;
using Lanrovel.Setup.Frame.Contracts.License;

namespace Lanrovel.Setup.Frame.License
{
    public class LicenseAccess : ILicenseAccess
    {
        #region Constants

        /// <summary>
        /// Length of a test period in days. It is also reported as the remaining days while no test
        /// license is registered.
        /// </summary>
        private const int TestDays = 30;

        #endregion

        #region Fields
        private readonly LicenseManager manager;
        private ILicenseManager licenseManager;
        #endregion

        #region Constructors

        public LicenseAccess()
        {
            this.manager = new LicenseManager();
            this.licenseManager = new Lanrovel.Engineering.EasyLicense.Implementations.LicenseManager();
            this.manager.StartUp();
        }

        #endregion

        #region Interface Implementations

        public bool IsReadOnly => false;

        public bool IsTestLicenseRegistered => this.manager.IsTestLicenseRegistered;

        /// <summary>
        /// Without a registered test license this reports the full 30 days rather than asking the
        /// manager.
        /// </summary>
        public int RemainingTestDays => (this.manager?.IsTestLicenseRegistered ?? false) ? this.manager.RemainingTestDays : TestDays;

        public ILicenseInfo CreateLicense(string userName, string companyName, string licenseNumber, bool isTest)
        {
            // Exists needs both names to be non-blank; a blank company name, for example, gives
            // NoLicense.
            var licenseState = string.IsNullOrWhiteSpace(companyName) || string.IsNullOrWhiteSpace(userName)
                                   ? LicenseState.NoLicense
                                   : LicenseState.Exists;

            // Test infos carry no license number and skip validation; TestLicense is OR'd onto the
            // state derived from the names.
            if (isTest)
            {
                return new LicenseInfo
                {
                    CompanyName = companyName,
                    UserName = userName,
                    TestPeriod = TestDays,
                    State = licenseState | LicenseState.TestLicense,
                };
            }

            // Registered is added only for a non-blank number that the manager accepts.
            if (!string.IsNullOrWhiteSpace(licenseNumber) && this.manager.IsLicenseNumberValid(licenseNumber))
            {
                licenseState |= LicenseState.Registered;
            }

            return new LicenseInfo
            {
                CompanyName = companyName,
                LicenseNumber = licenseNumber,
                UserName = userName,
                State = licenseState,
                TestPeriod = TestDays,
            };
        }

        public LicenseDescription GetLicenseDescription(ILicenseInfo info)
        {
            // A null info, or one without the Exists flag, is described only as an invalid license
            // type.
            if (!(info?.State.HasFlag(LicenseState.Exists) ?? false))
            {
                return new LicenseDescription { Type = TextData.InvalidLicenseType, };
            }

            if (!info.State.HasFlag(LicenseState.Registered))
            {
                // For an unregistered info, a test license shows its remaining days through the
                // format mask; otherwise the type is the empty-license text.
                var type = info.State.HasFlag(LicenseState.TestLicense)
                               ? string.Format(TextData.TestLicenceMask, this.RemainingTestDays)
                               : TextData.EmptyLicenseType;

                return new LicenseDescription
                       {
                           Type = type,
                           CompanyName = info.CompanyName,
                           UserName = info.UserName,
                       };
            }

            // A registered info is turned into a manager license object so the level and type
            // names can be looked up.
            var lic = this.manager.CreateLicense(info.LicenseNumber, info.UserName, info.CompanyName);

            return new LicenseDescription
            {
                CompanyName = info.CompanyName,
                UserName = info.UserName,
                Level = this.manager.GetLicenseLevelName(this.manager.GetLicenseLevel(lic)),
                Type = this.manager.GetLicenseTypeName(lic),
            };
        }

        /// <summary>
        /// The packages argument does not affect the result; any non-null info with Exists is
        /// enough.
        /// </summary>
        public bool IsLicenseSufficientForPackages(ILicenseInfo license, IEnumerable<IPackage> packages)
        {
            if (license == null)
            {
                return false;
            }

            return license.State.HasFlag(LicenseState.Exists);
        }

        public ILicenseInfo Read()
        {
            // Fields start blank and LastStartDate at DateTime.MinValue, so an absent license
            // reads as empty. State starts at the enum default and gains flags below.
            var result = new LicenseInfo
                         {
                             CompanyName = "",
                             UserName = "",
                             LicenseNumber = "",
                             LastStartDate = DateTime.MinValue,
                         };

            var testLicense = this.manager.RegisteredTestLicense;

            if (testLicense != null)
            {
                result.InstallationDate = testLicense.InstallationDate;
                result.State |= LicenseState.TestLicense;
                result.LastStartDate = testLicense.LastStartDate;
                result.TestPeriod = testLicense.TestPeriod;
            }

            // When both licenses exist, the normal license's InstallationDate overwrites the test
            // license's.
            var normalLicense = this.manager.ReadLicense();

            if (normalLicense != null)
            {
                result.IsReadonly = normalLicense.IsInstalledByLanrovelAdministration;
                result.CompanyName = normalLicense.CompanyName;
                result.InstallationDate = normalLicense.InstallationDate;
                result.LicenseNumber = normalLicense.LicenseNumber;
                result.UserName = normalLicense.UserName;

                if (!string.IsNullOrWhiteSpace(normalLicense.LicenseNumber))
                {
                    result.State |= LicenseState.Registered;
                }
            }

            // Exists is derived last from the merged names, so a test license with no stored names
            // does not get it.
            if (!string.IsNullOrWhiteSpace(result.CompanyName) && !string.IsNullOrWhiteSpace(result.UserName))
            {
                result.State |= LicenseState.Exists;
            }

            return result;
        }

        public ILicenseInfo Register(ILicenseInfo license)
        {
            var caLicense = this.Read();

            // A null request, or one equal to the stored info, returns the stored info without
            // writing anything.
            if (license == null || !this.LicenseHasChanged(caLicense, license))
            {
                return caLicense;
            }

            try
            {
                // A test license is created only when one is requested and none is registered yet,
                // so an existing one is kept.
                if (license.State.HasFlag(LicenseState.TestLicense) && this.manager.RegisteredTestLicense == null)
                {
                    // register test license
                    var testLicense = this.manager.CreateTestLicense(TestDays);
                    this.manager.RegisterTestLicense(testLicense);
                }

                // The new number wins over the stored one; "-" is used when neither is non-blank.
                var lic = "-";

                if (!string.IsNullOrWhiteSpace(license.LicenseNumber))
                {
                    lic = license.LicenseNumber;
                }
                else if (!string.IsNullOrWhiteSpace(caLicense.LicenseNumber))
                {
                    lic = caLicense.LicenseNumber;
                }

                // Validity is checked before registering. The names are always registered, and an
                // invalid number is followed by RemoveLicense.
                var lc = this.manager.IsLicenseNumberValid(lic);

                this.manager.RegisterLicense(lic, license.UserName, license.CompanyName);

                if (!lc)
                {
                    this.manager.RemoveLicense();
                }
            }
            catch (Exception ex)
            {
                // Any failure while registering reaches the caller wrapped in
                // RegisterLicenseException.
                throw new RegisterLicenseException(ex);
            }

            // The info is read again so the caller gets what is actually stored.
            return this.Read();
        }

        public void Remove()
        {
            this.manager.RemoveLicense();
        }

        public LicenseNumberValidationResult ValidateLicenseNumber(string licenseNumber)
        {
            // Only null or "" gives Empty; a whitespace-only number goes to the validator.
            if (string.IsNullOrEmpty(licenseNumber))
            {
                return LicenseNumberValidationResult.Empty;
            }

            return licenseManager.IsLicenseNumberValid(licenseNumber)
                       ? LicenseNumberValidationResult.Accepted
                       : LicenseNumberValidationResult.Denied;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only State and the three strings are compared; dates, test period and IsReadonly are
        /// ignored.
        /// </summary>
        private bool LicenseHasChanged(ILicenseInfo a, ILicenseInfo b)
        {
            return a.State != b.State || a.UserName != b.UserName || a.CompanyName != b.CompanyName
                   || a.LicenseNumber != b.LicenseNumber;
        }

        #endregion
    }
}
