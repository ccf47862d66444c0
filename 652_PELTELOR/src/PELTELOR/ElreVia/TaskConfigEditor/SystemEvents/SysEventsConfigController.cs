namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents
{
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.ImplementationObject;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.POUObject;
	using PELTELOR.ElreVia.TaskConfigEditor.Common;
	using EEditorPosition = PELTELOR.ElreVia.TaskConfigEditor.Common.EEditorPosition;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.VarDeclObject;
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell","S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",Justification="Class cannot be divided into subclasses because of released interfaces")]	internal sealed class SysEventsConfigController : TaskConfigController, ISysEventsConfigViewListener
	{
		#region internal members
		/// <summary>
		/// Creates a new instance of class <see cref="SysEventsConfigController"/>
		/// </summary>
		/// <param name="sysEventsConfigModelListener">The system events configuration's model listener</param>
		internal SysEventsConfigController(ISysEventsConfigModelListener sysEventsConfigModelListener)
		{
			_sysEventsConfigModelListener = sysEventsConfigModelListener;
		}
		#endregion

		#region override
		/// <summary>
		/// Called when the action is undone or redone  
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">The event arguments</param>
		protected override void OnActionUndoneOrRedone(object sender, UndoEventArgs e)
		{
			// The undo result packs an editor position: bits 16-31 hold the event row and the low
			// bits hold the column kind; only results with any bit in 0xFF00 set carry a cell to
			// focus.
			EEditorPosition modifiertmp = (EEditorPosition)e.Result;
			if (0 != ((int)modifiertmp & 0xFF00)) {
				// Example: a result of 0x0003xxxx yields row 3; the mask keeps the sign bit from
				// spreading when the row value reaches bit 31.
				int eventPos = ((int)modifiertmp & unchecked((int)0xFFFF0000)) >> 16;
				// After masking only the column kind remains, so the switch compares plain
				// position values.
				modifiertmp &= EEditorPosition.PositionMask;
				// Column 5 shows the active flag and column 4 the handler function; any other kind
				// focuses column 0.
				int position = 0;
				switch(modifiertmp) {
				case EEditorPosition.Active:
					position = 5;
					break;
				case EEditorPosition.Function:
					position = 4;
					break;
				}
				_sysEventsConfigModelListener.FocusCell(eventPos, position);
			}
		}
		#endregion

		#region member properties
		/// <summary>
		/// Gets the Event table model
		/// </summary>
		public EventModel EventModel
		{ 
			get {return _eventModel;}
		}
		#endregion

		#region ISysEventsConfigViewListener Members

		/// <summary>
		/// Will be called when the configuration is loaded, shows the configuration.
		/// </summary>
		public void Initialize()
		{
			// when loading the configuration handle visibilty of the controls for online mode, set visibilty
			// to false
			_sysEventsConfigModelListener.SetVisible(EEditorPosition.OnlineReset, false);

			// create the table model for the list with the configured functions, this call will assign the 
			// model to the table	 control 
			_eventModel = new EventModel();
			// The model must exist before SetOwningEditor runs, because Refill clears and fills
			// it.
			_sysEventsConfigModelListener.SetTableModel(this._eventModel);
		}

		/// <summary>
		/// Initializes the controller with the given editor.
		/// </summary>
		/// <param name="editor">The given editor.</param>
		public override void SetOwningEditor(TaskConfigEditor editor)
		{
			base.SetOwningEditor(editor);

			// Insert the configured events into the list
			// get the target support information and check if 
			// there are proposals for the system events,
			ITaskConfigObject2 tco = editor.GetTaskConfigObject(false) as ITaskConfigObject2;
			// Targets that do not offer ITargetTaskInfo6 leave the supported-event list null,
			// which makes AddEvent do nothing and IsSupportedEvent return false for every event.
			ITargetTaskInfo6 tti6 = tco.GetITargetTaskInfo() as ITargetTaskInfo6;
			if (null != tti6) {
				_colTargetSysEvents = tti6.SystemEventList;
			}

			Refill();
		}

		/// <summary>
		/// Called when a new node in the tree was selected, the ISysEvent-object attached to this node contains the selected event.
		/// </summary>
		/// <param name="selectedNode">Selected node</param>
		public void EventNodeSelected(EventNode selectedNode)
		{
			_selectedEvent = selectedNode;
			SetEnabled();
		}

		/// <summary>
		/// Called when a new function should be added to the list, offers the selection of an event and its associated function as function to call.
		/// </summary>
		public void AddEvent()
		{
			// Without supported events from the target there is nothing to offer, so the dialog is
			// not shown at all.
			if (null == _colTargetSysEvents ||
				0 == _colTargetSysEvents.Count) {
				return;
			}
			if (TaskConfigToModify == null) {
				return;
			}

			// Allow only events which are supported by the target and 
			// are not already configured.
			// Collect this allowed events
			List<ISysEvent> newEventsSupported = new List<ISysEvent>();
			// Loop over all supported events
			List<ISysEvent> eventsInModel = _eventModel.GetEventList();
			// An event already configured in the model is left out, so each event can be
			// configured at most once; the comparison uses IsEqualEvent, not reference equality.
			foreach(ISysEvent syseventClone in _colTargetSysEvents) {
				bool bAllowed = true;
				foreach(ISysEvent sysevent in eventsInModel) {
					if (syseventClone.IsEqualEvent(sysevent)) {
						bAllowed = false;
						break;
					}
				}
				if (bAllowed) {
					newEventsSupported.Add(syseventClone);
				}
			}

			AddEventDialog dialog = new AddEventDialog(newEventsSupported);

			DialogResult result = _sysEventsConfigModelListener.ShowDialog(dialog);

			if (DialogResult.OK == result) {
				// The target's event is cloned so that setting the function name and active flag
				// does not change the shared entry in the supported-event list.
				ISysEvent syseventAdd = dialog.SelectedEvent.Clone() as ISysEvent;
				syseventAdd.FunctionToCallName = dialog.FunctionName;
				syseventAdd.Active = true;
				// The change runs as an undoable action, which calls back into
				// AddEvent(AddEventParams) to do the work; undo goes through
				// RemoveEvent(RemoveEventParams).
				IUndoableAction actionAddEvent = AddEventAction.CreateAction(new AddEventParams(syseventAdd, dialog.Factory, dialog.AddToApplication), this);
				ExecuteUndoableAction(actionAddEvent);
			}
		}

		/// <summary>
		/// Called when a new function should be added to the list, offers the selection of an event and its associated function as function to call.
		/// </summary>
		/// <param name="parameter">The parameter of the event</param>
		/// <returns>The index of the inserted item</returns>
		public int AddEvent(AddEventParams parameter)
		{
			// Add the new event to local memory.
			ITaskConfigObject4 tco4 = TaskConfigToModify;
			if (tco4 == null) {
				return -1;
			}

			// In some target versions you need a library for opening
			// the function event. Therefore island libraries from the
			// device description are loaded.
			ITargetTaskInfo6 tti6 = TargetTaskInfo;
			// Libraries that the target lists for system events are inserted before the handler
			// function is created, so the function's parameter type can resolve.
			if (null != tti6) {
				ICollection<string> stColl = tti6.SystemEventLibraries;
				if (null != stColl) {
					foreach (string stLib in stColl) {
						InsertLibrary(stLib);
					}
				}
			}
			if (!string.IsNullOrEmpty(parameter._syseventNew.Library)) {
				InsertLibrary(parameter._syseventNew.Library);
			}

			// Create a new POU if the event function does not exist
			if (!EventFunctionExits(parameter._syseventNew)) {
				// On redo, _deletedObject holds the function content saved at undo, so the
				// recreated function gets its earlier body back.
				CreateEventFunction(parameter._syseventNew, parameter._factory, parameter._bAddToApplication, parameter._deletedObject, parameter._syseventNew.FunctionToCallName);
			}

			// The list is read, changed and assigned back, so the task configuration object sees
			// the change through its setter.
			List<ISysEvent> list = tco4.SystemEventList;
			list.Add(parameter._syseventNew);
			tco4.SystemEventList = list;
			// Creates a new EventNode, the entry in the local memory...
			// Created BEFORE EventList.SetNewPositions() gets called!
			EventNode nodeNew = new EventNode(parameter._syseventNew, _eventModel, this);

			// Add the EventNode to the model
			this._eventModel.AddNode(nodeNew);

			// Trigger the table to display the new EventNode
			_sysEventsConfigModelListener.SelectNode(nodeNew);

			// set tree level and position numbers
			_eventModel.SetNewPositions();

			// Trigger the model to show the new EventNode
			_eventModel.RaiseChanged();

			// and finally commit all changes to ensure that other objects
			// know about the updates
			Save(true);
			// The returned index lets the undo framework focus the new row.
			return nodeNew.GetIndex();
		}

		/// <summary>
		/// Called when a function should be removed from the list.
		/// </summary>
		public void RemoveEvent()
		{
			// Removal is blocked while monitoring, matching the disabled Remove button in
			// SetEnabled.
			if (null != _selectedEvent &&
				false == _editor.Monitoring) {
				if (TaskConfigToModify == null) {
					return;
				}

				// With no handler function found the user is not asked, and the result stays No,
				// so only the event entry is removed.
				PromptResult promptResult = PromptResult.No;

				Guid guidEventFunction = FindEventFunction(_selectedEvent.SystemEvent.FunctionToCallName);
				if (Guid.Empty != guidEventFunction) {
					promptResult = APEnvironment.MessageService.Prompt(Helper.I18N("DeleteEventHandlerFunction"), PromptChoice.YesNoCancel, PromptResult.No, "DeleteEventHandlerFunction");
				}

				// User has chosen "Cancel"
				if (promptResult == PromptResult.Cancel) {
					return;
				}

				_selectedEvent.GetIndex();

				bool bDeleteEventHandlerFunction = false;
				IObject objectToRestoreOnUndo = null;
				bool bApplicationParent = false;

				// The function object and whether it sits under the application are kept so an
				// undo can recreate it in the same place with the same content.
				if (PromptResult.Yes == promptResult) {
					bDeleteEventHandlerFunction = true;
					if (Guid.Empty != guidEventFunction) {
						int project = APEnvironment.Engine.Projects.PrimaryProject.Handle;
						// A parent guid of Guid.Empty means the function sits at project level
						// rather than under an application.
						if (true) {	// Wrapped in block due to StyleCop finding SA1312 (non-camelcase-local-var)
							IMetaObject moFunction = APEnvironment.ObjectMgr.GetObjectToRead(project, guidEventFunction);
							objectToRestoreOnUndo = moFunction.Object;
							bApplicationParent = Guid.Empty != moFunction.ParentObjectGuid;
						}
					}
				}

				IUndoableAction actionRemoveEvent = RemoveEventAction.CreateAction(new RemoveEventParams(_selectedEvent.SystemEvent, bDeleteEventHandlerFunction, objectToRestoreOnUndo, bApplicationParent), this);
				ExecuteUndoableAction(actionRemoveEvent);
			}
		}

		/// <summary>
		/// Called when a function should be removed from the list.
		/// </summary>
		/// <param name="parameter">The parameter of the event</param>
		/// <returns>The position of the deleted entry</returns>
		public int RemoveEvent(RemoveEventParams parameter)
		{
			// Remove the event from local memory.
			ITaskConfigObject4 tco4 = TaskConfigToModify;
			if (tco4 == null) {
				return -1;
			}

			if (parameter._bDeleteEventHandlerFunction) {
				// The function is looked up again by name because it may have been renamed or
				// recreated since the action was built.
				Guid eventFunctionGuid = FindEventFunction(parameter._syseventAlreadyExisting.FunctionToCallName);
				int project = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				try {
					IMetaObject moFunction = APEnvironment.ObjectMgr.GetObjectToRead(project, eventFunctionGuid);
					// The object is stored in the parameters before removal so InsertEvent can
					// restore it on undo.
					parameter._deletedObject = moFunction.Object;
					APEnvironment.ObjectMgr.RemoveObject(project, eventFunctionGuid);
				}
				catch(Exception) {
					// A failed delete is reported but does not stop removal of the event entry.
					APEnvironment.MessageService.Error(Helper.I18N("UnableToDeleteEventHandlerFunction"), "UnableToDeleteEventHandlerFunction");
				}
			}

			// GetIndex returns -1 when the event is no longer in the configuration, and then the
			// list is left as is.
			int indexToRemove = this.GetIndex (parameter._syseventAlreadyExisting, tco4);
			if (0 <= indexToRemove) {
				List<ISysEvent> list = tco4.SystemEventList;
				list.RemoveAt(indexToRemove);
				tco4.SystemEventList = list;
			}

			// Get selected event/node from EventList
			int iPosition = this._eventModel.FindEventNode(parameter._syseventAlreadyExisting).GetIndex();
			// The row is stored so that undo reinserts the event at the same place.
			parameter._iPosition = iPosition;

			// Remove the node from the model
			this._eventModel.RemoveNode(iPosition);
			// set tree level and position numbers
			_eventModel.SetNewPositions();

			// ... and finally commit all changes to ensure that other objects
			// know about the updates
			Save(true);

			// Select the node previous the deleted one
			//Trigger the table to display EventList
			EventNode selectedNode = null;
			// Removing the first row (position 0) selects nothing.
			if (0 < iPosition) {
				selectedNode = this._eventModel.GetNode(iPosition - 1);
			}
			if (null != selectedNode) {
				_sysEventsConfigModelListener.SelectNode(selectedNode);
			}

			return iPosition;
		}
		/// <summary>
		/// Inserts an event.
		/// </summary>
		/// <param name="parameter">The parameter of the event</param>
		public int InsertEvent(RemoveEventParams parameter)
		{
			// Add the event from local memory.
			ITaskConfigObject4 tco4 = TaskConfigToModify;
			if (tco4 == null) {
				return -1;
			}

			// The function is recreated only if it was deleted together with the event and does
			// not exist again by now.
			if (parameter._bDeleteEventHandlerFunction && !EventFunctionExits(parameter._syseventAlreadyExisting)) {
				IEnumerable<IImplementationObjectFactory> factories = APEnvironment.CreateImplementationObjectFactories();
				if (factories != null) {
					IEnumerator<IImplementationObjectFactory> iEnum = factories.GetEnumerator();
					// The first available implementation factory is used; the saved object then
					// replaces its content in CreateEventFunction.
					iEnum.MoveNext();
					CreateEventFunction(parameter._syseventAlreadyExisting, iEnum.Current, parameter._bBelongsToApplication, parameter._deletedObject, parameter._syseventAlreadyExisting.FunctionToCallName);
				}
			}

			List<ISysEvent> list = tco4.SystemEventList;
			// The row position from RemoveEvent is used as the insert index in both the
			// configuration list and the model.
			list.Insert(parameter._iPosition, parameter._syseventAlreadyExisting);
			tco4.SystemEventList = list;

			// Creates a new EventNode, the entry in the local memory...
			// Created BEFORE EventList.SetNewPositions() gets called!
			EventNode nodeNew = new EventNode(parameter._syseventAlreadyExisting, _eventModel, this);

			// Add the EventNode to the model
			this._eventModel.InsertNode(parameter._iPosition, nodeNew);

			// Trigger the table to display the new EventNode
			_sysEventsConfigModelListener.SelectNode(nodeNew);

			// set tree level and position numbers
			_eventModel.SetNewPositions();

			// Trigger the model to show the new EventNode
			_eventModel.RaiseChanged();

			// and finally commit all changes to ensure that other objects
			// know about the updates
			Save(true);
			return parameter._iPosition;
		}

		/// <summary>
		/// Called when eventhandler should be opened
		/// </summary>
		public void OpenEventFunction()
		{
			if (null != _selectedEvent) {
				int project = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				Guid guidEventFunction = FindEventFunction(_selectedEvent.SystemEvent.FunctionToCallName);
				// Both checks are needed: the name can resolve to a guid whose object no longer
				// exists in the project.
				if (Guid.Empty != guidEventFunction &&
					APEnvironment.ObjectMgr.ExistsObject(project, guidEventFunction)) {
					IMetaObjectStub moFunction = APEnvironment.ObjectMgr.GetMetaObjectStub(project, guidEventFunction);
					if (moFunction != null) {
						APEnvironment.Engine.Frame.OpenEditorView(moFunction, Guid.Empty, null);
					}
				}
			}
		}

		/// <summary>
		/// Called when eventhandler information should be shown.
		/// </summary>
		public void ShowEventInformation()
		{
			if (null != _selectedEvent) {
				EventInfoDialog dialog = new EventInfoDialog(_selectedEvent.SystemEvent);
				_sysEventsConfigModelListener.ShowDialog(dialog);
			}
		}
		#endregion

		#region IMonitoringConfigViewListener Members

		/// <summary>
		/// Called when the monitoring reset button was pressed.
		/// </summary>
		public void OnlineReset()
		{
			_eventModel.OnlineReset();
		}
		#endregion

		#region IMonitoringCapableControllerListener members

		/// <summary>
		/// Starts the monitoring and displays the status information for an application
		/// </summary>
		/// <param name="guidApplication">Indicator for the application for which the monitoring should start, it is assumed that the monitoring is for the running configuration</param>
		public void StartMonitoring(Guid guidApplication)
		{
			// An empty application guid means there is nothing to monitor, so the view stays in
			// offline mode.
			if (Guid.Empty != guidApplication) {
				_eventModel.StartMonitoring(guidApplication);
				_sysEventsConfigModelListener.SetVisible(EEditorPosition.OnlineReset, true);
				_eventModel.RaiseChanged();
				// The first row is selected again because the table was redrawn for online values.
				SelectEvent(0);
				SetEnabled();
			}
		}

		/// <summary>
		/// Stops the monitoring and deletes the status information
		/// </summary>
		public void StopMonitoring()
		{
			// stopping of the monitoring is handled inside of the model
			_eventModel.StopMonitoring();
		}

		/// <summary>
		/// Called when the monitoring was stopped, to respond to some programmatically monitoring stop (e.g. disconnection from the target).
		/// </summary>
		public void MonitoringStopped()
		{
			// handle visibility of some controls, set them invisible
			_sysEventsConfigModelListener.SetVisible(EEditorPosition.OnlineReset, false);
			// update the table
			_eventModel.RaiseChanged();
			// check if a event is selected after update
			SelectEvent(0);
			// set buttons enabled
			SetEnabled();
		}
		#endregion

		#region public methods
		/// <summary>
		/// Checks if the given event is supported by the target.
		/// </summary>
		/// <param name="sysevent">The given event.</param>
		/// <returns>true: event is supported by target, false: event is not supported by target or target support information not available</returns>
		public bool IsSupportedEvent(ISysEvent sysevent)
		{
			// An empty or missing target list makes every event count as unsupported.
			if (null != _colTargetSysEvents &&
				0 < _colTargetSysEvents.Count) {
				foreach (ISysEvent syseventClone in _colTargetSysEvents) {
					if (syseventClone.IsEqualEvent(sysevent)) {
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		#region private methods
		/// <summary>
		/// Saves (commits) the changes to the engine.
		/// </summary>
		/// <param name="bCommit">Indicates if the changes should be committed (compiling occurs, toolbar is updated, dirty-flag is set)</param>
		private void Save(bool bCommit)
		{
			_editor.Save(bCommit);
		}

		/// <summary>
		/// Selects and focuses the rule that has arrived latest or the first
		/// </summary>
		/// <param name="sWhichEvent">Indicates which event receives the focus</param>
		public void SelectEvent(short sWhichEvent)
		{
			// Trigger the table to display new EventList
			EventNode selectedEvent = _eventModel.GetNodeByPosition(sWhichEvent);
			if (selectedEvent != null) {
				_sysEventsConfigModelListener.SelectNode(selectedEvent);
			}
		}

		/// <summary>
		/// Called when the list is updated in order to resort the list
		/// </summary>
		/// <param name="iWhichColumn">Indicates which column has been clicked</param>
		public void Sort(int iWhichColumn)
		{
			// sort the list
			this._eventModel.SortByColumn(iWhichColumn);

			// model has changed so update the configuration
			if (_editor.IsObjectToModify()) {
				// Sorting only reorders rows, so it is saved without a commit to avoid a second
				// compile.
				this.Save(false);	// Use false to avoid duplicate compilation
			}

			// Select the configured rule is still selected
			if (_selectedEvent != null) {
				_sysEventsConfigModelListener.SelectNode(_selectedEvent);
			}
		}
		/// <summary>
		/// Called when the view is shown.
		/// </summary>
		public void PresentationLayerCreated()
		{
			this._eventModel.UpdateColumnWidths(true);

			// Signatures are used to check the consistency of event function parameters
			APEnvironment.LanguageModelMgr.SignatureChanged += OnSignatureChanged;
			APEnvironment.LanguageModelMgr.SignatureInserted += OnSignatureChanged;
			APEnvironment.LanguageModelMgr.SignatureDeleted += OnSignatureChanged;
		}

		/// <summary>
		/// Called when the view is closed.
		/// </summary>
		public void PresentationLayerDestroyed()
		{
			this._eventModel.DeleteColumnWidths();

			// Removing a new delegate instance works because delegate removal matches by target
			// and method; without it a closed view would keep receiving events.
			APEnvironment.LanguageModelMgr.SignatureChanged -= OnSignatureChanged;
			APEnvironment.LanguageModelMgr.SignatureInserted -= OnSignatureChanged;
			APEnvironment.LanguageModelMgr.SignatureDeleted -= OnSignatureChanged;
		}
		/// <summary>
		/// Checks if a particular event function exists.
		/// </summary>
		/// <param name="sysevent">The given event</param>
		/// <returns>True if an event function exists</returns>
		public bool EventFunctionExits(ISysEvent sysevent)
		{
			return Guid.Empty != FindEventFunction(sysevent.FunctionToCallName);
		}

		/// <summary>
		/// Finds an event function with a particular name.
		/// </summary>
		/// <param name="stFunctionName">The name of the event function</param>
		/// <returns>The guid of the event function</returns>
		private Guid FindEventFunction(string stFunctionName)
		{
			// A null or empty name never matches a function, so Guid.Empty comes back without
			// asking the compile context.
			if (string.IsNullOrEmpty(stFunctionName)) {
				return Guid.Empty;
			}

			// Retrieve information for the main project.
			IMetaObject moTco = _editor.GetObjectToRead();
			IApplicationObject aoParent = Helper.FindApplicationObject(moTco);
			if (aoParent == null) {
				return Guid.Empty;
			}

			IPreCompileContext compileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(aoParent.MetaObject.ObjectGuid);
			if (compileContext != null) {
				IIdentifierInfo[] idInfoCollection = null;
				// Only the first identifier match is used, and only if its signature object still
				// exists in the primary project.
				idInfoCollection = compileContext.GetIdentifierInfo(moTco.ObjectGuid, stFunctionName);
				if ((idInfoCollection == null) || (idInfoCollection.Length == 0)) {
					return Guid.Empty;
				}

				int project = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				if ((idInfoCollection[0].Signature != null) && APEnvironment.ObjectMgr.ExistsObject(project, idInfoCollection[0].Signature.ObjectGuid)) {
					return idInfoCollection[0].Signature.ObjectGuid;
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Checks if the interface of an event function have changed against its event.
		/// </summary>
		/// <param name="sysevent">The given event</param>
		/// <returns>True if an event function exists and the event interface have changed</returns>
		public bool EventFunctionInterfaceChanged(ISysEvent sysevent)
		{
			// Every failed step returns true, so a missing name, application, compile context or a
			// non-unique signature all count as a changed interface.
			if (string.IsNullOrEmpty(sysevent.FunctionToCallName)) {
				return true;
			}

			// Retrieve information for the main project.
			IApplicationObject appObject = Helper.FindApplicationObject(_editor.GetObjectToRead());
			if (appObject == null) {
				return true;
			}

			IPreCompileContext compileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(appObject.MetaObject.ObjectGuid);
			if (compileContext == null) {
				return true;
			}

			ISignature[] sigCollection = compileContext.FindSignature(sysevent.FunctionToCallName);
			// Exactly one signature must match the name; overloads or no match count as changed.
			if ((sigCollection == null) || (sigCollection.Length != 1)) {
				return true;
			}

			IVariable[] varCollection = sigCollection[0].AllInputs;
			// The handler must take exactly one input, and its type must match ParameterStruct,
			// ignoring case.
			if ((varCollection == null) || (varCollection.Length != 1)) {
				return true;
			}

			if (varCollection[0].Type.ToString().ToUpper() != sysevent.ParameterStruct.ToUpper()) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Creates a new event function
		/// </summary>
		/// <param name="sysevent">The system event</param>
		/// <param name="factory">The implementation object factory</param>
		/// <param name="bToApplication">If true event function should be inserted into the application otherwise into the project.</param>
		private void CreateEventFunction(ISysEvent sysevent, IImplementationObjectFactory factory, bool bToApplication)
		{
			string stComment = Resources.CommentForImplicitEventFunction;

			// The handler receives the event data as a single VAR_IN_OUT parameter of the event's
			// parameter struct type.
			string stVarInput = string.Format("EventPrm: {0};", sysevent.ParameterStruct);

			string stHeader = stComment + Environment.NewLine + string.Format
				(
				"FUNCTION {0} : DWORD\n" +
				"VAR_IN_OUT\n" +
				"\t{1}\n" +
				"END_VAR\n" +
				"VAR\n" +
				"END_VAR\n",
				sysevent.FunctionToCallName,
				stVarInput
				);

			IPOUObject poNewEventFunction = APEnvironment.CreatePOUObject();
			((ITextVarDeclObject)poNewEventFunction.Interface).TextDocument.Text = stHeader;

			poNewEventFunction.Implementation = factory.Create();

			int project = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			Guid parentGuid = Guid.Empty;
			// With bToApplication false the parent stays Guid.Empty, which places the function at
			// project level.
			if (bToApplication) {
				parentGuid = Helper.GetApplicationGuid(_editor.GetObjectToRead());
			}

			// Add object to object manager
			Guid guidObject = APEnvironment.ObjectMgr.AddObject(project, parentGuid, Guid.NewGuid(), poNewEventFunction, sysevent.FunctionToCallName, -1);
			// Failing to add is only reported; callers carry on and still register the event.
			if (Guid.Empty == guidObject) {
				string stError = Helper.I18N("UnableToAddFunction");
				APEnvironment.MessageService.Error(stError, "UnableToAddFunction");
				return;
			}
		}


		/// <summary>
		/// Creates a new event function
		/// </summary>
		/// <param name="sysevent">The system event</param>
		/// <param name="factory">The implementation object factory</param>
		/// <param name="bToApplication">If true event function should be inserted into the application otherwise into the project.</param>
		/// <param name="objectForReplacement">The object for replacement or if null the arguments 'factory' and 'stEventFunctionName' are used</param>
		/// <param name="stEventFunctionName">The name of the event function for replacement</param>
		private void CreateEventFunction(ISysEvent sysevent, IImplementationObjectFactory factory, bool bToApplication, IObject objectForReplacement, string stEventFunctionName)
		{
			// Create event function.
			CreateEventFunction(sysevent, factory, bToApplication);

			// Check function for replacement.
			if (null != objectForReplacement) {
				// The newly created function is found by name and its content overwritten with the
				// saved object, which restores the body on undo or redo.
				Guid eventFunctionGuid = FindEventFunction(stEventFunctionName);
				if (Guid.Empty != eventFunctionGuid) {
					// Replace the function with the original one.
					int project = APEnvironment.Engine.Projects.PrimaryProject.Handle;
					IMetaObject2 moFunction = APEnvironment.ObjectMgr.GetObjectToModify(project, eventFunctionGuid) as IMetaObject2;
					if (moFunction != null) {
						moFunction.ReplaceObject(objectForReplacement);
						APEnvironment.ObjectMgr.SetObject(moFunction, true, null);
					}
				}
			}
		}

		/// <summary>
		/// Called when the name of the event function should change
		/// </summary>
		/// <param name="eventNode">the eventNode to which the changed function is connected</param>
		/// <param name="stNewFunctionName">the new function name</param>
		public void EventFunctionChanged(EventNode eventNode, string stNewFunctionName)
		{
			// Rename a event function
			string stOldFunctionName = null;
			bool bRenameOldEventFunction = false;
			bool bCreateNewEventFunction = false;
			IImplementationObjectFactory factoryForNewEventFunction = null;
			bool bAddToApplicationNewEventFunction = false;

			ITaskConfigObject4 tco4 = TaskConfigToModify;
			if (tco4 == null) {
				return;
			}

			ISysEvent sysevent = eventNode.SystemEvent;
			stOldFunctionName = sysevent.FunctionToCallName;
			// The new name must be a valid identifier before any function lookup or prompt.
			if (!Helper.CheckIdentifier(stNewFunctionName)) {
				APEnvironment.MessageService.Error(Helper.I18N("InvalidFunctionName"), "SysEventErrors");
				return;
			}

			// Check for existing event function with the new name.
			if (Guid.Empty == FindEventFunction(stNewFunctionName)) {
				// Check for existing event function with the old name.
				if (Guid.Empty != FindEventFunction(sysevent.FunctionToCallName)) {
					// The unchanged name is only caught when the old function exists; otherwise
					// the create prompt below is shown.
					if (stNewFunctionName == sysevent.FunctionToCallName) {
						// No change has been made.
						return;
					}
					PromptResult promptResult = APEnvironment.MessageService.Prompt(Helper.I18N("RenameEventHandlerFunction"), PromptChoice.YesNoCancel, PromptResult.Yes, "SysEventErrors");
					// Answering No only repoints the event; the old function stays under its old
					// name.
					if (promptResult == PromptResult.Yes) {
						bRenameOldEventFunction = true;
					}
					else if (promptResult == PromptResult.Cancel) {
						return;
					}
				}
				else {
					PromptResult promptResult = APEnvironment.MessageService.Prompt(Helper.I18N("CreateNewEventFunction"), PromptChoice.YesNoCancel, PromptResult.Yes, "SysEventErrors");
					if (promptResult == PromptResult.Yes) {
						AddEventDialog dialog = new AddEventDialog(sysevent, stNewFunctionName, false);

						// Cancelling this dialog still repoints the event to the new name, but no
						// function is created.
						if (DialogResult.OK == _sysEventsConfigModelListener.ShowDialog(dialog)) {
							bCreateNewEventFunction = true;
							factoryForNewEventFunction = dialog.Factory;
							bAddToApplicationNewEventFunction = dialog.AddToApplication;
						}
					}
					else if (promptResult == PromptResult.Cancel) {
						return;
					}
				}
			}

			// Passing -1 lets the action fill in the row when it runs.
			ChangeEventFunctionParams parameter = new ChangeEventFunctionParams(stOldFunctionName, stNewFunctionName, -1, bRenameOldEventFunction, bCreateNewEventFunction, factoryForNewEventFunction, bAddToApplicationNewEventFunction);

			// Create undoable action
			IUndoableAction actionChangeEventFunctionTreeTableNode = ChangeEventFunctionTreeTableNodeAction.CreateAction(sysevent, parameter, this);
			ExecuteUndoableAction(actionChangeEventFunctionTreeTableNode);
		}

		/// <summary>
		/// Stores the previously edited event function with the given name.
		/// </summary>
		/// <param name="systemEventTemplate">A template event with system event specific values to identify the system event object in editor's task configuration object</param>
		/// <param name="parameter">The action parameter.</param>
		/// <param name="eEventFunctionProcessing">The type of function processing</param>
		/// <returns>The changed event function position in the view list, required for automatic selection</returns>
		public int EventFunctionChanged(ISysEvent systemEventTemplate, ChangeEventFunctionParams parameter, EEventFunctionProcessing eEventFunctionProcessing)
		{
			ITaskConfigObject4 tco4 = TaskConfigToModify;
			if (tco4 == null) {
				return -1;
			}

			int index = GetIndex(systemEventTemplate, tco4);
			// The index is not checked for -1, so the template must match an event in the
			// configuration.
			ISysEvent sysevent = tco4.SystemEventList[index];
			int project = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			switch (eEventFunctionProcessing) {
				case EEventFunctionProcessing.Rename: {
						// Rename the event function
						Guid eventFunctionGuid = FindEventFunction(parameter.OldName);
						if (Guid.Empty != eventFunctionGuid) {
							try {
								APEnvironment.ObjectMgr.RenameObject(project, eventFunctionGuid, parameter.NewName);
							}
							catch (Exception) {
								APEnvironment.MessageService.Error(Helper.I18N("UnableToRenameEventHandlerFunction"), "SysEventErrors");
								return -1;
							}
						}
						break;
					}
				case EEventFunctionProcessing.CreateNew: {
						// Create a new event function
						// Update the event's event function name
						sysevent.FunctionToCallName = parameter._stNewName;
						CreateEventFunction(sysevent, parameter._factory, parameter._bAddToApplication, parameter._deletedObject, parameter._stNewName);
						break;
					}
				case EEventFunctionProcessing.DeleteOld: {
						// Delete the event function
						Guid eventFunctionGuid = FindEventFunction(parameter.OldName);
						if (Guid.Empty != eventFunctionGuid) {

							try {
								IMetaObject moFunction = APEnvironment.ObjectMgr.GetObjectToRead(project, eventFunctionGuid);
								// The deleted object is kept in the parameters so an undo can
								// recreate the function with its content.
								parameter._deletedObject = moFunction.Object;
								APEnvironment.ObjectMgr.RemoveObject(project, eventFunctionGuid);
							}
							catch (Exception) {
								APEnvironment.MessageService.Error(Helper.I18N("UnableToDeleteEventHandlerFunction"), "SysEventErrors");
								return -1;
							}
						}
						break;
					}
			}

			// Update the event record.
			sysevent.FunctionToCallName = parameter.NewName;

			// Get the node to update its display style.
			EventNode nodeUpdated = this._eventModel.FindEventNode(systemEventTemplate);
			int iIndexNode = nodeUpdated.GetIndex();

			sysevent = nodeUpdated.SystemEvent;
			sysevent.FunctionToCallName = parameter.NewName;

			// Request the model to update the display.
			TreeTableModelEventArgs updateEvent = new TreeTableModelEventArgs(null, -1, nodeUpdated);
			_eventModel.RaiseChanged(updateEvent);

			// ... and finally commit all changes to ensure that other objects
			// know about the updates
			Save(true);

			return iIndexNode;
		}

		/// <summary>
		/// Called when the event is activated or deactivated
		/// </summary>
		/// <param name="eventNode">the eventNode to which the changed function is connected</param>
		/// <param name="bActive">new state of active</param>
		public void EventActiveChanged(EventNode eventNode, bool bActive)
		{
			// Create undoable action
			IUndoableAction actionChangeActiveTreeTableNode = ChangeActiveTreeTableNodeAction.CreateAction(eventNode.SystemEvent, bActive, this);
			ExecuteUndoableAction(actionChangeActiveTreeTableNode);
		}

		/// <summary>
		/// Stores the previously edited active state of event with the given name.
		/// </summary>
		/// <param name="systemEventTemplate">A template event with system event specific values to identify the system event object in editor's task configuration object</param>
		/// <param name="bActive">new state of active</param>
		/// <returns>The position in the event list, required for automatic selection</returns>
		public int EventActiveChanged(ISysEvent systemEventTemplate, bool bActive)
		{
			ITaskConfigObject4 tco4 = TaskConfigToModify;
			if (tco4 == null) {
				return -1;
			}

			int index = GetIndex(systemEventTemplate, tco4);
			// As with renaming, the template must match a configured event, because index -1 is
			// not checked.
			tco4.SystemEventList[index].Active = bActive;

			// Update the event node
			EventNode nodeUpdated = this._eventModel.FindEventNode(systemEventTemplate);
			int iIndexNode = nodeUpdated.GetIndex();
			// The node's own event is updated too, so the display matches the stored
			// configuration.
			nodeUpdated.SystemEvent.Active = bActive;

			// Request the model to update the display.
			TreeTableModelEventArgs updateEvent = new TreeTableModelEventArgs(null, -1, nodeUpdated);
			_eventModel.RaiseChanged(updateEvent);
			// ... and finally commit all changes to ensure that other objects
			// know about the updates
			Save(true);
			return iIndexNode;
		}

		/// <summary>
		/// Returns the index of the given event template
		/// </summary>
		/// <param name="systemEventTemplate">A template event, used to identify the object with its values</param>
		/// <param name="tco4">The task configuration object of the asking editor</param>
		/// <returns>The index or -1 if event could not be found</returns>
		private int GetIndex(ISysEvent systemEventTemplate, ITaskConfigObject4 tco4)
		{
			int index = -1;
			List<ISysEvent> list = tco4.SystemEventList;
			if (null != systemEventTemplate && 
				null != list && 
				0 < list.Count) {
				bool bFound = false;
				// The first match is used; later equal events are ignored.
				for (int i = 0; !bFound && i < list.Count; i++) {
					bFound = list[i].IsEqualEvent(systemEventTemplate);
					if (bFound) {
						index = i;
					}
				}
			}
			return index;
		}

		/// <summary>
		/// Set enables of the buttons
		/// </summary>
		private void SetEnabled()
		{
			// If no editor is active, we received no events from this editor 
			bool bMonitoring = false;
			if (_editor != null) {
				bMonitoring = _editor.Monitoring;
			}

			// determine states
			bool bAddEnabled		= false;
			bool bRemoveEnabled		= false;
			bool bInfoEnabled		= false;
			bool bFunctionEnabled	= false;
			// list is not empty -> ok
			if (_selectedEvent != null) {
				// While monitoring, adding and removing are disabled, but info stays available.
				bAddEnabled = !bMonitoring;
				bRemoveEnabled = !bMonitoring;
				bInfoEnabled = true;
				// The Open button is enabled only when the selected event's function resolves to
				// an existing object.
				bFunctionEnabled = Guid.Empty != FindEventFunction(_selectedEvent.SystemEvent.FunctionToCallName);
			}
			// list is empty -> nothing to do
			else {
				bAddEnabled = !bMonitoring;
				bRemoveEnabled = false;
				bInfoEnabled = false;
				bFunctionEnabled = false;
			}

			// conclusion
			_sysEventsConfigModelListener.SetEnabled(EEditorPosition.AddEvent, bAddEnabled);
			_sysEventsConfigModelListener.SetEnabled(EEditorPosition.RemoveEvent, bRemoveEnabled);
			_sysEventsConfigModelListener.SetEnabled(EEditorPosition.ShowEventInfo, bInfoEnabled);
			_sysEventsConfigModelListener.SetEnabled(EEditorPosition.OpenEventFunction, bFunctionEnabled);
		}

		/// <summary>
		/// Displays the list of configured functions
		/// </summary>
		private void Refill()
		{
			// Clear the event model
			_eventModel.Clear();

			// Get the configuration which should be displayed
			ITaskConfigObject7 tco7 = TaskConfigToRead;
			EventNode firstEventNode = null;

			// create an EventNode for each PLC function attached to the configuration
			List<ISysEvent> list = tco7.SystemEventList;
			// Only the first node is kept for selection, so a filled list always starts with row 0
			// selected.
			for (int i = 0; i < list.Count; ++i) {
				// get the ISysEvent object from the collection - all information stored inside this object
				// are displayed by this row
				ISysEvent systemEvent = list[i];
				// create an EventNode 
				EventNode node = new EventNode(systemEvent, _eventModel, this);
				if (0 == i) {
					firstEventNode = node;
				}
				// add the EventNode to the model
				_eventModel.AddNode(node);
			}

			if (firstEventNode != null) {
				_sysEventsConfigModelListener.SelectNode(firstEventNode);
			}
			SetEnabled();
		}

		/// <summary>
		/// Gets Target support information
		/// </summary>
		private ITargetTaskInfo6 TargetTaskInfo
		{
			get
			{
				ITaskConfigObject2 teditor = _editor.GetTaskConfigObject(false) as ITaskConfigObject2;
				// A task configuration object without ITargetTaskInfo6 gives null, which makes
				// AddEvent skip the target libraries.
				return (teditor?.GetITargetTaskInfo()) as ITargetTaskInfo6;
			}
		}

		/// <summary>
		/// Loads the specified library.
		/// </summary>
		/// <param name="stLib">Library name</param>
		private void InsertLibrary(string stLib)
		{
			try
			{
				if (string.IsNullOrEmpty(stLib))
				{
					return;
				}
				IMetaObject moProject = _editor.GetObjectToRead();
				IApplicationObject app = Helper.FindApplicationObject(moProject);
				if (null == app)
					return;

				Guid guidParent = app.MetaObject.ObjectGuid;

				IDeviceIdentification deviceId = GetDeviceIdentification(moProject);
				if (null == deviceId)
					return;

				ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
				if (null == settings)
					return;

				string stName;
				string stVersion;
				string stCompany;

				// A display name that cannot be parsed is skipped silently.
				if (!APEnvironment.LibraryLoader.ParseDisplayName(stLib, out stName, out stVersion, out stCompany))
					return;

				// Resolve the TargetName
				ILibraryPlaceholderResolution libraryPlaceholderResolution = APEnvironment.TryCreatePlaceholderResolution();
				bool bIsPlaceholderLibrary = false;
				string stResolvedLibraryName = null;
				if (null != libraryPlaceholderResolution)
				{
					// The placeholder lookup also replaces stVersion; an empty result means this
					// is not a placeholder library.
					stResolvedLibraryName = libraryPlaceholderResolution.ResolvePlaceholder(settings, stName, stLib, out stVersion);
					bIsPlaceholderLibrary = !string.IsNullOrEmpty(stResolvedLibraryName);
				}
				if (string.IsNullOrEmpty(stResolvedLibraryName))
				{
					stResolvedLibraryName = stLib;
				}

				// 1. Detect if this is an Island library.
				string[] stRequirements = APEnvironment.LibraryLoader.GetReferencedLibraries(moProject.ProjectHandle, guidParent, stName, stCompany);
				// A library that references other libraries is not inserted here; only a library
				// with no references is loaded.
				if (null != stRequirements && 0 < stRequirements.Length)
				{
					// This is a not Island library - exit the method.
					return;
				}

				// 2. This is Island: check if it is not inserted yet and insert it.
				if (bIsPlaceholderLibrary)
				{
					// If the placeholder load returns no name, the resolved library is loaded
					// directly instead.
					if (string.IsNullOrEmpty(APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stName, stResolvedLibraryName, moProject.ProjectHandle, guidParent, APEnvironment.PlaceholderResolutionTypeGuid, false)))
					{
						APEnvironment.LibraryLoader.LoadLibrary(stResolvedLibraryName, moProject.ProjectHandle, guidParent, true);							
					}
				}
				else
				{
					APEnvironment.LibraryLoader.LoadLibrary(stResolvedLibraryName, moProject.ProjectHandle, guidParent, true);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Method to get the active device id inside a project method
		/// </summary>
		/// <param name="moTco">The project for which the active device id should be returned</param>
		/// <returns>the active device identifcation or null</returns>
		private static IDeviceIdentification GetDeviceIdentification(IMetaObject moTco)
		{
			IDeviceObject deviceObject = Helper.FindDeviceObject(moTco);
			if (null == deviceObject)
			{
				return null;
			}

			IDeviceIdentification deviceId = deviceObject.DeviceIdentification;
			IDeviceObject5 device5 = deviceObject as IDeviceObject5;
			if (null != device5)
			{
				// Where the device offers it, the identification without simulation is used so
				// target settings are found for the real device.
				deviceId = device5.DeviceIdentificationNoSimulation;
			}
			return deviceId;
		}

		/// <summary>
		/// Receives the signature changed event
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event args</param>
		private void OnSignatureChanged(object sender, SignatureChangedEventArgs e)
		{
			// Signature events can arrive after the editor object is gone, so they are ignored
			// then.
			if (_editor.ExistsObject()) {
				// Get the this editor's actual meta object, used for filtering of events
				IMetaObject moTco = _editor.GetObjectToRead();

				// Only signature changes of all applications or of this editor's application are handled.
				if ((e.ApplicationGuid == Guid.Empty) || (e.ApplicationGuid == Helper.GetApplicationGuid(moTco))) {
					// Editor's object addressed as sender.
					_eventModel.OnSignatureChanged(e);
				}

				// Update the buttons as the 'event function' buttons may have changed.
				SetEnabled();
			}
		}
		#endregion

		private ISysEventsConfigModelListener _sysEventsConfigModelListener;
		private EventModel _eventModel;
		private EventNode _selectedEvent;
		private ICollection<ISysEvent> _colTargetSysEvents;
	}
}
