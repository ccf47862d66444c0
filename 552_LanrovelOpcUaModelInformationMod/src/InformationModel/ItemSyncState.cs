namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    /// <summary>
    ///     Defines the synchronization state of the item in regards to the model.
    /// </summary>
    public enum ItemSyncState
    {
        /// <summary>
        /// Every new item starts as Unknown, set in the UaItemModel constructor.
        /// </summary>
        Unknown = 0,
        Synchronized = 1,
        Added = 2,
        Deleted = 3,
        Modified = 4
    }
}
