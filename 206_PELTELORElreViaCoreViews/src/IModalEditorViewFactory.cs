/*
 * An editor view factory whose parameterless Create returns a modal editor view.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IModalEditorViewFactory : IEditorViewFactory
	{
		IModalEditorView Create ();
	}
}
