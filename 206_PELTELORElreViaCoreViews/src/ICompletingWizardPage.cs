/*
 * Declares a single parameterless check, answered as a bool, for whether the page is completely
 * configured.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ICompletingWizardPage
	{
		bool IsCompletelyConfigured();
	}
}
