/*
 * Undoable change of an alarm class's acknowledge method. The constructor captures both the old
 * and new settings, table models, display options and notification actions. Undo and Redo fill a
 * parameter struct with one side as target and the other as source. Both hand it to the shared
 * helper, which writes the object, informs the listener, swaps the table models, then rebuilds
 * display options and notification actions.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions
{
	internal sealed class ChangeAcknowledgeMethodAction : AbstractAction, IUndoableAction
	{
		/// <summary>
		/// Carries one direction of the change: the target method, flag and table models, the
		/// display options and notifications to drop, and the ones to install.
		/// </summary>
		internal struct ChangeAcknowledgeMethodActionParameter
		{
			internal AcknowledgeMethod method;
			internal bool bAckInsteadOfConfirm;
			internal TableModels.AlarmNotificationTreeTableModel nm;
			internal TableModels.DisplayOptionsTreeTableModel dm;
			internal System.Collections.Generic.Dictionary<AlarmState, IDisplayOptions> doRemove;
			internal System.Collections.Generic.Dictionary<AlarmState, IDisplayOptions> doAdd;
			internal IAlarmNotificationAction[] notificationsToRemove;
			internal IAlarmNotificationAction[] notificationsToAdd;
		}
		private readonly AcknowledgeMethod _oldAcknowledgeMethod;

		private readonly AcknowledgeMethod _newAcknowledgeMethod;

		private readonly bool _oldAckInsteadOfConfirm;

		private readonly bool _newAckInsteadOfConfirm;

		private readonly TableModels.AlarmNotificationTreeTableModel _oldAlarmNotificationTableModel;

		private readonly TableModels.AlarmNotificationTreeTableModel _newAlarmNotificationTableModel;

		private readonly IAlarmNotificationAction[] _oldAlarmNotificationActions;

		private readonly IAlarmNotificationAction[] _newAlarmNotificationActions;

		private readonly TableModels.DisplayOptionsTreeTableModel _oldDisplayOptionsTableModel;

		private readonly TableModels.DisplayOptionsTreeTableModel _newDisplayOptionsTableModel;

		/// <summary>
		/// Display options of every state in the old method's state graph, read from the object
		/// when the action is built.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<AlarmState, IDisplayOptions> _oldDisplayOptions = new System.Collections.Generic.Dictionary<AlarmState, IDisplayOptions>();

		/// <summary>
		/// Subset of the old display options whose states also exist in the new method's graph.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<AlarmState, IDisplayOptions> _newDisplayOptions = new System.Collections.Generic.Dictionary<AlarmState, IDisplayOptions>();

		internal ChangeAcknowledgeMethodAction(AcknowledgeMethod oldAcknowledgeMethod, AcknowledgeMethod newAcknowledgeMethod, bool newAckInsteadOfConfirm, TableModels.AlarmNotificationTreeTableModel oldAlarmNotificationTableModel, TableModels.AlarmNotificationTreeTableModel newAlarmNotificationTableModel, TableModels.DisplayOptionsTreeTableModel oldDisplayOptionsTableModel, TableModels.DisplayOptionsTreeTableModel newDisplayOptionsTableModel, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			this._oldAcknowledgeMethod = oldAcknowledgeMethod;
			this._newAcknowledgeMethod = newAcknowledgeMethod;
			// The old flag is not passed in; it is taken as the negation of the new one, so Undo
			// always restores the opposite of newAckInsteadOfConfirm.
			this._oldAckInsteadOfConfirm = !newAckInsteadOfConfirm;
			this._newAckInsteadOfConfirm = newAckInsteadOfConfirm;
			this._oldAlarmNotificationTableModel = oldAlarmNotificationTableModel;
			this._newAlarmNotificationTableModel = newAlarmNotificationTableModel;
			this._oldDisplayOptionsTableModel = oldDisplayOptionsTableModel;
			this._newDisplayOptionsTableModel = newDisplayOptionsTableModel;
			// Runs once at construction, before the new table models' nodes are read below and
			// before any Undo or Redo swaps the table models in.
			this._newDisplayOptionsTableModel.Merge(this._oldDisplayOptionsTableModel);
			this._newAlarmNotificationTableModel.Merge(this._oldAlarmNotificationTableModel);
			AlarmState[] states = APEnvironment.AlarmStateGraphFactory.CreateInstance(oldAcknowledgeMethod).States;
			for (int i = 0; i < states.Length; i++)
			{
				this._oldDisplayOptions.Add(states[i], alarmClassObjectModel.AlarmClassObjectToModify.GetDisplayOptions(states[i]));
			}
			// Keeps only states present in both graphs, with their old options. For example, if
			// the old graph has states A, B and C and the new one has B, C and D, this gets B and
			// C with their old values, and D gets no entry.
			states = APEnvironment.AlarmStateGraphFactory.CreateInstance(newAcknowledgeMethod).States;
			for (int j = 0; j < states.Length; j++)
			{
				IDisplayOptions value = null;
				if (this._oldDisplayOptions.TryGetValue(states[j], out value))
				{
					this._newDisplayOptions.Add(states[j], value);
				}
			}
			// Snapshot of the notification actions on the object before the change; Undo adds
			// these back.
			this._oldAlarmNotificationActions = alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions;
			// Collects the actions of the new table's nodes, skipping nodes without an action; a
			// null node array leaves the list empty.
			TableModels.AlarmNotificationTreeTableNode[] nodes = newAlarmNotificationTableModel.Nodes;
			List<IAlarmNotificationAction> list = new List<IAlarmNotificationAction>();
			if (nodes != null)
			{
				for (int k = 0; k < nodes.Length; k++)
				{
					if (nodes[k].AlarmNotificationAction != null)
					{
						list.Add(nodes[k].AlarmNotificationAction);
					}
				}
			}
			this._newAlarmNotificationActions = list.ToArray();
		}

		/// <summary>
		/// Writes the method and flag first, so the enabled-state setters and the error check see
		/// the target method. The new table models are then installed in both listener and model
		/// before display options and notifications are rebuilt. It always returns the
		/// acknowledge-method editor position.
		/// </summary>
		private EditorPosition HelpUndoRedo(ChangeAcknowledgeMethodAction.ChangeAcknowledgeMethodActionParameter param)
		{
			this._alarmClassObjectModel.AlarmClassObjectToModify.AcknowledgeMethod = param.method;
			this._alarmClassObjectModel.AlarmClassObjectToModify.AckInsteadOfConfirm = param.bAckInsteadOfConfirm;
			this._alarmClassObjectEditorModelListener.AcknowledgeMethodChanged(param.method);
			this._alarmClassObjectEditorModelListener.AckInsteadOfConfirmChangedFromUndoAction(param.bAckInsteadOfConfirm);
			this._alarmClassObjectModel.SetReAlarmEnabledState(param.method);
			this._alarmClassObjectModel.SetAutoResetDigitalAlarmsEnabledState(param.method);
			this._alarmClassObjectModel.SetAckInsteadOfConfirmEnabledState(param.method);
			this._alarmClassObjectModel.CheckErrors();
			this._alarmClassObjectEditorModelListener.SetTableModel(param.nm);
			this._alarmClassObjectEditorModelListener.SetTableModel(param.dm);
			this._alarmClassObjectModel.SetTableModels(param.nm, param.dm);
			// Removal runs before addition because the two dictionaries can share keys: on Undo,
			// keys in the new set are also in the old set, so they are removed and then set again
			// with the old values.
			foreach (AlarmState current in param.doRemove.Keys)
			{
				this._alarmClassObjectModel.AlarmClassObjectToModify.RemoveDisplayOptions(current);
			}
			foreach (System.Collections.Generic.KeyValuePair<AlarmState, IDisplayOptions> current2 in param.doAdd)
			{
				this._alarmClassObjectModel.AlarmClassObjectToModify.SetDisplayOptions(current2.Key, current2.Value);
			}
			if (param.notificationsToRemove != null)
			{
				int num = param.notificationsToRemove.Length;
				if (0 < num)
				{
					// Removes as many positions as the array has entries, counting from the
					// highest index down to 0, so removing one index does not shift those still to
					// be removed. Entries are chosen by position, not by matching the array's
					// objects.
					for (int i = num - 1; i >= 0; i--)
					{
						this._alarmClassObjectModel.AlarmClassObjectToModify.RemoveNotificationActionAt(i);
					}
				}
			}
			if (param.notificationsToAdd != null)
			{
				int num2 = param.notificationsToAdd.Length;
				if (0 < num2)
				{
					// Adds in array order, so the object's notification list takes the order of
					// the captured array.
					for (int j = 0; j < num2; j++)
					{
						this._alarmClassObjectModel.AlarmClassObjectToModify.AddNotificationAction(param.notificationsToAdd[j]);
					}
				}
			}
			return EditorPosition.AcknowledgeMethod;
		}

		public string Description
		{
			get
			{
				return string.Format(Strings.ChangeAcknowledgeMethodAction_Description, this._oldAcknowledgeMethod, this._newAcknowledgeMethod);
			}
		}

		/// <summary>
		/// Targets the old side: removes the new display options and notifications and adds back
		/// the old ones.
		/// </summary>
		public object Undo()
		{
			ChangeAcknowledgeMethodAction.ChangeAcknowledgeMethodActionParameter param = default(ChangeAcknowledgeMethodAction.ChangeAcknowledgeMethodActionParameter);
			param.method = this._oldAcknowledgeMethod;
			param.bAckInsteadOfConfirm = this._oldAckInsteadOfConfirm;
			param.nm = this._oldAlarmNotificationTableModel;
			param.dm = this._oldDisplayOptionsTableModel;
			param.doRemove = this._newDisplayOptions;
			param.doAdd = this._oldDisplayOptions;
			param.notificationsToRemove = this._newAlarmNotificationActions;
			param.notificationsToAdd = this._oldAlarmNotificationActions;
			return this.HelpUndoRedo(param);
		}

		/// <summary>
		/// Mirror of Undo: removes the old display options and notifications and installs the new
		/// ones.
		/// </summary>
		public object Redo()
		{
			ChangeAcknowledgeMethodAction.ChangeAcknowledgeMethodActionParameter param = default(ChangeAcknowledgeMethodAction.ChangeAcknowledgeMethodActionParameter);
			param.method = this._newAcknowledgeMethod;
			param.bAckInsteadOfConfirm = this._newAckInsteadOfConfirm;
			param.nm = this._newAlarmNotificationTableModel;
			param.dm = this._newDisplayOptionsTableModel;
			param.doRemove = this._oldDisplayOptions;
			param.doAdd = this._newDisplayOptions;
			param.notificationsToRemove = this._oldAlarmNotificationActions;
			param.notificationsToAdd = this._newAlarmNotificationActions;
			return this.HelpUndoRedo(param);
		}
	}
}
