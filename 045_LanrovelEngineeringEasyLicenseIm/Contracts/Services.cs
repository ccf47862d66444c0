using Lanrovel.Engineering.EasyLicense.Contracts.Model;

namespace Lanrovel.Engineering.EasyLicense.Contracts.Services
{
    /// <summary>Reads, checks and describes the licences of this machine.</summary>
    public interface ILicenseManager
    {
        bool IsLicenseNumberValid(string licenseNumber);

        ILicense ReadLicense();

        ITestLicense ReadTestLicense();

        int GetRemainingTestDays(ITestLicense testLicense);

        string GetLicenseLevelName(LicenseLevel licenseLevel);

        string GetLicenseTypeName(ILicenseBase license);

        bool AreLicenseBlockingPackageFilesValid();
    }

    /// <summary>Tells whether the installed licence, or an active trial, grants a level.</summary>
    public interface ILicenseSupplier
    {
        bool HasLicense(LicenseLevel level);
    }

    /// <summary>The features the licence level allows.</summary>
    public interface ILicensedFeatures
    {
        int NumberOfAllowedDevices { get; }

        bool CanSaveOfflineDevices { get; }
    }
}
