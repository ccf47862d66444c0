/*
 * Keeps one TaskObjectOnlineStateVariables per application Guid and forwards start, stop,
 * navigator refresh and task-state queries to it. Entries are created on first start and never
 * removed, so a restart reuses the same object; for unknown applications stop and refresh do
 * nothing.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	internal sealed class TaskObjectOnlineStateObserver
	{
		private readonly Dictionary<Guid, TaskObjectOnlineStateVariables> _taskObjectOnlineStateVariables = new Dictionary<Guid, TaskObjectOnlineStateVariables>();

		internal void StartMonitoring(Guid guidApplication)
		{
			if (!_taskObjectOnlineStateVariables.TryGetValue(guidApplication, out var variables))
			{
				variables = new TaskObjectOnlineStateVariables(guidApplication);
				_taskObjectOnlineStateVariables[guidApplication] = variables;
			}

			variables.StartMonitoring();
		}

		internal void StopMonitoring(Guid guidApplication)
		{
			if (_taskObjectOnlineStateVariables.ContainsKey(guidApplication))
			{
				_taskObjectOnlineStateVariables[guidApplication].StopMonitoring();
			}
		}

		internal void UpdateNagivator(Guid gdApp)
		{
			if (_taskObjectOnlineStateVariables.ContainsKey(gdApp))
				_taskObjectOnlineStateVariables[gdApp].UpdateNagivators(gdApp);
		}

		internal TaskStates GetTaskState(Guid gdTask, Guid gdAppl)
		{
			// Zero, meaning no state flags, is returned for an unknown application or task.
			TaskStates ts = 0;
			if (_taskObjectOnlineStateVariables.TryGetValue(gdAppl, out var taskObjectOnlineStateVariables))
				ts = taskObjectOnlineStateVariables.GetTaskState(gdTask);
			return ts;
		}
	}
}
