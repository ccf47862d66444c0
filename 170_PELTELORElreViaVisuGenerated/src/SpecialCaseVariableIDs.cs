namespace PELTELOR.ElreVia.VisuGenerated
{
	/// <summary>
	/// IDs of known special case variables.
	/// </summary>
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	[PELTELOR.ElreVia.Core.Components.ReleasedClass]
	public static class SpecialCaseVariableIDs
	{
		/// <summary>
		/// ID of the INPUT_HANDLER variable.
		/// </summary>
		public const long INPUT_HANDLER = 9223372036854775793L;

		/// <summary>
		/// ID of the special case variable "CHILD_ELEMENT_LIST_ELEMENT_ARRAY" representing the elements of the visu element.
		/// </summary>
		public const long CHILD_ELEMENT_LIST_ELEMENT_ARRAY = 9223372036854775794L;

		/// <summary>
		/// ID of the special case variable "CHILD_ELEMENT_LIST_ARRAY_SIZE" representing the number of elements.
		/// </summary>
		public const long CHILD_ELEMENT_LIST_ARRAY_SIZE = 9223372036854775795L;

		/// <summary>
		/// ID of the special case variable "CHILD_ELEMENT_LIST_ELEMENT_ID_ARRAY" representing the element IDs of the visu element.
		/// </summary>
		public const long CHILD_ELEMENT_LIST_ELEMENT_ID_ARRAY = 9223372036854775796L;
	}
}
