/*
 * Holds attribute identifier strings as constants. EditorTypeText and EditorTypeArrayRange are
 * built by appending a suffix to EditorType, giving "EditorType.Text" and "EditorType.ArrayRange",
 * so changing EditorType also changes both.
 */
namespace VisuUtilities
{
    /// <summary>
    /// Some constants for typical attribute identifiers.
    /// </summary>
    internal static class Attributes
    {
        /// <summary>
        /// GetTypeNodeValue checks this attribute for the value "DynamicTextList" and then inserts
        /// a dot after a leading quote.
        /// </summary>
        public const string EditorType = "EditorType";
        public const string DefinedInHierarchicalInterface = "DefinedInHierarchicalInterface";
        public const string Assigndestination = "Assigndestination";
        public const string ExpressionAllowed = "ExpressionAllowed";
        public const string ConstantOrExpression = "ConstantOrExpression";
        public const string UseTextListLocalization = "UseTextListLocalization";
        public const string Visible = "Visible";
        public const string VariableNameToGenerate = "VariableNameToGenerate";
        public const string Html5ControlEditorType = "Html5ControlEditorType";
        public const string EditorTypeText = EditorType + ".Text";
        public const string EditorTypeArrayRange = EditorType + ".ArrayRange";


        internal static class Boolean
        {
            /// <summary>
            /// These capitalised spellings are exactly the two strings that
            /// FrameParameterAssignment.Initialize upper-cases.
            /// </summary>
            public const string True = "True";
            public const string False = "False";
        }
    }
}
