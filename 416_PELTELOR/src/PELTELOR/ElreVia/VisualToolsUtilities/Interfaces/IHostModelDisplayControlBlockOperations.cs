/*
 * Declares a BeginUpdate and EndUpdate pair plus a hook for deferred actions.
 */
namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
	public interface IHostModelDisplayControlBlockOperations
	{
		void BeginUpdate();
		void EndUpdate();
		void ExecuteOptionalDeferredActions();
	}
}
