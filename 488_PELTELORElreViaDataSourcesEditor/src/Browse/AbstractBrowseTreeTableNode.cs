/*
 * Abstract base for the nodes of the browse tree table. Each node holds its model, optional
 * parent, depth, name, a hashtable of referenced types, a check state and a color. Subclasses
 * supply the tree-table contract through the abstract members. Nodes sort by priority first, then
 * ordinally by name. The leaf subclass gives every child-related member a fixed, childless answer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{
    abstract class AbstractBrowseTreeTableNode : ITreeTableNode, IComparable<AbstractBrowseTreeTableNode>
    {
        internal readonly AbstractBrowseContainerTreeTableNode InternalParent;
        internal readonly BrowseControlModel Model;
        /// <summary>
        /// The node stores the reference it was given, not a copy, so callers that pass one table
        /// to many nodes all see the same contents.
        /// </summary>
        internal readonly Hashtable _htTypesReferencedByNode;
        /// <summary>
        /// Nodes built with the model-only constructor get 0 and every parented node gets its
        /// parent's depth plus one. For example, a child whose parent was built from the model has
        /// depth 1, and that child's own child has depth 2.
        /// </summary>
        internal readonly Int32 Depth;
        internal readonly String Name;

        #region ITreeTableNode Members

        public abstract object GetValue(int nColumnIndex);

        internal abstract bool IsVisible
        {
            get;
        }

        internal abstract bool SetCheckStateRecursively(CheckState newState, ChildFirstUpdateSet notifiedParents, LList<SetCheckBoxBackup> oldStateBackup);

        internal abstract Icon Icon
        {
            get;
        }

        internal abstract bool CheckBoxPresent
        {
            get;
        }

        internal abstract bool CheckBoxEnabled
        {
            get;
        }

        public abstract bool HasChildren
        {
            get;
        }

        public abstract int ChildCount
        {
            get;
        }

        public abstract ITreeTableNode GetChild(int nIndex);

        public abstract int GetIndex(ITreeTableNode node);

        public abstract void SwapChildren(int nIndex1, int nIndex2);
        #endregion
        #region implementation

        /// <summary>
        /// Each node kind implements this. It receives the target data source object and the
        /// TypeGenerationInfo collected before generation, and bChecked passes down a check flag
        /// for the branch.
        /// </summary>
        internal abstract void ProcessDataTypes(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo, bool bChecked);

        /// <summary>
        /// Primary sort key in CompareTo, where a lower value sorts first. Every node has priority
        /// 0 unless a subclass overrides it, in which case only the names decide.
        /// </summary>
        protected virtual int Priority
        {
            get { return 0; }
        }

        internal virtual bool TypeCreated
        {
            get { return true; }
        }

        /// <summary>
        /// Used for nodes with no parent: InternalParent stays null and the depth is 0. Such nodes
        /// cannot use RaiseNodeChanged, which reads the parent's index.
        /// </summary>
        internal AbstractBrowseTreeTableNode(BrowseControlModel model, String stName, Hashtable htTypesReferencedByNode)
        {
            _htTypesReferencedByNode = htTypesReferencedByNode;
            InternalParent = null;
            Model = model;
            CheckState = CheckState.Unchecked;
            Name = stName;
            Color = Color.Black;
            Depth = 0;
        }

        /// <summary>
        /// The parent must be non-null, because the model and depth are read from it. The node
        /// starts unchecked, drawn in black.
        /// </summary>
        internal AbstractBrowseTreeTableNode(AbstractBrowseContainerTreeTableNode parent, String stName, Hashtable htTypesReferencedByNode)
        {
            _htTypesReferencedByNode = htTypesReferencedByNode;
            Model = parent.Model;
            CheckState = CheckState.Unchecked;
            InternalParent = parent;
            Name = stName;
            Color = Color.Black;
            Depth = parent.Depth + 1;
        }

        /// <summary>
        /// Returns the first mapping whose type name matches ignoring case and whose remote
        /// variable name and access right compare equal with ==. On a match, the new instance's
        /// MaximalAccessRight is written onto the found one as a side effect. When nothing matches,
        /// it returns false and mappingInstanceFound is null.
        /// </summary>
        protected bool ContainsMappingInstance(IMappingInstances mappingInstances, IMappingInstanceBase mappingInstanceNew, out IMappingInstanceBase mappingInstanceFound)
        {
            mappingInstanceFound = null;
            foreach (IMappingInstanceBase mi in mappingInstances.Mappings)
            {
                if (String.Equals(mi.MappingTypeName, mappingInstanceNew.MappingTypeName, System.StringComparison.OrdinalIgnoreCase) &&
                    mi.RemoteVariableName == mappingInstanceNew.RemoteVariableName &&
                    mi.AccessRight == mappingInstanceNew.AccessRight)
                {
                    mappingInstanceFound = mi;
                    mappingInstanceFound.MaximalAccessRight = mappingInstanceNew.MaximalAccessRight;
                    return true;
                }
            }
            return false;
        }


        public virtual PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
        {
            get { return InternalParent; }
        }

        /// <summary>
        /// This is the node reported in change events by RaiseNodeChanged. Subclasses can return a
        /// different node to be shown in this node's place.
        /// </summary>
        protected virtual ITreeTableNode ThisAsVisibleNode
        {
            get { return this; }
        }

        public virtual bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public virtual void SetValue(int nColumnIndex, object value)
        {
        }

        internal virtual bool IsImplicitlyChecked
        {
            get { return false; }
        }

        protected internal CheckState CheckState { get; protected set; }

        /// <summary>
        /// Only computes the next state and leaves CheckState unchanged. Checked goes to Unchecked;
        /// Unchecked and Indeterminate both go to Checked.
        /// </summary>
        internal CheckState HandleCheckBoxClick()
        {
            if (CheckState == CheckState.Checked)
            {
                return CheckState.Unchecked;
            }
            return CheckState.Checked;
        }
        
        protected internal Color Color { get; protected set; }

        internal static bool IsVisibleNode(AbstractBrowseTreeTableNode node)
        {
            return node.IsVisible;
        }

        internal static bool IsChecked(AbstractBrowseTreeTableNode node)
        {
            return node.CheckState == CheckState.Checked;
        }

        internal static bool IsCheckedOrIndeterminate(AbstractBrowseTreeTableNode node)
        {
            return node.CheckState == CheckState.Checked || node.CheckState == CheckState.Indeterminate;            
        }

        /// <summary>
        /// Example: with equal priorities, "Abc" sorts before "abc" because the ordinal comparison
        /// puts 'A' (65) before 'a' (97).
        /// </summary>
        public int CompareTo(AbstractBrowseTreeTableNode other)
        {
            int result = Priority.CompareTo(other.Priority);
            if (result == 0)
            {
                result = String.Compare(this.Name, other.Name, StringComparison.Ordinal);
            }
            return result;
        }

        internal virtual void RaiseNodeChanged()
        {
            // The node's position within its parent is sent with the parent and ThisAsVisibleNode,
            // so InternalParent must be set.
            int ndx = InternalParent.GetIndex(this);
            Model.RaiseChanged(new TreeTableModelEventArgs(this.Parent, ndx, this.ThisAsVisibleNode, true));
        }

        public bool HasHiddenExistingChildren { get; protected set; }
        #endregion
    }

    /// <summary>
    /// Base for nodes that never have children. GetChild returns null, GetIndex returns -1 and
    /// SwapChildren does nothing, whatever the arguments.
    /// </summary>
    abstract class AbstractBrowseLeafTreeTableNode : AbstractBrowseTreeTableNode
    {
        internal AbstractBrowseLeafTreeTableNode(AbstractBrowseContainerTreeTableNode parent, String stName, Hashtable htTypesReferencedByNode)
            : base(parent, stName, htTypesReferencedByNode)
        {
        }

        public override bool HasChildren
        {
            get { return false; }
        }

        public override int ChildCount
        {
            get { return 0; }
        }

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

}
