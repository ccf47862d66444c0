/*
 * Adds an initialization step that binds the editor view to its editor and to an implementation
 * object provider.
 */
namespace PELTELOR.ElreVia.Safety.NWLObject
{
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Views;

	[ReleasedInterface()]
	public interface INWLEditorView : IEditorView
	{
		void Initialize(IEditor pouEditor, INWLImplementationObjectProvider implObjectProvider);
	}
}
