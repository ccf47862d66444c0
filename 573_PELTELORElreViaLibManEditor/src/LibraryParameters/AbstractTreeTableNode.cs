/*
 * Base class for every row of the library parameter tree-table: it keeps the child nodes, a parent
 * link and the model that receives change events. Most tree-wide operations recurse down through
 * the children: change detection, reset, use-case assignment, export-state aggregation and Fill.
 * Change notification goes the other way: RaiseChanged sends an event for this node and then for
 * every ancestor in turn.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Utilities;

    internal abstract class AbstractTreeTableNode : ITreeTableNode
    {
        /// <summary>
        /// Column indices must match the order in which LibraryParameterTreeTableModel adds its
        /// columns: name, type, current value, default value, reset, comment.
        /// </summary>
        protected const int COLIDX_NAME = 0;
        protected const int COLIDX_TYPE_OR_EXPORT = 1;
        internal const int COLIDX_CURRENT_VALUE = 2;
        internal const int COLIDX_DEFAULT_VALUE = 3;
        internal const int COLIDX_RESET = 4;
        protected const int COLIDX_COMMENT = 5;

        protected EThreeCheckedStates _eExport;
        protected ENodeUsecases _eNodeUsecase;

        /// <summary>
        /// Set at construction and replaced for the whole subtree by SetUsecase; every RaiseChanged
        /// goes to whichever model is stored here.
        /// </summary>
        protected AbstractTreeTableModel _model;

        public abstract object GetValue(int nColumnIndex);
        public abstract void SetValue(int nColumnIndex, object value);
        public abstract bool IsEditable(int nColumnIndex);
        internal abstract IEnumerable<LibraryParameterExport> Fill(LibraryParameterExport export);

        protected readonly LList<AbstractTreeTableNode> _lstChildren = new LList<AbstractTreeTableNode>();

        protected AbstractTreeTableNode(AbstractTreeTableModel model)
        {
            _model = model;
        }

        /// <summary>
        /// Virtual so that subclasses can report children they do not keep in _lstChildren.
        /// </summary>
        public virtual bool HasChildren => _lstChildren.Any();

        public int ChildCount => _lstChildren.Count;

        /// <summary>
        /// Returns -1 when the node is not an AbstractTreeTableNode or is not a direct child,
        /// because IndexOf also gives -1 when nothing is found.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            AbstractTreeTableNode lpNode = node as AbstractTreeTableNode;
            if (lpNode is not null)
                return _lstChildren.IndexOf(lpNode);

            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // nothing todo
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _lstChildren[nIndex];
        }

        /// <summary>
        /// Only AddChild sets this, so root nodes added straight to the model keep a null parent,
        /// and RaiseChanged stops climbing there.
        /// </summary>
        public ITreeTableNode Parent { get; private set; }

        /// <summary>
        /// This base version only combines the children's answers and stops at the first child that
        /// reports changes. A node with no children returns false.
        /// </summary>
        internal virtual bool HasChangesToApply()
        {
            foreach (AbstractTreeTableNode child in _lstChildren)
                if (child.HasChangesToApply())
                    return true;
            return false;
        }

        internal virtual bool IsCurrentValueDifferentToDefaultValue()
        {
            foreach (AbstractTreeTableNode child in _lstChildren)
                if (child.IsCurrentValueDifferentToDefaultValue())
                    return true;
            return false;
        }

        internal virtual void Reset()
        {
            foreach (AbstractTreeTableNode child in _lstChildren)
                child.Reset();
        }

        /// <summary>
        /// The parent is passed in separately rather than taken as this; callers pass the receiving
        /// node itself.
        /// </summary>
        internal void AddChild(AbstractTreeTableNode child, ITreeTableNode parent)
        {
            child.Parent = parent;
            _lstChildren.Add(child);
        }

        /// <summary>
        /// Sets the use case and the model on the entire subtree, so later change events from any
        /// descendant reach the new model.
        /// </summary>
        internal void SetUsecase(ENodeUsecases eNodeUsecase, AbstractTreeTableModel tableModel)
        {
            _eNodeUsecase = eNodeUsecase;
            _model = tableModel;
            foreach (AbstractTreeTableNode child in _lstChildren)
                child.SetUsecase(eNodeUsecase, tableModel);
        }

        /// <summary>
        /// Counts the recursive states of the children. Three Checked children give Checked. Two
        /// Checked and one Unchecked give CheckedLightGrayed. A node with no children has all
        /// counts at zero and so gives CheckedLightGrayed.
        /// </summary>
        protected virtual EThreeCheckedStates GetExportStateConsideringChildren()
        {
            int nIdxCheckedChildren = 0;
            int nIdxCheckedLightGrayChildren = 0;
            int nIdxUncheckedChildren = 0;

            foreach (AbstractTreeTableNode child in _lstChildren)
                switch (child.GetExportStateConsideringChildren())
                {
                    case EThreeCheckedStates.Checked:
                        ++nIdxCheckedChildren;
                        break;
                    case EThreeCheckedStates.Unchecked:
                        ++nIdxUncheckedChildren;
                        break;
                    case EThreeCheckedStates.CheckedLightGrayed:
                        ++nIdxCheckedLightGrayChildren;
                        break;
                }

            if (0 < nIdxCheckedChildren && 0 == nIdxCheckedLightGrayChildren && 0 == nIdxUncheckedChildren)
                return EThreeCheckedStates.Checked;
            if (0 == nIdxCheckedChildren && 0 == nIdxCheckedLightGrayChildren && 0 < nIdxUncheckedChildren)
                return EThreeCheckedStates.Unchecked;
            return EThreeCheckedStates.CheckedLightGrayed;
        }

        /// <summary>
        /// Children are updated and raise their own events before this node does. Every node in the
        /// subtree therefore sends events up its whole ancestor chain.
        /// </summary>
        protected void PropagateNewStateToMeAndChildren(EThreeCheckedStates eExport)
        {
            _eExport = eExport;
            foreach (AbstractTreeTableNode child in _lstChildren)
                child.PropagateNewStateToMeAndChildren(eExport);
            RaiseChanged();
        }

        /// <summary>
        /// With a LibraryParameterTreeTableModel, each of these calls rescans the tree for pending
        /// changes. A node at depth 2 therefore causes three scans.
        /// </summary>
        protected void RaiseChanged()
        {
            _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
            AbstractTreeTableNode abstractParent = Parent as AbstractTreeTableNode;
            if (abstractParent is not null)
                abstractParent.RaiseChanged();
        }

        /// <summary>
        /// Calls Fill on each direct child with the same export object; the sequences the children
        /// return are not collected here.
        /// </summary>
        protected void PropagateFillToChildNodes(LibraryParameterExport export)
        {
            foreach (AbstractTreeTableNode child in _lstChildren)
                child.Fill(export);
        }
    }
}
