/*
 * Adds an Initialize overload that also receives OK and Apply Button instances, so the view can
 * work with them.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IPropertiesEditorView2 : IPropertiesEditorView
	{
		void Initialize (IEditor editor, Button btOk, Button btApply);
	}
}
