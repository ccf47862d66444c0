using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Specify server required support parameters
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class GciSupportAttribute : Attribute
{
	/// <summary>
	/// The mask is a uint, so one slot can hold 32 service bits, from 0x01 up to 0x80000000.
	/// </summary>
	public GciSupportAttribute(GciParameterSlot slot, uint mask)
	{
		Slot = slot;
		Mask = mask;
	}

	/// <summary>
	/// The bit mask to check
	/// </summary>
	public uint Mask { get; }
	
	/// <summary>
	/// The ParameterSlot id of this
	/// </summary>
	public GciParameterSlot Slot { get; }
}
