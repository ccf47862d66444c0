namespace Lanrovel.OpcUaModel.InformationModel.Nodeset
{
    public static class Common
    {
        /// <summary>
        ///     Namespace/Uri of Lanrovel Nodeset Extensions.
        /// </summary>
        public const string LanrovelSchemaUri = "http://www.lanrovel.com/OPCUA/NodeSetExtensions";

        /// <summary>
        ///     Prefix of Lanrovel Nodeset Extensions.
        /// </summary>
        public const string LanrovelSchemaPrefix = "lanrovel";

        /// <summary>
        ///     Type member containing the reference type name.
        /// </summary>
        public const string SourceTypeInfoElement = "SourceTypeInfo";

        /// <summary>
        ///     Attribute of SourceTypeInfo containing the reference type name.
        /// </summary>
        public const string SourceTypeAttribute = "Name";
    }
}
