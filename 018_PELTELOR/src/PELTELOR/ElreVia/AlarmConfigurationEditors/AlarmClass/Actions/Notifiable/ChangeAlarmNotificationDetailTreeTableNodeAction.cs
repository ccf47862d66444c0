/*
 * Undoable edit of the detail text of an alarm notification row. CreateAction compares the new
 * text with the row's current details and builds an action only for a real change. Undo and Redo
 * both go through ApplyDetails, which asks the row's notifiable to derive its configuration from
 * the text and applies the same text to the notification action stored in the alarm class object.
 * When the current notifiable rejects the text, FindSuitableInstance parses it and picks another
 * notifiable type, both actions get instances of that type, and ApplyDetails runs again. The
 * static constructor scans the supported notifiables once and remembers where the execute and
 * variable kinds sit.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.NotifiableDetails;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable
{
	/// <summary>
	/// Undoable Action to change details of an alarm notification
	/// </summary>
	internal sealed class ChangeAlarmNotificationDetailTreeTableNodeAction : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction
	{
		#region Static fields

		/// <summary>
		/// Shared by all instances and filled once by the static constructor; the two indices below
		/// point into this array.
		/// </summary>
		private static IAlarmNotifiable[] s_possibleAlarmNotifiables;

		/// <summary>
		/// Index of an IExecuteNotifiable entry, or -1 when none was found. FindSuitableInstance
		/// skips this entry while searching and falls back to it.
		/// </summary>
		private static int s_IndexExecuteNotifiable;

		/// <summary>
		/// Index of an IVariableNotifiable entry, or -1 when none was found.
		/// </summary>
		private static int s_IndexVariableNotifiable;

		#endregion

		#region Instance fields

		private string _stNewDetails;

		private string _stOldDetails;

		#endregion

		#region Static constructor

		static ChangeAlarmNotificationDetailTreeTableNodeAction()
		{
			s_possibleAlarmNotifiables = APEnvironment.CreateAlarmNotifiableFactory().SupportedInstances;
			s_IndexExecuteNotifiable = -1;
			s_IndexVariableNotifiable = -1;
			// For each kind, the last matching entry wins. An entry that implements both kinds
			// counts as execute, because that test comes first.
			for (int i = 0; i < s_possibleAlarmNotifiables.Length; i++)
			{
				if ((s_possibleAlarmNotifiables[i] as IExecuteNotifiable) != null)
					s_IndexExecuteNotifiable = i;
				else if ((s_possibleAlarmNotifiables[i] as IVariableNotifiable) != null)
					s_IndexVariableNotifiable = i;
			}
		}

		#endregion

		#region Static properties

		/// <summary>
		/// Returns null when the factory supplied no variable notifiable.
		/// </summary>
		internal static IAlarmNotifiable VariableNotifiable
		{
			get
			{
				IAlarmNotifiable result = null;
				if (0 <= s_IndexVariableNotifiable)
					result = s_possibleAlarmNotifiables[s_IndexVariableNotifiable];
				return result;
			}
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Returns null when the text is unchanged or when no alarm class object is being modified,
		/// so callers must handle a null result.
		/// </summary>
		internal static IUndoableAction CreateAction(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel alarmGroupObjectModel, IAlarmClassObjectEditorModelListener alarmGroupObjectEditorModelListener)
		{
			IUndoableAction result = null;
			// A value that is not a string becomes null, and the comparison below treats null like
			// an empty text.
			string stDetails = value as string;
			string stOldDetails = string.Empty;
			try
			{
				// An incomplete configuration has no readable details, so the old text stays
				// empty.
				stOldDetails = ((IConfigurable)node.AlarmNotificationAction.Executable).Details;
			}
			catch (IncompleteConfigurationException)
			{
			}

			// True when exactly one side is null or empty, or when both are non-empty and differ.
			// For example, old "" and new null gives no action, old "a" and new "a" gives none,
			// and old "a" and new "b" gives one.
			if (((string.IsNullOrEmpty(stOldDetails) && !string.IsNullOrEmpty(stDetails)) || (!string.IsNullOrEmpty(stOldDetails) && string.IsNullOrEmpty(stDetails))) || (!string.IsNullOrEmpty(stOldDetails) && !string.IsNullOrEmpty(stDetails) && !stDetails.Equals(stOldDetails)))
			{
				if (alarmGroupObjectModel.AlarmClassObjectToModify != null)
					result = new ChangeAlarmNotificationDetailTreeTableNodeAction(node, iRow, iCol, stOldDetails, stDetails, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
			}
			return result;
		}
		#endregion

		#region Construction

		/// <summary>
		/// The raw value is not passed to the base; the old and new texts are kept in this class
		/// instead.
		/// </summary>
		private ChangeAlarmNotificationDetailTreeTableNodeAction(AlarmNotificationTreeTableNode node, int iRow, int iCol, string stOldDetails, string stNewDetails, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			: base(node, iRow, iCol, null, alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			_stNewDetails = stNewDetails;
			_stOldDetails = stOldDetails;
		}

		#endregion

		#region IUndoableAction Members

		public string Description
		{
			get
			{
				return string.Format(Strings.ChangeAlarmNotificationDetailsTreeTableNodeAction_Description, _stOldDetails, _stNewDetails);
			}
		}

		public object Undo()
		{
			return ApplyDetails(_stOldDetails);
		}

		public object Redo()
		{
			return ApplyDetails(_stNewDetails);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Works on two actions at row _iRow: the node's action shown in the table and the action
		/// stored in the alarm class object. Both must accept the text before the table, the model
		/// and any call parameters are updated. If the node's executable is not an
		/// IAlarmNotifiable2, nothing changes.
		/// </summary>
		private EditorPosition ApplyDetails(string stDetail)
		{
			IAlarmNotificationAction newAlarmNotificationAction = _node.AlarmNotificationAction;
			IAlarmNotificationAction oldAlarmNotificationAction = ((IAlarmClassObject)_alarmClassObjectModel.AlarmClassObjectToModify).NotificationActions[_iRow];
			IAlarmNotifiable2 anotherNotifiable = newAlarmNotificationAction.Executable as IAlarmNotifiable2;
			if (anotherNotifiable != null)
			{
				if (anotherNotifiable.DeriveConfiguration(stDetail))
				{
					anotherNotifiable = oldAlarmNotificationAction.Executable as IAlarmNotifiable2;
					// Derive configuration may fail while undoing a suitable notifiable

					if (anotherNotifiable != null && anotherNotifiable.DeriveConfiguration(stDetail))
					{
						// This is reached only after both notifiables have accepted the text.
						_alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
						_alarmClassObjectModel.HandleAlarmNotifableChanged(anotherNotifiable);

						// A call notifiable also needs its parameter structure.
						// ShowParameterStructure returns the instance assignment and the dynamic
						// type name, which are applied through a separate undoable action executed
						// on the model.
						ICallNotifiable anotherCallNotifiable = anotherNotifiable as ICallNotifiable;
						if (anotherCallNotifiable != null)
						{
							IStructureComponentAssignment[] fbInstanceAssignment = null;
							string stDynamicFbTypeName = null;
							_alarmClassObjectModel.ShowParameterStructure(anotherCallNotifiable, stDetail, _iRow, out fbInstanceAssignment, out stDynamicFbTypeName);
							IUndoableAction updateFbInstanceNotifiable = new ChangeFbInstanceNotifiableAction(_node, _iRow, stDetail, stDynamicFbTypeName, fbInstanceAssignment, _alarmClassObjectModel, _alarmClassObjectEditorModelListener);
							_alarmClassObjectModel.ExecuteUndoableAction(updateFbInstanceNotifiable);
						}
					}
				}
				else
				{
					// The current notifiable cannot take this text, so both actions switch to the
					// type found for it. The recursive call then derives the configuration on the
					// new instances.
					IAlarmNotifiable suitableInstance = FindSuitableInstance(stDetail);
					oldAlarmNotificationAction.Executable = suitableInstance.NewInstance;
					newAlarmNotificationAction.Executable = suitableInstance.NewInstance;
					ApplyDetails(stDetail);
				}
			}
			return _editorPosition;
		}

		/// <summary>
		/// Check whether details can be interpreted by an alarm notification
		/// </summary>
		private IAlarmNotifiable FindSuitableInstance(string stDetail)
		{
			// Parses the text once as an expression and walks the candidates in array order. It
			// returns the first IAlarmNotifiable2 whose IsSupportedExpression accepts the
			// expression, never picking the execute notifiable during the search.
			IAlarmNotifiable alarmNotifiable = null;
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDetail, false, false, false, false);
			IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
			IExpression resultExpression = parser.ParseExpression();
			bool supportedClassFound = false;
			int iEnumerator = 0;
			while (!supportedClassFound && iEnumerator < s_possibleAlarmNotifiables.Length)
			{
				IAlarmNotifiable2 possibleAlarmNotifiable = s_possibleAlarmNotifiables[iEnumerator] as IAlarmNotifiable2;
				if (possibleAlarmNotifiable != null)
				{
					if (possibleAlarmNotifiable.IsSupportedExpression(resultExpression) && iEnumerator != s_IndexExecuteNotifiable)
					{
						supportedClassFound = true;
						alarmNotifiable = possibleAlarmNotifiable;
					}
					else
					{
						iEnumerator++;
					}
				}
			}
			// The execute notifiable acts as the catch-all when no other type accepts the
			// expression.
			if (!supportedClassFound)
				alarmNotifiable = s_possibleAlarmNotifiables[s_IndexExecuteNotifiable];
			return alarmNotifiable;
		}

		#endregion
	}
}
