/*
 * Stands for the alarm-group list under a remote application in the comparison tree, with a fixed
 * label. InsertAndDeleteFromList replays list edits onto the same-named device in the object being
 * modified. It first indexes the current child nodes by VirtualIndex, then applies all deletions,
 * then all insertions. Each sparse virtual index is turned into a dense position in the device's
 * group list through a sorted list.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
	internal sealed class RemoteAlarmGroupsDiffNode : AbstractRemoteAlarmsDiffNode, IDiffGenericListNode
	{
		internal RemoteAlarmGroupsDiffNode(IDiffGenericContentProviderBase provider)
			: base(provider)
		{
		}

		#region IDiffGenericNode Members

		/// <summary>
		/// Always true, whatever other is, so two group list nodes never differ at this level.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			return true;
		}

		public override string GetString()
		{
			return Strings.RemoteAlarmGroups;
		}

		#endregion

		#region IDiffGenericListNode

		public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
		{
			var modifyRemoteAlarms = obj as IRemoteAlarmsObject;
			var remoteAlarmsProvider = (RemoteAlarmsDiffContentProvider)_provider;
			var remoteAppDiffNode = (RemoteApplicationDiffNode)remoteAlarmsProvider.GetParentNode(this).Left;
			var remoteDeviceNode = (RemoteDeviceDiffNode)remoteAlarmsProvider.GetParentNode(remoteAppDiffNode).Left;
			var device = modifyRemoteAlarms.RemoteDevices.FirstOrDefault(x => x.Name == remoteDeviceNode.RemoteDevice.Name);
			if (device != null)
			{
				// Keyed by VirtualIndex, so IndexOfKey gives a zero-based position; SortedList.Add
				// throws on a duplicate key, so virtual indices must be unique.
				var indexedNodes = new SortedList<int, IDiffGenericListMemberNode>();
				// Existing children first; each insertion joins the sorted list as it is inserted, so
				// positions reflect the groups present at that time, e.g. keys 0, 2, 5 with
				// insertion 3 gives it position 2.
				foreach (IDiffGenericListMemberNode node in ChildNodes) { indexedNodes.Add(node.VirtualIndex, node); }
				// Each deletion removes the group at the key's current position and then drops the
				// key, so later positions shift down. For example, with keys 0, 2 and 5, deleting
				// 2 removes position 1, and key 5 moves from position 2 to position 1.
				foreach (var node in deletions)
				{
					device.AlarmConfiguration.RemoveAlarmGroup(indexedNodes.IndexOfKey(node.VirtualIndex));
					indexedNodes.Remove(node.VirtualIndex);
				}

				// Hint: inserts a group at the position of the v-index
				foreach (var node in insertions)
				{
					// Adding the key before IndexOfKey lets the position count this node itself. A
					// virtual index still present among the children makes Add throw.
					indexedNodes.Add(node.VirtualIndex, node);
					var alarmConfiguration = device.AlarmConfiguration;
					var remoteAlarmGroup = ((RemoteAlarmGroupDiffNode)node).RemoteAlarmGroup;
					// Only the name and alarm count of the inserted group are copied into the
					// model.
					alarmConfiguration.InsertAlarmGroup(indexedNodes.IndexOfKey(node.VirtualIndex), remoteAlarmGroup.Name, remoteAlarmGroup.CountAlarms);
				}
			}
		}

		#endregion
	}
}
