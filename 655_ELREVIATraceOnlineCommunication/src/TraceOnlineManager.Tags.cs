/*
 * Gives the trace manager's tags as int constants and its commands as a ushort enum, so the
 * services can write and compare these numbers without naming the manager's own types. Because
 * these are const fields, each value is copied into every assembly that uses it when that assembly
 * is compiled. A changed TraceManagerTags value therefore reaches those assemblies only after they
 * are rebuilt.
 */
namespace ELREVIA.TraceOnlineCommunication
{
	// The tag ids and command numbers that the services name through TraceOnlineManager.TAG_* and
	// ServiceCommands; their values are the ones TraceManagerTags and TraceManagerCommands hold
	// (and that RetrievePacketService reads back as numbers).
	public partial class TraceOnlineManager
	{
		/// <summary>
		/// Several constants keep a name that differs from the member they take their value from.
		/// The element name is the ReplyName tag, and below, the application object id is
		/// ParameterId, the variable handle is RecordHandle, the segment is InstanceArea and the
		/// manager rule is PropertyArea.
		/// </summary>
		public const int TAG_ELEMENTNAME = (int)TraceManagerTags.ReplyName;
		public const int TAG_PACKETNAME = (int)TraceManagerTags.PacketName;
		public const int TAG_APPLICATIONNAME = (int)TraceManagerTags.ApplicationName;
		public const int TAG_TASKNAME = (int)TraceManagerTags.TaskName;
		public const int TAG_EVERYNCYCLE = (int)TraceManagerTags.EvertNCycles;
		public const int TAG_BUFFERENTRIES = (int)TraceManagerTags.BufferEntries;
		public const int TAG_PACKETFLAGS = (int)TraceManagerTags.PacketFlags;
		public const int TAG_COMMENT = (int)TraceManagerTags.PacketComment;
		public const int TAG_VARIABLENAME = (int)TraceManagerTags.VariableName;
		public const int TAG_ADDRESSFLAGS = (int)TraceManagerTags.VariableAddressFlag;
		public const int TAG_UIADDRESS = (int)TraceManagerTags.VariableAddressPointer;
		public const int TAG_USAREA = (int)TraceManagerTags.VariableAddressArea;
		public const int TAG_UIOFFSET = (int)TraceManagerTags.VariableAddressOffset;
		public const int TAG_TYPECLASS = (int)TraceManagerTags.VariableTypeClass;
		public const int TAG_ITEMSIZE = (int)TraceManagerTags.VariableSize;
		public const int TAG_TYPE = (int)TraceManagerTags.GraphType;
		public const int TAG_COLOR = (int)TraceManagerTags.GraphColor;
		public const int TAG_APPLICATIONOBJECTID = (int)TraceManagerTags.ParameterId;
		public const int TAG_MODULETYPE = (int)TraceManagerTags.ParameterModuleType;
		public const int TAG_INSTANCE = (int)TraceManagerTags.ParameterInstance;
		public const int TAG_TRIGGERLEVEL = (int)TraceManagerTags.TriggerLevel;
		public const int TAG_TRIGGEREDGE = (int)TraceManagerTags.TriggerEdge;
		public const int TAG_TRIGGERPOSITION = (int)TraceManagerTags.TriggerPosition;
		public const int TAG_TRIGGERFLAGS = (int)TraceManagerTags.TriggerFlags;
		public const int TAG_POSTTRIGSAMPLES = (int)TraceManagerTags.TriggerUpdatesAfterTrigger;
		/// <summary>
		/// The warning tags come in threes per bound (the activate flag, the limit and the colour),
		/// first for the lower bound and then for the upper bound.
		/// </summary>
		public const int TAG_ACTIVATEMINWARNING = (int)TraceManagerTags.Activate_Min_Warning;
		public const int TAG_MINWARNINGAREA = (int)TraceManagerTags.Critical_Lower_Limit;
		public const int TAG_MINWARNINGCOLOR = (int)TraceManagerTags.Min_Warning_Color;
		public const int TAG_ACTIVATEMAXWARNING = (int)TraceManagerTags.Activate_Max_Warning;
		public const int TAG_MAXWARNINGAREA = (int)TraceManagerTags.Critical_Upper_Limit;
		public const int TAG_MAXWARNINGCOLOR = (int)TraceManagerTags.Max_Warning_Color;
		public const int TAG_YAXIS = (int)TraceManagerTags.Second_YAxis;
		public const int TAG_PACKETHANDLE = (int)TraceManagerTags.PacketHandle;
		public const int TAG_VARIABLEHANDLE = (int)TraceManagerTags.RecordHandle;
		public const int TAG_SEGMENT = (int)TraceManagerTags.InstanceArea;
		public const int TAG_MANAGERRULE = (int)TraceManagerTags.PropertyArea;
		public const int TAG_MONITORINGID = (int)TraceManagerTags.MonitoringService;
		public const int TAG_FILENAME = (int)TraceManagerTags.FileName;
		public const int TAG_MONITORING2BYTECODE = (int)TraceManagerTags.Monitoring2ByteCode;
		public const int TAG_MONITORING2BYTECODESIZE = (int)TraceManagerTags.Monitoring2SizeBytes;
		/// <summary>
		/// The packet list is read under the PacketReply tag, not under a tag of its own name.
		/// </summary>
		public const int TAG_PACKETLIST = (int)TraceManagerTags.PacketReply;
		public const int TAG_VARIABLEINFO = (int)TraceManagerTags.Variable;
		public const int TAG_CONDITION = (int)TraceManagerTags.Condition;
		public const int TAG_TRIGGER = (int)TraceManagerTags.Trigger;
		public const int TAG_ERROR = (int)TraceManagerTags.Error;
	}

	/// <summary>
	/// The ushort underlying type limits every command to 0 through 65535. Each member takes its
	/// number from TraceManagerCommands, so the two always agree.
	/// </summary>
	internal enum ServiceCommands : ushort
	{
		CF_READ_PACKET_LIST = TraceManagerCommands.PACKET_READ_LIST,
		CREATE_PACKET = TraceManagerCommands.PACKET_CREATE,
		DELETE_PACKET = TraceManagerCommands.PACKET_DELETE,
		COMPLETION = TraceManagerCommands.PACKET_COMPLETE,
		OPEN_PACKET = TraceManagerCommands.PACKET_OPEN,
		CLOSE_PACKET = TraceManagerCommands.PACKET_CLOSE,
		READ_PACKET_CONFIG = TraceManagerCommands.PACKET_GET_CONFIG,
		START = TraceManagerCommands.PACKET_START,
		STOP = TraceManagerCommands.PACKET_STOP,
		/// <summary>
		/// Creating a variable sends the record-add command, because what the service calls a
		/// variable is a record in the manager's terms.
		/// </summary>
		CREATE_VARIABLE = TraceManagerCommands.RECORD_ADD,
		RESET_TRIGGER = TraceManagerCommands.PACKET_RESET_TRIGGER,
		STORE_PACKET = TraceManagerCommands.PACKET_STORE,
		RESTORE_PACKET = TraceManagerCommands.PACKET_RESTORE,
	}
}
