/*
 * A properties editor view that is initialized with an editor and exposes the Windows Forms
 * control it shows.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IPropertiesEditorView
	{
		void Initialize (IEditor editor);
		Control Control { get; }
	}
}
