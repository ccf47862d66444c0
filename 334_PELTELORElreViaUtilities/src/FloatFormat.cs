using System.Globalization;

namespace PELTELOR.ElreVia.Utilities
{
	/// <summary>
	/// Writes floating point values as text that the IEC code and the editors read back (in no part: written from its
	/// callers, the XY chart's code generation of part 666, which writes axis limits, rotation angles and level line
	/// values into the generated code, and the XY chart's editors of part 663, which show them and parse them again).
	/// </summary>
	public static class FloatFormat
	{
		/// <summary>
		/// The value in free format: as many digits as it takes to read the same value back, a point as the decimal
		/// separator whatever the culture (2.4, not 2,4).
		/// </summary>
		public static string Free(double value)
		{
			return value.ToString("R", CultureInfo.InvariantCulture);
		}
	}
}
