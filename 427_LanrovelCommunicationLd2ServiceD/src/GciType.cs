namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// The values are the type codes used on the wire; 17 and 18 report errors and are not data types.
/// </summary>
public enum GciType : byte
{
	/// <summary>
	/// Signed Integer8. 8-bit value (Gci1byte)
	/// </summary>
	Integer8 = 1,

	/// <summary>
	/// Signed Integer16. 16-bit value (Gci2byte)
	/// </summary>
	Integer16 = 2,

	/// <summary>
	/// Signed Integer32. 32-bit value (Gci4byte)
	/// </summary>
	Integer32 = 3,

	/// <summary>
	/// Signed Integer64. 64-bit value (Gci8byte)
	/// </summary>
	Integer64 = 4,

	/// <summary>
	/// Unsigned Integer8. 8-bit value (Gci1byte)
	/// </summary>
	Unsigned8 = 5,

	/// <summary>
	/// Unsigned Integer16. 16-bit value (Gci2byte)
	/// </summary>
	Unsigned16 = 6,

	/// <summary>
	/// Unsigned Integer32. 32-bit value (Gci4Byte)
	/// </summary>
	Unsigned32 = 7,

	/// <summary>
	/// Unsigned Integer64.64-bit value (GciArr8byte)
	/// </summary>
	Unsigned64 = 8,

	/// <summary>
	/// Floating point. 32-bit value (GciArr4byte)
	/// </summary>
	FloatingPoint = 9,

	/// <summary>
	/// Visible string. N-bytes ASCII string (GciArrString)
	/// </summary>
	VisibleString = 10,

	/// <summary>
	/// Octet string (Used Internal). N-byte values not sign-dependent (GciArrString)
	/// </summary>
	OctetString = 11,

	/// <summary>
	/// Bit field8 (Used Internal). 8 stand-alone bit values (Octet8)
	/// </summary>
	Bitfield8 = 12,

	/// <summary>
	/// Bit field16 (Used Internal). 16 stand-alone bit values (Octet8)
	/// </summary>
	Bitfield16 = 13,

	/// <summary>
	/// Bit field32 (Used Internal). 32 stand-alone bit values (Octet8)
	/// </summary>
	Bitfield32 = 14,

	/// <summary>
	/// Fixed point 16-bit (Gci2byte plus exponent)
	/// </summary>
	Fixpoint16 = 15,

	/// <summary>
	/// Fixed point 32-bit (Gci4byte plus exponent)
	/// </summary>
	Fixpoint32 = 16,

	/// <summary>
	/// Invalid type (GciErr)
	/// </summary>
	InvalidType = 17,

	/// <summary>
	/// Invalid length. (GciErr)
	/// </summary>
	LengthType = 18,

	/// <summary>
	/// Floating point64 parameter (Gci8 byte)
	/// </summary>
	FloatingPoint64 = 19,
	
	/// <summary>
	/// Error type used from server
	/// </summary>
	TypeError = 0xFF
}
