namespace Lanrovel.Engineering.EasyLicense.Implementations.Model;

using System;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;

/// <summary>
///     This class is the base for license information. It can also be used
///     as is to describe an incomplete or non-existing license.
/// </summary>
internal class LicenseBase : ILicenseBase
{
    /// <inheritdoc/>
    public LicenseLevel LicenseLevel { get; set; }

    /// <inheritdoc/>
    public LicenseType LicenseType { get; set; }

    /// <inheritdoc/>
    public DateTime InstallationDate { get; set; }

    /// <inheritdoc/>
    public string? UserName { get; set; }

    /// <inheritdoc/>
    public string? CompanyName { get; set; }
}
