/*
 * Represents an inner node of the symbol tree, holding child variable nodes and child branches in
 * two lists that are exposed only as sequences, so additions go through AddVariableNode and
 * AddBranch. NodeFlags is a bit set: every instance gets BP_BRANCH when built, and one built with
 * a null father also gets BP_ROOT.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes
{
    public class BranchTreeNode : SymbolNode, IBranchTreeNode
    {
        private readonly LList<IVariableNode> _variables;
        private readonly LList<IBranchTreeNode> _branches;

        public string ChildrenVarName { get; set; }

        public IEnumerable<IVariableNode> VariableNodes => _variables;

        public IEnumerable<IBranchTreeNode> Branches => _branches;

        public IBranchTreeNode Father { get; }

        public NamespaceNodeFlags NodeFlags { get; private set; }

        public BranchTreeNode(string displayName, IBranchTreeNode father)
        {
            DisplayName = displayName;
            Father = father;
            _variables = new LList<IVariableNode>();
            _branches = new LList<IBranchTreeNode>();
            // Must run after Father is assigned, because the root flag is decided by a null
            // Father.
            InitFlags();
        }

        private void InitFlags()
        {
            SetNodeFlag(NamespaceNodeFlags.BP_BRANCH, true);
            if (Father == null)
            {
                SetNodeFlag(NamespaceNodeFlags.BP_ROOT, true);
            }
        }

        public void AddVariableNode(IVariableNode variable)
        {
            _variables.Add(variable);
        }

        /// <summary>
        /// Does not set the child's Father; a node's father comes only from its constructor.
        /// </summary>
        public void AddBranch(IBranchTreeNode node)
        {
            _branches.Add(node);
        }

        /// <summary>
        /// flags may combine several bits: true ORs them in, false clears only those bits, so
        /// clearing BP_ROOT on a root still leaves BP_BRANCH set.
        /// </summary>
        public void SetNodeFlag(NamespaceNodeFlags flags, bool bSetTrue)
        {
            if (bSetTrue)
            {
                NodeFlags |= flags;
            }
            else
            {
                NodeFlags &= ~flags;
            }
        }
    }
}
