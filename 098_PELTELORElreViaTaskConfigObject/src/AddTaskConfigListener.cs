/*
 * Keeps the derived GUIDs and language models of task configuration objects in step with project
 * and environment events. OnAllSystemInstancesAvailable hooks five handlers: primary project
 * switch, object add, object rename, compiler version change and simulation mode change. Added
 * objects, stored objects that lack GUIDs, and objects hit by a compiler downgrade get a full set
 * from CreateNewGuids. Rename and simulation-mode changes re-put the language models of task
 * configurations below the affected application or PLC logic object.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskConfigObject
{

	#region

	[TypeGuid("{48e6fff6-94fa-4367-9a53-42f48eb02046}"), SystemInterface("PELTELOR.ElreVia.TaskConfigObject.AddTaskConfigListener")]
	public class AddTaskConfigListener : PELTELOR.ElreVia.Core.Components.ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Until this runs, none of the handlers below fire; each subscribes with this instance as
		/// target.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnAfterPrimaryProjectSwitched);
			APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(this.OnObjectAdded);
			APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(this.OnObjectRenamed);
			APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;
			APEnvironment.LanguageModelMgr.AfterSimulationModeChanged += new SimulationModeChangedEventHandler(OnAfterSimulationModeChanged);
		}

		/// <summary>
		/// Read from the TypeGuid attribute on TaskConfigObject and used as the namespace for every
		/// name-based GUID in CreateNewGuids, so changing that attribute changes every derived
		/// GUID.
		/// </summary>
		public static readonly System.Guid TYPEGUID = TypeGuidAttribute.FromType(typeof(TaskConfigObject)).Guid;

		/// <summary>
		/// Threshold compared against the previous and new compiler versions in
		/// OnCompilerVersionChanged.
		/// </summary>
		private static readonly System.Version KEEP_GUIDS_ON_ADD_MIN_VERSION = new System.Version(3, 4, 4, 0);

		/// <summary>
		/// Scans every object in the project, keeps those whose type implements ITaskConfigObject,
		/// and adds one when guidPLCLogic appears anywhere in its ancestor chain, not only as
		/// direct parent. Example: a task config under an application under the PLC logic is found
		/// on the second step of the walk.
		/// </summary>
		public List<System.Guid> GetTaskConfigObjectGuids(int nProjectHandle, System.Guid guidPLCLogic)
		{
			List<System.Guid> result = new List<System.Guid>();
			foreach (System.Guid guidChild in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidChild);
				if (child != null && typeof(ITaskConfigObject).IsAssignableFrom(child.ObjectType))
				{
					// Climbs parents until ParentObjectGuid is Guid.Empty. The loop does not stop
					// at a match and reads one stub per step.
					for (System.Guid curGuid = child.ParentObjectGuid; curGuid != System.Guid.Empty; curGuid = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, curGuid).ParentObjectGuid)
					{
						if (curGuid == guidPLCLogic)
						{
							result.Add(child.ObjectGuid);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Nothing happens without a primary project; otherwise each task config below the PLC
		/// logic named in the event args has its language model put again.
		/// </summary>
		public void OnAfterSimulationModeChanged(object sender, SimulationModeArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;
			List<Guid> taskConfigObjects = GetTaskConfigObjectGuids(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.PlCLogicObjectGuid);
			foreach (Guid guidTaskConfig in taskConfigObjects)
			{
				IMetaObject metaObjTaskConfig = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidTaskConfig);
				APEnvironment.LanguageModelMgr.PutLanguageModel(metaObjTaskConfig.Object as ITaskConfigObject, true);
			}
		}

		/// <summary>
		/// Brings task configs of the newly primary project up to the current GUID layout; a null
		/// new project is ignored.
		/// </summary>
		public void OnAfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (newProject == null)
				return;
			int nProjHandle = newProject.Handle;
			foreach (System.Guid guidTaskConfig in APEnvironment.ObjectMgr.GetAllObjects(nProjHandle))
			{
				IMetaObjectStub taskConfigStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, guidTaskConfig);
				if (typeof(PELTELOR.ElreVia.TaskConfigObject.TaskConfigObject).IsAssignableFrom(taskConfigStub.ObjectType))
				{
					IMetaObject tcObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjHandle, guidTaskConfig);
					TaskConfigObject taskConfig = tcObject.Object as TaskConfigObject;
					// These three GUIDs act as the test for an up-to-date object: if all are set
					// it is skipped untouched, and if any one is empty it is opened for
					// modification.
					if (taskConfig.KIND_OF_TASK_ENUM_GUID != System.Guid.Empty &&
						 taskConfig.PROFILER_GLOBAL_VARS_GUID != System.Guid.Empty &&
						 taskConfig.PROFILER_IECTASKGETPROFILING_GUID != System.Guid.Empty)
						continue;
					// A throw from GetObjectToModify breaks out of the loop, so later task configs
					// in this project are not visited.
					try
					{
						tcObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjHandle, guidTaskConfig);
					}
					catch { break; }
					// A null result ends the whole handler, not just this object.
					if (tcObject == null)
						return;
					taskConfig = tcObject.Object as TaskConfigObject;
					// Only an empty kind-of-task GUID triggers regeneration and removal of legacy
					// models; if only a profiler GUID was empty, the object is stored back without
					// new GUIDs.
					if (taskConfig.KIND_OF_TASK_ENUM_GUID == System.Guid.Empty)
					{
						CreateNewGuids(taskConfig);
						// Removes language models registered under fixed legacy GUID constants
						// that the project-wide models used before per-object GUIDs existed.
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjHandle, LanguageModelConstants.KIND_OF_TASK_ENUM_GUID_OLD);
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjHandle, LanguageModelConstants.JITTER_DISTRIBUTION_STRUCT_GUID_OLD);
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjHandle, LanguageModelConstants.TASK_STRUCT_GUID_OLD);
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjHandle, LanguageModelConstants.TASK_CONFIG_INFO_STRUCT_GUID_OLD);
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjHandle, LanguageModelConstants.TASK_CONFIG_INFO_STRUCT_GUID_OLD);
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjHandle, LanguageModelConstants.TASK_GLOBAL_VARS_GUID_OLD);
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjHandle, LanguageModelConstants.SETUP_CALL_POU_GUID_OLD);
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjHandle, LanguageModelConstants.SYS_SETUP_POU_GUID_OLD);
					}
					// Commits the object opened for modification; it runs whether or not
					// CreateNewGuids was called.
					APEnvironment.ObjectMgr.SetObject(tcObject, true, null);
				}
			}
		}

		private void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
		{
			if (args.PreviousCompilerVersion < KEEP_GUIDS_ON_ADD_MIN_VERSION || args.NewCompilerVersion >= KEEP_GUIDS_ON_ADD_MIN_VERSION)
				return;
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;
			int nProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			foreach (System.Guid guidTaskConfig in APEnvironment.ObjectMgr.GetAllObjects(nProjHandle))
			{
				IMetaObjectStub taskConfigStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, guidTaskConfig);
				if (typeof(PELTELOR.ElreVia.TaskConfigObject.TaskConfigObject).IsAssignableFrom(taskConfigStub.ObjectType))
				{
					IMetaObject tcObject;
					try
					{
						tcObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjHandle, guidTaskConfig);
					}
					catch { continue; }
					// Drops the model stored under the task config's own GUID before regenerating;
					// because derivation is deterministic, GUIDs previously made by CreateNewGuids
					// come back unchanged.
					APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjHandle, guidTaskConfig);
					CreateNewGuids(tcObject.Object as TaskConfigObject);
					APEnvironment.ObjectMgr.SetObject(tcObject, true, null);
				}
			}
		}

		// note, we don't use the standard name change mechanism via APLObjectManager
		// because we want to allow task configurations in detached subprojects
		// where their names are not known in the APLObjectManager
		public void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			try
			{
				IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
				// Only renames of application objects matter, and only their direct sub-objects
				// are checked, unlike the full ancestor walk in GetTaskConfigObjectGuids.
				if (typeof(IApplicationObject).IsAssignableFrom(appStub.ObjectType))
				{
					foreach (System.Guid guidChild in appStub.SubObjectGuids)
					{
						IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, guidChild);
						if (typeof(ITaskConfigObject).IsAssignableFrom(child.ObjectType))
						{
							IMetaObject tcObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, guidChild);
							APEnvironment.LanguageModelMgr.PutLanguageModel(tcObject.Object as ITaskConfigObject, true);
						}
					}
				}
			}
			catch
			{
				// application not found ?!
			}
		}

		/// <summary>
		/// Whatever GUIDs an added task config carried are replaced by ones derived from its own
		/// object GUID, then stored. No exception is caught here, so a failed lookup or open
		/// reaches the caller of the event.
		/// </summary>
		public void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			IMetaObjectStub tcStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (typeof(PELTELOR.ElreVia.TaskConfigObject.TaskConfigObject).IsAssignableFrom(tcStub.ObjectType))
			{
				IMetaObject tcObject = APEnvironment.ObjectMgr.GetObjectToModify(e.ProjectHandle, e.ObjectGuid);
				CreateNewGuids(tcObject.Object as TaskConfigObject);
				APEnvironment.ObjectMgr.SetObject(tcObject, true, null);
			}
		}

		/// <summary>
		/// Sets each per-object GUID as a version 5 name-based GUID from TYPEGUID, the object's
		/// GUID and the field name string. Equal inputs always give equal output, and distinct
		/// objects get distinct sets. tco and its MetaObject must be non-null. A new field needs
		/// its own unique name string, and renaming a string changes that GUID for every object.
		/// </summary>
		private static void CreateNewGuids(TaskConfigObject tco)
		{
			tco.KIND_OF_TASK_ENUM_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "KIND_OF_TASK_ENUM_GUID", GuidHelper.UUIDVersion.Version5);
			tco.JITTER_DISTRIBUTION_STRUCT_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "JITTER_DISTRIBUTION_STRUCT_GUID", GuidHelper.UUIDVersion.Version5);
			tco.TASK_STRUCT_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "TASK_STRUCT_GUID", GuidHelper.UUIDVersion.Version5);
			tco.TASK_CONFIG_INFO_STRUCT_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "TASK_CONFIG_INFO_STRUCT_GUID", GuidHelper.UUIDVersion.Version5);
			tco.TASK_GLOBAL_VARS_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "TASK_GLOBAL_VARS_GUID", GuidHelper.UUIDVersion.Version5);
			tco.SETUP_CALL_POU_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "SETUP_CALL_POU_GUID", GuidHelper.UUIDVersion.Version5);
			tco.SYS_SETUP_POU_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "SYS_SETUP_POU_GUID", GuidHelper.UUIDVersion.Version5);
			tco.PROFILER_GLOBAL_VARS_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "PROFILER_GLOBAL_VARS_GUID", GuidHelper.UUIDVersion.Version5);
			tco.PROFILER_INIT_CODE_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "PROFILER_INIT_CODE_GUID", GuidHelper.UUIDVersion.Version5);
			tco.PROFILER_CYCLE_CODE_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "PROFILER_CYCLE_CODE_GUID", GuidHelper.UUIDVersion.Version5);
			tco.PROFILER_FB_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "PROFILER_FB_GUID", GuidHelper.UUIDVersion.Version5);
			tco.PROFILER_METHOD_RESET_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "PROFILER_METHOD_RESET_GUID", GuidHelper.UUIDVersion.Version5);
			tco.PROFILER_METHOD_STARTTIMING_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "PROFILER_METHOD_STARTTIMING_GUID", GuidHelper.UUIDVersion.Version5);
			tco.PROFILER_METHOD_STOPTIMING_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "PROFILER_METHOD_STOPTIMING_GUID", GuidHelper.UUIDVersion.Version5);
			tco.PROFILER_IECTASKGETPROFILING_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "PROFILER_IECTASKGETPROFILING_GUID", GuidHelper.UUIDVersion.Version5);
			tco.SYSEVENTS_GLOBAL_VARS_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "SYSEVENTS_GLOBAL_VARS_GUID", GuidHelper.UUIDVersion.Version5);
			tco.SYSEVENTS_FUNCTIONBLOCK_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "SYSEVENTS_FUNCTIONBLOCK_GUID", GuidHelper.UUIDVersion.Version5);
			tco.SYSEVENTS_FB_INIT_METHOD_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "SYSEVENTS_FB_INIT_METHOD_GUID", GuidHelper.UUIDVersion.Version5);
			tco.SYSEVENTS_FB_EXIT_METHOD_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "SYSEVENTS_FB_EXIT_METHOD_GUID", GuidHelper.UUIDVersion.Version5);
			tco.SYSEVENTS_EVENTCALLBACK_METHOD_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "SYSEVENTS_EVENTCALLBACK_METHOD_GUID", GuidHelper.UUIDVersion.Version5);

			tco.SYSEVENTS_EVENTRESETGET_PROPERTY_GUID = GuidHelper.CreateNameBasedGuid(TYPEGUID, tco.MetaObject.ObjectGuid, "SYSEVENTS_EVENTRESETGET_PROPERTY_GUID", GuidHelper.UUIDVersion.Version5);
        }
	}

	#endregion
}
