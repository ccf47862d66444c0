namespace Lanrovel.Engineering.Lpk.Manifest
{
    /// <summary>Provides names for expected XML nodes, their attributes and property and culture names.</summary>
    internal static class ElementNames
    {
        /// <summary>The root node description node.</summary>
        public const string PackageManifestNode = "PackageManifest";

        /// <summary>The attribute of the root node describing the version of the manifest schema.</summary>
        public const string SchemaVersionAttribute = "SchemaVersion";

        /// <summary>The description of an individual module.</summary>
        public const string ModuleNode = "Module";
        /// <summary>(obsolete) The description of an individual module.</summary>
        public const string ModuleInfoNode = "ModuleInfo";

        /// <summary>The identification node.</summary>
        public const string IdentificationNode = "Identification";
        /// <summary>The id node.</summary>
        public const string IdNode = "Id";
        /// <summary>The version node.</summary>
        public const string VersionNode = "Version";
        /// <summary>The company node.</summary>
        public const string CompanyNode = "Company";

        /// <summary>The description node.</summary>
        public const string DescriptionNode = "Description";
        /// <summary>The name node.</summary>
        public const string NameNode = "Name";
        /// <summary>The content node.</summary>
        public const string ContentNode = "Content";
        /// <summary>The content for view node.</summary>
        public const string ContentForViewNode = "ContentForView";
        /// <summary>The install strategy name node.</summary>
        public const string InstallStrategyNameNode = "InstallStrategyName";
        /// <summary>The install node.</summary>
        public const string InstallNode = "Install";

        /// <summary>The install type attribute.</summary>
        public const string InstallTypeAtttribute = "Type";
        /// <summary>The install versions attribute.</summary>
        public const string InstallVersionsAttribute = "Versions";

        /// <summary>The product line node.</summary>
        public const string ProductLineNode = "ProductLine";
        /// <summary>The type name node.</summary>
        public const string TypeNameNode = "TypeName";

        /// <summary>The display nodes node.</summary>
        public const string DisplayNodesNode = "DisplayNodes";

        /// <summary>The release code node.</summary>
        public const string ReleaseCodeNode = "ReleaseCode";
        /// <summary>The content text node.</summary>
        public const string ContentTextNode = "ContentText";

        /// <summary>The language attribute.</summary>
        public const string LanguageAttribute = "Lang";

        /// <summary>The install type value "Global"</summary>
        public const string InstallTypeValue = "Global";
        /// <summary>The install versions value "Single"</summary>
        public const string InstallVersionsValue = "Single";

        /// <summary>The property description node.</summary>
        public const string PropertyNode = "Property";
        /// <summary>The AttributeName.</summary>
        public const string NameAttribute = "Name";
        /// <summary>The AttributeValue.</summary>
        public const string ValueAttribute = "Value";

        // Module node
        /// <summary>The item attribute.</summary>
        public const string ItemAttribute = "Item";
        /// <summary>The item name attribute.</summary>
        public const string ItemNameAttribute = "ItemName";
        /// <summary>The path attribute.</summary>
        public const string PathAttribute = "Path";

        // package history.
        /// <summary>The history element.</summary>
        public const string HistoryElementName = "History";

        /// <summary>The history item element.</summary>
        public const string HistoryItemElementName = "HistoryItem";

        /// <summary>The createdAt attribute.</summary>
        public const string CreatedAtAttributeName = "CreatedAt";

        /// <summary>The updatedAt attribute.</summary>
        public const string UpdatedAtAttributeName = "UpdatedAt";

        /// <summary>The dateTime attribute.</summary>
        public const string DateTimeAttributeName = "DateTime";

        /// <summary>The installation info element.</summary>
        public const string InstallationInfoElementName = "InstallationInfo";

        /// <summary>The installation time element name.</summary>
        public const string InstallationTimeElementName = "Time";

        /// <summary>The installation source element name.</summary>
        public const string InstallationSourceElementName = "Source";

        /// <summary>The installation size element name.</summary>
        public const string InstallationSizeElementName = "Size";
    } // class ElementNames
} // namespace Lanrovel.Engineering.Lpk.Manifest
