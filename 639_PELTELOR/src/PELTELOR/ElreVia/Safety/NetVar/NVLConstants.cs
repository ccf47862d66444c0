using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SafetyVersionPlugin;

using PELTELOR.ElreVia.SafetyChecker;

namespace PELTELOR.ElreVia.Safety.NetVar
{
/// <summary>
/// Constants of global meaning for SNvl safety editor plugin
/// </summary>
public static class NVLConstants
{
	// all sizes have to be units of byte

	// The next 2 values are declared in CmpSafety/Library -- mimic it

	public const int SIZEOF_WORD		= 16;
	/// <summary>
	/// Both application parameters together take 2 bytes, so this is a byte count and not a bit
	/// count like SIZEOF_WORD.
	/// </summary>
	public const int APP_PARAM_BYTE_LEN	=  2;	// Application parameters (checksum and fsoe-address) length in byte

	/// <summary>
	/// The 16 MD5 bytes are passed to the stack as four DWORD inputs, InputMD5Bytes0To3 through
	/// InputMD5Bytes12To15.
	/// </summary>
	public const int MD5_BYTE_LEN		= 16;	// Length of the md5-array in NVL-Parameters, Byte

	public const int SIZEOF_BYTE		=  8;	// obvious
	/// <summary>
	/// Index of the highest bit in a byte, one less than SIZEOF_BYTE; bit order must follow the
	/// PLCopen definition when packing.
	/// </summary>
	public const int LAST_BIT_IN_BYTE	=  7;	// bit count is from left[0-7] to right[7-0] ... watch order of definition in PLCopen spec

	/// <summary>
	/// Counted in bits, so 56 bits is 7 bytes of reverse channel.
	/// </summary>
	public const int BITSIZE_REVERSE_CHANNEL = 56;		// sizeof reverse channel in Bit


	/// <summary>
	/// These values key the location system; input parameters start at 1000 and outputs at 2000, so
	/// neither range may overlap the other or PARAM_UDPCONF.
	/// </summary>
	public const int DEVTYPE_NETVAR = 153;	// required for location system
	public const int PARAMSTART_INP  = 1000;	// required for location system
	public const int PARAMSTART_OUTP = 2000;	// required for location system

	public const int BITLEN_IDENT_PARAM = 256;

	/// <summary>
	/// Upper and lower bounds for the configurable receiver count.
	/// </summary>
	public const int MAX_RECEIVERS_MAXIMUM = 20;
	public const int MAX_RECEIVERS_MIN = 4;

	/// <summary>
	/// Same value as 0x0201; do not change one form without the other.
	/// </summary>
	public const int IDENTIFICATION_FSOE = 513;	// 0x0201

	public const long EDITORFINDPOSITIONBASE = 1001L;

	// this is to solve the problem that char is in default ascii in serialized textoutput
	// and 01 would be expanded into \u001
	public static readonly string Ascii01 = "\x0001";

	// Static string members
	public static readonly string TypeSender				= "NetVarSenderStack";
	public static readonly string TypeActivateFB				= "NetVarSender";
	public static readonly string TypeReceiver				= "NetVarReceiver";

	/// <summary>
	/// Sender instance names are built from this prefix, and the global activate output uses a bare
	/// "$", so generated names must stay distinct from user identifiers.
	/// </summary>
	public static readonly string PrefixSenderInstance		= "$_";
	public static readonly string GlobalActivateOut			= "$";

	/// <summary>
	/// These names must match the input names of the generated function block exactly, or the
	/// generated calls will not bind.
	/// </summary>
	public static readonly string InputFSoEAddress			= "wFSoEAddress";
	public static readonly string InputChecksum				= "dwChecksum";
	public static readonly string InputMD5Bytes0To3			= "dwMD5Bytes0To3";
	public static readonly string InputMD5Bytes4To7			= "dwMD5Bytes4To7";
	public static readonly string InputMD5Bytes8To11		= "dwMD5Bytes8To11";
	public static readonly string InputMD5Bytes12To15		= "dwMD5Bytes12To15";
	public static readonly string InputModuleId				= "diLogicalModId";
	public static readonly string InputBitsizeIn			= "iBitSizeIn";
	public static readonly string InputBitsizeOut			= "iBitSizeOut";

	public static readonly string InputActivateOut			= "S_StackActivateOut";
	public static readonly string OutputActivateOut			= "S_ActivateOutPassThrough";

	public static readonly string ModuleIdentString			= "Identification";


	// This means byte
	public static readonly string ArraynBytes0				= "ARRAY [0..{0}] OF BYTE";	// n in n Bytes, reduced to n-Byte offset from element zero
	/// <summary>
	/// Fixed at 8 DWORDs for the receiver id, which is 256 bits and equals BITLEN_IDENT_PARAM.
	/// </summary>
	public static readonly string Array8Dwords				= "ARRAY [0..7] OF DWORD";	// 8 dwords for receiver id

	// mixed calc and optimize reasons.
	public static readonly string ArraynDwords				= "ARRAY [0..{0}] OF DWORD";	// n in n Dwords, could be 7 or 8 ...

	// Codegeneration hopefully consistent
	public static readonly string IdentifierSndFrame		= "SndFrameGVL";		// identifier of GVL for send frame
	/// <summary>
	/// Generated code refers to these GVL names and to the "data" variable, so renaming any one
	/// changes every generated reference.
	/// </summary>
	public static readonly string IdentifierRcvFrame		= "RcvFrameGVL";		// identifier of GVL for receive frame
		
	public static readonly string IdentifierParameterGVL	= "ParamsGVL";			// identifier of parameters gvl
	public static readonly string IdentifierGVLVarname		= "data";				// name of gvl variable for generated code

	// Safety html frames modules
	public static readonly string StringTrue					= "true";
	/// <summary>
	/// Text written into the safety HTML frames modules.
	/// </summary>
	public static readonly string FailSafe					= "fail_safe";

	// Constants
	public static readonly string NVLPropertyProtocolName		= "UDP";

	// This group belongs together, it is config for the generic transport layer interface NetVarUDP
	public static readonly string NVLPropertyPort				= "Port";
	/// <summary>
	/// These property names and defaults configure the NetVarUDP transport; the default port can be
	/// overridden by the OEM customization.
	/// </summary>
	public static readonly string NVLPropertyBroadCastAddr		= "Broadcast Adr.";
	public static readonly string NVLPropertyDefaultBroadCastAddr 	= "255.255.255.255";
	public static readonly string NVLPropertyDefaultPort		= "1202";

	public static readonly string IdentifierNetVarUDPConfig	= "UDPConfig";	// identifier of UDPConfig gvl
	/// <summary>
	/// UDP configuration parameters start at offset 3000, above the input and output ranges.
	/// </summary>
	public const int PARAM_UDPCONF				= 3000;			// parametrization offset > 3000
	/// <summary>
	/// Counted in bits: 256 for the broadcast address and 32 for the port, 288 in total.
	/// </summary>
	public const uint SIZE_UDP_CONFIG = (
												256 +	// BroadCast IP
												32		// Port
												);

	// Attributes
	public static readonly string ATTRIBUTE_UNQUALIFIED_ACCESS	= "unqualified-access";

}
}
