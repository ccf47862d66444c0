/*
 * Declares the licence contracts of the setup: a flag set of licence states, the results of
 * checking a licence number, a read-only licence record, a plain description record, the access
 * interface that creates, checks, registers, reads and removes a licence, and the exception raised
 * when registration fails.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Setup.Frame.Contracts.License
{
    /// <summary>
    /// A licence can hold several states at once, for example Exists | Registered | Valid gives 11;
    /// NoLicense is 0, the absence of every flag, so HasFlag(NoLicense) is true for any value and
    /// cannot detect it.
    /// </summary>
    [Flags]
    public enum LicenseState
    {
        NoLicense = 0,
        Exists = 1,
        Registered = 2,
        TestLicense = 4,
        Valid = 8
    }

    public enum LicenseNumberValidationResult
    {
        Empty,
        Accepted,
        Denied,
        InvalidNumber,
        ERROR,
        HIDDEN,
        NONE,
        Valid,
        ValidObservationLicense
    }

    public interface ILicenseInfo
    {
        string CompanyName { get; }

        DateTime InstallationDate { get; }

        bool IsReadonly { get; }

        DateTime LastStartDate { get; }

        string LicenseNumber { get; }

        LicenseState State { get; }

        int TestPeriod { get; }

        string UserName { get; }
    }

    public class LicenseDescription
    {
        public string CompanyName { get; set; }

        public string Level { get; set; }

        public string Type { get; set; }

        public string UserName { get; set; }
    }

    /// <summary>The local licence store as the setup sees it; implemented by Lanrovel.Setup.Frame.License.LicenseAccess.</summary>
    public interface ILicenseAccess
    {
        bool IsReadOnly { get; }

        bool IsTestLicenseRegistered { get; }

        int RemainingTestDays { get; }

        ILicenseInfo CreateLicense(string userName, string companyName, string licenseNumber, bool isTest = false);

        LicenseDescription GetLicenseDescription(ILicenseInfo info);

        bool IsLicenseSufficientForPackages(ILicenseInfo license, IEnumerable<IPackage> packages);

        ILicenseInfo Read();

        ILicenseInfo Register(ILicenseInfo license);

        void Remove();

        LicenseNumberValidationResult ValidateLicenseNumber(string licenseNumber);
    }
}

namespace Lanrovel.Setup.Frame.Contracts.Exceptions
{
    public class RegisterLicenseException : Exception
    {
        /// <summary>
        /// The inner exception's message becomes this one's; a null inner gives a null message, for
        /// which Exception supplies its default text.
        /// </summary>
        public RegisterLicenseException(Exception inner)
            : base(inner?.Message, inner)
        {
        }
    }
}
