namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Which of the XY chart's settings an editor value belongs to, when the XY chart's element initialization converts it
	/// to the value the runtime expects (GetEnumValueRT): background, axis background, gradient, image, zero line, pen
	/// style, grid, axis position, axis options, level line label position and cursor type.
	/// </summary>
	public enum EXYEnumForConversion
	{
		XY_ENUM_BGTYPE,
		XY_ENUM_AXBGTYPE,
		XY_ENUM_GRADIENTTYPE,
		XY_ENUM_IMAGETYPE,
		XY_ENUM_ZEROLINETYPE,
		XY_ENUM_PENSTYLE,
		XY_ENUM_GRIDTYPE,
		XY_ENUM_AXISPOS,
		XY_ENUM_OPTIONS,
		XY_ENUM_LVLLABELPOS,
		XY_ENUM_CURSORTYPE,
	}
}
