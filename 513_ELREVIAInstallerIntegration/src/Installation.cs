namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// Information about an installation
    /// </summary>
    public class Installation : IInstallation
    {
        /// <summary>
        /// Name of the product
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// (version) of the product.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Location of the installation.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Name of the profile that may have been defined during installation.
        /// </summary>
        public string Profile { get; set; }
    }
}
