/*
 * Lets another available hotkeys provider be joined to this one.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IJoinableHotkeysProvider
	{
		void Join(IAvailableHotkeysProvider provider);
	}
}
