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
}
