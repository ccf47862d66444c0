using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SymbolConfigObject.Legacy;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// BranchNameSpace node.
    /// </summary>
    internal sealed class NameSpaceBranchNode : AbstractNameSpaceContainerNode
    {
        internal NameSpaceBranchNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode, string name, SuffixType suffix, AbstractExportedVariable positionVariable)
            : base(model, parentNode, name, suffix, positionVariable, NamespaceNodeFlags.NodeTypeBranchNode)
        {
            // MIN_VALUE marks a branch that has no index until its parent's SortedChildren is
            // built.
            BranchNodeIndex = MIN_VALUE; // -2
            // Symbol set masks apply only from compiler version 35.13.0 on, and only when symbol
            // sets are configured.
            if (CompilerVersions.GE_V35_13_0 && model.SymbolSetHelper.SymbolSetsConfigured)
            {
                SymbolSetBranchMask = model.GetSymbolSetMaskForNode(this);
            }
        }

        /// <summary>
        /// Accepts a visitor.
        /// </summary>
        /// <param name="visitor">The visitor to be accepted.</param>
        internal override void Visit(INameSpaceTreeVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Increase the nodes's branch counter.
        /// </summary>
        /// <param name="node">The node whose counter is to be increased.</param>
        public override void IncreaseYourCounter(AbstractNameSpaceContainerNode node)
        {
            // Takes the parent's current branch count as its index, then raises it, so branch
            // indexes run 0, 1, 2 in sorted order.
            this.BranchNodeIndex = node.BranchChildCount;
            node.BranchChildCount += 1;
        }

        internal int BranchNodeIndex { get; set; }
    }

}
