/*
 * Wraps the one-byte id matching a request to its response.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

public readonly struct TransactionId
{
	public TransactionId(byte value)
	{
		Value = value;
	}

	public byte Value { get; }

	public override string ToString() => $"tid-{Value}";
}
