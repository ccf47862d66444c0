using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
	/// <summary>
	/// Merges a task configuration into another: the target gains the task groups, system events
	/// and external events of the source that it does not hold yet. The tasks are objects of their
	/// own and are merged as such.
	/// </summary>
	internal class TaskConfigObjectMerger : IObjectMerger
	{
		public void Merge(IObject sourceObject, int nTargetProjectHandle, Guid targetObjectGuid)
		{
			TaskConfigObject source = (TaskConfigObject)sourceObject;
			IMetaObject mo = null;
			try
			{
				mo = APEnvironment.ObjectMgr.GetObjectToModify(nTargetProjectHandle, targetObjectGuid);
				TaskConfigObject target = (TaskConfigObject)mo.Object;

				List<ITaskGroup> groups = new List<ITaskGroup>(target.GetTaskGroups());
				foreach (ITaskGroup group in source.GetTaskGroups())
				{
					if (target.GetTaskGroup(group.Groupname) == null)
						groups.Add(group);
				}
				target.SetTaskGroups(groups.ToArray());

				List<ISysEvent> events = target.SystemEventList;
				foreach (ISysEvent sysEvent in source.SystemEventList)
				{
					if (!events.Exists(e => e.IsEqualEvent(sysEvent)))
						events.Add((ISysEvent)sysEvent.Clone());
				}
				target.SystemEventList = events;

				if (source.ExternalEvents != null)
				{
					foreach (string stExternalEvent in source.ExternalEvents)
						target.AddExternalEvent(stExternalEvent);
				}
			}
			finally
			{
				if (mo != null)
					APEnvironment.ObjectMgr.SetObject(mo, true, null);
			}
		}
	}
}
