using System;
using System.Collections.Generic;
using System.Linq;
using ELREVIA.OpcUaSymbolPublishing.Domain.Events;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
using ELREVIA.OpcUaSymbolPublishing.UI.Actions.AlarmConfig;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TextList;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Presenter
{
	/// <summary>
	/// Service class that interacts with the <see cref="AlarmConfigurator"/> and WVS alarm configuration objects.
	/// </summary>
	internal class AlarmConfigurationCreatorService
	{
		/// <summary>
		/// Gets the singleton instance of the AlarmConfigurationCreatorService.
		/// </summary>
		internal static AlarmConfigurationCreatorService Instance { get; } = new AlarmConfigurationCreatorService();

		/// <summary>
		/// The constructor is private; the static Instance is the only object of this class.
		/// </summary>
		private AlarmConfigurationCreatorService() { }

		/// <summary>
		/// Finds and returns the wanted meta object stub.
		/// </summary>
		/// <param name="iProjectHandle">Project handle that is used to look for an alarm configuration (see APEnvironment.GetProjectHandle)</param>
		/// <param name="type">Object type to look up</param>
		/// <param name="gdParentObject">Parent (application) to look in</param>
		/// <param name="stObjectName">Name of the object (pass null if the first object of this type should be returned)</param>
		/// <returns>The found object or null if it can't be found</returns>
		private IMetaObjectStub GetMetaObjectStub(int iProjectHandle, Type type, Guid gdParentObject, string stObjectName = null)
		{
			// Due to the fact that the object snapshot is gathered only once during compile time, it is important to fetch object references during build!
			IEnumerable<IMetaObjectStub> moses = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(iProjectHandle, type, gdParentObject);

			// If an object name is defined filter it
			if (!string.IsNullOrEmpty(stObjectName))
			{
				// Names match case-insensitively, so "Pump" and "pump" count as the same object.
				moses = moses.Where(mos => mos.Name.Equals(stObjectName, StringComparison.InvariantCultureIgnoreCase));
			}

			// Get the first object, but the case-insensitive object name should return a single object anyway
			IMetaObjectStub moStub = moses.FirstOrDefault();

			return moStub;
		}

		/// <summary>
		/// Returns whether an object exists.
		/// </summary>
		/// <param name="iProjectHandle">Project handle that is used to look for an alarm configuration (see APEnvironment.GetProjectHandle)</param>
		/// <param name="type">Object type to look up</param>
		/// <param name="gdParentObject">Parent (application) to look in</param>
		/// <param name="stObjectName">Name of the object (pass null if the first object of this type should be returned)</param>
		/// <returns>Whether the object has been found or not</returns>
		private bool ExistsObject(int iProjectHandle, Type type, Guid gdParentObject, string stObjectName = null)
		{
			// Due to the fact that the object snapshot is gathered only once during compile time, it is important to fetch object references during build!
			IMetaObjectStub moStub = this.GetMetaObjectStub(iProjectHandle, type, gdParentObject, stObjectName);

			return moStub != null;
		}

		/// <summary>
		/// Adds an AlarmConfiguration to an application if not existing. Returns the guid of the AlarmConfiguration.
		/// </summary>
		/// <param name="iProjectHandle">Project handle to check for alarm configuration (see APEnvironment.ProjectHandle)</param>
		/// <param name="gdApplication">Guid of the Application to scan for existing objects of given type</param>
		/// <param name="undoRedoService">Undo/Redo service instance that is to be used to execute the adding of the alarm configuraiton</param>
		/// <returns>The guid of the existing alarm configuraiton or the added one</returns>
		private Guid AddAlarmConfigurationIfNotExists(int iProjectHandle, Guid gdApplication, UndoRepoSupportService undoRedoService)
		{
			// No name is passed, so any alarm configuration under the application counts; at most
			// one is created per application.
			IMetaObjectStub alarmConfigMos = this.GetMetaObjectStub(iProjectHandle, typeof(IAlarmConfigurationObject), gdApplication);
			Guid gdAlarmConfig;
			if (alarmConfigMos == null)
			{
				// Since AlarmConfiguration is not there: Add it
				AddAlarmConfigurationAction addAlarmConfigurationAction = new AddAlarmConfigurationAction(iProjectHandle, gdApplication);
				undoRedoService.ExecuteUndoableAction(addAlarmConfigurationAction);
				// The new GUID is read only after the action has run, because Redo is what creates
				// the object.
				gdAlarmConfig = addAlarmConfigurationAction.AlarmConfigGuid;
			}
			else
			{
				// Don't add alarm configuration, it's there
				gdAlarmConfig = alarmConfigMos.ObjectGuid;
			}
			return gdAlarmConfig;
		}

		/// <summary>
		/// Adds a given list of <see cref="PublishedEvent"/> to the alarm configuration if they're not already there.
		/// </summary>
		/// <param name="iProjectHandle">Current project handle</param>
		/// <param name="gdAlarmConfig">Guid of the alarm configuration the events should be added to</param>
		/// <param name="stChildObjectName">Child object's name</param>
		/// <param name="publishedEvents">Events to be added to the alarm configuration</param>
		private IUndoableAction AddEvents(int iProjectHandle, Guid gdAlarmConfig, string stChildObjectName, IEnumerable<PublishedEvent> publishedEvents)
		{
			IMetaObjectStub alarmGroupMos = this.GetMetaObjectStub(iProjectHandle, typeof(IAlarmGroupObject), gdAlarmConfig, stChildObjectName);
			IMetaObjectStub alarmClassMos = this.GetMetaObjectStub(iProjectHandle, typeof(IAlarmClassObject), gdAlarmConfig, stChildObjectName);
			// Events are added only when both the alarm group and the alarm class with this name
			// exist; if either is missing, no action is returned.
			if (alarmGroupMos != null && alarmClassMos != null)
			{
				IAlarmGroupObject4 alarmGroup = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, alarmGroupMos.ObjectGuid).Object as IAlarmGroupObject4;
				IAlarmClassObject alarmClass = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, alarmClassMos.ObjectGuid).Object as IAlarmClassObject;
				if (alarmGroup != null && alarmClass != null)
				{
					// The lookup ignores case, so an event that differs from an existing alarm ID
					// only in case is not added again.
					Dictionary<string, IAlarm> existingAlarms = new Dictionary<string, IAlarm>(StringComparer.InvariantCultureIgnoreCase);
					foreach (var alarm in alarmGroup.AlarmsFast)
					{
						existingAlarms[alarm.ID] = alarm;
					}
					// This query is deferred. It is evaluated against existingAlarms and
					// publishedEvents whenever it is enumerated, including later inside the
					// action.
					var toBeAddedEvents = publishedEvents.Where(ev => existingAlarms.ContainsKey(ev.EventId) == false);

					// Returns null when every event already has an alarm, so no empty step is put
					// on the undo stack.
					if (toBeAddedEvents.Any())
					{
						return new AddEventsToAlarmGroupAction(iProjectHandle, alarmGroup.MetaObject.ObjectGuid, toBeAddedEvents, alarmClass);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Adds the given events to the existing text list (if not already there).
		/// </summary>
		/// <param name="iProjectHandle">Current project handle</param>
		/// <param name="gdAlarmConfig">Guid of the alarm configuration the textlist should be added</param>
		/// <param name="stChildObjectName">Child object's name</param>
		/// <param name="publishedEvents">Events that are to be added to the overall annotation textlist</param>
		private IUndoableAction AddTextsToTextList(int iProjectHandle, Guid gdAlarmConfig, string stChildObjectName, IEnumerable<PublishedEvent> publishedEvents)
		{
			IMetaObjectStub textListMos = this.GetMetaObjectStub(iProjectHandle, typeof(ITextListObject), gdAlarmConfig, stChildObjectName);
			if (textListMos != null)
			{
				ITextListObject textList = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, textListMos.ObjectGuid).Object as ITextListObject;
				if (textList != null)
				{
					// An event counts as new when its ID gives no text or empty text, so an
					// existing row with empty text gets a second row.
					IEnumerable<PublishedEvent> toBeAddedEvents = publishedEvents.Where(pe => string.IsNullOrEmpty(textList.GetTextFromID(pe.EventId, string.Empty)));
					// Unlike AddEvents, this returns an action even when nothing is left to add.
					return new AddTextListTextsAction(iProjectHandle, textListMos.ObjectGuid, toBeAddedEvents);
				}
			}

			return null;
		}

		private Guid GetAlarmConfigurationGuid(OpcUaSymbolPublishingObject opcUaSymbolPublishingObject)
		{
			int iProjectHandle = opcUaSymbolPublishingObject.MetaObject.ProjectHandle;
			// The owning application is assumed to exist; a null result here would fail on the
			// next line.
			IMetaObjectStub applicationMos = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, opcUaSymbolPublishingObject.MetaObject.ObjectGuid, typeof(IApplicationObject));

			IMetaObjectStub alarmConfigMos = this.GetMetaObjectStub(iProjectHandle, typeof(IAlarmConfigurationObject), applicationMos.ObjectGuid);
			if (alarmConfigMos != null)
			{
				return alarmConfigMos.ObjectGuid;
			}
			// Guid.Empty means there is no alarm configuration, and callers test for it instead of
			// null.
			return Guid.Empty;
		}

		private void GetAlarmConfigObjectGuids(OpcUaSymbolPublishingObject opcUaSymbolPublishingObject, out Guid gdAlarmGroup, out Guid gdTextList)
		{
			GetAlarmConfigObjectGuids(opcUaSymbolPublishingObject, out gdAlarmGroup, out Guid gdAlarmClass, out gdTextList, null);
		}

		/// <summary>
		/// Every out GUID starts as Guid.Empty, so an object that is not found stays Empty and the
		/// caller skips it.
		/// </summary>
		private void GetAlarmConfigObjectGuids(OpcUaSymbolPublishingObject opcUaSymbolPublishingObject, out Guid gdAlarmGroup, out Guid gdAlarmClass, out Guid gdTextList, string stChildObjectName)
		{
			gdAlarmGroup = Guid.Empty;
			gdAlarmClass = Guid.Empty;
			gdTextList = Guid.Empty;

			int iProjectHandle = opcUaSymbolPublishingObject.MetaObject.ProjectHandle;
			Guid gdAlarmConfig = GetAlarmConfigurationGuid(opcUaSymbolPublishingObject);
			if (Guid.Empty != gdAlarmConfig)
			{
				// A null name falls back to the publishing object's own name, which is the name
				// the child objects are created under.
				if (null == stChildObjectName)
				{
					stChildObjectName = opcUaSymbolPublishingObject.MetaObject.Name;
				}
				IMetaObjectStub textListMos = this.GetMetaObjectStub(iProjectHandle, typeof(ITextListObject), gdAlarmConfig, stChildObjectName);
				if (textListMos != null)
				{
					gdTextList = textListMos.ObjectGuid;
				}
				IMetaObjectStub alarmGroupMos = this.GetMetaObjectStub(iProjectHandle, typeof(IAlarmGroupObject), gdAlarmConfig, stChildObjectName);
				if (alarmGroupMos != null)
				{
					gdAlarmGroup = alarmGroupMos.ObjectGuid;
				}
				IMetaObjectStub alarmClassMos = this.GetMetaObjectStub(iProjectHandle, typeof(IAlarmClassObject), gdAlarmConfig, stChildObjectName);
				if (alarmClassMos != null)
				{
					gdAlarmClass = alarmClassMos.ObjectGuid;
				}
			}
		}

		/// <summary>
		/// Adds a <see cref="IAlarmConfigurationObject"/> with application specific object names (the same like under the application node) to the application in the project.
		/// Also adds all <see cref="PublishedEvent"/> to the existing alarm group / text list / alarm class objects.
		/// </summary>
		/// <param name="moSymPub">MetaObject of a <see cref="OpcUaSymbolPublishingObject"/> the alarm configuration should be added for</param>
		/// <param name="gdApplication">Application node where the alarm configuration should be added (one instance per application - max!)</param>
		/// <param name="publishedEvents">Collection of <see cref="PublishedEvent"/> that are to be added to the alarm configuration if not already existing</param>
		/// <param name="undoRedoService">Undo redo service instance</param>
		internal void AddAlarmConfiguration(IMetaObject moSymPub, Guid gdApplication, IEnumerable<PublishedEvent> publishedEvents, UndoRepoSupportService undoRedoService)
		{
			int iProjectHandle = moSymPub.ProjectHandle;
			string stChildObjectName = moSymPub.Name;

			// Create an AlarmConfiguration if not there
			Guid gdAlarmConfig = this.AddAlarmConfigurationIfNotExists(iProjectHandle, gdApplication, undoRedoService);

			// The class, group and text list are each created only if missing, so running this
			// again does not duplicate them.
			if (!this.ExistsObject(iProjectHandle, typeof(IAlarmClassObject), gdAlarmConfig, stChildObjectName))
			{
				undoRedoService.ExecuteUndoableAction(new AddAlarmClassAction(iProjectHandle, gdAlarmConfig, stChildObjectName));
			}

			if (!this.ExistsObject(iProjectHandle, typeof(IAlarmGroupObject), gdAlarmConfig, stChildObjectName))
			{
				undoRedoService.ExecuteUndoableAction(new AddAlarmGroupAction(iProjectHandle, gdAlarmConfig, stChildObjectName));
			}

			if (!this.ExistsObject(iProjectHandle, typeof(ITextListObject), gdAlarmConfig, stChildObjectName))
			{
				undoRedoService.ExecuteUndoableAction(new AddTextListAction(iProjectHandle, gdAlarmConfig, stChildObjectName));
			}

			// Add event to alarm group if not existing (and to available textlist objects)
			IUndoableAction undoableAction = this.AddEvents(iProjectHandle, gdAlarmConfig, stChildObjectName, publishedEvents);
			if (undoableAction != null)
			{
				undoRedoService.ExecuteUndoableAction(undoableAction);
			}

			// Add row to textlist (if not already defined)
			undoableAction = this.AddTextsToTextList(iProjectHandle, gdAlarmConfig, stChildObjectName, publishedEvents);
			if (undoableAction != null)
			{
				undoRedoService.ExecuteUndoableAction(undoableAction);
			}
		}

		/// <summary>
		/// Removes the specified events from the alarm configuration (alarm groups and text lists).
		/// </summary>
		/// <param name="opcUaSymbolPublishingObject">MO that holds the events</param>
		/// <param name="removedEvents">Events that are to be removed</param>
		/// <param name="undoRedoService">Undo redo service instance</param>
		internal void RemoveEventsFromAlarmConfiguration(OpcUaSymbolPublishingObject opcUaSymbolPublishingObject, IEnumerable<PublishedEvent> removedEvents, UndoRepoSupportService undoRedoService)
		{
			int iProjectHandle = opcUaSymbolPublishingObject.MetaObject.ProjectHandle;
			GetAlarmConfigObjectGuids(opcUaSymbolPublishingObject, out Guid gdAlarmGroup, out Guid gdTextList);
			// The text rows are removed before the alarms. Each removal is its own undo step, and
			// only objects that were found are touched.
			if (Guid.Empty != gdTextList)
			{
				undoRedoService.ExecuteUndoableAction(new RemoveTextListTextsAction(iProjectHandle, gdTextList, removedEvents));
			}
			if (Guid.Empty != gdAlarmGroup)
			{
				undoRedoService.ExecuteUndoableAction(new RemoveEventsFromAlarmGroupAction(iProjectHandle, gdAlarmGroup, removedEvents));
			}
		}

		/// <summary>
		/// The actions are only built here, not run; the caller decides how to execute them.
		/// </summary>
		internal IEnumerable<IUndoableAction> ChangeEventId(OpcUaSymbolPublishingObject opcUaSymbolPublishingObject, PublishedEvent @event, string stNewEventId)
		{
			List<IUndoableAction> toBeExecutedActions = new List<IUndoableAction>();

			int iProjectHandle = opcUaSymbolPublishingObject.MetaObject.ProjectHandle;
			GetAlarmConfigObjectGuids(opcUaSymbolPublishingObject, out Guid gdAlarmGroup, out Guid gdTextList);
			if (Guid.Empty != gdAlarmGroup)
			{
				toBeExecutedActions.Add(new ChangeEventIdAction(iProjectHandle, gdAlarmGroup, @event, stNewEventId));
			}
			if (Guid.Empty != gdTextList)
			{
				toBeExecutedActions.Add(new ChangeTextListRowIDAction(iProjectHandle, gdTextList, @event, stNewEventId));
			}

			return toBeExecutedActions;
		}

		internal void RenameAlarmConfigObjects(int iProjectHandle, Guid gdOpcUaSymbolPublishingObject, string stOldName, string stNewName, IUndoManager undoManager)
		{
			OpcUaSymbolPublishingObject opcUaSymbolPublishingObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdOpcUaSymbolPublishingObject).Object as OpcUaSymbolPublishingObject;
			if (null != opcUaSymbolPublishingObject)
			{
				// The lookup uses the old name, because the children still carry it until these
				// renames run.
				GetAlarmConfigObjectGuids(opcUaSymbolPublishingObject, out Guid gdAlarmGroup, out Guid gdAlarmClass, out Guid gdTextList, stOldName);
				// Add actions so that UNDO renames the alarm configuration back
				List<IUndoableAction> undoableActions = new List<IUndoableAction>();
				if (Guid.Empty != gdAlarmClass)
				{
					undoableActions.Add(new RenameObjectAction(iProjectHandle, gdAlarmClass, stOldName, stNewName));
				}
				if (Guid.Empty != gdAlarmGroup)
				{
					undoableActions.Add(new RenameObjectAction(iProjectHandle, gdAlarmGroup, stOldName, stNewName));
				}
				if (Guid.Empty != gdTextList)
				{
					undoableActions.Add(new RenameObjectAction(iProjectHandle, gdTextList, stOldName, stNewName));
				}

				// Without an undo manager nothing is renamed at all, unlike ExecuteUndoableAction,
				// which then runs the action directly.
				if (undoManager != null)
				{
					try
					{
						// All renames form one compound step, so a single Undo reverts every one
						// of them.
						undoManager.BeginCompoundAction(string.Empty);
						// Execute all actions at once
						foreach (IUndoableAction action in undoableActions)
						{
							// Each action runs before it is recorded, so the undo stack only ever
							// holds changes that were applied.
							action.Redo();
							undoManager.AddAction(action);
						}
					}
					finally
					{
						undoManager.EndCompoundAction();
					}
				}
			}
		}
	}
}
