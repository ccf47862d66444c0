using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Constants used to call complex functions in trace visu elements.
	/// </summary>
	[ReleasedClass]
	public static class TraceComplexElementCallConstants
	{
		/// <summary>Indicates that the function is called for initialization</summary>
		public const int INITIALIZE = 0;

		/// <summary>Indicates that the function is called for updating the trace.</summary>
		public const int UPDATE = 1;

		/// <summary>Indicates that the function is called to reset the trigger variables.</summary>
		public const int RESET_TRIGGER = 2;

		/// <summary>Indicates that a variable name of a specific variable of the trace has to be returned</summary>
		public const int GET_VARIABLE_NAME = 4;

		/// <summary>Indicates that a variable value of a specific variable of the trace has to be returned</summary>
		public const int GET_VARIABLE_VALUE = 5;

		/// <summary>Indicates that the tracing has to be started</summary>
		public const int START_TRACE = 6;

		/// <summary>Indicates that the tracing has to be stopped</summary>
		public const int STOP_TRACE = 7;

		/// <summary>Indicates that the data of the setting packet have to be saved as *.tv file</summary>
		/// <remarks>Should only be set from client</remarks>
		public const int SAVE_TRACE = 8;

		/// <summary>Indicates that the data of the setting packet have to be load from a *.tv file</summary>		
		/// <remarks>Should only be set from client</remarks>
		public const int LOAD_TRACE = 9;

		/// <summary>Indicates that the menu must show the StringMessurer dialog.</summary>
		public const int GET_STRING_MEASURER = 10;

		/// <summary>Indicates that every defined variable value without scaling has to be send for the current cycle</summary>
		public const int GET_VARIABLE_VALUES = 11;

		/// <summary>Request the indices of the selected variables. </summary>
		/// <remarks>Sent by the Client and answered by the Target</remarks>
		public const int GET_VARIABLES = 12;

		/// <summary>Indicates that the maximum range for the trace objects must be returned.</summary>
		public const int GET_MAXIMUM_TIMESTAMP_RANGE = 13;

	}

	/// <summary>
	/// Constants used to call complex functions in trace visu elements.
	/// </summary>
	[ReleasedClass]
	public static class TraceComplexElementCallConstants2
	{
		/// <summary>Indicates that a variable to display the tooltip has to be specified.</summary>
		/// <remarks>Should only be set from client</remarks>
		public const int GET_TOOLTIP_VARIABLE = 14;
	}

	/// <summary>
	/// Constants used to call complex functions in trace visu elements.
	/// </summary>
	[ReleasedClass]
	public static class TraceComplexElementCallConstants3
	{
		/// <summary>Indicator whether the variable is visible in the target. </summary>
		/// <remarks>Sent by the Client and answered by the Target</remarks>
		public const int IS_VARIABLE_VISIBLE = 15;

		/// <summary>Value to enable monitoring in target </summary>
		/// <remarks>Sent by the client</remarks>
		public const int ENABLE_MONITORING = 16;
	}

	/// <summary>
	/// Constants used to call complex functions in trace visu elements.
	/// </summary>
	[ReleasedClass]
	public static class TraceComplexElementCallConstants4
	{
		/// <summary>
		/// Set the active y-axis for the trace curves
		/// </summary>
		/// <remarks>Sent by the Client</remarks>
		public const int SET_ACTIVE_Y_AXIS = 17;

		/// <summary>
		/// Set the active trace style colors
		/// </summary>
		/// <remarks>Sent by the Client</remarks>
		public const int SET_STYLE_COLORS = 18;

	}

	/// <summary>
	/// Constants used to call complex functions in trace visu elements.
	/// </summary>
	[ReleasedClass]
	public static class TraceComplexElementCallConstants5
	{
		/// <summary>Indicates that names of all defined variables with scaling of Y-axis have to be returned</summary>
		public const int GET_VARIABLE_W_NAME = 19;
	}

	/// <summary>
	/// Constants used to call complex functions in trace visu elements.
	/// </summary>
	[ReleasedClass]
	public static class TraceComplexElementCallConstants6
	{
		/// <summary>
		/// Indicates that the Target has ended the monitoring and must send the final value by calling the client function.
		/// </summary>
		/// <remarks>Final value is necessary for trigger processing.</remarks>
		public const int CALL_REMOVE_HANDLE = 20;
	}

}
