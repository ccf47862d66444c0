/*
 * Represents a leaf of the alarm configuration diff tree that holds one comparable value and can
 * write a value back into a modifiable object. Its ConfigurationEntry says which setting it stands
 * for. An optional assignment description locates the setting inside collections, such as an alarm
 * index, a notification action index, a parameter index, an alarm state or a state transition.
 * AssignValue dispatches on the target object's runtime type, then on the kind of description,
 * then on the entry, and casts the value to whatever that setter expects. Display and flat
 * comparison use only the stored value, never the entry or the description.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
  internal class EditableDiffNode
    : AttributedDiffNode, IDiffGenericNode, IDiffGenericNodeWithSimpleValue
  {
    /// <summary>
    /// Shown and compared value for this node; may be null. AssignValue writes its own argument,
    /// not this field.
    /// </summary>
    protected readonly object _value;
    /// <summary>
    /// Selects which setting AssignValue writes; entries from 1000 to 1999 are also read as latch
    /// variable numbers by IsLatchVariable.
    /// </summary>
    protected readonly ConfigurationEntry _eConfigurationEntry;
    /// <summary>
    /// Stays null when a constructor without a description is used. In that case group values go to
    /// the group-level settings and alarm class values go to the basic class settings.
    /// </summary>
    private readonly IAssignmentDescription _assignmentDescription;
    /// <summary>
    /// Null unless an icon constructor is used; it is not readonly so subclasses may set it.
    /// </summary>
    protected Icon _icon;

    internal EditableDiffNode(
      object value, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
    {
      _value = value;
      _eConfigurationEntry = eConfigurationEntry;
      _assignmentDescription = assignmentDescription;
    }

    internal EditableDiffNode(object value,
      ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription, Icon icon)
    {
      _value = value;
      _eConfigurationEntry = eConfigurationEntry;
      _assignmentDescription = assignmentDescription;
      _icon = icon;
    }

    internal EditableDiffNode(object value, ConfigurationEntry eConfigurationEntry)
    {
      _value = value;
      _eConfigurationEntry = eConfigurationEntry;
    }

    internal EditableDiffNode(object value, ConfigurationEntry eConfigurationEntry, Icon icon)
    {
      _value = value;
      _eConfigurationEntry = eConfigurationEntry;
      _icon = icon;
    }

    /// <summary>
    /// A fresh empty array on every call, so this node is always a leaf and nothing can be added to
    /// it.
    /// </summary>
    public IList<IDiffGenericNode> ChildNodes
    {
      get { return new IDiffGenericNode[0]; }
    }

    /// <summary>
    /// Only the values are compared. Another EditableDiffNode with an equal value matches even if
    /// its entry differs; two null values match, and any other node type never matches. Equals is
    /// taken from this node's value, so a boxed int 5 against a boxed int 5 matches, but against a
    /// boxed byte 5 it does not.
    /// </summary>
    public virtual bool EqualsFlat(IDiffGenericNode other)
    {
      var diffNode = other as EditableDiffNode;
      if (null == diffNode)
      {
        return false;
      }
      if (null == _value)
      {
        return null == diffNode._value;
      }
      return _value.Equals(diffNode._value);
    }

    public virtual Icon Icon
    {
      get { return _icon; }
    }

    /// <summary>
    /// A null value is shown as an empty string rather than null.
    /// </summary>
    public virtual string GetString()
    {
      if (null == _value)
        return string.Empty;
      return _value.ToString();
    }

    public object Value { get { return _value; } }

    /// <summary>
    /// The target's type is tried in a fixed order: group, alarm class, database file storage, then
    /// configuration. Only the first match is used, so an object implementing several of these gets
    /// just one branch. A target that is none of these is left unchanged.
    /// </summary>
    public virtual void AssignValue(IObject modifiableObject, object value)
    {
      var alarmGroupObject = modifiableObject as IAlarmGroupObject3;
      if (null != alarmGroupObject)
      {
        AssignValue(alarmGroupObject, value);
        return;
      }

      var alarmClassObject = modifiableObject as IAlarmClassObject3;
      if (null != alarmClassObject)
      {
        AssignValue(alarmClassObject, value);
        return;
      }

      var dbFileStorageObject = modifiableObject as IDatabaseFileAlarmStorageObject;
      if (null != dbFileStorageObject)
      {
        AssignValue(dbFileStorageObject, value);
        return;
      }

      var alarmConfigurationObject = modifiableObject as IAlarmConfigurationObject;
      if (null != alarmConfigurationObject)
      {
        AssignValue(alarmConfigurationObject, value);
      }
    }

    /// <summary>
    /// Not an else-if chain: an object implementing several configuration interface versions is
    /// passed to each matching overload. Since each overload writes only its own entries, a given
    /// entry is written at most once.
    /// </summary>
    private void AssignValue(IAlarmConfigurationObject alarmConfigObject, object value)
    {
      var alarmConfigObject3 = alarmConfigObject as IAlarmConfigurationObject3;
      if (null != alarmConfigObject3)
      {
        AssignValue(alarmConfigObject3, value);
      }

      var alarmConfigObject4 = alarmConfigObject as IAlarmConfigurationObject4;
      if (null != alarmConfigObject4)
      {
        AssignValue(alarmConfigObject4, value);
      }

      var alarmConfigObject5 = alarmConfigObject as IAlarmConfigurationObject5;
      if (null != alarmConfigObject5)
      {
        AssignValue(alarmConfigObject5, value);
      }
    }

    /// <summary>
    /// Value-typed casts such as (bool) throw on a null value, because unboxing null is not
    /// possible.
    /// </summary>
    private void AssignValue(IAlarmConfigurationObject3 alarmConfigObject, object value)
    {
      if (_eConfigurationEntry == ConfigurationEntry.GlobalUniqueAlarmIds)
      {
        alarmConfigObject.GlobalUniqueAlarmIds = (bool) value;
      }
    }

    private void AssignValue(IAlarmConfigurationObject4 alarmConfigObject, object value)
    {
      // Entries not listed are ignored. The value must be a boxed bool or int as named; a boxed
      // long for the interval, for example, would throw InvalidCastException.
      switch (_eConfigurationEntry)
      {
        case ConfigurationEntry.AlarmStorageTaskActive:
          alarmConfigObject.StorageTaskActive = (bool) value;
          break;
        case ConfigurationEntry.AlarmStorageTaskInterval:
          alarmConfigObject.StorageTaskInterval = (int) value;
          break;
        case ConfigurationEntry.AlarmStorageTaskPriority:
          alarmConfigObject.StorageTaskPriority = (int) value;
          break;
        case ConfigurationEntry.ChangeStateToNormal:
          alarmConfigObject.ChangeStateToNormal = (bool)value;
          break;
        case ConfigurationEntry.AssignInactiveTimestamps:
          alarmConfigObject.AssignInactiveTimestamps = (bool) value;
          break;
      }
    }

    private void AssignValue(IAlarmConfigurationObject5 alarmConfigObject, object value)
    {
      if (_eConfigurationEntry == ConfigurationEntry.StoreOnlyCompletedAlarms)
      {
        alarmConfigObject.StoreOnlyCompletedAlarms = (bool) value;
      }
    }

    private void AssignValue(IAlarmGroupObject3 alarmGroupObject, object value)
    {
      // Only used in the alarm branch, where IsLatchVariable sets it in the default case.
      int iWhichLatchVariable;
      // An alarm description means the value belongs to one alarm in the group's Alarms list;
      // otherwise the entry names a setting of the group itself.
      if (_assignmentDescription is IAlarmAssignmentDescription)
      {
        iWhichLatchVariable = -1;
        var alarmAssignmentDescription = (IAlarmAssignmentDescription) _assignmentDescription;
        // Index comes from the description and must address an existing alarm in the modifiable
        // object's list.
        var alarm = alarmGroupObject.Alarms[alarmAssignmentDescription.Index];
        switch (_eConfigurationEntry)
        {
          case ConfigurationEntry.AlarmID:
            alarm.ID = (string) value;
            break;
          case ConfigurationEntry.AlarmDeactivation:
            alarm.Deactivation = (string) value;
            break;
          case ConfigurationEntry.AlarmAlarmClass:
            alarm.SetAlarmClass((IAlarmClassObject)value);
            break;
          case ConfigurationEntry.MinPendingTime:
            alarm.MinPendingTime = (string) value;
            break;
          case ConfigurationEntry.OffDelayTime:
            // Off-delay is written only when the alarm implements IAlarm5; other alarms keep their
            // value.
            var offDelayableAlarm = alarm as IAlarm5;
            if (null != offDelayableAlarm)
            {
              offDelayableAlarm.OffDelayTime = (string)value;
            }
            break;
          case ConfigurationEntry.LatchVar1:
            alarm.LatchVariable1 = (string) value;
            break;
          case ConfigurationEntry.LatchVar2:
            alarm.LatchVariable2 = (string) value;
            break;
          case ConfigurationEntry.HigherPrioAlarm:
            // The value is an alarm object, but only its ID is stored; a null value sets
            // HigherPrioAlarm to null.
            string higherPrioAlarm = null;
            var higherPrioAlarmObject = (IAlarm)value;
            if (null != higherPrioAlarmObject)
            {
              higherPrioAlarm = higherPrioAlarmObject.ID;
            }
            alarm.HigherPrioAlarm = higherPrioAlarm;
            break;
          // All five expression entries write the same property. The alarm's current observation
          // type must implement IExpressionObservation, or the cast throws InvalidCastException.
          case ConfigurationEntry.DigitalExpression:
          case ConfigurationEntry.UpperLimitExpression:
          case ConfigurationEntry.LowerLimitExpression:
          case ConfigurationEntry.AreaExpression:
          case ConfigurationEntry.ChangeExpression:
            ((IExpressionObservation) alarm.ObservationType).Expression = (string) value;
            break;
          // These entries need an ISingleComparisonObservation on the alarm and a boxed Operator
          // as value.
          case ConfigurationEntry.DigitalComparison:
          case ConfigurationEntry.UpperLimitComparison:
          case ConfigurationEntry.LowerLimitComparison:
            ((ISingleComparisonObservation) alarm.ObservationType).Comparison = (Operator) value;
            break;
          case ConfigurationEntry.DigitalExpressionToCompareWith:
          case ConfigurationEntry.UpperLimitExpressionToCompareWith:
          case ConfigurationEntry.LowerLimitExpressionToCompareWith:
            ((ISingleComparisonObservation) alarm.ObservationType).ExpressionToCompare =
              (string) value;
            break;
          // Hysteresis is shared by limit and area observations through
          // IHysteresisSupportingObservation.
          case ConfigurationEntry.UpperLimitHysteresis:
          case ConfigurationEntry.LowerLimitHysteresis:
          case ConfigurationEntry.AreaHysteresis:
            ((IHysteresisSupportingObservation) alarm.ObservationType).Hysteresis = (string) value;
            break;
          // The four area entries need the observation type to be an IAreaObservation; bounds take
          // strings and bound comparisons take Operator values.
          case ConfigurationEntry.AreaLowerBoundExpression:
            ((IAreaObservation) alarm.ObservationType).LowerBound = (string) value;
            break;
          case ConfigurationEntry.AreaUpperBoundExpression:
            ((IAreaObservation) alarm.ObservationType).UpperBound = (string) value;
            break;
          case ConfigurationEntry.AreaLowerBoundOperator:
            ((IAreaObservation) alarm.ObservationType).ComparisonLowerBound = (Operator) value;
            break;
          case ConfigurationEntry.AreaUpperBoundOperator:
            ((IAreaObservation) alarm.ObservationType).ComparisonUpperBound = (Operator) value;
            break;
          // Any other entry is tried as a numbered latch variable. This needs IAlarm3 and an entry
          // from 1000 to 1999; for example, 1002 gives number 2. That number is written only if it
          // does not exceed CountLatchVariables, and every other entry is ignored.
          default:
            var alarm3 = alarm as IAlarm3;
            if (null != alarm3 && IsLatchVariable(_eConfigurationEntry, out iWhichLatchVariable)
              && iWhichLatchVariable <= alarm3.CountLatchVariables)
            {
              alarm3.SetLatchVariable(iWhichLatchVariable, (string) value);
            }
            break;
        }
      }
      else
      {
        // Group-level settings; TypeForAlarmDefinition is written only when the group is an
        // IAlarmGroupTemplateObject.
        switch (_eConfigurationEntry)
        {
          case ConfigurationEntry.TextList:
            alarmGroupObject.SetTextList((ITextListObject) value);
            break;
          case ConfigurationEntry.AlarmGroupAlarmStorage:
            alarmGroupObject.SetAlarmStorage((IAlarmStorageObject) value);
            break;
          case ConfigurationEntry.AlarmGroupDeactivation:
            alarmGroupObject.Deactivation = (string) value;
            break;
          case ConfigurationEntry.TypeForAlarmDefinition:
            var alarmGroupTemplateObject = alarmGroupObject as IAlarmGroupTemplateObject;
            if (null != alarmGroupTemplateObject)
            {
              alarmGroupTemplateObject.TypeForAlarmDefinition = (string)value;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Applies at most one of the transition, parameter or notification writes, then independently
    /// either the display-state write or the basic class write. With a null description, all four
    /// casts give null, so only the basic write runs.
    /// </summary>
    private void AssignValue(IAlarmClassObject3 alarmClassObject, object value)
    {
      var alarmStateTransitionAssignmentDescription
        = _assignmentDescription as IAlarmStateTransitionAssignmentDescription;
      var parameterAssignmentDescription = _assignmentDescription as IParameterAssignmentDescription;
      var notificationActionAssignmentDescription = _assignmentDescription as INotificationActionAssignmentDescription;
      var alarmStateAssignmentDescription = _assignmentDescription as IAlarmStateAssignmentDescription;

      // Note:
      // An assignment description may e.g. implement IAlarmStateTransitionAssignmentDescription
      // as well as INotificationActionAssignmentDescription at the same time. Therefore, we
      // have to check the properties in the same order as the assignment descriptions has been
      // created, from more specific to more general categories!
      if (null != alarmStateTransitionAssignmentDescription)
      {
        AssignAlarmClassTransitionAssignmentValue(alarmClassObject, alarmStateTransitionAssignmentDescription, value);
      }
      else if (null != parameterAssignmentDescription)
      {
        AssignAlarmClassParameterAssignmentValue(alarmClassObject, parameterAssignmentDescription, value);
      }
      else if (null != notificationActionAssignmentDescription)
      {
        AssignAlarmClassNotificationAssignmentValue(alarmClassObject, notificationActionAssignmentDescription, value);
      }

      // This check runs whatever the first chain did. When the description is not a state
      // description, the basic switch is also tried, but it writes only when the entry is one of
      // its six basic settings.
      if (null != alarmStateAssignmentDescription)
      {
        AssignAlarmClassStateAssignmentValue(alarmClassObject, alarmStateAssignmentDescription, value);
      }
      else
      {
        AssignAlarmClassBasicValue(alarmClassObject, value);
      }
    }

    private void AssignValue(IDatabaseFileAlarmStorageObject alarmStorageObject, object value)
    {
      // Only the subdirectory is written; any other entry leaves a storage object unchanged.
      if (ConfigurationEntry.Subdirectory == _eConfigurationEntry)
      {
        alarmStorageObject.SubDirectory = (string)value;
      }
    }

    private void AssignAlarmClassTransitionAssignmentValue(IAlarmClassObject3 alarmClassObject,
      IAlarmStateTransitionAssignmentDescription assignmentDescription, object value)
    {
      // Only RelevantTransition is handled. True adds the description's transition to the relevant
      // transitions of the notification action at Index; false removes it.
      if (ConfigurationEntry.RelevantTransition == _eConfigurationEntry)
      {
        var bRelevant = (bool) value;
        AlarmStateTransition alarmStateTransition = assignmentDescription.StateTransition;
        if (bRelevant)
        {
          alarmClassObject.NotificationActions[assignmentDescription.Index].AddRelevantTransition(
            alarmStateTransition);
        }
        else
        {
          alarmClassObject.NotificationActions[assignmentDescription.Index].RemoveRelevantTransition(
            alarmStateTransition);
        }
      }
    }

    private void AssignAlarmClassParameterAssignmentValue(IAlarmClassObject3 alarmClassObject,
      IParameterAssignmentDescription parameterAssignmentDescription, object value)
    {
      // ParameterIndex picks the parameter slot or structure component. The action's Executable
      // must be the notifiable type the entry names, or the cast throws InvalidCastException.
      IAlarmNotificationAction action =
        alarmClassObject.NotificationActions[parameterAssignmentDescription.Index];
      switch (_eConfigurationEntry)
      {
        case ConfigurationEntry.ExecuteNotifiableParameters:
          ((IExecuteNotifiable) action.Executable).Parameters[parameterAssignmentDescription.ParameterIndex] = (string) value;
          break;
        case ConfigurationEntry.CallNotifiableAdditionalParameterAssigment:
          ((ICallNotifiable) action.Executable).StructureComponents[
            parameterAssignmentDescription.ParameterIndex].RValue = (string) value;
          break;
      }
    }

    private void AssignAlarmClassNotificationAssignmentValue(IAlarmClassObject3 alarmClassObject,
      INotificationActionAssignmentDescription notificationActionAssignmentDescription, object value)
    {
      // Deactivation is set on the action itself. The other entries write through its Executable,
      // which must be of the notifiable type the entry names.
      IAlarmNotificationAction action =
        alarmClassObject.NotificationActions[notificationActionAssignmentDescription.Index];
      switch (_eConfigurationEntry)
      {
        case ConfigurationEntry.NotificationActionDeactivation:
          action.Deactivation = (string) value;
          break;
        case ConfigurationEntry.VariableNotifiableLValue:
          ((IVariableNotifiable) action.Executable).LValue = (string) value;
          break;
        case ConfigurationEntry.VariableNotifiableRValue:
          ((IVariableNotifiable) action.Executable).RValue = (string) value;
          break;
        case ConfigurationEntry.CallNotifiableFBInstance:
          ((ICallNotifiable) action.Executable).FunctionblockInstance = (string) value;
          break;
        case ConfigurationEntry.ExecuteNotifiableExecutable:
          ((IExecuteNotifiable) action.Executable).Executable = (string) value;
          break;
      }
    }

    private void AssignAlarmClassStateAssignmentValue(IAlarmClassObject3 alarmClassObject,
      IAlarmStateAssignmentDescription alarmStateAssignmentDescription, object value)
    {
      // Options are fetched for the state the description names. One option is then written, with
      // the value cast to string, float, FontStyleFlags, Color, INullableColor or bool as the case
      // requires.
      IDisplayOptions displayOptions =
        alarmClassObject.GetDisplayOptions(alarmStateAssignmentDescription.State);
      switch (_eConfigurationEntry)
      {
        case ConfigurationEntry.ReAlarmTime:
          displayOptions.FontName = (string) value;
          break;
        case ConfigurationEntry.AutoResetDigitalAlarms:
          displayOptions.FontSize = (float)value;
          break;
        case ConfigurationEntry.AckInsteadOfConfirm:
          displayOptions.Style = (FontStyleFlags) value;
          break;
        case ConfigurationEntry.FontColor:
          displayOptions.FontColor = (Color) value;
          break;
        case ConfigurationEntry.BackgroundColor:
          displayOptions.BackgroundColor = (INullableColor) value;
          break;
        case ConfigurationEntry.BitmapID:
          displayOptions.BitmapID = (string) value;
          break;
        case ConfigurationEntry.Transparent:
          displayOptions.Transparent = (bool) value;
          break;
        case ConfigurationEntry.TransparentColor:
          displayOptions.TransparentColor = (INullableColor) value;
          break;
      }
    }

    private void AssignAlarmClassBasicValue(
      IAlarmClassObject3 alarmClassObject, object value)
    {
      // Priority needs a boxed byte; a boxed int such as 3 would throw InvalidCastException when
      // unboxed.
      switch (_eConfigurationEntry)
      {
        case ConfigurationEntry.AlarmClassPriority:
          alarmClassObject.Priority = (byte) value;
          break;
        case ConfigurationEntry.AlarmClassArchiving:
          alarmClassObject.Archiving = (bool) value;
          break;
        case ConfigurationEntry.AlarmClassAcknowledgeMethod:
          alarmClassObject.AcknowledgeMethod = (AcknowledgeMethod) value;
          break;
        case ConfigurationEntry.AlarmClassAcknowledgeSeparately:
          alarmClassObject.AcknowledgeSeparately = (bool) value;
          break;
        case ConfigurationEntry.ReAlarmTime:
          alarmClassObject.ReAlarmTime = (string) value;
          break;
        case ConfigurationEntry.AutoResetDigitalAlarms:
          alarmClassObject.AutoResetDigitalAlarms = (bool) value;
          break;
      }
    }

    /// <summary>
    /// Maps the entry range 1000 to 1999 onto latch variable numbers by subtracting 1000, so 1000
    /// gives 0 and 1015 gives 15. Outside that range it returns false and leaves the out value at
    /// -1.
    /// </summary>
    private bool IsLatchVariable(ConfigurationEntry eConfigurationEntry, out int iWhichLatchVariable)
    {
      bool bIsLatchVar = false;
      iWhichLatchVariable = -1;
      const int iFirstLatchVariableEntry = 1000;
      const int iLastLatchVariableEntry = 1999;
      int iEntry = (int) eConfigurationEntry;
      if (iFirstLatchVariableEntry <= iEntry && iEntry <= iLastLatchVariableEntry)
      {
        bIsLatchVar = true;
        iWhichLatchVariable = iEntry - iFirstLatchVariableEntry;
      }
      return bIsLatchVar;
    }
  }
}
