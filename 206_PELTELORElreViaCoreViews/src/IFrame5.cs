/*
 * Adds lookup of a view's IViewInfo and a visibility check that accepts views and editor views
 * alike.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame5 : IFrame4
	{
		IViewInfo GetViewInfo (IView view);
		bool IsVisible (IView viewOrEditorView);
	}
}
