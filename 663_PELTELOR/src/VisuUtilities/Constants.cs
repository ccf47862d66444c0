/*
 * Groups shared constants by subject in nested static classes: description attribute names and
 * their allowed values, integer sort flags for type nodes, vendor identifiers, font counts, IEC
 * structure and code generation variable names, and CSS generic font family keywords. None of it
 * holds logic or state, so a value changed here changes every comparison that uses it.
 */
#region Using Directives

#region Standard namespaces

using System;

using System.Windows.Forms;
using System.Drawing;
#endregion

#endregion

namespace VisuUtilities
{
    internal static class Attributes
    {
        public const string EditorType = "EditorType";
        public const string DefinedInHierarchicalInterface = "DefinedInHierarchicalInterface";
        public const string Assigndestination = "Assigndestination";
        public const string ExpressionAllowed = "ExpressionAllowed";
        public const string ConstantOrExpression = "ConstantOrExpression";
        public const string UseTextListLocalization = "UseTextListLocalization";
        public const string Visible = "Visible";
        public const string VariableNameToGenerate = "VariableNameToGenerate";
        public const string Html5ControlEditorType = "Html5ControlEditorType";
        /// <summary>
        /// Dotted forms that join the EditorType attribute name with a value; they are separate
        /// literals, not built from EditorType, so both must be edited together.
        /// </summary>
        public const string EditorTypeText = "EditorType.Text";
        public const string EditorTypeArrayRange = "EditorType.ArrayRange";

        internal static class Boolean
        {
            /// <summary>
            /// These match the text that bool.ToString() produces, capital first letter included,
            /// so attribute values written from a .NET bool compare equal to them.
            /// </summary>
            public const string True = "True";
            public const string False = "False";
        }
    }

    internal static class AttributeValues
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

    internal static class TypeNodeSortFlags
    {
        /// <summary>
        /// Type nodes are sorted to the front if they have an attribute "ElementName".
        /// </summary>
        public const int SORT_FLAG_ELEMENT_NAME = 10;

        /// <summary>
        /// Composite type nodes are sorted to the front if they contain a sub-node (or sub-sub node) with an "ElementName"
        /// attribute.
        /// </summary>
        public const int SORT_FLAG_ELEMENT_TYPE = 20;

        public const int SORT_FLAG_FRAME_REFERENCES = 80;
    }

    /// <summary>
    /// Constants for vendor name usage
    /// </summary>
    internal static class VendorNameConstants
    {
        public const string OLD_VENDOR_ID = "3s-smart software solutions gmbh";
        public const string DEFAULT_VENDOR_ID = "elrevia";
    }

    internal static class VisualObjectConstants
    {
        internal const int TOTAL_NUMBER_OF_FONTS = 10;
        internal const int INITIAL_NUMBER_OF_FONTROWS = 4;
    }

    internal static class IecStructureNames
    {
        public const string Font = "VisuStructFont";
        /// <summary>
        /// The value is spelled VisuFbComboBoxArray with a capital B while the member name uses a
        /// lowercase b; matching uses the value.
        /// </summary>
        public const string VisuFbComboboxArray = "VisuFbComboBoxArray";
        public const string VisuFbElemTable = "VisuFbElemTable";
    }

    internal static class CodeGenerationVariables
    {
        public const string Visu = "Visu";
        public const string Container = "Container";
    }

    /// <summary>
    /// These are the CSS generic font family keywords, which CSS expects lowercase and unquoted;
    /// quoting one would turn it into an ordinary family name.
    /// </summary>
    internal static class CSS_FontFamily
    {
        public const string SERIF = "serif";
        public const string SANS_SERIF = "sans-serif";
        public const string MONOSPACE = "monospace";
        public const string SYSTEM_UI = "system-ui";
        public const string UI_SERIF = "ui-serif";
        public const string UI_SANS_SERIF = "ui-sans-serif";
        public const string UI_MONOSPACE = "ui-monospace";        
    }
}
