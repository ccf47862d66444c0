namespace VisuUtilities
{
    /// <summary>
    /// Some constants for typical attribute values.
    /// </summary>
    internal static class AttributeValues
    {
        /// <summary>
        /// Value of the Assigndestination attribute.
        /// </summary>
        internal static class AssignDestination
        {
            public const string Update = "Update";
        }

        internal static class EditorType
        {
            public const string Color = "Color";
        }
    }
}
