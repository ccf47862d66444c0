/*
 * Text cell context with the base defaults: no input assistant.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public class EmptyTextCellContext : AbstractTextCellContext
    {
    }
}
