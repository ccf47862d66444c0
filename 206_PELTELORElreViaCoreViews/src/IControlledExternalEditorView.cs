/*
 * Extends IEditorView with a System.Diagnostics.Process handle and parameterless Initialize and
 * Close operations.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IControlledExternalEditorView : IEditorView
	{
		Process Process { get; }
		void Initialize ();
		void Close ();
	}
}
