namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Chooses the point the segment size is counted from: after P4, after the header, or from the
/// start of the message.
/// </summary>
public enum SegmentSizeMode
{
	/// <summary>
	/// Using client GDC 2.0 mode
	/// Bytes after Header Parameter 4 (P4, 1 Byte)
	/// </summary>
	BytesAfterP4,
	
	/// <summary>
	/// Octets following Gci Header Header Structure
	/// </summary>
	BytesAfterHeader,
	
	/// <summary>
	/// Octets following beginning of Message
	/// </summary>
	BytesFromStart
}
