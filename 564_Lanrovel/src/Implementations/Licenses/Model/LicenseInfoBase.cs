namespace Lanrovel.Implementations.Licenses.Model
{
    using System;

    /// <summary>
    /// Base class holding the common license information.
    /// </summary>
    internal class LicenseInfoBase
    {
        /// <summary>
        /// Gets or sets the date of installation.
        /// </summary>
        /// <value>The date of installation.</value>
        public DateTime InstallationDate { get; set; }

        /// <summary>
        /// Gets or sets the name of the install user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the name of the company.
        /// </summary>
        /// <value>The name of the company.</value>
        public string CompanyName { get; set; }
    }
}
