using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Constants for element calls to the subelements representing the columns of alarm 
	/// configuration tables.
	/// </summary>	
	
	//**********************************************************************************************
	//	Element call constants for all columns classes
	//**********************************************************************************************
	
	[Core.Components.ReleasedClass]
	public static class AlarmTableComplexElementCallConstants
	{
		/// <summary>
		/// Initialize visible columns with default constant values
		/// </summary>
		public const int INITIALIZE = 0;
		
		/// <summary>
		/// Updating the columns of a row
		/// </summary>
		public const int UPDATE = 1;
		
		/// <summary>
		/// Returns the data of a row that is to be displayed in the alarm instance manager
		/// </summary>
		public const int RETRIEVE_DATA = 2;
		
		/// <summary>
		/// Returns the node of a row for the communication process
		/// </summary>
		public const int RETRIEVE_TRANSITION_COUNTER = 3;

		/// <summary>
		/// Returns the node of a row for the communication process
		/// </summary>
		public const int RETRIEVE_STORAGE_COUNTER = 4;

		/// <summary>
		/// Returns the node of a row for the communication process
		/// </summary>
		public const int RETRIEVE_COUNT_ROWS_IN_STORAGE = 5;

		// change constants
		
		/// <summary>
		/// Pass callback
		/// </summary>
		public const int PASS_CALLBACK = 10; 
		
		/// <summary>
		/// Register
		/// </summary>
		public const int REGISTER = 11; 
		
		/// <summary>
		/// Get string measurer
		/// </summary>
		public const int GET_STRING_MEASURER = 12; 

		// data constants
		
		/// <summary>
		/// Undefined data
		/// </summary>
		public const int DATA_UNDEFINED = 0;

		/// <summary>
		/// Display options
		/// </summary>
		public const int DATA_DISPLAY_OPTIONS = 1;
		
		/// <summary>
		/// Expression
		/// </summary>
		[Obsolete( "No longer supported" )]
		public const int DATA_EXPRESSION = 2;
		
		/// <summary>
		/// Message
		/// </summary>
		public const int DATA_MESSAGE = 3;

		/// <summary>
		/// Priority
		/// </summary>
		public const int DATA_PRIORITY = 4;

		/// <summary>
		/// Alarm class
		/// </summary>
		public const int DATA_CLASS = 5;
	}
	
	//**********************************************************************************************
	//	Element call constants for message columns classes
	//**********************************************************************************************
	
	[Core.Components.ReleasedClass]
	public static class AlarmTableComplexElementCallConstants2
	{
		/// <summary>
		/// Additional message columns use a closed range of codes, 102 to 110, giving nine columns.
		/// </summary>
		public const int DATA_FIRST_ADDITIONAL_MESSAGE = 102;
		/// <summary>
		/// Upper bound is inclusive: 110 - 102 + 1 = 9 additional messages.
		/// </summary>
		public const int DATA_LAST_ADDITIONAL_MESSAGE = 110;
	}
	
	//**********************************************************************************************
	//	Element call constants for latch variable columns classes
	//**********************************************************************************************
	
	[Core.Components.ReleasedClass]
	public static class AlarmTableComplexElementCallConstants3
	{
		/// <summary>
		/// Determines whether the instance text is to be displayed as error
		/// </summary>
		public const int DETERMINE_ERROR_CODE = 13;
	}
	
	//**********************************************************************************************
	//	Element call constants for alarm table interface methods given by interface IAlarmGroupConfigurationEditors
	//**********************************************************************************************

	[Core.Components.ReleasedClass]
	public static class AlarmTableComplexElementCallConstants4
	{

		/// <summary>
		/// Can resp. is the target able to determine whether the alarm group has 
		/// an alarm storage on the PLC
		/// </summary>
		public const int CAN_DETERMINE_ALARM_STORAGE_ON_PLC = 14;

		/// <summary>
		/// Determine if the alarm group of the current alarm table has an alarm storage on the PLC. Return
		/// 1 if true and 2 if false.
		/// </summary>
		public const int DETERMINE_ALARM_STORAGE_ON_PLC = 15;

		/// <summary>
		/// Acknowledge and/or confirm all alarms visible in the alarm table on the PLC. Call this only when
		/// the alarm group has an alarm storage on the PLC.
		/// </summary>
		public const int ACKNOWLEDGE_ON_PLC = 16;

		/// <summary>
		/// Can resp. is the target able to determine the fonts the alarm table with the dominant alarm group has
		/// to offer.
		/// </summary>
		public const int CAN_DETERMINE_RELEVANT_FONTS = 17;


		/// <summary>
		/// Determine the fonts the alarm table with the dominant alarm group has to offer. The fonts are
		/// stored in a ArrayList containing instances of type FontDescription.
		/// </summary>
		public const int DETERMINE_RELEVANT_FONTS = 18;

		/// <summary>
		/// Determines whether or not historic alarms are sortable in the alarm table.
		/// </summary>
		public const int DETERMINE_CAN_SORT_HISTORIC_ALARMS = 19;
	}

	//**********************************************************************************************
	//	Element call constants for alarm table interface methods given by interface IMultipleDatablocksOptions
	//**********************************************************************************************

	[Core.Components.ReleasedClass]
	public static class AlarmTableComplexElementCallConstants5
	{
		/// <summary>
		/// Determine the multiple datablocks interface of the target
		/// </summary>
		public const int DETERMINE_MULTIPLE_DATABLOCKS_INTERFACE = 20;

	}

	//**********************************************************************************************
	//	Element call constants for alarm table interface methods given by interface IAlarmTable4
	//**********************************************************************************************
	
	[Core.Components.ReleasedClass]
	public static class AlarmTableComplexElementCallConstants6
	{
		/// <summary>
		/// Convert the filter in a textual form
		/// </summary>
		public const int ELEMENT_CALL_SET_FILTER_CRITERIA = 21;

		/// <summary>
		/// Send the user inputs to the container on keystroke
		/// </summary>
		public const int ELEMENT_CALL_FILTER_CRITERIA_ACTIVITY = 22;
	}
}
