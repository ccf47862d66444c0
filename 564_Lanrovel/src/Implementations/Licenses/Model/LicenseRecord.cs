namespace Lanrovel.Implementations.Licenses.Model
{
    using System.Globalization;
    using System.Text;
    using Lanrovel.Model.Licenses;

    internal class LicenseRecord : LicenseInfoBase, ILicense, ILicenseInfo2
    {
        #region ILicense Member

        /// <summary>
        /// Gets the license number.
        /// </summary>
        /// <value>The license number.</value>
        public string LicenseNumber { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is installed by lanrovel administration.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is installed by lanrovel administration; otherwise, <c>false</c>.
        /// </value>
        public bool IsInstalledByLanrovelAdministration { get; internal set; }
        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            try
            {
                StringBuilder buffer = new StringBuilder();
                if (!string.IsNullOrEmpty(this.LicenseNumber))
                {
                    buffer.Append(this.LicenseNumber);
                }

                buffer.Append(";");

                if (!string.IsNullOrEmpty(this.UserName))
                {
                    buffer.Append(this.UserName);
                }

                buffer.Append(";");

                if (!string.IsNullOrEmpty(this.CompanyName))
                {
                    buffer.Append(this.CompanyName);
                }

                buffer.Append(";");

                buffer.Append(this.InstallationDate.ToString(CultureInfo.InvariantCulture));
                return buffer.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
