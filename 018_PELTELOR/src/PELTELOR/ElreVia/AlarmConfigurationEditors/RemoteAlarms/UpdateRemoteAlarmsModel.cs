/*
 * Builds a tree model with one column for the update remote alarms dialog. Data source nodes are
 * roots, application nodes sit under them, and alarm class and alarm group leaves sit under each
 * application. Every node carries a name, a check state and an unavailable flag. The model's Add
 * methods construct each node with a reference back to the model and attach it to its parent,
 * which raises an insert event. A check state change travels down to the leaves through
 * SetCheckState. Each leaf then calls EvaluateChangedChildren on its application node, which
 * derives Checked, Unchecked or Indeterminate and passes the evaluation on to the data source node
 * when the application's state changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
    /// <summary>
    /// Tree table model whose only column, at COLUMN_IDX_NAME, shows each node as a checkbox, icon
    /// and label. Every node's GetValue supplies that column's value.
    /// </summary>
    internal class UpdateRemoteAlarmsModel : AbstractTreeTableModel
    {
        internal const int COLUMN_IDX_NAME = 0;

        private TreeTableView _view;
        
        internal UpdateRemoteAlarmsModel(TreeTableView view)
        {
            _view = view;
            
            // Registers the only column, at index 0, which matches COLUMN_IDX_NAME. It uses the
            // checkbox, icon and label renderer and a text box editor.
            UnderlyingModel.AddColumn(Strings.RemoteAlarmsColumnNameGroupsAndClasses, 
                HorizontalAlignment.Left, 
                ColoredCheckboxIconLabelUpdateRemoteAlarmsRenderer.Singleton, 
                TextBoxTreeTableViewEditor.TextBox, 
                false);
        }

        /// <summary>
        /// Creates a data source root node from a plain name. The overload below takes the name
        /// from an IRemoteDevice instead.
        /// </summary>
        internal DataSourceTreeTableNode AddDataSourceNode(
            string stName, CheckState checkState, 
            bool bUnavailable)
        {
            DataSourceTreeTableNode dataSourceNode = 
                new DataSourceTreeTableNode(this, stName, checkState, bUnavailable);
            UnderlyingModel.AddRootNode(dataSourceNode);
            return dataSourceNode;
        }

        internal DataSourceTreeTableNode AddDataSourceNode(
            IRemoteDevice remoteDevice, CheckState checkState,
            bool bUnavailable)
        {
            DataSourceTreeTableNode dataSourceNode =
                new DataSourceTreeTableNode(this, remoteDevice.Name, checkState, bUnavailable);
            UnderlyingModel.AddRootNode(dataSourceNode);
            return dataSourceNode;
        }

        /// <summary>
        /// Copies the application name and the latch and message counts into a ConfigInfo. When
        /// StateTransitionInfo is null, the transition data is marked invalid and both count
        /// expressions are set to empty strings rather than left at their defaults.
        /// </summary>
        internal AlarmConfigInfoTreeTableNode AddAlarmConfigInfoNode(
            DataSourceTreeTableNode parent, IAlarmConfigInfo2 alarmConfigInfo, CheckState checkState,
            bool bUnavailable)
        {
            ConfigInfo configInfo = new ConfigInfo
            {
                stApplication = alarmConfigInfo.Application,
                nCountLatchVariables = alarmConfigInfo.CountLatchVariables,
                nCountAlarmMessages = alarmConfigInfo.CountMessages
            };
            if (alarmConfigInfo.StateTransitionInfo != null)
            {
                configInfo.bTransInfoValid = true;
                configInfo.stTransCountVar = alarmConfigInfo.StateTransitionInfo.ExprActive;
                configInfo.stStorageCountVar = alarmConfigInfo.StateTransitionInfo.ExprHistoric;
            }
            else
            {
                configInfo.bTransInfoValid = false;
                configInfo.stTransCountVar = string.Empty;
                configInfo.stStorageCountVar = string.Empty;
            }
            AlarmConfigInfoTreeTableNode alarmConfigInfoNode = 
                new AlarmConfigInfoTreeTableNode(this, parent, configInfo, checkState, bUnavailable);
            parent.AddChild(alarmConfigInfoNode);
            return alarmConfigInfoNode;
        }

        /// <summary>
        /// Variant for an existing remote alarm configuration. Both count variables are read
        /// directly from it, so the transition info is always marked valid.
        /// </summary>
        internal AlarmConfigInfoTreeTableNode AddAlarmConfigInfoNode(
            DataSourceTreeTableNode parent, IRemoteAlarmConfiguration remoteAlarmConfigInfo, CheckState checkState,
            bool bUnavailable)
        {
            ConfigInfo configInfo = new ConfigInfo
            {
                stApplication = remoteAlarmConfigInfo.Application,
                nCountLatchVariables = remoteAlarmConfigInfo.CountLatchVariables,
                nCountAlarmMessages = remoteAlarmConfigInfo.CountAlarmMessages,
                bTransInfoValid = true,
                stTransCountVar = remoteAlarmConfigInfo.AlarmsTransCountVar,
                stStorageCountVar = remoteAlarmConfigInfo.AlarmsStorageCountVar,
            };
            AlarmConfigInfoTreeTableNode alarmConfigInfoNode =
                new AlarmConfigInfoTreeTableNode(this, parent, configInfo, checkState, bUnavailable);
            parent.AddChild(alarmConfigInfoNode);
            return alarmConfigInfoNode;
        }

        /// <summary>
        /// Overload for classes with no mapping; it passes an empty string as the mapped local
        /// alarm class.
        /// </summary>
        internal AlarmClassTreeTableNode AddAlarmClassNode(
            AlarmConfigInfoTreeTableNode parent, string stName, CheckState checkState,
            bool bUnavailable)
        {
            return AddAlarmClassNode(parent, stName, string.Empty, checkState, bUnavailable);
        }

        internal AlarmClassTreeTableNode AddAlarmClassNode(
            AlarmConfigInfoTreeTableNode parent, string stName, string stMappedLocalAlarmClass, CheckState checkState,
            bool bUnavailable)
        {
            AlarmClassTreeTableNode alarmClassNode =
                new AlarmClassTreeTableNode(this, parent, stName, stMappedLocalAlarmClass, checkState, bUnavailable);
            parent.AddChild(alarmClassNode);
            return alarmClassNode;
        }

        /// <summary>
        /// Creates an alarm group leaf that stores the number of alarms it was given, and appends
        /// it after any classes and groups already under the application.
        /// </summary>
        internal AlarmGroupTreeTableNode AddAlarmGroupNode(
            AlarmConfigInfoTreeTableNode parent, string stName, int nCountAlarms, CheckState checkState,
            bool bUnavailable)
        {
            AlarmGroupTreeTableNode alarmGroupNode =
                new AlarmGroupTreeTableNode(this, parent, stName, nCountAlarms, checkState, bUnavailable);
            parent.AddChild(alarmGroupNode);
            return alarmGroupNode;
        }
        
        /// <summary>
        /// Calls SetCheckState on each listed node in turn. A listed parent therefore updates its
        /// leaves, and each leaf then triggers re-evaluation of the nodes above it.
        /// </summary>
        internal void SetCheckState(LList<AbstractUpdateRemoteAlarmsTreeTableNode> nodesToChange, CheckState newCheckState)
        {
            foreach (AbstractUpdateRemoteAlarmsTreeTableNode node in nodesToChange)
            {
                node.SetCheckState(newCheckState);
            }
        }

        /// <summary>
        /// Raises a change with a null parent, using the index that the model's sentinel root
        /// reports for the node.
        /// </summary>
        internal void RaiseChanged(ITreeTableNode node)
        {
            base.RaiseChanged(new TreeTableModelEventArgs(
                null, 
                UnderlyingModel.Sentinel.GetIndex(node), 
                node)
            );
        }

        /// <summary>
        /// Raises a change relative to an explicit parent; leaf nodes use this so that their index
        /// is looked up in their application node's child list.
        /// </summary>
        internal void RaiseChanged(ITreeTableNode parent, ITreeTableNode node)
        {
            base.RaiseChanged(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
        }

        /// <summary>
        /// Sorts the nodes with UpdateRemoteAlarmsTreeTableNodeComparer.
        /// </summary>
        internal void SortNodes()
        {
            base.Sort(null, true, new UpdateRemoteAlarmsTreeTableNodeComparer());
        }
    }

    /// <summary>
    /// Superclass for all nodes of the update remote alarms dialog.
    /// </summary>
    internal abstract class AbstractUpdateRemoteAlarmsTreeTableNode : ITreeTableNode, IComparable<AbstractUpdateRemoteAlarmsTreeTableNode>
    {
        public abstract ITreeTableNode Parent { get; }

        public abstract bool HasChildren { get; }

        public abstract int ChildCount { get; }

        public abstract ITreeTableNode GetChild(int nIndex);

        public abstract int GetIndex(ITreeTableNode node);

        public abstract void SwapChildren(int nIndex1, int nIndex2);

        public abstract object GetValue(int nColumnIndex);

        internal abstract Icon Icon { get; }

        internal abstract bool SetCheckState(CheckState newCheckState);
        
        internal AbstractUpdateRemoteAlarmsTreeTableNode(
            UpdateRemoteAlarmsModel model, string stName, CheckState checkState, bool bUnavailable)
        {
            Model = model;
            Name = stName;
            CheckState = checkState;
            Unavailable = bUnavailable;
        }

        internal UpdateRemoteAlarmsModel Model { get; }

        /// <summary>
        /// Cells are read-only: IsEditable always returns false and SetValue ignores its input.
        /// Check state changes go through SetCheckState instead.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        internal string Name { get; }

        /// <summary>
        /// Unavailable nodes are drawn in red and available nodes in black.
        /// </summary>
        internal Color Color
        {
            get
            {
                if (!Unavailable)
                {
                    return Color.Black;
                }
                return Color.Red;
            }
        }

        /// <summary>
        /// Leaves assign this directly in SetCheckState, while application and data source nodes
        /// recompute it from their children in EvaluateChangedChildren.
        /// </summary>
        internal CheckState CheckState { get; set; }

        internal bool Unavailable { get; }

        /// <summary>
        /// Returns the state a click would produce without applying it. Checked becomes Unchecked,
        /// and both Unchecked and Indeterminate become Checked.
        /// </summary>
        internal CheckState HandleCheckBoxClick()
        {
            if (CheckState == CheckState.Checked)
            {
                return CheckState.Unchecked;
            }
            return CheckState.Checked;
        }

        /// <summary>
        /// Compares names ordinally and case-sensitively, so "Zeta" sorts before "alpha" because
        /// uppercase letters have lower code points.
        /// </summary>
        public int CompareTo(AbstractUpdateRemoteAlarmsTreeTableNode other)
        {
            return string.Compare(Name, other.Name, StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// Represents a remote device ("data source", i. e. a node in the Alarm Configuration)
    /// within the treeview of the update remote alarms dialog.
    /// </summary>
    internal class DataSourceTreeTableNode : AbstractUpdateRemoteAlarmsTreeTableNode
    {
        /// <summary>
        /// Holds the application nodes under this data source, in the order they were added.
        /// </summary>
        private LList<AlarmConfigInfoTreeTableNode> _children = new LList<AlarmConfigInfoTreeTableNode>();

        internal DataSourceTreeTableNode(
            UpdateRemoteAlarmsModel model, string stName, CheckState checkState,
            bool bUnavailable) : base(model, stName, checkState, bUnavailable)
        {
        }

        internal LList<AlarmConfigInfoTreeTableNode> Children => _children;

        internal override Icon Icon => AlarmConfigurationEditors.Common.Utils.GetIcon("DeviceSmall");

        /// <summary>
        /// Data source nodes are roots and have no parent.
        /// </summary>
        public override ITreeTableNode Parent => null;

        public override bool HasChildren => Children.Count > 0;

        public override int ChildCount => Children.Count;

        public override ITreeTableNode GetChild(int nIndex)
        {
            return Children[nIndex];
        }

        /// <summary>
        /// Returns -1 for any node that is not an application node; otherwise returns its position
        /// in Children.
        /// </summary>
        public override int GetIndex(ITreeTableNode node)
        {
            if (!(node is AlarmConfigInfoTreeTableNode))
            {
                return -1;
            }
            return Children.IndexOf((AlarmConfigInfoTreeTableNode)node);
        }

        public override void SwapChildren(int nIndex1, int nIndex2)
        {
            AlarmConfigInfoTreeTableNode node = Children[nIndex1];
            Children[nIndex1] = Children[nIndex2];
            Children[nIndex2] = node;
        }

        /// <summary>
        /// Only the name column has a value, shown as checkbox, icon and label; any other column
        /// index returns an empty string.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == UpdateRemoteAlarmsModel.COLUMN_IDX_NAME)
            {
                return new ColoredCheckboxIconLabelData(this);
            }
            return string.Empty;
        }

        /// <summary>
        /// Passes the state to every application child. The loop uses |= rather than || so that
        /// every child is still visited after one reports a change. This node's own CheckState is
        /// not assigned here; it is recomputed when the leaves below call up through
        /// EvaluateChangedChildren. A single change event is raised for this node only if some
        /// child reported a change.
        /// </summary>
        internal override bool SetCheckState(CheckState newCheckState)
        {
            bool bValueChanged = false;
            foreach (AlarmConfigInfoTreeTableNode child in Children)
            {
                bValueChanged |= child.SetCheckState(newCheckState);
            }
            if (bValueChanged)
            {
                Model.RaiseChanged(this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends the node and reports the insert at the new last index. With two children already
        /// present, the insert is reported at index 2.
        /// </summary>
        internal void AddChild(AlarmConfigInfoTreeTableNode alarmConfigInfoNode)
        {
            Children.Add(alarmConfigInfoNode);
            Model.RaiseInserted(new TreeTableModelEventArgs(this, Children.Count - 1, alarmConfigInfoNode));
        }

        /// <summary>
        /// Derives this node's state from its children. bAnyChanged becomes true if any child is
        /// not Unchecked, and bOtherStateFound becomes true if any child is not Checked. For
        /// example, children Checked and Indeterminate give Indeterminate, two Checked children
        /// give Checked, and all Unchecked gives Unchecked. With no children both flags stay false,
        /// so the result is Unchecked.
        /// </summary>
        internal void EvaluateChangedChildren()
        {
            bool bAnyChanged = false;
            bool bOtherStateFound = false;

            foreach (AlarmConfigInfoTreeTableNode child in Children)
            {
                bAnyChanged |= child.CheckState != CheckState.Unchecked;
                bOtherStateFound |= child.CheckState != CheckState.Checked;
            }
            if(bAnyChanged)
            {
                if(bOtherStateFound)
                {
                    CheckState = CheckState.Indeterminate;
                }
                else
                {
                    CheckState = CheckState.Checked;
                }
            }
            else
            {
                CheckState = CheckState.Unchecked;
            }
            // Raised even when the state is unchanged. Nothing is passed further up, because data
            // source nodes have no parent.
            Model.RaiseChanged(this);
        }
    }

    /// <summary>
    /// Represents a remote application (a node within a Alarm Configuration of a remote device)
    /// within the treeview of the update remote alarms dialog.
    /// </summary>
    internal class AlarmConfigInfoTreeTableNode : AbstractUpdateRemoteAlarmsTreeTableNode
    {
        /// <summary>
        /// The data source node this application belongs to; it is asked to re-evaluate when this
        /// node's state changes.
        /// </summary>
        internal readonly DataSourceTreeTableNode InternalParent;
        
        internal AlarmConfigInfoTreeTableNode(
            UpdateRemoteAlarmsModel model, DataSourceTreeTableNode parent, ConfigInfo configInfo, CheckState checkState,
            bool bUnavailable) : base(model, configInfo.stApplication, checkState, bUnavailable)
        {
            InternalParent = parent;
            ConfigInfo = configInfo;
            Children = new LList<AbstractAlarmConfigInfoTreeTableNode>();
        }

        internal ConfigInfo ConfigInfo { get; }

        internal LList<AbstractAlarmConfigInfoTreeTableNode> Children { get; }

        internal override Icon Icon => AlarmConfigurationEditors.Common.Utils.GetIcon("ApplicationSmall");

        public override ITreeTableNode Parent => InternalParent;

        public override bool HasChildren => Children.Count > 0;

        public override int ChildCount => Children.Count;

        public override ITreeTableNode GetChild(int nIndex)
        {
            return Children[nIndex];
        }

        public override int GetIndex(ITreeTableNode node)
        {
            if(!(node is AbstractAlarmConfigInfoTreeTableNode))
            {
                return -1;
            }
            return Children.IndexOf((AbstractAlarmConfigInfoTreeTableNode)node);
        }

        public override void SwapChildren(int nIndex1, int nIndex2)
        {
            AbstractAlarmConfigInfoTreeTableNode node = Children[nIndex1];
            Children[nIndex1] = Children[nIndex2];
            Children[nIndex2] = node;
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == UpdateRemoteAlarmsModel.COLUMN_IDX_NAME)
            {
                return new ColoredCheckboxIconLabelData(this);
            }
            return string.Empty;
        }

        /// <summary>
        /// Works like the data source version. A leaf's SetCheckState always returns true, so
        /// bValueChanged stays false only when this node has no children. In that case the parent
        /// is asked to re-evaluate directly, because no leaf will do it.
        /// </summary>
        internal override bool SetCheckState(CheckState newCheckState)
        {
            bool bValueChanged = false;
            foreach (AbstractAlarmConfigInfoTreeTableNode child in Children)
            {
                bValueChanged |= child.SetCheckState(newCheckState);
            }
            if (bValueChanged)
            {
                Model.RaiseChanged(this);
                return true;
            }
            InternalParent.EvaluateChangedChildren();
            return false;
        }

        /// <summary>
        /// Alarm classes and alarm groups share one child list and keep the order in which they
        /// were added.
        /// </summary>
        internal void AddChild(AlarmClassTreeTableNode alarmClassNode)
        {
            Children.Add(alarmClassNode);
            Model.RaiseInserted(new TreeTableModelEventArgs(this, Children.Count - 1, alarmClassNode));
        }

        internal void AddChild(AlarmGroupTreeTableNode alarmGroupNode)
        {
            Children.Add(alarmGroupNode);
            Model.RaiseInserted(new TreeTableModelEventArgs(this, Children.Count - 1, alarmGroupNode));
        }

        /// <summary>
        /// Uses the same derivation as the data source node, but keeps the old state so that the
        /// parent re-evaluates only on a real change. For example, with leaves Checked, Unchecked
        /// and Unchecked the node is Indeterminate. Checking the second leaf leaves it
        /// Indeterminate, so the parent is not touched. Checking the third leaf makes it Checked,
        /// so the parent re-evaluates.
        /// </summary>
        internal void EvaluateChangedChildren()
        {
            bool bAnyChanged = false;
            bool bOtherStateFound = false;
            CheckState oldState = CheckState;
            foreach (AbstractAlarmConfigInfoTreeTableNode child in Children)
            {
                bAnyChanged |= child.CheckState != CheckState.Unchecked;
                bOtherStateFound |= child.CheckState != CheckState.Checked;
            }
            if (bAnyChanged)
            {
                if (bOtherStateFound)
                {
                    CheckState = CheckState.Indeterminate;
                }
                else
                {
                    CheckState = CheckState.Checked;
                }
            }
            else
            {
                CheckState = CheckState.Unchecked;
            }
            // Raised on every evaluation, whether or not the state changed.
            Model.RaiseChanged(this);
            if (CheckState != oldState)
            {
                InternalParent.EvaluateChangedChildren();
            }
        }
    }

    /// <summary>
    /// Abstract superclass for nodes (leafs of the tree) within
    /// the treeview of the update remote alarms dialog.
    /// </summary>
    internal abstract class AbstractAlarmConfigInfoTreeTableNode : AbstractUpdateRemoteAlarmsTreeTableNode
    {
        /// <summary>
        /// The application node that owns this leaf; it is re-evaluated after every check state
        /// change of this leaf.
        /// </summary>
        internal readonly AlarmConfigInfoTreeTableNode InternalParent;

        internal AbstractAlarmConfigInfoTreeTableNode(
            UpdateRemoteAlarmsModel model, AlarmConfigInfoTreeTableNode parent, string stName, CheckState checkState,
            bool bUnavailable) : base(model, stName, checkState, bUnavailable)
        {
            InternalParent = parent;
        }
        
        public override ITreeTableNode Parent => InternalParent;

        /// <summary>
        /// Alarm classes and alarm groups are leaves: they have no children and no child index.
        /// </summary>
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

        /// <summary>
        /// Sets the state directly and reports the change relative to the parent, then lets the
        /// application node recompute its own state. It returns true even when the state was
        /// already the same, which makes a cascade from a parent always raise that parent's own
        /// change event.
        /// </summary>
        internal override bool SetCheckState(CheckState newCheckState)
        {
            CheckState = newCheckState;
            Model.RaiseChanged(Parent, this);
            InternalParent.EvaluateChangedChildren();
            return true;
        }
    }

    /// <summary>
    /// Represents a remote alarm class (a node within a Alarm Configuration of a remote device)
    /// within the treeview of the update remote alarms dialog.
    /// </summary>
    internal class AlarmClassTreeTableNode : AbstractAlarmConfigInfoTreeTableNode
    {
        /// <summary>
        /// The local alarm class mapping supplied at construction; it is an empty string when the
        /// node is built through the overload without a mapping.
        /// </summary>
        private string _stMappedLocalAlarmClass;

        internal AlarmClassTreeTableNode(
            UpdateRemoteAlarmsModel model, AlarmConfigInfoTreeTableNode parent, string stName, 
            string stMappedLocalAlarmClass, CheckState checkState, bool bUnavailable) : base(
            model,
            parent, 
            stName,
            checkState,
            bUnavailable)
        {
            _stMappedLocalAlarmClass = stMappedLocalAlarmClass;
        }

        internal string MappedLocalAlarmClass => _stMappedLocalAlarmClass;

        internal override Icon Icon => AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmClassSmall");

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == UpdateRemoteAlarmsModel.COLUMN_IDX_NAME)
            {
                return new ColoredCheckboxIconLabelData(this);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Represents a remote alarm group (a node within a Alarm Configuration of a remote device)
    /// within the treeview of the update remote alarms dialog.
    /// </summary>
    internal class AlarmGroupTreeTableNode : AbstractAlarmConfigInfoTreeTableNode
    {
        /// <summary>
        /// Alarm count supplied by the caller and exposed read-only through CountAlarms.
        /// </summary>
        private int _nCountAlarms;

        internal AlarmGroupTreeTableNode(
            UpdateRemoteAlarmsModel model, AlarmConfigInfoTreeTableNode parent, string stName, int nCountAlarms, 
            CheckState checkState, bool bUnavailable):base(model, parent, stName, checkState, bUnavailable)
        {
            _nCountAlarms = nCountAlarms;
        }

        internal int CountAlarms => _nCountAlarms;

        internal override Icon Icon => AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupSmall");

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == UpdateRemoteAlarmsModel.COLUMN_IDX_NAME)
            {
                return new ColoredCheckboxIconLabelData(this);
            }
            return string.Empty;
        }
    }
}
