namespace Lanrovel.Services.Licenses
{
    using System.Collections.Generic;
    using System.IO;

    using Engineering;

    using Lanrovel.Model.Licenses;

    /// <summary>
    /// Specifies the service for license signature.
    /// </summary>
    [ServiceInterface]
    internal interface ISignatureService
    {
        /// <summary>
        /// Creates the signature.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="buildNumber">The build number.</param>
        /// <param name="productState">State of the license.</param>
        /// <param name="privateSignatureKey">The private signature key.</param>
        /// <param name="publicSignatureKey">The public signature key.</param>
        ILicenseSignature CreateSignature(string name, int buildNumber, ProductState productState, string privateSignatureKey, string publicSignatureKey);

        /// <summary>
        /// Saves the signature.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="signatureFile">The signature file.</param>
        void SaveSignature(ILicenseSignature signature, FileInfo signatureFile);

        /// <summary>
        /// Loads the signature.
        /// </summary>
        /// <param name="signatureFile">The signature file.</param>
        ILicenseSignature LoadSignature(FileInfo signatureFile);

        /// <summary>
        /// Gets the product state.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="buildNumber">The build number.</param>
        /// <remarks>
        /// This method exists only for the compatibility with EASY starter. Will be remove as soon as the new back end is used.
        /// </remarks>
        [System.Obsolete("Use IProductSignatureV2", true)]
        ProductState GetProductState(string name, int buildNumber);
    }

    /// <summary>
    /// Specifies a service to check the registered test license.
    /// </summary>
    [ServiceInterface]
    internal interface ILicensePolicy
    {
        /// <summary>
        /// Gets the number of allowed devices.
        /// </summary>
        int NumberOfAllowedDevices { get; }

        /// <summary>
        /// Gets a value indicating whether [an can offline store devices].
        /// </summary>
        bool CanSaveOfflineDevices { get; }
    }

    /// <summary>
    /// Specifies a service to check the registered product license.
    /// </summary>
    [ServiceInterface]
    internal interface ILicenseManager2
    {
        /// <summary>
        /// Gets the application title.
        /// </summary>
        /// <param name="productTitle">The name.</param>
        /// <param name="productVersion">The version.</param>
        /// <param name="productState">State of the product.</param>
        string GetApplicationTitle(string productTitle, System.Version productVersion, ProductState productState);

        /// <summary>
        /// Gets the application text.
        /// </summary>
        /// <param name="productTitle">The name.</param>
        /// <param name="productVersion">The version.</param>
        /// <param name="productState">State of the product.</param>
        string GetApplicationText(string productTitle, System.Version productVersion, ProductState productState);

        /// <summary>
        /// Gets the license description.
        /// </summary>
        /// <param name="productState">State of the product.</param>
        string GetLicenseDescription(ProductState productState);

        /// <summary>
        /// Gets a value indicating whether this instance has license registration.
        /// </summary>
        bool HasLicenseRegistration { get; }

        /// <summary>
        /// Determines whether the current product has the specified license level.
        /// </summary>
        /// <param name="level">The license level.</param>
        bool HasLicense(LicenseLevel level);

        /// <summary>
        /// Reads the license.
        /// </summary>
        ILicense ReadLicense();

        /// <summary>
        /// Creates the license.
        /// </summary>
        /// <param name="licenseNumber">The license number.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="companyName">Name of the company.</param>
        ILicense CreateLicense(string licenseNumber, string userName, string companyName);

        /// <summary>
        /// Registers the license.
        /// </summary>
        /// <param name="licenseNumber">The license number.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="companyName">Name of the company.</param>
        void RegisterLicense(string licenseNumber, string userName, string companyName);

        /// <summary>
        /// Registers the license.
        /// </summary>
        /// <param name="licenseNumber">The license number.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="companyName">Name of the company.</param>
        /// <param name="installDate">The install date.</param>
        void RegisterLicense(string licenseNumber, string userName, string companyName, System.DateTime installDate);

        /// <summary>
        /// Registers the license.
        /// </summary>
        /// <param name="licenseNumber">The license number.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="companyName">Name of the company.</param>
        /// <param name="installDate">The install date.</param>
        /// <param name="isConverted">If <c>true</c> the signature will tag the license as converted.</param>
        void RegisterLicense(string licenseNumber, string userName, string companyName, System.DateTime installDate, bool isConverted);

        /// <summary>
        /// Removes the license.
        /// </summary>
        void RemoveLicense();

        /// <summary>
        /// Gets the license level.
        /// </summary>
        /// <param name="license">The license.</param>
        LicenseLevel GetLicenseLevel(ILicense license);

        /// <summary>
        /// Gets the name of the license level.
        /// </summary>
        /// <param name="level">The level.</param>
        string GetLicenseLevelName(LicenseLevel level);

        /// <summary>
        /// Gets the type of the license.
        /// </summary>
        /// <param name="license">The license.</param>
        LicenseType GetLicenseType(ILicense license);

        /// <summary>
        /// Gets the name of the license type.
        /// </summary>
        /// <param name="license">The license.</param>
        string GetLicenseTypeName(ILicense license);

        /// <summary>
        /// Gets the license number format.
        /// </summary>
        /// <param name="licenseNumber">The license number.</param>
        LicenseNumberFormat GetLicenseNumberFormat(string licenseNumber);

        /// <summary>
        /// Determines whether [is license number valid] [the specified license number].
        /// </summary>
        /// <param name="licenseNumber">The license number.</param>
        bool IsLicenseNumberValid(string licenseNumber);

        /// <summary>
        /// Creates the test license.
        /// </summary>
        /// <param name="testPeriod">The test period.</param>
        ITestLicense CreateTestLicense(int testPeriod);

        /// <summary>
        /// Creates the test license.
        /// </summary>
        /// <param name="testPeriod">The test period.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="companyName">Name of the company.</param>
        ITestLicense CreateTestLicense(int testPeriod, string userName, string companyName);

        /// <summary>
        /// Registers the test license.
        /// </summary>
        /// <param name="testLicense">The test license.</param>
        void RegisterTestLicense(ITestLicense testLicense);

        /// <summary>
        /// Gets the test license key.
        /// </summary>
        /// <param name="testLicense">The test license.</param>
        string GetTestLicenseKey(ITestLicense testLicense);

        /// <summary>
        /// Gets a value indicating whether this instance is test license registered.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is test license registered; otherwise, <c>false</c>.
        /// </value>
        bool IsTestLicenseRegistered { get; }

        /// <summary>
        /// Gets the test license.
        /// </summary>
        ITestLicense RegisteredTestLicense { get; }

        /// <summary>
        /// Gets the remaining test days.
        /// </summary>
        int RemainingTestDays { get; }

        /// <summary>
        /// Gets the remaining test days from license.
        /// </summary>
        /// <param name="testLicense">The test license.</param>
        int GetRemainingTestDaysFromLicense(ITestLicense testLicense);

        /// <summary>
        /// Registers the license store.
        /// </summary>
        /// <param name="store">The store.</param>
        void RegisterLicenseStore(ILicenseStore store);

        /// <summary>
        /// Encrypts the license number.
        /// </summary>
        /// <param name="licenseNumber">The license number.</param>
        EncryptedLicenseNumber EncryptLicenseNumber(string licenseNumber);

        /// <summary>
        /// Determines whether [is license valid] [the specified license data].
        /// </summary>
        /// <param name="licenseData">The license data.</param>
        bool IsLicenseValid(EncryptedLicenseNumber licenseData);

        /// <summary>
        /// Gets the software licensing terms file.
        /// </summary>
        FileInfo SoftwareLicensingTermsFile { get; }

        /// <summary>
        /// Gets a value indicating whether the license is tagged as converted.
        /// </summary>
        bool LicenseTaggedAsConverted { get; }

        /// <summary>
        /// Removes the conversion tag.
        /// </summary>
        void ClearConversionTag();
    }

    /// <summary>
    /// Provides methods for license conversion.
    /// </summary>
    [ServiceInterface]
    internal interface ILicenseFileConverter
    {
        /// <summary>
        /// Converts the specified license file from V1 to V2 and encrypts it.
        /// </summary>
        /// <param name="licensesFile">The licenses file.</param>
        /// <param name="encryptedFile">The encrypted file.</param>
        void EncryptLicensesFile(FileInfo licensesFile, FileInfo encryptedFile);

        /// <summary>
        /// Converts the specified license file from V1 to V2.
        /// </summary>
        /// <param name="licensesFile">The licenses file.</param>
        /// <exception cref="System.FormatException">Is thrown if license file is invalid.</exception>
        void Convert(FileInfo licensesFile);
    }

    /// <summary>
    /// Gives access to the license store.
    /// </summary>
    internal interface ILicenseStore
    {
        /// <summary>
        /// Gets a value indicating whether this instance has license registration.
        /// </summary>
        bool HasLicenseRegistration { get; }

        /// <summary>
        /// Reads the license.
        /// </summary>
        ILicense ReadLicense();

        /// <summary>
        /// Reads the legacy license.
        /// </summary>
        ILicense ReadLegacyLicense();

        /// <summary>
        /// Reads the legacy licenses.
        /// </summary>
        IEnumerable<ILicense> ReadLegacyLicenses();

        /// <summary>
        /// Writes the license.
        /// </summary>
        /// <param name="license">The license.</param>
        void WriteLicense(ILicense license);

        /// <summary>
        /// Writes the test license.
        /// </summary>
        /// <param name="testLicense">The test license.</param>
        void WriteTestLicense(ITestLicense testLicense);

        /// <summary>
        /// Removes the license.
        /// </summary>
        void RemoveLicense();

        /// <summary>
        /// Reads the test license value.
        /// </summary>
        string ReadTestLicenseValue();

        /// <summary>
        /// Writes the test license value.
        /// </summary>
        /// <param name="value">The value.</param>
        void WriteTestLicenseValue(string value);

        /// <summary>
        /// Gets a value indicating whether the license is tagged as converted.
        /// </summary>
        bool LicenseTaggedAsConverted { get; }


        /// <summary>
        /// Sets the conversion tag.
        /// </summary>
        void SetConversionTag(bool value);
    }

    /// <summary>
    /// Defines if the license number is EASY standard 
    /// </summary>
    internal enum LicenseNumberFormat
    {
        /// <summary>
        /// No valid format.
        /// </summary>
        None,

        /// <summary>
        /// EASY Projektierung
        /// </summary>
        EASYFormat,

        /// <summary>
        /// PC-Tools Projektprojektierung (durchgängige Editoren, Aktorik, Sicherheitstechnik)
        /// </summary>
        EngineerFormat
    }
}
