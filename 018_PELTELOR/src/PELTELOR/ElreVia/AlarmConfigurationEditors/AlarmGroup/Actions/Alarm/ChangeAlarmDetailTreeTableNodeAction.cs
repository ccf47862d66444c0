/*
 * Records an edit of an alarm's observation details text as an undoable action. A static
 * constructor collects the supported observation types once and notes which one is the digital
 * observation. CreateAction builds an action only when the old and new text really differ. Undo
 * and Redo both go through ApplyDetails. It derives the expression into both the group object's
 * alarm and the node's alarm, then updates the listener. When the text does not fit the current
 * type, it switches to a fitting type, or to the digital type, and retries once, restoring the old
 * types if that retry fails.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
	/// <summary>
	/// Summary description for ChangeAlarmDetailTreeTableNodeAction.
	/// </summary>
	internal sealed class ChangeAlarmDetailTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
	{
		private string                           _stNewDetails;
		private string                           _stOldDetails;
		/// <summary>
		/// Shared by all instances and filled once by the static constructor from the factory's
		/// supported instances; ApplyDetails and FindSuitableInstance search it.
		/// </summary>
		private static IObservationType[]        s_possibleObservationTypes;
		/// <summary>
		/// Stays -1 when no supported type is an IDigitalObservation; otherwise holds the index of
		/// the first one.
		/// </summary>
		private static int                       s_IndexDigitalObservation;

		static ChangeAlarmDetailTreeTableNodeAction()
		{
			IObservationTypeFactory otf = APEnvironment.CreateObservationTypeFactory();
			s_possibleObservationTypes  = otf.SupportedInstances;
			s_IndexDigitalObservation   = -1;

			bool bDigitalObservationFound = false;
			// The loop stops at the first match, so a later digital type is never picked.
			for (int i=0; false == bDigitalObservationFound && i < s_possibleObservationTypes.Length; i++)
			{
				bDigitalObservationFound = s_possibleObservationTypes[i] is IDigitalObservation;
				if (bDigitalObservationFound)
				{
					s_IndexDigitalObservation = i;
				}
			}
		}
		
		/// <summary>
		/// Returns null when no digital observation type is supported.
		/// </summary>
		internal static IObservationType DigitalObservation
		{
			get
			{
				IObservationType result = null;
				if (0 <= s_IndexDigitalObservation)
				{
					result = s_possibleObservationTypes[s_IndexDigitalObservation];
				}

				return result;
			}
		}

		/// <summary>
		/// Returns null or new created undoable action
		/// </summary>
		internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel, 
			IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) 
		{	
			IUndoableAction result = null;

			// A value that is not a string becomes null, which the comparison below treats like an
			// empty string.
			string stNewOldDetails = value as string;
			string stOldDetails    = String.Empty;
			try
			{
				// A type whose configuration is incomplete leaves the old details as an empty
				// string.
				stOldDetails = ((IConfigurable)node.Alarm.ObservationType).Details;
			}
			catch (IncompleteConfigurationException) {}
			
			// A change exists when exactly one side is empty, or when both are non-empty and
			// differ. Null and empty count as equal, so old "" with new null gives no action,
			// while old "a" with new "b" does.
			if ((false == String.IsNullOrEmpty(stOldDetails) && true == String.IsNullOrEmpty(stNewOldDetails)) ||
				(true == String.IsNullOrEmpty(stOldDetails) && false == String.IsNullOrEmpty(stNewOldDetails)) ||
				(false == String.IsNullOrEmpty(stOldDetails) && false == String.IsNullOrEmpty(stNewOldDetails) && 
				 false == stNewOldDetails.Equals(stOldDetails)))
			{
				// Without a group object to modify, no action is created even for a real change.
				if (null != alarmGroupObjectModel.AlarmGroupObjectToModify)
				{
					result = new ChangeAlarmDetailTreeTableNodeAction(node, iCol, stOldDetails, stNewOldDetails, 
						alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
				}
			}

			return result;
		}
		
		#region constructors
		/// <summary>
		/// Initializes a new instance of the ChangeAlarmDetailTreeTableNodeAction class.
		/// </summary>
		private ChangeAlarmDetailTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stOldDetails, 
			string stNewDetails, IAlarmGroupObjectModel alarmGroupObjectModel,
			IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) : 
			base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
			_stNewDetails = stNewDetails;
			_stOldDetails = stOldDetails;
		}
		#endregion
		
		#region IUndoableAction implementation
		public string Description
		{
			get { return String.Format(Strings.ChangeAlarmDetailsTreeTableNodeAction_Description, _stOldDetails, _stNewDetails);}
		}

		public object Undo()
		{
			bool bInvalidExpression;
			// The invalid flag is ignored here; passing false lets ApplyDetails switch the
			// observation type if needed.
			return ApplyDetails(_stOldDetails, false, out bInvalidExpression);
		}

		public object Redo()
		{
			bool bInvalidExpression;
			return ApplyDetails(_stNewDetails, false, out bInvalidExpression);
		}

		/// <summary>
		/// The group object's alarm is looked up by the node's alarm ID, so both must carry the
		/// same ID. If that alarm's observation is not an IExpressionObservation2, nothing changes
		/// and the current EditorPosition is returned.
		/// </summary>
		private EditorPosition ApplyDetails(string stDetail, bool bWithinRecursiveCall, out bool bInvalidExpression)
		{
			bInvalidExpression = false;

            IAlarm alarm  = _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(_node.Alarm.ID);
			IExpressionObservation2 expressionObservation = alarm.ObservationType as IExpressionObservation2;
			if (null != expressionObservation)
			{
				// The node's alarm is derived only after the group alarm accepts the text, and the
				// listener is notified only when both succeed.
				if (expressionObservation.DeriveExpression(stDetail))
				{
					expressionObservation = _node.Alarm.ObservationType as IExpressionObservation2;
					if (null != expressionObservation && expressionObservation.DeriveExpression(stDetail))
					{
						_alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
						_alarmGroupObjectEditorModelListener.ObservedExpressionChanged(_node.Alarm.ObservationType.Type, expressionObservation.Expression);
						
						// Comparison and area observations carry extra parts, which are pushed to
						// the listener separately.
						ISingleComparisonObservation singleComparisonObservation = expressionObservation as ISingleComparisonObservation;
						if (null != singleComparisonObservation)
						{
							_alarmGroupObjectEditorModelListener.CompareExpressionChanged (_node.Alarm.ObservationType.Type, singleComparisonObservation.ExpressionToCompare);
							_alarmGroupObjectEditorModelListener.CompareOperatorChanged   (_node.Alarm.ObservationType.Type, OperatorAdapter.CreateInstance(singleComparisonObservation.Comparison));
						}

						IAreaObservation areaObservation = expressionObservation as IAreaObservation;
						if (null != areaObservation)
						{
							_alarmGroupObjectEditorModelListener.LowerBoundExpressionChanged(_node.Alarm.ObservationType.Type, areaObservation.LowerBound);
							_alarmGroupObjectEditorModelListener.LowerBoundOperatorChanged  (_node.Alarm.ObservationType.Type, OperatorAdapter.CreateInstance(areaObservation.ComparisonLowerBound));

							_alarmGroupObjectEditorModelListener.UpperBoundExpressionChanged(_node.Alarm.ObservationType.Type, areaObservation.UpperBound);
							_alarmGroupObjectEditorModelListener.UpperBoundOperatorChanged  (_node.Alarm.ObservationType.Type, OperatorAdapter.CreateInstance(areaObservation.ComparisonUpperBound));
						}
					}
				}
				else
				{
					IExpressionObservation newInstance = null;
					// Only the first level may switch types; the recursive call passes true, so a
					// second failure reports an error instead of recursing again.
					if (false == bWithinRecursiveCall)
					{
						Core.LanguageModel.IExpression expression;
						bool bOperatorExpression;
						newInstance = FindSuitableInstance(stDetail, out expression, out bOperatorExpression);
						// If no type supports the top-level operator but the text still parsed,
						// the digital type is used and "= TRUE" is appended. An operator
						// expression such as a AND b becomes "(a AND b) = TRUE", while a plain x
						// becomes "x = TRUE".
						if (null == newInstance && null != expression && 0 <= s_IndexDigitalObservation)
						{
							// must be digital expression
							newInstance = s_possibleObservationTypes[s_IndexDigitalObservation] as IExpressionObservation;
							if (bOperatorExpression)
							{
								stDetail = String.Format("({0}) = TRUE", stDetail);
							}
							else
							{
								stDetail = stDetail + " = TRUE";
							}
						}
						
						if (null != newInstance)
						{
							// remember instance types
							IObservationType iObservationTypeAlarm = alarm.ObservationType;
							IObservationType iObservationTypeNode  = _node.Alarm.ObservationType;
							
							// Each argument is a fresh instance of the chosen type, and
							// SwitchObservationType takes NewInstance of it again for each alarm.
							SwitchObservationType(alarm, newInstance.NewInstance, newInstance.NewInstance);
							EditorPosition editorPosition = ApplyDetails(stDetail, true, out bInvalidExpression);
							
							// recover instance types
							if (bInvalidExpression)
							{
								SwitchObservationType(alarm, iObservationTypeAlarm, iObservationTypeNode);
							}
							
							return editorPosition;
						}				
					}
					
					// Reached with null either inside the recursive call or when no fitting type
					// was found; the flag tells an outer call to restore the previous types.
					if (null == newInstance)
					{
						bInvalidExpression = true;
						APEnvironment.MessageService.Error(Strings.InvalidExpression_Error, String.Empty, null);
					}
				}
			}
			
			return EditorPosition;
		}
		
		private void SwitchObservationType(IAlarm alarm, IObservationType observationTypeAlarm, 
			IObservationType observationTypeNode)
		{
			// Replaces the observation type on both alarms, refreshes the row, and lets the
			// observation-type action update the listener for the node's new type.
			alarm.ObservationType           = observationTypeAlarm.NewInstance;

			_node.Alarm.ObservationType     = observationTypeNode.NewInstance;
			_alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
			ChangeAlarmObservationTypeTreeTableNodeAction.HandleObservationTypeChanged(_node.Alarm.ObservationType, _alarmGroupObjectEditorModelListener);
		}
		
		/// <summary>
		/// Parses the text and considers only an operator expression at the top level. The first
		/// supported expression type whose CheckSupportedOperator does not throw ArgumentException,
		/// and which is not a change observation, wins. The parsed expression is returned as well,
		/// so the caller can fall back to the digital type when it is non-null.
		/// </summary>
		private IExpressionObservation FindSuitableInstance(string stExpression, out Core.LanguageModel.IExpression expression, out bool bOperatorExpression)
		{
			IExpressionObservation result      = null;
			bOperatorExpression                = false;
			
			Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);
			Core.LanguageModel.IParser2 parser  = APEnvironment.LanguageModelMgr.CreateParser(scanner) as Core.LanguageModel.IParser2;
			expression                          = parser.ParseExpression();
			bool bFoundInstance = false;
			int i = 0;
			Core.LanguageModel.IOperatorExpression operatorExpression = expression as Core.LanguageModel.IOperatorExpression;
			if (null != operatorExpression)
			{
				bOperatorExpression = true; 
				while (false == bFoundInstance && i < s_possibleObservationTypes.Length)
				{
					IExpressionObservation2 expressionObservation = s_possibleObservationTypes[i] as IExpressionObservation2;
					if (null != expressionObservation)
					{
						try
						{
							expressionObservation.CheckSupportedOperator(operatorExpression.Code);
							// Change observations are skipped even when they accept the operator.
							bFoundInstance = false == (expressionObservation is IChangeObservation);
						}
						catch (ArgumentException) {}
					}
					
					// On a match, i is not advanced and the loop ends; otherwise the next type is
					// tried.
					if (bFoundInstance)
					{
						result = expressionObservation;
					}
					else
					{
						i++;
					}
				}
			}
			return result;
		}
		#endregion
	}
}
