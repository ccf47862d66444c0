using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.OpcUaClient.Errors;

namespace Lanrovel.Adapters.Communication.OpcUa
{
    /// <summary>
    /// Represents an item in a opc ua network.
    /// </summary>
    public class OpcUaItem : IItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaItem" /> class.
        /// </summary>
        /// <param name="itemDefinition">Item definition that represents the configuration of the item.</param>
        /// <param name="serverHandle">The server handle of the item created by registering the item on the server.</param>
        public OpcUaItem(OpcUaItemDefinition itemDefinition, uint serverHandle)
        {
            // Identity, data type, connection and client handle are copied from the definition;
            // only the server handle comes from registering on the server and can be replaced
            // later through UpdateServerHandle.
            this.ItemDefinition = itemDefinition;
            this.Id = itemDefinition.ItemId;
            this.DataType = itemDefinition.DataType;
            this.OpcUaConnection = itemDefinition.OpcUaConnection;
            this.ClientHandle = itemDefinition.ClientHandle;
            this.ServerHandle = serverHandle;
        }

        /// <summary>Gets or set the data type.</summary>
        /// <value>The datatype may be null, so an appropriate channel has to read the configuration, in order to comute the actual datatype.</value>
        public ItemDataType DataType { get; set; }
        
        /// <summary>
        /// Gets the opc ua connection.
        /// </summary>
        /// <value>The <see cref="OpcUaConnection"/>.</value>
        public OpcUaConnection OpcUaConnection { get; }
        
        /// <summary>
        /// Gets the client handle.
        /// </summary>
        /// <value>The client handle.</value>
        public int ClientHandle { get; }

        /// <summary>
        /// Gets the item configuration.
        /// </summary>
        /// <value>The <see cref="OpcUaItemDefinition"/>.</value>
        public OpcUaItemDefinition ItemDefinition { get; }

        /// <summary>
        /// Gets the server handle.
        /// </summary>
        /// <value>The opc ua server handle.</value>
        public uint ServerHandle { get; internal set; }

        /// <summary>
        /// Gets the id of this item (i.e. "1pari900s0d4" to identify first amplifiers control word).
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the connection assigned for this item.
        /// </summary>
        public IConnection Connection
        {
            get { return this.OpcUaConnection; }
        }

        public void UpdateServerHandle(uint serverHandle)
        {
            this.ServerHandle = serverHandle;
        }

        public override string ToString()
        {
            // Falls back to the default text when the definition produced no id.
            return Id ?? base.ToString();
        }
    }
}
