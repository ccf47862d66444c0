/*
 * A status field that draws itself into a given Graphics and rectangle and reports through
 * NeedsRedraw whether it must be drawn again.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IOwnerDrawnStatusField : IStatusField
	{
		void Draw (Graphics g, Rectangle rect);
		bool NeedsRedraw { get; }
	}
}
