namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trend
{
	// The parts of a colour held as an ARGB number (in no part; written from the trend variable, which hands a gradient
	// colour's alpha to the generated code as its transparency).
	internal static class LongColorHelper
	{
		/// <summary>The alpha byte of an ARGB colour, e.g. 0x80FF0000 gives 0x80.</summary>
		internal static int GetAlpha(long color)
		{
			return (int)((color >> 24) & 0xFF);
		}
	}
}
