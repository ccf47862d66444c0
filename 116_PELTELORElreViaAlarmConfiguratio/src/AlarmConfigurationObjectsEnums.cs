using System;
using Core = PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	//**********************************************************************************************
	//	EnumType AlarmState
	//**********************************************************************************************
	/// <summary>
	/// Definition of symbolic constant to specify the state of an alarm.
	/// </summary>

	[Core.Components.TypeGuid( "{EA83E1A5-7926-4310-AE4E-46243F2BE6E3}" )]
	[Core.Components.StorageVersion( "3.4.3.0" )]
	public enum AlarmState
	{
		/// <summary>
		/// NORMAL		: Alarm is inactiv and acknowledged
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Normal = ( 0 << 0 ), //3.4.0.7

		/// <summary>
		/// ACTIVE		: Alarm is activ and unacknowledged
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Active = ( 1 << 1 ), //3.4.0.7

		/// <summary>
		/// WAITING_FOR_CONFIRMATION : Alarm is inactiv, but not acknowledged
		/// </summary>
		[Core.Components.ReleasedEnumMember]		WaitingForConfirmation = ( 3 << 0 ) | Active, //3.4.0.7

		/// <summary>
		/// ACTIVE_ACKNOWLEDGED : Alarm is activ and acknowledged
		/// </summary>
		[Core.Components.ReleasedEnumMember]		ActiveAcknowledged = ( 1 << 2 ), //3.4.0.7

		// The names 019's state graphs give these states: idle, in alarm, acknowledged while still in alarm, gone and
		// waiting to be returned.
		Idle = Normal,
		Alarm = Active,
		SafeAlarm = ActiveAcknowledged,
		SafeIdle = WaitingForConfirmation,
		// The alarm class compare's (018) names of the states that carry display options: the alarm comes in, goes
		// (not yet confirmed), is acknowledged.
		Incoming = Active,
		Outgoing = WaitingForConfirmation,
		Acknowledged = ActiveAcknowledged,

	}

	//**********************************************************************************************
	//	EnumType AlarmStateTransition
	//**********************************************************************************************
	/// <summary>
	/// Definition of symbolic constant to specify the transition of an alarm state.
	/// </summary>
	
	[Core.Components.TypeGuid("{E739136C-7873-4935-AF5C-B36F31803C76}")]
	[Core.Components.StorageVersion("3.4.3.0")]
	public enum AlarmStateTransition
	{
		/// <summary>
		/// ACTIVATE: Transition to state ACTIVE
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Activate = 1,
		/// <summary>
		/// DEACTIVATE: Transition to state in which the user can confirm the alarm
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Deactivate = 2,
		/// <summary>
		/// ACKNOWLEDGE: Transition to state in which the user can confirm the alarm
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Acknowledge = 3,
		/// <summary>
		/// CONFIRM: Transition to state NORMAL
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Confirm = 4,
		// The names 019's state graphs give these transitions: the alarm condition comes and goes, the alarm is
		// returned (confirmed).
		TriggerOn = Activate,
		TriggerOff = Deactivate,
		Return = Confirm,
		// The alarm editors' (018) name of the acknowledgement.
		Ack = Acknowledge,
		// No transition (the alarm class compare lists it without its acknowledge method check).
		None = 0,
	}
	
	//**********************************************************************************************
	//	EnumType DisplayOptionsProperty
	//**********************************************************************************************
	/// <summary>
	/// Definitions of symbolic constants to specify alarm configuration properties concerning
	/// alarm display options.
	/// </summary>
	
	public enum DisplayOptionsProperty
	{
		/// <summary>
		/// The property is undefined
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Undefined		= 0,
		/// <summary>
		/// The alarm state the display options belong to
		/// </summary>
		[Core.Components.ReleasedEnumMember]		State			= 1,
		/// <summary>
		/// The font property
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Font			= 2,
		/// <summary>
		/// The background color
		/// </summary>
		[Core.Components.ReleasedEnumMember]		BackgroundColor = 3,
		/// <summary>
		/// The image pool bitmap
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Bitmap			= 4,
		/// <summary>
		/// The ison flag to leave the image transparent
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Transparent		= 5,
		/// <summary>
		/// The color to be used as transparent
		/// </summary>
		[Core.Components.ReleasedEnumMember]		TransparentColor= 6,
		// The editors' (018) name for no column.
		None = Undefined
	}
	
	//**********************************************************************************************
	//	EnumType AlarmProperty
	//**********************************************************************************************
	/// <summary>
	/// Definitions of symbolic constants to specify alarm configuration properties.
	/// </summary>
	public enum AlarmProperty
	{
		/// <summary>
		/// The property is undefined
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Undefined,
		/// <summary>
		/// The id of the alarm
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Id,
		/// <summary>
		/// The observation type
		/// </summary>
		[Core.Components.ReleasedEnumMember]		ObservationType,
		/// <summary>
		/// The details of the alarm
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Details,
		/// <summary>
		/// The deactivation property
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Deactivation,
		/// <summary>
		/// The alarm class
		/// </summary>
		[Core.Components.ReleasedEnumMember]		AlarmClass,
		/// <summary>
		/// The message
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Message,
		/// <summary>
		/// The minimum pendin time
		/// </summary>
		[Core.Components.ReleasedEnumMember]		MinPendingTime,
		/// <summary>
		/// The first latch variable
		/// </summary>
		[Core.Components.ReleasedEnumMember]		LatchVariable1,
		/// <summary>
		/// The second latch variable
		/// </summary>
		[Core.Components.ReleasedEnumMember]		LatchVariable2,
		/// <summary>
		/// The higher priority alarm property
		/// </summary>
		[Core.Components.ReleasedEnumMember]		HigherPrioAlarm,
		/// <summary>
		/// The third latch variable
		/// </summary>
		[Core.Components.ReleasedEnumMember]		LatchVariable3,
		/// <summary>
		/// The fourth latch variable
		/// </summary>
		[Core.Components.ReleasedEnumMember]		LatchVariable4,
		/// <summary>
		/// The fifth latch variable
		/// </summary>
		[Core.Components.ReleasedEnumMember]		LatchVariable5,
		/// <summary>
		/// The sixth latch variable
		/// </summary>
		[Core.Components.ReleasedEnumMember]		LatchVariable6,
		/// <summary>
		/// The seventh latch variable
		/// </summary>
		[Core.Components.ReleasedEnumMember]		LatchVariable7,
		/// <summary>
		/// The eigth latch variable
		/// </summary>
		[Core.Components.ReleasedEnumMember]		LatchVariable8,
		/// <summary>
		/// The ninth latch variable
		/// </summary>
		[Core.Components.ReleasedEnumMember]		LatchVariable9,
		/// <summary>
		/// The tenth latch variable
		/// </summary>
		[Core.Components.ReleasedEnumMember]		LatchVariable10,
		/// <summary>
		/// The off delay time
		/// </summary>
		[Core.Components.ReleasedEnumMember]		OffDelayTime,
		// The alarm table columns 019's alarm group names beside these: its friendly name, its group and the
		// destinations written when the alarm is set and reset.
		AlarmFriendlyName,
		Group,
		SetDestination,
		UnsetDestination,
		// The group code generator's names (another version): the column of an event's external acknowledge mode,
		// and the off delay time.
		ExternalAckMode,
		OffTime = OffDelayTime,
		// The alarm table columns of the editors' version (018): the ID, the delay (the minimum pending time), the
		// observed variable's name, the confirmation and setpoint columns (a range from ConfirmationVariable1 to
		// SetpointSup2) and the columns no property stands for.
		PropertyId = Id,
		Delay = MinPendingTime,
		UserDefined = Undefined,
		VariableName = 25,
		ConfirmationVariable1 = 26,
		SetpointSup2 = 27,
		// The alarm group editor controller's names of other versions (aliases): the delay before the alarm comes,
		// the delay before it goes (its edit action's second kind), the higher priority alarm and the observation.
		AlarmDelayTime = MinPendingTime,
		ConfirmationDelayTime = OffDelayTime,
		HigherPrio = HigherPrioAlarm,
		Observation = ObservationType
	}
	
	//**********************************************************************************************
	//	EnumType AlarmNotificationActionProperty
	//**********************************************************************************************
	/// <summary>
	/// Definitions of symbolic constants to specify alarm configuration properties concerning
	/// an alarm notification action.
	/// </summary>
	public enum AlarmNotificationActionProperty
	{
		/// <summary>
		/// The property is undefined
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Undefined,
		/// <summary>
		/// The action
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Action,
		/// <summary>
		/// The details
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Details,
		/// <summary>
		/// The deactivation
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Deactivation,
		// The variable notification's generator names the cell of its assignment so: it stands in the details.
		Variable = Details,
		// The alarm class editor's name of a call notification's instance, shown in the details (alias).
		FunctionblockInstance = Details
	}

	//**********************************************************************************************
	//	EnumType AlarmInstanceCheckError
	//**********************************************************************************************
	/// <summary>
	/// Symbolic constants to specify an error (location) occured while checking an alarm
	/// </summary>
	public enum AlarmInstanceCheckError
	{
		/// <summary>
		/// No error
		/// </summary>
		[Core.Components.ReleasedEnumMember]		NoError,
		/// <summary>
		/// Warning
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Warning,
		/// <summary>
		/// Error
		/// </summary>
		[Core.Components.ReleasedEnumMember]		Error
	}

	//**********************************************************************************************
	//	EnumType AlarmSettingsCheckError
	//**********************************************************************************************
	/// <summary>
	/// Symbolic constants to specify the occurred error when checking the alarm settings
	/// </summary>
	public enum AlarmSettingsCheckError
	{
		/// <summary>
		/// No error
		/// </summary>
		[Core.Components.ReleasedEnumMember]		NoError,
		/// <summary>
		/// No value for lower limit
		/// </summary>
		[Core.Components.ReleasedEnumMember]		LowerLimit,
		/// <summary>
		/// No value for upper limit
		/// </summary>
		[Core.Components.ReleasedEnumMember]		UpperLimit
	}

	/// <summary>
	/// The numeric values must match the column mapping in
	/// IAdditionalParameterStructureColumnLookup.
	/// </summary>
	public enum AdditionalParameterStructureProperty
	{
		/// <summary>
		/// The property is undefined
		/// </summary>
		[Core.Components.ReleasedEnumMember()]		Undefined		= 0,
		/// <summary>
		/// The lvalue expression related to the additional parameter
		/// </summary>
		[Core.Components.ReleasedEnumMember()]		LValue			= 1,
		/// <summary>
		///  The rvalue expression related to the additional parameter
		/// </summary>
		[Core.Components.ReleasedEnumMember()]		RValue			= 2,
		/// <summary>
		/// The datatype of the parameter
		/// </summary>
		[Core.Components.ReleasedEnumMember()]		Type			= 3,
		/// <summary>
		/// Equals to TRUE (mandatory parameter) or FALSE (optional parameter)
		/// </summary>
		[Core.Components.ReleasedEnumMember()]		Mandatory		= 4,
		// The editors' (018) names of the columns: the component's name, type and value, and whether it is mandatory.
		StructureComponentName = LValue,
		StructureComponentValue = RValue,
		StructureComponentType = Type,
		StructureComponentMandatory = Mandatory
	}

	/// <summary>
	/// Specifies different interfaces for the notification method EXECUTE. Some guidlines are defined by
	/// the enum EInstanceAlarmOptions.
	/// </summary>
	public enum EInstanceAlarmOptions
	{
		/// <summary>
		/// Option values choose how a latch variable change is applied: with a prompt, silently
		/// with a forced download, or silently.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]		PromptForLatchVarChange = 0,
		[Core.Components.ReleasedEnumMember()]		SilentLatchVarChangeForceDownload = 1,
		[Core.Components.ReleasedEnumMember()]		SilentLatchVarChange = 2,
		// The alarm manager editor's name of the default (no silent change).
		None = PromptForLatchVarChange
	}

	//**********************************************************************************************
	//	EnumType EditorPosition
	//**********************************************************************************************
	/// <summary>
	/// Positions within the alarm configuration editors.
	/// </summary>
	public enum EditorPosition : long
	{
		/// <summary>
		/// 0 is the default used by IncompleteConfigurationException when no position is given.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]		Undefined = 0,
		/// <summary>
		/// Values 1 to 14 are alarm class positions; 101 to 128 are alarm group positions; 150 and
		/// up are instance manager and storage positions.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]		AlarmClassPriority = 1,
		[Core.Components.ReleasedEnumMember()]		AlarmClassArchiving = 2,
		[Core.Components.ReleasedEnumMember()]		AlarmClassAcknowledgeMethod = 3,
		[Core.Components.ReleasedEnumMember()]		AlarmClassAcknowledgeSeparately = 4,
		[Core.Components.ReleasedEnumMember()]		MessageNotifiableMessage = 5,
		[Core.Components.ReleasedEnumMember()]		ExecuteNotifiableExecutable = 6,
		[Core.Components.ReleasedEnumMember()]		ExecuteNotifiableParameters = 7,
		[Core.Components.ReleasedEnumMember()]		VariableNotifiableLValue = 8,
		[Core.Components.ReleasedEnumMember()]		VariableNotifiableRValue = 9,
		[Core.Components.ReleasedEnumMember()]		CallNotifiableFBInstance = 10,
		[Core.Components.ReleasedEnumMember()]		ReAlarmTime = 11,
		[Core.Components.ReleasedEnumMember()]		AutoResetDigitalAlarms = 12,
		[Core.Components.ReleasedEnumMember()]		AckInsteadOfConfirm = 13,
		[Core.Components.ReleasedEnumMember()]		AlarmClassInternalIDNotUnique = 14,
		/// <summary>
		/// Alarm group positions start at 101, leaving room after the alarm class range.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]		AlarmGroupDeactivation = 101,
		[Core.Components.ReleasedEnumMember()]		DigitalExpression = 102,
		[Core.Components.ReleasedEnumMember()]		DigitalComparison = 103,
		[Core.Components.ReleasedEnumMember()]		DigitalExpressionToCompareWith = 104,
		[Core.Components.ReleasedEnumMember()]		UpperLimitExpression = 105,
		[Core.Components.ReleasedEnumMember()]		UpperLimitComparison = 106,
		[Core.Components.ReleasedEnumMember()]		UpperLimitExpressionToCompareWith = 107,
		[Core.Components.ReleasedEnumMember()]		UpperLimitHysteresis = 108,
		[Core.Components.ReleasedEnumMember()]		LowerLimitExpression = 109,
		[Core.Components.ReleasedEnumMember()]		LowerLimitComparison = 110,
		[Core.Components.ReleasedEnumMember()]		LowerLimitExpressionToCompareWith = 111,
		[Core.Components.ReleasedEnumMember()]		LowerLimitHysteresis = 112,
		[Core.Components.ReleasedEnumMember()]		OutOfAreaExpression = 113,
		[Core.Components.ReleasedEnumMember()]		OutOfAreaLowerBoundOperator = 114,
		[Core.Components.ReleasedEnumMember()]		OutOfAreaLowerBoundExpression = 115,
		[Core.Components.ReleasedEnumMember()]		OutOfAreaUpperBoundOperator = 116,
		[Core.Components.ReleasedEnumMember()]		OutOfAreaUpperBoundExpression = 117,
		[Core.Components.ReleasedEnumMember()]		OutOfAreaHysteresis = 118,
		[Core.Components.ReleasedEnumMember()]		ForbiddenAreaExpression = 119,
		[Core.Components.ReleasedEnumMember()]		ForbiddenAreaLowerBoundOperator = 120,
		[Core.Components.ReleasedEnumMember()]		ForbiddenAreaLowerBoundExpression = 121,
		[Core.Components.ReleasedEnumMember()]		ForbiddenAreaUpperBoundOperator = 122,
		[Core.Components.ReleasedEnumMember()]		ForbiddenAreaUpperBoundExpression = 123,
		[Core.Components.ReleasedEnumMember()]		ForbiddenAreaHysteresis = 124,
		[Core.Components.ReleasedEnumMember()]		ChangeExpression = 125,
		[Core.Components.ReleasedEnumMember()]		AlarmGroupAlarmStorage = 126,
		[Core.Components.ReleasedEnumMember()]		TextList = 127,
		[Core.Components.ReleasedEnumMember()]		AlarmGroupInternalIDNotUnique = 128,
		/// <summary>
		/// The instance manager block starts at 150.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]		CreateOrUpdateAlarmInstance = 150,
		[Core.Components.ReleasedEnumMember()]		AlarmConfigurationSettings = 151,
		[Core.Components.ReleasedEnumMember()]		UpdateAlarmInstance = 152,
		[Core.Components.ReleasedEnumMember()]		RemoveAlarmInstance = 153,
		// The alarm manager editor's names of its pages' positions (aliases): the instance page's generation button and
		// instance check, the settings page.
		InstanceAlarmEditorButtonGenerationInstanceAlarms = CreateOrUpdateAlarmInstance,
		ALARMMANAGER_SETTINGS_ALARMPRESENTATION = CreateOrUpdateAlarmInstance,
		InstanceAlarmEditorCheckAlarmInstance = UpdateAlarmInstance,
		ALARM_MANAGER_OBJECT = AlarmConfigurationSettings,
		ALARMMANAGER_SETTINGS_GLOBALREACTIONS = AlarmConfigurationSettings,
		/// <summary>
		/// The alarm definition type and instance start at 180.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]		TypeForAlarmDefinition = 180,
		[Core.Components.ReleasedEnumMember()]		InstanceForAlarmDefinition = 181,
		/// <summary>
		/// The storage limits use 192 and 193.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]		MaxRowCount = 192,
		[Core.Components.ReleasedEnumMember()]		MaxFileSize = 193,
		// The positions 019's objects and code generators name beside these: the alarm group's name (refactoring),
		// the pragmas of the generated alarm configuration code, and the notification action row that an additional
		// parameter's field id carries in its low bits.
		AlarmGroupName = 129,
		AlarmConfigurationLanguage = 154,
		AlarmConfigProperties = 155,
		AlarmConfigExpressions = 156,
		AlarmConfigExpressionsDigital = 157,
		AlarmConfigExpressionsAutoReset = 158,
		AlarmConfigExpressionsDwordBits = 159,
		AlarmConfigExpressionsInteger = 160,
		AlarmConfigExpressionsReal = 161,
		// The code generators' names: code generated with no cell behind it, the template's instance of its alarm
		// group, and the two sides of a variable notification (aliases).
		AutoGeneration = 162,
		AlarmTemplateAlarmGroupInstance = 163,
		LValue = VariableNotifiableLValue,
		RValue = VariableNotifiableRValue,
		NotificationActionRowMask = 0x0F,
		// The alarm group editor's names of other versions (aliases): its focus positions of the deactivation, the
		// observation fields (in this order), the storage, the text list and the alarm definition's type and instance,
		// and the undefined position under the names its controller, view and actions give it.
		POS_RISE = AlarmGroupDeactivation,
		POWER = AlarmGroupDeactivation,
		Input = AlarmGroupDeactivation,
		FB_CONTROL_SINGLE_EXPRESSION = DigitalExpression,
		FB_CONTROL_SINGLE_COMPLEMENTARYVALUE = DigitalExpressionToCompareWith,
		FB_CONTROL_UPPER_EXPRESSION = UpperLimitExpression,
		FB_CONTROL_UPPER_LIMIT = UpperLimitExpressionToCompareWith,
		FB_CONTROL_UPPER_HYSTERESIS = UpperLimitHysteresis,
		FB_CONTROL_LOWER_EXPRESSION = LowerLimitExpression,
		FB_CONTROL_LOWER_LIMIT = LowerLimitExpressionToCompareWith,
		FB_CONTROL_LOWER_HYSTERESIS = LowerLimitHysteresis,
		FB_CONTROL_OUTOFAREA_EXPRESSION = OutOfAreaExpression,
		FB_CONTROL_OUTOFAREA_LOWER_BOUND = OutOfAreaLowerBoundExpression,
		FB_CONTROL_OUTOFAREA_UPPER_BOUND = OutOfAreaUpperBoundExpression,
		FB_CONTROL_OUTOFAREA_HYSTERESIS = OutOfAreaHysteresis,
		FB_CONTROL_FORBIDDENAREA_EXPRESSION = ForbiddenAreaExpression,
		FB_CONTROL_FORBIDDENAREA_LOWER_BOUND = ForbiddenAreaLowerBoundExpression,
		FB_CONTROL_FORBIDDENAREA_UPPER_BOUND = ForbiddenAreaUpperBoundExpression,
		FB_CONTROL_FORBIDDENAREA_HYSTERESIS = ForbiddenAreaHysteresis,
		FB_CONTROL_EXPRESSION = ChangeExpression,
		FB_AS_MISSING_AS_AS_NAME = AlarmGroupAlarmStorage,
		DataStorateLink = AlarmGroupAlarmStorage,
		FB_WRITE_MISSING_TEXTLIST_TEXTLISTNAME = TextList,
		AlarmGroup_TextList = TextList,
		POS_ALARM_PRIORITY = TypeForAlarmDefinition,
		FB_POWER_USERDEFBDTYPE = TypeForAlarmDefinition,
		AlarmGroup_TypeForAlarmDefinition = TypeForAlarmDefinition,
		AlarmGroup_InstanceForAlarmDefinition = InstanceForAlarmDefinition,
		UNKNOWN = Undefined,
		INAVLID = Undefined,
		ALARMGROUP = Undefined,
		AlarmGroup_Undefined = Undefined,
		Default = Undefined,
		// The observation type actions' names of other versions (aliases of the same fields).
		ONTRUE_COMPARISON = DigitalComparison,
		ONTRUE_EXPR2COMPARE = DigitalExpressionToCompareWith,
		ONRISINGEDGE_COMPARISON = UpperLimitComparison,
		ONRISINGEDGE_EXPR2COMPARE = UpperLimitExpressionToCompareWith,
		ONRISINGEDGE_HYSTERESIS = UpperLimitHysteresis,
		ONFALLINGEDGE_COMPARISON = LowerLimitComparison,
		ONFALLINGEDGE_EXPR2COMPARE = LowerLimitExpressionToCompareWith,
		ONFALLINGEDGE_HYSTERESIS = LowerLimitHysteresis,
		ONAREALEAVE_COMPARISON2LOWERBOUND = OutOfAreaLowerBoundOperator,
		ONAREALEAVE_LOWERBOUND = OutOfAreaLowerBoundExpression,
		ONAREALEAVE_COMPARISON2UPPERBOUND = OutOfAreaUpperBoundOperator,
		ONAREALEAVE_UPPERBOUND = OutOfAreaUpperBoundExpression,
		ONAREALEAVE_HYSTERESIS = OutOfAreaHysteresis,
		ONAREAENTER_COMPARISON2LOWERBOUND = ForbiddenAreaLowerBoundOperator,
		ONAREAENTER_LOWERBOUND = ForbiddenAreaLowerBoundExpression,
		ONAREAENTER_COMPARISON2UPPERBOUND = ForbiddenAreaUpperBoundOperator,
		ONAREAENTER_UPPERBOUND = ForbiddenAreaUpperBoundExpression,
		ONAREAENTER_HYSTERESIS = ForbiddenAreaHysteresis,
		Alarm_ObservationTypeRisingEdge = UpperLimitExpression,
		Alarm_ObservationTypeFallingEdge = LowerLimitExpression,
		Alarm_ObservationTypeRange = OutOfAreaExpression,
		Alarm_ObservationTypeDelta = ChangeExpression,
		Alarm_ObservationTypeOline = Undefined,
		Alarm_ObservationTypeNever = Undefined,
		// The alarm class editor's names of other versions (aliases): its fields, the cells of its notification table
		// and the undefined position.
		Root_Priority = AlarmClassPriority,
		Priority = AlarmClassPriority,
		Root_Archiving = AlarmClassArchiving,
		Archiving = AlarmClassArchiving,
		Root_AcknowledgeMethods = AlarmClassAcknowledgeMethod,
		AcknowledgeMethod = AlarmClassAcknowledgeMethod,
		Root_AcknowledgeSeparately = AlarmClassAcknowledgeSeparately,
		AcknowledgeSeparately = AlarmClassAcknowledgeSeparately,
		VariableNotifiable_LValue = VariableNotifiableLValue,
		ALARMNOTIFICATIONLVALUE = VariableNotifiableLValue,
		DropdownListLvalue = VariableNotifiableLValue,
		VariableNotifiable_RValue = VariableNotifiableRValue,
		ALARMNOTIFICATIONRVALUE = VariableNotifiableRValue,
		DropdownListRvalue = VariableNotifiableRValue,
		MessageNotifiable_Message = MessageNotifiableMessage,
		ALARMNOTIFICATIONMESSAGE = MessageNotifiableMessage,
		ExecuteNotifiable_Executable = ExecuteNotifiableExecutable,
		ALARMNOTIFICATIONEXECUTABLE = ExecuteNotifiableExecutable,
		ExecuteNotifable_Argument = ExecuteNotifiableParameters,
		ALARMNOTIFICATIONPARAMETERS = ExecuteNotifiableParameters,
		CallNotifiable_FunctionblockInstance = CallNotifiableFBInstance,
		TextBoxFunctionBlockInstance = CallNotifiableFBInstance,
		Structure = CallNotifiableFBInstance,
		Root_ReAlarmTime = ReAlarmTime,
		TextBoxReAlarmTime = ReAlarmTime,
		Root_AutoResetDigitalAlarms = AutoResetDigitalAlarms,
		CircularButtonAutoReset = AutoResetDigitalAlarms,
		Root_AckInsteadOfConfirm = AckInsteadOfConfirm,
		CircularButtonAckInsteadOfConfirm = AckInsteadOfConfirm,
		Root_InternalId = AlarmClassInternalIDNotUnique,
		None = Undefined,
		UnConstrained = Undefined,
		_InvalidEditorPosition = Undefined
	}

	/// <summary>
	/// Flags specifying the style of a font.
	/// </summary>
	[System.Flags]
	[Core.Components.TypeGuid("{10288FFA-1D17-4718-9CC1-82B9FF40AE66}")]
	[Core.Components.StorageVersion("3.4.3.0")]
	public enum FontStyleFlags : ushort
	{
	    /// <summary>
	    /// Italic text.
	    /// </summary>
	    [Core.Components.ReleasedEnumMember()]
		Italic = 0x0001,

		/// <summary>
		/// Bold text.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]
		Bold = 0x0002,

		/// <summary>
		/// Underline text.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]
		Underline = 0x0004,

		/// <summary>
		/// Text with a line through it.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]
		StrikeOut = 0x0008,
		// The display option actions' names of other versions (aliases).
		CND_STYLE_FLAG_ITALIC = Italic,
		CND_STYLE_FLAG_BOLD = Bold,
		CND_STYLE_FLAG_UNDERLINE = Underline,
		CND_STYLE_FLAG_STRIKEOUT = StrikeOut,
		Strikeout = StrikeOut
	}

	/// <summary>
	/// NoSubelement is the first member, so it is 0, the default value of the enum.
	/// </summary>
	public enum EmbeddedSubelement
	{
		/// <summary>
		/// no sub element (default value)
		/// </summary>
		[Core.Components.ReleasedEnumMember()]	      NoSubelement,
		/// <summary>
		/// alarm nofications
		/// </summary>
		[Core.Components.ReleasedEnumMember()]	      AlarmNotificationActions,
		/// <summary>
		/// View options of alarms
		/// </summary>
		[Core.Components.ReleasedEnumMember()]	      DisplayOptions,
		/// <summary>
		/// Alarms
		/// </summary>
		[Core.Components.ReleasedEnumMember()]	      Alarms,
		/// <summary>
		/// additional parameters of an alarm (exchanged information between alarm function and alarm user interface)
		/// </summary>
		[Core.Components.ReleasedEnumMember()]	      AdditionalParameterStructure,
		/// <summary>
		/// Subelement of the alarm configuration editor in the alarm instance manager
		/// </summary>
		[Core.Components.ReleasedEnumMember()]	      AlarmsInstanceEditor,
		/// <summary>
		/// Subelement of the alarm configuration editor (alarm settings) in the alarm instance manager
		/// </summary>
		[Core.Components.ReleasedEnumMember()]	      AlarmsSettingsEditor,
		/// <summary>
		/// Special column of the alarm configuration editor in the alarm instance manager
		/// </summary>
		[Core.Components.ReleasedEnumMember()]	      AlarmsInstanceEditorRemoveInstance,
		// The alarm table's names of other versions (aliases).
		EMB_ALARM_NAME = Alarms,
		ALARM_ALARMS = Alarms,
		AlarmID = Alarms,
		TABLE = Alarms,
		PrioName = Alarms,
		// The alarm class editor's names of its tables of other versions (aliases).
		None = NoSubelement,
		NotificationAction = AlarmNotificationActions,
		NotificationActions = AlarmNotificationActions,
		AlarmNotificationTable = AlarmNotificationActions,
		AlarmNotificationTreeTable = AlarmNotificationActions,
		Option = DisplayOptions,
		DISPLAYOPTIONS = DisplayOptions,
		AlarmDisplayOptionsTable = DisplayOptions,
		ADDITIONALPARAMETERSTRUCTURECOMPONENTS = AdditionalParameterStructure,
		// The alarm manager editor's names of its instance table, its delete command and its settings (aliases).
		InstanceAlarm = AlarmsInstanceEditor,
		EMBEDDEDSUBELEMENT_ALARMINSTANCE = AlarmsInstanceEditor,
		InstanceAlarmContextMenuCommandDelete = AlarmsInstanceEditorRemoveInstance,
		EMBEDDEDSUBELEMENT_ALARMINSTANCE_REACTION = AlarmsSettingsEditor
	}
}
