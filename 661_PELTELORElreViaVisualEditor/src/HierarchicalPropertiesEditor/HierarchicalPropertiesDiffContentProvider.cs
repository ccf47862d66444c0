/*
 * Builds a diff tree of a visualization's hierarchical properties and applies the differences a
 * user accepts. Initialize supplies the properties source, which GetTree and
 * GetHierarchicalProperties need. GetTree then places each top-level entry under one sentinel
 * node. Accept requests are sorted by which side of a node pair is missing (insertion, deletion or
 * value change) and checked against the parent pair, which ParentProvider finds by climbing the
 * Parent chain to a viewer. Accepted changes collect in a modifications table and are written to
 * the object only when Finish is called with commit true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    [TypeGuid("{974FD79A-7BA9-4E72-AF12-2F4F33E49DEC}")]
    internal class HierarchicalPropertiesDiffContentProvider :
        IHierarchicalPropertiesDiffSnippetProvider, IDiffGenericContentProviderBlockAccept
    {
        /// <summary>
        /// Holds the accepted insertions, deletions and value changes until Finish assigns them to
        /// an object.
        /// </summary>
        readonly IDiffGenericModificationsTable _modifications;
        /// <summary>
        /// Set only by Initialize; until then GetTree and GetHierarchicalProperties have no source
        /// to read from.
        /// </summary>
        IHierarchicalPropertiesProviderFromObject _propertiesProvider;
        /// <summary>
        /// The same instance is given to _editorChecker, so both resolve parents through the chain
        /// set by the Parent property.
        /// </summary>
        readonly ParentProvider _parentProvider;
        readonly EditorChecker _editorChecker;

        public HierarchicalPropertiesDiffContentProvider()
        {
            _modifications = APEnvironment.CreateDiffModificationsTable();
            _parentProvider = new ParentProvider();
            _editorChecker = new EditorChecker(_parentProvider);
        }

        internal IHierarchicalProperties GetHierarchicalProperties(IObject obj)
        {
            return _propertiesProvider.GetHierarchicalProperties(obj);
        }

        public void Initialize(IHierarchicalPropertiesProviderFromObject provider)
        {
            Guard.NotNull(provider, "provider");
            _propertiesProvider = provider;
        }

        /// <summary>
        /// Stored in the ParentProvider; every parent lookup in the Can and accept methods starts
        /// its climb from this value.
        /// </summary>
        public IDiffGenericContentProviderBase Parent
        {
            get { return _parentProvider.Parent; }
            set { _parentProvider.Parent = value; }
        }

        /// <summary>
        /// Root entries become CategoryDiffNode; property, standard property and description
        /// entries become PropertyDiffNode; any other entry type throws NotSupportedException. All
        /// become direct children of one sentinel, in entry order.
        /// </summary>
        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            Debug.Assert(obj is IVisualObject9);
            IHierarchicalProperties hierarchicalProperties = _propertiesProvider.GetHierarchicalProperties(obj);
            Guard.NotNull(hierarchicalProperties, "hierarchicalProperties");

            SentinelDiffNode sentinel = new SentinelDiffNode(this);
            foreach (IHierarchicalPropertiesNodeBase node in hierarchicalProperties.Entries)
            {
                if (node is IHierarchicalRootNode)
                {
                    sentinel.AddChild(new CategoryDiffNode(this, node));
                }
                else if (node is IHierarchicalPropertyNode || node is IHierarchicalStandardPropertyNode
                         || node is IHierarchicalDescriptionNode)
                {
                    sentinel.AddChild(new PropertyDiffNode(this, node));
                }
                else
                {
                    throw new NotSupportedException("Type not supported!");
                }
            }
            return sentinel;
        }

        /// <summary>
        /// With commit false the collected modifications are not assigned to the object.
        /// </summary>
        public void Finish(IObject obj, bool commit)
        {
            if (commit)
            {
                _modifications.AssignModifications(obj);
            }
        }

        /// <summary>
        /// A null selection or a pair with both sides null gives false. Right only means the left
        /// side lacks the node, so it is an insertion. Left only means a deletion, and both sides
        /// mean a value change. Single mode passes xBlock false.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null || (selection.Left == null && selection.Right == null))
            {
                return false;
            }
            if (selection.Left == null)
            {
                return CanInsert(selection.Right, false);
            }
            if (selection.Right == null)
            {
                return CanDelete(selection.Left, false);
            }
            return CanModify(selection, false);
        }

        /// <summary>
        /// Uses the same case split as CanAcceptSingle, without its checks. Insert and Delete
        /// report true, while Modify reports false.
        /// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            Guard.NotNull(selection, "selection");

            if (selection.Left == null)
            {
                return Insert(selection.Right);
            }
            if (selection.Right == null)
            {
                return Delete(selection.Left);
            }
            return Modify(selection);
        }

        public bool IsDirty()
        {
            return _modifications.IsDirty();
        }

        #region Foreach
        /// <summary>
        /// Same case split as CanAcceptSingle, but with xBlock true. This accepts categories that
        /// have children where single mode accepts only empty ones.
        /// </summary>
        public bool CanAcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null || (selection.Left == null && selection.Right == null))
            {
                return false;
            }
            if (selection.Left == null)
            {
                return CanInsert(selection.Right, true);
            }
            if (selection.Right == null)
            {
                return CanDelete(selection.Left, true);
            }
            return CanModify(selection, true);
        }

        /// <summary>
        /// This is an iterator, so the change runs only when the result is enumerated. It yields
        /// one pair whose flag is true for an insertion of a category or property, a deletion of a
        /// category, or any modification. A deletion of any other node gives false.
        /// </summary>
        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
        {
            bool acceptedXblock;
            if (selection.Left == null)
            {
                Insert(selection.Right);
                acceptedXblock = (selection.Right is CategoryDiffNode || selection.Right is PropertyDiffNode);
            }
            else if (selection.Right == null)
            {
                Delete(selection.Left);
                acceptedXblock = (selection.Left is CategoryDiffNode);
            }
            else
            {
                Modify(selection);
                acceptedXblock = true;
            }
            yield return new KeyValuePair<IDiffGenericNodePair, bool>(selection, acceptedXblock);
        }
        #endregion

        #region Insert,Delete,Modify
        /// <summary>
        /// An insertion needs a parent pair whose left side is a list node. In block mode the node
        /// must be a property or a category with children; in single mode, a property or an empty
        /// category. Example: a category holding two properties passes only in block mode, while a
        /// property passes in both.
        /// </summary>
        bool CanInsert(IDiffGenericNode nodeRight, bool xBlock)
        {
            IDiffGenericNodePair parent = _parentProvider.GetParentNode(nodeRight);

            if (xBlock)
            {
                if (nodeRight is PropertyDiffNode || ((nodeRight as CategoryDiffNode)?.HasChildNodes() == true))
                {
                    if (parent != null)
                        return parent.Left is IDiffGenericListNode;
                }
                return false;
            }

            if (nodeRight is PropertyDiffNode || ((nodeRight as CategoryDiffNode)?.HasChildNodes() == false))
            {
                if (parent != null)
                    return parent.Left is IDiffGenericListNode;
            }
            return false;
        }

        /// <summary>
        /// The node must be a list member and must have a parent pair, otherwise Guard.NotNull
        /// throws. The insertion is recorded into the parent's left-side list.
        /// </summary>
        bool Insert(IDiffGenericNode nodeRight)
        {
            IDiffGenericListMemberNode listMemberNode = nodeRight as IDiffGenericListMemberNode;
            Guard.NotNull(listMemberNode, "listMemberNode");
            IDiffGenericNodePair parent = _parentProvider.GetParentNode(nodeRight);
            Guard.NotNull(parent, "parent");

            _modifications.AcceptInsertionToList(parent.Left as IDiffGenericListNode, listMemberNode);
            return true;
        }

        /// <summary>
        /// The parent's left side must be a list node. Block mode allows only categories with
        /// children; single mode allows properties and empty categories. Both modes also need
        /// CheckParentForDeletion to pass.
        /// </summary>
        bool CanDelete(IDiffGenericNode nodeLeft, bool xBlock)
        {
            IDiffGenericNodePair parent = _parentProvider.GetParentNode(nodeLeft);

            if (!(parent.Left is IDiffGenericListNode))
            {
                return false;
            }
            if (xBlock)
            {
                CategoryDiffNode nodeToDelete = nodeLeft as CategoryDiffNode;
                return nodeToDelete != null && nodeToDelete.HasChildNodes() && CheckParentForDeletion(parent);
            }
            if (nodeLeft is PropertyDiffNode || ((nodeLeft as CategoryDiffNode)?.HasChildNodes() == false))
            {
                return CheckParentForDeletion(parent);
            }

            return false;
        }

        /// <summary>
        /// True when the parent's left side is the sentinel (a top-level entry) or the parent also
        /// exists on the right side.
        /// </summary>
        private bool CheckParentForDeletion(IDiffGenericNodePair parent)
        {
            return (parent != null && ((parent.Left is SentinelDiffNode) || parent.Right != null));
        }

        /// <summary>
        /// Mirrors Insert, but records a removal from the parent's left-side list.
        /// </summary>
        bool Delete(IDiffGenericNode nodeToDelete)
        {
            IDiffGenericListMemberNode listMemberNode = nodeToDelete as IDiffGenericListMemberNode;
            Guard.NotNull(listMemberNode, "listMemberNode");
            IDiffGenericNodePair parent = _parentProvider.GetParentNode(nodeToDelete);
            Guard.NotNull(parent, "parent");

            _modifications.AcceptDeletionFromList(parent.Left as IDiffGenericListNode, listMemberNode);
            return true;
        }

        /// <summary>
        /// Block mode needs two PropertyDiffNodes. Single mode needs two ModifiableNodes of the
        /// same runtime type. A ValueNode pair additionally needs matching editor types, and an
        /// EditorTypeNode pair is always refused.
        /// </summary>
        bool CanModify(IDiffGenericNodePair nodePair, bool xBlock)
        {
            if (xBlock)
            {
                return nodePair.Left is PropertyDiffNode && nodePair.Right is PropertyDiffNode;
            }
            bool retVal = nodePair.Left is ModifiableNode && nodePair.Right is ModifiableNode &&
                          nodePair.Left.GetType() == nodePair.Right.GetType();
            if (retVal)
            {
                if (nodePair.Left is ValueNode)
                {
                    retVal = _editorChecker.TypeEquals(nodePair);
                }
                if (nodePair.Left is EditorTypeNode)
                {
                    retVal = false;
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Records the pair as a value change; the result is false regardless.
        /// </summary>
        bool Modify(IDiffGenericNodePair nodes)
        {
            _modifications.AcceptValueModification(nodes);
            return false;
        }

        #endregion

        /// <summary>
        /// Decides whether the properties that own a value pair use equal editor types.
        /// </summary>
        private class EditorChecker
        {
            readonly ParentProvider _parentProvider;

            internal EditorChecker(ParentProvider parentProvider)
            {
                _parentProvider = parentProvider;
            }

            /// <summary>
            /// Starting from the left value's parent pair: the right-side settings node leads up to
            /// the right PropertyDiffNode, whose EditorType child is taken, and the left side is
            /// traced the same way. If any step yields null the result is false; otherwise the two
            /// editor type nodes are compared flat.
            /// </summary>
            internal bool TypeEquals(IDiffGenericNodePair nodePair)
            {
                IDiffGenericNodePair parent = _parentProvider.GetParentNode(nodePair.Left);
                HierarchicalPropertySettingsNode leftSettings = parent.Right as HierarchicalPropertySettingsNode;
                if (leftSettings != null)
                {
                    EditorTypeNode editorTypeNodeRight = (_parentProvider.GetParentNode(leftSettings)
                        ?.Right as PropertyDiffNode)?.GetChildByCategory(Strings.HierarchicalPropertiesColumn_EditorType) as EditorTypeNode;
                    HierarchicalPropertySettingsNode rightSetting = parent.Left as HierarchicalPropertySettingsNode;
                    if (rightSetting != null)
                    {
                        EditorTypeNode editorTypeNodeLeft = (_parentProvider.GetParentNode(rightSetting)?.Left as PropertyDiffNode)?.GetChildByCategory(Strings.HierarchicalPropertiesColumn_EditorType) as EditorTypeNode;
                        if (editorTypeNodeRight != null && editorTypeNodeLeft != null)
                        {
                            return editorTypeNodeLeft.EqualsFlat(editorTypeNodeRight);
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Finds the parent pair of a diff node through the viewer located above this provider.
        /// </summary>
        private class ParentProvider
        {
            internal IDiffGenericNodePair GetParentNode(IDiffGenericNode node)
            {
                return ParentViewer.GetParentNode(node);
            }

            /// <summary>
            /// Climbs Parent and returns the ParentViewer of the first full content provider it
            /// meets. Snippet providers on the way are passed through via their own Parent, and a
            /// null Parent gives null.
            /// </summary>
            IDiffGenericViewer ParentViewer
            {
                get
                {
                    IDiffGenericContentProviderBase parent = Parent;
                    while (parent != null)
                    {
                        IDiffGenericContentProvider viewer = parent as IDiffGenericContentProvider;
                        if (viewer != null)
                        {
                            return viewer.ParentViewer;
                        }
                        IDiffGenericSnippetProvider snippetProvider = parent as IDiffGenericSnippetProvider;
                        if (snippetProvider != null)
                        {
                            parent = snippetProvider.Parent;
                        }
                    }
                    return null;
                }
            }

            internal IDiffGenericContentProviderBase Parent { get; set; }

        }
    }
}
