/*
 * Gets and sets a selection made of several SourceRange values, the multi-range form of
 * IEditorView's single Select and GetSelection.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ISupportsMultiSelection
	{
		IEnumerable<SourceRange> GetSelection ();
		void Select (IEnumerable<SourceRange> selection);
	}
}
