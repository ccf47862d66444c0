using System;

namespace Lanrovel.Model.Licenses
{
    /// <summary>
    /// Defines the level of a license.
    /// </summary>
    internal enum LicenseLevel
    {
        /// <summary>
        /// No license level.
        /// </summary>
        None = 0,

        /// <summary>
        /// Advanced level.
        /// </summary>
        Advanced = 1,

        /// <summary>
        /// Professional level.
        /// </summary>
        Professional = 2,

        /// <summary>
        /// Ultimate level.
        /// </summary>
        Ultimate = 3,

        /// <summary>
        /// Device level; like every level above Ultimate it was read as Ultimate before.
        /// </summary>
        Device = 4,

        /// <summary>
        /// Buyout level.
        /// </summary>
        Buyout = 5
    }

    /// <summary>
    /// Defines the type of a license.
    /// </summary>
    internal enum LicenseType
    {
        /// <summary>
        /// No license type.
        /// </summary>
        None = 0,

        /// <summary>
        /// Single license.
        /// </summary>
        Single = 1,

        /// <summary>
        /// Multiple license.
        /// </summary>
        Multiple = 2,

        /// <summary>
        /// Company license.
        /// </summary>
        Company = 3,

        /// <summary>
        /// Buyout license.
        /// </summary>
        Buyout = 4,

        /// <summary>
        /// Training license.
        /// </summary>
        Training = 5,

        /// <summary>
        /// Manufacturer license.
        /// </summary>
        Manufacturer = 6,

        /// <summary>
        /// Temporary license.
        /// </summary>
        Temporary = 7,

        /// <summary>
        /// Project license.
        /// </summary>
        Project = 8,

        /// <summary>
        /// Other license.
        /// </summary>
        Other = 9
    }

    /// <summary>
    /// Defines the release state of a product.
    /// </summary>
    internal enum ProductState
    {
        /// <summary>
        /// Internal test version.
        /// </summary>
        InternalTest = 0,

        /// <summary>
        /// Alpha version.
        /// </summary>
        Alpha = 1,

        /// <summary>
        /// Beta version.
        /// </summary>
        Beta = 2,

        /// <summary>
        /// Released product.
        /// </summary>
        Product = 3
    }

    /// <summary>
    /// Specifies the common license information.
    /// </summary>
    internal interface ILicenseInfo2
    {
        /// <summary>
        /// Gets the installation date.
        /// </summary>
        DateTime InstallationDate { get; }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// Gets the name of the company.
        /// </summary>
        string CompanyName { get; }
    }

    /// <summary>
    /// Specifies a registered license.
    /// </summary>
    internal interface ILicense : ILicenseInfo2
    {
        /// <summary>
        /// Gets the license number.
        /// </summary>
        string LicenseNumber { get; }

        /// <summary>
        /// Gets a value indicating whether the license was installed by the administration.
        /// </summary>
        bool IsInstalledByLanrovelAdministration { get; }
    }

    /// <summary>
    /// Specifies a test license.
    /// </summary>
    internal interface ITestLicense : ILicenseInfo2
    {
        /// <summary>
        /// Gets the test period.
        /// </summary>
        int TestPeriod { get; }

        /// <summary>
        /// Gets or sets the last start date.
        /// </summary>
        DateTime LastStartDate { get; set; }

        /// <summary>
        /// Gets the encrypted value.
        /// </summary>
        string EncryptedValue { get; }
    }

    /// <summary>
    /// Specifies the signature of a product.
    /// </summary>
    internal interface ILicenseSignature
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the build number.
        /// </summary>
        int BuildNumber { get; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        ProductState State { get; }

        /// <summary>
        /// Gets the machine name.
        /// </summary>
        string MachineName { get; }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        string UserName { get; }
    }

    /// <summary>
    /// Specifies the identity of a signature.
    /// </summary>
    internal interface ISignatureIdentity
    {
        /// <summary>
        /// Gets the machine name.
        /// </summary>
        string MachineName { get; }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        string UserName { get; }
    }
}
