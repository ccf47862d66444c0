/*
 * Stores the current license and the encrypted test license value as string values under a
 * per-company key in the local machine registry. It also gathers licenses left by older products
 * from fixed legacy keys. Value reads and writes pass through the virtual GetRegistryValue and
 * SetRegistryValue, so a derived class can redirect them. HasLicenseRegistration and the opening
 * of legacy parent keys call RegistryReader directly. Dates are written and parsed with the
 * invariant culture, so they round-trip between WriteLicense and ReadLicense.
 */
namespace Lanrovel.Engineering.EasyLicense.Implementations;

using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;
using Lanrovel.Engineering.EasyLicense.Implementations.Model;
using Microsoft.Win32;

/// <summary>
///     Reads and writes the license information from / to the registry.
/// </summary>
internal class RegistryLicenseStore : ILicenseStore
{
    #region Fields

    /// <summary>
    ///     The registry key for the license information.
    /// </summary>
    private string? licenseKeyPath;

    /// <summary>
    /// Value names inside the license key; the legacy keys use their own names PID, Name and
    /// Company in ReadLicenses.
    /// </summary>
    private const string TestLicenseValueName = "TestLicense";
    private const string LicenseNumberValueName = "LicenseNumber";
    private const string LicenseUserNameValueName = "UserName";
    private const string LicenseCompanyNameValueName = "CompanyName";
    private const string LicenseInstallDateValueName = "InstallDate";
    private const string LicenseCreatedValueName = "Created";
    /// <summary>
    /// Compared case-insensitively with the Created value to set
    /// IsInstalledByLanrovelAdministration; no method in this class writes that value.
    /// </summary>
    private const string LicenseCreatorAdmin = "Lanrovel Admin";

    private readonly ITracing tracing;

    #endregion

    #region Constructors
    public RegistryLicenseStore()
    {
        tracing = SystemManager.GetTracing(this);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Missing values come back null. An install date that is empty or fails invariant parsing
    /// leaves InstallationDate at its default.
    /// </summary>
    public ILicense ReadLicense()
    {
        tracing.EnterMethod();
        var result = new License();

        result.LicenseNumber = GetRegistryValue(this.LicenseKeyPath, LicenseNumberValueName);
        result.UserName = GetRegistryValue(this.LicenseKeyPath, LicenseUserNameValueName);
        result.CompanyName = GetRegistryValue(this.LicenseKeyPath, LicenseCompanyNameValueName);

        var registryDateString = GetRegistryValue(this.LicenseKeyPath, LicenseInstallDateValueName);
        if (!string.IsNullOrEmpty(registryDateString) && DateTime.TryParse(registryDateString, CultureInfo.InvariantCulture, DateTimeStyles.None, out var licenseInstallDate))
        {
            result.InstallationDate = licenseInstallDate;
        }

        var licenseCreated = GetRegistryValue(this.LicenseKeyPath, LicenseCreatedValueName);
        if (!string.IsNullOrEmpty(licenseCreated) && licenseCreated.Equals(LicenseCreatorAdmin, StringComparison.OrdinalIgnoreCase))
        {
            result.IsInstalledByLanrovelAdministration = true;
        }

        tracing.LeaveMethod(result);
        return result;
    }

    /// <summary>
    /// Tries the legacy sources in a fixed order and stops at the first one that yields any
    /// license, returning its first entry. When all sources are empty, an empty License is
    /// returned.
    /// </summary>
    public virtual ILicense ReadLegacyLicense()
    {
        tracing.EnterMethod();
        // The offset and interval feed the number filter in ReadLicenses; the same HighLevel key
        // is scanned twice with different offsets.
        var licenses = this.ReadLicenses(@"Software\Lanrovel\Engineer\HighLevel", 10001234, 8999);
        if (licenses.Count == 0)
        {
            licenses = this.ReadLicenses(@"Software\Lanrovel\Engineer\HighLevel", 10004321, 8999);
        }

        if (licenses.Count == 0)
        {
            licenses = this.ReadLicenses(@"Software\Lanrovel\PlcDesigner3.x", 10001234, 8999);
        }

        if (licenses.Count == 0)
        {
            licenses = this.ReadLicenses(@"Software\Lanrovel\EASYStarter", 10001234, 8999);
        }

        var result = licenses.Count > 0 ? licenses[0] : new License();

        tracing.LeaveMethod(result);
        return result;
    }

    /// <summary>
    /// Concatenates every source in the same order as ReadLegacyLicense without removing
    /// duplicates, so an entry found under two paths appears twice.
    /// </summary>
    public virtual IEnumerable<ILicense> ReadLegacyLicenses()
    {
        tracing.EnterMethod();

        var result = new List<ILicense>();
        result.AddRange(this.ReadLicenses(@"Software\Lanrovel\Engineer\HighLevel", 10001234, 8999));
        result.AddRange(this.ReadLicenses(@"Software\Lanrovel\Engineer\HighLevel", 10004321, 8999));
        result.AddRange(this.ReadLicenses(@"Software\Lanrovel\PlcDesigner3.x", 10001234, 8999));
        result.AddRange(this.ReadLicenses(@"Software\Lanrovel\EASYStarter", 10001234, 8999));

        tracing.LeaveMethod(result);
        return result;
    }

    /// <summary>
    /// LicenseNumber is written whenever it is non-null, so an empty string clears it. User and
    /// company are written only when non-empty. The date is written only when later than
    /// DateTime.MinValue, so a default date keeps the stored one.
    /// </summary>
    public void WriteLicense(ILicense license)
    {
        if (license.LicenseNumber != null)
        {
            SetRegistryValue(this.LicenseKeyPath, LicenseNumberValueName, license.LicenseNumber);
        }

        if (!string.IsNullOrEmpty(license.UserName))
        {
            SetRegistryValue(this.LicenseKeyPath, LicenseUserNameValueName, license.UserName);
        }

        if (!string.IsNullOrEmpty(license.CompanyName))
        {
            SetRegistryValue(this.LicenseKeyPath, LicenseCompanyNameValueName, license.CompanyName);
        }

        if (license.InstallationDate > DateTime.MinValue)
        {
            SetRegistryValue(this.LicenseKeyPath, LicenseInstallDateValueName, license.InstallationDate.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Empty arguments leave the stored names unchanged, so this method cannot clear them.
    /// </summary>
    public void UpdateLicense(string userName, string companyName)
    {
        if (!string.IsNullOrEmpty(userName))
        {
            SetRegistryValue(this.LicenseKeyPath, LicenseUserNameValueName, userName);
        }

        if (!string.IsNullOrEmpty(companyName))
        {
            SetRegistryValue(this.LicenseKeyPath, LicenseCompanyNameValueName, companyName);
        }
    }

    /// <summary>
    /// The encrypted value is always written; the names are written only when non-empty, following
    /// the same rule as WriteLicense.
    /// </summary>
    public void WriteTestLicense(ITestLicense testLicense)
    {
        tracing.EnterMethod(testLicense);
        SetRegistryValue(this.LicenseKeyPath, TestLicenseValueName, testLicense.EncryptedValue);

        if (!string.IsNullOrEmpty(testLicense.UserName))
        {
            SetRegistryValue(this.LicenseKeyPath, LicenseUserNameValueName, testLicense.UserName);
        }

        if (!string.IsNullOrEmpty(testLicense.CompanyName))
        {
            SetRegistryValue(this.LicenseKeyPath, LicenseCompanyNameValueName, testLicense.CompanyName);
        }

        tracing.LeaveMethod();
    }

    /// <summary>
    /// Blanks the number and install date instead of deleting them. ReadLicense then returns an
    /// empty number and a default date, while user and company stay.
    /// </summary>
    public void RemoveLicense()
    {
        SetRegistryValue(this.LicenseKeyPath, LicenseNumberValueName, string.Empty);
        SetRegistryValue(this.LicenseKeyPath, LicenseInstallDateValueName, string.Empty);
    }

    /// <summary>
    /// The ! only silences the compiler; null still comes back when the value lookup yields null.
    /// </summary>
    public string ReadTestLicenseValue()
    {
        tracing.EnterMethod();
        var result = GetRegistryValue(this.LicenseKeyPath, TestLicenseValueName);
        tracing.LeaveMethod(result);
        return result!;
    }

    public void WriteTestLicenseValue(string value)
    {
        tracing.EnterMethod(value);
        SetRegistryValue(this.LicenseKeyPath, TestLicenseValueName, value);
        tracing.LeaveMethod();
    }

    /// <summary>
    ///     Indicates whether there is any license registration (even an invalid / incomplete one).
    /// </summary>
    public bool HasLicenseRegistration => RegistryReader.GetKeyFromLocalMachine(this.LicenseKeyPath, false, true) != null;

    /// <summary>
    /// Converts whatever value is stored to its string form; a null lookup result yields null.
    /// </summary>
    protected virtual string? GetRegistryValue(string keyPath, string name)
    {
        return RegistryReader.GetValueFromLocalMachine(keyPath, name, true)?.ToString();
    }

    /// <summary>
    /// Virtual so a derived class can redirect writes; here the key is obtained through
    /// RegistryReader and the value is stored as a string.
    /// </summary>
    protected virtual void SetRegistryValue(string keyPath, string name, string? value)
    {
        using var key = RegistryReader.GetKeyFromLocalMachine(keyPath, true, false);
        key!.SetValue(name, value!);
        key.Close();
    }

    #endregion

    #region Properties

    /// <summary>
    ///     The registry key for the test license.
    /// </summary>
    private string LicenseKeyPath => this.licenseKeyPath ??= $@"Software\{Customization.CompanyNameKey}\Licenses";

    /// <summary>
    /// Resolved from SystemManager on each access, but LicenseKeyPath uses it only once because the
    /// built path is cached in licenseKeyPath.
    /// </summary>
    private static ICustomization Customization => SystemManager.GetService<ICustomization>();

    #endregion

    #region ILicenseDataSource-Members
    /// <summary>
    /// Each subkey holds one candidate, whose PID must parse as a positive int that differs from
    /// regNumOffset by a multiple of regNumInterval. With offset 10001234 and interval 8999, PID
    /// 10010233 gives 8999 % 8999 = 0 and is kept, while 10001235 gives 1 and is skipped.
    /// </summary>
    private IList<ILicense> ReadLicenses(string regPath, int regNumOffset, int regNumInterval)
    {
        tracing.EnterMethod(regPath, regNumOffset, regNumInterval);
        var result = new List<ILicense>();
        try
        {
            var engineerKey = RegistryReader.GetKeyFromLocalMachine(regPath, false, false);
            foreach (var name in engineerKey.GetSubKeyNames())
            {
                // A failure on one subkey is traced and skips only that subkey. An exception while
                // opening or enumerating the parent key is caught below and returns what was
                // gathered so far.
                try
                {
                    var regPathSource = $"{regPath}\\{name}";
                    var licenseNumber = this.GetRegistryValue(regPathSource, "PID");
                    if (string.IsNullOrEmpty(licenseNumber))
                    {
                        continue;
                    }

                    if (!int.TryParse(licenseNumber, NumberStyles.Integer, CultureInfo.InvariantCulture, out var licenseNumberParsed))
                    {
                        continue;
                    }

                    // The C# remainder keeps the sign of the dividend, so a PID below the offset
                    // also passes when the gap is a multiple: 9992235 gives -8999 % 8999 = 0.
                    if (!(licenseNumberParsed > 0 && (licenseNumberParsed - regNumOffset) % regNumInterval == 0))
                    {
                        continue;
                    }

                    var readLicense = new License();
                    readLicense.LicenseNumber = licenseNumber;
                    readLicense.UserName = this.GetRegistryValue(regPathSource, "Name");
                    readLicense.CompanyName = this.GetRegistryValue(regPathSource, "Company");
                    // Legacy keys share the InstallDate value name with the current key and use
                    // the same invariant parsing.
                    var registryDateString = this.GetRegistryValue(regPathSource, LicenseInstallDateValueName);
                    if (!string.IsNullOrEmpty(registryDateString) && DateTime.TryParse(registryDateString, CultureInfo.InvariantCulture, DateTimeStyles.None,
                            out var licenseInstallDate))
                    {
                        readLicense.InstallationDate = licenseInstallDate;
                    }

                    result.Add(readLicense);
                }
                catch (Exception ex)
                {
                    tracing.Exception(ex);
                }
            }
        }
        catch (Exception ex)
        {
            tracing.Exception(ex);
        }

        tracing.LeaveMethod(result);
        return result;
    }
    #endregion
}
