namespace Lanrovel.Communication.Ld2.Service.Contracts;

/// <summary>
/// Commands a client may send to the service; the number travels over the wire.
/// </summary>
public enum DriverCommand
{
    Unknown = 0,
    Log = 1
}

public enum DriverCommandResult
{
    Failed = 0,
    Succeeded = 1
}
