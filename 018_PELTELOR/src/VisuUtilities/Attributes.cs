/*
 * Holds attribute name strings and the True and False text values written with them.
 */
using System;

namespace VisuUtilities
{
	static class Attributes
	{
		public const string EditorType = "EditorType";
		public const string DefinedInHierarchicalInterface = "DefinedInHierarchicalInterface";
        /// <summary>
        /// Both the name and the value are spelled with a lower-case d, unlike the
        /// AssignDestination class in the attribute values.
        /// </summary>
        public const string Assigndestination = "Assigndestination";
        public const string ExpressionAllowed = "ExpressionAllowed";
        public const string ConstantOrExpression = "ConstantOrExpression";
        public const string UseTextListLocalization = "UseTextListLocalization";
        public const string Visible = "Visible";
        public const string VariableNameToGenerate = "VariableNameToGenerate";
        public const string Html5ControlEditorType = "Html5ControlEditorType";
        /// <summary>
        /// These two join EditorType, a dot and a suffix in one literal.
        /// </summary>
        public const string EditorTypeText = "EditorType.Text";
        public const string EditorTypeArrayRange = "EditorType.ArrayRange";
       

        /// <summary>
        /// Inside Attributes the nested name Boolean refers to this class, not to System.Boolean,
        /// which the using System directive would otherwise bring in.
        /// </summary>
        internal static class Boolean
		{
			public const string True = "True";
			public const string False = "False";
		}
	}
}
