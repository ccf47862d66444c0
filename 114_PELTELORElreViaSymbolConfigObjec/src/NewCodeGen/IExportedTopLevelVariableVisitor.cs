/*
 * Visitor over the exported top-level variable kinds, with one Visit overload per kind so that an
 * implementation handles each kind in its own method without type checks.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal interface IExportedTopLevelVariableVisitor
    {
        void Visit(ExportedCallPropertyVariable exportedCallPropertyVariable);
        void Visit(ExportedVariablePropertyVariable exportedVariablePropertyVariable);
        void Visit(ExportedVariable exportedVariable);
        void Visit(ExportedStaticVariable exportedCallPropertyVariable);
        void Visit(ExportedExecutableVariable exportedExecutableVariable);
    }
}
