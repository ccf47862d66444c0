namespace Lanrovel.Adapters.Communication.SOLTANO {
    using Engineering.Communication.Contracts.Model;

    /// <summary>
    /// Represents a SOLTANO item.
    /// </summary>
    public class ItemSoltano : IItem {

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemSoltano"/> class.
        /// </summary>
        /// <param name="itemDefinitionSoltano">Monitored parameter.</param>
        public ItemSoltano(ItemDefinitionSoltano itemDefinitionSoltano) {
            // The item shares its definition's ID, so items built from the same definition have
            // equal IDs.
            this.Id = itemDefinitionSoltano.Id;
            this.ItemDefinitionSoltano = itemDefinitionSoltano;
        }

        /// <summary>
        /// Gets the item's SOLTANO ID.
        /// </summary>
        public string Id {
            get;
            private set;
        }

        /// <summary>
        /// Gets the item's connection.
        /// </summary>
        public IConnection Connection => this.ItemDefinitionSoltano.ConnectionSoltano;

        /// <summary>
        /// Same object as Connection, typed as ConnectionSoltano.
        /// </summary>
        public ConnectionSoltano ConnectionSoltano => this.ItemDefinitionSoltano.ConnectionSoltano;

        /// <summary>
        /// Gets the parameter which is monitored by the item.
        /// </summary>
        public ItemDefinitionSoltano ItemDefinitionSoltano {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the monitoring handle for the item.
        /// </summary>
        public uint MonitoringHandle {
            get;
            set;
        }
    }
}
