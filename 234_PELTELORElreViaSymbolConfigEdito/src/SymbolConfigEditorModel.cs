/*
 * Builds the tree-table data behind a symbol configuration editor. A type-tree model gets data
 * type signatures either from the compiler or from the stored configuration object. A type editor
 * model builds a one-signature view of a single node in that tree and writes edits back through an
 * undoable action. Tree nodes form a root, namespace containers and POU entries. Each container
 * keeps all of its children in dictionaries and keeps a separate sorted list of only the visible
 * ones, which is what the view reads. After a change, SynchronizeVisibleChildren rebuilds that
 * list, raises insert, remove or structure events, and recomputes the container's check state,
 * color and hidden-children flag from its children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    /// <summary>
    /// Model for the project-wide type tree; it is created with a new undo manager and no view, and
    /// other models look up its POU nodes.
    /// </summary>
    internal class SymbolConfigTypeTreeModel : SymbolConfigEditorBaseModel
    {
        internal SymbolConfigTypeTreeModel(SymbolConfigEditor editor)
          : base(editor, null, APEnvironment.CreateUndoMgr())
        {
        }

        /// <summary>
        /// FromCompiler asks Symbols for the available data type signatures. It uses the
        /// ISymbolConfigObject9 overload when that interface is present, so comCon is filled in
        /// only in that case and stays null otherwise.
        /// </summary>
        protected internal override System.Collections.Generic.IEnumerable<ISymbolConfigSignature> GetSignatures(SignatureType sigType, bool bForceCompile, out ICompileContext17 comCon)
        {
            comCon = null;
            switch (sigType)
            {
                case SignatureType.FromCompiler:
                    // The flag is true only while the signature query runs; the finally block
                    // clears it even if the query throws.
                    _bDuringForcedCompile = true;
                    try
                    {
                        var symbols = Symbols as ISymbolConfigObject9;
                        if (symbols == null)
                            return Symbols.GetAvailableDatatypeSignatures(bForceCompile);

                        return symbols.GetAvailableDatatypeSignatures(bForceCompile, out comCon);
                    }
                    finally
                    {
                        _bDuringForcedCompile = false;
                    }
                case SignatureType.FromObject:
                    // When Symbols implements ISymbolConfigObject14, its drawing selection is
                    // returned instead of SelectedTypes.
                    if (Symbols is ISymbolConfigObject14)
                        return (Symbols as ISymbolConfigObject14)?.GetSelectedTypesForDrawing;
                    return Symbols.SelectedTypes;

                default:
                    // Reached for any SignatureType other than FromCompiler and FromObject.
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Finds the POU node by raw name and qualified base type and returns null if there is
        /// none. FromObject gives the node's object signature; every other signature type gives the
        /// compiler signature.
        /// </summary>
        internal override ISymbolConfigSignature GetTypeSignature(SignatureType sigType, string stRawName, string stFullQualifiedBaseType)
        {
            var vNode = GetPouNode(stRawName, stFullQualifiedBaseType);
            if (vNode == null)
                return null;

            if (sigType == SignatureType.FromObject)
                return vNode.SignatureFromObject;

            return vNode.SignatureFromCompiler;
        }
    }

    /// <summary>
    /// Model for editing the type of a single variable node. It shares the undo manager of that
    /// variable's model and takes the NsHelperCache from the type tree model.
    /// </summary>
    internal class SymbolConfigTypeEditorModel : SymbolConfigEditorBaseModel
    {
        private readonly SymbolConfigVariableTreeTableNode _parentVariableNode;
        private readonly SymbolConfigTypeTreeModel _baseModel;

        internal SymbolConfigTypeEditorModel(SymbolConfigEditor editor, TreeTableView view, SymbolConfigVariableTreeTableNode parentVariableNode, SymbolConfigTypeTreeModel typeTreeModel)
          : base(editor, view, parentVariableNode.Model.UndoManager)
        {
            _parentVariableNode = parentVariableNode;
            _baseModel = typeTreeModel;
            NsHelperCache = _baseModel.NsHelperCache;
        }

        /// <summary>
        /// Does no check of its own: it copies the status and both error messages from the type
        /// tree model. The assert expects the type tree model to be up to date already, so that
        /// model has to be refreshed first.
        /// </summary>
        protected override void CheckLanguageModelUpToDate()
        {
            Debug.Assert(_baseModel.LanguageModelUpToDate, "Base Language Model is not up to date!");
            CompileContextUpToDateErrorMessage = _baseModel.CompileContextUpToDateErrorMessage;
            CompileContextParsingErrorMessage = _baseModel.CompileContextParsingErrorMessage;
            LanguageModelUpToDate = _baseModel.LanguageModelUpToDate;
        }

        /// <summary>
        /// Looks up the parent variable's type in the type tree model and returns null if it is not
        /// found. FromCompiler wraps the compiler signature in a one-element array. Every other
        /// signature type builds a fresh signature with the same name, library id and guid and
        /// fills its Variables with the node's configured children. If nothing is configured, the
        /// result is null rather than an empty signature.
        /// </summary>
        protected internal override System.Collections.Generic.IEnumerable<ISymbolConfigSignature> GetSignatures(SignatureType sigType, bool bForceCompile, out ICompileContext17 comCon)
        {
            comCon = null;
            var typeNode = _baseModel.GetPouNode(_parentVariableNode.TypeId, _parentVariableNode.FullQualifiedBaseType);
            if (typeNode == null)
                return null;

            if (sigType == SignatureType.FromCompiler)
            {
                if (typeNode.SignatureFromCompiler != null)
                    return new[] { typeNode.SignatureFromCompiler };
                return null;
            }
            ISymbolConfigSignature result = Symbols.CreateSignature(typeNode.Signature.Name, typeNode.Signature.LibraryId, typeNode.Signature.SignatureGuid);
            var variableList = result.Variables;
            typeNode.WriteConfiguredChildrenToList(typeNode.Signature, variableList);
            if (variableList.Count > 0)
                return new[] { result };

            return null;
        }

        /// <summary>
        /// Creates a synchronize action for the parent variable's type and performs it. It then
        /// registers the action with the shared undo manager, so undoing in the variable's model
        /// also reverts the type tree change.
        /// </summary>
        internal void SaveResultToTypeTreeModel()
        {
            var action = new SynchronizeTypeTreeNodeAction(this, _baseModel, _parentVariableNode.TypeId, _parentVariableNode.FullQualifiedBaseType);
            action.PerformAndRecord();
            UndoManager.AddAction(action);
        }
    }

    /// <summary>
    /// Base of every tree node. It holds the owning model, parent, depth, name, check state and
    /// color, and it orders siblings by priority, name and runtime type.
    /// </summary>
    internal abstract class AbstractSymbolConfigTreeTableNode : ITreeTableNode2, IComparable<AbstractSymbolConfigTreeTableNode>
    {
        internal readonly AbstractSymbolConfigContainerTreeTableNode InternalParent;
        internal readonly SymbolConfigEditorBaseModel Model;

        /// <summary>
        /// Zero for nodes built directly on a model, otherwise parent depth plus one; a child of
        /// the root has depth 1 and its own child has depth 2.
        /// </summary>
        internal readonly int Depth;
        internal readonly string Name;

        /// <summary>
        /// Constructor for a node without a parent. InternalParent stays null, so the base
        /// RaiseNodeChanged, which reads the index from InternalParent, cannot be used on such a
        /// node; the root overrides it.
        /// </summary>
        internal AbstractSymbolConfigTreeTableNode(SymbolConfigEditorBaseModel model, string stName)
        {
            Debug.Assert(model != null && !string.IsNullOrEmpty(stName));
            InternalParent = null;
            Model = model;
            CheckState = System.Windows.Forms.CheckState.Unchecked;
            Name = stName;
            Color = NodeColor.Normal;
            Depth = 0;
        }
        /// <summary>
        /// Takes the model from the parent, so a whole subtree shares one model and its events.
        /// </summary>
        internal AbstractSymbolConfigTreeTableNode(AbstractSymbolConfigContainerTreeTableNode parent, string stName)
        {
            Debug.Assert(parent != null && !string.IsNullOrEmpty(stName));
            Model = parent.Model;
            CheckState = System.Windows.Forms.CheckState.Unchecked;
            InternalParent = parent;
            Name = stName;
            Color = NodeColor.Normal;
            Depth = parent.Depth + 1;
        }

        #region ITreeTableNode2-ueberschriebene Members

        /// <summary>
        /// Null for nodes made with the model constructor, that is the root.
        /// </summary>
        public virtual ITreeTableNode Parent => InternalParent;

        public abstract object GetValue(int nColumnIndex);
        public virtual string GetToolTipText(int nColumnIndex)
        {
            return "";
        }

        /// <summary>
        /// The node named in view events for this node; the root returns null, so events about its
        /// children carry null as the parent.
        /// </summary>
        protected virtual ITreeTableNode ThisAsVisibleNode => this;

        public virtual bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public virtual void SetValue(int nColumnIndex, object value)
        {
        }

        /// <summary>
        /// Decides whether a container's SynchronizeVisibleChildren puts this node into the visible
        /// list.
        /// </summary>
        protected abstract bool IsVisible { get; }

        internal protected System.Windows.Forms.CheckState CheckState { get; protected set; }

        internal abstract bool CheckStateAsWildCard { get; }

        /// <summary>
        /// Returns the state a click should produce and does not change CheckState: Checked becomes
        /// Unchecked, while Unchecked or Indeterminate become Checked.
        /// </summary>
        internal System.Windows.Forms.CheckState HandleCheckBoxClick()
        {
            return CheckState == System.Windows.Forms.CheckState.Checked ? System.Windows.Forms.CheckState.Unchecked : System.Windows.Forms.CheckState.Checked;
        }

        internal protected System.Drawing.Color Color { get; protected set; }


        /// <summary>
        /// Static so that it can be passed as a predicate, as in AllChildren.Where(IsVisibleNode).
        /// </summary>
        internal static bool IsVisibleNode(AbstractSymbolConfigTreeTableNode node)
        {
            return node.IsVisible;
        }

        internal static bool IsChecked(AbstractSymbolConfigTreeTableNode node)
        {
            return node.CheckState == System.Windows.Forms.CheckState.Checked;
        }

        /// <summary>
        /// Indeterminate counts as checked here, unlike IsChecked.
        /// </summary>
        internal static bool IsCheckedOrIndeterminate(AbstractSymbolConfigTreeTableNode node)
        {
            return node.CheckState == System.Windows.Forms.CheckState.Checked || node.CheckState == System.Windows.Forms.CheckState.Indeterminate;
        }

        /// <summary>
        /// Returns whether any state changed. The container version only passes notifiedParents and
        /// oldStateBackup on to its children.
        /// </summary>
        internal abstract bool SetCheckStateRecursively(System.Windows.Forms.CheckState newState, ChildFirstUpdateSet notifiedParents, LList<SetCheckBoxBackup> oldStateBackup);

        internal abstract System.Drawing.Icon Icon { get; }
        internal abstract bool CheckBoxPresent { get; }
        internal abstract bool CheckBoxEnabled { get; }
        /// <summary>
        /// First sort key for siblings; namespace nodes use 10, so they sort after nodes that keep
        /// the default 0.
        /// </summary>
        protected virtual int Priority => 0;

        public abstract bool HasChildren { get; }
        public abstract int ChildCount { get; }
        public abstract ITreeTableNode GetChild(int nIndex);
        public abstract int GetIndex(ITreeTableNode node);
        public abstract void SwapChildren(int nIndex1, int nIndex2);

        /// <summary>
        /// Same reference gives 0. Otherwise nodes compare by Priority, then by ordinal name, then
        /// by assembly-qualified type name, so nodes of different types with equal names still get
        /// a fixed order. For example, a node "Motor" with priority 0 comes before namespace
        /// "Alpha" with priority 10, and ordinal order puts "B" before "a". Both synchronize
        /// methods sort with this order.
        /// </summary>
        public virtual int CompareTo(AbstractSymbolConfigTreeTableNode other)
        {
            if (this == other)
                return 0;
            var result = Priority.CompareTo(other.Priority);
            if (result == 0)
                result = String.CompareOrdinal(Name, other.Name);
            if (result == 0)
                result = String.CompareOrdinal(GetType().AssemblyQualifiedName, other.GetType().AssemblyQualifiedName);
            return result;
        }



        /// <summary>
        /// Sends NodeChanged event for <c>this</c>
        /// </summary>
        internal virtual void RaiseNodeChanged()
        {
            // Index within the parent's visible list; this is -1 when the parent currently hides
            // this node.
            var ind = InternalParent.GetIndex(this);
            Model.RaiseChanged(new TreeTableModelEventArgs(Parent, ind, ThisAsVisibleNode));
        }

        #endregion

        /// <summary>
        /// Set by SynchronizeVisibleChildren from the children's flags; when set, it turns a
        /// parent's Checked result into Indeterminate.
        /// </summary>
        public bool HasHiddenExistingChildren
        {
            get;
            protected set;
        }

    }


    /// <summary>
    /// Node with no children: the child count is zero, GetChild gives null, GetIndex gives -1 and
    /// swapping does nothing.
    /// </summary>
    internal abstract class AbstractSymbolConfigLeafTreeTableNode : AbstractSymbolConfigTreeTableNode
    {
        internal AbstractSymbolConfigLeafTreeTableNode(AbstractSymbolConfigContainerTreeTableNode parent, string stName)
          : base(parent, stName)
        {
        }
        public override bool HasChildren => false;
        public override int ChildCount => 0;
        public override ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public override int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public override void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }


    /// <summary>
    /// Node that owns children and keeps the sorted visible subset that the view enumerates.
    /// </summary>
    internal abstract class AbstractSymbolConfigContainerTreeTableNode : AbstractSymbolConfigTreeTableNode
    {
        internal AbstractSymbolConfigContainerTreeTableNode(SymbolConfigEditorBaseModel model, string stName)
          : base(model, stName)
        {
        }

        internal AbstractSymbolConfigContainerTreeTableNode(AbstractSymbolConfigContainerTreeTableNode parent, string stName)
          : base(parent, stName)
        {
        }

        public override object GetValue(int nColumnIndex)
        {
            // Column 0 shows a SymbolConfigSymbolData wrapper of this node; every other column
            // shows an empty string.
            if (nColumnIndex == 0)
                return new SymbolConfigSymbolData(this);
            else
                return "";
        }

        #region Children Collection Management

        /// <summary>
        /// What the view sees through ChildCount, GetChild and GetIndex. After a synchronization it
        /// matches the sorted visible subset of AllChildren.
        /// </summary>
        private readonly LList<AbstractSymbolConfigTreeTableNode> _visibleChildren = new LList<AbstractSymbolConfigTreeTableNode>();

        /// <summary>
        /// Every child, hidden ones included, in no defined order; SynchronizeVisibleChildren
        /// filters and sorts it.
        /// </summary>
        protected abstract System.Collections.Generic.IEnumerable<AbstractSymbolConfigTreeTableNode> AllChildren { get; }

        /// <summary>
        /// Does any of the visible children have an enabled check box?
        /// </summary>
        bool HasCheckableChildren
        {
            get;
            set;
        }

        /// <summary>
        /// Empties the list without raising any view event.
        /// </summary>
        internal void ClearVisibleChildren()
        {
            _visibleChildren.Clear();
        }
        /// <summary>
        /// Changes only the visible list and raises no event; the next synchronization rebuilds the
        /// list from the sorted AllChildren.
        /// </summary>
        public override void SwapChildren(int nIndex1, int nIndex2)
        {
            var h = _visibleChildren[nIndex1];
            _visibleChildren[nIndex1] = _visibleChildren[nIndex2];
            _visibleChildren[nIndex2] = h;
        }
        #endregion

        #region ITreeTableNode-Members
        public override bool HasChildren => _visibleChildren.Count > 0;

        public override int ChildCount => _visibleChildren.Count;

        public override ITreeTableNode GetChild(int nIndex)
        {
            return _visibleChildren[nIndex];
        }

        /// <summary>
        /// Linear search using Equals; returns -1 for a node that is not currently visible.
        /// </summary>
        public override int GetIndex(ITreeTableNode node)
        {
            for (var i = 0; i < _visibleChildren.Count; i++)
            {
                if (_visibleChildren[i].Equals(node))
                    return i;
            }
            return -1;
        }


        #endregion

        #region Control updates

        /// <summary>
        /// Sets member <c>CheckState</c> to <c>newState</c> and calls recursively on all children.
        /// Parent nodes with changes are added to notifiedParents
        /// </summary>
        internal override bool SetCheckStateRecursively(System.Windows.Forms.CheckState newState, ChildFirstUpdateSet notifiedParents, LList<SetCheckBoxBackup> oldStateBackup)
        {
            // HasCheckableChildren reflects the last synchronization, so a container whose visible
            // children have no enabled check box ignores the request and reports no change.
            if (!HasCheckableChildren)
                return false;
            var stateChanged = false;
            // Loops over a snapshot, so the loop stays valid if this node's visible list changes
            // while the children update.
            foreach (var vChild in _visibleChildren.ToArray())
            {
                // Uses |= rather than ||, so every child is visited even after the first one
                // reports a change.
                stateChanged |= vChild.SetCheckStateRecursively(newState, notifiedParents, oldStateBackup);
            }

            // Resynchronizes only when a child changed; the version of SynchronizeVisibleChildren
            // in this class returns true, so a change is reported upward.
            if (stateChanged && SynchronizeVisibleChildren())
            {
                RaiseNodeChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the update list (_visibleChildren) with the current status list (AllChildren.Where(IsVisibleNode))
        /// code by code, in order to find added or removed entries. For each change in the list a TreeTableView notification is sent.
        /// </summary>
        internal virtual bool SynchronizeVisibleChildren()
        {
            // Copy of the current view order, taken before _visibleChildren is rebuilt.
            var groupOldChildren = _visibleChildren.ToList();
            /* There is an API problem here: LList.AddRange() does only support <IEnumerable<AbstractSymbolConfigTreeTableNode>>,
             * so the order of children cannot be controlled.
             * Because an ordered list is needed for the synchronization method, this approach (using List<T>) must be used.
             */
            var groupNewChildren = AllChildren.Where(IsVisibleNode).ToList();

            ChildNodeFlags flags;
            // When either side is empty, a single structure event is enough, so there is no
            // per-node comparison.
            if (groupOldChildren.Count == 0 || groupNewChildren.Count == 0)
                SynchronizeBunch(groupOldChildren, groupNewChildren, out flags);
            else
            {
                // Example: old 150 and new 160 with 140 shared gives differences of 10 and 20, so
                // the node-by-node path is used. Old 500 and new 300 with 50 shared gives 450,
                // which is over 100, so the bunch path is used. If neither list has more than 100
                // entries, node-by-node is used.
                const int cBunchMax = 100;
                if ((Math.Max(groupOldChildren.Count, groupNewChildren.Count) > cBunchMax))
                {
                    /* Due to memory performance problems a special case implementation has to be made:
                     * encapsule the old children list into a hashset (identity comparer)
                     * so the check "isExistingNode()" has a constant Big-O notation
                     * (otherwise the algorithm for cases with more than 1000 nodes would needs more than 1 hour to execute)
                     */
                    var oldChildrenHashSet = new LHashSet<AbstractSymbolConfigTreeTableNode>(groupOldChildren, IdentityComparer<AbstractSymbolConfigTreeTableNode>.Instance);

                    /* Check for a bijection (1:1) of the old children to the new children list,
                     * therefore the elements from the new children list which can also be find in the old children list -> stored in comCount*/
                    var comCount = groupNewChildren.Where(oldChildrenHashSet.Contains).Count();

                    /* If the update sequences are similar (no bunch update for a massive change necessary)
                     * then the advanced algorithm with the 'SynchronizeNodeByNode'-method should be used.
                     * Therefore the selection statement checks, if the elements of the update are quite different
                     * i.e. if the absolute value of the sequence-difference is > 100 for at least one of the sequences and
                     * then use the 'SynchronizeBunch'-method */
                    if (Math.Abs(comCount - groupOldChildren.Count) > cBunchMax || Math.Abs(comCount - groupNewChildren.Count) > cBunchMax)
                        SynchronizeBunch(groupOldChildren, groupNewChildren, out flags);
                    else
                        SynchronizeNodeByNode(groupOldChildren, groupNewChildren, out flags);
                }
                else
                    SynchronizeNodeByNode(groupOldChildren, groupNewChildren, out flags);
            }

            // Checked children together with unchecked or hidden ones give Indeterminate, and only
            // checked ones give Checked. If no child is checked, or no child is visible so that
            // the flags are None, the result is Unchecked. An Indeterminate child sets both the
            // checked and unchecked flags, so it makes the parent Indeterminate.
            CheckState CheckState2;
            if (flags.HasFlag(ChildNodeFlags.HasCheckedChildren))
            {
                if (flags.HasFlag(ChildNodeFlags.HasUncheckedChildren) || flags.HasFlag(ChildNodeFlags.HasHiddenExistingChildren))
                    CheckState2 = CheckState.Indeterminate;
                else
                    CheckState2 = CheckState.Checked;
            }
            else
            {
                CheckState2 = CheckState.Unchecked;
            }

            // Both synchronize paths fill _visibleChildren in the sorted order of
            // groupNewChildren.
            Debug.Assert(groupNewChildren.SequenceEqual(_visibleChildren));
            var nodeChanged = false;
            // The hidden flag, check state, checkable flag and color are each compared with their
            // previous values, and any difference leads to one RaiseNodeChanged at the end.
            var hasHiddenChanged = HasHiddenExistingChildren != flags.HasFlag(ChildNodeFlags.HasHiddenExistingChildren);
            if (hasHiddenChanged)
            {
                HasHiddenExistingChildren = flags.HasFlag(ChildNodeFlags.HasHiddenExistingChildren);
                nodeChanged = true;
            }

            if (CheckState != CheckState2)
            {
                CheckState = CheckState2;
                nodeChanged = true;
            }
            if (HasCheckableChildren != flags.HasFlag(ChildNodeFlags.HasCheckableChildren))
            {
                HasCheckableChildren = flags.HasFlag(ChildNodeFlags.HasCheckableChildren);
                nodeChanged = true;
            }
            // Invalid wins over Outdated, and Outdated wins over Normal, so one invalid child
            // marks the whole container as invalid.
            var nodeColor = NodeColor.Normal;
            if (flags.HasFlag(ChildNodeFlags.HasRedChildren))
                nodeColor = NodeColor.Invalid;
            else if (flags.HasFlag(ChildNodeFlags.HasYellowChildren))
                nodeColor = NodeColor.Outdated;
            if (Color != nodeColor)
            {
                Color = nodeColor;
                nodeChanged = true;
            }

            // A move between no visible children and some, such as 0 to 3 or 2 to 0, forces a node
            // change even when nothing else differs.
            if (groupOldChildren.Count == 0 != (groupNewChildren.Count == 0))
            {
                //Special case: refresh add+ remove indicator
                nodeChanged = true;
            }

            if (nodeChanged)
                RaiseNodeChanged();

            // Returns true whether or not anything changed.
            return true;
        }

        /// <summary>
        /// Flags contributed by one visible child; an Indeterminate child sets both
        /// HasCheckedChildren and HasUncheckedChildren.
        /// </summary>
        private ChildNodeFlags GetNodeFlags(AbstractSymbolConfigTreeTableNode node)
        {
            ChildNodeFlags flags = ChildNodeFlags.None;
            if (node.CheckBoxEnabled)
                flags |= ChildNodeFlags.HasCheckableChildren;
            if (node.CheckState != CheckState.Unchecked)
                flags |= ChildNodeFlags.HasCheckedChildren;
            if (node.CheckState != CheckState.Checked)
                flags |= ChildNodeFlags.HasUncheckedChildren;
            if (node.Color == NodeColor.Invalid)
                flags |= ChildNodeFlags.HasRedChildren;
            else if (node.Color == NodeColor.Outdated)
                flags |= ChildNodeFlags.HasYellowChildren;

            return flags;
        }

        /// <summary>
        /// Replaces the whole visible list with the sorted new list and raises one structure event
        /// instead of one event per node. Child flags come from the new children, while the hidden
        /// flag comes from the old ones.
        /// </summary>
        private void SynchronizeBunch(List<AbstractSymbolConfigTreeTableNode> oldChildList
                 , List<AbstractSymbolConfigTreeTableNode> newChildList
                 , out ChildNodeFlags flags)
        {
            newChildList.Sort();
            _visibleChildren.Clear();
            _visibleChildren.AddRange(newChildList);
            flags = ChildNodeFlags.None;
            foreach (var newChild in newChildList)
            {
                flags |= GetNodeFlags(newChild);
                if (flags == ChildNodeFlags.None)
                    break;
            }
            // Only the old list is checked for hidden existing children, and the loop stops at the
            // first hit because the flag cannot be set twice.
            foreach (var oldChild in oldChildList)
            { //evaluate flags not covered by the visible children
                if (oldChild.HasHiddenExistingChildren)
                {
                    flags |= ChildNodeFlags.HasHiddenExistingChildren;
                    break;
                }
            }
            // Index -1 and a null node report that the whole child set of this node changed.
            this.Model.RaiseStructureChanged(new TreeTableModelEventArgs(ThisAsVisibleNode, -1, null));
        }

        /// <summary>
        /// Compares the update list (_visibleChildren) with the current status list (AllChildren.Where(IsVisibleNode))
        /// code by code, in order to find added or removed entries. For each change in the list a TreeTableView notification is sent.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "No refactoring in the old symbol configuration will be done, because a new symbol configuration is currently implemented")]
        private void SynchronizeNodeByNode(List<AbstractSymbolConfigTreeTableNode> oldChildList
                                         , List<AbstractSymbolConfigTreeTableNode> newChildList
                                         , out ChildNodeFlags flags)
        {
            // Walks the old view list and the sorted new list together, like a merge, and compares
            // the current heads with CompareTo. For example, old [A, C] and new [A, B, C] keep A,
            // insert B at index 1, then keep C, so one insert event is raised. Old [A, B] and new
            // [B] raise a remove at index 0 and then keep B.
            var oldChildren = oldChildList.GetEnumerator();
            var oldMore = oldChildren.MoveNext();

            newChildList.Sort();

            var newChildren = newChildList.GetEnumerator();
            var newMore = newChildren.MoveNext();

            _visibleChildren.Clear();
            flags = ChildNodeFlags.None;
            var wasStructureChanged = false;
            while (oldMore || newMore)
            {
                if (oldMore)
                    Debug.Assert(oldChildren.Current != null, "oldChildren.Current != null");
                int comparison;
                if (oldMore && newMore)
                    comparison = oldChildren.Current.CompareTo(newChildren.Current);
                else if (oldMore)
                    comparison = -1;    //remove last items
                else
                    comparison = 1;     //insert new items
                if (comparison < 0)
                { /* old child not part of new list: remove and index the current position of the old item                     
                     * maybe insert another new node instead */
                    wasStructureChanged = true;
                    // The number of entries kept or inserted so far is the position the old item
                    // has in the view at this moment, because earlier removals have already been
                    // reported.
                    var removeIndex = _visibleChildren.Count;
                    Model.RaiseRemoved(new TreeTableModelEventArgs(ThisAsVisibleNode, removeIndex, oldChildren.Current));
                    if (oldChildren.Current.HasHiddenExistingChildren)
                        flags |= ChildNodeFlags.HasHiddenExistingChildren;
                    oldMore = oldChildren.MoveNext();
                }
                else
                {
                    // Flags are gathered for both inserted and kept children; removed children add
                    // only the hidden flag.
                    var newChild = newChildren.Current;
                    Debug.Assert(newChild != null, "newChild != null");
                    flags |= GetNodeFlags(newChild);
                    if (comparison > 0)
                    { /* new child not part of old list: insert and adapt _visibleChildren.Count
                     * old child may be reused later if no more new children exist  */
                        var ind = _visibleChildren.Count;
                        _visibleChildren.Add(newChild);
                        // An ArgumentOutOfRangeException from the insert event is ignored only
                        // after a removal has been raised in this pass; otherwise it is rethrown.
                        try
                        {
                            Model.RaiseInserted(new TreeTableModelEventArgs(ThisAsVisibleNode, ind, newChild));
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            if (!wasStructureChanged)
                                throw;
                        }
                        newMore = newChildren.MoveNext();
                    }
                    else
                    { /* Item wäre schon in View, also keine Notifications schicken */
                        // Comparison 0 also occurs for a different instance with the same
                        // priority, name and type. That instance takes the slot without any view
                        // event.
                        _visibleChildren.Add(newChild);
                        oldMore = oldChildren.MoveNext();
                        newMore = newChildren.MoveNext();
                    }
                }
            }
        }

        /// <summary>
        /// Containers show a check box; the root overrides this with false.
        /// </summary>
        internal override bool CheckBoxPresent => true;

        /// <summary>
        /// Enabled only when the last synchronization found a visible child with an enabled check
        /// box.
        /// </summary>
        internal override bool CheckBoxEnabled => HasCheckableChildren;

        /// <summary>
        /// Resynchronizes this node and, when that reports a change, adds InternalParent to
        /// notifiedParents so the parent can be evaluated next. This needs a real parent, so the
        /// root overrides it.
        /// </summary>
        internal virtual void EvaluateChangedChildren(ChildFirstUpdateSet notifiedParents)
        {
            //Notified by SetCheckStateRecursively() or PushCheckBoxBackup(): Ensure parents are notified to
            if (SynchronizeVisibleChildren())
            {
                //For some reason showing the structure change (hiding or showing children) looks odd UNLESS we notify all changed parents:
                RaiseNodeChanged();
                notifiedParents.Add(InternalParent);
            }
        }
        #endregion
    }

    /// <summary>
    /// Container whose children are POU nodes keyed by signature name and namespace nodes keyed by
    /// raw namespace string, both using Common.CommonStringComparer.
    /// </summary>
    internal abstract class AbstractSymbolConfigPouContainerTreeTableNode : AbstractSymbolConfigContainerTreeTableNode
    {
        internal readonly Dictionary<string, SymbolConfigPouTreeTableNode> POUChildren = new Dictionary<string, SymbolConfigPouTreeTableNode>(Common.CommonStringComparer);
        internal readonly Dictionary<string, SymbolConfigNamespaceTreeTableNode> NameSpaceChildren = new Dictionary<string, SymbolConfigNamespaceTreeTableNode>(Common.CommonStringComparer);

        #region Konstruktoren und Init

        internal AbstractSymbolConfigPouContainerTreeTableNode(SymbolConfigEditorBaseModel model, string stName)
          : base(model, stName)
        {
        }

        internal AbstractSymbolConfigPouContainerTreeTableNode(AbstractSymbolConfigContainerTreeTableNode parent, string stName)
          : base(parent, stName)
        {
        }
        #endregion

        #region Aktualisierung des Symbolkataloges

        /// <summary>
        /// These walks visit POU children first and then namespace children. They go through the
        /// dictionaries, so hidden nodes are reached as well.
        /// </summary>
        internal void PrepareForUpdate(SignatureType sigType)
        {
            foreach (var vChild in POUChildren.Values)
            {
                vChild.PrepareForUpdate(sigType);
            }
            foreach (var vChild in NameSpaceChildren.Values)
            {
                vChild.PrepareForUpdate(sigType);
            }
        }

        internal void AfterUpdateSignature()
        {
            foreach (var vChild in POUChildren.Values)
            {
                vChild.AfterUpdateSignature();
            }
            foreach (var vChild in NameSpaceChildren.Values)
            {
                vChild.AfterUpdateSignature();
            }
        }

        /// <summary>
        /// Children are updated before this node synchronizes, because a namespace's visibility
        /// depends on its own visible child count, which changes only in its own synchronization.
        /// </summary>
        internal void UpdateVisibility()
        {
            foreach (var vChild in POUChildren.Values)
            {
                vChild.UpdateVisibility();
            }
            foreach (var vChild in NameSpaceChildren.Values)
            {
                vChild.UpdateVisibility();
            }
            SynchronizeVisibleChildren();
        }

        /// <summary>
        /// Each child writes its signatures into destList using factory; the order follows
        /// dictionary enumeration.
        /// </summary>
        internal void WriteTo(System.Collections.Generic.IList<ISymbolConfigSignature> destList, ISymbolConfigObject factory)
        {
            foreach (var vChild in POUChildren.Values)
            {
                vChild.WriteTo(destList, factory);
            }
            foreach (var vChild in NameSpaceChildren.Values)
            {
                vChild.WriteTo(destList, factory);
            }
        }

        /// <summary>
        /// A signature whose LibraryId is found in libInfos goes under that library's namespace
        /// path with the library's project handle. A signature with a null or unknown LibraryId
        /// goes directly under this node with the model's project handle.
        /// </summary>
        internal void RefreshSignaturesHierarchically(SignatureType sigtype, System.Collections.Generic.IEnumerable<ISymbolConfigSignature> signs, LDictionary<string, LibrarySymbolInfo> libInfos)
        {
            foreach (var sign in signs)
            {
                LibrarySymbolInfo vLibInfo;
                if (sign.LibraryId != null && libInfos.TryGetValue(sign.LibraryId, out vLibInfo))
                {
                    TraverseNamespacesForUpdate(sigtype, sign, vLibInfo, 0);
                }
                else
                {
                    UpdateSignature(sigtype, sign, Model.MetaObject.ProjectHandle);
                }
            }
        }

        #endregion

        #region AbstractSymbolConfigContainerTreeTableNode-Members


        /// <summary>
        /// POU children followed by namespace children, unsorted.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<AbstractSymbolConfigTreeTableNode> AllChildren => POUChildren.Values.Concat<AbstractSymbolConfigTreeTableNode>(NameSpaceChildren.Values);
        #endregion

        #region Private Funktionen

        /// <summary>
        /// Durchläuft rekursiv die Namespaces eines Baustein-Symbols vor dessen Anlage im Baum.
        /// </summary>
        private void TraverseNamespacesForUpdate(SignatureType sigtype, ISymbolConfigSignature sign, LibrarySymbolInfo info, int level)
        {
            // level indexes the namespace path. For the path ["A", "B"], level 0 finds or creates
            // A under this node, level 1 does the same for B under A, and level 2 reaches the
            // array length and places the POU in B. An empty path places the POU directly here.
            if (level >= info.Namespace.Length)
            {
                UpdateSignature(sigtype, sign, info.ProjectHandle);
                return;
            }
            SymbolConfigNamespaceTreeTableNode vChild;
            if (!NameSpaceChildren.TryGetValue(info.Namespace[level], out vChild))
            {
                var stNamespaceName = info.Namespace[level];
                // Only the displayed name gets the placeholder; the dictionary key stays the
                // original empty string, so later lookups still match.
                if (string.IsNullOrEmpty(stNamespaceName))
                    stNamespaceName = "<namespace not set>";
                vChild = new SymbolConfigNamespaceTreeTableNode(this, stNamespaceName);
                NameSpaceChildren.Add(info.Namespace[level], vChild);
            }
            vChild.TraverseNamespacesForUpdate(sigtype, sign, info, level + 1);
        }

        /// <summary>
        /// Aktualisiert ein Baustein-Symbol nach der Anlage im Baum.
        /// </summary>
        private void UpdateSignature(SignatureType sigtype, ISymbolConfigSignature sign, int nProjectHandle)
        {
            // Finds or creates the POU node by name. The project handle is used only when the node
            // is created; an existing node just receives the new signature.
            SymbolConfigPouTreeTableNode vChild;
            string stName = sign.Name;
            if (!POUChildren.TryGetValue(stName, out vChild))
            {
                vChild = new SymbolConfigPouTreeTableNode(sigtype, sign, nProjectHandle, this);
                POUChildren.Add(stName, vChild);
            }
            vChild.UpdateSignature(sigtype, sign);
        }
        #endregion
    }

    /// <summary>
    /// Top of the tree: always visible, with no check box, no column values and no view node of its
    /// own.
    /// </summary>
    internal class SymbolConfigRootTreeTableNode : AbstractSymbolConfigPouContainerTreeTableNode
    {
        #region Konstruktoren und Init
        internal SymbolConfigRootTreeTableNode(SymbolConfigEditorBaseModel model)
          : base(model, "<<root>>")
        {
        }

        public override bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public override object GetValue(int nColumnIndex)
        {
            return null;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
        }

        /// <summary>
        /// Drops every child without raising view events.
        /// </summary>
        internal void Clear()
        {
            NameSpaceChildren.Clear();
            POUChildren.Clear();
            ClearVisibleChildren();
        }
        #endregion
        #region AbstractSymbolConfigTreeTableNode-Overrides

        protected override bool IsVisible => true;
        internal override bool CheckBoxPresent => false;
        internal override bool CheckBoxEnabled => false;
        internal override bool CheckStateAsWildCard => false;
        internal override System.Drawing.Icon Icon => CommonIcons.SmallSymbolConfigIcon;
        /// <summary>
        /// Null makes the root's children appear at the top level of the view.
        /// </summary>
        protected override ITreeTableNode ThisAsVisibleNode => null;

        /// <summary>
        /// Replace this Notification, because it is only meant to be catched by parent nodes
        /// </summary>
        internal override void RaiseNodeChanged()
        {
        }

        /// <summary>
        /// Only resynchronizes: there is no parent to add and no node event to raise.
        /// </summary>
        internal override void EvaluateChangedChildren(ChildFirstUpdateSet notifiedParents)
        {
            SynchronizeVisibleChildren();
        }

        #endregion
    }

    /// <summary>
    /// Namespace path and project handle of a library, used to place its signatures in the tree.
    /// </summary>
    internal struct LibrarySymbolInfo
    {
        internal readonly string[] Namespace;
        internal readonly int ProjectHandle;

        internal LibrarySymbolInfo(string[] nameSpace
                                  , int nProjectHandle)
        {
            // Trace.Assert, unlike Debug.Assert, stays active in builds that define TRACE, not
            // only in debug builds.
            Trace.Assert(nameSpace != null);
            Namespace = nameSpace;
            ProjectHandle = nProjectHandle;
        }
    }

    /// <summary>
    /// Namespace level in the tree; it holds POUs and deeper namespaces, and it is never editable.
    /// </summary>
    internal class SymbolConfigNamespaceTreeTableNode : AbstractSymbolConfigPouContainerTreeTableNode
    {
        internal SymbolConfigNamespaceTreeTableNode(AbstractSymbolConfigPouContainerTreeTableNode parent, string stName)
          : base((AbstractSymbolConfigContainerTreeTableNode)parent, stName)
        {
        }

        public override bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        internal override bool CheckStateAsWildCard => false;
        internal override System.Drawing.Icon Icon => CommonIcons.SmallNamespaceIcon;

        public override void SetValue(int nColumnIndex, object value)
        {
        }

        /// <summary>
        /// A namespace whose POUs are all hidden disappears as well; the parent sees this at its
        /// next synchronization.
        /// </summary>
        protected override bool IsVisible => ChildCount > 0;

        /// <summary>
        /// Sorts namespaces after POU nodes at the same level.
        /// </summary>
        protected override int Priority => 10;
    }
}
