/*
 * Computes tool tip text from the original IHasToolTip it is given, so the result can derive from
 * or replace that text.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ICustomizedHasToolTip
	{
		string GetToolTipText (IHasToolTip originalStatusField);
	}
}
