/*
 * Pairs an error flag with a byte array as one result.
 */
namespace Lanrovel.Adapters.Communication.Rfid.Elatec
{
internal class ReGenResult
{
public bool Error { get; set; }
public byte[] Data { get; set; }
}
}
