namespace Lanrovel.Engineering.EasyLicense.Implementations.Model;

using System;
using System.Globalization;
using System.Text;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;

/// <summary>
///     This class inherits from ILicense and defines a valid EngineerLicense.
/// </summary>
internal class License : LicenseBase, ILicense
{
    /// <inheritdoc/>
    public string? LicenseNumber { get; set; }

    /// <summary>
    ///     Indicates the license has been installed by the Lanrovel Administration Tool CD (true) or not (false).
    /// </summary>
    public bool IsInstalledByLanrovelAdministration { get; internal set; }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        try
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrEmpty(this.LicenseNumber))
            {
                sb.Append(this.LicenseNumber);
            }

            sb.Append(";");

            if (!string.IsNullOrEmpty(this.UserName))
            {
                sb.Append(this.UserName);
            }

            sb.Append(";");

            if (!string.IsNullOrEmpty(this.CompanyName))
            {
                sb.Append(this.CompanyName);
            }

            sb.Append(";");

            sb.Append(this.InstallationDate.ToString(CultureInfo.InvariantCulture));

            return sb.ToString();
        }
        catch
        {
            return string.Empty;
        }
    }
}
