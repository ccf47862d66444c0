/*
 * Base of every namespace leaf node. It takes its name from nameOverride or else from the
 * variable's OrgName, and its flags come from the variable. The constructor marks the ancestors
 * with the namespace kind: an explicit variable namespace marks the parent upward, a modified
 * signature namespace and a standard namespace go through the parent's overrides, and then the POU
 * type flag is set. IncreaseYourCounter gives the leaf its position among its parent's leaves.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal abstract class NameSpaceLeafNode : NameSpaceTreeNode
    {
        internal NameSpaceLeafNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode, AbstractExportedVariable variable, SuffixType suffixType, string nameOverride = null)
            : base(model, parentNode, nameOverride ?? variable.Variable.OrgName, suffixType, variable, variable.NamespaceNodeFlags)
        {
            LeafNodeIndex = MIN_VALUE; // -2
            // note: do not check for "Has-Flag" here in case special leaf node types are used, 
            // which store special information!!!
            if (variable.ModifiedNameSpace != null)
            {
                // The marking starts at the direct parent and goes upward; the root ignores it.
                parentNode.SetFlagDownToRootNode(NamespaceNodeFlags.BranchNodeExplicitNamespace);
            }
            else if (variable.Parent.HasModifiedNamespace)
            {
                parentNode.SetModifiedSignatureNamespace(variable.Parent);
            }
            else
            {
                parentNode.SetStandardSignatureNamespace(variable.Parent);
            }
            SetSignatureType(variable.Parent);
        }

        /// <summary>
        /// Only the leaf and its direct parent get the POU type flag; ancestors above the parent do
        /// not. A POU type outside the six listed leaves the flags unchanged.
        /// </summary>
        internal void SetSignatureType(AbstractTopLevelSignature sig)
        {
            NamespaceNodeFlags nodeSigType;
            switch (sig.Signature.POUType)
            {
                case Core.LanguageModel.Operator.POU_GLOBAL_VARIABLES:
                    nodeSigType = NamespaceNodeFlags.SigTypeGvl;
                    break;
                case Core.LanguageModel.Operator.POU_PROGRAM:
                    nodeSigType = NamespaceNodeFlags.SigTypeProgram;
                    break;
                case Core.LanguageModel.Operator.POU_FUNCTION_BLOCK:
                    nodeSigType = NamespaceNodeFlags.SigTypeFB;
                    break;
                case Core.LanguageModel.Operator.POU_FUNCTION:
                    nodeSigType = NamespaceNodeFlags.SigTypeFunction;
                    break;
                case Core.LanguageModel.Operator.POU_METHOD:
                    nodeSigType = NamespaceNodeFlags.SigTypeMethod;
                    break;
                case Core.LanguageModel.Operator.POU_ACTION:
                    nodeSigType = NamespaceNodeFlags.SigTypeAction;
                    break;
                default:
                    return;
            }
            this.NamespaceNodeFlagsValue |= nodeSigType;
            this.ParentNode.NamespaceNodeFlagsValue |= nodeSigType;
        }

        internal abstract AbstractExportedVariable Variable { get; }
        internal int LeafNodeIndex { get; set; }

        internal uint ReadMask { get; set; }
        internal uint WriteMask { get; set; }
        internal uint ExecuteMask { get; set; }

        public override void IncreaseYourCounter(AbstractNameSpaceContainerNode node)
        {
            // Called once during the parent's SortedChildren build, so leaves are numbered 0, 1, 2
            // … in sorted order, counting leaves only.
            this.LeafNodeIndex = node.LeafChildCount;
            node.LeafChildCount += 1;
        }
    }
}
