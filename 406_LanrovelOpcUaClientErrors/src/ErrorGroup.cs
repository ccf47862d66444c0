namespace Lanrovel.OpcUaClient.Errors
{
    /// <summary>Group of an error, i.e. the related component of the OpcUaClient</summary>
    public enum ErrorGroup
    {
        None,
        Unknown,
        Connection,
        ConnectionFailed,
        NotConnected,
        Communication,
        CommunicationError,
        SessionError,
        Device,
        Authentication,
        UserIdentityOrPassword,
        Certificates,
        AccessError,
        AccessDenied,
        ApplicationSpecific
    }
}
