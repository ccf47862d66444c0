/*
 * Holds fixed attribute values grouped by the attribute they belong to: Color for the editor type
 * and Update for assign destination.
 */
namespace VisuUtilities
{
    static class AttributeValues
    {
        internal static class EditorType
        {
            public const string Color = "Color";
        }

        internal static class AssignDestination
        {
            public const string Update = "Update";
        }
    }
}
