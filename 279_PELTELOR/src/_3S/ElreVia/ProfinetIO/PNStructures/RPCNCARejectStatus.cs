namespace _3S.ElreVia.ProfinetIO.PNStructures
{
	/// <summary>
	/// Reject status values of the RPC layer, stored as int because no underlying type is given.
	/// Two groups exist: 0x1C00xxxx and 0x1C01xxxx. The hex case of a literal does not matter, so
	/// 0x1c00000b equals 0x1C00000B.
	/// </summary>
	internal enum RPCNCARejectStatus
	{
		NCA_rpc_version_mismatch      = unchecked((int)0x1C000008), //rpc_version_mismatch
		NCA_unspec_reject             = unchecked((int)0x1C000009), //The server rejected the call 'for reasons unknown'.
		NCA_s_bad_actid               = unchecked((int)0x1C00000A), //An request unexpectedly contained a duplicate ActivityID, or an unknown ActivityID.
		NCA_who_are_you_failed        = unchecked((int)0x1c00000b), //The identity request failed (i.e., a reject was returned to a request asking the client to identify itself).
		NCA_manager_not_entered       = unchecked((int)0x1c00000c), //'NCA_RPC_INIT auto-execute failed' - should never happen - internal error.
		/// <summary>
		/// From here the second group begins; values are sparse, so a received code may have no
		/// member.
		/// </summary>
		NCA_op_rng_error              = unchecked((int)0x1c010002), //A call arrived for an opnum with an address greater than the largest opnum specified in the interface definition file.
		NCA_unk_if                    = unchecked((int)0x1c010003), //NCA cannot 'find the host to forward the call'. The server received a call for an unknown interface. The lookup order used by the server to resolve interfaces is: the server's 'manager_entry_vector' maintained by 'rpc_server_register_auth_info', the endpoint map and, lastly, the object inquiry type (if the caller provided one to 'rpc_binding_set_object') mapped to an interface using 'rpc_object_set_type'.
		NCA_wrong_boot_time           = unchecked((int)0x1C010006), //The boot_time fields on the caller and server bindings do not match.
		NCA_s_you_crashed             = unchecked((int)0x1c010009), //NCA displays dialog box 'An unexpected error occurred...'. Some form of internal error occurred in the RPC runtime system in the process of establishing the binding context on the server side.
		NCA_proto_error               = unchecked((int)0x1c01000b), //RPC manager calls DispBreak to signal error.
		NCA_out_args_too_big          = unchecked((int)0x1C010013), //The [out]-only argument (e.g., a client supplied buffer size) was too big.
		NCA_server_too_busy           = unchecked((int)0x1C010014), //The server was too busy to complete the call.
		NCA_unsupported_type          = unchecked((int)0x1C010017), //A call arrived for an object (as specified by a non-nil object UUID in the call packet) that does not match the type bound to the interface for which the call was received.
		/// <summary>
		/// The value belongs to the 0x1C00 group even though it is listed after the 0x1C01 group; a
		/// listing in value order would place it earlier.
		/// </summary>
		NCA_unsupported_authn_level   = unchecked((int)0x1c00001d), //NCA displays dialog box 'Server returned unsupported authentication level'. Authentication enabled but not provided by caller.
		NCA_invalid_checksum          = unchecked((int)0x1c00001f), //Checksum incorrect.
		NCA_invalid_crc               = unchecked((int)0x1c000020), //CRC incorrect.
	}
}
