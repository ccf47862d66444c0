/*
 * Keeps attribute names as string constants, along with the literal text for true and false.
 */
namespace VisuUtilities
{
	internal static class Attributes
	{
		public const string EditorType = @"EditorType";
		public const string DefinedInHierarchicalInterface = @"DefinedInHierarchicalInterface";
		/// <summary>
		/// The value has a lowercase "d", unlike the AttributeValues.AssignDestination class, so
		/// compare against this exact string.
		/// </summary>
		public const string Assigndestination = @"Assigndestination";
		public const string ExpressionAllowed = @"ExpressionAllowed";
		public const string ConstantOrExpression = @"ConstantOrExpression";
		public const string UseTextListLocalization = @"UseTextListLocalization";
		public const string Visible = @"Visible";
		public const string VariableNameToGenerate = @"VariableNameToGenerate";
		public const string Html5ControlEditorType = @"Html5ControlEditorType";
		/// <summary>
		/// Built by joining strings, this gives "EditorType.Text", and the next line gives
		/// "EditorType.ArrayRange", so both change if EditorType does.
		/// </summary>
		public const string EditorTypeText = EditorType + @".Text";
		public const string EditorTypeArrayRange = EditorType + @".ArrayRange";

		/// <summary>
		/// Inside Attributes this name hides System.Boolean, though the bool keyword still works.
		/// </summary>
		internal static class Boolean
		{
			public const string True = @"True";
			public const string False = @"False";
		}
	}
}
