/*
 * Input assistant category whose list of visualization usage types is set together with an include
 * flag.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IInputAssistantCategoryVisuInLibrarySelect : IInputAssistantCategory
	{
		void SetList(bool include, VisualUsageType[] list);
    }
}
