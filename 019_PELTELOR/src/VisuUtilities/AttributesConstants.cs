namespace VisuUtilities
{
    using System;
    using System.Linq;

    /// <summary>
    /// Attribute names are matched as plain text, so their spelling and case must match the
    /// attribute declarations exactly.
    /// </summary>
    internal static class Attributes
    {
        public const string EditorType = "EditorType"; // constants for the attribute "EditorType"

        public const string DefinedInHierarchicalInterface = "DefinedInHierarchicalInterface"; // constants for the attribute "DefinedInHierarchicalInterface"

        public const string Assigndestination = "Assigndestination";  // constants for the attribute "Assigndestination"

        public const string ExpressionAllowed = "ExpressionAllowed"; // constants for the attribute "ExpressionAllowed"

        public const string ConstantOrExpression = "ConstantOrExpression"; // constants for the attribute "ConstantOrExpression"

        public const string UseTextListLocalization = "UseTextListLocalization"; // constants for the attribute "UseTextListLocalization"

        public const string Visible = "Visible"; // constants for the attribute "Visible"

        public const string VariableNameToGenerate = "VariableNameToGenerate";

        public const string Html5ControlEditorType = "Html5ControlEditorType";
        /// <summary>
        /// Qualified attribute values that are written as "EditorType." followed by the value name.
        /// </summary>
        public const string EditorTypeText = "EditorType.Text";
        public const string EditorTypeArrayRange = "EditorType.ArrayRange";

        internal static class Boolean
        {
            /// <summary>
            /// Boolean attribute values are compared as text, so "True" and "False" have to keep
            /// this exact spelling.
            /// </summary>
            public const string True = "True";

            public const string False = "False";
        }
    }

    internal static class AttributeValues
    {
        internal static class AssignDestination
        {
            /** if the assign attribute has been defined as "Update" in the property "Assigndestination"
             * the defined member variable is excluded from signature */
            public const string Update = "Update";
        }

        internal static class EditorType
        {
            /// <summary>
            /// EditorType attribute value that marks a member to be edited as a color.
            /// </summary>
            public const string Color = "Color";
        }
    }
}
