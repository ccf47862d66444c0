/*
 * Watches the wTaskStatus member of every task in one application and keeps navigator views in
 * step with it. StartMonitoring finds the tasks under the application's single task configuration
 * and creates a watch per task, tagged with the task's Guid; each value change makes every
 * navigator redraw that task's node, and GetTaskState reads the state back by matching the tag.
 * StopMonitoring releases all watches, and the _bMonitoring flag makes repeated start or stop
 * calls do nothing.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TaskConfig;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	internal sealed class TaskObjectOnlineStateVariables
	{
		private readonly Guid _gdApplication;

		private IOnlineVarRef[] _onlVarRefsTaskStates;
		private bool _bMonitoring;

		internal TaskObjectOnlineStateVariables(Guid gdApplication)
		{
			_gdApplication = gdApplication;
		}

		internal void StartMonitoring()
		{
			if (_bMonitoring)
				return;
			// The flag is set even when no tasks are found, so a later start does not retry until
			// StopMonitoring has run.
			_bMonitoring = true;
			List<IMetaObjectStub> allTasks = GetAllTasks(_gdApplication);
			if (allTasks != null)
			{
				_onlVarRefsTaskStates = new IOnlineVarRef[allTasks.Count];
				for (int i = 0; i < allTasks.Count; i++)
				{
					// An entry stays null when the expression does not resolve to a typed watch or
					// the watch cannot be created; stop and lookup skip such entries.
					_onlVarRefsTaskStates[i] = CreateTaskStatusOnlineVarRef(allTasks[i].Name, allTasks[i].ObjectGuid);
				}
			}
		}

		private IOnlineVarRef CreateTaskStatusOnlineVarRef(string taskName, Guid taskGuid)
		{
			IOnlineVarRef ret = null;
			string expression = string.Format("{0}.wTaskStatus", APEnvironment.LMServiceProvider.TaskLMService.GetTaskMemberName(taskName));
			IVarRef tovarRef = APEnvironment.LanguageModelMgr.GetVarReference(_gdApplication, expression);
			if (tovarRef != null && tovarRef.WatchExpression != null && tovarRef.WatchExpression.Type != null)
			{
				ret = APEnvironment.OnlineMgr.CreateWatch(tovarRef);
				System.Diagnostics.Debug.Assert(ret != null, "TaskObjectOnlineStateVariables.StartMonitoring: Unable to create IOnlineVarRef for " + expression);
				if (ret == null)
					return null;
				IOnlineVarRef2 or2 = ret as IOnlineVarRef2;
				if (or2 != null)
				{
					// Without the tag a watch never matches in GetTaskState and its changes
					// refresh no node.
					or2.Tag = taskGuid;
				}

				ret.Changed += OnOnlineVarRefChanged;
				// Called once right away so navigators reflect the current value without waiting
				// for a change.
				OnOnlineVarRefChanged(ret);
			}
			return ret;
		}

		internal void StopMonitoring()
		{
			if (!_bMonitoring)
				return;

			if (_onlVarRefsTaskStates != null)
			{
				for (int i = 0; i < _onlVarRefsTaskStates.Length; i++)
				{
					if (_onlVarRefsTaskStates[i] != null)
					{
						_onlVarRefsTaskStates[i].Release();
						_onlVarRefsTaskStates[i].Changed -= OnOnlineVarRefChanged;
						_onlVarRefsTaskStates[i] = null;
					}
				}
				_onlVarRefsTaskStates = null;
			}
			_bMonitoring = false;
		}
		
		internal void UpdateNagivators(Guid gdApp)
		{
			foreach (var nav in FindNavigators())
			{
				// Uses the passed application id rather than _gdApplication, and recomputes the
				// task list for each navigator.
				List<IMetaObjectStub> allTasks = GetAllTasks(gdApp);
				if (allTasks != null)
				{
					Guid[] taskGuids = new Guid[allTasks.Count];
					for (int i = 0; i < allTasks.Count; i++)
					{
						taskGuids[i] = allTasks[i].ObjectGuid;
					}
					nav.UpdateNodes(taskGuids);
				}
			}
		}
		internal TaskStates GetTaskState(Guid gdTask)
		{
			if (_onlVarRefsTaskStates != null)
			{
				foreach (var onlineVarRef in _onlVarRefsTaskStates)
				{
					var or2 = onlineVarRef as IOnlineVarRef2;
					// Only watches in the Ok state with raw data count; the first one whose tag
					// equals the task Guid gives the result.
					if (or2 != null && or2.State == VarRefState.Ok && or2.RawValue.Length != 0)
					{
						object o = or2.Tag;
						if (o is Guid)
						{
							Guid gd = (Guid)o;
							if (gdTask == gd)
							{
								TaskStates state = (TaskStates)Convert.ToInt32(onlineVarRef.Value);

								return state;
							}
						}
					}
				}
			}

			return (TaskStates)0;
		}

		private List<IMetaObjectStub> GetAllTasks(Guid gdApplication)
		{
			List<IMetaObjectStub> l = null;

			List<IMetaObjectStub> tcos = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(APEnvironment.Engine.Projects.PrimaryProject.Handle, typeof(ITaskConfigObject), gdApplication);
			// Exactly one task configuration is required; none or several leave the result null,
			// and then no task is watched.
			if (tcos != null && 1 == tcos.Count)
				l = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(APEnvironment.Engine.Projects.PrimaryProject.Handle, typeof(PELTELOR.ElreVia.TaskConfig.ITaskObject), tcos[0].ObjectGuid);

			return l;
		}


		private IEnumerable<INavigatorControl> FindNavigators()
		{
			Core.Views.IView[] views = APEnvironment.Engine.Frame?.GetViews();
			if (views == null)
				return Array.Empty<INavigatorControl>();
			return views.OfType<INavigatorControl>();
		}

		private void OnOnlineVarRefChanged(IOnlineVarRef onlineVarRef)
		{
			var or = onlineVarRef as IOnlineVarRef2;
			if (or != null)
			{
				object o = or.Tag;
				if (o is Guid)
				{
					Guid gd = (Guid)o;
					Guid[] taskGuids = new Guid[] { gd };

					IEnumerable<INavigatorControl> navigators = FindNavigators();
					foreach (var nav in navigators)
						nav?.UpdateNodes(taskGuids);
				}
			}
		}
	}
}
