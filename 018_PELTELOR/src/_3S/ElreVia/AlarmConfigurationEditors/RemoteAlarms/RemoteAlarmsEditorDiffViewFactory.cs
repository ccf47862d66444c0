/*
 * Supplies the embedded project-compare view for remote alarm objects: the factory claims types
 * that implement IRemoteAlarmsObject and builds a generic diff viewer wired to
 * RemoteAlarmsDiffContentProvider. The provider builds a left and a right node tree with the same
 * shape from the two objects: root, category, device, application (with count nodes), then an
 * alarm class list and an alarm group list. Accepting a difference copies the right side into the
 * left side. Insertions, deletions and value changes are queued in one shared modifications table,
 * and Finish opens only the left object for modification. ParentViewer must be set before any
 * accept call, because nodes find their parents through it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using System.Resources;

using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
	#region RemoteAlarmsEditorDiffViewFactory

    /// <summary>
    /// Factory for the embedded diff view of remote alarm objects; it keeps no state, so every
    /// Create call yields an independent viewer and provider.
    /// </summary>
    [TypeGuid("{601ED0A6-4494-4633-8800-8A70F47362DE}")]
    public class RemoteAlarmsEditorDiffViewFactory : IEmbeddedDiffViewerFactory
    {
        #region		IEmbeddedDiffViewerFactory Members

        /// <summary>
        /// Accepts a type only when it implements IRemoteAlarmsObject and no embedded object types
        /// are given. For example, a null or empty array passes, while an array with one entry is
        /// rejected.
        /// </summary>
        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            // The cast to object makes this a plain reference test for null, whatever equality
            // operator Type defines.
            return ((object)objectType != null)
                && typeof(IRemoteAlarmsObject).IsAssignableFrom(objectType)
                && ((embeddedObjectTypes == null) || (embeddedObjectTypes.Length == 0));
        }

        /// <summary>
        /// The ignore flags and labels go straight to the generic viewer. The provider keeps only
        /// handles and GUIDs, and reads the objects when GetLeftTree or GetRightTree is called.
        /// </summary>
        public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle,
                                          Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
                                          string stLeftLabel, string stRightLabel)
        {
            IDiffGenericViewer viewer = APEnvironment.CreateGenericDiffView();
            RemoteAlarmsDiffContentProvider provider = new RemoteAlarmsDiffContentProvider(nLeftProjectHandle,
                                                                                           leftObjectGuid,
                                                                                           nRightProjectHandle,
                                                                                           rightObjectGuid);
            // Initialize receives the provider; ParentViewer must be assigned on it before
            // GetParentNode and the accept methods can work.
            viewer.Initialize(provider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
            return viewer;
        }

        #endregion
    }

	#endregion

    #region RemoteAlarmsDiffContentProvider

    /// <summary>
    /// Content provider behind the generic viewer: it builds both trees, decides which pairs can be
    /// accepted, queues accepted edits in _modifications and writes them into the left object in
    /// Finish.
    /// </summary>
    internal class RemoteAlarmsDiffContentProvider : IDiffGenericContentProvider, IDiffGenericContentProviderBlockAccept
    {
        #region		Data

        /// <summary>
        /// Handle and GUID of the left object, which is the one Finish opens for modification.
        /// </summary>
        readonly int _nLeftProjectHandle;
        readonly Guid _leftObjectGuid;
        readonly int _nRightProjectHandle;
        /// <summary>
        /// Handle and GUID of the right object; it is only read, to build the right tree.
        /// </summary>
        readonly Guid _rightObjectGuid;

        /// <summary>
        /// Null until set from outside. GetParentNode dereferences it, so every accept path depends
        /// on it being set first.
        /// </summary>
        IDiffGenericViewer _parentViewer;

        /// <summary>
        /// One table shared with every value node built in GetTree, so edits made through nodes and
        /// through this provider build up in the same place.
        /// </summary>
        readonly IDiffGenericModificationsTable _modifications;

        #endregion
        #region		Construction & Destruction

        internal RemoteAlarmsDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
        {
            _nLeftProjectHandle = nLeftProjectHandle;
            _leftObjectGuid = leftObjectGuid;
            _nRightProjectHandle = nRightProjectHandle;
            _rightObjectGuid = rightObjectGuid;

            // The modifications table starts empty, so IsDirty is false until something is
            // accepted.
            _modifications = APEnvironment.CreateDiffModificationsTable();
        }

        #endregion

        #region		IDiffGenericContentProviderBase Members

        public IDiffGenericViewer ParentViewer
        {
            get { return _parentViewer; }
            set
            {
                // Null is rejected, so once the viewer has been set it can be replaced but not
                // cleared.
                if (value == null)
                    throw new ArgumentNullException("ContainingViewer");
                _parentViewer = value;
            }
        }

        #endregion
		#region		IDiffGenericContentProvider Members

		/// <summary>
		/// The left tree is the side that accepted changes are written into.
		/// </summary>
		public IDiffGenericNode GetLeftTree()
		{
            return GetTree(_nLeftProjectHandle, _leftObjectGuid);
        }

		public IDiffGenericNode GetRightTree()
		{
            return GetTree(_nRightProjectHandle, _rightObjectGuid);
		}

        #region		private bool CanInsert(IDiffGenericNode node)
        /// <summary>
        /// Inserting means bringing a right-only node into the left tree. That needs a parent pair
        /// whose left side exists, because Insert adds to parent.Left.
        /// </summary>
        private bool CanInsert(IDiffGenericNode node)
        {
            IDiffGenericNodePair parent = GetParentNode(node);

            // parent must not be null for inserting nodes
            if (parent == null || parent.Left == null)
                return false;

            // Only device, alarm class and alarm group nodes can be inserted; application, count
            // and sentinel nodes cannot.
            return (node is RemoteDeviceDiffNode) || (node is RemoteAlarmClassDiffNode) || (node is RemoteAlarmGroupDiffNode);
        }
        #endregion
        #region		private bool CanDelete(IDiffGenericNode node)
        /// <summary>
        /// Deleting means removing a left-only node. Here the parent pair is checked for a right
        /// side, while Delete itself takes its list from parent.Left.
        /// </summary>
        private bool CanDelete(IDiffGenericNode node)
        {
            IDiffGenericNodePair parent = GetParentNode(node);

            // parent must not be null for deleting nodes
            if (parent == null || parent.Right == null)
                return false;

            return (node is RemoteDeviceDiffNode) || (node is RemoteAlarmClassDiffNode) || (node is RemoteAlarmGroupDiffNode);
        }
        #endregion

        /// <summary>
        /// Decides by which sides of the pair exist: no left means insert, no right means delete,
        /// and both present means a value change.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
		{
			if (selection == null)
				throw new ArgumentNullException("selection");

            if (selection.Left == null)
                return CanInsert(selection.Right);

            if (selection.Right == null)
                return CanDelete(selection.Left);

            // With both sides present, the pair must be the same kind among device, application,
            // class and group. For example, a device node paired with an alarm class node fails
            // this test and falls through to the value-node check.
            if (!(selection.Left is RemoteDeviceDiffNode && selection.Right is RemoteDeviceDiffNode ||
                  selection.Left is RemoteApplicationDiffNode && selection.Right is RemoteApplicationDiffNode ||
                  selection.Left is RemoteAlarmClassDiffNode && selection.Right is RemoteAlarmClassDiffNode ||
                  selection.Left is RemoteAlarmGroupDiffNode && selection.Right is RemoteAlarmGroupDiffNode))
            {
                // Pairs of other kinds are accepted only when both sides are ValueDiffNode
                // instances; any other mix returns false.
                ValueDiffNode leftNode = selection.Left as ValueDiffNode;
                if (leftNode != null)
                {
                    // there is a value node
                    ValueDiffNode rightNode = selection.Right as ValueDiffNode;
                    if (rightNode != null)
                    {
                        // The right node is also a value node
                        // -> both nodes are value nodes and can be accepted

                        return true;
                    }
                }
                return false;
            }
            return true;
		}

        /// <summary>
        /// Returns the parent of the node
        /// </summary>
        internal IDiffGenericNodePair GetParentNode(IDiffGenericNode node)
        {
            // Debug.Assert is removed from release builds, so there a null ParentViewer ends in a
            // NullReferenceException on the next line.
            Debug.Assert(node != null, "node != null");
            Debug.Assert(ParentViewer != null, "ParentViewer != null");

            return ParentViewer.GetParentNode(node);
        }

        #region		private void Insert(IDiffGenericNode nodeToInsert)
        /// <summary>
        /// Queues the insertion of a right-side node into the matching list on the left. The
        /// project object is opened for modification only later, in Finish.
        /// </summary>
        private void Insert(IDiffGenericNode nodeToInsert)
        {
            Debug.Assert(nodeToInsert != null, "nodeToInsert != null");
            IDiffGenericListMemberNode listMemberNode = nodeToInsert as IDiffGenericListMemberNode;
            Debug.Assert(listMemberNode != null, "listMemberNode != null");

            IDiffGenericNodePair parent = GetParentNode(nodeToInsert);
            Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");
            // The list node must implement IDiffGenericListNode, as SentinelCategoryDiffNode and
            // RemoteAlarmClassesDiffNode do; that is where the queued entry is later applied.
            IDiffGenericListNode list = parent.Left as IDiffGenericListNode;
            Debug.Assert(list != null, "listNode != null");

            _modifications.AcceptInsertionToList(list, listMemberNode);
        }
        #endregion
        #region		private void Delete(IDiffGenericNode nodeToDelete)
        /// <summary>
        /// Queues the removal of a left-side node from the left list that holds it; like Insert, it
        /// leaves the project object itself untouched.
        /// </summary>
        private void Delete(IDiffGenericNode nodeToDelete)
        {
            Debug.Assert(nodeToDelete != null, "nodeToDelete != null");
            IDiffGenericListMemberNode listMemberNode = nodeToDelete as IDiffGenericListMemberNode;
            Debug.Assert(listMemberNode != null, "listMemberNode != null");

            IDiffGenericNodePair parent = GetParentNode(nodeToDelete);
            Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");
            IDiffGenericListNode list = parent.Left as IDiffGenericListNode;
            Debug.Assert(list != null, "listNode != null");

            _modifications.AcceptDeletionFromList(list, listMemberNode);
        }
        #endregion

        /// <summary>
        /// Has the same three cases as CanAcceptSingle but does not check them again, so callers
        /// are expected to ask CanAcceptSingle first.
        /// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection)
		{
			if (selection == null)
				throw new ArgumentNullException("selection");

            // Set for insertions and deletions, so those always return true.
            bool acceptedGroupsAndClasses = false;

			if (selection.Left == null)
			{
				Insert(selection.Right);
                acceptedGroupsAndClasses = true;
            }
			else if (selection.Right == null)
			{
				Delete(selection.Left);
                acceptedGroupsAndClasses = true;
            }
			else
			{
				// When both sides exist, the whole pair goes to the table as a value change.
				_modifications.AcceptValueModification(selection);
			}
            // Any pair with a class or group node on either side also returns true. A value change
            // on a device or application pair returns false.
            if (selection.Left is RemoteAlarmClassDiffNode)
                return true;
            if (selection.Right is RemoteAlarmClassDiffNode)
                return true;
            if (selection.Left is RemoteAlarmGroupDiffNode)
                return true;
            if (selection.Right is RemoteAlarmGroupDiffNode)
                return true;
            return acceptedGroupsAndClasses;
        }

        /// <summary>
        /// Delegates to the table, so it reports queued edits rather than any change on the stored
        /// object.
        /// </summary>
        public bool IsDirty()
		{
            return _modifications.IsDirty();
		}

        /// <summary>
        /// Writes the queued edits into the left object. Nothing happens when commit is false or
        /// the table is not dirty, so no object is opened in those cases.
        /// </summary>
        public void Finish(bool commit)
		{
			if (commit == false)
				return;
			if (IsDirty() == false)
				return;

			IMetaObject mo = null;
			// The finally block hands the object back through SetObject whenever GetObjectToModify
			// returned it, even if AssignModifications throws.
			try
			{
				mo = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
                _modifications.AssignModifications(mo.Object);
            }
			finally
			{
                if (mo != null)
                    APEnvironment.ObjectMgr.SetObject(mo, commit, this);
			}
		}

        #region		IDiffGenericContentProviderBlockAccept Members

        /// <summary>
        /// Block accept is reported as unavailable for every selection.
        /// </summary>
        public bool CanAcceptBlock(IDiffGenericNodePair selection)
        {
            return false;
        }

        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
        {
            return null;
        }

        #endregion

        #region		private IDiffGenericNode GetTree(int projectHandle, Guid objectGuid)
        /// <summary>
        /// Reads the object for the given side and mirrors it into nodes. The cast throws
        /// InvalidCastException if the object is not an IRemoteAlarmsObject.
        /// </summary>
        private IDiffGenericNode GetTree(int projectHandle, Guid objectGuid)
        {
            // Both sides are built by this same method, so the left and right trees have the same
            // shape and differ only in content.
            IRemoteAlarmsObject remoteAlarmsObject = (IRemoteAlarmsObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object;

            // invisible root node
            SentinelDiffNode rootNode = new SentinelDiffNode(this);
            // Node representing the categories "RemoteAlarmClasses" and "RemoteAlarmGroups"
            SentinelCategoryDiffNode remoteAlarmClassesAndGroupsNode = new SentinelCategoryDiffNode(this, Strings.RemoteAlarmsColumnNameGroupsAndClasses, null);
            // add groups and classes node
            rootNode.AddChild(remoteAlarmClassesAndGroupsNode);

            // A null device, class or group collection gives that list node no children rather
            // than failing. AlarmConfiguration itself is not checked and is read for every device.
            if (remoteAlarmsObject.RemoteDevices != null)
            {
                foreach (IRemoteDevice remoteDevice in remoteAlarmsObject.RemoteDevices)
                {
                    RemoteDeviceDiffNode remoteDeviceNode = new RemoteDeviceDiffNode(this, _modifications, remoteDevice);
                    remoteAlarmClassesAndGroupsNode.AddChild(remoteDeviceNode);
                    // Each device has exactly one application child, which holds the latch
                    // variable count, the alarm message count, the class list and the group list,
                    // in that order.
                    RemoteApplicationDiffNode remoteApplicationDiffNode = new RemoteApplicationDiffNode(this,
                        _modifications, remoteDevice.AlarmConfiguration);
                    remoteDeviceNode.AddChild(remoteApplicationDiffNode);
                    AlarmConfigCountLatchVariablesNode latchVariablesNode = new AlarmConfigCountLatchVariablesNode(this,
                        _modifications, remoteDevice.AlarmConfiguration.CountLatchVariables);
                    remoteApplicationDiffNode.AddChild(latchVariablesNode);
                    AlarmConfigCountAlarmMessagesNode countAlarmMessagesNode = new AlarmConfigCountAlarmMessagesNode(this,
                        _modifications, remoteDevice.AlarmConfiguration.CountAlarmMessages);
                    remoteApplicationDiffNode.AddChild(countAlarmMessagesNode);

                    // The class list node is added even when AlarmClasses is null, so both trees
                    // always hold it in the same place.
                    RemoteAlarmClassesDiffNode remoteAlarmClassesDiffNode = new RemoteAlarmClassesDiffNode(this);
                    remoteApplicationDiffNode.AddChild(remoteAlarmClassesDiffNode);
                    if (remoteDevice.AlarmConfiguration.AlarmClasses != null)
                    {
                        foreach (IRemoteAlarmClass remoteAlarmClass in remoteDevice.AlarmConfiguration.AlarmClasses)
                        {
                            // Each alarm class node carries one child for its mapped local alarm
                            // class.
                            RemoteAlarmClassDiffNode remoteAlarmClassDiffNode = new RemoteAlarmClassDiffNode(this,
                                _modifications, remoteAlarmClass);
                            remoteAlarmClassesDiffNode.AddChild(remoteAlarmClassDiffNode);
                            AlarmClassMapToLocalNode mapToLocalNode = new AlarmClassMapToLocalNode(this,
                                _modifications, remoteAlarmClass.MappedLocalAlarmClass);
                            remoteAlarmClassDiffNode.AddChild(mapToLocalNode);
                        }
                    }
                    RemoteAlarmGroupsDiffNode remoteAlarmGroupsDiffNode = new RemoteAlarmGroupsDiffNode(this);
                    remoteApplicationDiffNode.AddChild(remoteAlarmGroupsDiffNode);
                    if (remoteDevice.AlarmConfiguration.AlarmGroups != null)
                    {
                        foreach (IRemoteAlarmGroup remoteAlarmGroup in remoteDevice.AlarmConfiguration.AlarmGroups)
                        {
                            // Each alarm group node carries one child for its alarm count.
                            RemoteAlarmGroupDiffNode remoteAlarmGroupDiffNode = new RemoteAlarmGroupDiffNode(this,
                                _modifications, remoteAlarmGroup);
                            remoteAlarmGroupsDiffNode.AddChild(remoteAlarmGroupDiffNode);
                            AlarmGroupCountAlarmsNode countAlarmsNode = new AlarmGroupCountAlarmsNode(this,
                                _modifications, remoteAlarmGroup.CountAlarms);
                            remoteAlarmGroupDiffNode.AddChild(countAlarmsNode);
                        }
                    }
                }
            }
            return rootNode;
        }
        #endregion

        #endregion
    }

    #endregion

    #region RemoteAlarmsDiffNodes

    #region abstract class AbstractRemoteAlarmsDiffNode

    /// <summary>
    /// Base node holding the child list, an optional icon and the owning provider; subclasses
    /// supply equality and display text.
    /// </summary>
    internal abstract class AbstractRemoteAlarmsDiffNode : IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        /// <summary>
        /// Returned directly by ChildNodes, so anything that changes that list changes this node's
        /// children.
        /// </summary>
        protected readonly LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();
        protected IDiffGenericContentProviderBase _provider;
        /// <summary>
        /// Stays null when the constructor without an icon is used.
        /// </summary>
        protected readonly System.Drawing.Icon _icon;

        internal AbstractRemoteAlarmsDiffNode(IDiffGenericContentProviderBase provider)
        {
            _provider = provider;
        }
        internal AbstractRemoteAlarmsDiffNode(IDiffGenericContentProviderBase provider, System.Drawing.Icon icon)
        {
            _provider = provider;
            _icon = icon;
        }

        #region		IDiffGenericNode Members

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        public System.Drawing.Icon Icon
        {
            get { return _icon; }
        }

        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public abstract string GetString();

        #endregion

        internal void AddChild(IDiffGenericNode node)
        {
            _children.Add(node);
        }
    }

    #endregion
    #region abstract class AbstractRemoteAlarmsListMemberDiffNode

    /// <summary>
    /// Adds the VirtualIndex that list nodes use to place members when insertions and deletions are
    /// applied.
    /// </summary>
    internal abstract class AbstractRemoteAlarmsListMemberDiffNode : AbstractRemoteAlarmsDiffNode, IDiffGenericListMemberNode
    {
        /// <summary>
        /// Starts at -1 and is changed only through the VirtualIndex setter;
        /// InsertAndDeleteFromList keys its SortedList on this value.
        /// </summary>
        protected int _virtualIndex = -1;

        internal AbstractRemoteAlarmsListMemberDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider)
        { }
        internal AbstractRemoteAlarmsListMemberDiffNode(IDiffGenericContentProviderBase provider, System.Drawing.Icon icon)
            : base(provider, icon)
        { }

        #region		IDiffGenericListMemberNode Members

        public int VirtualIndex
        {
            get { return _virtualIndex; }
            set { _virtualIndex = value; }
        }

        #endregion
    }

    #endregion

    #region	internal class SentinelDiffNode : AbstractRemoteAlarmsDiffNode

    /// <summary>
    /// Invisible root of each tree, built in GetTree.
    /// </summary>
    internal sealed class SentinelDiffNode : AbstractRemoteAlarmsDiffNode
    {
        internal SentinelDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider)
        { }

        #region		Overrides

        #region IDiffGenericNode Members

        /// <summary>
        /// Reports inequality with every node.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return false;
        }

        public override string GetString()
        {
            // The root has no text, so any attempt to display it fails at once.
            throw new InvalidOperationException("RemoteAlarmsDiffNode must not be used for displaying to the user");
        }

        #endregion

        #endregion
    }

    #endregion
    #region	internal class SentinelCategoryDiffNode : AbstractRemoteAlarmsDiffNode

    /// <summary>
    /// Category node that holds the devices. It is also the list node that device insertions and
    /// deletions are applied to.
    /// </summary>
    internal class SentinelCategoryDiffNode : AbstractRemoteAlarmsDiffNode, IDiffGenericNodeOpposeDespiteChanges, IDiffGenericNodeWithSimpleValue, IDiffGenericListNode
    {
        string _category;

        internal SentinelCategoryDiffNode(IDiffGenericContentProviderBase provider, string category, System.Drawing.Icon icon)
            : base(provider, icon)
        {
            _category = category;
        }

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// Any value that is not a string sets the category to null.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            _category = value as string;
        }

        public object Value
        {
            get { return _category; }
        }

        #endregion
        #region IDiffGenericNodeWithSimpleValue Members

        #region		Overrides

        #region		IDiffGenericNode Members

        /// <summary>
        /// Two category nodes match when their texts are equal by ordinal string comparison, so
        /// both trees pair up when built with the same resource string.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            SentinelCategoryDiffNode c = other as SentinelCategoryDiffNode;
            if (c == null)
                return false;
            return (_category == c._category);
        }

        public override string GetString()
        {
            return _category;
        }

        #endregion

        #endregion

        #endregion

        #region IDiffGenericListNode Members

        /// <summary>
        /// Applies list edits for remote devices. Positions come from a SortedList keyed by
        /// VirtualIndex, made of the current children; each insertion joins it as it is
        /// inserted. Every child must implement IDiffGenericListMemberNode, or the foreach cast
        /// throws. Two nodes sharing a VirtualIndex make SortedList.Add throw ArgumentException.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            IRemoteAlarmsObject remoteAlarmsObject = obj as IRemoteAlarmsObject;

            SortedList<int, IDiffGenericListMemberNode> theList = new SortedList<int,IDiffGenericListMemberNode>();
            foreach (IDiffGenericListMemberNode childNode in ChildNodes)
                theList.Add(childNode.VirtualIndex, childNode);
            // Each deletion removes at the position its key holds right now, and then the key is
            // dropped, so later positions shift down. Example: keys 0,2,4 with key 2 deleted
            // removes position 1 and leaves 0,4.
            foreach (IDiffGenericListMemberNode deletion in deletions)
            {
                remoteAlarmsObject.RemoveRemoteDevice(theList.IndexOfKey(deletion.VirtualIndex));
                theList.Remove(deletion.VirtualIndex);
            }
            // Continuing the example after the deletion, keys are 0 and 4. An insertion with
            // VirtualIndex 2 makes the keys 0, 2, 4; IndexOfKey(2) is 1, so the device is inserted
            // at position 1.
            foreach (IDiffGenericListMemberNode insertion in insertions)
            {
                theList.Add(insertion.VirtualIndex, insertion);
                // Each insertion is cast to RemoteDeviceDiffNode, so any other node type throws
                // InvalidCastException here.
                IRemoteAlarmConfigInfo remoteAlarmConfigInfo = ((RemoteDeviceDiffNode)insertion).RemoteDevice.AlarmConfiguration as IRemoteAlarmConfigInfo;
                // The new device gets the name and configuration info from the right-side device.
                // The lines that follow copy both counts, both count variables, and every class
                // and group.
                IRemoteDevice remoteDevice = remoteAlarmsObject.InsertRemoteDevice(theList.IndexOfKey(insertion.VirtualIndex), ((RemoteDeviceDiffNode)insertion).RemoteDevice.Name, remoteAlarmConfigInfo);
                remoteDevice.AlarmConfiguration.CountLatchVariables = ((RemoteDeviceDiffNode)insertion).RemoteDevice.AlarmConfiguration.CountLatchVariables;
                remoteDevice.AlarmConfiguration.CountAlarmMessages = ((RemoteDeviceDiffNode)insertion).RemoteDevice.AlarmConfiguration.CountAlarmMessages;
                remoteDevice.AlarmConfiguration.AlarmsTransCountVar = ((RemoteDeviceDiffNode)insertion).RemoteDevice.AlarmConfiguration.AlarmsTransCountVar;
                remoteDevice.AlarmConfiguration.AlarmsStorageCountVar = ((RemoteDeviceDiffNode)insertion).RemoteDevice.AlarmConfiguration.AlarmsStorageCountVar;
                // Classes and groups are added by name plus mapped class or alarm count only, in
                // the order the source device holds them.
                if (((RemoteDeviceDiffNode)insertion).RemoteDevice.AlarmConfiguration.AlarmClasses != null)
                {
                    foreach (IRemoteAlarmClass alarmClass in ((RemoteDeviceDiffNode)insertion).RemoteDevice.AlarmConfiguration.AlarmClasses)
                        remoteDevice.AlarmConfiguration.AddAlarmClass(alarmClass.Name, alarmClass.MappedLocalAlarmClass);
                }
                if (((RemoteDeviceDiffNode)insertion).RemoteDevice.AlarmConfiguration.AlarmGroups != null)
                {
                    foreach (IRemoteAlarmGroup alarmGroup in ((RemoteDeviceDiffNode)insertion).RemoteDevice.AlarmConfiguration.AlarmGroups)
                        remoteDevice.AlarmConfiguration.AddAlarmGroup(alarmGroup.Name, alarmGroup.CountAlarms);
                }
            }
        }

        #endregion
    }
    #endregion
    #region	internal class RemoteDeviceDiffNode : AbstractRemoteAlarmsListMemberDiffNode

    /// <summary>
    /// Node for one remote device. It is matched across trees by name and serves as the value node
    /// used to rename a device.
    /// </summary>
    internal class RemoteDeviceDiffNode : AbstractRemoteAlarmsListMemberDiffNode, IDiffGenericListNode, IDiffGenericNodeWithSimpleValue
    {
        readonly IRemoteDevice _remoteDevice;

        internal RemoteDeviceDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable,
            IRemoteDevice remoteDevice)
            : base(provider, AlarmConfigurationEditors.Common.Utils.GetIcon("DeviceSmall"))
        {
            _remoteDevice = remoteDevice;
        }

        #region		Overrides

        #region		IDiffGenericNode Members

        /// <summary>
        /// Devices pair up by name alone, so a renamed device shows up as one deletion and one
        /// insertion rather than as a changed pair.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            RemoteDeviceDiffNode c = other as RemoteDeviceDiffNode;
            if (c == null)
                return false;
            return (_remoteDevice.Name == c._remoteDevice.Name);
        }

        public override string GetString()
        {
            return _remoteDevice.Name;
        }

        #endregion
        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// The lookup uses this node's current name, so it must run before _remoteDevice.Name is
        /// overwritten below. With duplicate names, FirstOrDefault renames only the first match.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            // Find corresponding node in modifiableObject
            IRemoteDevice correspondingRemoteDevice = (modifiableObject as IRemoteAlarmsObject).RemoteDevices.FirstOrDefault(x => x.Name == _remoteDevice.Name);
            // If no device in the modifiable object has that name, only the node's own device is
            // renamed. The string cast throws if the value is not a string.
            if (correspondingRemoteDevice != null)
                correspondingRemoteDevice.Name = (string)value;
            _remoteDevice.Name = (string)value;
        }

        public object Value
        {
            get
            {
                return _remoteDevice.Name;
            }
        }

        #endregion
        #region IDiffGenericListNode Members

        /// <summary>
        /// No list edits are applied at device level; device insertions and deletions go through
        /// SentinelCategoryDiffNode.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
        }

        #endregion

        #endregion

        /// <summary>
        /// Read by the category node when copying an inserted device, and by child nodes to find
        /// their device by name.
        /// </summary>
        internal IRemoteDevice RemoteDevice
        {
            get { return _remoteDevice; }
        }
    }

    #endregion
    #region	internal class RemoteApplicationDiffNode : AbstractRemoteAlarmsListMemberDiffNode

    /// <summary>
    /// Node for a device's alarm configuration. It compares and copies Application,
    /// AlarmsTransCountVar and AlarmsStorageCountVar together as one value.
    /// </summary>
    internal class RemoteApplicationDiffNode : AbstractRemoteAlarmsListMemberDiffNode, IDiffGenericNodeWithSimpleValue
    {
        readonly IRemoteAlarmConfiguration _remoteAlarmConfig;

        internal RemoteApplicationDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable,
            IRemoteAlarmConfiguration remoteAlarmConfig)
            : base(provider, AlarmConfigurationEditors.Common.Utils.GetIcon("ApplicationSmall"))
        {
            _remoteAlarmConfig = remoteAlarmConfig;
        }

        #region		Overrides

        #region		IDiffGenericNode Members

        /// <summary>
        /// All three fields must match; for example, the same Application with a different
        /// AlarmsStorageCountVar counts as a changed pair.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            RemoteApplicationDiffNode c = other as RemoteApplicationDiffNode;
            if (c == null)
                return false;
            return (_remoteAlarmConfig.Application == c._remoteAlarmConfig.Application
                && _remoteAlarmConfig.AlarmsTransCountVar == c._remoteAlarmConfig.AlarmsTransCountVar
                && _remoteAlarmConfig.AlarmsStorageCountVar == c._remoteAlarmConfig.AlarmsStorageCountVar);
        }
        public override string GetString()
        {
            return _remoteAlarmConfig.Application;
        }

        #endregion
        #region IDiffGenericNodeWithSimpleValue Members
        /// <summary>
        /// The value is cast to IRemoteAlarmConfiguration, which matches what Value returns: the
        /// whole configuration object, not a string.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            IRemoteAlarmsObject remoteAlarmsObject = modifiableObject as IRemoteAlarmsObject;
            // The parent pair's left side must be a RemoteDeviceDiffNode, or the cast throws. Its
            // device name is used to find the device in the modifiable object.
            RemoteDeviceDiffNode remoteDeviceNode = (RemoteDeviceDiffNode)((RemoteAlarmsDiffContentProvider)_provider).GetParentNode(this).Left;

            // Find corresponding node in modifiableObject
            IRemoteDevice correspondingRemoteDevice = remoteAlarmsObject.RemoteDevices.FirstOrDefault(x => x.Name == remoteDeviceNode.RemoteDevice.Name);
            if (correspondingRemoteDevice != null)
            {
                correspondingRemoteDevice.AlarmConfiguration.Application = ((IRemoteAlarmConfiguration)value).Application;
                correspondingRemoteDevice.AlarmConfiguration.AlarmsTransCountVar = ((IRemoteAlarmConfiguration)value).AlarmsTransCountVar;
                correspondingRemoteDevice.AlarmConfiguration.AlarmsStorageCountVar = ((IRemoteAlarmConfiguration)value).AlarmsStorageCountVar;
            }

            // The node's own configuration is updated even when no device matched, so later
            // comparisons and displays show the new values.
            IRemoteAlarmConfiguration remoteAlarmConfig = (IRemoteAlarmConfiguration)value;
            _remoteAlarmConfig.Application = remoteAlarmConfig.Application;
            _remoteAlarmConfig.AlarmsTransCountVar = remoteAlarmConfig.AlarmsTransCountVar;
            _remoteAlarmConfig.AlarmsStorageCountVar = remoteAlarmConfig.AlarmsStorageCountVar;
        }

        public object Value
        {
            get
            {
                return _remoteAlarmConfig;
            }
        }

        #endregion
        #endregion

        internal IRemoteAlarmConfiguration RemoteAlarmConfiguration
        {
            get { return _remoteAlarmConfig; }
        }
    }

    #endregion
    #region	internal sealed class RemoteAlarmClassesDiffNode : AbstractRemoteAlarmsDiffNode

    /// <summary>
    /// List node for one device's alarm classes. Class insertions and deletions are applied here.
    /// </summary>
    internal sealed class RemoteAlarmClassesDiffNode : AbstractRemoteAlarmsDiffNode, IDiffGenericListNode
    {
        internal RemoteAlarmClassesDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider)
        { }

        #region		Overrides

        #region		IDiffGenericNode Members

        /// <summary>
        /// Any two class list nodes are treated as equal, so they always pair across trees and only
        /// their children are compared.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return true;
        }

        /// <summary>
        /// The display text is the localized resource string, the same for every device.
        /// </summary>
        public override string GetString()
        {
            return Strings.RemoteAlarmClasses;
        }

        #endregion
        #region IDiffGenericListNode Members

        /// <summary>
        /// Walks up two parents through the left sides: this node, then the application node, then
        /// the device node. The casts throw if either left side is missing or of another type.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            IRemoteAlarmsObject remoteAlarmsObject = obj as IRemoteAlarmsObject;
            RemoteApplicationDiffNode remoteAlarmConfigNode = (RemoteApplicationDiffNode)((RemoteAlarmsDiffContentProvider)_provider).GetParentNode(this).Left;
            RemoteDeviceDiffNode remoteDeviceNode = (RemoteDeviceDiffNode)((RemoteAlarmsDiffContentProvider)_provider).GetParentNode(remoteAlarmConfigNode).Left;

            // Find corresponding node in modifiableObject
            IRemoteDevice correspondingRemoteDevice = remoteAlarmsObject.RemoteDevices.FirstOrDefault(x => x.Name == remoteDeviceNode.RemoteDevice.Name);
            // When no device in the object has the device node's name, every queued class
            // insertion and deletion for this list is skipped without notice.
            if (correspondingRemoteDevice != null)
            {
                // Uses the same positioning scheme as the device list: existing children keyed by
                // VirtualIndex. Deletions are applied first, then each insertion joins the list at
                // its resulting position.
                SortedList<int, IDiffGenericListMemberNode> theList = new SortedList<int, IDiffGenericListMemberNode>();
                foreach (IDiffGenericListMemberNode childNode in ChildNodes)
                    theList.Add(childNode.VirtualIndex, childNode);
                foreach (IDiffGenericListMemberNode deletion in deletions)
                {
                    correspondingRemoteDevice.AlarmConfiguration.RemoveAlarmClass(theList.IndexOfKey(deletion.VirtualIndex));
                    theList.Remove(deletion.VirtualIndex);
                }
                foreach (IDiffGenericListMemberNode insertion in insertions)
                {
                    theList.Add(insertion.VirtualIndex, insertion);
                    // The position comes from IndexOfKey after the insertion joins the list. For
                    // example, with keys 1 and 3 an insertion keyed 2 lands at position 1. Only
                    // the class name and mapped local class are copied.
                    correspondingRemoteDevice.AlarmConfiguration.InsertAlarmClass(theList.IndexOfKey(insertion.VirtualIndex),
                        ((RemoteAlarmClassDiffNode)insertion).RemoteAlarmClass.Name, ((RemoteAlarmClassDiffNode)insertion).RemoteAlarmClass.MappedLocalAlarmClass);
                }
            }
        }

        #endregion

        #endregion
    }
    #endregion

    #endregion
}
