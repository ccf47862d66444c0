/*
 * Exposes read-only tool tip text; ICustomizedHasToolTip receives such an object to compute its
 * own text.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IHasToolTip
	{
		string ToolTipText { get; }
	}
}
