/*
 * Numeric identifiers for configuration values that the alarm compare can report, grouped by
 * object kind, with each group's start given explicitly.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare
{
	public enum ConfigurationEntry
	{
		/// <summary>
		/// Zero marks that no specific entry is identified.
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// Later members without an initializer count up from here, so AlarmClassArchiving is 2 and
		/// AlarmClassAcknowledgeSeparately is 4.
		/// </summary>
		AlarmClassPriority = 1,
		AlarmClassArchiving,
		AlarmClassAcknowledgeMethod,
		AlarmClassAcknowledgeSeparately,

		RelevantTransition = 5,

		MessageNotifiableMessage = 6,

		ExecuteNotifiableExecutable = 7,
		ExecuteNotifiableParameters,

		VariableNotifiableLValue = 9,
		VariableNotifiableRValue,

		CallNotifiableFBInstance = 11,
		CallNotifiableAdditionalParameterAssigment,

		NotificationActionDeactivation = 13,

		ReAlarmTime = 14,
		AutoResetDigitalAlarms,
		AckInsteadOfConfirm,

		FontName = 14,
		FontSize,
		FontStyle,
		FontColor,
		BackgroundColor,
		BitmapID,
		Transparent,
		TransparentColor,

		AlarmGroupDeactivation = 22,
		AlarmGroupAlarmStorage,

		TextList = 24,

		AlarmID = 25,
		AlarmDeactivation,
		AlarmAlarmClass,

		MinPendingTime = 28,

		/// <summary>
		/// LatchVar1 and LatchVar2 share their values with the start of the range, and the latch
		/// range covers 1000 to 1999 inclusive.
		/// </summary>
		LatchVar1 = 1000,
		LatchVar2 = 1001,
		FirstLatchVariable = 1000,
		LastLatchVariable = 1999,

		/// <summary>
		/// Continues the small numbering after MinPendingTime (28), even though it is written below
		/// the latch range.
		/// </summary>
		HigherPrioAlarm = 29,
		
		DigitalExpression = 30,
		DigitalComparison,
		DigitalExpressionToCompareWith,

		UpperLimitExpression = 33,
		UpperLimitComparison,
		UpperLimitExpressionToCompareWith,
		UpperLimitHysteresis,
		
		LowerLimitExpression = 37,
		LowerLimitComparison,
		LowerLimitExpressionToCompareWith,
		LowerLimitHysteresis,

		/// <summary>
		/// Implicit numbering gives AreaHysteresis the value 46.
		/// </summary>
		AreaExpression = 41,
		AreaLowerBoundOperator,
		AreaLowerBoundExpression,
		AreaUpperBoundOperator,
		AreaUpperBoundExpression,
		AreaHysteresis,

		ChangeExpression = 47,

		Subdirectory = 48,
		MaxRowCount,
		MaxFileSize,
		MaxFileSizeUnit,
		TypeForAlarmDefinition,
		GlobalUniqueAlarmIds,
		OffDelayTime,

		AlarmStorageTaskActive = 55,
		AlarmStorageTaskInterval,
		AlarmStorageTaskPriority,

		ChangeStateToNormal = 58,
		AssignInactiveTimestamps,
		StoreOnlyCompletedAlarms,

		/// <summary>
		/// Message entries use the band from 2000 to 2999.
		/// </summary>
		FirstMessage = 2000,
		LastMessage = 2999,
	}
}
