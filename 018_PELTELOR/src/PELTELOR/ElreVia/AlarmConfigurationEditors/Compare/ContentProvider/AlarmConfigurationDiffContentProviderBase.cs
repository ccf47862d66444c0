/*
 * Builds the two comparison trees for an alarm configuration object, one read from each object
 * provider, and applies the changes a user accepts back onto the left object. GetTree puts up to
 * three branches under a sentinel root: global unique alarm IDs, alarm instances and storage task
 * settings. Each branch depends on which configuration interfaces the object implements. Accept
 * requests are routed by the provider attached to the selected node. Nodes owned by this instance
 * are handled here, nodes owned by another provider are forwarded to it, and nodes without a
 * provider are treated as plain values. Accepted changes collect in one modifications table, which
 * Finish writes into a writable copy of the left object on commit.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider
{
    /// <summary>
    /// Serves as the content provider for a generic diff viewer. Its left side is the editable side
    /// and its right side is only read.
    /// </summary>
    internal class AlarmConfigurationDiffContentProviderBase : IDiffGenericContentProvider
    {
        /// <summary>
        /// Assigned by the viewer through ParentViewer, whose setter refuses null. It stays null
        /// until that assignment happens.
        /// </summary>
        private IDiffGenericViewer _parentViewer;
        /// <summary>
        /// Shared with derived classes. It collects every accepted change until Finish applies
        /// them, and IsDirty reports whether it holds any.
        /// </summary>
        protected readonly IDiffGenericModificationsTable _modifications;

        /// <summary>
        /// Read to build the left tree in GetLeftTree and fetched again for modification in Finish.
        /// The right provider is only ever read.
        /// </summary>
        private readonly IObjectProvider _leftProvider;
        private readonly IObjectProvider _rightProvider;

        /// <summary>
        /// Cached root of the most recent left tree, refreshed on every GetLeftTree call and null
        /// before the first one. The cast assumes GetTree's root is a list node.
        /// </summary>
        protected IDiffGenericListNode _leftListNode;

        /// <summary>
        /// Both providers must be non-null, which Debug.Assert checks only in debug builds. Each
        /// instance gets its own modifications table, so changes are never shared between
        /// providers.
        /// </summary>
        internal AlarmConfigurationDiffContentProviderBase(IObjectProvider leftProvider, IObjectProvider rightProvider)
        {
            Debug.Assert(leftProvider != null, "leftProvider != null");
            Debug.Assert(rightProvider != null, "rightProvider != null");

            _leftProvider = leftProvider;
            _rightProvider = rightProvider;

            _modifications = APEnvironment.CreateDiffModificationsTable();
        }

        #region IDiffGenericContentProvider Members
        public IDiffGenericViewer ParentViewer
        {
            get
            {
                return _parentViewer;
            }
            set
            {
                // Rejecting null means that once a viewer is assigned, the property cannot be
                // cleared again.
                if (value == null)
                {
                    throw new ArgumentNullException("ParentViewer");
                }

                _parentViewer = value;
            }
        }

        /// <summary>
        /// Routes an accept request to the provider that built the selected nodes. Changes handled
        /// by this class always return false; a forwarded call returns whatever the other provider
        /// decides.
        /// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            // An empty pair has nothing to accept.
            if (selection.Left == null && selection.Right == null)
            {
                return false;
            }

            // The left node is preferred for finding the owner. For an insertion, where Left is
            // null, the right node's provider is used instead.
            var nodeWithProvider = (selection.Left ?? selection.Right) as IDiffGenericNodeWithProvider;
            if (nodeWithProvider != null)
            {
                var nodeProvider = nodeWithProvider.Provider;
                Debug.Assert(selection != null, "selection != null");
                Debug.Assert(nodeProvider != null, "provider != null");

                // This is a reference comparison, so nodes built by another instance of this class
                // are forwarded rather than handled here.
                if (nodeProvider == this)
                {
                    return DoAcceptSingle(selection);
                }
                else
                {
                    return nodeProvider.AcceptSingle(selection);
                }
            }

            // A node without a provider is recorded directly as a value modification. No check is
            // made here that both sides are present.
            _modifications.AcceptValueModification(selection);
            return false;
        }

        /// <summary>
        /// Follows the same routing as AcceptSingle. Unlike AcceptSingle, a node whose provider is
        /// null makes the answer false instead of only asserting.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            if (selection.Left == null && selection.Right == null)
            {
                return false;
            }

            var nodeWithProvider = (selection.Left ?? selection.Right) as IDiffGenericNodeWithProvider;
            if (nodeWithProvider != null)
            {
                var nodeProvider = nodeWithProvider.Provider;
                if (nodeProvider == null)
                {
                    return false;
                }

                if (nodeProvider == this)
                {
                    return DoCanAcceptSingle(selection);
                }
                else
                {
                    return nodeProvider.CanAcceptSingle(selection);
                }
            }

            // For nodes without a provider, the change is acceptable only when both sides are
            // simple values. For example, a simple left node with a null right node yields false.
            return
                ((selection.Left is IDiffGenericNodeWithSimpleValue) &&
                (selection.Right is IDiffGenericNodeWithSimpleValue));
        }

        /// <summary>
        /// Does nothing when the edit is cancelled or no change was recorded. Because of that early
        /// return, commit is always true when SetObject runs.
        /// </summary>
        public void Finish(bool commit)
        {
            if (!commit || !IsDirty())
            {
                return;
            }

            IObject leftObject = null;
            try
            {
                // The writable object comes from GetToModify, not the read-only instance the trees
                // were built from. The finally block calls SetObject for it even if
                // AssignModifications throws.
                leftObject = _leftProvider.GetToModify();
                _modifications.AssignModifications(leftObject);
            }
            finally
            {
                if (leftObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(leftObject.MetaObject, commit, this);
                }
            }
        }

        /// <summary>
        /// Rebuilds the tree on each call and keeps its root in _leftListNode for derived classes.
        /// </summary>
        public IDiffGenericNode GetLeftTree()
        {
            _leftListNode = (IDiffGenericListNode)GetTree(_leftProvider.GetToRead());
            return _leftListNode;
        }

        public IDiffGenericNode GetRightTree()
        {
            return GetTree(_rightProvider.GetToRead());
        }

        public bool IsDirty()
        {
            return _modifications.IsDirty();
        }
        #endregion

        /// <summary>
        /// Records a change only when both sides exist, so insertions and deletions of nodes owned
        /// here are silently ignored. It always returns false.
        /// </summary>
        private bool DoAcceptSingle(IDiffGenericNodePair singleSelection)
        {
            Debug.Assert(singleSelection != null, "singleSelection != null");

            if (singleSelection.Left != null && singleSelection.Right != null)
            {
                _modifications.AcceptValueModification(singleSelection);
            }

            return false;
        }

        /// <summary>
        /// Returns true only when both sides of the pair exist, matching what DoAcceptSingle will
        /// actually record.
        /// </summary>
        private bool DoCanAcceptSingle(IDiffGenericNodePair singleSelection)
        {
            Debug.Assert(singleSelection != null, "singleSelection != null");

            if (singleSelection.Left == null && singleSelection.Right == null)
            {
                return false;
            }

            if (singleSelection.Left == null)
            {
                // Cannot accept insertion of a node
                return false;
            }

            if (singleSelection.Right == null)
            {
                // Cannot accept deletion of a node
                return false;
            }

            return true;
        }

        /// <summary>
        /// The sentinel root is tied to this provider, which is how AcceptSingle later recognises
        /// nodes owned here. Children appear in this order: global IDs when present, then
        /// instances, then task settings.
        /// </summary>
        private IDiffGenericNode GetTree(IObject obj)
        {
            Debug.Assert(obj != null, "obj != null");

            AlarmConfigSentinelDiffNode alarmConfigurationObjectRootNode = new AlarmConfigSentinelDiffNode(this);

            var alarmConfigurationObject = obj as IAlarmConfigurationObject3;
            if (alarmConfigurationObject != null)
            {
                // Global unique alarm IDs
                var groupIdNode = new AlarmConfigMainStaticDiffNode(Strings.GlobalUniqueAlarmIds, AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupTemplateSmall"));
                // The ConfigurationEntry value identifies which setting this editable leaf
                // represents when a modification on it is accepted.
                var groupIdDataNode = new EditableDiffNode(alarmConfigurationObject.GlobalUniqueAlarmIds, ConfigurationEntry.GlobalUniqueAlarmIds);
                groupIdNode.AddChild(groupIdDataNode);

                alarmConfigurationObjectRootNode.AddChild(groupIdNode);
            }

            // Alarm instances
            AlarmConfigMainStaticDiffNode alarmInstanceDiffNode = GetDiffNodeAlarmInstances(obj);

            // Alarm storage task settings
            AlarmConfigMainStaticDiffNode alarmSettingsDiffNode = GetDiffNodeAlarmSettings(obj);

            // The instance and settings headings are always added, even when their builders left
            // them empty because the object lacks the needed interface.
            alarmConfigurationObjectRootNode.AddChild(alarmInstanceDiffNode);
            alarmConfigurationObjectRootNode.AddChild(alarmSettingsDiffNode);

            return alarmConfigurationObjectRootNode;
        }

        /// <summary>
        /// Always returns the "alarm instances" heading. It stays empty when the object is not an
        /// IAlarmConfigurationObject3, and holds a single placeholder child when there is no
        /// instance manager.
        /// </summary>
        private AlarmConfigMainStaticDiffNode GetDiffNodeAlarmInstances(IObject obj)
        {
            var alarmInstanceRootNode = new AlarmConfigMainStaticDiffNode(Strings.AlarmConfigCompare_AlarmInstances, AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupTemplateSmall"));

            var alarmConfigurationObject = obj as IAlarmConfigurationObject3;
            if (alarmConfigurationObject != null)
            {
                var iAlarmInstanceManager = alarmConfigurationObject.AlarmInstanceManager;
                if (iAlarmInstanceManager == null)
                {
                    var noAlarmInstanceNode = new AlarmConfigMainStaticDiffNode(Strings.AlarmInstanceDiffNoInstances, null);
                    alarmInstanceRootNode.AddChild(noAlarmInstanceNode);
                }
                else
                {
                    // A "check during compilation" branch comes before the per-instance nodes, so
                    // it is always the first child when a manager exists.
                    var alarmInstanceConfigRootNode = new AlarmConfigMainStaticDiffNode(Strings.AlarmConfigCompare_CheckAlarmInstances, null);
                    var instanceCheckNode = new ConfigCheckNodeDiffNode(this, iAlarmInstanceManager.AlarmInstanceCheckDuringCompilation);
                    alarmInstanceConfigRootNode.AddChild(instanceCheckNode);
                    alarmInstanceRootNode.AddChild(alarmInstanceConfigRootNode);

                    foreach (var instance in iAlarmInstanceManager.AlarmInstances)
                    {
                        // Each instance node gets three labelled sub-branches in order: group
                        // template, alarm group and create column. The subNode variable is reused
                        // for each one.
                        var instanceAlarmVariableDiffNode = new InstanceAlarmVariableDiffNode(this, instance);

                        var alarmTemplateNode = new InstanceAlarmGroupTemplateDiffNode(this, instance);
                        var subNode = new AlarmConfigMainStaticDiffNode(Strings.AlarmGroupTemplateObject_Name, AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupTemplateSmall"));

                        subNode.AddChild(alarmTemplateNode);
                        instanceAlarmVariableDiffNode.AddChild(subNode);

                        // The alarm group node also receives the GUID of the configuration object
                        // being compared, taken from its meta object.
                        var alarmGroupNode = new InstanceAlarmGroupDiffNode(this, instance, ((IObject)alarmConfigurationObject).MetaObject.ObjectGuid);
                        subNode = new AlarmConfigMainStaticDiffNode(Strings.AlarmGroupObject_Name, AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupSmall"));
                        subNode.AddChild(alarmGroupNode);
                        instanceAlarmVariableDiffNode.AddChild(subNode);

                        var instanceCreateColumnNode = new InstanceCreateColumnDiffNode(this, instance);
                        subNode = new AlarmConfigMainStaticDiffNode(Strings.AlarmInstanceModel_Create, null);
                        subNode.AddChild(instanceCreateColumnNode);
                        instanceAlarmVariableDiffNode.AddChild(subNode);

                        alarmInstanceRootNode.AddChild(instanceAlarmVariableDiffNode);
                    }
                }
            }

            return alarmInstanceRootNode;
        }


        /// <summary>
        /// The settings heading is filled only when the object implements
        /// IAlarmConfigurationObject5, in which case it gets six labelled editable leaves in a
        /// fixed order. Otherwise it is returned empty.
        /// </summary>
        private AlarmConfigMainStaticDiffNode GetDiffNodeAlarmSettings(IObject obj)
        {
            var taskBaseSettingsDiffNode = new AlarmConfigMainStaticDiffNode(Strings.CompareAlarmTaskSettings, AlarmConfigurationEditors.Common.Utils.GetIcon("ApplicationSmallGray"));

            var alarmConfigObject = obj as IAlarmConfigurationObject5;
            if (alarmConfigObject != null)
            {
                // Task active
                var activeNode = new AlarmConfigMainStaticDiffNode(Strings.CompareAlarmTaskActive, null);
                var activeDataNode = new EditableDiffNode(alarmConfigObject.StorageTaskActive, ConfigurationEntry.AlarmStorageTaskActive);
                activeNode.AddChild(activeDataNode);

                // Task interval
                var initNode = new AlarmConfigMainStaticDiffNode(Strings.CompareAlarmTaskInterval, null);
                var initDataNode = new EditableDiffNode(alarmConfigObject.StorageTaskInterval, ConfigurationEntry.AlarmStorageTaskInterval);
                initNode.AddChild(initDataNode);

                // Task priority
                var cycleNode = new AlarmConfigMainStaticDiffNode(Strings.CompareAlarmTaskPriority, null);
                var cycleDataNode = new EditableDiffNode(alarmConfigObject.StorageTaskPriority, ConfigurationEntry.AlarmStorageTaskPriority);
                cycleNode.AddChild(cycleDataNode);

                // Change State Filtering
                var stateChangeNode = new AlarmConfigMainStaticDiffNode(Strings.CompareChangeStateToNormal, null);
                var stateChangeNodeData = new EditableDiffNode(alarmConfigObject.ChangeStateToNormal, ConfigurationEntry.ChangeStateToNormal);
                stateChangeNode.AddChild(stateChangeNodeData);

                var assignTimeStampNode = new AlarmConfigMainStaticDiffNode(Strings.CompareAssignInactiveTimestamps, null);
                var assignTimeStampDataNode = new EditableDiffNode(alarmConfigObject.AssignInactiveTimestamps, ConfigurationEntry.AssignInactiveTimestamps);
                assignTimeStampNode.AddChild(assignTimeStampDataNode);

                var storeOnlyCompletedNode = new AlarmConfigMainStaticDiffNode(Strings.CompareStoreOnlyCompletedAlarms, null);
                var storeOnlyCompletedDataNode = new EditableDiffNode(alarmConfigObject.StoreOnlyCompletedAlarms, ConfigurationEntry.StoreOnlyCompletedAlarms);
                storeOnlyCompletedNode.AddChild(storeOnlyCompletedDataNode);

                taskBaseSettingsDiffNode.AddChild(activeNode);
                taskBaseSettingsDiffNode.AddChild(initNode);
                taskBaseSettingsDiffNode.AddChild(cycleNode);
                taskBaseSettingsDiffNode.AddChild(stateChangeNode);
                taskBaseSettingsDiffNode.AddChild(assignTimeStampNode);
                taskBaseSettingsDiffNode.AddChild(storeOnlyCompletedNode);
            }

            return taskBaseSettingsDiffNode;
        }
    }
}
