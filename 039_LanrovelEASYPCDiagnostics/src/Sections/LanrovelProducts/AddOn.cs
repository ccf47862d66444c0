namespace Lanrovel.EASYPCDiagnostics.Sections.LanrovelProducts
{
    /// <summary>
    /// Holds information about an AddOn
    /// </summary>
    internal class AddOn
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AddOn"/> class
        /// </summary>
        /// <param name="key">Key of AddOn</param>
        /// <param name="installationDate">Installation date as readable string</param>
        /// <param name="version">Version as readable string</param>
        public AddOn(string key, string installationDate, string version)
        {
            // All three values are stored as given, without parsing, so the date and version stay
            // display strings. The setters are private, so an instance never changes after
            // construction.
            this.Key = key;
            this.InstallationDate = installationDate;
            this.Version = version;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the key
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Gets the installation date
        /// </summary>
        public string InstallationDate { get; private set; }

        /// <summary>
        /// Gets the version
        /// </summary>
        public string Version { get; private set; }
        #endregion
    }
}
