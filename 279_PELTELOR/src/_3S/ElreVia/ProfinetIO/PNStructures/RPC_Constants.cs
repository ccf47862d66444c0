namespace _3S.ElreVia.ProfinetIO.PNStructures
{
	/// <summary>
	/// Error decode values for PNIO read and write responses. PNIO here has the same value, 0x81,
	/// as ErrorCode.PNIO, but the two enums are distinct types and need a cast to compare.
	/// </summary>
	internal enum ErrorDecode
	{
		// status values for rpc_epv:="rpc_ep";
		PNIORW					= 0x80,				// PNIO_read/write record response
		PNIO					= 0x81,				// PNIO layer (step7)
		ManufacturerSpecific	= 0x82,				// manufacturer specific
	}

	/// <summary>
	/// Error code values. Every member but PNIO sits in the range 0xCF to 0xDF, and the five
	/// response codes 0xDB to 0xDF are consecutive.
	/// </summary>
	internal enum ErrorCode
	{
		PNIO					= 0x81,				// PNIO layer (step7)
		RTA_error				= 0xCF,				// packet
		AlarmAck				= 0xDA,
		IODConnectRes			= 0xDB,
		IODReleaseRes			= 0xDC,
		IOControlRes			= 0xDD,
		IODReadRes				= 0xDE,
		IODWriteRes				= 0xDF
	}

	/// <summary>
	/// RPC runtime status codes compared against raw status words. All values start with 0x16C9A
	/// and are below int.MaxValue, so the unchecked casts do not change them. Codes are sparse, so
	/// a value not listed has no name here, and Enum.IsDefined returns false for it. Match on the
	/// exact value, never on a range.
	/// </summary>
	internal enum RPCStatus:int
	{
		access_control_info_inv		= unchecked((int)0x16C9A04A),	// The object UUID specified for binding in the endpoint mapper database does not meet the access control requirements of the portmapper.
		cancel_timeout				= unchecked((int)0x16C9A030),	// Cancels have timed out.
		/// <summary>
		/// comm_failure and fault_remote_comm_failure carry the same text but are distinct codes;
		/// handle both where communication failure matters.
		/// </summary>
		comm_failure				= unchecked((int)0x16C9A016),	// NCA returns communications failure.
		connect_closed_by_rem		= unchecked((int)0x16C9A04C),	// Association could not be completed because the system closed it during thread cleanup.
		connect_no_resources		= unchecked((int)0x16C9A044),	// Exhausted internal memory while attempting to upload SBIOS device serial number during init. No response from NCA RPC endpoint mapper within the NCA protocol timeout period. 
		connect_rejected			= unchecked((int)0x16C9A042),	// Association could not be completed because contacted service was not running.
		/// <summary>
		/// Several descriptions here merge more than one sentence; the code value, not the text,
		/// identifies the status.
		/// </summary>
		connect_timed_out			= unchecked((int)0x16C9A041),	// No response from NCA RPC endpoint mapper within the NCA protocol timeout period.No response from remote host on otherwise unspecified error.Connection terminated by explicit receipt of an NCA orphaned call.
		connection_closed			= unchecked((int)0x16C9A036),	// NCA returns connection closed error.A portion of a remote procedure call to be transmitted or received was lost, and the RPC could not be completed.
		host_unreachable			= unchecked((int)0x16C9A049),	// NCA cannot find the host.
		fault_remote_comm_failure	= unchecked((int)0x16C9A085),	// NCA returns communications failure.
		loc_connect_aborted			= unchecked((int)0x16C9A04B),	// Association could not be completed because contacted service rejected the connection.
		network_unreachable			= unchecked((int)0x16C9A043),	// NCA cannot contact network.
		no_memory					= unchecked((int)0x16C9A012),	// NCA displays dialog box with 'Insufficient memory available'.An attempt to acquire necessary operating system resources failed because of insufficient memory.
		no_more_bindings			= unchecked((int)0x16C9A0B5),	// Unable to find a registered UUID of the requested class.NCA displays error dialog box with 'memory-related error...'.
		no_ns_permission			= unchecked((int)0x16C9A0A8),	// Not enough permissions to install binding in namespace.
		no_rem_endpoint				= unchecked((int)0x16C9A047),	// Server does not support the requested RPC protocol.
		op_rng_error				= unchecked((int)0x16C9A001),	// NCA returns bad operation number on call_it.
		rem_host_crashed			= unchecked((int)0x16C9A04D),	// The remote host unexpectedly terminated execution.
		rem_host_down				= unchecked((int)0x16C9A048),	// NCA returns remote host is down.
		rem_network_shutdown		= unchecked((int)0x16C9A045),	// Remote network was shut down.
		too_many_rem_connects		= unchecked((int)0x16C9A046),	// Exhausted internal memory. Too many RPC protocols already in use by the process.
		unknown_if					= unchecked((int)0x16C9A02C),	// The server interface is not supported. The endpoint mapper database may contain a binding of the interface and annotation from a previous server instance.
		unsupported_type			= unchecked((int)0x16C9A02D),	// NCA returns unknown interface.
		wrong_boot_time				= unchecked((int)0x16C9A006),	// NCA returns wrong boot time.
		fault_object_not_found		= unchecked((int)0x16C9A01B),	// The object in the RPC call is not registered in the NCA FENVAVEL Name Service space.
		/// <summary>
		/// The only member without a description; its value is adjacent to cancel_timeout.
		/// </summary>
		call_cancelled				= unchecked((int)0x16C9A031),
		fault_addr_error			= unchecked((int)0x16C9A074),	// The server received an exception of code "fault_addr_error".This fault code indicates that the server detected a machine addressing exception of some kind (for example, a bus error or segmentation violation) while executing a remote procedure. The server was prevented from processing the remote call.
		fault_context_mismatch		= unchecked((int)0x16C9A075),	// The server received an exception of code "fault_context_mismatch".This fault code indicates that the server detected a context handle error of some kind (for example, a context handle not found in the context handle table). The server was prevented from processing the remote call.
		fault_fp_div_by_zero		= unchecked((int)0x16C9A076),	// The server received an exception of code "fault_fp_div_by_zero".This fault code indicates that the server detected an attempted floating-point division by zero while executing a remote procedure. The server was prevented from executing the remote call.
		fault_fp_error				= unchecked((int)0x16C9A077),	// The server received an exception of code "fault_fp_error".This fault code indicates that the server detected some error in a floating point arithmetic operation while executing a remote procedure.The server was prevented from processing the remote call.
		fault_fp_overflow			= unchecked((int)0x16C9A078),	// The server received an exception of code "fault_fp_overflow".This fault code indicates that the server detected an overflow condition in a floating-point arithmetic operation while executing a remote procedure. The server was prevented from processing the remote call.
		fault_fp_underflow			= unchecked((int)0x16C9A079),	// The server received an exception of code "fault_fp_underflow".This fault code indicates that the server detected an underflow condition in a floating-point arithmetic operation while executing a remote procedure. The server was prevented from processing the remote call.
		fault_ill_inst				= unchecked((int)0x16C9A07A),	// The server received an exception of code "fault_ill_inst".This fault code indicates that the server detected an illegal machine instruction while executing a remote procedure. The server was prevented from processing the remote call.
		fault_int_div_by_zero		= unchecked((int)0x16C9A07B),	// The server received an exception of code "fault_int_div_by_zero".This fault code indicates that the server detected integer division by zero while executing a remote procedure. The server was prevented from processing the remote procedure call.
		fault_int_overflow			= unchecked((int)0x16C9A07C),	// The server received an exception of code "fault_int_overflow".This fault code indicates that the server detected an overflow condition in an integer operation while executing a remote procedure. The server was prevented from processing the remote call.
		fault_invalid_bound			= unchecked((int)0x16C9A07D),	// The server received an exception of code "fault_invalid_bound".This fault code indicates that the server received an invalid array bounds parameter. The server was prevented from processing the remote call.
		fault_invalid_tag			= unchecked((int)0x16C9A07E),	// The server received an exception of code "fault_invalid_tag".This fault code indicates that the server received an invalid tag value in a structured union. The server was prevented from processing the remote call.
		fault_pipe_closed			= unchecked((int)0x16C9A07F),	// The server received an exception of code "fault_pipe_closed".This fault code indicates that the client tried to write to a pipe that was closed by the server before all data was written.
		fault_pipe_comm_error		= unchecked((int)0x16C9A080),	// The server received an exception of code "fault_pipe_comm_error".This fault code indicates that an error occurred while the NCA was trying to communicate data to or from a pipe.
		fault_pipe_discipline		= unchecked((int)0x16C9A081),	// The server received an exception of code "fault_pipe_discipline".This fault code indicates that the server attempted an invalid operation on an open pipe. The server was prevented from processing the remote call.
		fault_pipe_empty			= unchecked((int)0x16C9A082),	// The server received an exception of code "fault_pipe_empty".This fault code indicates that the reader broke a pipe by reading past the end, but the writer is trying to write to the pipe even though the reader cannot receive the data.
		fault_pipe_memory			= unchecked((int)0x16C9A083),	// The server received an exception of code "fault_pipe_memory".This fault code indicates that dynamic memory could not be allocated for the pipe data.
		fault_pipe_order			= unchecked((int)0x16C9A084),	// The server received an exception of code "fault_pipe_order".This fault code indicates that pipes are a part of a structured data type that contains two or more pipes, and the reader is attempting to read the pipes out of order.
		fault_remote_no_memory		= unchecked((int)0x16C9A086),	// The server received an exception of code "fault_remote_no_memory".This fault code indicates that the server encountered a rejection status of nca_s_fault_remote_no_memory while executing a remote call. The server was prevented from processing the remote call.
		fault_unspec				= unchecked((int)0x16C9A087),	// The server received an exception of code "fault_unspec".This fault code indicates that the remote call terminated with an unanticipated exception not represented by one of the other constants. The server was prevented from completing the remote call.
		/// <summary>
		/// The last four values jump past 0x16C9A0B5, so do not assume the codes end with
		/// no_more_bindings.
		/// </summary>
		fault_user_defined			= unchecked((int)0x16C9A113),	// Application raised an exception and expects it to be caught by the runtime when it returns to the RPC runtime. NCA displays dialog box 'Application Error'.A user-defined exception is raised on the server.
		fault_tx_open_failed		= unchecked((int)0x16C9A116),	// Transceiver interface signal quality error (fault_tx_open_failed).
		fault_codeset_conv_error	= unchecked((int)0x16C9A16E),	// Unable to convert to/from server's code set (fault_codeset_conv_error).
		fault_no_client_stub		= unchecked((int)0x16C9A170)	// The remote call failed to find a stub on the client to handle a call-back request.
	}
}
