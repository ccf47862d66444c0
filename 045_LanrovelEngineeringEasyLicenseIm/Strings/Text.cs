namespace Lanrovel.Engineering.Strings
{
    /// <summary>
    /// The engineering's shared strings. The password of the licence number lists is kept hidden by the product and
    /// is not in the first commit: none is written here, so those lists cannot be opened and no licence number passes them.
    /// </summary>
    public static class Text
    {
        public static string LicenseZipDecrypPwd => null;

        /// <summary>
        /// The passphrase of the SFTP key, hidden by the product as well: none is written here.
        /// </summary>
        public static string Sftp => null;

        /// <summary>
        /// The passwords of the loader files (.lfl), old and new, hidden by the product as well: none is written here.
        /// </summary>
        public static string LoaderFileOld => null;

        public static string LoaderFileNew => null;

        /// <summary>
        /// The licence key of the Xceed archive libraries, hidden by the product as well: none is written here.
        /// </summary>
        public static string XceedZip70 => null;

        /// <summary>
        /// The default password of the ESD import archives, hidden by the product as well: none is written here.
        /// </summary>
        public static string EsdImport => null;
    }
}
