/*
 * Extends a variable declaration with read-only ConnMarkName, Qualifier and QualifiedName strings.
 */
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface ICFCRoutedConnMarkGlobVarDecl : IVarDeclaration2
    {
        string ConnMarkName { get; }
        string QualifiedName { get; }
        string Qualifier { get; }
    }
}
