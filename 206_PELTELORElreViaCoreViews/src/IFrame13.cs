/*
 * Exposes the handler that adds, removes and checks info panels on editor views.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame13 : IFrame12
	{
		IEditorViewDecorationHandler EditorViewDecorationHandler { get; }
	}
}
