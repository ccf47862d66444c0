/*
 * Visitor over namespace tree nodes: the root, branches, variables, direct-address variables, and
 * call and variable properties each get their own Visit overload.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal interface INameSpaceTreeVisitor
    {
        void Visit(NameSpaceRootNode rootNode);
        void Visit(NameSpaceBranchNode containerNode);
        void Visit(NameSpaceVariableNode variableNode);
        void Visit(NameSpaceDirectAddressVariableNode directAddressVariableNode);
        void Visit(NameSpaceCallPropertyNode propertyNode);
        void Visit(NameSpaceVariablePropertyNode propertyNode);
    }
}
