
/*
 * Declares an undoable action with a description, undo, redo and optional merging.
 */
namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
	public interface IUndoableActionGAC
	{
		string Description { get; }
		bool Merge(IUndoableActionGAC action);
		object Redo();
		object Undo();
	}
}
