namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Both values are treated as no error or information.
/// </summary>
public enum GciMessageType : byte
{
	/// <summary>
	/// Default, no error or information
	/// </summary>
	Undefined = 0,

	/// <summary>
	/// Equal to <see cref="Undefined"/>
	/// </summary>
	Default = 1,

	/// <summary>
	/// The message type every GCI frame carries, requests and replies alike.
	/// </summary>
	Gci = Default,

	Request = Default
}
