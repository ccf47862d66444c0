/*
 * Root of the namespace tree and the entry point for building it. Add walks each variable's
 * effective namespace, reuses existing branches or creates missing ones, and then lets a nested
 * visitor create the matching leaf under the last container. It also absorbs the signature's
 * comments there and records whether any variable had a modified namespace. The root ends every
 * upward flag walk by overriding the flag setters with no-ops. It refuses to be counted as a
 * child, and it can name a single child container as a virtual root.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal sealed class NameSpaceRootNode : AbstractNameSpaceContainerNode
    {
        internal NameSpaceRootNode(SymbolConfigDataModel model)
            : base(model, null, ROOT_NODE_NAME, SuffixType.Root, null, NamespaceNodeFlags.NodeTypeBranchNode | NamespaceNodeFlags.BranchNodeImplicitRootNode)
        {
            if (CompilerVersions.GE_V35_13_0 && model.SymbolSetHelper.SymbolSetsConfigured)
            {
                // Without symbol sets, the root mask keeps its default of zero.
                SymbolSetRootBranchmask = model.SymbolSetHelper.GetSignatureSymbolSetRootMask();
            }
        }

        /// <summary>
        /// For example, adding a variable with the namespace App, Motor to an empty tree creates
        /// branch App under the root and branch Motor under App, and places the leaf under Motor.
        /// </summary>
        internal void Add(AbstractExportedVariable variable)
        {
            AbstractNameSpaceContainerNode curParentNode = this;
            foreach (string curNode in variable.EffectiveNameSpace)
            {
                NameSpaceTreeNode existingChild;
                // The lookup is case-insensitive, so differently cased segments lead into the same
                // branch.
                if (!curParentNode.ChildrenByName.TryGetValue(curNode, out existingChild))
                {
                    // node not found, create branch
                    curParentNode = new NameSpaceBranchNode(this.Model, curParentNode, curNode, SuffixType.Branches, variable);
                }
                else if (existingChild as NameSpaceBranchNode != null)
                {
                    curParentNode = (existingChild as NameSpaceBranchNode);
                }
                else
                {
                    // A leaf already holds this segment, so the walk stays at the current
                    // container and continues with the next segment.
                    Model.AddMessage("Path conflict at " + existingChild.GetFullPath(), variable.Parent.Signature, variable.Variable, Severity.Error);
                }
            }
            System.Diagnostics.Trace.Assert(curParentNode != null);
            var visitor = new CreateVisitor(Model, curParentNode);
            // The visitor creates the leaf under curParentNode. The leaf's own constructor sets
            // the namespace flags and registers the node with the variable.
            variable.Visit(visitor);
            // Comments from a variable whose namespace was modified are not absorbed.
            if (!variable.HasModifiedNameSpace)
                curParentNode.AbsorbComment(variable.Parent);
            ChildrenHaveModifiedNameSpaces |= variable.HasModifiedNameSpace;
        }

        internal uint SymbolSetRootBranchmask { get; set; }

        internal bool ChildrenHaveModifiedNameSpaces { get; private set; }

        internal override NameSpaceRootNode RootNode { get { return this; } }


        /// <summary>
        /// Returns the root's only child as the root when that child is a container. It falls back
        /// to the root itself if there are several children or none, if the only child is a leaf,
        /// if it is the empty-name node, if it has an explicit namespace, if it holds program
        /// variables, or if it carries runtime comments while branch attributes are written.
        /// </summary>
        internal AbstractNameSpaceContainerNode VirtualOrRealRootNode
        {
            get
            {
                if (ChildrenByName.Count != 1)
                    return this;
                var firstChild = ChildrenByName.Values.First() as AbstractNameSpaceContainerNode;
                if (firstChild == null)
                    return this;

                if (firstChild.Name == AbstractTopLevelSignature.EMPTY_NODE_NAME)
                    return this;

                if (firstChild.NamespaceNodeFlagsValue.HasFlag(NamespaceNodeFlags.BranchNodeExplicitNamespace))
                    return this;
                if (firstChild.NamespaceNodeFlagsValue.HasFlag(NamespaceNodeFlags.SigTypeProgram))
                    return this;
                if (Model.WriteAttributesForBranchNodes && firstChild.CommentsOrAttributesForRuntimeCount > 0)
                    return this;
                return firstChild;
            }
        }

        internal string GetUniqueVariableName(string baseName)
        {
            return Model.GetUniqueVariableName(baseName);
        }

        internal override void Visit(INameSpaceTreeVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Children are counted during their parent's SortedChildren build, and the root never
        /// appears in a child list, so reaching this is an error.
        /// </summary>
        public override void IncreaseYourCounter(AbstractNameSpaceContainerNode node)
        {
            // root node never increases a counter
            throw new InvalidOperationException("root node cannot be child of other node!");
        }

        internal override void SetStandardSignatureNamespace(AbstractTopLevelSignature sig)
        {
            // do nothing
        }

        internal override void SetModifiedSignatureNamespace(AbstractTopLevelSignature sig)
        {
            // do nothing
        }

        /// <summary>
        /// These no-ops end the upward recursion of the flag setters, so the root itself never
        /// receives these flags.
        /// </summary>
        internal override void SetFlagDownToRootNode(NamespaceNodeFlags flag)
        {
            // do nothing
        }

        internal override void SetFlagDownToRootNode(NamespaceNodeFlags limitedFlags, int levels, NamespaceNodeFlags remainingFlags)
        {
            // do nothing
        }

        internal const string ROOT_NODE_NAME = "ROOT__NODE";

        /// <summary>
        /// Picks the leaf type from the kind of exported variable. Each Visit creates that leaf
        /// under the container given at construction.
        /// </summary>
        sealed class CreateVisitor : IExportedTopLevelVariableVisitor
        {
            readonly SymbolConfigDataModel _model;
            readonly AbstractNameSpaceContainerNode _parentNode;
            NameSpaceLeafNode _instance;

            public CreateVisitor(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode)
            {
                _model = model;
                _parentNode = parentNode;
                _instance = null;
            }

            public NameSpaceLeafNode Instance
            {
                get { return _instance; }
            }

            public void Visit(ExportedCallPropertyVariable exportedCallPropertyVariable)
            {
                _instance = new NameSpaceCallPropertyNode(_model, _parentNode, exportedCallPropertyVariable);
            }

            public void Visit(ExportedVariable exportedVariable)
            {
                // Plain and static variables become direct-address nodes when they have a direct
                // address, and ordinary variable nodes otherwise.
                if (exportedVariable.HasDirectAddress)
                {
                    _instance = new NameSpaceDirectAddressVariableNode(_model, _parentNode, exportedVariable);
                }
                else
                {
                    _instance = new NameSpaceVariableNode(_model, _parentNode, exportedVariable);
                }
            }

            public void Visit(ExportedStaticVariable exportedStaticVariable)
            {
                if (exportedStaticVariable.HasDirectAddress)
                {
                    _instance = new NameSpaceDirectAddressVariableNode(_model, _parentNode, exportedStaticVariable);
                }
                else
                {
                    _instance = new NameSpaceVariableNode(_model, _parentNode, exportedStaticVariable);
                }
            }

            public void Visit(ExportedExecutableVariable exportedExecutableVariable)
            {
                // temp subnode for call variable
                _instance = new NameSpaceVariableNode(_model, _parentNode, exportedExecutableVariable, exportedExecutableVariable.ExecutableSignature.Name);
            }

            public void Visit(ExportedVariablePropertyVariable exportedVariablePropertyVariable)
            {
                _instance = new NameSpaceVariablePropertyNode(_model, _parentNode, exportedVariablePropertyVariable);
            }
        }
    }
}
