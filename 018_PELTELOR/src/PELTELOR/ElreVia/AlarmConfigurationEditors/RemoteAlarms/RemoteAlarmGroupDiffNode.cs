/*
 * Represents one remote alarm group in the remote-alarms comparison tree: it matches another group
 * node only by name and shows that name as its text and value. AssignValue climbs through the
 * provider's parent links from the group list node to the application node and then the device
 * node. It renames the same-named group on the same-named device in the object being modified,
 * then renames the wrapped group. The node must sit exactly three levels below a device node, or
 * the casts fail.
 */
using System.Linq;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
	internal class RemoteAlarmGroupDiffNode : AbstractRemoteAlarmsListMemberDiffNode, IDiffGenericNodeWithSimpleValue
	{
		/// <summary>
		/// Wrapped group; its Name is the matching key, the display text and the node's Value.
		/// </summary>
		private readonly IRemoteAlarmGroup _remoteAlarmGroup;

		internal RemoteAlarmGroupDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable,
			IRemoteAlarmGroup remoteAlarmGroup)
			: base(provider, AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupSmall"))
		{
			_remoteAlarmGroup = remoteAlarmGroup;
		}

		#region IDiffGenericNode implementation

		/// <summary>
		/// Only another group node with an equal Name matches; any other node type gives false.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			var remoteAlarmGroupDiffNode = other as RemoteAlarmGroupDiffNode;
			if (remoteAlarmGroupDiffNode == null) { return false; }
			return _remoteAlarmGroup.Name == remoteAlarmGroupDiffNode._remoteAlarmGroup.Name;
		}

		public override string GetString()
		{
			return _remoteAlarmGroup.Name;
		}
		#endregion

		#region IDiffGenericNodeWithSimpleValue Members

		/// <summary>
		/// The model group is found by its current name, so it is renamed before
		/// _remoteAlarmGroup.Name is overwritten; doing it the other way round would look up the
		/// new name and miss. If no matching device or group exists, only the wrapped group
		/// changes. value must be a string or null.
		/// </summary>
		public void AssignValue(IObject modifiableObject, object value)
		{
			var remoteAlarmsObject = modifiableObject as IRemoteAlarmsObject;
			var remoteAlarmsProvider = (RemoteAlarmsDiffContentProvider)_provider;
			// Climbs group list, then application, then device, casting each parent's Left to the
			// expected type.
			var alarmGroupsDiffNode = (RemoteAlarmGroupsDiffNode)remoteAlarmsProvider.GetParentNode(this).Left;
			var remoteAppDiffNode = (RemoteApplicationDiffNode)remoteAlarmsProvider.GetParentNode(alarmGroupsDiffNode).Left;
			var remoteDeviceNode = (RemoteDeviceDiffNode)remoteAlarmsProvider.GetParentNode(remoteAppDiffNode).Left;
			var remoteDevice = remoteAlarmsObject.RemoteDevices.FirstOrDefault(x => x.Name == remoteDeviceNode.RemoteDevice.Name);
			if (remoteDevice != null)
			{
				var remoteGroup = remoteDevice.AlarmConfiguration.AlarmGroups.FirstOrDefault(x => x.Name == _remoteAlarmGroup.Name);
				if (remoteGroup != null) { remoteGroup.Name = (string)value; }
			}
			_remoteAlarmGroup.Name = (string)value;
		}

		public object Value
		{
			get { return _remoteAlarmGroup.Name; }
		}
		#endregion

		internal IRemoteAlarmGroup RemoteAlarmGroup { get { return _remoteAlarmGroup; } }
	}
}
