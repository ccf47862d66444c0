namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    /// <summary>
    /// Base class for every model item; each new item starts with SyncState set to Unknown until a
    /// loader or the editor changes it.
    /// </summary>
    public class UaItemModel
    {
        protected UaItemModel()
        {
            SyncState = ItemSyncState.Unknown;
        }

        public ItemSyncState SyncState { get; set; }
    }
}
