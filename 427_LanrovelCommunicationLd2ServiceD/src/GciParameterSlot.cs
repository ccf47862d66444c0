namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Selects which supported-services word a GciSupport mask applies to.
/// </summary>
public enum GciParameterSlot
{
	/// <summary>
	/// Parameter 1
	/// </summary>
	P1,

	/// <summary>
	/// Parameter 2
	/// </summary>
	P2,

	/// <summary>
	/// Parameter 3 (Offset parameter)
	/// </summary>
	P3,

	/// <summary>
	/// P4 Header Parameter 4
	/// </summary>
	P4
}
