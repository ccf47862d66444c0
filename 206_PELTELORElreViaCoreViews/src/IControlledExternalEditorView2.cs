/*
 * Adds a parameterless QueryClose, answered as a bool, to the controlled external editor view.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IControlledExternalEditorView2 : IControlledExternalEditorView
	{
		bool QueryClose ();
	}
}
