namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    /// <summary>
    /// XML element names of xml file for package group information.
    /// </summary>
    internal class ElementNames
    {
        /// <summary>
        /// These names are shared by the reader and the writer, so renaming one changes the file
        /// format that both sides expect.
        /// </summary>
        public const string PackageGroup = "PackageGroup";
        public const string Name = "Name";
        public const string Object = "Object";
        /// <summary>
        /// Version is used twice: once under Object for the object version, and once under
        /// PackageIdentification for the package version.
        /// </summary>
        public const string Version = "Version";
        public const string PackageIdentification = "PackageIdentification";
        public const string Id = "Id";
    }
}
