/*
 * Adds a settable view in front for any IView, next to IFrame's EditorViewInFront for editor views
 * only.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame15 : IFrame14
	{
		IView ViewInFront { get; set; }
	}
}
