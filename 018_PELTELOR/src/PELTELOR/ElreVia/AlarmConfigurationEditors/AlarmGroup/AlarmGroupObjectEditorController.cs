/*
 * Acts as the controller behind an alarm-group editor. It reads the edited alarm group, fills the
 * view through the model listener with alarm classes, storage objects, text lists and a tree table
 * of alarms, and turns each user edit into an undoable action run by the base class. The
 * constructor subscribes to undo/redo, object-manager and text-list row events, and SetObject adds
 * project-structure changes; when alarm classes, storages, text lists, templates or configurations
 * change, the matching lists are reloaded. LoadObjectForEditing has to run after SetObject,
 * because it builds the table model that selection, sorting, clipboard and change handlers all
 * use. The action classes read shared state through this controller: selected row indices, the
 * current text-list adapter, the latch and message column counts, and the alarm-ID generator.
 * UnregisterEventHandler removes the subscriptions and is reached from PresentationLayerDisposed
 * or the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
	sealed class AlarmGroupObjectEditorController
		: AlarmObjectEditorController, IAlarmGroupObjectEditorViewListener, IAlarmGroupObjectModel
	{

		#region member variables

		//For BUG-0052008: 2.1-FIX01: Visualization does not consider displays in capsle data objects 
		internal static readonly Guid PLUGIN_GUID_ALARM_CONFIGURATION_OBJECT = new Guid("{3C90B672-65CE-4998-B4D1-9F5CA3ACF41E}");
		/// <summary>
		/// Receives every view update from this controller. The constructor also passes the same
		/// object to the base class.
		/// </summary>
		private IAlarmGroupObjectEditorModelListener _alarmGroupObjectEditorModelListener = null;
		/// <summary>
		/// The main alarm table model. It stays null until CreateAlarmsTableModel runs, and each
		/// later call replaces it. Sorting, selection lookup and paste read it without checking for
		/// null, so they must only be called after the first load.
		/// </summary>
		private AlarmTreeTableModel _alarmTreeTableModel = null;
		/// <summary>
		/// The table model for alarm instances. Only CreateAlarmsInstanceTableModel assigns it, so
		/// SortingChangedInstanceAlarm has to wait until that method has built a model at least
		/// once.
		/// </summary>
		private AlarmInstanceTreeTableModel _instanceAlarmsModel;
		/// <summary>
		/// Row indices of the current selection in the main table, as reported by the view through
		/// SelectedAlarmsChanged. SelectedNodes turns them into nodes, and paste and delete hand
		/// them to their actions.
		/// </summary>
		private int[] _selectedAlarms = null;
		/// <summary>
		/// The observation types each row can choose from. They are fetched once in the constructor
		/// and passed to every table model built later.
		/// </summary>
		private IObservationType[] _possibleObservationTypes = null;
		/// <summary>
		/// The alarm classes accepted by the last DetermineAlarmClasses call. The value is null
		/// when none were found at all and an empty array when some were found but all were
		/// filtered out.
		/// </summary>
		private IAlarmClassObject[] _alarmClasses = null;
		/// <summary>
		/// Maps each accepted alarm class to the namespace placeholder it was found under.
		/// DetermineAlarmClasses rebuilds it, and its values list goes to the table model together
		/// with the classes.
		/// </summary>
		private readonly Dictionary<IAlarmClassObject, string> _alarmClassNamespaces = new Dictionary<IAlarmClassObject, string>();
		private IAlarmStorageObject[] _alarmStorageObjects = null;
		/// <summary>
		/// Wraps the text list the alarm group refers to. When that list is missing or deleted, the
		/// field holds a NonExistingTextListAdapter carrying only its name. It is null until
		/// SetObject finds a list, and the handlers in this class test Available and TechnicalName
		/// on it.
		/// </summary>
		private ITextListAdapter _textListAdapter = null;
		/// <summary>
		/// Hands out alarm IDs. CreateAlarmsTableModel resets it and marks the numeric IDs of
		/// existing alarms as used, and other classes reach it through AlarmIDGenerator.
		/// </summary>
		private LocalUniqueIdGenerator _alarmIDGenerator = new LocalUniqueIdGenerator();
		/// <summary>
		/// Set once the constructor has subscribed. UnregisterEventHandler clears it, so the undo
		/// and object-manager handlers are removed only once even when both disposal and the
		/// finalizer run.
		/// </summary>
		private bool _bEventHandlerRegistered = false;
		private IProjectStructure _projectStructure;
		/// <summary>
		/// Number of latch-variable columns. It starts at 2 and is overwritten from the first
		/// alarm's column lookup, or from the stored previous count when the group has no alarms.
		/// </summary>
		private int _iCountLatchVariables = 2;   //2: Standard latch variables
		/// <summary>
		/// Number of message columns. It is taken from the first alarm's column lookup and stays
		/// unchanged when the group has no alarms.
		/// </summary>
		private int _iCountMessageIDs = 1;   //1: Standard message 
		/// <summary>
		/// Cleared by DetachFromTextlistChangedEvent. While it is false, a modification of the
		/// group's own text list no longer rebuilds the adapter in OnObjectMgr_ObjectModified.
		/// </summary>
		private bool _xAttachedToTextlistChangedEvent = true;
		/// <summary>
		/// True between BeginBulkModification and EndBulkModification. While it is set, text-list
		/// change notifications are ignored, so the adapter and table are not rebuilt halfway
		/// through a multi-step change.
		/// </summary>
		private bool _xInModifyingOperation = false;
		/// <summary>
		/// Lets the instance table be built only on the second of two calls, whichever comes first:
		/// LoadObjectForEditing or UpdateAlarmInstanceTable. The first call only sets this flag,
		/// and every later call rebuilds the instance table.
		/// </summary>
		private bool _bInitAlarmInstanceTable = false;
		#endregion

		#region Object Initialization and Cleanup

		/// <summary>
		/// Standard constructor.
		/// </summary>
		/// <param name="alarmGroupObjectEditorModelListener">Implementors of this interface are called as soon as the model changes, e.g. data of the model have changed and the view should be refreshed</param>
		internal	AlarmGroupObjectEditorController(IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
			: base(alarmGroupObjectEditorModelListener)
		{
			// Kept under its specific interface type because the base class only knows the more
			// general listener. Every Set... call in this class goes through this field.
			this._alarmGroupObjectEditorModelListener = alarmGroupObjectEditorModelListener;
			
			// Undo and redo share one handler. Both can report the EditorPosition of the undone or
			// redone change, and the view then moves focus there.
			_undoMgr.ActionRedone += new UndoEventHandler(OnActionUndoneOrRedone);
			_undoMgr.ActionUndone += new UndoEventHandler(OnActionUndoneOrRedone);
			
			// The factory supplies one instance of every supported observation type. These
			// instances become the choices in the observation column of every row.
			IObservationTypeFactory factory = APEnvironment.CreateObservationTypeFactory();
			_possibleObservationTypes = factory.SupportedInstances;

			// The object manager reports modified objects and project close/load here. Additions
			// and deletions are not handled here: they arrive through the project structure
			// subscribed in SetObject.
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectMgr_ObjectModified);
			APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);
			APEnvironment.ObjectMgr.ProjectLoaded += new ProjectLoadedEventHandler(OnProjectLoaded);

			// Fires for row changes in any text list in any project. OnTextListRowChanged filters
			// them down to the group's own list.
			APEnvironment.TextListObjectChangeNotifier.TextListRowChanged += new TextListRowEventHandler(OnTextListRowChanged);

			_bEventHandlerRegistered = true;
		}

		/// <summary>
		/// Fallback cleanup in case PresentationLayerDisposed was never called.
		/// UnregisterEventHandler does nothing the second time because of the registration flag.
		/// </summary>
		~AlarmGroupObjectEditorController()
		{
			UnregisterEventHandler();
		}

		/// <summary>
		/// Unsubscribing with new delegate instances works because delegates compare equal when
		/// target and method match. The project-structure handler is removed separately because
		/// SetObject subscribes it, not the constructor.
		/// </summary>
		private void UnregisterEventHandler()
		{
			if(_bEventHandlerRegistered)
			{
				_undoMgr.ActionRedone -= new UndoEventHandler(OnActionUndoneOrRedone);
				_undoMgr.ActionUndone -= new UndoEventHandler(OnActionUndoneOrRedone);
				// Unhooks the current table model's AlarmAdded and AlarmChanged events. If no
				// model was ever built, it does nothing.
				DetachFromModel();
				APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectMgr_ObjectModified);
				APEnvironment.ObjectMgr.ProjectClosed -= new ProjectClosedEventHandler(OnProjectClosed);
				APEnvironment.ObjectMgr.ProjectLoaded -= new ProjectLoadedEventHandler(OnProjectLoaded);
				APEnvironment.TextListObjectChangeNotifier.TextListRowChanged -= new TextListRowEventHandler(OnTextListRowChanged);
				_bEventHandlerRegistered = false;
			}
			// Runs outside the registration check because SetObject can attach this subscription
			// independently of the constructor. The reference is then dropped so a later SetObject
			// fetches the structure again.
			if(_projectStructure != null)
			{
				_projectStructure.Changed -= ProjectStructure_OnProjectChanged;
				_projectStructure = null;
			}
		}
		/// <summary>
		/// Handles Add changes from the project structure. It looks up the stub, dispatches on the
		/// object type, and only the first matching type is handled.
		/// </summary>
		private void OnObjectMgr_ObjectAdded(int iProjectHandle, Guid objectGuid)
		{
			IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objectGuid);
			if(typeof(IAlarmClassObject).IsAssignableFrom(meta.ObjectType))
			{
				ReloadAlarmClasses();
				return;
			}
			if(typeof(IAlarmStorageObject).IsAssignableFrom(meta.ObjectType))
			{
				LoadStorageObjects();
				return;
			}
			if(typeof(ITextListObject).IsAssignableFrom(meta.ObjectType))
			{
				//fix info: set _textListAdapter here because earlier it is not possible that the controller will be informed about adding or removing
				// the same object twice (bug 00035605)
				if (!_textListAdapter.Available && _textListAdapter.TechnicalName.Equals(meta.Name))
				{
					ITextListObject txtObj = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ObjectGuid).Object;
					_textListAdapter = new DefaultTextListAdapter(txtObj);
					// The name is pushed first and the table model is reassigned after it, so rows
					// showing texts from the list are refreshed with the newly bound adapter.
					_alarmGroupObjectEditorModelListener.SetTextListName(_textListAdapter);
					_alarmGroupObjectEditorModelListener.SetTableModel(_alarmTreeTableModel);
				}
				// The list of available text lists is refreshed whether or not the adapter was
				// rebound.
				LoadTextlists();
				return;
			}
		}

		private void OnObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			// Forwards to the overload that takes a handle and a GUID, which does the type
			// dispatch.
			OnObjectMgr_ObjectModified(e.ProjectHandle, e.ObjectGuid);
		}

		/// <summary>
		/// Does nothing when no primary project remains or the edited project has already gone. It
		/// reloads the alarm classes only when some other project closed, because closing the
		/// edited project itself is not a reason to reload.
		/// </summary>
		private void OnProjectClosed(object sender, ProjectClosedEventArgs e)
		{
			if (null == APEnvironment.Engine.Projects.PrimaryProject)
			{
				return;
			}
			if (null == APEnvironment.Engine.Projects.GetProjectByHandle(this._nProjectHandle))
			{
				return;
			}
			if (e.ProjectHandle != this._nProjectHandle)
			{
				ReloadAlarmClasses();
			}
		}

		private void OnProjectLoaded(object sender, ProjectLoadedEventArgs e)
		{
			// Any loaded project triggers a reload, since the collector used in
			// GetAllAlarmClassObjects may then return a different set of classes.
			ReloadAlarmClasses();
		}

		/// <summary>
		/// Checks types in this order: alarm class, text list, storage, group template,
		/// configuration. The first match does its work and returns.
		/// </summary>
		private void OnObjectMgr_ObjectModified(int nProjectHandle, Guid objectGuid)
		{			
			IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			if(typeof(IAlarmClassObject).IsAssignableFrom(meta.ObjectType))
			{
				ReloadAlarmClasses();
				return;
			}
			if(typeof(ITextListObject).IsAssignableFrom(meta.ObjectType))
			{
				try
				{
					ITextListObject myTextList = this.AlarmGroupObjectToRead.TextList;
					Guid myTextListGuid = null != myTextList ? myTextList.MetaObject.ObjectGuid : Guid.Empty;
					// The adapter is rebuilt only when all of these hold: the modified object is
					// the group's own text list in the same project, text-list tracking is
					// attached, and no bulk operation is running. Resetting the table model
					// afterwards refreshes texts shown in the rows.
					if(null != myTextList && myTextList.MetaObject.ProjectHandle == nProjectHandle &&
						myTextListGuid.Equals(objectGuid) && _xAttachedToTextlistChangedEvent && !_xInModifyingOperation)
					{
						ITextListObject txtObj = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object;
						_textListAdapter = new DefaultTextListAdapter(txtObj);
						_alarmGroupObjectEditorModelListener.SetTableModel(_alarmTreeTableModel);
					}
				}
				catch(TextListNotFoundException)
				{
				}
				// A TextListNotFoundException above is swallowed, leaving the adapter as it was.
				// The available text lists are still reloaded.
				LoadTextlists();
				return;
			}
			if(typeof(IAlarmStorageObject).IsAssignableFrom(meta.ObjectType))
			{
				LoadStorageObjects();
				return;
			}
			if(typeof(IAlarmGroupTemplateObject).IsAssignableFrom(meta.ObjectType))
			{
				// A changed template can change which alarm instances exist. The rebuild returns
				// early when the instance table is hidden or this group is itself a template.
				CreateAlarmsInstanceTableModel();
				return;
			}
			if(typeof(IAlarmConfigurationObject).IsAssignableFrom(meta.ObjectType))
			{
				// A changed alarm configuration can change its instance list, so the same rebuild
				// applies as for templates.
				CreateAlarmsInstanceTableModel();
				return;
			}
		}

		/// <summary>
		/// Handles Delete changes from the project structure. The object is already gone at this
		/// point, so its type and name arrive as arguments instead of being read from the object
		/// manager.
		/// </summary>
		private void OnObjectMgr_ObjectRemoved(Type objectType, int iProjectHandle, Guid objectGuid, string objectName)
		{
			if(typeof(IAlarmClassObject).IsAssignableFrom(objectType))
			{
				ReloadAlarmClasses();
				return;
			}
			if(typeof(ITextListObject).IsAssignableFrom(objectType))
			{
				// The removed object's name is passed on so a placeholder adapter can still show
				// which list is missing.
				OnTextlistObjectRemoved(iProjectHandle, objectGuid, objectName);
				return;
			}
			if(typeof(IAlarmStorageObject).IsAssignableFrom(objectType))
			{
				// The storage list is refreshed first. Then, if the deleted storage is the one the
				// group references, it is cleared through StorageObjectChanged(null), which
				// records an undoable change.
				LoadStorageObjects();
				IAlarmGroupObject alarmGroup = AlarmGroupObjectToRead;
				IAlarmStorageObject storageObject = null;
				try
				{
					// If the storage lookup throws, storageObject stays null and nothing is
					// cleared. The handler called from LoadStorageObjects has already reported the
					// missing storage.
					storageObject = alarmGroup.GetAlarmStorage(_nProjectHandle);
				}
				catch(AlarmStorageNotFoundException)
				{
				}
				if(null != storageObject && storageObject.MetaObject.ProjectHandle == iProjectHandle)
				{
					if(storageObject.MetaObject.ObjectGuid.Equals(objectGuid))
					{
						StorageObjectChanged(null);
					}
				}
			}
		}

		/// <summary>
		/// Walks every change in the batch. Only Add and Delete are dispatched; other change
		/// actions are ignored.
		/// </summary>
		private void ProjectStructure_OnProjectChanged(object sender, PSChangedEventArgs e)
		{
			for(int i = 0; i < e.Changes.Length; i++)
			{
				IPSNode affectedNode = e.Changes[i].AffectedNode;
				switch(e.Changes[i].Action)
				{
					case PSChangeAction.Add:
						OnObjectMgr_ObjectAdded(affectedNode.ProjectHandle, affectedNode.ObjectGuid);
						break;
					case PSChangeAction.Delete:
						// GetName(false) supplies the display name later stored in a
						// NonExistingTextListAdapter when the deleted object is the group's text
						// list.
						OnObjectMgr_ObjectRemoved(affectedNode.ObjectType, affectedNode.ProjectHandle, affectedNode.ObjectGuid, affectedNode.GetName(false));
						break;
				}
			}
		}

		/// <summary>
		/// Replaces the adapter with a name-only placeholder in two cases: the deleted list is the
		/// group's own, or the group's text list can no longer be resolved. The view is told about
		/// the new adapter only when a replacement happened, but the available lists are always
		/// refreshed.
		/// </summary>
		private void OnTextlistObjectRemoved(int iProjectHandle, Guid objectGuid, string objectName)
		{
			bool bTextListReplaced = false;
			try
			{
				ITextListObject myTextList = AlarmGroupObjectToRead.TextList;
				if(null != myTextList && myTextList.MetaObject.ProjectHandle == iProjectHandle)
				{
					if(myTextList.MetaObject.ObjectGuid.Equals(objectGuid))
					{
						_textListAdapter = new NonExistingTextListAdapter(objectName);
						bTextListReplaced = true;
					}
				}
			}
			catch(TextListNotFoundException tlnfex)
			{
				bTextListReplaced = true;
				_textListAdapter = new NonExistingTextListAdapter(tlnfex.TextListName);
			}
			if(bTextListReplaced)
			{
				_alarmGroupObjectEditorModelListener.SetTextListName(_textListAdapter);
				_alarmGroupObjectEditorModelListener.SetTableModel(_alarmTreeTableModel);
			}
			LoadTextlists();
		}

		/// <summary>
		/// Pushes the available storages to the view, then the storage the group currently
		/// references. A missing referenced storage is reported as an error and is not replaced by
		/// another one.
		/// </summary>
		private void LoadStorageObjects()
		{
			// This call also stores the array in _alarmStorageObjects, which the
			// AlarmStorageObjects property returns.
			IAlarmStorageObject[] availableStorageObjects = DetermineStorageObjects();
			_alarmGroupObjectEditorModelListener.SetStorageObjects(availableStorageObjects);

			//PRJ01791: do not change an existing storage or default storage this would result in a modification of the project!
			IAlarmStorageObject currentStorageObject = null;
			try
			{
				IAlarmGroupObject alarmGroup = AlarmGroupObjectToRead;
				currentStorageObject = alarmGroup.GetAlarmStorage(_nProjectHandle);
				_alarmGroupObjectEditorModelListener.StorageObjectChanged(currentStorageObject);
			}
			catch(AlarmStorageNotFoundException asnfex)
			{
				HandleAlarmStorageNotFoundException(asnfex);
			}
		}

		/// <summary>
		/// Builds adapters for all text lists in scope and sorts them by name with
		/// DefaultTextListAdapterComparer. When there are none, the previous list in the view is
		/// left unchanged. The current adapter is always pushed afterwards.
		/// </summary>
		private void LoadTextlists()
		{
			ITextListObject[] availableTextLists = DetermineTextlists();

			if(availableTextLists != null)
			{
				List<DefaultTextListAdapter> defaultTextListAdapterList = new List<DefaultTextListAdapter>();
				for (int i = 0; i < availableTextLists.Length; i++)
				{
					defaultTextListAdapterList.Add(new DefaultTextListAdapter(availableTextLists[i]));
				}
				// Sorting uses the nested comparer, which compares Name with string.CompareTo, so
				// the view shows the lists in culture-sensitive name order.
				defaultTextListAdapterList.Sort(new DefaultTextListAdapterComparer());
				DefaultTextListAdapter[] defaultTextListAdapters = defaultTextListAdapterList.ToArray();
				_alarmGroupObjectEditorModelListener.SetTextListNames(defaultTextListAdapters);
			}
			_alarmGroupObjectEditorModelListener.SetTextListName(_textListAdapter);
		}

		/// <summary>
		/// Reload the available alarm classes. Whenever there are new alarm classes added or removed, this method will be called.
		/// </summary>
		private void ReloadAlarmClasses()
		{
			//fix-anlage 1562194: reload and handover only when is already loaded
			_alarmClasses = DetermineAlarmClasses();

			// Before the first table model exists, the classes are only cached.
			// CreateAlarmsTableModel picks them up later from _alarmClasses and
			// _alarmClassNamespaces.
			if(_alarmTreeTableModel != null)
			{
				_alarmTreeTableModel.SetAlarmClasses(_alarmClasses, _alarmClassNamespaces.Values.ToList<string>());
				_alarmGroupObjectEditorModelListener.SetTableModel(_alarmTreeTableModel);
			}
		}

		/// <summary>
		/// Reacts only to changes in columns 0 and 1 of a text list row. It saves the text list if
		/// it is open in an editor, rebinds the adapter to the freshly read object, and refreshes
		/// the table. Nothing happens while a bulk modification runs.
		/// </summary>
		private void OnTextListRowChanged(object sender, TextListRowChangedEventArgs e)
		{
			if(_xInModifyingOperation)
			{
				return;
			}
			if (e.ColumnIndex == 0 || 1 == e.ColumnIndex)   //value or textID changed
			{
				bool bUpdate = false;
				try
				{
					ITextListObject myTextList = this.AlarmGroupObjectToRead.TextList;
					Guid myTextListGuid = null != myTextList ? myTextList.MetaObject.ObjectGuid : Guid.Empty;
					// A handle of 0 stands in when no text list exists. The null check in the next
					// condition then rejects that case anyway.
					int myTextListIndex = null != myTextList ? myTextList.MetaObject.ProjectHandle : 0;
					if (null != myTextList && myTextListIndex == e.ProjectHandle && myTextListGuid.Equals(e.ObjectGuid))
					{
						// if a textlist has changed, it should be saved if its open
						IEditorView[] editorViews = APEnvironment.Engine.Frame.GetEditorViews();
						if (editorViews != null)
						{
							bool bFoundEditor = false;
							int i = 0;
							// Linear search over the open editor views. On exit, i points at the
							// matching view, or equals the length when none matched.
							while (!bFoundEditor && i < editorViews.Length)
							{
								if (editorViews[i].Editor.ObjectGuid.Equals(myTextListGuid)
									&& editorViews[i].Editor.ProjectHandle == myTextListIndex)
								{
									bFoundEditor = true;
								}
								else
								{
									i++;
								}
							}
							if (bFoundEditor)
							{
								editorViews[i].Editor.Save(true);
							}
						}

						// Cast neccessary because otherwise we get an exception (2011-04-12)
						myTextList = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(myTextListIndex, myTextListGuid).Object;
						// The adapter is rebuilt from the object just re-read, so it reflects the
						// row change that triggered this handler.
						_textListAdapter = new DefaultTextListAdapter(myTextList);
						bUpdate = true;
					}
				}
				catch (TextListNotFoundException tlnfex)
				{
					// A missing text list is replaced by a name-only placeholder and reported as
					// an error. bUpdate stays false on this path, so the table model is not reset.
					_textListAdapter = new NonExistingTextListAdapter(tlnfex.TextListName);
					string stErrorMessage = String.Format(Strings.TextListNotFound_Error, tlnfex.TextListName);
					AddErrorMessage(stErrorMessage, EditorPosition.FB_WRITE_MISSING_TEXTLIST_TEXTLISTNAME);
				}
				if (bUpdate)
				{
					_alarmGroupObjectEditorModelListener.SetTableModel(_alarmTreeTableModel);
				}
			}
		}

		/// <summary>
		/// Detach and Attach change both the flag and the row-change subscription. Calls must
		/// alternate: two Attach calls in a row would subscribe the handler twice, and it would
		/// then run twice per event.
		/// </summary>
		public void DetachFromTextlistChangedEvent()
		{
			_xAttachedToTextlistChangedEvent = false;
			APEnvironment.TextListObjectChangeNotifier.TextListRowChanged -= new TextListRowEventHandler(OnTextListRowChanged);
		}

		public void AttachToTextlistChangedEvent()
		{
			_xAttachedToTextlistChangedEvent = true;
			APEnvironment.TextListObjectChangeNotifier.TextListRowChanged += new TextListRowEventHandler(OnTextListRowChanged);
		}
		
		#endregion Object Initialization and Cleanup

		#region common model interaction logic

		/// <summary>
		/// Returns a value which determines whether we can apply changes to the model object
		/// </summary>
		/// <value><c>true</c> if changes can be applied, otherwise <c>false</c></value>
		private bool CanApplyChange
		{
			// _bDuringReload comes from the base class. Every undoable change in this class checks
			// this property first, so edits made while the object is reloading are dropped.
			get { return !_bDuringReload && null != AlarmGroupObjectToRead; }
		}

		/// <summary>
		/// Maps the selected row indices to top-level nodes under the table's sentinel and drops
		/// empty nodes. It returns null, never an empty array, when nothing remains. For example,
		/// selection {0, 3} where row 3 is empty yields one node.
		/// </summary>
		private AlarmTreeTableNode[] SelectedNodes
		{
			get
			{
				AlarmTreeTableNode[] selectedNodes = null;
				if (_selectedAlarms != null && _selectedAlarms.Length > 0)
				{
					List<AlarmTreeTableNode> nodes = new List<AlarmTreeTableNode>();
					for (int i = 0; i < _selectedAlarms.Length; i++)
					{
						AlarmTreeTableNode node = (AlarmTreeTableNode)this._alarmTreeTableModel.Sentinel.GetChild(_selectedAlarms[i]);
						if (!node.IsEmpty)
						{
							nodes.Add(node);
						}
					}
					if (0 < nodes.Count)
					{
						selectedNodes = nodes.ToArray();
					}
				}

				return selectedNodes;
			}
		}

		///<summary>S.a. KomJ01111</summary>
		private IObservationType SelectedObservationType
		{
			// An observation type is returned only when exactly one non-empty node is selected.
			// With several nodes selected it returns null, which makes SelectedAlarmsChanged close
			// the detail view.
			get
			{
				AlarmTreeTableNode[] nodes = SelectedNodes;
				IObservationType selectedObservationType = null;
				if (nodes != null && 1 == nodes.Length)
				{
					selectedObservationType = nodes[0].Alarm.ObservationType;
				}

				return selectedObservationType;
			}
		}

		/// <summary>
		/// Collects the alarm class objects that the template collector finds for the group's
		/// application. Each read object maps to the placeholder string for its stub. The result is
		/// empty when the project or the edited object no longer exists.
		/// </summary>
		private Dictionary<IObject, string> GetAllAlarmClassObjects()
		{
			Dictionary<IObject, string> dMap = new Dictionary<IObject,string>();
			if(APEnvironment.ObjectMgr.ExistsProject(_nProjectHandle)
				&& APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
			{
				IAlarmGroupTemplateCollector alarmClassTemplateCollector = APEnvironment.AlarmGroupTemplateCollector;
				Guid guidApplication = AlarmConfigurationEditors.Common.Utils.GetApplicationGuid(_nProjectHandle, _objectGuid);
				foreach(IMetaObjectStub meta in alarmClassTemplateCollector.GetAllAlarmClassObject(_nProjectHandle, guidApplication))
				{
					IMetaObject metaToRead = APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ObjectGuid);
					Debug.Assert(null != metaToRead, "meta != null");
					if(! dMap.ContainsKey(metaToRead.Object))//false wenn ein Ergebnis doppelt vorkommt
					{
						dMap.Add(metaToRead.Object, alarmClassTemplateCollector.GetPlaceholder(meta));
					}
				}
			}
			return dMap;
		}

		private IAlarmClassObject[] DetermineAlarmClasses()
		{
			IAlarmClassObject[] availableAlarmClassesTmp = null;

			
			// Fetched before the namespace map is cleared, so the map only ever describes classes
			// from this one lookup.
			Dictionary <IObject, string> dmAlarmClassObj = GetAllAlarmClassObjects();
			_alarmClassNamespaces.Clear();
			// No classes at all yields an error message and a null result. CreateAlarmsTableModel
			// and the table model then receive null instead of an empty array.
			if (dmAlarmClassObj.Count == 0)
			{
				AddErrorMessage(Strings.NoAlarmClasses_Error, EditorPosition.ALARMGROUP);
			}
			else
			{
				IAlarmGroupObject alarmGroup = AlarmGroupObjectToRead;
				List<IAlarmClassObject> availableAlarmClasses = new List<IAlarmClassObject>();
				System.Collections.Hashtable ht = new System.Collections.Hashtable();	// key: LibManager.IClassIdentifier(class name) or ... ; value: null
				foreach(KeyValuePair<IObject, string> kvp in dmAlarmClassObj)
				{
					IObject alarmClassObj = kvp.Key;
					string ns = kvp.Value;
					// Uniqueness is judged on "namespace.name". For example, two objects both
					// resolving to "Lib.Warning" add only the first one found.
					string alarmClassName = ns + "." + alarmClassObj.MetaObject.Name;

					// A template group accepts both template and non-template classes. A
					// non-template group accepts only non-template classes. A null group accepts
					// nothing.
					if((alarmGroup is IAlarmGroupTemplateObject && alarmClassObj is IAlarmClassTemplateObject) || (null != alarmGroup && ! (alarmClassObj is IAlarmClassTemplateObject)))
					{
						if(!ht.ContainsKey(alarmClassName))
						{
							availableAlarmClasses.Add((IAlarmClassObject)alarmClassObj);
							_alarmClassNamespaces[(IAlarmClassObject)alarmClassObj] = ns;
							ht.Add(alarmClassName, null);
						}
					}
				}
				availableAlarmClassesTmp = availableAlarmClasses.ToArray();
			}
			return availableAlarmClassesTmp;
		}

		/// <summary>
		/// Gets all alarm storages in the project and keeps only those the base filter allows for
		/// this application or pool. The array is cached in _alarmStorageObjects, and the result is
		/// null rather than empty when none remain.
		/// </summary>
		private IAlarmStorageObject[] DetermineStorageObjects()
		{
			_alarmStorageObjects = null;
			List<IObject> availableStorageObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(_nProjectHandle, typeof (IAlarmStorageObject));
			availableStorageObjects = FilterMyApplicationOrPoolObjects(availableStorageObjects);
			if(availableStorageObjects.Count > 0)
			{
				_alarmStorageObjects = new IAlarmStorageObject[availableStorageObjects.Count];
				for(int i = 0; i < availableStorageObjects.Count; i++)
				{
					_alarmStorageObjects[i] = (IAlarmStorageObject)availableStorageObjects[i];
				}
			}
			return _alarmStorageObjects;
		}

		/// <summary>
		/// Same filtering as for storages, applied to text lists. The result is null when none
		/// remain, and LoadTextlists then skips updating the view's list.
		/// </summary>
		private ITextListObject[] DetermineTextlists()
		{
			ITextListObject[] tempAvailableTextLists = null;

			List<IObject> availableTextLists = APEnvironment.ObjectMgrUtilities.GetAllObjects(_nProjectHandle, typeof (ITextListObject));
			availableTextLists = FilterMyApplicationOrPoolObjects(availableTextLists);
			if(availableTextLists.Count > 0)
			{
				tempAvailableTextLists = new ITextListObject[availableTextLists.Count];
			    for (int i = 0; i < availableTextLists.Count; i++)
			    {
			        tempAvailableTextLists[i] = (ITextListObject)availableTextLists[i];
			    }
			}
			return tempAvailableTextLists;
		}

		#endregion common model interaction logic

		#region Standard table commands

		/// <param name="commandGuid">map a standard command to a GUID</param>
		/// <param name="bOnlyUndoRedo">determines whether only undo/redo-commands are checked</param>
		public override bool CanExecuteStandardCommand(Guid commandGuid, bool bOnlyUndoRedo)
		{
			// call the base class implementation first -> this one handles undo/redo
			if (base.CanExecuteStandardCommand(commandGuid, bOnlyUndoRedo) == true)
				return true;

			// Delete, copy and cut need at least one non-empty selected node. Paste only needs
			// some row index selected, including an empty row. Select-all is always allowed.
			if (Guids.EDIT_DELETE == commandGuid || Guids.EDIT_COPY == commandGuid || Guids.EDIT_CUT == commandGuid)
			{
				return null != SelectedNodes;
			}
			if (Guids.EDIT_PASTE == commandGuid)
			{
				return null != _selectedAlarms && 0 != _selectedAlarms.Length;
			}
			if (Guids.EDIT_SELECT_ALL == commandGuid)
			{
				return true;
			}
			return false;
		}

		/// <param name="commandGuid">map a standard command to a GUID</param>
		public override void ExecuteStandardCommand(Guid commandGuid)
		{
			// The base class runs first and handles undo/redo. The checks below add table-specific
			// commands and return after the first match.
			base.ExecuteStandardCommand(commandGuid);

			if (Guids.EDIT_DELETE == commandGuid)
			{
				Delete();
				return;
			}
			if(Guids.EDIT_COPY == commandGuid)
			{
				CopyToClipboard();
				return;
			}
			if(Guids.EDIT_CUT == commandGuid)
			{
				// Copying must come before deleting, because Delete removes the nodes that
				// CopyToClipboard reads from the selection.
				CopyToClipboard();
				Delete();
				return;
			}
			if(Guids.EDIT_PASTE == commandGuid)
			{
				PasteFromClipboard();
				return;
			}
			if(Guids.EDIT_SELECT_ALL == commandGuid)
			{
				SelectAll();
				return;
			}
		}

		/// <summary>
		/// All three input assistants share the scope GUID from GetIntellisenseScopeGuid. SetObject
		/// calls this, and ForceReinitIntellisense calls it again after the definition type
		/// changes.
		/// </summary>
		private void InitializeIntellisense()
		{
			Guid intellisenseScope = GetIntellisenseScopeGuid();
			_alarmGroupObjectEditorModelListener.InitializeIntellisenseDeactivationAlarmGroup(_nProjectHandle, intellisenseScope, InputAssistantHelper.DeactivationExpressionInputAssistant, InputAssistantHelper.DeactivationExpressionIntelliSense);
			_alarmGroupObjectEditorModelListener.InitializeIntellisenseAnyTypeObservation(_nProjectHandle, intellisenseScope, InputAssistantHelper.AnyTypeExpressionInputAssistant, InputAssistantHelper.AnyTypeExpressionIntelliSense);
			_alarmGroupObjectEditorModelListener.InitializeIntellisenseUserdefType(_nProjectHandle, intellisenseScope, InputAssistantHelper.UserDefTypeInputAssistant, InputAssistantHelper.UserDefTypeIntelliSense);

		}

		public override void SetObject(int nProjectHandle, Guid objectGuid)
		{
			// The base class sets the project handle and object GUID first. The intellisense setup
			// and text-list lookup below depend on them.
			base.SetObject(nProjectHandle, objectGuid);

			InitializeIntellisense();

			try
			{
				ITextListObject myTextList = AlarmGroupObjectToRead.TextList;
				// If the group has no text list, the previous adapter is kept and still pushed to
				// the view below.
				if (null != myTextList)
				{
					_textListAdapter = new DefaultTextListAdapter(myTextList);
				}
			}
			catch (TextListNotFoundException tlnfex)
			{
				_textListAdapter = new NonExistingTextListAdapter(tlnfex.TextListName);
				string stErrorMessage = String.Format(Strings.TextListNotFound_Error, tlnfex.TextListName);
				AddErrorMessage(stErrorMessage, EditorPosition.FB_WRITE_MISSING_TEXTLIST_TEXTLISTNAME);
			}
			_alarmGroupObjectEditorModelListener.SetTextListName(_textListAdapter);

			if(null == _projectStructure)
			{
				// is maintained by document
				_projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle);
			}
			else
			{
				// if current controller was re-used later
				_projectStructure.Changed -= ProjectStructure_OnProjectChanged;
			}
			// Removing the handler before adding it again keeps a single subscription when the
			// same controller gets a new object.
			if (null != _projectStructure)
			{
				_projectStructure.Changed += ProjectStructure_OnProjectChanged;
			}
		}

		/// <summary>
		/// Applies a new deactivation expression as an undoable action, but only when it differs.
		/// If no modifiable object is available, the old value is pushed back to the view so the
		/// edit appears reverted.
		/// </summary>
		public void DeactivationChanged(string stDeactivation)
		{
			if(CanApplyChange)
			{
				IAlarmGroupObject alarmGroup = AlarmGroupObjectToRead;
				if(alarmGroup.Deactivation != stDeactivation)
				{
					IAlarmGroupObject alarmGroupToModify = AlarmGroupObjectToModify;
					if(null == alarmGroupToModify)
					{
						_alarmGroupObjectEditorModelListener.DeactivationChanged(alarmGroup.Deactivation);
						return;
					}
					IUndoableAction changeDeactivationAction = new ChangeDeactivationAction(alarmGroupToModify.Deactivation, stDeactivation, this, _alarmGroupObjectEditorModelListener);
					ExecuteUndoableAction(changeDeactivationAction);
				}
			}
		}

		public void InstanceForAlarmDefinitionChanged(string stInstanceForAlarmDefinition)
		{
			if(CanApplyChange)
			{
				// The cast assumes a template group. The view offers this field only for
				// templates, and a non-template object would make the cast throw.
				IAlarmGroupTemplateObject alarmGroup = (IAlarmGroupTemplateObject)AlarmGroupObjectToRead;
				if(alarmGroup.InstanceForAlarmDefinition != stInstanceForAlarmDefinition)
				{
					IAlarmGroupTemplateObject alarmGroupToModify = (IAlarmGroupTemplateObject)AlarmGroupObjectToModify;
					if(null == alarmGroupToModify)
					{
						_alarmGroupObjectEditorModelListener.InstanceForAlarmDefinitionChanged(alarmGroup.InstanceForAlarmDefinition);
						return ;
					}
					IUndoableAction changeInstanceForAlarmDefinitionAction = new ChangeInstanceForAlarmDefinitionAction(alarmGroupToModify.InstanceForAlarmDefinition, stInstanceForAlarmDefinition, this, _alarmGroupObjectEditorModelListener);
					ExecuteUndoableAction(changeInstanceForAlarmDefinitionAction);
				}
			}
		}

		public void TypeForAlarmDefinitionChanged(string stTypeForAlarmDefinition)
		{
			if(CanApplyChange)
			{
				IAlarmGroupTemplateObject alarmGroup = (IAlarmGroupTemplateObject)AlarmGroupObjectToRead;
				if(alarmGroup.TypeForAlarmDefinition != stTypeForAlarmDefinition)
				{
					IAlarmGroupTemplateObject alarmGroupToModify = (IAlarmGroupTemplateObject)AlarmGroupObjectToModify;
					if(null == alarmGroupToModify)
					{
						_alarmGroupObjectEditorModelListener.TypeForAlarmDefinitionChanged(alarmGroup.TypeForAlarmDefinition);
						return ;
					}
					IUndoableAction changeTypeForAlarmDefinitionAction = new ChangeTypeForAlarmDefinitionAction(alarmGroupToModify.TypeForAlarmDefinition, stTypeForAlarmDefinition, this, _alarmGroupObjectEditorModelListener);
					ExecuteUndoableAction(changeTypeForAlarmDefinitionAction);

					// A changed definition type changes the context that intellisense works in, so
					// the object is saved and the assistants are rebuilt after the action.
					ForceReinitIntellisense();
				}
			}
		}

		public void SelectedAlarmsChanged(int[] selection)
		{
			// The selection is stored before SelectedObservationType is read, because that
			// property derives its result from this field.
			_selectedAlarms = selection;
			IObservationType observationType = this.SelectedObservationType;
			if(observationType == null)
			{
				_alarmGroupObjectEditorModelListener.ActivateDetailView(SubObject.SubObjectUndefined, null);
				return ;
			}
			// Switches the detail view to the panel that matches the single selected alarm's
			// observation type.
			ChangeAlarmObservationTypeTreeTableNodeAction.HandleObservationTypeChanged(observationType, _alarmGroupObjectEditorModelListener);
		}

		/// <summary>
		/// Treats null and non-null as different, and compares two non-null storages with Equals.
		/// For example, current null and new storage S produce a change from null to S. A missing
		/// current storage is reported and then counts as null.
		/// </summary>
		public void StorageObjectChanged(IAlarmStorageObject storageObject)
		{
			if(CanApplyChange)
			{
				IAlarmGroupObject alarmGroup = AlarmGroupObjectToRead;
				IAlarmStorageObject currentStorageObject = null;
				try
				{
					currentStorageObject = alarmGroup.GetAlarmStorage(_nProjectHandle);
				}
				catch (AlarmStorageNotFoundException asnfex)
				{
					HandleAlarmStorageNotFoundException(asnfex);
				}
				if((null == currentStorageObject && null != storageObject) ||
					(null != currentStorageObject && null == storageObject) ||
					(null != currentStorageObject && null != storageObject && !currentStorageObject.Equals(storageObject)))
				{
					IAlarmGroupObject alarmGroupToModify = AlarmGroupObjectToModify;
					if(null == alarmGroupToModify)
					{
						_alarmGroupObjectEditorModelListener.StorageObjectChanged(currentStorageObject);
						return ;
					}
					IUndoableAction changeAlarmStorageAction = new ChangeAlarmStorageAction(currentStorageObject, storageObject, this, _alarmGroupObjectEditorModelListener);
					ExecuteUndoableAction(changeAlarmStorageAction);
				}
			}
		}

		/// <summary>
		/// Uses the same rule as StorageObjectChanged: null versus non-null differs, and two lists
		/// are compared with Equals. In read-only mode the view is reset to the current list only
		/// when one exists; otherwise the selection is left as the user made it.
		/// </summary>
		public void TextListChanged(ITextListAdapter textListAdapter)
		{
			if(CanApplyChange)
			{
				IAlarmGroupObject alarmGroup = AlarmGroupObjectToRead;
				ITextListObject newTextList = textListAdapter.TextListObject;
				ITextListObject currentTextList = null;
				try
				{
					currentTextList = alarmGroup.TextList;
				}
				catch (TextListNotFoundException)
				{
				}
				if((null == currentTextList && null != newTextList) ||
					(null != currentTextList && null == newTextList) ||
					(null != currentTextList && null != newTextList && !currentTextList.Equals(newTextList)))
				{
					IAlarmGroupObject alarmGroupToModify = AlarmGroupObjectToModify;
					if(null == alarmGroupToModify)
					{
						if(null != currentTextList)
						{
							DefaultTextListAdapter tla = new DefaultTextListAdapter(currentTextList);
							_alarmGroupObjectEditorModelListener.SetTextListName(tla);
						}
						return ;
					}
					IUndoableAction changeTextListAction = new ChangeTextListAction(currentTextList, newTextList, this, _alarmGroupObjectEditorModelListener);
					ExecuteUndoableAction(changeTextListAction);
				}
			}
		}

		public void SortingChanged(int iSortColumn)
		{
			_alarmTreeTableModel.SortByColumn(iSortColumn);
		}

		public void SortingChangedInstanceAlarm(int iSortColumn)
		{
			_instanceAlarmsModel.SortByColumn(iSortColumn);
		}

		/// <summary>
		/// The first call only marks the table for initialisation; later calls rebuild it.
		/// </summary>
		public void UpdateAlarmInstanceTable()
		{
			if (this._bInitAlarmInstanceTable)
			{
				CreateAlarmsInstanceTableModel();
			}
			else
			{
				this._bInitAlarmInstanceTable = true;
			}
		}

		/// <summary>
		/// Each detail edit below follows one pattern: a Determine...Parameters helper fetches the
		/// typed observation and the single selected node, and both are passed as found, possibly
		/// null, to the action factory. Whatever the factory returns goes to ExecuteUndoableAction.
		/// </summary>
		public void ObservedExpressionChanged(ObservationType observationType, string stExpression)
		{
			AlarmTreeTableNode selectedNode = null;
			IExpressionObservation expressionObservation = null;
			DetermineExpressionUndoableParameters(out expressionObservation, out selectedNode);
			IUndoableAction changeObservedExpressionAction = ChangeObservedExpressionAction.CreateAction(expressionObservation, selectedNode, stExpression, this, _alarmGroupObjectEditorModelListener);
			ExecuteUndoableAction(changeObservedExpressionAction);
		}


		/// <summary>
		/// Applies to single-comparison observations. The operator adapter carries the chosen
		/// comparison operator into the action.
		/// </summary>
		public void CompareOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
		{
			AlarmTreeTableNode selectedNode = null;
			IUndoableAction compareOperatorChangedAction = null;
			ISingleComparisonObservation singleComparisonObservation = null;
			DetermineSingleComparisonUndoableParameters(out singleComparisonObservation, out selectedNode);
			compareOperatorChangedAction = ChangeSingleComparisonAction.CreateAction(singleComparisonObservation, selectedNode, operatorAdapter, this, _alarmGroupObjectEditorModelListener);
			ExecuteUndoableAction(compareOperatorChangedAction);
		}


		public void CompareExpressionChanged(ObservationType observationType, string stExpression)
		{
			AlarmTreeTableNode selectedNode = null;
			IUndoableAction compareExpressionChangedAction = null;
			ISingleComparisonObservation singleComparisonObservation = null;
			DetermineSingleComparisonUndoableParameters(out singleComparisonObservation, out selectedNode);
			compareExpressionChangedAction = ChangeExpressionToCompareAction.CreateAction(singleComparisonObservation, selectedNode, stExpression, this, _alarmGroupObjectEditorModelListener);
			ExecuteUndoableAction(compareExpressionChangedAction);
		}


		/// <summary>
		/// Only observations that support hysteresis yield a non-null typed observation here.
		/// </summary>
		public void HysteresisExpressionChanged(ObservationType observationType, string stExpression)
		{
			AlarmTreeTableNode selectedNode = null;
			IHysteresisSupportingObservation hysteresisSupportingObservation = null;
			DetermineHysteresisUndoableParameters(out hysteresisSupportingObservation, out selectedNode);
			IUndoableAction changeHysteresisAction = ChangeHysteresisAction.CreateAction(hysteresisSupportingObservation, selectedNode, stExpression, this, _alarmGroupObjectEditorModelListener);
			ExecuteUndoableAction(changeHysteresisAction);
		}


		/// <summary>
		/// The four bound handlers below all work on area observations and differ only in the
		/// action class and in whether an operator or an expression changes.
		/// </summary>
		public void LowerBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
		{
			AlarmTreeTableNode selectedNode = null;
			IAreaObservation areaObservation = null;
			DetermineAreaUndoableParameters(out areaObservation, out selectedNode);
			IUndoableAction lowerBoundOperatorChangedAction = ChangeLowerBoundComparisonAction.CreateAction(areaObservation, selectedNode, operatorAdapter, this, _alarmGroupObjectEditorModelListener);
			ExecuteUndoableAction(lowerBoundOperatorChangedAction);
		}

		public void LowerBoundExpressionChanged(ObservationType observationType, string stExpression)
		{
			AlarmTreeTableNode selectedNode = null;
			IAreaObservation areaObservation = null;
			DetermineAreaUndoableParameters(out areaObservation, out selectedNode);
			IUndoableAction lowerBoundExpressionChangedAction = ChangeLowerBoundExpressionAction.CreateAction(areaObservation, selectedNode, stExpression, this, _alarmGroupObjectEditorModelListener);
			ExecuteUndoableAction(lowerBoundExpressionChangedAction);
		}

		public void UpperBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
		{
			AlarmTreeTableNode selectedNode = null;
			IAreaObservation areaObservation = null;
			DetermineAreaUndoableParameters(out areaObservation, out selectedNode);
			IUndoableAction upperBoundOperatorChangedAction = ChangeUpperBoundComparisonAction.CreateAction(areaObservation, selectedNode, operatorAdapter, this, _alarmGroupObjectEditorModelListener);
			ExecuteUndoableAction(upperBoundOperatorChangedAction);
		}

		public void UpperBoundExpressionChanged(ObservationType observationType, string stExpression)
		{
			AlarmTreeTableNode selectedNode = null;
			IAreaObservation areaObservation = null;
			DetermineAreaUndoableParameters(out areaObservation, out selectedNode);
			IUndoableAction upperBoundExpressionChangedAction = ChangeUpperBoundExpressionAction.CreateAction(areaObservation, selectedNode, stExpression, this, _alarmGroupObjectEditorModelListener);
			ExecuteUndoableAction(upperBoundExpressionChangedAction);
		}

		/// <summary>
		/// The base class is disposed first, then every subscription is removed, so no events reach
		/// a controller whose view is gone.
		/// </summary>
		public override void PresentationLayerDisposed()
		{
			base.PresentationLayerDisposed();
			UnregisterEventHandler();
		}

		public IAlarmStorageObject[] AlarmStorageObjects
		{
			get { return _alarmStorageObjects; }
		}

		/// <summary>
		/// The prompt defaults to Cancel. The action runs only after an explicit OK and when the
		/// group can be modified.
		/// </summary>
		public void AddLatchVariable()
		{
			//prompt
			PromptResult result =  APEnvironment.MessageService.Prompt(Strings.AddLatchVariable_Message, PromptChoice.OKCancel,PromptResult.Cancel,"AddLatchVariable_Message");
			if (PromptResult.OK == result && this.CanApplyChange)
			{
				IAlarmGroupObject editableAlarmGroup = AlarmGroupObjectToModify;
				if (null != editableAlarmGroup)
				{
					IUndoableAction action = new AddLatchVariableAction(this, _alarmGroupObjectEditorModelListener);
					ExecuteUndoableAction(action);
				}
			}
		}

		public void RemoveLatchVariable(int iSelectedLatchVarIndex)
		{
			if(this.CanApplyChange)
			{
				IAlarmGroupObject editableAlarmGroup = AlarmGroupObjectToModify;
				// Only indices greater than 2 can be removed, so entries 0 to 2 stay.
				if (null!=editableAlarmGroup && 2 < iSelectedLatchVarIndex)
				{
					IUndoableAction action = new RemoveLatchVariableAction(this, _alarmGroupObjectEditorModelListener, iSelectedLatchVarIndex);
					ExecuteUndoableAction(action);
				} 
			}
		}

		public void AddMessage()
		{
			if (this.CanApplyChange)
			{
				IAlarmGroupObject editableAlarmGroup = AlarmGroupObjectToModify;
				if (null != editableAlarmGroup)
				{
					IUndoableAction action = new AddMessageAction(this, _alarmGroupObjectEditorModelListener);
					ExecuteUndoableAction(action);
				}
			}
		}

		public void RemoveMessage(int iSelectedMessageIndex)
		{
			if (this.CanApplyChange)
			{
				IAlarmGroupObject editableAlarmGroup = AlarmGroupObjectToModify;
				// Only indices of 2 or more can be removed, so entries 0 and 1 stay.
				if (null != editableAlarmGroup && 2 <= iSelectedMessageIndex)
				{
					IUndoableAction action = new RemoveMessageAction(this, _alarmGroupObjectEditorModelListener, iSelectedMessageIndex);
					ExecuteUndoableAction(action);
				}
			}
		}

		/// <summary>
		/// When the typed observation is non-null, SelectedObservationType has confirmed exactly
		/// one selected node, so nodes[0] exists. When edits are not allowed, the node stays null.
		/// </summary>
		private void DetermineExpressionUndoableParameters(out IExpressionObservation expressionObservation, out AlarmTreeTableNode selectedNode)
		{
			expressionObservation = this.SelectedObservationType as IExpressionObservation;
			selectedNode = null;
			if (null != expressionObservation && this.CanApplyChange)
			{
				AlarmTreeTableNode[] nodes = SelectedNodes;
				selectedNode = nodes[0];
			}
		}

		private void DetermineSingleComparisonUndoableParameters(out ISingleComparisonObservation singleComparisonObservation, out AlarmTreeTableNode selectedNode)
		{
			singleComparisonObservation = this.SelectedObservationType as ISingleComparisonObservation;
			selectedNode = null;
			if (null != singleComparisonObservation && this.CanApplyChange)
			{
				AlarmTreeTableNode[] nodes = SelectedNodes;
				selectedNode = nodes[0];
			}
		}

		private void DetermineHysteresisUndoableParameters(out IHysteresisSupportingObservation hysteresisSupportingObservation, out AlarmTreeTableNode selectedNode)
		{
			hysteresisSupportingObservation = this.SelectedObservationType as IHysteresisSupportingObservation;
			selectedNode = null;
			if (null != hysteresisSupportingObservation && this.CanApplyChange)
			{
				AlarmTreeTableNode[] nodes = SelectedNodes;
				selectedNode = nodes[0];
			}
		}

		private void DetermineAreaUndoableParameters(out IAreaObservation areaObservation, out AlarmTreeTableNode selectedNode)
		{
			areaObservation = this.SelectedObservationType as IAreaObservation;
			selectedNode = null;
			if (null != areaObservation && this.CanApplyChange)
			{
				AlarmTreeTableNode[] nodes = SelectedNodes;
				selectedNode = nodes[0];
			}
		}

		/// <summary>
		/// Stores the current latch-variable count on the editable object when it supports
		/// IAlarmGroupObject6. CreateAlarmsTableModel reads the value back when the group has no
		/// alarms.
		/// </summary>
		internal void UpdatePrevLatchVarCount()
		{
			IAlarmGroupObject6 editableAlarmGroup = this.GetObjectToModify().Object as IAlarmGroupObject6;
			if (null != editableAlarmGroup)
			{
				editableAlarmGroup.PrevLatchVarCount = _iCountLatchVariables;
			}
		}

		#endregion

		#region clipboard operation handling

		/// <summary>
		/// Deletes only when a modifiable object exists. The action receives both the raw indices
		/// and the filtered nodes, and this controller acts as both model and controller.
		/// </summary>
		private void Delete()
		{
			if(null != GetObjectToModify())
			{
				IUndoableAction command = new DeleteAlarmTreeTableNodeAction(this, _selectedAlarms, SelectedNodes, this, _alarmGroupObjectEditorModelListener);
				ExecuteUndoableAction(command);
			}
		}

		private void SelectAll()
		{
			_alarmGroupObjectEditorModelListener.SelectAll();
		}

		/// <summary>
		/// Checks the same "Alarms" clipboard format that PasteFromClipboard reads.
		/// </summary>
		private bool CanPaste()
		{
			return IsClipboardDataOfFormat("Alarms");
		}

		/// <summary>
		/// Copies the selected alarms together with the source text list, so a paste can carry
		/// their texts along. The text list is null when the group's list is missing. The wait
		/// cursor is reset in finally even if copying throws.
		/// </summary>
		private void CopyToClipboard()
		{
			AlarmTreeTableNode[] selectedNodes = SelectedNodes;
			if (null != selectedNodes)
			{
				IAlarm[] alarms = new IAlarm[selectedNodes.Length];
				for (int i = 0; i < selectedNodes.Length; i++)
				{
					alarms[i] = selectedNodes[i].Alarm;
				}
				try
				{
					_alarmGroupObjectEditorModelListener.ShowWaitCursor(true);
					ITextListObject sourceTextList = null;
					// Reads the base class's meta object directly. A non-group object leaves the
					// source text list null.
					IAlarmGroupObject alarmgroup = this._metaObject.Object as IAlarmGroupObject;
					if (null != alarmgroup)
					{
						try
						{
							sourceTextList = alarmgroup.TextList;
						}
						catch (TextListNotFoundException)
						{

						}
					}
					AlarmClipboardData data = new AlarmClipboardData(alarms, sourceTextList);
					CopyToClipboard(data);
				}
				finally
				{
					_alarmGroupObjectEditorModelListener.ShowWaitCursor(false);
				}
			}
		}

		/// <summary>
		/// The default target is index RowCount - 1, and a one-row table counts as empty. For
		/// example, with 4 rows the index is 3 and bTableNotEmpty is true. With exactly one
		/// selected node, the alarms go before that node's index instead.
		/// </summary>
		private void PasteFromClipboard()
		{
			try
			{
				_alarmGroupObjectEditorModelListener.ShowWaitCursor(true);
				IClipboardData iData = GetFromClipboard("Alarms");
				if (null != iData)
				{
					AlarmClipboardData data = iData as AlarmClipboardData;
					if (null != data && null != data.Alarms)
					{
						int iIndex = _alarmTreeTableModel.RowCount - 1;
						bool bPasteBeforeSelection = false;
						bool bTableNotEmpty = (_alarmTreeTableModel.RowCount > 1);

						AlarmTreeTableNode[] selectedNodes = SelectedNodes;
						if (null != selectedNodes && 1 == selectedNodes.Length)
						{
							bPasteBeforeSelection = true;
							// The selected node's own index within its parent is the insertion
							// point when pasting before the selection.
							iIndex = SelectedNodes[0].GetIndex(SelectedNodes[0]);
						}

						IUndoableAction action = new InsertAlarmTreeTableNodeAction(data.Alarms, data.TextList, iIndex, bPasteBeforeSelection, bTableNotEmpty, this, _alarmGroupObjectEditorModelListener);
						ExecuteUndoableAction(action);
					}
				}
			}
			finally
			{
				_alarmGroupObjectEditorModelListener.ShowWaitCursor(false);
			}
		}

		#endregion

		#region clipboard import handling

		/// <summary>
		/// This method will be called by the text tab.
		/// </summary>
		/// <param name="c">specifies when is it possible to paste into the detailview</param>
		/// <returns></returns>
		private bool IsEditableObjectNotAvailable(char c)
		{
			return null == AlarmGroupObjectToModify;
		}

		#endregion

		#region Properties and Public helper methods

		/// <summary>
		/// Returns current alarm configuration as alarm object collection in a read-only mode.
		/// </summary>
		public IAlarmGroupObject AlarmGroupObjectToRead
		{
			get
			{
				// Assumes the read object exists and is an alarm group. Otherwise the cast throws,
				// and every member that reads this property depends on that.
				IMetaObject metaObject = GetObjectToRead();
				Debug.Assert(null != metaObject);
				return (IAlarmGroupObject)metaObject.Object;
			}
		}

		/// <summary>
		/// Runs in this order: alarm classes, storages, text lists, image pool searcher,
		/// deactivation, main table, instance table, class handover, template fields, input
		/// callback. The table model must exist before ReloadAlarmClasses, or the classes are not
		/// handed over.
		/// </summary>
		protected override void LoadObjectForEditing()
		{
			_alarmClasses = DetermineAlarmClasses();	
			LoadStorageObjects();
			LoadTextlists();

			IImagePoolSearcher ips = APEnvironment.CreateImagePoolSearcher();
			try
			{
				// The searcher is initialised only when an application GUID is known. Any
				// initialisation failure is swallowed, and the searcher is still assigned
				// afterwards.
				if (_applObjectGuid != Guid.Empty)
				{
					ips.Initialize(_nProjectHandle, _applObjectGuid, true);
				}
			}
			catch
			{ }
			AlarmTreeTableModel.ImagePoolSearcher = ips;

			IAlarmGroupObject alarmGroup = AlarmGroupObjectToRead;
			_alarmGroupObjectEditorModelListener.DeactivationChanged(alarmGroup.Deactivation);

			IAlarm[] alarms = alarmGroup.Alarms;
			this.CreateAlarmsTableModel(alarms);

			// On the first load this is false, so the instance table is left to a later
			// UpdateAlarmInstanceTable call.
			if (_bInitAlarmInstanceTable)
			{
				CreateAlarmsInstanceTableModel();
			}
			_bInitAlarmInstanceTable = true;
			ReloadAlarmClasses();
			
			// Only template groups have the definition fields. Their current values are pushed so
			// the view shows them after loading.
			IAlarmGroupTemplateObject alarmGroupTemplate = alarmGroup as IAlarmGroupTemplateObject;
			if(null != alarmGroupTemplate)
			{
				_alarmGroupObjectEditorModelListener.InstanceForAlarmDefinitionChanged(alarmGroupTemplate.InstanceForAlarmDefinition);
				_alarmGroupObjectEditorModelListener.TypeForAlarmDefinitionChanged(alarmGroupTemplate.TypeForAlarmDefinition);
			}
			_alarmGroupObjectEditorModelListener.SetUserInputCallback(IsEditableObjectNotAvailable);
		}

		/// <summary>
		/// Returns the GUID of the Application or Namespace concerned with this alarm configuration.
		/// </summary>
		/// <remarks>
		/// This GUID is used to determine the LibraryManager repositories available during intellisense.
		/// </remarks>
		/// <returns>The object GUID of the <see cref="IApplicationObject">Application</see> or
		/// <see cref="ISourceObject">Namespace</see> containing this alarm configuration.</returns>
		public Guid GetIntellisenseScopeGuid()
		{
			// determine the Guid of the Application object, which contains the Alarm Configuration
			// Fix 0056731 ( Alarm configuration editor can not connect to the target when the alarm config. is located within a Pool library )
			if (AlarmGroupObjectToRead is IAlarmGroupTemplateObject)
			{
				Guid applicationGuid = AlarmConfigurationEditors.Common.Utils.GetApplicationGuid(this.ProjectHandle, AlarmGroupObjectToRead.MetaObject.ObjectGuid);
				if (! applicationGuid.Equals(Guid.Empty))
				{
					return _objectGuid;
				}
				//else: pool object has no application so we create a misbehaving GUID
				//otherwise there could result an preg (switching off and on is sometimes necessary)
				return GuidHelper.CreateNameBasedGuid(PLUGIN_GUID_ALARM_CONFIGURATION_OBJECT, AlarmGroupObjectToRead.MetaObject.ObjectGuid, "AlarmGroupFB");
			}

			//fix: ONLY use ApplicationGuid (because \Pool Editing is broken (bug 0032161)
			return AlarmConfigurationEditors.Common.Utils.GetApplicationGuid(_nProjectHandle, _metaObject.ObjectGuid);
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Builds and installs a new main table model. Column counts come from the first alarm's
		/// lookup, so every alarm is assumed to share that layout. With no alarms, the stored count
		/// is used with a floor of 2: stored 0 gives 2, stored 5 gives 5.
		/// </summary>
		internal void CreateAlarmsTableModel(IAlarm[] alarms)
		{
			//1. determine how many latch vars and messages must be adjust according to 
			//   existing alarmconfiguratiobobject
			//2) handle template definitions
			if (null != alarms && 0<alarms.Length)
			{
				IAlarmColumnLookup2 lookup = AlarmConfigurationEditors.Common.Utils.GetAlarmColumnLookup(alarms[0]);
				_iCountLatchVariables = lookup.CountLatchVariables;
				_iCountMessageIDs = lookup.CountMessageColumns;
			}
			else
			{
				IAlarmGroupObject6 alarmGroup6 = AlarmGroupObjectToRead as IAlarmGroupObject6;
				if (null != alarmGroup6)
				{
					_iCountLatchVariables = Math.Max(2, alarmGroup6.PrevLatchVarCount);
				}
			}

			Guid guidIntellisenseScope = this.GetIntellisenseScopeGuid();

			_alarmTreeTableModel = new AlarmTreeTableModel(_possibleObservationTypes, _alarmClasses, _alarmClassNamespaces.Values.ToList<string>(),
				alarms, this, _alarmGroupObjectEditorModelListener, _nProjectHandle, guidIntellisenseScope, _metaObject.ObjectGuid,
				InputAssistantHelper.DeactivationExpressionInputAssistant,
				InputAssistantHelper.DeactivationExpressionIntelliSense,
				InputAssistantHelper.LatchVariableInputAssistant,
				InputAssistantHelper.LatchVariableIntelliSense);
			// Column 0 is the default sort before the model is handed to the view.
			SortingChanged(0);
			_alarmGroupObjectEditorModelListener.SetTableModel(_alarmTreeTableModel);

			// The model's add and change events are subscribed right after it is created, so edits
			// in the new table reach OnAlarmAdded and OnAlarmChanged.
			AttachToModel();

			// The generator is cleared and then marks every numeric alarm ID. For example, IDs
			// "1", "5" and "x" mark 1 and 5, and "x" is skipped because long.TryParse fails.
			_alarmIDGenerator.Reset();
			if(null != alarms)
			{
				for(int j = 0; j < alarms.Length; j++)
				{
					long uAlarmIDCandidate = 0;
					if (long.TryParse(alarms[j].ID, out uAlarmIDCandidate))
					{
						_alarmIDGenerator.Use(uAlarmIDCandidate);
					}
				}
			}
		}

		/// <summary>
		/// Creates tablemodel for Alarm-Instances
		/// </summary>
		internal void CreateAlarmsInstanceTableModel()
		{
			if (!_alarmGroupObjectEditorModelListener.InstanceAlarmTableIsVisible)
			{
				return;
			}

			if (IsAlarmGroupTemplate())
			{
				return;
			}

			//Fix 0029358
			IMetaObject alarmgroupinstance = GetObjectToRead();


			/* Fix 0045511: Erhöhte Nutzung des ObjectMgrUtilities performanceintensiv
			 * ObjectMgrUtilities liefert Objekt des ersten Oberknotens der den Parameter typeof(IAlarmConfiguration...) akzeptiert 
			 * Workaround. 
			 * nutzen der ObjectMgrUtilities um die Objekt GUIDs der Instancen (Applikation oder Pool) zu finden
			 * Verwenden der IObjectManager-Schnittstellen-Methoden von Application und Pool um die konkreten Objekte zu finden */
			IMetaObjectStub alarmconfig = APEnvironment.ObjectMgrUtilities.FindOwningObject(alarmgroupinstance.ProjectHandle, alarmgroupinstance.ObjectGuid, typeof(IAlarmConfigurationObject3));
			IMetaObject metaconfig = null;
			if (null != alarmconfig)
			{
				metaconfig = APEnvironment.ObjectMgr.GetObjectToRead(alarmconfig.ProjectHandle, alarmconfig.ObjectGuid);
			}

			// mgr is null when there is no owning configuration, or when the object read does not
			// implement IAlarmConfigurationObject3.
			IAlarmInstanceManager mgr = ((metaconfig != null) ? (metaconfig.Object as IAlarmConfigurationObject3) : null)?.AlarmInstanceManager;

			/*End of fix 0045511*/



			List<IAlarmInstance> instances = new List<IAlarmInstance>();

			if(null != mgr)
			{
				foreach(IAlarmInstance alarminstance in mgr.AlarmInstances)
				{
					// Each instance resolves its alarm group within the configuration's project.
					// The match below then compares it with this editor's object by GUID and
					// project handle.
					IAlarmGroupObject alarmgroup1 = alarminstance.GetAlarmGroupInstance(metaconfig.ProjectHandle, metaconfig.ObjectGuid);
					if (alarminstance.CreateAlarm &&
						alarmgroup1.MetaObject.ObjectGuid == alarmgroupinstance.ObjectGuid &&
						alarmgroup1.MetaObject.ProjectHandle == alarmgroupinstance.ProjectHandle)
					{
						instances.Add(alarminstance);
					}
				}
			}
			this._instanceAlarmsModel = new AlarmInstanceTreeTableModel(instances, metaconfig);
			_alarmGroupObjectEditorModelListener.SetInstanceAlarmsTableModel(_instanceAlarmsModel);
		}

		#endregion Helper Methods

		#region Implementation

		#region UndoProcessor notifications

		/// <summary>
		/// The view is focused only when the undone or redone action reports an EditorPosition as
		/// its result.
		/// </summary>
		private void OnActionUndoneOrRedone(object sender, UndoEventArgs e)
		{
			if (e.Result is EditorPosition)
			{
				EditorPosition changePosition = (EditorPosition)e.Result;
				_alarmGroupObjectEditorModelListener.SetFocus(changePosition);
			}
		}

		#endregion UndoProcessor notifications

		#region common model helper methods

		/// <summary>
		/// Any exception while getting the modifiable object is swallowed and yields null. Callers
		/// treat null as read-only and skip their change or revert the view.
		/// </summary>
		public IAlarmGroupObject AlarmGroupObjectToModify
		{
			get
			{
				IAlarmGroupObject editable = null;
				try
				{
					IMetaObject metaObject = GetObjectToModify();
					if(null != metaObject)
					{
						editable = (IAlarmGroupObject) metaObject.Object;
					}
				}
				catch
				{
				}
				return editable;
			}
		}

		public AlarmTreeTableModel AlarmTreeTableModel
		{
			get { return _alarmTreeTableModel; }
		}

		public ITextListAdapter TextListAdapter
		{
			get
			{
				return _textListAdapter;
			}
			set
			{
				_textListAdapter = value;
			}
		}

		public IUniqueIdGenerator AlarmIDGenerator
		{
			get { return _alarmIDGenerator; }
		}

		/// <summary>
		/// Reads the IDs from the stored alarms, not from the generator, so unsaved generator state
		/// does not affect the result. Non-numeric IDs are skipped, and the result is null when the
		/// group has no alarm array.
		/// </summary>
		public long[] AlreadyUsedAlarmIDs
		{
			get
			{
				long[] alreadyUsedAlarmIDs = null;
				IAlarm[] alarms = AlarmGroupObjectToRead.Alarms;
				if(null != alarms)
				{
					List<long> listAlreadyUsedAlarmIDs = new List<long>();
					for(int i = 0; i < alarms.Length; i++)
					{
						long uAlarmIDCandidate = 0;
						if (long.TryParse(alarms[i].ID, out uAlarmIDCandidate))
						{
							listAlreadyUsedAlarmIDs.Add(uAlarmIDCandidate);
						}
					}
					alreadyUsedAlarmIDs = listAlreadyUsedAlarmIDs.ToArray();
				}
				return alreadyUsedAlarmIDs;
			}
		}

		public IAlarmClassObject[] AlarmClasses
		{
			get
			{
				return _alarmClasses;
			}
		}

		/// <summary>
		/// Read by CreateAlarmsTableModel and UpdatePrevLatchVarCount. The setter lets other
		/// classes adjust the count after a column is added or removed.
		/// </summary>
		public int CountLatchVariables
		{
			get
			{
				return _iCountLatchVariables;
			}
			set
			{
				_iCountLatchVariables = value;
			}
		}

		public int CountMessages
		{
			get
			{
				return _iCountMessageIDs;
			}
			set
			{
				_iCountMessageIDs = value;
			}
		}

		#endregion common model helper methods

		#region AlarmTreeTable methods

		/// <summary>
		/// Called after each new table model is created, so the current model's add and change
		/// events reach this controller.
		/// </summary>
		private void AttachToModel()
		{
			_alarmTreeTableModel.AlarmAdded += new AlarmTreeTableModel.AlarmEventHandler(OnAlarmAdded);
			_alarmTreeTableModel.AlarmChanged += new AlarmTreeTableModel.AlarmEventHandler(OnAlarmChanged);
		}

		private void DetachFromModel()
		{
			if(null != _alarmTreeTableModel)
			{
				_alarmTreeTableModel.AlarmAdded -= new AlarmTreeTableModel.AlarmEventHandler(OnAlarmAdded);
				_alarmTreeTableModel.AlarmChanged -= new AlarmTreeTableModel.AlarmEventHandler(OnAlarmChanged);
			}
		}

		/// <summary>
		/// A new row is recorded as an undoable action only when the group can be modified. If the
		/// first value entered was the observation type (column 1), the detail view switches to
		/// that type as well.
		/// </summary>
		private void OnAlarmAdded(AlarmTreeTableNode node, int iRow, int iCol, object value)
		{
			if (null != AlarmGroupObjectToModify)
			{
				IUndoableAction action = new AddAlarmTreeTableNodeAction(this, node, iCol, value, this, _alarmGroupObjectEditorModelListener);
				ExecuteUndoableAction(action);

				if (1==iCol && null!=node.Alarm)
				{
					ChangeAlarmObservationTypeTreeTableNodeAction.HandleObservationTypeChanged(node.Alarm.ObservationType, _alarmGroupObjectEditorModelListener);
				}
			}
		}

		/// <summary>
		/// Fixed columns map as 0 ID, 1 observation type, 2 detail, 3 deactivation, 4 alarm class,
		/// 5 message. Any other column is resolved dynamically, and a null action is skipped.
		/// </summary>
		private void OnAlarmChanged(AlarmTreeTableNode node, int iRow, int iCol, object value)
		{
			IUndoableAction action;
			// 1st: standard columns
			switch(iCol)
			{
				case 0:
					action = ChangeAlarmIDTreeTableNodeAction.CreateAction(node, iCol, value, this, _alarmGroupObjectEditorModelListener);
					break;
				case 1:
					action = ChangeAlarmObservationTypeTreeTableNodeAction.CreateAction(node, iCol, value, this, _alarmGroupObjectEditorModelListener);
					break;
				case 2:
					action = ChangeAlarmDetailTreeTableNodeAction.CreateAction(node, iCol, value, this, _alarmGroupObjectEditorModelListener);
					break;
				case 4:
					action = ChangeAlarmClassTreeTableNodeAction.CreateAction(node, iCol, value, this, _alarmGroupObjectEditorModelListener);
					break;
				case 5:
					action = ChangeAlarmMessageTreeTableNodeAction.CreateAction(node, iCol, value, this, _alarmGroupObjectEditorModelListener);
					break;
				case 3:
					action = ChangeAlarmDeactivationTreeTableNodeAction.CreateAction(node, iCol, value, this, _alarmGroupObjectEditorModelListener);
					break;
				default:
					//2nd: dynamic columns
					action = CreateUndoableActionAlarmTableColumn(node, iCol, value);
					break;
			}

			if(null != action)
			{
				ExecuteUndoableAction(action);
			}
		}

		/// <summary>
		/// Dynamic columns like time or latch variables
		/// </summary>
		/// <param name="node"></param>
		/// <param name="iCol"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private IUndoableAction CreateUndoableActionAlarmTableColumn(AlarmTreeTableNode node, int iCol, object value)
		{
			IUndoableAction action = null;
			IAlarmColumnLookup2 lookup = AlarmConfigurationEditors.Common.Utils.GetAlarmColumnLookup(node.Alarm);

			int iAlarmDelayTimeIndex = lookup.GetColumnIndex(AlarmProperty.AlarmDelayTime);
			int iConfirmationDelayTimeIndex = lookup.GetColumnIndex(AlarmProperty.ConfirmationDelayTime);
			int iHigherPrioIndex = lookup.GetColumnIndex(AlarmProperty.HigherPrio);

			//1st: special columns (own alarmproperty type) or (order is important)
			// - time
			// - latchvariable              "simulate" switch case { special columns...; default: if latch; if timestamp; }
			// - messageindex (must be handled before added messages
			// - addedmessages = default
			if (iCol == iAlarmDelayTimeIndex)
			{
				// The boolean selects which delay is changed: true for alarm delay here, false for
				// confirmation delay further down.
				action = ChangeAlarmDelayTimeTreeTableNodeAction.CreateAction(node, iCol, value, true, this, _alarmGroupObjectEditorModelListener);
			}
			else
			{
				int iVarIndex;
				if(lookup.IsLatchVariable(iCol, out iVarIndex))
				{
					// The latch variable's position from the lookup is narrowed to a byte for the
					// action.
					action = ChangeAlarmLatchVariableTreeTableNodeAction.CreateAction(node, iCol, value, (byte)iVarIndex, this, _alarmGroupObjectEditorModelListener);
				}
				else if(iCol == iHigherPrioIndex)
				{
					action = ChangeHigherPrioAlarmTreeTableNodeAction.CreateAction(node, iCol, value, this, _alarmGroupObjectEditorModelListener);
				}
				else
				{
					int iMessageIndex;
					if(lookup.IsMessageColumn(iCol, out iMessageIndex))
					{
						action = ChangeAlarmAdditionalMessageTreeTableNodeAction.CreateAction(node, iCol, iMessageIndex, value, this, _alarmGroupObjectEditorModelListener);
					}
					else if(iCol == iConfirmationDelayTimeIndex)
					{
						action = ChangeAlarmDelayTimeTreeTableNodeAction.CreateAction(node, iCol, value, false, this, _alarmGroupObjectEditorModelListener);
					}
				}
			}

			return action;
		}

		/// <summary>
		/// One missing storage produces both an editor error at the storage position and a message
		/// in the view carrying the same text.
		/// </summary>
		private void HandleAlarmStorageNotFoundException(AlarmStorageNotFoundException asnfex)
		{
			string stErrorMessage = String.Format(Strings.AlarmStorageNotFound_Error, asnfex.AlarmStorageName);
			AddErrorMessage(stErrorMessage, EditorPosition.FB_AS_MISSING_AS_AS_NAME);
			_alarmGroupObjectEditorModelListener.StorageObjectNotFound(stErrorMessage);
		}

		#endregion AlarmTreeTable methods

		#region FeedbackSolver

		/// <summary>
		/// Maps a control name to an EditorPosition. Deactivation and the user-defined type are
		/// checked first, whatever the observation type. After that, the first non-null cast wins
		/// in this order: change, digital, upper, lower, out-of-area, forbidden. An unknown control
		/// leaves the position invalid, and nothing is selected.
		/// </summary>
		public override void FocusGot(string stControl, int iCaretPosition)
		{
			EditorPosition editorPosition = EditorPosition.INAVLID;

			IObservationType observationType = this.SelectedObservationType;
			IChangeObservation changeObservation = observationType as IChangeObservation;
			IDigitalObservation digitalObservation = observationType as IDigitalObservation;
			IUpperLimitObservation upperLimitObservation = observationType as IUpperLimitObservation;
			ILowerLimitObservation lowerLimitObservation = observationType as ILowerLimitObservation;
			IOutOfAreaObservation outOfAreaObservation = observationType as IOutOfAreaObservation;
			IForbiddenAreaObservation forbiddenAreaObservation = observationType as IForbiddenAreaObservation;

			// A control name that does not fit the selected observation type leaves the position
			// at INAVLID, so no selection is sent.
			if("_deactivationControl".Equals(stControl))
			{
				editorPosition = EditorPosition.POWER;
			}
			else if("_ecUserdefType".Equals(stControl))
			{
				editorPosition = EditorPosition.FB_POWER_USERDEFBDTYPE;
			}
			else if (null != changeObservation)
			{
				if ("_tbExpression".Equals(stControl))
				{
					editorPosition = EditorPosition.FB_CONTROL_EXPRESSION;
				}
			}
			else if (null != digitalObservation)
			{
				switch (stControl)
				{
					case "_tbExpression":
						editorPosition = EditorPosition.FB_CONTROL_SINGLE_EXPRESSION;
						break;
					case "_tbCompareWith":
						editorPosition = EditorPosition.FB_CONTROL_SINGLE_COMPLEMENTARYVALUE;
						break;
				}
			}
			else if (null != upperLimitObservation)
			{
				switch (stControl)
				{
					case "_tbExpression":
						editorPosition = EditorPosition.FB_CONTROL_UPPER_EXPRESSION;
						break;
					case "_tbCompareWith":
						editorPosition = EditorPosition.FB_CONTROL_UPPER_LIMIT;
						break;
					case "_tbHysteresis":
						editorPosition = EditorPosition.FB_CONTROL_UPPER_HYSTERESIS;
						break;
				}
			}
			else if (null != lowerLimitObservation)
			{
				switch (stControl)
				{
					case "_tbExpression":
						editorPosition = EditorPosition.FB_CONTROL_LOWER_EXPRESSION;
						break;
					case "_tbCompareWith":
						editorPosition = EditorPosition.FB_CONTROL_LOWER_LIMIT;
						break;
					case "_tbHysteresis":
						editorPosition = EditorPosition.FB_CONTROL_LOWER_HYSTERESIS;
						break;
				}
			}
			else if (null != outOfAreaObservation)
			{
				switch (stControl)
				{
					case "_tbExpression":
						editorPosition = EditorPosition.FB_CONTROL_OUTOFAREA_EXPRESSION;
						break;
					case "_tbLowerBound":
						editorPosition = EditorPosition.FB_CONTROL_OUTOFAREA_LOWER_BOUND;
						break;
					case "_tbUpperBound":
						editorPosition = EditorPosition.FB_CONTROL_OUTOFAREA_UPPER_BOUND;
						break;
					case "_tbHysteresis":
						editorPosition = EditorPosition.FB_CONTROL_OUTOFAREA_HYSTERESIS;
						break;
				}
			}
			else if (null != forbiddenAreaObservation)
			{
				switch (stControl)
				{
					case "_tbExpression":
						editorPosition = EditorPosition.FB_CONTROL_FORBIDDENAREA_EXPRESSION;
						break;
					case "_tbLowerBound":
						editorPosition = EditorPosition.FB_CONTROL_FORBIDDENAREA_LOWER_BOUND;
						break;
					case "_tbUpperBound":
						editorPosition = EditorPosition.FB_CONTROL_FORBIDDENAREA_UPPER_BOUND;
						break;
					case "_tbHysteresis":
						editorPosition = EditorPosition.FB_CONTROL_FORBIDDENAREA_HYSTERESIS;
						break;
				}
			}

			if(EditorPosition.INAVLID != editorPosition)
			{
				long iSelectionIdentifier = 0;

				// The deactivation position is sent on its own. Every other position is combined
				// by bitwise OR with a position computed from the first selected alarm's ID hash,
				// so the selection identifies that row.
				if(EditorPosition.POWER == editorPosition)
				{
					iSelectionIdentifier = (long)editorPosition;
				}
				else
				{
					AlarmTreeTableNode[] nodes = SelectedNodes;
					if(null != nodes && nodes.Length > 0)
					{
						IAlarm alarm = nodes[0].Alarm;
						EditorPosition alarmEditorPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.ALARM_ALARMS, alarm.ID.GetHashCode(), (byte)EmbeddedAlarmPositions.Alarm);
						iSelectionIdentifier = (long)(editorPosition | alarmEditorPosition);
					}
					else
					{
						iSelectionIdentifier = (long)editorPosition;
					}
				}
				_alarmGroupObjectEditorModelListener.SetSelection(iSelectionIdentifier, 0);
			}
		}

		/// <summary>
		/// For the observation column with a caret of 0 or more, it parses the shown details text
		/// to find the part the caret is in, then calls the control-name overload. Any other column
		/// selects the cell position from the alarm ID hash and the column index. Nothing happens
		/// without a selected node.
		/// </summary>
		public override void FocusGot(EmbeddedSubelement eWhichTable, int iRow, int iColumn, int iCaretPosition)
		{
			IEditorPositionCalculator2 calculator = APEnvironment.EditorPositionCalculator;

			AlarmTreeTableNode[] nodes = SelectedNodes;
			if(null != nodes && nodes.Length > 0)
			{
				IAlarm alarm = nodes[0].Alarm;
				AlarmProperty property = AlarmConfigurationEditors.Common.Utils.GetAlarmColumnLookup(alarm).GetProperty(iColumn);
				if(AlarmProperty.Observation == property && 0 <= iCaretPosition)
				{
					IObservationType observationType = this.SelectedObservationType;
					IChangeObservation changeObservation = observationType as IChangeObservation;
					IDigitalObservation digitalObservation = observationType as IDigitalObservation;
					IUpperLimitObservation upperLimitObservation = observationType as IUpperLimitObservation;
					ILowerLimitObservation lowerLimitObservation = observationType as ILowerLimitObservation;
					IOutOfAreaObservation outOfAreaObservation = observationType as IOutOfAreaObservation;
					IForbiddenAreaObservation forbiddenAreaObservation = observationType as IForbiddenAreaObservation;

					string stDetails = null;
					try
					{
						// Defaults to an empty string so FindOperator always gets a string. The
						// empty value remains both for a null type and for incomplete
						// configurations.
						stDetails = string.Empty;
						if(null != observationType)
						{
							// The Details property does now set the error level, however it does throw exceptions
							// when the configuration is incomplete for legacy behaivior reasons. In this case we get the to-be stored details from the observation
							// by setting the details to an empty string.
							stDetails = observationType.Details;
						}
					}
					catch (IncompleteConfigurationException)
					{
						stDetails = string.Empty;
					}

					if(null != changeObservation)   // ChangeObservation
					{
						// Change observations have only an expression field, so every caret
						// position maps to it.
						FocusGot("_tbExpression", iCaretPosition);
						return;
					}
					else if(null != digitalObservation)   // DigitalObservation
					{
						int iValue1StartIndex = 0;
						int iValue2StartIndex = 0;
						// A caret at or after the second index selects the compare field, and a
						// caret at or before the first index selects the expression. A caret
						// strictly between the two selects nothing.
						if (AlarmConfigurationEditors.Common.Utils.FindOperator(stDetails, out iValue1StartIndex, out iValue2StartIndex, " = ", " <> "))
						{
							if (iValue2StartIndex <= iCaretPosition)
							{
								FocusGot("_tbCompareWith", iCaretPosition);
								return;
							}
							if (iCaretPosition <= iValue1StartIndex)
							{
								FocusGot("_tbExpression", iCaretPosition);
								return;
							}
						}
					}
					else if(null != upperLimitObservation)   // UpperLimitObservation
					{
						int iValue1StartIndex = 0;
						int iValue2StartIndex = 0;
						if (AlarmConfigurationEditors.Common.Utils.FindOperator(stDetails, out iValue1StartIndex, out iValue2StartIndex, " > ", " >= "))
						{
							if (iValue2StartIndex <= iCaretPosition)
							{
								FocusGot("_tbCompareWith", iCaretPosition);
								return;
							}
							if (iCaretPosition <= iValue1StartIndex)
							{
								FocusGot("_tbExpression", iCaretPosition);
								return;
							}
						}
					}
					else if(null != lowerLimitObservation)   // LowerLimitObservation
					{
						int iValue1StartIndex = 0;
						int iValue2StartIndex = 0;
						if (AlarmConfigurationEditors.Common.Utils.FindOperator(stDetails, out iValue1StartIndex, out iValue2StartIndex, " < ", " <= "))
						{
							if (iValue2StartIndex <= iCaretPosition)
							{
								FocusGot("_tbCompareWith", iCaretPosition);
								return;
							}
							if (iCaretPosition <= iValue1StartIndex)
							{
								FocusGot("_tbExpression", iCaretPosition);
								return;
							}
						}
					}
					else if(null != outOfAreaObservation || null != forbiddenAreaObservation)   // OutOfAreaObservation or ForbiddenAreaObservation
					{
						int iAndStartIndex = 0;
						int iAndEndIndex = 0;
						// Area details are split at " AND ", and each side is searched for "<" or
						// "<=". The right-hand indices are shifted by iAndEndIndex so they refer
						// to the whole string: for example, an operator at 3 in the right part
						// with iAndEndIndex 12 lies at 15.
						if (AlarmConfigurationEditors.Common.Utils.FindOperator(stDetails, out iAndStartIndex, out iAndEndIndex, " AND "))
						{
							string stLeftSubString = stDetails.Substring(0, iAndStartIndex);
							string stRightSubString = stDetails.Substring(iAndEndIndex);
							int iLeftLowerStartIndex = 0;
							int iLeftLowerEndIndex = 0;
							int iRightUpperStartIndex = 0;
							int iRightUpperEndIndex = 0;
							if (AlarmConfigurationEditors.Common.Utils.FindOperator(stLeftSubString, out iLeftLowerStartIndex, out iLeftLowerEndIndex, "<", "<=") &&
								AlarmConfigurationEditors.Common.Utils.FindOperator(stRightSubString, out iRightUpperStartIndex, out iRightUpperEndIndex, "<", "<="))
							{
								iRightUpperStartIndex += iAndEndIndex;
								iRightUpperEndIndex += iAndEndIndex;
								// Checked in order: after the right operator selects the upper
								// bound, between the AND and the right operator selects the
								// expression, between the left operator and the AND also selects
								// the expression, and before the left operator selects the lower
								// bound.
								if (iRightUpperEndIndex <= iCaretPosition)
								{
									FocusGot("_tbUpperBound", iCaretPosition);
									return;
								}
								if (iAndEndIndex <= iCaretPosition && iCaretPosition <= iRightUpperStartIndex)
								{
									FocusGot("_tbExpression", iCaretPosition);
									return;
								}
								if (iLeftLowerEndIndex <= iCaretPosition && iCaretPosition <= iAndStartIndex)
								{
									FocusGot("_tbExpression", iCaretPosition);
									return;
								}
								if (iCaretPosition <= iLeftLowerStartIndex)
								{
									FocusGot("_tbLowerBound", iCaretPosition);
									return;
								}
							}
						}
					}
				}
				else
				{
					// The column index is narrowed to a byte as the sub-position within the
					// alarm's ID-based position.
					EditorPosition editorPosition = calculator.CalculateEditorPosition(EmbeddedSubelement.ALARM_ALARMS, alarm.ID.GetHashCode(), (byte)iColumn);
					_alarmGroupObjectEditorModelListener.SetSelection((long)editorPosition, 0);
				}
			}
		}

		#endregion FeedbackSolver

		#region Import

		/// <summary>
		/// Imports only when changes are allowed and both a modifiable group and an adapter with a
		/// text list object exist. Otherwise it logs an import error and returns. The current
		/// alarms and the current dump of the text list go into the action alongside the new
		/// content, so undo can restore both.
		/// </summary>
		internal void ImportAlarms(IAlarm[] newAlarms, string stNewTextListContent)
		{
			if (this.CanApplyChange)
			{
				IAlarmGroupObject editableAlarmGroup = this.AlarmGroupObjectToModify;
				ITextListObject editableTextList = null;

				if (null != this._textListAdapter && null != this._textListAdapter.TextListObject)
				{
					editableTextList = this._textListAdapter.TextListObject;
				}

				if (null == editableAlarmGroup)
				{
					//please be sure that something like this will be impossible in the future
					APEnvironment.MessageStorage.AddMessage(Commands.Messages.ImportMessageCategory.Singleton, new Commands.Messages.AlarmImportMessage(Strings.ImportNoEditableAlarmgroupObject_Error, Severity.Error, -1, -1));
					return;
				}

				if (null == editableTextList)
				{
					//please be sure that something like this will be impossible in the future
					APEnvironment.MessageStorage.AddMessage(Commands.Messages.ImportMessageCategory.Singleton, new Commands.Messages.AlarmImportMessage(Strings.ImportNoEditableTextListObject_Error, Severity.Error, -1, -1));
					return;
				}

				IAlarm[] currentAlarms = editableAlarmGroup.Alarms;

				StringBuilder dumpBuilder = new StringBuilder();
				// The text list's Dump writes through this StringWriter into the builder, which
				// provides the text-list content to restore on undo.
				StringWriter stringWriter = new StringWriter(dumpBuilder);
				editableTextList.Dump(stringWriter);
				string stCurrentTextListContent = dumpBuilder.ToString();

				IUndoableAction action = new ImportAlarmsAction(currentAlarms, newAlarms, stCurrentTextListContent, stNewTextListContent, this, _alarmGroupObjectEditorModelListener);
				ExecuteUndoableAction(action);
			}
		}

		/// <summary>
		/// Returns the adapter's text list in modifiable form. If the meta object is not already
		/// the modifiable one, it is requested again from the object manager. It returns null when
		/// there is no adapter or list, and when any exception occurs.
		/// </summary>
		internal ITextListObject TextListObjectToModify
		{
			get
			{
				if (null != this._textListAdapter && null != this._textListAdapter.TextListObject)
				{
					try
					{
						IMetaObject metaObject = this._textListAdapter.TextListObject.MetaObject;
						if (null != metaObject)
						{
							if (metaObject.IsToModify == false)
							{
								metaObject = APEnvironment.ObjectMgr.GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
							}
							return (ITextListObject)metaObject.Object;
						}
						return null;
					}
					catch
					{
					}
				}
				return null;
			}
		}

		#endregion Import

		#region private methods

		/// <summary>
		/// Order matters: the object is saved first, then the input assistants are set up again,
		/// then the existing table model receives the new assistants. The table model must already
		/// exist at this point.
		/// </summary>
		private void ForceReinitIntellisense()
		{
			// fix: 0052785: Component intellisense error: No IN_OUT-Variable after changing
			this.Save(true);

			// Die Intellisense müssen jetzt, da sie das Objekt brauchen, zwingend hier initalisiert werden und nicht 
			// wie bisher erst in LoadObjectForEditing. Das hat Folgen.
			// 
			// Damit eine leere Alarmgruppe zuverlässig gespeichert werden kann, muss ITextFileSync.Update
			// aufgerufen werden. Dies wiedrum setzt voraus, dass 
			//  * mit dem Objekt gearbeitet werden kann (Initialize() wurde aufgerufen) 
			// und 
			//  * das Editor (re-)initialisiert wurde (IECToolBase.LoadFileIfNeccessary)
			// 
			// Dsie Intellisense wiederum verlangen aber, die Objekt initialisert zu haben.
			// 
			// wir müssen hier zwingend die Intelisense manuell initialisieren
			InitializeIntellisense();

			System.Diagnostics.Debug.Assert(_alarmTreeTableModel != null, "_alarmTreeTableModel != null");
			_alarmTreeTableModel.UpdateIntellisense(
				InputAssistantHelper.DeactivationExpressionInputAssistant,
				InputAssistantHelper.DeactivationExpressionIntelliSense,
				InputAssistantHelper.LatchVariableInputAssistant,
				InputAssistantHelper.LatchVariableIntelliSense);
		}
		#endregion private methods

		#region BulkOperations

		/// <summary>
		/// This method will be called by the table model.
		/// </summary>
		public void BeginBulkModification()
		{
			// While this is set, OnTextListRowChanged returns at once and
			// OnObjectMgr_ObjectModified skips rebuilding the adapter. Every call must be paired
			// with EndBulkModification, or text-list updates stay blocked.
			_xInModifyingOperation = true;
		}

		/// <summary>
		/// This method will be called by the table model.
		/// </summary>
		public void EndBulkModification()
		{
			_xInModifyingOperation = false;
		}

		#endregion BulkOperations
	#endregion

		#region Interface IComparer<DefaultTextListAdapter>
		/// <summary>
		/// Orders adapters by Name with string.CompareTo, which is culture-sensitive. LoadTextlists
		/// uses it to sort the list shown in the view.
		/// </summary>
		private class DefaultTextListAdapterComparer : IComparer<DefaultTextListAdapter>
		{
			public int Compare(DefaultTextListAdapter x, DefaultTextListAdapter y)
			{
				return x.Name.CompareTo(y.Name);
			}
		}
		#endregion
	}
}
