/*
 * Concrete leaf nodes of the namespace tree, one type for each kind of exported variable. The
 * generic base stores the typed variable and registers the node with that variable. When
 * GE_V35_13_0 applies and symbol sets are configured, it also asks the model for read, write and
 * execute masks. Otherwise the masks keep their default of zero. Each sealed type forwards Visit
 * to the matching visitor overload. The call-property node also keeps a property index of its own.
 */
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal abstract class NameSpaceLeafNode<TExportedVariable> : NameSpaceLeafNode where TExportedVariable : AbstractExportedVariable
    {
        internal NameSpaceLeafNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode, TExportedVariable variable, SuffixType suffixType, string nameOverride = null)
            : base(model, parentNode, variable, suffixType, nameOverride)
        {
            this.VariableTyped = variable;
            variable.RegisterVariableNode(this);
            // Without this branch, all three masks stay zero.
            if (CompilerVersions.GE_V35_13_0 && model.SymbolSetHelper.SymbolSetsConfigured)
            {
                uint readMask, writeMask, execMask;
                model.GetSymbolSetRights(this, out readMask, out writeMask, out execMask);
                this.ReadMask = readMask;
                this.WriteMask = writeMask;
                this.ExecuteMask = execMask;
            }
        }

        internal override AbstractExportedVariable Variable
        {
            get { return this.VariableTyped; }
        }

        internal readonly TExportedVariable VariableTyped;
    }

    internal sealed class NameSpaceVariableNode : NameSpaceLeafNode<AbstractExportedVariable>
    {
        public NameSpaceVariableNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode, AbstractExportedVariable variable, string nameOverride = null)
            : base(model, parentNode, variable, SuffixType.Vars, nameOverride)
        {
        }

        internal override void Visit(INameSpaceTreeVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    internal sealed class NameSpaceDirectAddressVariableNode : NameSpaceLeafNode<AbstractExportedVariable>
    {
        public NameSpaceDirectAddressVariableNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode, AbstractExportedVariable variable, string nameOverride = null)
            : base(model, parentNode, variable, SuffixType.Vars, nameOverride)
        {
            // Copied from the variable once, at construction time.
            this.DirectAddress = variable.DirectAddress;
        }

        internal override void Visit(INameSpaceTreeVisitor visitor)
        {
            visitor.Visit(this);
        }
        
        internal readonly string DirectAddress;
    }

    internal sealed class NameSpaceVariablePropertyNode : NameSpaceLeafNode<ExportedVariablePropertyVariable>
    {
        public NameSpaceVariablePropertyNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode, ExportedVariablePropertyVariable variable, string nameOverride = null)
            : base(model, parentNode, variable, SuffixType.Vars, nameOverride)
        {
        }

        internal override void Visit(INameSpaceTreeVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    internal sealed class NameSpaceCallPropertyNode : NameSpaceLeafNode<ExportedCallPropertyVariable>
    {
        public NameSpaceCallPropertyNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode, ExportedCallPropertyVariable variable)
            : base(model, parentNode, variable, SuffixType.Vars)
        {
            // The MIN_VALUE marker stays until the parent's SortedChildren build calls
            // IncreaseYourCounter.
            PropertyNodeIndex = MIN_VALUE; // -2;
        }

        internal override void Visit(INameSpaceTreeVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// A call property is counted twice: the base gives it a leaf index, and this gives it a
        /// property index. For example, under a parent with LeafChildCount 3 and PropChildCount 0,
        /// it gets LeafNodeIndex 3 and PropertyNodeIndex 0, and the parent's counts become 4 and 1.
        /// </summary>
        public override void IncreaseYourCounter(AbstractNameSpaceContainerNode node)
        {
            base.IncreaseYourCounter(node); // call code in LeafNode
            this.PropertyNodeIndex = node.PropChildCount;
            node.PropChildCount += 1;
        }
        internal int PropertyNodeIndex { get; set; }
    }
}
