/*
 * Reacts to IDE events from the object manager, the project structure, the online manager, the
 * compiler-version manager and the language-model manager, and keeps alarm management objects
 * consistent with them. OnAllSystemInstancesAvailable subscribes the handlers, and the
 * primary-project switch handler keeps one project-structure subscription in _projectStructure.
 * Change events from that structure fan out by change kind into add, move, remove and modify
 * handlers. Adding an alarm configuration creates default alarm classes, an optional database
 * storage object, the alarm manager library and a task that calls POU_TO_CALL_IN_TASK; removing
 * the configuration, or moving it to another application, removes that POU from the old
 * application again. Other handlers assign internal IDs, keep text list names unique per
 * application, migrate alarm groups when the compiler version rises, put language models before
 * compilation and copy the alarm database into offline boot applications.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Download;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using IMetaObject = PELTELOR.ElreVia.Core.Objects.IMetaObject;
using ObjectManagerExtensions = PELTELOR.ElreVia.AlarmConfigurationObjects.APExtensionMethods.ObjectMgrExtensions;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// This class listens for events and executes corresponding IDE actions.
	/// some things cannot be done directly in an AlarmManagement_Alarm_Gvl or Alarm_Prg 
	/// as they must be accessible from other components as well -> so they are programmed in C#
	/// </summary>
	[SystemInterface("PELTELOR.ElreVia.AlarmConfigurationObjects.EventListener")]
	[TypeGuid("{B49FD863-4A50-4526-ABC9-EF06BCB54677}")]
	public class EventListener : IProjectStructureEventListenerManager, ISystemInstanceRequiresInitialization
	{
		#region Constant Definition
		/// <summary>
		/// Program path used both when the alarm manager task is added in
		/// AddAlarmManagerLibraryAndTask and when it is removed in RemoveTaskConfigPou, so both
		/// sides refer to the same program.
		/// </summary>
		private static string POU_TO_CALL_IN_TASK = "AlarmManager.Alarm_Prg";
		private const string LIMIT_NOLIMIT = "NoLimit";
		private const string LIMIT_RECORDS = "NumberOfRecords";
		private const string LIMIT_STORAGESIZE = "StorageSize";
		#endregion

		#region variable definition
		/// <summary>
		/// Defaults to true. RemoveTaskConfigPou reads this field directly, while
		/// ProjectStructure_OnProjectChanged reads the property of the instance registered as
		/// APEnvironment.EventListener; setting it to false suppresses task POU removal and the
		/// dispatch of add, move, remove and modify changes.
		/// </summary>
		private bool _bEnableProjectStructureEvents = true;
		/// <summary>
		/// Project structure of the current primary project whose Changed event is subscribed; it
		/// is null until the first switch and whenever the new primary project is null.
		/// </summary>
		private IProjectStructure _projectStructure;

		/// <summary>
		/// Plain accessor for _bEnableProjectStructureEvents; changing it raises no event and
		/// affects only changes processed afterwards.
		/// </summary>
		public bool EnableProjectStructureEvents
		{
			get { return _bEnableProjectStructureEvents; }
			set { _bEnableProjectStructureEvents = value; }		   
		}
		#endregion variable definition
		#region Methods

		/// <summary>
		/// all events, we want to listen to, from the object manager -> their event handler entry point are added here
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			// Object-manager events drive library insertion, text list renaming, visualization
			// refresh and alarm class ID updates; the renaming event can veto a text list rename
			// before it takes effect.
			APEnvironment.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
			APEnvironment.ObjectMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;
			APEnvironment.ObjectMgr.ObjectModified += ObjectMgr_ObjectModified;
			APEnvironment.ObjectMgr.ObjectRenaming += ObjectMgr_ObjectRenaming;

			// Online download forwards to the database storage objects, while offline boot
			// creation copies the alarm database file next to the created boot application.
			APEnvironment.OnlineMgr.DuringApplicationDownload += OnOnlineMgr_DuringApplicationDownload;
			APEnvironment.OnlineMgr.AfterOfflineBootApplication += OnOnlineMgr_AfterOfflineBootapplication;

			// Without this subscription the project-structure handler would never be attached,
			// because it is only added when a primary project is switched in.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched +=OnEngine_PrimaryProjectSwitched;

			// Both the completed change and the pending change of the compiler version are
			// handled: the first migrates alarm groups, the second upgrades storage profiles.
			APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;
			APEnvironment.CompilerVersionMgr8.CompilerVersionChanging += OnCompilerVersionChanging;

			//Eventhandler for updating the alarm page once after compilation
			//Note: we need to subscribe OnBeforeCompile to guarantee it is called before AlarmConfigurationObject.OnCompilationOutputCreated
			APEnvironment.LanguageModelMgr.BeforeCompile += OnLanguageModelMgr_BeforeCompile;
			// The late language-model hook only reports timing; the after-compile hook lets the
			// application's alarm configuration check the compile result.
			APEnvironment.LanguageModelMgr30.AddLateLanguageModel += OnAddLateLanguageModel;
			APEnvironment.LanguageModelMgr30.AfterCompile += OnAfterCompileEvent;

            // Clear-all is bracketed by before and after notifications to the put scheduler, and a
            // finished project load triggers the deferred language-model update.
            APEnvironment.LanguageModelMgr30.BeforeClearAll += LanguageModelMgr_BeforeClearAll;
			APEnvironment.LanguageModelMgr.AfterClearAll += LanguageModelMgr_AfterClearAll;
			APEnvironment.ObjectMgr.ProjectLoadFinished += ObjectMgr_ProjectLoadFinished;
		}

		/// <summary>
		/// Runs the deferred language-model update only when the finished load belongs to the
		/// current primary project; loads of other projects are ignored.
		/// </summary>
		private void ObjectMgr_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null 
				&& APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
			{
				AlarmConfigDeferredLanguageModelProcessor.UpdateLanguageModels();
			}
		}

		/// <summary>
		/// Forwards the end of a clear-all to the scheduler; LanguageModelMgr_BeforeClearAll
		/// signals the start of the same operation.
		/// </summary>
		private void LanguageModelMgr_AfterClearAll(object sender, EventArgs e)
		{
			AlarmConfigPutLanguageModelScheduler.NotifyAfterClearAll();
		}

		private void LanguageModelMgr_BeforeClearAll(object sender, EventArgs e)
		{
			AlarmConfigPutLanguageModelScheduler.NotifyBeforeClearAll();
		}

		/// <summary>
		/// After an application is compiled, looks up the alarm configuration objects of that
		/// application and lets the first one that is a direct child of the application check the
		/// compile output; the loop stops after that single call.
		/// </summary>
		private void OnAfterCompileEvent(object sender, CompileEventArgs e)
		{
			// Assumes a primary project is open; its handle is used for every lookup in this
			// handler.
			int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			foreach (Guid guid in ObjectManagerExtensions.GetAllObjectsOfApplication(APEnvironment.ObjectMgr, handle, typeof(AlarmConfigurationObject), 
				e.ApplicationGuid, false).Select(almConfig => almConfig.MetaObject.ObjectGuid))
			{
				IMetaObjectStub currMos = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, guid);
				// A configuration whose parent is not the application itself, for example one
				// placed in a folder, fails this test and is skipped.
				if (typeof(AlarmConfigurationObject).IsAssignableFrom(currMos.ObjectType) && e.ApplicationGuid == currMos.ParentObjectGuid)
				{
					((AlarmConfigurationObject)APEnvironment.ObjectMgr.GetObjectToRead(handle, guid).Object).AfterCompilationCheck(e);
					break;
				}
			}
		}

        private void OnAddLateLanguageModel(object sender, AddLanguageModelEventArgs e)
		{
			// Timing starts on entry and is reported only when the compiled application has the
			// compiler define debug_dump_times, as an information message in the compiler category
			// with project handle -1 and an empty object GUID.
			var stopWatch = Stopwatch.StartNew();
			bool bDumpSet = IsCompilerDefineSet("debug_dump_times", APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ApplicationGuid);
			if (bDumpSet)
			{
				stopWatch.Stop();
				APEnvironment.MessageStorage.AddMessage(APEnvironment.CompilerMessageCategory,
						new AlarmManagementMessage(string.Format("Time for AlarmMgmt Late Languate Model: {0} ms", stopWatch.ElapsedMilliseconds), -1,
							(Guid)Guid.Empty, 0, Severity.Information));
			}
		}

		/// <summary>
		/// Returns true when the comma-separated compiler defines of the object's build property
		/// contain compilerDefine. Example: defines "Foo, DEBUG_DUMP_TIMES" are lowered and split
		/// into "foo" and " debug_dump_times", and the trimmed second item matches
		/// "debug_dump_times". Returns false when the object has no such build property.
		/// </summary>
		internal static bool IsCompilerDefineSet(string compilerDefine, int projectHandle, Guid objectGuid)
		{
			var metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			// The build property is looked up by a fixed property GUID and used only when it
			// implements IBuildProperty.
			var buildProperty =  metaObject.GetProperty(new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}")) as IBuildProperty;
			if (buildProperty != null)
			{
				bool isSet = false;
				string[] items = buildProperty.CompilerDefines.ToString().ToLowerInvariant().Split(',');
					
				if ((null != items) && (0 < items.Length))
				{
					int i = 0;
					// Linear scan that stops at the first matching item; an empty define string
					// yields one empty item, which matches nothing but an empty define.
					while ((i < items.Length) && (!isSet))
					{
						isSet = items[i].Trim().Equals(compilerDefine, StringComparison.OrdinalIgnoreCase);
						if (!isSet)
							i++;
					}
				}
				return isSet;
			}
			return false;
		}

		/// <summary>
		/// Eventhandler before compilation.
		/// Puts the language models of the alarm configuration of the application and of its
		/// remote alarms, alarm groups and alarm group templates.
		/// </summary>
		private void OnLanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
		{
			// Nothing is put here unless CodeGeneration.CompilerVersions.GE_V35_8 is true.
			if (CodeGeneration.CompilerVersions.GE_V35_8)
			{
				Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
				Guid emptyGuid = Guid.Empty;
				// Compile events with an empty application GUID are ignored.
				if (!emptyGuid.Equals(e.ApplicationGuid))
				{
					int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

					#region get global or application object
					// Lists the alarm configuration objects under the compiled application; only
					// the first entry is used, so an application is handled as having one
					// configuration.
					List<IObject> objList = APEnvironment.ObjectMgrUtilities.GetAllObjects(projHandle, typeof(IAlarmConfigurationObject),e.ApplicationGuid);
					#endregion

					if (0 < objList.Count)
					{
						AlarmConfigurationObject objParent = objList[0] as AlarmConfigurationObject;
						if (objParent != null)
						{
							#region Alarm LanguageModel
							// The configuration's own language model is put before those of its
							// sub-objects.
							objParent.PutLanguageModel();

							// Each sub-object of the configuration is classified by its stub type
							// before any object is loaded.
							foreach (Guid childGuid in objParent.MetaObject.SubObjectGuids)
							{
								#region Remote Alarms
								IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, childGuid);
								// Remote alarm objects are loaded read-only and put.
								if (typeof(RemoteAlarms.IRemoteAlarmsObject).IsAssignableFrom(mos.ObjectType))
								{
									(APEnvironment.ObjectMgr.GetObjectToRead(projHandle, childGuid).Object as RemoteAlarms.RemoteAlarmsObject).PutLanguageModel();
								}
								#endregion
								#region Alarm Groups or Templates
								if (typeof(IAlarmGroupObject).IsAssignableFrom(mos.ObjectType))
								{
									var mo = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, childGuid);
									AlarmGroupObject alarmGroupObject = mo.Object as AlarmGroupObject;
									// Both casts are tried on the same object; an AlarmGroupObject
									// is handled first, and an IAlarmGroupObject that is neither
									// type is skipped.
									AlarmGroupTemplateObject alarmGroupTemplateObject = mo.Object as AlarmGroupTemplateObject;

									if (null != alarmGroupObject)
										alarmGroupObject.PutLanguageModel();
									else if (null != alarmGroupTemplateObject)
										alarmGroupTemplateObject.PutLanguageModel();
								}
								#endregion
							}
							#endregion
						}
					}
				}
			}
		}

		/// <summary>
		/// Handler for updating settings for changed compiler version <br/>
		/// must be aligned with AlarmConfigurationObject.MigrateAfterCompilerVersionSwitch
		/// </summary>
		private void OnCompilerVersionChanging(object sender, CompilerVersionChangingEventArgs args)
		{
			// Delegates the storage profile upgrade for the primary project to
			// StorageProfileUpdater before the version actually changes; TryUpgradeIfNecessary
			// decides from the event arguments whether anything has to be done.
			Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");
			StorageProfileUpdater updater = new StorageProfileUpdater(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			updater.TryUpgradeIfNecessary(args);
		}

		/// <summary>
		/// Handler for updating settings for changed compiler version <br/>
		/// must be aligned with AlarmConfigurationObject.MigrateAfterCompilerVersionSwitch
		/// </summary>
		private void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
		{
			{
				var version3_5_1_0 = new Version(3, 5, 1, 0);
				if ((version3_5_1_0 <= args.NewCompilerVersion) && (args.PreviousCompilerVersion < version3_5_1_0))
				{
					// Modifiable groups get their internal alarm IDs redistributed, with a warning
					// naming each group where that changed something; groups that cannot be
					// checked out get the resolution-failed warning only if they contain ambiguous
					// IDs.
					TouchAlarmgroups(version3_5_1_0, Strings.AlarmInternalIds_Ambiguity_ResolutionFailed,
						ago =>
						{
							if (ago.DistributeInternalAlarmIDs())
							{
								string text = string.Format(Strings.AlarmInternalIds_Ambiguity_Resolved, ago.MetaObject.Name);
								AddAlarmGroupObjectWarning(text, ago);
							}
						},
						ago => ago.ContainsAmbigousAlarmIDs());
				}
			}
			{
				var version3_5_8_10 = new Version(3, 5, 8, 10);
				if ((version3_5_8_10 <= args.NewCompilerVersion) && (args.PreviousCompilerVersion < version3_5_8_10))
				{
					// No action is given, so every modifiable group is just stored again; every
					// group that cannot be checked out gets the warning, because the condition
					// always returns true.
					TouchAlarmgroups(version3_5_8_10, Strings.AlarmGroupInternalError_ResolutionFailed, null,
						ago => true);
				}
			}
			{
				var version3_5_11_0 = new Version(3, 5, 11, 0);
				if ((version3_5_11_0 <= args.NewCompilerVersion) && (args.PreviousCompilerVersion < version3_5_11_0))
				{
					// Same pattern for alarm ID 0: modifiable groups have those IDs eliminated
					// with a warning when that succeeded, and groups that cannot be checked out
					// are reported only while they still contain ID 0.
					TouchAlarmgroups(version3_5_11_0, Strings.AlarmInternalIds_0_ResolutionFailed,
						ago =>
						{
							if (ago.EliminateInternalAlarmIDs0())
							{
								string text = string.Format(Strings.AlarmInternalIds_0_Resolved, ago.MetaObject.Name);
								AddAlarmGroupObjectWarning(text, ago);
							}
						},
						ago => ago.ContainsAlarmID0());
				}
			}
		}

		/// <summary>
		/// Walks every object of the primary project and handles each AlarmGroupObject or subtype.
		/// A group that can be checked out runs the optional action and is stored back with
		/// SetObject(..., true), even when the action is null or changed nothing; a group that
		/// cannot is read instead, and a warning is added when warningCondition holds.
		/// </summary>
		private void TouchAlarmgroups(Version verForTouchAlarmGroups, string warningPattern, Action<AlarmGroupObject> optActionOnAlarmGroup, Predicate<AlarmGroupObject> warningCondition)
		{
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			foreach (var guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
			{
				var currMos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
				if (typeof(AlarmGroupObject).IsAssignableFrom(currMos.ObjectType))
				{
					var ago = GetModifiableAlarmGroup(currMos);
					if (ago != null)
					{
						if (optActionOnAlarmGroup != null)
						{
							optActionOnAlarmGroup(ago);
						}
						APEnvironment.ObjectMgr.SetObject(ago.MetaObject, true);
					}
					else
					{
						ago = (AlarmGroupObject)APEnvironment.ObjectMgr.GetObjectToRead(currMos.ProjectHandle, currMos.ObjectGuid).Object;
						if (warningCondition(ago))
						{
							// The warning text gets the group name as {0} and the threshold
							// version, mapped to its OEM form, as {1}.
							var usedVer = verForTouchAlarmGroups;
							usedVer = APEnvironment.CompilerVersionMgr.MapFromInternalToOEM(verForTouchAlarmGroups);
							string text = string.Format(warningPattern, ago.MetaObject.Name, usedVer);                            
							AddAlarmGroupObjectWarning(text, ago);
						}
					}
				}
			}
		}

		/// <summary>
		/// The message carries the group's project handle and object GUID, so it is attached to the
		/// affected group.
		/// </summary>
		private void AddAlarmGroupObjectWarning(string text, AlarmGroupObject ago)
		{
			Debug.Assert(text != null, "text != null");
			Debug.Assert(ago != null, "ago != null");
			AlarmManagementMessage message = 
				new AlarmManagementMessage(text, ago.MetaObject.ProjectHandle, ago.MetaObject.ObjectGuid, 0, Severity.Warning);
			APEnvironment.MessageStorage.AddMessage(AlarmManagementMessageCategory.Singleton, message);
		}

		/// <summary>
		/// Any exception from GetObjectToModify, including a failed cast to AlarmGroupObject,
		/// becomes null, which sends TouchAlarmgroups into its read-only warning path.
		/// </summary>
		private AlarmGroupObject GetModifiableAlarmGroup(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null, "mos != null");
			AlarmGroupObject result;
			try
			{
				result = (AlarmGroupObject)APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid).Object;
			}
			catch
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// event handler for <see cref="IEngine.PrimaryProjectSwitched"/><br/>
		/// The subscription to the previously held project structure is removed, and the
		/// project structure of the new primary project, if any, is fetched and subscribed for change events.
		/// </summary>
		private void OnEngine_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// Any structure held is unsubscribed and cleared first, then the structure of the
			// new project, if there is one, is subscribed.
			if (null != this._projectStructure)
			{
				this._projectStructure.Changed -= this.ProjectStructure_OnProjectChanged;
				this._projectStructure = null;
			}
			if (null != newProject)
			{
				// The following null check covers both a null new project and a null structure
				// returned here.
				this._projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
			}
			if (null != this._projectStructure)
			{ // subscribe to changes (again)
				this._projectStructure.Changed += this.ProjectStructure_OnProjectChanged;
			}
		}

        /// <summary>
        /// True when the node's object type implements IUpdateableGuids.
        /// </summary>
        private static bool IsIUpdateableGuidsImplementor(IPSNode psNode)
        {
            return typeof(IUpdateableGuids).IsAssignableFrom(psNode.ObjectType);
        }

        /// <summary>
        /// Depth-first search over a pasted subtree: a node whose type implements IUpdateableGuids
        /// is updated and its children are not visited; otherwise every child is searched.
        /// projHandle is only passed along.
        /// </summary>
        private void UpdateLanguageModelGuidsRecursive(int projHandle, IPSNode affectedNode)
        {
            if (IsIUpdateableGuidsImplementor(affectedNode))
            {
                UpdateLanguageModelGuids(affectedNode);
            }
            else
            {
                foreach (IPSNode child in affectedNode.GetNodes())
                {
                    UpdateLanguageModelGuidsRecursive(projHandle, child);
                }
            }
        }

        #region projectstructure
        /// <summary>
		/// Handler Method for when an object is changed in the project structure.<br/>
		/// Updates the guids of pasted objects, processes the changes if project structure events
		/// are enabled and releases alarm class references.
		///</summary>
		private void ProjectStructure_OnProjectChanged(object sender, PSChangedEventArgs e)
        {
            // First pass over the event: for every add that carries a pasted object, GUIDs in the
            // pasted subtree are updated before any other processing of the same event.
            IProject prim = APEnvironment.Engine.Projects.PrimaryProject;
		    if (prim != null)
		    {
		        foreach (IPSChange change in e.Changes)
		        {
                    if (change.Action == PSChangeAction.Add && ((IPSAdd)change).PastedObject != null)
                    {
                        UpdateLanguageModelGuidsRecursive(prim.Handle, change.AffectedNode);
                    }
                }
            }

            // The flag is read from the instance registered as APEnvironment.EventListener, not
            // from this object's field.
            if (APEnvironment.EventListener.EnableProjectStructureEvents)
            {
                ProcessProjectChangedEvent(e);
            }
            // Runs regardless of the flag, so default alarm objects, library and task insertion
            // and alarm class reference release happen even while structure-event dispatch is
            // switched off.
            CheckReleaseAlarmClassReferences(e);
        }

	    private void ProcessProjectChangedEvent(PSChangedEventArgs e)
		{
			// Changes are dispatched in event order by action; actions not listed are ignored.
			for (int i = 0; i < e.Changes.Length; i++)
			{
			    IPSNode node = e.Changes[i].AffectedNode;
				switch(e.Changes[i].Action)
				{
					case PSChangeAction.Add:
					    // Stays 0 unless the event is a PSChangedEventArgs3; the add handler
					    // creates text lists only when the context equals TransactionContext.None.
					    TransactionContext trContext = 0;

					    if (e is PSChangedEventArgs3 psEvt3)
					    {
					        trContext = psEvt3.TransactionContext;
					    }
                        ProjectStructure_OnProjectChanged_OnObjectAdded(node.ProjectHandle, node.ObjectGuid, trContext);
					    break;
					case PSChangeAction.Moved:
                        // The task POU is removed from the old application when an alarm
                        // configuration, or a folder containing one, moves to a different
                        // application; the new application gets its task in
                        // AddAdditionalAlarmConfigurationObjects.
                        if ((typeof(IAlarmConfigurationObject).IsAssignableFrom(node.ObjectType)
                             || (node.IsFolder && IsAlarmConfigInFolder(node, out _, out _)))
                            && HasAlarmConfigMovedToDifferentApp((IPSMove)e.Changes[i], out Guid gdOldApp))
                        {
                            this.RemoveTaskConfigPou(((IPSMove)e.Changes[i]).OldParentNode.ProjectHandle, gdOldApp);
                        }
						break;
					case PSChangeAction.Remove:
					    ProjectStructure_OnProjectChanged_OnObjectRemoved(node);
						break;
					case PSChangeAction.Change:
					    ProjectStructure_OnProjectChanged_OnObjectModified(node.ProjectHandle, node.ObjectGuid);
					    break;
				}
			}
		}

        /// <summary>
        /// Release alarm class references in alarm groups when copying or moving a folder.
        /// The reference in the root alarm group is released in the other Event Listeners.
        /// </summary>
        private void CheckReleaseAlarmClassReferences(PSChangedEventArgs e)
        {
            // Empty change lists are ignored. AddAdditionalAlarmConfigurationObjects sees every
            // event, while reference release runs only when the first change is an add.
            if (e.Changes.Length < 1)
            {
                return;
            }
            AddAdditionalAlarmConfigurationObjects(e.Changes);
            if (e.Changes[0].Action == PSChangeAction.Add)
            {
                ReleaseAlarmClassReferencesInModifiedAlarmGroups(e);
            }
        }

        /// <summary>
        /// Release alarm class references in alarm groups when copying or moving a folder.
        /// The reference in the root alarm group is released in the other Event Listeners.
        /// </summary>
        private void ReleaseAlarmClassReferencesInModifiedAlarmGroups(PSChangedEventArgs e)
        {
            // Index 0, the add that triggered the call, is skipped; every later Change of an alarm
            // group is checked out, has its alarm class references released and is committed.
            for (int i = 1; i < e.Changes.Length; i++)
            {
                if (PSChangeAction.Change == e.Changes[i].Action && typeof(IAlarmGroupObject).IsAssignableFrom(e.Changes[i].AffectedNode.ObjectType))
                {
                    IMetaObject mo = null;
                    // Groups that cannot be checked out are skipped without a message.
                    try
                    {
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(e.Changes[i].AffectedNode.ProjectHandle, 
                            e.Changes[i].AffectedNode.ObjectGuid);
                    }
                    catch
                    {
                    }
                    if (mo != null)
                    {
                        AlarmGroupObject alarmGroup = mo.Object as AlarmGroupObject;
                        if (null != alarmGroup)
                        {
                            alarmGroup.ReleaseAlarmClassReferences(e.Changes[i].AffectedNode.ProjectHandle);
                        }
                        // Committed with true even when the object is not an AlarmGroupObject, so
                        // each checked-out object is released.
                        APEnvironment.ObjectMgr.SetObject(mo, true);
                    }
                }
            }
        }
		#endregion

        /// <summary>
        /// initialization for AlarmObjects
        /// </summary>
        private void AddAlarmManagerLibraryAndTask(ObjectIdent alarmConfig)
        {
            // Only configurations inside an application get the task; the task utilities are
            // initialized on the configuration itself and add a task named AlarmManagerTask
            // calling POU_TO_CALL_IN_TASK with the fixed arguments shown.
            Debug.Assert(alarmConfig != null, "alarmConfig != null");
            IMetaObjectStub mosAppl = APEnvironment.ObjectMgrUtilities.FindOwningObject(
                alarmConfig.ProjectHandle, alarmConfig.ObjectGuid, typeof(IApplicationObject));
            if (mosAppl != null)
            {
	            ITaskConfigUtilities3 task = APEnvironment.CreateTaskConfigUtilities();
	            task.Initialize(alarmConfig.ProjectHandle, alarmConfig.ObjectGuid);
	            task.AddTask(POU_TO_CALL_IN_TASK, "AlarmManagerTask", "alarmmanager", 50, false, true);
            }
        }

        /// <summary>
        /// Both ends resolve to Guid.Empty when they lie outside any application, so a move between
        /// two such places does not count as a change of application.
        /// </summary>
        private bool HasAlarmConfigMovedToDifferentApp(IPSMove moveAction, out Guid gdOldApp)
		{
            gdOldApp = GetParentApplicationGuid(moveAction.OldParentNode);
            Guid gdNewApp = GetParentApplicationGuid(moveAction.NewParentNode);
            return !gdNewApp.Equals(gdOldApp);
		}

        /// <summary>
        /// The walk starts at node itself, so an application node yields its own GUID; Guid.Empty
        /// is returned when node is null or no ancestor is an application.
        /// </summary>
        private Guid GetParentApplicationGuid(IPSNode node)
        {
            for (IPSNode n = node; n != null; n = n.ParentNode)
            {
                if (typeof(IApplicationObject).IsAssignableFrom(n.ObjectType))
                {
                    return n.ObjectGuid;
                }
            }
            return Guid.Empty;
        }

        private bool IsAlarmConfigInFolder(IPSNode node, out Guid gdAlarmConfig, out Guid gdApp)
        {
            // gdApp comes from the folder's parent chain and is filled even when no configuration
            // is found; the return value only says whether a configuration was found below the
            // folder.
            gdApp = GetParentApplicationGuid(node.ParentNode);
            IPSNode alarmNode = FindAlarmConfigNode(node);
            gdAlarmConfig = alarmNode != null ? alarmNode.ObjectGuid : Guid.Empty;
            if (gdAlarmConfig != Guid.Empty)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Depth-first search returning the first alarm configuration among the children,
        /// descending only into subfolders; other object kinds are not searched inside. Returns
        /// null when nothing is found.
        /// </summary>
        private IPSNode FindAlarmConfigNode(IPSNode node)
        {
            IPSNode result = null;

            foreach (IPSNode child in node.GetNodes())
            {
                if (null != child)
                {
                    if (typeof(IAlarmConfigurationObject).IsAssignableFrom(child.ObjectType))
                    {
                        result = child;
                    }
                    else if (child.IsFolder)
                    {
                        // A subfolder without a match returns null, so the loop goes on with the
                        // next child.
                        result = FindAlarmConfigNode(child);
                    }

                    if (null != result)
                        break;
                }
            }
            return result;
        }

		#region ObjectManager Handling
        /// <summary>
        /// Eventhandler for ObjectAdded.
        /// Inserts the alarm manager library for added alarm management objects
        /// and renames added text lists whose names are already used in the application.
        /// </summary>
        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
		{
			// Library insertion covers alarm configurations, alarm classes and alarm group
			// templates; alarm class templates are excluded by the inner check.
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if ((typeof(IAlarmConfigurationObject).IsAssignableFrom(mos.ObjectType))
                ||(typeof(IAlarmClassObject).IsAssignableFrom(mos.ObjectType))
                ||(typeof(IAlarmGroupTemplateObject).IsAssignableFrom(mos.ObjectType)))
			{
                if (!typeof(IAlarmClassTemplateObject).IsAssignableFrom(mos.ObjectType))
                {
                    //insert alarm manager library into the owning application, if any
                    IMetaObjectStub mosAppl = APEnvironment.ObjectMgrUtilities.FindOwningObject(e.ProjectHandle, e.ObjectGuid, typeof(IApplicationObject));
                    // Guid.Empty is passed to the library helper when the object has no owning
                    // application.
                    Guid applGuid = Guid.Empty;
                    if (mosAppl != null)
                    {
                        applGuid = mosAppl.ObjectGuid;
                    }
                    LibraryUtility.TryToInsertAlarmManagerLibrary(e.ProjectHandle, applGuid);
                }
			}

            #region Textlist renamed by text copy action
            else if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
			{
				// A text list added to a project gets a name that is unique within its
				// application.
				CheckRenameTextlist(e.ProjectHandle, mos.ObjectGuid, mos.Name);
			}
            #endregion

            // Here mos is the added object itself.
            if (mos != null)
            {
                // The search for the owning application starts from the added object itself.
                CheckVisuRelevantAlarmObjectChanged(mos.ObjectType, e.ProjectHandle, e.ObjectGuid, e.ObjectGuid);
            }
        }

        /// <summary>
        /// Removes AlarmManager task and program invocation POU.
        /// </summary>
        /// <param name="iProjectHandle">index of existing project</param>
        /// <param name="gdParentObjectGuid">GUID of application containing POU</param>
        private void RemoveTaskConfigPou(int iProjectHandle, Guid gdParentObjectGuid)
        {
            // Does nothing while structure events are disabled on this instance; otherwise the
            // task utilities are bound to the given application and the POU is removed there.
            if (_bEnableProjectStructureEvents)
            {
                ITaskConfigUtilities3 task = APEnvironment.CreateTaskConfigUtilities();
                task.Initialize2(iProjectHandle, gdParentObjectGuid);
                task.RemovePou(POU_TO_CALL_IN_TASK, true);
            }
        }

		/// <summary>
		///  Eventhandler for ObjectRemoved
		/// </summary>
		private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
            // The type comes from the removed meta object, and the owning application is searched
            // from the former parent GUID instead of the removed object's own GUID.
            CheckVisuRelevantAlarmObjectChanged(e.MetaObject.Object.GetType(), e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid, e.MetaObject.ParentObjectGuid);
		}

		/// <summary>
		/// Eventhandler for ObjectModified
		/// </summary>
		private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			// Two independent checks: a visualization refresh for remote alarms, groups and
			// classes, and the alarm class ID update for non-template groups only.
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

			if ((typeof(RemoteAlarms.IRemoteAlarmsObject).IsAssignableFrom(mos.ObjectType))
                 || (typeof(IAlarmGroupObject).IsAssignableFrom(mos.ObjectType))
                 || (typeof(IAlarmClassObject).IsAssignableFrom(mos.ObjectType)))
            {
                CheckVisuRelevantAlarmObjectChanged(mos.ObjectType, e.ProjectHandle, e.ObjectGuid, e.ObjectGuid);
            }
            
            if ( typeof(IAlarmGroupObject).IsAssignableFrom(mos.ObjectType) 
                && !typeof(IAlarmGroupTemplateObject).IsAssignableFrom(mos.ObjectType))
			{
				CheckAndUpdateAlarmClassId(mos);
			}
        }

        /// <summary>
        /// Event handler, that checks, if the new object name is valid <br />
        /// This is introduced, as the AlarmTextlist group can only have this name once because of database query
        /// </summary>
        private void ObjectMgr_ObjectRenaming(object sender, ObjectRenamingEventArgs e)
	    {
	        // Only text lists inside an application are checked; a clash is any other text list in
	        // the same application with the new name, and the rename is vetoed through Cancel with
	        // an ObjectNameInvalidException.
	        int nProjectHandle = e.ProjectHandle;
	        Guid objectGuid = e.ObjectGuid;

            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

	        if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
	        {
	            IMetaObjectStub mosAppl = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, objectGuid, typeof(IApplicationObject));
				if (mosAppl == null) return;
	            // Collects every text list of the project; narrowing to the application and
	            // excluding the renamed list itself is left to
	            // FindObjectWithDuplicateNameInApplication.
	            List<IMetaObjectStub> textLists = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(nProjectHandle,
	                typeof(ITextListObject));

	            string stTextListName = e.NewName;
	            IMetaObjectStub foundSameTextlistNameInApplication =  AlarmCommon.FindObjectWithDuplicateNameInApplication(nProjectHandle, textLists, mosAppl.ObjectGuid,
		            objectGuid, stTextListName);

	            if (foundSameTextlistNameInApplication != null)
	            {
	                e.Cancel(new ObjectNameInvalidException(nProjectHandle, objectGuid, stTextListName, string.Format(Strings.RenamingTextlist_Error, stTextListName)));
	            }
	        }
	    }

	    #endregion

		#region Methods
	    /// <summary>
	    /// Updates the alarm class id mapping of the alarm configuration, if the alarm group
	    /// uses alarm classes from another application.
	    /// </summary>
		/// <param name="mosAlarmGroup">The mos AlarmGroup</param>
		private void CheckAndUpdateAlarmClassId(IMetaObjectStub mosAlarmGroup)
		{
			// Returns early while the configuration's instance manager reports that it is updating
			// alarm instances, so modifications made during that update start no mapping update
			// here.
			IAlarmConfigurationObject aco = AlarmCommon.GetAlarmConfigurationToRead(mosAlarmGroup.ProjectHandle, mosAlarmGroup.ObjectGuid);
			IAlarmConfigurationObject3 aco3 = aco as IAlarmConfigurationObject3;
			if (aco3 != null)
			{
				if (aco3.AlarmInstanceManager?.UpdatingAlarmInstances ?? false)
				{
					return;
				}
			}

			bool bClassFromOtherApplication = false;
			IAlarmGroupObject4 ago = APEnvironment.ObjectMgr.GetObjectToRead(mosAlarmGroup.ProjectHandle, mosAlarmGroup.ObjectGuid).Object as IAlarmGroupObject4;
			if(null != ago)
			{
                IMetaObjectStub mosAppl = APEnvironment.ObjectMgrUtilities.FindOwningObject(mosAlarmGroup.ProjectHandle, mosAlarmGroup.ObjectGuid, typeof(IApplicationObject));

				// A class counts as coming from elsewhere when its meta object lives in another
				// project or has no parent. Example: an alarm whose class resolves to an object
				// with a different ProjectHandle sets the flag; alarms whose class resolves to
				// null are ignored.
				bClassFromOtherApplication = ago.AlarmsFast.Cast<IAlarm5>().Select(al => al.GetAlarmClass2(mosAlarmGroup.ProjectHandle, mosAppl.ObjectGuid)).Where(al=>null!=al)
					.Where(cls => cls.MetaObject.ProjectHandle != mosAlarmGroup.ProjectHandle || cls.MetaObject.ParentObjectGuid == Guid.Empty).Any();
			}
			if(bClassFromOtherApplication)
			{				
				// The configuration is checked out, given an instance manager if it has none, has
				// its class ID mapping rebuilt and is committed.
				IAlarmConfigurationObject4 alarmConfigurationObject = (IAlarmConfigurationObject4)AlarmCommon.GetAlarmConfigurationToModify(aco.MetaObject.ProjectHandle, aco.MetaObject.ObjectGuid);
				if(null != alarmConfigurationObject)
				{
					if (null == alarmConfigurationObject.AlarmInstanceManager)
					{
						alarmConfigurationObject.CreateAlarmInstanceManager();
					}

					PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmConfiguration.AlarmInstanceService lTool = new AlarmConfiguration.AlarmInstanceService();
					lTool.UpdateAlarmClassIdMapping(alarmConfigurationObject.AlarmInstanceManager, alarmConfigurationObject.MetaObject.ObjectGuid);
					APEnvironment.ObjectMgr.SetObject(alarmConfigurationObject.MetaObject, true);
				} 
			}
		}
        #endregion

        #region Download Handling

        /// <summary>
        /// Handles the message when online download the application (including boot project). <br/>
        /// </summary>
		/// <param name="sender">sender of the event</param>
		/// <param name="e">event arguments</param>
        private void OnOnlineMgr_DuringApplicationDownload(object sender, OnlineEventArgs e)
        {
            // Downloads that already carry an exception are ignored.
            if (e is OnlineDownloadEventArgs2 && ((OnlineDownloadEventArgs2)e).DownloadException != null)
            {
                return;
            }
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid appGuid = e.GuidObject;
            // Work happens only when the application has exactly one alarm configuration; with
            // none or several nothing is forwarded.
            List<IObject> alarmConfigurationsList = APEnvironment.ObjectMgrUtilities.GetAllObjects(nProjectHandle, typeof(IAlarmConfigurationObject), appGuid);
            if (1 == alarmConfigurationsList.Count)
            {
                List<IObject> alarmConfigurationsFound = APEnvironment.ObjectMgrUtilities.GetAllObjects(
                    alarmConfigurationsList[0].MetaObject.ProjectHandle,
                    typeof(IDatabaseFileAlarmStorageObject),
                    alarmConfigurationsList[0].MetaObject.ObjectGuid);
                if (null != alarmConfigurationsFound)
                {
                    // Each database-file storage under that configuration receives the download
                    // event; other storage kinds are dropped by the cast.
                    foreach (IObject iObject in alarmConfigurationsFound)
                    {
                        DatabaseFileAlarmStorageObject Storage = iObject as DatabaseFileAlarmStorageObject;
                        if (null != Storage)
                        {
                            Storage.OnDuringDownload(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the message when offline download the application. We add a database file.<br/>  
        /// </summary>
		/// <param name="sender">sender of the event</param>
		/// <param name="e">event arguments</param>
        private static void OnOnlineMgr_AfterOfflineBootapplication(object sender, OnlineEventArgs e)
        {
			// Only boot-application creation whose Data holds a string triggers the copy; the
			// string is used as the path of the created boot application file.
			OnlineEventArgs2 oea2 = e as OnlineEventArgs2;
			if (null != oea2 && OnlineEventCause.CreateBootApplication == oea2.Cause)
			{
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				if (null != primaryProject)
				{
					int nProjectHandle = primaryProject.Handle;
					Guid appGuid = e.GuidObject;
					IMetaObjectStub appMos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appGuid);
					string stFileOfflineApp = oea2.Data as string;
					if (null != stFileOfflineApp)
					{
						List<IMetaObjectStub> alarmConfigurationsFound = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(
							nProjectHandle, typeof(IAlarmConfigurationObject), appGuid);

						// Requires exactly one alarm configuration and exactly one storage object
						// below it, and that storage must be a DatabaseFileAlarmStorageObject.
						if (1 == alarmConfigurationsFound.Count)
						{
							var listStorage = APEnvironment.ObjectMgrUtilities.GetAllObjects(
								nProjectHandle, typeof(IAlarmStorageObject), alarmConfigurationsFound[0].ObjectGuid);

							if (1 == listStorage.Count)
							{
								var Storage = listStorage[0] as DatabaseFileAlarmStorageObject;
								if (null != Storage)
								{
									// The device that owns the application identifies the target
									// for the offline downloader.
									IMetaObjectStub devMos = APEnvironment.ObjectMgrUtilities.FindOwningObject(
										nProjectHandle, appMos.ObjectGuid, typeof(IDeviceObject));

									IAlarmStorageDownload aStorageDownload = Storage.CreateAlarmStorageDownloaderOffline(
										appMos.Name, devMos.ObjectGuid, devMos.ProjectHandle).DetermineDownload();
									

									// Drops the last backslash-separated element to obtain the
									// boot application's folder. Example: a\b\app.file splits into
									// a, b and app.file, and parentDir holds a and b, which
									// CombinePath rejoins as a\b.
									var pathSplitted = stFileOfflineApp.Split('\\');
									var parentDir = new string[pathSplitted.Length - 1];
									Array.Copy(pathSplitted, parentDir, pathSplitted.Length - 1);

									try
									{
										string tempDownloadLocation;
										// Target path is the boot folder, then PlcLogic\alarms,
										// then the storage's subdirectory if set, then the storage
										// file name; directories are created before the file, and
										// the storage file stream is copied into it.
										using (var stream = AuthFile.Create(Path.Combine(
											CreateFoldersForOfflineBootApplication(CombinePath(parentDir), @"PlcLogic\alarms", 
											Storage.SubDirectory), aStorageDownload.AlarmStorageFileName)))
										{											
											using (FileStream filestream = aStorageDownload.GetFileStream())
											{
												tempDownloadLocation = filestream.Name;
													AlarmCommon.CopyStream(filestream, stream);
											}
										}
										// The temporary file is deleted after both streams are
										// closed; its name is captured inside the using block for
										// that purpose.
										AlarmCommon.SafeDeleteTempAuthFile(tempDownloadLocation);
									}
									catch (Exception ex)
									{
										// Any failure, including directory creation and copying,
										// is shown as an error message and does not propagate.
										APEnvironment.MessageService.Error(ex.Message);
									}
								}
							}
						}
					}
				}
			}
        }

        /// <summary>
        /// Combines the given strings to a path, whereas the string of the first array slot
        /// is the base folder and each further item is appended as child directory of
        /// the precedent one, separated by a backslash.
        /// </summary>
        private static string CombinePath(params string[] stPaths)
        {
            // Example: CombinePath("a", "b") gives "a\b"; a null or empty array gives an empty
            // string, and items are not checked for separators they already contain.
            StringBuilder sb = new StringBuilder();
            if (null != stPaths)
            {
                for (int i = 0; i < stPaths.Length; i++)
                {
                    if (0 < i)
                        sb.Append("\\");
                    sb.Append(stPaths[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Creates the storage folder for offline boot application. Buildup of an directory where
        /// the particular offline bootproject depends on the hierarchy structure of the project tree
        /// </summary>
		/// <param name="stBootApplicationFolder">The st boot application folder. The folder to store the offline bootapplication in
		/// the hard disk. The exact location is provided by the event handler OnlineMgr</param>
		/// <param name="stPlcLogicFolder">The st PLC logic folder</param>
		/// <param name="stOptionalAlarmStorageFolder">The st alarm storage folder</param>
        /// <returns>The store location for the respective config</returns>
        private static string CreateFoldersForOfflineBootApplication(string stBootApplicationFolder, string stPlcLogicFolder, string stOptionalAlarmStorageFolder)
        {
            // Directory.CreateDirectory creates missing intermediate folders and leaves existing
            // ones as they are, so repeated builds reuse the same folder.
            string stDirToCreate = Path.Combine(stBootApplicationFolder, stPlcLogicFolder);
            if (!string.IsNullOrEmpty(stOptionalAlarmStorageFolder))
            {
                stDirToCreate = Path.Combine(stDirToCreate, stOptionalAlarmStorageFolder);
            }
            Directory.CreateDirectory(stDirToCreate);
            return stDirToCreate;
        }
		#endregion  

		#region Project Structure Handling
		/// <summary>
		/// Scans all changes of one structure event and records what happened to alarm
		/// configurations, other alarm objects and folders holding a configuration; from that it
		/// decides whether to create default classes and storage and whether to add the library and
		/// task.
		/// </summary>
		private void AddAdditionalAlarmConfigurationObjects(IPSChange[] projectStructureChanges)
		{
			if (null == projectStructureChanges)
			{
				return;
			}

			bool bAlarmConfigurationAdded = false;
		    bool bAddVersionOfFromCopy = false;
			bool bAlarmConfigurationModified = false;
			bool bAddTaskFromMoveOrFolder = false;
			bool bOtherAlarmManagementObjChanged = false;
			ObjectIdent alarmConfig = null;
			IAlarmConfigurationObject almConfigObject = null;
			for (int i = 0; i < projectStructureChanges.Length; i++)
			{
				// When several changes affect configurations, the later change's identity
				// overwrites alarmConfig.
				if (typeof(IAlarmConfigurationObject).IsAssignableFrom(projectStructureChanges[i].AffectedNode.ObjectType))
				{
                    if (PSChangeAction.Add == projectStructureChanges[i].Action)
                    {
                        bAlarmConfigurationAdded = true;
                        almConfigObject = projectStructureChanges[i].AffectedNode.GetObject(false) as IAlarmConfigurationObject;
                        alarmConfig = new ObjectIdent(projectStructureChanges[i].AffectedNode);
                        IPSAdd addPost = projectStructureChanges[i] as IPSAdd;
                        if (null != addPost)
                        {
                            // Marks adds that come from pasting, which rules out the second
                            // default-creation case below.
                            bAddVersionOfFromCopy = addPost.PastedObject != null;
                        }
                    }
				    if (PSChangeAction.Change == projectStructureChanges[i].Action)
					{
						bAlarmConfigurationModified = true;
					}

					if (PSChangeAction.Moved == projectStructureChanges[i].Action)
					{
						IPSMove moveevent = (IPSMove)projectStructureChanges[i];
						Guid gdOldApp;
						// A move only counts when the configuration lands in a different
						// application.
						bAddTaskFromMoveOrFolder = HasAlarmConfigMovedToDifferentApp(moveevent, out gdOldApp);
                        if (bAddTaskFromMoveOrFolder)
                        {
                            alarmConfig = new ObjectIdent(projectStructureChanges[i].AffectedNode);
                        }
					}
				}
				else if (typeof(IAlarmGroupObject).IsAssignableFrom(projectStructureChanges[i].AffectedNode.ObjectType)
					|| typeof(IAlarmClassObject).IsAssignableFrom(projectStructureChanges[i].AffectedNode.ObjectType)
					|| typeof(IAlarmStorageObject).IsAssignableFrom(projectStructureChanges[i].AffectedNode.ObjectType))
				{
					bOtherAlarmManagementObjChanged = true;
				}
                else if (projectStructureChanges[i].AffectedNode.IsFolder)
				{
                    // Folders are inspected for a nested configuration; only adds and moves of the
                    // folder matter there.
                    CheckForAlarmConfigInFolderChange(projectStructureChanges[i], ref bAddTaskFromMoveOrFolder, ref alarmConfig);
				}
			}

			// Additional alarm class and storage configuration objects have to be added
			// - when an alarm configuration has been added
			// - when an alarm configuration was added and no other alarm management objects have been changed

			bool bAddAdditionalAlarmObjects = false;
		    // Case 1: a configuration was added with no modification of it and no other alarm
		    // object change in the event. Case 2: it was added and modified but not pasted, with
		    // no other alarm object change, and the event has exactly 2 or 3 changes. Example: a
		    // pasted configuration with its classes also changes alarm class objects, so no
		    // defaults are created.
		    if (bAlarmConfigurationAdded && !bAlarmConfigurationModified && !bOtherAlarmManagementObjChanged)
		    {
		        bAddAdditionalAlarmObjects = true;
		    }
            else if (bAlarmConfigurationAdded && bAlarmConfigurationModified && !bOtherAlarmManagementObjChanged && !bAddVersionOfFromCopy)
            {
                if (projectStructureChanges.Length == 2 || projectStructureChanges.Length == 3)
                    //3: alarmconfig, subfolder, added text list, 2: alarmconfig, converted text list from LM
                    bAddAdditionalAlarmObjects = true;
            }

			if (bAddAdditionalAlarmObjects)
			{
				Debug.Assert(alarmConfig != null, "alarmConfig != null");

				// Three default classes are added under the configuration: Error with priority 10
				// and ConfirmWithoutReset, Warning with 30 and Info with 100, both with Confirm.
				AddPredefinedAlarmClass(alarmConfig, "Error", 10, AcknowledgeMethod.ConfirmWithoutReset);
				AddPredefinedAlarmClass(alarmConfig, "Warning", 30, AcknowledgeMethod.Confirm);
				AddPredefinedAlarmClass(alarmConfig, "Info", 100, AcknowledgeMethod.Confirm);

                // Storage is added by default; it is suppressed only when the configuration object
                // was obtained and its target does not set the storage key.
                bool bAddAlarmStorageObject = true;
                if (null != almConfigObject)
                {
                    if (!AlarmCommon.IsTargetSettingKeySet(almConfigObject, LocalTargetSettings.Storage))
                        bAddAlarmStorageObject = false;
                }

                if (bAddAlarmStorageObject)
                {
                    AddPredefinedObject<IDatabaseFileAlarmStorageObject>(alarmConfig, APEnvironment.CreateDatabaseFileAlarmStorageObject, "AlarmStorage", almConfigObject);
                }
			}

			// Library and task are needed for every added configuration and for every move into
			// another application, whether or not defaults were created.
			if (bAlarmConfigurationAdded || bAddTaskFromMoveOrFolder)
			{
				Debug.Assert(alarmConfig != null, "alarmConfig != null");
				AddAlarmManagerLibraryAndTask(alarmConfig);
			}
		}

        /// <summary>
        /// For an added or moved folder that contains a configuration, sets the task flag and the
        /// configuration identity: an add always qualifies, a move only when the folder's new
        /// application differs from the old parent's application.
        /// </summary>
        private void CheckForAlarmConfigInFolderChange(IPSChange projectStructureChange, ref bool bAddTaskFromMoveOrFolder, ref ObjectIdent alarmConfig)
        {
            if (projectStructureChange.Action == PSChangeAction.Add || PSChangeAction.Moved == projectStructureChange.Action)
            {
                Guid gdAlarmConfig;
                Guid gdApp;
                if (IsAlarmConfigInFolder(projectStructureChange.AffectedNode, out gdAlarmConfig, out gdApp))
                {
                    IPSMove move = projectStructureChange as IPSMove;
                    if (null != move)
                    {
                        bAddTaskFromMoveOrFolder = !gdApp.Equals(GetParentApplicationGuid(move.OldParentNode));
                    }
                    else
                    {
                        bAddTaskFromMoveOrFolder = true;
                    }
                    if (bAddTaskFromMoveOrFolder)
                    {
                        alarmConfig = new ObjectIdent(projectStructureChange.AffectedNode.ProjectHandle, gdAlarmConfig);
                    }
                }
            }
        }

        /// <summary>
        /// Priority is a byte, so it ranges from 0 to 255; the class is added as a child of the
        /// configuration with a fresh GUID and the given name.
        /// </summary>
        private void AddPredefinedAlarmClass(ObjectIdent alarmConfig, string stObjectName, byte byPriority, AcknowledgeMethod eAcknowledgeMethod)
		{
			Debug.Assert(alarmConfig != null, "alarmConfig != null");

			IAlarmClassObject alarmClass = APEnvironment.CreateAlarmClassObject();
			alarmClass.Priority = byPriority;
			alarmClass.AcknowledgeMethod = eAcknowledgeMethod;

			APEnvironment.ObjectMgr.AddObject(alarmConfig.ProjectHandle, alarmConfig.ObjectGuid, Guid.NewGuid(), alarmClass, stObjectName);
		}

        /// <summary>
        /// Only database-file storage objects get target settings applied from objParent before
        /// being added; other types are added as the creator returns them.
        /// </summary>
        private void AddPredefinedObject<T>(ObjectIdent alarmConfig, Func<T> creatorFunc, string stObjectName, IObject objParent)
            where T : IObject
		{
			Debug.Assert(alarmConfig != null, "alarmConfig != null");

			T addedObject = creatorFunc();

            IDatabaseFileAlarmStorageObject AlarmStorageObj = addedObject as IDatabaseFileAlarmStorageObject;
            if (null != AlarmStorageObj)
            {
                ApplyTargetSettings(AlarmStorageObj, objParent);
            }
            
            APEnvironment.ObjectMgr.AddObject(alarmConfig.ProjectHandle, alarmConfig.ObjectGuid, Guid.NewGuid(), addedObject, stObjectName);
		}

        /// <summary>
        /// Uses the targetsettings of objParent to apply the settings
        /// </summary>
        private void ApplyTargetSettings(IDatabaseFileAlarmStorageObject AlarmStorageObj, IObject objParent)
        {
            // Settings are looked up for the device identified from objParent; when they are not
            // ITargetSettings2, nothing is applied and the storage keeps its own defaults.
            IDeviceIdentification dvId = AlarmCommon.GetDeviceId(objParent);
            ITargetSettings2 lTargetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dvId) as ITargetSettings2;
            if (null != lTargetSettings)
            {
                if (lTargetSettings.HasSetting("alarmmanager\\storage\\limit"))
                {
                    ApplyTargetSetting_LimitType(AlarmStorageObj, lTargetSettings);
                }
                // The subdirectory is used later when the offline boot copy of the alarm database
                // is placed.
                if (lTargetSettings.HasSetting("alarmmanager\\storage\\Subdirectory"))
                {
                    AlarmStorageObj.SubDirectory = LocalTargetSettings.StorageSubdirectory.GetStringValue(lTargetSettings);
                }
            }
        }

        private void ApplyTargetSetting_LimitType(IDatabaseFileAlarmStorageObject AlarmStorageObj, ITargetSettings2 targetSettings)
        {
            //sanity check. Ensure that it is within the enum
            int _limit = LocalTargetSettings.StorageLimitType.GetIntValue(targetSettings);
            // Values outside 0 to 2 leave the storage's current limit unchanged.
            if (0 > _limit || 2 < _limit)
                return;

            switch ((FileLimit)_limit)
            {
                case FileLimit.NoLimit:
                {
                    AlarmStorageObj.FileLimit = new NoLimit();
                    break;
                }
                case FileLimit.CountRecordsLimit:
                {
                    if (targetSettings.HasSetting("alarmmanager\\storage\\limitvalue"))
                    {
                        int limVal = LocalTargetSettings.StorageLimitValue.GetIntValue(targetSettings);
                        // A record limit of zero or below is ignored and the current limit stays.
                        if (0 < limVal )
                        {
                            CountRecordsLimit newVal = new CountRecordsLimit() {CountRecords = (ulong) limVal};
                            AlarmStorageObj.FileLimit = newVal;
                        }
                    }
                    break;
                }
                case FileLimit.StorageSizeLimit:
                {
                    ApplyTargetSettings_StorageSize(AlarmStorageObj, targetSettings);
                    break;
                }
            }
        }

        private void ApplyTargetSettings_StorageSize(IDatabaseFileAlarmStorageObject AlarmStorageObj, ITargetSettings2 targetSettings)
        {
            if (targetSettings.HasSetting("alarmmanager\\storage\\limitvalue"))
            {
                int limVal = LocalTargetSettings.StorageLimitValue.GetIntValue(targetSettings);
                // Values below 1024 are ignored. Otherwise the value is divided by 1024 while it
                // is at least 1024, and each step multiplies the unit's numeric value by 1024.
                // Example: 3145728 becomes 3072 and then 3, with Bytes multiplied twice; 1536
                // becomes 1 after one step, dropping the remainder of 512.
                if (1024 <= limVal)
                {
                    //find the biggest matching storage size unit
                    StorageSizeLimit newVal = new StorageSizeLimit();
                    StorageSizeUnit currUnit = StorageSizeUnit.Bytes;
                    while (1024 <= limVal)
                    {
                        limVal /= 1024;
                        currUnit = (StorageSizeUnit)((long)currUnit * 1024L);
                    }
                    newVal.Size = (ulong) limVal; //size is unsigned
                    newVal.Unit = currUnit;
                    AlarmStorageObj.FileLimit = newVal;
                }
            }
        }
        #endregion project structure change

        /// <summary>
        /// Checks out the node's object, calls UpdateGuids when it implements IUpdateableGuids and
        /// always releases it in the finally block; the commit flag turns true only after
        /// UpdateGuids returned, so an exception or another type discards the change.
        /// </summary>
        private void UpdateLanguageModelGuids(IPSNode psNode)
        {
            IMetaObject generatedTransferClass = APEnvironment.ObjectMgr.GetObjectToModify(psNode.ProjectHandle, 
                psNode.ObjectGuid);
            if (generatedTransferClass != null)
            {
                bool commit = false;
                try
                {
                    IUpdateableGuids iUpdateableGuids = generatedTransferClass.Object as IUpdateableGuids;
                    if (null != iUpdateableGuids)
                    {
                        iUpdateableGuids.UpdateGuids();
                        commit = true;
                    }
                }
                finally
                {
                    APEnvironment.ObjectMgr.SetObject(generatedTransferClass, commit);
                }
            }
        }

        #region Textlist handling

        /// <summary>
        /// Gives an added alarm group a text list. A reference to a missing object leaves the group
        /// unchanged; with no reference, a sibling text list carrying the group's name, compared
        /// case-insensitively, is linked; otherwise a new list is created, cloned from the
        /// referenced list when a reference exists.
        /// </summary>
        private void CreateOrInvalidateTextlist(IMetaObjectStub mos, int nProjectHandle)
		{
			IMetaObject alarmConfig = GetAlarmConfigToModify(nProjectHandle, mos.ObjectGuid);
			if (null == alarmConfig)
			{
			    return;
			}

			AbstractAlarmGroupObject alarmGroup = alarmConfig.Object as AbstractAlarmGroupObject;
			if (null == alarmGroup)
			{
				// Objects that are not alarm groups are released without committing.
				APEnvironment.ObjectMgr.SetObject(alarmConfig, false);
				return;
			}

			string aName = alarmConfig.Name;
			NameGuidReference currentTextListReference = alarmGroup.TextListReference;

			if (null != currentTextListReference)
			{
				if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, currentTextListReference.Guid))
				{
					APEnvironment.ObjectMgr.SetObject(alarmConfig, false);
					return;
				}
			}
			else
			{
				currentTextListReference = FindTextlistReferenceByNameAndParent(nProjectHandle, alarmConfig.ParentObjectGuid, aName);
				if (null != currentTextListReference)
				{
					alarmGroup.TextListReference = currentTextListReference;
					APEnvironment.ObjectMgr.SetObject(alarmConfig, true);
					return;
				}
			}

			// Reached either with a valid reference, whose list is cloned, or with null, in which
			// case an empty list is created.
			currentTextListReference = AddNewOrCopiedTextlistObject(nProjectHandle, alarmConfig, aName, currentTextListReference);

			alarmGroup.TextListReference = currentTextListReference;
			APEnvironment.ObjectMgr.SetObject(alarmConfig, true);
		}

		/// <summary>
		/// Method which add a new object with the name of the alarm config group; if an existing object exists with 
		/// this name an artificial name is generated out of the config group with an increasing number
		/// The textlist can be empty or a copy of the textlist id the textlist id exists, otherwise we get a crash
		/// </summary>
		private NameGuidReference AddNewOrCopiedTextlistObject(int nProjectHandle, IMetaObject mo, string stAlarmGroupName, NameGuidReference textListReference)
		{
			// A fresh empty list is created first and replaced by a clone when the referenced list
			// can be read.
			IObjectFactory factory = APEnvironment.CreateTextListObjectFactory();
			ITextListObject textList = (ITextListObject)factory.Create();

			Guid alarmTextListGroupGuid = Guid.NewGuid();


			if (null != textListReference)
			{
				ITextListObject tlCopy = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, textListReference.Guid).Object as ITextListObject;
				if (null != tlCopy)
				{
					textList = (ITextListObject)((ICloneable)tlCopy).Clone();
				}
			}
			int i = 0;
			bool bTryAdd = false;
			string currentTryObjectName = null;

			var structure = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle);
			// When the group is found in the project structure, the list is added through its
			// parent node; otherwise through the object manager under the group's parent GUID.
			IPSNode node = structure.FindNode(mo.ObjectGuid, true);

			// Up to 100 attempts: the group name first, then name_1 to name_99, each name clash
			// throwing ObjectNameNotUniqueException and moving on. Example: with Group and Group_1
			// taken, Group_2 is used.
			while ((false == bTryAdd) && (i < 100))
			{
				try
				{
					currentTryObjectName = stAlarmGroupName;
					if (i > 0)
					{
						currentTryObjectName = string.Format("{0}_{1}", stAlarmGroupName, i);
					}

					if (null != node && null != node.ParentNode)
					{
						node.ParentNode.AddNode(alarmTextListGroupGuid, textList, currentTryObjectName);
					}
					else
					{
						APEnvironment.ObjectMgr.AddObject(nProjectHandle, mo.ParentObjectGuid, alarmTextListGroupGuid, textList, currentTryObjectName);
					}
					// The factory is told about the new object only after the add succeeded.
					factory.ObjectCreated(nProjectHandle, alarmTextListGroupGuid);
					bTryAdd = true;
				}
				catch (ObjectNameNotUniqueException)
				{
					i++;
				}
			}

			// The reference carries the GUID generated above and the last name tried.
			return new NameGuidReference(alarmTextListGroupGuid, currentTryObjectName);
		}

		/// <summary>
		/// Find the NameGuidReference of a textlist object having the name and parent
		/// </summary>
		private NameGuidReference FindTextlistReferenceByNameAndParent(int nProjectHandle, Guid parentGuid, string stTextlist)
		{
			// A match needs the same parent and a case-insensitive name; the returned reference
			// keeps the searched spelling, not the stored one.
			List<IMetaObjectStub> textLists = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(nProjectHandle, typeof(ITextListObject));
			foreach (IMetaObjectStub textlistMos in textLists)
			{
				if (textlistMos.ParentObjectGuid.Equals(parentGuid) && textlistMos.Name.Equals(stTextlist, StringComparison.OrdinalIgnoreCase))
				{
					return new NameGuidReference(textlistMos.ObjectGuid, stTextlist);
				}
			}
			return null;
		}

		/// <summary>
		/// Checks the and rename given textlist object within the specified project.
		/// </summary>
		/// <param name="nProjectHandle">corresponding project handle</param>
		/// <param name="objectGuid">corresponding object guid of textlist</param>
		/// <param name="stTextlistName">use case dependend object name</param>
		private void CheckRenameTextlist(int nProjectHandle, Guid objectGuid, string stTextlistName)
		{
			// Only text lists inside an application are renamed; with fewer than two text lists in
			// the whole project no clash is possible.
			IMetaObjectStub mosAppl = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, objectGuid, typeof(IApplicationObject));
			if (mosAppl == null)
			{
				return;
			}
			List<IMetaObjectStub> textLists = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(nProjectHandle, typeof(ITextListObject));
			if (textLists.Count < 2)
			{
				return;
			}

			int i = 1;
			IMetaObjectStub foundSameTextlistNameInApplication;
			Guid applicationGuid = mosAppl.ObjectGuid;
			string stBaseTextlistName;
			// Example: "Alarms__" is checked as "Alarms_" with base "Alarms"; on a clash Alarms_1,
			// Alarms_2 and so on are tried, the loop stopping after Alarms_99.
			string stNameToCheck = GetTextlistNameToCheck(stTextlistName, out stBaseTextlistName);
            while (i < 100 && (AlarmCommon.FindObjectWithDuplicateNameInApplication(nProjectHandle, textLists, applicationGuid, objectGuid, stNameToCheck) !=null))
            {
                stNameToCheck = string.Format("{0}_{1}", stBaseTextlistName, i);
                ++i;
            }
			
            // The object is renamed whenever the checked name differs, which includes names
            // changed only by the double-underscore replacement without any clash.
            if (stNameToCheck != stTextlistName)
            {
                APEnvironment.ObjectMgr.RenameObject(nProjectHandle, objectGuid, stNameToCheck);
            }
		}

	    private string GetTextlistNameToCheck(string stTextlistName, out string stBaseTextlistName)
	    {
            // Replace handles non-overlapping pairs left to right, so "a___" becomes "a__", and
            // removing one trailing underscore gives the base "a_".
            var stName =stTextlistName.Replace("__", "_"); 
	        stBaseTextlistName = stName.EndsWith("_") ? stName.Remove(stName.Length - 1) : stName;
            return stName;
	    }
        #endregion

        #region Textlist Alarm clash

        /// <summary>
        /// The method is used to invalidate the afore mentioned cells in an alarm page
        /// after a change of an AlarmConfig element.
        /// </summary>
		/// <param name="iProjectHandle">index of the project</param>
		/// <param name="objectGuid">The object GUID of the modified alarm element</param>
		/// <param name="applObjectSearchingGuid">The applicaion guid also of the searched alarm element</param>
		internal static void CheckVisuRelevantAlarmObjectChanged(Type objectType, int iProjectHandle, Guid objectGuid, Guid applObjectSearchingGuid)
        {
            //no reaction for local alarms in template groups
            bool isAlarmGroupTemplate = typeof(IAlarmGroupTemplateObject).IsAssignableFrom(objectType);
            
            bool isAlarmClassTemplate = typeof(IAlarmClassTemplateObject).IsAssignableFrom(objectType);
            
            // Template classes cause no visualization update either.
            if (isAlarmGroupTemplate||
                isAlarmClassTemplate)
            {
                return;
            }

            bool isAlarmGroup = typeof(IAlarmGroupObject).IsAssignableFrom(objectType);
            bool isAlarmClass = (typeof(IAlarmClassObject).IsAssignableFrom(objectType)) && !typeof(IAlarmClassTemplateObject).IsAssignableFrom(objectType);
            bool isRemoteAlarms = typeof(RemoteAlarms.IRemoteAlarmsObject).IsAssignableFrom(objectType);

            // application object must exist
            if ((isAlarmGroup || isAlarmClass || isRemoteAlarms) && applObjectSearchingGuid != Guid.Empty)
            {
                // Requires a non-empty search GUID and an owning application; visualizations of
                // other applications are not touched.
                IMetaObjectStub mosAppl = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, applObjectSearchingGuid, typeof(IApplicationObject));
                // -> find all visu objects of application
                if (mosAppl != null)
                {
                    List<IObject> listVisusObj = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, 
                        typeof(IVisualObject), mosAppl.ObjectGuid);
                    // A single delegate is created lazily for the first matching element and
                    // re-initialized for each following one.
                    IAlarmTableComplexElementDelegate alarmTableHlp = null;
                    foreach (IObject visuObj in listVisusObj)
                    {
                        // -> search for alarm table or banner in visu
                        IVisualObject visu = (IVisualObject)visuObj;
                        
                        bool relevantGroupFoundInVisu = false;
                        foreach (IVisualElem visuElem in visu.VisualElemList)
                        {
                            // Only alarm table and alarm banner elements, matched
                            // case-insensitively by type name, are examined.
                            if (visuElem.TypeName.Equals("VisuFbElemAlarmTable", StringComparison.OrdinalIgnoreCase)
                                || visuElem.TypeName.Equals("VisuFbElemAlarmBanner", StringComparison.OrdinalIgnoreCase))
                            {
                                if (alarmTableHlp == null)
                                    alarmTableHlp = APEnvironment.CreateAlarmTableComplexElementDelegate();

                                alarmTableHlp.Initialize(visuElem);

                                //the element is relevant if it uses the "All" value for the changed kind of object
                                if (isRemoteAlarms)
                                {
                                    //We decided that even changes on alarmclass will be recognized if a remotealarms is changed.
                                    string aG = alarmTableHlp.GetAlarmGroups();
                                    string aC = alarmTableHlp.GetAlarmClasses();
                                    // For remote alarms an element counts when either its group
                                    // filter or its class filter equals the delegate's all-value.
                                    relevantGroupFoundInVisu = (alarmTableHlp.GetAllValue().Equals(aG) || alarmTableHlp.GetAllValue().Equals(aC));
                                }
                                else
                                {
                                    string alarmGroups = null;
                                    if (isAlarmGroup)
                                    {
                                        alarmGroups = alarmTableHlp.GetAlarmGroups();
                                    }
                                    else if (isAlarmClass)
                                    {
                                        alarmGroups = alarmTableHlp.GetAlarmClasses();
                                    }
                                    // Groups compare the element's group filter and classes its
                                    // class filter against the all-value.
                                    relevantGroupFoundInVisu = alarmTableHlp.GetAllValue().Equals(alarmGroups);
                                }

                                if (relevantGroupFoundInVisu)
                                {
                                    // One relevant element is enough for the whole visualization.
                                    break;
                                }
                            }
                        }

                        if (relevantGroupFoundInVisu && visuObj is ILanguageModelProvider)
                        {
                            ILanguageModelProvider lvisu = (ILanguageModelProvider) visuObj;
                            // The visualization's language model is put again, with false as the
                            // second argument.
                            APEnvironment.LanguageModelMgr.PutLanguageModel(lvisu, false);
                        }
                    }
                }
            }
        }

        #endregion Textlist Alarm clash

        #region Initialization Methods
        private void InitializeAlarmConfigObjectAfterAdd(IMetaObject alarmConfigToModify)
		{
            // Fixed defaults for a newly added configuration: globally unique IDs, an active
            // storage task with interval 500, and both state change and inactive timestamps
            // enabled.
            AlarmConfigurationObject alarmConfig = (AlarmConfigurationObject)alarmConfigToModify.Object;
            alarmConfig.GlobalUniqueAlarmIds = true;
            alarmConfig.StorageTaskActive = true;
            alarmConfig.StorageTaskInterval = 500;
		    Guid gdAppl = AlarmCommon.GetApplicationGuid(alarmConfigToModify.ProjectHandle, alarmConfigToModify.ObjectGuid);
		    ITargetTaskInfo3 taskInfo =
		        ObjectManagerExtensions.GetTargetTaskInfo(APEnvironment.ObjectMgr, alarmConfigToModify.ProjectHandle,
		            gdAppl);
		    // Priority is taken from the maximum task priority of the application's target; 31 is
		    // used when no task info is available.
		    if (taskInfo != null)
		    {
                alarmConfig.StorageTaskPriority = taskInfo.MaxTaskPriority;
		    }
		    else
		    {
                alarmConfig.StorageTaskPriority = 31;
		    }
			alarmConfig.ChangeStateToNormal = true;
			alarmConfig.AssignInactiveTimestamps = true;
		}

        /// <summary>
        /// Checks out the new class, gives it the next internal ID of the configuration and sets
        /// AckInsteadOfConfirm when the OEM customization value exists; the class is committed even
        /// when it is not an AlarmClassObject or no configuration was available.
        /// </summary>
        private void InitializeAlarmClass(IMetaObjectStub mos, IMetaObject alarmConfigToModify)
		{
			IMetaObject alarmClassToModify = null;
			try
			{
				alarmClassToModify = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
			}
			catch (Exception)
			{
				//error handling is not required
			}
			if (null != alarmClassToModify)
			{
				AlarmClassObject alarmClass = alarmClassToModify.Object as AlarmClassObject;
				if (null != alarmClass)
				{
					if (null != alarmConfigToModify)
					{
						AlarmConfigurationObject aco = alarmConfigToModify.Object as AlarmConfigurationObject;
						Debug.Assert(null != aco, "Class AlarmClassObject needs an instance of AlarmConfigurationObject as parent object");

						// The ID is drawn from the configuration object, which the caller commits
						// after this method returns.
						alarmClass.InternalID = AlarmCommon.GetNextIdWithOverflowCheck(aco);
						
						if (APEnvironment.Engine.OEMCustomization.HasValue("AlarmManagement", "AckInsteadOfConfirm"))
						{
							alarmClass.AckInsteadOfConfirm = true;
						}
					}
				}
				APEnvironment.ObjectMgr.SetObject(alarmClassToModify, true);
			}
		}

		/// <summary>
		/// Gives a newly added group a unique internal ID among the groups under the same parent: a
		/// clash resets the ID to 0, and ID 0 is replaced by the next ID from the configuration.
		/// Example: a pasted group with ID 7 beside another group with 7 gets a new ID, while a 7
		/// without a clash is kept.
		/// </summary>
		private void DetermineAlarmGroupInternalId(IMetaObjectStub mos, IMetaObject alarmConfigToModify)
		{
			IMetaObject alarmGroupToModify = null;
			try
			{
				alarmGroupToModify = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
			}
			catch (Exception)
			{
				//error handling is not required
			}
			if (null == alarmGroupToModify)
			{
				return;
			}
			AlarmGroupObject alarmGroup = alarmGroupToModify.Object as AlarmGroupObject;
			if (null != alarmGroup)
			{
				List<IObject> lAllAlarmGroups = APEnvironment.ObjectMgrUtilities.GetAllObjects(mos.ProjectHandle, typeof(IAlarmGroupObject), mos.ParentObjectGuid);
				uint uiOurInternalID = alarmGroup.InternalID;
				bool bReassign = FindInternalId(mos, lAllAlarmGroups, uiOurInternalID);
				if (bReassign)
				{
					alarmGroup.InternalID = 0;
				}
				// Without a configuration the ID can stay 0.
				if (alarmGroup.InternalID == 0 && null != alarmConfigToModify)
				{
					AlarmConfigurationObject aco = alarmConfigToModify.Object as AlarmConfigurationObject;
					Debug.Assert(null != aco, "Class AlarmGroupObject needs an instance of AlarmConfigurationObject as parent object");

					alarmGroup.InternalID = AlarmCommon.GetNextIdWithOverflowCheck(aco);
				}
			}
			// Committed in every path that obtained the object, even when it is not an
			// AlarmGroupObject.
			APEnvironment.ObjectMgr.SetObject(alarmGroupToModify, true);
		}

        /// <summary>
        /// Compares against every other group in the list by GUID, so the group itself is skipped;
        /// entries that are not AlarmGroupObject are ignored.
        /// </summary>
        private static bool FindInternalId(IMetaObjectStub mos, List<IObject> allAlarmGroups, uint uiOurInternalID)
        {
            bool bReassign = false;
            foreach (IObject iObject in allAlarmGroups)
            {
                if (!iObject.MetaObject.ObjectGuid.Equals(mos.ObjectGuid))
                {
                    AlarmGroupObject other = iObject as AlarmGroupObject;
                    if (null != other && uiOurInternalID == other.InternalID)
                    {
                        bReassign = true;
                    }
                }
            }
            return bReassign;
        }

		/// <summary>
		/// Marks the configuration modified by checking it out and committing it unchanged; an
		/// empty GUID or a failed checkout does nothing.
		/// </summary>
		private void SetAlarmConfigurationModified(int iProjectHandle, Guid gdAlarmConfiguration)
		{
			IMetaObject iMo = null;
			try
			{
				if (gdAlarmConfiguration != Guid.Empty)
				{
					iMo = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, gdAlarmConfiguration);
				}
			}
			catch (Exception)
			{
				//error handling is not required
			}
			if (null != iMo)
			{
				APEnvironment.ObjectMgr.SetObject(iMo, true);
			}
		}
		#endregion init functions

		#region internal functions
		/// <summary>
		/// Gets MetaObject for modification. If this fails , null is returned.
		/// </summary>
		private IMetaObject GetAlarmConfigToModify(int iProjectHandle, Guid gdAlarmConfiguration)
		{
			// Any exception becomes null, so the result must be checked before use.
			IMetaObject alarmConfigToModify = null;
			try
			{
				alarmConfigToModify = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, gdAlarmConfiguration);
			}
			catch (Exception)
			{
				//error handling is not required
			}
			return alarmConfigToModify;
		}

		/// <summary>
		/// Object events for the project structure such as object added
		/// </summary>
		private void ProjectStructure_OnProjectChanged_OnObjectAdded(int iProjectHandle, Guid objectGuid, TransactionContext trContext)
		{
			// Collects the cases that only need the parent configuration marked as modified.
			bool bSetAlarmConfigurationModified = false;

			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objectGuid);

			if (typeof(IAlarmGroupObject).IsAssignableFrom(mos.ObjectType))
			{
				// Text lists are created for groups only outside a transaction context; groups
				// added inside one keep whatever text list they have.
				if (trContext == TransactionContext.None)
				{
					CreateOrInvalidateTextlist(mos, iProjectHandle);
				}
			}

			// The configuration itself is initialized with defaults and committed.
			if (typeof(IAlarmConfigurationObject3).IsAssignableFrom(mos.ObjectType))
			{
				IMetaObject amToModify = GetAlarmConfigToModify(iProjectHandle, mos.ObjectGuid);
				InitializeAlarmConfigObjectAfterAdd(amToModify);
				APEnvironment.ObjectMgr.SetObject(amToModify, true);
			}
			else if (typeof(IAlarmClassObject).IsAssignableFrom(mos.ObjectType))
			{
				// A class without a parent GUID gets no internal ID.
				if (Guid.Empty != mos.ParentObjectGuid)
				{
					IMetaObject alarmConfigToModify = GetAlarmConfigToModify(iProjectHandle, mos.ParentObjectGuid);
					InitializeAlarmClass(mos, alarmConfigToModify);
					if (null != alarmConfigToModify)
					{
						APEnvironment.ObjectMgr.SetObject(alarmConfigToModify, true);
					}
				}
			}
			else if (typeof(IAlarmGroupObject).IsAssignableFrom(mos.ObjectType)
				&& !typeof(IAlarmGroupTemplateObject).IsAssignableFrom(mos.ObjectType))
			{
				// Templates are excluded here, so only real alarm groups get an internal ID,
				// although templates still went through text list creation above.
				IMetaObject alarmConfigToModify = GetAlarmConfigToModify(iProjectHandle, mos.ParentObjectGuid);
				DetermineAlarmGroupInternalId(mos, alarmConfigToModify);
				if (null != alarmConfigToModify)
				{
					APEnvironment.ObjectMgr.SetObject(alarmConfigToModify, true);
				}
			}
			else if (typeof(IAlarmStorageObject).IsAssignableFrom(mos.ObjectType))
			{
				bSetAlarmConfigurationModified = true;
			}
			else if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
			{
				// A new text list can resolve an alarm group whose reference is missing.
				AssignTextListToAlarmGroupOnObjectAdded(mos);
			}

			if (bSetAlarmConfigurationModified)
			{
				SetAlarmConfigurationModified(iProjectHandle, mos.ParentObjectGuid);
			}
		}

		/// <summary>
		/// project structure object events such of object modified
		/// </summary>
		private void ProjectStructure_OnProjectChanged_OnObjectModified(int nProjectHandle, Guid objectGuid)
		{
			bool bSetAlarmConfigurationModified = false;

			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

			// A modified class is pushed into the alarms that use it and marks its parent
			// modified; groups and storage objects only mark the parent; text lists reset cached
			// lists in groups.
			if (typeof(IAlarmClassObject).IsAssignableFrom(mos.ObjectType))
			{
				bSetAlarmConfigurationModified = true;
				UpateModifiedAlarmClassInAlarms(mos);
			}
			else if (typeof(IAlarmGroupObject).IsAssignableFrom(mos.ObjectType) || typeof(IAlarmStorageObject).IsAssignableFrom(mos.ObjectType))
			{
				bSetAlarmConfigurationModified = true;
			}
			else if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
			{
				AssignTextListToAlarmGroupOnObjectModified(mos);
			}

			if (bSetAlarmConfigurationModified)
			{
				SetAlarmConfigurationModified(nProjectHandle, mos.ParentObjectGuid);
			}
		}

		/// <summary>
		/// Object removed
		/// </summary>
	    private void ProjectStructure_OnProjectChanged_OnObjectRemoved(IPSNode  node)
		{
		    Type objectType = node.ObjectType;
		    int nProjectHandle = node.ProjectHandle;
		    Guid objectGuid = node.ObjectGuid;
            // The parent GUID is taken from the structure node; a node without parent gives
            // Guid.Empty.
            Guid parentObjectGuid = (node.ParentNode != null) ?node.ParentNode.ObjectGuid: Guid.Empty;
            bool bSetAlarmConfigurationModified = false;
		    if (typeof (IAlarmClassObject).IsAssignableFrom(objectType))
		    {
		        bSetAlarmConfigurationModified = true;
		        InvalidateDeletedAlarmClassInAlarm(nProjectHandle, objectGuid,
		            parentObjectGuid);
		    }
		    else if (typeof (IAlarmGroupObject).IsAssignableFrom(objectType) || typeof (IAlarmStorageObject).IsAssignableFrom(objectType))
		    {
		        bSetAlarmConfigurationModified = true;
		    }
		    else if (typeof (ITextListObject).IsAssignableFrom(objectType))
		    {
		        InvalidateDeletedTextListInAlarm(nProjectHandle,
		            parentObjectGuid);
		    }
            else if (typeof(IAlarmConfigurationObject).IsAssignableFrom(objectType))
		    {
		        // The application is searched from the removed configuration's former parent.
		        Guid gdApp = GetParentApplicationGuid(node.ParentNode);
		        RemoveTaskConfigPou(nProjectHandle, gdApp);
		    }
		    else
		    {
		        Guid gdAlarmConfig;
		        Guid gdApp;
                // Removing a folder that contained a configuration also removes the task POU from
                // that folder's application.
                if (node.IsFolder && IsAlarmConfigInFolder(node, out gdAlarmConfig, out gdApp))
                {
                         RemoveTaskConfigPou(nProjectHandle, gdApp);
                }
            }

		    if (bSetAlarmConfigurationModified)
		    {
                SetAlarmConfigurationModified(nProjectHandle, parentObjectGuid);
		    }
		}

		/// <summary>
		/// Reset all alarmclass references after onobject modified.
		/// </summary>
		/// <param name="mos">The IMetaObjectStub object </param>		
		private void UpateModifiedAlarmClassInAlarms(IMetaObjectStub mos)
		{
			// Groups are obtained read-only; alarms in them are updated directly and each affected
			// group is marked with SetChanged.
			IMetaObject alarmClassToModify = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			IAlarmClassObject modifiedAlarmClass = (IAlarmClassObject)alarmClassToModify.Object;

			List<IObject> lAllAlarmGroups = APEnvironment.ObjectMgrUtilities.GetAllObjects(mos.ProjectHandle, typeof(IAlarmGroupObject), mos.ParentObjectGuid);
			Guid appGuid = AlarmCommon.GetApplicationGuid(mos.ProjectHandle, mos.ObjectGuid);

			foreach (IObject o in lAllAlarmGroups)
			{
				AlarmGroupObject alarmGroup = o as AlarmGroupObject;
				if (null != alarmGroup)
				{
					bool bModified = false;
					IAlarm[] tempAlarms = alarmGroup.Alarms;
					if (null != tempAlarms)
					{
						for (int i = 0; i < tempAlarms.Length; i++)
						{
							try
							{
                                IAlarmClassObject currAlarmClass;
                                IAlarm4 currAlarmExt = tempAlarms[i] as IAlarm4;
                                // IAlarm4 alarms resolve their class within the application; other
                                // alarms use the lookup by project only.
                                if (null != currAlarmExt)
                                    currAlarmClass = currAlarmExt.GetAlarmClass2(mos.ProjectHandle, appGuid);
                                else
                                    currAlarmClass = tempAlarms[i].GetAlarmClass(mos.ProjectHandle);
                                if ((null != currAlarmClass) && (null != currAlarmClass.MetaObject))
                                {
                                    if (modifiedAlarmClass.MetaObject.ObjectGuid.Equals(currAlarmClass.MetaObject.ObjectGuid))
                                    {
                                        // The new class object is only assigned when group and
                                        // class share the same alarm configuration; the group is
                                        // marked changed even when they do not.
                                        if (APEnvironment.ObjectMgrUtilities.HaveSameParent(alarmGroup.MetaObject, alarmClassToModify, typeof(IAlarmConfigurationObject)))
                                        {
                                            tempAlarms[i].SetAlarmClass(modifiedAlarmClass);
                                        }
                                        bModified = true;
                                    }
                                }
							}
							catch (AlarmClassNotFoundException)
							{
							}
						}
					}
					//calling setchanged of every aroupobject which contains an alarmobject with
					//the changed alarmclassobject is sufficient. No need to set the config as changed.
					if (bModified)
					{
						// Only groups with a matching alarm are marked; the configuration is not
						// touched here.
						alarmGroup.SetChanged();
					}
				}
			}
		}
		/// <summary>
		/// invalidate all alarmclass references after onobject modified.
		/// </summary>
		/// <param name="iProjectHandle">index of the project</param>
		/// <param name="objectGuid">guid of AlarmClassObject</param>
		/// <param name="parentObjectGuid">guid of the parent of the AlarmClassObject"</param>
		private void InvalidateDeletedAlarmClassInAlarm(int iProjectHandle, Guid objectGuid, Guid parentObjectGuid)
		{
			// Only groups under the removed class's former parent are searched.
			List<IObject> lAllAlarmGroups = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmGroupObject), parentObjectGuid);
			foreach (IObject o in lAllAlarmGroups)
			{
				AbstractAlarmGroupObject alarmGroup = o as AbstractAlarmGroupObject;
				if (null != alarmGroup)
				{
					IAlarm[] tempAlarms = alarmGroup.Alarms;
						
					if (null != tempAlarms)
					{
						for (int i = 0; i < tempAlarms.Length; i++)
						{
							try
							{
								IAlarmClassObject currentAlarmClass = tempAlarms[i].GetAlarmClass(iProjectHandle);
								if (null != currentAlarmClass)
								{
									// Cleared only when GUID and project both match, so a class
									// with the same GUID in another project stays assigned.
									if ((objectGuid.Equals(currentAlarmClass.MetaObject.ObjectGuid)) && (currentAlarmClass.MetaObject.ProjectHandle == iProjectHandle))
									{
										tempAlarms[i].SetAlarmClass(null);
									}
								}
							}
							catch (AlarmClassNotFoundException)
							{
								// An alarm whose class can no longer be resolved loses its class
								// as well.
								tempAlarms[i].SetAlarmClass(null);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Invalidate TextList reference after ond object removed.
		/// </summary>
		/// <param name="iProjectHandle">Index of the project</param>
		/// <param name="parentObjectGuid">The object GUID of the parents</param>
		private void InvalidateDeletedTextListInAlarm(int iProjectHandle, Guid parentObjectGuid)
		{
			// Clears the cached text list of every group under the former parent, regardless of
			// which list was removed.
			List<IObject> lAllAlarmGroups = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmGroupObject), parentObjectGuid);
			foreach (IObject o in lAllAlarmGroups)
			{
				AlarmGroupObject alarmGroup = o as AlarmGroupObject;
				if (null != alarmGroup)
				{
					alarmGroup.TextList = null;
				}
			}
		}


		/// <summary>
		/// Assign the text list reference .
		/// </summary>
		/// <param name="mos">The IMetaObjectStub object </param>	
		private void AssignTextListToAlarmGroupOnObjectAdded(IMetaObjectStub mos)
		{
			// Only groups sharing the new text list's parent are checked.
			List<IObject> alarmGroupsFound = APEnvironment.ObjectMgrUtilities.GetAllObjects(mos.ProjectHandle,
				typeof(IAlarmGroupObject), mos.ParentObjectGuid);
			foreach (IObject iObject in alarmGroupsFound)
			{
				AlarmGroupObject alarmGroup = iObject as AlarmGroupObject;
				if (null != alarmGroup)
				{
					bool bTextListFound = false;
					NameGuidReference textListReference = alarmGroup.TextListReference;
					if (null != textListReference)
					{
						try
						{
							// A reference counts as valid when its stub can be fetched; any
							// exception leaves it unresolved.
							APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, textListReference.Guid);
							bTextListFound = true;
						}
						catch
						{
							//First run through alarms: Undefined
						}
					}

					// The name comparison here is ordinal and case-sensitive, unlike the
					// case-insensitive lookup in FindTextlistReferenceByNameAndParent.
					if (!bTextListFound && null != alarmGroup.MetaObject && mos.Name.Equals(alarmGroup.MetaObject.Name))
					{
						alarmGroup.SetChanged();
					}
				}
			}
		}
		/// <summary>
		/// Assign the text list reference .
		/// </summary>
		/// <param name="mos">The IMetaObjectStub object </param>	
		private void AssignTextListToAlarmGroupOnObjectModified(IMetaObjectStub mos)
		{
			List<IObject> alarmGroupsFound = APEnvironment.ObjectMgrUtilities.GetAllObjects(mos.ProjectHandle,
				typeof(IAlarmGroupObject), mos.ParentObjectGuid);
			foreach (IObject iObject in alarmGroupsFound)
			{
				AlarmGroupObject alarmGroup = iObject as AlarmGroupObject;
				if (null != alarmGroup)
				{
					NameGuidReference textListReference = alarmGroup.TextListReference;
					if (null != textListReference)
					{
						// A group that references the modified list drops its cached list.
						if (mos.ObjectGuid.Equals(textListReference.Guid))
						{
							alarmGroup.TextList = null;
						}

						if (null != alarmGroup.MetaObject
							&& alarmGroup.MetaObject.ObjectGuid.Equals(mos.ObjectGuid)
							&& alarmGroup.MetaObject.ProjectHandle.Equals(mos.ProjectHandle)
							)
						{
							// The reference keeps its GUID but takes the group's current name.
							alarmGroup.TextListReference = new NameGuidReference(textListReference.Guid, alarmGroup.MetaObject.Name);
							alarmGroup.TextList = null;
						}
					}
				}
			}
		}
		#endregion        
		#endregion
	}
}
