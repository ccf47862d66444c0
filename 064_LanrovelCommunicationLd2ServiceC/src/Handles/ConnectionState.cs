namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

public class ConnectionState
{
    public ConnectionState(bool isOpen, bool isExchangedDevice)
    {
        IsOpen = isOpen;
        IsExchangedDevice = isExchangedDevice;
    }

    public bool IsOpen { get; }

    /// <summary>
    /// A redundant device was used to open the connection.
    /// </summary>
    public bool IsExchangedDevice { get; }
}
