/*
 * Holds the XML element names that the package group reader and writer share, keeping both sides'
 * tag spellings identical.
 */
namespace DrameTro.PackageGroups
{
    internal class ElementNames
    {
        public const string PackageGroup = "PackageGroup";
        public const string Name = "Name";
        public const string Object = "Object";
        public const string Version = "Version";
        public const string PackageIdentification = "PackageIdentification";
        public const string Id = "Id";
    }
}
