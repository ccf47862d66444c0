/*
 * Holds the children of a namespace tree node that can contain other nodes, and derives from them
 * the data that later readers of the tree use. Children are registered by name through Add, with
 * names compared case-insensitively. On the first read of SortedChildren they are sorted, numbered
 * and asked to raise this node's branch, leaf or property counter, and that cached list is reused
 * afterwards. AbsorbComment merges a signature's comments and attributes into sorted sets and
 * keeps a runtime count that can mark the parent. Namespace flags travel from a node up toward the
 * root through the recursive SetFlagDownToRootNode overloads, which the root ends by doing
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal abstract class AbstractNameSpaceContainerNode : NameSpaceTreeNode
    {
        /// <summary>
        /// Keys are compared with OrdinalIgnoreCase, so "Motor" and "MOTOR" are the same child
        /// name, and adding the second one takes the conflict path in Add.
        /// </summary>
        internal readonly LDictionary<string, NameSpaceTreeNode> ChildrenByName = new LDictionary<string, NameSpaceTreeNode>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Built once, on the first read of SortedChildren, and never rebuilt, so children added
        /// after that read are not in it; the assert in SortedChildren catches that.
        /// </summary>
        LList<NameSpaceTreeNode> _sortedChildren;

        /// <summary>
        /// These three counters start at zero and are filled by the children's IncreaseYourCounter
        /// calls while SortedChildren is built. A call-property leaf raises both LeafChildCount and
        /// PropChildCount.
        /// </summary>
        internal int BranchChildCount { get; set; }
        internal int LeafChildCount { get; set; }
        internal int PropChildCount { get; set; }

        internal uint SymbolSetBranchMask { get; set; }
        /// <summary>
        /// Set by Add and again while sorting; it is only ever OR-ed to true, never cleared.
        /// </summary>
        internal bool HasHiddenChildren { get; private set; }

        /// <summary>Variable- und Typeninformationen und Kommentare/Attributes</summary>
        internal SortedSet<Attribute> NormalComments;
        /// <summary>Dokuinformationen</summary>
        internal SortedSet<Attribute> DocuComments;
        internal SortedSet<Attribute> Attributes;

        /// <summary>
        /// Counts only the comments and attributes that were newly added while
        /// WriteAttributesForBranchNodes and the matching Include flag were on.
        /// CommentsAndAttributesForRuntime yields nothing while it is zero.
        /// </summary>
        internal int CommentsOrAttributesForRuntimeCount { get; private set; }

        /// <summary>
        /// Set on the parent by AbsorbComment when this node's runtime count first leaves zero; it
        /// is never reset.
        /// </summary>
        internal bool HasChildrenWithCommentsOrAttributesForRuntime { get; private set; }

        internal AbstractNameSpaceContainerNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode, string name, SuffixType suffix, AbstractExportedVariable positionVariable, NamespaceNodeFlags baseNodeFlags)
            : base(model, parentNode, name, suffix, positionVariable, baseNodeFlags)
        {
        }

        /// <summary>
        /// Reading this builds SortedChildren if needed. Because the build enforces that hidden
        /// children come last, the visible children form a leading run of the sorted list.
        /// </summary>
        internal IEnumerable<NameSpaceTreeNode> VisibleChildren
        {
            get
            {
                foreach( NameSpaceTreeNode subNode in SortedChildren )
                {
                    if( !subNode.Hidden )
                        yield return subNode;
                }
            }
        }

        internal LList<NameSpaceTreeNode> SortedChildren
        {
            get
            {
                // The first read does the whole job: it copies the children, sorts them with the
                // comparison chosen by CompareEntriesByLowerCaseName, and gives each child its
                // position as InterfaceIndex.
                if( _sortedChildren == null )
                {
                    _sortedChildren = new LList<NameSpaceTreeNode>(ChildrenByName.Values);
                    _sortedChildren.Sort(CompareEntriesByLowerCaseName);
                    bool hidden = false;
                    for( int index = 0; index < _sortedChildren.Count; index++ )
                    {
                        NameSpaceTreeNode child = _sortedChildren[index];
                        child.InterfaceIndex = index;
                        // Each child adds itself to this node's matching counter and takes that
                        // count as its own index. Because this runs only once, each child is
                        // counted exactly once.
                        child.IncreaseYourCounter(this);
                        // The sort order must put every hidden child after every visible one. For
                        // example, visible A, hidden B, visible C throws here when C is reached.
                        if( hidden && !child.Hidden )
                            throw new InvalidOperationException("Internal error: visible nodes after hidden nodes!");
                        hidden = child.Hidden;

                        HasHiddenChildren |= child.Hidden;
                    }
                }
                // Fails if children were added after the list was cached, because the cache would
                // then be shorter than ChildrenByName.
                Trace.Assert(_sortedChildren.Count == ChildrenByName.Count);
                return _sortedChildren;
            }
        }

        /// <summary>
        /// On a name clash, the node already stored is kept and the new one is dropped. An error
        /// names the full path, followed by one message for each side that has a PositionVariable.
        /// </summary>
        public void Add(NameSpaceTreeNode newNode)
        {
            try
            {
                ChildrenByName.Add(newNode.Name, newNode);
                HasHiddenChildren |= newNode.Hidden;
            }
            catch (ArgumentException)
            {
                Model.AddMessage("Path conflict at " + newNode.GetFullPath(), Severity.Error);
                if (newNode.PositionVariable != null)
                    Model.AddMessage("Conflicting variable: " + newNode.PositionVariable.Name, newNode.PositionVariable.Parent.Signature, newNode.PositionVariable.Variable, Severity.Error);
                var otherNode = ChildrenByName[newNode.Name];
                if (otherNode.PositionVariable != null)
                    Model.AddMessage("Conflicting variable: " + otherNode.PositionVariable.Name, otherNode.PositionVariable.Parent.Signature, otherNode.PositionVariable.Variable, Severity.Error);
            }
        }

        /// <summary>
        /// Picks the sort comparison from the CompilerVersions flags. With GE_V35_7_51 set, it
        /// compares LowerCaseName ordinally. With only GE_V35_7_0 set, it uses string.CompareTo,
        /// which is culture-sensitive. Otherwise it uses the Legacy comparer on Name. The chosen
        /// order fixes both InterfaceIndex and the hidden-last check.
        /// </summary>
        static Comparison<NameSpaceTreeNode> CompareEntriesByLowerCaseName
        {
            get
            {
                if (CompilerVersions.GE_V35_7_51)
                    return CompareEntriesByLowerCaseNameFixed;  // Fix for bug #16650
                if (CompilerVersions.GE_V35_7_0)
                    return CompareEntriesByLowerCaseNameBroken; // Bug 16650: unexpected sort order on .NET 4 (because of implicit culture specific comparison)
                return CompareEntriesByNameLt3570;              // Bug 15034: sorting by name!
            }
        }

        static int CompareEntriesByLowerCaseNameFixed(NameSpaceTreeNode x, NameSpaceTreeNode y)
        {
            return StringComparer.Ordinal.Compare(x.LowerCaseName, y.LowerCaseName);
        }

        static int CompareEntriesByLowerCaseNameBroken(NameSpaceTreeNode x, NameSpaceTreeNode y)
        {
            return x.LowerCaseName.CompareTo(y.LowerCaseName);
        }

        static int CompareEntriesByNameLt3570(NameSpaceTreeNode x, NameSpaceTreeNode y)
        {
            return Legacy.SymbolPathEntryComparer.CompareNames(x.Name, y.Name);
        }

        /// <summary>
        /// Yields the attributes first, then the normal comments, then the documentation comments,
        /// and each group only when its Model Include flag is on. Each set comes out in its
        /// SortedSet order.
        /// </summary>
        internal IEnumerable<Attribute> CommentsAndAttributesForRuntime
        {
            get
            {
                if (CommentsOrAttributesForRuntimeCount == 0)
                    yield break;
                if(Model.IncludeAttributesInRuntime && Attributes != null)
                {
                    foreach (Attribute att in Attributes)
                        yield return att;
                }
                if(Model.IncludeCommentsInRuntime)
                {
                    if(NormalComments != null)
                    {
                        foreach (Attribute att in NormalComments)
                            yield return att;
                    }
                    if(DocuComments != null)
                    {
                        foreach (Attribute att in DocuComments)
                            yield return att;
                    }
                }

            }
        }

        /// <summary>
        /// Each comment or attribute set is created on first need. Because SortedSet.Add returns
        /// false for a duplicate, the same entry absorbed from several signatures is stored and
        /// counted only once.
        /// </summary>
        internal void AbsorbComment(AbstractTopLevelSignature absTLSig)
        {
            var commentsAndAttributes = absTLSig.CommentsAndAttributes;
            if (commentsAndAttributes == null)
                return;
            if(commentsAndAttributes.DocuComment.HasValue)
            {
                if (DocuComments == null)
                    DocuComments = new SortedSet<Attribute>();
                if(DocuComments.Add(commentsAndAttributes.DocuComment.Value))
                {
                    // The runtime count grows only when branch-node attributes are written and
                    // comments go to the runtime. Otherwise the comment is stored but never
                    // counted.
                    if (Model.WriteAttributesForBranchNodes && Model.IncludeCommentsInRuntime)
                    {
                        CommentsOrAttributesForRuntimeCount += 1;
                        // A count of exactly 1 right after the increment means the count was zero
                        // before, so the parent is marked only on that first transition.
                        if (CommentsOrAttributesForRuntimeCount == 1 && ParentNode != null)
                            ParentNode.HasChildrenWithCommentsOrAttributesForRuntime = true;
                    }
                }
            }
            if (commentsAndAttributes.NormalComment.HasValue)
            {
                if (NormalComments == null)
                    NormalComments = new SortedSet<Attribute>();
                if (NormalComments.Add(commentsAndAttributes.NormalComment.Value))
                {
                    if (Model.WriteAttributesForBranchNodes && Model.IncludeCommentsInRuntime)
                    {
                        CommentsOrAttributesForRuntimeCount += 1;
                        if (CommentsOrAttributesForRuntimeCount == 1 && ParentNode != null)
                            ParentNode.HasChildrenWithCommentsOrAttributesForRuntime = true;
                    }
                }
            }
            if(commentsAndAttributes.AttributeList.Count > 0)
            {
                int attributesAdded = 0;
                if (Attributes == null)
                    Attributes = new SortedSet<Attribute>();
                foreach (Attribute a in commentsAndAttributes.AttributeList)
                {
                    if (Attributes.Add(a))
                        attributesAdded++;
                }
                if (attributesAdded > 0)
                {
                    if (Model.WriteAttributesForBranchNodes && Model.IncludeAttributesInRuntime)
                    {
                        CommentsOrAttributesForRuntimeCount += attributesAdded;
                        // This equality holds only when the count was zero before the new
                        // attributes. For example, 0 plus 3 gives 3, which equals 3, so the parent
                        // is marked; 2 plus 3 gives 5, so the parent is not marked again.
                        if (CommentsOrAttributesForRuntimeCount == attributesAdded && ParentNode != null)
                            ParentNode.HasChildrenWithCommentsOrAttributesForRuntime = true;
                    }
                }
            }
        }

        private string _instanceBaseName;

        /// <summary>
        /// Worked out once and cached, so every read returns the same unique name. A node named
        /// "Motor" asks the model to make "__Motor" unique, and the empty node asks for
        /// "__EMPTY__NODE".
        /// </summary>
        protected internal string InstanceBaseName
        {
            get
            {
                if (_instanceBaseName == null)
                {
                    if (this.Name == AbstractTopLevelSignature.EMPTY_NODE_NAME)
                    {
                        _instanceBaseName = RootNode.GetUniqueVariableName("__EMPTY__NODE");
                    }
                    else
                    {
                        _instanceBaseName = RootNode.GetUniqueVariableName("__" + this.Name);
                    }
                }
                return _instanceBaseName;
            }
        }

        /// <summary>
        /// When called from a leaf on its parent, the flags start at the leaf's grandparent. For a
        /// library signature, the nodes covered by the namespace length difference get
        /// BranchNodeLibraryNamespace, and the nodes above them get BranchNodeApplicationName; any
        /// other signature marks the whole chain with BranchNodeApplicationName.
        /// </summary>
        internal virtual void SetStandardSignatureNamespace(AbstractTopLevelSignature sig)
        {
            if( sig.LibrarySignature )
            {
                ParentNode.SetFlagDownToRootNode(NamespaceNodeFlags.BranchNodeLibraryNamespace, sig.DefaultNamespace.Length - Model.AppNameSplit.Length, NamespaceNodeFlags.BranchNodeApplicationName);
            }
            else
            {
                ParentNode.SetFlagDownToRootNode(NamespaceNodeFlags.BranchNodeApplicationName);
            }
        }

        /// <summary>
        /// For a global-variable list signature, this node itself is marked as an explicit
        /// namespace; for any other signature, the marking starts one level higher, at the parent.
        /// </summary>
        internal virtual void SetModifiedSignatureNamespace(AbstractTopLevelSignature sig)
        {
            if (sig.Signature.POUType == Operator.POU_GLOBAL_VARIABLES)
            {
                this.SetFlagDownToRootNode(NamespaceNodeFlags.BranchNodeExplicitNamespace);
            }
            else
            {
                ParentNode.SetFlagDownToRootNode(NamespaceNodeFlags.BranchNodeExplicitNamespace);
            }
        }

        /// <summary>
        /// Marks this node and the levels − 1 nodes above it with limitedFlags, then hands
        /// remainingFlags to the single-flag overload. For example, with levels 2, this node and
        /// its parent get limitedFlags and the grandparent upward gets remainingFlags. With levels
        /// 0 or less, remainingFlags starts at this node. Reaching the root ends the walk early.
        /// </summary>
        internal virtual void SetFlagDownToRootNode(NamespaceNodeFlags limitedFlags, int levels, NamespaceNodeFlags remainingFlags)
        {
            if (levels > 0)
            {
                NamespaceNodeFlagsValue |= limitedFlags; // Note: do not check for existing flags ...
                ParentNode.SetFlagDownToRootNode(limitedFlags, levels - 1, remainingFlags);
            }
            else
            {
                this.SetFlagDownToRootNode(remainingFlags);
            }
        }

        /// <summary>
        /// Stops at the first node that already has the flag. This relies on every ancestor of a
        /// flagged node already being flagged, since marks only move upward. The root's override
        /// ends the recursion.
        /// </summary>
        internal virtual void SetFlagDownToRootNode(NamespaceNodeFlags flag)
        {
            if (this.NamespaceNodeFlagsValue.HasFlag(flag))
                return;
            NamespaceNodeFlagsValue |= flag;
            ParentNode.SetFlagDownToRootNode(flag);
        }


    }
}
