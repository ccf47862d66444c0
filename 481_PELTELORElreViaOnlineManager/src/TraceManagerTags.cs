namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// These enum values correspond to the tags in the TraceMonitor.h header
	/// file in the Visual C++ project "TraceMonitor".</summary>
	internal enum TraceManagerTags : uint
	{
		// Tags for packets.
		PacketName        		  = 0x0010,
		/// <summary>
		/// Listed out of numeric order; the tag value, not the position in the enum, is what goes
		/// on the wire.
		/// </summary>
		PacketComment			  = 0x0016, // Packet Comment (Beschreibung)
		ApplicationName   		  = 0x0011,
		TaskName          		  = 0x0012,
		EvertNCycles      		  = 0x0013,
		BufferEntries     		  = 0x0014,
		PacketFlags       		  = 0x0015,
		/// <summary>
		/// Tags 0x0080 and above (Trigger, Variable, Condition, RecordConfiguration, PacketReply,
		/// TraceStateStruct) are containers for the smaller tags listed after them.
		/// </summary>
		Trigger           		  = 0x0086,
		TriggerLevel      		  = 0x0030,
		TriggerEdge       		  = 0x0031,
		TriggerPosition   		  = 0x0032,
		TriggerFlags      		  = 0x0033,
		TriggerUpdatesAfterTrigger= 0x0034,
		Variable          		  = 0x0083,
		VariableAddressFlag 	  = 0x0021,
		VariableAddressPointer    = 0x0022,
		VariableAddressArea       = 0x0023,
		VariableAddressOffset	  = 0x0024,
		VariableName        	  = 0x0020,
		GraphType	 	    	  = 0x0027,
		GraphColor         		  = 0x0028,
		ParameterId        		  = 0x0029, 
		/// <summary>
		/// 0x0030 to 0x0034 are also used by the trigger tags above. The meaning depends on the
		/// enclosing container (Trigger or Variable), so the duplicates are intended and lookups by
		/// value can return either name.
		/// </summary>
		ParameterModuleType		  = 0x0030,
		ParameterInstance  		  = 0x0031,
		/// <summary>
		/// 0x0035 to 0x0038 go on the 0x003x range used by the shared parameter and warning tags.
		/// </summary>
		Activate_Min_Warning      = 0x0032,
		Critical_Lower_Limit      = 0x0033,
		Min_Warning_Color  		  = 0x0034,
		Activate_Max_Warning      = 0x0035,
		Critical_Upper_Limit      = 0x0036,
		Max_Warning_Color  		  = 0x0037,
		Second_YAxis       		  = 0x0038, 
		VariableTypeClass         = 0x0025,
		VariableSize              = 0x0026,
        Condition                 = 0x0085,

		// Do not use the values from 0x0400 to 0x04FF anywhere in the
		// TraceMonitor, since those are special "meta tags" specifying
		// the protocol commands.

		PacketHandle         = 0x0040,
		RecordConfiguration  = 0x0084,
		RecordBuffer         = 0x0042,
		RecordHandle         = 0x0041,
		RecordResult         = 0x0047,
		RecordLastTimestamp  = 0x0048,
		RecordEntries        = 0x0049,
		PacketTimestamp      = 0x004A,

		/// <summary>
		/// 0xFF7F is the error tag, also used by ServiceTags.TAG_ERROR and
		/// X509CertTags.TAG_X509_RESULT.
		/// </summary>
		Error                = 0xFF7F,
		PacketReply          = 0x0081,

		/// <summary>
		/// 0x0001 is only read inside a PacketReply (0x0081).
		/// </summary>
		ReplyName            = 0x0001,
		TraceStateStruct     = 0x0087,

		/// <summary>
		/// Children of TraceStateStruct (0x0087).
		/// </summary>
		TraceState           = 0x0050,
		TraceStartTime       = 0x0051,
		TriggerState         = 0x0052,
		TriggerTimestamp     = 0x0053,
		TriggerDate          = 0x0054,

		/// <summary>
		/// Area and offset pairs give the location of an instance or property in controller memory.
		/// </summary>
		InstanceArea		 = 0x0043,
		InstanceOffset		 = 0x0044,
		PropertyArea		 = 0x0045,
		PropertyOffset		 = 0x0046,

		// Tags needed for Visual SPS Tracemanager
		MonitoringService	= 0x004B,
		FileName			= 0x004C,
		Monitoring2ByteCode = 0x004D,
		Monitoring2SizeBytes = 0x004E,
	}
}
