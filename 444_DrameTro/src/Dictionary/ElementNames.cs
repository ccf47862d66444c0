/*
 * Holds string constants for XML element names, attribute names and a file extension.
 * HashValueReader and HashValueWriter take the PackageContentHash element name and its Hash and
 * DateTime attribute names from here.
 */
namespace DrameTro.Dictionary
{
  internal class ElementNames
  {
    public const string DateTimeAttribute = "DateTime";
    public const string HashFileExtension = ".chk";

    public const string PackageDictionaryNode = "PackageDictionary";
    public const string PackageInfoNode = "PackageInfo";
    public const string SchemaVersion = "1.1";
    public const string SchemaVersionAttribute = "SchemaVersion";
    public const string FileInfoNode = "FileInfo";
    public const string NameNode = "Filename";
    public const string PathNode = "Path";
    public const string SizeNode = "Size";
    public const string HashNode = "Hash";

    public const string HashValuesElementName = "HashValues";
    public const string AlgorithmAttribute = "Algorithm";
    /// <summary>
    /// HashValueReader checks the element name against the literal "PackageContentHash" rather than
    /// this constant, so renaming this constant also requires changing that literal.
    /// </summary>
    public const string PackageContentHashElement = "PackageContentHash";
    /// <summary>
    /// Has the same text as HashNode, but the hash reader and writer use this one as an attribute
    /// name.
    /// </summary>
    public const string HashAttribute = "Hash";
  }
}
