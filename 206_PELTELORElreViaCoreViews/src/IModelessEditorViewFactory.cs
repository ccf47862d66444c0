/*
 * An editor view factory whose parameterless Create returns an IEditorView, the counterpart of
 * IModalEditorViewFactory.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IModelessEditorViewFactory : IEditorViewFactory
	{
		IEditorView Create ();
	}
}
