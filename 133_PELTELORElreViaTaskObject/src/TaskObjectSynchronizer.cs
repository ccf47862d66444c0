namespace PELTELOR.ElreVia.TaskObject
{
	using System;
	using System.Diagnostics;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.UserManagement;

	/// <summary>
	/// Keeps track of changes in the task object hierarchy and updates the according object contents.
	/// </summary>
	[TypeGuid("{C077FAC5-08A2-47E5-AF45-1B28FCA6E29E}")]
	[SystemInterface("PELTELOR.ElreVia.TaskObject.TaskObjectSynchronizer")]
	public class TaskObjectSynchronizer : ISystemInstanceRequiresInitialization 
	{
		/// <summary>
		/// Handle to the currently primary project structure.
		/// </summary>
		private IProjectStructure _projectStructure;
		/// <summary>
		/// Whether we are currently handling a project structure change.
		/// </summary>
		private bool _inProjectStructureChanged = false;
		/// <summary>
		/// Whether we are currently executing an update to a task object.
		/// </summary>
		private bool _bInEqualize = false;
		/// <summary>
		/// Whether we are currently executing a TaskObject that has just been loaded.
		/// </summary>
		private bool _bInOnObjectLoaded = false;


		/// <summary>
		/// Provides registration at the engine.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			// Get notified about switching to/from a project.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
			APEnvironment.ObjectMgr.ObjectLoaded += OnObjectLoaded;
		}

		
		/// <summary>
		/// Handles a project switch.
		/// </summary>
		/// <param name="oldProject">The current primary project or <c>NULL</c>.</param>
		/// <param name="newProject">The new primary project or <c>NULL</c>.</param>
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// Unregister with currently handled project structure.
			if ((oldProject != null) && (_projectStructure != null) && (oldProject.Handle == _projectStructure.ProjectHandle))
			{
				// Unsubscribes before dropping the reference, so no change event reaches a stale
				// structure.
				_projectStructure.Changed -= OnProjectStructureChanged;
				_projectStructure = null;
			}

			// Register with newly switched project structure.
			if (newProject != null)
			{
				// Only the primary project's structure is watched. Other open projects raise no
				// change events here.
				_projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
				_projectStructure.Changed += OnProjectStructureChanged;
			}
		}


		/// <summary>
		/// Handles changes in the project structure. Due to technical limitations it
		/// needs to be assumed that all changes except for object ordering changes
		/// have been performed to task objects and contained call objects.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">What has changed in the project structure.</param>
		private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
		{
			// Only the extended event args carry the transaction context, so without them the undo
			// and redo filtering below is skipped.
			if (e is PSChangedEventArgs3 unfiltered)
	{
				var changes = new ConsolidatedPSChanges(e.Changes);
				bool taskSwapped = false;
				bool taskRenamedOrMoved = false;

				// A swap or a rename/move shows up as a task modification together with a call
				// removal or addition. At least two changes are needed for either pattern.
				if (changes.CountChanges >= 2)
				{
					taskSwapped = changes.HasChange(typeof(TaskObject), PSChangeAction.DataModify) && changes.HasChange(typeof(TaskPOUCallObject), PSChangeAction.Delete);
					taskRenamedOrMoved = changes.HasChange(typeof(TaskObject), PSChangeAction.DataModify) && changes.HasChange(typeof(TaskPOUCallObject), PSChangeAction.Insert);
				}

				var tc = unfiltered.TransactionContext;
				// During undo the restored state already holds matching entries and list, so
				// equalizing here would record new changes on top of the undo.
				if (tc == TransactionContext.Undo)
				{
					// Do not equalize task calls including undo.
				return;
			}

				if (!(taskSwapped || taskRenamedOrMoved))
				{
					// A plain redo is skipped. A redo that matches a swap or a rename/move pattern
					// still goes on to be equalized.
					if (tc == TransactionContext.Redo)
					{
						// we do not want to modify task calls when doing this transaction, since then the modification would not count as non-undoable and would be reverted due to a task object transaction after it
						return;
					}
				}
			}
			// Avoid recursively triggering another change event while already handling change.
			// Also avoid interfering with reload during opening a project.
			if (_inProjectStructureChanged || _bInOnObjectLoaded)
			{
				return;
			}
			
			try
			{
				_inProjectStructureChanged = true;

				// Move and rename roots are gathered in a first pass so the check in the second
				// pass does not depend on the order of e.Changes.
				var moveOrAdditionRoots = new HashSet<Guid>();
				foreach (IPSChange change in e.Changes)
				{
					if (change.Action == PSChangeAction.NodeMove || change.Action == PSChangeAction.DataName)
					{
						// case: import container containing task objects from repository, where the guids are existing subjects but the repository addition causes a change event
						moveOrAdditionRoots.Add(change.AffectedNode.ObjectGuid);
					}
				}

				foreach (IPSChange change in e.Changes)
				{
					// Is a TaskObject or one of its call objects affected?
					if (typeof(TaskObject).IsAssignableFrom(change.AffectedNode.ObjectType))
					{
						EqualizeTaskCallObjects(change.AffectedNode.ProjectHandle, change.AffectedNode.ObjectGuid);
					}
					else if (typeof(TaskPOUCallObject).IsAssignableFrom(change.AffectedNode.ObjectType))
					{
						// A call entry under a moved or renamed ancestor means the whole task came
						// along, so the entries are rebuilt from the list. Otherwise the user
						// edited an entry, and the list is rebuilt from the entries.
						if (IsPartOfMovedOrRenamedSubTree(change.AffectedNode, moveOrAdditionRoots))
						{
							// whole task (including existing task calls) moved or added
							EqualizeTaskCallObjects(change.AffectedNode.ProjectHandle, change.AffectedNode.ParentNode.ObjectGuid);
						}
						else
						{
							EqualizeTaskCallList(change.AffectedNode.ProjectHandle, change.AffectedNode.ParentNode.ObjectGuid);
						}
					}
					else if (change.Action == PSChangeAction.Insert)
					{
						EqualizeTaskCallObjectsRecursively(change.AffectedNode);
					}
				}
			}
			finally
			{
				// Resetting in finally keeps one failed change from blocking every later change
				// event.
				_inProjectStructureChanged = false;
			}
		}

		/// <summary>
		/// Initializes the task object subtree (<i>node</i>) starting at
		/// the passed node.
		/// </summary>
		/// <param name="node">Node the while subtree rooted at <i>node</i> is initialized.</param>
		private void EqualizeTaskCallObjectsRecursively(IPSNode node)
		{			
			// arrives here in case of import operation from other project or repository
			foreach (IPSNode subChild in node.GetNodes())
			{
				// The recursion stops at a task and does not descend into its call entries.
				if (typeof(TaskObject).IsAssignableFrom(subChild.ObjectType))
				{
					EqualizeTaskCallObjects(subChild.ProjectHandle, subChild.ObjectGuid);
				}
				else
				{
					EqualizeTaskCallObjectsRecursively(subChild);
				}
			}
		}

		/// <summary>
		/// Checks whether the node or a direct or indirect ancestor node is in the passed set
		/// </summary>
		/// <param name="node">Node to check</param>
		/// <param name="moveOrAdditionRoots">Set of nodes, that are moved or added</param>
		/// <returns>True, if the node or an direct / indirect ancestor node is in the passed set</returns>
		private bool IsPartOfMovedOrRenamedSubTree(IPSNode node, HashSet<Guid> moveOrAdditionRoots)
		{
			// With no move or rename in the batch, the ancestor walk is skipped.
			if (moveOrAdditionRoots.Count == 0)
			{
				return false;
			}
			// The walk starts at the parent, so the node's own guid is never tested.
			node = node.ParentNode;
			while (node != null)
			{
				if (moveOrAdditionRoots.Contains(node.ObjectGuid))
				{
					return true;
				}
				node = node.ParentNode;
			}
			return false;
		}

		/// <summary>
		/// Equalizes the TaskCallObjects of a TaskObject.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="guidTask">The TaskObject's object guid.</param>
		/// <remarks>
		/// <para>
		/// Deletes those TaskCallObjects that are no longer linked in the list of TaskObject.POUs.
		/// </para>
		/// <para>
		/// Creates TaskCallObjects for TaskObject.POUs entries that miss a TaskCallObject
		/// as subobject of the called TaskObject.
		/// </para>
		/// </remarks>
		private void EqualizeTaskCallObjects(int nProjectHandle, Guid guidTask)
		{
			// Guards against re-entry from change events raised by the removals and additions
			// below.
			if (_bInEqualize)
			{
				return;
			}

			if (!IsTaskObject(nProjectHandle, guidTask))
			{
				return;
			}

			bool onlyIdMismatch;
			if (TaskCallsEqualized(nProjectHandle, guidTask, out onlyIdMismatch))
			{
				return;
			}

			// When names and comments line up and only the ids differ, the ids are copied over in
			// place instead of removing and re-adding entries.
			if (onlyIdMismatch)
			{
				bool bFixed = FixIdMismatch(nProjectHandle, guidTask);
				Debug.Assert(bFixed);
				return;
			}

			IMetaObject moTask = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidTask);
			// The flag is set before the compound action starts so that nested events from
			// RemoveObject or AddObject return at once.
			_bInEqualize = true;
			IUndoManager3 undoManager = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle) as IUndoManager3;
			try
			{
				// Removal and addition are grouped so that one undo step reverts both.
				undoManager.BeginCompoundAction("xxxxx");
				TaskObject task = moTask.Object as TaskObject;
				// Stale entries are removed first, so the index i used when adding lines up with
				// the remaining children.
				EqualizeTaskCallObjectsRemove(moTask, task);
				EqualizeTaskCallObjectsAdd(moTask, task);
			}
			finally
			{
				undoManager.EndCompoundAction();
				_bInEqualize = false;
			}
		}

		/// <summary>
		/// Removes unused Call objects from given task
		/// </summary>
		/// <param name="moTask">Object, that contains call objects</param>
		/// <param name="task">Task object, that uses call objects</param>
		private void EqualizeTaskCallObjectsRemove(IMetaObject moTask, TaskObject task)
		{
			// remove...
			foreach (Guid guidChild in moTask.SubObjectGuids)
			{
				bool bFound = false;

				// ... missing in TaskObject.POU list
				for (int i = 0; i < task.POUs.Count; i++)
				{
					if (ExistsTaskCall(moTask.ProjectHandle, guidChild, task.POUs[i]))
					{
						bFound = true;
						break;
					}
				}

				if (!bFound)
				{
					APEnvironment.ObjectMgr.RemoveObject(moTask.ProjectHandle, guidChild);
				}
			}
		}

		/// <summary>
		/// Adds missing call objects to given call objects
		/// </summary>
		/// <param name="moTask">Object, that contains call objects</param>
		/// <param name="task">Task object, that uses call objects</param>
		private void EqualizeTaskCallObjectsAdd(IMetaObject moTask, TaskObject task)
		{
			// add new TaskCallObjects.
			for (int i = 0; i < task.POUs.Count; i++)
			{
				bool bFound = false;
				IPouObject pouObject = task.POUs[i];
				foreach (Guid guidChild in moTask.SubObjectGuids)
				{
					if (ExistsTaskCall(moTask.ProjectHandle, guidChild, pouObject))
					{
						bFound = true;
						break;
					}
				}

				if (!bFound)
				{
					TaskPOUCallObject c = new TaskPOUCallObject
					{
						Id = pouObject.Id,
						Comment = pouObject.Comment
					};
					// Index i inserts the new entry at the list position of its POU.
					APEnvironment.ObjectMgr.AddObject(moTask.ProjectHandle, moTask.ObjectGuid, Guid.NewGuid(), c, pouObject.Name, i);
				}
			}
		}

		private bool ExistsTaskCall(int nProjectHandle, Guid objectGuid, IPouObject pou)
		{
			IMetaObject moChild = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
			TaskPOUCallObject call = moChild?.Object as TaskPOUCallObject;
			// An entry matches only if name, comment and id are all equal. A change in any one of
			// them leads to removal and recreation.
			if ((call != null) && (pou.Name == moChild.Name) && (pou.Comment == call.Comment) && (pou.Id == call.Id))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Whether the task calls are equalized and if not why.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="guidTask">The templated object guid.</param>
		/// <param name="onlyIdMismatch">Whether the call objects are consistent except for the 64 bit ids.</param>
		/// <returns><c>True</c> if fully equalized, <c>false</c> if otherwise.</returns>
		private bool TaskCallsEqualized(int nProjectHandle, Guid guidTask, out bool onlyIdMismatch)
		{
			onlyIdMismatch = false;

			if (!IsTaskObject(nProjectHandle, guidTask))
			{
				return true;
			}

			IMetaObject moTask = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidTask);
			TaskObject task = moTask.Object as TaskObject;
			// A count difference means a structural mismatch, so onlyIdMismatch stays false.
			if (task.POUs.Count != moTask.SubObjectGuids.Length)
			{
				return false;
			}

			bool strongMismatch = false;
			bool softMismatch = false;
			// Entries are compared by position, so a reordering shows up as a name mismatch.
			// Example: list A,B against entries B,A gives a strong mismatch.
			for (int i = 0; i < moTask.SubObjectGuids.Length; i++)
			{
				Guid guidChild = moTask.SubObjectGuids[i];
				if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidChild))
				{
					strongMismatch = true;
					break;
				}
				IMetaObject moChild = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidChild);
				TaskPOUCallObject call = moChild?.Object as TaskPOUCallObject;
				if (call == null)
				{
					strongMismatch = true;
					break;
				}
				IPouObject pou = task.POUs[i];
				if (pou == null)
				{
					strongMismatch = true;
					break;
				}

				if (pou.Name != moChild.Name || pou.Comment != call.Comment)
				{
					strongMismatch = true;
				}
				if (pou.Id != call.Id)
				{
					softMismatch = true;
				}
			}

			// Example: every name and comment matches but one id differs. Then onlyIdMismatch is
			// true and the method returns false.
			onlyIdMismatch = (!strongMismatch) && (softMismatch);
			return ((!strongMismatch) && (!softMismatch));
		}

		private bool FixIdMismatch(int nProjectHandle, Guid guidTask)
		{
			if (!IsTaskObject(nProjectHandle, guidTask))
			{
				return true;
			}

			IMetaObject moTask = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidTask);
			TaskObject task = moTask.Object as TaskObject;
			if (task.POUs.Count != moTask.SubObjectGuids.Length)
			{
				return false;
			}

			// Any structural difference returns false before more ids are touched. Ids already
			// copied for earlier positions stay copied.
			for (int i = 0; i < moTask.SubObjectGuids.Length; i++)
			{
				Guid guidChild = moTask.SubObjectGuids[i];
				if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidChild))
				{
					return false;
				}
				IMetaObject moChild = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidChild);
				TaskPOUCallObject call = moChild.Object as TaskPOUCallObject;
				if (call == null)
				{
					return false;
				}
				IPouObject pou = task.POUs[i];
				if (pou == null)
				{
					return false;
				}

				if (pou.Name != moChild.Name || pou.Comment != call.Comment)
				{
					return false;
				}
				else if (pou.Id != call.Id)
				{
					// The list entry takes the id of its call entry, so the entries are the source
					// of the ids.
					pou.Id = call.Id;
				}
			}
			return true;
		}

		/// <summary>
		/// Checks whether object with the passed guid is a task.
		/// </summary>
		/// <param name="nProjectHandle">Guid of project containing object.</param>
		/// <param name="guidTask">Guid of object to check</param>
		/// <returns>True if object is task</returns>
		private static bool IsTaskObject(int nProjectHandle, Guid guidTask)
		{
			if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidTask))
			{
				return false;
			}
			IMetaObjectStub stubTask = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidTask);
			if (typeof(TaskObject).IsAssignableFrom(stubTask.ObjectType))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Equalize the task calls
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="guidTask">The templated task object.</param>
		private void EqualizeTaskCallList(int nProjectHandle, Guid guidTask)
		{
			if (_bInEqualize)
			{
				return;
			}

			try
			{
				if (!IsTaskObject(nProjectHandle, guidTask))
				{
					return;
				}

				IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle);
				// Undo and redo restore the list themselves, so changing it here would clash with
				// them.
				if (undoManager.InUndo || undoManager.InRedo)
				{
					// Avoid interference.
					return;
				}

				bool onlyIdMismatch;
				if (TaskCallsEqualized(nProjectHandle, guidTask, out onlyIdMismatch))
				{
					return;
				}

				// A null result means the task cannot be modified right now, and the list stays as
				// it is.
				IMetaObject moTask = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidTask);
				if (moTask == null)
				{
					return;
				}

				_bInEqualize = true;
				
				TaskObject task = moTask.Object as TaskObject;
				// The list is rebuilt entirely in tree order. Children that no longer exist are
				// skipped.
				task.POUs.Clear();
				foreach (var childGuid in moTask.SubObjectGuids)
				{
					if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, childGuid))
					{
						IMetaObject moChild = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, childGuid);
						TaskPOUCallObject call = moChild.Object as TaskPOUCallObject;

						// An id of -1 is replaced by the next value from the task's own generator
						// before the list entry is built.
						if (call.Id == -1L)
						{
							call.Id = task.UniqueIdGenerator.GetNext(true);
						}
						
						PouObject pou = new PouObject
						{
							Task = task,
							Name = moChild.Name,
							Id = call.Id,
							Comment = call.Comment
						};

						task.POUs.Add(pou);
					}
				}

				// Writing the modified task back triggers a change event, which the _bInEqualize
				// guard ignores.
				APEnvironment.ObjectMgr.SetObject(moTask, true, null);
			}
			catch
			{
				// Fire and forget. Remains if failure.
			}
			finally
			{
				_bInEqualize = false;
			}
		}

		/// <summary>
		/// Handles loading of task objects.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">What object has been loaded</param>
		private void OnObjectLoaded(object sender, ObjectEventArgs e)
		{
			// Ignore objects that do not belong to the primary project.
			if (e.ObjectGuid == Guid.Empty || APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
			{
				return;
			}

			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (stub == null)
			{
				return;
			}

			if (typeof(TaskObject).IsAssignableFrom(stub.ObjectType))
			{
				// The stub can exist while the object itself does not, and then there is nothing
				// to rebuild.
				if (!APEnvironment.ObjectMgr.ExistsObject(e.ProjectHandle, e.ObjectGuid))
				{
					return;
				}
				TaskObject task = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as TaskObject;

				IProject3 workProject = APEnvironment.Engine.Projects.GetProjectByHandle(e.ProjectHandle) as IProject3;
				bool bWasDirty = workProject.Dirty;
				bool bChanged = false;

				IUndoManager3 undoManager = APEnvironment.ObjectMgr.GetUndoManager(e.ProjectHandle) as IUndoManager3;
				// While this flag is set, OnProjectStructureChanged ignores the change events
				// caused by these additions.
				_bInOnObjectLoaded = true;
				ISession4 session = APEnvironment.UserManagement.GetSession(e.ProjectHandle) as ISession4;
				try
				{
					undoManager.BeginCompoundAction("TaskObjectSynchronize");
					// The session is promoted so the additions are allowed, and it is demoted
					// again in the finally block whatever happens.
					session?.Promote(null);
					// One entry is added per list item, at the same index, so the tree order
					// follows the POU list order.
					for (int i = 0; i < task.POUs.Count; i++)
					{
						IPouObject pouObject = task.POUs[i];
						TaskPOUCallObject c = new TaskPOUCallObject();
						c.Id = pouObject.Id;
						c.Comment = pouObject.Comment;
						bChanged = true;
						APEnvironment.ObjectMgr.AddObject(e.ProjectHandle, e.ObjectGuid, Guid.NewGuid(), c, pouObject.Name, i);
						// Dropping each addition from the undo history keeps the rebuilt entries
						// from showing up as user steps that undo could strip off again.
						undoManager?.RemoveLastAction();
					}
				}
				catch
				{
					// Fire and forget... This may be called on startup, the configuration may be changed but not services are available,
					// therefore we silently ignore it. The task object will be readjusted when setting the config into it.
					// Otherwise its left and be repaired at a later point in time.
				}
				finally
				{
					undoManager.EndCompoundAction();
					_bInOnObjectLoaded = false;
					// Adding entries marks the project dirty. If it was clean before this load, it
					// is set back to clean, since nothing the user did has changed.
					if ((!bWasDirty) && (bChanged))
					{
						workProject.SetDirty(false);
					}
					session?.Demote();
				}
			}
		}
	}
}
