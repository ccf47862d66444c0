using System;
using System.ComponentModel;
using System.Globalization;

using Lanrovel.Model.Licenses;

namespace Lanrovel.Implementations.Licenses.Model
{
    /// <summary>
    /// Model class for a product license signature.
    /// </summary>
    internal class LicenseSignature2 : ILicenseSignature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseSignature2"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="buildNumber">The build number.</param>
        /// <param name="state">The state.</param>
        public LicenseSignature2(string name, int buildNumber, ProductState state)
        {
            this.Name = name;
            this.BuildNumber = buildNumber;
            this.State = state;
            this.MachineName = Environment.MachineName;
            this.UserName = Environment.UserName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseSignature2"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="buildNumber">The build number.</param>
        /// <param name="state">The state.</param>
        /// <param name="machineName">Name of the machine.</param>
        /// <param name="userName">The user name.</param>
        public LicenseSignature2(string name, int buildNumber, ProductState state, string machineName, string userName)
        {
            this.Name = name;
            this.BuildNumber = buildNumber;
            this.State = state;
            this.MachineName = machineName;
            this.UserName = userName;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the build number.
        /// </summary>
        public int BuildNumber { get; private set; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public ProductState State { get; internal set; }

        /// <summary>
        /// Gets the machine name.
        /// </summary>
        public string MachineName { get; private set; }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// Gets or sets the private signature key.
        /// </summary>
        internal string PrivateSignatureKey { get; set; }

        /// <summary>
        /// Gets or sets the public signature key.
        /// </summary>
        internal string PublicSignatureKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LicenseSignature2"/> is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if valid; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        internal bool IsValid { get; set; }

        private readonly Version licenseVersion = new Version(1, 0, 0, 0);

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            string result = string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}:{3}:{4}:{5}", this.licenseVersion, this.Name, this.BuildNumber, this.State, this.MachineName, this.UserName);
            return result;
        }
    }
}
