using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions
{
	#region class ChangeDeactivationAction

	/// <summary>
	/// IUndoableCommand class used to change the deactivation of an alarm group.
	/// </summary>
	internal sealed class ChangeDeactivationAction : AbstractAction, IUndoableAction
	{

		#region #region constructor
		
		/// <param name="stOldDeactivation">The optional deactivation of the alarm group.</param>
		/// <param name="stNewDeactivation">The optional deactivation of the alarm group.</param>
		/// <param name="alarmGroupObjectModel">The underlying object model.</param>
		/// <param name="alarmGroupObjectEditorModelListener">The object to be notified after change deactivation has been invoked..</param>
		internal ChangeDeactivationAction(string stOldDeactivation, string stNewDeactivation, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
			: base(alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
			_stOldDeactivation = stOldDeactivation;
			_stNewDeactivation = stNewDeactivation;
		}		

		#endregion		

		#region #region public interface

		#region #region IUndoableCommand interface implementation

		#region Properties
		
		public string Description
		{
			get { return string.Format(Strings.ChangeDeactivationAlarmGroupAction_Description, _stOldDeactivation, _stNewDeactivation);  }
		}
		#endregion
		#region Methods
		/// <summary>
		/// Undo and Redo set the model first and then notify the listener, so the editor refreshes
		/// from the value that has already been stored. The returned position says where the editor
		/// should focus.
		/// </summary>
		public object Undo()
		{
			_alarmGroupObjectModel.AlarmGroupObjectToModify.Deactivation = _stOldDeactivation;
			_alarmGroupObjectEditorModelListener.DeactivationChanged(_stOldDeactivation);
			return EditorPosition.Input;
		} 
		public object Redo()
		{
			_alarmGroupObjectModel.AlarmGroupObjectToModify.Deactivation = _stNewDeactivation;
			_alarmGroupObjectEditorModelListener.DeactivationChanged(_stNewDeactivation);
			return EditorPosition.Input;
		}

		#endregion
		#endregion
		#endregion interface
 
		#region #region private members

		#region #region state variables

		string _stOldDeactivation;
		string _stNewDeactivation;

		#endregion
		#endregion
	}
	#endregion
}
