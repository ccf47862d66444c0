/*
 * Undo and Redo each return an object; Finish returns nothing.
 */
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IUndoAction
    {
        object Undo();
        object Redo();
        void Finish();
    }
}
