/*
 * Backs the alarm configuration editor with a factory and a controller for its alarm instance
 * page. The factory offers the editor for any object implementing IAlarmConfigurationObject. The
 * controller owns an undo manager and subscribes to object manager events, reloading the page when
 * an alarm group template object is removed or modified. Cell edits raised by the model's
 * InstanceAlarmChanged event become undoable actions that run as one compound step.
 * GetInstanceAlarmModel must run before Model, SortingChanged or SetFocus are used, because it
 * creates the model that those members read and subscribes to it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Action;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager{
	/// <summary>
	/// This TypeGuid identifies the factory, and each Create call returns a new
	/// AlarmManagerObjectEditorView.
	/// </summary>
	[TypeGuid("{F4B502D7-A8D5-478C-8951-3EBA0BAC6375}")]
	internal class AlarmManagerEditorViewFactory: IModelessEditorViewFactory{
		public string Name{
			get{return Strings.AlarmConfigurationObject_Name;}
		}

		public string Description{
			get{return Strings.AlarmConfigurationObject_Description;}
		}

		public Icon SmallIcon{
			get{return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmConfigurationSmall");}
		}

		public Icon LargeIcon{
			// Both icon sizes show the same small icon.
			get{return this.SmallIcon;}
		}

		/// <summary>
		/// Only the main object type decides; the embedded object types are ignored.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes){
			return typeof(IAlarmConfigurationObject).IsAssignableFrom(objectType);
		}

		public IEditorView Create(){
			return new AlarmManagerObjectEditorView();
		}
	}

	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Legacy code would take too much effort to refactor.")]
	public class AlarmManagerInstancesEditorController{
		//ATTENTION: This object could be null! Always use the ApplicationMetaObject property!
		protected IMetaObjectStub					_appMos;
		/// <summary>
		/// Stays null until GetInstanceAlarmModel runs; the object manager handlers and
		/// DetachEvents check for null before using it.
		/// </summary>
		protected InstanceAlarmModel				_model;
		/// <summary>
		/// Holds the undo history for this controller only; the EDIT_UNDO and EDIT_REDO commands
		/// drive it, and edits reach it through ExecuteUndoableAction.
		/// </summary>
		protected IUndoManager						_undoMgr;

		/// <summary>
		/// Subscribes to undo and object manager events at once, before any model exists; the
		/// object manager handlers return early until a model is built.
		/// </summary>
		public AlarmManagerInstancesEditorController(AlarmManagerEditorView.AlarmManagerInstancesEditorPage view) {
			DuringExecuteEditActions = false;

			_undoMgr = APEnvironment.CreateUndoMgr();
			_undoMgr.ActionRedone += new UndoEventHandler(OnActionUndoneOrRedone);
			_undoMgr.ActionUndone += new UndoEventHandler(OnActionUndoneOrRedone);

			APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(ObjectMgr_ObjectRemoving);
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);

			EditorView = view;
		}

		/// <summary>
		/// The finalizer removes the subscriptions by calling DetachEvents.
		/// </summary>
		~AlarmManagerInstancesEditorController(){
			DetachEvents();
		}

		#region IStandardCommandExecutionController-Members
		/// <summary>
		/// Only undo and redo are supported; any other command GUID reports false.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid){
			if (AlarmConfigurationEditors.Common.Guids.EDIT_UNDO == commandGuid)
				return _undoMgr.CanUndo;

			if (AlarmConfigurationEditors.Common.Guids.EDIT_REDO == commandGuid)
				return _undoMgr.CanRedo;

			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// Undo and redo run only when the parent editor hands out a modifiable object;
			// otherwise the command does nothing.
			if (AlarmConfigurationEditors.Common.Guids.EDIT_UNDO == commandGuid) {
				if (GetObjectToModify() != null)
					_undoMgr.Undo();
			}
			else if (AlarmConfigurationEditors.Common.Guids.EDIT_REDO == commandGuid) {
				if (GetObjectToModify() != null)
					_undoMgr.Redo();
			}
		}
		#endregion

		#region IEditorController-Members
		/// <summary>
		/// This is always the primary project's handle, whatever project the edited object belongs
		/// to.
		/// </summary>
		internal int ProjectHandle{
			get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
		}

		public Guid ObjectGuid{
			get{return EditorView.ParentEditor.ObjectGuid;}
		}

		public IMetaObject GetObjectToModify(){
			return EditorView.ParentEditor.GetObjectToModify();
		}
		public IMetaObject GetObjectToRead(){
			return EditorView.ParentEditor.GetObjectToRead();
		}

		public void Reload(){
			ReloadObject();
		}

		public void Save(bool bCommit){
			EditorView.ParentEditor.Save(bCommit);
		}
		#endregion

		/// <summary>
		/// Looks up the owning application object eagerly; if that yields null,
		/// ApplicationMetaObject repeats the lookup later.
		/// </summary>
		public void Initialize(){
			_appMos = APEnvironment.ObjectMgrUtilities.FindOwningObject(ProjectHandle, ObjectGuid, typeof(IApplicationObject));
		}

		/// <summary>
		/// The check state is updated first and the tree table model rebuilt afterwards.
		/// </summary>
		private void ReloadObject(){
			EditorView.UpdateCheckAlarmInstance();
			//This should also update the tree table view!
			EditorView.UpdateTreeTableViewModel();
		}

		/// <summary>
		/// Each call collects the alarm groups again and replaces _model with a new model. It then
		/// sorts the model by column 0 and subscribes to its change event.
		/// </summary>
		public InstanceAlarmModel GetInstanceAlarmModel(){
			IAlarmGroupObject[] alarmGroups = AlarmInstanceUtilities.CollectAllAlarmGroupInstanceObject(this);
			_model = new InstanceAlarmModel(this, alarmGroups);
			SortingChanged(0);
			AttachToModel();

			return _model;
		}

		/// <summary>
		/// Applies pending alarm instance data from temporary storage to the edited object, and
		/// does nothing when that data is null or empty. An InvalidOperationException from the
		/// service becomes a warning message. Either way the storage is cleared and the object is
		/// saved with commit.
		/// </summary>
		public void CheckAlarmInstanceTemporaryStorage(){
			IAlarmInstanceTemporaryStorage storage = APEnvironment.AlarmInstanceTemporaryStorage.GetAlarmInstanceTemporaryStorage();
			Dictionary<string, IAlarmInstanceData> alarmData = storage.CurrentAlarmInstances;
			
			if (alarmData != null && alarmData.Count > 0){
				IAlarmInstanceService2 service = APEnvironment.AlarmInstanceService;
				IMetaObject metaObj = GetObjectToRead();
		  
				try{
					service.UpdateAlarmInstance(metaObj.ProjectHandle, metaObj.ObjectGuid, alarmData, EInstanceAlarmOptions.None); 
				}
				catch(InvalidOperationException e){
					AlarmConfigurationEditors.Common.Utils.AddMessage(
						string.Format(Strings.AlarmInstanceManager_Aborted_Message, e.Message)
						, metaObj.ProjectHandle
						, metaObj.ObjectGuid
						, EditorPosition._InvalidEditorPosition
						, Severity.Warning
					);
				}
				finally{
					// The storage is cleared in finally, so failed data is not applied again.
					storage.CurrentAlarmInstances = null;
					//Old Axes sets the project dirty, when the model is changed minimal.
					//The EditorView usually has some changes and will change the Model
					//when created. We need to save to store the changes, otherwise the situation
					//is repeated per session.
					Save(true);
				}
			}
		}

		/// <summary>
		/// Debug builds assert that a readable object exists. The cast throws if the object does
		/// not implement IAlarmConfigurationObject3.
		/// </summary>
		public IAlarmConfigurationObject3 AlarmConfigurationObjectToRead{
			get{
				IMetaObject metaObj = GetObjectToRead();
				Debug.Assert(null != metaObj);
				return (IAlarmConfigurationObject3)metaObj.Object;
			}
		}

		/// <summary>
		/// Returns null when the parent editor provides no modifiable object, so callers must
		/// check.
		/// </summary>
		public IAlarmConfigurationObject3 AlarmConfigurationObjectToModify{
			get{
				IMetaObject metaObj = GetObjectToModify();
				if(null == metaObj){
					return null;
				}
				return (IAlarmConfigurationObject3)metaObj.Object;
			}
		}

		/// <summary>
		/// Creates the instance manager on demand when the modifiable configuration has none. It
		/// returns null only when there is no modifiable object.
		/// </summary>
		public IAlarmInstanceManager GetAlarmInstanceManagerToModify{
			get{
				IAlarmConfigurationObject3 alarmConfiguaration = AlarmConfigurationObjectToModify;
				IAlarmInstanceManager alarmInstanceManager = null;
				if(null != alarmConfiguaration){
					alarmInstanceManager = alarmConfiguaration.AlarmInstanceManager;
					if(null == alarmInstanceManager){
						alarmInstanceManager = alarmConfiguaration.CreateAlarmInstanceManager();
					}
				}
				return alarmInstanceManager;
			}
		}

		/// <summary>
		/// Unlike the modify variant, this never creates a manager and may return null.
		/// </summary>
		public IAlarmInstanceManager GetAlarmInstanceManagerToRead{
			get{
				return AlarmConfigurationObjectToRead.AlarmInstanceManager;
			}
		}

		private void AttachToModel(){
			_model.InstanceAlarmChanged += new InstanceAlarmModel.InstanceAlarmEventHandler(OnInstanceAlarmChanged);
		}

		/// <summary>
		/// Removing a freshly created delegate works because delegates compare equal when their
		/// target and method match.
		/// </summary>
		public void DetachEvents(){
			_undoMgr.ActionRedone -= new UndoEventHandler(OnActionUndoneOrRedone);
			_undoMgr.ActionUndone -= new UndoEventHandler(OnActionUndoneOrRedone);

			APEnvironment.ObjectMgr.ObjectRemoving -= new ObjectCancelEventHandler(ObjectMgr_ObjectRemoving);
			APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);

			if(null != _model){
				_model.InstanceAlarmChanged -= new InstanceAlarmModel.InstanceAlarmEventHandler(OnInstanceAlarmChanged);
			}
		}
		
		/// <summary>
		/// Only alarm group template objects trigger a reload. The cancel arguments are left
		/// untouched, so removal goes ahead.
		/// </summary>
		private void ObjectMgr_ObjectRemoving(object sender, ObjectCancelEventArgs e) {
			if(null == _model){
				return;
			}

			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if(typeof(IAlarmGroupTemplateObject).IsAssignableFrom(mos.ObjectType)){
				Reload();
			}
		}

		private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e) {
			if(null == _model){
				return;
			}

			// A stub is fetched only to learn the changed object's type.
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if(typeof(IAlarmGroupTemplateObject).IsAssignableFrom(mos.ObjectType)){
				Reload();
			}
		}

		/// <summary>
		/// The edited column selects the action type; for example, an edit in COL_IDX_CREATE
		/// becomes a ChangeCreateTreeTableNodeAction. Edits to other columns create no action and
		/// are dropped.
		/// </summary>
		private void OnInstanceAlarmChanged(InstanceAlarmNodeBase node, int iRow, int iCol, object value) {
			IUndoableAction undoableAction = null;
			switch(iCol){
			case InstanceAlarmModel.COL_IDX_TEMPLATE_NAME:
				undoableAction = ChangeAlarmGroupTemplateTreeTableNodeAction.CreateAction(node, iCol, value, this);
				break;
			case InstanceAlarmModel.COL_IDX_ALARM_GROUP_NAME:
				undoableAction = ChangeAlarmGroupTreeTableNodeAction.CreateAction(node, iCol, value, this);
				break;
			case InstanceAlarmModel.COL_IDX_CREATE:
				undoableAction = ChangeCreateTreeTableNodeAction.CreateAction(node, iCol, value, this);
				break;
			}

			if(undoableAction != null){
				IUndoableAction[] undoableActions = new IUndoableAction[]{undoableAction};
				ExecuteUndoableAction(undoableActions);
			}
		}

		/// <summary>
		/// Each action is applied through Redo and then recorded, and the whole array forms one
		/// compound step that a single undo reverts. A null array does nothing and null entries are
		/// skipped. The flag and the compound are closed in finally even if an action throws.
		/// </summary>
		public void ExecuteUndoableAction(IUndoableAction[] undoableActions){
			if(null != undoableActions) {
				try{
					_undoMgr.BeginCompoundAction(string.Empty);
					DuringExecuteEditActions = true;
					foreach (IUndoableAction action in undoableActions) {
						if (action != null){
							action.Redo();
							_undoMgr.AddAction(action);
						}
					}
				}finally{
					DuringExecuteEditActions = false;
					_undoMgr.EndCompoundAction();
				}
			}
		}

		/// <summary>
		/// After an undo or redo whose result is an editor position, focus moves to that cell.
		/// </summary>
		private void OnActionUndoneOrRedone(object sender, UndoEventArgs e) {
			IInstanceAlarmEditorPosition editorPosition = e.Result as IInstanceAlarmEditorPosition;
			if (editorPosition != null) {
				SetFocus(editorPosition);
			}
		}

		public InstanceAlarmModel Model{
			get{return _model;}
		}

		internal InstanceAlarmNodeBase GetTreeTableNode(int uniqueId){
			int iRow;
			return GetTreeTableNodePos(uniqueId, out iRow);
		}

		/// <summary>
		/// Searches only the sentinel's direct children, in order. When a node matches, iRow holds
		/// its index: the third child gives 2. When none matches, the method returns null and iRow
		/// equals ChildCount.
		/// </summary>
		private InstanceAlarmNodeBase GetTreeTableNodePos(int uniqueId, out int iRow){
			InstanceAlarmNodeBase treeNode = null;
			for(iRow = 0; iRow < Model.Sentinel.ChildCount; iRow++){
				treeNode = (InstanceAlarmNodeBase)_model.Sentinel.GetChild(iRow);
				if(treeNode.AlarmInstance.UniqueId == uniqueId){
					return treeNode;
				}
			}
			return null;
		}

		/// <summary>
		/// Focus is left unchanged when the node is no longer in the tree.
		/// </summary>
		public void SetFocus(IInstanceAlarmEditorPosition position){
			int iRow;
			if(null != GetTreeTableNodePos(position.Id, out iRow)){
				AlarmInstanceUtilities.FocusCell(
					EditorView.InstanceAlarmTreeTableView
					, iRow
					, position.Column
					, 0
					, 0
					, false
				);
			}
		}

		public void SortingChanged(int iSortColumn){
			_model.SortByColumn(iSortColumn);
		}

		#region AlarmManagerInstancesEditorController-Members
		/// <summary>
		/// Retries the lookup on every access while the cached value is still null.
		/// </summary>
		public IMetaObjectStub ApplicationMetaObject{
			get{
				if (_appMos == null)
					_appMos = APEnvironment.ObjectMgrUtilities.FindOwningObject(ProjectHandle, ObjectGuid, typeof(IApplicationObject));
				return _appMos;
			}
		}

		/// <summary>
		/// Asks the alarm instance service to create or update instances for the edited object in
		/// the primary project. An InvalidOperationException becomes a warning, and the object is
		/// saved with commit in every case.
		/// </summary>
		public void CreateOrUpdateAlarmInstances(){
			IAlarmInstanceService service = APEnvironment.AlarmInstanceService;
			try{
				DuringExecuteEditActions = true;
				service.CreateOrUpdateAlarmInstance(ProjectHandle, ObjectGuid, EInstanceAlarmOptions.None);
			}
			catch(InvalidOperationException e){
				AlarmConfigurationEditors.Common.Utils.AddMessage(
					string.Format(Strings.AlarmInstanceManager_Aborted_Message, e.Message)
					, ProjectHandle
					, ObjectGuid
					, EditorPosition._InvalidEditorPosition
					, Severity.Warning
				);
			}
			finally{
				//Old Axes sets the project dirty, when the model is changed minimal.
				//The EditorView usually has some changes and will change the Model
				//when created. We need to save to store the changes, otherwise the situation
				//is repeated per session.
				Save(true);
				// The flag is reset only after Save(true), so the save still runs with it set.
				DuringExecuteEditActions = false;
			}
		}

		/// <summary>
		/// Reads come from the read object and default to true when it has no manager. Writes go to
		/// the modifiable manager, which is created if needed, and are dropped when no modifiable
		/// object exists.
		/// </summary>
		public bool AlarmInstanceCheckDuringCompilation {
			get {
				IAlarmInstanceManager alarmInstanceManager = GetAlarmInstanceManagerToRead;
				if(null == alarmInstanceManager){
					return true;
				}
				return alarmInstanceManager.AlarmInstanceCheckDuringCompilation;
			}
			set {
				IAlarmInstanceManager alarmInstanceManager = GetAlarmInstanceManagerToModify;
				if(null != alarmInstanceManager){
					alarmInstanceManager.AlarmInstanceCheckDuringCompilation = value;
				}
			}
		}

		protected AlarmManagerEditorView.AlarmManagerInstancesEditorPage EditorView{get; private set;}
		/// <summary>
		/// Set by this class while edit actions or the instance service run, and reset in finally
		/// blocks.
		/// </summary>
		public Boolean DuringExecuteEditActions{ get; set; }
		#endregion

		#region CommandController-Members
		/// <summary>
		/// Finds the alarm group whose meta object name equals the argument; the first match wins
		/// and an unknown name does nothing. Each selected node gets one action, and all run as a
		/// single undo step.
		/// </summary>
		public void ExecuteChangeAlarmGroupCommand(string argument){
			IAlarmGroupObject alarmGroupObj = Array.Find<IAlarmGroupObject>(
				AlarmInstanceUtilities.CollectAllAlarmGroupInstanceObject(this)
				, delegate(IAlarmGroupObject ago) {return ago.MetaObject.Name == argument;}
			);
			if(null != alarmGroupObj){
				List<IUndoableAction> undoableActions = new List<IUndoableAction>();
				foreach (InstanceAlarmNodeBase node in EditorView.SelectedNodes) {
					undoableActions.Add(ChangeAlarmGroupTreeTableNodeAction.CreateAction(node, InstanceAlarmModel.COL_IDX_CREATE, alarmGroupObj, this));
				}
				ExecuteUndoableAction(undoableActions.ToArray());
			}
		}

		/// <summary>
		/// Builds one action per selected node and runs them as a single undo step. With no
		/// selection the array is empty and no action runs.
		/// </summary>
		public void ExecuteCreateCommand(bool argument){
			List<IUndoableAction> undoableActions = new List<IUndoableAction>();
			foreach (InstanceAlarmNodeBase node in EditorView.SelectedNodes) {
				undoableActions.Add(ChangeCreateTreeTableNodeAction.CreateAction(node, InstanceAlarmModel.COL_IDX_CREATE, argument, this));
			}
			ExecuteUndoableAction(undoableActions.ToArray());
		}
		#endregion
	}
}
