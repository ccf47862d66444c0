/*
 * Defines string constants for the XML element and attribute names of a package manifest, so code
 * that handles manifests uses one spelling for each. The names fall into three groups: the
 * manifest body, its history, and its installation info. The class also holds two fixed values for
 * the Install element's attributes.
 */
namespace DrameTro.Manifest
{
    /// <summary>
    /// Internal, so the names are shared only within this assembly.
    /// </summary>
    internal static class ElementNames
    {
        /// <summary>
        /// Name of the document's root element.
        /// </summary>
        public const string PackageManifestNode = "PackageManifest";

        public const string SchemaVersionAttribute = "SchemaVersion";
        public const string ModuleNode = "Module";
        public const string ModuleInfoNode = "ModuleInfo";
        public const string IdentificationNode = "Identification";
        public const string IdNode = "Id";
        public const string VersionNode = "Version";
        public const string DescriptionNode = "Description";
        public const string NameNode = "Name";
        public const string ContentNode = "Content";
        public const string ContentForViewNode = "ContentForView";
        public const string InstallStrategyNameNode = "InstallStrategyName";
        public const string InstallNode = "Install";
        public const string InstallTypeAtttribute = "Type";
        public const string InstallVersionsAttribute = "Versions";
        public const string ProductLineNode = "ProductLine";
        public const string TypeNameNode = "TypeName";
        public const string DisplayNodesNode = "DisplayNodes";
        public const string ReleaseCodeNode = "ReleaseCode";
        public const string ContentTextNode = "ContentText";
        /// <summary>
        /// XML names are case-sensitive; manifests use "Lang" with a capital L, while the view file
        /// read by PackageDictionaryViewReader uses lowercase "lang".
        /// </summary>
        public const string LanguageAttribute = "Lang";
        /// <summary>
        /// These two are attribute values rather than names; by their naming they pair with the
        /// Install element's Type and Versions attributes.
        /// </summary>
        public const string InstallTypeValue = "Global";
        public const string InstallVersionsValue = "Single";
        public const string PropertyNode = "Property";
        public const string NameAttribute = "Name";
        public const string ValueAttribute = "Value";
        public const string ItemAttribute = "Item";
        public const string ItemNameAttribute = "ItemName";
        public const string PathAttribute = "Path";

        /// <summary>
        /// Names for the history section and the timestamp attributes on its items.
        /// </summary>
        public const string HistoryElementName = "History";
        public const string HistoryItemElementName = "HistoryItem";
        public const string CreatedAtAttributeName = "CreatedAt";
        public const string UpdatedAtAttributeName = "UpdatedAt";
        public const string DateTimeAttributeName = "DateTime";
        
        /// <summary>
        /// Names for the element that records when, from where and at what size a package was
        /// installed.
        /// </summary>
        public const string InstallationInfoElementName = "InstallationInfo";
        public const string InstallationTimeElementName = "Time";
        public const string InstallationSourceElementName = "Source";
        public const string InstallationSizeElementName = "Size";
    }
}
