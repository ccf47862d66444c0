/*
 * Holds attribute name strings in Attributes and a few of their string values in AttributeValues.
 * The values sit in nested classes named after an attribute, such as EditorType with Color.
 */
namespace VisuUtilities
{
    static class AttributeValues
    {
        internal static class AssignDestination
        {
            public const string Update = "Update";
        }

        internal static class EditorType
        {
            public const string Color = "Color";
        }
    }

    static class Attributes
    {
        public const string EditorType = "EditorType";
        public const string DefinedInHierarchicalInterface = "DefinedInHierarchicalInterface";
        /// <summary>
        /// The value is spelled Assigndestination with a lowercase d, unlike the
        /// AttributeValues.AssignDestination class name.
        /// </summary>
        public const string Assigndestination = "Assigndestination";
        public const string ExpressionAllowed = "ExpressionAllowed";
        public const string ConstantOrExpression = "ConstantOrExpression";
        public const string UseTextListLocalization = "UseTextListLocalization";
        public const string Visible = "Visible";
        public const string VariableNameToGenerate = "VariableNameToGenerate";
        public const string Html5ControlEditorType = "Html5ControlEditorType";
        /// <summary>
        /// Both parts are constants, so this is the compile-time string EditorType.Text; the next
        /// line likewise yields EditorType.ArrayRange.
        /// </summary>
        public const string EditorTypeText = EditorType + ".Text";
        public const string EditorTypeArrayRange = EditorType + ".ArrayRange";

        /// <summary>
        /// Boolean attribute values are given as the text True and False.
        /// </summary>
        internal static class Boolean
        {
            public const string True = "True";
            public const string False = "False";
        }
    }
}
