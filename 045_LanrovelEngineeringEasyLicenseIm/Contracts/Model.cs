using System;

namespace Lanrovel.Engineering.EasyLicense.Contracts.Model
{
    /// <summary>The level a licence number grants; higher levels include the lower ones.</summary>
    public enum LicenseLevel
    {
        Invalid = 0,
        Standard = 1,
        Professional = 2,
        // the level 625's plug-in asks for before the designer may run
        Engineering = 3,

        // the level names of another version
        L1 = Standard,
    }

    /// <summary>The kind of licence a licence number stands for.</summary>
    public enum LicenseType
    {
        Invalid = -1,
        Unknown = 0,
        Buyout = 1,
        Manufacturer = 2,
        Test = 3,
        TestLicense = 4,
        // the licence types 625's templates and survey tell apart
        Educational = 5,
        Internal = 6,
    }

    /// <summary>The data every licence holds, also the whole of an incomplete or missing one.</summary>
    public interface ILicenseBase
    {
        LicenseLevel LicenseLevel { get; }

        LicenseType LicenseType { get; }

        DateTime InstallationDate { get; }

        string UserName { get; }

        string CompanyName { get; }
    }

    /// <summary>A registered licence.</summary>
    public interface ILicense : ILicenseBase
    {
        string LicenseNumber { get; }
    }

    /// <summary>A trial: it runs for TestPeriod days from its installation date.</summary>
    public interface ITestLicense : ILicenseBase
    {
        int TestPeriod { get; }

        DateTime LastStartDate { get; set; }

        /// <summary>The trial as the licence store keeps it.</summary>
        string EncryptedValue { get; }
    }

    /// <summary>A licence level lowered after a usage violation, and since when.</summary>
    public interface IReducedLicenseInformation
    {
        LicenseLevel ReducedLicenseLevel { get; }

        DateTime ReduceLicenseSetupDate { get; }

        bool IsActive { get; }
    }
}
