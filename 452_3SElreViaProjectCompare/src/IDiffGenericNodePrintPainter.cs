/*
 * Prints a diff node tree: Initialize it with a sentinel node and a font, then call PrintPage for
 * each page.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface IDiffGenericNodePrintPainter
	{
		void Initialize(IDiffGenericNode sentinel, Font font);
		bool PrintPage(Graphics g, Rectangle pageRect, ref int nConsumedHeight);
	}
}
