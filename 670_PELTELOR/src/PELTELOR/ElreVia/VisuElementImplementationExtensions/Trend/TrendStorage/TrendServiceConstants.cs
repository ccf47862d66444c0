namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trend.TrendStorage
{
	// Commands and constant tags to communicate with the TrendService.
	// WebVisu is using these as well.
	internal static class TrendServiceConstants
	{
		// This group id corresponds to Group 30(0x1E) "Trend storage".
		internal const ushort COMMAND_GROUP_TREND_STORAGE = 30;

		// The request commands known from the specifications.
		internal const ushort COMMAND_GET_MINMAX_TIMESTAMPS = 131; // 0x83
		internal const ushort COMMAND_READ_TREND_DATA = 132; // 0x84

		// The tags of the request (outer packet)
		internal const ushort TAG_APPLICATION_NAME =1;
		internal const ushort TAG_PACKET_NAME = 2;
		internal const ushort TAG_TIMESTAMPS = 3;
		internal const ushort TAG_VARIABLES = 4;
		
		// The tags in the answer message (outer frame)
		internal const ushort TAG_GET_MINMAX_TIMESTAMPS_REPLY = 131; // 0x83
		internal const ushort TAG_ERROR = 0x01;
		internal const ushort TAG_GET_MINMAX_TIMESTAMPS = 0x02;
		internal const ushort TAG_COUNT_VARIABLES = 0x03;

		// The subtags of the 30:132 request
		internal const ushort TAG_READ_TREND_DATA_VARIABLES = 133;
		internal const ushort TAG_RELEVANT_VARIABLES = 134;

		// The packet contents sent in the reply messages (inner packets)
		internal const ushort SUBT_READ_TREND_DATA_VARIABLE = 5;
		internal const ushort TAG_READ_TREND_DATA_TIMESTAMPS = 6;
		internal const ushort TAG_READ_TREND_DATA_DATA = 7;
		internal const ushort SUBT_RELEVANT_VARIABLE = 8;
		/// <summary>
		/// Shares value 9 with SUBT_VARIABLE_DESCRIPTION; the enclosing packet decides which
		/// meaning applies.
		/// </summary>
		internal const ushort TAG_READ_TREND_DATA_VALIDITY = 9;
		internal const ushort TAG_READ_TREND_DATA_PACKET = 10;
		internal const ushort SUBT_VARIABLE_DESCRIPTION = 9;
		internal const ushort SUBT_LINE_PROPERTIES = 11;
		internal const ushort SUBT_AREA_PROPERTIES = 12;
	}

	// The service client's names of the commands and tags above.
	internal enum TraceSrvCommand : ushort
	{
		DetermineMinMaxTimestamps = TrendServiceConstants.COMMAND_GET_MINMAX_TIMESTAMPS,
		ReadCurveData = TrendServiceConstants.COMMAND_READ_TREND_DATA
	}

	internal enum TraceServiceTag : ushort
	{
		// The request's tags.
		AppName = TrendServiceConstants.TAG_APPLICATION_NAME,
		PcksGrpDone = TrendServiceConstants.TAG_PACKET_NAME,
		ReadTimeRange = TrendServiceConstants.TAG_TIMESTAMPS,
		SelectedVariables = TrendServiceConstants.TAG_VARIABLES,
		// The answer's tags (outer frame).
		Error = TrendServiceConstants.TAG_ERROR,
		MinMaxTimestamp = TrendServiceConstants.TAG_GET_MINMAX_TIMESTAMPS,
		CurveDataNrVars = TrendServiceConstants.TAG_COUNT_VARIABLES,
		VarListSendDone = TrendServiceConstants.TAG_READ_TREND_DATA_VARIABLES,
		CurveDataTraceConfig = TrendServiceConstants.TAG_RELEVANT_VARIABLES,
		CurveDataNrSamples = TrendServiceConstants.TAG_READ_TREND_DATA_TIMESTAMPS,
		TraceData = TrendServiceConstants.TAG_READ_TREND_DATA_DATA,
		TraceValidityData = TrendServiceConstants.TAG_READ_TREND_DATA_VALIDITY,
		RedeemerTrigger = TrendServiceConstants.TAG_READ_TREND_DATA_PACKET,
		// The inner packets.
		VarCfgNrEntries = TrendServiceConstants.TAG_COUNT_VARIABLES,
		VarCfgEntry = TrendServiceConstants.SUBT_READ_TREND_DATA_VARIABLE,
		SingleTraceConfigEntry = TrendServiceConstants.SUBT_RELEVANT_VARIABLE,
		DescriptionEntry = TrendServiceConstants.SUBT_VARIABLE_DESCRIPTION,
		LineVisualizationEntry = TrendServiceConstants.SUBT_LINE_PROPERTIES,
		CurveVisualizationEntry = TrendServiceConstants.SUBT_AREA_PROPERTIES
	}

	// The error codes of the service's error tag that the client tells apart: too little memory for the samples asked
	// for (the trend call's ERR_BUFFER_TOO_SMALL), so that it asks for fewer.
	internal enum TraceServiceTagError
	{
		NotEnoughMemory = 8195
	}
}
