/*
 * Pairs an item definition with the result returned for it, copying the definition's id,
 * connection and connection handle and the result's item handle into properties. Callers can then
 * reach them without going back to the definition.
 */
using Lanrovel.AdapterProtocol.gRPC.Generated;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Ld2
{
    internal class AdsItem: IItem
    {
        public AdsItem(AdsItemDefinition itemDefinitionAdsLd2, ItemValueWithHandlePair resultItem)
        {
            Id = itemDefinitionAdsLd2.Id;
            // Taken from the definition's AdsLd2Connection and exposed only through the
            // IConnection contract.
            Connection = itemDefinitionAdsLd2.connection;
            this.itemDefinitionAdsLd2 = itemDefinitionAdsLd2;
            ConnectionHandle = itemDefinitionAdsLd2.ConnectionHandle;
            ItemValueWithHandlePair = resultItem;
            ItemHandle = resultItem.HandleItem;
        }

        public string Id { get; }

        public IConnection Connection { get; }

        public AdsItemDefinition itemDefinitionAdsLd2 { get; private set; }

        public int ConnectionHandle { get; private set; }

        public ItemValueWithHandlePair ItemValueWithHandlePair { get; private set; }

        /// <summary>
        /// This is the only property with a public setter, so it can be replaced after construction
        /// while the stored result keeps its original handle.
        /// </summary>
        public ItemHandle ItemHandle { get; set; }
    }
}
