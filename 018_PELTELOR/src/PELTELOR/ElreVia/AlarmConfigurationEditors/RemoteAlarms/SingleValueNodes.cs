/*
 * Provides leaf settings for the remote-alarms comparison tree. Each subclass is a labelled node
 * holding one ValueDiffNode child, which carries the compared value and a static assignment
 * delegate. When a value is applied, the delegate receives the ValueDiffNode and climbs through
 * the provider's parent links to the device node, passing the class or group node on the way for
 * class and group settings. It finds the same-named device in the object to modify and writes the
 * value there. Device-level settings must sit directly under an application node; class and group
 * settings must sit under a class or group node, which sits under its list node.
 */
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
	/// <summary>
	/// Base for the labelled setting nodes. It owns the value leaf and leaves the actual write to
	/// the delegate that each subclass passes in.
	/// </summary>
	internal abstract class SingleValueNode : AbstractRemoteAlarmsListMemberDiffNode
	{
		private readonly string _displayName;
		/// <summary>
		/// Built and attached as a child in the constructor, so the value node's parent is this
		/// node, which the delegates rely on when they climb.
		/// </summary>
		private readonly ValueDiffNode _valueNode;

		internal SingleValueNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable,
			string displayName, object value, AssignmentDelegate assignmentDlg)
			: base(provider)
		{
			_displayName = displayName;
			_valueNode = new ValueDiffNode(provider, modificationsTable, value, assignmentDlg);
			AddChild(_valueNode);
		}

		#region IDiffGenericNode Members

		/// <summary>
		/// Always true, so setting nodes never differ by themselves; only their value child can
		/// show a difference.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			return true;
		}

		public override string GetString()
		{
			return _displayName;
		}
		#endregion

		internal ValueDiffNode ValueNode { get { return _valueNode; } }
	}

	internal sealed class AlarmConfigCountLatchVariablesNode : SingleValueNode
	{
		internal AlarmConfigCountLatchVariablesNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, object value)
			: base(provider, modificationsTable, Strings.RemoteAlarmsCountLatchVars, value, AlarmConfigCountLatchVariablesAssignment)
		{
		}

		/// <summary>
		/// A static delegate shared by every instance, so the write logic cannot capture per-node
		/// state and must rediscover its context from valueNode.
		/// </summary>
		internal static readonly AssignmentDelegate AlarmConfigCountLatchVariablesAssignment = new AssignmentDelegate(AlarmConfigCountLatchVariablesAssignmentImpl);
		internal static void AlarmConfigCountLatchVariablesAssignmentImpl(IRemoteAlarmsObject remoteAlarmsToModify, ValueDiffNode valueNode, object value)
		{
			var remoteAlarmsProvider = (RemoteAlarmsDiffContentProvider)valueNode.Provider;
			// The value node's parent is this setting node, whose parent must be the application
			// node and then the device node.
			var alarmConfigDiffNode = (SingleValueNode)remoteAlarmsProvider.GetParentNode(valueNode).Left;
			var remoteAppDiffNode = (RemoteApplicationDiffNode)remoteAlarmsProvider.GetParentNode(alarmConfigDiffNode).Left;
			var remoteDeviceNode = (RemoteDeviceDiffNode)remoteAlarmsProvider.GetParentNode(remoteAppDiffNode).Left;
			var device = remoteAlarmsToModify.RemoteDevices.FirstOrDefault(x => x.Name == remoteDeviceNode.RemoteDevice.Name);
			// Unboxing with (int) requires a boxed int; a boxed long or string throws. Nothing is
			// written when no device has the same name.
			if (device != null) { device.AlarmConfiguration.CountLatchVariables = (int)value; }
		}
	}

	internal sealed class AlarmConfigCountAlarmMessagesNode : SingleValueNode
	{
		internal AlarmConfigCountAlarmMessagesNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, object value)
			: base(provider, modificationsTable, Strings.RemoteAlarmsCountAlarmMessages, value, AlarmConfigCountAlarmMessagesAssignment)
		{
		}

		internal static readonly AssignmentDelegate AlarmConfigCountAlarmMessagesAssignment = new AssignmentDelegate(AlarmConfigCountAlarmMessagesAssignmentImpl);
		/// <summary>
		/// Same climb as the count-latch setting: setting node, application, device; the value must
		/// again be a boxed int.
		/// </summary>
		internal static void AlarmConfigCountAlarmMessagesAssignmentImpl(IRemoteAlarmsObject remoteAlarmsToModify, ValueDiffNode valueNode, object value)
		{
			var remoteAlarmsProvider = (RemoteAlarmsDiffContentProvider)valueNode.Provider;
			var alarmConfigDiffNode = (SingleValueNode)remoteAlarmsProvider.GetParentNode(valueNode).Left;
			var remoteAppDiffNode = (RemoteApplicationDiffNode)remoteAlarmsProvider.GetParentNode(alarmConfigDiffNode).Left;
			var remoteDeviceNode = (RemoteDeviceDiffNode)remoteAlarmsProvider.GetParentNode(remoteAppDiffNode).Left;
			var device = remoteAlarmsToModify.RemoteDevices.FirstOrDefault(x => x.Name == remoteDeviceNode.RemoteDevice.Name);
			if (device != null) { device.AlarmConfiguration.CountAlarmMessages = (int)value; }
		}
	}

	internal sealed class AlarmClassMapToLocalNode : SingleValueNode
	{
		internal AlarmClassMapToLocalNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, object value)
			: base(provider, modificationsTable, Strings.RemoteAlarmsColumnNameMapToLocal, value, AlarmClassMapToLocalAssignment)
		{
		}

		internal static readonly AssignmentDelegate AlarmClassMapToLocalAssignment = new AssignmentDelegate(AlarmClassMapToLocalAssignmentImpl);
		/// <summary>
		/// Needs a five-step climb: setting node, class node, class list, application, then device.
		/// </summary>
		internal static void AlarmClassMapToLocalAssignmentImpl(IRemoteAlarmsObject remoteAlarmsToModify, ValueDiffNode valueNode, object value)
		{
			var remoteAlarmsProvider = (RemoteAlarmsDiffContentProvider)valueNode.Provider;
			var alarmClassDiffNode = (SingleValueNode)remoteAlarmsProvider.GetParentNode(valueNode).Left;
			var remoteAlarmClassNode = (RemoteAlarmClassDiffNode)remoteAlarmsProvider.GetParentNode(alarmClassDiffNode).Left;
			var alarmClassesDiffNode = (RemoteAlarmClassesDiffNode)remoteAlarmsProvider.GetParentNode(remoteAlarmClassNode).Left;
			var remoteAppDiffNode = (RemoteApplicationDiffNode)remoteAlarmsProvider.GetParentNode(alarmClassesDiffNode).Left;
			var remoteDeviceNode = (RemoteDeviceDiffNode)remoteAlarmsProvider.GetParentNode(remoteAppDiffNode).Left;
			var device = remoteAlarmsToModify.RemoteDevices.FirstOrDefault(x => x.Name == remoteDeviceNode.RemoteDevice.Name);
			if (device != null)
			{
				// The class is matched by the class node's current name, so a rename applied
				// earlier in the same merge changes which model class is found.
				var alarmClass = device.AlarmConfiguration.AlarmClasses.FirstOrDefault(x => x.Name == remoteAlarmClassNode.RemoteAlarmClass.Name);
				// value is cast to string, so null is allowed and clears the mapping.
				if (alarmClass != null) { alarmClass.MappedLocalAlarmClass = (string)value; }
			}
		}
	}

	internal sealed class AlarmGroupCountAlarmsNode : SingleValueNode
	{
		internal AlarmGroupCountAlarmsNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, object value)
			: base(provider, modificationsTable, Strings.RemoteAlarmsCountAlarms, value, AlarmGroupCountAlarmsAssignment)
		{
		}

		internal static readonly AssignmentDelegate AlarmGroupCountAlarmsAssignment = new AssignmentDelegate(AlarmGroupCountAlarmsAssignmentImpl);
		/// <summary>
		/// Mirrors the class mapping climb but goes through the group node and group list; value
		/// must be a boxed int.
		/// </summary>
		internal static void AlarmGroupCountAlarmsAssignmentImpl(IRemoteAlarmsObject remoteAlarmsToModify, ValueDiffNode valueNode, object value)
		{
			var remoteAlarmsProvider = (RemoteAlarmsDiffContentProvider)valueNode.Provider;
			var alarmGroupDiffNode = (SingleValueNode)remoteAlarmsProvider.GetParentNode(valueNode).Left;
			var remoteAlarmGroupNode = (RemoteAlarmGroupDiffNode)remoteAlarmsProvider.GetParentNode(alarmGroupDiffNode).Left;
			var alarmGroupsDiffNode = (RemoteAlarmGroupsDiffNode)remoteAlarmsProvider.GetParentNode(remoteAlarmGroupNode).Left;
			var remoteAppDiffNode = (RemoteApplicationDiffNode)remoteAlarmsProvider.GetParentNode(alarmGroupsDiffNode).Left;
			var remoteDeviceNode = (RemoteDeviceDiffNode)remoteAlarmsProvider.GetParentNode(remoteAppDiffNode).Left;
			var device = remoteAlarmsToModify.RemoteDevices.FirstOrDefault(x => x.Name == remoteDeviceNode.RemoteDevice.Name);
			if (device != null)
			{
				// The group is matched by the group node's current name; if it is missing, nothing
				// is written.
				var alarmGroup = device.AlarmConfiguration.AlarmGroups.FirstOrDefault(x => x.Name == remoteAlarmGroupNode.RemoteAlarmGroup.Name);
				if (alarmGroup != null) { alarmGroup.CountAlarms = (int)value; }
			}
		}
	}
}
