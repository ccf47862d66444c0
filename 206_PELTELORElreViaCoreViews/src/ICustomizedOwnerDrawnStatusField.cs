/*
 * Mirrors IOwnerDrawnStatusField's Draw and NeedsRedraw as methods that each receive the original
 * field, so drawing into the given Graphics and rectangle can consult or replace it.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ICustomizedOwnerDrawnStatusField : ICustomizedStatusField
	{
		void Draw (IOwnerDrawnStatusField originalStatusField, Graphics g, Rectangle rect);
		bool NeedsRedraw (IOwnerDrawnStatusField originalStatusField);
	}
}
