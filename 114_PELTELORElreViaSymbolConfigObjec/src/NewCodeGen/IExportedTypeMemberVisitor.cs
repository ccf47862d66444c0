/*
 * Visitor over the exported type member kinds, with one Visit overload per kind so that an
 * implementation handles each kind in its own method without type checks.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal interface IExportedTypeMemberVisitor
    {
        void Visit(ExportedCallPropertyTypeMember exportedCallPropertyTypeMember);
        void Visit(ExportedVariablePropertyTypeMember exportedCallPropertyTypeMember);
        void Visit(ExportedTypeMember exportedTypeMember);
        void Visit(ExportedParameterTypeMember exportedTypeMember);
        void Visit(ExportedExecutableTypeMember exportedExecutableTypeMember);
    }
}
