using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>This interface declares functions of an editor view specific to the release component NWLObject.</summary>
	[ReleasedInterface]
	public interface INWLEditorView: IEditorView
	{
		/// <summary>Sets the associated editor object and the implementation object provider.</summary>
		void Initialize(IEditor pouEditor, INWLImplementationObjectProvider implObjectProvider);
	}
}
