/*
 * Shared name and extension constants for package-related files: the package dictionary and its
 * hash file, package files with their hash and manifest extensions, and several XML descriptor
 * files.
 */
namespace Lanrovel.Implementations.Packages
{
    public static class FileNames
    {
        public const string DictionaryFileName = "packages.dictionary";
        public const string DictionaryHashFileName = "packages.dictionary.chk";
        public const string DictionaryViewFileName = "PackageDictionaryView.xml";
        public const string PackageFileExtension = ".lpk";
        public const string HashFileExtension = ".chk";
        public const string ManifestExtension = ".manifest";
        public const string ToolHintFileName = "ToolHintFile.xml";
        public const string MotorDataExchangeFormatExtension = ".mdxf";
        public const string PackageGroupInformationFileName = "PackageGroupInformation.xml";
    }
}
