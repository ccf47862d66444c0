namespace Lanrovel.Communication.Ld2.Service.Contracts;

/// <summary>
/// A call named no client (client handle 0).
/// </summary>
public class EmptyApplicationHandleException : InvalidOperationException
{
    public EmptyApplicationHandleException()
        : base("The client handle is empty.")
    {
    }
}

/// <summary>
/// A call named a handle that the service does not know.
/// </summary>
public class InvalidHandleException : ArgumentException
{
    public InvalidHandleException(Type handleType, object handle)
        : base($"Unknown {handleType.Name} {handle}.")
    {
    }
}
