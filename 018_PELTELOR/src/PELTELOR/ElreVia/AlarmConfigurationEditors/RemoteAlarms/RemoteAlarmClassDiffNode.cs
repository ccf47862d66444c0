/*
 * Represents one remote alarm class in the remote-alarms comparison tree: it matches another class
 * node only by name and shows that name as its text and value. Renaming goes through AssignValue,
 * which climbs from this node through the provider's parent links to the class list node, the
 * application node and then the device node. It then renames the same-named class on the
 * same-named device in the object being modified, and finally renames the wrapped class. The node
 * must therefore sit exactly three levels below a device node, or the casts in that climb fail.
 */
using System.Linq;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
	internal class RemoteAlarmClassDiffNode : AbstractRemoteAlarmsListMemberDiffNode, IDiffGenericNodeWithSimpleValue
	{
		/// <summary>
		/// Wrapped class; its Name is the matching key in EqualsFlat, the display text and the
		/// node's Value.
		/// </summary>
		private readonly IRemoteAlarmClass _remoteAlarmClass;

		internal RemoteAlarmClassDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable,
			IRemoteAlarmClass remoteAlarmClass)
			: base(provider, AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmClassSmall"))
		{
			_remoteAlarmClass = remoteAlarmClass;
		}

		#region IDiffGenericNode implementation
		/// <summary>
		/// Any node that is not a class node gives false, so "A" only matches another class node
		/// named "A".
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			var remoteAlarmClassDiffNode = other as RemoteAlarmClassDiffNode;
			if (remoteAlarmClassDiffNode == null) { return false; }
			return _remoteAlarmClass.Name == remoteAlarmClassDiffNode._remoteAlarmClass.Name;
		}

		public override string GetString()
		{
			return _remoteAlarmClass.Name;
		}
		#endregion

		#region IDiffGenericNodeWithSimpleValue Members

		/// <summary>
		/// The model lookup uses the current name, so the remote class must be renamed before
		/// _remoteAlarmClass.Name changes; swapping the order would search for the new name and
		/// miss. If no matching device or class exists, only the wrapped class is renamed. value
		/// must be a string or null.
		/// </summary>
		public void AssignValue(IObject modifiableObject, object value)
		{
			var remoteAlarmsObject = modifiableObject as IRemoteAlarmsObject;
			var remoteAlarmsProvider = (RemoteAlarmsDiffContentProvider)_provider;
			// Each GetParentNode(...).Left is cast to the type expected one level up: class list,
			// then application, then device.
			var alarmClassesDiffNode = (RemoteAlarmClassesDiffNode)remoteAlarmsProvider.GetParentNode(this).Left;
			var remoteAppDiffNode = (RemoteApplicationDiffNode)remoteAlarmsProvider.GetParentNode(alarmClassesDiffNode).Left;
			var remoteDeviceNode = (RemoteDeviceDiffNode)remoteAlarmsProvider.GetParentNode(remoteAppDiffNode).Left;
			var remoteDevice = remoteAlarmsObject.RemoteDevices.FirstOrDefault(x => x.Name == remoteDeviceNode.RemoteDevice.Name);
			if (remoteDevice != null)
			{
				var remoteClass = remoteDevice.AlarmConfiguration.AlarmClasses.FirstOrDefault(x => x.Name == _remoteAlarmClass.Name);
				if (remoteClass != null) { remoteClass.Name = (string)value; }
			}
			_remoteAlarmClass.Name = (string)value;
		}

		public object Value
		{
			get { return _remoteAlarmClass.Name; }
		}
		#endregion

		internal IRemoteAlarmClass RemoteAlarmClass { get { return _remoteAlarmClass; } }
	}
}
