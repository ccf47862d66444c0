namespace ELREVIA.TraceOnlineCommunication
{
    /// <summary>
    /// Common Command Groups
    /// </summary>
    internal static class CommandGroups
    {
        /// <summary>
        /// Trace Manager Command Group Constant.
        /// </summary>
        public const ushort TraceManager = 0x0F;
    }

    /// <summary>
    /// Commands in the Software Scope supported by the Trace Manager
    /// </summary>
    internal static class TraceManagerCommands
    {
        // Packet Commands
        /// <summary>
        /// Read list of currently defined packets
        /// </summary>
        public const ushort PACKET_READ_LIST = 1;

        /// <summary>
        /// Create a new trace packet
        /// </summary>
        public const ushort PACKET_CREATE = 2;

        /// <summary>
        /// Delete tracepacket
        /// </summary>
        public const ushort PACKET_DELETE = 3;

        /// <special>
        /// called once for each packet
        /// </special>
        public const ushort PACKET_COMPLETE = 4;

        /// <summary>
        /// Open existing packet
        /// </summary>
        public const ushort PACKET_OPEN = 5;

        /// <summary>
        /// Close existing packet
        /// </summary>
        public const ushort PACKET_CLOSE = 6;

        /// <summary>
        /// Read content of open packet
        /// </summary>
        public const ushort PACKET_READ = 7;

        /// <summary>
        /// Get packet state (running or not)
        /// </summary>
        public const ushort PACKET_GET_STATE = 8;

        /// <summary>
        /// Get config data of open packet
        /// </summary>
        public const ushort PACKET_GET_CONFIG = 9;

        /// <summary>
        /// Start open packet
        /// </summary>
        public const ushort PACKET_START = 10;

        /// <summary>
        /// Stop open packet
        /// </summary>
        public const ushort PACKET_STOP = 11;

        /// <special>
        /// reset the packets trigger state to pending (for continuous traces)
        /// </special>
        public const ushort PACKET_RESTART = 12;

        // record commands
        /// <summary>
        /// Add record to packet
        /// </summary>
        public const ushort RECORD_ADD = 13;

        /// <summary>
        /// Remove record from packet
        /// </summary>
        public const ushort RECORD_REMOVE = 14;

        /// <summary>
        /// Get config data of record
        /// </summary>
        public const ushort RECORD_GET_CONFIG = 15;

        /// <summary>
        /// Reset packet trigger state after reading out the packet data
        /// </summary>
        public const ushort PACKET_RESET_TRIGGER = 16;

        /// <summary>
        /// store the packet configuration and buffer contents to a file
        /// </summary>
        public const ushort PACKET_STORE = 17;

        /// <summary>
        /// restore packet configuration and buffer contents from a file
        /// </summary>
        public const ushort PACKET_RESTORE = 18;

        /// <summary>
        /// retrieve packet configuration from the file (including record and trigger config)
        /// </summary>
        public const ushort GET_CONFIG_FROM_FILE = 19;
    }

    /// <summary>
    /// data tags used with the trace manager commands
    /// </summary>
    internal enum TraceManagerTags : uint
    {
        // --------------------- configuration ---------------------
        /// <summary>
        /// Tag for Packetname(xdev). length: layer7 max. size
        /// </summary>
        PacketName = 0x00000010,

        /// <summary>
        /// Packetcomment
        /// </summary>
        PacketComment = 0x00000016,

        /// <summary>
        /// Tag for ApplicationName(xdev). length: layer7 max. size
        /// </summary>
        ApplicationName = 0x00000011,

        /// <summary>
        /// Tag for Tasks used for a packet. length: layer7 max. size
        /// </summary>
        TaskName = 0x00000012,

        /// <summary>
        /// UDINT: sample time in multiples of tasks cycle time
        /// </summary>
        EvertNCycles = 0x00000013,

        /// <summary>
        /// Tag for the buffer size. Contains the number of entries to be reserved in the buffer
        /// </summary>
        BufferEntries = 0x00000014,

        /// <summary>
        /// Bit field to specify if packet is shot mode or continuous
        /// </summary>
        PacketFlags = 0x00000015,

        /// <summary>
        /// Trigger configuration structure
        /// </summary>
        Trigger = 0x0000086,

        /// <summary>
        /// Containig trigger level
        /// </summary>
        TriggerLevel = 0x00000030,

        /// <summary>
        /// Bit field to specify the trigger edge
        /// </summary>
        TriggerEdge = 0x00000031,

        /// <summary>
        /// Inform about the buffer position (if the buffer doesn't completely fill after a trigger)
        /// </summary>
        TriggerPosition = 0x00000032,

        /// <summary>
        /// Trigger flags to set Active or self resetting trigger or no trigger
        /// </summary>
        TriggerFlags = 0x00000033,

        /// <summary>
        /// Tag for setting if updates to the application will be delayed by the buffer size after a trigger occurrence. 
        /// </summary>
        TriggerUpdatesAfterTrigger = 0x00000034,

        /// <summary>
        /// Structure for one entry in the trace list
        /// </summary>
        Variable = 0x0000083,

        /// <summary>
        /// Bit field to specify if address used is absolut or relative
        /// </summary>
        VariableAddressFlag = 0x00000021,

        /// <summary>
        /// Tag for the variable address in case of absolute addressing
        /// </summary>
        VariableAddressPointer = 0x00000022,

        /// <summary>
        /// Tag for the variable's memory area in case of indirect addressing
        /// </summary>
        VariableAddressArea = 0x00000023,

        /// <summary>
        /// Tag for the variable's memory area in case of direct addressing
        /// </summary>
        VariableAddressOffset = 0x00000024,

        /// <summary>
        /// Tag for the variable's name that should be displayed. length: layer7 max. size
        /// </summary>
        VariableName = 0x00000020,

        /// <summary>
        /// Trace visualization type for example curve
        /// </summary>
        GraphType = 0x00000027,

        /// <summary>
        /// Trace visualization's color
        /// </summary>
        GraphColor = 0x00000028,

        /// <summary>
        /// Trace visualization for a certain identifier in a module 
        /// </summary>
        ParameterId = 0x00000029,

        /// <summary>
        /// Used together with the module instance indetification
        /// </summary>
        ParameterModuleType = 0x00000030,

        /// <summary>
        /// Used together with the module type to identify a certain variable
        /// </summary>
        ParameterInstance = 0x00000031,

        /// <summary>
        /// Used for the trend window, and shows the minimum trigger value
        /// </summary>
        Activate_Min_Warning = 0x00000032,

        /// <summary>
        /// Used for the trend window, and shows the critical lower limit
        /// </summary>
        Critical_Lower_Limit = 0x00000033,

        /// <summary>
        /// The color for the minimum warning
        /// </summary>
        Min_Warning_Color = 0x00000034,

        /// <summary>
        /// Used for the trend window, and shows the maximin trigger value
        /// </summary>
        Activate_Max_Warning = 0x00000035,

        /// <summary>
        /// Used for the trend window, and shows the critical upper limit
        /// </summary>
        Critical_Upper_Limit = 0x00000036,

        /// <summary>
        /// The color for the maximum warning
        /// </summary>
        Max_Warning_Color = 0x00000037,

        /// <summary>
        /// Activates the second YAxis when using the trend recorder
        /// </summary>
        Second_YAxis = 0x00000038,

        /// <summary>
        /// Tag that contains the type class of the variable (only IEC types)
        /// </summary>
        VariableTypeClass = 0x00000025,

        /// <summary>
        /// Tag that contains the size for the variable
        /// </summary>
        VariableSize = 0x00000026,

        /// <summary>
        /// Structure with data for forcing a trace - not supported yet
        /// </summary>
        Condition = 0x00000085,

        //structure returned from PACKET_READ 0xff
        // --------------------- packet state (read / write) ---------------------
        /// <summary>
        /// Tag for the packet handle assigned to a packet when created
        /// </summary>
        PacketHandle = 0x00000040,

        /// <summary>
        /// Every definded record gets a configuration structure with this tag
        /// </summary>
        RecordConfiguration = 0x00000084,

        /// <summary>
        /// Used when reading data to create the requested raw result buffer
        /// </summary>
        RecordBuffer = 0x00000042,

        /// <summary>
        /// Tag for the record handle when defining a new record
        /// </summary>
        RecordHandle = 0x00000041,

        /// <summary>
        /// Result of the last write operation
        /// </summary>
        RecordResult = 0x00000047,

        /// <summary>
        /// Last addr in the buffer
        /// </summary>
        RecordLastTimestamp = 0x00000048,

        /// <summary>
        /// Number of entries
        /// </summary>
        RecordEntries = 0x00000049,

        /// <summary>
        /// timestamp of the packet
        /// </summary>
        PacketTimestamp = 0x0000004A,

        /// <summary>
        /// Error code tag
        /// </summary>
        Error = 0x0000FF7F,
        // --------------------- access tables (layer7 read) ---------------------

        /// <summary>
        /// Packet overall reply
        /// </summary>
        PacketReply = 0x00000081,

        /// <summary>
        /// For packet list call. Return array of strings, all available packet names
        /// </summary>
        ReplyName = 0x00000001,

        /// <summary>
        /// Contgains all Packet information
        /// </summary>
        TraceStateStruct = 0x00000087,

        /// <summary>
        /// running state, TRACE_STATE_*
        /// </summary>
        TraceState = 0x00000050,

        /// <summary>
        /// text date at start
        /// </summary>
        TraceStartTime = 0x00000051,

        /// <summary>
        /// idle, pending, triggered, done
        /// </summary>
        TriggerState = 0x00000052,

        /// <summary>
        /// text date at trigger
        /// </summary>
        TriggerTimestamp = 0x00000053,

        /// <summary>
        /// text date
        /// </summary>
        TriggerDate = 0x00000054,

        /// <summary>
        /// required instance memory
        /// </summary>
        InstanceArea = 0x00000043,

        /// <summary>
        /// required instance memory
        /// </summary>
        InstanceOffset = 0x00000044,

        /// <summary>
        /// required property memory
        /// </summary>
        PropertyArea = 0x00000045,

        /// <summary>
        /// required property memory
        /// </summary>
        PropertyOffset = 0x00000046,

        /// <summary>
        /// Indicates the service channel - used to store temporary data into into a file
        /// </summary>
        MonitoringService = 0x0000004B,

        /// <summary>
        /// Contains a filename - additional information
        /// </summary>
        FileName = 0x0000004C,

        /// <summary>
        /// Contains bytecode of the trace - only available when packet is restored from a file
        /// </summary>
        Monitoring2ByteCode = 0x0000004D,

        /// <summary>
        /// Contains the number of bytes for the trace bytecode - only available when packet is restored from a file
        /// </summary>
        Monitoring2SizeBytes = 0x0000004E,
    }
}
