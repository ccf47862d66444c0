using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Constants used to call complex functions in XYChart visu elements.
	/// </summary>
	[ReleasedClass]
	public static class XYChartComplexElementCallConstants
	{
		/// <summary>Sent once by target after all initial complex function objects are transmitted.</summary>
		public const int INITIALIZE = 0;
		/// <summary>Sent cyclically by target containing the curves data (required data plus optional data, e.g. length of show interval, min. and max. Y-axis value (range), etc.)</summary>
		public const int CURVES_DATA = 1;
	}

	/// <summary>
	/// Call ids continue the numbering of XYChartComplexElementCallConstants, so a new id must not
	/// reuse 0 or 1.
	/// </summary>
	[ReleasedClass]
	public static class XYChartComplexElementCallConstants2
	{
		/// <summary>transmitted once by target after all initial complex function objects are transmitted</summary>
		public const int STATIC_INITIALIZE = 2;
	}

	/// <summary>
	/// UPDATE takes 3, the next free id after STATIC_INITIALIZE.
	/// </summary>
	[ReleasedClass]
	public static class XYChartComplexElementCallConstants3
	{
		/// <summary>transmitted cyclically containing the updated static parameter (e.g. x/y interval)  by target</summary>
		public const int UPDATE = 3;
	}

	/// <summary>
	/// XYChart error constants.
	/// </summary>
	[ReleasedClass]
	public static class XYChartComplexElementCallErrors
	{
		/// <summary>
		/// No error reported by function.
		/// </summary>
		public const int NOERROR = 0;

		/// <summary>
		/// The function was called with an invalid call id.
		/// </summary>
		public const int INVALID_CALL = 1;

		/// <summary>
		/// The function was called with an invalid curve id.
		/// </summary>
		public const int INVALID_CURVE = 2;

		/// <summary>
		/// The function was called with an invalid array position.
		/// </summary>
		public const int INVALID_ARRAY_POS = 3;

		/// <summary>
		/// The coding of a string was invalid.
		/// </summary>
		public const int INVALID_CODING = 4;
	}

}
