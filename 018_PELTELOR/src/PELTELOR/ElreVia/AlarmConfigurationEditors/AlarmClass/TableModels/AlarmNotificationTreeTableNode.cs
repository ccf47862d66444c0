namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels {
	using System;

	using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable;
	using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
	using PELTELOR.ElreVia.AlarmConfigurationObjects;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// A node in the alarm notification table.
	/// </summary>
	internal sealed class AlarmNotificationTreeTableNode : AlarmObjectTreeTableNode, ITreeTableNode  {
		/// <summary>
		/// Each node holds its own column lookup, built from the model's column count.
		/// </summary>
		private AlarmNotificationTableColumns _alarmNotificationTableColumns = null;

		#region member variables

		private IAlarmNotificationAction _alarmNotificationAction;
		private AlarmNotificationTreeTableModel _owningModel;
		private AlarmStateTransitionWrapper[] _alarmStateTransitionsWrappers;
		private IAlarmClassObjectEditorModelListener _alarmClassObjectEditorModelListener;

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="T:AlarmNotificationTreeTableNode"/> class.
		/// </summary>
		/// <param name="owningModel">The owning model.</param>
		/// <param name="alarmClassObjectEditorModelListener">The alarm class object editor model.</param>
		internal AlarmNotificationTreeTableNode(AlarmNotificationTreeTableModel owningModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) {
			Initialize(null, owningModel, alarmClassObjectEditorModelListener);
		}

		#endregion

		#region properties

		/// <summary>
		/// Gets the alarm notification action.
		/// </summary>
		/// <value>The alarm notification action.</value>
		internal IAlarmNotificationAction AlarmNotificationAction {
			get { return _alarmNotificationAction; }
			set { _alarmNotificationAction = value; }
		}

		internal AlarmStateTransitionWrapper[] AlarmStateTransitionWrappers {
			get { return _alarmStateTransitionsWrappers; }
		}

		internal bool IsColumnIndex(int nColumnIndex, 
			int iColumnToCheck) {
			bool bIsColumnIndex = false;

			// -1 and 0 are the COLIDX_DEACTIVATE and COLIDX_ACTION markers; any other value to
			// check yields false.
			if (-1 == iColumnToCheck) {
				bIsColumnIndex = ColDeactivate == nColumnIndex;
			} else if (0 == iColumnToCheck) {
				bIsColumnIndex = 0 == nColumnIndex;
			}
			return bIsColumnIndex;
		}
		#endregion

		#region construction
		
		/// <summary>
		/// Initializes a new instance of the <see cref="T:AlarmNotificationTreeTableNode"/> class.
		/// </summary>
		/// <param name="alarmNotificationAction">The alarm notification action.</param>
		/// <param name="owningModel">The owning model.</param>
		/// <param name="alarmClassObjectEditorModelListener">The alarm class object editor model.</param>
		internal AlarmNotificationTreeTableNode(IAlarmNotificationAction alarmNotificationAction, AlarmNotificationTreeTableModel owningModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) {
			Initialize(alarmNotificationAction, owningModel, alarmClassObjectEditorModelListener);
		}

		/// <summary>
		/// Initializes the specified alarm notification action.
		/// </summary>
		/// <param name="alarmNotificationAction">The alarm notification action.</param>
		/// <param name="owningModel">The owning model.</param>
		/// <param name="alarmClassObjectEditorModelListener">The alarm class object editor model.</param>
		void Initialize(IAlarmNotificationAction alarmNotificationAction, AlarmNotificationTreeTableModel owningModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) {
			_alarmNotificationAction = alarmNotificationAction;
			_owningModel = owningModel;
			_alarmClassObjectEditorModelListener = alarmClassObjectEditorModelListener;

			// Determine alarm state transitions
			AlarmStateTransition[] transitions = owningModel.AlarmStateTransitions;
			// Counts transition columns, not transitions: action, details and deactivation make up
			// the other three columns.
			int iCountAlarmStateTransitions = owningModel.ColumnCount - 3;
			_alarmNotificationTableColumns = new AlarmNotificationTableColumns();
			_alarmNotificationTableColumns.Initialize(iCountAlarmStateTransitions);
			_alarmStateTransitionsWrappers = new AlarmStateTransitionWrapper[iCountAlarmStateTransitions];

			// Determine transitions that are relevant for the notification action
			for (int i = 0; i < iCountAlarmStateTransitions; ++i) {
				// Pairs column i + 1 with transitions[i]; when duplicate names reduced the
				// columns, later transitions get no wrapper.
				_alarmStateTransitionsWrappers[i] = new AlarmStateTransitionWrapper(transitions[i]);
				if (null != alarmNotificationAction) {
					// An empty node leaves every transition wrapper at its default selection.
					_alarmStateTransitionsWrappers[i].Selected = alarmNotificationAction.IsRelevantTransition(transitions[i]);
				}
			}
		}
		#endregion
		/// <summary>
		/// Gets a value indicating whether no notification action is assigned to this node.
		/// </summary>
		internal bool IsEmpty {
			get {
				return null == _alarmNotificationAction;
			}
		}
		#region ITreeTableNode members

		/// <summary>
		/// see <see cref="ITreeTableNode.GetIndex"/>
		/// </summary>
		public int GetIndex(ITreeTableNode node) {
			return _owningModel.Sentinel.GetIndex(node);
		}
		
		/// <summary>
		/// see <see cref="ITreeTableNode.GetValue"/>
		/// </summary>
		public object GetValue(int nColumnIndex) {
			// An empty node shows the empty string in every column.
			object oValue = string.Empty;
			if (null != _alarmNotificationAction) {
				if (0 == nColumnIndex) {
					oValue = _alarmNotificationAction.Executable; // notification action
				} else if (ColDeactivate == nColumnIndex) {
					oValue = _alarmNotificationAction.Deactivation; // deactivate
					if (null == oValue) {
						oValue = string.Empty;
					}
				} else if (ColDetails == nColumnIndex) {
					// The details cell gets a new adapter on each read.
					oValue = Common.Adapter.DefaultDetailAdapter.CreateInstance(_alarmNotificationAction.Executable);
				} else {
					// Transition columns start at 1, so column 1 maps to wrapper 0.
					oValue = _alarmStateTransitionsWrappers[nColumnIndex - 1].Selected;
				}
			}
			return oValue;
		}
		
		/// <summary>
		/// see <see cref="ITreeTableNode.IsEditable"/>
		/// </summary>
		public bool IsEditable(int nColumnIndex) {
			// An empty row accepts edits only in the action and details columns, which is how a
			// new action is started.
			return !IsEmpty || 0 == nColumnIndex || ColDetails == nColumnIndex;
		}
		
		/// <summary>
		/// see <see cref="ITreeTableNode.SetValue"/>
		/// </summary>
		public void SetValue(int nColumnIndex, object value) {
			int iRowIndex = GetIndex(this);

			// The first edit on an empty row turns it into an action row through the added event.
			if (this.IsEmpty) {
				if (ColDetails == nColumnIndex) {
					// Create default variable notification on edit action
					IAlarmNotifiable notifiable = ChangeAlarmNotificationDetailTreeTableNodeAction.VariableNotifiable.NewInstance;
					_owningModel.RaiseNotificationActionAdded(this, iRowIndex, _alarmNotificationTableColumns.GetColumnIndex(
						AlarmNotificationActionProperty.Action), notifiable);
					_owningModel.RaiseNotificationActionChanged(this, iRowIndex, nColumnIndex, value);
				} else {
					_owningModel.RaiseNotificationActionAdded(this, iRowIndex, nColumnIndex, value);
				}

				// make sure that the changes are effective
				APEnvironment.Engine.InvokeInPrimaryThread(
					new SetFocusInPrimaryDelegate(SetFocusInPrimary), 
					new object[] {iRowIndex, nColumnIndex}, true);
			} else {
				_owningModel.RaiseNotificationActionChanged(this, iRowIndex, nColumnIndex, value);
			}
		}

		private delegate void SetFocusInPrimaryDelegate(int iRowIndex, int iColIndex);
		private void SetFocusInPrimary(int iRowIndex, int iColIndex) {
			_alarmClassObjectEditorModelListener.FocusCell(iRowIndex, iColIndex);
		}

		#endregion
		
		#region properties
		
		private int ColDeactivate {
			get {
				return this._alarmNotificationTableColumns.GetColumnIndex(
					AlarmNotificationActionProperty.Deactivation);
			}
		}

		internal int ColDetails {
			get {
				return this._alarmNotificationTableColumns.GetColumnIndex(
					AlarmNotificationActionProperty.Details);
			}
		}
		
		#endregion
	}
}
