namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
{
    /// <summary>
    /// Result of a synchronous write or read of an item.
    /// </summary>
    public enum ItemSynchronWriteOrReadResult : ushort
    {
        /// <summary>
        /// Values are fixed by the ushort backing type.
        /// </summary>
        Ok = 0,
        WaitingForAnswer = 1
    }
}
