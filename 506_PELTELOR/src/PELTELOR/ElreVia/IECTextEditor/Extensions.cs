/*
 * Scales a Size's width and height by one float factor.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.IECTextEditor
{
	public static class Extensions
	{
		public static Size Multiply(this Size size, float factor)
		{
			// The int cast truncates toward zero, so width 3 times 0.5 gives 1.
			return new Size((int)(size.Width * factor), (int)(size.Height * factor));
		}
	}
}
