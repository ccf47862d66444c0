/*
 * Holds the XYChart element name, the string m_StaticPosition and the style entry names the chart
 * uses, with each color name followed by a uint default value for it.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	[ReleasedClass]
	public static class XYChartVisualElementsNames
	{
		public const string ELEM_NAME = "XYChart";
		
		public const string STATIC_POSITION = "m_StaticPosition";

		/// <summary>
		/// Each *_VALUE constant pairs with the string just above it; the second background and the
		/// axis background share the same default value.
		/// </summary>
		public const string COLOR_BACKGROUND_FIRST = @"Element-XYChart-Background-FirstColor";
		public const uint COLOR_BACKGROUND_FIRST_VALUE = 0xFFFFFFFF;
		public const string COLOR_BACKGROUND_SECOND = @"Element-XYChart-Background-SecondColor";
		public const uint COLOR_BACKGROUND_SECOND_VALUE = 0xFFE6E6E6;
		public const string COLOR_AXIS_BACKGROUND = @"Element-XYChart-Axis-Background-Color";
		public const uint COLOR_AXIS_BACKGROUND_VALUE = 0xFFE6E6E6;
		public const string COLOR_AXIS_LABEL = @"Element-XYChart-Axis-Label-Color";
		public const uint COLOR_AXIS_LABEL_VALUE = 0xFF636363;
		public const string COLOR_MAIN_CURSOR = @"Element-XYChart-Main-CursorColor";
		public const uint COLOR_MAIN_CURSOR_VALUE = 0xFF00F3FF;
		public const string COLOR_SECONDARY_CURSOR = @"Element-XYChart-Secondary-CursorColor";
		public const uint COLOR_SECONDARY_CURSOR_VALUE = 0xFF0079FF;

		public const string COLOR_ELEMENT_BASE = @"Element-Control-Color";
		public const uint COLOR_ELEMENT_BASE_VALUE = 0xFFCCCCCC;
		/// <summary>
		/// Font-Standard has no paired default value, unlike the color entries.
		/// </summary>
		public const string FONT_STANDARD = "Font-Standard";
	}
}
