namespace Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model
{
    /// <summary>
    /// The way project files reach a device when no bus server is used.
    /// </summary>
    public enum NonBusServerCommunication
    {
        None,
        Automatic,
        PreferCommunicationSetting,
        Ftp,
        ApplicationNumber,
        BusserverLogin,
        DirectCan,
        EctrlEAppCommand
    }
}
