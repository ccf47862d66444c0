using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Error is bit 64 of the state byte and can be combined with other bits.
/// </summary>
[Flags]
public enum GciState : byte
{
	/// <summary>
	/// Processed correctly
	/// </summary>
	Ok = 0,
	
	/// <summary>
	/// Error occurred while processing. Body may contain a valid <see cref="GciType.TypeError"/> error
	/// </summary>
	Error = 64
}
