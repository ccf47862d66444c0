/*
 * Finds the first open task configuration editor among the frame's views and gives out its stack
 * usage window's test automation helpers; each method returns false or null when no such editor is
 * open.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{
	using System.Linq;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.TaskConfig.StackUsage;

	[TypeGuid("55555555-a10e-499e-9712-5ac1f5d8a167")]
	public class StackUsageTestAutomationSupport : IStackUsageTestAutomationSupport
	{
		/// <summary>
		/// Makes the editor the active view and calls Select with fixed arguments; true only means
		/// an editor was found, not that the selection took effect.
		/// </summary>
		public bool EnsureStackUsagePageVisible()
		{
			TaskConfigEditor editor = APEnvironment.Engine.Frame.GetViews().OfType<TaskConfigEditor>().FirstOrDefault();
			if (editor == null)
			{
				return false;
			}
			APEnvironment.Engine.Frame.ActiveView = editor;
			editor.Select(22L, 0);
			return true;
		}

		public IStackUsagePresentationLayerTestAutomationSupport GetPresentationLayerTestAutomationSupport()
		{
			TaskConfigEditor editor = APEnvironment.Engine.Frame.GetViews().OfType<TaskConfigEditor>().FirstOrDefault();
			if (editor == null)
			{
				return null;
			}

			return editor.StackUsageWindow.PresentationLayerTestAutomationSupport;
		}

		public IStackUsageProcessingLogicTestAutomationSupport GetProcessingLogicTestAutomationSupport()
		{
			TaskConfigEditor editor = APEnvironment.Engine.Frame.GetViews().OfType<TaskConfigEditor>().FirstOrDefault();
			// The null-conditional chain also yields null when the editor has no stack usage
			// window, where the presentation-layer getter would throw.
			return editor?.StackUsageWindow?.ProcessingLogicTestAutomationSupport;
		}
	}

}
