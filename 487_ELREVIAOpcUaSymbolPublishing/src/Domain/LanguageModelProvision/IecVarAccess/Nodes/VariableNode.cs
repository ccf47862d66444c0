/*
 * Leaf of the symbol tree for one variable: parent branch, path and effective access are fixed at
 * construction, while TypeDesc is assigned later. The constructor takes father before displayName,
 * the reverse of BranchTreeNode.
 */
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes
{
    public class VariableNode : SymbolNode, IVariableNode
    {
        public IBranchTreeNode Father { get; }

        public string VariablePath { get; }

        public IIecVarAccessTypeDesc TypeDesc { get; set; }

        public SymbolAccess EffectiveAccess { get; }

        public VariableNode(IBranchTreeNode father, string displayName, string varPath, SymbolAccess access)
        {
            Father = father;
            VariablePath = varPath;
            DisplayName = displayName;
            EffectiveAccess = access;
        }
    }
}
