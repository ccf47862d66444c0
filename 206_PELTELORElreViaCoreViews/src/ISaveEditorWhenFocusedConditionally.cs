/*
 * Exposes one read-only bool, SaveEditor, for the implementer to answer.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ISaveEditorWhenFocusedConditionally
	{
		bool SaveEditor
		{
			get;
		}
	}
}
